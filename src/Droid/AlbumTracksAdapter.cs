/*
 * Builds the rows of an album's track list for an Android list view, each row inflated from one
 * layout and filled from a TrackViewModel. A row is drawn either as a work heading or as a plain
 * numbered track. A work heading has title, composer and arranger lines whose visibility, gravity
 * and height depend on which names are set and on the track count. The menu label on each row
 * opens the track menu on the hosting page, and the offline flag given to the constructor picks
 * which page type that is. The label's visibility depends on the display-menu flag and, for works,
 * also on the track count and the free-user setting.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace RalreLor.Droid
{
    public class AlbumTracksAdapter : BaseAdapter<TrackViewModel>
    {
        /// <summary>
        /// Hosting activity. The menu click handlers cast it to OfflineAlbumPage or AlbumPage, so
        /// it must be of the type that matches OfflineMode.
        /// </summary>
        Activity context = null;
        /// <summary>
        /// Rows shown in order, held by reference from the constructor, so changes to the caller's
        /// list show on the next redraw. A null list gives a count of zero.
        /// </summary>
        List<TrackViewModel> items = new List<TrackViewModel>();
        /// <summary>
        /// Row and holder built by the latest GetView call. Each call overwrites them, so they
        /// describe only the most recent row.
        /// </summary>
        View vwItem = null;
        AlbumTrackViewHolder vwHolder = null;
        /// <summary>
        /// DisplayMenu is the caller's request to show the menu label, though work rows may still
        /// hide it. OfflineMode picks which page type receives menu clicks.
        /// </summary>
        bool DisplayMenu = false;
        bool OfflineMode = false;

        public AlbumTracksAdapter(Activity _context, List<TrackViewModel> _items, bool _displaymenu = false, bool _offlinemode = false) : base()
        {
            context = _context;
            items = _items;
            DisplayMenu = _displaymenu;
            OfflineMode = _offlinemode;
        }

        /// <summary>
        /// Ids are the row positions, so a row's id changes when rows are inserted or removed ahead
        /// of it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// Zero when the list is null or empty, so the list view asks for no rows.
        /// </summary>
        public override int Count
        {
            get
            {
                if (items != null && items.Count > 0)
                {
                    return items.Count;
                }
                return 0;
            }
        }
        /// <summary>
        /// Returns null on a null or empty list. On a non-empty list, an out-of-range position
        /// throws from the List indexer.
        /// </summary>
        public override TrackViewModel this[int position]
        {
            get
            {
                if (items != null && items.Count > 0)
                {
                    return items[position];
                }
                return null;
            }
        }

        /// <summary>
        /// A new row is inflated on every call and the view passed in as convertView is replaced.
        /// Each call therefore starts from the layout's defaults, and the single Click handler
        /// added below is the only one on that row's menu label.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TrackViewModel item = items[position];

            vwItem = convertView;

            // Row heights in pixels: 42dp for plain and single-track rows, and 63dp for works of
            // several tracks, which need room for three stacked lines.
            int NormalHeight = SELBERIOUtility.ConvertDPToPixels(42);
            int WorksHeight = SELBERIOUtility.ConvertDPToPixels(63);

            vwItem = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AlbumTracksGridViewItem, parent, false);
            vwHolder = new AlbumTrackViewHolder();
            vwHolder.TrackCellContainer = vwItem.FindViewById<LinearLayout>(Resource.Id.cell_container);
            vwHolder.TrackTitle = vwItem.FindViewById<TextView>(Resource.Id.textTitle);
            vwHolder.TrackComposers = vwItem.FindViewById<TextView>(Resource.Id.textComposers);
            vwHolder.TrackArrangers = vwItem.FindViewById<TextView>(Resource.Id.textArrangers);
            vwHolder.TrackMenu = vwItem.FindViewById<TextView>(Resource.Id.textMenu);
            // The menu label draws its glyph with the FontAwesome typeface set here, so its Text
            // must be a code point of that font.
            vwHolder.TrackMenu.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
            vwHolder.TrackMenu.TextSize = 22;
            vwHolder.TrackItem = new TrackViewModel();
            // The holder is stored in the row's Tag so code holding only the view can reach its
            // child views and TrackItem.
            vwItem.Tag = vwHolder;

            vwItem.SetPadding(SELBERIOUtility.ConvertDPToPixels(10), 0, SELBERIOUtility.ConvertDPToPixels(10), 0);

            // Work rows show the group fields. All other rows take the plain numbered branch
            // below.
            if (item.DisplayAsWork == true)
            {
                bool hasComposer = false;
                bool hasArranger = false;
                bool hasMultiple = false;

                // Final menu visibility for a work row: only a work of more than one track may
                // show the menu, and not for a free user. Example: NoOfTracks 3 with IsFreeUser
                // false keeps DisplayMenu; NoOfTracks 3 with a free user, or NoOfTracks 1, hides
                // the menu.
                bool DisplayMenuFinal = DisplayMenu;

                int HeightFinal = NormalHeight;

                if (item != null && item.NoOfTracks > 1)
                {
                    hasMultiple = true;

                    if (Globals.IsFreeUser == true)
                    {
                        DisplayMenuFinal = false; /// RESTRICTED
                    }
                    else
                    {
                        DisplayMenuFinal = DisplayMenu; /// OK
                    }
                }
                else
                {
                    hasMultiple = false;
                    DisplayMenuFinal = false; /// RESTRICTED
                }

                // A composer or arranger counts as present only when its group string is
                // non-empty. These two flags pick one of four layouts below.
                if (!String.IsNullOrEmpty(item.TrackGroupComposer))
                {
                    hasComposer = true;
                }
                else
                {
                    hasComposer = false;
                }

                if (!String.IsNullOrEmpty(item.TrackGroupArranger))
                {
                    hasArranger = true;
                }
                else
                {
                    hasArranger = false;
                }

                vwItem.SetBackgroundColor(AndroidColors.SELBERIOColorPlayerBG);
                if (vwHolder != null && vwHolder.TrackTitle != null && vwHolder.TrackComposers != null && vwHolder.TrackArrangers != null && vwHolder.TrackMenu != null)
                {
                    vwHolder.TrackTitle.Text = item.TrackGroupTitle;
                    vwHolder.TrackComposers.Text = item.TrackGroupComposer;
                    vwHolder.TrackArrangers.Text = item.TrackGroupArranger;
                    vwHolder.TrackMenu.Text = char.ConvertFromUtf32(0xF39B);
                    vwHolder.TrackItem = item;



                    // Multi-track work: a 63dp row with the title always shown at the top. With
                    // both names, the composer sits at the bottom and the arranger in the middle.
                    // With one name, that name sits at the bottom. With neither, the title is
                    // centred alone.
                    if (hasMultiple == true)
                    {
                        HeightFinal = WorksHeight;

                        if (hasArranger == true && hasComposer == true)
                        {
                            vwHolder.TrackComposers.Visibility = ViewStates.Visible;
                            vwHolder.TrackComposers.Gravity = GravityFlags.Bottom;

                            vwHolder.TrackArrangers.Visibility = ViewStates.Visible;
                            vwHolder.TrackArrangers.Gravity = GravityFlags.CenterVertical;

                            vwHolder.TrackTitle.Visibility = ViewStates.Visible;
                            vwHolder.TrackTitle.Gravity = GravityFlags.Top;
                        }
                        else if (hasArranger == true && hasComposer == false)
                        {

                            vwHolder.TrackComposers.Visibility = ViewStates.Gone;

                            vwHolder.TrackArrangers.Visibility = ViewStates.Visible;
                            vwHolder.TrackArrangers.Gravity = GravityFlags.Bottom;

                            vwHolder.TrackTitle.Visibility = ViewStates.Visible;
                            vwHolder.TrackTitle.Gravity = GravityFlags.Top;
                        }
                        else if (hasArranger == false && hasComposer == true)
                        {

                            vwHolder.TrackComposers.Visibility = ViewStates.Visible;
                            vwHolder.TrackComposers.Gravity = GravityFlags.Bottom;

                            vwHolder.TrackArrangers.Visibility = ViewStates.Gone;

                            vwHolder.TrackTitle.Visibility = ViewStates.Visible;
                            vwHolder.TrackTitle.Gravity = GravityFlags.Top;
                        }
                        else
                        {
                            vwHolder.TrackComposers.Visibility = ViewStates.Gone;

                            vwHolder.TrackArrangers.Visibility = ViewStates.Gone;

                            vwHolder.TrackTitle.Visibility = ViewStates.Visible;
                            vwHolder.TrackTitle.Gravity = GravityFlags.CenterVertical;
                        }
                    }
                    else
                    {
                        // Single-track work: a 42dp row with the title hidden. With both names,
                        // the arranger sits on top and the composer at the bottom. With one name,
                        // that name is centred. With neither, all three lines are hidden.
                        HeightFinal = NormalHeight;

                        if (hasArranger == true && hasComposer == true)
                        {
                            vwHolder.TrackComposers.Visibility = ViewStates.Visible;
                            vwHolder.TrackComposers.Gravity = GravityFlags.Bottom;

                            vwHolder.TrackArrangers.Visibility = ViewStates.Visible;
                            vwHolder.TrackArrangers.Gravity = GravityFlags.Top;

                            vwHolder.TrackTitle.Visibility = ViewStates.Gone;
                        }
                        else if (hasArranger == true && hasComposer == false)
                        {

                            vwHolder.TrackComposers.Visibility = ViewStates.Gone;

                            vwHolder.TrackArrangers.Visibility = ViewStates.Visible;
                            vwHolder.TrackArrangers.Gravity = GravityFlags.CenterVertical;

                            vwHolder.TrackTitle.Visibility = ViewStates.Gone;
                        }
                        else if (hasArranger == false && hasComposer == true)
                        {

                            vwHolder.TrackComposers.Visibility = ViewStates.Visible;
                            vwHolder.TrackComposers.Gravity = GravityFlags.CenterVertical;

                            vwHolder.TrackArrangers.Visibility = ViewStates.Gone;

                            vwHolder.TrackTitle.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            vwHolder.TrackComposers.Visibility = ViewStates.Gone;

                            vwHolder.TrackArrangers.Visibility = ViewStates.Gone;

                            vwHolder.TrackTitle.Visibility = ViewStates.Gone;
                        }
                    }

                    // Writing the heights into the existing LayoutParameters does not relayout by
                    // itself. The RequestLayout calls at the end of GetView apply them.
                    vwHolder.TrackCellContainer.LayoutParameters.Height = HeightFinal;
                    vwHolder.TrackMenu.LayoutParameters.Height = HeightFinal;

                    // The handler captures this row's item, so the menu opens for the row tapped.
                    // The cast throws InvalidCastException if the activity is not the page type
                    // that OfflineMode selects.
                    vwHolder.TrackMenu.Click += delegate {

                        if (OfflineMode == true)
                        {
                            ((OfflineAlbumPage)context).ShowTrackListMenu(item);
                        }
                        else
                        {
                            ((AlbumPage)context).ShowTrackListMenu(item);
                        }
                    };

                    // A visible menu takes the right edge, so the cell gets 10dp of right padding
                    // to keep its text off the label. A hidden menu leaves no padding.
                    if (DisplayMenuFinal == true)
                    {
                        vwHolder.TrackMenu.Visibility = ViewStates.Visible;
                        vwHolder.TrackCellContainer.SetPadding(0, 0, SELBERIOUtility.ConvertDPToPixels(10), 0);

                    }
                    else
                    {
                        vwHolder.TrackMenu.Visibility = ViewStates.Gone;
                        vwHolder.TrackCellContainer.SetPadding(0, 0, 0, 0);
                    }
                }
            }
            else
            /// SIMPLE LIST WITHOUT COMPOSER / ARRANGERS
            {
                vwItem.Tag = vwHolder;

                vwItem.SetBackgroundColor(AndroidColors.SELBERIOColorBackground);

                if (vwHolder != null && vwHolder.TrackTitle != null && vwHolder.TrackMenu != null)
                {
                    // The plain title is the sequence number, a full stop and the title; for
                    // example, DisplaySeq 4 with Title Intro gives "4. Intro".
                    vwHolder.TrackTitle.Text = item.DisplaySeq + ". " + item.Title;
                    vwHolder.TrackMenu.Text = char.ConvertFromUtf32(0xF39B);
                    vwHolder.TrackItem = item;

                    vwHolder.TrackTitle.Gravity = GravityFlags.CenterVertical;
                    vwHolder.TrackTitle.SetTextColor(AndroidColors.SELBERIOColorContentTitle);

                    // Composer and arranger lines are hidden and given zero height, so only the
                    // centred title fills the 42dp row.
                    vwHolder.TrackComposers.Visibility = ViewStates.Gone;
                    vwHolder.TrackComposers.LayoutParameters.Height = 0;

                    vwHolder.TrackArrangers.Visibility = ViewStates.Gone;
                    vwHolder.TrackArrangers.LayoutParameters.Height = 0;

                    vwHolder.TrackMenu.SetTextColor(AndroidColors.SELBERIOColorContentTitle);

                    vwHolder.TrackMenu.LayoutParameters.Height = NormalHeight;
                    vwHolder.TrackCellContainer.LayoutParameters.Height = NormalHeight;

                    vwHolder.TrackMenu.Click += delegate {

                        if (OfflineMode == true)
                        {
                            ((OfflineAlbumPage)context).ShowTrackListMenu(item);
                        }
                        else
                        {
                            ((AlbumPage)context).ShowTrackListMenu(item);
                        }
                    };

                    // Plain rows follow the constructor's DisplayMenu flag directly, with no
                    // free-user or track-count check.
                    if (DisplayMenu == true)
                    {
                        vwHolder.TrackMenu.Visibility = ViewStates.Visible;
                        vwHolder.TrackCellContainer.SetPadding(0, 0, SELBERIOUtility.ConvertDPToPixels(10), 0);
                    }
                    else
                    {
                        vwHolder.TrackMenu.Visibility = ViewStates.Gone;
                        vwHolder.TrackCellContainer.SetPadding(0, 0, 0, 0);
                    }
                }
            }

            // Each changed child and the row itself are invalidated and relaid out, so the new
            // visibilities, gravities and heights take effect before the row is returned.
            vwHolder.TrackComposers.Invalidate();
            vwHolder.TrackComposers.RequestLayout();

            vwHolder.TrackArrangers.Invalidate();
            vwHolder.TrackArrangers.RequestLayout();

            vwHolder.TrackTitle.Invalidate();
            vwHolder.TrackTitle.RequestLayout();

            vwHolder.TrackCellContainer.Invalidate();
            vwHolder.TrackCellContainer.RequestLayout();

            vwHolder.TrackMenu.Invalidate();
            vwHolder.TrackMenu.RequestLayout();

            vwItem.Invalidate();
            vwItem.RequestLayout();

            return vwItem; /// RETURN ROW
        }
    }
}
