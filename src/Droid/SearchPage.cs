/*
 * Runs a search screen: the user types a query, the server's hints for each change of text are
 * offered as suggestions, and a submitted query is fetched page by page into a list whose rows
 * open an album page. A query can also arrive in the launching intent; OnStart runs it once, after
 * OnCreate has built the search box. Paging state is shared by the submit handler, PrepareData,
 * LoadResults and the scroll handler: IsNew picks replace or append, and LastShown stops further
 * page requests. The activity also keeps the shared footer player fragment in place and listens to
 * the media service's events between OnResume and OnStop.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Graphics.Drawables;
using Newtonsoft.Json;
using RestSharp;
using Android.Graphics;
using System.Net;
using UniversalImageLoader;
using UniversalImageLoader.Core;
using UniversalImageLoader.Cache.Disc.Naming;
using UniversalImageLoader.Core.Assist;
using Android.Util;
using Android.Support.V4.App;
using Android.Support.Design.Widget;

namespace RalreLor.Droid
{
    /// <summary>
    /// Portrait-only activity with an empty label; the toolbar's custom search view takes the title
    /// area instead.
    /// </summary>
    [Activity(Label = "", Theme = "@style/SELBERIOTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SearchPage : AppCompatActivity
    {
        /// <summary>
        /// Set as the support action bar in InitActionBar, so its Home item is the back arrow.
        /// </summary>
        private Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        /// <summary>
        /// Rebuilt on every OnStart as well as at creation.
        /// </summary>
        private SELBERIOMenuBar SELBERIOMenuToolBar;
        /// <summary>
        /// The current query, from the intent extra or the last submit; next-page loads reuse it.
        /// </summary>
        public string SearchBarText { get; set; }
        private ImageLoader image_loader;
        /// <summary>
        /// Page number, starting at 1, sent to the search call; the scroll handler adds one and a
        /// new search resets it to 1.
        /// </summary>
        protected int CurrentPageNo = 1;
        protected int PerPage = Globals.PerPage_Search;
        private ListView ListViewContainer;
        /// <summary>
        /// Backs the list adapter; item clicks index it by position, so it must match what the
        /// adapter shows.
        /// </summary>
        private List<TrackListModel> SearchRersult;
        private LinearLayout vwSearchIntro;
        private LinearLayout vwEmpty;
        private LinearLayout vwOffline;
        /// <summary>
        /// True makes LoadResults replace the list instead of appending; LoadResults sets it back
        /// to false at its end.
        /// </summary>
        private bool IsNew = false;
        /// <summary>
        /// Page count reported by the server; set to 0 when there are no results or the call fails.
        /// </summary>
        private int TotalPage;
        /// <summary>
        /// While true, reaching the bottom of the list requests no further page.
        /// </summary>
        private bool LastShown;
        /// <summary>
        /// First visible row, recorded when scrolling stops and restored after a later page resets
        /// the adapter.
        /// </summary>
        private int FirstPositionShown;

        /// <summary>
        /// Set only when the intent carried a query; OnStart clears it so returning to this screen
        /// does not search again.
        /// </summary>
        private bool IsFromLoad = false;

        private Android.Support.V7.Widget.SearchView vwSearch;
        /// <summary>
        /// Last hint list received; suggestion rows are built from it in order, so a row position
        /// indexes it directly.
        /// </summary>
        private List<string> SearchHints;
        private RelativeLayout vwRoot;

        private FooterPlayerView viewFooter;
        /// <summary>
        /// Whether the footer fragment has been added, choosing between Add and Replace in
        /// InitFooter.
        /// </summary>
        private bool FooterLoaded = false;
        /// <summary>
        /// Keeps OnResume from subscribing the media handlers a second time while they are still
        /// attached.
        /// </summary>
        private bool EventHanlderLoaded = false;

        /// <summary>
        /// The layout must be set before any FindViewById, and InitActionBar must create vwSearch
        /// before OnStart calls SetQuery on it.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.searchpage);

            // Records this screen in the navigation stack that GoBackToPrevious reads.
            NavigationUtility.AddNewPage("SearchPage");

            GetExtraValues();
            InitMenuToolBar();
            InitActionBar();
            SetupControls();
            ShowIntro();

        }

        /// <summary>
        /// Runs after OnCreate and again each time the screen returns to view, refreshing the saved
        /// last screen and menu.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            Globals.LastActiveMenu = Globals.MenuButton.Search;
            Globals.LastViewController = "SearchPage";
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("SearchPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Search));

            // Only the first start after a launch with a query runs it; the state reset matches
            // the one in the submit handler.
            if (!string.IsNullOrEmpty(SearchBarText) && IsFromLoad)
            {
                AndroidUserDefaultSetting.SetUserDefault("SearchBarText", JsonConvert.SerializeObject(SearchBarText));

                IsNew = true;
                IsFromLoad = false;
                LastShown = false;
                CurrentPageNo = 1;
                TotalPage = 0;
                PerPage = Globals.PerPage_Search;
                HideIntro();
                // Passing false fills the box without submitting, so QueryTextSubmit does not run
                // a second search.
                vwSearch.SetQuery(SearchBarText, false);
                PrepareData(SearchBarText);

            }

            // Moves focus to the root layout, away from the search field.
            if (vwRoot != null)
            {
                vwRoot.RequestFocus();
            }

            SELBERIOMenuToolBar.InitMenuBar();
            // Also called from OnResume, so on a normal start the second call takes the Replace
            // path.
            InitFooter();

        }

        #region "Event Handlers"

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the back arrow set up in InitActionBar.
                case Android.Resource.Id.Home:
                    GoBackToPrevious();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Does not call the base method, so back always goes through the navigation stack.
        /// </summary>
        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }

        /// <summary>
        /// Unlocked: detach the media handlers and clear the flag so OnResume attaches them again.
        /// Locked: handlers stay attached and a lock screen notification is built instead.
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
                // KitkatWatch is API 20; that level and lower use the compat notification builder.
                if (Android.OS.Build.VERSION.SdkInt <= Android.OS.BuildVersionCodes.KitkatWatch)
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

            // The flag keeps OnResume from adding the handlers twice, since OnStop leaves them
            // attached when the device is locked.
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

        /// <summary>
        /// Refreshes the footer's track info and play icons when the window gains or loses focus;
        /// any failure is only written to the console.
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
            catch (Exception ex) { Console.WriteLine(ex.Message); }
        }
        #endregion


        /// <summary>
        /// Pops this page and finishes only when the previous page is another screen, compared
        /// without regard to case. Example: previous "AlbumPage" pops and finishes; previous
        /// "SearchPage" or none goes home.
        /// </summary>
        private void GoBackToPrevious()
        {
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "searchpage")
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

        /// <summary>
        /// A non-empty extra marks the activity for an automatic search in OnStart.
        /// </summary>
        private void GetExtraValues()
        {
            SearchBarText = Intent.GetStringExtra("SearchBarText");

            if (!string.IsNullOrEmpty(SearchBarText))
            {
                IsFromLoad = true;
            }
        }

        private void InitMenuToolBar()
        {

            LinearLayout vwRoot_MenuContainer = FindViewById<LinearLayout>(Resource.Id.vwRoot_MenuContainer);
            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, vwRoot_MenuContainer);
            SELBERIOMenuToolBar.InitMenuBar();
        }

        /// <summary>
        /// Builds the back arrow, fits the toolbar edge to edge and puts a styled SearchView in the
        /// action bar as its custom view.
        /// </summary>
        private void InitActionBar()
        {

            var iconBackArrow = new FontIconDrawable(Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);

            // The density is cast to int before scaling, so 3.0 gives 72 and 2.625 gives 48; 0 or
            // less falls back to 48.
            if (ScreenUtility.ScreenDensity > 0)
            {
                iconBackArrow.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                iconBackArrow.size = 48;
            }

            // Padding, insets and title margins are zeroed so the custom search view can fill the
            // bar.
            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.vw_toolbar);
            SELBERIOToolBar.SetPadding(0, 0, 0, 0);
            SELBERIOToolBar.SetContentInsetsAbsolute(0, 0);
            SELBERIOToolBar.ContentInsetStartWithNavigation = 0;
            SELBERIOToolBar.ContentInsetEndWithActions = 0;
            SELBERIOToolBar.SetTitleMargin(0, 0, 0, 0);

            SetSupportActionBar(SELBERIOToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(iconBackArrow);

            //Search Bar Appearance
            View vwLayout;
            LayoutInflater inflater;

            inflater = (LayoutInflater)this.GetSystemService(Context.LayoutInflaterService);
            // Inflated with no parent; SetCustomView below attaches it with its own layout params.
            vwLayout = inflater.Inflate(Resource.Layout.vw_search, null);


            vwSearch = vwLayout.FindViewById<Android.Support.V7.Widget.SearchView>(Resource.Id.searchView);
            vwSearch.QueryHint = "Search";
            // Text changes fetch hints, submit runs the search, and suggestion taps submit the
            // tapped hint.
            vwSearch.QueryTextChange += VwSearch_QueryTextChange;
            vwSearch.QueryTextSubmit += VwSearch_QueryTextSubmit;
            vwSearch.SuggestionClick += VwSearch_SuggestionClick;
            vwSearch.ClearFocus();

            // Restyles the SearchView's own child views: no plate margins, a transparent submit
            // area, and tinted search and close icons.
            var vwSearchPlate = vwSearch.FindViewById<View>(Resource.Id.search_plate);
            var vwSearchPlateLP = vwSearchPlate.LayoutParameters as ViewGroup.MarginLayoutParams;
            vwSearchPlateLP.SetMargins(0, 0, 0, 0);
            vwSearch.FindViewById<View>(Resource.Id.submit_area).SetBackgroundColor(Color.Transparent);

            var vwSearchMagIcon = vwSearch.FindViewById<ImageView>(Resource.Id.search_mag_icon);
            vwSearchMagIcon.SetColorFilter(AndroidColors.SELBERIOColorLightBlue);
            var vwSearchMagIconLP = vwSearchMagIcon.LayoutParameters as ViewGroup.MarginLayoutParams;
            vwSearchMagIconLP.SetMargins(0, 0, 0, 0);


            var vwSearchCloseIcon = vwSearch.FindViewById<ImageView>(Resource.Id.search_close_btn);
            vwSearchCloseIcon.SetColorFilter(AndroidColors.SELBERIOColorLightBlue);
            var vwSearchCloseIconLP = vwSearchMagIcon.LayoutParameters as ViewGroup.MarginLayoutParams;
            vwSearchCloseIconLP.SetMargins(0, 0, 0, 0);
            // Clearing the box also drops the stored query and hides the empty message.
            vwSearchCloseIcon.Click += VwSearchCloseIcon_Click;

            // Get the height of actionbar
            int actionBarHeight = 0;

            // Reads the theme's actionBarSize in pixels; Recycle releases the TypedArray once the
            // value is read.
            TypedArray styledAttributes = Theme.ObtainStyledAttributes(new int[] { Resource.Attribute.actionBarSize });
            actionBarHeight = (int)styledAttributes.GetDimension(0, 0);
            styledAttributes.Recycle();

            // The search view spans the screen width minus one bar height, right-aligned, leaving
            // room for the back arrow. Example: 1080 px width, 168 px bar gives 912 px.
            Android.Support.V7.App.ActionBar.LayoutParams lp = new Android.Support.V7.App.ActionBar.LayoutParams(
                Application.Context.Resources.DisplayMetrics.WidthPixels - actionBarHeight,
                actionBarHeight,
                (int)GravityFlags.Right);

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            var vwSearchLP = lp as ViewGroup.MarginLayoutParams;
            vwSearchLP.SetMargins(0, 0, 0, 0);
            SupportActionBar.SetCustomView(vwLayout, lp);

        }

        /// <summary>
        /// Initializes the shared image loader, wires list scrolling and item clicks, and finds the
        /// root layout used for focus in OnStart.
        /// </summary>
        private void SetupControls()
        {

            image_loader = ImageLoader.Instance;
            image_loader.Init(ImageLoaderConfiguration.CreateDefault(BaseContext));

            ListViewContainer = FindViewById<ListView>(Resource.Id.SearchResultsListView);
            ListViewContainer.ScrollStateChanged += ListViewContainer_ScrollStateChanged;
            // Each row opens the album page for the Id of the item at the same position in
            // SearchRersult.
            ListViewContainer.ItemClick += (sender, args) =>
            {
                var item = SearchRersult[args.Position];
                //To Playback Page
                GoToAlbumPage(item.Id);
            };

            vwRoot = FindViewById<RelativeLayout>(Resource.Id.root);

        }

        /// <summary>
        /// Empties the box without submitting; the current results stay in the list.
        /// </summary>
        private void VwSearchCloseIcon_Click(object sender, EventArgs e)
        {

            vwSearch.SetQuery("", false);
            HideEmptyMessage();

            AndroidUserDefaultSetting.RemoveUserDefault("SearchBarText");
        }

        /// <summary>
        /// Every change of text, including clearing, starts a hint request.
        /// </summary>
        private void VwSearch_QueryTextChange(object sender, Android.Support.V7.Widget.SearchView.QueryTextChangeEventArgs e)
        {
            ShowSearchHints(e.NewText);
        }

        /// <summary>
        /// Fire-and-forget async: after the network check, it awaits the hint call for the
        /// "catalogue" scope and then updates the suggestions on the UI thread.
        /// </summary>
        private async void ShowSearchHints(string keyword)
        {
            SELBERIOUtility.CheckNetwork(this);

            if (!Globals.NetworkBroken)
            {
                var keywordHintResponse = await AndroidAPI.CallSearchHint(keyword, "catalogue");

                RunOnUiThread(() =>
                {
                    // Only an OK response with content replaces the suggestions; otherwise the
                    // previous ones stay.
                    if (keywordHintResponse.StatusCode == HttpStatusCode.OK)
                    {
                        if (keywordHintResponse.Content != null)
                        {
                            SearchHints = JsonConvert.DeserializeObject<List<string>>(keywordHintResponse.Content);

                            // The suggestions list under the search box shows one row per hint.
                            var cursor = new Android.Database.MatrixCursor(new string[] { "_id", "hint" });
                            for (int i = 0; i < SearchHints.Count; i++)
                            {
                                cursor.AddRow(new Java.Lang.Object[] { i.ToString(), SearchHints[i] });
                            }
                            vwSearch.SuggestionsAdapter = new Android.Support.V4.Widget.SimpleCursorAdapter(this, Android.Resource.Layout.SimpleListItem1, cursor, new string[] { "hint" }, new int[] { Android.Resource.Id.Text1 }, 0);
                        }
                    }

                });


            }
        }

        /// <summary>
        /// SetQuery with submit true raises QueryTextSubmit, which runs the search.
        /// </summary>
        private void VwSearch_SuggestionClick(object sender, Android.Support.V7.Widget.SearchView.SuggestionClickEventArgs e)
        {
            // A tapped hint is put in the box and searched for, as a submitted query is.
            vwSearch.SetQuery(SearchHints[e.Position], true);
        }

        /// <summary>
        /// Paging state is reset before PrepareData because PrepareData reads CurrentPageNo and
        /// PerPage for the request.
        /// </summary>
        private void VwSearch_QueryTextSubmit(object sender, Android.Support.V7.Widget.SearchView.QueryTextSubmitEventArgs e)
        {
            IsNew = true;
            LastShown = false;
            CurrentPageNo = 1;
            TotalPage = 0;
            PerPage = Globals.PerPage_Search;
            HideIntro();
            SearchBarText = e.NewText;
            PrepareData(SearchBarText);

            // An empty submit still calls PrepareData, but only a non-empty query is saved.
            if (!string.IsNullOrEmpty(SearchBarText))
            {
                AndroidUserDefaultSetting.SetUserDefault("SearchBarText", JsonConvert.SerializeObject(SearchBarText));
            }

            // Takes focus off the box after a search.
            vwSearch.ClearFocus();
        }

        /// <summary>
        /// Fire-and-forget async: clears the empty and offline views, restarts the loading
        /// indicator, then either fetches one page or shows the offline view.
        /// </summary>
        private async void PrepareData(string keyword)
        {
            HideEmptyMessage();
            // Stops any indicator still running from an earlier request before starting a new one.
            ScreenUtility.StopLoading();
            HideOfflineMode();

            ScreenUtility.StartLoading(this, "Loading Search Results...");

            SELBERIOUtility.CheckNetwork(this);

            if (!Globals.NetworkBroken)
            {
                var APIResponse = await AndroidAPI.CallSearch(PerPage.ToString(), CurrentPageNo.ToString(), keyword.Trim());

                // The API result is applied on the UI thread, and the indicator stops once the
                // list is updated.
                RunOnUiThread(() =>
                {
                    LoadResults(APIResponse);
                    ScreenUtility.StopLoading();

                    // Recomputes LastShown after LoadResults. Example: page 2 of 5 leaves it false
                    // so scrolling loads page 3; page 5 of 5, or any page against a total of 0,
                    // sets it true.
                    if (Convert.ToInt16(CurrentPageNo.ToString()) < TotalPage)
                    {
                        LastShown = false;
                    }
                    else
                    {
                        LastShown = true;
                    }
                });

            }
            else
            {
                ScreenUtility.StopLoading();
                ShowOfflineMode();
            }
        }

        /// <summary>
        /// Updates the list from one search response: replace on a new search, append on a later
        /// page, or clear and set the totals to zero on an empty or failed response.
        /// </summary>
        private void LoadResults(IRestResponse<Album> response)
        {

            HttpStatusCode statusCodeResult = response.StatusCode;
            if (statusCodeResult == HttpStatusCode.OK)
            {
                if (response.Data != null && response.Data.trackLists != null)
                {
                    if (response.Data.trackLists.Count > 0)
                    {
                        TotalPage = response.Data.totalPages;

                        // On a new search the list is first cleared with a null adapter, then
                        // filled from this response's list.
                        if (IsNew)
                        {
                            //Android Clean the list (as this was a fresh new search)
                            ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, null);

                            //Android set Results
                            SearchRersult = response.Data.trackLists;
                            ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, SearchRersult);

                        }
                        else
                        {
                            // Pages past the server's total are not appended and stop further
                            // loading.
                            if (CurrentPageNo <= response.Data.totalPages)
                            {
                                foreach (var i in response.Data.trackLists)
                                {
                                    SearchRersult.Add(i);
                                }

                                ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, SearchRersult);
                            }
                            else
                            {
                                LastShown = true;
                            }

                        }

                        // Later pages scroll back to the row recorded by the scroll handler,
                        // because a new adapter was just set. FirstPositionShown starts at 0, so
                        // the check passes once it has been recorded.
                        if (CurrentPageNo != 1)
                        {
                            if (FirstPositionShown > -1)
                            {
                                ListViewContainer.SetSelection(FirstPositionShown);
                            }

                        }
                    }
                    else
                    {
                        TotalPage = 0;
                        ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, null);
                        LastShown = true;

                        ShowEmptyMessage();
                    }
                }
                else
                {
                    TotalPage = 0;
                    ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, null);
                    LastShown = true;

                    ShowEmptyMessage();
                }
            }
            else if (statusCodeResult == HttpStatusCode.Unauthorized)
            {
                this.TotalPage = 0;
                LastShown = true;

                if (!Globals.IsFreeUser)
                {
                    //session ended. need to relogin
                    NavigationUtility.GoBackToMainActivity();
                }
                else
                {
                    ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, null);
                }
            }
            else
            {
                ListViewContainer.Adapter = new SELBERIOListViewAdapter(this, null);
                TotalPage = 0;
                LastShown = true;
            }

            // Runs on every path, so only the first response after a reset replaces the list.
            IsNew = false;
        }

        /// <summary>
        /// When scrolling stops with the last row in view and more pages remain, it asks for the
        /// next page. Example: 20 rows with row 19 visible requests page 2.
        /// </summary>
        private void ListViewContainer_ScrollStateChanged(object sender, AbsListView.ScrollStateChangedEventArgs e)
        {
            if (e.ScrollState == Android.Widget.ScrollState.Idle)
            {
                int LastItemPosition = ListViewContainer.LastVisiblePosition;
                int ItemCount = ListViewContainer.Adapter.Count;

                // Recorded on every idle, so LoadResults can restore the position after appending.
                FirstPositionShown = ListViewContainer.FirstVisiblePosition;

                if (!LastShown)
                {
                    if ((LastItemPosition) == ItemCount - 1)
                    {
                        CurrentPageNo = CurrentPageNo + 1;

                        IsNew = false;
                        PrepareData(SearchBarText);
                    }
                }


            }
        }

        /// <summary>
        /// The id is stored as a JSON string, quotes included, so the album page must deserialize
        /// the extra.
        /// </summary>
        private void GoToAlbumPage(string CatalogueID)
        {
            Intent objIntent = new Intent(this, typeof(AlbumPage));
            objIntent.PutExtra("CatalogueID", JsonConvert.SerializeObject(CatalogueID));
            StartActivity(objIntent);

        }


        /// <summary>
        /// Builds the empty-result text: the first message line stands alone and every later line
        /// gets a "• " bullet, each ending in a newline. Example: ["No results", "Check spelling"]
        /// gives "No results\n• Check spelling\n".
        /// </summary>
        private void ShowEmptyMessage()
        {

            List<EmptyMessageModel> EmptyMessage = new List<EmptyMessageModel>();

            bool isFirst = true;
            string MessageString = "";
            foreach (var item in Messages.Search_EmptyResultDescription)
            {
                var mListItem = new EmptyMessageModel();
                if (isFirst)
                {
                    mListItem.DisplayAsList = false;
                    mListItem.EmptyMessage = item;

                    isFirst = false;
                    MessageString = MessageString + item + System.Environment.NewLine;
                }
                else
                {
                    mListItem.DisplayAsList = true;
                    mListItem.EmptyMessage = item;

                    isFirst = false;
                    MessageString = MessageString + "• " + item + System.Environment.NewLine;
                }
                if (mListItem != null)
                {
                    EmptyMessage.Add(mListItem);
                }
            }

            // Looked up on first use and kept for later calls.
            if (vwEmpty == null)
            {
                vwEmpty = FindViewById<LinearLayout>(Resource.Id.vwEmpty);
            }
            vwEmpty.Visibility = ViewStates.Visible;

            //Android set text
            TextView vwEmptyTitle = vwEmpty.FindViewById<TextView>(Resource.Id.txtEmptyTitle);
            vwEmptyTitle.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
            vwEmptyTitle.Text = Messages.Search_EmptyResultTitle;

            TextView vwEmptyMessage = vwEmpty.FindViewById<TextView>(Resource.Id.txtEmptyMessage);
            vwEmptyMessage.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            vwEmptyMessage.Text = MessageString;

        }

        /// <summary>
        /// Fades out only when shown; before the first empty result vwEmpty is still null and
        /// nothing happens.
        /// </summary>
        private void HideEmptyMessage()
        {
            if (vwEmpty != null)
            {
                if (vwEmpty.Visibility == ViewStates.Visible)
                {
                    AnimationUtility.ViewFadeOut(this, vwEmpty, null);
                }
            }

        }

        /// <summary>
        /// Only sets fonts and text; the intro's visibility comes from the layout until HideIntro
        /// sets it Gone, and nothing in this class shows it again.
        /// </summary>
        private void ShowIntro()
        {
            if (vwSearchIntro == null)
            {
                vwSearchIntro = FindViewById<LinearLayout>(Resource.Id.vwSearchIntro);
            }

            //Android set text
            TextView vwIntroTitle = vwSearchIntro.FindViewById<TextView>(Resource.Id.txtSearchIntroTitle);
            vwIntroTitle.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
            vwIntroTitle.Text = Messages.Search_IntroTitle;

            TextView vwIntroText = vwSearchIntro.FindViewById<TextView>(Resource.Id.txtSearchIntroMessage);
            vwIntroText.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            vwIntroText.Text = Messages.Search_IntroDescription;

        }

        private void HideIntro()
        {
            if (vwSearchIntro != null)
            {
                vwSearchIntro.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Shows the offline panel with a wifi-style icon and the first two offline messages; any
        /// failure is only written to the console.
        /// </summary>
        private void ShowOfflineMode()
        {
            try
            {
                if (vwOffline == null)
                {
                    vwOffline = FindViewById<LinearLayout>(Resource.Id.vwOffline);
                }
                vwOffline.Visibility = ViewStates.Visible;

                // Image height is the screen width minus 60 dp, capped at 120 dp. Example: if 60
                // dp is 180 px and 120 dp is 360 px, a 1080 px screen gives 900, capped to 360.
                var offlineHeight = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                if (offlineHeight > SELBERIOUtility.ConvertDPToPixels(120))
                {
                    offlineHeight = SELBERIOUtility.ConvertDPToPixels(120);
                }

                var iconSize = 80;
                var iconOffline = new FontIconDrawable(Application.Context, '\uF1EB'.ToString(), AndroidColors.DisabledMenu, iconSize, SELBERIOFontWeight.Bold);
                ImageView vwOfflineImage = vwOffline.FindViewById<ImageView>(Resource.Id.imgOffline);
                vwOfflineImage.LayoutParameters.Height = offlineHeight;
                vwOfflineImage.SetImageDrawable(iconOffline);

                TextView vwTitle = vwOffline.FindViewById<TextView>(Resource.Id.txtOfflineTitle);
                vwTitle.Text = Messages.OfflineMode_Messages[0];
                vwTitle.Gravity = GravityFlags.Center;

                TextView vwMessage = vwOffline.FindViewById<TextView>(Resource.Id.txtOfflineMessage);
                vwMessage.Text = Messages.OfflineMode_Messages[1];
                vwMessage.Gravity = GravityFlags.Center;


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        private void HideOfflineMode()
        {
            if (vwOffline != null)
            {
                vwOffline.Visibility = ViewStates.Gone;
            }
        }




        #region "Footer Player"

        /// <summary>
        /// Attaches the shared footer fragment only when the footer is enabled and a track with a
        /// footer view and a stream URL exists; any missing piece leaves FooterLoaded false.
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
                            viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                            // The shared fragment and the global current activity now point to
                            // this screen.
                            viewFooter.activity = this;
                            AndroidGlobal.currentPlayingActivity = this;

                            // The first time the footer is added to the container; after that it
                            // is replaced. While locked the transaction is skipped but the flag is
                            // still set.
                            if (!FooterLoaded)
                            {
                                FooterLoaded = true;

                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    Android.Support.V4.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                                    ft.Add(Resource.Id.footerPlayerContainer, viewFooter);
                                    ft.Commit();
                                }
                            }
                            else
                            {
                                FooterLoaded = true;

                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    Android.Support.V4.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                                    ft.Replace(Resource.Id.footerPlayerContainer, viewFooter);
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

        /// <summary>
        /// With playlist looping on, the footer is rebuilt for the next track; otherwise its play
        /// icons only switch to stopped.
        /// </summary>
        private void HandleMediaEnded(object sender, EventArgs e)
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
        /// Alerts the user, shows the stopped icons and stops the shared loading indicator, which
        /// also ends any search spinner.
        /// </summary>
        private void HandleErrorCatched(object sender, EventArgs e)
        {
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }

            ScreenUtility.StopLoading();
        }

        /// <summary>
        /// Prepared and playing-state events both rebuild the footer and then sync its icons with
        /// Globals.isAudioPlaying.
        /// </summary>
        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            InitFooter();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        private void HandleMediaPlayingState(object sender, EventArgs e)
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
