/*
 * Shows the contents of one playlist folder and lets the user act on each item in it. OnCreate
 * reads the folder from the intent, and every OnResume reloads that folder's children from the
 * server into a RecyclerView. An item's menu stores the chosen item in ActionToPlaylist, which the
 * rename, delete, download and add-to-playlist flows then read. The add-to-playlist dialog steps
 * from Tab to Folder to Playlist level using PlaylistLevel, SelectedPlaylistResource and
 * BackToResource. Media service events are attached in OnResume and, unless the device is locked,
 * detached in OnStop, so the shared footer player follows playback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using RestSharp;
using Square.Picasso;
using Newtonsoft.Json;
using Firebase.Analytics;
using AlertDialog = Android.App.AlertDialog;
using ActionBar = Android.Support.V7.App.ActionBar;

namespace RalreLor.Droid
{
    #region PlayListItems Page
    //===========================================================================================================
    [Activity(Label = "", Theme = "@style/SELBERIOTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PlaylistItemsPage : AppCompatActivity
    {
        private Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        private SELBERIOMenuBar SELBERIOMenuToolBar;
        private TextView txtHeaderTitle;
        /// <summary>
        /// View models built from the latest successful folder load; LoadPlaylistItemData replaces
        /// the list on each load.
        /// </summary>
        private List<PlaylistViewModel> ItemList;
        /// <summary>
        /// The folder this page lists, taken from the "CurrentPlaylistFolder" intent extra. It is
        /// null when the extra is missing or lacks a Name or Resource.
        /// </summary>
        private ResourcesModel CurrentPlaylistFolder;
        private RecyclerView ListViewContainer;
        private RecyclerView.LayoutManager layoutManager;
        /// <summary>
        /// The list item whose menu was opened last. Rename, delete, download and add-to-playlist
        /// all act on this item after its menu dialog closes.
        /// </summary>
        private PlaylistViewModel ActionToPlaylist;
        private IMenuItem OptionPlaylist;
        /// <summary>
        /// Adapter for the per-item menu. SetupOptionMenu creates it, so ShowItemListMenu depends
        /// on the options menu having been built first.
        /// </summary>
        private PlaylistPageRightMenuAdapter ItemRightMenuAdapter;
        private AlertDialog ItemRightMenuView;
        private FooterPlayerView viewFooter;
        /// <summary>
        /// Tells InitFooter whether the footer fragment has been attached before, so later calls
        /// use Replace instead of Add.
        /// </summary>
        private bool FooterLoaded;
        /// <summary>
        /// Guards the media service subscriptions so that OnResume attaches the handlers once per
        /// subscription cycle. OnStop clears it only when it detaches them.
        /// </summary>
        private bool EventHanlderLoaded = false;
        /// <summary>
        /// Popup shown over the list while offline. HideOfflineMode dismisses it and nulls the
        /// field.
        /// </summary>
        private PopupWindow vwOffline;
        /// <summary>
        /// Popup shown when the folder has no items. HideEmptyList dismisses it and nulls the
        /// field.
        /// </summary>
        private PopupWindow vwEmpty;
        private AlertDialog UserPlaylistMenuView;
        private UserPlaylistMenuAdapter UserPlaylistMenuDataAdapter;
        /// <summary>
        /// Rights for the current folder. CheckOperationRights replaces them from the server;
        /// ButtonCreateNew decides whether the add icon shows and whether tapping it opens the
        /// create popup.
        /// </summary>
        private UserRights user = new UserRights();
        /// <summary>
        /// Level of the add-to-playlist dialog: "Tab", "Folder" or "Playlist". It decides what the
        /// create and cancel buttons do and which click handler BindUserPlaylistData attaches.
        /// </summary>
        private string PlaylistLevel = "";
        /// <summary>
        /// Server resource under which the add dialog creates new items. It holds the tab at Folder
        /// level, the folder at Playlist level, and is empty at Tab level.
        /// </summary>
        private string SelectedPlaylistResource = "";
        /// <summary>
        /// Tracks of ActionToPlaylist, ordered by Seq, that will be sent to the playlist the user
        /// picks in the add dialog.
        /// </summary>
        private List<TrackViewModel> TracksToBeAdded;
        /// <summary>
        /// Entries currently bound in the add dialog after filtering. A newly created playlist is
        /// appended here so the list can be rebound without another request.
        /// </summary>
        private List<ResourcesModel> playlistResources;
        private RecyclerView UserListMenu;
        private TextView UserListTitle;
        private Button UserListCreate;
        private Button UserListCancel;
        /// <summary>
        /// Tab whose folders were last shown. The Back button at Playlist level reloads this tab's
        /// folders.
        /// </summary>
        private ResourcesModel BackToResource;
        /// <summary>
        /// GetExtraValues must run before SetupControls, which writes the folder name into the
        /// header. InitActionBar must also run first, because it creates txtHeaderTitle.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Page_PlayListItems);
            NavigationUtility.AddNewPage("PlaylistItemsPage");

            // Resolves CurrentPlaylistFolder; the later network calls read its Resource.
            GetExtraValues();
            InitMenuToolBar();
            InitActionBar();

            SetupControls();

            WelcomeFreeUser();
        }
        /// <summary>
        /// Records this page as the last active view, both in Globals and in the persisted user
        /// defaults. The folder is saved only when it has a non-empty name.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Globals.LastActiveMenu = Globals.MenuButton.Playlists;
            Globals.LastViewController = "PlaylistItemsPage";
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("PlaylistItemsPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Playlists));
            if (CurrentPlaylistFolder != null)
            {
                if (!string.IsNullOrEmpty(CurrentPlaylistFolder.Name))
                    AndroidUserDefaultSetting.SetUserDefault("CurrentPlaylistFolder", JsonConvert.SerializeObject(CurrentPlaylistFolder));
            }
            // Refreshes the bottom menu bar each time the page becomes visible, in addition to the
            // call in InitMenuToolBar.
            SELBERIOMenuToolBar.InitMenuBar();
            InitFooter();
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            // The Home (up) button and the system back key both go through GoBackToPrevious.
            if (id == Android.Resource.Id.Home)
            {
                GoBackToPrevious();
            }
            else if (id == 1)
            {
                // Item id 1 is the entry SetupOptionMenu adds with menu.Add(0, 1, 0, ""). The
                // create popup opens only when the loaded rights allow creating new items.
                if (user != null && user.ButtonCreateNew)
                    ShowPlaylistItemsPageRightMenu();
            }
            return base.OnOptionsItemSelected(item);
        }
        //===========================

        #region System Overrides
        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }
        /// <summary>
        /// Free users get an item with a blank icon and no server call. Everyone else gets the item
        /// from CheckOperationRights, which is async and adds it only after the rights response
        /// arrives.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (!Globals.IsFreeUser)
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
        /// While the device is unlocked the media handlers are detached and the flag is reset, so
        /// OnResume attaches them again. While it is locked the handlers stay attached and a lock
        /// screen notification is built instead.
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
                // API level 20 and below use the compat notification builder; newer levels use the
                // regular one.
                if ((int)Android.OS.Build.VERSION.SdkInt <= 20)
                    QUATELORMediaCallbackEventCompat.BuildLockScreenNotification();
                else
                    QUATELORMediaCallbackEvent.BuildLockScreenNotification();
            }
        }
        protected override void OnResume()
        {
            base.OnResume();
            // When OnStop left the handlers attached (locked device), the flag is still true and
            // no second copy is added.
            if (!EventHanlderLoaded)
            {
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;
                EventHanlderLoaded = true;
            }

            // The list is reloaded on every resume, so returning from a created, renamed or
            // deleted item shows fresh data.
            LoadPlaylistItemData();
            InitFooter();
        }
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            try
            {
                // Re-syncs the footer's album info and play icons with the global playing flag
                // whenever focus changes. Any exception is only logged.
                if (viewFooter != null)
                {
                    viewFooter.SetAlbumInfo();
                    viewFooter.SetPlayIcons(Globals.isAudioPlaying);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        #endregion
        //========
        private void GetExtraValues()
        {
            string folderJson = "";
            folderJson = this.Intent.GetStringExtra("CurrentPlaylistFolder");
            if (!string.IsNullOrEmpty(folderJson))
            {
                var restore = JsonConvert.DeserializeObject<ResourcesModel>(folderJson);
                if (restore != null && !string.IsNullOrEmpty(restore.Name) && !string.IsNullOrEmpty(restore.Resource))
                {
                    CurrentPlaylistFolder = restore;
                }
                else
                {
                    CurrentPlaylistFolder = null;
                }
            }
            else
            {
                CurrentPlaylistFolder = null;
            }
        }
        /// <summary>
        /// Adds the single action bar item with id 1. When visible is false the icon is drawn from
        /// a space, so the item exists but shows nothing. It also builds the per-item menu adapter
        /// that ShowItemListMenu uses.
        /// </summary>
        private void SetupOptionMenu(IMenu menu, bool visible = true)
        {
            FontIconDrawable fontIcon;
            if (visible) fontIcon = new FontIconDrawable(Android.App.Application.Context, '\uf067'.ToString(),
                                      AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            else fontIcon = new FontIconDrawable(Android.App.Application.Context, " ", AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            // Icon size is 24 times the screen density, truncated to int first: density 3 gives
            // 72, and 2.625 becomes 2 and gives 48. A density of zero or less falls back to 48.
            if (ScreenUtility.ScreenDensity > 0){
                fontIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else{
                fontIcon.size = 48;
            }

            OptionPlaylist = menu.Add(0, 1, 0, "");
            OptionPlaylist.SetIcon(fontIcon);
            OptionPlaylist.SetShowAsAction(ShowAsAction.Always);

            // Passes the negation of the create right to the login defaults.
            LoginUtility.SetPlaylistMenuAppDefault(!user.ButtonCreateNew);

            //Setup the menu for PlayList Items
            ItemRightMenuAdapter = new PlaylistPageRightMenuAdapter(this, AndroidGlobal.PlaylistPageRightMenuList);
            // Every click in the per-item menu is routed to DoItemMenuAction, which uses
            // ActionToPlaylist.
            ItemRightMenuAdapter.ItemClick += (sender, args) =>
            {
                DoItemMenuAction(args);
            };
        }
        private void InitMenuToolBar()
        {
            var ToolBarLayout = FindViewById<LinearLayout>(Resource.Id.Layout_MenuButtons);
            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, ToolBarLayout);
            SELBERIOMenuToolBar.InitMenuBar();
        }
        /// <summary>
        /// Puts the toolbar in place as the support action bar with a font icon as the up
        /// indicator. The insets and title margins are removed, and a centered custom view holds
        /// the header title.
        /// </summary>
        private void InitActionBar()
        {
            //Setup the Nav Bar
            FontIconDrawable fontIcon = new FontIconDrawable(Android.App.Application.Context, '\uf053'.ToString(),
                               AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            if (ScreenUtility.ScreenDensity > 0){
                fontIcon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else{
                fontIcon.size = 48;
            }

            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.SELBERIO_Toolbar);
            // Removes the default gaps beside the navigation and action icons, so the custom title
            // can span the bar.
            SELBERIOToolBar.ContentInsetStartWithNavigation = 0; //0
            SELBERIOToolBar.ContentInsetEndWithActions = 0; //0
            SELBERIOToolBar.SetTitleMargin(0, 0, 0, 0);

            SetSupportActionBar(SELBERIOToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(fontIcon);


            // The header label lives in this inflated layout. SetupControls later fills it with
            // the folder name.
            View myViewLayout = LayoutInflater.From(this).Inflate(Resource.Layout.Layout_ActionBar, null);
            txtHeaderTitle = myViewLayout.FindViewById<TextView>(Resource.Id.lblHeaderTitle);
            txtHeaderTitle.Text = "";

            var layout = new ActionBar.LayoutParams((int)GravityFlags.Center)
            {
                LeftMargin = 0,
                RightMargin = 0
            };
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(myViewLayout, layout);

        }
        private void SetupControls()
        {
            ListViewContainer = FindViewById<RecyclerView>(Resource.Id.ListViewContainer);
            if (CurrentPlaylistFolder != null)
            {
                txtHeaderTitle.Text = CurrentPlaylistFolder.Name;
            }
        }
        /// <summary>
        /// Asks the server what the user may do in the current folder, then builds the options
        /// item. The loading indicator started here is not stopped in this method; the StopLoading
        /// calls in LoadPlaylistItemData, which runs from OnResume, end it.
        /// </summary>
        private async void CheckOperationRights(IMenu menu)
        {
            //Check with Server to see user rights first
            IRestResponse response;
            //Display Loading screen while calling to server
            ScreenUtility.StartLoading(this);
            //Check Network
            SELBERIOUtility.CheckNetwork(this);
            // CheckNetwork updates Globals.NetworkBroken. When offline, the item is added hidden
            // without a request.
            if (!Globals.NetworkBroken)
            {
                response = await AndroidAPI.CallCheckUserRight(CurrentPlaylistFolder.Resource.Trim());

                RunOnUiThread(() => //back to UI Thread to update UI
                {
                    // Rights are applied only for a 200 status with a non-empty body. The add icon
                    // then shows exactly when ButtonCreateNew is true.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK
                        && !string.IsNullOrEmpty(response.Content))
                    {
                        user = new UserRights();
                        user = JsonConvert.DeserializeObject<UserRights>(response.Content);
                        SetupOptionMenu(menu, user.ButtonCreateNew); //Setup right menu when adding items to a playlist
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // Token not correct.
                        user = new UserRights();
                        // A 401 means the stored token is rejected, so the user is sent to the
                        // login screen and no menu item is added.
                        NavigationUtility.BackToLogin();
                    }
                    else
                    {
                        // Any other status resets the rights to a fresh object and hides the add
                        // icon.
                        user = new UserRights();
                        SetupOptionMenu(menu, false);
                    }
                });
                //END UI Thread update
            }
            else
            {
                SetupOptionMenu(menu, false);
            }
        }
        /// <summary>
        /// Fetches the children of CurrentPlaylistFolder and binds them to the RecyclerView. Empty
        /// results show the empty popup, offline shows the offline popup, and error statuses show
        /// alerts. Exceptions are logged after stopping the loading indicator.
        /// </summary>
        private async void LoadPlaylistItemData()
        {
            try
            {
                // Clears a previous offline popup first, so a reload after reconnecting removes
                // it. ShowOfflineMode is reached only after this call, so at most one offline
                // popup is held.
                HideOfflineMode();
                SELBERIOUtility.CheckNetwork(this);
                IRestResponse response;
                if (!Globals.NetworkBroken)
                {
                    // Removes an empty-list popup left by an earlier load before requesting again.
                    HideEmptyList();
                    response = await AndroidAPI.CallGetFolderList_Plain(CurrentPlaylistFolder.Resource.TrimEnd());
                    RunOnUiThread(() =>
                    {
                        // A 200 status is handled on the UI thread, because the adapter and views
                        // are changed there.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // A new layout manager is made per load, since a RecyclerView cannot
                            // share one layout manager across adapters.
                            layoutManager = new LinearLayoutManager(this);

                            ResourceModel restore = JsonConvert.DeserializeObject<ResourceModel>(response.Content);
                            // An item list is built only when the body parses and holds at least
                            // one resource; otherwise the empty branch runs.
                            if (restore != null && restore.Resources != null && restore.Resources.Count > 0)
                            {
                                List<ResourcesModel> ItemsToLoad = restore.Resources;

                                ItemList = new List<PlaylistViewModel>();
                                // CanModify is true when any of rename, delete or add-to is
                                // allowed. For example, MenuRename false, MenuDelete true and
                                // MenuAddTo false gives CanModify true. The other fields are
                                // copied as they are.
                                ItemList = ItemsToLoad.Select(t => new PlaylistViewModel()
                                {
                                    CanModify = (t.MenuRename || t.MenuDelete || t.MenuAddTo) ? true : false,
                                    Name = t.Name,
                                    ReadOnly = t.ReadOnly,
                                    Resource = t.Resource,
                                    Secure = t.Secure,
                                    ArtworkLowRes = t.ArtworkLowRes,
                                    PlaylistPassword = t.PlaylistPassword,
                                    SecuredPlaylist = t.SecuredPlaylist,
                                    AddToList = t.AddToList,
                                    ButtonCreateNew = t.ButtonCreateNew,
                                    MenuAddTo = t.MenuAddTo,
                                    MenuDelete = t.MenuDelete,
                                    MenuRename = t.MenuRename
                                }).ToList<PlaylistViewModel>();

                                // A new adapter is created per load, so handlers attached to
                                // earlier adapters do not fire on the new list.
                                PlaylistItemsListAdapter adapter = new PlaylistItemsListAdapter(this, ItemList);
                                ListViewContainer.SetAdapter(adapter);
                                ListViewContainer.SetLayoutManager(layoutManager);

                                // Handlers are attached, and the loading indicator is stopped,
                                // after the RecyclerView has processed the new adapter.
                                ListViewContainer.Post(() =>
                                {
                                    adapter.ItemClick += (sender, args) =>
                                    {
                                        GoToPlaylistDataPage(args.ItemModel);
                                    };
                                    // Free users get no item menu; the menu click handler is
                                    // attached only for other users.
                                    if (!Globals.IsFreeUser)
                                    {
                                        adapter.MenuClick += (sender, args) =>
                                        {
                                            ShowItemListMenu(args.ItemModel);
                                        };
                                    }

                                    ScreenUtility.StopLoading(); //END Display Loading screen
                                });
                            }
                            else
                            {
                                // An adapter with a null list replaces the old one, so stale items
                                // do not stay visible behind the empty popup.
                                ShowEmptyList();

                                PlaylistItemsListAdapter adapter = new PlaylistItemsListAdapter(this, null);
                                ListViewContainer.SetAdapter(adapter);
                                ListViewContainer.SetLayoutManager(layoutManager);

                                ListViewContainer.Post(() =>
                                {
                                    ScreenUtility.StopLoading();
                                });
                            }

                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            // A 401 while loading returns to the main activity rather than the
                            // login page.
                            ScreenUtility.StopLoading();
                            NavigationUtility.GoBackToMainActivity();
                        }
                        else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                        {
                            // A 404 means the folder was not found on the server; it gets its own
                            // message.
                            ScreenUtility.StopLoading();
                            AlertUtility.Alert(this, Messages.API_title, Messages.Playlist_TabNotFound);
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                            AlertUtility.Alert(this, Messages.API_title, Messages.Gen_Failure);
                        }
                    });
                }
                else
                {
                    // When offline, the request is skipped and the offline popup covers the list.
                    ScreenUtility.StopLoading();
                    ShowOfflineMode();
                }
            }
            catch (Exception e)
            {
                ScreenUtility.StopLoading();
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Navigation uses the app's own page stack rather than the activity back stack.
        /// </summary>
        private void GoBackToPrevious()
        {
            // If the previous page is another kind of page, this entry is popped and the activity
            // finishes. If it is this page again (compared in lower case, so "PlaylistItemsPage"
            // matches "playlistitemspage") or the stack is empty, the user goes home.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "playlistitemspage")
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
            // The free-user preview greeting is shown once, because the flag is cleared before the
            // alert.
            if (Globals.IsFreeUser && Globals.IsFirstTimeGreeting)
            {
                Globals.IsFirstTimeGreeting = false;
                AlertUtility.WelcomePreview(this);
            }
        }

        /// <summary>
        /// Opens the popup for creating a playlist in the current folder. It is sized to the screen
        /// width minus 60 dp and a third of the screen height, and it is modal because it is
        /// focusable and ignores outside touches.
        /// </summary>
        private void ShowPlaylistItemsPageRightMenu()
        {
            try
            {
                RelativeLayout mainLayout = FindViewById<RelativeLayout>(Resource.Id.MainLayout);
                View customView = LayoutInflater.From(this).Inflate(Resource.Layout.Layout_AddList, null);

                PopupWindow pop = new PopupWindow(customView, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), ScreenUtility.ScreenHeight / 3);
                pop.Focusable = true;
                pop.OutsideTouchable = false;

                TextView lblHeaderText = customView.FindViewById<TextView>(Resource.Id.lblHeaderText);
                lblHeaderText.Text = "Playlist Name";
                lblHeaderText.Gravity = GravityFlags.Center;

                EditText txtNewPlaylistName = customView.FindViewById<EditText>(Resource.Id.txtNewPlaylistName);
                txtNewPlaylistName.RequestFocus();
                // The keyboard's Done action runs the same checks as the Confirm button.
                txtNewPlaylistName.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        // The popup closes before validation, so a rejected name means opening the
                        // popup again.
                        pop.Dismiss();
                        args.Handled = true;

                        // Names are checked as typed: empty is rejected and more than 100
                        // characters is rejected, so 100 is accepted and 101 is not. Trimming
                        // happens later in DoAddList.
                        if (txtNewPlaylistName.Text == string.Empty)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                        }
                        else if (txtNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                        }
                        else
                        {
                            DoAddList(txtNewPlaylistName.Text);
                        }
                    }
                };

                Button btnConfirm = customView.FindViewById<Button>(Resource.Id.btnConfirm);
                btnConfirm.Click += ((sender, args) =>
                {
                    pop.Dismiss();
                    if (txtNewPlaylistName.Text == string.Empty)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                    }
                    else if (txtNewPlaylistName.Text.Length > 100)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                    }
                    else
                    {
                        DoAddList(txtNewPlaylistName.Text);
                    }
                });

                Button btnCancel = customView.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.Click += ((sender, args) =>
                {
                    pop.Dismiss();
                });

                // The empty handler attaches a dismiss listener that does nothing.
                pop.DismissEvent += (c, d) => { };
                pop.ShowAtLocation(mainLayout, GravityFlags.Center, 0, 0);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Opens the full-screen action menu for one list item and remembers the item in
        /// ActionToPlaylist for the action chosen. The folder name is shown under the item name as
        /// context.
        /// </summary>
        public void ShowItemListMenu(PlaylistViewModel itemSelected)
        {
            ActionToPlaylist = null;
            ActionToPlaylist = itemSelected;

            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this);
            dialogBuilder.SetTitle("");
            dialogBuilder.SetMessage("");
            // Dialog.Window is only usable after Create. The IsFinishing check stops the dialog
            // from being shown on an activity that is closing.
            ItemRightMenuView = dialogBuilder.Create();
            if (this.IsFinishing) return;

            // The custom layout is set on the window after Show, so it replaces the builder's
            // default title and message content.
            ItemRightMenuView.Show();
            Window dialogWindow = ItemRightMenuView.Window;
            dialogWindow.SetContentView(Resource.Layout.Dialog_PlaylistPageRightMenu);
            dialogWindow.Attributes.WindowAnimations = Resource.Xml.fadein_slideup; //fadein_slideup, fadeout_slidedown
            Drawable background = null;
            // Drawables are loaded with the context GetDrawable from API 21; older levels use the
            // Resources overload.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                background = this.GetDrawable(Resource.Drawable.EdgesSquare);
            else
                background = this.Resources.GetDrawable(Resource.Drawable.EdgesSquare);
            dialogWindow.SetBackgroundDrawable(background);
            dialogWindow.SetDimAmount((float)0.8);
            dialogWindow.AddFlags(WindowManagerFlags.BlurBehind);
            dialogWindow.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            //Initialize Content Area
            TextView txtRMHeaderPlaylistName = dialogWindow.FindViewById<TextView>(Resource.Id.txtRMHeaderPlaylistName);
            txtRMHeaderPlaylistName.Text = itemSelected.Name;
            txtRMHeaderPlaylistName.Gravity = GravityFlags.Center;
            TextView txtRMHeaderPlaylistText = dialogWindow.FindViewById<TextView>(Resource.Id.txtRMHeaderPlaylistText);
            txtRMHeaderPlaylistText.Text = CurrentPlaylistFolder.Name;
            txtRMHeaderPlaylistText.Gravity = GravityFlags.Center;

            // The icon height starts at the screen width minus 60 dp. Above 400 dp it becomes 400
            // dp; otherwise, above 200 dp it becomes 200 dp. For example, with 1080 px width and
            // 60, 200 and 400 dp being 180, 600 and 1200 px: 900 is not above 1200 but is above
            // 600, so the height is 600.
            int iHeight = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
            int iHeight2 = iHeight;
            if (iHeight > SELBERIOUtility.ConvertDPToPixels(400)) iHeight2 = SELBERIOUtility.ConvertDPToPixels(400);
            else if (iHeight > SELBERIOUtility.ConvertDPToPixels(200)) iHeight2 = SELBERIOUtility.ConvertDPToPixels(200);

            FontIconDrawable normalIconImage = new FontIconDrawable(Android.App.Application.Context, '\uf001'.ToString(),
                                                AndroidColors.SELBERIOColorWhite, 100, SELBERIOFontWeight.Regular);
            ImageView imgSelectedPlaylistSongIcon = dialogWindow.FindViewById<ImageView>(Resource.Id.imgSelectedPlaylistSongIcon);
            imgSelectedPlaylistSongIcon.LayoutParameters.Height = iHeight2;
            imgSelectedPlaylistSongIcon.SetImageDrawable(normalIconImage);

            //Grid
            RecyclerView gridview = dialogWindow.FindViewById<RecyclerView>(Resource.Id.PlaylistAddToListView);
            LinearLayoutManager layoutManager2 = new LinearLayoutManager(this);
            // Reuses the adapter built in SetupOptionMenu, whose click handler is already attached
            // to DoItemMenuAction.
            gridview.SetAdapter(ItemRightMenuAdapter);
            gridview.SetLayoutManager(layoutManager2);
            gridview.SetBackgroundColor(Android.Graphics.Color.Transparent);


            ItemRightMenuView.SetTitle("");
            ItemRightMenuView.SetMessage("");

            // Outside taps do not close the menu; only a menu entry such as "cancel" closes it.
            ItemRightMenuView.SetCanceledOnTouchOutside(false);
        }
        /// <summary>
        /// Chooses the action by the menu entry's lower-cased name. "cancel" must match exactly;
        /// the others are substring checks tried in order rename, delete, download, add, and the
        /// first hit wins. For example, "Add To Playlist" becomes "add to playlist" and reaches the
        /// add branch. Every branch closes and disposes the dialog before starting its flow.
        /// </summary>
        private void DoItemMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
        {
            if (args != null && ItemRightMenuView != null && args.MenuItem != null)
            {
                if (args.MenuItem.MenuName.ToLower() == "cancel")
                {
                    ItemRightMenuView.Dismiss();
                    ItemRightMenuView.Dispose();
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("rename"))
                {
                    ItemRightMenuView.Dismiss();
                    ItemRightMenuView.Dispose();

                    ToRenamePlaylist();
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("delete"))
                {
                    ItemRightMenuView.Dismiss();
                    ItemRightMenuView.Dispose();

                    ToDeletePlaylist();
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("download"))
                {
                    ItemRightMenuView.Dismiss();
                    ItemRightMenuView.Dispose();

                    ToDownloadPlaylist();
                }
                else if (args.MenuItem.MenuName.ToLower().Contains("add"))
                {
                    ItemRightMenuView.Dismiss();
                    ItemRightMenuView.Dispose();

                    ToAddPlaylistToPlaylist();
                }
            }
        }
        /// <summary>
        /// Opens PlaylistDataPage with the item copied into a ResourcesModel and serialized as the
        /// "SelectedPlaylist" extra. With reloaddata set, it first reloads this page's list on the
        /// UI thread, which also stops the loading indicator left on by DoAddList.
        /// </summary>
        private void GoToPlaylistDataPage(PlaylistViewModel selectedPlaylist, bool reloaddata = false)
        {
            if (reloaddata)
            {
                RunOnUiThread(() =>
                {
                    LoadPlaylistItemData();

                    // The copy carries the model's name, resource, password and right flags field
                    // by field, so fields not listed here do not reach the next page.
                    ResourcesModel convertedPlaylist = new ResourcesModel();
                    convertedPlaylist.AddToList = selectedPlaylist.AddToList;
                    convertedPlaylist.ArtworkLowRes = selectedPlaylist.ArtworkLowRes;
                    convertedPlaylist.ButtonCreateNew = selectedPlaylist.ButtonCreateNew;
                    convertedPlaylist.CanModify = selectedPlaylist.CanModify;
                    convertedPlaylist.MenuAddTo = selectedPlaylist.MenuAddTo;
                    convertedPlaylist.MenuDelete = selectedPlaylist.MenuDelete;
                    convertedPlaylist.MenuRename = selectedPlaylist.MenuRename;
                    convertedPlaylist.Name = selectedPlaylist.Name;
                    convertedPlaylist.PlaylistPassword = selectedPlaylist.PlaylistPassword;
                    convertedPlaylist.ReadOnly = selectedPlaylist.ReadOnly;
                    convertedPlaylist.Resource = selectedPlaylist.Resource;
                    convertedPlaylist.Secure = selectedPlaylist.Secure;
                    convertedPlaylist.SecuredPlaylist = selectedPlaylist.SecuredPlaylist;
                    //================
                    Intent intent = new Intent(this, typeof(PlaylistDataPage));
                    intent.PutExtra("SelectedPlaylist", JsonConvert.SerializeObject(convertedPlaylist));
                    StartActivity(intent);
                });
            }
            else
            {
                ResourcesModel convertedPlaylist = new ResourcesModel();
                convertedPlaylist.AddToList = selectedPlaylist.AddToList;
                convertedPlaylist.ArtworkLowRes = selectedPlaylist.ArtworkLowRes;
                convertedPlaylist.ButtonCreateNew = selectedPlaylist.ButtonCreateNew;
                convertedPlaylist.CanModify = selectedPlaylist.CanModify;
                convertedPlaylist.MenuAddTo = selectedPlaylist.MenuAddTo;
                convertedPlaylist.MenuDelete = selectedPlaylist.MenuDelete;
                convertedPlaylist.MenuRename = selectedPlaylist.MenuRename;
                convertedPlaylist.Name = selectedPlaylist.Name;
                convertedPlaylist.PlaylistPassword = selectedPlaylist.PlaylistPassword;
                convertedPlaylist.ReadOnly = selectedPlaylist.ReadOnly;
                convertedPlaylist.Resource = selectedPlaylist.Resource;
                convertedPlaylist.Secure = selectedPlaylist.Secure;
                convertedPlaylist.SecuredPlaylist = selectedPlaylist.SecuredPlaylist;

                //================
                Intent intent = new Intent(this, typeof(PlaylistDataPage));
                intent.PutExtra("SelectedPlaylist", JsonConvert.SerializeObject(convertedPlaylist));
                StartActivity(intent);
            }
        }
        /// <summary>
        /// Covers the list with a non-focusable popup showing the offline title and description.
        /// The popup is 30 dp smaller than the list in each direction, and the list is hidden
        /// behind it. Errors are only logged.
        /// </summary>
        private void ShowOfflineMode()
        {
            try
            {
                int itemHeight = ListViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int itemWidth = ListViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

                ListViewContainer.Visibility = ViewStates.Invisible;

                RelativeLayout mainLayout = FindViewById<RelativeLayout>(Resource.Id.MainLayout);
                View customView = LayoutInflater.From(this).Inflate(Resource.Layout.Layout_ShowEmptyMessage, null);
                // Uses the list's measured size, so the popup takes the list's current height and
                // width minus 30 dp.
                vwOffline = new PopupWindow(customView, itemWidth, itemHeight);
                vwOffline.Focusable = false;
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;

                TextView txtTrackInfoTitle = customView.FindViewById<TextView>(Resource.Id.lblTrackInfoTitle);
                txtTrackInfoTitle.Text = Messages.OfflineMode_Messages[0];
                txtTrackInfoTitle.Gravity = GravityFlags.Center;

                TextView txtTrackInfoDescription = customView.FindViewById<TextView>(Resource.Id.lblTrackInfoDescription);
                txtTrackInfoDescription.Text = Messages.OfflineMode_Messages[1];
                txtTrackInfoDescription.Gravity = GravityFlags.Center;

                // Icon height is the screen width minus 60 dp, capped at 120 dp.
                int iHeight = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                if (iHeight > SELBERIOUtility.ConvertDPToPixels(120)) iHeight = SELBERIOUtility.ConvertDPToPixels(120);

                FontIconDrawable normalIconImage = new FontIconDrawable(Android.App.Application.Context, '\uf1eb'.ToString(),
                                                    AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);
                ImageView trackInfoIcon = customView.FindViewById<ImageView>(Resource.Id.imgTrackInfoIcon);
                trackInfoIcon.LayoutParameters.Height = iHeight;
                trackInfoIcon.SetImageDrawable(normalIconImage);

                Button trackInfoConfirm = customView.FindViewById<Button>(Resource.Id.btnTrackInfoConfirm);
                // Zero-size layout params collapse the confirm button, which this message does not
                // use.
                trackInfoConfirm.LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                vwOffline.ShowAtLocation(mainLayout, GravityFlags.Center, 0, 0);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Shows the list again and disposes of any offline popup, so the next ShowOfflineMode
        /// starts fresh.
        /// </summary>
        private void HideOfflineMode()
        {
            ListViewContainer.Visibility = ViewStates.Visible;
            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }

        /// <summary>
        /// Shows the empty-folder message the same way as the offline popup, with both the icon and
        /// the confirm button collapsed to zero size.
        /// </summary>
        private void ShowEmptyList()
        {
            try
            {
                int itemHeight = ListViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int itemWidth = ListViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

                ListViewContainer.Visibility = ViewStates.Invisible;

                RelativeLayout mainLayout = FindViewById<RelativeLayout>(Resource.Id.MainLayout);
                View customView = LayoutInflater.From(this).Inflate(Resource.Layout.Layout_ShowEmptyMessage, null);
                vwEmpty = new PopupWindow(customView, itemWidth, itemHeight);
                vwEmpty.Focusable = false;
                vwEmpty.SetBackgroundDrawable(null);
                vwEmpty.OutsideTouchable = false;

                TextView txtTrackInfoTitle = customView.FindViewById<TextView>(Resource.Id.lblTrackInfoTitle);
                txtTrackInfoTitle.Text = Messages.Playlist_PlaylistEmptyTitle;
                txtTrackInfoTitle.Gravity = GravityFlags.Center;

                TextView txtTrackInfoDescription = customView.FindViewById<TextView>(Resource.Id.lblTrackInfoDescription);
                txtTrackInfoDescription.Text = Messages.Playlist_PlaylistEmpty;
                txtTrackInfoDescription.Gravity = GravityFlags.Center;

                ImageView trackInfoIcon = customView.FindViewById<ImageView>(Resource.Id.imgTrackInfoIcon);
                trackInfoIcon.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                Button trackInfoConfirm = customView.FindViewById<Button>(Resource.Id.btnTrackInfoConfirm);
                trackInfoConfirm.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwEmpty.ShowAtLocation(mainLayout, GravityFlags.Center, 0, 0);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Shows the list again and disposes of any empty-list popup.
        /// </summary>
        private void HideEmptyList()
        {
            ListViewContainer.Visibility = ViewStates.Visible;
            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }
        }

        #region Download Playlist module
        /// <summary>
        /// Asks for confirmation before downloading ActionToPlaylist. The dialog cannot be
        /// cancelled, so the user must press Continue or Cancel.
        /// </summary>
        private void ToDownloadPlaylist()
        {
            try
            {
                AlertDialog.Builder builder1 = new AlertDialog.Builder(this);
                builder1.SetTitle("");
                builder1.SetMessage(Messages.OfflineMode_DownloadMessages[0]);

                builder1.SetPositiveButton("Continue", (c, d) =>
                {
                    DoDownloadPlaylist();
                });
                builder1.SetNegativeButton("Cancel", (c, d) =>
                {
                    builder1.Dispose();
                });
                builder1.SetCancelable(false);
                builder1.Create().Show();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Loads the tracks of ActionToPlaylist and starts the offline download. The same folder
        /// endpoint is parsed here as a TrackListModel. The loading indicator stays on into
        /// StartDownload.
        /// </summary>
        private async void DoDownloadPlaylist()
        {
            ScreenUtility.StartLoading(this, "Preparing Playlist ...");
            try
            {
                //Get All Playlist Items with AlbumCode
                IRestResponse response = await AndroidAPI.CallGetFolderList_Plain(ActionToPlaylist.Resource.TrimEnd());
                //END Get All Playlist Items with AlbumCode
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TrackListModel loadedPlaylist = new TrackListModel();
                    loadedPlaylist = JsonConvert.DeserializeObject<TrackListModel>(response.Content);
                    // Downloads proceed only when at least one track is returned; an empty track
                    // list or failed parse gives message index 4, and a non-200 status gives index
                    // 3.
                    if (loadedPlaylist != null && loadedPlaylist.Tracks != null && loadedPlaylist.Tracks.Count > 0)
                    {
                        // Tracks are converted and sorted by Seq, so the download follows playlist
                        // order.
                        List<TrackViewModel> selectedTracks = AlbumUtility.GetPlaylistList(loadedPlaylist, false).OrderBy(t => t.Seq)
                                                                            .ToList<TrackViewModel>();
                        //Start Download the content
                        StartDownload(selectedTracks, loadedPlaylist);
                    }
                    else
                    {
                            ScreenUtility.StopLoading();
                        AlertUtility.Alert(this, "Download Cancelled", Messages.OfflineMode_DownloadMessages[4]);
                    }
                }
                else
                {
                    ScreenUtility.StopLoading();
                    AlertUtility.Alert(this, "Download Cancelled", Messages.OfflineMode_DownloadMessages[3]);
                }
            }
            catch (Exception e)
            {
                ScreenUtility.StopLoading();
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Checks whether the playlist is already stored offline. If so, the spinner stops and the
        /// user is asked whether to continue; Yes restarts the spinner and moves on to the storage
        /// check. Otherwise it moves straight to the storage check with the spinner still showing.
        /// </summary>
        private void StartDownload(List<TrackViewModel> selectedTracks, TrackListModel selectedPlaylist)
        {
            try
            {
                OfflineContentExistResult existResult = AndroidDownloadHelper.PlaylistExists(selectedPlaylist, selectedTracks);
                if (existResult.ContentExists)
                {
                    ScreenUtility.StopLoading();
                    AlertDialog.Builder builder1 = new AlertDialog.Builder(this);
                    builder1.SetTitle("");
                    builder1.SetMessage(existResult.ReturnMessage);

                    builder1.SetPositiveButton("Yes", (c, d) =>
                    {
                            ScreenUtility.StartLoading(this, "Preparing Playlist ...");
                        CheckStorage(selectedTracks, selectedPlaylist);
                    });
                    builder1.SetNegativeButton("No", (c, d) =>
                    {
                        builder1.Dispose();
                    });
                    builder1.SetCancelable(false);
                    builder1.Create().Show();
                }
                else
                {
                    CheckStorage(selectedTracks, selectedPlaylist);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Checks free storage for the tracks, then passes the result to StartDownloadPlaylist on
        /// the UI thread. Any exception here is reported as not enough space.
        /// </summary>
        private async void CheckStorage(List<TrackViewModel> selectedTracks, TrackListModel selectedPlaylist)
        {
            try
            {
                bool allowDownload = await AndroidDownloadHelper.CheckFreeStorage(selectedTracks);

                RunOnUiThread(() => //back to UI Thread to update UI
                {
                    StartDownloadPlaylist(allowDownload, selectedPlaylist, selectedTracks);
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                AlertUtility.Alert(this, "Download Cancelled", Messages.Download_NoEnoughSpace);
            }
        }
        /// <summary>
        /// Stops the spinner before the helper runs; the helper receives the storage result and the
        /// stored user name and returns a result code.
        /// </summary>
        private async void StartDownloadPlaylist(bool allowDownload, TrackListModel selectedPlaylist, List<TrackViewModel> selectedTracks)
        {
                ScreenUtility.StopLoading();
            var result = await AndroidDownloadHelper.DownloadPlaylistAsync(this, allowDownload, selectedPlaylist, selectedTracks, AndroidUserDefaultSetting.GetUserName());
            RunOnUiThread(() => //back to UI Thread to update UI
            {
                HandleDownloadResult(result);
            });
        }
        /// <summary>
        /// Maps the download result to an alert. Results other than the four named ones fall
        /// through to message index 3.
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

        #region Add Playlist Module
        /// <summary>
        /// Creates a playlist with the trimmed name under CurrentPlaylistFolder. When offline, the
        /// response stays null and only the spinner is stopped, with no message shown.
        /// </summary>
        private async void DoAddList(string text)
        {
            IRestResponse<ResourceModel> response;
            ScreenUtility.StartLoading(this);

            SELBERIOUtility.CheckNetwork(this);
            if (!Globals.NetworkBroken)
                response = await AndroidAPI.CallAddPlaylistToFolder_ForMenu(CurrentPlaylistFolder.Resource.TrimEnd(), text.Trim());
            else
                response = null;

            RunOnUiThread(() => //back to UI Thread to update UI
            {
                if (response != null)
                    AfterAddingList(response, text.Trim());
                else
                    ScreenUtility.StopLoading();
            });
        }
        /// <summary>
        /// On a 200 status with data, it opens the new playlist through GoToPlaylistDataPage with
        /// reload. The page model holds only the returned Resource and the typed name. A 401
        /// returns to login, and every other outcome shows the add-failure alert.
        /// </summary>
        private void AfterAddingList(IRestResponse<ResourceModel> response, string playlistName)
        {
            string errorMessage = "";
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (response.Data != null)
                {
                    PlaylistViewModel selectedPlaylist = new PlaylistViewModel();
                    selectedPlaylist.Resource = response.Data.Resource;
                    //==here we have artificially set Name.
                    selectedPlaylist.Name = playlistName;


                    // The spinner from DoAddList is left running here; the reload inside
                    // GoToPlaylistDataPage stops it.
                    GoToPlaylistDataPage(selectedPlaylist, true);
                }
                else
                {
                    errorMessage = Messages.API_FailToAddPlaylist;
                }
            }
            else
            {
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    //Token not correct.
                    ScreenUtility.StopLoading();
                    NavigationUtility.BackToLogin();
                }
                else
                {
                    errorMessage = Messages.API_FailToAddPlaylist;
                }
            }

            // Only the failure paths set errorMessage; a successful add or a 401 leaves it empty
            // and shows no alert here.
            if (errorMessage.Length > 0)
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.API_title, errorMessage);
            }
        }
        #endregion

        #region Delete Playlist Module 
        /// <summary>
        /// Asks for confirmation before deleting ActionToPlaylist; Yes starts the server call. The
        /// dialog cannot be cancelled.
        /// </summary>
        private void ToDeletePlaylist()
        {
            try
            {
                AlertDialog.Builder builder1 = new AlertDialog.Builder(this);
                builder1.SetTitle("");
                builder1.SetMessage(Messages.Confirm_delete_playlist);
                builder1.SetPositiveButton("Yes", (c, d) =>
                {
                    DoDeletePlaylist();
                });
                builder1.SetNegativeButton("No", (c, d) =>
                {
                    builder1.Dispose();
                });
                builder1.SetCancelable(false);
                builder1.Create().Show();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Sends the delete for ActionToPlaylist. When offline, only the spinner is stopped.
        /// </summary>
        private async void DoDeletePlaylist()
        {
            IRestResponse response;
            ScreenUtility.StartLoading(this);

            SELBERIOUtility.CheckNetwork(this);
            if (!Globals.NetworkBroken)
                response = await AndroidAPI.CallDeleteFolder(ActionToPlaylist.Resource.TrimEnd());
            else
                response = null;

            RunOnUiThread(() => //back to UI Thread to update UI
            {
                if (response != null)
                    AfterDeletePlaylist(response);
                else
                    ScreenUtility.StopLoading();
            });
            //END UI Thread update
        }
        /// <summary>
        /// Treats the delete as done only when the status is 200 and the body contains "true" in
        /// any letter case, so "True" counts. It then confirms and reloads the list, which stops
        /// the spinner. Anything else shows the delete-failure alert.
        /// </summary>
        private void AfterDeletePlaylist(IRestResponse response)
        {
            string errorMessage = "";
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                if (response.Content.ToLower().Contains("true"))
                {
                    AlertUtility.Alert(this, "", Messages.prom_delete_playlist);
                    LoadPlaylistItemData();
                }
                else
                {
                    errorMessage = Messages.API_FailToDeletePlaylist;
                }
            }
            else
            {
                errorMessage = Messages.API_FailToDeletePlaylist;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.API_title, errorMessage);
            }
        }
        #endregion

        #region Rename Playlist Module
        /// <summary>
        /// Opens the name popup for renaming ActionToPlaylist. The current name is the hint, and
        /// the same empty and 100-character checks apply as for creating. The typed text is passed
        /// on without trimming.
        /// </summary>
        public void ToRenamePlaylist()
        {
            try
            {
                RelativeLayout mainLayout = FindViewById<RelativeLayout>(Resource.Id.MainLayout);
                View customView = LayoutInflater.From(this).Inflate(Resource.Layout.Layout_AddList, null);

                PopupWindow pop = new PopupWindow(customView, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), ScreenUtility.ScreenHeight / 3);
                pop.Focusable = true;
                pop.OutsideTouchable = false;

                TextView lblHeaderText = customView.FindViewById<TextView>(Resource.Id.lblHeaderText);
                lblHeaderText.Text = Messages.Prom_Rename_Playlist;
                lblHeaderText.Gravity = GravityFlags.Center;

                EditText txtNewPlaylistName = customView.FindViewById<EditText>(Resource.Id.txtNewPlaylistName);
                txtNewPlaylistName.Hint = ActionToPlaylist.Name;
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
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                        }
                        else if (txtNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                        }
                        else
                        {
                            DoRenamePlaylist(txtNewPlaylistName.Text);
                        }
                    }
                };

                Button btnConfirm = customView.FindViewById<Button>(Resource.Id.btnConfirm);
                btnConfirm.Click += ((sender, args) =>
                {
                    pop.Dismiss();
                    if (txtNewPlaylistName.Text == string.Empty)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                    }
                    else if (txtNewPlaylistName.Text.Length > 100)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                    }
                    else
                    {
                        DoRenamePlaylist(txtNewPlaylistName.Text);
                    }
                });

                Button btnCancel = customView.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.Click += ((sender, args) =>
                {
                    pop.Dismiss();
                });

                pop.ShowAtLocation(mainLayout, GravityFlags.Center, 0, 0);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Sends the rename for ActionToPlaylist. When offline, only the spinner is stopped.
        /// </summary>
        private async void DoRenamePlaylist(string NewPlaylistName)
        {
            IRestResponse<ResourceModel> response;
            ScreenUtility.StartLoading(this);

            SELBERIOUtility.CheckNetwork(this);
            if (!Globals.NetworkBroken)
                response = await AndroidAPI.CallRenamePlaylist(ActionToPlaylist.Resource.TrimEnd(), NewPlaylistName);
            else
                response = null;

            RunOnUiThread(() => //back to UI Thread to update UI
            {
                if (response != null)
                    AfterRenamePlaylist(response);
                else
                    ScreenUtility.StopLoading();
            });
            //END UI Thread update
        }
        /// <summary>
        /// On a 200 status the list is reloaded, and that reload stops the spinner. Any other
        /// status stops the spinner and shows the rename-failure alert under the validation title.
        /// </summary>
        private void AfterRenamePlaylist(IRestResponse<ResourceModel> response)
        {
            string errorMessage = "";

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                LoadPlaylistItemData();
            }
            else
            {
                ScreenUtility.StopLoading();
                errorMessage = Messages.API_FailToRenamePlaylist;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                AlertUtility.Alert(this, Messages.Val_title, errorMessage);
            }
        }
        #endregion

        #region Add Album To Playlist Module
        /// <summary>
        /// Loads the tracks of ActionToPlaylist and, if there are any, opens the dialog for
        /// choosing a target playlist. An empty or unparsable track list shows message index 1, and
        /// a non-200 status shows index 2.
        /// </summary>
        private async void ToAddPlaylistToPlaylist()
        {
            ScreenUtility.StartLoading(this, "Preparing Playlist ...");
            try
            {
                IRestResponse response = await AndroidAPI.CallGetFolderList_Plain(ActionToPlaylist.Resource.TrimEnd());
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    TrackListModel loadedPlaylist = new TrackListModel();
                    loadedPlaylist = JsonConvert.DeserializeObject<TrackListModel>(response.Content);
                    if (loadedPlaylist != null && loadedPlaylist.Tracks != null && loadedPlaylist.Tracks.Count > 0)
                    {
                        ScreenUtility.StopLoading();
                        //Show Playlist to add to here
                        ShowAddToPlaylist(loadedPlaylist);
                    }
                    else
                    {
                        ScreenUtility.StopLoading();
                        AlertUtility.Alert(this, Messages.AddToPlaylist_Messages[0], Messages.AddToPlaylist_Messages[1]);
                    }
                }
                else
                {
                    ScreenUtility.StopLoading();
                    AlertUtility.Alert(this, Messages.AddToPlaylist_Messages[0], Messages.AddToPlaylist_Messages[2]);
                }
            }
            catch (Exception e)
            {
                ScreenUtility.StopLoading();
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Opens the dialog for choosing a target playlist. It starts at Tab level with the source
        /// tracks held in TracksToBeAdded. The dialog's buttons and list are stored in fields, so
        /// BindUserPlaylistData can relabel them as the user moves between levels.
        /// </summary>
        private void ShowAddToPlaylist(TrackListModel LoadedPlaylist)
        {
            PlaylistLevel = "Tab";
            TracksToBeAdded = AlbumUtility.GetPlaylistList(LoadedPlaylist, false).OrderBy(t => t.Seq)
                                        .ToList<TrackViewModel>();

            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(this);
            dialogBuilder.SetTitle("");
            dialogBuilder.SetMessage("");
            UserPlaylistMenuView = dialogBuilder.Create();
            // Same order as ShowItemListMenu: Create, check IsFinishing, Show, then replace the
            // window content.
            if (this.IsFinishing) return;

            UserPlaylistMenuView.Show();
            Window dialogWindow = UserPlaylistMenuView.Window;
            dialogWindow.SetContentView(Resource.Layout.Dialog_Playlist);
            dialogWindow.Attributes.WindowAnimations = Resource.Xml.fadein_slideup; //fadein_slideup, fadeout_slidedown
            Drawable background = null;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                background = this.GetDrawable(Resource.Drawable.EdgesSquare);
            else
                background = this.Resources.GetDrawable(Resource.Drawable.EdgesSquare);
            dialogWindow.SetBackgroundDrawable(background);
            dialogWindow.SetDimAmount((float)0.8);
            dialogWindow.AddFlags(WindowManagerFlags.BlurBehind);
            dialogWindow.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

            UserListTitle = dialogWindow.FindViewById<TextView>(Resource.Id.txtRMHeaderPlaylistName);
            UserListTitle.Gravity = GravityFlags.Center;

            UserListCreate = dialogWindow.FindViewById<Button>(Resource.Id.btnCreateNew);
            // The create button starts hidden, since nothing can be created at Tab level;
            // BindUserPlaylistData shows it at the lower levels.
            UserListCreate.Visibility = ViewStates.Invisible;
            // Each button's layout height is passed to GetRoundedCorners to shape its background.
            var btnCreateNewHeight = UserListCreate.LayoutParameters.Height;
            GradientDrawable createNewbg = new GradientDrawable();
            createNewbg = BitmapUtility.GetRoundedCorners(this, btnCreateNewHeight, AndroidColors.SELBERIOColorLightBlue);
            // API 16 and above use the Background property; older levels use
            // SetBackgroundDrawable.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                UserListCreate.Background = createNewbg;
            else
                UserListCreate.SetBackgroundDrawable(createNewbg);
            UserListCreate.Click += ((c, d) =>
            {
                HandleCreateButtonEvent();
            });

            UserListCancel = dialogWindow.FindViewById<Button>(Resource.Id.btnCancel);
            var btnCancelHeight = UserListCancel.LayoutParameters.Height;
            GradientDrawable btnCancelBg = new GradientDrawable();
            btnCancelBg = BitmapUtility.GetRoundedCorners(this, btnCancelHeight, AndroidColors.SELBERIOColorWhite);
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                UserListCancel.Background = btnCancelBg;
            else
                UserListCancel.SetBackgroundDrawable(btnCancelBg);
            UserListCancel.Click += ((c, d) =>
            {
                HandleCancelButtonEvent();
            });

            UserListMenu = dialogWindow.FindViewById<RecyclerView>(Resource.Id.LayoutAllPlaylistContainer);

            // Fills the dialog with the user's top-level tabs.
            GetUserPlaylistTabs();
        }
        #region Upper Level Menu
        /// <summary>
        /// Chooses a new folder at Folder level or a new playlist at Playlist level. At Tab level
        /// it does nothing.
        /// </summary>
        private void HandleCreateButtonEvent()
        {
            string headerText = "";
            bool isOpen = false;
            bool isFolder = false;
            if (PlaylistLevel == "Folder")
            {
                headerText = Messages.Prom_New_Folder;
                isOpen = true;
                isFolder = true;
            }
            else if (PlaylistLevel == "Playlist")
            {
                headerText = Messages.Prom_New_Playlist;
                isOpen = true;
                isFolder = false;
            }
            else
            {
                isOpen = false;
            }

            if (isOpen)
            {
                ShowCreateNewPlaylist(headerText, isFolder);
            }
        }
        /// <summary>
        /// Opens the name popup for a new folder or playlist on top of the add dialog. The popup is
        /// anchored to the dialog's focused view or its root view, so it appears over the dialog
        /// instead of the activity.
        /// </summary>
        private void ShowCreateNewPlaylist(string title, bool isFolder)
        {
            try
            {
                RelativeLayout mainLayout = FindViewById<RelativeLayout>(Resource.Id.dialog_playlist_layout);
                View customView = LayoutInflater.From(this).Inflate(Resource.Layout.Layout_AddList, null);

                PopupWindow pop = new PopupWindow(customView, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60), ScreenUtility.ScreenHeight / 3);
                pop.Focusable = true;
                pop.OutsideTouchable = false;

                TextView lblHeaderText = customView.FindViewById<TextView>(Resource.Id.lblHeaderText);
                lblHeaderText.Text = title;
                lblHeaderText.Gravity = GravityFlags.Center;

                EditText txtNewPlaylistName = customView.FindViewById<EditText>(Resource.Id.txtNewPlaylistName);
                txtNewPlaylistName.RequestFocus();
                txtNewPlaylistName.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        // Focus is cleared before dismissing, so the text field releases the
                        // keyboard.
                        txtNewPlaylistName.ClearFocus();
                        pop.Dismiss();
                        args.Handled = true;

                        // An empty name gets a folder or playlist message depending on isFolder.
                        // More than 100 characters is rejected, and anything else is sent as
                        // typed.
                        if (txtNewPlaylistName.Text == string.Empty)
                        {
                            if (isFolder)
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                            else
                                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                        }
                        else if (txtNewPlaylistName.Text.Length > 100)
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                        }
                        else
                        {
                            DoAddFolderPlaylist(txtNewPlaylistName.Text, isFolder);
                        }
                    }
                };

                Button btnConfirm = customView.FindViewById<Button>(Resource.Id.btnConfirm);
                btnConfirm.Click += ((sender, args) =>
                {
                    txtNewPlaylistName.ClearFocus();
                    pop.Dismiss();
                    if (txtNewPlaylistName.Text == string.Empty)
                    {
                        if (isFolder)
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreateFolder);
                        else
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoNameCreatePlaylist);
                    }
                    else if (txtNewPlaylistName.Text.Length > 100)
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NameTooLong);
                    }
                    else
                    {
                        DoAddFolderPlaylist(txtNewPlaylistName.Text, isFolder);
                    }
                });

                Button btnCancel = customView.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.Click += ((sender, args) =>
                {
                    txtNewPlaylistName.ClearFocus();
                    pop.Dismiss();
                });

                pop.DismissEvent += (c, d) =>
                {
                    txtNewPlaylistName.ClearFocus();
                };
                pop.ShowAtLocation(UserPlaylistMenuView.CurrentFocus ?? UserPlaylistMenuView.Window.DecorView.RootView, GravityFlags.Center, 0, 0);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Creates a folder or playlist under SelectedPlaylistResource, which is the tab at Folder
        /// level and the folder at Playlist level. A non-200 status only stops the spinner.
        /// </summary>
        private async void DoAddFolderPlaylist(string newname, bool isFolder)
        {
            ScreenUtility.StartLoading(this);
            try
            {
                if (isFolder)
                {
                    var response = await AndroidAPI.CallAddFolder(SelectedPlaylistResource, newname);
                    RunOnUiThread(() => //back to UI Thread to update UI
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // The new folder is given full rights locally and opened at once, so
                            // the user lands in it at Playlist level. BackToResource still points
                            // at its tab.
                            ResourcesModel folderItem = new ResourcesModel()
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
                            GetPlaylistsUnderUserFolder(folderItem);
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                        }
                    });
                }
                else
                {
                    var response = await AndroidAPI.CallAddPlaylistToFolder(SelectedPlaylistResource, newname);
                    RunOnUiThread(() => //back to UI Thread to update UI
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            ResourcesModel playlistItem = new ResourcesModel()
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

                            // The new playlist is appended to the entries already bound, and the
                            // list is rebound under the same title without fetching the folder
                            // again.
                            playlistResources.Add(playlistItem);
                            ResourceModel items = new ResourceModel();
                            items.Resources = playlistResources;

                            PlaylistLevel = "Playlist";
                            ScreenUtility.StopLoading();

                            BindUserPlaylistData(items, PlaylistLevel, UserListTitle.Text);
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ScreenUtility.StopLoading();
            }
        }
        /// <summary>
        /// Works as Back: Folder level returns to the tabs, Playlist level reloads the folders of
        /// BackToResource, and Tab level closes and disposes the dialog.
        /// </summary>
        private void HandleCancelButtonEvent()
        {
            if (PlaylistLevel == "Folder")
            {
                if (UserPlaylistMenuView != null) GetUserPlaylistTabs();
            }
            else if (PlaylistLevel == "Playlist")
            {
                if (UserPlaylistMenuView != null) GetPlaylistFolderUnderTab(BackToResource);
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
        /// Prompts for a folder password. The typed text is compared with
        /// folderItem.PlaylistPassword using exact, case-sensitive string equality, and action runs
        /// only on a match; a mismatch shows an alert. The popup is 20 dp taller than a third of
        /// the screen and is shifted 20 dp up.
        /// </summary>
        private void ShowPlaylistForlderPasswordConfirm(ResourcesModel folderItem, Action action)
        {
            try
            {
                View customView = LayoutInflater.From(this).Inflate(Resource.Layout.Layout_PasswordConfirm, null);

                PopupWindow pop = new PopupWindow(customView, ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60),
                                    (ScreenUtility.ScreenHeight / 3) + SELBERIOUtility.ConvertDPToPixels(20))
                {
                    Focusable = true,
                    OutsideTouchable = false
                };

                TextView lblPlaylistPasswordTitle = customView.FindViewById<TextView>(Resource.Id.lblPlaylistPasswordTitle);
                lblPlaylistPasswordTitle.Text = Messages.Prom_Password_Playlist;
                lblPlaylistPasswordTitle.Gravity = GravityFlags.Center;
                TextView lblPlaylistPasswordMessage = customView.FindViewById<TextView>(Resource.Id.lblPlaylistPasswordMessage);
                lblPlaylistPasswordMessage.Text = Messages.Prom_Password_Playlist_Message;
                lblPlaylistPasswordMessage.Gravity = GravityFlags.Center;

                EditText txtPlaylisPasswordText = customView.FindViewById<EditText>(Resource.Id.txtPlaylisPasswordText);
                txtPlaylisPasswordText.Hint = Messages.Prom_Password_Playlist;
                txtPlaylisPasswordText.RequestFocus();
                txtPlaylisPasswordText.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
                    {
                        txtPlaylisPasswordText.ClearFocus();
                        args.Handled = true;
                        // The popup is dismissed and disposed before the comparison, so a wrong
                        // password means reopening the folder.
                        pop.Dismiss();
                        pop.Dispose();

                        if (folderItem.PlaylistPassword == txtPlaylisPasswordText.Text)
                        {
                            action();
                        }
                        else
                        {
                            AlertUtility.Alert(this, Messages.Val_title, Messages.Val_IncorrectPassword);
                        }
                    }
                };

                Button btnConfirm = customView.FindViewById<Button>(Resource.Id.btnPasswordConfirm);
                btnConfirm.Text = "Confirm";
                btnConfirm.Click += ((sender, args) =>
                {
                    txtPlaylisPasswordText.ClearFocus();
                    pop.Dismiss();
                    pop.Dispose();

                    if (folderItem.PlaylistPassword == txtPlaylisPasswordText.Text)
                    {
                        action();
                    }
                    else
                    {
                        AlertUtility.Alert(this, Messages.Val_title, Messages.Val_IncorrectPassword);
                    }
                });

                Button btnCancel = customView.FindViewById<Button>(Resource.Id.btnPasswordCancel);
                btnCancel.Text = "Cancel";
                btnCancel.Click += ((sender, args) =>
                {
                    txtPlaylisPasswordText.ClearFocus();
                    pop.Dismiss();
                    pop.Dispose();
                });

                pop.DismissEvent += (c, d) =>
                {
                    txtPlaylisPasswordText.ClearFocus();
                };
                pop.ShowAtLocation(UserPlaylistMenuView.CurrentFocus ?? UserPlaylistMenuView.Window.DecorView.RootView, GravityFlags.Center, 0, -SELBERIOUtility.ConvertDPToPixels(20));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Fills the add dialog's list for one level. Only entries with AddToList set are kept, and
        /// the source item itself is dropped by matching its Resource. For example, A (AddToList
        /// true), B (false) and the source item leave only A. The content type then sets the title,
        /// the create button, the Back or Cancel label and the click action.
        /// </summary>
        private void BindUserPlaylistData(ResourceModel response, string ContentType, string ContentTitle)
        {
            // A new adapter is made on every bind, so click handlers from earlier levels are not
            // carried over.
            UserPlaylistMenuDataAdapter = null;
            if (response != null && response.Resources != null && response.Resources.Count > 0)
            {
                // Excluding ActionToPlaylist stops tracks from being added back into the playlist
                // they came from.
                var localResult = response.Resources.Where(t => t.AddToList == true && t.Resource != ActionToPlaylist.Resource).ToList();
                if (localResult != null && localResult.Count > 0)
                {
                    playlistResources = localResult;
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

            // At Tab level there is no create button, a tap opens that tab's folders, and the
            // second button closes the dialog.
            if (ContentType == "Tab")
            {
                UserListTitle.Text = ContentTitle;
                UserListCreate.Text = "";
                UserListCreate.Visibility = ViewStates.Invisible;
                UserPlaylistMenuDataAdapter.ItemClick += (sender, e) =>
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
                // At Folder level a tap on a secured entry asks for its password first; other
                // entries open directly to their playlists.
                UserPlaylistMenuDataAdapter.ItemClick += (sender, e) =>
                {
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
                };
                UserListCancel.Text = "Back";
            }
            else if (ContentType == "Playlist")
            {
                UserListTitle.Text = ContentTitle;
                UserListCreate.Text = "Create New Playlist";
                UserListCreate.Visibility = ViewStates.Visible;
                // At Playlist level a tap sends TracksToBeAdded to that playlist.
                UserPlaylistMenuDataAdapter.ItemClick += (sender, e) =>
                {
                    if (e != null && e.ItemModel != null)
                    {
                        AddTracksToPlaylist(e.ItemModel);
                    }
                };
                UserListCancel.Text = "Back";
            }


            LinearLayoutManager layoutManager2 = new LinearLayoutManager(this);
            UserListMenu.SetAdapter(UserPlaylistMenuDataAdapter);
            UserListMenu.SetLayoutManager(layoutManager2);
            UserListMenu.SetBackgroundColor(Android.Graphics.Color.Transparent);

            UserPlaylistMenuView.SetTitle("");
            UserPlaylistMenuView.SetMessage("");

            UserPlaylistMenuView.SetCanceledOnTouchOutside(false);
            // Ends the spinner started by the level-loading call that led here.
            ScreenUtility.StopLoading();

        }

        private async void GetUserPlaylistTabs()
        {
            // Resets all navigation state to the top level before loading.
            BackToResource = null;
            SelectedPlaylistResource = "";
            PlaylistLevel = "Tab";
            ScreenUtility.StartLoading(this);
            // The top level is loaded from AndroidAPI.GetPlayList. A non-200 status only stops the
            // spinner and leaves the dialog content as it was.
            var response = await AndroidAPI.CallGetCurrentUserPlayList(AndroidAPI.GetPlayList); //Get All Playlist

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                BindUserPlaylistData(response.Data, PlaylistLevel, "Playlist Tabs");
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }
        private async void GetPlaylistFolderUnderTab(ResourcesModel tab)
        {
            // Remembers the tab so Back from Playlist level can reload its folders, and makes it
            // the parent for new folders.
            BackToResource = tab;
            SelectedPlaylistResource = tab.Resource.TrimEnd();
            PlaylistLevel = "Folder";
            ScreenUtility.StartLoading(this);
            var response = await AndroidAPI.CallGetCurrentUserPlayList(tab.Resource.TrimEnd());
            RunOnUiThread(() => //back to UI Thread to update UI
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
        private async void GetPlaylistsUnderUserFolder(ResourcesModel folder)
        {
            // Makes the folder the parent for new playlists. BackToResource is left pointing at
            // the tab.
            PlaylistLevel = "Playlist";
            SelectedPlaylistResource = folder.Resource.TrimEnd();
            ScreenUtility.StartLoading(this);
            try
            {

                var response = await AndroidAPI.CallGetCurrentUserPlayList(folder.Resource.TrimEnd());
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    BindUserPlaylistData(response.Data, PlaylistLevel, folder.Name);
                }
                else
                {
                    ScreenUtility.StopLoading();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ScreenUtility.StopLoading();
            }
        }
        #endregion
        #region Bottom Level Menu
        /// <summary>
        /// Sends TracksToBeAdded to the chosen playlist and shows the outcome. Nothing happens
        /// unless the target has a name and there is at least one track. The dialog is closed after
        /// the result alert is acknowledged, whether the update succeeded or failed.
        /// </summary>
        private async void AddTracksToPlaylist(ResourcesModel resources)
        {
            var SuccessMessage = "";
            var FailureMessage = "";
            if (resources != null && !string.IsNullOrEmpty(resources.Name) && TracksToBeAdded != null && TracksToBeAdded.Count > 0)
            {
                var progressMessage = "";
                // Plural wording is used for more than one track; exactly one track uses the
                // singular wording.
                if (TracksToBeAdded != null && TracksToBeAdded.Count > 1)
                {
                    progressMessage = "Adding tracks to " + resources.Name + "...";
                    SuccessMessage = "Tracks successfully added to " + resources.Name + ".";
                    FailureMessage = "Failed to add tracks to " + resources.Name + ". Please try again.";
                }
                else
                {
                    progressMessage = "Adding track to " + resources.Name + "...";
                    SuccessMessage = "Track successfully added to " + resources.Name + ".";
                    FailureMessage = "Failed to add track to " + resources.Name + ". Please try again.";
                }


                ScreenUtility.StartLoading(this, progressMessage);
                // The request body holds only the tracks being added, not the target playlist's
                // current contents.
                TrackListModel playlist = new TrackListModel()
                {
                    Title = resources.Name,
                    Resource = resources.Resource,
                    Tracks = new List<Tracks>()
                };

                foreach (TrackViewModel track in TracksToBeAdded)
                {
                    // Duplicates are detected by the same AlbumCode, Disc and Track among the
                    // tracks being sent. For example, three tracks where two share album, disc 1
                    // and track 5 result in two tracks sent.
                    if (!playlist.Tracks.Exists(p => p.AlbumCode == track.AlbumCode
                                && p.Disc == track.Disc && p.Track == track.Track))
                    {
                        playlist.Tracks.Add(track);
                        //Set SEQ
                        if (AndroidGlobal.CurrentAlbumInfo != null && AndroidGlobal.CurrentAlbumInfo.Resource.Trim() == resources.Resource.Trim()
                           && AndroidGlobal.CurrentPlayingList != null)
                        {
                            // When the target is the album now playing (resources compared after
                            // trimming), the track is also appended to the live queue. Its Seq is
                            // one past the queue length, so a queue of 7 gives Seq 8.
                            track.Seq = AndroidGlobal.CurrentPlayingList.Count + 1;
                            AndroidGlobal.CurrentPlayingList.Add(track);
                        }
                    }
                }

                IRestResponse updateResponse = await AndroidAPI.CallUpdatePlaylist(resources.Resource.TrimEnd(), playlist);
                RunOnUiThread(() => //back to UI Thread to update UI
                {
                    // The spinner stops before either result alert is shown.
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
        #endregion

        #endregion
        
        #region Footer

        /// <summary>
        /// Attaches the shared footer player when the footer is enabled and the current track has a
        /// footer view and a non-empty stream URL. If any of these is missing, FooterLoaded is
        /// reset. The first attach uses Add and later ones use Replace on the footerPlayer
        /// container.
        /// </summary>
        private void InitFooter()
        {
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null)
                {
                    if (AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                    {
                        if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                        {
                            // The footer fragment is shared through AndroidGlobal. Pointing it and
                            // currentPlayingActivity at this activity lets playback code reach the
                            // visible page.
                            viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                            viewFooter.activity = this;
                            AndroidGlobal.currentPlayingActivity = this;

                            // FooterLoaded becomes true even when the device is locked and no
                            // transaction runs, so the next call takes the Replace path.
                            if (!FooterLoaded)
                            {
                                FooterLoaded = true;
                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    var transaction1 = SupportFragmentManager.BeginTransaction();
                                    transaction1.Add(Resource.Id.footerPlayer, viewFooter);
                                    transaction1.Commit();
                                }
                            }
                            else
                            {
                                FooterLoaded = true;
                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    var transaction1 = SupportFragmentManager.BeginTransaction();
                                    transaction1.Replace(Resource.Id.footerPlayer, viewFooter);
                                    transaction1.Commit();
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
            else
            {
                FooterLoaded = false;
            }
        }

        #endregion

        #region Media Player Read more: https://developer.xamarin.com/guides/cross-platform/application_fundamentals/notifications/local_notifications/#NativeNotification
        private void HandleMediaEnded(object sender, EventArgs e)
        {
            // With playlist looping on, the footer is re-initialized for the next track; otherwise
            // the play icons are set to stopped.
            if (Globals.isPlayListLoop) InitFooter();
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
            // A playback error shows the generic failure alert, resets the play icons and stops
            // any running spinner.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }
            ScreenUtility.StopLoading();
        }
        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            // Once the next media is prepared, the footer is reattached for the current track and
            // its icons follow the global playing flag.
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }
        private void HandleMediaPlayingState(object sender, EventArgs e)
        {
            // Each change in playing state refreshes the footer and its play or pause icons.
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        #endregion
    }
    #endregion
}
