/*
 * Shows the playlist tabs screen: a list of server-defined playlist tabs plus local "Recently
 * Played" and, for non-free users, "Offline Content" entries, with a shared footer player.
 * OnCreate builds the toolbar, menu bar and list view, and OnCreateOptionsMenu starts
 * LoadPlaylistTabData, which fills PlaylistTabs and hands it to BindPlaylistTabs; item taps go
 * through DoMenuAction to other activities or to LoadFreePlaylist. Media service events are
 * subscribed in OnResume and dropped in OnStop, and they keep the footer fragment taken from
 * AndroidGlobal in sync with playback. When the network is down or a list comes back empty, a
 * popup is laid over the list in place of content.
 */
using System;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Content.PM;
using Android.Support.V7.App;

using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;
using Android.Support.V7.Widget;
using Android.Views;
using Java.Lang;
using RestSharp;
using System.Linq;
using Environment = System.Environment;
using Xamarin.Essentials;
using Android.Media;

namespace RalreLor.Droid
{
    /// <summary>
    /// Portrait-only, not the launcher, and with an empty label because the visible title is the
    /// custom view set in InitActionBar.
    /// </summary>
    [Activity(Label = "", Theme = "@style/SELBERIOTheme", MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PlaylistsPage : AppCompatActivity
    {

        Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        SELBERIOMenuBar SELBERIOMenuToolBar;
        ListView ListViewContainer;
        List<MenuModel> PlaylistTabs;
        /// <summary>
        /// Footer player fragment taken from AndroidGlobal.CurrentPlayingTrack in InitFooter; it is
        /// shared, so this page points its activity field back at itself each time it takes it.
        /// </summary>
        FooterPlayerView viewFooter;
        /// <summary>
        /// Chooses between Add (first time) and Replace (later) in InitFooter; reset to false
        /// whenever the footer conditions are not met.
        /// </summary>
        bool FooterLoaded;
        /// <summary>
        /// True while the four media service handlers are attached, so OnResume does not attach
        /// them a second time.
        /// </summary>
        bool EventHanlderLoaded;
        /// <summary>
        /// Guards the single ItemClick subscription in BindPlaylistTabs.
        /// </summary>
        bool ItemClickBound;
        /// <summary>
        /// The offline and empty popups are non-null only while shown; the Hide methods dismiss,
        /// dispose and null them.
        /// </summary>
        PopupWindow vwOffline;
        PopupWindow vwEmpty;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The loading indicator started here is stopped later by BindPlaylistTabs or by the
            // error paths in LoadPlaylistTabData.
            ScreenUtility.StartLoading(this, "");

            // The layout must be set before the toolbar, menu bar and list view are looked up by
            // id below.
            SetContentView(Resource.Layout.PlaylistsPage);

            //add to navigation list
            NavigationUtility.AddNewPage("PlaylistsPage");

            InitMenuToolBar();
            InitActionBar();

            SetupControls();

            //Welcome
            WelcomeFreeUser();

        }

        protected override void OnStart()
        {
            base.OnStart();

            // Records this page as the last screen in memory and, JSON-serialized, in persisted
            // user defaults on every start.
            Globals.LastActiveMenu = Globals.MenuButton.Playlists;
            Globals.LastViewController = "PlaylistsPage";

            AndroidUserDefaultSetting.SetUserDefault("LastViewController", Newtonsoft.Json.JsonConvert.SerializeObject("PlaylistsPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", Newtonsoft.Json.JsonConvert.SerializeObject(Globals.MenuButton.Playlists));

            // Re-initialises the menu bar after Globals.LastActiveMenu has been updated above.
            SELBERIOMenuToolBar.InitMenuBar();

            // Also called from OnResume and the media events, so the footer is re-attached
            // whenever the page becomes visible again.
            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            // Toolbar back button handling
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Base is still called afterwards, so its result is what this method returns.
                GoBackToPrevious();
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Base is not called, so the default finish does not happen; GoBackToPrevious decides
            // whether this activity finishes or the app goes home.
            GoBackToPrevious();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Tabs load from here rather than OnCreate, so every recreation of the options menu
            // reloads them; LoadPlaylistTabData is async void and returns before the data arrives.
            LoadPlaylistTabData();
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnStop()
        {
            base.OnStop();

            // When the screen is not locked, the handlers are detached and the flag cleared so
            // OnResume attaches them again; when locked, they stay attached and a lock-screen
            // media notification is built, using the compat builder on API 20 (KitkatWatch) and
            // below and the Lollipop builder above.
            if (!ScreenUtility.isDeviceLocked(this))
            {
                //unbind events
                App.Current.QUATELORMediaService.MediaEnded -= HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared -= HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched -= HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState -= HandleMediaPlayingState;

                EventHanlderLoaded = false;

            }
            else
            {
                //Generate for lock screen media notification
                if ((int)Build.VERSION.SdkInt <= (int)BuildVersionCodes.KitkatWatch)
                {
                    //API 20 and below
                    //use compatible method when lock screen
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                }
                else
                {
                    //LOLLIPOP Method
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
                }
            }
        }

        protected override void OnResume()
        {

            base.OnResume();


            //Initialize these events for update play/pause icon from another resume
            if (!EventHanlderLoaded)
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

            // Refreshes footer album info and play icon on every focus change; any exception is
            // only written to the console.
            try
            {

                if (viewFooter != null)
                {
                    viewFooter.SetAlbumInfo();
                    viewFooter.SetPlayIcons(Globals.isAudioPlaying);

                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }


        }

        #region Initial Default Control

        private void InitMenuToolBar()
        {
            LinearLayout MenuToolBar = FindViewById<LinearLayout>(Resource.Id.mainMenuActionBar);
            // Wraps the mainMenuActionBar layout in the menu bar helper, kept in a field so
            // OnStart can re-run InitMenuBar.
            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, MenuToolBar);
            SELBERIOMenuToolBar.InitMenuBar();

        }

        private void InitActionBar()
        {
            //Set Menu Back Button
            FontIconDrawable iconBack = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            // Density is truncated to an int before multiplying, so density 1.5 gives 24, 2.0
            // gives 48 and 2.75 gives 48; a density of zero or less falls back to 48.
            if (ScreenUtility.ScreenDensity > 0)
            {
                iconBack.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                iconBack.size = 48;
            }


            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // Removes the toolbar's start and end insets and title margins so the custom title
            // view is laid out without them.
            SELBERIOToolBar.ContentInsetStartWithNavigation = 0;
            SELBERIOToolBar.ContentInsetEndWithActions = 0;
            SELBERIOToolBar.SetTitleMargin(0, 0, 0, 0);
            SetSupportActionBar(SELBERIOToolBar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(iconBack);

            // Title view is inflated from ToolTitle and set as the action bar custom view,
            // centered with zero side margins.
            View TitleFragment = LayoutInflater.From(this).Inflate(Resource.Layout.ToolTitle, null);

            var lbTool = TitleFragment.FindViewById<Android.Widget.TextView>(Resource.Id.toolBarTitle);
            lbTool.Text = "Playlists";

            var layoutParams = new Android.Support.V7.App.ActionBar.LayoutParams((int)GravityFlags.Center);
            layoutParams.LeftMargin = 0;
            layoutParams.RightMargin = 0;

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(TitleFragment, layoutParams);

        }

        private void SetupControls()
        {
            // Must run before any tab loading, since the Show and Hide popup methods read this
            // list's size and visibility.
            ListViewContainer = FindViewById<ListView>(Resource.Id.list_view);

        }

        // Has to check API to decide whether work online/Offline
        private async void LoadPlaylistTabData()
        {


            // Clears any offline popup, checks the network, then builds PlaylistTabs either from
            // the server plus local entries or from local entries only. MenuID values are numbered
            // from 1 in order: with two server resources and a non-free user, the IDs are 1 and 2
            // for the server tabs, 3 for Recently Played and 4 for Offline Content. Exceptions
            // caught here stop the loading indicator and are logged.
            try
            {

                HideOfflineMode();
                SELBERIOUtility.CheckNetwork(this);


                // Globals.NetworkBroken is read after CheckNetwork, which this branch relies on to
                // reflect the current connection.
                if (!Globals.NetworkBroken)
                {

                    HideEmptyList();

                    // The status code and Data of this response decide which branch below runs.
                    var response = await AndroidAPI.CallMenuItems(AndroidAPI.GetPlayList);

                    // The response is handled on the UI thread because it binds the adapter and
                    // shows popups. Status codes other than OK, Unauthorized and NotFound stop
                    // the loading indicator and show a general failure message.
                    this.RunOnUiThread(() =>
                    {

                        // One counter numbers server tabs and local entries alike, so the local
                        // entries continue after the last server ID.
                        var iRows = 0;

                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {

                            //Tabs
                            if (response.Data != null && response.Data.Resources != null && response.Data.Resources.Count > 0)
                            {
                                PlaylistTabs = new List<MenuModel>();

                                // Each server resource becomes a tab with the same icon, its Name
                                // as label and its Resource kept in MenuResource; a non-empty
                                // MenuResource is what DoMenuAction uses to open
                                // PlaylistFoldersPage.
                                PlaylistTabs = response.Data.Resources.Select(items =>
                                new MenuModel()
                                {
                                    MenuID = ++iRows,
                                    MenuName = items.Name,
                                    MenuIcon = '\uF24D',
                                    MenuResource = items.Resource
                                }).ToList();
                            }
                            else
                            {
                                PlaylistTabs = new List<MenuModel>();
                            }

                            //Recently Played
                            PlaylistTabs.Add(new MenuModel()
                            {
                                MenuID = ++iRows,
                                MenuName = "Recently Played",
                                MenuIcon = '\uF1DA',
                                MenuResource = ""
                            });

                            //Offline Content
                            if (!Globals.IsFreeUser)
                            {

                                // Free users get no Offline Content entry, which matches
                                // DoMenuAction, where free users only route Recently Played by
                                // name.
                                PlaylistTabs.Add(new MenuModel()
                                {
                                    MenuID = ++iRows,
                                    MenuName = "Offline Content",
                                    MenuIcon = '\uF0ED',
                                    MenuResource = ""
                                });

                            }

                            if (PlaylistTabs != null && PlaylistTabs.Count > 0)
                            {
                                // On this path the loading indicator is stopped by
                                // BindPlaylistTabs.
                                BindPlaylistTabs();
                            }
                            else
                            {
                                ShowEmptyList();
                            }


                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {

                            // An unauthorized response stops the loader and leaves for the main
                            // activity without binding any tabs.
                            ScreenUtility.StopLoading();
                            NavigationUtility.GoBackToMainActivity();
                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                        {
                            ScreenUtility.StopLoading();

                            AlertUtility.Alert(this, Messages.API_title, Messages.Playlist_TabNotFound, false);
                        }
                        else
                        {
                            ScreenUtility.StopLoading();

                            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
                        }
                    });
                }
                else
                {

                    // Offline, only local entries are listed, so numbering starts at 1 with
                    // Recently Played and 2 with Offline Content for non-free users.
                    var iRows = 0;

                    PlaylistTabs = new List<MenuModel>();

                    //Recently Played
                    PlaylistTabs.Add(new MenuModel()
                    {
                        MenuID = ++iRows,
                        MenuName = "Recently Played",
                        MenuIcon = '\uF1DA',
                        MenuResource = ""
                    });

                    //Offline Content
                    if (!Globals.IsFreeUser)
                    {
                        PlaylistTabs.Add(new MenuModel()
                        {
                            MenuID = ++iRows,
                            MenuName = "Offline Content",
                            MenuIcon = '\uF0ED',
                            MenuResource = ""
                        });
                    }

                    if (PlaylistTabs != null && PlaylistTabs.Count > 0)
                    {
                        BindPlaylistTabs();
                    }
                    else
                    {
                        ShowOfflineMode();
                    }

                }



            }
            catch (System.Exception ex)
            {

                // The loading indicator is stopped here too, so a failure does not leave it
                // spinning.
                ScreenUtility.StopLoading();
                System.Console.WriteLine(ex.Message);
            }

        }

        private void BindPlaylistTabs()
        {
            // A new adapter is built over the current PlaylistTabs on each bind, replacing the
            // previous one.
            PlaylistTabsAdapter _menuAdapter = new PlaylistTabsAdapter(this, PlaylistTabs);

            ListViewContainer.Adapter = _menuAdapter;

            // Posted to the list's message queue, so the loading indicator stops on a later UI
            // pass rather than immediately.
            ListViewContainer.Post(() =>
            {
                ScreenUtility.StopLoading();
            });

            // The ItemClick handler is attached only on the first binding, so rebinding after
            // another OnCreateOptionsMenu does not stack handlers.
            if (ItemClickBound)
            {
                return;
            }
            ItemClickBound = true;
            ListViewContainer.ItemClick += (sender, args) =>
            {

                // PlaylistTabs is read when the tap happens, so after a reload the position
                // indexes the newest list, which is the same list the adapter was built from.
                MenuModel itemSelected = PlaylistTabs[args.Position];

                DoMenuAction(itemSelected);

            };
        }

        public void ShowTrackListMenu(MenuModel itemSelected)
        {

        }

        private async void LoadFreePlaylist(string FreePlaylist)
        {

            // Starts its own loading indicator; every branch below stops it, including the offline
            // one.
            ScreenUtility.StartLoading(this, "");

            HideOfflineMode();
            SELBERIOUtility.CheckNetwork(this);


            if (!Globals.NetworkBroken)
            {

                HideEmptyList();

                // Trailing whitespace is trimmed from the tab's resource before the request.
                var response = await AndroidAPI.CallGetFolderList_Plain(FreePlaylist.TrimEnd());

                this.RunOnUiThread(() =>
                {

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var model = new ResourceModel();
                        // The raw response content is deserialized here instead of using a typed
                        // Data property.
                        model = Newtonsoft.Json.JsonConvert.DeserializeObject<ResourceModel>(response.Content);


                        if (model != null && model.Resources != null && model.Resources.Count > 0)
                        {

                            var Folders = model.Resources;

                            // Only free users are taken on, to PlaylistItemsPage, with the first
                            // returned folder serialized under "CurrentPlaylistFolder"; other
                            // folders are not passed.
                            if (Globals.IsFreeUser)
                            {
                                var FreeResource = Folders;

                                Intent go = new Intent(this, typeof(PlaylistItemsPage));
                                go.PutExtra("CurrentPlaylistFolder", Newtonsoft.Json.JsonConvert.SerializeObject(FreeResource[0]));
                                this.StartActivity(go);
                            }

                        }
                        else
                        {

                            // Clearing the adapter before showing the empty popup leaves no stale
                            // tabs under it.
                            ListViewContainer.Adapter = null;

                            ShowEmptyList();
                        }

                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // Unauthorized sends the user back to login rather than to the main
                        // activity as the tab loader does.
                        NavigationUtility.BackToLogin();
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {

                        AlertUtility.Alert(this, Messages.API_title, Messages.Playlist_FolderNotFound, false);
                    }

                    // Runs after every status branch, including ones with no handling of their
                    // own.
                    ScreenUtility.StopLoading();

                });
            }
            else
            {

                ShowOfflineMode();
                ScreenUtility.StopLoading();
            }
        }

        #endregion

        #region Action

        private void GoBackToPrevious()
        {


            // If the previous page is another page, this one is popped from the navigation list
            // and finished; if it is this page (compared case-insensitively) or there is none, the
            // app goes home instead. For example, a previous page of "PlaylistsPage" leads home.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {

                if (NavigationUtility.GetPreviousPage().ToLower() != "playlistspage")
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

        private void WelcomeFreeUser()
        {
            if (Globals.IsFreeUser && Globals.IsFirstTimeGreeting)
            {
                // The flag is cleared before the preview alert is shown, so the greeting appears
                // once while Globals keeps this value.
                Globals.IsFirstTimeGreeting = false;

                AlertUtility.WelcomePreview(this);

            }
        }

        #endregion

        #region Get Permisson
        private async void GetPermission()
        {
            // Nothing is requested while the network is marked broken.
            if (!Globals.NetworkBroken)
            {

                var userRights = new UserRights();

                var response = await AndroidAPI.CallCheckUserRight(AndroidAPI.PlayList);

                this.RunOnUiThread(() =>
                {

                    // Containment is checked case-insensitively, so any PlayList value that
                    // includes the student playlist string switches MyPlayList to it.
                    if (AndroidAPI.PlayList.ToLower().Contains(AndroidAPI.StudentPlayList.ToLower()))
                    {
                        AndroidAPI.MyPlayList = AndroidAPI.StudentPlayList;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        userRights = new UserRights();
                        userRights = Newtonsoft.Json.JsonConvert.DeserializeObject<UserRights>(response.Content);

                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // Only an unauthorized status leaves this page; other failure codes have
                        // no effect here.
                        NavigationUtility.BackToLogin();
                    }
                });

            }
        }
        #endregion

        #region Go Actions Menu
        public void DoMenuAction(MenuModel selectedMenu)
        {
            try
            {

                // Free users are routed first and return early: Recently Played is matched by name
                // and every other entry loads a free playlist from its MenuResource.
                if (Globals.IsFreeUser)
                {

                    if (selectedMenu.MenuName == "Recently Played")
                    {
                        Intent goRecentlyPlayed = new Intent(this, typeof(RecentlyPlayedPage));
                        this.StartActivity(goRecentlyPlayed);

                    }
                    else
                    {
                        //to playlist video landing

                        LoadFreePlaylist(selectedMenu.MenuResource);
                    }

                    return;
                }


                // Paid users with a server-backed tab go to PlaylistFoldersPage with a
                // PlaylistViewModel of name and resource serialized under "CurrentPlaylistTab";
                // local entries have an empty resource and fall through to the exact,
                // case-sensitive name checks, so renaming an entry in LoadPlaylistTabData requires
                // changing it here too.
                if (!string.IsNullOrEmpty(selectedMenu.MenuResource))
                {
                    var tabPlaylist = new PlaylistViewModel();

                    tabPlaylist.Name = selectedMenu.MenuName;
                    tabPlaylist.Resource = selectedMenu.MenuResource;

                    Intent goPlayList = new Intent(this, typeof(PlaylistFoldersPage));
                    goPlayList.PutExtra("CurrentPlaylistTab", Newtonsoft.Json.JsonConvert.SerializeObject(tabPlaylist));
                    this.StartActivity(goPlayList);
                }
                else if ((selectedMenu.MenuName == "Recently Played"))
                {
                    Intent goRecentlyPlayed = new Intent(this, typeof(RecentlyPlayedPage));
                    this.StartActivity(goRecentlyPlayed);
                }
                else if ((selectedMenu.MenuName == "Offline Content"))
                {
                    Intent goOffline = new Intent(this, typeof(OfflineContentTypePage));
                    this.StartActivity(goOffline);
                }




            }
            catch (System.Exception ex)
            {
                // Any exception while routing is shown to the user as a validation alert with its
                // message.
                AlertUtility.Alert(this, Messages.Val_title, ex.Message, false);
            }

        }

        #endregion

        #region Handle Offline Mode

        private void ShowOfflineMode()
        {
            try
            {

                // The popup is the list's current size minus 30dp, converted to pixels, in each
                // dimension.
                int intHeight = ListViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int intWidth = ListViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);


                // Invisible rather than Gone, so the list keeps its place in the layout under the
                // popup.
                ListViewContainer.Visibility = ViewStates.Invisible;


                RelativeLayout _linearlayout = (RelativeLayout)FindViewById(Resource.Id.lin_list);

                //Inflate custom view for your popup window
                View inflatedView = LayoutInflater.From(this).Inflate(Resource.Layout.offlinemode, null);

                // A new popup is assigned without dismissing an old one, so HideOfflineMode must
                // run before this to keep a single popup referenced.
                vwOffline = new PopupWindow(inflatedView, intWidth, intHeight);
                // Not focusable, not outside-touchable and with no background, so the popup only
                // overlays the list.
                vwOffline.Focusable = false;

                //Remove the background
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;


                var lbOffline = inflatedView.FindViewById<TextView>(Resource.Id.lbOffline);
                lbOffline.Text = Messages.OfflineMode_Messages[0];
                lbOffline.Gravity = GravityFlags.Center;

                var lbOfflineRemark = inflatedView.FindViewById<TextView>(Resource.Id.lbOfflineRemark);
                lbOfflineRemark.Text = Messages.OfflineMode_Messages[1];
                lbOfflineRemark.Gravity = GravityFlags.Center;

                // Icon height is the screen width minus 60dp, capped at 120dp, both in pixels.
                int iSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                if (iSize > SELBERIOUtility.ConvertDPToPixels(120)) { iSize = SELBERIOUtility.ConvertDPToPixels(120); }

                FontIconDrawable offlineIcon = new FontIconDrawable(Android.App.Application.Context, '\uF1EB'.ToString(), AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);

                var iconOffline = inflatedView.FindViewById<ImageView>(Resource.Id.IV_Offline);
                iconOffline.LayoutParameters.Height = iSize;
                iconOffline.SetImageDrawable(offlineIcon);


                var closeButton = inflatedView.FindViewById<Button>(Resource.Id.btnCloseBox);
                // The close and retry buttons are collapsed to zero size, leaving only the message
                // and icon.
                closeButton.LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                inflatedView.FindViewById<Button>(Resource.Id.OfflineMode_Retry).LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                // Centered on the lin_list layout; any failure, such as a missing view, is only
                // logged.
                vwOffline.ShowAtLocation(_linearlayout, GravityFlags.Center, 0, 0);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }

        }

        private void HideOfflineMode()
        {
            // The list is made visible again whether or not a popup was showing.
            ListViewContainer.Visibility = ViewStates.Visible;

            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }

        }

        #endregion

        #region Handle Empty

        private void ShowEmptyList()
        {

            try
            {

                // Same sizing and overlay rules as ShowOfflineMode, reusing the offlinemode layout
                // with empty-list texts.
                int intHeight = ListViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int intWidth = ListViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);


                ListViewContainer.Visibility = ViewStates.Invisible;


                RelativeLayout _linearlayout = (RelativeLayout)FindViewById(Resource.Id.lin_list);

                View inflatedView = LayoutInflater.From(this).Inflate(Resource.Layout.offlinemode, null);

                vwEmpty = new PopupWindow(inflatedView, intWidth, intHeight);
                vwEmpty.Focusable = false;

                //Remove the background
                vwEmpty.SetBackgroundDrawable(null);
                vwEmpty.OutsideTouchable = false;


                var lbOffline = inflatedView.FindViewById<TextView>(Resource.Id.lbOffline);
                lbOffline.Text = Messages.Playlist_TabEmptyTitle;
                lbOffline.Gravity = GravityFlags.Center;

                var lbOfflineRemark = inflatedView.FindViewById<TextView>(Resource.Id.lbOfflineRemark);
                lbOfflineRemark.Text = Messages.Playlist_TabEmpty;
                lbOfflineRemark.Gravity = GravityFlags.Center;

                var iconOffline = inflatedView.FindViewById<ImageView>(Resource.Id.IV_Offline);
                // The icon is collapsed as well as the buttons, so only the two texts are visible.
                iconOffline.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                var closeButton = inflatedView.FindViewById<Button>(Resource.Id.btnCloseBox);
                closeButton.LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                inflatedView.FindViewById<Button>(Resource.Id.OfflineMode_Retry).LayoutParameters = new LinearLayout.LayoutParams(0, 0);


                vwEmpty.ShowAtLocation(_linearlayout, GravityFlags.Center, 0, 0);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }

        }

        private void HideEmptyList()
        {
            // Called only before online requests, so an empty popup stays up while offline.
            ListViewContainer.Visibility = ViewStates.Visible;

            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }



        }

        #endregion

        #region Footer Player

        private void InitFooter()
        {

            //Check Showing Footer Condition
            if (Globals.isShowPlayingFooter)
            {

                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        // The shared fragment and the global current activity are both pointed at
                        // this page before any transaction.
                        viewFooter.activity = this;

                        AndroidGlobal.currentPlayingActivity = this;

                        if (!FooterLoaded)
                        {
                            FooterLoaded = true;
                            // While the device is locked the transaction is skipped, yet
                            // FooterLoaded is still set, so the next call uses Replace.
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var transaction = SupportFragmentManager.BeginTransaction();
                                transaction.Add(Resource.Id.player_fragment, viewFooter);
                                transaction.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;


                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var transaction = SupportFragmentManager.BeginTransaction();
                                // Later calls replace whatever is in player_fragment with the
                                // shared footer fragment.
                                transaction.Replace(Resource.Id.player_fragment, viewFooter);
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

        private void HandleMediaEnded(object sender, EventArgs e)
        {

            // In loop mode the footer is re-initialised for whatever track is now current and the
            // play icon is not reset.
            if (Globals.isPlayListLoop)
            {
                InitFooter();
                return;
            }

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }


        }

        private void HandleErrorCatched(object sender, EventArgs e)
        {

            // Shows a general failure alert, turns the play icon off and stops any loading
            // indicator.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }

            ScreenUtility.StopLoading();

        }

        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            // Re-initialises the footer first so the icon update goes to the fragment for the
            // prepared track.
            InitFooter();


            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }

        }

        private void HandleMediaPlayingState(object sender, EventArgs e)
        {

            // Same order as HandleMediaPrepared: re-attach the footer, then match the icon to
            // Globals.isAudioPlaying.
            InitFooter();

            if (viewFooter != null)
            {

                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }


        }

        #endregion

    }
}
