/*
 * Supplies a RecyclerView with playlist folders: each row shows an icon that depends on whether
 * the folder is secured, the folder name, and a menu glyph shown only for folders that can be
 * modified. OnCreateViewHolder inflates the shared folder-cell layout and passes three private
 * callbacks to the holder, which binds them to the menu tap, row click and row long click.
 * OnBindViewHolder resets every state-dependent view on each bind and stores the model on the
 * holder. A tap raises MenuClick, ItemClick or ItemLongClick carrying the row view, its current
 * adapter position and the bound model.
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
using Android;

namespace RalreLor.Droid
{
    /// <summary>
    /// Data for one tap: the row view, the holder's adapter position when tapped, and the folder
    /// model bound at that time.
    /// </summary>
    public class PlaylistFolderItemListAdapterClickEventArgs : EventArgs
    {
        public View ItemView { get; set; }
        public int ItemPosition { get; set; }
        public PlaylistViewModel ItemModel { get; set; }
    }
    /// <summary>
    /// Caches the folder cell's icon, title and menu views, plus the model from the latest bind.
    /// </summary>
    public class PlaylistFolderItemListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView FolderIcon { get; private set; }
        public TextView FolderTitle { get; private set; }
        public TextView FolderMenu { get; private set; }
        public PlaylistViewModel FolderModel { get; set; }

        public PlaylistFolderItemListAdapterViewHolder(View itemView, Action<PlaylistFolderItemListAdapterClickEventArgs> clickListener,
                            Action<PlaylistFolderItemListAdapterClickEventArgs> longClickListener, Action<PlaylistFolderItemListAdapterClickEventArgs> menuClickListener) : base(itemView)
        {
            FolderIcon = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_icon);
            FolderTitle = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_title);
            FolderMenu = itemView.FindViewById<TextView>(Resource.Id.playlist_folder_menu);

            // The menu view has its own Click handler, separate from the row's, so subscribers can
            // tell a menu tap (MenuClick) from a row tap (ItemClick).
            FolderMenu.Click += (sender, e) => menuClickListener(new PlaylistFolderItemListAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel });
            itemView.Click += (sender, e) => clickListener(new PlaylistFolderItemListAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel});
            itemView.LongClick += (sender, e) => longClickListener(new PlaylistFolderItemListAdapterClickEventArgs { ItemView = itemView, ItemPosition = AdapterPosition, ItemModel = FolderModel });

        }
    }
    public class PlaylistFolderItemListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Kept by reference; ItemCount and OnBindViewHolder read it directly.
        /// </summary>
        private List<PlaylistViewModel> folders;
        readonly Activity activity;

        public event EventHandler<PlaylistFolderItemListAdapterClickEventArgs> MenuClick;
        public event EventHandler<PlaylistFolderItemListAdapterClickEventArgs> ItemClick;
        public event EventHandler<PlaylistFolderItemListAdapterClickEventArgs> ItemLongClick;

        public override int ItemCount
        {
            get
            {
                // A null list counts as empty, giving zero rows.
                if (this.folders != null && this.folders.Count > 0)
                {
                    return this.folders.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public PlaylistFolderItemListAdapter(Activity _activity, List<PlaylistViewModel> _folders)
        {
            folders = _folders;
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Same folder-cell layout as the other playlist adapters; attachToRoot false leaves
            // adding the cell to the RecyclerView.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listview_folder_list_cell, parent, false);
            return new PlaylistFolderItemListAdapterViewHolder(itemView, OnClick, OnLongClick, OnMenuClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            // Position lies within 0 to ItemCount - 1, so the list is non-null here.
            var folder = folders[position];
            var holder = viewHolder as PlaylistFolderItemListAdapterViewHolder;

            holder.FolderIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            holder.FolderIcon.TextSize = 22;

            // SecuredPlaylist picks one of two icon code points; both branches set Text, so a
            // recycled holder never keeps the previous folder's icon.
            if(folder.SecuredPlaylist){
                holder.FolderIcon.Text = (char)0xf30d + "";
            }
            else {
                holder.FolderIcon.Text = (char)0xf07b + "";
            }

            holder.FolderTitle.Text = folder.Name;
            holder.FolderTitle.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);

            holder.FolderMenu.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            holder.FolderMenu.TextSize = 22;
            holder.FolderMenu.Text = (char)0xf39B + "";

            // CanModify decides whether the menu glyph shows; Gone also removes its space from the
            // row. Both branches run on every bind because a recycled holder may have been hidden
            // for an earlier folder.
            if (folder.CanModify) {
                holder.FolderMenu.Visibility = ViewStates.Visible;
            }
            else {
                holder.FolderMenu.Visibility = ViewStates.Gone; 
            }

            // Stored last so later taps on this holder report this folder.
            holder.FolderModel = folder;
        }

        /// <summary>
        /// Forwards a menu tap from a holder to MenuClick subscribers; with none attached, nothing
        /// happens.
        /// </summary>
        void OnMenuClick(PlaylistFolderItemListAdapterClickEventArgs args) => MenuClick?.Invoke(this, args);

        /*
        event handler for item click
        */
        void OnClick(PlaylistFolderItemListAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);

        /*
        event handler for item long click
        */
        void OnLongClick(PlaylistFolderItemListAdapterClickEventArgs args) => ItemLongClick?.Invoke(this, args);
    }
}
