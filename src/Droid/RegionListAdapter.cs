/*
 * Presents CategoryModel regions in a RecyclerView as square cells, two to a row, each with a
 * cover image and a caption. OnCreateViewHolder sizes each cell from the screen width and gives
 * the holder two callbacks. The holder's click and long-click handlers build event args with the
 * item's current adapter position and pass them to those callbacks, which raise ItemClick and
 * ItemLongClick. OnBindViewHolder sets per-column margins and loads the cover through Universal
 * Image Loader.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using UniversalImageLoader.Core;
using Android.App;
using Android.Support.V7.Widget;


namespace RalreLor.Droid
{
    public class RegionListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Image { get; private set; }
        public TextView Caption { get; private set; }

        public RegionListAdapterViewHolder(View itemView, Action<RegionListAdapterClickEventArgs> clickListener, Action<RegionListAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            Image = itemView.FindViewById<ImageView>(Resource.Id.imageView);
            Caption = itemView.FindViewById<TextView>(Resource.Id.textView);

            // AdapterPosition is read when the tap happens, so it follows items moved after
            // binding; it is -1 (NO_POSITION) while a removal is still pending.
            itemView.Click += (sender, e) => clickListener(new RegionListAdapterClickEventArgs { RegionView = itemView, RegionPosition = AdapterPosition });
            itemView.LongClick += (sender, e) => longClickListener(new RegionListAdapterClickEventArgs { RegionView = itemView, RegionPosition = AdapterPosition });
        }
    }

    public class RegionListAdapterClickEventArgs : EventArgs
    {
        public View RegionView { get; set; }
        public int RegionPosition { get; set; }
    }

    public class RegionListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised through OnClick; with no subscribers a tap does nothing.
        /// </summary>
        public event EventHandler<RegionListAdapterClickEventArgs> ItemClick;
        public event EventHandler<RegionListAdapterClickEventArgs> ItemLongClick;

        List<CategoryModel> regions;
        readonly Activity activity;

        public override int ItemCount
        {
            get
            {
                // A null or empty list reports zero items.
                if (regions != null && regions.Count > 0)
                {
                    return regions.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public RegionListAdapter(Activity _activity, List<CategoryModel> _regions)
        {
            regions = _regions; 
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.layout_region_list_cell, parent, false);

            int nScreenWidth = Application.Context.Resources.DisplayMetrics.WidthPixels;
            // Half the screen width after removing 30 dp, which equals the 10 + 5 + 5 + 10 dp of
            // margins two cells in a row get. Example: a 1080 px screen where 30 dp is 90 px gives
            // (1080 - 90) / 2 = 495 px square cells.
            int nCellSize = (nScreenWidth - SELBERIOUtility.ConvertDPToPixels(10 + 20)) / 2;
            itemView.LayoutParameters.Height = nCellSize;
            itemView.LayoutParameters.Width = nCellSize;

            // OnClick and OnLongClick go in as callbacks, so the holder raises the adapter's
            // events without holding the adapter.
            return new RegionListAdapterViewHolder(itemView, OnClick, OnLongClick);
        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            CategoryModel model = regions[position];
            RegionListAdapterViewHolder vh = viewHolder as RegionListAdapterViewHolder;

            // Margins below are written into this params object in place.
            ViewGroup.MarginLayoutParams _params = (ViewGroup.MarginLayoutParams)vh.ItemView.LayoutParameters;

            int nOuterMarginSize = SELBERIOUtility.ConvertDPToPixels(10);
            int nInnerMarginSize = SELBERIOUtility.ConvertDPToPixels(5);
            // Even positions act as the left column (outer margin left, inner right) and odd ones
            // as the right column. Only the last item also gets an outer bottom margin, so with an
            // odd count the final cell sits alone on the left with space below it.
            if (position % 2 == 0)
            {
                if (regions != null && position == regions.Count - 1)
                {
                    _params.SetMargins(nOuterMarginSize, nOuterMarginSize, nInnerMarginSize, nOuterMarginSize);
                }
                else
                {
                    _params.SetMargins(nOuterMarginSize, nOuterMarginSize, nInnerMarginSize, 0);
                }
            }
            else
            {
                if (regions != null && position == regions.Count - 1)
                {
                    _params.SetMargins(nInnerMarginSize, nOuterMarginSize, nOuterMarginSize, nOuterMarginSize);
                }
                else
                {
                    _params.SetMargins(nInnerMarginSize, nOuterMarginSize, nOuterMarginSize, 0);
                }

            }

            vh.Caption.Text = model.CategoryName;
            vh.Caption.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal); ;

            vh.Image.SetScaleType(ImageView.ScaleType.CenterCrop);
            UniversalImageLoader.Core.DisplayImageOptions options = new DisplayImageOptions.Builder().CacheInMemory(true).CacheOnDisk(true).Build();

            ImageLoader.Instance.Init(ImageLoaderConfiguration.CreateDefault(activity));
            ImageLoader.Instance.DisplayImage(
                "drawable://" + model.CategoryArtCover,
                vh.Image);

        }


        /// <summary>
        /// Null-conditional invoke: without a subscriber the click is ignored.
        /// </summary>
        void OnClick(RegionListAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);
        void OnLongClick(RegionListAdapterClickEventArgs args) => ItemLongClick?.Invoke(this, args);
    }
}
