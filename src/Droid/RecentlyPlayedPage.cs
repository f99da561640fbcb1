/*
 * Shows the signed-in user's recently played tracks as a list, lets the user clear that history,
 * and opens the album or playlist page a tapped track came from. PrepareTable fetches the history
 * through OfflineHelper and maps each record to a TrackViewModel. It then binds the list adapter
 * and either shows an empty-state popup or shows the clear icon in the options menu. The activity
 * also hosts the shared player footer, taken from the currently playing track. It subscribes to
 * media service events in OnResume and removes them in OnStop, so the footer and list follow
 * playback. Navigation uses NavigationUtility's page stack, which this page pushes itself onto in
 * OnCreate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using PaulButcher.IconFonts;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using ActionBar = Android.Support.V7.App.ActionBar;

namespace RalreLor.Droid
{
    /// <summary>
    /// Portrait-locked, with an empty label because the visible title is a custom view installed in
    /// InitActionBar.
    /// </summary>
    [Activity(Label = "", Theme = "@style/NMLTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RecentlyPlayedPage : AppCompatActivity

    {
        #region ViewController

        #region Global Variables

        Toolbar NMLToolBar;
        /// <summary>
        /// Bottom menu bar wrapper, created in InitMenuToolBar and re-initialised on each OnStart.
        /// </summary>
        SELBERIOMenuBar NMLMenuToolBar;
        ListView lvwRecentlyPlayed;
        /// <summary>
        /// Rows currently bound to the list; ItemClick indexes into it by position. It is null
        /// until the first load reaches the UI thread.
        /// </summary>
        List<TrackViewModel> RecentlyPlayedData;
        /// <summary>
        /// Options menu saved in OnCreateOptionsMenu; it stays null until the system creates the
        /// menu, and PrepareTable skips the menu step in that case.
        /// </summary>
        IMenu rightMenu;
        FooterPlayerView viewFooter;
        /// <summary>
        /// Whether the footer fragment has been placed in the playerFooter container; InitFooter
        /// uses it to choose Add or Replace.
        /// </summary>
        Boolean FooterLoaded = false;
        /// <summary>
        /// Prevents subscribing the media handlers twice; set in OnResume and cleared in OnStop
        /// only when the handlers are actually removed.
        /// </summary>
        Boolean EventHanlderLoaded = false;
        /// <summary>
        /// Empty-state popup; non-null only between ShowEmptyList creating it and HideEmptyList
        /// disposing it.
        /// </summary>
        PopupWindow vwEmpty;

        #endregion Global Variables

        /// <summary>
        /// The layout must be set before the toolbars and list are looked up. The page is pushed
        /// onto NavigationUtility's stack so that GoBackToPrevious can later pop it. No data is
        /// loaded here; loading starts from OnCreateOptionsMenu and OnResume.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.RecentlyPlayedPage);
            NavigationUtility.AddNewPage("RecentlyPlayedPage");
            
            InitMenuToolBar();
            InitActionBar();
            SetupControls();
        }

        /// <summary>
        /// Records this page as the last view and Playlists as the active menu, both in Globals and
        /// as JSON-serialized user defaults. It then refreshes the menu bar and the footer.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Globals.LastActiveMenu = Globals.MenuButton.Playlists;
            Globals.LastViewController = "RecentlyPlayedPage";
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("RecentlyPlayedPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Playlists));
            NMLMenuToolBar.InitMenuBar();
            InitFooter();
        }

        /// <summary>
        /// The first id sends the user back, the same as the hardware back key. Id 1 is the single
        /// item that SetupOptionMenu adds, and it opens the clear-history confirmation. The base
        /// handler still runs for every item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == 16908332)
            {
                GoBackToPrevious();
            }
            else if (item.ItemId == 1)
            {
                ShowClearHistoryConfirm();
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Replaces the default back handling so that the NavigationUtility stack stays in step
        /// with the visible pages.
        /// </summary>
        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }

        /// <summary>
        /// Keeps the menu so later reloads can change the clear icon, and starts a load that fills
        /// the menu once data arrives. Because PrepareTable is async void, the menu is returned
        /// before it has any item.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            rightMenu = menu;
            PrepareTable(menu);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// If the screen is not locked, the four media handlers are removed so the stopped activity
        /// no longer reacts to playback. If the stop comes from locking the device, the handlers
        /// stay attached and a lock screen notification is built instead. SDK 20 and below use the
        /// compat builder.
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
        /// Subscribes the media handlers once, reloads the list and re-attaches the footer.
        /// rightMenu may still be null here; the list is then bound without touching the menu.
        /// Exceptions thrown while starting the load are only logged.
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

            try
            {
                PrepareTable(rightMenu);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }

            InitFooter();
        }

        /// <summary>
        /// Refreshes the footer's album info and play/pause icons on every focus change, for
        /// example after a popup closes. Failures are only logged.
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
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        #endregion ViewController

        #region Events

        /// <summary>
        /// Clears the menu and adds one always-visible item with id 1. When showbutton is false the
        /// item still exists but gets a blank-glyph icon, so it takes space without showing
        /// anything. A tap on it still reaches ShowClearHistoryConfirm, which does nothing while
        /// the list is empty.
        /// </summary>
        void SetupOptionMenu(IMenu menu, Boolean showbutton = false)
        {
            menu.Clear();
            FontIconDrawable icon;

            if (showbutton)
            {
                icon = new FontIconDrawable(Android.App.Application.Context, "Clear", 48);
            }
            else
            {
                icon = new FontIconDrawable(Android.App.Application.Context, " ", AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            }

            icon.size = 40;

            IMenuItem clearMenuItem = menu.Add(0, 1, 0, "");
            clearMenuItem.SetIcon(icon);
            clearMenuItem.SetShowAsAction(ShowAsAction.Always);
        }

        /// <summary>
        /// Wraps the MenuBar layout in the shared menu bar helper; OnStart calls InitMenuBar again
        /// to refresh it.
        /// </summary>
        void InitMenuToolBar()
        {
            var toolbar = FindViewById<LinearLayout>(Resource.Id.MenuBar);
            NMLMenuToolBar = new SELBERIOMenuBar(this, toolbar);
            NMLMenuToolBar.InitMenuBar();
        }

        /// <summary>
        /// Builds the back arrow from an icon-font glyph and installs the toolbar as the support
        /// action bar with a centred custom title view.
        /// </summary>
        void InitActionBar()
        {

            var menuIconCode = '\uF053';
            FontIconDrawable iWhite = new FontIconDrawable(Android.App.Application.Context, menuIconCode.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            // The glyph size scales with density, and the cast truncates first. At density 3 the
            // size is 24 * 3 = 72 px; at density 2.625 it is 24 * 2 = 48 px. Without a known
            // density the size falls back to 48.
            if (ScreenUtility.ScreenDensity > 0)
            {
                iWhite.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                iWhite.size = 48;
            }

            NMLToolBar = FindViewById<Toolbar>(Resource.Id.toolbar);
            // to remove additional space on left and right
            NMLToolBar.ContentInsetStartWithNavigation = 0;
            NMLToolBar.ContentInsetEndWithActions = 0;

            // to remove additional space on left and right
            NMLToolBar.SetTitleMargin(0, 0, 0, 0);
            // This must run before SupportActionBar is read below, because that property returns
            // the bar installed here.
            SetSupportActionBar(NMLToolBar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(iWhite);

            View mCustomView = LayoutInflater.From(this).Inflate(Resource.Layout.NMLActionBar, null);
            TextView tvwTItle = (TextView)mCustomView.FindViewById(Resource.Id.NMLActionBar_Title);
            tvwTItle.Text = "Recently Played";

            // Centre gravity with zero side margins keeps the custom title centred across the bar.
            ActionBar.LayoutParams layoutParams = new ActionBar.LayoutParams((int)GravityFlags.Center);
            layoutParams.LeftMargin = 0;
            layoutParams.RightMargin = 0;
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(mCustomView, layoutParams);
        }

        /// <summary>
        /// The click handler reads RecentlyPlayedData at tap time, so it indexes whatever list
        /// PrepareTable bound last.
        /// </summary>
        void SetupControls()
        {
            lvwRecentlyPlayed = FindViewById<ListView>(Resource.Id.RecentlyPlayedPage_lvwItem);

            lvwRecentlyPlayed.ItemClick += (sender, args) =>
            {
                GoToView(RecentlyPlayedData[args.Position]);
            };

        }

        /// <summary>
        /// Async void, so callers cannot await it and overlapping calls can finish in any order;
        /// each call removes the empty-state popup before the fetch and resets the data after it. Media
        /// events call this too, so the list reloads on every prepare and state change.
        /// </summary>
        public async void PrepareTable(IMenu menu)
        {

            // Captured by the UI-thread lambda below and only set there.
            bool ShowClearButton = false;
            // Runs on the calling thread before the await, so any old empty-state popup is removed
            // and the list is visible while the fetch runs.
            HideEmptyList();
            // The fetch is keyed by the stored user name. A null or empty result takes the empty
            // branch below.
            var recentlyPlayed = await OfflineHelper.GetRecentlyPlayed(AndroidUserDefaultSetting.GetUserName());

            RunOnUiThread(() =>
            {
                // The list is emptied here, together with the adapter update, so a tap during the
                // fetch still indexes the rows shown.
                RecentlyPlayedData = new List<TrackViewModel>();
                if (recentlyPlayed != null && recentlyPlayed.Count > 0)
                {
                    // Each history record becomes a single-track view model with NoOfTracks 1 and
                    // blank track-group composer, arranger and duration. Its group fills both
                    // Group and TrackGroupTitle, and PlayerType and its source fields are carried
                    // over for GoToView.
                    RecentlyPlayedData = recentlyPlayed.Select(r => new TrackViewModel
                    {
                        Album = new BasicInfo(),
                        AlbumCode = r.CatalogueID,
                        AlbumTitle = r.CatalogueName,
                        Audio = new BasicInfo
                        {
                            Resource = r.AudioResource
                        },
                        Disc = r.DiscNo,
                        DisplayAsWork = false,
                        Duration = r.Duration,
                        Group = r.Group,
                        ID = r.TrackID,
                        NoOfTracks = 1,
                        Seq = r.Seq,
                        Timing = r.Timing,
                        Title = r.TrackTitle,
                        Track = r.TrackNo,
                        TrackGroupComposer = "",
                        TrackGroupArranger = "",
                        TrackGroupDuration = "",
                        TrackGroupNo = 0,
                        TrackGroupTitle = r.Group,
                        PlayerType = r.PlayerType,
                        PlayerTypeSource = r.PlayerTypeSource,
                        PlayerTypeSourceTitle = r.PlayerTypeSourceTitle,
                        TrackCoverOfflineHiRes = r.TrackCoverOfflineHighRes,
                        TrackCoverOfflineLowRes = r.TrackCoverOfflineLowRes
                    }).ToList();
                }

                if (RecentlyPlayedData != null && RecentlyPlayedData.Count > 0)
                {
                    ShowClearButton = true;
                    lvwRecentlyPlayed.Adapter = new RecentlyPlayedListAdapter(this, RecentlyPlayedData);
                    // Stopping the loading indicator is posted to the list's message queue, so it
                    // runs after this block and the adapter change have finished.
                    lvwRecentlyPlayed.Post(() => 
                    {
                        ScreenUtility.StopLoading();
                    });
                }
                else
                {
                    ShowClearButton = false;
                    lvwRecentlyPlayed.Adapter = new RecentlyPlayedListAdapter(this, null);
                    // Posting defers ShowEmptyList, which sizes its popup from the list's Width
                    // and Height, until after this block returns.
                    lvwRecentlyPlayed.Post(() =>
                    {
                        ShowEmptyList();
                        ScreenUtility.StopLoading();
                    });
                }

                // The menu is null when the load started before OnCreateOptionsMenu; the menu then
                // gets its state from its own load.
                if (menu != null)
                {
                    SetupOptionMenu(menu, ShowClearButton);
                }
            });

        }

        /// <summary>
        /// When the previous stack entry is another page, this page is popped and finished. When
        /// the previous entry is this page again, or there is no entry, the app goes home instead.
        /// The comparison ignores case through ToLower.
        /// </summary>
        void GoBackToPrevious()
        {
            if (!String.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "recentlyplayedpage")
                {
                    NavigationUtility.RemoveLastPage();
                    this.Finish();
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

        /// <summary>
        /// Opens only when there are rows to clear. The popup is 60 dp narrower than the screen and
        /// a third of its height; a 1920 px tall screen gives 640 px. YES deletes and dismisses,
        /// while NO only dismisses. Exceptions are logged.
        /// </summary>
        void ShowClearHistoryConfirm()
        {
            try
            {
                if (RecentlyPlayedData != null && RecentlyPlayedData.Count > 0)
                {
                    var mainView = FindViewById<RelativeLayout>(Resource.Id.MainView);
                    View popUpView = LayoutInflater.From(this).Inflate(Resource.Layout.CustomPopMessage, null);
                    var pop = new PopupWindow(popUpView, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), (ScreenUtility.ScreenHeight / 3));
                    // Focusable with outside touches off, so the popup keeps input until one of
                    // its buttons is pressed.
                    pop.Focusable = true;
                    pop.OutsideTouchable = false;

                    TextView tvwTitle = popUpView.FindViewById<TextView>(Resource.Id.CustomMessage_Title);
                    tvwTitle.Text = Messages.RecentlyPlayed_DeleteMessages[0];
                    tvwTitle.Gravity = GravityFlags.Center;

                    Button btnOK = popUpView.FindViewById<Button>(Resource.Id.CustomConfirmation_OK); btnOK.Text = "YES";
                    Button btnCancel = popUpView.FindViewById<Button>(Resource.Id.CustomConfirmation_Cancel); btnCancel.Text = "NO";

                    btnOK.Click += (sender, args) =>
                    {

                        HandleDelete();
                        pop.Dismiss();
                    };
                    btnCancel.Click += (sender, args) =>
                    {
                        pop.Dismiss();
                    };

                    pop.DismissEvent += (c, d) =>
                    {

                    };

                    pop.ShowAtLocation(mainView, GravityFlags.Center, 0, 0);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Shows a loading indicator with the delete message and asks OfflineHelper to clear the
        /// user's history. Only HTTP 200 counts as success; every other status shows the failure
        /// message.
        /// </summary>
        public async void HandleDelete()
        {

            try
            {
                ScreenUtility.StartLoading(this, Messages.RecentlyPlayed_DeleteMessages[1]);
                HttpStatusCode statusCode = await OfflineHelper.DeleteRecentlyPlayed(AndroidUserDefaultSetting.GetUserName());

                // The list is reloaded only after the user dismisses the result alert, whether the
                // delete succeeded or not. If the call throws, the loading indicator is stopped
                // and the list reloaded in the catch.
                RunOnUiThread(() =>
                {
                    if (statusCode == HttpStatusCode.OK)
                    {
                        ScreenUtility.StopLoading();
                        AlertUtility.Alert(this, "", Messages.RecentlyPlayed_DeleteMessages[2], () => { PrepareTable(rightMenu); });
                    }
                    else
                    {
                        ScreenUtility.StopLoading();
                        AlertUtility.Alert(this, "", Messages.RecentlyPlayed_DeleteMessages[3], () => { PrepareTable(rightMenu);});
                    }
                });

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                RunOnUiThread(() =>
                {
                    ScreenUtility.StopLoading();
                    PrepareTable(rightMenu);
                });
            }
        }

        /// <summary>
        /// Routes by the track's PlayerType. Album and OfflineAlbum open by catalogue ID. Playlist
        /// and OfflinePlaylist open with a playlist model built from the source title and resource.
        /// Every route also passes the whole track as AutoPlayTrack JSON. A null track, an empty
        /// PlayerType or an unmatched type does nothing.
        /// </summary>
        public void GoToView(TrackViewModel selectedData)
        {
            if (selectedData != null && !string.IsNullOrEmpty(selectedData.PlayerType))
            {
                if (selectedData.PlayerType == "Album")
                {
                    Intent objPage = new Intent(this, typeof(AlbumPage));
                    objPage.PutExtra("CatalogueID", JsonConvert.SerializeObject(selectedData.AlbumCode));
                    objPage.PutExtra("AutoPlayTrack", JsonConvert.SerializeObject(selectedData));
                    this.StartActivity(objPage);
                }
                else if (selectedData.PlayerType == "Playlist")
                {
                    Intent objPage = new Intent(this, typeof(PlaylistDataPage));
                    ResourcesModel selectPlaylist = new ResourcesModel { Name = selectedData.PlayerTypeSourceTitle, Resource = selectedData.PlayerTypeSource };
                    objPage.PutExtra("SelectedPlaylist", JsonConvert.SerializeObject(selectPlaylist));
                    objPage.PutExtra("AutoPlayTrack", JsonConvert.SerializeObject(selectedData));
                    this.StartActivity(objPage);
                }
                else if (selectedData.PlayerType == "OfflineAlbum")
                {
                    Intent objPage = new Intent(this, typeof(OfflineAlbumPage));
                    objPage.PutExtra("CatalogueID", JsonConvert.SerializeObject(selectedData.AlbumCode));
                    objPage.PutExtra("AutoPlayTrack", JsonConvert.SerializeObject(selectedData));
                    this.StartActivity(objPage);
                }
                else if (selectedData.PlayerType == "OfflinePlaylist")
                {
                    Intent objPage = new Intent(this, typeof(OfflinePlaylistDataPage));
                    // The offline playlist page takes a PlaylistViewModel, while the online one at
                    // the Playlist branch takes a ResourcesModel with the same Name and Resource
                    // values.
                    PlaylistViewModel selectPlaylist = new PlaylistViewModel { Name = selectedData.PlayerTypeSourceTitle, Resource = selectedData.PlayerTypeSource };
                    objPage.PutExtra("SelectedPlaylist", JsonConvert.SerializeObject(selectPlaylist));
                    objPage.PutExtra("AutoPlayTrack", JsonConvert.SerializeObject(selectedData));
                    this.StartActivity(objPage);
                }
            }

        }

        /// <summary>
        /// Hides the list and shows a non-focusable, backgroundless popup centred over MainView, 30
        /// dp smaller than the list in each dimension. Exceptions are logged.
        /// </summary>
        void ShowEmptyList()
        {
            try
            {
                // A popup left by an earlier call (menu creation and OnResume both load) goes first.
                HideEmptyList();
                var Height = lvwRecentlyPlayed.Height - SELBERIOUtility.ConvertDPToPixels(30);
                var Width = lvwRecentlyPlayed.Width - SELBERIOUtility.ConvertDPToPixels(30);
                // Invisible rather than Gone, so the list keeps its place in the layout;
                // HideEmptyList makes it visible again.
                lvwRecentlyPlayed.Visibility = ViewStates.Invisible;

                var mainView = FindViewById<RelativeLayout>(Resource.Id.MainView);
                View popUpView = LayoutInflater.From(this).Inflate(Resource.Layout.NMLEmptyListMessage, null);
                vwEmpty = new PopupWindow(popUpView, Width, Height);
                vwEmpty.Focusable = false;
                vwEmpty.SetBackgroundDrawable(null);
                vwEmpty.OutsideTouchable = false;

                TextView tvwTItle = popUpView.FindViewById<TextView>(Resource.Id.NMLEmptyListMessage_Title);
                tvwTItle.Text = Messages.RecentlyPlayed_EmptyTitle;
                tvwTItle.Gravity = GravityFlags.Center;

                TextView tvwMessage = popUpView.FindViewById<TextView>(Resource.Id.NMLEmptyListMessage_Message);
                tvwMessage.Text = Messages.RecentlyPlayed_Empty;
                tvwMessage.Gravity = GravityFlags.Center;

                View blankIcon = popUpView.FindViewById<ImageView>(Resource.Id.NMLEmptyListMessage_Icon);
                // The icon and the action button are collapsed to 0 x 0, so only the title and
                // message show.
                blankIcon.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                Button btnAction = popUpView.FindViewById<Button>(Resource.Id.NMLEmptyListMessage_btnAction);
                btnAction.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwEmpty.ShowAtLocation(mainView, GravityFlags.Center, 0, 0);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Makes the list visible even when no popup exists. The popup is dismissed, disposed and
        /// cleared so that ShowEmptyList creates a fresh one.
        /// </summary>
        void HideEmptyList()
        {
            lvwRecentlyPlayed.Visibility = ViewStates.Visible;

            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }
        }

        #endregion Events

        #region Footer

        /// <summary>
        /// The footer is shown only when footer display is on and the current track has both a
        /// footer view and a non-empty stream URL. In every other case FooterLoaded is reset, so
        /// the next successful call adds rather than replaces. The footer fragment is held by the
        /// current track, so its activity reference and the global current activity are pointed at
        /// this page.
        /// </summary>
        void InitFooter()
        {
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!String.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;

                        // The first call adds the fragment to the container, and later calls
                        // replace it. Neither transaction runs while the device is locked, but
                        // FooterLoaded is set in both branches anyway.
                        if (!FooterLoaded)
                        {
                            FooterLoaded = true;

                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var transaction = this.SupportFragmentManager.BeginTransaction();
                                transaction.Add(Resource.Id.playerFooter, viewFooter);
                                transaction.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;

                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var transaction = this.SupportFragmentManager.BeginTransaction();
                                transaction.Replace(Resource.Id.playerFooter, viewFooter);
                                transaction.Commit();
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

        #endregion Footer

        #region MediaService

        /// <summary>
        /// With playlist loop on, the footer is refreshed for the next track; otherwise it is
        /// switched to the not-playing icons.
        /// </summary>
        void HandleMediaEnded(object sender, EventArgs e)
        {
            if (Globals.isPlayListLoop)
            {
                InitFooter();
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
        /// Shows a generic failure alert, resets the footer to not playing and stops any loading
        /// indicator still showing.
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
        /// Refreshes the footer and its icons for the prepared track, then reloads the list and
        /// menu through PrepareTable on every prepare.
        /// </summary>
        void HandleMediaPrepared(object sender, EventArgs e)
        {
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
            PrepareTable(rightMenu);
        }

        /// <summary>
        /// Runs the same steps as HandleMediaPrepared on each playing-state change.
        /// </summary>
        void HandleMediaPlayingState(object sender, EventArgs e)
        {
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
            PrepareTable(rightMenu);
        }

        #endregion
    }
}
