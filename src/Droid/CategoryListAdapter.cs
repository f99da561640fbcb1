/*
 * Shows categories in a RecyclerView as a two-column grid of square tiles, each with a cover image
 * and a caption. OnCreateViewHolder sizes each tile from the screen width. OnBindViewHolder sets
 * margins by the tile's column and row, then fills the image and caption. The view holder turns
 * taps into events carrying the bound category's id.
 */
using Android.App;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using UniversalImageLoader.Core;
using System;
using System.Collections.Generic;

namespace RalreLor.Droid
{
    public class CategoryListAdapterViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Image { get; private set; }
        public TextView Caption { get; private set; }
        /// <summary>
        /// Set on bind. The click handlers read its CategoryID when the tap happens, so the event
        /// carries the category currently bound.
        /// </summary>
        public CategoryModel SelectedCategory { get; set; }

        public CategoryListAdapterViewHolder(View itemView, Action<CategoryListAdapterClickEventArgs> clickListener,
                            Action<CategoryListAdapterClickEventArgs> longClickListener) : base(itemView)
        {
            Image = itemView.FindViewById<ImageView>(Resource.Id.imageAlbumCover);
            Caption = itemView.FindViewById<TextView>(Resource.Id.textCaption);
            itemView.Click += (sender, e) => clickListener(new CategoryListAdapterClickEventArgs { CategoryView = itemView, CategoryPosition = AdapterPosition, CategoryID = SelectedCategory.CategoryID });
            itemView.LongClick += (sender, e) => longClickListener(new CategoryListAdapterClickEventArgs { CategoryView = itemView, CategoryPosition = AdapterPosition, CategoryID = SelectedCategory.CategoryID});
        }
    }

    public class CategoryListAdapterClickEventArgs : EventArgs
    {
        public View CategoryView { get; set; }
        public int CategoryPosition { get; set; }
        public int CategoryID { get; set; }
    }

    public class CategoryListAdapter : RecyclerView.Adapter
    {
        public event EventHandler<CategoryListAdapterClickEventArgs> ItemClick;
        public event EventHandler<CategoryListAdapterClickEventArgs> ItemLongClick;
        private List<CategoryModel> categories = null;
        private readonly Activity activity;

        /// <summary>
        /// Zero for a null or empty list.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (categories != null && categories.Count > 0)
                {
                    return categories.Count;
                }

                return 0;

            }
        }

        public CategoryListAdapter(Activity _activity, List<CategoryModel> _categories)
        {
            categories = _categories;
            activity = _activity;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.CategoryListRow, parent, false);
            // Tile side = (screen width − 30dp) / 2, where 30dp matches the margins of one row set
            // in OnBindViewHolder (10 + 5 + 5 + 10). Example: on a 1080px screen where 30dp
            // converts to 90px, this gives (1080 − 90) / 2 = 495px square tiles.
            int WidthHeight = (ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(30)) / 2;
            itemView.LayoutParameters.Height = WidthHeight;
            itemView.LayoutParameters.Width = WidthHeight;

            return new CategoryListAdapterViewHolder(itemView, OnClick, OnLongClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            CategoryModel item = categories[position];

            CategoryListAdapterViewHolder holder = viewHolder as CategoryListAdapterViewHolder;

            // The cast requires the parent's layout params to support margins.
            ViewGroup.MarginLayoutParams cellLayout = (ViewGroup.MarginLayoutParams)holder.ItemView.LayoutParameters;

            int bigValue = SELBERIOUtility.ConvertDPToPixels(10);
            int smallValue = SELBERIOUtility.ConvertDPToPixels(5);
            // Even positions form the left column (10dp outer left, 5dp inner right), and odd
            // positions form the right column (5dp left, 10dp right). Every tile has 10dp above
            // it, and only the last row gets 10dp below. Example with 6 categories: positions 4
            // (Count − 2) and 5 (Count − 1) get the bottom margin. With 5 categories, only
            // position 4 (Count − 1) does.
            if (position % 2 == 0)
            {
                /// 0,2,4,6
                if (categories != null && position == (categories.Count - 1))
                {
                    cellLayout.SetMargins(bigValue, bigValue, smallValue, bigValue);
                }
                else if (categories != null && position == (categories.Count - 2))
                {
                    cellLayout.SetMargins(bigValue, bigValue, smallValue, bigValue);
                }
                else
                {
                    cellLayout.SetMargins(bigValue, bigValue, smallValue, 0);
                }
            }
            else
            {
                /// 1,3,5,7
                if (categories != null && position == (categories.Count - 1))
                {
                    cellLayout.SetMargins(smallValue, bigValue, bigValue, bigValue);
                }
                else
                {
                    cellLayout.SetMargins(smallValue, bigValue, bigValue, 0);
                }
            }

            holder.Caption.Text = item.CategoryName;
            holder.Caption.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
            holder.SelectedCategory = item;

            holder.Image.SetScaleType(ImageView.ScaleType.CenterCrop);

            var options = new DisplayImageOptions.Builder().CacheInMemory(true).CacheOnDisk(true).Build();
            // The image is loaded through Universal Image Loader from a drawable URI built from
            // CategoryArtCover. The loader's Init runs before DisplayImage on every bind.
            ImageLoader.Instance.Init(ImageLoaderConfiguration.CreateDefault(activity));
            ImageLoader.Instance.DisplayImage("drawable://" + item.CategoryArtCover, holder.Image);
        }

        /// <summary>
        /// Raises the event only when it has subscribers; with none, the tap is dropped.
        /// </summary>
        void OnClick(CategoryListAdapterClickEventArgs args)
        {
            if (ItemClick != null)
            {
                ItemClick(this, args);
            }
        }
        void OnLongClick(CategoryListAdapterClickEventArgs args)
        {
            if (ItemLongClick != null)
            {
                ItemLongClick(this, args);
            }
        }
    }
}
