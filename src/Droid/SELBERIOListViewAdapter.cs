/*
 * Feeds a ListView with track cells, each showing an artwork image loaded by Picasso and a title.
 * GetView builds a fresh cell and holder on each call and sizes the cell and its artwork by
 * position: the first and last rows are 5 dp taller than the rest, and that extra space goes to
 * the top of the first row and the bottom of the last. The dp sizes are converted to pixels once,
 * on first use of the class, and shared by all instances.
 */
using Android.App;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android;
using Square.Picasso;
using Android.Graphics;

namespace RalreLor.Droid
{
    public class SELBERIOListViewAdapter : BaseAdapter<TrackListModel>
    {
        /// <summary>
        /// Pixel sizes for 5, 10 and 120 dp. Example: a middle row is 120 + 10 = 130 dp tall, while
        /// the first and last rows are 120 + 10 + 5 = 135 dp.
        /// </summary>
        static readonly int nH5 = SELBERIOUtility.ConvertDPToPixels(5);
        static readonly int nH10 = SELBERIOUtility.ConvertDPToPixels(10);
        static readonly int nH120 = SELBERIOUtility.ConvertDPToPixels(120);

        /// <summary>
        /// Kept by reference; Count, the indexer and GetView all read it directly.
        /// </summary>
        private List<TrackListModel> items;
        private Activity context;
        /// <summary>
        /// Each GetView call overwrites vwItem and vwHolder, so they only ever describe the most
        /// recently built cell.
        /// </summary>
        private View vwItem;

        private SELBERIOListViewHolder vwHolder;
        public SELBERIOListViewAdapter(Activity _context, List<TrackListModel> _items)
        {
            this.context = _context;
            this.items = _items;
        }
        /// <summary>
        /// The id is simply the row position.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get
            {
                // A null or empty list reports 0 rows, so the ListView asks for no views.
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
        public override TrackListModel this[int position]
        {
            get
            {
                // A null or empty list yields null for any index; otherwise the list's own indexer
                // is used, so an out-of-range index throws.
                if (this.items != null && this.items.Count > 0)
                {
                    return this.items[position];
                }
                else
                {
                    return null;
                }
            }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var album = this.items[position];
            this.vwItem = convertView;
      
            this.vwItem = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listview_album_track_cell, parent, false);
            // A new holder is built for the new cell and filled with its artwork and title views.
            this.vwHolder = new SELBERIOListViewHolder();

            this.vwHolder.AlbumArtwork = this.vwItem.FindViewById<ImageView>(Resource.Id.track_cell_album_artwork);
            this.vwHolder.AlbumTitle = this.vwItem.FindViewById<TextView>(Resource.Id.track_cell_album_title);
            this.vwHolder.AlbumTitle.Typeface = AndroidFonts.FiraSans(SELBERIOFontWeight.Regular);

            // Height depends on position: position 0 and position Count - 1 get 135 dp, all others
            // 130 dp. With a single item, position 0 is both and the first branch applies.
            if (position == 0)
            {
                // Android version 21 and above gets LinearLayout parameters, older versions
                // AbsListView parameters; the height is the same in both.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    this.vwItem.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, SELBERIOListViewAdapter.nH120 + SELBERIOListViewAdapter.nH10 + SELBERIOListViewAdapter.nH5);
                }
                else
                {
                    this.vwItem.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, SELBERIOListViewAdapter.nH120 + SELBERIOListViewAdapter.nH10 + SELBERIOListViewAdapter.nH5);
                }
            }
            else if (position == this.items.Count - 1)
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    this.vwItem.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, SELBERIOListViewAdapter.nH120 + SELBERIOListViewAdapter.nH10 + SELBERIOListViewAdapter.nH5);
                }
                else
                {
                    this.vwItem.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, SELBERIOListViewAdapter.nH120 + SELBERIOListViewAdapter.nH10 + SELBERIOListViewAdapter.nH5);
                }
            }
            else
            {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    this.vwItem.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, SELBERIOListViewAdapter.nH120 + SELBERIOListViewAdapter.nH10);
                }
                else
                {
                    this.vwItem.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, SELBERIOListViewAdapter.nH120 + SELBERIOListViewAdapter.nH10);
                }
            }
            
            this.vwHolder.AlbumTitle.Text = album.Title;
            // Only width and height of the inflated title's existing parameters change, so the
            // title fills its space in both directions.
            this.vwHolder.AlbumTitle.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
            this.vwHolder.AlbumTitle.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;

            //load image on-the-fly
            Picasso.With(this.context)
                           .Load(album.AlbumCoverLowRes)
                           .Placeholder(Resource.Drawable.album_artwork_placeholder)
                           .Into(this.vwHolder.AlbumArtwork);

            // Padding and artwork margins follow the same first/middle/last split as the height.
            // Example: the first row's artwork is 120 dp with top margin 10 and bottom 5, making
            // 135 dp vertically to match the row; a middle row uses 5 and 5, making 130 dp.
            if (position == 0)
            {
                // Title padding here is left 5, top 10, right 15 (nH10 + nH5), bottom 5 dp; the
                // last row swaps the 10 to the bottom.
                this.vwHolder.AlbumTitle.SetPadding(SELBERIOListViewAdapter.nH5, SELBERIOListViewAdapter.nH10, SELBERIOListViewAdapter.nH10 + SELBERIOListViewAdapter.nH5, SELBERIOListViewAdapter.nH5);
                this.vwHolder.AlbumArtwork.LayoutParameters = new LinearLayout.LayoutParams(SELBERIOListViewAdapter.nH120, SELBERIOListViewAdapter.nH120) { LeftMargin = SELBERIOListViewAdapter.nH10, TopMargin = SELBERIOListViewAdapter.nH10, BottomMargin = SELBERIOListViewAdapter.nH5, RightMargin = SELBERIOListViewAdapter.nH5 };
            }
            else if (position == this.items.Count - 1)
            {
                this.vwHolder.AlbumTitle.SetPadding(SELBERIOListViewAdapter.nH5, SELBERIOListViewAdapter.nH5, SELBERIOListViewAdapter.nH10 + SELBERIOListViewAdapter.nH5, SELBERIOListViewAdapter.nH10);
                this.vwHolder.AlbumArtwork.LayoutParameters = new LinearLayout.LayoutParams(SELBERIOListViewAdapter.nH120, SELBERIOListViewAdapter.nH120) { LeftMargin = SELBERIOListViewAdapter.nH10, TopMargin = SELBERIOListViewAdapter.nH5, BottomMargin = SELBERIOListViewAdapter.nH10, RightMargin = SELBERIOListViewAdapter.nH5 };
            }
            else
            {
                this.vwHolder.AlbumTitle.SetPadding(SELBERIOListViewAdapter.nH5, SELBERIOListViewAdapter.nH5, SELBERIOListViewAdapter.nH10 + SELBERIOListViewAdapter.nH5, SELBERIOListViewAdapter.nH5);
                this.vwHolder.AlbumArtwork.LayoutParameters = new LinearLayout.LayoutParams(SELBERIOListViewAdapter.nH120, SELBERIOListViewAdapter.nH120) { LeftMargin = SELBERIOListViewAdapter.nH10, TopMargin = SELBERIOListViewAdapter.nH5, BottomMargin = SELBERIOListViewAdapter.nH5, RightMargin = SELBERIOListViewAdapter.nH5 };
            }
           
            // Returns the newly built cell for the ListView to place at this position.
            return vwItem;
        }

       
    }
}
