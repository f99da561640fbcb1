/*
 * Drives a five-tab bottom menu inside a view supplied by the caller. The constructor attaches a
 * click handler to each tab that starts that tab's page activity. InitMenuBar sets the labels'
 * typeface and highlights the icon of the tab that matches Globals.LastActiveMenu. InitMenuBar
 * reads MenuBarView, so it must be called after the constructor.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using System;
using Java.Net;

namespace RalreLor.Droid
{
    public class SELBERIOMenuBar
    {
        private View MenuBarView;
        private LinearLayout btnHome, btnBrowse, btnSearch, btnPlaylists, btnOthers;
        /// <summary>
        /// menuBarView must already contain the five tab layouts, because each FindViewById result
        /// gets a Click subscription straight away.
        /// </summary>
        public SELBERIOMenuBar(Context context, View menuBarView) 
        {
            LayoutInflater.From(context);
            MenuBarView = menuBarView;
            btnHome = MenuBarView.FindViewById<LinearLayout>(Resource.Id.llHomeMenu);
            btnHome.Click += (c, d) => {
                // The intent is built from the application context but started through the context
                // given to the constructor, which each handler captures for as long as the menu
                // lives.
                Android.Content.Intent intent = null;
                // Because of ToLower, a LastViewController of "HomePage" or "homepage" both count
                // as already being on Home. Tapping the current tab therefore starts nothing.
                if (Globals.LastViewController.ToLower() != "homepage")
                {
                    intent = new Android.Content.Intent(Android.App.Application.Context, typeof(HomePage));
                    context.StartActivity(intent);
                }
            };
            btnBrowse = MenuBarView.FindViewById<LinearLayout>(Resource.Id.llBrowseMenu);
            btnBrowse.Click += (c, d) => {
                Android.Content.Intent intent = null;
                if (Globals.LastViewController.ToLower() != "browsepage")
                {
                    intent = new Android.Content.Intent(Android.App.Application.Context, typeof(BrowsePage));
                    context.StartActivity(intent);
                }
            };
            btnSearch = MenuBarView.FindViewById<LinearLayout>(Resource.Id.llSearchMenu);
            btnSearch.Click += (c, d) => {
                Android.Content.Intent intent = null;
                if (Globals.LastViewController.ToLower() != "searchpage")
                {
                    intent = new Android.Content.Intent(Android.App.Application.Context, typeof(SearchPage));
                    context.StartActivity(intent);
                }
            };
            btnPlaylists = MenuBarView.FindViewById<LinearLayout>(Resource.Id.llPlayListMenu);
            btnPlaylists.Click += (c, d) => {
                Android.Content.Intent intent = null;
                if (Globals.LastViewController.ToLower() != "playlistspage")
                {
                    intent = new Android.Content.Intent(Android.App.Application.Context, typeof(PlaylistsPage));
                    context.StartActivity(intent);
                }
            };
            btnOthers = MenuBarView.FindViewById<LinearLayout>(Resource.Id.llOthersMenu);
            btnOthers.Click += (c, d) => {
                Android.Content.Intent intent = null;
                if (Globals.LastViewController.ToLower() != "otherspage")
                {
                    intent = new Android.Content.Intent(Android.App.Application.Context, typeof(OthersPage));
                    context.StartActivity(intent);
                }
            };
        }
        /// <summary>
        /// Can be called again after Globals.LastActiveMenu changes, since it looks the views up
        /// again and resets every icon.
        /// </summary>
        public void InitMenuBar()
        {
            //init UI font
            TextView lblHome = MenuBarView.FindViewById<TextView>(Resource.Id.lblHome);
            TextView lblBrowse = MenuBarView.FindViewById<TextView>(Resource.Id.lblBrowse);
            TextView lblSearch = MenuBarView.FindViewById<TextView>(Resource.Id.lblSearch);
            TextView lblPlaylist = MenuBarView.FindViewById<TextView>(Resource.Id.lblPlaylist);
            TextView lblOthers = MenuBarView.FindViewById<TextView>(Resource.Id.lblOthers);

            // All five labels get the same OpenSans semibold, normal-style typeface.
            lblHome.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            lblBrowse.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            lblSearch.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            lblPlaylist.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            lblOthers.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);

            ImageView imgHome = MenuBarView.FindViewById<ImageView>(Resource.Id.imgHome);
            ImageView imgBrowse = MenuBarView.FindViewById<ImageView>(Resource.Id.imgBrowse);
            ImageView imgSearch = MenuBarView.FindViewById<ImageView>(Resource.Id.imgSearch);
            ImageView imgPlaylist = MenuBarView.FindViewById<ImageView>(Resource.Id.imgPlaylist);
            ImageView imgOthers = MenuBarView.FindViewById<ImageView>(Resource.Id.imgOthers);

            //Set selected menu
            if (Globals.LastActiveMenu == Globals.MenuButton.Home)
            {
                imgHome.SetImageResource(Resource.Drawable.MenuIconHomeS);
            }
            else
            {
                imgHome.SetImageResource(Resource.Drawable.MenuIconHome);
            }

            if (Globals.LastActiveMenu == Globals.MenuButton.Browse)
            {
                imgBrowse.SetImageResource(Resource.Drawable.MenuIconBrowseS);
            }
            else
            {
                imgBrowse.SetImageResource(Resource.Drawable.MenuIconBrowse);
            }

            if (Globals.LastActiveMenu == Globals.MenuButton.Search)
            {
                imgSearch.SetImageResource(Resource.Drawable.MenuIconSearchS);
            }
            else
            {
                imgSearch.SetImageResource(Resource.Drawable.MenuIconSearch);
            }

            if (Globals.LastActiveMenu == Globals.MenuButton.Playlists)
            {
                imgPlaylist.SetImageResource(Resource.Drawable.MenuIconPlaylistS);
            }
            else
            {
                imgPlaylist.SetImageResource(Resource.Drawable.MenuIconPlaylist);
            }

            if (Globals.LastActiveMenu == Globals.MenuButton.Others)
            {
                imgOthers.SetImageResource(Resource.Drawable.MenuIconOthersS);
            }
            else
            {
                imgOthers.SetImageResource(Resource.Drawable.MenuIconOthers);
            }
        }
    }
}
