/*
 * Supplies a RecyclerView with the playlist page's side menu: each row shows a model's icon
 * character and its name. OnCreateViewHolder inflates the page-menu cell layout and gives the
 * holder two private callbacks for row click and long click. OnBindViewHolder chooses the icon's
 * font from the menu name, fills the row and stores the model on the holder. A tap raises
 * ItemClick or ItemLongClick with the adapter as sender and the row view, current position and
 * bound model in the args.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Graphics;

namespace RalreLor.Droid
{
    /// <summary>
    /// Caches one menu cell's icon and text views and the model from the latest bind.
    /// </summary>
    public class PlaylistPageRightMenuAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView LeftIcon { get; private set; }
        public TextView MenuText { get; private set; }
        public MenuModel MenuModelItem { get; set; }

        public PlaylistPageRightMenuAdapterViewHolder(View itemView, Action<PlaylistPageRightMenuAdapterClickEventArgs> clickListener,
                            Action<PlaylistPageRightMenuAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            LeftIcon = itemView.FindViewById<TextView>(Resource.Id.menu_left_icon);
            MenuText = itemView.FindViewById<TextView>(Resource.Id.menu_text);

            // The handlers read position and model at tap time, so a recycled holder reports the
            // row it currently shows.
            itemView.Click += (sender, e) => clickListener(new PlaylistPageRightMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, MenuItem = MenuModelItem });
            itemView.LongClick += (sender, e) => longClickListener(new PlaylistPageRightMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, MenuItem = MenuModelItem });

        }
    }
    /// <summary>
    /// Data for one menu tap: the row view, its adapter position when tapped, and the bound menu
    /// model.
    /// </summary>
    public class PlaylistPageRightMenuAdapterClickEventArgs : EventArgs
    {
        public View MenuView { get; set; }
        public int MenuPosition { get; set; }
        public MenuModel MenuItem { get; set; }
    }
    public class PlaylistPageRightMenuAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Held by reference; a null list means an empty menu.
        /// </summary>
        private List<MenuModel> menus;
        readonly Activity activity;

        public event EventHandler<PlaylistPageRightMenuAdapterClickEventArgs> ItemClick;
        public event EventHandler<PlaylistPageRightMenuAdapterClickEventArgs> ItemLongClick;

        public override int ItemCount
        {
            get
            {
                // A null or empty list gives 0 rows.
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

        public PlaylistPageRightMenuAdapter(Activity _activity, List<MenuModel> _menus)
        {
            menus = _menus;
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Uses its own page-menu cell layout, which holds the same menu_left_icon and
            // menu_text ids the holder looks up.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listview_playlist_page_menu_cell, parent, false);
            return new PlaylistPageRightMenuAdapterViewHolder(itemView, OnClick, OnLongClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            var menu = menus[position];
            var holder = viewHolder as PlaylistPageRightMenuAdapterViewHolder;

            // The name is lower-cased and searched for two substrings; a match draws the icon with
            // the icon font, any other row with the other font. Example: "Rename Playlist"
            // lower-cases to "rename playlist", which contains "rename", so the icon font is used.
            if (menu.MenuName.ToLower().Contains("rename") || menu.MenuName.ToLower().Contains("delete"))
            {
                holder.LeftIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            }
            else{
                holder.LeftIcon.Typeface = AndroidFonts.AppleFont(SELBERIOFontWeight.Regular);
            }

            // MenuIcon is turned into text with ToString and drawn in whichever font was just
            // chosen.
            holder.LeftIcon.Text = menu.MenuIcon.ToString();

            holder.MenuText.Text = menu.MenuName;
            holder.MenuText.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);

            // Set last so the holder's tap handlers report this model.
            holder.MenuModelItem = menu;
        }

        /*
        event handler for item click
        */
        void OnClick(PlaylistPageRightMenuAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);

        /*
        event handler for item long click
        */
        void OnLongClick(PlaylistPageRightMenuAdapterClickEventArgs args) => ItemLongClick?.Invoke(this, args);
    }
}
