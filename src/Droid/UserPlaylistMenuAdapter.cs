/*
 * Lists ResourcesModel entries as menu rows in a RecyclerView, each with a FontAwesome5 icon and
 * the entry's name. The playlistlevel string given to the constructor decides the icon for every
 * row. At the Folder level, a secured entry gets a different glyph. Each bind stores its model in
 * the view holder, so a tap reports the entry, position and view through ItemClick.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

namespace RalreLor.Droid
{
    public class UserPlaylistMenuAdapterClickEventArgs : EventArgs
    {
        public View MenuView { get; set; }
        public int MenuPosition { get; set; }
        public ResourcesModel ItemModel { get; set; }
    }

    public class UserPlaylistMenuAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView LeftIcon { get; private set; }
        public TextView MenuText { get; private set; }
        /// <summary>
        /// Set on each bind and read when the row is tapped, so a click reports the model the
        /// holder was last bound to.
        /// </summary>
        public ResourcesModel ModelItem { get; set; }

        public UserPlaylistMenuAdapterViewHolder(View itemView, Action<UserPlaylistMenuAdapterClickEventArgs> clickListener) : base(itemView)
        {
            LeftIcon = itemView.FindViewById<TextView>(Resource.Id.cellIcon);
            MenuText = itemView.FindViewById<TextView>(Resource.Id.cellText);

            // AdapterPosition is read at tap time and is -1 while the item is being removed.
            itemView.Click += (sender, e) => clickListener(new UserPlaylistMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, ItemModel = this.ModelItem });
        }
    }

    public class UserPlaylistMenuAdapter : RecyclerView.Adapter
    {
        public event EventHandler<UserPlaylistMenuAdapterClickEventArgs> ItemClick;

        List<ResourcesModel> items;
        readonly Activity activity;
        /// <summary>
        /// Compared case-sensitively with Folder, Playlist and Tab. Any other value leaves the icon
        /// text as the layout or an earlier binding left it.
        /// </summary>
        String playlistlevel = "";


        public override int ItemCount
        {
            get
            {
                if (items != null && items.Count > 0)
                {
                    return items.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public UserPlaylistMenuAdapter(Activity _activity, List<ResourcesModel> _items, String _playlistlevel)
        {
            items = _items;
            activity = _activity;
            playlistlevel = _playlistlevel;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.layout_usermenu_cell, parent, false);

            return new UserPlaylistMenuAdapterViewHolder(itemView, OnClick);
        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            ResourcesModel model = items[position];
            UserPlaylistMenuAdapterViewHolder vh = viewHolder as UserPlaylistMenuAdapterViewHolder;
            vh.LeftIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);

            if (playlistlevel == "Folder")
            {
                // Secured folders get their own glyph; all glyph codes here are drawn in the
                // FontAwesome5 face set above.
                if (model.SecuredPlaylist)
                {
                    vh.LeftIcon.Text = ((char)0xF30D).ToString();
                }
                else
                {
                    vh.LeftIcon.Text = ((char)0xF07B).ToString();
                }
            }
            else if (playlistlevel == "Playlist")
            {
                vh.LeftIcon.Text = ((char)0xF001).ToString();
            }
            else if (playlistlevel == "Tab")
            {
                vh.LeftIcon.Text = ((char)0xF24D).ToString();
            }

            vh.MenuText.Text = model.Name;
            vh.MenuText.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);

            // Stored so the holder's click handler can pass this model in its event args.
            vh.ModelItem = model;

        }


        /// <summary>
        /// Without subscribers a tap is ignored.
        /// </summary>
        void OnClick(UserPlaylistMenuAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);
    }
}
