/*
 * Shows a playlist's tracks as list rows, each with a combined composer, group and title line and
 * an optional menu glyph. Tapping the glyph opens a track menu on the hosting page. GetView
 * ignores convertView and inflates a new cell every time, so every row gets its own holder and a
 * click handler bound to that row's track. The two constructor flags decide whether the glyph is
 * shown and which page type the activity is cast to on a tap.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace RalreLor.Droid
{
    /// <summary>
    /// Holds one row's views and track; the adapter stores it in that row's Tag.
    /// </summary>
    public class PlaylistTrackViewHolder : Java.Lang.Object
    {
        public TextView TrackTitle { get; set; }
        public TextView TrackMenu { get; set; }
        public TrackViewModel TrackItem { get; set; }
        public LinearLayout TrackCellContainer { get; set; }
    }

    public class PlaylistTracksAdapter : BaseAdapter<TrackViewModel>
    {
        Activity context;
        List<TrackViewModel> items;
        View vwItem;
        PlaylistTrackViewHolder vwHolder;
        /// <summary>
        /// True shows the menu glyph; false sets it to Gone so it takes no space.
        /// </summary>
        bool DisplayMenu;
        /// <summary>
        /// Chooses OfflinePlaylistDataPage over PlaylistDataPage as the activity type for menu
        /// taps; the activity given must be that type or the cast throws.
        /// </summary>
        bool OfflineMode;

        public PlaylistTracksAdapter(Activity _context, List<TrackViewModel> _items, bool _displaymenu = false, bool _offlinemode = false)
        {
            context = _context;
            items = _items;
            DisplayMenu = _displaymenu;
            OfflineMode = _offlinemode;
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
            // Position must be inside items, which is indexed directly.
            TrackViewModel item = items[position];
            vwItem = convertView;
            int nH54 = SELBERIOUtility.ConvertDPToPixels(54);

            // A new cell is inflated even when convertView is supplied, so every row starts with
            // fresh views and no earlier click handlers.
            vwItem = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.layout_playlist_track_cell, parent, false);

            vwHolder = new PlaylistTrackViewHolder();
            vwHolder.TrackTitle = vwItem.FindViewById<TextView>(Resource.Id.listInstruction);
            vwHolder.TrackTitle.Gravity = GravityFlags.CenterVertical;
            vwHolder.TrackMenu = vwItem.FindViewById<TextView>(Resource.Id.listMenu);
            vwHolder.TrackMenu.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            vwHolder.TrackMenu.TextSize = 22f;

            vwHolder.TrackItem = new TrackViewModel();
            vwHolder.TrackCellContainer = null;

            vwItem.Tag = vwHolder;

            vwItem.SetPadding(SELBERIOUtility.ConvertDPToPixels(10), 0, SELBERIOUtility.ConvertDPToPixels(10), 0);
            vwItem.SetBackgroundColor(AndroidColors.SELBERIOColorBackground);

            String composer = "";
            String group = "";
            String title = "";
            String rowText = "";

            // Trim is called on Group and Title directly, so both must be non-null.
            composer = AlbumUtility.GetTrackComposers(item, AlbumUtility.ComposerPersonTypes.Composer).Trim();
            group = item.Group.Trim();
            title = item.Title.Trim();

            // When group and title match ignoring case, the title is left out so it is not shown
            // twice. Example: composer A, group Suite and title suite give "A : Suite"; title
            // Prelude instead gives "A : Suite : Prelude". Empty parts drop out with their
            // separator, but an empty title after a non-empty group leaves a trailing " : ".
            if (group.ToLower() == title.ToLower())
            {
                rowText = (String.IsNullOrEmpty(composer) ? "" : composer + " : ") + (String.IsNullOrEmpty(group) ? "" : group);
            }
            else
            {
                rowText = (String.IsNullOrEmpty(composer) ? "" : composer + " : ") + (String.IsNullOrEmpty(group) ? "" : group + " : ") +
                       (String.IsNullOrEmpty(title) ? "" : title);
            }

            vwHolder.TrackTitle.Text = rowText;
            // A single glyph code drawn in the FontAwesome5 face set above.
            vwHolder.TrackMenu.Text = ((char)0xF39B).ToString();
            vwHolder.TrackItem = item;

            // Both children get the same fixed height, the pixel value ConvertDPToPixels returned
            // for 54.
            vwHolder.TrackTitle.LayoutParameters.Height = nH54;
            vwHolder.TrackMenu.LayoutParameters.Height = nH54;

            // The lambda captures the item for this position, so each tap reports the track this
            // row was built for.
            vwHolder.TrackMenu.Click += (object sender, System.EventArgs e) =>
            {
                if(OfflineMode)
                {
                    ((OfflinePlaylistDataPage)context).ShowTrackListMenu(item);
                }
                else
                {
                    ((PlaylistDataPage)context).ShowTrackListMenu(item);
                }
            };

            if(DisplayMenu)
            {
                vwHolder.TrackMenu.Visibility = ViewStates.Visible;
            }
            else
            {
                vwHolder.TrackMenu.Visibility = ViewStates.Gone;
            }

            vwHolder.TrackTitle.Invalidate();
            vwHolder.TrackTitle.RequestLayout();

            vwHolder.TrackMenu.Invalidate();
            vwHolder.TrackMenu.RequestLayout();

            vwItem.Invalidate();
            vwItem.RequestLayout();
            return vwItem;
        }

    }
}
