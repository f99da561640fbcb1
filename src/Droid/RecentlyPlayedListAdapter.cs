/*
 * Builds the rows of a recently played list, each showing a track's cover art beside its album
 * title and track title. Every GetView call inflates a new cell, then sets its height and margins
 * by position. The first row gets an extra gap above, the last row an extra gap below, and middle
 * rows split the gap evenly. Cover art comes from a local offline file when the track has one
 * under the library path. Otherwise Picasso fetches it from the track's low-resolution URL or from
 * a URL built from the album code, with no_cover as placeholder or fallback. The three pixel sizes
 * are static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using System.IO;
using System.Web;
using Android.Graphics;
using Android.Util;

namespace RalreLor.Droid
{
    /// <summary>
    /// Built fresh for each row and stored in Tag; GetView fills it while binding.
    /// </summary>
    public class RecentlyPlayedViewHolder : Java.Lang.Object
    {
        public ImageView AlbumArtwork { get; set; }
        public TextView AlbumTitle { get; set; }
        public TextView TrackTitle { get; set; }
        public String AlbumURL { get; set; }
        public LinearLayout AlbumCellLayout { get; set; }
    }

    public class RecentlyPlayedListAdapter : BaseAdapter<TrackViewModel>
    {
        List<TrackViewModel> items;
        Activity context;
        /// <summary>
        /// Computed once when the class is first used and shared by every adapter instance.
        /// </summary>
        static int nH5 = SELBERIOUtility.ConvertDPToPixels(5);
        static int nH10 = SELBERIOUtility.ConvertDPToPixels(10);
        static int nH120 = SELBERIOUtility.ConvertDPToPixels(120);
        /// <summary>
        /// Scratch fields that each GetView call overwrites.
        /// </summary>
        View vwItem;
        RecentlyPlayedViewHolder vwHolder;

        public RecentlyPlayedListAdapter(Activity _context, List<TrackViewModel> _items)
        {
            this.context = _context;
            this.items = _items;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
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

        public override TrackViewModel this[int position]
        {
            get
            {
                if (items != null && items.Count > 0)
                {
                    return items[position];
                }
                else
                {
                    return null;
                }
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TrackViewModel item = items[position];
            vwItem = convertView;

            // Inflated on every call, ignoring convertView, so the layout params and images set
            // below always start from a fresh cell.
            vwItem = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.layout_recentlyplayed_cell, parent, false);

            vwHolder = new RecentlyPlayedViewHolder();
            vwHolder.AlbumCellLayout = vwItem.FindViewById<LinearLayout>(Resource.Id.cellLayout);
            vwHolder.AlbumArtwork = vwItem.FindViewById<ImageView>(Resource.Id.cellCover);
            vwHolder.AlbumTitle = vwItem.FindViewById<TextView>(Resource.Id.cellTitle);
            vwHolder.AlbumTitle.Typeface = AndroidFonts.FiraSans(SELBERIOFontWeight.Regular);
            vwHolder.TrackTitle = vwItem.FindViewById<TextView>(Resource.Id.cellType);
            vwHolder.TrackTitle.Typeface = AndroidFonts.FiraSans(SELBERIOFontWeight.Regular);

            // First and last rows are nH120 + nH10 + nH5 tall and middle rows nH120 + nH10,
            // matching the cell margins set further down. Example: sizes of 10, 20 and 240 pixels
            // give 270 for end rows and 260 for middle rows. A one-item list takes only the
            // first-row branch.
            if (position == 0)
            {
                // Lollipop and newer get LinearLayout params and older versions AbsListView
                // params; the height is the same either way.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    vwItem.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, nH120 + nH10 + nH5);
                }
                else
                {
                    vwItem.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, nH120 + nH10 + nH5);
                }
            }
            else if (position == (items.Count - 1))
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    vwItem.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, nH120 + nH10 + nH5);
                }
                else
                {
                    vwItem.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, nH120 + nH10 + nH5);
                }
            }
            else
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    vwItem.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, nH120 + nH10);
                }
                else
                {
                    vwItem.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, nH120 + nH10);
                }
            }

            vwHolder.AlbumTitle.Text = item.AlbumTitle;
            vwHolder.AlbumTitle.SetPadding(nH5, 0, nH10 + nH5, 0);
            // Both text views take equal 0.5 weights and the same insets, so they share the cell
            // evenly.
            vwHolder.AlbumTitle.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0.5f);

            vwHolder.TrackTitle.Text = item.Title;
            vwHolder.TrackTitle.SetPadding(nH5, 0, nH10 + nH5, 0);
            vwHolder.TrackTitle.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 0.5f);

            // Offline art is used only when the stored path is non-empty and contains the path
            // OfflineHelper.GetLibraryPath returns; any other value falls through to the network
            // loaders.
            if (!String.IsNullOrEmpty(item.TrackCoverOfflineLowRes) && (item.TrackCoverOfflineLowRes.Contains(OfflineHelper.GetLibraryPath())))
            {
                // If the path is under the library but the file is missing, the bundled image is
                // shown and the network is not tried.
                if (File.Exists(item.TrackCoverOfflineLowRes))
                {
                    vwHolder.AlbumArtwork.SetImageBitmap(BitmapFactory.DecodeFile(item.TrackCoverOfflineLowRes));
                }
                else
                {
                    // jika tidak ada cover album, gunakan gambar default
                    vwHolder.AlbumArtwork.SetImageBitmap(BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.no_cover));
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(item.TrackCoverLowRes))
                {
                    // Picasso shows no_cover while loading, then writes the result into this row's
                    // ImageView.
                    Picasso.With(context)
                        .Load(item.TrackCoverLowRes)
                        .Placeholder(Resource.Drawable.no_cover)
                        .Into(vwHolder.AlbumArtwork);
                }
                else
                {
                    // Without a track URL the address is CENTRAL_REPO, then CDN_IMAGES_LOW, then
                    // the URL-encoded album code, then .gif. UrlEncode turns a space into a plus
                    // sign, so code AB 12 becomes AB+12.gif.
                    Picasso.With(context)
                        .Load(String.Concat(Globals.CENTRAL_REPO, Globals.CDN_IMAGES_LOW, HttpUtility.UrlEncode(item.AlbumCode), ".gif"))
                        .Placeholder(Resource.Drawable.no_cover)
                        .Into(vwHolder.AlbumArtwork);
                }
            }


            // Vertical margins: first row nH10 above and nH5 below, last row nH5 above and nH10
            // below, middle rows nH5 each. Adding nH120 gives exactly the row heights set above.
            if (position == 0)
            {
                // Width 0 with weight 1 makes the text column take whatever width the artwork
                // leaves.
                vwHolder.AlbumCellLayout.LayoutParameters = new LinearLayout.LayoutParams(0, nH120, 1f)
                {
                    TopMargin = nH10,
                    BottomMargin = nH5
                };
                // Artwork is a fixed nH120 square with nH10 on its left and nH5 toward the text.
                vwHolder.AlbumArtwork.LayoutParameters = new LinearLayout.LayoutParams(nH120, nH120)
                {
                    LeftMargin = nH10,
                    TopMargin = nH10,
                    BottomMargin = nH5,
                    RightMargin = nH5
                };
            }
            else if (position == (items.Count - 1))
            {
                vwHolder.AlbumCellLayout.LayoutParameters = new LinearLayout.LayoutParams(0, nH120, 1f)
                {
                    TopMargin = nH5,
                    BottomMargin = nH10
                };
                vwHolder.AlbumArtwork.LayoutParameters = new LinearLayout.LayoutParams(nH120, nH120)
                {
                    LeftMargin = nH10,
                    TopMargin = nH5,
                    BottomMargin = nH10,
                    RightMargin = nH5
                };
            }
            else
            {
                vwHolder.AlbumCellLayout.LayoutParameters = new LinearLayout.LayoutParams(0, nH120, 1f)
                {
                    TopMargin = nH5,
                    BottomMargin = nH5
                };
                vwHolder.AlbumArtwork.LayoutParameters = new LinearLayout.LayoutParams(nH120, nH120)
                {
                    LeftMargin = nH10,
                    TopMargin = nH5,
                    BottomMargin = nH5,
                    RightMargin = nH5
                };
            }

            return vwItem;
        }

    }
}
