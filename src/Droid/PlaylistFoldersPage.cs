/*
 * Shows the folders inside one playlist tab and lets the user open, create, rename or delete them.
 * The tab arrives as JSON in the launching intent; each OnResume fetches its folders from the API
 * and binds them to a RecyclerView, while OnCreateOptionsMenu asks the API for the user's rights
 * on that tab and so decides how the add button looks. CurrentPlaylistTab, ActionToFolder and the
 * user rights object carry state between the list, the action dialog and the popups, and secured
 * folders pass a password popup before being opened, renamed or deleted. API calls are awaited and
 * their results handled back on the UI thread, and media-service events keep a shared player
 * footer fragment current. For free users the list is not shown and the first folder opens
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using RestSharp;

namespace RalreLor.Droid
{
    /// <summary>
    /// Portrait-only activity with an empty label; the visible title comes from the custom action
    /// bar view that InitActionBar inflates and SetupControls fills.
    /// </summary>
    [Activity(Label = "", Theme = "@style/SELBERIOTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PlaylistFoldersPage : Android.Support.V7.App.AppCompatActivity
    {
        // MENU TOOL BAR
        Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        /// <summary>
        /// Built once in InitMenuToolBar from the layout stub and initialised again in every
        /// OnStart.
        /// </summary>
        SELBERIOMenuBar SELBERIOMenuToolBar;

        // LOGIC
        List<PlaylistViewModel> FolderList;
        /// <summary>
        /// The tab whose folders are listed, set by GetExtraValues. It is null when the intent
        /// extra is missing, deserialises to null, or lacks a name or resource; loading then shows
        /// the empty overlay and the rights check hides the add button.
        /// </summary>
        PlaylistViewModel CurrentPlaylistTab;

        // CONTROLS
        TextView txtHeaderTitle;
        /// <summary>
        /// Folder whose action dialog was opened last. The rename and delete flows read it after
        /// the dialog is gone, so it must stay set until their API calls have been made.
        /// </summary>
        PlaylistViewModel ActionToFolder;
        RecyclerView ListViewContainer;
        RecyclerView.LayoutManager layoutManager;
        /// <summary>
        /// Rights for the current tab. It starts as a fresh UserRights and is replaced in
        /// CheckOperationRights; ButtonCreateNew gates the add item in OnOptionsItemSelected, and
        /// MenuRename selects the mapping branch in LoadPlaylistFolderData.
        /// </summary>
        UserRights user = new UserRights();
        /// <summary>
        /// The action-bar item with id 1 that SetupOptionMenu adds; OnOptionsItemSelected matches
        /// that id to open the create popup.
        /// </summary>
        IMenuItem OptionAlbum;
        /// <summary>
        /// Adapter for the rows of the folder action dialog. It is built in SetupOptionMenu, so the
        /// options menu has to be set up before ShowFolderListMenu can bind it.
        /// </summary>
        PlaylistPageRightMenuAdapter FolderListRightMenuAdapter;
        /// <summary>
        /// The folder action dialog currently shown; DoListMenuAction dismisses and disposes it
        /// before running the chosen action.
        /// </summary>
        AlertDialog FolderListRightMenuView = null;

        // FOOTER
        FooterPlayerView viewFooter;
        /// <summary>
        /// Whether the footer fragment was placed in its container; InitFooter uses it to choose
        /// between Add and Replace.
        /// </summary>
        bool FooterLoaded = false;
        /// <summary>
        /// Keeps the media-service handlers from being attached twice. OnResume sets it, and OnStop
        /// clears it only when the device is not locked, so a stop on the lock screen keeps the
        /// handlers and the next resume skips adding them again.
        /// </summary>
        bool EventHanlderLoaded = false;

        // Offline Mode
        PopupWindow vwOffline;
        /// <summary>
        /// Overlay popups for the offline and empty states, kept in fields so the Hide methods can
        /// dismiss them before a reload.
        /// </summary>
        PopupWindow vwEmpty;

        #region Extended Events Methord

        /// <summary>
        /// The calls below depend on their order: GetExtraValues must set CurrentPlaylistTab, and
        /// InitActionBar must create txtHeaderTitle, before SetupControls writes the tab name into
        /// the title.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PlaylistFoldersPage);
            // Records this page in the navigation history that GoBackToPrevious reads.
            NavigationUtility.AddNewPage("PlaylistFoldersPage");

            GetExtraValues();
            InitMenuToolBar();
            InitActionBar();
            SetupControls();
            // Runs last, so the free-user greeting appears over the finished layout.
            WelcomeFreeUser();
        }

        /// <summary>
        /// Stores the last view controller and active menu in user defaults, both as JSON strings,
        /// then refreshes the menu bar and footer on every start.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // Set last Ative Menu
            Globals.LastActiveMenu = Globals.MenuButton.Playlists;
            Globals.LastViewController = "PlaylistFoldersPage";
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("PlaylistFoldersPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Playlists));

            // Save Playlist Last Tab Active
            if (CurrentPlaylistTab != null && !string.IsNullOrEmpty(CurrentPlaylistTab.Name))
            {
                // Saved only when the tab has a name, so a page opened without a valid tab leaves
                // the stored tab value as it was.
                AndroidUserDefaultSetting.SetUserDefault("CurrentPlaylistTab", JsonConvert.SerializeObject(CurrentPlaylistTab));
            }

            // Menu Tool Bar
            SELBERIOMenuToolBar.InitMenuBar();
            // Load Footer
            InitFooter();
        }

        /// <summary>
        /// The home arrow runs the same back logic as the hardware back key. Item id 1 opens the
        /// create popup only when the rights allow it, because in the hidden state the item is
        /// still present with a blank glyph. The base call runs for every item.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                GoBackToPrevious();
            }
            else if (item.ItemId == 1 && user != null && user.ButtonCreateNew)
            {
                ShowCreateFolderPopup();
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Back is routed through GoBackToPrevious instead of the default finish, so the navigation
        /// history stays in step.
        /// </summary>
        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }

        /// <summary>
        /// Non-free users get an asynchronous rights check; because CheckOperationRights is async
        /// void, this method returns before the item is added, and the item is added to the same
        /// menu object once the response arrives. Free users get the item at once with a blank
        /// glyph.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (Globals.IsFreeUser == false)
            {
                CheckOperationRights(menu);
            }
            else
            {
                SetupOptionMenu(menu, false);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// When the device is not locked, the media handlers are removed and the flag cleared so
        /// OnResume adds them again. When it is locked, the handlers stay attached and a
        /// lock-screen notification is built instead.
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


                // API level 20 or lower uses the compat callback class; newer levels use the other
                // one.
                if ((int)Build.VERSION.SdkInt <= 20)
                {
                    // Use for MS Library 21
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                }
                else
                {
                    // Use for MS Library 27
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
                }
            }

        }

        /// <summary>
        /// Handlers are added once per unlocked stop/resume cycle. The folder list is reloaded on
        /// every resume, including the first one after OnCreate, and the footer is placed again.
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
            LoadPlaylistFolderData();

            // Load Footer
            InitFooter();
        }

        /// <summary>
        /// Window focus changes refresh the footer's album info and play icons from
        /// Globals.isAudioPlaying; any exception is only written to the console.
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

        #endregion

        #region Helper Methord

        /// <summary>
        /// Accepts the tab only when both Name and Resource are non-empty. For example, an extra of
        /// {"Name":"Music","Resource":""} leaves CurrentPlaylistTab null, just as a missing extra
        /// does.
        /// </summary>
        private void GetExtraValues()
        {
            string PlaylistTabItemStr = "";
            PlaylistTabItemStr = Intent.GetStringExtra("CurrentPlaylistTab");
            if (!string.IsNullOrEmpty(PlaylistTabItemStr))
            {
                PlaylistViewModel playlistTab = JsonConvert.DeserializeObject<PlaylistViewModel>(PlaylistTabItemStr);
                if (playlistTab != null)
                {
                    if (!string.IsNullOrEmpty(playlistTab.Name) && !string.IsNullOrEmpty(playlistTab.Resource))
                    {

                        CurrentPlaylistTab = playlistTab;
                    }
                    else
                    {
                        CurrentPlaylistTab = null;
                    }
                }
                else
                {
                    CurrentPlaylistTab = null;
                }
            }
            else
            {
                CurrentPlaylistTab = null;
            }
        }

        /// <summary>
        /// With visible false the item is still added, but with a blank glyph, so it takes its slot
        /// without showing an icon. The icon size scales with the integer part of the screen
        /// density: 2.0 gives 24*2 = 48, 1.5 truncates to 1 and gives 24, and a density of zero or
        /// less falls back to 48.
        /// </summary>
        private void SetupOptionMenu(IMenu menu, bool visible = true)
        {
            FontIconDrawable plus;
            if (visible)
            {
                plus = new FontIconDrawable(Android.App.Application.Context, '\uF067'.ToString(), AndroidColors.SELBERIOColorWhite, 48);
            }
            else
            {
                plus = new FontIconDrawable(Android.App.Application.Context, " ", AndroidColors.SELBERIOColorWhite, 48);
            }

            if (ScreenUtility.ScreenDensity > 0)
            {
                plus.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                plus.size = 48;
            }

            // Group 0, id 1, order 0; id 1 is the value OnOptionsItemSelected checks for.
            OptionAlbum = menu.Add(0, 1, 0, "");
            OptionAlbum.SetIcon(plus);
            OptionAlbum.SetShowAsAction(ShowAsAction.Always);

            // Control Playlist Right Button
            LoginUtility.SetPlaylistFolderMenuAppDefault(!user.ButtonCreateNew);

            // A new adapter is built on each call, so the action dialog uses the one from the
            // latest menu setup; each row click is passed to DoListMenuAction.
            FolderListRightMenuAdapter = new PlaylistPageRightMenuAdapter(this, AndroidGlobal.PlaylistFolderRightMenuList);
            FolderListRightMenuAdapter.ItemClick += (object sender, PlaylistPageRightMenuAdapterClickEventArgs args) =>
            {
                DoListMenuAction(args);
            };
        }

        /// <summary>
        /// The toolbar is bound to the layout stub and initialised here once; OnStart initialises
        /// it again.
        /// </summary>
        private void InitMenuToolBar()
        {
            LinearLayout llayMainMenu1 = FindViewById<LinearLayout>(Resource.Id.main_menu1Stub);
            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, llayMainMenu1);
            SELBERIOMenuToolBar.InitMenuBar();
        }

        /// <summary>
        /// The back glyph uses the same density-based sizing as the add icon. Insets and title
        /// margins are zeroed, and a centred custom view holds the title, which starts blank until
        /// SetupControls sets it.
        /// </summary>
        private void InitActionBar()
        {
            FontIconDrawable btnBack = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48);
            if (ScreenUtility.ScreenDensity > 0)
            {
                btnBack.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                btnBack.size = 48;
            }
            // Action Bar Controll
            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SELBERIOToolBar.ContentInsetStartWithNavigation = 0;
            SELBERIOToolBar.ContentInsetEndWithActions = 0;
            SELBERIOToolBar.SetTitleMargin(0, 0, 0, 0);

            SetSupportActionBar(SELBERIOToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(btnBack);

            View customActionBar = LayoutInflater.From(this).Inflate(Resource.Layout.ActionBarSimpleTitle, null);

            // Txt Header Name
            txtHeaderTitle = customActionBar.FindViewById<TextView>(Resource.Id.txtHeaderTitle);
            txtHeaderTitle.Text = "";

            Android.Support.V7.App.ActionBar.LayoutParams layoutparams = new Android.Support.V7.App.ActionBar.LayoutParams((int)(GravityFlags.Center))
            {
                LeftMargin = 0,
                RightMargin = 0
            };

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(customActionBar, layoutparams);
        }

        /// <summary>
        /// Binds the folder RecyclerView and shows the tab name as the title; without a tab the
        /// title stays blank.
        /// </summary>
        private void SetupControls()
        {
            ListViewContainer = FindViewById<RecyclerView>(Resource.Id.recyclerPlaylistList);

            // Set Default Title
            if (CurrentPlaylistTab != null)
            {
                txtHeaderTitle.Text = CurrentPlaylistTab.Name;
            }
        }

        /// <summary>
        /// Starts the loading spinner, then calls the rights API only when the network is up and
        /// the tab has a resource. A 200 with a body yields the rights and shows or blanks the add
        /// item by ButtonCreateNew; a 401 resets the rights and returns to login; any other status
        /// blanks the item. Offline or without a tab, the spinner is stopped and the item is
        /// blanked.
        /// </summary>
        private async void CheckOperationRights(IMenu menu)
        {
            ScreenUtility.StartLoading(this, "");

            SELBERIOUtility.CheckNetwork(this);

            if (Globals.NetworkBroken == false && CurrentPlaylistTab != null && !string.IsNullOrEmpty(CurrentPlaylistTab.Resource))
            {
                // The resource is trimmed on both ends before it is sent.
                IRestResponse response = await AndroidAPI.CallCheckUserRight(CurrentPlaylistTab.Resource.Trim());

                // The menu and navigation work below is moved onto the UI thread after the awaited
                // call.
                this.RunOnUiThread(() =>
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                    {
                        user = new UserRights();
                        user = JsonConvert.DeserializeObject<UserRights>(response.Content);
                        SetupOptionMenu(menu, user.ButtonCreateNew);
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // Back To Login Screen
                        user = new UserRights();
                        NavigationUtility.BackToLogin();
                    }
                    else
                    {
                        user = new UserRights();
                        SetupOptionMenu(menu, false);
                    }
                });
            }
            else
            {
                ScreenUtility.StopLoading();
                user = new UserRights();
                SetupOptionMenu(menu, false);
            }

        }

        /// <summary>
        /// Clears any offline overlay first. Without a tab it shows an empty adapter and overlay.
        /// Offline, it stops the spinner and shows the offline overlay. Otherwise it clears the
        /// empty overlay and requests the folders: 200 with folders builds view models (free users
        /// jump straight to the first folder), 200 with none shows the empty state, 401 goes to the
        /// main activity, 404 alerts and goes back, and other statuses show a generic failure.
        /// Exceptions stop the spinner and are logged.
        /// </summary>
        private async void LoadPlaylistFolderData()
        {
            try
            {
                HideOfflineMode();

                if (CurrentPlaylistTab != null && !string.IsNullOrEmpty(CurrentPlaylistTab.Resource))
                {
                    SELBERIOUtility.CheckNetwork(this);

                    if (Globals.NetworkBroken == false)
                    {
                        HideEmptyList();

                        IRestResponse response = await AndroidAPI.CallGetFolderList_Plain(CurrentPlaylistTab.Resource.TrimEnd());

                        this.RunOnUiThread(() =>
                        {
                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                // Init Layout Manager
                                layoutManager = new LinearLayoutManager(this);

                                // Response
                                ResourceModel results = JsonConvert.DeserializeObject<ResourceModel>(response.Content);
                                // Both a null Resources list and an empty one fall through to the
                                // empty-state branch.
                                if (results != null && results.Resources != null && results.Resources.Count > 0)
                                {
                                    List<ResourcesModel> folderResources = results.Resources;

                                    // Check is FreeUser
                                    if (Globals.IsFreeUser)
                                    {


                                        // Free User.
                                        FolderList = new List<PlaylistViewModel>();
                                        // Free users get CanModify false on every folder; the
                                        // other fields are copied from the API model.
                                        FolderList = folderResources.Select(t => new PlaylistViewModel()
                                        {
                                            CanModify = false,
                                            Name = t.Name,
                                            ReadOnly = t.ReadOnly,
                                            Resource = t.Resource,
                                            Secure = t.Secure,
                                            ArtworkLowRes = t.ArtworkLowRes,
                                            PlaylistPassword = !string.IsNullOrEmpty(t.PlaylistPassword) ? t.PlaylistPassword : "",
                                            SecuredPlaylist = t.SecuredPlaylist,
                                            AddToList = t.AddToList,
                                            ButtonCreateNew = t.ButtonCreateNew,
                                            MenuAddTo = t.MenuAddTo,
                                            MenuDelete = t.MenuDelete,
                                            MenuRename = t.MenuRename
                                        }).ToList();
                                        ScreenUtility.StopLoading();

                                        // Navigate To Lsit Page
                                        Intent playlistItemsIntent = new Intent(this, typeof(PlaylistItemsPage));
                                        // Count > 0 was checked above, so index 0 exists; the free
                                        // user lands on the first folder's items page without
                                        // seeing this list.
                                        playlistItemsIntent.PutExtra("CurrentPlaylistFolder", JsonConvert.SerializeObject(FolderList[0]));
                                        this.StartActivity(playlistItemsIntent);
                                    }
                                    else
                                    {
                                        // Raw
                                        FolderList = new List<PlaylistViewModel>();

                                        if (user != null && user.MenuRename == true)
                                        {
                                            FolderList = folderResources.Select(t => new PlaylistViewModel()
                                            {
                                                CanModify = t.MenuRename || t.MenuDelete,
                                                Name = t.Name,
                                                ReadOnly = t.ReadOnly,
                                                Resource = t.Resource,
                                                Secure = t.Secure,
                                                ArtworkLowRes = t.ArtworkLowRes,
                                                PlaylistPassword = !string.IsNullOrEmpty(t.PlaylistPassword) ? t.PlaylistPassword : "",
                                                SecuredPlaylist = t.SecuredPlaylist,
                                                AddToList = t.AddToList,
                                                ButtonCreateNew = t.ButtonCreateNew,
                                                MenuAddTo = t.MenuAddTo,
                                                MenuDelete = t.MenuDelete,
                                                MenuRename = t.MenuRename
                                            }).ToList();
                                        }
                                        else
                                        {
                                            FolderList = folderResources.Select(t => new PlaylistViewModel()
                                            {
                                                CanModify = t.MenuRename || t.MenuDelete,
                                                Name = t.Name,
                                                ReadOnly = t.ReadOnly,
                                                Resource = t.Resource,
                                                Secure = t.Secure,
                                                ArtworkLowRes = t.ArtworkLowRes,
                                                PlaylistPassword = !string.IsNullOrEmpty(t.PlaylistPassword) ? t.PlaylistPassword : "",
                                                SecuredPlaylist = t.SecuredPlaylist,
                                                AddToList = t.AddToList,
                                                ButtonCreateNew = t.ButtonCreateNew,
                                                MenuAddTo = t.MenuAddTo,
                                                MenuDelete = t.MenuDelete,
                                                MenuRename = t.MenuRename
                                            }).ToList();
                                        }


                                        // Each load binds a new adapter, so click handlers from an
                                        // earlier load stay on the adapter that was replaced.
                                        PlaylistFolderItemListAdapter adapter = new PlaylistFolderItemListAdapter(this, FolderList);

                                        ListViewContainer.SetAdapter(adapter);
                                        ListViewContainer.SetLayoutManager(layoutManager);

                                        // Attaching the click handlers and stopping the spinner is
                                        // queued on the list's message queue, so it runs after the
                                        // adapter and layout manager set above.
                                        ListViewContainer.Post(new Action(() =>
                                        {
                                            adapter.ItemClick += (object sender, PlaylistFolderItemListAdapterClickEventArgs args) =>
                                            {
                                                GetListUnderFolder(args.ItemModel);
                                            };

                                            adapter.MenuClick += (object sender, PlaylistFolderItemListAdapterClickEventArgs args) =>
                                            {
                                                ShowFolderListMenu(args.ItemModel);
                                            };

                                            ScreenUtility.StopLoading();
                                        }));
                                    }

                                }
                                else
                                {
                                    // A null list is passed for the empty state; the overlay below
                                    // then covers the list.
                                    PlaylistFolderItemListAdapter adapter = new PlaylistFolderItemListAdapter(this, null);
                                    ListViewContainer.SetAdapter(adapter);
                                    ListViewContainer.SetLayoutManager(layoutManager);

                                    // ShowEmptyList is queued on the view's message queue; it
                                    // sizes the overlay from the list's Height and Width at the
                                    // time it runs.
                                    ListViewContainer.Post(new Action(() =>
                                    {
                                        ShowEmptyList();
                                        ScreenUtility.StopLoading();
                                    }));

                                }
                            }
                            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                // Back To Login Screen
                                ScreenUtility.StopLoading();
                                // A 401 while loading leads to the main activity, while a 401 in
                                // the rights check or add flow leads to the login screen.
                                NavigationUtility.GoBackToMainActivity();
                            }
                            else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                            {
                                ScreenUtility.StopLoading();

                                // A 404 for the tab shows the alert first and goes back only when
                                // its callback runs.
                                AlertUtility.Alert(this, Messages.API_title, Messages.Playlist_TabNotFound, () =>
                                {
                                    GoBackToPrevious();
                                });
                            }
                            else
                            {
                                ScreenUtility.StopLoading();
                                AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);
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
                    // Without a valid tab no request is made; the empty adapter and empty overlay
                    // are shown instead.
                    PlaylistFolderItemListAdapter adapter = new PlaylistFolderItemListAdapter(this, null);
                    ListViewContainer.SetAdapter(adapter);
                    ListViewContainer.SetLayoutManager(layoutManager);

                    ListViewContainer.Post(new Action(() =>
                    {
                        ShowEmptyList();
                        ScreenUtility.StopLoading();
                    }));

                }

            }
            catch (Exception ex)
            {
                ScreenUtility.StopLoading();

                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// The flag is cleared before the greeting is shown, so it appears once while Globals keeps
        /// that value.
        /// </summary>
        private void WelcomeFreeUser()
        {
            if (Globals.IsFreeUser && Globals.IsFirstTimeGreeting)
            {
                Globals.IsFirstTimeGreeting = false;
                AlertUtility.WelcomePreview(this);
            }
        }

        /// <summary>
        /// The popup is one third of the screen tall and 60dp narrower than the screen. The Done
        /// key and the confirm button share one check: an empty name or one over 100 characters
        /// raises an alert, so 100 characters pass and 101 fail; any other name goes to
        /// DoAddFolder. The popup is dismissed before the check, so a rejected name has to be typed
        /// again in a new popup.
        /// </summary>
        private void ShowCreateFolderPopup()
        {
            try
            {
                // View Root
                RelativeLayout viewRoot = FindViewById<RelativeLayout>(Resource.Id.layoutRoot);
                View popUpView = LayoutInflater.From(this).Inflate(Resource.Layout.PopupCreateFolder_v1, null, false);

                int height = ScreenUtility.ScreenHeight / 3;
                int width = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);

                PopupWindow pop = new PopupWindow(popUpView, width, height)
                {
                    Focusable = true,
                    OutsideTouchable = false
                };
                // Title
                TextView txtTitle = popUpView.FindViewById<TextView>(Resource.Id.txtTitle);
                txtTitle.Text = "Folder Name";
                txtTitle.Gravity = Android.Views.GravityFlags.Center;

                // Input
                EditText txtNewPlaylistName = popUpView.FindViewById<EditText>(Resource.Id.txtNewPlaylistName);
                // Focus goes to the input as the popup opens; the EditorAction handler claims only
                // the Done action and leaves other actions unhandled.
                txtNewPlaylistName.RequestFocus();
                txtNewPlaylistName.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
                {

                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        pop.Dismiss();
                        args.Handled = true;
                        if (txtNewPlaylistName.Text == string.Empty)
                        {
                            // No Name
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                        }
                        else
                        {
                            // Call API Method.
                            if (txtNewPlaylistName.Text.Length > 100)
                            {
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                            }
                            else
                            {
                                DoAddFolder(txtNewPlaylistName.Text);
                            }
                        }
                    }
                };

                Button btnConfirm = popUpView.FindViewById<Button>(Resource.Id.btnConfirm);
                btnConfirm.Click += (object sender, EventArgs args) =>
                {
                    pop.Dismiss();
                    if (txtNewPlaylistName.Text == string.Empty)
                    {
                        // No Name
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                    }
                    else
                    {
                        // Call API Method.
                        if (txtNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                        }
                        else
                        {
                            DoAddFolder(txtNewPlaylistName.Text);
                        }
                    }
                };
                Button btnCancel = popUpView.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.Click += (object sender, EventArgs args) =>
                {
                    pop.Dismiss();
                };
                // Centred on the page root layout, which all the popups on this page use as their
                // anchor.
                pop.ShowAtLocation(viewRoot, Android.Views.GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Shows the album right menu.
        /// </summary>
        public void ShowFolderListMenu(PlaylistViewModel folderSelected)
        {
            // Stores the tapped folder so that ToRenameFolder and ToDeleteFolder can act on it
            // after this dialog is disposed.
            ActionToFolder = null;
            ActionToFolder = folderSelected;

            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this);
            dialogBuilder.SetTitle("");
            dialogBuilder.SetMessage("");

            // Create the Dialog
            FolderListRightMenuView = dialogBuilder.Create();

            // If the activity is finishing, the method returns before Show, so no dialog is
            // attached to a closing window.
            if (IsFinishing)
                return;

            // The custom layout is set on the window after Show, replacing the content the dialog
            // installs when it is shown.
            FolderListRightMenuView.Show();
            var window = FolderListRightMenuView.Window;
            window.SetContentView(Resource.Layout.AlbumRightMenu);

            // Show Animation
            window.Attributes.WindowAnimations = Resource.Style.Grow;

            // Transparent Background
            Drawable d = null;
            // Lollipop or newer uses Context.GetDrawable; older versions use the obsolete
            // Resources.GetDrawable, which is why the warning is suppressed around the call that
            // uses the result.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                d = GetDrawable(Resource.Drawable.transparent);
            }
            else
            {
                d = Resources.GetDrawable(Resource.Drawable.transparent);
            }
#pragma warning disable CS0618 // Type or member is obsolete
            window.SetBackgroundDrawable(d);
#pragma warning restore CS0618 // Type or member is obsolete
            // The 0.8 dim only takes effect together with the DimBehind flag added next; the
            // window is then stretched to the full screen size.
            window.SetDimAmount(0.8f);

            // Set Dim Background Flag
            window.AddFlags(Android.Views.WindowManagerFlags.DimBehind);

            // Get Actual Size
            window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            TextView txtAlbum = window.FindViewById<TextView>(Resource.Id.txtAlbum);
            txtAlbum.Text = folderSelected.Name;
            txtAlbum.Gravity = Android.Views.GravityFlags.Center;

            TextView txtArtist = window.FindViewById<TextView>(Resource.Id.txtArtist);
            // The subtitle shows the tab name, so CurrentPlaylistTab must be non-null whenever a
            // row menu is opened.
            txtArtist.Text = CurrentPlaylistTab.Name;
            txtArtist.Gravity = Android.Views.GravityFlags.Center;

            // Control Image Hright
            int imageWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
            int actualWidth = imageWidth;
            if (imageWidth > SELBERIOUtility.ConvertDPToPixels(400))
            {
                actualWidth = SELBERIOUtility.ConvertDPToPixels(400);
            }
            else if (imageWidth > SELBERIOUtility.ConvertDPToPixels(200))
            {
                actualWidth = SELBERIOUtility.ConvertDPToPixels(200);
            }
            else
            {
                actualWidth = imageWidth;
            }

            // Set Icons
            FontIconDrawable folderIcon = new FontIconDrawable(Android.App.Application.Context, '\uF07B'.ToString(), AndroidColors.SELBERIOColorWhite, 100);

            // Album Image
            ImageView ivAlbumSelectedImage = window.FindViewById<ImageView>(Resource.Id.ivAlbumSelectedImage);
            ivAlbumSelectedImage.LayoutParameters.Height = actualWidth;
            ivAlbumSelectedImage.SetImageDrawable(folderIcon);

            // Action List
            RecyclerView recyclerViewList = window.FindViewById<RecyclerView>(Resource.Id.recyclerViewData);
            RecyclerView.LayoutManager layoutManager = new Android.Support.V7.Widget.LinearLayoutManager(this);
            // Reuses the adapter from SetupOptionMenu, whose row clicks reach DoListMenuAction.
            recyclerViewList.SetAdapter(FolderListRightMenuAdapter);
            recyclerViewList.SetLayoutManager(layoutManager);
            recyclerViewList.SetBackgroundColor(Color.Transparent);


            // Setting Dialog
            FolderListRightMenuView.SetTitle("");
            FolderListRightMenuView.SetMessage("");

            // Not Disappear till confirm
            FolderListRightMenuView.SetCanceledOnTouchOutside(false);
        }

        /// <summary>
        /// Menu names are compared in lower case: an exact "cancel" only closes the dialog, and a
        /// name containing "rename" or "delete" closes it and starts that flow. The order of the
        /// tests matters: a name containing both words is treated as a rename. ActionToFolder is
        /// left set for the flow that follows.
        /// </summary>
        private void DoListMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
        {
            if (args != null && FolderListRightMenuView != null && args.MenuItem != null && args.MenuItem.MenuName.ToLower() == "cancel")
            {
                FolderListRightMenuView.Dismiss();
                FolderListRightMenuView.Dispose();
            }
            else if (args != null && FolderListRightMenuView != null && args.MenuItem != null &&
                args.MenuItem.MenuName.ToLower().Contains("rename"))
            {
                FolderListRightMenuView.Dismiss();
                FolderListRightMenuView.Dispose();

                ToRenameFolder();
            }
            else if (args != null && FolderListRightMenuView != null && args.MenuItem != null &&
                args.MenuItem.MenuName.ToLower().Contains("delete"))
            {
                FolderListRightMenuView.Dismiss();
                FolderListRightMenuView.Dispose();

                ToDeleteFolder();
            }
        }

        /// <summary>
        /// The folder is passed to the items page as JSON under "CurrentPlaylistFolder", the same
        /// key the free-user path uses.
        /// </summary>
        private void GoToPlaylistPage(PlaylistViewModel selectedFolder)
        {
            Intent playlistItemsIntent = new Intent(this, typeof(PlaylistItemsPage));
            playlistItemsIntent.PutExtra("CurrentPlaylistFolder", JsonConvert.SerializeObject(selectedFolder));
            this.StartActivity(playlistItemsIntent);
        }

        /// <summary>
        /// The popup is one third of the screen tall plus 20dp. Done and Confirm both dismiss and
        /// dispose it, then run the given action only when the typed text exactly matches the
        /// folder's stored password (case-sensitive); otherwise an incorrect-password alert is
        /// shown. Cancel only closes the popup.
        /// </summary>
        private void ShowPlaylistForlderPasswordConfirm(PlaylistViewModel folderItem, Action action)
        {
            try
            {
                // View Root
                RelativeLayout viewRoot = FindViewById<RelativeLayout>(Resource.Id.layoutRoot);
                View popUpView = LayoutInflater.From(this).Inflate(Resource.Layout.PopupPasswordConfirm_v1, null, false);

                int height = ScreenUtility.ScreenHeight / 3 + SELBERIOUtility.ConvertDPToPixels(20);
                int width = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);

                PopupWindow pop = new PopupWindow(popUpView, width, height)
                {
                    Focusable = true,
                    OutsideTouchable = false
                };

                // Title
                TextView txtTitle = popUpView.FindViewById<TextView>(Resource.Id.txtPasswordTitle);
                txtTitle.Text = Messages.Prom_Password_Playlist;
                txtTitle.Gravity = Android.Views.GravityFlags.Center;

                // Message
                TextView txtMessage = popUpView.FindViewById<TextView>(Resource.Id.txtPasswordMessage);
                txtMessage.Text = Messages.Prom_Password_Playlist_Message;
                txtMessage.Gravity = Android.Views.GravityFlags.Center;

                // Input
                EditText txtPassword = popUpView.FindViewById<EditText>(Resource.Id.txtPassword);
                txtPassword.Hint = Messages.Prom_Password_Playlist;
                txtPassword.RequestFocus();
                txtPassword.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        args.Handled = true;

                        pop.Dismiss();
                        pop.Dispose();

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

                Button btnPasswordConfirm = popUpView.FindViewById<Button>(Resource.Id.btnPasswordConfirm);
                btnPasswordConfirm.Text = "Confirm";
                btnPasswordConfirm.Click += (object sender, EventArgs args) =>
                {
                    pop.Dismiss();
                    pop.Dispose();

                    if (folderItem.PlaylistPassword == txtPassword.Text)
                    {
                        action();
                    }
                    else
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_IncorrectPassword);
                    }

                };
                Button btnCancel = popUpView.FindViewById<Button>(Resource.Id.btnPasswordCancel);
                btnCancel.Text = "Cancel";
                btnCancel.Click += (object sender, EventArgs args) =>
                {
                    pop.Dismiss();
                    pop.Dispose();
                };
                pop.ShowAtLocation(viewRoot, Android.Views.GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Secured folders open only after the password popup confirms; other folders open at once.
        /// Exceptions stop the spinner and show their message in an alert.
        /// </summary>
        private void GetListUnderFolder(PlaylistViewModel selectedFolder)
        {
            try
            {
                if (selectedFolder != null && selectedFolder.SecuredPlaylist)
                {
                    ShowPlaylistForlderPasswordConfirm(selectedFolder, () =>
                    {
                        GoToPlaylistPage(selectedFolder);
                    });
                }
                else
                {
                    GoToPlaylistPage(selectedFolder);
                }
            }
            catch (Exception errorMessage)
            {
                ScreenUtility.StopLoading();

                AlertUtility.Alert(this, Messages.Val_title, errorMessage.Message);
            }
        }

        /// <summary>
        /// If the recorded previous page is a page other than this one, the last entry is removed
        /// and the activity finishes. If the previous page is another PlaylistFoldersPage (compared
        /// case-insensitively), or none is recorded, navigation goes to home instead.
        /// </summary>
        private void GoBackToPrevious()
        {
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "playlistfolderspage")
                {
                    // Normal Pages.
                    NavigationUtility.RemoveLastPage();
                    Finish();

                }
                else
                {
                    // Playlist Folders Page
                    NavigationUtility.GoBackToHome();
                }
            }
            else
            {
                NavigationUtility.GoBackToHome();

            }
        }

        /// <summary>
        /// The overlay is 30dp smaller than the list in each dimension and not focusable. The list
        /// is made invisible beneath it. Title and message come from entries 0 and 1 of the offline
        /// messages, and the play-all button is collapsed with zero-size layout params.
        /// </summary>
        private void ShowOfflineMode()
        {
            try
            {
                int height = ListViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int width = ListViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

                ListViewContainer.Visibility = Android.Views.ViewStates.Invisible;

                // View Root
                RelativeLayout viewRoot = FindViewById<RelativeLayout>(Resource.Id.layoutRoot);
                View popUpView = LayoutInflater.From(this).Inflate(Resource.Layout.PopupOfflineMode, null, false);

                vwOffline = new PopupWindow(popUpView, width, height)
                {
                    Focusable = false,
                    OutsideTouchable = false
                };
                vwOffline.SetBackgroundDrawable(null);

                // Title
                TextView txtTitle = popUpView.FindViewById<TextView>(Resource.Id.txtOfflineTitle);
                txtTitle.Text = Messages.OfflineMode_Messages[0];
                txtTitle.Gravity = Android.Views.GravityFlags.Center;

                // Message
                TextView txtMessage = popUpView.FindViewById<TextView>(Resource.Id.txtOfflineMessage);
                txtMessage.Text = Messages.OfflineMode_Messages[1];
                txtMessage.Gravity = Android.Views.GravityFlags.Center;

                // Control Image Hright
                int imageWidth = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                // The icon height is the screen width minus 60dp, capped at 120dp.
                if (imageWidth > SELBERIOUtility.ConvertDPToPixels(120))
                {
                    imageWidth = SELBERIOUtility.ConvertDPToPixels(120);
                }

                // Set Icons
                FontIconDrawable offlineIcon = new FontIconDrawable(Android.App.Application.Context, '\uF1EB'.ToString(), AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);

                // Album Image
                ImageView ivAlbumSelectedImage = popUpView.FindViewById<ImageView>(Resource.Id.ivAlbumSelectedImage);
                ivAlbumSelectedImage.LayoutParameters.Height = imageWidth;
                ivAlbumSelectedImage.SetImageDrawable(offlineIcon);

                Button btnPlayAllMedia = popUpView.FindViewById<Button>(Resource.Id.btnPlayAllMedia);
                btnPlayAllMedia.LayoutParameters = new LinearLayout.LayoutParams(0, 0);


                vwOffline.ShowAtLocation(viewRoot, Android.Views.GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Restores list visibility even when no overlay exists; the field is nulled after
        /// disposal, so a second call only touches visibility.
        /// </summary>
        private void HideOfflineMode()
        {
            ListViewContainer.Visibility = Android.Views.ViewStates.Visible;
            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }

        /// <summary>
        /// Reuses the offline layout with empty-folder text, and collapses both the image and the
        /// play-all button to zero size so that only the text shows.
        /// </summary>
        private void ShowEmptyList()
        {
            try
            {
                int height = ListViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int width = ListViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

                ListViewContainer.Visibility = Android.Views.ViewStates.Invisible;

                // View Root
                RelativeLayout viewRoot = FindViewById<RelativeLayout>(Resource.Id.layoutRoot);
                View popUpView = LayoutInflater.From(this).Inflate(Resource.Layout.PopupOfflineMode, null, false);

                vwEmpty = new PopupWindow(popUpView, width, height)
                {
                    Focusable = false,
                    OutsideTouchable = false
                };
                vwEmpty.SetBackgroundDrawable(null);

                // Title
                TextView txtTitle = popUpView.FindViewById<TextView>(Resource.Id.txtOfflineTitle);
                txtTitle.Text = Messages.Playlist_FolderEmptyTitle;
                txtTitle.Gravity = Android.Views.GravityFlags.Center;

                // Message
                TextView txtMessage = popUpView.FindViewById<TextView>(Resource.Id.txtOfflineMessage);
                txtMessage.Text = Messages.Playlist_FolderEmpty;
                txtMessage.Gravity = Android.Views.GravityFlags.Center;

                // Album Image
                ImageView ivAlbumSelectedImage = popUpView.FindViewById<ImageView>(Resource.Id.ivAlbumSelectedImage);
                ivAlbumSelectedImage.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                Button btnPlayAllMedia = popUpView.FindViewById<Button>(Resource.Id.btnPlayAllMedia);
                btnPlayAllMedia.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwEmpty.ShowAtLocation(viewRoot, Android.Views.GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as HideOfflineMode, for the empty-state overlay.
        /// </summary>
        private void HideEmptyList()
        {
            ListViewContainer.Visibility = Android.Views.ViewStates.Visible;
            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }
        }
        /// <summary>
        /// Dos the add folder.
        /// </summary>
        /// <param name="text">Text.</param>
        private async void DoAddFolder(string text)
        {
            // Starts the spinner, and only when the network is up sends the name together with the
            // tab resource (trailing whitespace removed); offline it just stops the spinner
            // without a message.
            ScreenUtility.StartLoading(this, "");

            SELBERIOUtility.CheckNetwork(this);

            if (Globals.NetworkBroken == false)
            {
                IRestResponse<ResourceModel> response = await AndroidAPI.CallAddFolder(CurrentPlaylistTab.Resource.TrimEnd(), text);

                this.RunOnUiThread(() =>
                {
                    AfterAddingFolder(response);
                });
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }
        /// <summary>
        /// Afters the adding folder.
        /// </summary>
        /// <param name="response">Response.</param>
        private void AfterAddingFolder(IRestResponse<ResourceModel> response)
        {
            // An empty message means the response was handled. A 200 with data opens the new
            // folder and reloads the list; a 200 without data or any status other than 401 ends in
            // the add-failure alert; a 401 stops the spinner and returns to login.
            string message = "";
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (response.Data != null)
                {

                    ScreenUtility.StopLoading();

                    // Get Folder Info
                    PlaylistViewModel selectedFolder = new PlaylistViewModel();
                    selectedFolder.Resource = response.Data.Resource;
                    selectedFolder.Name = response.Data.Name;

                    // The new folder model carries only Resource and Name from the response, and
                    // it goes through the same secured check as a tapped row.
                    GetListUnderFolder(selectedFolder);

                    // Reload Data
                    LoadPlaylistFolderData();
                }
                else
                {
                    message = Messages.API_FailToAddFolder;
                }
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                ScreenUtility.StopLoading();

                // Back To Login Screen
                NavigationUtility.BackToLogin();
            }
            else
            {
                message = Messages.API_FailToAddFolder;
            }

            if (message.Length > 0)
            {
                ScreenUtility.StopLoading();

                AlertUtility.Alert(this, Messages.API_title, message);
            }

        }
        /// <summary>
        /// Tos the delete folder.
        /// </summary>
        public void ToDeleteFolder()
        {
            // Does nothing when no folder was chosen; secured folders need the password before the
            // delete confirmation is shown.
            try
            {
                if (ActionToFolder != null)
                {
                    if (ActionToFolder.SecuredPlaylist)
                    {
                        ShowPlaylistForlderPasswordConfirm(ActionToFolder, () =>
                        {
                            ContinueProcessDelete();
                        });
                    }
                    else
                    {
                        ContinueProcessDelete();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void ContinueProcessDelete()
        {
            try
            {
                // The Yes/No dialog is not cancelable, so it closes only through one of its
                // buttons; Yes starts the API delete.
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.Confirm_delete_folder);
                builder.SetPositiveButton("Yes", (c, d) =>
                {
                    DoDeleteFolder();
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
        /// dos the delete folder.
        /// </summary>
        /// <returns>The delete folder.</returns>
        private async void DoDeleteFolder()
        {
            // Starts the spinner and deletes ActionToFolder's resource, with trailing whitespace
            // removed, only when the network is up; offline it just stops the spinner.
            ScreenUtility.StartLoading(this, "");

            SELBERIOUtility.CheckNetwork(this);

            if (Globals.NetworkBroken == false)
            {
                IRestResponse response = await AndroidAPI.CallDeleteFolder(ActionToFolder.Resource.TrimEnd());

                this.RunOnUiThread(() =>
                {
                    AfterDeleteFolder(response);
                });
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }
        /// <summary>
        /// Afters the delete folder.
        /// </summary>
        /// <param name="response">Response.</param>
        private void AfterDeleteFolder(IRestResponse response)
        {
            // Success needs a 200 whose body contains "true" in any case: a body of True passes
            // and false fails. On success the spinner is left running for the reload, whose
            // branches stop it.
            string message = "";
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (response.Content.ToLower().Contains("true"))
                {
                    AlertUtility.Alert(this, "", Messages.prom_delete_folder);
                    LoadPlaylistFolderData();
                }
                else
                {
                    // Handled Erors in API.
                    message = Messages.API_FailToDeleteFolder;
                }
            }
            else
            {
                message = Messages.API_FailToDeleteFolder;
            }

            if (!string.IsNullOrEmpty(message))
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.API_title, message);
            }
        }

        /// <summary>
        /// Mirrors ToDeleteFolder: nothing happens without a chosen folder, and secured folders are
        /// password-checked before the rename popup opens.
        /// </summary>
        public void ToRenameFolder()
        {
            try
            {
                if (ActionToFolder != null)
                {
                    if (ActionToFolder.SecuredPlaylist)
                    {
                        ShowPlaylistForlderPasswordConfirm(ActionToFolder, () =>
                        {
                            ContinueProcessRename();
                        });
                    }
                    else
                    {
                        ContinueProcessRename();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Uses the create-folder popup layout with the rename title, and shows the current name as
        /// a hint. The checks are the same as in creation: empty or over 100 characters raises an
        /// alert, anything else goes to DoRenameFolder.
        /// </summary>
        private void ContinueProcessRename()
        {
            try
            {
                // View Root
                RelativeLayout viewRoot = FindViewById<RelativeLayout>(Resource.Id.layoutRoot);
                View popUpView = LayoutInflater.From(this).Inflate(Resource.Layout.PopupCreateFolder_v1, null, false);

                int height = ScreenUtility.ScreenHeight / 3;
                int width = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);

                PopupWindow pop = new PopupWindow(popUpView, width, height)
                {
                    Focusable = true,
                    OutsideTouchable = false
                };

                // Title
                TextView txtTitle = popUpView.FindViewById<TextView>(Resource.Id.txtTitle);
                txtTitle.Text = Messages.Prom_Rename_Folder;
                txtTitle.Gravity = Android.Views.GravityFlags.Center;

                // Input
                EditText txtNewPlaylistName = popUpView.FindViewById<EditText>(Resource.Id.txtNewPlaylistName);
                txtNewPlaylistName.Hint = ActionToFolder.Name;
                txtNewPlaylistName.RequestFocus();
                txtNewPlaylistName.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
                {

                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        pop.Dismiss();
                        args.Handled = true;
                        if (txtNewPlaylistName.Text == string.Empty)
                        {
                            // No Name
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                        }
                        else
                        {
                            // Call API Method.
                            if (txtNewPlaylistName.Text.Length > 100)
                            {
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                            }
                            else
                            {
                                DoRenameFolder(txtNewPlaylistName.Text);
                            }

                        }
                    }
                };

                Button btnConfirm = popUpView.FindViewById<Button>(Resource.Id.btnConfirm);
                btnConfirm.Click += (object sender, EventArgs args) =>
                {
                    pop.Dismiss();
                    if (txtNewPlaylistName.Text == string.Empty)
                    {
                        // No Name
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                    }
                    else
                    {
                        // Call API Method.
                        if (txtNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                        }
                        else
                        {
                            DoRenameFolder(txtNewPlaylistName.Text);
                        }
                    }
                };
                Button btnCancel = popUpView.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.Click += (object sender, EventArgs args) =>
                {
                    pop.Dismiss();
                };
                pop.ShowAtLocation(viewRoot, Android.Views.GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Dos the rename folder.
        /// </summary>
        /// <param name="NewFolderName">New folder name.</param>
        private async void DoRenameFolder(string NewFolderName)
        {
            // Renames ActionToFolder's resource, with trailing whitespace removed, only when the
            // network is up; offline it just stops the spinner.
            ScreenUtility.StartLoading(this, "");

            SELBERIOUtility.CheckNetwork(this);

            if (Globals.NetworkBroken == false)
            {
                IRestResponse<ResourceModel> response = await AndroidAPI.CallRenameFolder(ActionToFolder.Resource.TrimEnd(), NewFolderName);

                this.RunOnUiThread(() =>
                {
                    AfterRenameFolder(response);
                });
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }
        /// <summary>
        /// Afters the rename folder.
        /// </summary>
        /// <param name="response">Response.</param>
        private void AfterRenameFolder(IRestResponse<ResourceModel> response)
        {
            // Only the status code is checked: a 200 reloads the list, which also stops the
            // spinner; any other status stops the spinner and shows the rename-failure alert.
            string message = "";
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Reload Data
                LoadPlaylistFolderData();
            }
            else
            {
                ScreenUtility.StopLoading();
                message = Messages.API_FailToRenameFolder;
            }

            if (!string.IsNullOrEmpty(message))
            {
                AlertUtility.Alert(this, Messages.Val_title, message);
            }
        }

        /// <summary>
        /// The footer is placed only when footers are enabled and the current track has a footer
        /// view and a non-empty stream URL. The shared fragment is pointed at this activity. The
        /// first time it is added to the container and afterwards it replaces what is there; on a
        /// locked device the transaction is skipped but FooterLoaded is still set, and in every
        /// other case it is cleared so the next call adds the fragment again.
        /// </summary>
        private void InitFooter()
        {
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;

                        if (!FooterLoaded)
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                                transaction.Add(Resource.Id.layoutPlayerMenuContainer, viewFooter);
                                transaction.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                                transaction.Replace(Resource.Id.layoutPlayerMenuContainer, viewFooter);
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

        #endregion

        #region Notification Events Handeling

        /// <summary>
        /// With playlist loop on, the footer is rebuilt for the next track; otherwise the footer
        /// icons are set to the not-playing state.
        /// </summary>
        private void HandleMediaEnded(object sender, System.EventArgs e)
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
        /// A media error shows the generic failure alert, sets the footer to not playing, and stops
        /// any spinner still running.
        /// </summary>
        private void HandleErrorCatched(object sender, System.EventArgs e)
        {
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }

            ScreenUtility.StopLoading();
        }

        /// <summary>
        /// Preparing new media places the footer again and syncs its icons with
        /// Globals.isAudioPlaying.
        /// </summary>
        private void HandleMediaPrepared(object sender, System.EventArgs e)
        {
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        /// <summary>
        /// Play-state changes use the same refresh as HandleMediaPrepared, so the footer follows
        /// pause and resume while this page is active.
        /// </summary>
        private void HandleMediaPlayingState(object sender, System.EventArgs e)
        {
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        #endregion

    }
}
