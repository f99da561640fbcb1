/*
 * Feeds a list of MenuModel tabs to an Android list view, one row per tab with an icon glyph in
 * the FontAwesome5 face and a semibold title. GetView inflates a cell only when the list offers no
 * recycled view. It caches the cell's text views in a PlaylistTabViewHolder stored in the view's
 * Tag. On every call it rebinds the icon, title and model from the tab at that position.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using static Android.Graphics.PorterDuff;

namespace RalreLor.Droid
{
    public class PlaylistTabsAdapter : BaseAdapter<MenuModel>
    {
        Activity context;
        List<MenuModel> tabs;

        /// <summary>
        /// Scratch fields that each GetView call overwrites; they hold nothing meaningful between
        /// calls.
        /// </summary>
        View vwItem;
        PlaylistTabViewHolder vwHolder;

        public PlaylistTabsAdapter(Activity _context, List<MenuModel> _tabs)
        {
            context = _context;
            tabs = _tabs;
        }
        
        public override long GetItemId(int position)
        {
            // Ids are just positions, so they change when the list is reordered.
            return position;
        }

        public override int Count
        {
            get
            {
                // A null or empty list reports zero rows, so the list never asks GetView for a
                // position.
                if (tabs != null && tabs.Count > 0)
                {
                    return tabs.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public override MenuModel this[int position]
        {
            get
            {
                if (tabs != null && tabs.Count > 0)
                {
                    return tabs[position];
                }
                else
                {
                    return null;
                }
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The list is indexed directly, so position must be inside the current list.
            MenuModel item = tabs[position];
            vwItem = convertView;

            // Fonts and sizes are set only on a fresh inflate. A recycled view keeps the ones set
            // when it was first built, and its holder comes back from Tag.
            if (vwItem == null)
            {
                vwItem = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.layout_playlist_tab_cell, parent, false);

                vwHolder = new PlaylistTabViewHolder();
                vwHolder.TabIcon = vwItem.FindViewById<TextView>(Resource.Id.listtabIcon);
                vwHolder.TabIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Light);
                vwHolder.TabIcon.TextSize = 22f;
                vwHolder.TabTitle = vwItem.FindViewById<TextView>(Resource.Id.listtabTitle);
                vwHolder.TabTitle.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);

                vwHolder.TabModel = new MenuModel();
                vwHolder.TabCellContainer = null;

                vwItem.Tag = vwHolder;
            }
            else
            {
                vwHolder = (PlaylistTabViewHolder)vwItem.Tag;
            }

            // Rebound on every call so a recycled row never shows a previous tab's icon or title.
            vwHolder.TabIcon.Text = item.MenuIcon.ToString();
            vwHolder.TabTitle.Text = item.MenuName;

            vwHolder.TabModel = item;
            vwItem.RequestLayout();
            return vwItem;
        }

    }
}
