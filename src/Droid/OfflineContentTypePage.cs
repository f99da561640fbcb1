/*
 * An Android activity that shows a two-entry menu leading to offline albums/tracks or offline
 * playlists, with the shared now-playing footer fragment attached at the bottom. OnCreate builds
 * the menu bar, the action bar and the list, then starts a loading indicator that the list's
 * posted callback later stops. OnResume subscribes to the media service events behind a flag.
 * OnStop unsubscribes them unless the device is locked, in which case it builds a lock-screen
 * notification instead. The start and resume callbacks and the media events all re-run InitFooter,
 * which adds or replaces the footer fragment depending on whether it was already loaded. Back and
 * up navigation consult NavigationUtility's page history.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Square.Picasso;
using System;
using System.Collections.Generic;
using System.Linq;
using Color = Android.Graphics.Color;
using Uri = Android.Net.Uri;
using System.Net;
using Newtonsoft.Json;
using RestSharp;
using Android.Graphics.Drawables;

namespace RalreLor.Droid
{
    /// <summary>
    /// The label is empty because the visible title comes from the custom action bar view set in
    /// InitActionBar.
    /// </summary>
    [Activity(Label = "", Theme = "@style/SELBERIOTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class OfflineContentTypePage : AppCompatActivity
    {
        Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        SELBERIOMenuBar SELBERIOMenuToolBar;
        ListView ListViewContainer;
        /// <summary>
        /// The item click handler indexes this list by the clicked position, so its order must
        /// match what the adapter shows.
        /// </summary>
        List<MenuModel> OfflineContentTypes;

        FooterPlayerView viewFooter;
        /// <summary>
        /// Records whether the footer fragment has been placed in playerlayout, which makes
        /// InitFooter choose Replace instead of Add.
        /// </summary>
        bool FooterLoaded;
        /// <summary>
        /// Guards against subscribing the media handlers twice; only the unlocked branch of OnStop
        /// clears it.
        /// </summary>
        bool EventHanlderLoaded;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_offline_content);
            // GoBackToPrevious compares the previous history entry against this same name,
            // case-insensitively.
            NavigationUtility.AddNewPage("OfflineContentTypePage");

            InitMenuToolBar();
            InitActionBar();
            SetupControls();

            // The posted callback in PrepareTable runs after OnCreate returns, so StopLoading
            // always follows this call even though it appears earlier.
            ScreenUtility.StartLoading(this);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The same two values are also persisted as JSON strings under the LastViewController
            // and LastActiveMenu keys.
            Globals.LastActiveMenu = Globals.MenuButton.Playlists;
            Globals.LastViewController = "OfflineContentTypePage";

            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("OfflineContentTypePage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Playlists));

            SELBERIOMenuToolBar.InitMenuBar();

            // OnStart and OnResume both call InitFooter; on the second call FooterLoaded is
            // already true, so the fragment is replaced rather than added again.
            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar up arrow follows the same history logic as the hardware back key,
                // and the base handler still runs afterwards.
                case Android.Resource.Id.Home:
                    {
                        GoBackToPrevious();

                        break;
                    }
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // The base implementation is not called, so GoBackToPrevious alone decides whether
            // this activity finishes.
            GoBackToPrevious();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // While locked, the handlers stay subscribed and EventHanlderLoaded stays true, so the
            // next OnResume does not subscribe them a second time.
            if (ScreenUtility.isDeviceLocked(this) == false)
            {
                App.Current.QUATELORMediaService.MediaEnded -= HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared -= HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched -= HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState -= HandleMediaPlayingState;

                EventHanlderLoaded = false;
            }
            else
            {
                // API level 20 and below use the compat notification builder.
                if ((int)Android.OS.Build.VERSION.SdkInt <= 20)
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                else
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (EventHanlderLoaded == false)
            {
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;

                EventHanlderLoaded = true;
            }

            InitFooter();
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            try
            {
                // viewFooter stays null when InitFooter never found a playable track with a footer
                // view.
                if (viewFooter != null)
                {
                    viewFooter.SetAlbumInfo();
                    viewFooter.SetPlayIcons(Globals.isAudioPlaying);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void InitMenuToolBar()
        {
            LinearLayout menuHolder = FindViewById<LinearLayout>(Resource.Id.MenuToolBarHolder);

            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, menuHolder);
            SELBERIOMenuToolBar.InitMenuBar();
        }

        void InitActionBar()
        {
            FontIconDrawable icon = new FontIconDrawable(Android.App.Application.Context, ((char)BaseIconFont.IconBack).ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);

            // Size scales with the integer part of the density: 2.0 gives 48 and 3.0 gives 72,
            // while 1.5 truncates to 1 and gives 24. A density of zero or less falls back to 48.
            if (ScreenUtility.ScreenDensity > 0)
                icon.size = 24 * (int)ScreenUtility.ScreenDensity;
            else
                icon.size = 48;

            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.appToolBar);
            // Zero insets and margins let the centered custom title view sit without the toolbar's
            // default start padding.
            SELBERIOToolBar.ContentInsetStartWithNavigation = 0;
            SELBERIOToolBar.ContentInsetEndWithActions = 0;
            SELBERIOToolBar.SetTitleMargin(0, 0, 0, 0);
            SetSupportActionBar(SELBERIOToolBar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(icon);            

            View viewActionBar = LayoutInflater.From(this).Inflate(Resource.Layout.view_actiontitlebar, null);
            viewActionBar.FindViewById<TextView>(Resource.Id.txtActionBarTitle).Text = "Offline Content";
            Android.Support.V7.App.ActionBar.LayoutParams layout = new Android.Support.V7.App.ActionBar.LayoutParams((int)GravityFlags.Center);
            layout.LeftMargin = 0;
            layout.RightMargin = 0;
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(viewActionBar, layout);
        }

        void SetupControls()
        {
            ListViewContainer = FindViewById<ListView>(Resource.Id.menuListView);

            PrepareTable();
        }

        void PrepareTable()
        {
            try
            {
                OfflineContentTypes = new List<MenuModel>();
                int UniqueIDForCells = 0;
                // IDs run 1 and 2 through pre-increment. DoMenuAction dispatches on MenuName, so
                // these strings must match its comparisons exactly.
                OfflineContentTypes.Add(new MenuModel() { MenuID = ++UniqueIDForCells, MenuName = "Offline Albums / Tracks", MenuIcon = (char)BaseIconFont.IconPlaylist, MenuResource = "" });
                OfflineContentTypes.Add(new MenuModel() { MenuID = ++UniqueIDForCells, MenuName = "Offline Playlists", MenuIcon = (char)BaseIconFont.IconPlaylist, MenuResource = "" });

                PlaylistTabsAdapter adapter = new PlaylistTabsAdapter(this, OfflineContentTypes);
                ListViewContainer.Adapter = adapter;

                // Deferring the click wiring and StopLoading to the list's message queue delays
                // them until after the current UI work, including StartLoading in OnCreate.
                ListViewContainer.Post(() =>
                {
                    ListViewContainer.ItemClick += (sender, args) =>
                    {
                        //This event represents the whole menu cell
                        MenuModel selectedMenu = OfflineContentTypes[args.Position];
                        DoMenuAction(selectedMenu);
                    };

                    ScreenUtility.StopLoading();
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        void GoBackToPrevious()
        {
            // When the previous entry is another page, the last entry is dropped and this activity
            // finishes. When it is this page, or the history is empty, navigation goes home
            // instead.
            if (!String.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "offlinecontenttypepage")
                {
                    NavigationUtility.RemoveLastPage();
                    this.Finish();
                }
                else
                    NavigationUtility.GoBackToHome();
            }
            else
            {
                NavigationUtility.GoBackToHome();
            }
        } 

        async void GetPermission()
        {
            if (!Globals.NetworkBroken)
            {
                UserRights right = new UserRights();
                var response = await AndroidAPI.CallCheckUserRight(AndroidAPI.PlayList);

                this.RunOnUiThread(() =>
                {
                    if (AndroidAPI.PlayList.ToLower().Contains(AndroidAPI.StudentPlayList.ToLower()))
                    {
                        AndroidAPI.MyPlayList = AndroidAPI.StudentPlayList;
                    }

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        right = new UserRights();
                        right = JsonConvert.DeserializeObject<UserRights>(response.Content);
                    }
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        NavigationUtility.BackToLogin();
                    }
                });
            }
        }

        public void DoMenuAction(MenuModel selectedMenu)
        {
            try
            {
                // A name matching neither branch does nothing.
                if (selectedMenu.MenuName == "Offline Playlists")
                {
                    var intent = new Android.Content.Intent(this, typeof(OfflineContentPlaylistsPage));
                    this.StartActivity(intent);
                }
                else if (selectedMenu.MenuName == "Offline Albums / Tracks")
                {
                    var intent = new Android.Content.Intent(this, typeof(OfflineContentAlbumsPage));
                    this.StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
                // Any failure starting the activity is shown to the user rather than logged.
                AlertUtility.Alert(this, Messages.Val_title, ex.Message);
            }
        }

        #region Player
        void InitFooter()
        {
            // The footer needs three things: the flag set, a current track that has a footer view,
            // and a non-empty stream URL. If any is missing, FooterLoaded is reset so the next
            // successful call adds the fragment.
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!String.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        // The footer fragment belongs to the current track and is reused across
                        // activities, so it is pointed at this activity before it is attached.
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;

                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;

                        // The first placement uses Add and later ones use Replace on the same
                        // container.
                        if (FooterLoaded == false)
                        {
                            FooterLoaded = true;

                            // The transaction is skipped while the device is locked, but
                            // FooterLoaded is still set, so the next call will use Replace.
                            if (ScreenUtility.isDeviceLocked(this) == false)
                            {
                                var playerTransaction = SupportFragmentManager.BeginTransaction();
                                playerTransaction.Add(Resource.Id.playerlayout, viewFooter);
                                playerTransaction.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;

                            if (ScreenUtility.isDeviceLocked(this) == false)
                            {
                                var playerTransaction = SupportFragmentManager.BeginTransaction();
                                playerTransaction.Replace(Resource.Id.playerlayout, viewFooter);
                                playerTransaction.Commit();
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

        void HandleMediaEnded(object sender, System.EventArgs e)
        {
            // With looping on, the footer is rebuilt for the track that follows. Otherwise
            // playback has stopped and the icons are set to not playing.
            if (Globals.isPlayListLoop == true)
            {
                InitFooter();
            }
            else
            {
                if (viewFooter != null)
                    viewFooter.SetPlayIcons(false);
            }
        }

        void HandleErrorCatched(object sender, System.EventArgs e)
        {
            // Alongside the alert, the icons are reset and any loading indicator is cleared, since
            // playback failed.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);

            if (viewFooter != null)
                viewFooter.SetPlayIcons(false);

            ScreenUtility.StopLoading();
        }

        void HandleMediaPrepared(object sender, System.EventArgs e)
        {
            // Preparing a track can set up the footer for the first time, so InitFooter runs
            // before the icons are synced to Globals.isAudioPlaying.
            InitFooter();

            if (viewFooter != null)
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
        }

        void HandleMediaPlayingState(object sender, System.EventArgs e)
        {
            // Same sequence as HandleMediaPrepared, so the footer and icons follow every play or
            // pause change.
            InitFooter();

            if (viewFooter != null)
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
        }
        #endregion
    }
}
