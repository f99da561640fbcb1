using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Webkit;
using Android.Widget;
using Newtonsoft.Json;
using Square.Picasso;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using ActionBar = Android.Support.V7.App.ActionBar;
using AlertDialog = Android.App.AlertDialog;
using static Android.Webkit.WebSettings;

namespace RalreLor.Droid
{

    /// <summary>
    /// Portrait-only activity with an empty label; the text shown in the toolbar comes from the
    /// custom title view inflated in InitActionBar, not from this attribute.
    /// </summary>
    [Activity(
        Label = "",
        Theme = "@style/NMLTheme.Login",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class OfflineAlbumPage : AppCompatActivity
    {
        #region "Variables"

        Toolbar NMLToolBar = null;
        /// <summary>
        /// Toolbar item with ID 1 added by SetupOptionMenu; OnOptionsItemSelected matches that ID
        /// to open the album menu dialog.
        /// </summary>
        IMenuItem OptionAlbum = null;
        /// <summary>
        /// Player footer fragment taken from AndroidGlobal.CurrentPlayingTrack by InitFooter; it
        /// stays null until a playing track with a footer view and a stream URL exists, so every
        /// use checks for null.
        /// </summary>
        FooterPlayerView viewFooter = null;
        SELBERIOMenuBar NMLMenuToolBar = null;

        /// <summary>
        /// False until an album with tracks has been shown. PrepareAlbum receives its negation, so
        /// the header is bound only on the first successful load, and HandleDeleteResponse sets it
        /// true before reloading so the header is not rebuilt.
        /// </summary>
        bool AlbumDataLoaded = false;
        /// <summary>
        /// Album returned by the offline store. It is assigned even when it has no tracks, so code
        /// reading it checks Id or Title before use.
        /// </summary>
        TrackListModel LoadedAlbum = null;
        /// <summary>
        /// Play list sorted by Seq; it becomes the global current list in PlaySelectedTrack and is
        /// the track list passed when the whole album is deleted.
        /// </summary>
        List<TrackViewModel> PlayingPlaylist = null;
        /// <summary>
        /// Rows exactly as the track ListView shows them, work header rows included; ListView
        /// positions index straight into this list.
        /// </summary>
        List<TrackViewModel> Trackgroups = null;
        AlbumTracksAdapter adapter = null;
        AlbumPagerAdapter AlbumInfoAdapter = null;

        /// <summary>
        /// Entries for the album menu dialog; rebuilt from scratch each time ShowAlbumPageRightMenu
        /// opens it.
        /// </summary>
        private List<MenuModel> PageRightMenuItems = null;
        AlbumPageRightMenuAdapter PageRightMenuAdapter = null;
        AlertDialog PageRightMenuView = null;

        /// <summary>
        /// Entries for the per-track menu dialog; rebuilt each time ShowTrackListMenu opens it.
        /// </summary>
        private List<MenuModel> TrackRightMenuItems = null;
        AlbumPageRightMenuAdapter TrackRightMenuAdapter = null;
        AlertDialog TrackRightMenuView = null;

        ScrollView ScrollViewContainer = null;
        ListView LoadedAlbumTracksView = null;
        LinearLayout AlbumHeaderView = null;
        TextView LoadedAlbumTitle = null;
        ViewPager LoadedAlbumInfoView = null;
        ImageView LoadedAlbumCover = null;
        WebView LoadedAlbumMeta = null;
        TabLayout LoadedAlbumInfoPageControl = null;
        /// <summary>
        /// Cover and metadata views handed to AlbumPagerAdapter as pages 0 and 1, in that order.
        /// </summary>
        List<View> LoadedAlbumInfoSubViews = null;

        /// <summary>
        /// Action bar height in pixels read from the theme; used for the toolbar height, the title
        /// view height and the header layout.
        /// </summary>
        int nActionBarHeight = 0;
        /// <summary>
        /// Remembers whether the footer fragment has been placed, so InitFooter uses Add the first
        /// time and Replace afterwards.
        /// </summary>
        bool FooterLoaded = false;
        /// <summary>
        /// Keeps the media service handlers from being subscribed twice: OnResume sets it after
        /// subscribing and OnStop clears it after unsubscribing.
        /// </summary>
        bool EventHanlderLoaded = false;
        /// <summary>
        /// Track to start once the album loads; read from the intent extras and cleared by
        /// PlaySelectedTrack when it starts playback directly.
        /// </summary>
        public TrackViewModel AutoPlayTrack { get; set; }
        /// <summary>
        /// Set true only for non-free users in OnCreateOptionsMenu; it gates the album menu and is
        /// passed to the track adapter.
        /// </summary>
        public bool HavePermission { get; set; }
        public string CatalogueID { get; set; }
        /// <summary>
        /// True while the header pager shows the metadata page; the toolbar title is hidden at the
        /// top of the page while this is set.
        /// </summary>
        public bool AlbumMetadataIsVisible;
        /// <summary>
        /// True whenever the outer scroll view is away from Y 0; written by the scroll handler and
        /// read by the title visibility rule.
        /// </summary>
        bool AlbumPageScrolledDown = false;

        /// <summary>
        /// Tracks the open track menu acts on: copies of a work's child tracks, or the single
        /// selected row.
        /// </summary>
        List<TrackViewModel> ActionToAlbumTracks = null;

        /// <summary>
        /// Bottom edge in pixels of the highlighted playing row; ResizeAlbumTracks scrolls there
        /// after layout, and 0 means scroll to the top.
        /// </summary>
        int itemTempScroll = 0;
        /// <summary>
        /// Popup shown over the page when the album has no tracks; HideEmptyList dismisses it and
        /// sets this back to null.
        /// </summary>
        Android.Widget.PopupWindow vwEmpty = null;
        #endregion

        #region "Overriden Event Functions"
        /// <summary>
        /// Order matters: the layout must be set before any FindViewById, the extras must be read
        /// before LoadAlbum uses CatalogueID, and InitActionBar must run before SetupControls,
        /// which may set the SupportActionBar background. Exceptions are only logged, so a failure
        /// leaves the page partly built.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                ScreenUtility.HandleCutOffMode(this, savedInstanceState);
                SetContentView(Resource.Layout.AlbumPage);
                // Pushes this page name onto the navigation stack that GoBackToPrevious later
                // reads and pops.
                NavigationUtility.AddNewPage("OfflineAlbumPage");
                GetExtraValues();
                ScreenUtility.SetTopOffset();
                InitMenuToolBar();
                InitActionBar();
                SetupControls();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Stores this page name, the active menu, the catalogue ID and any auto-play track in user
        /// defaults as JSON strings, then refreshes the menu bar and footer.
        /// </summary>
        protected override void OnStart()
        {
            try
            {
                base.OnStart();
                Globals.LastViewController = "OfflineAlbumPage";
                AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("OfflineAlbumPage"));
                AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.LastActiveMenu));
                AndroidUserDefaultSetting.SetUserDefault("LastCatalogueID", JsonConvert.SerializeObject(CatalogueID));
                // The auto-play track is written only when it has an album code; otherwise any
                // earlier stored value is left untouched.
                if (AutoPlayTrack != null && !string.IsNullOrEmpty(AutoPlayTrack.AlbumCode))
                {
                    AndroidUserDefaultSetting.SetUserDefault("LastAutoPlayTrack", JsonConvert.SerializeObject(AutoPlayTrack));
                }
                NMLMenuToolBar.InitMenuBar();
                InitFooter();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Home goes back through GoBackToPrevious; item 1 is the icon added in SetupOptionMenu and
        /// opens the album menu only when HavePermission is set. The base result is returned in
        /// every case.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                GoBackToPrevious();
            }
            else if (item.ItemId == 1)
            {
                if (HavePermission)
                {
                    ShowAlbumPageRightMenu();
                }
            }
            return base.OnOptionsItemSelected(item);
        }
        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }
        /// <summary>
        /// Free users get no option icon and HavePermission stays false, so the album menu cannot
        /// open for them.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (!Globals.IsFreeUser)
            {
                HavePermission = true;
                SetupOptionMenu(menu);
            }
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Each time the window gains or loses focus, the footer's album info and play icon are
        /// refreshed from the global playing state.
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
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// When the device is not locked, the four media handlers are removed and the flag cleared
        /// so OnResume subscribes them again. When it is locked, the handlers stay attached and a
        /// lock screen notification is built instead, through the compat builder on SDK 20 and
        /// below.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            if (!ScreenUtility.isDeviceLocked(this))
            {
                App.Current.QUATELORMediaService.MediaEnded -= HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared -= HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched -= HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState -= HandleMediaPlayingState;
                EventHanlderLoaded = false;
            }
            else
            {
                if ((int)Build.VERSION.SdkInt <= 20)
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
        /// Runs on every return to the page: subscribes handlers if OnStop removed them, reloads
        /// the album from offline storage, then re-highlights the playing row and restores the
        /// footer.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (!EventHanlderLoaded)
            {
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;
                EventHanlderLoaded = true;
            }
            // LoadAlbum returns at its first await, so the two calls below run against the
            // previous Trackgroups; on the first resume Trackgroups is still null and
            // SelectPlayingTrack does nothing.
            LoadAlbum();
            SelectPlayingTrack();
            InitFooter();
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Adds the option item with ID 1. With visible false a blank glyph is used, so the item
        /// keeps its place without a visible icon. Size is 24 times the integer screen density,
        /// e.g. density 3 gives 72 pixels, or 48 when the density is not known yet.
        /// </summary>
        void SetupOptionMenu(IMenu menu, bool visible = true)
        {
            var settingIcon = visible ? new FontIconDrawable(Android.App.Application.Context, '\uF39B'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular) : new FontIconDrawable(Android.App.Application.Context, " ", AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            if (ScreenUtility.ScreenDensity > 0)
            {
                settingIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                //In case the screen density is not initialised yet
                settingIcon.size = 48;
            }
            // Group 0, item ID 1, order 0, empty title; ID 1 is what OnOptionsItemSelected checks.
            OptionAlbum = menu.Add(0, 1, 0, "");
            OptionAlbum.SetIcon(settingIcon);
            OptionAlbum.SetShowAsAction(ShowAsAction.Always);
        }
        /// <summary>
        /// Both extras are JSON strings: CatalogueID is a serialized string and AutoPlayTrack a
        /// serialized TrackViewModel. A missing or empty extra gives an empty CatalogueID, which
        /// sends LoadAlbum down its not-found alert path, and a null AutoPlayTrack, which makes
        /// PrepareAlbum only highlight.
        /// </summary>
        void GetExtraValues()
        {
            string CatalogueIDStr = "";
            CatalogueIDStr = this.Intent.GetStringExtra("CatalogueID");
            if (!string.IsNullOrEmpty(CatalogueIDStr))
            {
                CatalogueID = JsonConvert.DeserializeObject<string>(CatalogueIDStr);
            }
            else
            {
                CatalogueID = "";
            }

            string AutoPlayTrackStr = "";
            AutoPlayTrackStr = this.Intent.GetStringExtra("AutoPlayTrack");
            if (!string.IsNullOrEmpty(AutoPlayTrackStr))
            {
                AutoPlayTrack = JsonConvert.DeserializeObject<TrackViewModel>(AutoPlayTrackStr);
            }
            else
            {
                AutoPlayTrack = null;
            }
        }
        /// <summary>
        /// Builds the menu bar inside mainLayout; OnStart calls InitMenuBar again on this same
        /// instance.
        /// </summary>
        private void InitMenuToolBar()
        {
            var mainLayout = FindViewById<LinearLayout>(Resource.Id.mainLayout);
            NMLMenuToolBar = new SELBERIOMenuBar(this, mainLayout);
            NMLMenuToolBar.InitMenuBar();
        }
        /// <summary>
        /// Builds the back icon with the same density sizing as the option icon, sets the toolbar
        /// height, makes the toolbar the action bar, and installs a centred custom title view.
        /// </summary>
        private void InitActionBar()
        {
            var backIcon = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            if (ScreenUtility.ScreenDensity > 0)
            {
                backIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                //In case the screen density is not initialised yet
                backIcon.size = 48;
            };

            //Get action bar height for android design prior lolipop
            TypedArray actionBarRef = Theme.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ActionBarSize });
            // GetDimension returns pixels; 0 is the fallback when the theme has no action bar
            // size.
            nActionBarHeight = (int)actionBarRef.GetDimension(0, 0); ;
            // The typed array must be recycled once read so its backing storage can be reused.
            actionBarRef.Recycle();

            NMLToolBar = FindViewById<Toolbar>(Resource.Id.my_toolbar);
            NMLToolBar.ContentInsetStartWithNavigation = 0;
            NMLToolBar.ContentInsetEndWithActions = 0;
            NMLToolBar.SetTitleMargin(0, 0, 0, 0);
            // Above SDK 18 the toolbar is made taller by the status bar height so its content sits
            // below the status bar; on 18 and below it is only the action bar height.
            NMLToolBar.LayoutParameters.Height = (nActionBarHeight + ((int)Build.VERSION.SdkInt <= 18 ? 0 : ScreenUtility.StatusBarHeight));

            SetSupportActionBar(NMLToolBar); // Setting the ToolBar as the ActionBar
            SupportActionBar.SetDisplayHomeAsUpEnabled(true); // Add back button
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(backIcon);
            // The title view starts empty; BindAlbumInfo and the scroll handler fill or clear it
            // later.
            View cView = LayoutInflater.From(this).Inflate(Resource.Layout.AlbumCustomTitle, null);
            LoadedAlbumTitle = cView.FindViewById<TextView>(Resource.Id.albumName);
            LoadedAlbumTitle.Text = "";
            // The top margin equals the extra toolbar height added above, keeping the title
            // centred within the action bar part of the toolbar.
            ActionBar.LayoutParams layoutParams = new ActionBar.LayoutParams(GravityFlags.Center)
            {
                Height = nActionBarHeight,
                TopMargin = (int)Build.VERSION.SdkInt <= 18 ? 0 : ScreenUtility.StatusBarHeight
            };
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(cView, layoutParams);
        }
        /// <summary>
        /// Finds and wires the page views. The loading indicator started here is stopped later by
        /// PrepareAlbum, ResizeAlbumTracks, the media handlers or an error path.
        /// </summary>
        void SetupControls()
        {
            AlbumDataLoaded = false;
            ScreenUtility.StartLoading(this, "Loading Album...");

            LoadedAlbumTracksView = FindViewById<ListView>(Resource.Id.LoadAlbumTracks);
            // Not focusable, so the list does not take focus away from the outer ScrollView.
            LoadedAlbumTracksView.Focusable = false;

            ScrollViewContainer = FindViewById<ScrollView>(Resource.Id.AlbumPageScrollView);
            ScrollViewContainer.SmoothScrollTo(0, 0);
            // From SDK 23 the scroll listener fades the action bar background as the page scrolls;
            // below that the ScrollChange event is not available, so a fixed background at alpha
            // 200 of 255 is set once instead.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                ScrollViewContainer.ScrollChange += AlbumPageScrollView_ScrollChange;
            }
            else
            {
                Drawable drawable;
                // Context.GetDrawable exists from SDK 21; older versions go through
                // Resources.GetDrawable.
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    drawable = GetDrawable(Resource.Drawable.nml_bg_overshadow_left);
                }
                else
                {
                    drawable = BaseContext.Resources.GetDrawable(Resource.Drawable.nml_bg_overshadow_left);
                }
                drawable.Alpha = 200;
                SupportActionBar.SetBackgroundDrawable(drawable);
            }

            AlbumHeaderView = FindViewById<LinearLayout>(Resource.Id.AlbumHeaderLayout);

            LoadedAlbumInfoView = FindViewById<ViewPager>(Resource.Id.LoadAlbuminfoContainer);
            LoadedAlbumInfoPageControl = FindViewById<TabLayout>(Resource.Id.LoadedAlbumInfoPageControl);

            LoadedAlbumMeta = FindViewById<WebView>(Resource.Id.LoadedAlbumMetaData);
            // The WebView's listener receives the outer ScrollView, and the ScrollView's listener
            // set below receives the WebView, so each can react to touches on the other.
            LoadedAlbumMeta.SetOnTouchListener(new OfflineAlbumChildScrollTouchListener(LoadedAlbumMeta, ScrollViewContainer));
            // Tapping either the metadata page or the cover flips the header pager between its two
            // pages.
            LoadedAlbumMeta.Click += (object sender, EventArgs e) =>
            {
                UpdateHorizontalScroll();
            };

            LoadedAlbumCover = FindViewById<ImageView>(Resource.Id.LoadedAlbumCover);
            LoadedAlbumCover.Click += (object sender, EventArgs e) =>
            {
                UpdateHorizontalScroll();
            };

            ScrollViewContainer.SetOnTouchListener(new OfflineAlbumParentScrollTouchListener(LoadedAlbumMeta));
            LoadedAlbumInfoView.AddOnPageChangeListener(new OfflineAlbumInfoPageChangeListener(this));

            // Must run after the views above are found, since it sizes them and collects the cover
            // and metadata views as pager pages.
            SetAlbumArtworkLayout();
        }
        /// <summary>
        /// Sizes the header. The pager is a square of screen width minus 40 dp, with its height
        /// capped at 400 dp, and the header adds status bar, action bar and a 20 dp tab strip to
        /// that height. Example with 40 dp = 80 px on a 1080 px screen: width 1000, height capped
        /// at 800 (400 dp), and with a 50 px status bar, 112 px action bar and 40 px tab strip the
        /// header is 1002 px tall.
        /// </summary>
        void SetAlbumArtworkLayout()
        {
            try
            {
                var headerImageWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(40);
                var headerImageHeight = headerImageWidth;
                var headerPageIndexHeight = SELBERIOUtility.ConvertDPToPixels(20);

                TypedArray actionBarRef = Theme.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.ActionBarSize });
                nActionBarHeight = (int)actionBarRef.GetDimension(0, 0); ;
                actionBarRef.Recycle();

                if (headerImageHeight > SELBERIOUtility.ConvertDPToPixels(400))
                {
                    headerImageHeight = SELBERIOUtility.ConvertDPToPixels(400);
                }

                headerImageHeight = headerImageHeight + ScreenUtility.StatusBarHeight + nActionBarHeight + headerPageIndexHeight;
                AlbumHeaderView.LayoutParameters.Width = ScreenUtility.ScreenWidth;
                AlbumHeaderView.LayoutParameters.Height = headerImageHeight;

                LoadedAlbumInfoPageControl.LayoutParameters.Width = headerImageWidth;
                LoadedAlbumInfoPageControl.LayoutParameters.Height = headerPageIndexHeight;
                LoadedAlbumInfoPageControl.SetPadding(0, 0, 0, 0);

                // The pager height subtracts the same three amounts just added to the header,
                // giving back the capped square side; its top margin places it below the status
                // and action bars.
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(headerImageWidth, headerImageHeight - (ScreenUtility.StatusBarHeight + nActionBarHeight + headerPageIndexHeight))
                {
                    TopMargin = nActionBarHeight + ScreenUtility.StatusBarHeight
                };
                LoadedAlbumInfoView.LayoutParameters = layoutParams;

                // Page order matters: BindAlbumInfoSubViews reads position 0 as an ImageView and
                // position 1 as a WebView.
                LoadedAlbumInfoSubViews = new List<View>();
                LoadedAlbumInfoSubViews.Add(LoadedAlbumCover);
                LoadedAlbumInfoSubViews.Add(LoadedAlbumMeta);

                return;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return;
            }
        }
        /// <summary>
        /// Reads the album for CatalogueID from downloaded content and applies the result on the UI
        /// thread. An album with tracks goes to PrepareAlbum, an album without tracks shows the
        /// empty popup, and a null result or one with no Id shows an alert that navigates back. An
        /// empty CatalogueID takes that same alert path without any read.
        /// </summary>
        async void LoadAlbum()
        {
            try
            {
                // Clears any earlier empty popup so a reload, such as the one after deleting
                // tracks, starts from the normal view.
                HideEmptyList();
                if (!string.IsNullOrEmpty(CatalogueID))
                {
                    ScreenUtility.StartLoading(this, "Loading Album...");
                    var response = await AndroidDownloadHelper.GetAlbumFromOfflineContent(CatalogueID);
                    this.RunOnUiThread(() =>
                    {
                        if (response != null && !string.IsNullOrEmpty(response.Id))
                        {
                            if (response.Tracks != null && response.Tracks.Count > 0)
                            {
                                LoadedAlbum = new TrackListModel();
                                LoadedAlbum = response;
                                AlbumUtility.SetupAlbumCategory(LoadedAlbum);
                                // The header is bound only while no album has been shown yet;
                                // later reloads refresh only the track rows.
                                PrepareAlbum(!AlbumDataLoaded);
                                AlbumDataLoaded = true;
                            }
                            else
                            {
                                LoadedAlbum = new TrackListModel();
                                LoadedAlbum = response;
                                // Cleared so that, if tracks reappear on a later load,
                                // PrepareAlbum binds the header again.
                                AlbumDataLoaded = false;
                                ShowEmptyList();
                                ScreenUtility.StopLoading();
                            }
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                            AlertUtility.Alert(this, Messages.Gen_title, Messages.Album_NoAlbumInfoFound, () =>
                            {
                                GoBackToPrevious();
                            });
                        }
                    });
                }
                else
                {
                    ScreenUtility.StopLoading();
                    AlertUtility.Alert(this, Messages.Gen_title, Messages.Album_NoAlbumInfoFound, () =>
                    {
                        GoBackToPrevious();
                    });
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// With an auto-play track, finds the non-header row matching its album code, album title,
        /// disc, track, Seq and title, and plays it when it has a title, album code, audio resource
        /// and positive disc and track numbers. Without one, the playing row is highlighted and
        /// loading stops. Any exception is logged and stops the loading indicator.
        /// </summary>
        void PrepareAlbum(bool initSetup = false)
        {
            try
            {
                if (initSetup)
                {
                    BindAlbumInfo();
                }
                BindAlbumTracks();
                if (AutoPlayTrack != null && !string.IsNullOrEmpty(AutoPlayTrack.AlbumCode))
                {
                    var AutoPlayTracks = Trackgroups.Where(t => t.AlbumCode == AutoPlayTrack.AlbumCode && t.AlbumTitle == AutoPlayTrack.AlbumTitle && t.Disc == AutoPlayTrack.Disc && t.Track == AutoPlayTrack.Track && t.Seq == AutoPlayTrack.Seq && t.Title == AutoPlayTrack.Title && t.DisplayAsWork == false).FirstOrDefault();
                    if (AutoPlayTracks != null && !string.IsNullOrEmpty(AutoPlayTracks.Title) && !string.IsNullOrEmpty(AutoPlayTracks.AlbumCode) && !string.IsNullOrEmpty(AutoPlayTracks.Audio.Resource) && !string.IsNullOrEmpty(AutoPlayTracks.AlbumTitle) && AutoPlayTracks.Disc > 0 && AutoPlayTracks.Track > 0)
                    {
                        // Loading stays on until the media service reports the track prepared or
                        // the posted ResizeAlbumTracks finishes.
                        ScreenUtility.StartLoading(this);
                        PlaySelectedTrack(AutoPlayTracks);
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
        void BindAlbumInfo()
        {
            if (LoadedAlbum != null && !string.IsNullOrEmpty(LoadedAlbum.Id))
            {
                LoadedAlbumTitle.Text = LoadedAlbum.Title;

                var ArtworkURL = "";
                if (!string.IsNullOrEmpty(LoadedAlbum.Artwork.Resource))
                {
                    if (File.Exists(LoadedAlbum.Artwork.Resource))
                    {
                        ArtworkURL = LoadedAlbum.Artwork.Resource;
                    }
                    else
                    {
                        ArtworkURL = "drawable://" + Resource.Drawable.albumplaceholder.ToString();
                    }
                }
                else
                {
                    ArtworkURL = "drawable://" + Resource.Drawable.albumplaceholder.ToString();
                }

                Bitmap blurreBitmap = BitmapUtility.BlurImage(this, BitmapFactory.DecodeFile(ArtworkURL), 24);
                if (blurreBitmap != null)
                {
                    AlbumHeaderView.Background = new BitmapDrawable(this.Resources, blurreBitmap)
                    {
                        Alpha = 96
                    };
                }
                else
                {
                    AlbumHeaderView.SetBackgroundColor(AndroidColors.SELBERIOColorOvershadow);
                }

                // The pager adapter receives the cover and metadata views collected in
                // SetAlbumArtworkLayout together with the album.
                AlbumInfoAdapter = new AlbumPagerAdapter(this, LoadedAlbumInfoSubViews, LoadedAlbum);
                LoadedAlbumInfoView.Adapter = AlbumInfoAdapter;

                BindAlbumInfoSubViews();
            }
            else
            {
                AlbumInfoAdapter = null;
                AlbumHeaderView.SetBackgroundColor(AndroidColors.SELBERIOColorOvershadow);
                LoadedAlbumTitle.Text = "";
                LoadedAlbumInfoView.Adapter = null;
            }
        }
        /// <summary>
        /// Links the tab strip to the pager and re-reads the cover and metadata views from the
        /// adapter, so later code holds the views at positions 0 and 1. Nothing happens when the
        /// adapter is missing or has no pages.
        /// </summary>
        void BindAlbumInfoSubViews()
        {
            if (AlbumInfoAdapter != null && AlbumInfoAdapter.Count > 0)
            {
                // The second argument makes the tab strip refresh itself when the adapter's data
                // changes.
                LoadedAlbumInfoPageControl.SetupWithViewPager(LoadedAlbumInfoView, true);
                LoadedAlbumCover = (ImageView)AlbumInfoAdapter.GetItemFromPosition(0);
                LoadedAlbumMeta = (WebView)AlbumInfoAdapter.GetItemFromPosition(1);
                LoadedAlbumMeta.RequestLayout();
            }
        }
        /// <summary>
        /// Builds the displayed rows, work headers included, and the Seq-ordered play list from the
        /// same album, then binds a new adapter. Its height is fixed afterwards by the posted
        /// ResizeAlbumTracks.
        /// </summary>
        void BindAlbumTracks()
        {
            Trackgroups = AlbumUtility.GetTrackListWithGroups(LoadedAlbum, true);
            PlayingPlaylist = AlbumUtility.GetPlayList(LoadedAlbum, true).OrderBy(t => t.Seq).ToList();
            adapter = new AlbumTracksAdapter(this, Trackgroups, HavePermission, true);
            LoadedAlbumTracksView.Adapter = adapter;
            // Posting defers the resize until the list has been attached and laid out; that method
            // also ends the loading indicator.
            LoadedAlbumTracksView.Post(() => ResizeAlbumTracks());
            // Removing before adding keeps exactly one click handler across the repeated reloads
            // from OnResume.
            LoadedAlbumTracksView.ItemClick -= LoadedAlbumTracksView_ItemClick;
            LoadedAlbumTracksView.ItemClick += LoadedAlbumTracksView_ItemClick;
        }
        /// <summary>
        /// Free users get a preview alert. Tapping a work header re-issues the click on the next
        /// row, so this handler runs again for the first track after the header; a plain track
        /// plays as a new track without opening the player page.
        /// </summary>
        void LoadedAlbumTracksView_ItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            if (Globals.IsFreeUser)
            {
                AlertUtility.Alert(this, Messages.Gen_PreviewNML_Title, Messages.Gen_PreviewNML_CannotPlay, false);
            }
            else
            {
                ScreenUtility.StartLoading(this);
                var selectedTrack = Trackgroups[args.Position];
                if (selectedTrack.DisplayAsWork)
                {
                    selectedTrack = Trackgroups[args.Position + 1];
                    LoadedAlbumTracksView.PerformItemClick(LoadedAlbumTracksView, args.Position + 1, args.Id + 1);
                }
                else
                {
                    PlaySelectedTrack(selectedTrack, true, false);
                }
            }
        }
        /// <summary>
        /// Gives the ListView an explicit height equal to the sum of its row heights, so every row
        /// sits inside the outer ScrollView. Plain tracks and single-track works count 42 dp, works
        /// with more than one track 63 dp. Example at 2 px per dp: 2 multi-track works and 10
        /// tracks give 2×126 + 10×84 = 1092 px.
        /// </summary>
        void ResizeAlbumTracks()
        {
            var totalHeight = 0;
            var TrackItemHeight = SELBERIOUtility.ConvertDPToPixels(42);
            var TrackGroupItemHeight = SELBERIOUtility.ConvertDPToPixels(63);

            LoadedAlbumTracksView.RefreshDrawableState();
            LoadedAlbumTracksView.RequestLayout();

            // With no rows the height is left as it was, but the relayout and the posted scroll
            // below still run.
            if (Trackgroups != null && Trackgroups.Count > 0)
            {
                var oneSongWorks = Trackgroups.Where(tg => tg.DisplayAsWork == true && tg.NoOfTracks == 1).ToList();
                if (oneSongWorks != null && oneSongWorks.Count > 0)
                {
                    totalHeight = totalHeight + (oneSongWorks.Count * TrackItemHeight);
                }

                var WorksWithGroup = Trackgroups.Where(tg => tg.DisplayAsWork == true && tg.NoOfTracks > 1).ToList();
                if (WorksWithGroup != null && WorksWithGroup.Count > 0)
                {
                    totalHeight = totalHeight + (WorksWithGroup.Count * TrackGroupItemHeight);
                }

                var tracks = Trackgroups.Where(tg => tg.DisplayAsWork == false).ToList();
                if (tracks != null && tracks.Count > 0)
                {
                    totalHeight = totalHeight + (tracks.Count * TrackItemHeight);
                }

                LoadedAlbumTracksView.LayoutParameters.Height = totalHeight;
            }
            // RequestApplyInsets exists only from SDK 20.
            if ((int)Build.VERSION.SdkInt >= 20)
            {
                LoadedAlbumTracksView.RequestApplyInsets();
            }
            LoadedAlbumTracksView.Invalidate();
            LoadedAlbumTracksView.RequestLayout();

            if ((int)Build.VERSION.SdkInt >= 20)
            {
                ScrollViewContainer.RequestApplyInsets();
            }
            ScrollViewContainer.ComputeScroll();
            ScrollViewContainer.Invalidate();
            ScrollViewContainer.RequestLayout();

            // Posted so it runs after the relayout requested above. SelectPlayingTrack runs first
            // because, on the UI thread, its RunOnUiThread work executes at once and sets
            // itemTempScroll; the page then scrolls to that row's bottom or to the top, and
            // loading stops.
            ScrollViewContainer.Post(() =>
            {
                SelectPlayingTrack();
                if (itemTempScroll > 0)
                {
                    ScrollViewContainer.SmoothScrollTo(0, itemTempScroll);
                }
                else
                {
                    ScrollViewContainer.SmoothScrollTo(0, 0);
                }
                ScreenUtility.StopLoading();
            });
        }
        /// <summary>
        /// Opens a full-screen dialog showing album artwork, title and composers above two entries
        /// from OfflineAlbum_MenuList. Taps go to DoPageMenuAction, which acts only on entries
        /// named exactly cancel or containing delete, compared in lowercase.
        /// </summary>
        void ShowAlbumPageRightMenu()
        {
            if (PageRightMenuItems != null && PageRightMenuItems.Count > 0)
            {
                PageRightMenuItems = null;
            }
            PageRightMenuItems = new List<MenuModel>();

            var id = 1;
            PageRightMenuItems.Add(new MenuModel { MenuID = id, MenuName = Messages.OfflineAlbum_MenuList[0], MenuIcon = '\uF2ED' });
            id++;
            PageRightMenuItems.Add(new MenuModel { MenuID = id, MenuName = Messages.OfflineAlbum_MenuList[1], MenuIcon = '\uF009' });

            PageRightMenuAdapter = new AlbumPageRightMenuAdapter(this, PageRightMenuItems);
            PageRightMenuAdapter.ItemClick += (object sender, AlbumPageRightMenuAdapterClickEventArgs args) =>
            {
                DoPageMenuAction(args);
            };

            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("");
            builder.SetMessage("");
            // The dialog is created before the IsFinishing check but shown only while the activity
            // is still alive.
            PageRightMenuView = builder.Create();
            if (IsFinishing)
            {
                return;
            }

            // The window content is replaced with the grid layout after Show, once the dialog's
            // window exists; the views below are looked up in that new content.
            PageRightMenuView.Show();
            Window window = PageRightMenuView.Window;
            window.SetContentView(Resource.Layout.girdview);
            window.Attributes.WindowAnimations = Resource.Style.triggerActivityDialogAnim;
            Drawable drawable;
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                drawable = GetDrawable(Resource.Color.nmlc_darkgrey_alpha);
            }
            else
            {
                drawable = this.Resources.GetDrawable(Resource.Color.nmlc_darkgrey_alpha);
            }
            window.SetBackgroundDrawable(drawable);
            window.SetDimAmount(0.8f);
            window.AddFlags(WindowManagerFlags.DimBehind);
            // The dialog fills the whole screen, with content behind it dimmed at 0.8.
            window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            var headerLine1 = window.FindViewById<TextView>(Resource.Id.textView1);
            headerLine1.Text = LoadedAlbum.Title;
            headerLine1.Gravity = GravityFlags.Center;

            var headerLine2 = window.FindViewById<TextView>(Resource.Id.textView2);
            headerLine2.Text = AlbumUtility.GetAlbumComposers(LoadedAlbum, AlbumUtility.ComposerPersonTypes.Composer);
            headerLine2.Gravity = GravityFlags.Center;

            // Artwork height from a width of screen minus 60 dp: above 400 dp it is capped at 400
            // dp, otherwise above 200 dp it becomes 200 dp, otherwise it keeps the width. Example:
            // 450 dp wide gives 400 dp, 300 dp wide gives 200 dp, 180 dp wide keeps 180 dp.
            var maxHeaderNavLayoutWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60); //(2 * 30)
            var maxHeaderNavLayoutheight = maxHeaderNavLayoutWidth;
            if (maxHeaderNavLayoutWidth > SELBERIOUtility.ConvertDPToPixels(400))
            {
                maxHeaderNavLayoutheight = SELBERIOUtility.ConvertDPToPixels(400);
            }
            else if (maxHeaderNavLayoutWidth > SELBERIOUtility.ConvertDPToPixels(200))
            {
                maxHeaderNavLayoutheight = SELBERIOUtility.ConvertDPToPixels(200);
            }

            var ArtworkURL = "";
            if (!string.IsNullOrEmpty(LoadedAlbum.Artwork.Resource))
            {
                if (File.Exists(LoadedAlbum.Artwork.Resource))
                {
                    ArtworkURL = LoadedAlbum.Artwork.Resource;
                }
                else
                {
                    ArtworkURL = "drawable://" + Resource.Drawable.albumplaceholder.ToString();
                }
            }
            else
            {
                ArtworkURL = "drawable://" + Resource.Drawable.albumplaceholder.ToString();
            }

            var AlbumArtworkImageView = window.FindViewById<ImageView>(Resource.Id.headerLayoutArtwork);
            AlbumArtworkImageView.LayoutParameters.Height = maxHeaderNavLayoutheight;
            AlbumArtworkImageView.SetImageBitmap(BitmapFactory.DecodeFile(ArtworkURL));

            var recyclerView = window.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            var recyclerLayoutManager = new LinearLayoutManager(this);
            recyclerView.SetAdapter(PageRightMenuAdapter);
            recyclerView.SetLayoutManager(recyclerLayoutManager);
            recyclerView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            PageRightMenuView.SetTitle("");
            PageRightMenuView.SetMessage("");
            // Only a menu tap closes the dialog; touching outside it does not.
            PageRightMenuView.SetCanceledOnTouchOutside(false);
        }
        /// <summary>
        /// Matches the tapped entry by lowercase name: exactly cancel only closes the dialog, and
        /// any name containing delete closes it and then asks for confirmation before deleting the
        /// album. Other names do nothing, leaving the dialog open.
        /// </summary>
        void DoPageMenuAction(AlbumPageRightMenuAdapterClickEventArgs args)
        {
            if (args != null && PageRightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower() == "cancel")
            {
                PageRightMenuView.Dismiss();
                PageRightMenuView.Dispose();
            }
            else if (args != null && PageRightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower().Contains("delete"))
            {
                PageRightMenuView.Dismiss();
                PageRightMenuView.Dispose();
                if (LoadedAlbum != null)
                {
                    ToDeleteAlbum();
                }
            }
        }
        /// <summary>
        /// For a work row with child tracks, the menu targets copies of every child track;
        /// otherwise it targets the row itself. When more than one track is targeted, the delete
        /// label has an s appended. The header shows the work title for multi-track works and the
        /// track title otherwise.
        /// </summary>
        public void ShowTrackListMenu(TrackViewModel itemSelected)
        {
            ActionToAlbumTracks = null;
            if (itemSelected.DisplayAsWork == true && itemSelected.TGTracks != null && itemSelected.TGTracks.Count > 0)
            {
                // Only the listed fields are copied into new models; any other fields on the
                // copies keep their defaults.
                ActionToAlbumTracks = itemSelected.TGTracks.Select(t => new TrackViewModel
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
                    TrackGroupID = t.TrackGroupID,
                    TrackCoverOfflineHiRes = t.TrackCoverOfflineHiRes,
                    TrackCoverOfflineLowRes = t.TrackCoverOfflineLowRes
                }).ToList();
            }
            else
            {
                ActionToAlbumTracks = new List<TrackViewModel> { itemSelected };
            }


            if (TrackRightMenuItems != null && TrackRightMenuItems.Count > 0)
            {
                TrackRightMenuItems = null;
            }
            TrackRightMenuItems = new List<MenuModel>();

            var id = 1;
            if (ActionToAlbumTracks != null && ActionToAlbumTracks.Count > 1)
            {
                TrackRightMenuItems.Add(new MenuModel { MenuID = id, MenuName = Messages.OfflineAlbumTrack_MenuList[0] + "s", MenuIcon = '\uF2ED' });
            }
            else
            {
                TrackRightMenuItems.Add(new MenuModel { MenuID = id, MenuName = Messages.OfflineAlbumTrack_MenuList[0], MenuIcon = '\uF2ED' });
            }
            id++;
            // This literal Cancel is what DoTrackMenuAction matches after lowercasing.
            TrackRightMenuItems.Add(new MenuModel { MenuID = id, MenuName = "Cancel", MenuIcon = '\uF009' });

            TrackRightMenuAdapter = new AlbumPageRightMenuAdapter(this, TrackRightMenuItems);
            TrackRightMenuAdapter.ItemClick += (object sender, AlbumPageRightMenuAdapterClickEventArgs args) =>
            {
                DoTrackMenuAction(args);
            };

            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("");
            builder.SetMessage("");
            TrackRightMenuView = builder.Create();
            if (IsFinishing)
            {
                return;
            }

            TrackRightMenuView.Show();
            Window window = TrackRightMenuView.Window;
            // Same full-screen layout, dim and sizing as the album menu, with a track header
            // instead of the album one.
            window.SetContentView(Resource.Layout.girdview);
            window.Attributes.WindowAnimations = Resource.Style.triggerActivityDialogAnim;
            Drawable drawable;
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                drawable = GetDrawable(Resource.Color.nmlc_darkgrey_alpha);
            }
            else
            {
                drawable = this.Resources.GetDrawable(Resource.Color.nmlc_darkgrey_alpha);
            }
            window.SetBackgroundDrawable(drawable);
            window.SetDimAmount(0.8f);
            window.AddFlags(WindowManagerFlags.DimBehind);
            window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            var headerLine1 = window.FindViewById<TextView>(Resource.Id.textView1);
            if (itemSelected.DisplayAsWork == true && itemSelected.NoOfTracks > 1)
            {
                headerLine1.Text = itemSelected.TrackGroupTitle;
            }
            else
            {
                headerLine1.Text = itemSelected.Title;
            }
            headerLine1.Gravity = GravityFlags.Center;

            var headerLine2 = window.FindViewById<TextView>(Resource.Id.textView2);
            headerLine2.Text = itemSelected.AlbumTitle;
            headerLine2.Gravity = GravityFlags.Center;

            // Same height rule as the album menu: over 400 dp caps to 400 dp, over 200 dp becomes
            // 200 dp, smaller widths are kept.
            var maxHeaderNavLayoutWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60); //(2 * 30)
            var maxHeaderNavLayoutheight = maxHeaderNavLayoutWidth;
            if (maxHeaderNavLayoutWidth > SELBERIOUtility.ConvertDPToPixels(400))
            {
                maxHeaderNavLayoutheight = SELBERIOUtility.ConvertDPToPixels(400);
            }
            else if (maxHeaderNavLayoutWidth > SELBERIOUtility.ConvertDPToPixels(200))
            {
                maxHeaderNavLayoutheight = SELBERIOUtility.ConvertDPToPixels(200);
            }

            var AlbumArtworkImageView = window.FindViewById<ImageView>(Resource.Id.headerLayoutArtwork);
            AlbumArtworkImageView.LayoutParameters.Height = maxHeaderNavLayoutheight;
            // Track artwork is loaded by Picasso from TrackCoverHighRes, showing the album
            // placeholder while it loads.
            Picasso.With(this)
                .Load(itemSelected.TrackCoverHighRes)
                .Placeholder(Resource.Drawable.albumplaceholder)
                .Into(AlbumArtworkImageView);

            var recyclerView = window.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            var recyclerLayoutManager = new LinearLayoutManager(this);
            recyclerView.SetAdapter(TrackRightMenuAdapter);
            recyclerView.SetLayoutManager(recyclerLayoutManager);
            recyclerView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            TrackRightMenuView.SetTitle("");
            TrackRightMenuView.SetMessage("");
            TrackRightMenuView.SetCanceledOnTouchOutside(false);
        }
        /// <summary>
        /// Same lowercase name matching as the album menu; a delete entry closes the dialog and
        /// asks for confirmation only when both the album and the target track list are set.
        /// </summary>
        void DoTrackMenuAction(AlbumPageRightMenuAdapterClickEventArgs args)
        {
            if (args != null && TrackRightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower() == "cancel")
            {
                TrackRightMenuView.Dismiss();
                TrackRightMenuView.Dispose();
            }
            else if (args != null && TrackRightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower().Contains("delete"))
            {
                TrackRightMenuView.Dismiss();
                TrackRightMenuView.Dispose();
                if (LoadedAlbum != null && ActionToAlbumTracks != null)
                {
                    ToDeleteTrack();
                }
            }
        }
        /// <summary>
        /// Highlights the current row only when the globally playing track belongs to this album
        /// and its PlayerType contains offlinealbum. Backgrounds of non-header rows are cleared,
        /// then the row from PlayersUtility.GetRowNo is coloured, its bottom edge kept in
        /// itemTempScroll for the later scroll, the row selected and this activity marked as the
        /// playing one. A negative row number clears the selection and resets itemTempScroll to 0.
        /// </summary>
        void SelectPlayingTrack()
        {
            try
            {
                if (Trackgroups != null)
                {
                    //Clean highlights for all tracks
                    if (AndroidGlobal.CurrentPlayingTrack != null && LoadedAlbum != null && AndroidGlobal.CurrentPlayingTrack.AlbumCode == LoadedAlbum.Id)
                    {
                        if (AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower().Contains("offlinealbum")) {
                            var rowIndex = PlayersUtility.GetRowNo(Trackgroups);
                            for (int iIndex = 0; iIndex < LoadedAlbumTracksView.Count; iIndex++)
                            {
                                if (Trackgroups[iIndex].DisplayAsWork == false)
                                {
                                    try
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            // GetChildAt can return null for a position with no
                                            // child view, so the background is set only when one
                                            // exists.
                                            var v = LoadedAlbumTracksView.GetChildAt(iIndex);
                                            if (v != null)
                                            {
                                                v.SetBackgroundColor(Android.Graphics.Color.Transparent);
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
                                        var v = LoadedAlbumTracksView.GetChildAt(rowIndex);
                                        if (v != null)
                                        {
                                            itemTempScroll = v.Bottom;
                                            v.SetBackgroundColor(AndroidColors.SELBERIOColorAlphaLightBlue);
                                        }
                                        else
                                        {
                                            itemTempScroll = 0;
                                        }
                                        // Selecting the row also asks the list to bring it into
                                        // view.
                                        LoadedAlbumTracksView.SetSelection(rowIndex);
                                    });
                                    // Marks this page as the activity tied to the current
                                    // playback.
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
                                    this.RunOnUiThread(() =>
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
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Fades the toolbar background in as the page scrolls. Alpha is scroll pixels divided by
        /// the integer screen density (at least 1), times two, clamped to 0..255. Example: 300 px at density 3
        /// gives alpha 200. At the very top it is forced to 0 and the title is hidden while the
        /// metadata page is showing.
        /// </summary>
        void AlbumPageScrollView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            var ScrollY = e.ScrollY;

            var alpha = (e.ScrollY / Math.Max(1, (int)ScreenUtility.ScreenDensity)) * 2;
            Drawable drawable;
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                drawable = GetDrawable(Resource.Drawable.nml_bg_overshadow_left);
            }
            else
            {
                drawable = this.Resources.GetDrawable(Resource.Drawable.nml_bg_overshadow_left);
            }

            if (alpha < 0)
            {
                alpha = 0;
            }
            if (alpha > 255)
            {
                alpha = 255;
            }
            // At the very top the bar is made fully transparent regardless of the computed alpha.
            if (ScrollY == 0)
            {
                AlbumPageScrolledDown = false;
                alpha = 0;
            }
            else
            {
                AlbumPageScrolledDown = true;
            }

            // Title rule: always shown while the cover page is visible; on the metadata page,
            // shown only once the page has scrolled away from the top.
            if (LoadedAlbum != null && !string.IsNullOrEmpty(LoadedAlbum.Title))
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
            drawable.Alpha = alpha;
            SupportActionBar.SetBackgroundDrawable(drawable);
        }
        /// <summary>
        /// Applies the same title rule as the scroll handler without needing a scroll event; it is
        /// public so it can be called from outside this class when AlbumMetadataIsVisible changes.
        /// </summary>
        public void UpdateHeaderTitleVisibility()
        {
            if (LoadedAlbum != null && !string.IsNullOrEmpty(LoadedAlbum.Title))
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
        /// Toggles the header pager with animation: any page after the first goes back to the
        /// cover, the cover moves to the metadata page, and AlbumMetadataIsVisible follows.
        /// </summary>
        void UpdateHorizontalScroll()
        {
            if (LoadedAlbumInfoView != null)
            {
                if (LoadedAlbumInfoView.CurrentItem > 0)
                {
                    LoadedAlbumInfoView.SetCurrentItem(0, true);
                    AlbumMetadataIsVisible = false;
                }
                else
                {
                    LoadedAlbumInfoView.SetCurrentItem(1, true);
                    AlbumMetadataIsVisible = true;
                }
            }
        }

        /// <summary>
        /// With PlayNewTrack, the track, Seq-ordered play list, displayed rows and album become the
        /// global playback state and are saved as JSON. Shuffle keeps the unshuffled list and
        /// builds a shuffled one starting from index Seq minus 1. iPlayNumber is Seq minus 1
        /// without shuffle, e.g. Seq 4 gives 3, and 0 with shuffle.
        /// </summary>
        public void PlaySelectedTrack(TrackViewModel selectedTrack, bool PlayNewTrack = true, bool GoToPlayerPage = false)
        {
            if (Globals.IsFreeUser)
            {
                AlertUtility.Alert(this, Messages.Gen_PreviewNML_Title, Messages.Gen_PreviewNML_CannotPlay, false);
            }
            else
            {
                // A track without an Audio object stops loading and shows an alert instead of
                // playing.
                if (selectedTrack.Audio == null)
                {
                    ScreenUtility.StopLoading();
                    AlertUtility.Alert(this, Messages.Val_title, Messages.Err_NoAudio, false);
                    return;
                }

                if (PlayNewTrack)
                {
                    AndroidGlobal.CurrentPlayingTrack = selectedTrack;
                    // Without shuffle the global list is the same List instance as
                    // PlayingPlaylist, so removals in HandleDeleteResponse also change this page's
                    // list until the next reload.
                    AndroidGlobal.CurrentPlayingList = PlayingPlaylist;
                    AndroidGlobal.CurrentTrackGroup = Trackgroups;
                    AndroidGlobal.CurrentAlbumInfo = LoadedAlbum;
                    // CurrentAlbumInfo is the same object as LoadedAlbum, so this sets Source on
                    // the page's album as well.
                    AndroidGlobal.CurrentAlbumInfo.Source = Globals.LastActiveMenu;

                    if (Globals.isPlayListShuffle)
                    {
                        // The unshuffled list is kept so the original order can be restored.
                        AndroidGlobal.OriginalPlayList = PlayingPlaylist;
                        AndroidGlobal.CurrentPlayingList = PlayersUtility.GetShuffleList(selectedTrack.Seq - 1, AndroidGlobal.CurrentPlayingList);
                    }

                    var CurrentPlayingListStr = JsonConvert.SerializeObject(AndroidGlobal.CurrentPlayingList);
                    var CurrentTrackGroupStr = JsonConvert.SerializeObject(AndroidGlobal.CurrentTrackGroup);
                    var CurrentAlbumInfoStr = JsonConvert.SerializeObject(AndroidGlobal.CurrentAlbumInfo);

                    AndroidUserDefaultSetting.SetUserDefault("CurrentPlayingList", CurrentPlayingListStr);
                    AndroidUserDefaultSetting.SetUserDefault("CurrentTrackGroup", CurrentTrackGroupStr);
                    AndroidUserDefaultSetting.SetUserDefault("CurrentAlbumInfo", CurrentAlbumInfoStr);
                }

                Globals.isShowPlayingFooter = true;
                AndroidUserDefaultSetting.SetUserDefault("isShowPlayingFooter", JsonConvert.SerializeObject(Globals.isShowPlayingFooter));

                Globals.isAudioPlaying = true;
                Globals.iPlayNumber = Globals.isPlayListShuffle ? 0 : selectedTrack.Seq - 1;

                // The player page is opened with NoHistory so it is not kept on the back stack;
                // otherwise playback starts directly through the media service and the auto-play
                // request is cleared so it does not fire again.
                if (GoToPlayerPage)
                {
                    SelectPlayingTrack();
                    var PlayerPageIntent = new Intent(this, typeof(AudioPlayerPage));
                    PlayerPageIntent.SetFlags(ActivityFlags.NoHistory);
                    StartActivity(PlayerPageIntent);
                }
                else
                {
                    AutoPlayTrack = null;
                    App.Current.QUATELORMediaService.PlayCurrentTrackFromCurrentList(this);
                }
            }
        }

        /// <summary>
        /// Compared in lowercase: if the previous page is another offline album page or the audio
        /// player page, or there is no previous page, the navigation stack is cleared and HomePage
        /// is started with ClearTop and NewTask. Otherwise this page is popped from the stack and
        /// finished.
        /// </summary>
        void GoBackToPrevious()
        {
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() == "offlinealbumpage" || NavigationUtility.GetPreviousPage().ToLower() == "audioplayerpage")
                {
                    var intent = new Intent(Android.App.Application.Context, typeof(HomePage));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    NavigationUtility.ClearNavigationStack();
                    Android.App.Application.Context.StartActivity(intent);
                }
                else
                {
                    NavigationUtility.RemoveLastPage();
                    Finish();
                }
            }
            else
            {
                var intent = new Intent(Android.App.Application.Context, typeof(HomePage));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                NavigationUtility.ClearNavigationStack();
                Android.App.Application.Context.StartActivity(intent);
            }
        }

        /// <summary>
        /// Hides the scroll content and shows a popup 30 dp smaller than the scroll view in each
        /// dimension, centred over the parent layout, carrying the two empty-album messages. The
        /// artwork and button of that layout are collapsed to zero size, and the title is still set
        /// when the album has an Id.
        /// </summary>
        void ShowEmptyList()
        {
            try
            {
                var LLWidth = ScrollViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);
                var LLHeight = ScrollViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);

                Drawable drawable;
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    drawable = GetDrawable(Resource.Drawable.nml_bg_overshadow_left);
                }
                else
                {
                    drawable = this.Resources.GetDrawable(Resource.Drawable.nml_bg_overshadow_left);
                }
                SupportActionBar.SetBackgroundDrawable(drawable);
                
                if (LoadedAlbum != null && !string.IsNullOrEmpty(LoadedAlbum.Id))
                {
                    LoadedAlbumTitle.Text = LoadedAlbum.Title;
                }
                // Invisible keeps the scroll view's space in the layout while hiding its content.
                ScrollViewContainer.Visibility = ViewStates.Invisible;

                var mainLayout = FindViewById<RelativeLayout>(Resource.Id.AlbumParentLayout);
                var popUpView = LayoutInflater.From(this).Inflate(Resource.Layout.EmptyTracklist, null);
                vwEmpty = new Android.Widget.PopupWindow(popUpView, LLWidth, LLHeight);
                vwEmpty.Focusable = false;
                vwEmpty.SetBackgroundDrawable(null);
                vwEmpty.OutsideTouchable = false;

                var txtTitle = popUpView.FindViewById<TextView>(Resource.Id.emptylist_title);
                txtTitle.Text = Messages.OfflineContent_AlbumEmpty[0];
                txtTitle.Gravity = GravityFlags.Center;

                var txtContent = popUpView.FindViewById<TextView>(Resource.Id.empytlist_message);
                txtContent.Text = Messages.OfflineContent_AlbumEmpty[1];
                txtContent.Gravity = GravityFlags.Center;

                popUpView.FindViewById<ImageView>(Resource.Id.headerLayoutArtwork).LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                popUpView.FindViewById<Button>(Resource.Id.empytlist_button).LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwEmpty.ShowAtLocation(mainLayout, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Makes the scroll view visible and dismisses the empty popup if one is open; with no
        /// popup only the visibility changes.
        /// </summary>
        void HideEmptyList()
        {
            ScrollViewContainer.Visibility = ViewStates.Visible;
            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }
        }

        /// <summary>
        /// Confirmation for deleting the whole album: Continue deletes with DeleteMain set, passing
        /// the play list or an empty list when there is none. Cancel only closes the dialog, and
        /// SetCancelable false stops the back key from dismissing it.
        /// </summary>
        void ToDeleteAlbum()
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.OfflineMode_DeleteMessages[0]);
                builder.SetPositiveButton("Continue", (c, d) =>
                {
                    if (PlayingPlaylist != null && PlayingPlaylist.Count > 0)
                    {
                        DoDeleteAlbum(PlayingPlaylist, true);
                    }
                    else
                    {
                        DoDeleteAlbum(new List<TrackViewModel>(), true);
                    }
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
        /// Same confirmation, but Continue deletes only the tracks chosen in ShowTrackListMenu,
        /// with DeleteMain left false.
        /// </summary>
        void ToDeleteTrack()
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.OfflineMode_DeleteMessages[0]);
                builder.SetPositiveButton("Continue", (c, d) =>
                {
                    DoDeleteAlbum(ActionToAlbumTracks);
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
        /// Awaits the helper's delete for this album, the given tracks and the stored user name,
        /// then handles the result on the UI thread. Exceptions are only logged, so no alert is
        /// shown for them.
        /// </summary>
        async void DoDeleteAlbum(List<TrackViewModel> selectedTracks, bool DeleteMain = false)
        {
            try
            {
                var result = await AndroidDownloadHelper.DeleteAlbumAsync(this, LoadedAlbum, selectedTracks, AndroidUserDefaultSetting.GetUserName(), DeleteMain);

                this.RunOnUiThread(() =>
                {
                    HandleDeleteResponse(result, selectedTracks, DeleteMain);
                });
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// An OK result after a whole-album delete alerts and then leaves the page. An OK after a
        /// track delete, while this album is the globally playing offline album, removes each
        /// deleted track from the global play list and row list, then alerts and reloads. Any other
        /// result shows the delete failure alert and stops loading.
        /// </summary>
        void HandleDeleteResponse(AndroidDownloadHelper.OfflineDeleteResult result, List<TrackViewModel> deletedTracks, bool deletemain = false)
        {
            string ErrorMSG = "";
            switch (result)
            {
                case AndroidDownloadHelper.OfflineDeleteResult.OK:
                    {
                        if (deletemain)
                        {
                            AlertUtility.Alert(this, Messages.OfflineMode_DeleteMessages[2], "You will now be redirected to the previous page.", () =>
                            {
                                GoBackToPrevious();
                            });
                        }
                        else
                        {
                            if (deletedTracks != null && deletedTracks.Count > 0 && AndroidGlobal.CurrentAlbumInfo != null && AndroidGlobal.CurrentAlbumInfo.Id == LoadedAlbum.Id)
                            {
                                if (AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower().Contains("offlinealbum"))
                                {
                                    if (AndroidGlobal.CurrentPlayingList != null && AndroidGlobal.CurrentPlayingList.Count > 0)
                                    {
                                        foreach (var track in deletedTracks)
                                        {
                                            if (AndroidGlobal.CurrentPlayingTrack != null)
                                            {
                                                // Per deleted track the playing row's highlight is
                                                // cleared, and the play index moves back one when
                                                // the track's Seq is at or before the playing Seq.
                                                // Example: playing Seq 5 at index 4, deleting Seq 2
                                                // and Seq 7 leaves index 3, as long as a playing row
                                                // is found each time.
                                                var currentIndex = PlayersUtility.GetRowNo(Trackgroups);
                                                if (currentIndex >= 0)
                                                {
                                                    var v = LoadedAlbumTracksView.GetChildAt(currentIndex);
                                                    if (v != null)
                                                    {
                                                        v.SetBackgroundColor(Android.Graphics.Color.Transparent);
                                                    }
                                                    LoadedAlbumTracksView.SetSelection(-1);
                                                    if (track.Seq <= AndroidGlobal.CurrentPlayingTrack.Seq)
                                                    {
                                                        Globals.iPlayNumber--;
                                                    }
                                                }
                                            }

                                            // The play list entry is matched field by field
                                            // because the deleted track may be a copy made in
                                            // ShowTrackListMenu; the row list removal below relies
                                            // on TrackViewModel's own equality.
                                            AndroidGlobal.CurrentPlayingList.Remove(AndroidGlobal.CurrentPlayingList.Find(t => t.Album.Resource == track.Album.Resource && t.AlbumCode == track.AlbumCode && t.AlbumTitle == track.AlbumTitle && t.Audio.Resource == track.Audio.Resource && t.Disc == track.Disc && t.Duration == track.Duration && t.Category == track.Category && t.Group == track.Group && t.Timing == track.Timing && t.Title == track.Title && t.Track == track.Track));
                                            AndroidGlobal.CurrentTrackGroup.Remove(track);
                                        }
                                    }
                                }
                            }
                            AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[2], () =>
                            {
                                // AlbumDataLoaded true makes PrepareAlbum skip rebinding the
                                // header during this reload.
                                AlbumDataLoaded = true;
                                LoadAlbum();
                            });
                        }
                        break;
                    }
                default:
                    {
                        ErrorMSG = Messages.API_FailToDeletePlaylist;
                        break;
                    }
            };

            if (!string.IsNullOrEmpty(ErrorMSG))
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.API_title, ErrorMSG, false);
            }
        }

        /// <summary>
        /// Places the footer only when the footer flag is on and the playing track has both a
        /// footer view and a stream URL; otherwise FooterLoaded is reset so the next call adds it
        /// fresh. The first placement uses Add and later ones Replace in the FooterPlayer
        /// container. While the device is locked the transaction is skipped, but FooterLoaded is
        /// still set.
        /// </summary>
        void InitFooter()
        {
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        // The footer is given this activity, and this activity becomes the current
                        // playing one.
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;
                        if (!FooterLoaded)
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var fragmentManager = SupportFragmentManager;
                                var fragmentTransaction = fragmentManager.BeginTransaction();
                                fragmentTransaction.Add(Resource.Id.FooterPlayer, viewFooter);
                                fragmentTransaction.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var fragmentManager = SupportFragmentManager;
                                var fragmentTransaction = fragmentManager.BeginTransaction();
                                fragmentTransaction.Replace(Resource.Id.FooterPlayer, viewFooter);
                                fragmentTransaction.Commit();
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

        /// <summary>
        /// With playlist loop on, the footer and row highlight are refreshed for the next track;
        /// otherwise the footer only switches to its stopped icon.
        /// </summary>
        void HandleMediaEnded(object sender, EventArgs e)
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
        /// Any playback error shows a general failure alert, resets the footer play icon and stops
        /// loading.
        /// </summary>
        void HandleErrorCatched(object sender, EventArgs e)
        {
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }
            ScreenUtility.StopLoading();
        }
        /// <summary>
        /// A prepared track refreshes the footer, the row highlight and the play icon, and ends the
        /// loading indicator started by a tap or auto-play.
        /// </summary>
        void HandleMediaPrepared(object sender, EventArgs e)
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
        /// Same refresh as a prepared track, run whenever the media service reports a change in
        /// playing state.
        /// </summary>
        void HandleMediaPlayingState(object sender, EventArgs e)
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
