/*
 * Supplies a RecyclerView with the entries of a playlist, each row showing a fixed icon glyph, the
 * entry's name and a menu glyph that is shown only when the entry can be modified. It reuses the
 * folder-cell layout and view ids; OnCreateViewHolder inflates that layout and gives the holder
 * three private callbacks for the menu tap, row click and long click. OnBindViewHolder fills the
 * row, sets the menu's visibility and stores the model on the holder. Taps then surface as the
 * MenuClick, ItemClick and ItemLongClick events, each carrying the row view, current adapter
 * position and bound model.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace RalreLor.Droid
{
    /// <summary>
    /// Data for one tap: the row view, the holder's adapter position when tapped, and the bound
    /// model.
    /// </summary>
    public class PlaylistItemsListAdapterClickEventArgs : EventArgs
    {
        public View ItemView { get; set; }
        public int ItemPosition { get; set; }
        public PlaylistViewModel ItemModel { get; set; }
    }
    /// <summary>
    /// Holds the folder-cell views reused for playlist entries, plus the model from the latest
    /// bind.
    /// </summary>
    public class PlaylistItemsListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView FolderIcon { get; private set; }
        public TextView FolderTitle { get; private set; }
        public TextView FolderMenu { get; private set; }
        public PlaylistViewModel FolderModel { get; set; }

        public PlaylistItemsListAdapterViewHolder(View itemView, Action<PlaylistItemsListAdapterClickEventArgs> clickListener,
                            Action<PlaylistItemsListAdapterClickEventArgs> longClickListener, Action<PlaylistItemsListAdapterClickEventArgs> menuClickListener) : base(itemView)
        {
            FolderIcon = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_icon);
            FolderTitle = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_title);
            FolderMenu = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_menu);

            // Handlers are attached once per holder and read AdapterPosition and FolderModel at
            // tap time, so they follow the holder through recycling.
            FolderMenu.Click += (sender, e) => menuClickListener(new PlaylistItemsListAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel });
            itemView.Click += (sender, e) => clickListener(new PlaylistItemsListAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel });
            itemView.LongClick += (sender, e) => longClickListener(new PlaylistItemsListAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel });

        }
    }
    public class PlaylistItemsListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Kept by reference; a null list gives zero rows through ItemCount.
        /// </summary>
        private List<PlaylistViewModel> items;
        readonly Activity activity;

        public event EventHandler<PlaylistItemsListAdapterClickEventArgs> MenuClick;
        public event EventHandler<PlaylistItemsListAdapterClickEventArgs> ItemClick;
        public event EventHandler<PlaylistItemsListAdapterClickEventArgs> ItemLongClick;

        public override int ItemCount
        {
            get
            {
                // Null and empty lists both report 0, so binding is never attempted on a null
                // list.
                if (this.items != null && this.items.Count > 0)
                {
                    return this.items.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public PlaylistItemsListAdapter(Activity _activity, List<PlaylistViewModel> _items)
        {
            items = _items;
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflates the same folder-cell layout the folder adapters use, so the view ids looked
            // up in the holder match.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listview_folder_list_cell, parent, false);
            return new PlaylistItemsListAdapterViewHolder(itemView, OnClick, OnLongClick, OnMenuClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // The RecyclerView passes only positions below ItemCount, so this index is valid.
            var item = items[position];
            var holder = viewHolder as PlaylistItemsListAdapterViewHolder;

            holder.FolderIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            holder.FolderIcon.TextSize = 22;
            // The icon is the same single code-point character for every entry, drawn by the icon
            // font at size 22.
            holder.FolderIcon.Text = (char)0xf001 + "";

            holder.FolderTitle.Text = item.Name;
            holder.FolderTitle.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);

            holder.FolderMenu.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            holder.FolderMenu.TextSize = 22;
            holder.FolderMenu.Text = (char)0xf39B + "";

            // The menu glyph shows only for entries that can be modified; Gone frees its space.
            // Both branches run so a recycled holder never keeps an earlier row's visibility.
            if (item.CanModify)
            {
                holder.FolderMenu.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.FolderMenu.Visibility = ViewStates.Gone; 
            }

            // Stored last so later taps on this holder report this entry.
            holder.FolderModel = item;
        }

        /*
        event handler for more options click for item
        */
        void OnMenuClick(PlaylistItemsListAdapterClickEventArgs args) => MenuClick?.Invoke(this, args);

        /*
        event handler for item click
        */
        void OnClick(PlaylistItemsListAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);

        /*
        event handler for item long click
        */
        void OnLongClick(PlaylistItemsListAdapterClickEventArgs args) => ItemLongClick?.Invoke(this, args);
    }
}
