/*
 * Shows the playlists saved for offline use, lets the user open one, delete one or delete them
 * all, and keeps the shared playing footer in step with the media service. OnResume subscribes the
 * media event handlers once, using a flag, and calls PrepareTable, which loads the playlists
 * asynchronously and shows either a filled adapter or an empty-state popup. PrepareTable also
 * rebuilds the toolbar menu item, but only after OnCreateOptionsMenu has stored the menu. The
 * toolbar item and each row's menu open dialogs backed by menu adapters, and their click handlers
 * choose an action by menu name. Deletions go through a confirmation dialog and an async helper
 * call, and a successful delete reloads the list. ActionToPlaylist carries the playlist chosen in
 * a row menu over to the single-delete path.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Newtonsoft.Json;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using System.Linq;

namespace RalreLor.Droid
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/NMLTheme")]
    public class OfflineContentPlaylistsPage : AppCompatActivity
    {
        /// <summary>
        /// Set as the support action bar in InitActionBar, with a custom centred title view.
        /// </summary>
        private Android.Support.V7.Widget.Toolbar NMLToolBar;
        /// <summary>
        /// Bottom menu bar, created in OnCreate and initialised again on every OnStart.
        /// </summary>
        private SELBERIOMenuBar NMLMenuToolBar;
        /// <summary>
        /// Result of the most recent PrepareTable load. When it is null or empty, ShowPageRightMenu
        /// does nothing and ToDeleteAllPlaylists has nothing to loop over.
        /// </summary>
        private List<PlaylistViewModel> OfflinePlaylists;
        private TextView txtHeaderTitle;
        /// <summary>
        /// The list view. ShowEmptyList makes it invisible and HideEmptyList makes it visible
        /// again.
        /// </summary>
        private Android.Support.V7.Widget.RecyclerView ListViewContainer;
        /// <summary>
        /// Replaced with a new LinearLayoutManager on every PrepareTable load.
        /// </summary>
        private RecyclerView.LayoutManager layoutManager;
        /// <summary>
        /// Full track list model for the row whose menu was last opened; DoDeletePlaylist deletes
        /// it. It is set only when ShowItemListMenu gets a non-null model, so a failed load leaves
        /// the previous value in place.
        /// </summary>
        private TrackListModel ActionToPlaylist;

        /// <summary>
        /// Adapter, dialog and items for a single row's menu. They are built in
        /// SetupPageOptionMenu, shown by ShowItemListMenu and dismissed by DoItemMenuAction.
        /// </summary>
        private PlaylistPageRightMenuAdapter ItemRightMenuAdapter;
        private Android.App.AlertDialog ItemRightMenuView;
        private List<MenuModel> ItemRightMenuItems;

        /// <summary>
        /// Options menu captured in OnCreateOptionsMenu. While it is still null, PrepareTable skips
        /// rebuilding the toolbar action item.
        /// </summary>
        private IMenu rightMenu;

        /// <summary>
        /// Adapter, dialog and items for the page-wide toolbar menu. They are built in
        /// SetupPageOptionMenu, shown by ShowPageRightMenu and dismissed by DoPageMenuAction.
        /// </summary>
        private PlaylistPageRightMenuAdapter PageRightMenuAdapter;
        private Android.App.AlertDialog PageRightMenuView;
        private List<MenuModel> PageRightMenuItems;

        /// <summary>
        /// Footer fragment taken from the current playing track in InitFooter; this activity reuses
        /// it rather than creating its own.
        /// </summary>
        private FooterPlayerView viewFooter;
        /// <summary>
        /// Tells InitFooter whether to Add the footer fragment into the container (false) or
        /// Replace it (true).
        /// </summary>
        private bool FooterLoaded = false;
        /// <summary>
        /// Stops OnResume from attaching the media handlers twice. OnStop clears it only when it
        /// actually detaches them, which happens only while the device is not locked.
        /// </summary>
        private bool EventHanlderLoaded = false;

        /// <summary>
        /// Popup that replaces the list when there are no playlists. It is non-null only while it
        /// is being shown.
        /// </summary>
        private PopupWindow vwEmpty;

        /// <summary>
        /// The layout must be set before the Init methods run, because they look up views in it.
        /// The page name is also pushed onto the navigation stack that GoBackToPrevious reads.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.OfflineContentPlaylistsPage);

            NavigationUtility.AddNewPage("OfflineContentPlaylistsPage");

            InitMenuToolBar();
            InitActionBar();
            SetupControls();
        }

        /// <summary>
        /// Records this page as the last active menu and view, both in the app globals and in
        /// persisted user defaults. It then re-initialises the bottom bar and the footer each time
        /// the activity becomes visible.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            Globals.LastActiveMenu = Globals.MenuButton.Playlists;
            Globals.LastViewController = "OfflineContentPlaylistsPage";

            // The values are stored as JSON, so the page name is saved as a quoted JSON string and
            // the menu enum as its serialized value. Whatever reads these settings back has to
            // deserialize them the same way.
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("OfflineContentPlaylistsPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Playlists));

            NMLMenuToolBar.InitMenuBar();

            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Home (up) button follows the same navigation-stack logic as the back key. Id 1
            // is the action item that SetupOptionMenu adds. Both cases still fall through to the
            // base implementation.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                GoBackToPrevious();
            }
            else if (item.ItemId == 0x1)
            {
                ShowPageRightMenu();
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Replaces the default finish with GoBackToPrevious, so back respects the app's own
            // navigation stack.
            GoBackToPrevious();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Only stores the menu and adds no items. The action item is added later by
            // SetupOptionMenu, once PrepareTable knows whether any playlists exist.
            this.rightMenu = menu;
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Media handlers are detached only when the screen is not locked. When the stop is
            // caused by the lock, the handlers stay attached and a lock-screen notification is
            // built instead.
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

        protected override void OnResume()
        {
            base.OnResume();

            // The flag keeps repeated resumes from adding the same handlers again, which would
            // make each media event run its handler more than once.
            if (!EventHanlderLoaded)
            {
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;

                EventHanlderLoaded = true;
            }

            // The list is reloaded on every resume, including a return from
            // OfflinePlaylistDataPage, so the rows reflect the current offline store at that
            // moment.
            PrepareTable();

            InitFooter();
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            // Brings the footer's album info and play icon up to date whenever focus changes.
            // Exceptions are only logged.
            try
            {
                if(viewFooter != null)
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

        #region Setup action bar menu
        /// <summary>
        /// Clears the menu and adds one always-visible action item with id 1. When visible is false
        /// the icon is a blank space, so the item still exists and can be tapped. The icon size is
        /// 24 times the integer part of the screen density: density 3 gives 72, density 2.75
        /// truncates to 2 and gives 48, and a density of 0 or less falls back to 48. Both menu
        /// models and adapters are rebuilt at the end.
        /// </summary>
        private void SetupOptionMenu(IMenu menu, bool visible = true)
        {
            menu.Clear();

            FontIconDrawable draw;
            if (visible)
            {
                draw = new FontIconDrawable(Android.App.Application.Context, '\uF39B'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            }
            else
            {
                draw = new FontIconDrawable(Android.App.Application.Context, " ", AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            }

            if (ScreenUtility.ScreenDensity > 0)
            {
                draw.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                draw.size = 48;
            }

            // Group 0, item id 1, order 0. The id must match the 0x1 check in
            // OnOptionsItemSelected.
            menu.Add(0, 1, 0, "").SetIcon(draw).SetShowAsAction(ShowAsAction.Always);
            this.SetupPageOptionMenu();
        }

        /// <summary>
        /// Rebuilds both menu lists from scratch, with ids 1 and 2 in each, and creates new
        /// adapters so each gets exactly one click handler. The click handlers choose an action
        /// from the menu name, not its id. A name equal to "cancel" (ignoring case) dismisses the
        /// dialog, and a name containing "delete" starts a deletion, so renaming these entries
        /// changes what they do.
        /// </summary>
        void SetupPageOptionMenu()
        {
            if (PageRightMenuItems != null && PageRightMenuItems.Count > 0)
            {
                PageRightMenuItems = null;
            }

            PageRightMenuItems = new List<MenuModel>();
            int intMenuID = 1;

            PageRightMenuItems.Add(new MenuModel
            {
                MenuID = intMenuID,
                MenuName = "Delete All Offline Playlists",
                MenuIcon = '\uF2ED',
            });

            intMenuID += 1;

            PageRightMenuItems.Add(new MenuModel
            {
                MenuID = intMenuID,
                MenuName = "Cancel",
                MenuIcon = '\uF009',
            });

            PageRightMenuAdapter = new PlaylistPageRightMenuAdapter(this, PageRightMenuItems);
            // The page menu's "delete" entry leads to ToDeleteAllPlaylists through
            // DoPageMenuAction.
            PageRightMenuAdapter.ItemClick += (sender, args) => DoPageMenuAction(args);

            if (ItemRightMenuItems != null && ItemRightMenuItems.Count > 0)
            {
                ItemRightMenuItems = null;
            }

            ItemRightMenuItems = new List<MenuModel>();
            intMenuID = 1;

            ItemRightMenuItems.Add(new MenuModel
            {
                MenuID = intMenuID,
                MenuName = "Delete Playlist",
                MenuIcon = '\uF2ED',
            });

            intMenuID += 1;

            ItemRightMenuItems.Add(new MenuModel
            {
                MenuID = intMenuID,
                MenuName = "Cancel",
                MenuIcon = '\uF009',
            });

            ItemRightMenuAdapter = new PlaylistPageRightMenuAdapter(this, ItemRightMenuItems);
            // The row menu's "delete" entry leads to ToDeletePlaylist through DoItemMenuAction.
            ItemRightMenuAdapter.ItemClick += (sender, args) => DoItemMenuAction(args);
        }
        #endregion

        #region Setup UI Methods
        private void InitMenuToolBar()
        {
            // The bar is attached to the GoMenuBar layout in this page's content view, so
            // SetContentView must already have run.
            LinearLayout LowerGoBar = FindViewById<LinearLayout>(Resource.Id.GoMenuBar);
            NMLMenuToolBar = new SELBERIOMenuBar(this, LowerGoBar);
            NMLMenuToolBar.InitMenuBar();
        }

        private void InitActionBar()
        {
            // Home-as-up indicator drawn from a font glyph, sized with the same density rule as
            // SetupOptionMenu.
            FontIconDrawable draw = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            if (ScreenUtility.ScreenDensity > 0)
            {
                draw.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                draw.size = 48;
            }

            NMLToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // Zero insets and title margins let the custom title view use the full toolbar width,
            // so it can sit centred.
            NMLToolBar.ContentInsetStartWithNavigation = 0;
            NMLToolBar.ContentInsetEndWithActions = 0;
            NMLToolBar.SetTitleMargin(0, 0, 0, 0);
            SetSupportActionBar(NMLToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(draw);

            // The custom view is inflated without a parent. Its size and position come from the
            // centred layout params passed to SetCustomView.
            View view = Android.Views.LayoutInflater.From(this).Inflate(Resource.Layout.ActionBarView, null);
            txtHeaderTitle = view.FindViewById<TextView>(Resource.Id.txtHeaderTitle);
            txtHeaderTitle.Text = "Offline Playlists";
            var lp = new Android.Support.V7.App.ActionBar.LayoutParams((int)Android.Views.GravityFlags.Center);
            lp.LeftMargin = 0;
            lp.RightMargin = 0;
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(view, lp);
        }

        private void SetupControls()
        {
            ListViewContainer = FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.listView);
        }
        #endregion

        void GoBackToPrevious()
        {
            // If the previous page is also this page (compared ignoring case), the code goes home
            // instead of popping the stack. Otherwise it pops the last entry and finishes this
            // activity. An empty or missing previous page also goes home.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() == "offlinecontentplaylistspage")
                {
                    GoHomePage();
                }
                else
                {
                    NavigationUtility.RemoveLastPage();
                    Finish();
                }
            }
            else
            {
                GoHomePage();
            }
        }

        void GoHomePage()
        {
            // NewTask combined with ClearTop removes any activities above an existing
            // OfflineContentTypePage in the task. The app's own navigation stack is cleared to
            // match. This activity does not call Finish itself.
            var intent = new Android.Content.Intent(this, typeof(OfflineContentTypePage));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            NavigationUtility.ClearNavigationStack();
            StartActivity(intent);
        }

        #region Load Playlist Datas
        /// <summary>
        /// async void, so callers do not wait for it. The popup is hidden and the loading indicator
        /// shown on the UI thread, then the offline playlists are awaited. Back on the UI thread,
        /// an adapter is always set (a null list when there is nothing to show). The remaining work
        /// is queued with Post so it runs after the list has been laid out. The loading indicator
        /// is stopped inside each Post callback, or in the catch block if loading throws.
        /// </summary>
        private async void PrepareTable()
        {
            try
            {
                this.RunOnUiThread(() =>
                {
                    HideEmptyList();
                    ScreenUtility.StartLoading(this, "");
                });

                OfflinePlaylists = new List<PlaylistViewModel>();
                // The helper result can be null; the UI code below treats null the same as an
                // empty list.
                OfflinePlaylists = await AndroidDownloadHelper.GetPlaylistFromOfflineContent();

                this.RunOnUiThread(() => {

                    layoutManager = new LinearLayoutManager(this);

                    if (OfflinePlaylists != null && OfflinePlaylists.Count > 0)
                    {
                        OfflineContentPlaylistsAdapter adapter = new OfflineContentPlaylistsAdapter(this, OfflinePlaylists);
                        ListViewContainer.SetAdapter(adapter);
                        ListViewContainer.SetLayoutManager(layoutManager);

                        // Click handlers are attached inside the Post callback, after the adapter
                        // has been set. Row taps open the playlist detail page; row menu taps load
                        // the full model and show its menu.
                        ListViewContainer.Post(() => {
                            adapter.ItemClick += (sender, args) => {
                                var item = args.ItemModel;
                                GoToOfflinePlaylistDataPage(item);
                            };

                            adapter.MenuClick += (sender, args) => {
                                var item = args.ItemModel;
                                this.ShowItemListMenu(item);
                            };

                            // Once playlists exist, the toolbar item gets its visible icon. If the
                            // options menu has not been created yet, this step is skipped.
                            if (rightMenu != null)
                            {
                                SetupOptionMenu(this.rightMenu, true);
                            }

                            ScreenUtility.StopLoading();
                        });
                    }
                    else
                    {
                        // Setting an adapter with a null list replaces any rows left from an
                        // earlier load.
                        OfflineContentPlaylistsAdapter adapter = new OfflineContentPlaylistsAdapter(this, null);
                        ListViewContainer.SetAdapter(adapter);
                        ListViewContainer.SetLayoutManager(layoutManager);

                        // Posting makes ShowEmptyList run after layout, when the list container's
                        // Width and Height are known; the popup size is derived from them.
                        ListViewContainer.Post(() => {
                            ShowEmptyList();

                            if (rightMenu != null)
                            {
                                // With no playlists the toolbar item gets a blank icon.
                                // ShowPageRightMenu also does nothing while the list is empty.
                                SetupOptionMenu(this.rightMenu, false);
                            }

                            ScreenUtility.StopLoading();
                        });
                    }

                });
            }
            catch (Exception ex)
            {
                this.RunOnUiThread(() => { ScreenUtility.StopLoading(); });
                System.Console.WriteLine(ex.Message);
            }
        }
        #endregion

        void GoToOfflinePlaylistDataPage(PlaylistViewModel selectedPlaylist)
        {
            var intent = new Intent(this, typeof(OfflinePlaylistDataPage));
            // The playlist travels as a JSON string under the "SelectedPlaylist" key, and the
            // receiving page has to deserialize it from that key.
            intent.PutExtra("SelectedPlaylist", JsonConvert.SerializeObject(selectedPlaylist));
            StartActivity(intent);
        }

        #region Delete Playlist Method
        /// <summary>
        /// To delete all offline playlists
        /// </summary>
        async void ToDeleteAllPlaylists()
        {
            try
            {
                // Nothing happens when no playlists are loaded; no loading indicator and no
                // dialog. Otherwise the full track model of each playlist is awaited one after
                // another. Non-null models are collected in tmpList, so a playlist whose model
                // cannot be loaded is not passed to the delete call.
                if (OfflinePlaylists != null && OfflinePlaylists.Count > 0)
                {
                    this.RunOnUiThread(() =>
                    {
                        ScreenUtility.StartLoading(this, "Preparing Playlists ...");
                    });

                    List<TrackListModel> tmpList = new List<TrackListModel>();

                    for (var i = 0; i < OfflinePlaylists.Count; i++)
                    {
                        TrackListModel offlinePlaylist = await AndroidDownloadHelper.GetPlaylistFromOfflineContent(OfflinePlaylists[i].Resource);

                        this.RunOnUiThread(() =>
                        {
                            if (offlinePlaylist != null)
                            {
                                tmpList.Add(offlinePlaylist);
                            }
                            // The UI-thread callback compares the loop index with the last
                            // position to decide when to build the confirmation dialog. The
                            // loading indicator stays up while that dialog is open.
                            if (i == OfflinePlaylists.Count - 1)
                            {
                                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                                builder.SetTitle("");
                                builder.SetMessage(Messages.OfflineMode_DeleteMessages[0]);
                                // Continue passes the collected models to DoDeleteAllPlaylists.
                                // Cancel stops the loading indicator. Because the dialog is not
                                // cancelable, one of the two buttons has to be pressed.
                                builder.SetPositiveButton("Continue", (c, d) =>
                                    {
                                        DoDeleteAllPlaylists(tmpList);
                                    });
                                builder.SetNegativeButton("Cancel", (c, d) =>
                                {
                                    ScreenUtility.StopLoading();
                                    builder.Dispose();
                                });
                                builder.SetCancelable(false);

                                builder.Create().Show();
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the indicator is stopped and a failure alert is shown.
                // Dismissing the alert reloads the list.
                ScreenUtility.StopLoading();
                System.Console.WriteLine(ex.Message);
                AlertUtility.Alert(this, Messages.OfflineMode_DeleteTitle_Cancel, Messages.OfflineMode_DeleteMessages[3], () =>
                {
                    this.PrepareTable();
                });
            }
        }

        /// <summary>
        /// Async function to delete all offline playlists
        /// </summary>
        async void DoDeleteAllPlaylists(List<TrackListModel> list)
        {
            try
            {
                // Shows the "deleting" message (entry 1 of the delete messages) while the helper
                // runs. The current user name and a true flag are passed through as given.
                this.RunOnUiThread(() =>
                {
                    ScreenUtility.StartLoading(this, Messages.OfflineMode_DeleteMessages[1]);
                });

                AndroidDownloadHelper.OfflineDeleteResult result = await AndroidDownloadHelper.DeleteAllPlaylistsAsync(this, list, AndroidUserDefaultSetting.GetUserName(), true);

                this.RunOnUiThread(() =>
                {
                    // The result is handled on the UI thread because HandleDeleteAllResponse shows
                    // alerts and touches the loading indicator.
                    HandleDeleteAllResponse(result);
                });
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                this.RunOnUiThread(() =>
                {
                    ScreenUtility.StopLoading();
                    // On an exception the same failure entry (3) is shown as for an unsuccessful
                    // result, and the list is reloaded when the alert closes.
                    AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[3], () => { PrepareTable(); });
                });
            }
        }

        void HandleDeleteAllResponse(AndroidDownloadHelper.OfflineDeleteResult result)
        {
            // Both outcomes reload the list after the alert is dismissed. Only Success uses
            // message entry 2; every other result uses entry 3.
            ScreenUtility.StopLoading();

            if (result == AndroidDownloadHelper.OfflineDeleteResult.Success)
            {
                AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[2], () => { PrepareTable(); });
            }
            else
            {
                AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[3], () => { PrepareTable(); });
            }
        }

        /// <summary>
        /// To delete selected offline playlist
        /// </summary>
        void ToDeletePlaylist()
        {
            try
            {
                // Asks for confirmation before deleting ActionToPlaylist. No loading indicator is
                // shown here, because ShowItemListMenu already stopped it before opening the row
                // menu. Any exception is only logged.
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage(Messages.OfflineMode_DeleteMessages[0]);
                builder.SetPositiveButton("Continue", (c, d) =>
                {
                    DoDeletePlaylist();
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
        /// Async function to delete selected offline playlist
        /// </summary>
        async void DoDeletePlaylist()
        {
            try
            {
                // Shows the "deleting" message, then collects the playlist's tracks ordered by Seq
                // (for example Seq values 3, 1, 2 become 1, 2, 3). When ActionToPlaylist is null,
                // an empty track list and the null playlist are passed to the helper as they are.
                this.RunOnUiThread(() =>
                {
                    ScreenUtility.StartLoading(this, Messages.OfflineMode_DeleteMessages[1]);
                });

                List<TrackViewModel> TrackList = new List<TrackViewModel>();
                if (ActionToPlaylist != null)
                {
                    TrackList = AlbumUtility.GetPlaylistList(ActionToPlaylist, true).OrderBy(t => t.Seq).ToList();
                }

                AndroidDownloadHelper.OfflineDeleteResult result = await AndroidDownloadHelper.DeletePlaylistAsync(this, ActionToPlaylist, TrackList, AndroidUserDefaultSetting.GetUserName(), true);

                this.RunOnUiThread(() =>
                {
                    HandleDeleteResponse(result);
                });
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                this.RunOnUiThread(() =>
                {
                    ScreenUtility.StopLoading();
                    // On an exception the list is not reloaded; only an API failure alert is
                    // shown.
                    AlertUtility.Alert(this, Messages.API_title, Messages.API_FailToDeletePlaylist, false);
                });
            }
        }

        void HandleDeleteResponse(AndroidDownloadHelper.OfflineDeleteResult result)
        {
            // strMsg stays empty on Success, so only the failure branch reaches the second alert.
            // On success the list reloads when the alert closes; on failure the current rows are
            // left in place.
            var strMsg = "";
            if (result == AndroidDownloadHelper.OfflineDeleteResult.Success)
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, "", Messages.OfflineMode_DeleteMessages[2], () => { PrepareTable(); });
            }
            else
            {
                strMsg = Messages.API_FailToDeletePlaylist;
            }

            if (!string.IsNullOrEmpty(strMsg))
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.API_title, strMsg, false);
            }
        }
        #endregion

        #region Setting Empty List Method
        void ShowEmptyList()
        {
            // The popup is 30dp smaller than the list container in each direction. For example, a
            // 1000×800 px container where 30dp converts to 60 px gives a 940×740 popup. The
            // container must have been laid out first, which is why PrepareTable calls this from
            // Post.
            try
            {
                int popupHeight = ListViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int popupWidth = ListViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);
                // The list is made invisible rather than gone, so it keeps its place in the layout
                // while the popup is centred on the page root.
                ListViewContainer.Visibility = ViewStates.Invisible;

                RelativeLayout rootLayout = FindViewById<RelativeLayout>(Resource.Id.OfflineContentPlaylistsPage);
                View viewItem = LayoutInflater.From(this).Inflate(Resource.Layout.LoadingNoResponse, null);
                vwEmpty = new PopupWindow(viewItem, popupWidth, popupHeight);
                // The popup does not take focus and is not dismissed by outside touches. It stays
                // up until HideEmptyList dismisses it.
                vwEmpty.Focusable = false;
                vwEmpty.SetBackgroundDrawable(null);
                vwEmpty.OutsideTouchable = false;

                TextView txtLoadingNoResponse = viewItem.FindViewById<TextView>(Resource.Id.txtLoadingNoResponse);
                txtLoadingNoResponse.Text = Messages.OfflineContent_PlaylistEmpty[0];
                txtLoadingNoResponse.Gravity = GravityFlags.Center;

                TextView txtLoadingNoResponseSecond = viewItem.FindViewById<TextView>(Resource.Id.txtLoadingNoResponseSecond);
                txtLoadingNoResponseSecond.Text = Messages.OfflineContent_PlaylistEmpty[1];
                txtLoadingNoResponseSecond.Gravity = GravityFlags.Center;


                ImageView imgLoadingNoResponse = viewItem.FindViewById<ImageView>(Resource.Id.imgListPic);
                // Zero-size layout params collapse the image and the reload button from the shared
                // no-response layout, so only the two text lines show.
                imgLoadingNoResponse.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                Button btnLoadAgain = viewItem.FindViewById<Button>(Resource.Id.btnLoadAgain);
                btnLoadAgain.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwEmpty.ShowAtLocation(rootLayout, GravityFlags.Center, 0, 0);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        void HideEmptyList()
        {
            // Makes the list visible, then dismisses and disposes the popup and clears the field,
            // so further calls only touch the list's visibility.
            ListViewContainer.Visibility = ViewStates.Visible;
            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }
        }
        #endregion

        #region Handle Item Menu
        void ShowPageRightMenu()
        {
            try
            {
                // The menu opens only when playlists are loaded. The dialog is created with an
                // empty title and message and shown first; its window content is then replaced
                // with the shared list-menu layout. Nothing is shown if the activity is finishing.
                if (this.OfflinePlaylists != null && this.OfflinePlaylists.Count > 0)
                {
                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                    builder.SetTitle("");
                    builder.SetMessage("");
                    PageRightMenuView = builder.Create();
                    if (!this.IsFinishing)
                    {
                        PageRightMenuView.Show();
                        Window window = PageRightMenuView.Window;
                        window.SetContentView(Resource.Layout.ShowListMenu);
                        window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;

                        Android.Graphics.Drawables.Drawable dr;
                        // API 21 and above use Context.GetDrawable; older levels use the Resources
                        // overload.
                        if ((int)Build.VERSION.SdkInt >= 21)
                        {
                            dr = this.GetDrawable(Resource.Drawable.ShapeDialog);
                        }
                        else
                        {
                            dr = this.Resources.GetDrawable(Resource.Drawable.ShapeDialog);
                        }

                        window.SetBackgroundDrawable(dr);
                        window.SetDimAmount(0.8f);
                        window.AddFlags(WindowManagerFlags.BlurBehind);
                        // The dialog window is sized to the full screen, with the content behind
                        // it dimmed at 0.8.
                        window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

                        TextView txtListTitle = window.FindViewById<TextView>(Resource.Id.txtListTitle);
                        txtListTitle.Text = "Offline Playlists";
                        txtListTitle.Gravity = GravityFlags.Center;

                        TextView txtListOwnerName = window.FindViewById<TextView>(Resource.Id.txtListOwnerName);
                        txtListOwnerName.Text = "";
                        txtListOwnerName.Gravity = GravityFlags.Center;
                        txtListOwnerName.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                        // The image height is the screen width minus 60dp, capped in steps. Above
                        // 400dp it becomes 400dp, above 200dp it becomes 200dp, and smaller values
                        // are kept. For a 360dp-wide screen, 300dp becomes 200dp; 700dp gives
                        // 640dp and becomes 400dp; 240dp gives 180dp, which is kept. All values
                        // are in pixels after conversion.
                        int maxImageSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                        int finalImageSize = maxImageSize;
                        if (maxImageSize > SELBERIOUtility.ConvertDPToPixels(400))
                        {
                            finalImageSize = SELBERIOUtility.ConvertDPToPixels(400);
                        }
                        else if (maxImageSize > SELBERIOUtility.ConvertDPToPixels(200))
                        {
                            finalImageSize = SELBERIOUtility.ConvertDPToPixels(200);
                        }

                        FontIconDrawable drawIcon = new FontIconDrawable(Android.App.Application.Context, '\uF310'.ToString(), AndroidColors.SELBERIOColorWhite, 100, SELBERIOFontWeight.Regular);

                        ImageView imageViewPlaylist = window.FindViewById<ImageView>(Resource.Id.imgListPic);
                        imageViewPlaylist.LayoutParameters.Height = finalImageSize;
                        imageViewPlaylist.SetImageDrawable(drawIcon);

                        RecyclerView listMenuView = window.FindViewById<RecyclerView>(Resource.Id.listMenuView);
                        LinearLayoutManager layoutManager = new LinearLayoutManager(this);
                        // PageRightMenuAdapter exists only after SetupOptionMenu has run from
                        // PrepareTable, and it already carries the DoPageMenuAction handler.
                        listMenuView.SetAdapter(PageRightMenuAdapter);
                        listMenuView.SetLayoutManager(layoutManager);
                        listMenuView.SetBackgroundColor(Android.Graphics.Color.Transparent);

                        PageRightMenuView.SetTitle("");
                        PageRightMenuView.SetMessage("");
                        PageRightMenuView.SetCanceledOnTouchOutside(false);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        void DoPageMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
        {
            // The dialog is dismissed and disposed before the delete flow starts, so the
            // confirmation dialog appears on its own. The field is not cleared; the next
            // ShowPageRightMenu simply creates a new dialog.
            if (args != null && PageRightMenuView != null)
            {
                if (args.MenuItem != null && args.MenuItem.MenuName.ToLower() == "cancel")
                {
                    PageRightMenuView.Dismiss();
                    PageRightMenuView.Dispose();
                }
                else if (args.MenuItem != null && args.MenuItem.MenuName.ToLower().Contains("delete"))
                {
                    PageRightMenuView.Dismiss();
                    PageRightMenuView.Dispose();
                    ToDeleteAllPlaylists();
                }
            }
        }

        /// <summary>
        /// Show selected playlist's menu items
        /// </summary>
        public async void ShowItemListMenu(PlaylistViewModel itemSelected)
        {
            try
            {
                // Requires a non-empty Resource on the selected row. The full track model is
                // awaited and stored in ActionToPlaylist before the dialog is built, so the delete
                // path acts on this playlist. A null model only stops the loading indicator and
                // leaves ActionToPlaylist unchanged.
                if (itemSelected != null && !string.IsNullOrEmpty(itemSelected.Resource))
                {
                    this.RunOnUiThread(() =>
                    {
                        ScreenUtility.StartLoading(this, "Preparing Playlist ...");
                    });

                    TrackListModel offlinePlaylist = await AndroidDownloadHelper.GetPlaylistFromOfflineContent(itemSelected.Resource);

                    this.RunOnUiThread(() => {
                        if (offlinePlaylist != null)
                        {
                            ActionToPlaylist = offlinePlaylist;

                            ScreenUtility.StopLoading();
                            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                            builder.SetTitle("");
                            builder.SetMessage("");
                            ItemRightMenuView = builder.Create();
                            if (!this.IsFinishing)
                            {
                                ItemRightMenuView.Show();
                                Window window = ItemRightMenuView.Window;
                                window.SetContentView(Resource.Layout.ShowListMenu);
                                window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;

                                Android.Graphics.Drawables.Drawable dr;
                                if ((int)Build.VERSION.SdkInt >= 21)
                                {
                                    dr = this.GetDrawable(Resource.Drawable.ShapeDialog);
                                }
                                else
                                {
                                    dr = this.Resources.GetDrawable(Resource.Drawable.ShapeDialog);
                                }

                                window.SetBackgroundDrawable(dr);
                                window.SetDimAmount(0.8f);
                                window.AddFlags(WindowManagerFlags.BlurBehind);
                                window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

                                TextView txtListTitle = window.FindViewById<TextView>(Resource.Id.txtListTitle);
                                // Unlike the page menu, the title here is the selected playlist's
                                // name.
                                txtListTitle.Text = itemSelected.Name;
                                txtListTitle.Gravity = GravityFlags.Center;

                                TextView txtListOwnerName = window.FindViewById<TextView>(Resource.Id.txtListOwnerName);
                                txtListOwnerName.Text = "";
                                txtListOwnerName.Gravity = GravityFlags.Center;
                                txtListOwnerName.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                                int maxImageSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                                int finalImageSize = maxImageSize;
                                if (maxImageSize > SELBERIOUtility.ConvertDPToPixels(400))
                                {
                                    finalImageSize = SELBERIOUtility.ConvertDPToPixels(400);
                                }
                                else if (maxImageSize > SELBERIOUtility.ConvertDPToPixels(200))
                                {
                                    finalImageSize = SELBERIOUtility.ConvertDPToPixels(200);
                                }

                                string imgURL = "";

                                if (!string.IsNullOrEmpty(ActionToPlaylist.Artwork.Resource))
                                {
                                    if (System.IO.File.Exists(ActionToPlaylist.Artwork.Resource))
                                    {
                                        imgURL = ActionToPlaylist.Artwork.Resource;
                                    }
                                    else
                                    {
                                        imgURL = "drawable://" + Resource.Drawable.Default_Cover.ToString();
                                    }
                                }
                                else
                                {
                                    imgURL = "drawable://" + Resource.Drawable.Default_Cover.ToString();
                                }

                                ImageView imageViewPlaylist = window.FindViewById<ImageView>(Resource.Id.imgListPic);
                                imageViewPlaylist.LayoutParameters.Height = finalImageSize;
                                imageViewPlaylist.SetImageBitmap(Android.Graphics.BitmapFactory.DecodeFile(imgURL));

                                RecyclerView listMenuView = window.FindViewById<RecyclerView>(Resource.Id.listMenuView);
                                LinearLayoutManager layoutManager = new LinearLayoutManager(this);
                                // ItemRightMenuAdapter was created in SetupPageOptionMenu with the
                                // DoItemMenuAction handler.
                                listMenuView.SetAdapter(ItemRightMenuAdapter);
                                listMenuView.SetLayoutManager(layoutManager);
                                listMenuView.SetBackgroundColor(Android.Graphics.Color.Transparent);

                                ItemRightMenuView.SetTitle("");
                                ItemRightMenuView.SetMessage("");
                                ItemRightMenuView.SetCanceledOnTouchOutside(false);
                            }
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
                this.RunOnUiThread(() => { ScreenUtility.StopLoading(); });
                System.Console.WriteLine(ex.Message);
            }
        }

        void DoItemMenuAction(PlaylistPageRightMenuAdapterClickEventArgs args)
        {
            // Same name-based dispatch as the page menu: "cancel" only closes the dialog, and a
            // "delete" name closes it and opens the delete confirmation for ActionToPlaylist.
            if (args != null && ItemRightMenuView != null)
            {
                if (args.MenuItem != null && args.MenuItem.MenuName.ToLower() == "cancel")
                {
                    ItemRightMenuView.Dismiss();
                    ItemRightMenuView.Dispose();
                }
                else if (args.MenuItem != null && args.MenuItem.MenuName.ToLower().Contains("delete"))
                {
                    ItemRightMenuView.Dismiss();
                    ItemRightMenuView.Dispose();
                    ToDeletePlaylist();
                }
            }
        }
        #endregion

        #region Footer Function
        void InitFooter()
        {
            // The footer appears only when the global footer flag is set, a track is playing with
            // a footer view, and that track has a non-empty stream URL. The shared fragment and
            // the global current activity are pointed at this activity. The first load Adds the
            // fragment to playFooter and later loads Replace it. Transactions are skipped while
            // the device is locked, but FooterLoaded is still set.
            if (Globals.isShowPlayingFooter && AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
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
                            Android.Support.V4.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                            ft.Add(Resource.Id.playFooter, viewFooter);
                            ft.Commit();
                        }
                    }
                    else
                    {
                        FooterLoaded = true;
                        if (!ScreenUtility.isDeviceLocked(this))
                        {
                            Android.Support.V4.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                            ft.Replace(Resource.Id.playFooter, viewFooter);
                            ft.Commit();
                        }
                    }
                }
                else
                {
                    // Resetting the flag makes the next successful call Add the fragment again
                    // instead of replacing it.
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
            // With playlist looping on, the footer is set up again for the next track. Otherwise
            // only the play icon is switched to the stopped state.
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

        private void HandleErrorCatched(object sender, EventArgs e)
        {
            // Shows a general failure alert, resets the play icon and stops any loading indicator
            // left up by the failed playback.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }

            ScreenUtility.StopLoading();
        }

        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            // Sets the footer up again, then syncs its play icon with the global playing flag.
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        private void HandleMediaPlayingState(object sender, EventArgs e)
        {
            // Same refresh as HandleMediaPrepared, run on each playing-state change so the icon
            // follows pause and resume.
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }
        #endregion
    }
}
