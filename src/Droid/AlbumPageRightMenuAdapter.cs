/*
 * Shows a list of MenuModel entries in a RecyclerView, one icon glyph plus text per row, and
 * forwards taps and long presses as events. The adapter inflates each row, sets fonts, glyph and
 * text from the menu item, and stores that item on the view holder. The holder's handlers read the
 * holder's current item and position when the tap happens and pass them back through the adapter's
 * ItemClick or ItemLongClick events.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace RalreLor.Droid
{
    public class AlbumPageRightMenuAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView LeftIcon { get; private set; }
        public TextView MenuText { get; private set; }
        public MenuModel MenuModelItem { get; set; }

        /// <summary>
        /// Handlers are attached once, when the holder is created. The event args are built inside
        /// the lambdas, so each tap reports the AdapterPosition and MenuModelItem current at tap
        /// time, and a recycled row reports the item it now shows.
        /// </summary>
        public AlbumPageRightMenuAdapterViewHolder(View itemView, Action<AlbumPageRightMenuAdapterClickEventArgs> clickListener, Action<AlbumPageRightMenuAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            //TextView
            LeftIcon = itemView.FindViewById<TextView>(Resource.Id.menu_cell_leftIcon);
            MenuText = itemView.FindViewById<TextView>(Resource.Id.menu_cell_text);

            itemView.Click += (sender, e) => clickListener(new AlbumPageRightMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, MenuItem = MenuModelItem });
            itemView.LongClick += (sender, e) => longClickListener(new AlbumPageRightMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, MenuItem = MenuModelItem });
        }

    }

   

    public class AlbumPageRightMenuAdapterClickEventArgs : EventArgs
    {
        public View MenuView { get; set; }
        public int MenuPosition { get; set; }
        public MenuModel MenuItem { get; set; }
    }

    public class AlbumPageRightMenuAdapter : RecyclerView.Adapter
    {
        private List<MenuModel> menus;
        private readonly Android.App.Activity activity;

        public event EventHandler<AlbumPageRightMenuAdapterClickEventArgs> ItemClick;
        public event EventHandler<AlbumPageRightMenuAdapterClickEventArgs> ItemLongClick;

        /// <summary>
        /// A null list reports zero rows instead of throwing.
        /// </summary>
        public override int ItemCount
        {
            get
            {

                if (menus != null && menus.Count > 0)
                {
                    return menus.Count;
                }
                else
                {
                    return 0;
                }

            }
        }
        public AlbumPageRightMenuAdapter(Android.App.Activity _activity, List<MenuModel> _menus)
        {
            menus = _menus;
            activity = _activity;


        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.popup_menu_cell, parent, false);

            return new AlbumPageRightMenuAdapterViewHolder(itemView, OnClick, OnLongClick);
        }

        /// <summary>
        /// Items whose name contains "rename" or "delete" in any letter case get the light
        /// FontAwesome5 face for their glyph, so "Delete Playlist" uses it; all others use
        /// AppleFont regular. The MenuIcon char is shown as a one-character string in that font. A
        /// null MenuName throws here.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            var menuItem = menus[position];
            AlbumPageRightMenuAdapterViewHolder _viewHolder = viewHolder as AlbumPageRightMenuAdapterViewHolder;
            if (menuItem.MenuName.ToLower().Contains("rename") || menuItem.MenuName.ToLower().Contains("delete"))
            {
                _viewHolder.LeftIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            }
            else
            {
                _viewHolder.LeftIcon.Typeface = AndroidFonts.AppleFont(SELBERIOFontWeight.Regular);
            }
            _viewHolder.LeftIcon.Text = menuItem.MenuIcon.ToString();
            _viewHolder.MenuText.Text = menuItem.MenuName;
            _viewHolder.MenuText.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            // Stored last so the click handlers built in the view holder report this item.
            _viewHolder.MenuModelItem = menuItem;

        }

        /// <summary>
        /// The null-conditional invoke makes a tap do nothing when no handler has subscribed.
        /// </summary>
        void OnClick(AlbumPageRightMenuAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);
        void OnLongClick(AlbumPageRightMenuAdapterClickEventArgs args) => ItemLongClick?.Invoke(this, args);
    }

    /// <summary>
    /// Holds references to one track row's views and the TrackViewModel shown in it. Deriving from
    /// Java.Lang.Object lets an instance be passed to Android APIs that take a Java object.
    /// </summary>
    public class AlbumTrackViewHolder : Java.Lang.Object
    {
        public TextView TrackTitle { get; set; }
        public TextView TrackComposers { get; set; }
        public TextView TrackArrangers { get; set; }
        public TextView TrackMenu { get; set; }
        public TrackViewModel TrackItem { get; set; }
        public LinearLayout TrackCellContainer { get; set; }
    }
}
