/*
 * Displays one playlist. Intent extras supply the playlist and an optional auto-play track; for
 * non-free users a rights check runs before LoadPlaylist fetches the tracks and binds a cover
 * header and a full-height track list inside a scroll view. Loads start from OnCreateOptionsMenu,
 * and from OnResume once the options menu has been stored. Playing a row publishes this playlist
 * into AndroidGlobal and user defaults before the media service is asked to play, and service
 * events refresh the footer and row highlight. Dialogs drive download, rename, delete and an
 * add-to-playlist browser that walks Tab, Folder and Playlist levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using RestSharp;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Newtonsoft.Json;
using Square.Picasso;
using AlertDialog = Android.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using ActionBar = Android.Support.V7.App.ActionBar;

namespace RalreLor.Droid
{
    [Activity(Label = "", Theme = "@style/NMLTheme.Login", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PlaylistDataPage : AppCompatActivity
    {
        Toolbar NMLToolBar;
        /// <summary>
        /// The one options-menu item, id 1. SetupOptionMenu creates it again every time the menu is
        /// cleared, and OnOptionsItemSelected sends id 1 to the playlist right menu.
        /// </summary>
        IMenuItem OptionPlaylist;
        /// <summary>
        /// Footer fragment taken from AndroidGlobal.CurrentPlayingTrack by InitFooter. It stays
        /// null until a playing track with a stream URL exists, so every use checks it for null
        /// first.
        /// </summary>
        FooterPlayerView viewFooter;
        SELBERIOMenuBar NMLMenuToolBar;
        /// <summary>
        /// Set true once a non-empty track list has been bound. It is set false for an empty list,
        /// for offline mode, and before the reload that follows a rename.
        /// </summary>
        bool PlaylistDataLoaded;
        /// <summary>
        /// Rights returned by the API. When the user is free, offline, or the check returns a
        /// status other than OK, a default UserRights is used instead. Its MenuAddTo and MenuDelete
        /// flags are handed to LoginUtility when both right menus are built.
        /// </summary>
        UserRights userRights;
        /// <summary>
        /// Raw playlist model from the API. LoadedPlaylistTracks is the flattened view list sorted
        /// by Seq, and the adapter is built from it. A list-view position is therefore an index
        /// into LoadedPlaylistTracks.
        /// </summary>
        TrackListModel LoadedPlaylist;
        List<TrackViewModel> LoadedPlaylistTracks;
        PlaylistTracksAdapter adapter;

        /// <summary>
        /// RightMenuAdapter is built again each time the playlist menu opens. TrackRightMenuAdapter
        /// is built once per bind inside BindPlaylistTracks and reused by ShowTrackListMenu, so the
        /// track menu has entries only after a load has succeeded.
        /// </summary>
        PlaylistPageRightMenuAdapter RightMenuAdapter, TrackRightMenuAdapter;
        ScrollView ScrollViewContainer;
        ListView LoadedPlaylistTracksView;
        LinearLayout PlaylistHeaderView;
        TextView LoadedPlaylistTitle;
        ImageView LoadedPlaylistCover;
        IMenu menuOptions;
        AlertDialog RightMenuView, TrackRightMenuView;
        /// <summary>
        /// Signed low-resolution artwork URL set by BindPlaylistInfo. The playlist right menu signs
        /// the full Artwork resource only when this is still empty.
        /// </summary>
        string PlaylistCoverImage;

        /// <summary>
        /// Theme actionBarSize in pixels. InitActionBar reads it and SetAlbumArtworkLayout reads it
        /// again; both the toolbar height and the cover's top margin depend on it.
        /// </summary>
        int nActionBarHeight;
        /// <summary>
        /// True only after the rights call returns OK. It controls whether the options item opens a
        /// menu, and it is passed to the tracks adapter.
        /// </summary>
        public bool HavePermission { set; get; }

        /// <summary>
        /// Records whether the footer fragment has been placed. The first placement uses Add and
        /// later ones use Replace on the same container.
        /// </summary>
        bool FooterLoaded;
        /// <summary>
        /// Stops OnResume from subscribing the four media-service handlers twice. Only OnStop
        /// clears it, and only when it really unsubscribes, which happens when the device is not
        /// locked.
        /// </summary>
        bool EventHanlderLoaded;
        /// <summary>
        /// Deserialized from the SelectedPlaylist extra. Its Resource, trimmed at the end, is the
        /// key for the rights, load, rename and delete calls. It is null when the extra is missing.
        /// </summary>
        ResourcesModel SelectedPlaylist;

        /// <summary>
        /// Track whose right menu is open. ShowTrackListMenu sets it, and the download, add and
        /// delete actions of the track menu read it.
        /// </summary>
        TrackViewModel ActionToPlaylistTrack;

        AlertDialog UserPlaylistMenuView;
        UserPlaylistMenuAdapter UserPlaylistMenuDataAdapter;
        /// <summary>
        /// Tracks waiting to be added through the user-playlist dialog: the whole playlist, or one
        /// row. A work row is expanded into its group tracks.
        /// </summary>
        List<TrackViewModel> TracksToBeAdded;
        /// <summary>
        /// Items shown at the current level of the add dialog. When a new playlist is created they
        /// receive it at the end and are bound again without a new fetch.
        /// </summary>
        List<ResourcesModel> playlistResources;

        /// <summary>
        /// Controls inside the add dialog. They are looked up again every time the dialog opens,
        /// because each opening builds a new window.
        /// </summary>
        RecyclerView UserListMenu;
        TextView UserListTitle;
        Button UserListCreate, UserListCancel;

        /// <summary>
        /// Level of the add dialog: "Tab", "Folder" or "Playlist". It decides what the create
        /// button makes and where Cancel/Back goes.
        /// </summary>
        string PlaylistLevel = "";
        /// <summary>
        /// Trimmed resource of the tab or folder being viewed. New folders are created under a tab
        /// resource and new playlists under a folder resource. It is cleared at the root.
        /// </summary>
        string SelectedPlaylistResource = "";
        /// <summary>
        /// Tab to go back to when Back is pressed at Playlist level. It is null at the root.
        /// </summary>
        ResourcesModel BackToResource;

        /// <summary>
        /// Track to start once the list is bound. PlaySelectedTrack clears it when it plays in
        /// place, so the same track is not started again.
        /// </summary>
        public TrackViewModel AutoPlayTrack { set; get; }

        /// <summary>
        /// Pixel bottom of the highlighted row. The scroll view scrolls to it after layout; 0
        /// scrolls to the top.
        /// </summary>
        int itemTempScroll;

        /// <summary>
        /// Full-area popups shown over the hidden scroll view. The Hide methods dismiss and null
        /// them at the start of each load.
        /// </summary>
        PopupWindow vwOffline = null;
        PopupWindow vwEmpty = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The order matters. GetExtraValues must run before anything reads SelectedPlaylist,
            // and InitActionBar must run before SetupControls, which sets the support action bar
            // background on devices below API 23. An exception is only written to the console and
            // leaves the page partly built.
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.PlaylistDataPage);

                // Add Page
                NavigationUtility.AddNewPage("PlaylistDataPage");

                // Set global variable
                GetExtraValues();

                // Adjust the top & bottom margin according to statusbar height & device (for Xiaomi)
                ScreenUtility.SetTopOffset();

                // Initial Menu Toolbar
                InitMenuToolBar();

                // Init Action Bar
                InitActionBar();

                // Init Controls
                SetupControls();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        protected override void OnStart()
        {
            // The last view, the active menu and the selected playlist are each stored as JSON. A
            // null SelectedPlaylist is therefore stored as the JSON literal null.
            try
            {
                base.OnStart();

                // Save Last View Controller
                Globals.LastViewController = "PlaylistDataPage";
                AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject(Globals.LastViewController));

                // Save Last Selected Menu
                AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.LastActiveMenu));

                // Save Last Selected Playlist
                AndroidUserDefaultSetting.SetUserDefault("LastSelectedPlaylist", JsonConvert.SerializeObject(SelectedPlaylist));

                // Init Menu Bar
                NMLMenuToolBar.InitMenuBar();

                // Init Footer
                InitFooter();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Both branches fall through to the base call, so its result is returned in every
            // case.
            if (item.ItemId == 16908332) // Back
            {
                GoBackToPrevious();
            }
            else if (item.ItemId == 1) // Options
            {
                if (HavePermission)
                {
                    ShowPlaylistPageRightMenu();
                }
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // The default back behaviour is replaced so that the page stack kept by
            // NavigationUtility stays consistent with the activities.
            GoBackToPrevious();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Stored so that OnResume can rebuild the item and reload without waiting for another
            // menu callback.
            menuOptions = menu;

            // Free users skip the rights call and get a read-only menu with an immediate load.
            // Other users load from GetPermission after its response. In both paths LoadPlaylist
            // is reached from here.
            if (Globals.IsFreeUser)
            {
                userRights = new UserRights();

                HavePermission = false;

                SetupOptionMenu(menu, false);

                LoadPlaylist();
            }
            else
            {
                GetPermission(menu);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            try
            {
                // Refreshes the footer's album text and play icons when the window gains focus,
                // for example after a dialog closes.
                if (viewFooter != null)
                {
                    viewFooter.SetAlbumInfo();
                    viewFooter.SetPlayIcons(Globals.isAudioPlaying);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Prevent from lock screen play / pause / switch track event handler which do not work on specific page
            if (!ScreenUtility.isDeviceLocked(this))
            {
                App.Current.QUATELORMediaService.MediaEnded              -= HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared           -= HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched            -= HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState       -= HandleMediaPlayingState;

                EventHanlderLoaded = false;
            }
            else
            {
                // KitkatWatch is API 20. Devices at or below it build the lock-screen notification
                // through the compat callback class, and newer devices through the regular one.
                if (Android.OS.Build.VERSION.SdkInt <= BuildVersionCodes.KitkatWatch)
                {
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                }
                else
                {
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The highlight is refreshed before the reload so that the row of the current track is
            // marked even while the new data is loading.
            SelectPlayingTrack();

            // Prevent from lock screen play / pause / switch track event handler which do not work on specific page
            if (!EventHanlderLoaded)
            {
                App.Current.QUATELORMediaService.MediaEnded              += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared           += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched            += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState       += HandleMediaPlayingState;

                EventHanlderLoaded = true;
            }

            // The first resume comes before OnCreateOptionsMenu, which loads the playlist itself.
            if (menuOptions == null) return;

            // This follows the same branches as OnCreateOptionsMenu. Returning from another
            // activity therefore fetches the rights and tracks again every time.
            if (Globals.IsFreeUser)
            {
                userRights = new UserRights();

                HavePermission = false;

                SetupOptionMenu(menuOptions, false);

                LoadPlaylist();
            }
            else
            {
                GetPermission(menuOptions);
            }
        }

        /// <summary>
        /// Extra values to be passed from previous activity.
        /// </summary>
        void GetExtraValues()
        {
            // Both extras are JSON strings. A missing or empty extra leaves the field null instead
            // of throwing.
            string SelectPlaylistObj = string.Empty;
            SelectPlaylistObj = this.Intent.GetStringExtra("SelectedPlaylist");
            if (!String.IsNullOrEmpty(SelectPlaylistObj))
            {
                this.SelectedPlaylist = JsonConvert.DeserializeObject<ResourcesModel>(SelectPlaylistObj);
            }
            else
            {
                // Set as unavailable, will redirect back previous page
                this.SelectedPlaylist = null;
            }

            // Need AutoPlay
            string playTrackObj = string.Empty;
            playTrackObj = this.Intent.GetStringExtra("AutoPlayTrack");
            if (!String.IsNullOrEmpty(playTrackObj))
            {
                AutoPlayTrack = JsonConvert.DeserializeObject<TrackViewModel>(playTrackObj);
            }
            else
            {
                AutoPlayTrack = null;
            }
        }

        #region Initial Components

        /// <summary>
        /// Initialise Menu Toolbar
        /// </summary>
        void InitMenuToolBar()
        {
            // The menu bar is given the activity and the container it draws into.
            LinearLayout menuContainer = FindViewById<LinearLayout>(Resource.Id.menuToolbar_container);
            NMLMenuToolBar = new SELBERIOMenuBar(this, menuContainer);
            NMLMenuToolBar.InitMenuBar();
        }

        /// <summary>
        /// Initial action bar
        /// </summary>
        void InitActionBar()
        {
            // The icon starts at size 48 and is sized again just below.
            FontIconDrawable iconFont = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);

            // The size is 24 multiplied by the density cut to an integer. For example, density 3.0
            // gives 72 and density 2.75 gives 2 × 24 = 48.
            if (ScreenUtility.ScreenDensity > 0)
            {
                iconFont.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                iconFont.size = 48;
            }

            // The theme's actionBarSize attribute is resolved to pixels, with 0 as the fallback.
            // The typed array is recycled and disposed.
            using (TypedArray values = this.Theme.ObtainStyledAttributes(new int[] { Resource.Attribute.actionBarSize }))
            {
                nActionBarHeight = (int)values.GetDimension(0, 0);
                values.Recycle();
            }

            this.NMLToolBar = FindViewById<Toolbar>(Resource.Id.nmlToolBar);
            this.NMLToolBar.ContentInsetStartWithNavigation = 0;
            this.NMLToolBar.ContentInsetEndWithActions = 0;
            this.NMLToolBar.SetTitleMargin(0, 0, 0, 0);
            // Above JellyBeanMr2 (API 18) the toolbar grows by the status bar height. For example,
            // 168 + 72 = 240 px. The custom title below gets a matching top margin, so the title
            // sits in the lower band, clear of the status bar.
            this.NMLToolBar.LayoutParameters.Height = nActionBarHeight + (((int)Android.OS.Build.VERSION.SdkInt <= (int)BuildVersionCodes.JellyBeanMr2) ? 0 : ScreenUtility.StatusBarHeight);

            this.SetSupportActionBar(NMLToolBar);
            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SupportActionBar.SetHomeButtonEnabled(true);
            this.SupportActionBar.SetHomeAsUpIndicator(iconFont);

            // Inflated without a parent; its layout params are supplied when it is set as the
            // custom view.
            View supportActionView = LayoutInflater.From(this).Inflate(Resource.Layout.ActionBarStyle_Playlist, null);
            this.LoadedPlaylistTitle = supportActionView.FindViewById<TextView>(Resource.Id.Playlist_ActionbarTitle);
            this.LoadedPlaylistTitle.Text = "";

            // Create an new ActionBar.LayoutParams with width="match_parent" and height="match_parent" and gravity as 17 (center)
            ActionBar.LayoutParams layoutParams = new ActionBar.LayoutParams((int)GravityFlags.Center);
            // The title view is as tall as the plain action bar. Its top margin makes up for the
            // taller toolbar on API 19 and later.
            layoutParams.Height = nActionBarHeight;
            layoutParams.TopMargin = ((int)Android.OS.Build.VERSION.SdkInt <= (int)BuildVersionCodes.JellyBeanMr2) ? 0 : ScreenUtility.StatusBarHeight;

            this.SupportActionBar.SetDisplayShowCustomEnabled(true);
            this.SupportActionBar.SetCustomView(supportActionView, layoutParams);
        }

        /// <summary>
        /// Setup Default Controls
        /// </summary>
        void SetupControls()
        {
            // Loaded Playlist Track details
            this.LoadedPlaylistTracksView = this.FindViewById<ListView>(Resource.Id.Playlist_ListView);
            this.LoadedPlaylistTracksView.Focusable = false;
            // The position indexes LoadedPlaylistTracks directly, which works because the adapter
            // is built from that list. The spinner started here is stopped by the media prepared
            // or error handlers, or by the no-audio path in PlaySelectedTrack.
            this.LoadedPlaylistTracksView.ItemClick += (sender, args) =>
            {
                ScreenUtility.StartLoading(this, "");
                RunOnUiThread(() =>
                {
                    PlaySelectedTrack(LoadedPlaylistTracks[args.Position]);
                });
            };

            this.ScrollViewContainer = this.FindViewById<ScrollView>(Resource.Id.PlaylistPage_CustomScrollView);
            // Starts at the top so the header and cover are visible first.
            this.ScrollViewContainer.SmoothScrollTo(0, 0);

            // ScrollChange needs API 23. Those devices fade the action bar in as the page scrolls,
            // while older ones get a fixed shadow at alpha 200 of 255.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                this.ScrollViewContainer.ScrollChange += PlaylistPageScrollView_ScrollChange;
            }
            else
            {
                Drawable ActionBarBGImage;
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    ActionBarBGImage = GetDrawable(Resource.Drawable.actionbar_shadow);
                }
                else
                {
                    ActionBarBGImage = this.BaseContext.Resources.GetDrawable(Resource.Drawable.actionbar_shadow);
                }
                ActionBarBGImage.Alpha = 200;
                this.SupportActionBar.SetBackgroundDrawable(ActionBarBGImage);
            }

            PlaylistHeaderView = this.FindViewById<LinearLayout>(Resource.Id.Playlist_Header);
            LoadedPlaylistCover = this.FindViewById<ImageView>(Resource.Id.Playlist_Details_ArtWork);

            // Runs after the header and cover views are found, because it writes their layout
            // parameters.
            SetAlbumArtworkLayout();

        }

        /// <summary>
        /// Sets the layout of the album artwork.
        /// </summary>
        void SetAlbumArtworkLayout()
        {
            try
            {
                // Example at 1080 px wide and density 3: the cover is 1080 − 120 = 960 px wide,
                // under the 1200 px cap. The header is 960 + 72 status + 168 bar + 60 = 1260 px
                // tall, and the cover is 960 px tall. The width is not capped; at 1440 px and
                // density 2 the cover is 1360 × 800.
                int albumPadding = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(40);
                int albumArtSize = albumPadding;
                int toBottom = SELBERIOUtility.ConvertDPToPixels(20);

                using (TypedArray values = this.Theme.ObtainStyledAttributes(new int[] { Resource.Attribute.actionBarSize }))
                {
                    nActionBarHeight = (int)values.GetDimension(0, 0);
                    values.Recycle();
                }

                if (albumArtSize > SELBERIOUtility.ConvertDPToPixels(400))
                {
                    albumArtSize = SELBERIOUtility.ConvertDPToPixels(400);
                }

                // The header grows by the status bar, action bar and bottom gap, so the cover can
                // sit below the overlaid toolbar.
                albumArtSize = albumArtSize + ScreenUtility.StatusBarHeight + nActionBarHeight + toBottom;

                this.PlaylistHeaderView.LayoutParameters.Width = ScreenUtility.ScreenWidth;
                this.PlaylistHeaderView.LayoutParameters.Height = albumArtSize;

                // Subtracting the same three amounts again leaves the cover height equal to the
                // capped size.
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(albumPadding, albumArtSize - (ScreenUtility.StatusBarHeight + nActionBarHeight + toBottom));
                // The top margin pushes the cover below the transparent toolbar, which overlays
                // the header.
                layoutParams.TopMargin = nActionBarHeight + ScreenUtility.StatusBarHeight;
                layoutParams.BottomMargin = toBottom;
                this.LoadedPlaylistCover.LayoutParameters = layoutParams;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Get user permission from remote API (Allow to add to & remove from track list)
        /// </summary>
        private async void GetPermission(IMenu menu)
        {
            try
            {
                // The cached NetworkBroken flag is used here without a fresh check. LoadPlaylist
                // checks again and shows the offline view when needed.
                if (!Globals.NetworkBroken)
                {
                    var response = await AndroidAPI.CallCheckUserRight(SelectedPlaylist.Resource.TrimEnd());

                    // The response is handled on the UI thread, because it changes the menu and
                    // starts the load.
                    this.RunOnUiThread(() =>
                    {
                        // The match ignores case. A playlist under the student path sets the
                        // global MyPlayList to StudentPlayList, and that change stays after this
                        // page closes.
                        if (SelectedPlaylist.Resource.TrimEnd().ToLower().Contains(AndroidAPI.StudentPlayList.ToLower()))
                        {
                            AndroidAPI.MyPlayList = AndroidAPI.StudentPlayList;
                        }

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // The fresh instance is replaced at once by the deserialized rights.
                            userRights = new UserRights();
                            userRights = JsonConvert.DeserializeObject<UserRights>(response.Content);

                            HavePermission = true;

                            SetupOptionMenu(menu, HavePermission);

                            LoadPlaylist();
                        }
                        else if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // Unauthorized sends the user to login and does not load the playlist.
                            userRights = new UserRights();

                            NavigationUtility.BackToLogin();
                        }
                        else // Others and NotFound
                        {
                            userRights = new UserRights();

                            HavePermission = false;

                            SetupOptionMenu(menu, false);

                            LoadPlaylist();
                        }
                    });
                }
                else
                {
                    userRights = new UserRights();

                    HavePermission = false;

                    SetupOptionMenu(menu, false);

                    LoadPlaylist();
                }
            }
            catch (Exception ex)
            {
                // Because this is async void, an exception from the API call or from
                // deserialization surfaces here as an alert instead of reaching the caller.
                AlertUtility.Alert(this, Messages.Val_title, ex.Message);
            }
        }

        /// <summary>
        /// Show & Hide Option Menu Based On User's Permission
        /// </summary>
        /// <param name="menu"></param>
        void SetupOptionMenu(IMenu menu, bool visible = true)
        {
            // The menu is cleared first because this runs on every resume; without the clear the
            // item would be added again each time.
            if (menu != null)
            {
                // Prevent Dump
                menu.Clear();

                FontIconDrawable iconFont;
                if (visible)
                {
                    iconFont = new FontIconDrawable(Android.App.Application.Context, '\uF39B'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
                }
                else
                {
                    // Without permission a blank glyph keeps the slot and layout the same. Taps
                    // are ignored in OnOptionsItemSelected.
                    iconFont = new FontIconDrawable(Android.App.Application.Context, " ", AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
                }

                if (ScreenUtility.ScreenDensity > 0)
                {
                    iconFont.size = 24 * (int)ScreenUtility.ScreenDensity;
                }
                else
                {
                    iconFont.size = 48;
                }

                // Group 0, id 1, order 0. Id 1 is the value that OnOptionsItemSelected checks.
                OptionPlaylist = menu.Add(0, 1, 0, "");
                OptionPlaylist.SetIcon(iconFont);
                OptionPlaylist.SetShowAsAction(ShowAsAction.Always);
            }
        }
        #endregion

        #region Load Data (Playlist)

        /// <summary>
        /// Load Playlist Tracks From API
        /// </summary>
        async void LoadPlaylist()
        {
            try
            {
                // Any offline or empty overlay from an earlier load is removed first, which also
                // makes the scroll view visible again, and then the network state is refreshed.
                ScreenUtility.StartLoading(this, "Loading Playlist...");

                HideOfflineMode();

                HideEmptyList();

                SELBERIOUtility.CheckNetwork(this);

                if (!Globals.NetworkBroken)
                {
                    // The tracks of the selected playlist resource are fetched, with the resource
                    // trimmed at the end.
                    var response = await AndroidAPI.CallGetFolderList_Plain(SelectedPlaylist.Resource.TrimEnd());

                    this.RunOnUiThread(() =>
                    {

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            if (LoadedPlaylistTracksView != null)
                            {
                                // An adapter with no data replaces the old rows before the new
                                // data is bound.
                                LoadedPlaylistTracksView.Adapter = new PlaylistTracksAdapter(this, null, false, false);
                            }

                            TrackListModel tempList = new TrackListModel
                            {
                                contributors = new List<Contributor>(),
                                Tracks = new List<Tracks>(),
                                label = new Label()
                            };

                            // The default instance above is replaced. Content that deserializes to
                            // null falls through to the empty branch and leaves LoadedPlaylist
                            // null.
                            tempList = JsonConvert.DeserializeObject<TrackListModel>(response.Content);

                            // Only a list with at least one track is bound. PreparePlaylist then
                            // takes over stopping the spinner.
                            if (tempList != null && tempList.Tracks != null && tempList.Tracks.Count > 0)
                            {
                                LoadedPlaylist = new TrackListModel();
                                LoadedPlaylist = tempList;
                                PreparePlaylist();
                                PlaylistDataLoaded = true;
                            }
                            else
                            {
                                LoadedPlaylist = new TrackListModel();
                                // The model is kept even when it has no tracks, so ShowEmptyList
                                // can still show its title.
                                LoadedPlaylist = tempList;

                                ShowEmptyList();

                                PlaylistDataLoaded = false;

                                ScreenUtility.StopLoading();
                            }
                        }
                        else if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            ScreenUtility.StopLoading();
                            NavigationUtility.BackToLogin();
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                            // Any status other than OK or Unauthorized shows a not-found alert,
                            // and closing it leaves the page.
                            AlertUtility.Alert(this, Messages.API_title, Messages.Playlist_PlaylistNotFound, () =>
                            {
                                GoBackToPrevious();
                            });
                        }
                    });
                }
                else
                {
                    // Offline: the scroll view is hidden behind the offline popup, with no retry
                    // button. The next LoadPlaylist, for example on resume, clears the popup.
                    PlaylistDataLoaded = false;

                    ScreenUtility.StopLoading();

                    ShowOfflineMode();
                }
            }
            catch (Exception ex)
            {
                ScreenUtility.StopLoading();
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Prepare Playlist Data For Binding
        /// </summary>
        void PreparePlaylist()
        {
            try
            {
                // The header info is bound before the tracks, because the track binding posts work
                // that relies on the layout.
                BindPlaylistInfo();

                BindPlaylistTracks();

                // A track matches when its album code, album title, disc, track and title are
                // equal and it is not a work row. It is played only when those fields and its
                // audio resource are filled in and disc and track are positive.
                if (AutoPlayTrack != null && !string.IsNullOrEmpty(AutoPlayTrack.AlbumCode))
                {
                    var playTrack = LoadedPlaylistTracks.Where(t =>
                                        t.AlbumCode == AutoPlayTrack.AlbumCode &&
                                        t.AlbumTitle == AutoPlayTrack.AlbumTitle &&
                                        t.Disc == AutoPlayTrack.Disc &&
                                        t.Track == AutoPlayTrack.Track &&
                                        t.Title == AutoPlayTrack.Title &&
                                        t.DisplayAsWork == false).FirstOrDefault();
                    if (playTrack != null &&
                        !string.IsNullOrEmpty(playTrack.Title) &&
                        !string.IsNullOrEmpty(playTrack.AlbumCode) &&
                        !string.IsNullOrEmpty(playTrack.Audio.Resource) &&
                        !string.IsNullOrEmpty(playTrack.AlbumTitle) &&
                        playTrack.Disc > 0 &&
                        playTrack.Track > 0)
                    {
                        // PlaySelectedTrack clears AutoPlayTrack, so PlayAutoPlayTrack, posted
                        // later by ResizePlaylistTracks, finds nothing left to play. On this path
                        // the spinner is stopped by the media events or by that posted callback.
                        PlaySelectedTrack(playTrack, true, false);
                    }
                }
                else
                {
                    SelectPlayingTrack();
                    ScreenUtility.StopLoading();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
            }
        }

        /// <summary>
        /// Prepare Playlist Info
        /// </summary>
        private void BindPlaylistInfo()
        {
            // Without an Id the header falls back to a flat colour and an empty title.
            if (LoadedPlaylist != null && !string.IsNullOrEmpty(LoadedPlaylist.Id))
            {
                LoadedPlaylistTitle.Text = LoadedPlaylist.Title;

                PlaylistCoverImage = AndroidAPI.GetSignedStreamingUrl(LoadedPlaylist.ArtworkLowRes.Resource);

                // When a bitmap comes back, it fills the header at alpha 96 of 255, about 38%, as
                // a dimmed backdrop behind the sharp cover that Picasso loads into the image view.
                var bitmap = BitmapUtility.GetImageBitmapFromUrl(this, PlaylistCoverImage, true);
                if (bitmap != null)
                {
                    PlaylistHeaderView.Background = new BitmapDrawable(this.Resources, bitmap)
                    {
                        Alpha = 96
                    };
                }
                else
                {
                    PlaylistHeaderView.SetBackgroundColor(AndroidColors.SELBERIOColorOvershadow);
                }

                // Picasso loads the cover asynchronously and shows the square placeholder until it
                // arrives.
                Picasso.With(this).Load(PlaylistCoverImage).Placeholder(Resource.Drawable.placeholder_square).Into(LoadedPlaylistCover);
            }
            else
            {
                PlaylistHeaderView.SetBackgroundColor(AndroidColors.SELBERIOColorOvershadow);
                LoadedPlaylistTitle.Text = "";
            }
        }

        /// <summary>
        /// Prepare Playlist Tracks
        /// </summary>
        private void BindPlaylistTracks()
        {
            // The tracks are flattened and sorted by Seq. Elsewhere Seq is used as a 1-based
            // position: PlaySelectedTrack turns Seq 5 into index 4.
            LoadedPlaylistTracks = AlbumUtility.GetPlaylistList(LoadedPlaylist, false).OrderBy(t => t.Seq).ToList();

            adapter = new PlaylistTracksAdapter(this, LoadedPlaylistTracks, HavePermission, false);
            LoadedPlaylistTracksView.Adapter = adapter;
            // The rights menu, the track-menu adapter and the resize run after the list view's
            // pending layout message. Until then the track menu adapter holds its earlier value.
            LoadedPlaylistTracksView.Post(() =>
            {
                LoginUtility.SetPlaylistTrackRightMenuAppDefault(userRights.MenuAddTo, userRights.MenuDelete);

                this.TrackRightMenuAdapter = new PlaylistPageRightMenuAdapter(this, AndroidGlobal.PlaylistTrackRightMenuList);
                this.TrackRightMenuAdapter.ItemClick += delegate (object sender, PlaylistPageRightMenuAdapterClickEventArgs args)
                {
                    DoTrackMenuAction(args);
                };
                ResizePlaylistTracks();
            });
        }

        /// <summary>
        /// Adjust the height for track list in scroll view (listview only show the first item)
        /// </summary>
        private void ResizePlaylistTracks()
        {
            int totalHeight = 0;
            // Every row is assumed to be 54 dp tall; rows of another height would be clipped or
            // leave a gap.
            int itemHeight = SELBERIOUtility.ConvertDPToPixels(54); // Height size for track item

            this.LoadedPlaylistTracksView.RefreshDrawableState();

            if (LoadedPlaylistTracks != null && LoadedPlaylistTracks.Count > 0)
            {
                // A ListView inside a ScrollView measures only about one row, so the height is set
                // by hand. For example, 12 tracks at density 3 give 12 × 162 = 1944 px.
                totalHeight = totalHeight + (LoadedPlaylistTracks.Count * itemHeight);
            }
            else
            {
                totalHeight = 0;
            }

            this.LoadedPlaylistTracksView.LayoutParameters.Height = totalHeight;

            if ((int)Android.OS.Build.VERSION.SdkInt >= 20)
            {
                // RequestApplyInsets exists from API 20, so older devices skip it.
                this.LoadedPlaylistTracksView.RequestApplyInsets();
            }

            this.LoadedPlaylistTracksView.Invalidate();
            this.LoadedPlaylistTracksView.RequestLayout();

            if ((int)Android.OS.Build.VERSION.SdkInt >= 20)
            {
                this.ScrollViewContainer.RequestApplyInsets();
            }

            this.ScrollViewContainer.ComputeScroll();
            this.ScrollViewContainer.Invalidate();
            this.ScrollViewContainer.RequestLayout();

            // After the new height has been laid out, this attaches the footer, highlights and
            // scrolls to the playing row, starts any pending auto-play and stops the spinner.
            this.ScrollViewContainer.Post(() =>
            {

                InitFooter();

                SelectPlayingTrack();

                if (itemTempScroll > 0)
                {
                    ScrollViewContainer.SmoothScrollTo(0, itemTempScroll);
                }
                else
                {
                    ScrollViewContainer.SmoothScrollTo(0, 0);
                }

                PlayAutoPlayTrack();

                ScreenUtility.StopLoading();
            });
        }

        #endregion

        #region Playlist Event Handlers

        /// <summary>
        /// Change Action Bar And Status Bar's Color Alpha Based On Scroll Position.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PlaylistPageScrollView_ScrollChange(object sender, Android.Views.View.ScrollChangeEventArgs e)
        {
            int currentScrollPosition = e.ScrollY;

            // dp/4 * dpDensity/4 (Min = 160) => 0.5 per dp
            int alpha = (e.ScrollY / Math.Max(1, (int)ScreenUtility.ScreenDensity)) * 2;
            Drawable ActionBarBGImage;
            // A new drawable is fetched on every event, so the alpha change does not touch a
            // shared cached instance.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                ActionBarBGImage = GetDrawable(Resource.Drawable.actionbar_shadow);
            }
            else
            {
                ActionBarBGImage = this.Resources.GetDrawable(Resource.Drawable.actionbar_shadow);
            }
            if (alpha < 0)
            {
                alpha = 0;
            }
            if (alpha > 255)
            {
                alpha = 255;
            }
            if (currentScrollPosition == 0)
            {
                alpha = 0;
            }
            ActionBarBGImage.Alpha = alpha;
            this.SupportActionBar.SetBackgroundDrawable(ActionBarBGImage);
        }

        /// <summary>
        /// Shows the playlist menu on right.
        /// </summary>
        void ShowPlaylistPageRightMenu()
        {
            try
            {
                // Free users get no playlist menu even if the option item is tapped.
                if (LoadedPlaylist != null && !Globals.IsFreeUser)
                {
                    // LoginUtility gets the playlist and the rights before the global
                    // PlaylistPageRightMenuList is read, so the menu entries follow the current
                    // rights.
                    LoginUtility.SetPlaylistMenuAppDefault(LoadedPlaylist, userRights.MenuAddTo, userRights.MenuDelete);

                    if (AndroidGlobal.PlaylistPageRightMenuList != null && AndroidGlobal.PlaylistPageRightMenuList.Count > 0)
                    {
                        this.RightMenuAdapter = new PlaylistPageRightMenuAdapter(this, AndroidGlobal.PlaylistPageRightMenuList);
                        this.RightMenuAdapter.ItemClick += delegate (object sender, PlaylistPageRightMenuAdapterClickEventArgs args)
                        {
                            DoMenuAction(args);
                        };
                    }

                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetTitle("");
                    builder.SetMessage("");

                    // The dialog is created empty and shown first. Its window content is set after
                    // Show, because showing is what installs the dialog's own layout.
                    RightMenuView = builder.Create();

                    // A dialog shown on a finishing activity can fail, so the method stops here.
                    if (this.IsFinishing)
                    {
                        return;
                    }

                    RightMenuView.Show();

                    Window window = RightMenuView.Window;
                    window.SetContentView(Resource.Layout.PlaylistPageRightMenu);
                    window.Attributes.WindowAnimations = Resource.Style.dialog_animation;
                    Drawable Background;

                    if ((int)Build.VERSION.SdkInt >= 21)
                    {
                        Background = GetDrawable(Resource.Drawable.dialog_background);
                    }
                    else
                    {
                        Background = this.Resources.GetDrawable(Resource.Drawable.dialog_background);
                    }
                    window.SetBackgroundDrawable(Background);

                    // Strong dim, full-screen window.
                    window.SetDimAmount(0.8f);
                    window.AddFlags(WindowManagerFlags.DimBehind);
                    window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);
                    TextView txvTrackListTitle = window.FindViewById<TextView>(Resource.Id.TrackList_Title);

                    txvTrackListTitle.Text = LoadedPlaylist.Title;
                    txvTrackListTitle.Gravity = GravityFlags.Center;

                    TextView txvTrackListAlbum = window.FindViewById<TextView>(Resource.Id.TrackList_Artist);
                    txvTrackListAlbum.Text = "";
                    txvTrackListAlbum.Gravity= GravityFlags.Center;
                    // The artist line is collapsed to 0 × 0, because a playlist has no artist.
                    txvTrackListAlbum.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                    // The width less 60 dp is capped in two steps. For example, 1080 px at density
                    // 3 gives 900, which is above 200 dp (600), so it becomes 600. Only space
                    // above 400 dp gets the 400 dp size, and screens narrower than 260 dp keep
                    // width − 60 dp.
                    int androidArtWorkSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                    int tempArtWorkSize = androidArtWorkSize;

                    if (androidArtWorkSize > SELBERIOUtility.ConvertDPToPixels(400))
                    {
                        tempArtWorkSize = SELBERIOUtility.ConvertDPToPixels(400);
                    }
                    else if (androidArtWorkSize > SELBERIOUtility.ConvertDPToPixels(200))
                    {
                        tempArtWorkSize = SELBERIOUtility.ConvertDPToPixels(200);
                    }

                    ImageView imvTrackListCover = window.FindViewById<ImageView>(Resource.Id.TrackList_Cover);
                    imvTrackListCover.LayoutParameters.Height = tempArtWorkSize;

                    if (string.IsNullOrEmpty(PlaylistCoverImage))
                    {
                        PlaylistCoverImage = AndroidAPI.GetSignedStreamingUrl(LoadedPlaylist.Artwork.Resource);
                    }
                    Picasso.With(this).Load(PlaylistCoverImage).Placeholder(Resource.Drawable.placeholder_square).Into(imvTrackListCover);

                    RecyclerView rclMenu = window.FindViewById<RecyclerView>(Resource.Id.TrackList_MenuList);
                    RecyclerView.LayoutManager menuManager = new LinearLayoutManager(this);
                    rclMenu.SetAdapter(RightMenuAdapter);
                    rclMenu.SetLayoutManager(menuManager);
                    rclMenu.SetBackgroundColor(Color.Transparent);

                    RightMenuView.SetTitle("");
                    RightMenuView.SetMessage("");
                    // A touch outside does not close it; only the Cancel entry in the menu does.
                    RightMenuView.SetCanceledOnTouchOutside(false);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Shows the track list menu on right.
        /// </summary>
        public void ShowTrackListMenu(TrackViewModel itemSelected)
        {
            ActionToPlaylistTrack = null;
            // Remembered so that the track actions started from this menu know which row they
            // apply to.
            ActionToPlaylistTrack = itemSelected;

            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("");
            builder.SetMessage("");

            TrackRightMenuView = builder.Create();

            if (this.IsFinishing)
            {
                return;
            }

            TrackRightMenuView.Show();

            Window window = TrackRightMenuView.Window;
            window.SetContentView(Resource.Layout.PlaylistPageRightMenu);
            window.Attributes.WindowAnimations = Resource.Style.dialog_animation;
            Drawable Background;

            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Background = GetDrawable(Resource.Drawable.dialog_background);
            }
            else
            {
                Background = this.Resources.GetDrawable(Resource.Drawable.dialog_background);
            }
            window.SetBackgroundDrawable(Background);

            window.SetDimAmount(0.8f);
            window.AddFlags(WindowManagerFlags.DimBehind);
            window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            TextView txvTrackListTitle = window.FindViewById<TextView>(Resource.Id.TrackList_Title);
            txvTrackListTitle.Text = itemSelected.Title;
            txvTrackListTitle.Gravity = GravityFlags.Center;

            TextView txvTrackListAlbum = window.FindViewById<TextView>(Resource.Id.TrackList_Artist);
            txvTrackListAlbum.Text = itemSelected.AlbumTitle;
            txvTrackListAlbum.Gravity = GravityFlags.Center;

            int androidArtWorkSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
            int tempArtWorkSize = androidArtWorkSize;

            if (androidArtWorkSize > SELBERIOUtility.ConvertDPToPixels(400))
            {
                tempArtWorkSize = SELBERIOUtility.ConvertDPToPixels(400);
            }
            else if (androidArtWorkSize > SELBERIOUtility.ConvertDPToPixels(200))
            {
                tempArtWorkSize = SELBERIOUtility.ConvertDPToPixels(200);
            }

            // The track menu uses the track's own high-resolution cover instead of the playlist
            // artwork.
            var imageSong = itemSelected.TrackCoverHighRes;

            ImageView imvTrackListCover = window.FindViewById<ImageView>(Resource.Id.TrackList_Cover);
            imvTrackListCover.LayoutParameters.Height = tempArtWorkSize;

            Picasso.With(this).Load(imageSong).Placeholder(Resource.Drawable.placeholder_square).Into(imvTrackListCover);

            RecyclerView rclMenu = window.FindViewById<RecyclerView>(Resource.Id.TrackList_MenuList);
            RecyclerView.LayoutManager menuManager = new LinearLayoutManager(this);
            // This is the adapter built in BindPlaylistTracks after the last bind, and it is
            // shared by every track menu opening.
            rclMenu.SetAdapter(TrackRightMenuAdapter);
            rclMenu.SetLayoutManager(menuManager);
            rclMenu.SetBackgroundColor(Color.Transparent);

            TrackRightMenuView.SetTitle("");
            TrackRightMenuView.SetMessage("");
            TrackRightMenuView.SetCanceledOnTouchOutside(false);
        }

        /// <summary>
        /// Playlist Page:
        ///     Download
        ///     Add
        ///     Rename
        ///     Delete
        ///     Cancel
        /// </summary>
        /// <param name="args"></param>
        private void DoMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
        {
            if (args != null && RightMenuView != null && args.MenuItem != null)
            {
                // Entries are matched on the lower-cased MenuName: first "cancel" exactly, then
                // substrings in the order download, add, rename, delete. The first match wins.
                // Every branch dismisses and disposes the dialog before starting its action.
                if (args.MenuItem.MenuName.ToLower() == "cancel")
                {
                    RightMenuView.Dismiss();
                    RightMenuView.Dispose();
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("download") && RightMenuView != null)
                {
                    RightMenuView.Dismiss();
                    RightMenuView.Dispose();

                    if (LoadedPlaylist != null)
                    {
                        // Download and add work on LoadedPlaylist; rename and delete work on
                        // SelectedPlaylist's resource.
                        this.ToDownloadPlaylist();
                    }
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("add") && RightMenuView != null)
                {
                    RightMenuView.Dismiss();
                    RightMenuView.Dispose();

                    if (LoadedPlaylist != null)
                    {
                        ToAddPlaylistToPlaylist();
                    }
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("rename") && RightMenuView != null)
                {
                    RightMenuView.Dismiss();
                    RightMenuView.Dispose();

                    if (SelectedPlaylist != null)
                    {
                        ToRenamePlaylist();
                    }
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("delete") && RightMenuView != null)
                {
                    RightMenuView.Dismiss();
                    RightMenuView.Dispose();

                    if (SelectedPlaylist != null)
                    {
                        ToDeletePlaylist();
                    }
                }
            }
        }

        /// <summary>
        /// Playlist Page Track List:
        ///     Download
        ///     Add
        ///     Delete
        ///     Cancel
        /// </summary>
        /// <param name="args"></param>
        private void DoTrackMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
        {
            if (args != null && TrackRightMenuView != null && args.MenuItem != null)
            {
                // Same matching as DoMenuAction, without rename. Actions apply to
                // ActionToPlaylistTrack.
                if (args.MenuItem.MenuName.ToLower() == "cancel")
                {
                    TrackRightMenuView.Dismiss();
                    TrackRightMenuView.Dispose();
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("download") && TrackRightMenuView != null)
                {
                    TrackRightMenuView.Dismiss();
                    TrackRightMenuView.Dispose();

                    if (ActionToPlaylistTrack != null)
                    {
                        this.ToDownloadTrack(ActionToPlaylistTrack);
                    }
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("add") && TrackRightMenuView != null)
                {
                    TrackRightMenuView.Dismiss();
                    TrackRightMenuView.Dispose();

                    if (ActionToPlaylistTrack != null)
                    {
                        ToAddTrackToPlaylist(ActionToPlaylistTrack);
                    }
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("delete") && TrackRightMenuView != null)
                {
                    TrackRightMenuView.Dismiss();
                    TrackRightMenuView.Dispose();

                    if (ActionToPlaylistTrack != null)
                    {
                        ToDeleteTrackFromPlaylist();
                    }
                }
            }
        }

        /// <summary>
        /// Row Track Selected for Background Color and Next Button Event Use.
        /// </summary>
        void SelectPlayingTrack()
        {
            // Rows are highlighted only when the globally playing album is this playlist's
            // resource and the player type is "playlist".
            if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentAlbumInfo != null &&
                LoadedPlaylist != null && AndroidGlobal.CurrentAlbumInfo.Resource == LoadedPlaylist.Resource &&
                AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower() == "playlist")
            {
                // The index is treated as a row position; a negative value means no row.
                int rowIndex = PlayersUtility.GetRowNo(LoadedPlaylistTracks);

                // Rows are reached as children of the list view. Because ResizePlaylistTracks
                // makes the list tall enough for every row, each child stands for the row at the
                // same position.
                for (int iIndex = 0; iIndex < LoadedPlaylistTracksView.Count; iIndex++)
                {
                    try
                    {
                        RunOnUiThread(() =>
                        {
                            View cell = LoadedPlaylistTracksView.GetChildAt(iIndex);
                            if (cell != null)
                            {
                                cell.SetBackgroundColor(Color.Transparent);
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }

                if (rowIndex >= 0)
                {
                    try
                    {
                        RunOnUiThread(() =>
                        {
                            View cell = LoadedPlaylistTracksView.GetChildAt(rowIndex);
                            if (cell != null)
                            {
                                // The row's bottom edge is kept so the posted scroll in
                                // ResizePlaylistTracks can bring it into view.
                                itemTempScroll = cell.Bottom;
                                cell.SetBackgroundColor(AndroidColors.SELBERIOColorAlphaLightBlue);
                            }
                            else
                            {
                                itemTempScroll = 0;
                            }

                            LoadedPlaylistTracksView.SetSelection(rowIndex);
                        });

                        // The page is registered as the current playing activity for the global
                        // player state.
                        AndroidGlobal.currentPlayingActivity = this;
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        itemTempScroll = 0;

                        RunOnUiThread(() =>
                        {
                            // Clears the selection when this playlist is playing but no matching
                            // row was found.
                            LoadedPlaylistTracksView.SetSelection(-1);
                        });
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Playlist's Track Clicked
        /// </summary>
        /// <param name="selectedTrack"></param>
        public void PlaySelectedTrack(TrackViewModel selectedTrack, bool PlayNewTrack = true, bool GoToPlayerPage = false)
        {
            // A row without audio stops the spinner started by the row click and alerts. No global
            // state is changed.
            if (selectedTrack.Audio == null)
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.Val_title, Messages.Err_NoAudio);
                return;
            }

            if (PlayNewTrack)
            {
                // The playing list and the track group are both this sorted list, and the album
                // info is this playlist. Other pages read these globals.
                AndroidGlobal.CurrentPlayingTrack = selectedTrack;
                AndroidGlobal.CurrentPlayingList  = LoadedPlaylistTracks;
                AndroidGlobal.CurrentTrackGroup   = LoadedPlaylistTracks;
                AndroidGlobal.CurrentAlbumInfo    = LoadedPlaylist;

                // With shuffle on, the sorted list is kept as OriginalPlayList, and the playing
                // list is shuffled with Seq − 1 as the selected track's index.
                if (Globals.isPlayListShuffle)
                {
                    AndroidGlobal.OriginalPlayList = LoadedPlaylistTracks;
                    AndroidGlobal.CurrentPlayingList = PlayersUtility.GetShuffleList(selectedTrack.Seq - 1, AndroidGlobal.CurrentPlayingList);
                }

                // Update Shared Preference
                string playlist = JsonConvert.SerializeObject(AndroidGlobal.CurrentPlayingList);
                string group    = JsonConvert.SerializeObject(AndroidGlobal.CurrentTrackGroup);
                string album    = JsonConvert.SerializeObject(AndroidGlobal.CurrentAlbumInfo);
                AndroidUserDefaultSetting.SetUserDefault("CurrentPlayingList", playlist);
                AndroidUserDefaultSetting.SetUserDefault("CurrentTrackGroup", group);
                AndroidUserDefaultSetting.SetUserDefault("CurrentAlbumInfo", album);
            }

            Globals.isShowPlayingFooter = true;
            string isShowPlayingFooter = JsonConvert.SerializeObject(Globals.isShowPlayingFooter);
            AndroidUserDefaultSetting.SetUserDefault("isShowPlayingFooter", isShowPlayingFooter);

            Globals.isAudioPlaying = true;
            // In order, Seq 5 plays index 4. When shuffled, playback starts at the head of the
            // shuffled list.
            Globals.iPlayNumber = Globals.isPlayListShuffle ? 0 : selectedTrack.Seq - 1;

            if (GoToPlayerPage)
            {
                SelectPlayingTrack();

                ScreenUtility.StopLoading();

                Intent AudioPlayerIntent = new Intent(this, typeof(AudioPlayerPage));
                // NoHistory keeps the player page off the back stack once the user leaves it.
                AudioPlayerIntent.SetFlags(ActivityFlags.NoHistory);
                this.StartActivity(AudioPlayerIntent);
            }
            else
            {
                // Cleared before playing so the posted PlayAutoPlayTrack does not start the same
                // track again.
                AutoPlayTrack = null;
                App.Current.QUATELORMediaService.PlayCurrentTrackFromCurrentList(this);
            }
        }

        private void GoBackToPrevious()
        {
            // With no previous page, or when the previous page is this page or the player page,
            // the app goes to home. Otherwise the page entry is removed and the activity finishes,
            // which reveals the page below.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "playlistdatapage" && NavigationUtility.GetPreviousPage().ToLower() != "audioplayerpage")
                {
                    // Remove last page & start activity
                    NavigationUtility.RemoveLastPage();
                    Finish();
                }
                else
                {
                    NavigationUtility.GoBackToHome();
                }
            }
            else
            {
                NavigationUtility.GoBackToHome();
            }
        }

        private void PlayAutoPlayTrack()
        {
            try
            {
                // Same match and field checks as in PreparePlaylist. It runs from the callback
                // posted by ResizePlaylistTracks, after layout and the highlight.
                if (AutoPlayTrack != null && !string.IsNullOrEmpty(AutoPlayTrack.AlbumCode))
                {
                    var playTrack = LoadedPlaylistTracks.Where(t =>
                                        t.AlbumCode == AutoPlayTrack.AlbumCode &&
                                        t.AlbumTitle == AutoPlayTrack.AlbumTitle &&
                                        t.Disc == AutoPlayTrack.Disc &&
                                        t.Track == AutoPlayTrack.Track &&
                                        t.Title == AutoPlayTrack.Title &&
                                        t.DisplayAsWork == false).FirstOrDefault();
                    if (playTrack != null &&
                        !string.IsNullOrEmpty(playTrack.Title) &&
                        !string.IsNullOrEmpty(playTrack.AlbumCode) &&
                        !string.IsNullOrEmpty(playTrack.Audio.Resource) &&
                        !string.IsNullOrEmpty(playTrack.AlbumTitle) &&
                        playTrack.Disc > 0 &&
                        playTrack.Track > 0)
                    {
                        PlaySelectedTrack(playTrack, true, false);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        #region Download

        void ToDownloadPlaylist()
        {
            try
            {
                // Asks for confirmation first and cannot be cancelled by back. Continue builds a
                // fresh Seq-sorted list from LoadedPlaylist instead of reusing
                // LoadedPlaylistTracks.
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.OfflineMode_DownloadMessages[0]);
                builder.SetPositiveButton("Continue", (c, d) =>
                {
                    ScreenUtility.StartLoading(this, "Preparing Playlist ...");

                    var selectedTracks            = AlbumUtility.GetPlaylistList(LoadedPlaylist, false).OrderBy(t => t.Seq).ToList();
                    this.StartDownload(selectedTracks, LoadedPlaylist);
                });
                builder.SetNegativeButton("Cancel", (c, d) =>
                {
                    builder.Dispose();
                });
                builder.SetCancelable(false);
                builder.Create().Show();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        void ToDownloadTrack(TrackViewModel selectedTrack)
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.OfflineMode_DownloadMessages[0]);
                builder.SetPositiveButton("Continue", (c, d) =>
                {
                    ScreenUtility.StartLoading(this, "Preparing Playlist ...");

                    // A single track is downloaded in the context of the loaded playlist model, so
                    // the existence check and the helper still receive the playlist.
                    var selectedTracks = new List<TrackViewModel>();
                    selectedTracks.Add(selectedTrack);

                    this.StartDownload(selectedTracks, LoadedPlaylist);
                });
                builder.SetNegativeButton("Cancel", (c, d) =>
                {
                    builder.Dispose();
                });
                builder.SetCancelable(false);
                builder.Create().Show();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Downloads the album.
        /// </summary>
        void StartDownload(List<TrackViewModel> selectedTracks, TrackListModel selectedPlaylist)
        {
            try
            {
                // When content already exists, the helper's own message asks before anything is
                // downloaded again. Yes restarts the spinner and checks storage; No does nothing
                // more.
                var findExisting = AndroidDownloadHelper.PlaylistExists(selectedPlaylist, selectedTracks);

                if (findExisting.ContentExists)
                {
                    ScreenUtility.StopLoading();

                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetTitle("");
                    builder.SetMessage(findExisting.ReturnMessage);
                    builder.SetPositiveButton("Yes", (c, d) =>
                    {
                        ScreenUtility.StartLoading(this, "Preparing Playlist ...");
                        CheckStorage(selectedTracks, selectedPlaylist);
                    });
                    builder.SetNegativeButton("No", (c, d) =>
                    {
                        builder.Dispose();
                    });
                    builder.SetCancelable(false);
                    builder.Create().Show();
                }
                else
                {
                    CheckStorage(selectedTracks, selectedPlaylist);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        async void CheckStorage(List<TrackViewModel> selectedTracks, TrackListModel selectedPlaylist)
        {
            try
            {
                // The free-space check gives allowDownload, which is passed on unchanged. The
                // download helper receives it together with the tracks.
                var allowDownload = await AndroidDownloadHelper.CheckFreeStorage(selectedTracks);

                this.RunOnUiThread(() =>
                {
                    this.StartDownloadPlaylist(allowDownload, selectedPlaylist, selectedTracks);
                });

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);

                // Any exception here, whatever its cause, is reported as not enough space.
                AlertUtility.Alert(this, "Download Cancelled", Messages.Download_NoEnoughSpace);
            }
        }

        async void StartDownloadPlaylist(bool allowDownload, TrackListModel selectedPlaylist, List<TrackViewModel> selectedTracks)
        {
            // The spinner is stopped before the download starts, and the result alert appears once
            // the helper returns.
            ScreenUtility.StopLoading();

            var downloadResult = await AndroidDownloadHelper.DownloadPlaylistAsync(this, allowDownload, selectedPlaylist, selectedTracks, AndroidUserDefaultSetting.GetUserName());

            this.RunOnUiThread(() =>
            {
                HandleDownloadResult(downloadResult);
            });
        }

        void HandleDownloadResult(AndroidDownloadHelper.QUATELORDownloadResult result)
        {
            // Each result gets its own alert. NoRequiredData and any other result use entries 4
            // and 3 of the offline download messages; entry 0 is the confirmation prompt used
            // earlier.
            switch (result)
            {
                case AndroidDownloadHelper.QUATELORDownloadResult.Success:
                    AlertUtility.Alert(this, "", "Download Successful");
                    break;
                case AndroidDownloadHelper.QUATELORDownloadResult.NoEnoughSpace:
                    AlertUtility.Alert(this, "Download Cancelled", Messages.Download_NoEnoughSpace);
                    break;
                case AndroidDownloadHelper.QUATELORDownloadResult.NoNetwork:
                    AlertUtility.Alert(this, "Download Cancelled", Messages.Gen_Failure);
                    break;
                case AndroidDownloadHelper.QUATELORDownloadResult.NoRequiredData:
                    AlertUtility.Alert(this, "Download Cancelled", Messages.OfflineMode_DownloadMessages[4]);
                    break;
                default:
                    AlertUtility.Alert(this, "Download Cancelled", Messages.OfflineMode_DownloadMessages[3]);
                    break;
            }
        }

        #endregion

        #region Edit

        /// <summary>
        /// Delete the playlist on remote.
        /// </summary>
        void ToDeletePlaylist()
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.Confirm_delete_playlist);
                builder.SetPositiveButton("Yes", (c, d) =>
                {
                    DoDeletePlaylist();
                });
                builder.SetNegativeButton("No", (c, d) =>
                {
                    builder.Dispose();
                });
                builder.SetCancelable(false);
                builder.Create().Show();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        async void DoDeletePlaylist()
        {
            // Offline, the spinner simply stops and nothing is deleted or shown.
            ScreenUtility.StartLoading(this);

            SELBERIOUtility.CheckNetwork(this);

            if (!Globals.NetworkBroken)
            {
                var response = await AndroidAPI.CallDeletePlayList(SelectedPlaylist.Resource.TrimEnd());

                this.RunOnUiThread(() =>
                {
                    AfterDeletePlaylist(response);
                });
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }

        void AfterDeletePlaylist(IRestResponse response)
        {
            string Message = "";

            ScreenUtility.StopLoading();

            // An OK status is not enough. The body must also contain "true", ignoring case, before
            // the page reports success.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // {"Success":true}
                if (response.Content.ToLower().Contains("true"))
                {
                    // Closing the success alert leaves the page, because the playlist no longer
                    // exists.
                    AlertUtility.Alert(this, Messages.prom_delete_playlist, "You will now be redirected to the previous page.", () =>
                    {
                        GoBackToPrevious();
                    });
                }
                else
                {
                    Message = Messages.API_FailToDeletePlaylist;
                }
            }
            else
            {
                Message = Messages.API_FailToDeletePlaylist;
            }

            // Message is set only on failure, so success shows one alert only.
            if (!string.IsNullOrEmpty(Message))
            {
                AlertUtility.Alert(this, Messages.API_title, Message);
            }
        }

        public void ToRenamePlaylist()
        {
            try
            {
                var activity_view = FindViewById<RelativeLayout>(Resource.Id.MainPage_Root);

                //Popup Window
                View contentViewRenamePlaylist = LayoutInflater.From(this).Inflate(Resource.Layout.CreatePlaylist, null);
                // The popup is anchored to the root layout, sized to the screen width less 60 dp
                // by a third of the screen height, and takes focus for the keyboard.
                var popupWindow = new PopupWindow(contentViewRenamePlaylist, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), ScreenUtility.ScreenHeight / 3)
                {
                    Focusable = true, 
                    OutsideTouchable = false
                };

                TextView txvTitle = contentViewRenamePlaylist.FindViewById<TextView>(Resource.Id.CreateMenu_Title);
                txvTitle.Text = Messages.Prom_Rename_Playlist;
                txvTitle.Gravity = GravityFlags.Center;

                EditText txvNewPlaylistName = contentViewRenamePlaylist.FindViewById<EditText>(Resource.Id.CreateMenu_Name);
                // The current name is shown only as a hint. The field starts empty, so Done
                // without typing fails the empty-name check.
                txvNewPlaylistName.Hint = SelectedPlaylist.Name;
                txvNewPlaylistName.RequestFocus();

                txvNewPlaylistName.EditorAction += (sender, args) =>
                {
                    // Not handled by default, so IME actions other than Done keep their normal
                    // behaviour.
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        // Clear Focus
                        popupWindow.Dismiss();

                        args.Handled = true;
                        if (txvNewPlaylistName.Text == string.Empty)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                            return;
                        }

                        // Names are limited to 100 characters, checked on Text.Length.
                        if (txvNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                            return;
                        }

                        DoRenamePlaylist(txvNewPlaylistName.Text);
                    }
                };

                Button btnConfirm = contentViewRenamePlaylist.FindViewById<Button>(Resource.Id.CreateMenu_Confirm);
                btnConfirm.Click += (sender, args) =>
                {
                    // Clear Focus
                    popupWindow.Dismiss();

                    // Same validation as the keyboard Done path.
                    if (txvNewPlaylistName.Text == string.Empty)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                        return;
                    }

                    if (txvNewPlaylistName.Text.Length > 100)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                        return;
                    }

                    DoRenamePlaylist(txvNewPlaylistName.Text);
                };

                Button btnCancel = contentViewRenamePlaylist.FindViewById<Button>(Resource.Id.CreateMenu_Cancel);
                btnCancel.Click += (sender, args) =>
                {
                    // Clear Focus
                    popupWindow.Dismiss();
                };

                popupWindow.ShowAtLocation(activity_view, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        
        async void DoRenamePlaylist(string NewPlaylistName)
        {
            ScreenUtility.StartLoading(this);

            SELBERIOUtility.CheckNetwork(this);

            if (!Globals.NetworkBroken)
            {
                // The playlist is renamed on the server by its trimmed resource.
                var response = await AndroidAPI.CallRenamePlaylist(SelectedPlaylist.Resource.TrimEnd(), NewPlaylistName);

                this.RunOnUiThread(() =>
                {
                    AfterRenamePlaylist(response);
                });
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }

        void AfterRenamePlaylist(IRestResponse<ResourceModel> response)
        {
            string Message = "";

            // On success the playlist is reloaded. LoadPlaylist restarts the spinner, and the new
            // title comes from the server.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                PlaylistDataLoaded = false;
                LoadPlaylist();
            }
            else
            {
                Message = Messages.API_FailToRenamePlaylist;
            }

            if (!string.IsNullOrEmpty(Message))
            {
                ScreenUtility.StopLoading();

                AlertUtility.Alert(this, Messages.Val_title, Message);
            }
        }

        void ToAddPlaylistToPlaylist()
        {
            // Starts at the root level. The whole playlist, Seq-sorted, becomes the tracks to add.
            PlaylistLevel = "Tab";

            this.TracksToBeAdded = new List<TrackViewModel>();
            this.TracksToBeAdded = AlbumUtility.GetPlaylistList(LoadedPlaylist, false).OrderBy(t => t.Seq).ToList();

            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("");
            builder.SetMessage("");

            UserPlaylistMenuView = builder.Create();

            // Same create, check and show order as the right menus, because the content can only
            // be set after Show.
            if (this.IsFinishing)
            {
                return;
            }

            UserPlaylistMenuView.Show();

            Window window = UserPlaylistMenuView.Window;
            window.SetContentView(Resource.Layout.UserListPage);
            window.Attributes.WindowAnimations = Resource.Style.dialog_animation;
            Drawable Background;

            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Background = GetDrawable(Resource.Drawable.dialog_background);
            }
            else
            {
                Background = this.Resources.GetDrawable(Resource.Drawable.dialog_background);
            }
            window.SetBackgroundDrawable(Background);

            window.SetDimAmount(0.8f);
            window.AddFlags(WindowManagerFlags.DimBehind);
            window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            this.UserListTitle = window.FindViewById<TextView>(Resource.Id.TrackList_Title);
            this.UserListTitle.Gravity = GravityFlags.Center;

            this.UserListCreate = window.FindViewById<Button>(Resource.Id.UserListMenu_CreateNew);
            // Hidden at tab level, where nothing can be created. BindUserPlaylistData shows it
            // again at the lower levels.
            this.UserListCreate.Visibility = ViewStates.Invisible;
            int UserListCreateHeight = this.UserListCreate.LayoutParameters.Height;

            GradientDrawable UserListCreateDraw = new GradientDrawable();
            // The rounded background uses the button's layout height. API 16 and later assign
            // Background; older devices call SetBackgroundDrawable.
            UserListCreateDraw = BitmapUtility.GetRoundedCorners(this, UserListCreateHeight, AndroidColors.SELBERIOColorLightBlue);

            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                this.UserListCreate.Background = UserListCreateDraw;
            }
            else
            {
                this.UserListCreate.SetBackgroundDrawable(UserListCreateDraw);
            }

            // Handlers are attached to the buttons of this new window, so an earlier dialog's
            // buttons do not fire them.
            this.UserListCreate.Click += (c, d) =>
            {
                HandleCreateButtonEvent();
            };

            this.UserListCancel = window.FindViewById<Button>(Resource.Id.UserListMenu_Cancel);
            int UserListCancelHeight = this.UserListCancel.LayoutParameters.Height;

            GradientDrawable UserListCancelDraw = new GradientDrawable();
            UserListCancelDraw = BitmapUtility.GetRoundedCorners(this, UserListCancelHeight, AndroidColors.SELBERIOColorWhite);

            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                this.UserListCancel.Background = UserListCancelDraw;
            }
            else
            {
                this.UserListCancel.SetBackgroundDrawable(UserListCancelDraw);
            }

            this.UserListCancel.Click += (c, d) =>
            {
                HandleCancelButtonEvent();
            };

            UserListMenu = window.FindViewById<RecyclerView>(Resource.Id.TrackList_MenuList);

            // Load Data
            this.GetUserPlaylistTabs();
        }

        void ToAddTrackToPlaylist(TrackViewModel selectedTrack)
        {
            var itemsToAdd = new List<TrackViewModel>();

            // A work row is expanded into copies of its group tracks, each holding the listed
            // fields, so every part is added on its own. Any other row is added as it is.
            if (selectedTrack.DisplayAsWork && selectedTrack.TGTracks != null && selectedTrack.TGTracks.Count > 0)
            {
                itemsToAdd = selectedTrack.TGTracks.Select(t => new TrackViewModel
                {
                    Album = t.Album,
                    AlbumCode = t.AlbumCode,
                    AlbumTitle = t.AlbumTitle,
                    Audio = t.Audio,
                    contributors = t.contributors,
                    Disc = t.Disc,
                    Duration = t.Duration,
                    Category = t.Category,
                    Group = t.Group,
                    ID = t.ID,
                    Seq = t.Seq,
                    Timing = t.Timing,
                    Title = t.Title,
                    Track = t.Track,
                    TrackGroupContributors = t.TrackGroupContributors,
                    TrackGroupID = t.TrackGroupID
                }).ToList();
            }
            else
            {
                itemsToAdd.Add(selectedTrack);
            }

            // The rest matches ToAddPlaylistToPlaylist: a new user-playlist dialog opened at the
            // root level.
            PlaylistLevel = "Tab";
            this.TracksToBeAdded = itemsToAdd;

            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("");
            builder.SetMessage("");

            UserPlaylistMenuView = builder.Create();

            if (this.IsFinishing)
            {
                return;
            }

            UserPlaylistMenuView.Show();

            Window window = UserPlaylistMenuView.Window;
            window.SetContentView(Resource.Layout.UserListPage);
            window.Attributes.WindowAnimations = Resource.Style.dialog_animation;
            Drawable Background;

            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Background = GetDrawable(Resource.Drawable.dialog_background);
            }
            else
            {
                Background = this.Resources.GetDrawable(Resource.Drawable.dialog_background);
            }
            window.SetBackgroundDrawable(Background);

            window.SetDimAmount(0.8f);
            window.AddFlags(WindowManagerFlags.DimBehind);
            window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            this.UserListTitle = window.FindViewById<TextView>(Resource.Id.TrackList_Title);
            this.UserListTitle.Gravity = GravityFlags.Center;

            this.UserListCreate = window.FindViewById<Button>(Resource.Id.UserListMenu_CreateNew);
            this.UserListCreate.Visibility = ViewStates.Invisible;
            int UserListCreateHeight = this.UserListCreate.LayoutParameters.Height;

            GradientDrawable UserListCreateDraw = new GradientDrawable();
            UserListCreateDraw = BitmapUtility.GetRoundedCorners(this, UserListCreateHeight, AndroidColors.SELBERIOColorLightBlue);

            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                this.UserListCreate.Background = UserListCreateDraw;
            }
            else
            {
                this.UserListCreate.SetBackgroundDrawable(UserListCreateDraw);
            }

            this.UserListCreate.Click += (c, d) =>
            {
                HandleCreateButtonEvent();
            };

            this.UserListCancel = window.FindViewById<Button>(Resource.Id.UserListMenu_Cancel);
            int UserListCancelHeight = this.UserListCancel.LayoutParameters.Height;

            GradientDrawable UserListCancelDraw = new GradientDrawable();
            UserListCancelDraw = BitmapUtility.GetRoundedCorners(this, UserListCancelHeight, AndroidColors.SELBERIOColorWhite);

            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                this.UserListCancel.Background = UserListCancelDraw;
            }
            else
            {
                this.UserListCancel.SetBackgroundDrawable(UserListCancelDraw);
            }

            this.UserListCancel.Click += (c, d) =>
            {
                HandleCancelButtonEvent();
            };

            UserListMenu = window.FindViewById<RecyclerView>(Resource.Id.TrackList_MenuList);

            // Load Data
            this.GetUserPlaylistTabs();
        }

        void HandleCreateButtonEvent()
        {
            string dialogTitle = "";
            bool showDialog = false;
            bool isFolder = false;

            // Only option showing is create folder for 'PlaylistTab'
            if (PlaylistLevel == "Folder")
            {
                dialogTitle = Messages.Prom_New_Folder;
                showDialog = true;
                isFolder = true;
            }
            else if (PlaylistLevel == "Playlist")
            {
                dialogTitle = Messages.Prom_New_Playlist;
                showDialog = true;
                isFolder = false;
            }
            else
            {
                showDialog = false;
            }

            if (showDialog)
            {
                // Show Dialog
                ShowCreateNewPlaylist(dialogTitle, isFolder);
            }
        }

        void ShowCreateNewPlaylist(string title, bool isFolder)
        {
            try
            {
                //Popup Window
                View contentViewCreatePlaylist = LayoutInflater.From(this).Inflate(Resource.Layout.CreatePlaylist, null);
                // Same size and validation as rename. Done and Confirm both dismiss first, and
                // then reject an empty name or one above 100 characters.
                var popupWindow = new PopupWindow(contentViewCreatePlaylist, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), ScreenUtility.ScreenHeight / 3)
                {
                    Focusable = true,
                    OutsideTouchable = false
                };

                TextView txvTitle = contentViewCreatePlaylist.FindViewById<TextView>(Resource.Id.CreateMenu_Title);
                txvTitle.Text = title;
                txvTitle.Gravity = GravityFlags.Center;

                EditText txvNewPlaylistName = contentViewCreatePlaylist.FindViewById<EditText>(Resource.Id.CreateMenu_Name);
                txvNewPlaylistName.RequestFocus();
                txvNewPlaylistName.EditorAction += (sender, args) =>
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        // Clear Focus
                        txvNewPlaylistName.ClearFocus();
                        popupWindow.Dismiss();

                        args.Handled = true;
                        if (txvNewPlaylistName.Text == string.Empty)
                        {
                            // The empty-name message depends on whether a folder or a playlist is
                            // being made.
                            if (isFolder)
                            {
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                            }
                            else
                            {
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                            }
                            return;
                        }

                        if (txvNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                            return;
                        }

                        DoAddFolderPlaylist(txvNewPlaylistName.Text, isFolder);
                    }
                };

                Button btnConfirm = contentViewCreatePlaylist.FindViewById<Button>(Resource.Id.CreateMenu_Confirm);
                btnConfirm.Click += (sender, args) =>
                {
                    // Clear Focus
                    txvNewPlaylistName.ClearFocus();
                    popupWindow.Dismiss();

                    if (txvNewPlaylistName.Text == string.Empty)
                    {
                        if (isFolder)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                        }
                        else
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                        }
                        return;
                    }

                    if (txvNewPlaylistName.Text.Length > 100)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                        return;
                    }

                    DoAddFolderPlaylist(txvNewPlaylistName.Text, isFolder);
                };

                Button btnCancel = contentViewCreatePlaylist.FindViewById<Button>(Resource.Id.CreateMenu_Cancel);
                btnCancel.Click += (sender, args) =>
                {
                    // Clear Focus
                    txvNewPlaylistName.ClearFocus();
                    popupWindow.Dismiss();
                };

                // Focus is cleared on every way of dismissing, so the keyboard does not stay
                // attached to a gone field.
                popupWindow.DismissEvent += (c, d) =>
                {
                    txvNewPlaylistName.ClearFocus();
                };

                // The popup is anchored to the add dialog's focused view, or to its root, so it
                // appears above that dialog instead of behind it.
                if (UserPlaylistMenuView.CurrentFocus != null)
                {
                    popupWindow.ShowAtLocation(UserPlaylistMenuView.CurrentFocus, GravityFlags.Center, 0, 0);
                }
                else
                {
                    popupWindow.ShowAtLocation(UserPlaylistMenuView.Window.DecorView.RootView, GravityFlags.Center, 0, 0);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        async void DoAddFolderPlaylist(string newname, bool isFolder)
        {
            ScreenUtility.StartLoading(this);

            try
            {
                if (isFolder)
                {
                    // The folder is created under SelectedPlaylistResource, which is the tab being
                    // viewed.
                    var response = await AndroidAPI.CallAddFolder(SelectedPlaylistResource, newname);

                    this.RunOnUiThread(() =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // The local model is given full rights; it is used to open the new
                            // folder right away.
                            ResourcesModel addedFolder = new ResourcesModel
                            {
                                Name = newname,
                                Resource = response.Data.Resource,
                                AddToList = true,
                                ButtonCreateNew = true,
                                MenuAddTo = true,
                                MenuRename = true,
                                MenuDelete = true,
                                CanModify = true,
                                ReadOnly = false,
                                Secure = true
                            };

                            ScreenUtility.StopLoading();

                            // Opens the new folder at Playlist level. BackToResource still holds
                            // the tab, so Back returns to that tab's folders.
                            GetPlaylistsUnderUserFolder(addedFolder);
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                        }
                    });
                }
                else
                {
                    // The playlist is created under the folder being viewed.
                    var response = await AndroidAPI.CallAddPlaylistToFolder(SelectedPlaylistResource, newname);

                    this.RunOnUiThread(() =>
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            ResourcesModel addedPlaylist = new ResourcesModel
                            {
                                Resource = response.Data.Resource,
                                Name = newname,
                                AddToList = true,
                                ButtonCreateNew = true,
                                MenuAddTo = true,
                                MenuRename = true,
                                MenuDelete = true,
                                CanModify = true,
                                ReadOnly = false,
                                Secure = true
                            };

                            // The new playlist is added to the end of the current items, and they
                            // are bound again with the same title, with no new fetch. For example,
                            // a folder showing 3 playlists now shows 4, with the new one last.
                            playlistResources.Add(addedPlaylist);
                            ResourceModel resourceModel = new ResourceModel();
                            resourceModel.Resources = playlistResources;

                            PlaylistLevel = "Playlist";

                            ScreenUtility.StopLoading();

                            BindUserPlaylistData(resourceModel, PlaylistLevel, UserListTitle.Text);
                        }
                        else
                        {
                            // Any status other than OK just stops the spinner, with no message.
                            ScreenUtility.StopLoading();
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
            }
        }

        void HandleCancelButtonEvent()
        {
            // Back goes up one level: from Folder to the root tabs, and from Playlist to the
            // folders of BackToResource. At Tab level it closes the dialog.
            if (PlaylistLevel == "Folder")
            {
                if (UserPlaylistMenuView != null)
                {
                    GetUserPlaylistTabs();
                }
            }
            else if (PlaylistLevel == "Playlist")
            {
                if (UserPlaylistMenuView != null)
                {
                    GetPlaylistFolderUnderTab(BackToResource);
                }
            }
            else
            {
                if (UserPlaylistMenuView != null)
                {
                    this.UserPlaylistMenuView.Dismiss();
                    this.UserPlaylistMenuView.Dispose();
                }
            }
        }

        void ShowPlaylistForlderPasswordConfirm(ResourcesModel folderItem, Action action)
        {
            try
            {
                //Popup Window
                View contentViewConfirm = LayoutInflater.From(this).Inflate(Resource.Layout.CreatePlaylist_Password, null);
                // 20 dp taller than the name popup and shown 20 dp higher, to fit the extra
                // message line.
                var popupWindow = new PopupWindow(contentViewConfirm, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), (ScreenUtility.ScreenHeight / 3) + SELBERIOUtility.ConvertDPToPixels(20))
                {
                    Focusable = true,
                    OutsideTouchable = false
                };

                TextView txvTitle = contentViewConfirm.FindViewById<TextView>(Resource.Id.CreatePassword_Title);
                txvTitle.Text = Messages.Prom_Password_Playlist;
                txvTitle.Gravity = GravityFlags.Center;

                TextView txvMessages = contentViewConfirm.FindViewById<TextView>(Resource.Id.CreatePassword_Message);
                txvMessages.Text = Messages.Prom_Password_Playlist_Message;
                txvMessages.Gravity = GravityFlags.Center;

                EditText txvPlaylistPassword = contentViewConfirm.FindViewById<EditText>(Resource.Id.CreatePassword_Name);
                txvPlaylistPassword.Hint = Messages.Prom_Password_Playlist;
                txvPlaylistPassword.RequestFocus();
                txvPlaylistPassword.EditorAction += (sender, args) =>
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        // Clear Focus
                        txvPlaylistPassword.ClearFocus();

                        args.Handled = true;

                        popupWindow.Dismiss();
                        popupWindow.Dispose();

                        // The typed text is compared with the folder's PlaylistPassword on the
                        // device, as a plain string. A match runs the given action, and a mismatch
                        // alerts.
                        if (folderItem.PlaylistPassword == txvPlaylistPassword.Text)
                        {
                            action();
                        }
                        else
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_IncorrectPassword);
                        }
                    }
                };

                Button btnConfirm = contentViewConfirm.FindViewById<Button>(Resource.Id.CreatePassword_Confirm);
                btnConfirm.Text = "Confirm";
                btnConfirm.Click += (sender, args) =>
                {
                    // Clear Focus
                    txvPlaylistPassword.ClearFocus();

                    popupWindow.Dismiss();
                    popupWindow.Dispose();

                    if (folderItem.PlaylistPassword == txvPlaylistPassword.Text)
                    {
                        action();
                    }
                    else
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_IncorrectPassword);
                    }
                };

                Button btnCancel = contentViewConfirm.FindViewById<Button>(Resource.Id.CreatePassword_Cancel);
                btnCancel.Text = "Cancel";
                btnCancel.Click += (sender, args) =>
                {
                    // Every path dismisses and disposes the popup, so a new one is created for
                    // each secured folder tap.
                    popupWindow.Dismiss();
                    popupWindow.Dispose();
                };

                popupWindow.DismissEvent += (c, d) =>
                {
                    txvPlaylistPassword.ClearFocus();
                };

                popupWindow.ShowAtLocation(UserPlaylistMenuView.CurrentFocus ?? UserPlaylistMenuView.Window.DecorView.RootView, GravityFlags.Center, 0, -SELBERIOUtility.ConvertDPToPixels(20));
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        void BindUserPlaylistData(ResourceModel response, string ContentType, string ContentTitle)
        {
            // A new adapter is made on every bind, so click handlers from an earlier level do not
            // carry over.
            this.UserPlaylistMenuDataAdapter = null;

            if (response != null && response.Resources != null && response.Resources.Count > 0)
            {
                // Only items that allow adding are kept, minus the playlist on this page, so it
                // cannot be added to itself. For example, 5 items, 2 not addable and one being
                // this playlist, leave 2.
                var processedList = response.Resources.Where(t => t.AddToList == true && t.Resource != LoadedPlaylist.Resource).ToList();
                if (processedList != null && processedList.Count > 0)
                {
                    this.playlistResources = processedList;
                    this.UserPlaylistMenuDataAdapter = new UserPlaylistMenuAdapter(this, playlistResources, ContentType);
                }
                else
                {
                    this.playlistResources = new List<ResourcesModel>();
                    this.UserPlaylistMenuDataAdapter = new UserPlaylistMenuAdapter(this, playlistResources, ContentType);
                }
            }
            else
            {
                this.playlistResources = new List<ResourcesModel>();
                this.UserPlaylistMenuDataAdapter = new UserPlaylistMenuAdapter(this, playlistResources, ContentType);
            }

            // The level decides the title, whether Create shows and its text, what a row tap does,
            // and whether the second button reads Cancel or Back.
            if (ContentType == "Tab")
            {
                this.UserListTitle.Text = ContentTitle;
                this.UserListCreate.Text = "";
                this.UserListCreate.Visibility = ViewStates.Invisible;

                UserPlaylistMenuDataAdapter.ItemClick += delegate (object sender, UserPlaylistMenuAdapterClickEventArgs e)
                {
                    if (e != null && e.ItemModel != null)
                    {
                        this.GetPlaylistFolderUnderTab(e.ItemModel);
                    }
                };

                this.UserListCancel.Text = "Cancel";
            }
            else if (ContentType == "Folder")
            {
                this.UserListTitle.Text = ContentTitle;
                this.UserListCreate.Text = "Create New Folder";
                this.UserListCreate.Visibility = ViewStates.Visible;

                UserPlaylistMenuDataAdapter.ItemClick += delegate (object sender, UserPlaylistMenuAdapterClickEventArgs e)
                {
                    if (e != null && e.ItemModel != null)
                    {
                        // Secured folders ask for the password before their playlists are listed.
                        if (e.ItemModel.SecuredPlaylist)
                        {
                            ShowPlaylistForlderPasswordConfirm(e.ItemModel, () =>
                            {
                                this.GetPlaylistsUnderUserFolder(e.ItemModel);
                            });
                        }
                        else
                        {
                            this.GetPlaylistsUnderUserFolder(e.ItemModel);
                        }
                    }
                };

                this.UserListCancel.Text = "Back";
            }
            else if (ContentType == "Playlist")
            {
                this.UserListTitle.Text = ContentTitle;
                this.UserListCreate.Text = "Create New Playlist";
                this.UserListCreate.Visibility = ViewStates.Visible;

                UserPlaylistMenuDataAdapter.ItemClick += delegate (object sender, UserPlaylistMenuAdapterClickEventArgs e)
                {
                    if (e != null && e.ItemModel != null)
                    {
                        // At Playlist level a tap adds TracksToBeAdded to the tapped playlist.
                        this.AddTracksToPlaylist(e.ItemModel);
                    }
                };

                this.UserListCancel.Text = "Back";
            }

            RecyclerView.LayoutManager menuManager = new LinearLayoutManager(this);
            this.UserListMenu.SetAdapter(UserPlaylistMenuDataAdapter);
            this.UserListMenu.SetLayoutManager(menuManager);
            this.UserListMenu.SetBackgroundColor(Color.Transparent);

            UserPlaylistMenuView.SetTitle("");
            UserPlaylistMenuView.SetMessage("");
            UserPlaylistMenuView.SetCanceledOnTouchOutside(false);

            // Every successful level load ends here, which stops the spinner started by the Get
            // methods.
            ScreenUtility.StopLoading();
        }

        async void GetUserPlaylistTabs()
        {
            // Resets the browse state to the root before fetching, so Back at this level closes
            // the dialog.
            BackToResource = null;
            SelectedPlaylistResource = "";
            PlaylistLevel = "Tab";

            ScreenUtility.StartLoading(this);

            var response = await AndroidAPI.CallGetCurrentUserPlayList(AndroidAPI.GetPlayList);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The root is titled "Playlist Tabs".
                this.BindUserPlaylistData(response.Data, PlaylistLevel, "Playlist Tabs");
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }

        async void GetPlaylistFolderUnderTab(ResourcesModel tab)
        {
            // The tab is remembered for Back from Playlist level and becomes the parent for new
            // folders.
            BackToResource = tab;
            SelectedPlaylistResource = tab.Resource.TrimEnd();
            PlaylistLevel = "Folder";

            ScreenUtility.StartLoading(this);

            var response = await AndroidAPI.CallGetCurrentUserPlayList(tab.Resource.TrimEnd());

            this.RunOnUiThread(() =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    this.BindUserPlaylistData(response.Data, PlaylistLevel, tab.Name);
                }
                else
                {
                    ScreenUtility.StopLoading();
                }
            });
        }

        async void GetPlaylistsUnderUserFolder(ResourcesModel folder)
        {
            PlaylistLevel = "Playlist";
            // The folder becomes the parent for new playlists. BackToResource is left alone, so
            // Back returns to the folder's tab.
            SelectedPlaylistResource = folder.Resource.TrimEnd();

            ScreenUtility.StartLoading(this);

            try
            {
                var response = await AndroidAPI.CallGetCurrentUserPlayList(folder.Resource.TrimEnd());
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    BindUserPlaylistData(response.Data, PlaylistLevel, folder.Name);
                }
                else
                {
                    ScreenUtility.StopLoading();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
            }
        }

        async void AddTracksToPlaylist(ResourcesModel resources)
        {
            string Message = "", SuccessMessage = "", FailureMessage = "";

            // Nothing happens without a named target or at least one track. More than one track
            // switches the messages to the plural.
            if (resources != null && !string.IsNullOrEmpty(resources.Name) && this.TracksToBeAdded != null && this.TracksToBeAdded.Count > 0)
            {
                if (this.TracksToBeAdded != null && this.TracksToBeAdded.Count > 1)
                {
                    Message = $"Adding tracks to {resources.Name}...";
                    SuccessMessage = $"Tracks successfully added to {resources.Name}.";
                    FailureMessage = $"Failed to add tracks to {resources.Name}. Please try again.";
                }
                else
                {
                    Message = $"Adding track to {resources.Name}...";
                    SuccessMessage = $"Track successfully added to {resources.Name}.";
                    FailureMessage = $"Failed to add track to {resources.Name}. Please try again.";
                }

                ScreenUtility.StartLoading(this, Message);

                var playlist = new TrackListModel
                {
                    Title = resources.Name,
                    Resource = resources.Resource,
                    Tracks = new List<Tracks>()
                };

                foreach (var track in TracksToBeAdded)
                {
                    // Tracks are skipped when one with the same album code, disc and track is
                    // already in this request. The check is against this request only, not the
                    // target's current contents.
                    if (!playlist.Tracks.Exists(p => p.AlbumCode == track.AlbumCode && p.Disc == track.Disc && p.Track == track.Track))
                    {
                        playlist.Tracks.Add(track);

                        // When the target is the playlist now playing, the track is also added to
                        // the end of the global playing list. For example, with 8 tracks it gets
                        // Seq 9. This changes Seq on the shared track object as well.
                        if (AndroidGlobal.CurrentAlbumInfo != null && AndroidGlobal.CurrentAlbumInfo.Resource.Trim() == resources.Resource.Trim() && AndroidGlobal.CurrentPlayingList != null) 
                        {
                            // Update the sequence
                            track.Seq = AndroidGlobal.CurrentPlayingList.Count + 1;
                            AndroidGlobal.CurrentPlayingList.Add(track);
                        }
                    }
                }

                var updateResponse = await AndroidAPI.CallUpdatePlaylist(resources.Resource.TrimEnd(), playlist);

                this.RunOnUiThread(() =>
                {
                    ScreenUtility.StopLoading();

                    // The dialog is closed after the alert whether the update succeeded or failed.
                    if (updateResponse.StatusCode == HttpStatusCode.OK)
                    {
                        AlertUtility.Alert(this, "", SuccessMessage, () =>
                        {
                            if (this.UserPlaylistMenuView != null)
                            {
                                this.UserPlaylistMenuView.Dismiss();
                                this.UserPlaylistMenuView.Dispose();
                            }
                        });
                    }
                    else
                    {
                        AlertUtility.Alert(this, "", FailureMessage, () =>
                        {
                            if (this.UserPlaylistMenuView != null)
                            {
                                this.UserPlaylistMenuView.Dismiss();
                                this.UserPlaylistMenuView.Dispose();
                            }
                        });
                    }
                });
            }
        }

        #endregion

        #region Delete

        void ToDeleteTrackFromPlaylist()
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.Confirm_delete_track);
                builder.SetPositiveButton("Yes", (c, d) =>
                {
                    DeleteFromPlaylist();
                });
                builder.SetNegativeButton("No", (c, d) =>
                {
                    builder.Dispose();
                });
                builder.SetCancelable(false);
                builder.Create().Show();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Handle Delete Track From Current Selected Playlist.
        /// </summary>
        async void DeleteFromPlaylist()
        {
            string Message = "", SuccessMessage = "", FailureMessage = "";

            Message = $"Deleting track from {LoadedPlaylist.Title}...";
            SuccessMessage = $"Track deleted from {LoadedPlaylist.Title}.";
            FailureMessage = $"Failed to delete track from {LoadedPlaylist.Title}. Please try again.";

            ScreenUtility.StartLoading(this, Message);

            var ToBeDeleted = new TrackListModel()
            {
                Id = LoadedPlaylist.Id,
                Resource = LoadedPlaylist.Resource,
                Title = LoadedPlaylist.Title,
                Tracks = new List<Tracks>()
            };

            // Every raw track equal to the selected row on album, codes, titles, disc, track and
            // group id is sent. The first match is the one removed locally.
            ToBeDeleted.Tracks = LoadedPlaylist.Tracks.Where(t =>
                t.Album         == ActionToPlaylistTrack.Album &&
                t.AlbumCode     == ActionToPlaylistTrack.AlbumCode &&
                t.AlbumTitle    == ActionToPlaylistTrack.AlbumTitle &&
                t.Disc          == ActionToPlaylistTrack.Disc &&
                t.Title         == ActionToPlaylistTrack.Title &&
                t.Track         == ActionToPlaylistTrack.Track &&
                t.TrackGroupID  == ActionToPlaylistTrack.TrackGroupID).ToList();

            if (ToBeDeleted != null && ToBeDeleted.Tracks != null && ToBeDeleted.Tracks.Count > 0)
            {
                var response = await AndroidAPI.CallDeletePlaylistTrack(ToBeDeleted.Resource, ToBeDeleted);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    UpdateAfterDelete(ActionToPlaylistTrack, ToBeDeleted.Tracks[0], LoadedPlaylist);

                    ScreenUtility.StopLoading();

                    AlertUtility.Alert(this, "", SuccessMessage);
                }
                else
                {
                    ScreenUtility.StopLoading();

                    AlertUtility.Alert(this, "", FailureMessage);
                }
            }
            else
            {
                // When no raw track matches, the spinner stops and nothing is sent or shown.
                ScreenUtility.StopLoading();
            }
        }

        /// <summary>
        /// Update after deleted from playlist or album.
        /// </summary>
        /// <param name="track">Track.</param>
        /// <param name="album">Album.</param>
        void UpdateAfterDelete(TrackViewModel track, Tracks tTrack, TrackListModel album)
        {
            if (AndroidGlobal.CurrentPlayingTrack != null)
            {
                // When a playing row is found in this list, its highlight is cleared.
                int rowIndex = PlayersUtility.GetRowNo(LoadedPlaylistTracks);
                if (rowIndex >= 0)
                {
                    View cell = LoadedPlaylistTracksView.GetChildAt(rowIndex);
                    if (cell != null)
                    {
                        cell.SetBackgroundColor(Color.Transparent);
                    }
                    LoadedPlaylistTracksView.SetSelection(-1);

                    // iPlayNumber steps back when the deleted track is at or before the playing
                    // one. For example, playing Seq 5 (index 4) and deleting Seq 2 gives index 3.
                    if (track.Seq <= AndroidGlobal.CurrentPlayingTrack.Seq)
                    {
                        Globals.iPlayNumber--;
                    }
                }
            }

            // Removed from both the raw model and the view list, which are separate lists.
            LoadedPlaylist.Tracks.Remove(tTrack);
            LoadedPlaylistTracks.Remove(track);

            if (AndroidGlobal.CurrentAlbumInfo != null && 
                AndroidGlobal.CurrentAlbumInfo.Resource.Trim() == album.Resource.Trim() &&
                AndroidGlobal.CurrentPlayingList != null && 
                AndroidGlobal.CurrentPlayingList.Count > 0)
            {
                // The playing list is searched on many fields, because its entries may be separate
                // objects; the track group removes by reference.
                AndroidGlobal.CurrentPlayingList.Remove(AndroidGlobal.CurrentPlayingList.Find(t => 
                    t.Album.Resource == track.Album.Resource && 
                    t.AlbumCode == track.AlbumCode && 
                    t.AlbumTitle == track.AlbumTitle && 
                    t.Audio.Resource == track.Audio.Resource && 
                    t.Disc == track.Disc &&
                    t.Duration == track.Duration && t.Category == track.Category && t.Group == track.Group && t.Timing == track.Timing && t.Title == track.Title && t.Track == track.Track));

                AndroidGlobal.CurrentTrackGroup.Remove(track);
            }

            // Reloads from the server, which rebuilds the list, the heights and the highlight.
            LoadPlaylist();
        }

        #endregion

        #endregion

        #region OfflineMode
        /// <summary>
        /// Shows the offline mode.
        /// </summary>
        void ShowOfflineMode()
        {
            try
            {
                // The popup is the container width less 30 dp wide and the container width tall.
                int mView = ScrollViewContainer.Width;

                int mWidth = ScrollViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

                Drawable ActionBarBGImage;
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    ActionBarBGImage = GetDrawable(Resource.Drawable.actionbar_shadow);
                }
                else
                {
                    ActionBarBGImage = this.Resources.GetDrawable(Resource.Drawable.actionbar_shadow);
                }
                // The action bar returns to the shadow drawable at its default alpha, since the
                // scroll fade no longer applies.
                this.SupportActionBar.SetBackgroundDrawable(ActionBarBGImage);

                if (LoadedPlaylist != null && !string.IsNullOrEmpty(LoadedPlaylist.Id))
                {
                    LoadedPlaylistTitle.Text = LoadedPlaylist.Title;
                }

                // The list is hidden rather than removed; HideOfflineMode makes it visible again.
                ScrollViewContainer.Visibility = ViewStates.Invisible;

                var activity_view = FindViewById<RelativeLayout>(Resource.Id.MainPage_Root);

                //Popup Window
                View contentViewOfflineModeView = LayoutInflater.From(this).Inflate(Resource.Layout.OfflineMode, null);
                vwOffline = new PopupWindow(contentViewOfflineModeView, mWidth, mView);
                vwOffline.Focusable = false;
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;

                TextView txvTitle = contentViewOfflineModeView.FindViewById<TextView>(Resource.Id.OfflineMode_Title);
                txvTitle.Text = Messages.OfflineMode_Messages[0];
                txvTitle.Gravity = GravityFlags.Center;

                TextView txvMessages = contentViewOfflineModeView.FindViewById<TextView>(Resource.Id.OfflineMode_Message);
                txvMessages.Text = Messages.OfflineMode_Messages[1];
                txvMessages.Gravity = GravityFlags.Center;

                int androidArtWorkSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                int tempArtWorkSize = androidArtWorkSize;
                if (androidArtWorkSize > SELBERIOUtility.ConvertDPToPixels(120))
                {
                    tempArtWorkSize = SELBERIOUtility.ConvertDPToPixels(120);
                }

                FontIconDrawable iconFont = new FontIconDrawable(Android.App.Application.Context, '\uF1EB'.ToString(), AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);

                ImageView imvOfflineModeView = contentViewOfflineModeView.FindViewById<ImageView>(Resource.Id.TrackList_Cover);
                imvOfflineModeView.LayoutParameters.Height = tempArtWorkSize;
                imvOfflineModeView.SetImageDrawable(iconFont);

                // Retry and close are collapsed to 0 × 0, so the popup only shows the message and
                // icon.
                contentViewOfflineModeView.FindViewById<Button>(Resource.Id.OfflineMode_Retry).LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                contentViewOfflineModeView.FindViewById<Button>(Resource.Id.btnCloseBox).LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwOffline.ShowAtLocation(activity_view, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Hides the offline mode.
        /// </summary>
        void HideOfflineMode()
        {
            // Called at the start of every load, so the scroll view is visible even when no popup
            // was showing.
            ScrollViewContainer.Visibility = ViewStates.Visible;

            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }
        #endregion

        #region Empty List

        private void ShowEmptyList()
        {
            try
            {
                int mView = ScrollViewContainer.Width;
                int mWidth = ScrollViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

                Drawable ActionBarBGImage;
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    ActionBarBGImage = GetDrawable(Resource.Drawable.actionbar_shadow);
                }
                else
                {
                    ActionBarBGImage = this.Resources.GetDrawable(Resource.Drawable.actionbar_shadow);
                }
                this.SupportActionBar.SetBackgroundDrawable(ActionBarBGImage);

                if (LoadedPlaylist != null && !string.IsNullOrEmpty(LoadedPlaylist.Id))
                {
                    LoadedPlaylistTitle.Text = LoadedPlaylist.Title;
                }

                ScrollViewContainer.Visibility = ViewStates.Invisible;

                var activity_view = FindViewById<RelativeLayout>(Resource.Id.MainPage_Root);

                //Popup Window
                View contentViewOfflineModeView = LayoutInflater.From(this).Inflate(Resource.Layout.OfflineMode, null);
                // Reuses the offline layout at the same size, with the title collapsed and the
                // retry button turned into a search button.
                vwEmpty = new PopupWindow(contentViewOfflineModeView, mWidth, mView);
                vwEmpty.Focusable = false;
                vwEmpty.SetBackgroundDrawable(null);
                vwEmpty.OutsideTouchable = false;

                TextView txvTitle = contentViewOfflineModeView.FindViewById<TextView>(Resource.Id.OfflineMode_Title);
                txvTitle.Text = "";
                txvTitle.Gravity = GravityFlags.Center;
                txvTitle.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                TextView txvMessages = contentViewOfflineModeView.FindViewById<TextView>(Resource.Id.OfflineMode_Message);
                txvMessages.Text = Messages.Playlist_TrackEmpty;
                txvMessages.Gravity = GravityFlags.Center;

                int androidArtWorkSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                int tempArtWorkSize = androidArtWorkSize;
                if (androidArtWorkSize > SELBERIOUtility.ConvertDPToPixels(120))
                {
                    tempArtWorkSize = SELBERIOUtility.ConvertDPToPixels(120);
                }

                FontIconDrawable iconFont = new FontIconDrawable(Android.App.Application.Context, '\uF001'.ToString(), AndroidColors.SELBERIOColorAlphaLightBlue, 80, SELBERIOFontWeight.Regular);
                // The icon is drawn at alpha 129 of 255.
                iconFont.alpha = 129; // 50%

                ImageView imvOfflineModeView = contentViewOfflineModeView.FindViewById<ImageView>(Resource.Id.TrackList_Cover);
                imvOfflineModeView.LayoutParameters.Height = tempArtWorkSize;
                imvOfflineModeView.SetImageDrawable(iconFont);

                Button btnSearch = contentViewOfflineModeView.FindViewById<Button>(Resource.Id.OfflineMode_Retry);
                // The search button is half the screen width, capped at 600 dp. Its rounded
                // background follows its height.
                androidArtWorkSize = ScreenUtility.ScreenWidth / 2;
                if (androidArtWorkSize > SELBERIOUtility.ConvertDPToPixels(600))
                {
                    androidArtWorkSize = SELBERIOUtility.ConvertDPToPixels(600);
                }

                btnSearch.Text = "SEARCH LIBRARY";
                contentViewOfflineModeView.FindViewById<Button>(Resource.Id.btnCloseBox).LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                btnSearch.LayoutParameters.Width = androidArtWorkSize;

                int iNButtonHeight = btnSearch.LayoutParameters.Height;

                GradientDrawable drw = new GradientDrawable();
                drw = BitmapUtility.GetRoundedCorners(this, iNButtonHeight, AndroidColors.SELBERIOColorLightBlue);

                if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                {
                    btnSearch.Background = drw;
                }
                else
                {
                    btnSearch.SetBackgroundDrawable(drw);
                }

                btnSearch.Click += (sender, args) =>
                {
                    // Opens the search page and leaves this page on the back stack.
                    Intent SearchPageIntent = new Intent(this, typeof(SearchPage));
                    this.StartActivity(SearchPageIntent);
                };

                vwEmpty.ShowAtLocation(activity_view, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void HideEmptyList()
        {
            ScrollViewContainer.Visibility = ViewStates.Visible;

            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }
        }
        #endregion

        /// <summary>
        /// Initialises the footer.
        /// </summary>
        void InitFooter()
        {
            if (Globals.isShowPlayingFooter)
            {
                // The footer fragment is shared through the playing track, so each page re-points
                // its activity to itself before attaching it.
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;

                        // The first attach uses Add and later ones use Replace on the bottom
                        // container, so one footer is shown. The flag is set even while locked, so
                        // the next unlocked call uses Replace.
                        if (!FooterLoaded)
                        {
                            FooterLoaded = true;
                            // LockScreen events have bug, they will initial Footer when home screen is locked but will not update when stop event fire.
                            //Rebuild Memory cause by Attach & Detach action
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var viewFooterTransaction = SupportFragmentManager.BeginTransaction();
                                viewFooterTransaction.Add(Resource.Id.BottomPlayer_Container, viewFooter);
                                viewFooterTransaction.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var viewFooterTransaction = SupportFragmentManager.BeginTransaction();
                                viewFooterTransaction.Replace(Resource.Id.BottomPlayer_Container, viewFooter);
                                viewFooterTransaction.Commit();
                            }
                        }
                    }
                    else
                    {
                        // Cleared whenever there is nothing to show, so the next footer is
                        // attached with Add.
                        FooterLoaded = false;
                    }
                }
                else
                {
                    FooterLoaded = false;
                }
            }
            else
            {
                FooterLoaded = false;
            }
        }

        /// <summary>
        /// Play complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleMediaEnded(object sender, EventArgs e)
        {
            // With loop on, the footer and row highlight are refreshed for the track that follows.
            // Otherwise only the play icons switch off.
            if (Globals.isPlayListLoop)
            {
                InitFooter();
                SelectPlayingTrack();
            }
            else
            {
                if (viewFooter != null)
                {
                    viewFooter.SetPlayIcons(false);
                }
            }
        }

        private void HandleErrorCatched(object sender, EventArgs e)
        {
            // The network state is refreshed first, so the failure alert appears only when the
            // connection is down.
            SELBERIOUtility.CheckNetwork(this);

            if (Globals.NetworkBroken)
            {
                AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);
            }

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }

            // Ends any spinner started by a row tap or by auto-play when playback fails.
            ScreenUtility.StopLoading();
        }

        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            // Playback is ready: the footer is attached or replaced, the row highlighted and the
            // icons synced, and the spinner from the row tap is stopped.
            InitFooter();
            SelectPlayingTrack();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }

            ScreenUtility.StopLoading();
        }

        private void HandleMediaPlayingState(object sender, EventArgs e)
        {
            // Same refresh as prepared, run when the service reports a change of playing state.
            InitFooter();
            SelectPlayingTrack();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }

            ScreenUtility.StopLoading();
        }
    }
}
