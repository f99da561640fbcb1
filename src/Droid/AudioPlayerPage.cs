/*
 * Shows the track that is currently playing, taken from AndroidGlobal.CurrentPlayingTrack and
 * AndroidGlobal.CurrentAlbumInfo, and drives playback through App.Current.QUATELORMediaService.
 * OnCreate builds the toolbar and controls, and OnStart and every window focus change rebind the
 * labels, cover and gradient with SetAlbumInfo before InitializePlayer starts a timer that polls
 * the service position. Service events are subscribed in OnResume and drive the same rebind
 * sequence; they are removed in OnStop unless the screen is locked. The overflow dialog can view
 * the source album or playlist, start a single-track download, or add the track through a
 * three-level Tab, Folder and Playlist picker. That picker keeps its position in PlaylistLevel,
 * SelectedPlaylistResource and BackToResource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media.Session;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ColorThiefDotNet;
using Newtonsoft.Json;
using RestSharp;
using Square.Picasso;

namespace RalreLor.Droid
{
    /// <summary>
    /// Locks the player to portrait, leaves the activity label empty and applies the dedicated
    /// player theme; the visible title comes from the custom action bar view set up in
    /// InitActionBar instead.
    /// </summary>
    [Activity(Label = "", Theme = "@style/NMLTheme.AudioPlayer", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AudioPlayerPage : AppCompatActivity
    {
        #region Variables
        #region Controls
        private Android.Support.V7.Widget.Toolbar NMLToolBar;
        private IMenuItem OptionAlbum;
        /// <summary>
        /// Rebuilt each time the overflow menu opens, so its ItemClick handler is attached to a
        /// fresh adapter on every open.
        /// </summary>
        private AudioPlayerPageRightMenuAdapter RightMenuAdapter;
        private LinearLayout AudioPlayerMainContainer;
        private TextView LoadedAlbumTitle;
        private TextView LabelComposerName;
        private TextView LabelArrangerName;
        private TextView LabelWorkTitle;
        private TextView LabelTrackTitle;
        private TextView LabelArtistName;
        private Button btnShuffle;
        private Button btnPrevious;
        private Button btnPlay;
        private Button btnNext;
        private Button btnRepeat;
        private SeekBar ProcessSlider;
        private TextView LabelCurrentTime;
        private TextView LabelDuration;
        private LinearLayout AlbumHeaderView;
        private ViewPager LoadedAlbumInfoView;
        private ImageView LoadedAlbumCover;
        private WebView LoadedAlbumMeta;
        /// <summary>
        /// Pages given to the cover/metadata ViewPager. There are two pages (cover, then metadata
        /// web view) for album and offline album playback and only the cover otherwise. The list
        /// stays null if no track was playing when SetupControls ran.
        /// </summary>
        private List<Android.Views.View> LoadedAlbumInfoSubViews;
        private AlbumPagerAdapter AlbumInfoAdapter;
        /// <summary>
        /// Guards OnResume so the four media service handlers are attached at most once; OnStop
        /// clears it only when it actually detaches them.
        /// </summary>
        private bool EventHanlderLoaded = false;
        private Android.App.AlertDialog RightMenuView;
        /// <summary>
        /// Dialog that hosts the add-to-playlist picker; its window is reused as the picker moves
        /// between the Tab, Folder and Playlist levels.
        /// </summary>
        private Android.App.AlertDialog UserPlaylistMenuView;
        private UserPlaylistMenuAdapter UserPlaylistMenuDataAdapter;
        /// <summary>
        /// Tracks chosen for adding: the single current track, or copies of every track in its work
        /// when it is displayed as a work.
        /// </summary>
        private List<TrackViewModel> TracksToBeAdded;
        /// <summary>
        /// List bound to the picker at its current level, already filtered to entries that allow
        /// adding. A newly created playlist is appended here so the list can be rebound without a
        /// new API call.
        /// </summary>
        private List<ResourcesModel> playlistResources;
        private RecyclerView UserListMenu;
        private TextView UserListTitle;
        private Button UserListCreate;
        private Button UserListCancel;
        /// <summary>
        /// Tab the user opened at Folder level. At Playlist level, the Back button reloads this
        /// tab's folder list. Resetting to the tab list clears it to null.
        /// </summary>
        private ResourcesModel BackToResource;
        /// <summary>
        /// Set when the track comes from an online playlist; BindUserPlaylistData then leaves that
        /// same playlist out of the picker.
        /// </summary>
        private bool isPlayerTypePlaylist;

        #endregion

        #region  Properties/Variables
        /// <summary>
        /// Current picker level: "Tab", "Folder" or "Playlist". The Create and Back buttons, and
        /// the item click handler that BindUserPlaylistData attaches, all branch on it.
        /// </summary>
        private string PlaylistLevel = "";
        /// <summary>
        /// Trimmed resource of the tab or folder being browsed; the create-folder and
        /// create-playlist API calls use it as the parent. It is empty at Tab level.
        /// </summary>
        private string SelectedPlaylistResource = "";
        /// <summary>
        /// Height of the theme's actionBarSize attribute in pixels, read once in InitActionBar and
        /// used to size both the toolbar and the custom title view.
        /// </summary>
        private int nActionBarHeight;
        public bool AlbumMetadataIsVisible = false;
        public bool HavePermission { get; set; }
        /// <summary>
        /// Read from the launching intent's "PlayNewItem" extra; it is true when the extra is
        /// absent.
        /// </summary>
        public bool PlayNewItem { get; set; }
        private LinearLayout vContainerTrackDetail;
        private LinearLayout vContainerPlayerProgress;
        /// <summary>
        /// Polls playback position every 50 ms while the service reports Playing. It is null
        /// whenever no polling is active and is disposed on stop, skip, previous and playback
        /// error.
        /// </summary>
        private System.Threading.Timer timer;
        #endregion
        #endregion

        #region Overrides/Lifecycle/Events
        /// <summary>
        /// The order matters: the intent extras and action bar come first, and the shared
        /// current-activity reference is set before the controls are found. Any exception is only
        /// logged, so the page can remain partly built; later handlers such as OnWindowFocusChanged
        /// check btnPlay for null.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                ScreenUtility.HandleCutOffMode(this, savedInstanceState);
                SetContentView(Resource.Layout.AudioPlayerPage);
                // Pushes this page onto the app's navigation record; GoBackToPrevious later reads
                // the entry below it to decide whether finishing is enough.
                NavigationUtility.AddNewPage("AudioPlayerPage");
                GetExtraValues();
                InitActionBar();
                // Publishes this activity as the shared player page before controls exist, so
                // other code holding this reference can reach the page during setup.
                AndroidGlobal.currentPlayingActivity = this;
                SetupControls();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        protected override void OnStart()
        {
            // always prepare the player and get the current track before attempting to start playback
            try
            {
                base.OnStart();
                // Plays the slide-from-right enter animation; Finish plays the matching fade on
                // the way out.
                OverridePendingTransition(Resource.Animation.slide_in_from_right, Resource.Animation.slide_out_to_left);
                Globals.LastViewController = "AudioPlayerPage";
                // Records the page name both in memory and in persisted user defaults. The value
                // is stored JSON-serialized, like the other defaults written by this class.
                AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("AudioPlayerPage"));
                // Labels and cover are bound first, then InitializePlayer calls UpdateCurrentTime.
                // That call overwrites the "00:00:00" placeholder SetAlbumInfo writes with the
                // service's real position and duration.
                SetAlbumInfo();
                InitializePlayer();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Media service events are attached here rather than in OnCreate, so they track the
            // visible lifetime. The flag keeps a second OnResume without an unsubscribing OnStop
            // from adding duplicate handlers.
            if (!EventHanlderLoaded)
            {
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;
                EventHanlderLoaded = true;
            }
        }

        protected override void OnStop()
        {
            base.OnStop();


            // While the device is locked the handlers stay attached and the flag stays set. A
            // lock-screen notification is built instead, using the compat builder on SDK 20 and
            // below and the newer one on later versions.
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
                if((int)Build.VERSION.SdkInt <=20)
                {
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                }
                else
                {
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
                }

            }

            // The polling timer is stopped whether or not the device is locked, so position
            // updates pause until InitializePlayer runs again from OnStart, a focus change or a
            // service event.
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        #endregion

        #region Methods/Functions
        /// <summary>
        /// Options the item selected.
        /// This function is used to deal with user press the option switch button
        /// or the back button on the left corner.
        /// </summary>
        /// <returns>The item selected.</returns>
        /// <param name="item">Item.</param>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Item ID 1 is the overflow icon and ID 2 the view album/playlist icon, both added in
            // SetupOptionMenu. The home/up button goes through the same back navigation as the
            // hardware back key.
            if (item.ItemId == 16908332) // the back button on action bar
            {
                GoBackToPrevious();
            }
            else if (item.ItemId == 1) //the option switch button for track detail/album
            {
                // The overflow dialog opens only for non-free users playing online content,
                // matching the conditions under which SetupOptionMenu adds that icon.
                if (Globals.IsFreeUser == false)
                {
                    if (!AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower().Contains("offline"))
                    {
                        ShowAudioPlayerPageRightMenu();
                    }
                }
            }
            else if ((item.ItemId == 2 && AndroidGlobal.CurrentPlayingTrack != null))
            {
                if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "album")
                {
                    GoBackToAlbumPage();
                }
                else if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "offlinealbum")
                {
                    GoBackToAlbumPage(true);
                }
                else if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "playlist")
                {
                    GoBackToPlaylistPage();
                }
                else if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "offlineplaylist")
                {
                    GoBackToPlaylistPage(true);
                }
            }
            // The base call runs for every item, including those already handled above, and its
            // result is returned.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Ons the back pressed. Used to deal with back press button at Android devices
        /// </summary>
        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }

        /// <summary>
        /// Ons the create options menu.
        /// </summary>
        /// <returns>The create options menu.</returns>
        /// <param name="menu">Menu.</param>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // For paying users the icons are added only after the awaited playlist request
            // completes, so this method returns before any item exists. If the API is not ready,
            // no icons are added at all. Free users get the view icon at once.
            if (Globals.IsFreeUser == false)
            {
                GetUserPlaylist(menu);
            }
            else
            {
                this.HavePermission = false;
                SetupOptionMenu(menu, false);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Runs on both gaining and losing focus. btnPlay being non-null shows SetupControls got
        /// far enough, and the page is then fully rebound and polling restarted so it catches up
        /// with changes made while another window had focus.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            try
            {
                if (btnPlay != null)
                {
                    SetAlbumInfo();
                    InitializePlayer();
                    SetPlayIcons(Globals.isAudioPlaying);
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message); // Just to log errors, if any
            }
        }

        /// <summary>
        /// Replaces the exit animation with none for the incoming page and a fade for this one; it
        /// applies to every Finish, including the one in GoBackToPrevious.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            OverridePendingTransition(0, Resource.Animation.fade_end);
        }
        #endregion
        #region Functions for init control
        /// <summary>
        /// Icons are 24 times the integer screen density in pixels, or 48 when density is unknown.
        /// For example, density 3 gives 72 px and density 2.625 truncates to 2 giving 48. Item 2 is
        /// always added; item 1 only for online, non-free playback, and OptionAlbum ends up
        /// pointing at the last item added.
        /// </summary>
        private void SetupOptionMenu(IMenu menu, bool showAddToPlaylist = true)
        {
            //Add in the view album/playlist option
            FontIconDrawable ImageAdd = new FontIconDrawable(Android.App.Application.Context, '\uF078'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            if (ScreenUtility.ScreenDensity > 0)
            {
                ImageAdd.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                ImageAdd.size = 48;
            }

            OptionAlbum = menu.Add(0, 2, 0, "");
            OptionAlbum.SetIcon(ImageAdd);
            OptionAlbum.SetShowAsAction(ShowAsAction.Always);


            //show the more menu button if this is not offline mode
            //hide it if this is offline mode/free user
            if (!AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower().Contains("offline") && Globals.IsFreeUser == false)
            {
                FontIconDrawable ImageAdd2 = new FontIconDrawable(Android.App.Application.Context, '\uF39B'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
                if (ScreenUtility.ScreenDensity > 0)
                {
                    ImageAdd2.size = 24 * (int)ScreenUtility.ScreenDensity;
                }
                else
                {
                    ImageAdd2.size = 48;
                }
                OptionAlbum = menu.Add(0, 1, 0, "");
                OptionAlbum.SetIcon(ImageAdd2);
                OptionAlbum.SetShowAsAction(ShowAsAction.Always);
            }
        }

        /// <summary>
        /// Gets the extra values.
        /// </summary>
        private void GetExtraValues()
        {
            // Defaults to true when the launching intent carries no such extra.
            this.PlayNewItem = this.Intent.GetBooleanExtra("PlayNewItem", true);
        }

        /// <summary>
        /// Inits the action bar.
        /// </summary>
        private void InitActionBar()
        {
            // Builds the up-arrow drawable with the same density rule as the menu icons (24 ×
            // integer density, else 48).
            FontIconDrawable MenuLeftIcon = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            if (ScreenUtility.ScreenDensity > 0)
            {
                MenuLeftIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                MenuLeftIcon.size = 48;
            }

            // Resolves the theme's action bar height in pixels. The styled attribute array must be
            // recycled once read, which is done right after.
            Android.Content.Res.TypedArray styledAttributes = this.Theme.ObtainStyledAttributes(new int[] { Resource.Attribute.actionBarSize });
            nActionBarHeight = (int)styledAttributes.GetDimension(0, 0);
            styledAttributes.Recycle();

            NMLToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            // this enables me to fully customize the toolbar and keep icons close together
            NMLToolBar.ContentInsetStartWithNavigation = 0;
            NMLToolBar.ContentInsetEndWithActions = 0;
            NMLToolBar.SetTitleMargin(0, 0, 0, 0);
            //Set actionbar height = action bar height + status bar height
            NMLToolBar.LayoutParameters.Height = nActionBarHeight + ((int)Build.VERSION.SdkInt <= 18 ? 0 : ScreenUtility.StatusBarHeight);

            SetSupportActionBar(NMLToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(MenuLeftIcon);

            // The title is a custom inflated view rather than the toolbar title, which lets it act
            // as a shared element. The album name is filled in later by SetAlbumInfo.
            Android.Views.View vActionBarContainer = LayoutInflater.From(this).Inflate(AndroidGlobal.nActionBarTitleLayoutId, null);

            LoadedAlbumTitle = vActionBarContainer.FindViewById<TextView>(Resource.Id.photoalbum_title);

            LoadedAlbumTitle.Text = "";

            // Transition names exist only from API 21; these tie the title, composer, work title,
            // play button and cover to the same-named views on the launching page for the
            // shared-element animation.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                LoadedAlbumTitle.TransitionName = AndroidGlobal.AudioPlayer_AlbumTitle;
            }

            // Centers the custom title and gives it the action bar height. Its top margin repeats
            // the status-bar offset added to the toolbar, so the title lines up with the icons.
            Android.Support.V7.App.ActionBar.LayoutParams customLayoutParams = new Android.Support.V7.App.ActionBar.LayoutParams((int)GravityFlags.Center);
            customLayoutParams.Height = nActionBarHeight;
            customLayoutParams.TopMargin = (int)Build.VERSION.SdkInt <= 18 ? 0 : ScreenUtility.StatusBarHeight;

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(vActionBarContainer, customLayoutParams);
        }
        /// <summary>
        /// Setups the controls.
        /// control container:AudioPlayerMainContainer
        ///      header container: AlbumHeaderView control: LoadedAlbumInfoView
        ///           LoadedAlbumInfoView is viewpager for album cover and album meata
        ///      Track detail container: vContainerTrackDetail control: 
        ///           LabelComposerName, LabelArrangerName, LabelWorkTitle, LabelTrackTitle, LabelArtistName
        ///      player progress container: vContainerPlayerProgress,
        ///           btnShuffle, btnPrevious, btnPlay, btnNext, btnRepeat, ProcessSlider, LabelCurrentTime, LabelDuration
        /// </summary>
        private void SetupControls()
        {
            // Finds every control and attaches handlers. The shuffle and repeat colors start from
            // the global flags, and the play glyph from Globals.isAudioPlaying. The cover and
            // metadata click handlers, and the pager page list, depend on the PlayerType of the
            // current track at this moment.
            AudioPlayerMainContainer = FindViewById<LinearLayout>(Resource.Id.AudioPlayerMainContainer);

            //头部区域
            AlbumHeaderView = FindViewById<LinearLayout>(Resource.Id.container_album_header);
            LoadedAlbumInfoView = FindViewById<ViewPager>(Resource.Id.vpLoadedAlbumInfo);

            //音轨详细区域
            vContainerTrackDetail = FindViewById<LinearLayout>(Resource.Id.vContainerTrackDetail);
            LabelComposerName = vContainerTrackDetail.FindViewById<TextView>(Resource.Id.LabelComposerName);
            LabelArrangerName = vContainerTrackDetail.FindViewById<TextView>(Resource.Id.LabelArrangerName);
            LabelWorkTitle = vContainerTrackDetail.FindViewById<TextView>(Resource.Id.LabelWorkTitle);
            LabelTrackTitle = vContainerTrackDetail.FindViewById<TextView>(Resource.Id.LabelTrackTitle);
            LabelArtistName = vContainerTrackDetail.FindViewById<TextView>(Resource.Id.LabelArtistName);

            //Control SharedViewElements for activity transition animation
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                LabelComposerName.TransitionName = AndroidGlobal.AudioPlayer_TrackComposer;
                LabelWorkTitle.TransitionName = AndroidGlobal.AudioPlayer_WorkTitle;
            }


            //播放器进度区域
            btnShuffle = FindViewById<Button>(Resource.Id.btnShuffle);
            // Button text is a FontAwesome glyph drawn with that typeface. Light blue marks an
            // active mode and white an inactive one; the click handlers keep the same convention.
            btnShuffle.Typeface = AndroidFonts.FontAwesome();
            btnShuffle.Text = '\uF074'.ToString();
            if (Globals.isPlayListShuffle)
            {
                btnShuffle.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
            }
            else
            {
                btnShuffle.SetTextColor(AndroidColors.SELBERIOColorWhite);
            }
            btnShuffle.Click += BtnShuffle_Click;

            btnPrevious = FindViewById<Button>(Resource.Id.btnPrevious);
            btnPrevious.Typeface = AndroidFonts.FontAwesome();
            btnPrevious.Text = '\uF048'.ToString();
            btnPrevious.SetTextColor(AndroidColors.SELBERIOColorWhite);
            btnPrevious.Click += BtnPrevious_Click;

            btnPlay = FindViewById<Button>(Resource.Id.btnPlay);
            btnPlay.Typeface = AndroidFonts.FontAwesome();
            btnPlay.Text = '\uF04B'.ToString();
            btnPlay.SetPadding(SELBERIOUtility.ConvertDPToPixels(7), 0, 0, 0);
            // The Tag starts as "Paused" and SetPlayIcons updates it with the glyph, so the tag
            // always mirrors the icon shown.
            btnPlay.Tag = "Paused";
            btnPlay.Click += BtnPlay_Click;
            SetPlayIcons(Globals.isAudioPlaying);

            //Control SharedViewElements for activity transition animation
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                btnPlay.TransitionName = AndroidGlobal.AudioPlayer_PlayButton;
            }

            btnNext = FindViewById<Button>(Resource.Id.btnNext);
            btnNext.Typeface = AndroidFonts.FontAwesome();
            btnNext.Text = '\uF051'.ToString();
            btnNext.SetTextColor(AndroidColors.SELBERIOColorWhite);
            btnNext.Click += BtnNext_Click;

            btnRepeat = FindViewById<Button>(Resource.Id.btnRepeat);
            btnRepeat.Typeface = AndroidFonts.FontAwesome();
            btnRepeat.Text = '\uF079'.ToString();
            if (Globals.isPlayListLoop)
            {
                btnRepeat.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
            }
            else
            {
                btnRepeat.SetTextColor(AndroidColors.SELBERIOColorWhite);
            }
            btnRepeat.Click += BtnRepeat_Click;

            LabelCurrentTime = FindViewById<TextView>(Resource.Id.LabelCurrentTime);
            LabelDuration = FindViewById<TextView>(Resource.Id.LabelDuration);

            vContainerPlayerProgress = FindViewById<LinearLayout>(Resource.Id.vContainerPlayerProgress);
            ProcessSlider = vContainerPlayerProgress.FindViewById<SeekBar>(Resource.Id.PlayerProgressBar);
            // Only drags by the user seek; programmatic updates from UpdateCurrentTime also raise
            // this event but are ignored. Progress is in the same unit as Max, which
            // UpdateCurrentTime sets from the service duration or from track seconds × 1000.
            ProcessSlider.ProgressChanged += async (sender, e) =>
            {
                if (e.FromUser)
                {
                    await App.Current.QUATELORMediaService.SeekTo(e.Progress);
                    UpdateCurrentTime();
                }
            };


            //与屏幕等款的封面/歌词(90dp)/工具栏(未来增加)
            int nAlbumHeaderViewHeight = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(40);
            AlbumHeaderView.LayoutParameters.Width = ScreenUtility.ScreenWidth;
            LoadedAlbumInfoView.LayoutParameters.Width = nAlbumHeaderViewHeight;
            LoadedAlbumInfoView.AddOnPageChangeListener(new AudioPlayerPageChangeListener(this));
            //控制容器高度降低时，封面/歌词1:1变形
            //轨道信息/播放控制区域高度加大时，使用scroll滑动展示更多
            LoadedAlbumMeta = FindViewById<WebView>(Resource.Id.audioplayerpage_LoadedAlbumMeta);
            // The metadata web view and the main container each get a touch listener, and each is
            // given the other view, so scrolling can be handed between the inner web view and the
            // outer page.
            LoadedAlbumMeta.SetOnTouchListener(new AudioPlayerChildScrollTouchListener(LoadedAlbumMeta, AudioPlayerMainContainer));
            if (AndroidGlobal.CurrentPlayingTrack != null)
            {
                // Tapping the cover or metadata flips the pager only for album playback, the only
                // case where SetupControls gives the pager a second (metadata) page.
                if (AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower() == "album" || AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower() == "offlinealbum")
                {
                    LoadedAlbumMeta.Click += delegate
                    {
                        UpdateHorizontalScroll();
                    };
                }
            }
            AudioPlayerMainContainer.SetOnTouchListener(new AudioPlayerParentScrollTouchListener(LoadedAlbumMeta));

            //专辑封面
            LoadedAlbumCover = FindViewById<ImageView>(Resource.Id.audioplayerpage_LoadedAlbumCover);
            //Control SharedViewElements for activity transition animation
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                LoadedAlbumCover.TransitionName = AndroidGlobal.AudioPlayer_AlbumCover;
            }
            if (AndroidGlobal.CurrentPlayingTrack != null)
            {
                if (AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower() == "album" || AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower() == "offlinealbum")
                {
                    LoadedAlbumCover.Click += delegate
                    {
                        UpdateHorizontalScroll();
                    };
                }
            }
            if (AndroidGlobal.CurrentPlayingTrack != null)
            {
                if (AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower() == "album" || AndroidGlobal.CurrentPlayingTrack.PlayerType.ToLower() == "offlinealbum")
                {
                    // The order sets the pager pages: cover is page 0 and metadata page 1, which
                    // UpdateHorizontalScroll toggles between.
                    LoadedAlbumInfoSubViews = new List<Android.Views.View> { 
                        LoadedAlbumCover,
                        LoadedAlbumMeta
                    };
                }
                else
                {
                    LoadedAlbumInfoSubViews = new List<Android.Views.View> {
                        LoadedAlbumCover
                    };
                }
            }
        }
        #endregion

        #region Functions for loading album detail info
        /// <summary>
        /// Sets the album info.
        /// Bind album track detail data
        /// </summary>
        private void SetAlbumInfo()
        {
            // Rebinds every track-dependent view. Each detail row that is shown gets a fixed 21 dp
            // height and adds it to AlbumInfoTotalHeight; hidden rows collapse to height 0. The
            // total later trims the header. Any failure, such as no current track, stops the
            // loading indicator and is only logged.
            try
            {
                int AlbumInfoSubRowHeight = SELBERIOUtility.ConvertDPToPixels(21);
                int AlbumInfoTotalHeight = 0;

                //Set album name at actionbar
                LoadedAlbumTitle.Text = AndroidGlobal.CurrentPlayingTrack.AlbumTitle;

                //Set album cover and album meta
                AlbumInfoAdapter = new AlbumPagerAdapter(this, LoadedAlbumInfoSubViews, AndroidGlobal.CurrentAlbumInfo);

                if (LoadedAlbumInfoView.Adapter == null)
                {
                    LoadedAlbumInfoView.Adapter = AlbumInfoAdapter;
                }

                //Set composer & author

                string ComposerName = AlbumUtility.GetTrackComposers(AndroidGlobal.CurrentPlayingTrack, AlbumUtility.ComposerPersonTypes.Composer);
                string AuthorName = AlbumUtility.GetTrackComposers(AndroidGlobal.CurrentPlayingTrack, AlbumUtility.ComposerPersonTypes.Author);
                if (!string.IsNullOrEmpty(AuthorName))
                {
                    if (!string.IsNullOrEmpty(ComposerName))
                    {
                        ComposerName = ComposerName + " • " + AuthorName;
                    }
                    else
                    {
                        ComposerName = AuthorName;
                    }
                }


                if (!string.IsNullOrEmpty(ComposerName))
                {
                    LabelComposerName.Visibility = ViewStates.Visible;
                    LabelComposerName.LayoutParameters.Height = AlbumInfoSubRowHeight;
                    LabelComposerName.Gravity = GravityFlags.Center;
                    LabelComposerName.Text = ComposerName;
                    LabelComposerName.Selected = true;
                    AlbumInfoTotalHeight += AlbumInfoSubRowHeight;
                }
                else
                {
                    LabelComposerName.Visibility = ViewStates.Gone;
                    LabelComposerName.LayoutParameters.Height = 0;
                    AlbumInfoTotalHeight = AlbumInfoTotalHeight;
                }
                //Set Arranger
                string ArrangerName = AlbumUtility.GetTrackComposers(AndroidGlobal.CurrentPlayingTrack, AlbumUtility.ComposerPersonTypes.Arranger);
                if (!string.IsNullOrEmpty(ArrangerName))
                {
                    ArrangerName = ArrangerName + " - arranger(s)";
                }
                //Get Lyricist
                string Lyricist = AlbumUtility.GetTrackComposers(AndroidGlobal.CurrentPlayingTrack, AlbumUtility.ComposerPersonTypes.Lyricist);
                if (!string.IsNullOrEmpty(Lyricist))
                {
                    Lyricist = Lyricist + " - lyricist(s)";
                    if (!string.IsNullOrEmpty(ArrangerName))
                    {
                        ArrangerName = ArrangerName + " • " + Lyricist;
                    }
                    else
                    {
                        ArrangerName = Lyricist;
                    }
                }
                if (!string.IsNullOrEmpty(ArrangerName))
                {
                    LabelArrangerName.Visibility = ViewStates.Visible;
                    LabelArrangerName.LayoutParameters.Height = AlbumInfoSubRowHeight;
                    LabelArrangerName.Gravity = GravityFlags.Center;
                    LabelArrangerName.Text = ArrangerName;
                    LabelArrangerName.Selected = true;
                    AlbumInfoTotalHeight += AlbumInfoSubRowHeight;
                }
                else
                {
                    LabelArrangerName.Visibility = ViewStates.Gone;
                    LabelArrangerName.LayoutParameters.Height = 0;
                    AlbumInfoTotalHeight = AlbumInfoTotalHeight;
                }

                //Set the track Group and title
                if (AndroidGlobal.CurrentPlayingTrack.Group.Trim().ToLower() == AndroidGlobal.CurrentPlayingTrack.Title.Trim().ToLower())
                {
                    LabelTrackTitle.Visibility = ViewStates.Gone;
                    LabelTrackTitle.LayoutParameters.Height = 0;
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.Group))
                    {
                        LabelWorkTitle.Visibility = ViewStates.Visible;
                        LabelWorkTitle.LayoutParameters.Height = AlbumInfoSubRowHeight;
                        LabelWorkTitle.Gravity = GravityFlags.Center;
                        LabelWorkTitle.Text = AndroidGlobal.CurrentPlayingTrack.Group;
                        LabelWorkTitle.Selected = true;
                        AlbumInfoTotalHeight += AlbumInfoSubRowHeight;
                    }
                    else
                    {
                        LabelWorkTitle.Visibility = ViewStates.Gone;
                        LabelWorkTitle.LayoutParameters.Height = 0;
                        AlbumInfoTotalHeight = AlbumInfoTotalHeight;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.Group))
                    {
                        LabelWorkTitle.Visibility = ViewStates.Visible;
                        LabelWorkTitle.LayoutParameters.Height = AlbumInfoSubRowHeight;
                        LabelWorkTitle.Gravity = GravityFlags.Center;
                        LabelWorkTitle.Text = AndroidGlobal.CurrentPlayingTrack.Group;
                        LabelWorkTitle.Selected = true;
                        AlbumInfoTotalHeight += AlbumInfoSubRowHeight;
                    }
                    else
                    {
                        LabelWorkTitle.Visibility = ViewStates.Gone;
                        LabelWorkTitle.LayoutParameters.Height = 0;
                        AlbumInfoTotalHeight = AlbumInfoTotalHeight;
                    }
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.Title))
                    {
                        LabelTrackTitle.Visibility = ViewStates.Visible;
                        LabelTrackTitle.LayoutParameters.Height = AlbumInfoSubRowHeight;
                        LabelTrackTitle.Gravity = GravityFlags.Center;
                        LabelTrackTitle.Text = AndroidGlobal.CurrentPlayingTrack.Title;
                        LabelTrackTitle.Selected = true;
                        AlbumInfoTotalHeight += AlbumInfoSubRowHeight;
                    }
                    else
                    {
                        LabelTrackTitle.Visibility = ViewStates.Gone;
                        LabelTrackTitle.LayoutParameters.Height = 0;
                        AlbumInfoTotalHeight = AlbumInfoTotalHeight;
                    }
                }

                //Set Artist name
                string PerformerArtist = AlbumUtility.GetTrackPerformers(AndroidGlobal.CurrentPlayingTrack);
                if (!string.IsNullOrEmpty(PerformerArtist))
                {
                    LabelArtistName.Visibility = ViewStates.Visible;
                    LabelArtistName.LayoutParameters.Height = AlbumInfoSubRowHeight;
                    LabelArtistName.Gravity = GravityFlags.Center;
                    LabelArtistName.Text = PerformerArtist;
                    LabelArtistName.Selected = true;
                    AlbumInfoTotalHeight += AlbumInfoSubRowHeight;
                }
                else
                {
                    LabelArtistName.Visibility = ViewStates.Gone;
                    LabelArtistName.LayoutParameters.Height = 0;
                    AlbumInfoTotalHeight = AlbumInfoTotalHeight;
                }

                //Set playing duration and progress
                LabelDuration.Text = AndroidGlobal.CurrentPlayingTrack.Duration;
                // Resets the elapsed label for the newly bound track; InitializePlayer replaces it
                // with the real position right after.
                LabelCurrentTime.Text = "00:00:00";

                //Load the track cover and set the gradient background
                if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes) && AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes.Contains(OfflineHelper.GetLibraryPath()))
                {
                    string imageUrl = "";
                    imageUrl = string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes) ? imageUrl = "drawable://" + Resource.Drawable.cover_default : File.Exists(AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes) ? imageUrl = AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes : imageUrl = "drawable://" + Resource.Drawable.cover_default;
                    var BitmapFacStream = BitmapFactory.DecodeFile(imageUrl);
                    LoadedAlbumCover.SetImageBitmap(BitmapFacStream);
                    SetGradientBackground(true, BitmapFacStream);
                }
                else
                {
                    Picasso.With(this).Load(AndroidGlobal.CurrentPlayingTrack.TrackCoverHighRes).Placeholder(Resource.Drawable.cover_default).Into(LoadedAlbumCover, new Action(() =>
                    {
                        var value = LoadedAlbumCover.Drawable;
                        var bm = ((BitmapDrawable)value).Bitmap;
                        SetGradientBackground(true, bm);
                    }), new Action(() =>
                    {
                        SetGradientBackground(false, null);
                    }));
                }

                //计算专辑信息头部需要的空间
                int nHeaderHeightBySquare = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(40);
                int nHeaderHeightByClildPlayer = vContainerPlayerProgress.Top + AlbumInfoTotalHeight;

                //默认设置AlbumHeaderView布局为正方形，保证在不同设备上信息展示效果一致
                AlbumHeaderView.LayoutParameters.Height = nHeaderHeightBySquare;
                AlbumHeaderView.Invalidate();

                //如果计算出的底部执行高度小于1:1方形高度，则更新专辑信息头部为两者差距皆可
                if (AlbumHeaderView.Bottom > nHeaderHeightByClildPlayer)
                {
                    int nStillOut = AlbumHeaderView.Bottom - nHeaderHeightByClildPlayer;
                    nHeaderHeightBySquare -= nStillOut;
                    AlbumHeaderView.LayoutParameters.Height = nHeaderHeightBySquare;
                    AlbumHeaderView.Invalidate();
                }

            }
            catch (Exception ex)
            {
                // Stops any loading indicator, since several callers start one before this method
                // runs.
                ScreenUtility.StopLoading();
                System.Console.WriteLine(ex.Message); // Just to log errors, if any
            }
        }

        /// <summary>
        /// Initializes the player.
        /// This function is used to set the initial steps.
        /// </summary>
        private void InitializePlayer()
        {
            // Any existing timer is disposed first so that only one polling loop exists. While the
            // service reports Playing, a new timer fires at once and then every 0.05 s, posting
            // UpdateCurrentTime to the UI thread because timer callbacks run on a thread-pool
            // thread.
            if (timer != null)
            {
                timer.Dispose();
            }

            if (App.Current.QUATELORMediaService.MediaPlayerState == PlaybackStateCode.Playing)
            {
                timer = new System.Threading.Timer(_ =>
                {
                    RunOnUiThread(() =>
                    {
                        UpdateCurrentTime();
                    });
                }, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(0.05));
            }
            else
            {
                // When not playing, the views are updated once so a paused or stopped track still
                // shows its position, and no polling continues.
                UpdateCurrentTime();
                timer = null;
            }
        }

        /// <summary>
        /// Btns the repeat click.
        /// Handle when user press repeat button. 
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void BtnRepeat_Click(object sender, EventArgs e)
        {
            // Flips the global loop flag, recolours the button and saves the flag as JSON so it
            // survives restarts. HandleMediaEnded reads the same flag to decide whether to show
            // the paused icon.
            if (Globals.isPlayListLoop)
            {
                Globals.isPlayListLoop = false;
                btnRepeat.SetTextColor(AndroidColors.SELBERIOColorWhite);
            }
            else
            {
                Globals.isPlayListLoop = true;
                btnRepeat.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
            }
            btnRepeat.Selected = Globals.isPlayListLoop;
            AndroidUserDefaultSetting.SetUserDefault("isPlayListLoop", JsonConvert.SerializeObject(Globals.isPlayListLoop));
        }

        /// <summary>
        /// Buttons the next click.
        /// Handle when user press the next song button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void BtnNext_Click(object sender, EventArgs e)
        {
            // Polling stops before skipping so it does not show the old track's position. It
            // restarts when the service raises MediaPrepared or MediaPlayingState, whose handlers
            // call InitializePlayer.
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            App.Current.QUATELORMediaService.Next();
        }

        /// <summary>
        /// Buttons the previous click.
        /// Handle when user press the pre song button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void BtnPrevious_Click(object sender, EventArgs e)
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            App.Current.QUATELORMediaService.Previous();

        }

        /// <summary>
        /// Buttons the shuffle click.
        /// Handle user pressd the shuffle button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void BtnShuffle_Click(object sender, EventArgs e)
        {
            // Turning shuffle off maps the play index back to the original order using the track's
            // 1-based Seq. For example, shuffled index 0 holding Seq 5 becomes index 4. The saved
            // original list is then restored when it is non-empty.
            if (Globals.isPlayListShuffle)
            {
                Globals.isPlayListShuffle = false;
                btnShuffle.SetTextColor(AndroidColors.SELBERIOColorWhite);
                //restore the play number to the position of the current track in the original list
                Globals.iPlayNumber = AndroidGlobal.CurrentPlayingList[Globals.iPlayNumber].Seq - 1;
                if (AndroidGlobal.OriginalPlayList != null && AndroidGlobal.OriginalPlayList.Count > 0)
                {
                    AndroidGlobal.CurrentPlayingList = AndroidGlobal.OriginalPlayList;
                }
            }
            else
            {
                // Turning shuffle on keeps a reference to the current list as the original so it
                // can be restored later, then replaces it with a shuffled list.
                AndroidGlobal.OriginalPlayList = AndroidGlobal.CurrentPlayingList;
                Globals.isPlayListShuffle = true;
                btnShuffle.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
                // The shuffled list starts with the playing track, so the play index becomes 0.
                AndroidGlobal.CurrentPlayingList = PlayersUtility.GetShuffleList(Globals.iPlayNumber, AndroidGlobal.CurrentPlayingList);
                Globals.iPlayNumber = 0;
            }
            btnShuffle.Selected = Globals.isPlayListShuffle;
            AndroidUserDefaultSetting.SetUserDefault("isPlayListShuffle", JsonConvert.SerializeObject(Globals.isPlayListShuffle));
        }

        /// <summary>
        /// Buttons the play click.
        /// handle left and middle button click event, 
        /// if it is not the first time play
        ///     left button controls start play or pause
        ///     middle button controls first track play or last track play
        ///     
        /// middle button(thru event StartOrPause()):
        ///     when first time play, it will play the current track,
        ///     after that, it will pause or resume (thru event)
        /// left button(thru event Next()):
        ///     if reach the current play list end, it will go back to the first track in play list     
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void BtnPlay_Click(object sender, EventArgs e)
        {
            try
            {
                // With no playback state yet, the first press starts the current track from the
                // current list. It clears the error and last-song flags, marks audio as playing
                // and shows the footer, and derives the play index from the track's 1-based Seq.
                // Later presses toggle between start and pause.
                if (App.Current.QUATELORMediaService.MediaPlayerState == PlaybackStateCode.None)
                {
                    Globals.HandlingOnError = false;
                    Globals.LastPlaySong = false;
                    App.Current.QUATELORMediaService.PlayCurrentTrackFromCurrentList(this);
                    Globals.isShowPlayingFooter = true;
                    Globals.isAudioPlaying = true;
                    Globals.iPlayNumber = AndroidGlobal.CurrentPlayingTrack.Seq - 1;
                    SetPlayIcons(Globals.isAudioPlaying);
                    InitializePlayer();
                }
                else
                {
                    App.Current.QUATELORMediaService.StartOrPause(this);
                    // The icon follows Globals.isAudioPlaying as it stands after StartOrPause, and
                    // InitializePlayer then starts or stops polling according to the service
                    // state.
                    SetPlayIcons(Globals.isAudioPlaying);
                    InitializePlayer();
                }
            }
            catch (Exception ex)
            {
                // The alert text depends on PlayerType: a type containing "Offline"
                // (case-sensitive here) reports corrupted offline content, and any other type
                // reports that no audio is available.
                System.Console.WriteLine(ex.Message);
                string ErrMessage = "";
                if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Contains("Offline"))
                {
                    ErrMessage = Messages.OfflineContent_TrackCorrupted;
                }
                else
                {
                    ErrMessage = Messages.Err_NoAudio;
                }
                AlertUtility.Alert(this, Messages.Val_title, ErrMessage, false);
            }
        }

        /// <summary>
        /// Sets the play icons.
        /// Switch play icon between paused and playing.
        /// </summary>
        /// <param name="isaudioplaying">If set to <c>true</c> isaudioplaying.</param>
        private void SetPlayIcons(bool isaudioplaying)
        {
            // The playing state shows one glyph with no padding. The paused state shows the other
            // glyph with a 7 dp left padding, the same values SetupControls uses initially.
            if (isaudioplaying)
            {
                btnPlay.Text = '\uF04C'.ToString();
                btnPlay.SetPadding(0, 0, 0, 0);
                btnPlay.Tag = "Playing";
            }
            else
            {
                btnPlay.Text = '\uF04B'.ToString();
                btnPlay.SetPadding(SELBERIOUtility.ConvertDPToPixels(7), 0, 0, 0);
                btnPlay.Tag = "Paused";
            }
        }

        /// <summary>
        /// Sets the dynamic gradient background.
        /// This function is used to get the dynamic background from the image resource.
        /// </summary>
        private void SetGradientBackground(bool SuccessImageLoad = true, Bitmap bm = null)
        {
            try
            {
                // With a bitmap, ColorThief takes its dominant colour (sampling quality 10, white
                // not ignored). The page background becomes a top-to-bottom gradient from that
                // colour to a fixed dark grey RGB(30, 40, 45). Without one, a fixed four-stop
                // gradient is used.
                if (SuccessImageLoad && bm != null)
                {
                    ColorThiefDotNet.Color drawableColor = new ColorThief().GetColor(bm, 10, false).Color;
                    int[] gradientColors =
                    {
                        new Android.Graphics.Color(drawableColor.R, drawableColor.G, drawableColor.B, drawableColor.A),
                        new Android.Graphics.Color(30, 40, 45)
                    };
                    GradientDrawable gd = new GradientDrawable(GradientDrawable.Orientation.TopBottom, gradientColors);
                    gd.SetCornerRadius(0f);
                    // API 16 and above set the Background property; older versions use
                    // SetBackgroundDrawable. The same split appears wherever a background drawable
                    // is set in this class.
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                    {
                        AudioPlayerMainContainer.Background = gd as Drawable;
                    }
                    else
                    {
                        AudioPlayerMainContainer.SetBackgroundDrawable(gd as Drawable);
                    }
                }
                else
                {
                    //this drawable is to use without album image
                    int[] gradientColors = { new Android.Graphics.Color(0, 0, 0, 128), AndroidColors.SELBERIOColorPlayerBG, new Android.Graphics.Color(30, 40, 45), new Android.Graphics.Color(30, 40, 45) };
                    GradientDrawable gd = new GradientDrawable(GradientDrawable.Orientation.TopBottom, gradientColors);
                    gd.SetCornerRadius(0f);
                    if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                    {
                        AudioPlayerMainContainer.Background = gd as Drawable;
                    }
                    else
                    {
                        AudioPlayerMainContainer.SetBackgroundDrawable(gd as Drawable);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region Functions for Add To/Playlist
        /// <summary>
        /// Gets the user playlist.
        /// Get user playlist from api and set menu to right icon
        /// </summary>
        /// <param name="menu">Menu.</param>
        private async void GetUserPlaylist(IMenu menu)
        {
            // Fetches the user's playlist tree to decide which icons to add. If the API is not
            // ready the method returns before adding any icon. The view icon is always added
            // afterwards, and HavePermission records whether any entry allows adding. Exceptions
            // are shown to the user as an alert.
            try
            {
                //Check if ok to call API
                if (!AndroidAPI.IfReadyToCallAPI(this))
                {
                    return;
                }
                var response = await AndroidAPI.CallGetCurrentUserPlayList(AndroidAPI.GetPlayList);

                if (response.StatusCode == System.Net.HttpStatusCode.OK && response.Data.Resources != null)
                {
                    // Only entries with AddToList set count; an OK response with none of them is
                    // treated like a failed response.
                    List<ResourcesModel> PlayListData = response.Data.Resources.Where(t => t.AddToList == true).ToList();
                    if (PlayListData != null && PlayListData.Count > 0)
                    {
                        HavePermission = true;
                        SetupOptionMenu(menu, true);
                    }
                    else
                    {
                        HavePermission = false;
                        SetupOptionMenu(menu, false);
                    }
                }
                else
                {
                    HavePermission = false;
                    SetupOptionMenu(menu, false);
                }
            }
            catch (Exception ex)
            {
                AlertUtility.Alert(this, Messages.Val_title, ex.Message, false);
            }
        }
        #endregion

        #region Functions for More Menu Options
        /// <summary>
        /// Ups the date horizontal scroll. This is to page forward or backward.
        /// </summary>
        public void UpdateHorizontalScroll()
        {
            // Toggles the pager: any page after the first goes back to the cover, and the cover
            // goes forward to page 1, with a smooth scroll.
            if (LoadedAlbumInfoView != null)
            {
                if (LoadedAlbumInfoView.CurrentItem > 0)
                {
                    LoadedAlbumInfoView.SetCurrentItem(0, true);
                }
                else
                {
                    LoadedAlbumInfoView.SetCurrentItem(1, true);
                }
            }
        }

        /// <summary>
        /// Updates the current time. This function is for updating the track progress
        /// </summary>
        private void UpdateCurrentTime()
        {
            // Called every 50 ms from the timer and after seeks. Duration and position come from
            // the service. If the service has no duration yet, the slider maximum falls back to
            // the track's listed duration in seconds × 1000; for example, 210 s gives 210000.
            // Positions of zero or below show as zero.
            try
            {
                if (ProcessSlider != null)
                {
                    if (App.Current.QUATELORMediaService.Duration > 0)
                    {
                        ProcessSlider.Max = App.Current.QUATELORMediaService.Duration;
                    }
                    else
                    {
                        ProcessSlider.Max = AlbumUtility.GetSec(AndroidGlobal.CurrentPlayingTrack.Duration) * 1000;
                    }

                    if (App.Current.QUATELORMediaService.Position > 0)
                    {
                        ProcessSlider.Progress = App.Current.QUATELORMediaService.Position;
                    }
                    else
                    {
                        ProcessSlider.Progress = 0;
                    }
                }

                if (LabelCurrentTime != null)
                {
                    if (App.Current.QUATELORMediaService.Position > 0)
                    {
                        LabelCurrentTime.Text = AlbumUtility.GetFormattedTime(App.Current.QUATELORMediaService.Position);
                    }
                    else
                    {
                        LabelCurrentTime.Text = AlbumUtility.GetFormattedTime(0);
                    }
                }

                if (LabelDuration != null)
                {
                    if (App.Current.QUATELORMediaService.Duration > 0)
                    {
                        LabelDuration.Text = AlbumUtility.GetFormattedTime(App.Current.QUATELORMediaService.Duration);
                    }
                    else
                    {
                        // Without a service duration, the label shows the track's own duration
                        // string unchanged, as SetAlbumInfo does.
                        LabelDuration.Text = AndroidGlobal.CurrentPlayingTrack.Duration;
                    }

                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void ShowAudioPlayerPageRightMenu()
        {
            try
            {
                // The menu entries are read from AndroidGlobal.AudioPlayerPageRightMenuList after
                // SetAudioPlayerMenuAppDefault is called with the current track and whether the
                // add option applies.
                bool ShowAddOption = Globals.IsFreeUser == false;
                LoginUtility.SetAudioPlayerMenuAppDefault(AndroidGlobal.CurrentPlayingTrack, ShowAddOption);

                RightMenuAdapter = new AudioPlayerPageRightMenuAdapter(this, AndroidGlobal.AudioPlayerPageRightMenuList);
                RightMenuAdapter.ItemClick += (object sender, AudioPlayerPageRightMenuAdapterClickEventArgs args) =>
                {
                    DoMenuAction(args);
                };

                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                alert.SetTitle("");
                alert.SetMessage("");
                RightMenuView = alert.Create();
                // The dialog is not shown while the activity is finishing, since showing a window
                // for a finishing activity can fail.
                if (this.IsFinishing) return;

                // The dialog is shown before its window content is replaced, so the custom menu
                // layout installed next takes the place of the empty title and message.
                RightMenuView.Show();
                var window = RightMenuView.Window;
                window.SetContentView(Resource.Layout.AudioPlayerPageRightMenu);
                window.Attributes.WindowAnimations = Resource.Style.dialog_submenu_show_amination;

                Drawable background;
                if ((int)Build.VERSION.SdkInt >= 21)
                {
                    background = GetDrawable(Resource.Drawable.dialog_full_transparent);
                }
                else
                {
                    background = this.Resources.GetDrawable(Resource.Drawable.dialog_full_transparent);
                }
                window.SetBackgroundDrawable(background);
                window.SetDimAmount(0.80f);
                window.AddFlags(WindowManagerFlags.BlurBehind);
                // The dialog fills the whole screen over a transparent background with 80% dim and
                // blur behind. Its text views and list come from the custom menu layout, not the
                // AlertDialog's own views.
                window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

                TextView Name = window.FindViewById<TextView>(Resource.Id.txtTrackTitle);
                Name.Text = AndroidGlobal.CurrentPlayingTrack.Title;
                Name.Gravity = GravityFlags.Center;

                TextView Album = window.FindViewById<TextView>(Resource.Id.txtTrackAlbum);
                Album.Text = AndroidGlobal.CurrentPlayingTrack.AlbumTitle;
                Album.Gravity = GravityFlags.Center;

                //This is to calculate the image size for the menu picture
                int TempWidthOne = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                int TempWidthTwo = TempWidthOne;
                if (TempWidthOne > SELBERIOUtility.ConvertDPToPixels(400))
                {
                    TempWidthTwo = SELBERIOUtility.ConvertDPToPixels(400);
                }
                else if (TempWidthOne > SELBERIOUtility.ConvertDPToPixels(200))
                {
                    TempWidthTwo = SELBERIOUtility.ConvertDPToPixels(200);
                }

                ImageView menuCoverImage = window.FindViewById<ImageView>(Resource.Id.menu_image);
                menuCoverImage.LayoutParameters.Height = TempWidthTwo;

                //Display the album photo
                if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes) && AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes.Contains(OfflineHelper.GetLibraryPath()))
                {
                    string imageUrl = "";
                    imageUrl = string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes) ? imageUrl = "drawable://" + Resource.Drawable.cover_default : File.Exists(AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes) ? imageUrl = AndroidGlobal.CurrentPlayingTrack.TrackCoverOfflineHiRes : imageUrl = "drawable://" + Resource.Drawable.cover_default;
                    var BitmapFacStream = BitmapFactory.DecodeFile(imageUrl);
                    menuCoverImage.SetImageBitmap(BitmapFacStream);
                }
                else
                {
                    Picasso.With(this).Load(AndroidGlobal.CurrentPlayingTrack.TrackCoverHighRes).Placeholder(Resource.Drawable.cover_default).Into(menuCoverImage);
                }


                RecyclerView rvMenu = window.FindViewById<RecyclerView>(Resource.Id.rvRightMenu);
                LinearLayoutManager layoutManager = new LinearLayoutManager(this);
                rvMenu.SetAdapter(RightMenuAdapter);
                rvMenu.SetLayoutManager(layoutManager);
                rvMenu.SetBackgroundColor(Android.Graphics.Color.Transparent);


                RightMenuView.SetTitle("");
                RightMenuView.SetMessage("");
                // Touches outside do not close the menu; it closes only through an entry handled
                // in DoMenuAction.
                RightMenuView.SetCanceledOnTouchOutside(false);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void DoMenuAction(AudioPlayerPageRightMenuAdapterClickEventArgs args)
        {
            // Entries are matched by lowercased name, in order: exact "cancel", then names
            // containing "add", "download" or "view"; the first match wins. Each handled entry
            // dismisses and disposes the dialog first. Add and download then run only for online
            // tracks with album info loaded.
            if (args != null && RightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower() == "cancel")
            {
                RightMenuView.Dismiss();
                RightMenuView.Dispose();
            }
            else if (args != null && RightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower().Contains("add"))
            {
                RightMenuView.Dismiss();
                RightMenuView.Dispose();

                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentAlbumInfo != null && !AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower().Contains("offline"))
                {
                    ToAddTrackToPlaylist(AndroidGlobal.CurrentPlayingTrack);
                }
            }
            else if (args != null && RightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower().Contains("download"))
            {
                RightMenuView.Dismiss();
                RightMenuView.Dispose();

                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentAlbumInfo != null && !AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower().Contains("offline"))
                {
                    ToDownloadTrack(AndroidGlobal.CurrentPlayingTrack);
                }
            }
            else if (args != null && RightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower().Contains("view"))
            {
                RightMenuView.Dismiss();
                RightMenuView.Dispose();

                // Uses the same PlayerType routing as the toolbar's ID 2 icon.
                if (AndroidGlobal.CurrentPlayingTrack != null)
                {
                    if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "album")
                    {
                        GoBackToAlbumPage();
                    }
                    else if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "offlinealbum")
                    {
                        GoBackToAlbumPage(true);
                    }
                    else if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "playlist")
                    {
                        GoBackToPlaylistPage();
                    }
                    else if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "offlineplaylist")
                    {
                        GoBackToPlaylistPage(true);
                    }
                }
            }
        }

        /// <summary>
        /// Gos the back to previous.
        /// </summary>
        private void GoBackToPrevious()
        {
            // If a different page is below this one in the navigation record, the record is popped
            // and this activity finishes. With no previous page, or when the one below is another
            // player page, HomePage is started from the application context with NewTask and
            // ClearTop, and the navigation record is emptied.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "audioplayerpage")
                {
                    NavigationUtility.RemoveLastPage();
                    Finish();
                }
                else
                {
                    Android.Content.Intent intent = new Android.Content.Intent(Android.App.Application.Context, typeof(HomePage));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    NavigationUtility.ClearNavigationStack();
                    Android.App.Application.Context.StartActivity(intent);
                }
            }
            else
            {
                Android.Content.Intent intent = new Android.Content.Intent(Android.App.Application.Context, typeof(HomePage));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                NavigationUtility.ClearNavigationStack();
                Android.App.Application.Context.StartActivity(intent);
            }
        }

        /// <summary>
        /// Gos the back to album page.
        /// </summary>
        private void GoBackToAlbumPage(bool offlinemode = false)
        {
            // Decides between plain back navigation and opening a new album page. Going back is
            // used only when the previous page is an album page and the persisted LastCatalogueID
            // (a JSON string) equals the current album's Id. Otherwise the offlinemode flag picks
            // AlbumPage or OfflineAlbumPage. Any exception, including no previous page, is shown
            // as an alert.
            try
            {
                bool SameAlbum = false;
                string PrevPage = NavigationUtility.GetPreviousPage().ToLower();
                if (PrevPage == "albumpage")
                {
                    //change it back to albumpage
                    string LastVisitAlbumPage = AndroidUserDefaultSetting.GetUserDefault("LastCatalogueID");
                    if (!string.IsNullOrEmpty(LastVisitAlbumPage))
                    {
                        if (JsonConvert.DeserializeObject<string>(LastVisitAlbumPage) == AndroidGlobal.CurrentAlbumInfo.Id)
                        {
                            SameAlbum = true;
                        }
                        else
                        {
                            SameAlbum = false;
                        }
                    }
                    else
                    {
                        SameAlbum = false;
                    }

                }
                else if (PrevPage == "offlinealbumpage")
                {
                    //change it back to albumpage
                    string LastVisitAlbumPage = AndroidUserDefaultSetting.GetUserDefault("LastCatalogueID");
                    if (!string.IsNullOrEmpty(LastVisitAlbumPage))
                    {
                        if (JsonConvert.DeserializeObject<string>(LastVisitAlbumPage) == AndroidGlobal.CurrentAlbumInfo.Id)
                        {
                            SameAlbum = true;
                        }
                        else
                        {
                            SameAlbum = false;
                        }
                    }
                    else
                    {
                        SameAlbum = false;
                    }
                }
                else
                {
                    SameAlbum = false;
                }

                // Both branches set the footer flag so the destination shows the now-playing
                // footer.
                if(SameAlbum)
                {
                    Globals.isShowPlayingFooter = true;
                    GoBackToPrevious();
                }
                else
                {
                    Globals.isShowPlayingFooter = true;
                    if (offlinemode)
                    {
                        Android.Content.Intent intent = new Android.Content.Intent(this, typeof(OfflineAlbumPage));
                        // The catalogue ID is passed JSON-serialized, matching the format
                        // LastCatalogueID is read in above.
                        intent.PutExtra("CatalogueID", JsonConvert.SerializeObject(AndroidGlobal.CurrentAlbumInfo.Id));
                        StartActivity(intent);
                    }
                    else
                    {
                        Android.Content.Intent intent = new Android.Content.Intent(this, typeof(AlbumPage));
                        intent.PutExtra("CatalogueID", JsonConvert.SerializeObject(AndroidGlobal.CurrentAlbumInfo.Id));
                        StartActivity(intent);
                    }
                }
            }
            catch (Exception ex)
            {
                AlertUtility.Alert(this, Messages.Val_title, ex.Message, false);
            }

        }

        /// <summary>
        /// Gos the back to playlist page.
        /// </summary>
        public void GoBackToPlaylistPage(bool offlinemode = false)
        {
            // Works like GoBackToAlbumPage, but the "same" check compares the persisted
            // LastSelectedPlaylist, deserialized as ResourcesModel, by Resource with the current
            // album info's Resource. The previous page must be a playlist data page.
            try
            {
                bool SameAlbum = false;
                string PrevPage = NavigationUtility.GetPreviousPage().ToLower();
                if (PrevPage == "playlistdatapage")
                {
                    //change it back to playlist page
                    string LastVisitPlaylistPage = AndroidUserDefaultSetting.GetUserDefault("LastSelectedPlaylist");
                    if (!string.IsNullOrEmpty(LastVisitPlaylistPage))
                    {
                        if (JsonConvert.DeserializeObject<ResourcesModel>(LastVisitPlaylistPage).Resource == AndroidGlobal.CurrentAlbumInfo.Resource)
                        {
                            SameAlbum = true;
                        }
                        else
                        {
                            SameAlbum = false;
                        }
                    }
                    else
                    {
                        SameAlbum = false;
                    }

                }
                else if (PrevPage == "offlineplaylistdatapage")
                {
                    //change it back to playlist page
                    string LastVisitPlaylistPage = AndroidUserDefaultSetting.GetUserDefault("LastSelectedPlaylist");
                    if (!string.IsNullOrEmpty(LastVisitPlaylistPage))
                    {
                        if (JsonConvert.DeserializeObject<ResourcesModel>(LastVisitPlaylistPage).Resource == AndroidGlobal.CurrentAlbumInfo.Resource)
                        {
                            SameAlbum = true;
                        }
                        else
                        {
                            SameAlbum = false;
                        }
                    }
                    else
                    {
                        SameAlbum = false;
                    }
                }
                else
                {
                    SameAlbum = false;
                }

                if(SameAlbum)
                {
                    Globals.isShowPlayingFooter = true;
                    GoBackToPrevious();
                }
                else
                {
                    Globals.isShowPlayingFooter = true;
                    if (offlinemode)
                    {
                        // The offline page takes a PlaylistViewModel and the online page a
                        // ResourcesModel; both carry only the name and resource of the current
                        // playlist, serialized as JSON.
                        PlaylistViewModel model = new PlaylistViewModel();
                        model.Name = AndroidGlobal.CurrentAlbumInfo.Title;
                        model.Resource = AndroidGlobal.CurrentAlbumInfo.Resource;

                        Android.Content.Intent intent = new Android.Content.Intent(this, typeof(OfflinePlaylistDataPage));
                        intent.PutExtra("SelectedPlaylist", JsonConvert.SerializeObject(model));
                        StartActivity(intent);
                    }
                    else
                    {
                        ResourcesModel model = new ResourcesModel();
                        model.Name = AndroidGlobal.CurrentAlbumInfo.Title;
                        model.Resource = AndroidGlobal.CurrentAlbumInfo.Resource;

                        Android.Content.Intent intent = new Android.Content.Intent(this, typeof(PlaylistDataPage));
                        intent.PutExtra("SelectedPlaylist", JsonConvert.SerializeObject(model));
                        StartActivity(intent);
                    }
                }
            }
            catch (Exception ex)
            {
                AlertUtility.Alert(this, Messages.Val_title, ex.Message, false);
            }
        }
        #endregion

        #region Functions for Playlist
        /// <summary>
        /// Prepares the tracks and opens the picker at Tab level. A work expands to copies of every
        /// track in it; each copy carries only the listed fields, and other properties keep their
        /// defaults. The exact "playlist" PlayerType marks the source playlist for exclusion in
        /// BindUserPlaylistData.
        /// </summary>
        private void ToAddTrackToPlaylist(TrackViewModel selectedTrack)
        {
            if (selectedTrack.PlayerType.Trim().ToLower() == "playlist")
            {
                isPlayerTypePlaylist = true;
            }
            else
            {
                isPlayerTypePlaylist = false;
            }
            //Check if this is a work in album
            //if this is a work, then loop for getting all tracks to add
            List<TrackViewModel> SelectedTrack = new List<TrackViewModel>();
            if (selectedTrack.DisplayAsWork && selectedTrack.TGTracks != null && selectedTrack.TGTracks.Count > 0)
            {
                SelectedTrack = selectedTrack.TGTracks.Select(t => new TrackViewModel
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
                SelectedTrack.Add(selectedTrack);
            }
            PlaylistLevel = "Tab";
            TracksToBeAdded = SelectedTrack;
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle("");
            alert.SetMessage("");
            UserPlaylistMenuView = alert.Create();
            // Same guard as the overflow menu: no dialog is shown while the activity is finishing,
            // and the picker state set above stays in place.
            if (this.IsFinishing) return;

            UserPlaylistMenuView.Show();
            var window = UserPlaylistMenuView.Window;
            window.SetContentView(Resource.Layout.LayoutUserPlaylistMenu);
            window.Attributes.WindowAnimations = Resource.Style.dialog_submenu_show_amination;

            Drawable background;
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                background = GetDrawable(Resource.Drawable.dialog_full_transparent);
            }
            else
            {
                background = this.Resources.GetDrawable(Resource.Drawable.dialog_full_transparent);
            }
            window.SetBackgroundDrawable(background);
            window.SetDimAmount(0.80f);
            window.AddFlags(WindowManagerFlags.BlurBehind);
            window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            UserListTitle = window.FindViewById<TextView>(Resource.Id.txtTrackTitle);
            UserListTitle.Gravity = GravityFlags.Center;

            UserListCreate = window.FindViewById<Button>(Resource.Id.btnCreateList);
            // The Create button is hidden at Tab level and made visible at Folder and Playlist
            // levels by BindUserPlaylistData, the only levels where HandleCreateButtonEvent acts.
            UserListCreate.Visibility = ViewStates.Invisible;
            //set rounded border
            float BtnCreateHeight = UserListCreate.LayoutParameters.Height;
            GradientDrawable CreateDrawObject = new GradientDrawable();
            CreateDrawObject = BitmapUtility.GetRoundedCorners(this, BtnCreateHeight, AndroidColors.SELBERIOColorLightBlue);
            if ((int)Build.VERSION.SdkInt >= 16)
                UserListCreate.Background = CreateDrawObject as Drawable;
            else
                UserListCreate.SetBackgroundDrawable(CreateDrawObject as Drawable);
            UserListCreate.Click += (object sender, EventArgs e) =>
            {
                HandleCreateButtonEvent();
            };

            UserListCancel = window.FindViewById<Button>(Resource.Id.btnCancelList);
            //set rounded border
            float BtnCancelHeight = UserListCancel.LayoutParameters.Height;
            GradientDrawable CancelDrawObject = new GradientDrawable();
            CancelDrawObject = BitmapUtility.GetRoundedCorners(this, BtnCancelHeight, AndroidColors.SELBERIOColorWhite);
            if ((int)Build.VERSION.SdkInt >= 16)
                UserListCancel.Background = CancelDrawObject as Drawable;
            else
                UserListCancel.SetBackgroundDrawable(CancelDrawObject as Drawable);
            UserListCancel.Click += (object sender, EventArgs e) =>
            {
                HandleCancelButtonEvent();
            };


            UserListMenu = window.FindViewById<RecyclerView>(Resource.Id.rvRightMenu);
            // Loads the first level asynchronously; the list stays empty until the tabs response
            // is bound.
            GetUserPlaylistTabs();
        }

        /// <summary>
        /// Handles the create button event.
        /// </summary>
        private void HandleCreateButtonEvent()
        {
            // At Folder level Create makes a folder and at Playlist level a playlist. At Tab level
            // nothing happens, which matches the button being hidden there.
            string Title = "";
            bool IsHandled = false;
            //Check playlist level
            if (PlaylistLevel == "Folder")
            {
                Title = Messages.Prom_New_Folder;
                IsHandled = true;
                ShowCreateNewPlaylist(Title, true);
            }
            else if (PlaylistLevel == "Playlist")
            {
                //maximum level
                Title = Messages.Prom_New_Playlist;
                IsHandled = true;
                ShowCreateNewPlaylist(Title, false);
            }
            else
            {
                IsHandled = false;
            }
        }

        /// <summary>
        /// Shows the create new playlist.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="isFolder">If set to <c>true</c> is folder.</param>
        private void ShowCreateNewPlaylist(string title, bool isFolder)
        {
            // Shows a popup, one third of the screen tall and screen width minus 60 dp wide, to
            // name the new item. Both the keyboard Done action and the confirm button close it and
            // check the name. Empty names get a folder- or playlist-specific alert, and names over
            // 100 characters are rejected.
            try
            {
                RelativeLayout MainLayout = FindViewById<RelativeLayout>(Resource.Id.mainLayout);
                Android.Views.View ActPopupView = LayoutInflater.From(this).Inflate(Resource.Layout.NewPlaylistConfirmation, null);
                PopupWindow pop = new PopupWindow(ActPopupView, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), ScreenUtility.ScreenHeight / 3);
                pop.Focusable = true;
                pop.OutsideTouchable = false;
                TextView newTitulo = ActPopupView.FindViewById<TextView>(Resource.Id.createTitulo);
                newTitulo.Text = title;
                newTitulo.Gravity = GravityFlags.Center;
                EditText txtNewPlaylistName = ActPopupView.FindViewById<EditText>(Resource.Id.newPlaylistName);

                txtNewPlaylistName.RequestFocus();
                txtNewPlaylistName.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        txtNewPlaylistName.ClearFocus();
                        pop.Dismiss();

                        args.Handled = true;
                        if (txtNewPlaylistName.Text == string.Empty)
                        {
                            if (isFolder)
                            {
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder, false);
                            }
                            else
                            {
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist, false);
                            }
                        }
                        else if (txtNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong, false);
                        }
                        else
                        {
                            DoAddFolderPlaylist(txtNewPlaylistName.Text, isFolder);
                        }
                    }

                };

                Button ConfirmPlay = ActPopupView.FindViewById<Button>(Resource.Id.confirmPlayButton);
                ConfirmPlay.Click += (object sender, EventArgs args) =>
                {
                    txtNewPlaylistName.ClearFocus();
                    pop.Dismiss();

                    if (txtNewPlaylistName.Text == string.Empty)
                    {
                        if (isFolder)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder, false);
                        }
                        else
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist, false);
                        }
                    }
                    else if (txtNewPlaylistName.Text.Length > 100)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong, false);
                    }
                    else
                    {
                        DoAddFolderPlaylist(txtNewPlaylistName.Text, isFolder);
                    }
                };

                Button CancelPlay = ActPopupView.FindViewById<Button>(Resource.Id.cancelPlayButton);
                CancelPlay.Click += (object sender, EventArgs args) =>
                {
                    txtNewPlaylistName.ClearFocus();
                    pop.Dismiss();
                };

                pop.DismissEvent += delegate (object sender, System.EventArgs e)
                {
                    txtNewPlaylistName.ClearFocus();
                };

                // The popup is anchored to the picker dialog's focused view when there is one, or
                // else to its window's root view, so it appears over the dialog rather than the
                // page.
                if (UserPlaylistMenuView.CurrentFocus != null)
                {
                    pop.ShowAtLocation(UserPlaylistMenuView.CurrentFocus, GravityFlags.Center, 0, 0);
                }
                else
                {
                    pop.ShowAtLocation(UserPlaylistMenuView.Window.DecorView.RootView, GravityFlags.Center, 0, 0);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Dos the add folder playlist.
        /// </summary>
        /// <param name="newname">Newname.</param>
        /// <param name="isFolder">User choice create folder or create playlist </param>
        private async void DoAddFolderPlaylist(string newname, bool isFolder)
        {
            // Creates a folder or playlist under SelectedPlaylistResource. A new folder is opened
            // at once through GetPlaylistsUnderUserFolder. A new playlist is appended to the bound
            // list and rebound locally with the current title. A non-OK response only stops the
            // loading indicator.
            ScreenUtility.StartLoading(this, "");
            try
            {
                if (isFolder)
                {
                    IRestResponse<ResourceModel> response = await AndroidAPI.CallAddFolder(SelectedPlaylistResource, newname);
                    RunOnUiThread(() =>
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            ResourcesModel newPlaylist = new ResourcesModel();
                            newPlaylist.Name = newname;
                            newPlaylist.Resource = response.Data.Resource;
                            newPlaylist.AddToList = true;
                            newPlaylist.ButtonCreateNew = true;
                            newPlaylist.MenuAddTo = true;
                            newPlaylist.MenuRename = true;
                            newPlaylist.MenuDelete = true;
                            newPlaylist.CanModify = true;
                            newPlaylist.ReadOnly = false;
                            newPlaylist.Secure = true;
                            ScreenUtility.StopLoading();
                            // The locally built entry carries the new resource, so opening it
                            // loads the new folder's contents and moves the picker to Playlist
                            // level.
                            GetPlaylistsUnderUserFolder(newPlaylist);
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
                            ResourcesModel newPlaylist = new ResourcesModel();
                            newPlaylist.Resource = response.Data.Resource;
                            newPlaylist.Name = newname;
                            newPlaylist.AddToList = true;
                            newPlaylist.ButtonCreateNew = true;
                            newPlaylist.MenuAddTo = true;
                            newPlaylist.MenuRename = true;
                            newPlaylist.MenuDelete = true;
                            newPlaylist.CanModify = true;
                            newPlaylist.ReadOnly = false;
                            newPlaylist.Secure = true;
                            playlistResources.Add(newPlaylist);

                            ResourceModel resource = new ResourceModel();
                            resource.Resources = playlistResources;

                            PlaylistLevel = "Playlist";
                            ScreenUtility.StopLoading();
                            BindUserPlaylistData(resource, PlaylistLevel, UserListTitle.Text);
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
        /// When user select cancel button
        /// this function will detect the prevoius level
        /// and call the proper function to show the previous level
        /// </summary>
        private void HandleCancelButtonEvent()
        {
            // At Folder level the button goes back to the tab list and at Playlist level to the
            // folder list of BackToResource. At Tab level it closes and disposes the picker.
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
        /// Binds the user playlist data.
        /// </summary>
        /// <param name="response">Response.</param>
        /// <param name="ContentType">Content type.</param>
        /// <param name="ContentTitle">Content title.</param>
        private void BindUserPlaylistData(ResourceModel response, string ContentType, string ContentTitle)
        {
            // A new adapter is always built, even for an empty list, so no earlier ItemClick
            // handler carries over. When the track comes from a playlist, that playlist is
            // filtered out. The content type sets the title, the Create and Cancel texts, and what
            // a tap does: open folders, open playlists, or add tracks.
            UserPlaylistMenuDataAdapter = null;
            if (response != null && response.Resources != null && response.Resources.Count > 0)
            {
                List<ResourcesModel> PlayListData = new List<ResourcesModel>();
                if (isPlayerTypePlaylist)
                {
                    PlayListData = response.Resources.Where(t => t.AddToList == true && t.Resource != AndroidGlobal.CurrentAlbumInfo.Resource).ToList();
                }
                else
                {
                    PlayListData = response.Resources.Where(t => t.AddToList == true).ToList();
                }

                if (PlayListData != null && PlayListData.Count > 0)
                {

                    playlistResources = PlayListData;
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
                UserPlaylistMenuDataAdapter.ItemClick += (object sender, UserPlaylistMenuAdapterClickEventArgs e) =>
                {
                    if (e != null && e.ItemModel != null)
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
                    if (e != null && e.ItemModel != null)
                    {
                        GetPlaylistsUnderUserFolder(e.ItemModel);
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
                    if (e != null && e.ItemModel != null)
                    {
                        AddTracksToPlaylist(e.ItemModel);
                    }
                };
                UserListCancel.Text = "Back";
            }

            LinearLayoutManager layoutManager = new LinearLayoutManager(this);
            UserListMenu.SetAdapter(UserPlaylistMenuDataAdapter);
            UserListMenu.SetLayoutManager(layoutManager);
            UserListMenu.SetBackgroundColor(Android.Graphics.Color.Transparent);


            UserPlaylistMenuView.SetTitle("");
            UserPlaylistMenuView.SetMessage("");
            UserPlaylistMenuView.SetCanceledOnTouchOutside(false);

            // Stops the loading indicator that each fetch method starts before calling here.
            ScreenUtility.StopLoading();
        }

        /// <summary>
        /// Used to get user playlist tabs.
        /// This is normally used to load the first level playlist area 
        /// </summary>
        private async void GetUserPlaylistTabs()
        {
            // Resets the picker to its root: no back target, no parent resource, Tab level.
            BackToResource = null;
            SelectedPlaylistResource = "";
            PlaylistLevel = "Tab";

            ScreenUtility.StartLoading(this, "");
            var response = await AndroidAPI.CallGetCurrentUserPlayList(AndroidAPI.GetPlayList);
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
        /// Used to get playlist in tab
        /// input is the first level of result (each tab which is represent by resource)
        /// </summary>
        /// <param name="tab">Tab.</param>
        private async void GetPlaylistFolderUnderTab(ResourcesModel tab)
        {
            // Records the tab as the Back target and its trimmed resource as the parent for new
            // folders before fetching its contents.
            BackToResource = tab;
            SelectedPlaylistResource = tab.Resource.TrimEnd();
            PlaylistLevel = "Folder";

            ScreenUtility.StartLoading(this, "");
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
        /// Gets the playlists under user folder.
        /// input is each folder result under tab
        /// 
        /// continue sub call under each resource in user playlist result(each tab has it's own nest structures)
        /// </summary>
        /// <param name="folder">Folder.</param>
        private async void GetPlaylistsUnderUserFolder(ResourcesModel folder)
        {
            // BackToResource is left unchanged here, so Back from this level returns to the tab's
            // folder list even after a new folder was just created.
            PlaylistLevel = "Playlist";
            SelectedPlaylistResource = folder.Resource.TrimEnd();
            ScreenUtility.StartLoading(this, "");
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
        /// Runs only with a named target and at least one track; the messages use the plural form
        /// for more than one track. The request body holds just the new tracks, with duplicates by
        /// album code, disc and track number dropped. The request goes to the trimmed target
        /// resource.
        /// </summary>
        private async void AddTracksToPlaylist(ResourcesModel resources)
        {
            string msg = "";
            string SuccessMessage = "";
            string FailureMessage = "";
            if (resources != null && !string.IsNullOrEmpty(resources.Name) && TracksToBeAdded != null && TracksToBeAdded.Count > 0)
            {
                if (TracksToBeAdded != null && TracksToBeAdded.Count > 1)
                {
                    msg = "Adding tracks to " + resources.Name + "...";
                    SuccessMessage = "Tracks successfully added to " + resources.Name + ".";
                    FailureMessage = "Failed to add tracks to " + resources.Name + ". Please try again.";
                }
                else
                {
                    msg = "Adding track to " + resources.Name + "...";
                    SuccessMessage = "Track successfully added to " + resources.Name + ".";
                    FailureMessage = "Failed to add track to " + resources.Name + ". Please try again.";
                }
                ScreenUtility.StartLoading(this, msg);
                TrackListModel Playlist = new TrackListModel
                {
                    Title = resources.Name,
                    Resource = resources.Resource,
                    Tracks = new List<Tracks>()
                };

                foreach (var track in TracksToBeAdded)
                {
                    //remove any duplicates by code, disc and track
                    if (!Playlist.Tracks.Exists(p => p.AlbumCode == track.AlbumCode && p.Disc == track.Disc && p.Track == track.Track))
                    {
                        // When the target is the playlist being played, the track is appended to
                        // the play queue with Seq one past the list length; for example, 8 queued
                        // tracks give Seq 9, matching the 1-based Seq used for play indexes. This
                        // happens before the server responds.
                        Playlist.Tracks.Add(track);
                        //keep the play queue in sync when tracks are added to the playing playlist
                        if (AndroidGlobal.CurrentAlbumInfo != null && AndroidGlobal.CurrentAlbumInfo.Resource.Trim() == resources.Resource.Trim())
                        {
                            if (AndroidGlobal.CurrentPlayingList != null)
                            {
                                track.Seq = AndroidGlobal.CurrentPlayingList.Count + 1;
                                AndroidGlobal.CurrentPlayingList.Add(track);
                            }
                        }
                    }
                }

                IRestResponse updateResponse = await AndroidAPI.CallUpdatePlaylist(resources.Resource.TrimEnd(), Playlist);

                RunOnUiThread(() =>
                {
                    ScreenUtility.StopLoading();
                    // Either outcome shows an alert and closes and disposes the picker once it is
                    // acknowledged.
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
        #endregion

        #region Functions for Toggle Download for Selected Track
        /// <summary>
        /// Asks for confirmation, then downloads just the current track. The album path is used
        /// only when PlayerType is exactly "album", and every other online type takes the playlist
        /// path. The loading indicator started here stays on through the checks that follow.
        /// </summary>
        private void ToDownloadTrack(TrackViewModel selectedTrack)
        {
            try
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.OfflineMode_DownloadMessages[0]);
                builder.SetPositiveButton("Continue", (c, d) =>
                {
                    //start loading
                    ScreenUtility.StartLoading(this, "Preparing Track ...");

                    List<TrackViewModel> selection = new List<TrackViewModel>();
                    selection.Add(selectedTrack);
                    TrackListModel album = AndroidGlobal.CurrentAlbumInfo;

                    bool albumMode = false;
                    if (AndroidGlobal.CurrentPlayingTrack.PlayerType.Trim().ToLower() == "album")
                    {
                        albumMode = true;
                    }
                    StartDownload(selection, album, albumMode);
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
        /// Starts the download.
        /// </summary>
        /// <param name="selectedTracks">Selected tracks.</param>
        /// <param name="selectedAlbumPlaylist">Selected album playlist.</param>
        /// <param name="albumMode">If set to <c>true</c> album mode.</param>
        private void StartDownload(List<TrackViewModel> selectedTracks, TrackListModel selectedAlbumPlaylist, bool albumMode = true)
        {
            try
            {
                // If the content already exists, the indicator stops and the user is asked whether
                // to continue. Yes restarts the indicator and checks storage; No only disposes the
                // builder. New content goes straight to the storage check.
                OfflineContentExistResult check = AndroidDownloadHelper.AlbumExists(selectedTracks);
                if (check.ContentExists)
                {
                    ScreenUtility.StopLoading();
                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                    builder.SetTitle("");
                    builder.SetMessage(check.ReturnMessage);
                    builder.SetPositiveButton("Yes", (c, d) =>
                    {
                        ScreenUtility.StartLoading(this, "Preparing Track ...");
                        //start loading again after prompt yes
                        CheckStorage(selectedTracks, selectedAlbumPlaylist, albumMode);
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
                    CheckStorage(selectedTracks, selectedAlbumPlaylist, albumMode);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
            }
        }

        /// <summary>
        /// Checks the storage.
        /// this function is used to check the storage space, estimate the track size, if enough then start download
        /// </summary>
        /// <param name="selectedTracks">Selected tracks.</param>
        /// <param name="selectedAlbumPlaylist">Selected album playlist.</param>
        /// <param name="albumMode">If set to <c>true</c> album mode.</param>
        private async void CheckStorage(List<TrackViewModel> selectedTracks, TrackListModel selectedAlbumPlaylist, bool albumMode = true)
        {
            try
            {
                // Checks free space, then starts the album or playlist download on the UI thread
                // with the result passed on as allowDownload. An exception is reported as not
                // enough space.
                bool allowDownload = await AndroidDownloadHelper.CheckFreeStorage(selectedTracks);
                RunOnUiThread(() =>
                {
                    if (albumMode)
                    {
                        StartDownloadAlbum(allowDownload, selectedAlbumPlaylist, selectedTracks);
                    }
                    else
                    {
                        StartDownloadPlaylist(allowDownload, selectedAlbumPlaylist, selectedTracks);
                    }
                });
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, "Download Cancelled", Messages.Download_NoEnoughSpace, false);
            }
        }
        #endregion

        #region Functions for Trigger Download for Selected Tracks
        /// <summary>
        /// Starts the download album.
        /// </summary>
        /// <param name="allowDownload">If set to <c>true</c> allow download.</param>
        /// <param name="selectedAlbum">Selected album.</param>
        /// <param name="selectedTracks">Selected tracks.</param>
        private async void StartDownloadAlbum(bool allowDownload, TrackListModel selectedAlbum, List<TrackViewModel> selectedTracks)
        {
            // The loading indicator stops before the download helper runs, and the outcome is
            // reported on the UI thread.
            ScreenUtility.StopLoading();
            var result = await AndroidDownloadHelper.DownloadAlbumAsync(this, allowDownload, selectedAlbum, selectedTracks, AndroidUserDefaultSetting.GetUserName());

            RunOnUiThread(() =>
            {
                HandleDownloadResult(result);
            });
        }
        /// <summary>
        /// Starts the download playlist.
        /// </summary>
        /// <param name="allowDownload">If set to <c>true</c> allow download.</param>
        /// <param name="selectedPlaylist">Selected playlist.</param>
        /// <param name="selectedTracks">Selected tracks.</param>
        private async void StartDownloadPlaylist(bool allowDownload, TrackListModel selectedPlaylist, List<TrackViewModel> selectedTracks)
        {
            ScreenUtility.StopLoading();
            var result = await AndroidDownloadHelper.DownloadPlaylistAsync(this, allowDownload, selectedPlaylist, selectedTracks, AndroidUserDefaultSetting.GetUserName());

            RunOnUiThread(() =>
            {
                HandleDownloadResult(result);
            });
        }
        /// <summary>
        /// Handles the download result.
        /// handle download result value
        /// </summary>
        /// <param name="result">Result.</param>
        private void HandleDownloadResult(AndroidDownloadHelper.QUATELORDownloadResult result)
        {
            // Maps each result to an alert. Success, no space, no network and missing data each
            // get their own message, and any other result falls back to the generic cancelled
            // message at index 3.
            if (result == AndroidDownloadHelper.QUATELORDownloadResult.Success)
            {
                AlertUtility.Alert(this, "", "Download Successful", false);
            }
            else if (result == AndroidDownloadHelper.QUATELORDownloadResult.NoEnoughSpace)
            {
                AlertUtility.Alert(this, "Download Cancelled", Messages.Download_NoEnoughSpace, false);
            }
            else if (result == AndroidDownloadHelper.QUATELORDownloadResult.NoNetwork)
            {
                AlertUtility.Alert(this, "Download Cancelled", Messages.Gen_Failure, false);
            }
            else if (result == AndroidDownloadHelper.QUATELORDownloadResult.NoRequiredData)
            {
                AlertUtility.Alert(this, "Download Cancelled", Messages.OfflineMode_DownloadMessages[4], false);
            }
            else
            {
                AlertUtility.Alert(this, "Download Cancelled", Messages.OfflineMode_DownloadMessages[3], false);
            }
        }
        #endregion

        #region Functions for Media Player Event Handler
        /// <summary>
        /// Handles the media ended and refreshes the track info
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void HandleMediaEnded(object sender, EventArgs e)
        {
            // With looping off the paused icon is shown; with looping on the icon is left alone
            // because playback continues. Either way the views are rebound for whatever track is
            // now current.
            if (!Globals.isPlayListLoop)
            {
                SetPlayIcons(false);
            }
            SetAlbumInfo();

            ScreenUtility.StopLoading();
        }

        /// <summary>
        /// this function is used to get fires when when app detect error
        /// calcel progress and stop player timer
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void HandleErrorCatched(object sender, EventArgs e)
        {
            // Shows the last known position, the paused icon and no polling, so the page stays
            // still until the next prepared or state event.
            UpdateCurrentTime();
            SetPlayIcons(false);
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
            ScreenUtility.StopLoading();
        }

        /// <summary>
        /// Update album info and player proghress
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void HandleMediaPrepared(object sender, EventArgs e)
        {
            // Rebinds the page for the prepared track and restarts polling. InitializePlayer
            // creates the timer only if the service already reports Playing.
            SetAlbumInfo();
            SetPlayIcons(Globals.isAudioPlaying);
            InitializePlayer();
            ScreenUtility.StopLoading();
        }
        /// <summary>
        /// Handles the media play state event.
        /// Updates the album info, play icon and progress
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void HandleMediaPlayingState(object sender, EventArgs e)
        {
            // Runs the same rebind as MediaPrepared, so play, pause and track changes made from
            // elsewhere also show up here.
            SetAlbumInfo();
            SetPlayIcons(Globals.isAudioPlaying);
            InitializePlayer();
            ScreenUtility.StopLoading();
        }
        #endregion
    }
}
