/*
 * Shows the catalogue list for one region, which arrives as a JSON "LoadedCategory" extra. The
 * list is fetched from AndroidAPI when online, and tapping an entry opens AlbumPage. OnCreate
 * reads the extra first, then builds the menu bar, a toolbar carrying the region's artwork and
 * title, and the list's click handler. The fetch itself starts from OnCreateOptionsMenu through
 * LoadData. LoadData shows a loading indicator; when the network check fails it shows an offline
 * popup instead, and otherwise it maps the response into CatalogueList and rebinds the adapter,
 * which stops the indicator. Media subscription, footer handling and the lock-screen branch follow
 * the same lifecycle pattern as BrowsePage, but back navigation falls back to BrowsePage rather
 * than home.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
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
    /// Portrait-locked activity using the Login variant of the theme; the visible title comes from
    /// the custom action bar view.
    /// </summary>
    [Activity(Label = "", Theme = "@style/NMLTheme.Login",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CategoryPage : Android.Support.V7.App.AppCompatActivity
    {
        /// <summary>
        /// Region deserialized from the intent in GetExtraValues. When it is null, the toolbar uses
        /// a fallback image with an empty title and LoadData binds the list without making a
        /// request.
        /// </summary>
        public CategoryModel LoadedCategory { get; set; }
        Android.Support.V7.Widget.Toolbar NMLToolBar;
        SELBERIOMenuBar NMLMenuToolBar;

        /// <summary>
        /// Stays null until a successful fetch, and is set back to null after a non-OK response.
        /// Item clicks index into it by position, so it must stay in step with the adapter's rows.
        /// </summary>
        List<TrackListModel> CatalogueList;
        ListView lvwCategory;
        SELBERIOListViewAdapter adapter;

        ImageView imgCategoryArtwork;

        FooterPlayerView viewFooter;
        bool FooterLoaded = false;
        bool EventHanlderLoaded = false;

        /// <summary>
        /// The offline and empty popups are kept in fields so the matching Hide methods can dismiss
        /// and dispose them.
        /// </summary>
        PopupWindow vwOffline;
        PopupWindow vwEmpty;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.Category);
            NavigationUtility.AddNewPage("CategoryPage");
            // Must run before InitActionBar, which reads LoadedCategory for the artwork and title.
            GetExtraValues();
            InitMenuToolBar();
            InitActionBar();
            // Only wires the click handler; the list is filled later by LoadData when the options
            // menu is created.
            SetupControls();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // save location
            Globals.LastActiveMenu = Globals.MenuButton.Browse;
            Globals.LastViewController = "CategoryPage";
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("CategoryPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Browse));
            // The loaded region is persisted JSON-serialized next to the page name, while Browse
            // stays the active menu for this page.
            AndroidUserDefaultSetting.SetUserDefault("LastLoadedCategory",JsonConvert.SerializeObject(LoadedCategory));
            
            NMLMenuToolBar.InitMenuBar();
            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Pressing the Up button in the action bar returns the user to the parent activity
                case 16908332:
                    GoBackToPrevious();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // LoadData is async void and is not awaited. It returns at its first await, and the
            // adapter is rebound later on the UI thread, each time the options menu is created.
            LoadData(LoadedCategory);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnStop()
        {
            base.OnStop();

            // Same rule as BrowsePage: handlers are removed only when the device is unlocked; on a
            // locked device a lock-screen notification is built and the handlers stay attached.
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

        protected override void OnResume()
        {
            base.OnResume();

            // Keeps handlers from being added twice when OnStop skipped removal on a locked
            // device.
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
            // Footer refresh on focus change; any exception is only logged.
            try
            {
                if (viewFooter != null)
                {
                    viewFooter.SetAlbumInfo();
                    viewFooter.SetPlayIcons(Globals.isAudioPlaying);
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
        }

        #region Private Method
        private void GoBackToPrevious()
        {
            // A different previous page (compared case-insensitively) pops and finishes this one.
            // Otherwise the navigation stack is cleared and BrowsePage is started with ClearTop
            // and SingleTop, so an existing instance is reused and activities above it are
            // dropped. NewTask is needed because the intent is started from the application
            // context rather than an activity.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "categorypage")
                {
                    NavigationUtility.RemoveLastPage();
                    Finish();
                }
                else
                {
                    Intent myIntent = new Intent(Application.Context, typeof(BrowsePage));
                    myIntent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    NavigationUtility.ClearNavigationStack();
                    Application.Context.StartActivity(myIntent);
                }
            }
            else
            {
                Intent myIntent = new Intent(Application.Context, typeof(BrowsePage));
                myIntent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop | ActivityFlags.NewTask);
                NavigationUtility.ClearNavigationStack();
                Application.Context.StartActivity(myIntent);
            }
        }

        /// <summary>
        /// Gets the extra parameter values
        /// </summary>
        private void GetExtraValues()
        {
            // The extra holds a JSON-serialized CategoryModel, whose fields drive the title, the
            // artwork and the region id sent to the API.
            LoadedCategory = JsonConvert.DeserializeObject<CategoryModel>(Intent.GetStringExtra("LoadedCategory"));
        }

        /// <summary>
        /// Inits the menu tool bar.
        /// </summary>
        private void InitMenuToolBar()
        {
            var NMLmainMenu = FindViewById<LinearLayout>(Resource.Id.NMLMenuToolbar);
            NMLMenuToolBar = new SELBERIOMenuBar(this, NMLmainMenu);
            NMLMenuToolBar.InitMenuBar();
        }

        /// <summary>
        /// Inits the actionbar
        /// </summary>
        private void InitActionBar()
        {
            var drawable = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            // Same size rule as BrowsePage: density 2 gives 48, and a density of zero or less
            // gives 48.
            if (ScreenUtility.ScreenDensity > 0)
            {
                drawable.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                drawable.size = 48;
            }
            NMLToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.NMLToolBar);

            Drawable d;
            // Context.GetDrawable(int) exists from API 21; older versions go through
            // Resources.GetDrawable.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                d = GetDrawable(Resource.Drawable.actionbar_bg);
            }
            else { 
                d = this.Resources.GetDrawable(Resource.Drawable.actionbar_bg);
            }
            NMLToolBar.Background = d;
            // Clears the toolbar's default start and end insets and title margins around the
            // custom title view.
            NMLToolBar.ContentInsetStartWithNavigation = 0;
            NMLToolBar.ContentInsetEndWithActions = 0;
            NMLToolBar.SetTitleMargin(0, 0, 0, 0);

            SetSupportActionBar(NMLToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(drawable);


            imgCategoryArtwork = FindViewById<ImageView>(Resource.Id.imgCategoryArtwork);

            View viewActionBar = LayoutInflater.From(this).Inflate(Resource.Layout.CustomActionbar, null);
            TextView textviewTitle = viewActionBar.FindViewById<TextView>(Resource.Id.customToolBarTitle);
            if (LoadedCategory != null)
            {
                // CategoryArtCover stores a drawable resource id as text, as BrowsePage builds it,
                // so it is parsed back to an int; Convert.ToInt32 throws on non-numeric text.
                imgCategoryArtwork.SetImageResource(Convert.ToInt32(LoadedCategory.CategoryArtCover));
                textviewTitle.Text = LoadedCategory.CategoryName;
            }
            else
            {
                imgCategoryArtwork.SetImageResource(Resource.Drawable.GEOImg_Africa);
                textviewTitle.Text = "";
            }


            Android.Support.V7.App.ActionBar.LayoutParams layout = new Android.Support.V7.App.ActionBar.LayoutParams((int)GravityFlags.Center);
            // Zero side margins match the zeroed toolbar insets above.
            layout.LeftMargin = 0;
            layout.RightMargin = 0;

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(viewActionBar, layout);
        }

        /// <summary>
        /// Sets up controls
        /// </summary>
        private void SetupControls()
        {
            // reset controlers
            lvwCategory = FindViewById<ListView>(Resource.Id.lvwNoCover);

            // add onclick item event for the list
            lvwCategory.ItemClick += (sender, args) =>
            {
                // The row position indexes CatalogueList directly, and the entry's Id is the
                // catalogue id passed to AlbumPage.
                var album = CatalogueList[args.Position];
                GoToAlbumPage(album.Id);
            };
        }

        /// <summary>
        /// Loads the data for tracklist.
        /// </summary>
        /// <returns></returns>
        private async void LoadData(CategoryModel selected)
        {
            // The indicator started here is stopped either in SetAdapterToListView or in the
            // offline branch below.
            ScreenUtility.StartLoading(this, "");
            // Any earlier offline popup is removed first, so a later online load shows the list
            // again.
            HideOfflineMode();

            bool showAlert = false;

            // check internet availabillity
            SELBERIOUtility.CheckNetwork(this);
            if (!Globals.NetworkBroken)
            {
                // showAlert is always false here, so the request branch runs when online unless no
                // category is loaded.
                if (showAlert || selected == null)
                {
                    SetAdapterToListView();
                }
                else
                {
                    // The request passes Globals.MaxRecords_Category, a literal "1" and the
                    // region's CategoryID, all as strings.
                    var response = await AndroidAPI.GetCataloguesByRegion(Globals.MaxRecords_Category.ToString(), "1", selected.CategoryID.ToString());

                    // The response is applied inside RunOnUiThread because the result is written
                    // into the list view.
                    this.RunOnUiThread(() =>
                    {
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var itemRow = new List<AlbumListModel>();
                            itemRow = response.Data;
                            var albums = new List<TrackListModel>();
                            // Each AlbumListModel becomes a TrackListModel: CatalogueID becomes
                            // Id, CatalogueName becomes Title and UpdatedDate becomes ReleaseDate,
                            // while artwork, category and label are copied across.
                            albums = itemRow.Select(item => new TrackListModel
                            {
                                Id = item.CatalogueID,
                                Artwork = item.ArtWork,
                                ArtworkLowRes = item.ArtWorkLowRes,
                                Category = item.Category,
                                Title = item.CatalogueName,
                                label = item.label,
                                ReleaseDate = item.UpdatedDate
                            }).ToList();

                            CatalogueList = albums;

                            SetAdapterToListView();
                        }
                        else
                        {
                            // A non-OK status clears the list and still rebinds, which is also
                            // what stops the loading indicator.
                            CatalogueList = null;
                            SetAdapterToListView();
                        }
                    });
                }
            }
            else
            {
                // No adapter rebind happens on this path, so the indicator is stopped here
                // directly.
                ShowOfflineMode();
                ScreenUtility.StopLoading();
            }
        }

        /// <summary>
        /// Sets the adapter to list view.
        /// </summary>
        private void SetAdapterToListView()
        {
            try
            {
                // A new adapter is built on every load. The indicator is stopped on both the
                // success and the exception path, so a binding failure does not leave it showing.
                adapter = new SELBERIOListViewAdapter(this, CatalogueList);
                lvwCategory.Adapter = adapter;
                ScreenUtility.StopLoading();
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
                ScreenUtility.StopLoading();
            }

        }

        /// <summary>
        /// Go to the album page
        /// </summary>
        /// <param name="CatalogueID">Catalogue identifier.</param>
        private void GoToAlbumPage(string CatalogueID)
        {
            Intent Intent = new Intent(this, typeof(AlbumPage));
            // The catalogue id travels JSON-serialized under the "CatalogueID" extra.
            Intent.PutExtra("CatalogueID", JsonConvert.SerializeObject(CatalogueID));
            StartActivity(Intent);
        }

        /// <summary>
        /// Shows the offline mode.
        /// </summary>
        private void ShowOfflineMode()
        {
            try
            {
                // The popup is sized 30dp smaller than the list's current width and height, then
                // shown centered over the page root while the list is hidden.
                var h = lvwCategory.Height - SELBERIOUtility.ConvertDPToPixels(30);
                var w = lvwCategory.Width - SELBERIOUtility.ConvertDPToPixels(30);

                lvwCategory.Visibility = ViewStates.Invisible;
                var rLayoutParent = FindViewById<RelativeLayout>(Resource.Id.categoryPage);

                View view = LayoutInflater.From(this).Inflate(Resource.Layout.OfflineLayout, null);
                vwOffline = new PopupWindow(view, w, h);
                vwOffline.Focusable = false;
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;

                var lblTitle = view.FindViewById<TextView>(Resource.Id.lblEmptyTitle);
                lblTitle.Text = Messages.OfflineMode_Messages[0];
                lblTitle.Gravity = GravityFlags.Center;

                var lblMessage = view.FindViewById<TextView>(Resource.Id.lblEmptyMessage);
                lblMessage.Text = Messages.OfflineMode_Messages[1];
                lblMessage.Gravity = GravityFlags.Center;

                // The icon height is the screen width minus 60dp, capped at 120dp. For example, at
                // density 2 a 720px-wide screen gives 600, which is capped to 240.
                int sizeImage = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                if (sizeImage > SELBERIOUtility.ConvertDPToPixels(120)) {
                    sizeImage = SELBERIOUtility.ConvertDPToPixels(120);
                }
                var imgFontDrawable = new FontIconDrawable(Android.App.Application.Context, '\uF1EB'.ToString(), AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);
                var imgOffline = view.FindViewById<ImageView>(Resource.Id.imgEmptyList);
                imgOffline.LayoutParameters.Height = sizeImage;
                imgOffline.SetImageDrawable(imgFontDrawable);

                var btnRetry = view.FindViewById<Button>(Resource.Id.btnRetry);
                // Zero-size layout params collapse the retry button, so the popup shows only the
                // title, message and icon.
                btnRetry.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwOffline.ShowAtLocation(rLayoutParent, GravityFlags.Center, 0, 0);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
        }

        /// <summary>
        /// Hides the offline mode.
        /// </summary>
        private void HideOfflineMode()
        {
            // Restores the list and then dismisses, disposes and nulls the popup, so repeated
            // calls do nothing further.
            lvwCategory.Visibility = ViewStates.Visible;
            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }

        /// <summary>
        /// Shows the empty list.
        /// </summary>
        private void ShowEmptyList()
        {
            try
            {
                // Reuses the offline layout with the playlist-empty texts and collapses both the
                // image and the retry button, leaving only the two labels.
                var h = lvwCategory.Height - SELBERIOUtility.ConvertDPToPixels(30);
                var w = lvwCategory.Width - SELBERIOUtility.ConvertDPToPixels(30);

                lvwCategory.Visibility = ViewStates.Invisible;
                var rLayoutParent = FindViewById<RelativeLayout>(Resource.Id.categoryPage);

                View view = LayoutInflater.From(this).Inflate(Resource.Layout.OfflineLayout, null);
                vwEmpty = new PopupWindow(view, w, h);
                vwEmpty.Focusable = false;
                vwEmpty.SetBackgroundDrawable(null);
                vwEmpty.OutsideTouchable = false;

                var lblTitle = view.FindViewById<TextView>(Resource.Id.lblEmptyTitle);
                lblTitle.Text = Messages.Playlist_PlaylistEmptyTitle;
                lblTitle.Gravity = GravityFlags.Center;

                var lblMessage = view.FindViewById<TextView>(Resource.Id.lblEmptyMessage);
                lblMessage.Text = Messages.Playlist_PlaylistEmpty;
                lblMessage.Gravity = GravityFlags.Center;

                var imgOffline = view.FindViewById<ImageView>(Resource.Id.imgEmptyList);
                imgOffline.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                var btnRetry = view.FindViewById<Button>(Resource.Id.btnRetry);
                btnRetry.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

                vwEmpty.ShowAtLocation(rLayoutParent, GravityFlags.Center, 0, 0);
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
        }

        /// <summary>
        /// Hides the empty list.
        /// </summary>
        private void HideEmptyList()
        {
            // Same teardown as HideOfflineMode, applied to the empty-list popup.
            lvwCategory.Visibility = ViewStates.Visible;
            if (vwEmpty != null)
            {
                vwEmpty.Dismiss();
                vwEmpty.Dispose();
                vwEmpty = null;
            }
        }

        /// <summary>
        /// Inits the footer_ activity configuration.
        /// </summary>
        private void InitFooter()
        {
            // Same footer rules as BrowsePage: a footer flag plus a current track with a footer
            // view and a stream URL are all required, and any failed check resets FooterLoaded.
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null)
                {
                    if (AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                    {
                        if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                        {

                            viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                            // This activity takes over the shared footer and is registered as the
                            // current playing activity.
                            viewFooter.activity = this;
                            AndroidGlobal.currentPlayingActivity = this;

                            // The first attach uses Add and later calls use Replace; on a locked
                            // device the flag is still set without a transaction.
                            if (!FooterLoaded)
                            {
                                FooterLoaded = true;
                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    Android.Support.V4.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                                    ft.Add(Resource.Id.footerFrame, viewFooter);
                                    ft.Commit();
                                }
                            }
                            else
                            {
                                FooterLoaded = true;
                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    Android.Support.V4.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                                    ft.Replace(Resource.Id.footerFrame, viewFooter);
                                    ft.Commit();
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

        #region local music

        private void HandleMediaEnded(object sender, EventArgs e)
        {
            // With playlist looping on, the footer is re-initialized; otherwise only the icons
            // switch to stopped.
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
            // Alerts the user, resets the icons and dismisses the loading indicator, which may
            // still be showing from LoadData.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }
            ScreenUtility.StopLoading();
        }

        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            // Re-runs InitFooter so a newly prepared track can attach the footer, then syncs the
            // icons with Globals.isAudioPlaying.
            InitFooter();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        private void HandleMediaPlayingState(object sender, EventArgs e)
        {
            // Same sequence for playing-state changes, keeping the footer and icons in step with
            // playback.
            InitFooter();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }
        #endregion
    }
}
