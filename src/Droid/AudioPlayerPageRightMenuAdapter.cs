/*
 * Shows a list of menu entries in a RecyclerView, each row holding an icon label and a name taken
 * from a MenuModel. The view holder wires the row's click and long click once, when it is created.
 * It reads its position and bound MenuModel only when the tap happens, so a recycled row reports
 * the entry bound to it at that moment. The adapter forwards those taps to its ItemClick and
 * ItemLongClick events.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace RalreLor.Droid
{
    public class AudioPlayerPageRightMenuAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView LeftIcon { get; private set; }
        public TextView MenuText { get; private set; }

        /// <summary>
        /// Set by OnBindViewHolder on each bind and read by the click handlers, so taps report the
        /// entry currently bound.
        /// </summary>
        public MenuModel MenuModelItem { get; set; }

        public AudioPlayerPageRightMenuAdapterViewHolder(View itemView, Action<AudioPlayerPageRightMenuAdapterClickEventArgs> clickListener,
                            Action<AudioPlayerPageRightMenuAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            LeftIcon = itemView.FindViewById<TextView>(Resource.Id.textLeftIcon);
            MenuText = itemView.FindViewById<TextView>(Resource.Id.textName);
            // AdapterPosition is read at tap time rather than at creation, so it follows
            // rebinding.
            itemView.Click += (sender, e) => clickListener(new AudioPlayerPageRightMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, MenuItem = MenuModelItem });
            itemView.LongClick += (sender, e) => longClickListener(new AudioPlayerPageRightMenuAdapterClickEventArgs { MenuView = itemView, MenuPosition = AdapterPosition, MenuItem = MenuModelItem });
        }
    }

    public class AudioPlayerPageRightMenuAdapterClickEventArgs : EventArgs
    {
        public View MenuView { get; set; }
        public int MenuPosition { get; set; }
        public MenuModel MenuItem { get; set; }
    }

    public class AudioPlayerPageRightMenuAdapter : RecyclerView.Adapter
    {
        public event EventHandler<AudioPlayerPageRightMenuAdapterClickEventArgs> ItemClick;
        public event EventHandler<AudioPlayerPageRightMenuAdapterClickEventArgs> ItemLongClick;
        private List<MenuModel> menus = null;
        private readonly Activity activity;

        /// <summary>
        /// Zero for a null or empty list.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (menus != null && menus.Count > 0)
                {
                    return menus.Count;
                }

                return 0;

            }
        }

        public AudioPlayerPageRightMenuAdapter(Activity _activity, List<MenuModel> _menus)
        {
            menus = _menus;
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AudioPlayerMenuRecyclerViewItem, parent, false);

            return new AudioPlayerPageRightMenuAdapterViewHolder(itemView, OnClick, OnLongClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            MenuModel item = menus[position];

            AudioPlayerPageRightMenuAdapterViewHolder holder = viewHolder as AudioPlayerPageRightMenuAdapterViewHolder;

            // Menu names are compared case-insensitively with entries 2 to 5 of
            // Messages.Playlist_ViewMenuList. A match gets the FontAwesome light typeface for its
            // icon, and any other name gets the AppleFont regular one. Both matching branches set
            // the same typeface.
            if (item.MenuName.ToLower() == Messages.Playlist_ViewMenuList[2].ToLower() || item.MenuName.ToLower() == Messages.Playlist_ViewMenuList[4].ToLower())
            {
                holder.LeftIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            }
            else if (item.MenuName.ToLower() == Messages.Playlist_ViewMenuList[3].ToLower() || item.MenuName.ToLower() == Messages.Playlist_ViewMenuList[5].ToLower())
            {
                holder.LeftIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            }
            else
            {
                holder.LeftIcon.Typeface = AndroidFonts.AppleFont(SELBERIOFontWeight.Regular);
            }

            // The icon text comes from MenuIcon through ToString, so it must be a glyph of the
            // typeface chosen above.
            holder.LeftIcon.Text = item.MenuIcon.ToString();
            holder.MenuText.Text = item.MenuName;
            holder.MenuText.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            holder.MenuModelItem = item;
        }

        /// <summary>
        /// Raises the event only when it has subscribers; with none, the tap is dropped.
        /// </summary>
        void OnClick(AudioPlayerPageRightMenuAdapterClickEventArgs args)
        {
            if (ItemClick != null)
            {
                ItemClick(this, args);
            }
        }
        void OnLongClick(AudioPlayerPageRightMenuAdapterClickEventArgs args)
        {
            if (ItemLongClick != null)
            {
                ItemLongClick(this, args);
            }
        }
    }
}
