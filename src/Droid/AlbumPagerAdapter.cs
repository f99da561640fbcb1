/*
 * Drives a ViewPager over a fixed, caller-built list of views for one album. The first page is an
 * ImageView that shows the album artwork, and every later page is a WebView that shows album
 * metadata as HTML. The views are created elsewhere and only filled in here, so the list must keep
 * that type order.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Webkit;
using Android.Widget;
using Java.Lang;
using Square.Picasso;
using System.Collections.Generic;
using System.IO;
using Object = Java.Lang.Object;

namespace RalreLor.Droid
{

	public class AlbumPagerAdapter : PagerAdapter
	{
		private Context context;
        private TrackListModel albumdata;
		private List<Android.Views.View> pagelist;
        public AlbumPagerAdapter(Context _context, List<Android.Views.View> _pagelist, TrackListModel _albumdata)
        {
			context = _context;
            albumdata = _albumdata;
			pagelist = _pagelist;
        }

        /// <summary>
        /// Reports the view count only when album data was supplied; null album data or a null list
        /// gives zero pages.
        /// </summary>
        public override int Count
        {
            get
            {
                if (albumdata != null)
                {
                    return pagelist != null && pagelist.Count > 0 ? pagelist.Count : 0;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Position 0 must hold an ImageView and every other position a WebView, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public Android.Views.View GetItemFromPosition(int position)
        {
			if (position == 0)
			{
				ImageView iView = (ImageView)pagelist[position];
                return iView;
			}
			else
			{
				WebView wView = (WebView)pagelist[position];
                return wView;
			}
        }

        public override Object InstantiateItem(Android.Views.ViewGroup container, int position)
        {
            if (position == 0)
            {
				ImageView iView = (ImageView)pagelist[position];
                // Artwork whose path contains the offline library path is decoded from disk. Any
                // other value, including an empty one, is fetched by Picasso from Globals.API_URL
                // plus the resource, with a placeholder drawable.
                if (!string.IsNullOrEmpty(albumdata.Artwork.Resource) && albumdata.Artwork.Resource.Contains(OfflineHelper.GetLibraryPath()))
				{
					string path = "";
                    if (!string.IsNullOrEmpty(albumdata.Artwork.Resource))
                    {
                        if (File.Exists(albumdata.Artwork.Resource))
                        {
                            path = albumdata.Artwork.Resource;
                        }
                        else
                        {
                            path = "drawable://" + Resource.Drawable.no_content_available;
                        }
                    }
                    else
                    {
                        path = "drawable://" + Resource.Drawable.no_content_available;
                    }
					Bitmap bitmap = BitmapFactory.DecodeFile(path);
					iView.SetImageBitmap(bitmap);
				}
				else
				{
                    Picasso.With(context).Load(Globals.API_URL + albumdata.Artwork.Resource).Placeholder(Resource.Drawable.no_content_available).Into(iView);
				}

                return iView;
            }
            else
            {
                WebView wView = (WebView)pagelist[position];
                // The metadata HTML comes from AlbumUtility and is loaded with no base URL; the
                // transparent background lets whatever lies behind the pager show through.
                string htmltext = AlbumUtility.GetAlbumMeta(albumdata);
                wView.LoadDataWithBaseURL(null, htmltext, "text/html", "utf-8", null);
                wView.SetBackgroundColor(Color.Transparent);
                wView.Focusable = true;
                wView.Selected = true;
                return wView;
            }

        }

        /// <summary>
        /// InstantiateItem returns the page view itself as its key object, so reference equality
        /// identifies the page.
        /// </summary>
        public override bool IsViewFromObject(Android.Views.View view, Object @object)
        {
            return view == @object;
        }

		/// <summary>
		/// Every page gets an empty title.
		/// </summary>
		public override ICharSequence GetPageTitleFormatted(int position)
		{
			return new Java.Lang.String("");
		}
    }
}
