/*
 * Supplies a RecyclerView with one row per playlist model, each row showing a fixed icon glyph,
 * the model's name and a menu glyph. OnCreateViewHolder inflates the shared folder-cell layout and
 * hands the view holder three private callbacks, which the holder wires to the row's click, long
 * click and menu-tap events. OnBindViewHolder fills the row and stores the model on the holder, so
 * a later tap reports whatever model and adapter position are bound at that moment. The callback
 * then raises the public MenuClick, ItemClick or ItemLongClick event, with the adapter as sender.
 */
using System;
using Android.App;
using Android.Widget;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Graphics;

namespace RalreLor.Droid
{
  
    /// <summary>
    /// Carries one tap to subscribers: the row view, the holder's adapter position at the moment of
    /// the tap, and the model the holder last bound.
    /// </summary>
    public class OfflineContentPlaylistsAdapterClickEventArgs : EventArgs
    {
        public View ItemView { get; set; }
        public int ItemPosition { get; set; }
        public PlaylistViewModel ItemModel { get; set; }
    }
    /// <summary>
    /// Caches the three text views of a folder cell plus the model last bound to it; the adapter
    /// overwrites FolderModel on each bind, so a recycled holder always points at its current row.
    /// </summary>
    public class OfflineContentPlaylistsAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView FolderIcon { get; private set; }
        public TextView FolderTitle { get; private set; }
        public TextView FolderMenu { get; private set; }
        public PlaylistViewModel FolderModel { get; set; }

        public OfflineContentPlaylistsAdapterViewHolder(View itemView, Action<OfflineContentPlaylistsAdapterClickEventArgs> clickListener,
                            Action<OfflineContentPlaylistsAdapterClickEventArgs> longClickListener, Action<OfflineContentPlaylistsAdapterClickEventArgs> menuClickListener) : base(itemView)
        {
            FolderIcon = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_icon);
            FolderTitle = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_title);
            FolderMenu = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_menu);

            // Each handler reads AdapterPosition and FolderModel when the tap happens, not when
            // the handler is attached, so recycled holders report their current row; because they
            // are attached only here, once per holder, rebinding adds no duplicate handlers.
            FolderMenu.Click += (sender, e) => menuClickListener(new OfflineContentPlaylistsAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel });
            itemView.Click += (sender, e) => clickListener(new OfflineContentPlaylistsAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel});
            itemView.LongClick += (sender, e) => longClickListener(new OfflineContentPlaylistsAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel });

        }
    }
    public class OfflineContentPlaylistsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The caller's list reference is kept as is, and ItemCount and OnBindViewHolder both read
        /// it directly.
        /// </summary>
        private List<PlaylistViewModel> items;
        readonly Activity activity;

        public event EventHandler<OfflineContentPlaylistsAdapterClickEventArgs> MenuClick;
        public event EventHandler<OfflineContentPlaylistsAdapterClickEventArgs> ItemClick;
        public event EventHandler<OfflineContentPlaylistsAdapterClickEventArgs> ItemLongClick;

        public override int ItemCount
        {
            get
            {
                // A null list counts as empty, so the RecyclerView shows no rows instead of
                // failing on Count.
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

        public OfflineContentPlaylistsAdapter(Activity _activity, List<PlaylistViewModel> _items)
        {
            items = _items;
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing the parent with attachToRoot false lets the layout's size parameters apply
            // while leaving it to the RecyclerView to add the cell.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listview_folder_list_cell, parent, false);
            // The three method groups become the holder's listeners; each forwards to one public
            // event.
            return new OfflineContentPlaylistsAdapterViewHolder(itemView, OnClick, OnLongClick, OnMenuClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // The RecyclerView only binds positions from 0 to ItemCount - 1, and ItemCount is 0
            // for a null list, so items is non-null here.
            var item = items[position];
            var holder = viewHolder as OfflineContentPlaylistsAdapterViewHolder;

            // Icon and menu both use the icon font at text size 22; each Text is a single
            // character made from a code point, which that font draws as a glyph.
            holder.FolderIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            holder.FolderIcon.TextSize = 22;
            holder.FolderIcon.Text = (char)0xf03c + "";

            holder.FolderTitle.Text = item.Name;
            holder.FolderTitle.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);

            holder.FolderMenu.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            holder.FolderMenu.TextSize = 22;
            holder.FolderMenu.Text = (char)0xf39B + "";

            // Stored last so the holder's tap handlers report this model from now on.
            holder.FolderModel = item;
        }

        /*
        event handler for more options click for item
        */
        void OnMenuClick(OfflineContentPlaylistsAdapterClickEventArgs args) => MenuClick?.Invoke(this, args);

        /*
        event handler for item click
        */
        void OnClick(OfflineContentPlaylistsAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);

        /*
        event handler for item long click
        */
        void OnLongClick(OfflineContentPlaylistsAdapterClickEventArgs args) => ItemLongClick?.Invoke(this, args);
    }
}
