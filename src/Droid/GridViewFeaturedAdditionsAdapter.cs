/*
 * Shows featured albums in a RecyclerView as a three-column grid of cover tiles with captions.
 * OnCreateViewHolder sizes each tile from the screen width. OnBindViewHolder picks margins from
 * the tile's place in a three-by-three layout and loads the cover with Picasso. The view holder
 * turns taps into events carrying the bound album's Id.
 */
using Android.App;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using System;
using System.Collections.Generic;

namespace RalreLor.Droid
{
    public class FeaturedAdditionsAdapterViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Image { get; private set; }
        public TextView Caption { get; private set; }
        /// <summary>
        /// Set on bind and read by the click handlers at tap time, so the event carries the Id of
        /// the album currently bound.
        /// </summary>
        public TrackListModel Album { get; set; }

        public FeaturedAdditionsAdapterViewHolder(View itemView, Action<FeaturedAdditionsAdapterClickEventArgs> clickListener,
                            Action<FeaturedAdditionsAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            Image = itemView.FindViewById<ImageView>(Resource.Id.imageAlbumCover);
            Caption = itemView.FindViewById<TextView>(Resource.Id.textCaption);
            itemView.Click += (sender, e) => clickListener(new FeaturedAdditionsAdapterClickEventArgs { FAView = itemView, FAPosition = AdapterPosition, FACatalogueID = Album.Id });
            itemView.LongClick += (sender, e) => longClickListener(new FeaturedAdditionsAdapterClickEventArgs { FAView = itemView, FAPosition = AdapterPosition, FACatalogueID = Album.Id });
        }
    }

    public class FeaturedAdditionsAdapterClickEventArgs : EventArgs
    {
        public View FAView { get; set; }
        public int FAPosition { get; set; }
        public string FACatalogueID { get; set; }
    }

    public class FeaturedAdditionsAdapter : RecyclerView.Adapter
    {
        public event EventHandler<FeaturedAdditionsAdapterClickEventArgs> ItemClick;
        public event EventHandler<FeaturedAdditionsAdapterClickEventArgs> ItemLongClick;
        private List<TrackListModel> catalogues = null;
        private readonly Activity activity;

        /// <summary>
        /// Zero for a null or empty list.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (catalogues != null && catalogues.Count > 0)
                {
                    return catalogues.Count;
                } 

                return 0;
               
            }
        }

        public FeaturedAdditionsAdapter(Activity _activity, List<TrackListModel> _catalogues)
        {
            catalogues = _catalogues;
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.FeaturedAdditionsRow, parent, false);

            int margin = SELBERIOUtility.ConvertDPToPixels(5);
            int margin2 = SELBERIOUtility.ConvertDPToPixels(8);
            int margin3 = SELBERIOUtility.ConvertDPToPixels(10);

            // Tile width = (screen width − 46dp) / 3, where 46dp is the sum of one row's
            // horizontal margins set in OnBindViewHolder (10 + 5, 8 + 8, 5 + 10). The height adds
            // 35dp below the square for the caption. Example: on a 1080px screen where 46dp
            // converts to 138px, tiles are 314px wide and 314px plus 35dp tall.
            int WidthHeight = (ScreenUtility.ScreenWidth - (margin3+ margin + margin2 + margin2 + margin + margin3)) / 3;
            itemView.LayoutParameters.Height = WidthHeight + SELBERIOUtility.ConvertDPToPixels(35);
            itemView.LayoutParameters.Width = WidthHeight;

            return new FeaturedAdditionsAdapterViewHolder(itemView, OnClick, OnLongClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            TrackListModel item = catalogues[position];

            FeaturedAdditionsAdapterViewHolder holder = viewHolder as FeaturedAdditionsAdapterViewHolder;

            ViewGroup.MarginLayoutParams cellLayout = (ViewGroup.MarginLayoutParams)holder.ItemView.LayoutParameters;

            int margin = SELBERIOUtility.ConvertDPToPixels(5);
            int margin2 = SELBERIOUtility.ConvertDPToPixels(8);
            int margin3 = SELBERIOUtility.ConvertDPToPixels(10);

            // Margins follow a three-by-three grid. The left column has 10dp on its left, the
            // right column 10dp on its right, and the middle column 8dp on both sides. The first
            // row gets 10dp on top and the third row 10dp below; other edges get 5dp. Position 4,
            // the centre, and any position past 8 take the else branch: 8dp sides and 5dp top and
            // bottom.
            if (position == 0)
            {
                cellLayout.SetMargins(margin3, margin3, margin, margin);
            }
            else if (position == 1)
            {
                cellLayout.SetMargins(margin2, margin3, margin2, margin);
            }
            else if (position == 2)
            {
                cellLayout.SetMargins(margin, margin3, margin3, margin);
            }
            else if (position == 3)
            {
                cellLayout.SetMargins(margin3, margin, margin, margin);
            }
            else if (position == 5)
            {
                cellLayout.SetMargins(margin, margin, margin3, margin);
            }
            else if (position == 6)
            {
                cellLayout.SetMargins(margin3, margin, margin, margin3);
            }
            else if (position == 7)
            {
                cellLayout.SetMargins(margin2, margin, margin2, margin3);
            }
            else if (position == 8)
            {
                cellLayout.SetMargins(margin, margin, margin3, margin3);
            }
            else
            {
                cellLayout.SetMargins(margin2, margin, margin2, margin);
            }

            holder.Caption.Text = item.Title;
            holder.Caption.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            holder.Album = item;
            // Picasso shows the placeholder mipmap in the tile until the high-resolution cover has
            // loaded.
            Picasso.With(activity).Load(item.AlbumCoverHighRes).Placeholder(Resource.Mipmap.placeholder_selberio).Into(holder.Image);
        }

        /// <summary>
        /// Raises the event only when it has subscribers; with none, the tap is dropped.
        /// </summary>
        void OnClick(FeaturedAdditionsAdapterClickEventArgs args)
        {
            if (ItemClick != null)
            {
                ItemClick(this, args);
            }
        }
        void OnLongClick(FeaturedAdditionsAdapterClickEventArgs args)
        {
            if (ItemLongClick != null)
            {
                ItemLongClick(this, args);
            }
        }
    }
}
