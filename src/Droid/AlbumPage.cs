using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using Newtonsoft.Json;
using RestSharp;
using Square.Picasso;
using AlertDialog = Android.App.AlertDialog;

namespace RalreLor.Droid
{
    /// <summary>
    /// Portrait-only activity with an empty label; the visible title is the custom centred view
    /// installed in InitActionBar, whose text the scroll and pager logic sets.
    /// </summary>
    [Activity(Label = "", Theme = "@style/NMLTheme.Login", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AlbumPage : AppCompatActivity
    {
        /// <summary>
        /// Installed as the support action bar; on API levels above 18 its height also covers the
        /// status bar.
        /// </summary>
        private Android.Support.V7.Widget.Toolbar NMLToolBar;
        /// <summary>
        /// The item added with id 1 in SetupOptionMenu; OnOptionsItemSelected matches that id to
        /// open the album right menu.
        /// </summary>
        private IMenuItem OptionAlbum;
        /// <summary>
        /// Footer fragment taken from AndroidGlobal.CurrentPlayingTrack in InitFooter; it stays
        /// null until a playing track with a stream URL and a footer exists.
        /// </summary>
        private FooterPlayerView viewFooter;
        /// <summary>
        /// Created in InitMenuToolBar during OnCreate; OnStart calls InitMenuBar on it again, so
        /// OnCreate must have reached InitMenuToolBar first.
        /// </summary>
        private SELBERIOMenuBar NMLMenuToolBar;

        /// <summary>
        /// Deserialized from the "AutoPlayTrack" extra; PlayAutoPlayTrack looks for a matching row
        /// after each list resize, and PlaySelectedTrack clears it when playback starts on this
        /// page.
        /// </summary>
        public TrackViewModel AutoPlayTrack { get; set; }
        /// <summary>
        /// Set to true inside LoadAlbum's UI callback as soon as any response arrives, whether or
        /// not the album was found.
        /// </summary>
        private bool AlbumDataLoaded;
        /// <summary>
        /// The first album in the API response, or AndroidGlobal.CurrentAlbumInfo in the fallback
        /// path; most handlers check it for null before use.
        /// </summary>
        private TrackListModel LoadedAlbum;
        /// <summary>
        /// The album's tracks sorted by Seq; it becomes AndroidGlobal.CurrentPlayingList when a
        /// track is played here and is the source list for album download and
        /// add-album-to-playlist.
        /// </summary>
        private List<TrackViewModel> PlayingPlaylist;
        /// <summary>
        /// The rows shown in the list, including work header rows (DisplayAsWork) followed by their
        /// tracks; list positions index straight into this list.
        /// </summary>
        private List<TrackViewModel> Trackgroups;

        private AlbumTracksAdapter adapter;
        /// <summary>
        /// Pager adapter built from LoadedAlbumInfoSubViews, with the cover at position 0 and the
        /// metadata web view at position 1.
        /// </summary>
        private AlbumPagerAdapter AlbumInfoAdapter;

        /// <summary>
        /// Built in SetupOptionMenu only when AndroidGlobal.AlbumPageRightMenuList has entries; the
        /// album dialog binds it, and its clicks go to DoMenuAction.
        /// </summary>
        private AlbumPageRightMenuAdapter RightMenuAdapter;
        private ScrollView ScrollViewContainer;
        private ListView LoadedAlbumTracksView;
        private LinearLayout AlbumHeaderView;
        private TextView LoadedAlbumTitle;
        private ViewPager LoadedAlbumInfoView;
        private ImageView LoadedAlbumCover;
        /// <summary>
        /// Metadata web view; BindAlbumInfoSubViews later swaps this reference for the pager
        /// adapter's item at position 1.
        /// </summary>
        private WebView LoadedAlbumMeta;

        private TabLayout LoadedAlbumInfoPageControl;
        /// <summary>
        /// Cover then metadata, in that order; UpdateHorizontalScroll and BindAlbumInfoSubViews
        /// rely on page 0 being the cover and page 1 the metadata.
        /// </summary>
        private List<View> LoadedAlbumInfoSubViews;

        /// <summary>
        /// Album-level and track-level menu dialogs; each is dismissed and disposed as soon as one
        /// of its menu items is handled.
        /// </summary>
        private AlertDialog RightMenuView;
        private AlertDialog TrackRightMenuView;
        /// <summary>
        /// Same menu list as RightMenuAdapter, but its clicks go to DoTrackMenuAction so they act
        /// on ActionToAlbumTrack.
        /// </summary>
        private AlbumPageRightMenuAdapter TrackRightMenuAdapter;
        /// <summary>
        /// Theme ActionBarSize in pixels, read in InitActionBar and read again in
        /// SetAlbumArtworkLayout.
        /// </summary>
        private int nActionBarHeight;
        /// <summary>
        /// False until the footer fragment has been placed once; after that InitFooter uses Replace
        /// instead of Add, and any failed precondition resets it to false.
        /// </summary>
        private bool FooterLoaded;
        /// <summary>
        /// Keeps OnResume from subscribing the media handlers twice; OnStop clears it only when it
        /// actually unsubscribes (device not locked).
        /// </summary>
        private bool EventHanlderLoaded;

        /// <summary>
        /// True while the pager shows the metadata page; together with AlbumPageScrolledDown it
        /// decides whether the toolbar title is shown.
        /// </summary>
        public bool AlbumMetadataIsVisible;
        /// <summary>
        /// True whenever the ScrollView's Y offset is non-zero, as set by the scroll handler.
        /// </summary>
        private bool AlbumPageScrolledDown;

        /* temporary to handle scrolling to selected or playing track */
        private int itemTempScroll;

        /// <summary>
        /// The row whose track menu is open; DoTrackMenuAction downloads or adds this track.
        /// </summary>
        private TrackViewModel ActionToAlbumTrack;
        /// <summary>
        /// Playlist picker dialog; BindUserPlaylistData rebinds its list each time the Tab, Folder
        /// or Playlist level changes.
        /// </summary>
        private AlertDialog UserPlaylistMenuView;
        /// <summary>
        /// Taken from the system service before the picker opens; the password popup uses it to
        /// hide the keyboard.
        /// </summary>
        private InputMethodManager imm;
        private UserPlaylistMenuAdapter UserPlaylistMenuDataAdapter;
        /// <summary>
        /// Tracks queued by ToAddAlbumToPlaylist or ToAddTrackToPlaylist and consumed by
        /// AddTracksToPlaylist.
        /// </summary>
        private List<TrackViewModel> TracksToBeAdded;
        /// <summary>
        /// Entries at the current picker level that have AddToList set; DoAddFolderPlaylist appends
        /// a newly created playlist to it.
        /// </summary>
        private List<ResourcesModel> playlistResources;
        private RecyclerView UserListMenu;
        private TextView UserListTitle;
        private Button UserListCreate;
        private Button UserListCancel;
        /// <summary>
        /// The tab opened most recently; Back at the Playlist level reloads that tab's folders, and
        /// GetUserPlaylistTabs clears it.
        /// </summary>
        private ResourcesModel BackToResource;

        /// <summary>
        /// One of "Tab", "Folder" or "Playlist"; it decides what the picker's create and cancel
        /// buttons do.
        /// </summary>
        private string PlaylistLevel = "";
        /// <summary>
        /// Trimmed resource path of the tab or folder currently open, used as the parent when a
        /// folder or playlist is created.
        /// </summary>
        private string SelectedPlaylistResource = "";

        /// <summary>
        /// True only when the playlist fetch in GetUserPlaylist returned OK; it gates the album
        /// right menu and is passed to AlbumTracksAdapter.
        /// </summary>
        public bool HavePermission { get; set; }
        /// <summary>
        /// Album code from the intent; an empty value makes LoadAlbum return to home.
        /// </summary>
        public string CatalogueID { get; set; }

        /// <summary>
        /// Offline popup created by ShowOfflineMode; HideOfflineMode dismisses it, disposes it and
        /// sets it to null.
        /// </summary>
        private PopupWindow vwOffline;
        #region "Activity Life Cycle"
        /// <summary>
        /// The steps run in order: layout, navigation entry, extras, top offset, menu bar, action
        /// bar, then controls. SetupControls needs SupportActionBar, which InitActionBar installs.
        /// The album is not loaded here but from OnCreateOptionsMenu. Any exception is only written
        /// to the console, which can leave the page partly built.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                ScreenUtility.HandleCutOffMode(this, savedInstanceState);

                // Set our layout for this page
                this.SetContentView(Resource.Layout.AlbumPage);

                // Pushes "AlbumPage" on the navigation stack that GoBackToPrevious reads and pops.
                NavigationUtility.AddNewPage("AlbumPage");

                // Get value for CatalogueID
                GetExtraValues();

                // Collect other objects required by layout
                // Calculate offset over top bar (with width)
                ScreenUtility.SetTopOffset();

                // Layout the menu toolbar
                InitMenuToolBar();

                // Layout the action bar
                InitActionBar();

                // Setup our layout controls
                SetupControls();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Stores the last page, menu and album code as JSON through AndroidUserDefaultSetting,
        /// then re-initialises the menu bar and places the footer.
        /// </summary>
        protected override void OnStart()
        {
            try
            {
                base.OnStart();
                //Log page views
                Globals.LastViewController = "AlbumPage";
                AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("AlbumPage"));
                AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.LastActiveMenu));
                // CatalogueID is JSON-serialized, so an empty code is stored as a quoted empty
                // string, not as a missing value.
                AndroidUserDefaultSetting.SetUserDefault("LastCatalogueID", JsonConvert.SerializeObject(CatalogueID));

                // The auto-play track is stored only when it has an album code, the same test
                // PlayAutoPlayTrack applies before using it.
                if ((AutoPlayTrack != null) && (!string.IsNullOrEmpty(AutoPlayTrack.AlbumCode)))
                {
                    AndroidUserDefaultSetting.SetUserDefault("LastAutoPlayTrack", JsonConvert.SerializeObject(AutoPlayTrack));
                }
                


                // Signal menubar to set the default active button
                NMLMenuToolBar.InitMenuBar();

                // Set our footer player here since this is the earliest entry point of execution.
                // FooterFragments are singeltons
                InitFooter();


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Home is the toolbar back arrow; item 1 is OptionAlbum, which opens the album menu only
        /// while HavePermission holds. Every item is still passed on to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                GoBackToPrevious();
            }
            else if (item.ItemId == 1)
            {
                if (HavePermission == true)
                {
                    ShowAlbumPageRightMenu();
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Hardware back uses the same navigation-stack rules as the toolbar arrow instead of the
        /// default finish.
        /// </summary>
        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }

        /// <summary>
        /// Creating the option menu is what starts the album load. Paying users go through
        /// GetUserPlaylist, which is async void, so the menu item is added after this method has
        /// returned.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (!Globals.IsFreeUser)
            {
                GetUserPlaylist(menu);
            }
            else
            {
                // Free users skip the playlist call: a blank icon, no permission, read-only set to
                // true, and the album loads at once.
                HavePermission = false;
                SetupOptionMenu(menu, false, true);
                LoadAlbum();
            }
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Whenever focus changes, for example after a dialog closes, the footer's album info and
        /// play icon are refreshed from Globals.isAudioPlaying.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            try
            {
                if (viewFooter != null)
                {
                    viewFooter.SetAlbumInfo();
                    viewFooter.SetPlayIcons(Globals.isAudioPlaying);
                }
            }
            catch(Exception ex) 
            { 
                System.Console.WriteLine(ex.Message); 
            }
        }

        /// <summary>
        /// When the screen is not locked, the four media handlers are removed so a stopped page
        /// gets no player events. When it is locked, they stay attached and a lock-screen
        /// notification is built instead.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            if (!ScreenUtility.isDeviceLocked(this))
            {
                // Unbind media service
                // detach player event handlers (remove from events)
                App.Current.QUATELORMediaService.MediaEnded -= HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared -= HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched -= HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState -= HandleMediaPlayingState;
                EventHanlderLoaded = false;
            }
            else 
            {
                // API 20 and below use the compat variant of the lock-screen notification.
                if ((int)Android.OS.Build.VERSION.SdkInt <= 20)
                {
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                }
                else
                {
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
                }
            }
        }

        /// <summary>
        /// Subscribes to the media events once per visible period, then places the footer and
        /// highlights the playing row. This runs on every return to the page, including from the
        /// player page.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Register our player event handlers
            if (!EventHanlderLoaded)
            {
                // Bind event handlers for player prepared and player ending
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;
                EventHanlderLoaded = true;
            }


            // Set our footer player here since this is the earliest entry point of execution.
            // This is also here to listen to changes that will occur on this page that will affect the footer
            // FooterFragments are singeltons
            InitFooter();

            SelectPlayingTrack();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwards permission results to Xamarin.Essentials so its pending permission requests
            // complete, then to the base activity.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        #endregion
        #region"Event Handler"

        /// <summary>
        /// Both extras are JSON strings and are deserialized with JsonConvert, so callers must
        /// serialize them. A missing or empty extra gives "" for CatalogueID and null for
        /// AutoPlayTrack.
        /// </summary>
        private void GetExtraValues()
        {
            string s = "";
            s = Intent.GetStringExtra("CatalogueID");
            if (!string.IsNullOrEmpty(s))
            {
                CatalogueID = JsonConvert.DeserializeObject<string>(s);
            }
            else
            {
                CatalogueID = "";
            }

            string s2 = "";
            s2 = Intent.GetStringExtra("AutoPlayTrack");
            if (!string.IsNullOrEmpty(s2))
            {
                AutoPlayTrack = JsonConvert.DeserializeObject<TrackViewModel>(s2);
            }
            else
            {
                AutoPlayTrack = null;
            }
        }

        /// <summary>
        /// Wraps the NMLMenuBar layout in a SELBERIOMenuBar and sets its initial state.
        /// </summary>
        private void InitMenuToolBar()
        {
            LinearLayout MenuToolBar = FindViewById<LinearLayout>(Resource.Id.NMLMenuBar);
            NMLMenuToolBar = new SELBERIOMenuBar(this, MenuToolBar);
            NMLMenuToolBar.InitMenuBar();
        }

        /// <summary>
        /// Builds the back-arrow icon from a font glyph at 24 px per whole density unit; a density
        /// of 3 gives 72 px. Because of the integer cast, a density of 2.625 gives 48 px, and a
        /// density of 0 or below falls back to 48.
        /// </summary>
        private void InitActionBar()
        {
            FontIconDrawable iconBack = new FontIconDrawable(Android.App.Application.Context, char.ConvertFromUtf32(0XF053),
                                        AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);

            if (ScreenUtility.ScreenDensity > 0)
            {
                iconBack.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                iconBack.size = 48;
            }

            // Resolves the theme's action bar height in pixels; Recycle hands the TypedArray back
            // to the system.
            TypedArray styledAttributes = this.Theme.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ActionBarSize });
            nActionBarHeight = (int)styledAttributes.GetDimension(0, 0);
            styledAttributes.Recycle();

            //Get ToolBar for Action Bar Layout
            NMLToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.NMLToolBar);
            // Insets and title margins are zeroed, so nothing offsets the centred custom title
            // view.
            NMLToolBar.ContentInsetStartWithNavigation = 0;
            NMLToolBar.ContentInsetEndWithActions = 0;
            NMLToolBar.SetTitleMargin(0, 0, 0, 0);
            // Above API 18 the toolbar reaches under the status bar, so its height adds the status
            // bar; for example 168 + 72 = 240 px. On API 18 and below nothing is added.
            NMLToolBar.LayoutParameters.Height = nActionBarHeight + (((int)Android.OS.Build.VERSION.SdkInt) <= 18 ? 0 : ScreenUtility.StatusBarHeight);
            int toolBarWidth = ScreenUtility.ScreenWidth;
            int toolBarHeight = nActionBarHeight;

            //Set the toolbar as the main action bar (android restriction)
            SetSupportActionBar(NMLToolBar);

            // Setup the option buttons on the action bar
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(iconBack);


            //Insert the custom view in
            View customView = LayoutInflater.From(this).Inflate(Resource.Layout.CenteredTextOnlyActionBar, null);

            // We are not using toolbar_title TextView for the moment. We are simply hiding it. Giving it TitleTxt instead when we eventually need it
            LoadedAlbumTitle = customView.FindViewById<TextView>(Resource.Id.CenteredTextOnlyActionBarText);
            // Starts empty; the scroll handler and UpdateHeaderTitleVisibility fill it in later.
            LoadedAlbumTitle.Text = "";

            var layoutParams = new Android.Support.V7.App.ActionBar.LayoutParams(GravityFlags.Center);
            layoutParams.Height = nActionBarHeight;
            // The top margin pushes the title below the status bar by the same amount added to the
            // toolbar height above.
            layoutParams.TopMargin = (((int)Android.OS.Build.VERSION.SdkInt) <= 18 ? 0 : ScreenUtility.StatusBarHeight);

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(customView, layoutParams);

        }

        /// <summary>
        /// With visible false, a blank glyph is used, so item 1 takes a slot but shows nothing;
        /// taps on it still arrive and are filtered by HavePermission. Calls seen here: free user
        /// (false, true), playlists with AddToList (true, false), OK with none (true, true),
        /// failure or offline (false, false).
        /// </summary>
        private void SetupOptionMenu(IMenu menu, bool visible = true, bool readaccessonly = false)
        {
            FontIconDrawable iOptionMenu;
            if (visible == true)
            {
                iOptionMenu = new FontIconDrawable(Android.App.Application.Context, char.ConvertFromUtf32(0XF39B),
                                              AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            }
            else
            {
                iOptionMenu = new FontIconDrawable(Android.App.Application.Context, " ",
                              AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            }

            if (ScreenUtility.ScreenDensity > 0)
            {
                iOptionMenu.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                iOptionMenu.size = 48;
            }


            // Group 0, id 1, order 0; id 1 is the value OnOptionsItemSelected tests.
            OptionAlbum = menu.Add(0, 1, 0, "");
            OptionAlbum.SetIcon(iOptionMenu);
            OptionAlbum.SetShowAsAction(ShowAsAction.Always);

            // The read-only flag is passed on to LoginUtility unchanged.
            LoginUtility.SetMenuAppDefault(readaccessonly);

            // Two adapters over the same list, so the album dialog and the track dialog send the
            // same menu names to different handlers. With an empty or null list, both stay null
            // and the dialogs show no items.
            if ((AndroidGlobal.AlbumPageRightMenuList != null) && (AndroidGlobal.AlbumPageRightMenuList.Count > 0))
            {
                RightMenuAdapter = new AlbumPageRightMenuAdapter(this, AndroidGlobal.AlbumPageRightMenuList);
                RightMenuAdapter.ItemClick += (object sender, AlbumPageRightMenuAdapterClickEventArgs args) =>
                {
                    DoMenuAction(args);
                };

                TrackRightMenuAdapter = new AlbumPageRightMenuAdapter(this, AndroidGlobal.AlbumPageRightMenuList);
                TrackRightMenuAdapter.ItemClick += (object sender, AlbumPageRightMenuAdapterClickEventArgs args) =>
                {
                    DoTrackMenuAction(args);
                };
            }
        }

        /// <summary>
        /// Finds the list, ScrollView, pager, indicator and web view, wires taps and touch
        /// listeners, then sizes the header.
        /// </summary>
        private void SetupControls()
        {
            LoadedAlbumTracksView = FindViewById<ListView>(Resource.Id.LoadedAlbumTracksView);
            LoadedAlbumTracksView.Focusable = false;

            ScrollViewContainer = FindViewById<ScrollView>(Resource.Id.AlbumPageScrollView);
            // ScrollChange exists only from API 23, so older devices get a fixed background at
            // alpha 200 of 255 instead of a fade that follows scrolling.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                ScrollViewContainer.ScrollChange += AlbumPageScrollView_ScrollChange;
            }
            else
            {
                Drawable ActionBarBG;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    // GetDrawable on the context needs API 21; older levels go through Resources.
                    ActionBarBG = GetDrawable(Resource.Drawable.actionbar_background);
                }
                else
                {
                    ActionBarBG = BaseContext.Resources.GetDrawable(Resource.Drawable.actionbar_background);
                }
                ActionBarBG.Alpha = 200;
                SupportActionBar.SetBackgroundDrawable(ActionBarBG);
            }

            AlbumHeaderView = FindViewById<LinearLayout>(Resource.Id.AlbumHeaderView);
            LoadedAlbumInfoView = FindViewById<ViewPager>(Resource.Id.TabBodyViewPager);
            // The page-change listener is given this activity.
            LoadedAlbumInfoView.AddOnPageChangeListener(new AlbumInfoPageChangeListener(this));
            LoadedAlbumInfoPageControl = FindViewById<TabLayout>(Resource.Id.TabBodyViewPagerIndicator);
            LoadedAlbumMeta = FindViewById<WebView>(Resource.Id.AlbumMetadataDisplay);


            //Special Handling or Webview overflow vertical scroll issue.
            ScrollViewContainer.SetOnTouchListener(new AlbumParentScrollTouchListener(LoadedAlbumMeta));
            // Both touch listeners receive the metadata web view, and the child one also receives
            // the ScrollView, tying the two together for touch handling.
            LoadedAlbumMeta.SetOnTouchListener(new AlbumChildScrollTouchListener(LoadedAlbumMeta, ScrollViewContainer));

            // Tapping the metadata page or the cover flips the pager to the other page.
            LoadedAlbumMeta.Click += (c, d) =>
            {
                UpdateHorizontalScroll();
            };

            LoadedAlbumCover = FindViewById<ImageView>(Resource.Id.AlbumCover);
            LoadedAlbumCover.Click += (c, d) =>
            {
                UpdateHorizontalScroll();
            };

            // Sizing happens here, once the views above have been found.
            SetAlbumArtworkLayout();
        }

        /* this gets called when only orientation changes, like what happens when navigating to
         * deeper or child pages
         */
        private void SetAlbumArtworkLayout()
        {
            try
            {
                // The page width is the screen minus 40dp, and the album area starts square at
                // that width. For a 1080 px screen at density 3, this gives 1080 - 120 = 960 px.
                int iWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(40);
                int iAlbumHeight = iWidth;
                int PageNumberHeight = SELBERIOUtility.ConvertDPToPixels(20);

                TypedArray styledAttributes = this.Theme.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ActionBarSize });
                nActionBarHeight = (int)styledAttributes.GetDimension(0, 0);
                styledAttributes.Recycle();

                // Caps the square at 400dp; in the example 400dp is 1200 px, so 960 stays.
                if (iAlbumHeight > SELBERIOUtility.ConvertDPToPixels(400)) { iAlbumHeight = SELBERIOUtility.ConvertDPToPixels(400); }

                // Adds the status bar (or one indicator height on API 18 and below), the action
                // bar and the indicator. Example: 960 + 72 + 168 + 60 = 1260 px for the whole
                // header.
                iAlbumHeight = iAlbumHeight + (((int)Android.OS.Build.VERSION.SdkInt) <= 18 ? PageNumberHeight : ScreenUtility.StatusBarHeight) + nActionBarHeight + PageNumberHeight;
                

                AlbumHeaderView.LayoutParameters.Width = ScreenUtility.ScreenWidth;
                AlbumHeaderView.LayoutParameters.Height = iAlbumHeight;

                LoadedAlbumInfoPageControl.LayoutParameters.Width = iWidth;
                LoadedAlbumInfoPageControl.LayoutParameters.Height = PageNumberHeight;
                LoadedAlbumInfoPageControl.SetPadding(0, 0, 0, 0);


                // Uses the same top-bar choice as the header height, so subtracting it below gives
                // back the clamped square.
                int barheight = (((int)Android.OS.Build.VERSION.SdkInt) <= 18 ? PageNumberHeight : ScreenUtility.StatusBarHeight);
                // The pager height is the header minus the top bars and indicator (1260 - (72 +
                // 168 + 60) = 960), and its top margin of 240 places it below the bars.
                LinearLayout.LayoutParams LIControlTabs = new LinearLayout.LayoutParams(iWidth, iAlbumHeight - (barheight + nActionBarHeight + PageNumberHeight));
                LIControlTabs.TopMargin = nActionBarHeight + barheight;
                LoadedAlbumInfoView.LayoutParameters = LIControlTabs;

                // Get an instance for the tab body indicators

                LoadedAlbumInfoSubViews = new List<View>()
                                        {
                                        LoadedAlbumCover,
                                        LoadedAlbumMeta
                                        };
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and exceptions are not returned to them. An empty
        /// code goes home. When the network is up, the album is fetched; when it is down, the
        /// offline popup is shown. The spinner started here is stopped on the error paths, or at
        /// the end of the block posted by ResizeAlbumTracks.
        /// </summary>
        private async void LoadAlbum()
        {
            if (!string.IsNullOrEmpty(CatalogueID))
            {
                ScreenUtility.StartLoading(this, "Loading Album...");

                // Check for network accessibility prior to loading
                SELBERIOUtility.CheckNetwork(this);

                if (!Globals.NetworkBroken)
                {
                    // Removes any offline popup left from an earlier attempt before fetching.
                    HideOfflineMode();

                    IRestResponse<List<TrackListModel>> response = await AndroidAPI.CallAlbumWithAlbumCode(CatalogueID);

                    // View work after the await is sent to the UI thread.
                    RunOnUiThread(() => 
                    {
                        AlbumDataLoaded = true;

                        // Success needs status 200 and a non-empty list; only element 0 is used.
                        if ((response.StatusCode == System.Net.HttpStatusCode.OK) && (response.Data != null) && (response.Data.Count > 0))
                        {
                            LoadedAlbum = response.Data[0];
                            PrepareAlbum(true);
                            // Called here, and again through Post inside BindAlbumTracks once the
                            // list has its adapter.
                            ResizeAlbumTracks();

                        }
                        else
                        {
                            // The fallback applies only when the globally cached album has the
                            // same id and was stamped by PlaySelectedTrack with the same menu as
                            // the current one.
                            if ((AndroidGlobal.CurrentAlbumInfo != null) && (AndroidGlobal.CurrentPlayingList != null) &&
                                (AndroidGlobal.CurrentAlbumInfo.Id == CatalogueID) && (AndroidGlobal.CurrentAlbumInfo.Source == Globals.LastActiveMenu))
                            {
                                LoadedAlbum = AndroidGlobal.CurrentAlbumInfo;
                                // These cached lists are replaced again right away, because
                                // PrepareAlbum(true) runs BindAlbumTracks, which rebuilds both
                                // from LoadedAlbum.
                                Trackgroups = AndroidGlobal.CurrentTrackGroup;
                                PlayingPlaylist = AndroidGlobal.CurrentPlayingList;

                                PrepareAlbum(true);
                                ResizeAlbumTracks();

                            }
                            else
                            {

                                // The spinner stops here only on this error branch; the success
                                // branches stop it at the end of the block posted by
                                // ResizeAlbumTracks.
                                ScreenUtility.StopLoading();
                                AlertUtility.Alert(this, Messages.Err_Title, Messages.Err_FetchAlbum);

                            }

                        }
                    });
                }
                else
                {
                    ScreenUtility.StopLoading();
                    ShowOfflineMode();
                }

            }
            else
            {
                ScreenUtility.StopLoading();
                NavigationUtility.GoBackToHome();
            }
        }

        /// <summary>
        /// Binds header and tracks only when initSetup is true, so the default call does nothing.
        /// An exception is logged and the spinner stopped.
        /// </summary>
        private void PrepareAlbum(bool initSetup = false)
        {
            try
            {
                if (initSetup)
                {
                    BindAlbumInfo();
                    BindAlbumTracks();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
            }
        }

        /// <summary>
        /// Needs an album with a non-empty Id. BitmapUtility returns the artwork bitmap directly,
        /// so binding waits for it; a null bitmap leaves a solid colour instead.
        /// </summary>
        private void BindAlbumInfo()
        {
            if ((LoadedAlbum != null) && (!string.IsNullOrEmpty(LoadedAlbum.Id)))
            {
                LoadedAlbumTitle.Text = LoadedAlbum.Title;

                // The low-res artwork path is appended to Globals.API_URL to form the full
                // address.
                Bitmap image =
                            BitmapUtility.GetImageBitmapFromUrl(this, Globals.API_URL + LoadedAlbum.ArtworkLowRes.Resource, true);
                if (image != null)
                {
                    // Alpha 96 of 255 dims the artwork so the header content stays readable over
                    // it.
                    AlbumHeaderView.Background = new BitmapDrawable(Resources, image) { Alpha = 96 };
                }
                else
                {
                    AlbumHeaderView.SetBackgroundColor(AndroidColors.SELBERIOColorOvershadow);
                }
                // The adapter is built over the cover and metadata views collected in
                // SetAlbumArtworkLayout.
                AlbumInfoAdapter = new AlbumPagerAdapter(this, LoadedAlbumInfoSubViews, LoadedAlbum);

                LoadedAlbumInfoView.Adapter = AlbumInfoAdapter;

                BindAlbumInfoSubViews();

            }
            else
            {
                // Without a usable album, the pager, title and header background are reset.
                AlbumInfoAdapter = null;
                AlbumHeaderView.SetBackgroundColor(AndroidColors.SELBERIOColorOvershadow);
                LoadedAlbumTitle.Text = ""; ;
                LoadedAlbumInfoView.Adapter = null;
            }
        }
        /// <summary>
        /// Runs only when the adapter has pages. It links the tab indicator to the pager and then
        /// repoints the cover and metadata fields at the adapter's items 0 and 1.
        /// </summary>
        private void BindAlbumInfoSubViews()
        {
            if ((AlbumInfoAdapter != null) && (AlbumInfoAdapter.Count > 0))
            {
                LoadedAlbumInfoPageControl.SetupWithViewPager(LoadedAlbumInfoView);
                // The casts expect an ImageView at 0 and a WebView at 1, matching the order of
                // LoadedAlbumInfoSubViews.
                LoadedAlbumCover = (ImageView)AlbumInfoAdapter.GetItemFromPosition(0);
                LoadedAlbumMeta = (WebView)AlbumInfoAdapter.GetItemFromPosition(1);
                LoadedAlbumMeta.RequestLayout();
            }

        }

        /// <summary>
        /// Builds the rows with groups and the play order by Seq, binds the adapter, and posts a
        /// resize for after layout. Each call adds one more ItemClick handler to the same list
        /// view.
        /// </summary>
        private void BindAlbumTracks()
        {
            Trackgroups = AlbumUtility.GetTrackListWithGroups(LoadedAlbum);
            // PlayingPlaylist holds only playable tracks in Seq order, so index Seq - 1 in it is
            // the track with that Seq.
            PlayingPlaylist = AlbumUtility.GetPlayList(LoadedAlbum).OrderBy(t => t.Seq).ToList(); //Consider track groups of 1.
            adapter = new AlbumTracksAdapter(this, Trackgroups, HavePermission);
            LoadedAlbumTracksView.Adapter = adapter;

            LoadedAlbumTracksView.Post(() => { ResizeAlbumTracks(); });

            LoadedAlbumTracksView.ItemClick += (object sender, Android.Widget.AdapterView.ItemClickEventArgs args) =>
            {
                // Free users get a preview alert, and no spinner starts.
                if (Globals.IsFreeUser)
                {
                    AlertUtility.Alert(this, Messages.Gen_PreviewNML_Title, Messages.Gen_PreviewNML_CannotPlay);
                    return;
                }

                ScreenUtility.StartLoading(this);
                // The position indexes Trackgroups directly, header rows included.
                TrackViewModel selectedTrack = Trackgroups[args.Position];
                if (selectedTrack.DisplayAsWork)
                {
                    // Fake click the first track in the work
                    selectedTrack = Trackgroups[args.Position + 1];
                    // A work header is taken to be followed by its first track. The simulated
                    // click enters this handler again one row down; for example, a header at 3
                    // leads to playing row 4.
                    LoadedAlbumTracksView.PerformItemClick(LoadedAlbumTracksView, args.Position + 1, args.Id + 1);
                    return;
                }
                PlaySelectedTrack(selectedTrack);
            };
        }

        /// <summary>
        /// The list sits inside the page ScrollView, so its height is set from row counts: 42dp per
        /// single-track work row or plain track, and 63dp per work with several tracks. At density
        /// 3, 2 multi-track works and 10 tracks give 2×189 + 10×126 = 1638 px. A null or empty
        /// Trackgroups leaves the height unchanged.
        /// </summary>
        private void ResizeAlbumTracks()
        {
            int albumHeight = 0;
            int marginHeight = SELBERIOUtility.ConvertDPToPixels(42);
            int workHeight = SELBERIOUtility.ConvertDPToPixels(63);

            // Force updating
            LoadedAlbumTracksView.RefreshDrawableState();
            LoadedAlbumTracksView.RequestLayout();

            if ((Trackgroups != null) && (Trackgroups.Count > 0))
            {
                List<TrackViewModel> workTracks;
                List<TrackViewModel> workHasMultiTracks;
                List<TrackViewModel> trackOnly;

                // Work rows with one track use the plain row height, not the taller work height.
                workTracks = Trackgroups.Where(tg => (tg.DisplayAsWork) && (tg.NoOfTracks == 1)).ToList();
                if ((workTracks != null) && (workTracks.Count > 0))
                {
                    albumHeight = albumHeight + (workTracks.Count * marginHeight);
                }

                workHasMultiTracks = Trackgroups.Where(tg => (tg.DisplayAsWork) && (tg.NoOfTracks > 1)).ToList();
                if ((workHasMultiTracks != null) && (workHasMultiTracks.Count > 0))
                {
                    albumHeight = albumHeight + (workHasMultiTracks.Count * workHeight);
                }

                trackOnly = Trackgroups.Where(tg => !tg.DisplayAsWork).ToList();
                if ((trackOnly != null) && (trackOnly.Count > 0))
                {
                    albumHeight = albumHeight + (trackOnly.Count * marginHeight);
                }

                LoadedAlbumTracksView.LayoutParameters.Height = albumHeight;
            }

            // RequestApplyInsets is called only from API 20 up.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 20)
            {
                LoadedAlbumTracksView.RequestApplyInsets();
            }
            LoadedAlbumTracksView.Invalidate();
            LoadedAlbumTracksView.RequestLayout();

            // Request parent ScrollView to scroll to the top
            if ((int)Android.OS.Build.VERSION.SdkInt >= 20)
            {
                ScrollViewContainer.RequestApplyInsets();
            }
            ScrollViewContainer.ComputeScroll();
            ScrollViewContainer.Invalidate();
            ScrollViewContainer.RequestLayout();
            // Runs after the layout pass: places the footer, highlights the playing row (which
            // sets itemTempScroll), scrolls to that row or to the top, tries the auto-play track,
            // and ends the load spinner.
            ScrollViewContainer.Post(() =>
                {

                    InitFooter();

                    SelectPlayingTrack();
                    // itemTempScroll is the bottom edge of the highlighted row's view, used here
                    // as the ScrollView Y; 0 means the top.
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

        /// <summary>
        /// Decides HavePermission and the option icon, then loads the album. Globals.NetworkBroken
        /// is read as last set; it is not refreshed here. An exception shows an alert with its
        /// message and leaves the album unloaded.
        /// </summary>
        private async void GetUserPlaylist(IMenu menu)
        {
            try
            {
                if (!Globals.NetworkBroken)
                {
                    IRestResponse<ResourceModel> response = await AndroidAPI.CallGetCurrentUserPlayList(AndroidAPI.GetPlayList);
                    if ((response.StatusCode == System.Net.HttpStatusCode.OK) && (response.Data.Resources != null))
                    {
                        // Only resources marked AddToList count; either way HavePermission becomes
                        // true, and only the read-only flag depends on whether any remain.
                        List<ResourcesModel> res = response.Data.Resources.Where(t => t.AddToList == true).ToList();
                        if ((res != null) && (res.Count > 0))
                        {
                            HavePermission = true;
                            SetupOptionMenu(menu, true, false);
                        }
                        else
                        {
                            HavePermission = true;
                            SetupOptionMenu(menu, true, true);
                        }


                        // Load content into screen
                        LoadAlbum();
                    }
                    else
                    {
                        // A non-OK reply hides the icon and denies the menu, but the album still
                        // loads.
                        HavePermission = false;
                        SetupOptionMenu(menu, false, false);

                        // Load content into screen
                        LoadAlbum();
                    }
                }
                else
                {
                    HavePermission = false;
                    SetupOptionMenu(menu, false, false);

                    // Load content into screen
                    LoadAlbum();
                }

            }
            catch (Exception ex)
            {
                AlertUtility.Alert(this, Messages.Val_title, ex.Message);
            }

        }


        /* Back button will go back to the most recent page
        * providing there was a previous page, which there almost always is
        */
        private void GoBackToPrevious()
        {
            // Pops the navigation entry and finishes only when a previous page exists and is
            // neither AlbumPage nor AudioPlayerPage (compared in lower case). In every other case
            // it goes to home and leaves the stack untouched.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "albumpage" &&
                NavigationUtility.GetPreviousPage().ToLower() != "audioplayerpage")
                {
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

        #endregion
        #region"Rightmenu"

        /// <summary>
        /// Shows a full-screen dialog with the album title, composers, artwork and the right-menu
        /// items. It uses LoadedAlbum without a null check, so it depends on the album being
        /// loaded.
        /// </summary>
        private void ShowAlbumPageRightMenu()
        {
            // Instantiate the dialog box
            AlertDialog.Builder alert = new AlertDialog.Builder(this);


            // This will be a fullscreen layout cover, with the content centered and visible
            alert.SetTitle("");
            alert.SetMessage("");

            #region "Embedded PopupMenu Container"
            RightMenuView = alert.Create();
            if (IsFinishing)
            {
                // NOTE : This guard prevents the app from crashing when user
                // performs hardware navigation (back) without waiting for transition animations to complete
                // InputManagerCompat$InputDeviceListenerDelegate
                // android_view_InputQueue_registerInputChannel
                // android_view_InputChannel_dispose
                return;
            }

            // The layout is set after Show, once the dialog has built its default content, so the
            // custom layout replaces that content.
            RightMenuView.Show();
            Window MenuWindow = RightMenuView.Window;
            MenuWindow.SetContentView(Resource.Layout.AlbumPageRightMenu);
            MenuWindow.Attributes.WindowAnimations = Resource.Style.dialog_animation_right_to_left;

            Drawable scrim;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                scrim = GetDrawable(Resource.Drawable.white_100);
            }
            else
            {
                scrim = Resources.GetDrawable(Resource.Drawable.white_100);
            }
            MenuWindow.SetBackgroundDrawable(scrim);
            // The dim flag with 0.8 darkens the page behind the menu window.
            MenuWindow.SetDimAmount(0.8f);
            MenuWindow.AddFlags(WindowManagerFlags.DimBehind);
            MenuWindow.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            // Bind and Format the info of our audio item
            TextView txtAlbumPageRightMenuTitle = MenuWindow.FindViewById<TextView>(Resource.Id.PopDialogTitle);
            txtAlbumPageRightMenuTitle.Text = LoadedAlbum.Title;
            txtAlbumPageRightMenuTitle.Gravity = GravityFlags.Center;
            TextView txtAlbumPageRightMenuMessage = MenuWindow.FindViewById<TextView>(Resource.Id.PopDialogMessage);
            // The subtitle lists the album's people of type Composer, as AlbumUtility formats
            // them.
            txtAlbumPageRightMenuMessage.Text = AlbumUtility.GetAlbumComposers(LoadedAlbum, AlbumUtility.ComposerPersonTypes.Composer);
            txtAlbumPageRightMenuMessage.Gravity = GravityFlags.Center;
            // The image side is the screen minus 60dp, then capped: above 400dp it becomes 400dp,
            // else above 200dp it becomes 200dp. For 1080 px at density 3: 900 px is under 1200
            // but over 600, so it becomes 600 px.
            int iWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
            int iHeight = iWidth; //Ensures that the imageview is a Square

            if (iWidth > SELBERIOUtility.ConvertDPToPixels(400)) { iWidth = SELBERIOUtility.ConvertDPToPixels(400); }
            else if (iWidth > SELBERIOUtility.ConvertDPToPixels(200)) { iWidth = SELBERIOUtility.ConvertDPToPixels(200); }

            ImageView txtAlbumPageRightMenuIcon = MenuWindow.FindViewById<ImageView>(Resource.Id.MenuTrackImageView);
            txtAlbumPageRightMenuIcon.LayoutParameters.Height = iWidth;
            // Loads the full artwork path under Globals.API_URL, with a default image shown until
            // it arrives.
            Picasso.With(this).Load(Globals.API_URL + LoadedAlbum.Artwork.Resource).Placeholder
                                                (Resource.Drawable.Details_DefaultImage).Into(txtAlbumPageRightMenuIcon);

            RecyclerView txtAlbumPageRightMenuDialogView = MenuWindow.FindViewById<RecyclerView>(Resource.Id.TrackMenuDialogView);
            RecyclerView.LayoutManager recyclerAlbumViewLayoutManager = new LinearLayoutManager(this);

            // Items come from RightMenuAdapter, so clicks reach DoMenuAction.
            txtAlbumPageRightMenuDialogView.SetAdapter(RightMenuAdapter);
            txtAlbumPageRightMenuDialogView.SetLayoutManager(recyclerAlbumViewLayoutManager);
            txtAlbumPageRightMenuDialogView.SetBackgroundColor(Color.Transparent);

            RightMenuView.SetTitle("");
            RightMenuView.SetMessage("");

            //This prevents the dialog from getting stuck in the screen and not disappearing
            RightMenuView.SetCanceledOnTouchOutside(false);

            #endregion
        }

        /// <summary>
        /// Matches the lower-cased MenuName: exactly "cancel" closes; a name containing "download"
        /// is tested before one containing "add", so a name with both downloads. Any other name
        /// does nothing and leaves the dialog open.
        /// </summary>
        private void DoMenuAction(AlbumPageRightMenuAdapterClickEventArgs args)
        {
            if ((args != null) && (RightMenuView != null) &&
                (args.MenuItem != null) && (args.MenuItem.MenuName.ToLower() == "cancel"))
            {
                RightMenuView.Dismiss();
                RightMenuView.Dispose();
                return;
            }

            if ((args != null) && (RightMenuView != null) &&
                (args.MenuItem != null) && (args.MenuItem.MenuName.ToLower().Contains("download")))
            {
                // The dialog is disposed before the action starts; the action runs only when the
                // album and play list are loaded.
                RightMenuView.Dismiss();
                RightMenuView.Dispose();
                if ((LoadedAlbum != null) && (PlayingPlaylist != null))
                {
                    ToDownloadAlbum();
                }
            }
            else if ((args != null) && (RightMenuView != null) &&
                (args.MenuItem != null) && (args.MenuItem.MenuName.ToLower().Contains("add")))
            {
                RightMenuView.Dismiss();
                RightMenuView.Dispose();
                if ((LoadedAlbum != null) && (PlayingPlaylist != null))
                {
                    ToAddAlbumToPlaylist();
                }
            }
        }

        /// <summary>
        /// Same matching as DoMenuAction, but it also needs ActionToAlbumTrack and acts on that
        /// single row.
        /// </summary>
        private void DoTrackMenuAction(AlbumPageRightMenuAdapterClickEventArgs args)
        {
            if ((args != null) && (TrackRightMenuView != null) &&
                (args.MenuItem != null) && (args.MenuItem.MenuName.ToLower() == "cancel"))
            {
                TrackRightMenuView.Dismiss();
                TrackRightMenuView.Dispose();
                return;
            }

            if ((args != null) && (TrackRightMenuView != null) &&
                (args.MenuItem != null) && (args.MenuItem.MenuName.ToLower().Contains("download")))
            {
                TrackRightMenuView.Dismiss();
                TrackRightMenuView.Dispose();
                if ((LoadedAlbum != null) && (PlayingPlaylist != null) && (ActionToAlbumTrack != null))
                {
                    ToDownloadTrack(ActionToAlbumTrack);
                }
            }
            else if ((args != null) && (TrackRightMenuView != null) &&
                (args.MenuItem != null) && (args.MenuItem.MenuName.ToLower().Contains("add")))
            {
                TrackRightMenuView.Dismiss();
                TrackRightMenuView.Dispose();
                if ((LoadedAlbum != null) && (PlayingPlaylist != null) && (ActionToAlbumTrack != null))
                {
                    ToAddTrackToPlaylist(ActionToAlbumTrack);
                }
            }
        }

        #endregion
        #region"Actions and Other Logic Stuffs"
        /// <summary>
        /// Acts only when the playing track belongs to this album and its PlayerType is "album". It
        /// clears the background of every non-work row, then highlights the row from
        /// PlayersUtility.GetRowNo and records its bottom in itemTempScroll. Any exception is only
        /// logged.
        /// </summary>
        private void SelectPlayingTrack()
        {
            try
            {
                if ((Trackgroups != null) && (AndroidGlobal.CurrentPlayingTrack != null) &&
                    (LoadedAlbum != null) &&
                    (AndroidGlobal.CurrentPlayingTrack.AlbumCode == LoadedAlbum.Id) &&
                    (AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower() == "album"))
                {
                    // GetRowNo gives a Trackgroups index; a negative value means no row matched,
                    // and the else branch below handles it.
                    int rowIndex = PlayersUtility.GetRowNo(Trackgroups);

                    //NOTE: not sure why device doesn't remove previous selected item's backgrond when selecting a new item.
                    //      So manually removing the background of previoiusly selected item.
                    for (int iIndex = 0; iIndex < LoadedAlbumTracksView.Count; iIndex++)
                    {
                        if (!Trackgroups[iIndex].DisplayAsWork)
                        {
                            try
                            {
                                RunOnUiThread(() =>
                                {
                                    // GetChildAt takes a child index; it matches Trackgroups
                                    // positions as long as every row is laid out, which the
                                    // full-height list from ResizeAlbumTracks is set up for.
                                    View oView = LoadedAlbumTracksView.GetChildAt(iIndex);
                                    if (oView != null)
                                    {
                                        oView.SetBackgroundColor(Color.Transparent);
                                    }
                                });
                            }
                            catch (Exception ex)
                            {
                                System.Console.WriteLine(ex.Message);
                            }
                        }

                    }

                    if (rowIndex >= 0)
                    {
                        try
                        {
                            RunOnUiThread(() =>
                            {
                                View oView = LoadedAlbumTracksView.GetChildAt(rowIndex);
                                if (oView != null)
                                {
                                    // The row's bottom edge is kept for the scroll done in
                                    // ResizeAlbumTracks' posted block.
                                    itemTempScroll = oView.Bottom;
                                    oView.SetBackgroundColor(AndroidColors.SELBERIOColorAlphaLightBlue);
                                }
                                else
                                {
                                    itemTempScroll = 0;
                                }
                                LoadedAlbumTracksView.SetSelection(rowIndex);
                            });

                            // Marks this page as the activity showing the current playback.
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
                            // No matching row: scroll target back to the top, and -1 clears the
                            // selection.
                            itemTempScroll = 0;                              
                            RunOnUiThread(() =>
                            {
                                LoadedAlbumTracksView.SetSelection(-1);
                            });
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Fades the action bar in with scrolling. Opacity is (ScrollY / whole density) × 2,
        /// clamped to 0–255, and 0 at the very top. At density 3, Y 300 gives 200 and Y 450 gives
        /// 255. Math.Max keeps a density under 1 from dividing by zero. A fresh drawable is fetched
        /// on every event.
        /// </summary>
        private void AlbumPageScrollView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            int y = e.ScrollY;
            int opacity = (e.ScrollY / Math.Max(1, (int)ScreenUtility.ScreenDensity)) * 2;
            Drawable ActionBarBG;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                ActionBarBG = GetDrawable(Resource.Drawable.actionbar_background);
            }
            else
            {
                ActionBarBG = Resources.GetDrawable(Resource.Drawable.actionbar_background);
            }
            if (opacity < 0) { opacity = 0; }
            if (opacity > 255) { opacity = 255; }

            if (y == 0)
            {
                AlbumPageScrolledDown = false;
                opacity = 0;
            }
            else
            {
                AlbumPageScrolledDown = true;
            }

            // Same title rule as UpdateHeaderTitleVisibility: on the metadata page the title shows
            // only once scrolled; on the cover page it always shows.
            if ((LoadedAlbum != null) && (!string.IsNullOrEmpty(LoadedAlbum.Title)))
            {
                if (AlbumMetadataIsVisible)
                {
                    if (AlbumPageScrolledDown)
                    {
                        LoadedAlbumTitle.Text = LoadedAlbum.Title;
                    }
                    else
                    {
                        LoadedAlbumTitle.Text = "";
                    }
                }
                else
                {
                    LoadedAlbumTitle.Text = LoadedAlbum.Title;
                }
            }

            ActionBarBG.Alpha = opacity;

            SupportActionBar.SetBackgroundDrawable(ActionBarBG);
        }

        /// <summary>
        /// Public, so the title can be recomputed from outside after the pager page changes. Cover
        /// page: title shown. Metadata page at the top: empty. Metadata page scrolled: title shown.
        /// Nothing changes without an album title.
        /// </summary>
        public void UpdateHeaderTitleVisibility()
        {
            if ((LoadedAlbum != null) && (!string.IsNullOrEmpty(LoadedAlbum.Title)))
            {
                if (AlbumMetadataIsVisible)
                {
                    if (AlbumPageScrolledDown)
                    {
                        LoadedAlbumTitle.Text = LoadedAlbum.Title;
                    }
                    else
                    {
                        LoadedAlbumTitle.Text = "";
                    }
                }
                else
                {
                    LoadedAlbumTitle.Text = LoadedAlbum.Title;
                }
            }
        }

        /// <summary>
        /// Flips the pager: any page after 0 goes back to the cover, page 0 goes to the metadata.
        /// It sets AlbumMetadataIsVisible to match and recomputes the title.
        /// </summary>
        private void UpdateHorizontalScroll()
        {

            if (LoadedAlbumInfoView != null)
            {

                if (LoadedAlbumInfoView.CurrentItem > 0)
                {
                    LoadedAlbumInfoView.SetCurrentItem(0, true);
                    AlbumMetadataIsVisible = false;
                    UpdateHeaderTitleVisibility();
                }
                else
                {
                    LoadedAlbumInfoView.SetCurrentItem(1, true);
                    AlbumMetadataIsVisible = true;
                    UpdateHeaderTitleVisibility();
                }
            }
        }

        #region ""
        /// <summary>
        /// Public entry for a row's menu; it records the row in ActionToAlbumTrack before the
        /// dialog exists. It builds the same full-screen layout as the album menu, but with track
        /// details and TrackRightMenuAdapter.
        /// </summary>
        public void ShowTrackListMenu(TrackViewModel itemSelected)
        {
            // Instantiate the dialog box
            ActionToAlbumTrack = null;
            ActionToAlbumTrack = itemSelected;
            AlertDialog.Builder alert = new AlertDialog.Builder(this);

            // This will be a fullscreen layout cover, with the content centered and visible
            alert.SetTitle("");
            alert.SetMessage("");

            #region "Embedded Dialog Container"
            TrackRightMenuView = alert.Create();
            if (IsFinishing)
            {
                // NOTE : This guard prevents the app from crashing when user
                // performs hardware navigation (back) without waiting for transition animations to complete
                // InputManagerCompat$InputDeviceListenerDelegate
                // android_view_InputQueue_registerInputChannel
                // android_view_InputChannel_dispose
                return;
            }

            TrackRightMenuView.Show();
            Window MenuWindow = TrackRightMenuView.Window;
            MenuWindow.SetContentView(Resource.Layout.AlbumPageRightMenu);
            MenuWindow.Attributes.WindowAnimations = Resource.Style.dialog_animation_right_to_left;

            Drawable scrim;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                scrim = GetDrawable(Resource.Drawable.white_100);
            }
            else
            {
                scrim = Resources.GetDrawable(Resource.Drawable.white_100);
            }
            MenuWindow.SetBackgroundDrawable(scrim);
            MenuWindow.SetDimAmount(0.8f);
            MenuWindow.AddFlags(WindowManagerFlags.DimBehind);
            MenuWindow.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            // Bind and Format the info of our audio item
            TextView txtAlbumPageRightMenuTitle = MenuWindow.FindViewById<TextView>(Resource.Id.PopDialogTitle);
            // Multi-track works show the group title; single tracks and one-track works show the
            // track title.
            if ((itemSelected.DisplayAsWork) && (itemSelected.NoOfTracks > 1))
            {
                txtAlbumPageRightMenuTitle.Text = itemSelected.TrackGroupTitle;  
            }
            else 
            {
                txtAlbumPageRightMenuTitle.Text = itemSelected.Title;
            }
            
            txtAlbumPageRightMenuTitle.Gravity = GravityFlags.Center;
            TextView txtAlbumPageRightMenuMessage = MenuWindow.FindViewById<TextView>(Resource.Id.PopDialogMessage);
            txtAlbumPageRightMenuMessage.Text = itemSelected.AlbumTitle;
            txtAlbumPageRightMenuMessage.Gravity = GravityFlags.Center;
            // Same image sizing as the album menu: the screen minus 60dp, capped at 400dp or else
            // at 200dp.
            int iWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
            int iHeight = iWidth; //Ensures that the imageview is a Square

            if (iWidth > SELBERIOUtility.ConvertDPToPixels(400)) { iWidth = SELBERIOUtility.ConvertDPToPixels(400); }
            else if (iWidth > SELBERIOUtility.ConvertDPToPixels(200)) { iWidth = SELBERIOUtility.ConvertDPToPixels(200); }
            ImageView txtAlbumPageRightMenuIcon = MenuWindow.FindViewById<ImageView>(Resource.Id.MenuTrackImageView);
            txtAlbumPageRightMenuIcon.LayoutParameters.Height = iWidth;

            // TrackCoverHighRes is loaded as given, with no API_URL prefix, unlike the album
            // menu's artwork.
            Picasso.With(this).Load(itemSelected.TrackCoverHighRes).Placeholder
                                                (Resource.Drawable.Details_DefaultImage).Into(txtAlbumPageRightMenuIcon);

            RecyclerView txtAlbumPageRightMenuDialogView = MenuWindow.FindViewById<RecyclerView>(Resource.Id.TrackMenuDialogView);
            RecyclerView.LayoutManager recyclerAlbumViewLayoutManager = new LinearLayoutManager(this);

            // This adapter routes clicks to DoTrackMenuAction, which works on ActionToAlbumTrack.
            txtAlbumPageRightMenuDialogView.SetAdapter(TrackRightMenuAdapter);
            txtAlbumPageRightMenuDialogView.SetLayoutManager(recyclerAlbumViewLayoutManager);
            txtAlbumPageRightMenuDialogView.SetBackgroundColor(Color.Transparent);

            TrackRightMenuView.SetTitle("");
            TrackRightMenuView.SetMessage("");

            //This prevents the dialog from getting stuck in the screen and not disappearing
            TrackRightMenuView.SetCanceledOnTouchOutside(false);

            #endregion
        }
        #endregion

        /// <summary>
        /// Free users get an alert, and a track without Audio stops the spinner and alerts.
        /// PlayNewTrack publishes and stores this album's state globally. Then either the player
        /// page opens (GoToPlayerPage) or the media service plays from the current list.
        /// </summary>
        public void PlaySelectedTrack(TrackViewModel selectedTrack, bool PlayNewTrack = true, bool GoToPlayerPage = false)
        {
            if (Globals.IsFreeUser)
            {
                AlertUtility.Alert(this, Messages.Gen_PreviewNML_Title, Messages.Gen_PreviewNML_CannotPlay);
                return;
            }
            if (selectedTrack.Audio == null)
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.Val_title, Messages.Err_NoAudio);
                return;
            }


            if (PlayNewTrack)
            {
                // Pass onto global for transfer between pages
                AndroidGlobal.CurrentPlayingTrack = selectedTrack;
                // These are the same list objects as this page's fields, not copies.
                AndroidGlobal.CurrentPlayingList = PlayingPlaylist;
                AndroidGlobal.CurrentTrackGroup = Trackgroups;
                AndroidGlobal.CurrentAlbumInfo = LoadedAlbum;
                // CurrentAlbumInfo is the same object as LoadedAlbum, so this also stamps
                // LoadedAlbum.Source; LoadAlbum's fallback compares this value with the active
                // menu.
                AndroidGlobal.CurrentAlbumInfo.Source = Globals.LastActiveMenu;

                //NOTE: this currently always updates the playlist when the NMLW app (regardless of previous setting) loads a new album/bio/story.
                //      NMLW of course doesn't have the play list option on.
                if (Globals.isPlayListShuffle)
                {
                    // The unshuffled order is kept in OriginalPlayList, and the shuffled list is
                    // built around the index Seq - 1 of the chosen track.
                    AndroidGlobal.OriginalPlayList = PlayingPlaylist;
                    AndroidGlobal.CurrentPlayingList = PlayersUtility.GetShuffleList(selectedTrack.Seq - 1, AndroidGlobal.CurrentPlayingList);
                }

                // The list, groups and album are stored as JSON under fixed keys so another page
                // or a restart can restore them.
                string strPlayingList = JsonConvert.SerializeObject(AndroidGlobal.CurrentPlayingList);
                string strTrackGroup = JsonConvert.SerializeObject(AndroidGlobal.CurrentTrackGroup);
                string strAlbumInfo = JsonConvert.SerializeObject(AndroidGlobal.CurrentAlbumInfo);

                AndroidUserDefaultSetting.SetUserDefault("CurrentPlayingList", strPlayingList);
                AndroidUserDefaultSetting.SetUserDefault("CurrentTrackGroup", strTrackGroup);
                AndroidUserDefaultSetting.SetUserDefault("CurrentAlbumInfo", strAlbumInfo);

            }
            // The footer flag is set and stored on both paths; InitFooter reads it.
            Globals.isShowPlayingFooter = true;
            string strShowFooter = JsonConvert.SerializeObject(Globals.isShowPlayingFooter);
            AndroidUserDefaultSetting.SetUserDefault("isShowPlayingFooter", strShowFooter);

            // Store player globals - This will communicate to multiple activities which track is playing
            Globals.isAudioPlaying = true;
            // Without shuffle the index is Seq - 1; for example, Seq 5 plays index 4 of the
            // Seq-sorted list. With shuffle it is 0.
            Globals.iPlayNumber = Globals.isPlayListShuffle ? 0 : selectedTrack.Seq - 1;

            // Highlights first, then opens AudioPlayerPage with NoHistory, so that page leaves no
            // back-stack entry.
            if (GoToPlayerPage)
            {
                //Have to set the highlight when coming back from the player.
                //  Or turning screen off and on would be a solution too, but moving to the player page is better UX.
                SelectPlayingTrack();

                Intent intent = new Intent(this, typeof(AudioPlayerPage));
                intent.SetFlags(ActivityFlags.NoHistory);
                StartActivity(intent);
            }
            else
            {
                // Clearing AutoPlayTrack keeps PlayAutoPlayTrack from starting the same track
                // again after the next resize.
                AutoPlayTrack = null;
                App.Current.QUATELORMediaService.PlayCurrentTrackFromCurrentList(this);
            }
        }

        /// <summary>
        /// Looks for a non-header row matching the auto-play track on album code, album title,
        /// disc, track, seq and title. It plays the row only when its key fields are non-empty and
        /// Disc and Track are positive. A null Trackgroups or Audio throws and is only logged.
        /// Because PlaySelectedTrack stops free users before clearing AutoPlayTrack, the attempt
        /// repeats for them after every resize.
        /// </summary>
        private void PlayAutoPlayTrack()
        {
            try
            {
                if ((AutoPlayTrack != null) && (!string.IsNullOrEmpty(AutoPlayTrack.AlbumCode)))
                {
                    TrackViewModel oTrack = Trackgroups.Where(t => t.AlbumCode == AutoPlayTrack.AlbumCode && 
                                                              t.AlbumTitle == AutoPlayTrack.AlbumTitle && 
                        												t.Disc == AutoPlayTrack.Disc &&
                        												t.Track == AutoPlayTrack.Track && 
                        												t.Seq == AutoPlayTrack.Seq &&
                        												t.Title == AutoPlayTrack.Title &&
                        												!t.DisplayAsWork).FirstOrDefault();
                    if ((oTrack != null) &&
                        (!string.IsNullOrEmpty(oTrack.Title)) &&
                        (!string.IsNullOrEmpty(oTrack.AlbumCode)) &&
                        (!string.IsNullOrEmpty(oTrack.Audio.Resource)) &&
                        (!string.IsNullOrEmpty(oTrack.AlbumTitle)) &&
                        (oTrack.Disc > 0) &&
                        (oTrack.Track > 0))
                    {
                        PlaySelectedTrack(oTrack);                        
                    }
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        #region "Download Features"

        /// <summary>
        /// Asks for confirmation in a dialog that cannot be cancelled. Continue starts a spinner
        /// and passes the whole Seq-sorted play list to StartDownload; Cancel only disposes the
        /// builder.
        /// </summary>
        private void ToDownloadAlbum()
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.OfflineMode_DownloadMessages[0]).SetPositiveButton("Continue", (c, d) =>
                {
                    ScreenUtility.StartLoading(this, "Preparing Album ...");
                    StartDownload(PlayingPlaylist, LoadedAlbum);

                }).SetNegativeButton("Cancel", (c, d) =>
                {
                    builder.Dispose();
                });
                builder.SetCancelable(false);
                AlertDialog dialog = builder.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// A work row with group tracks downloads new TrackViewModel copies of those tracks; any
        /// other row downloads itself. The copies carry only the properties listed, and the rest
        /// keep their defaults.
        /// </summary>
        private void ToDownloadTrack(TrackViewModel selectedTrack)
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);

                // Need to determine if this is a track list reference or a work reference
                builder.SetTitle("");
                builder.SetMessage(Messages.OfflineMode_DownloadMessages[0]).SetPositiveButton("Continue", (c, d) =>
                {
                    ScreenUtility.StartLoading(this, "Preparing Album ...");
                    List<TrackViewModel> selectedTracks = new List<TrackViewModel>();
                    if ((selectedTrack.DisplayAsWork) && (selectedTrack.TGTracks != null) && (selectedTrack.TGTracks.Count > 0))
                    {
                        selectedTracks = selectedTrack.TGTracks.Select(t => new TrackViewModel()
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
                        selectedTracks.Add(selectedTrack);
                    }

                    // Both branches download under the page's album, not the track's own album
                    // field.
                    StartDownload(selectedTracks, LoadedAlbum);



                }).SetNegativeButton("Cancel", (c, d) =>
                {
                    builder.Dispose();
                });
                builder.SetCancelable(false);
                AlertDialog dialog = builder.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// AndroidDownloadHelper.AlbumExists checks the selection first. Content that already
        /// exists needs a Yes, and the helper's message is shown; new content goes straight to the
        /// storage check. Exceptions stop the spinner.
        /// </summary>
        private void StartDownload(List<TrackViewModel> selectedTracks, TrackListModel selectedAlbum)
        {
            try
            {
                OfflineContentExistResult ContentExistresult = AndroidDownloadHelper.AlbumExists(selectedTracks);
                if (ContentExistresult.ContentExists)
                {
                    ScreenUtility.StopLoading();
                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetTitle("");
                    builder.SetMessage(ContentExistresult.ReturnMessage).SetPositiveButton("Yes", (c, d) =>
                    {
                        ScreenUtility.StartLoading(this, "Preparing Album ...");
                        CheckStorage(selectedTracks, selectedAlbum);



                    }).SetNegativeButton("No", (c, d) =>
                    {
                        builder.Dispose();
                    });
                    builder.SetCancelable(false);
                    AlertDialog dialog = builder.Create();
                    dialog.Show();
                }
                else
                {
                    CheckStorage(selectedTracks, selectedAlbum);
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
            }
        }

        /// <summary>
        /// Awaits the free-storage check and passes its result to StartDownloadAlbum on the UI
        /// thread. Any exception, whatever its cause, is reported as not enough space.
        /// </summary>
        private async void CheckStorage(List<TrackViewModel> selectedTracks, TrackListModel selectedAlbum)
        {
            bool allowDownload;
            try
            {
                allowDownload = await AndroidDownloadHelper.CheckFreeStorage(selectedTracks);
                RunOnUiThread(() =>
                {
                    StartDownloadAlbum(allowDownload, selectedAlbum, selectedTracks);

                });
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, "Download Cancelled", Messages.Download_NoEnoughSpace);
            }
        }

        /// <summary>
        /// Stops the spinner before the download is awaited. allowDownload is passed through, so
        /// the helper decides what a failed storage check means; the stored user name goes with the
        /// request.
        /// </summary>
        private async void StartDownloadAlbum(bool allowDownload, TrackListModel selectedAlbum, List<TrackViewModel> selectedTracks)
        {
            ScreenUtility.StopLoading();
            AndroidDownloadHelper.QUATELORDownloadResult result = await AndroidDownloadHelper.DownloadAlbumAsync(this, allowDownload, selectedAlbum, selectedTracks, AndroidUserDefaultSetting.GetUserName());
            RunOnUiThread(() =>
            {
                HandleDownloadResult(result);
            });
        }

        /// <summary>
        /// Maps each result to an alert; any value not listed gets the general cancellation message
        /// at index 3.
        /// </summary>
        private void HandleDownloadResult(AndroidDownloadHelper.QUATELORDownloadResult result)
        {
            if (result == AndroidDownloadHelper.QUATELORDownloadResult.Success)
            {
                AlertUtility.Alert(this, "", "Download Successful");
            }
            else if (result == AndroidDownloadHelper.QUATELORDownloadResult.NoEnoughSpace)
            {
                AlertUtility.Alert(this, "Download Cancelled", Messages.Download_NoEnoughSpace);
            }
            else if (result == AndroidDownloadHelper.QUATELORDownloadResult.NoNetwork)
            {
                AlertUtility.Alert(this, "Download Cancelled", Messages.Gen_Failure);
            }
            else if (result == AndroidDownloadHelper.QUATELORDownloadResult.NoRequiredData)
            {
                AlertUtility.Alert(this, "Download Cancelled", Messages.OfflineMode_DownloadMessages[4]);
            }
            else
            {
                AlertUtility.Alert(this, "Download Cancelled", Messages.OfflineMode_DownloadMessages[3]);
            }

        }
        #endregion

        #region "At Logic"
        // Admin users ONLY
        private void ToAddAlbumToPlaylist()
        {
            // Queues the whole play list (the same list object), resets the picker to the tab
            // level, and builds the full-screen picker dialog. GetUserPlaylistTabs at the end
            // fills it.
            PlaylistLevel = "Tab";
            TracksToBeAdded = PlayingPlaylist;
            // Needed later by the password popup to hide the keyboard.
            imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            // Instantiate the dialog box
            AlertDialog.Builder alert = new AlertDialog.Builder(this);

            // This will be a fullscreen layout cover, with the content centered and visible
            alert.SetTitle("");
            alert.SetMessage("");

            #region "Embedded Dialog Container"
            UserPlaylistMenuView = alert.Create();
            if (IsFinishing)
            {
                // NOTE : This guard prevents the app from crashing when user
                // performs hardware navigation (back) without waiting for transition animations to complete
                // InputManagerCompat$InputDeviceListenerDelegate
                // android_view_InputQueue_registerInputChannel
                // android_view_InputChannel_dispose
                return;
            }

            UserPlaylistMenuView.Show();
            Window MenuWindow = UserPlaylistMenuView.Window;
            MenuWindow.SetContentView(Resource.Layout.UserPlaylistMenu);
            MenuWindow.Attributes.WindowAnimations = Resource.Style.dialog_animation_right_to_left;

            Drawable scrim;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                scrim = GetDrawable(Resource.Drawable.white_100);
            }
            else
            {
                scrim = Resources.GetDrawable(Resource.Drawable.white_100);
            }
            MenuWindow.SetBackgroundDrawable(scrim);
            MenuWindow.SetDimAmount(0.8f);
            MenuWindow.AddFlags(WindowManagerFlags.DimBehind);
            MenuWindow.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            // Bind and Format the info of our audio item
            UserListTitle = MenuWindow.FindViewById<TextView>(Resource.Id.PopDialogTitle);
            UserListTitle.Gravity = GravityFlags.Center;
            UserListCreate = MenuWindow.FindViewById<Button>(Resource.Id.NewPlaylistButton);

            // The CreateNewPlaylist button is hidden for now.
            UserListCreate.Visibility = ViewStates.Invisible;

            // The rounded background is shaped from the button's layout height.
            float buttonHeight = UserListCreate.LayoutParameters.Height;
            GradientDrawable buttonBorder = new GradientDrawable();
            buttonBorder = BitmapUtility.GetRoundedCorners(this, buttonHeight, AndroidColors.SELBERIOColorLightBlue);
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                UserListCreate.Background = buttonBorder;
            }
            else
            {
                UserListCreate.SetBackgroundDrawable(buttonBorder);
            }
            // The handlers are attached to buttons of this new dialog only, so they do not pile up
            // across openings.
            UserListCreate.Click += (c, d) =>
            {
                HandleCreateButtonEvent();
            };

            UserListCancel = MenuWindow.FindViewById<Button>(Resource.Id.CancelButton);
            float buttonHeight2 = UserListCancel.LayoutParameters.Height;
            GradientDrawable buttonBorder2 = new GradientDrawable();
            buttonBorder2 = BitmapUtility.GetRoundedCorners(this, buttonHeight2, AndroidColors.SELBERIOColorWhite);
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                UserListCancel.Background = buttonBorder2;
            }
            else
            {
                UserListCancel.SetBackgroundDrawable(buttonBorder2);
            }
            UserListCancel.Click += (c, d) =>
            {
                HandleCancelButtonEvent();
            };

            UserListMenu = MenuWindow.FindViewById<RecyclerView>(Resource.Id.TrackMenuDialogView);
            // Starts the picker at the tab level; each later level reuses this same RecyclerView.
            GetUserPlaylistTabs();

            #endregion
        }


        /// <summary>
        /// Same picker as the album version, but it queues the tracks of one row: for a work row,
        /// new copies of its group tracks carrying only the listed properties, otherwise the row
        /// itself.
        /// </summary>
        private void ToAddTrackToPlaylist(TrackViewModel selectedTrack)
        {
            // Does selectedTrack belong to a work?
            List<TrackViewModel> unitTracks = new List<TrackViewModel>();
            if ((selectedTrack.DisplayAsWork) && (selectedTrack.TGTracks != null) && (selectedTrack.TGTracks.Count > 0))
            {
                unitTracks = selectedTrack.TGTracks.Select(t => new TrackViewModel()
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
                unitTracks.Add(selectedTrack);
            }

            imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            PlaylistLevel = "Tab";
            TracksToBeAdded = unitTracks;

            // Instantiate the dialog box
            AlertDialog.Builder alert = new AlertDialog.Builder(this);

            // This will be a fullscreen layout cover, with the content centered and visible
            alert.SetTitle("");
            alert.SetMessage("");

            #region "Embedded Dialog Container"
            UserPlaylistMenuView = alert.Create();
            if (IsFinishing)
            {
                // NOTE : This guard prevents the app from crashing when user
                // performs hardware navigation (back) without waiting for transition animations to complete
                // InputManagerCompat$InputDeviceListenerDelegate
                // android_view_InputQueue_registerInputChannel
                // android_view_InputChannel_dispose
                return;
            }

            UserPlaylistMenuView.Show();
            Window MenuWindow = UserPlaylistMenuView.Window;
            MenuWindow.SetContentView(Resource.Layout.UserPlaylistMenu);
            MenuWindow.Attributes.WindowAnimations = Resource.Style.dialog_animation_right_to_left;

            Drawable scrim;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                scrim = GetDrawable(Resource.Drawable.white_100);
            }
            else
            {
                scrim = Resources.GetDrawable(Resource.Drawable.white_100);
            }
            MenuWindow.SetBackgroundDrawable(scrim);
            MenuWindow.SetDimAmount(0.8f);
            MenuWindow.AddFlags(WindowManagerFlags.DimBehind);
            MenuWindow.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            // Bind and Format the info of our audio item
            UserListTitle = MenuWindow.FindViewById<TextView>(Resource.Id.PopDialogTitle);
            UserListTitle.Gravity = GravityFlags.Center;
            UserListCreate = MenuWindow.FindViewById<Button>(Resource.Id.NewPlaylistButton);

            // The CreateNewPlaylist button is hidden for now.
            UserListCreate.Visibility = ViewStates.Invisible;

            float buttonHeight = UserListCreate.LayoutParameters.Height;
            GradientDrawable buttonBorder = new GradientDrawable();
            buttonBorder = BitmapUtility.GetRoundedCorners(this, buttonHeight, AndroidColors.SELBERIOColorLightBlue);
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                UserListCreate.Background = buttonBorder;
            }
            else
            {
                UserListCreate.SetBackgroundDrawable(buttonBorder);
            }
            UserListCreate.Click += (c, d) =>
            {
                HandleCreateButtonEvent();
            };

            UserListCancel = MenuWindow.FindViewById<Button>(Resource.Id.CancelButton);
            float buttonHeight2 = UserListCancel.LayoutParameters.Height;
            GradientDrawable buttonBorder2 = new GradientDrawable();
            buttonBorder2 = BitmapUtility.GetRoundedCorners(this, buttonHeight2, AndroidColors.SELBERIOColorWhite);
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                UserListCancel.Background = buttonBorder2;
            }
            else
            {
                UserListCancel.SetBackgroundDrawable(buttonBorder2);
            }
            UserListCancel.Click += (c, d) =>
            {
                HandleCancelButtonEvent();
            };

            UserListMenu = MenuWindow.FindViewById<RecyclerView>(Resource.Id.TrackMenuDialogView);
            GetUserPlaylistTabs();

            #endregion
        }

        /// <summary>
        /// At the Folder level (folders under a tab) it prompts for a new folder; at the Playlist
        /// level (playlists in a folder) it prompts for a new playlist. At the Tab level it does
        /// nothing.
        /// </summary>
        private void HandleCreateButtonEvent()
        {
            string Prompt = "";
            bool PromptToggle = false;
            bool IsFolder = false;
            if (PlaylistLevel == "Folder")
            {
                Prompt = Messages.Prom_New_Folder;
                PromptToggle = true;
                IsFolder = true;
            }
            else if (PlaylistLevel == "Playlist")
            {
                Prompt = Messages.Prom_New_Playlist;
                PromptToggle = true;
                IsFolder = false;
            }
            else
            {
                PromptToggle = false;
            }
            if (PromptToggle)
            {
                ShowCreateNewPlaylist(Prompt, IsFolder);
            }
        }

        /// <summary>
        /// A focusable popup, the screen width minus 60dp by a third of the screen height, takes
        /// the new name. The IME Done key and OK apply the same checks. The popup is dismissed
        /// before validating, so a rejected name means opening it again.
        /// </summary>
        private void ShowCreateNewPlaylist(string title, bool isFolder)
        {
            try
            {
                RelativeLayout MainLayout = FindViewById<RelativeLayout>(Resource.Id.MainActivityLayout);
                View CreatePlaylistPopView = LayoutInflater.From(this).Inflate(Resource.Layout.PromptNewPlaylist, null);
                PopupWindow CreatePopPlaylistPopupWindow = new PopupWindow(CreatePlaylistPopView, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), ScreenUtility.ScreenHeight / 3);
                CreatePopPlaylistPopupWindow.Focusable = true;
                CreatePopPlaylistPopupWindow.OutsideTouchable = false;

                TextView txtNewPlaylistTitle = CreatePlaylistPopView.FindViewById<TextView>(Resource.Id.PopDialogTitle);
                txtNewPlaylistTitle.Text = title;
                txtNewPlaylistTitle.Gravity = GravityFlags.Center;

                EditText txtNewPlaylistName = CreatePlaylistPopView.FindViewById<EditText>(Resource.Id.PopDialogEditShouldDisable);

                txtNewPlaylistName.RequestFocus();

                txtNewPlaylistName.EditorAction += (sender, args) =>
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        txtNewPlaylistName.ClearFocus();
                        CreatePopPlaylistPopupWindow.Dismiss();
                        args.Handled = true;
                        // An empty name gets the folder or playlist message, depending on
                        // isFolder.
                        if (txtNewPlaylistName.Text == string.Empty)
                        {
                            if (isFolder)
                            {
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                                return;
                            }
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                            return;
                        }
                        // Names up to 100 characters pass; 101 or more are rejected.
                        if (txtNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                            return;
                        }
                        DoAddFolderPlaylist(txtNewPlaylistName.Text, isFolder);
                    }
                };

                CreatePlaylistPopView.FindViewById<Button>(Resource.Id.okbutton).Click += (sender, args) =>
                {
                    txtNewPlaylistName.ClearFocus();
                    CreatePopPlaylistPopupWindow.Dismiss();
                    if (txtNewPlaylistName.Text == string.Empty)
                    {
                        if (isFolder)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                            return;
                        }
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                        return;
                    }
                    if (txtNewPlaylistName.Text.Length > 100)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                        return;
                    }
                    DoAddFolderPlaylist(txtNewPlaylistName.Text, isFolder);
                };
                CreatePlaylistPopView.FindViewById<Button>(Resource.Id.cancelbutton).Click += (sender, args) =>
                {
                    txtNewPlaylistName.ClearFocus();
                    CreatePopPlaylistPopupWindow.Dismiss();
                };

                //This will catch the case where it's cancelled by a tap outside of its confines.
                CreatePopPlaylistPopupWindow.DismissEvent += (c, d) =>
                {
                    txtNewPlaylistName.ClearFocus();
                };

                // Anchors to the picker's focused view, or to its window's root view when nothing
                // has focus.
                if (UserPlaylistMenuView.CurrentFocus != null)
                {
                    CreatePopPlaylistPopupWindow.ShowAtLocation(UserPlaylistMenuView.CurrentFocus, GravityFlags.Center, 0, 0);
                }
                else
                {
                    CreatePopPlaylistPopupWindow.ShowAtLocation(UserPlaylistMenuView.Window.DecorView.RootView, GravityFlags.Center, 0, 0);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Creates the folder or playlist under SelectedPlaylistResource. A new folder is opened at
        /// once, which fetches its playlists. A new playlist is added to the current list locally
        /// and rebound without fetching. A non-OK reply only stops the spinner.
        /// </summary>
        private async void DoAddFolderPlaylist(string newname, bool isFolder)
        {
            ScreenUtility.StartLoading(this);
            try
            {
                if (isFolder)
                {
                    IRestResponse<ResourceModel> response = await AndroidAPI.CallAddFolder(SelectedPlaylistResource, newname);
                    RunOnUiThread(() =>
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // Only Resource comes from the reply; the name and every permission
                            // flag are set locally.
                            ResourcesModel newfolder = new ResourcesModel()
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
                            GetPlaylistsUnderUserFolder(newfolder);
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                        }
                    });
                }
                else
                {
                    IRestResponse<TrackListModel> response = await AndroidAPI.CallAddPlaylistToFolder(SelectedPlaylistResource, newname);
                    RunOnUiThread(() =>
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            ResourcesModel newplaylist = new ResourcesModel()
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
                            // Changes the list the current adapter was built on; the rebind below
                            // then builds a new adapter over it and keeps the current title.
                            playlistResources.Add(newplaylist);

                            ResourceModel newresources = new ResourceModel();
                            newresources.Resources = playlistResources;

                            PlaylistLevel = "Playlist";

                            ScreenUtility.StopLoading();
                            BindUserPlaylistData(newresources, PlaylistLevel, UserListTitle.Text);
                        }
                        else
                        {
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
        /// <summary>
        /// Goes back one level: Folder returns to the tab list, Playlist reloads the folders of
        /// BackToResource, and Tab closes the picker. The button text set in BindUserPlaylistData
        /// matches this: Cancel at Tab, Back elsewhere.
        /// </summary>
        private void HandleCancelButtonEvent()
        {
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
                    UserPlaylistMenuView.Dismiss();
                    UserPlaylistMenuView.Dispose();
                }
            }
        }
        /// <summary>
        /// Compares the typed text with folderItem.PlaylistPassword on the device and runs the
        /// action only when they are equal. The Done key and Confirm behave the same way. The popup
        /// is a third of the screen plus 20dp high and sits 20dp above centre. Cancel and dismissal
        /// hide the keyboard through imm.
        /// </summary>
        private void ShowPlaylistForlderPasswordConfirm(ResourcesModel folderItem, Action action)
        {
            try
            {
                RelativeLayout MainLayout = FindViewById<RelativeLayout>(Resource.Id.MainActivityLayout);
                View PasswordPopView = LayoutInflater.From(this).Inflate(Resource.Layout.PromptPlaylistPassword, null);
                PopupWindow PasswordPopupWindow = new PopupWindow(PasswordPopView, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), (ScreenUtility.ScreenHeight / 3) + SELBERIOUtility.ConvertDPToPixels(20));
                PasswordPopupWindow.Focusable = true;
                PasswordPopupWindow.OutsideTouchable = false;

                TextView txtTitle = PasswordPopView.FindViewById<TextView>(Resource.Id.PopDialogTitle);
                txtTitle.Text = Messages.Prom_Password_Playlist;
                txtTitle.Gravity = GravityFlags.Center;
                
                TextView txtMessage = PasswordPopView.FindViewById<TextView>(Resource.Id.PopDialogMessage);
                txtMessage.Text = Messages.Prom_Password_Playlist_Message;
                txtMessage.Gravity = GravityFlags.Center;

                EditText txtPassword = PasswordPopView.FindViewById<EditText>(Resource.Id.PopDialogEdit);
                txtPassword.Hint = Messages.Prom_Password_Playlist;
                txtPassword.RequestFocus();
                txtPassword.EditorAction += (sender, args) => {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        args.Handled = true;
                        PasswordPopupWindow.Dismiss();
                        // The comparison is an ordinal string equality, so case and whitespace
                        // count.
                        if (folderItem.PlaylistPassword == txtPassword.Text)
                        {
                            action();
                        }
                        else
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_IncorrectPassword);
                        }

                    }
                };

                Button ActionButton = PasswordPopView.FindViewById<Button>(Resource.Id.ActionButton);
                ActionButton.Text = "Confirm";
                ActionButton.Click += (sender, args) => {
                    PasswordPopupWindow.Dismiss();
                    if (folderItem.PlaylistPassword == txtPassword.Text)
                    {
                        action();
                    }
                    else
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_IncorrectPassword);
                    }
                };
                Button EndButton = PasswordPopView.FindViewById<Button>(Resource.Id.EndButton);
                EndButton.Text = "Cancel";
                EndButton.Click += (sender, args) => {
                    imm.HideSoftInputFromWindow(PasswordPopupWindow.ContentView.WindowToken, HideSoftInputFlags.None);
                    txtPassword.ClearFocus();
                    PasswordPopupWindow.Dismiss();
                };
                //This will catch the case where it's cancelled by a tap outside of its confines.
                PasswordPopupWindow.DismissEvent += (c, d) =>
                {
                    imm.HideSoftInputFromWindow(PasswordPopupWindow.ContentView.WindowToken, HideSoftInputFlags.None);
                    txtPassword.ClearFocus();
                };

                // Falls back to the root view when the picker has no focused view.
                PasswordPopupWindow.ShowAtLocation(UserPlaylistMenuView.CurrentFocus ?? UserPlaylistMenuView.Window.DecorView.RootView, GravityFlags.Center, 0, -SELBERIOUtility.ConvertDPToPixels(20));
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Keeps only AddToList entries. A null or empty reply still gets an empty adapter, so the
        /// list clears. ContentType sets the click action, title, create-button text and cancel
        /// text. An unknown type binds the adapter with no click handler. It always ends the
        /// spinner.
        /// </summary>
        private void BindUserPlaylistData(ResourceModel response, string ContentType, string ContentTitle)
        {
            UserPlaylistMenuDataAdapter = null;
            if ((response != null) && (response.Resources != null) && (response.Resources.Count > 0))
            {
                List<ResourcesModel> res = response.Resources.Where(t => t.AddToList == true).ToList();
                if ((res != null) && (res.Count > 0))
                {
                    playlistResources = res;
                    UserPlaylistMenuDataAdapter = new UserPlaylistMenuAdapter(this, playlistResources, ContentType);
                }
                else
                {
                    playlistResources = new List<ResourcesModel>();
                    UserPlaylistMenuDataAdapter = new UserPlaylistMenuAdapter(this, playlistResources, ContentType);
                }
            }
            else
            {
                playlistResources = new List<ResourcesModel>();
                UserPlaylistMenuDataAdapter = new UserPlaylistMenuAdapter(this, playlistResources, ContentType);
            }
            if (ContentType == "Tab")
            {
                UserListTitle.Text = ContentTitle;
                UserListCreate.Text = "";
                UserListCreate.Visibility = ViewStates.Invisible;
                // At the Tab level a click opens that tab's folders, and the create button stays
                // hidden.
                UserPlaylistMenuDataAdapter.ItemClick += (object sender, UserPlaylistMenuAdapterClickEventArgs e) =>
                {
                    if ((e != null) && (e.ItemModel != null))
                    {
                        GetPlaylistFolderUnderTab(e.ItemModel);
                    }
                };
                UserListCancel.Text = "Cancel";
            }
            else if (ContentType == "Folder")
            {
                UserListTitle.Text = ContentTitle;
                UserListCreate.Text = "Create New Folder";
                UserListCreate.Visibility = ViewStates.Visible;
                UserPlaylistMenuDataAdapter.ItemClick += (object sender, UserPlaylistMenuAdapterClickEventArgs e) =>
                {
                    if ((e != null) && (e.ItemModel != null))
                    {
                        // Secured folders open only after a matching password.
                        if (e.ItemModel.SecuredPlaylist)
                        {
                            ShowPlaylistForlderPasswordConfirm(e.ItemModel, () =>
                            {
                               GetPlaylistsUnderUserFolder(e.ItemModel);
                            });
                        }
                        else
                        {
                            GetPlaylistsUnderUserFolder(e.ItemModel);
                        }

                    }
                };
                UserListCancel.Text = "Back";
            }
            else if (ContentType == "Playlist")
            {
                UserListTitle.Text = ContentTitle;
                UserListCreate.Text = "Create New Playlist";
                UserListCreate.Visibility = ViewStates.Visible;
                UserPlaylistMenuDataAdapter.ItemClick += (object sender, UserPlaylistMenuAdapterClickEventArgs e) =>
                {
                    if ((e != null) && (e.ItemModel != null))
                    {
                        // At the Playlist level a click sends the queued tracks to that playlist.
                        AddTracksToPlaylist(e.ItemModel);
                    }
                };
                UserListCancel.Text = "Back";
            }

            // Each rebind installs a new adapter and layout manager on the same RecyclerView.
            RecyclerView.LayoutManager recyclerUserListViewLayoutManager = new LinearLayoutManager(this);

            UserListMenu.SetAdapter(UserPlaylistMenuDataAdapter);
            UserListMenu.SetLayoutManager(recyclerUserListViewLayoutManager);
            UserListMenu.SetBackgroundColor(Color.Transparent);

            UserPlaylistMenuView.SetTitle("");
            UserPlaylistMenuView.SetMessage("");

            //This prevents the dialog from getting stuck in the screen and not disappearing
            UserPlaylistMenuView.SetCanceledOnTouchOutside(false);

            ScreenUtility.StopLoading();
        }
        /// <summary>
        /// Resets the picker to the tab level with no parent or back target, then fetches the root
        /// list from AndroidAPI.GetPlayList. A reply other than OK only stops the spinner.
        /// </summary>
        private async void GetUserPlaylistTabs()
        {
            BackToResource = null;
            SelectedPlaylistResource = "";
            PlaylistLevel = "Tab";
            ScreenUtility.StartLoading(this);
            IRestResponse<ResourceModel> response = await AndroidAPI.CallGetCurrentUserPlayList(AndroidAPI.GetPlayList);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                BindUserPlaylistData(response.Data, PlaylistLevel, "Playlist Tabs");
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }

        /// <summary>
        /// Records the tab as the back target and its trimmed resource as the parent, then lists
        /// the folders under it. The bind is sent to the UI thread.
        /// </summary>
        private async void GetPlaylistFolderUnderTab(ResourcesModel tab)
        {
            BackToResource = tab;
            SelectedPlaylistResource = tab.Resource.TrimEnd();
            PlaylistLevel = "Folder";
            ScreenUtility.StartLoading(this);
            IRestResponse<ResourceModel> response = await AndroidAPI.CallGetCurrentUserPlayList(tab.Resource.TrimEnd());

            RunOnUiThread(() =>
            {
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    BindUserPlaylistData(response.Data, PlaylistLevel, tab.Name);
                }
                else
                {
                    ScreenUtility.StopLoading();
                }
            });
        }
        /// <summary>
        /// Lists the playlists in a folder; BackToResource is left alone, so Back still returns to
        /// the folders of the same tab.
        /// </summary>
        private async void GetPlaylistsUnderUserFolder(ResourcesModel folder)
        {
            PlaylistLevel = "Playlist";
            SelectedPlaylistResource = folder.Resource.TrimEnd();
            ScreenUtility.StartLoading(this);
            try
            {
                IRestResponse<ResourceModel> response = await AndroidAPI.CallGetCurrentUserPlayList(folder.Resource.TrimEnd());
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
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

        /// <summary>
        /// Needs a named target and queued tracks; otherwise nothing happens and no spinner starts.
        /// The messages use the plural when more than one track is queued. The result alert closes
        /// the picker on both success and failure.
        /// </summary>
        private async void AddTracksToPlaylist(ResourcesModel resources)
        {
            string loadingMessage = "";
            string SuccessMessage = "";
            string FailureMessage = "";

            if ((resources != null) && (!string.IsNullOrEmpty(resources.Name)))
            {
                if ((TracksToBeAdded != null) && (TracksToBeAdded.Count > 0))
                {
                    if ((TracksToBeAdded != null) && (TracksToBeAdded.Count > 1))
                    {
                        loadingMessage = string.Format("Adding tracks to {0}...", resources.Name);
                        SuccessMessage = string.Format("Tracks successfully added to {0}.", resources.Name);
                        FailureMessage = string.Format("Failed to add tracks to {0}. Please try again.", resources.Name);
                    }
                    else
                    {
                        loadingMessage = string.Format("Adding track to {0}...", resources.Name);
                        SuccessMessage = string.Format("Track successfully added to {0}.", resources.Name);
                        FailureMessage = string.Format("Failed to add track to {0}. Please try again.", resources.Name);
                    }

                    //Add track to global
                    ScreenUtility.StartLoading(this, loadingMessage);

                    TrackListModel newTracklist = new TrackListModel()
                    {
                        Title = resources.Name,
                        Resource = resources.Resource,
                        Tracks = new List<Tracks>()
                    };

                    foreach (TrackViewModel TracksToAdd in TracksToBeAdded)
                    {
                        // Duplicates by album code, disc and track are dropped; two entries for
                        // disc 1 track 3 send one.
                        if (newTracklist.Tracks.Exists(p => p.AlbumCode == TracksToAdd.AlbumCode &&
                                                     p.Disc == TracksToAdd.Disc &&
                                                     p.Track == TracksToAdd.Track) == false)
                        {
                            // Add only new tracks to the list once
                            newTracklist.Tracks.Add(TracksToAdd);
                            // When the target playlist is the album currently playing, each new
                            // track is also appended to the live play list with the next Seq: 8
                            // items give Seq 9. This changes the queued TrackViewModel itself.
                            if ((AndroidGlobal.CurrentAlbumInfo != null) && (AndroidGlobal.CurrentAlbumInfo.Resource.Trim() == resources.Resource.Trim()) && (AndroidGlobal.CurrentPlayingList != null))
                            {
                                TracksToAdd.Seq = AndroidGlobal.CurrentPlayingList.Count + 1;
                                AndroidGlobal.CurrentPlayingList.Add(TracksToAdd);
                            }
                        }
                    }

                    // Sends the deduplicated list, under the target's title and resource, to the
                    // trimmed resource path.
                    IRestResponse updateResponse = await AndroidAPI.CallUpdatePlaylist(resources.Resource.TrimEnd(), newTracklist);
                    RunOnUiThread(() =>
                    {
                        ScreenUtility.StopLoading();
                        if (updateResponse.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            AlertUtility.Alert(this, "", SuccessMessage, () =>
                             {
                                 if (UserPlaylistMenuView != null)
                                 {
                                     UserPlaylistMenuView.Dismiss();
                                     UserPlaylistMenuView.Dispose();
                                 }
                             });
                        }
                        else
                        {
                            AlertUtility.Alert(this, "", FailureMessage, () =>
                            {
                                if (UserPlaylistMenuView != null)
                                {
                                    UserPlaylistMenuView.Dismiss();
                                    UserPlaylistMenuView.Dispose();
                                }
                            });
                        }
                    });

                }

            }
        }

        #endregion

        #region "OFFLINE"
        /// <summary>
        /// Hides the album ScrollView and shows a non-focusable popup the size of the ScrollView
        /// minus 30dp on each side. It also puts back the plain action bar background, without the
        /// scroll fade's alpha. The icon is capped at 120dp, and the OK button is shrunk to zero
        /// size so the popup has no button.
        /// </summary>
        private void ShowOfflineMode()
        {
            try
            {
                int iHeight = ScrollViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int iWidth = ScrollViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

                Drawable ActionBarBG;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    ActionBarBG = GetDrawable(Resource.Drawable.actionbar_background);
                }
                else
                {
                    ActionBarBG = Resources.GetDrawable(Resource.Drawable.actionbar_background);
                }
                SupportActionBar.SetBackgroundDrawable(ActionBarBG);

                // The title shows only when an album with an Id was loaded earlier.
                if (LoadedAlbum != null && !string.IsNullOrEmpty(LoadedAlbum.Id))
                {
                    LoadedAlbumTitle.Text = LoadedAlbum.Title;
                }
                ScrollViewContainer.Visibility = ViewStates.Invisible;

                RelativeLayout MainLayout = FindViewById<RelativeLayout>(Resource.Id.MainActivityLayout);
                View OfflineModePopView = LayoutInflater.From(this).Inflate(Resource.Layout.OfflinePopup, null);
                vwOffline = new PopupWindow(OfflineModePopView, iWidth, iHeight);
                vwOffline.Focusable = false;
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;

                TextView txtTitle = OfflineModePopView.FindViewById<TextView>(Resource.Id.PopDialogTitle);
                txtTitle.Text = Messages.OfflineMode_Messages[0];
                txtTitle.Gravity = GravityFlags.Center;

                TextView txtMessage = OfflineModePopView.FindViewById<TextView>(Resource.Id.PopDialog_Message);
                txtMessage.Text = Messages.OfflineMode_Messages[1];
                txtMessage.Gravity = GravityFlags.Center;

                int iIconWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                if (iIconWidth > SELBERIOUtility.ConvertDPToPixels(120)) { iIconWidth = SELBERIOUtility.ConvertDPToPixels(120); }


                FontIconDrawable offlineIcon = new FontIconDrawable(Android.App.Application.Context, char.ConvertFromUtf32(0XF1EB),
                                              AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);

                ImageView offlineModeIcon = OfflineModePopView.FindViewById<ImageView>(Resource.Id.MenuTrackImageView);
                offlineModeIcon.LayoutParameters.Height = iIconWidth;
                offlineModeIcon.SetImageDrawable(offlineIcon);

                // Hide the button of this popup window
                OfflineModePopView.FindViewById<Button>(Resource.Id.okbutton).LayoutParameters =
                                new LinearLayout.LayoutParams(0, 0);

                vwOffline.ShowAtLocation(MainLayout, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Makes the ScrollView visible again and removes the offline popup if one is showing;
        /// LoadAlbum calls this before each online fetch.
        /// </summary>
        private void HideOfflineMode()
        {
            ScrollViewContainer.Visibility = ViewStates.Visible;
            // This likely needs to be post on android
            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }
        #endregion

        #region"Player Integration"
        /// <summary>
        /// Shows the footer only when Globals.isShowPlayingFooter is set and the current track has
        /// a footer fragment and a stream URL; otherwise FooterLoaded is reset. The shared fragment
        /// is pointed at this page, added the first time and replaced after that. While the device
        /// is locked, no transaction runs, but FooterLoaded still becomes true.
        /// </summary>
        private void InitFooter()
        {
            try
            {


                if (Globals.isShowPlayingFooter)
                {
                    // If AudioItem is null then destroy
                    if ((AndroidGlobal.CurrentPlayingTrack != null) &&
                    (AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null))
                    {
                        if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                        {

                            viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                            viewFooter.activity = this;
                            AndroidGlobal.currentPlayingActivity = this;

                            if (FooterLoaded == false)
                            {
                                FooterLoaded = true;


                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    Android.Support.V4.App.FragmentTransaction fragmentTx = SupportFragmentManager.BeginTransaction();
                                    fragmentTx.Add(Resource.Id.FooterLayoutFragment, viewFooter);
                                    fragmentTx.Commit();
                                }

                            }
                            else
                            {
                                FooterLoaded = true;

                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    SupportFragmentManager.BeginTransaction().Replace(Resource.Id.FooterLayoutFragment, viewFooter).Commit();
                                }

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
                else
                {
                    FooterLoaded = false;
                }


            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }


        }

        /// <summary>
        /// With loop on, the footer and the highlighted row are refreshed for what plays next;
        /// otherwise the footer just shows the stopped icon.
        /// </summary>
        private void HandleMediaEnded(object sender, EventArgs e)
        {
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

        /// <summary>
        /// Rechecks the network and alerts only when it is down. In every case it shows the stopped
        /// icon and ends any spinner, such as the one started by a track tap.
        /// </summary>
        private void HandleErrorCatched(object sender, EventArgs e)
        {
            SELBERIOUtility.CheckNetwork(this);
            if (Globals.NetworkBroken)
            {
                AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);
            }

            // simulate IMedia's OMPlayerEnded event,
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }
            ScreenUtility.StopLoading();
        }

        /// <summary>
        /// Ends the spinner a track tap started, after refreshing the footer, the highlight and the
        /// play icon.
        /// </summary>
        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            InitFooter();

            SelectPlayingTrack();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
            ScreenUtility.StopLoading();
        }

        /// <summary>
        /// Same refresh as a prepared track, run whenever the service reports a play-state change.
        /// </summary>
        private void HandleMediaPlayingState(object sender, EventArgs e)
        {
            InitFooter();

            SelectPlayingTrack();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
            ScreenUtility.StopLoading();
        }

        #endregion
    }
}
