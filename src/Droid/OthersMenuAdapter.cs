/*
 * Supplies a RecyclerView with a menu list, each row showing a model's icon character in the icon
 * font beside its name. OnCreateViewHolder inflates the menu-cell layout and gives the holder two
 * private callbacks, which it attaches to the row's click and long click. OnBindViewHolder fills
 * the row and stores the model on the holder; a tap then raises ItemClick or ItemLongClick with
 * the adapter as sender and the bound model and position in the args.
 */
using System;
using Android.App;
using Android.Widget;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Graphics;
using Android;

namespace RalreLor.Droid
{
    /// <summary>
    /// Caches the icon and text views of one menu cell and the model most recently bound to it.
    /// </summary>
    public class OthersMenuAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView LeftIcon { get; private set; }
        public TextView MenuText { get; private set; }
        public MenuModel MenuModelItem { get; set; }

        public OthersMenuAdapterViewHolder(View itemView, Action<OthersMenuAdapterClickEventArgs> clickListener, 
                            Action<OthersMenuAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            LeftIcon = itemView.FindViewById<TextView>(Resource.Id.menu_left_icon);
            MenuText =  itemView.FindViewById<TextView>(Resource.Id.menu_text);

            // Position and model are read when the tap happens, so a recycled holder reports the
            // row it shows now; with no subscribers, the adapter's events simply do nothing.
            itemView.Click += (sender, e) => clickListener(new OthersMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, MenuItem = MenuModelItem});
            itemView.LongClick += (sender, e) => longClickListener(new OthersMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, MenuItem = MenuModelItem });

        }
    }
    public class OthersMenuAdapterClickEventArgs : EventArgs
    {
        public View MenuView { get; set; }
        public int MenuPosition { get; set; }
        public MenuModel MenuItem { get; set; }
    }
    public class OthersMenuAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Held by reference; a null list gives an empty menu through ItemCount.
        /// </summary>
        private List<MenuModel> menus;
        readonly Activity activity;

        public event EventHandler<OthersMenuAdapterClickEventArgs> ItemClick;
        public event EventHandler<OthersMenuAdapterClickEventArgs> ItemLongClick;

        public override int ItemCount
        {
            get
            {
                // Null or empty both give 0 rows, so OnBindViewHolder is never asked to index a
                // null list.
                if (this.menus != null && this.menus.Count > 0)
                {
                    return this.menus.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public OthersMenuAdapter(Activity _activity, List<MenuModel> _menus)
        {
            menus = _menus;
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The parent supplies layout parameters for the cell, while attachToRoot false leaves
            // adding it to the RecyclerView.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listview_menu_cell, parent, false);
            return new OthersMenuAdapterViewHolder(itemView, OnClick, OnLongClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // Position is within 0 to ItemCount - 1 here, so the list exists and the index is
            // valid.
            var menu = menus[position];
            var holder = viewHolder as OthersMenuAdapterViewHolder;

            holder.LeftIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            // MenuIcon is turned into text with ToString and drawn in the icon font; no text size
            // is set here, unlike the playlist adapters.
            holder.LeftIcon.Text = menu.MenuIcon.ToString();

            holder.MenuText.Text = menu.MenuName;
            // The menu name uses the OpenSans semibold face, not the system font used by the
            // playlist rows.
            holder.MenuText.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);

            // Set after the views are filled so the tap handlers pick up this model.
            holder.MenuModelItem = menu;
        }

        /*
        event handler for item click
        */
        void OnClick(OthersMenuAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);

        /*
        event handler for item long click
        */
        void OnLongClick(OthersMenuAdapterClickEventArgs args) => ItemLongClick?.Invoke(this, args);
    }
}
