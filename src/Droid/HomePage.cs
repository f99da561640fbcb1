/*
 * Builds a home screen with a row of up to five recent-addition covers, a three-column grid of
 * featured additions, and a shared now-playing footer fragment. Both lists come from globals that
 * are cached for a day. LoadRecentAdditions either reuses the cache or fetches it, and
 * SetRecentAdditions then calls LoadFeaturedAdditions, which sizes the recent row after layout and
 * stops the loading indicator. The load starts from OnCreateOptionsMenu, after OnCreate has set up
 * the toolbars and controls. Media-service events are attached in OnResume and detached in OnStop
 * unless the device is locked, and EventHanlderLoaded keeps them from being attached twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using RestSharp;
using UniversalImageLoader.Core;
using UniversalImageLoader.Core.Assist;

namespace RalreLor.Droid
{
    [Activity(Label = "", Theme = "@style/NMLTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class HomePage : Android.Support.V7.App.AppCompatActivity
    {
        Android.Support.V7.Widget.Toolbar NMLToolBar;
        SELBERIOMenuBar NMLMenuToolBar;
        /// <summary>
        /// RecentList holds at most five items for the cover row; FeaturedList is the ID-sorted
        /// list that the grid adapter shows and that tap lookups search.
        /// </summary>
        List<TrackListModel> RecentList,FeaturedList;
        ImageLoader image_loader;
        View viewRecentAdditions;
        /// <summary>
        /// Action bar height in pixels, read from the theme in InitActionBar; it is the recent
        /// row's first height and a term in the row's later height calculation.
        /// </summary>
        int nActionBarHeight;
        FooterPlayerView viewFooter;
        /// <summary>
        /// Tells InitFooter whether the footer fragment has already been placed, which decides
        /// between an Add and a Replace transaction.
        /// </summary>
        bool FooterLoaded;

        RecyclerView viewFeaturedAdditions;
        RecyclerView.LayoutManager layoutManager;
        FeaturedAdditionsAdapter adapter;

        /// <summary>
        /// True while the four media-service handlers are attached; OnStop clears it only when it
        /// actually detaches them, so a locked-device stop leaves the handlers in place and
        /// OnResume won't add them again.
        /// </summary>
        bool EventHanlderLoaded;

        /// <summary>
        /// Offline popup created by ShowOfflineMode; HideOfflineMode dismisses, disposes and nulls
        /// it so the next offline state builds a fresh one.
        /// </summary>
        PopupWindow vwOffline;

        //OnCreate
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.HomePage);

            // Pushes this page onto the navigation stack that GoBackToPrevious later inspects.
            NavigationUtility.AddNewPage("HomePage");
            ScreenUtility.SetTopOffset();

            InitMenuToolBar();
            // InitActionBar must run before SetupControls, because SetupControls sizes the recent
            // row from nActionBarHeight, which would still be 0 otherwise.
            InitActionBar();
            SetupControls();

            // Each warning or greeting clears its global flag before showing, so it appears only
            // once per time the flag is set.
            SubscriptionWarning();
            WelcomeFreeUser();
        }
        
        // onStart
        protected override void OnStart()
        {
            base.OnStart();

            Globals.LastActiveMenu = Globals.MenuButton.Home;
            Globals.LastViewController = "HomePage";

            // Both values are stored as JSON-serialized strings, so readers must deserialize them.
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject(Globals.LastViewController));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.LastActiveMenu));

            // The menu bar is re-initialized on every start so its state reflects
            // Globals.LastActiveMenu, which was set just above.
            NMLMenuToolBar.InitMenuBar();
            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Android.Resource.Id.Home is the toolbar's up arrow; the base handler still runs
            // afterwards.
            if(item.ItemId == Android.Resource.Id.Home)
            {
                GoBackToPrevious();
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Base is not called, so back leaves the page only when GoBackToPrevious finishes it;
            // otherwise the press does nothing.
            GoBackToPrevious();                        
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The data load is triggered here, each time the options menu is created, which
            // happens after OnCreate has set up the views.
            LoadRecentAdditions();

            return base.OnCreateOptionsMenu(menu);
        }
        

        protected override void OnStop()
        {
            base.OnStop();

            // While the device is locked the handlers stay attached and a lock-screen notification
            // is built instead, using the compat builder on API level 20 and below.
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
                if ((int) Android.OS.Build.VERSION.SdkInt <= 20)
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

            // Attaches the handlers only if a previous OnStop detached them (or on first resume),
            // which avoids duplicate subscriptions and double event handling.
            if (!EventHanlderLoaded)
            {
                App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;
                EventHanlderLoaded = true;
            }

            // The footer is re-bound on every resume, because the shared fragment may have moved
            // to another activity meanwhile.
            InitFooter();
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            try
            {
                // Refreshes the footer's album info and play icon when focus changes; any
                // exception is only logged.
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
        #region Initialization
        void InitMenuToolBar()
        {
            LinearLayout vwMenu = FindViewById<LinearLayout>(Resource.Id.vwMenu);

            NMLMenuToolBar = new SELBERIOMenuBar(this, vwMenu);
            NMLMenuToolBar.InitMenuBar();
        }

        void InitActionBar()
        {
            // Builds the up-arrow glyph; its size is 24 times the truncated density (density 2.0
            // gives 48, density 1.5 truncates to 1 and gives 24), falling back to 48 when density
            // is unknown.
            FontIconDrawable icon = new FontIconDrawable(Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);

            if (ScreenUtility.ScreenDensity > 0)
            {
                icon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                icon.size = 48;
            }
            
            // The styled-attributes array must be recycled after reading; GetDimension returns 0
            // if the attribute is missing.
            TypedArray styledAttributes = this.Theme.ObtainStyledAttributes(new int[]{Resource.Attribute.actionBarSize});
            nActionBarHeight = (int) styledAttributes.GetDimension(0, 0);
            styledAttributes.Recycle();

            NMLToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.appBar);
            // Zeroing the insets and title margins lets the custom title view sit centred with no
            // offset beside the up arrow.
            NMLToolBar.ContentInsetStartWithNavigation = 0;
            NMLToolBar.ContentInsetEndWithActions = 0;
            NMLToolBar.SetTitleMargin(0, 0, 0, 0);
            SetSupportActionBar(NMLToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(icon);
            
            // A custom inflated title view replaces the default title text.
            View vwCustomActionBar = LayoutInflater.From(this).Inflate(Resource.Layout.CustomRecentTitle, null);
            TextView lblTitle = vwCustomActionBar.FindViewById<TextView>(Resource.Id.lblTitle);
            lblTitle.Text = "Featured Additions";

            Android.Support.V7.App.ActionBar.LayoutParams lp = new Android.Support.V7.App.ActionBar.LayoutParams(GravityFlags.Center);
            lp.LeftMargin = 0;
            lp.RightMargin = 0;

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(vwCustomActionBar, lp);
        }


        void SetupControls()
        {
            // Images are cached on disk and in memory and show the same placeholder while loading
            // and on failure.
            DisplayImageOptions options = new DisplayImageOptions.Builder()
                .CacheOnDisk(true)
                .ShowImageOnLoading(Resource.Drawable.nowplayingloading)
                .ShowImageOnFail(Resource.Drawable.nowplayingloading)
                .CacheInMemory(true)
                .Build();

            ImageLoaderConfiguration imgConfig = new ImageLoaderConfiguration.Builder(this)
                .DefaultDisplayImageOptions(options)
                .Build();

            // ImageLoader.Instance is a shared singleton, configured here each time the activity
            // is created.
            image_loader = ImageLoader.Instance;
            image_loader.Init(imgConfig);

            viewRecentAdditions = FindViewById<View>(Resource.Id.vwRecentAdditionsRow);
            // Tapping the recent row opens the full recent-additions page.
            viewRecentAdditions.Click += delegate (object sender , EventArgs e)
            {
                Intent intentRecent = new Intent(this, typeof(RecentAdditionsPage));
                StartActivity(intentRecent);
            };

            // Temporary height; LoadFeaturedAdditions recomputes it after the grid is laid out.
            viewRecentAdditions.LayoutParameters.Height = nActionBarHeight;

            viewFeaturedAdditions = FindViewById<RecyclerView>(Resource.Id.recyclerFeaturedAdditions);
        }
        #endregion
        #region Data Binding

        void LoadRecentAdditions()
        {
            // Cached data is used only if it is non-empty and not yet expired; otherwise it is
            // fetched again.
            if (Globals.RecentAdditionsData != null && Globals.RecentAdditionsData.Count > 0)
            {
                if (Globals.RecentAdditionsDataExpiration > System.DateTime.UtcNow)
                {
                    SetRecentAdditions();
                }
                else
                {
                    GetRecentAdditions();
                }
            }
            else
            {
                GetRecentAdditions();
            }
        }

        void SetRecentAdditions()
        {
            // Each cover slot and the label column are a third of the screen width, for example
            // 360 px on a 1080 px screen.
            int _nWidth = ScreenUtility.ScreenWidth / 3;
            viewRecentAdditions.FindViewById<LinearLayout>(Resource.Id.lblLinear).LayoutParameters.Width = _nWidth;
            viewRecentAdditions.FindViewById<TextView>(Resource.Id.lblRecents).Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Black);

            RecentList = new List<TrackListModel>();

            if (RecentList != null && RecentList.Count > 0)
            {
                RecentList.Clear();
            }

            // The five image slots below read indexes 0 to 4; slots past the end of a shorter
            // RecentAdditionsData are left without an image.
            RecentList = Globals.RecentAdditionsData.Take(5).ToList();

            ImageView image1 = viewRecentAdditions.FindViewById<ImageView>(Resource.Id.imgRecentAdditions0);
            image1.LayoutParameters.Width = _nWidth;
            // Free users get a complete cover URL, while other users get a relative artwork path
            // prefixed with Globals.CENTRAL_REPO.
            if(Globals.IsFreeUser)
            {
                image_loader.DisplayImage(RecentList[0].AlbumCoverLowRes, image1);
            }
            else
            {
                image_loader.DisplayImage(Globals.CENTRAL_REPO + RecentList[0].ArtworkLowRes.Resource, image1);
            }
            
            ImageView image2 = viewRecentAdditions.FindViewById<ImageView>(Resource.Id.imgRecentAdditions1);
            image2.LayoutParameters.Width = _nWidth;
            // The unbraced count check governs the whole inner if/else, so a slot past the end of
            // the list loads nothing; the same pattern repeats for each later slot.
            if (RecentList.Count > 1)
            if (Globals.IsFreeUser)
            {
                image_loader.DisplayImage(RecentList[1].AlbumCoverLowRes, image2);
            }
            else
            {
                image_loader.DisplayImage(Globals.CENTRAL_REPO + RecentList[1].ArtworkLowRes.Resource, image2);
            }

            ImageView image3 = viewRecentAdditions.FindViewById<ImageView>(Resource.Id.imgRecentAdditions2);
            image3.LayoutParameters.Width = _nWidth;
            if (RecentList.Count > 2)
            if (Globals.IsFreeUser)
            {
                image_loader.DisplayImage(RecentList[2].AlbumCoverLowRes, image3);
            }
            else
            {
                image_loader.DisplayImage(Globals.CENTRAL_REPO + RecentList[2].ArtworkLowRes.Resource, image3);
            }

            ImageView image4 = viewRecentAdditions.FindViewById<ImageView>(Resource.Id.imgRecentAdditions3);
            image4.LayoutParameters.Width = _nWidth;
            if (RecentList.Count > 3)
            if (Globals.IsFreeUser)
            {
                image_loader.DisplayImage(RecentList[3].AlbumCoverLowRes, image4);
            }
            else
            {
                image_loader.DisplayImage(Globals.CENTRAL_REPO + RecentList[3].ArtworkLowRes.Resource, image4);
            }

            ImageView image5 = viewRecentAdditions.FindViewById<ImageView>(Resource.Id.imgRecentAdditions4);
            image5.LayoutParameters.Width = _nWidth;
            if (RecentList.Count > 4)
            if (Globals.IsFreeUser)
            {
                image_loader.DisplayImage(RecentList[4].AlbumCoverLowRes, image5);
            }
            else
            {
                image_loader.DisplayImage(Globals.CENTRAL_REPO + RecentList[4].ArtworkLowRes.Resource, image5);
            }            

            // The featured grid is loaded only after the recent row, so both lists finish in one
            // chain that ends by stopping the loading indicator.
            LoadFeaturedAdditions();
        }

        void LoadFeaturedAdditions()
        {
            if (Globals.FeaturedAdditionsData != null && Globals.FeaturedAdditionsData.Count > 0)
            {
                // Refetches when expired and moves the expiry a day ahead right after the call;
                // this also happens when the cache is empty.
                if (Globals.FeaturedAdditionsDataExpiration <= System.DateTime.UtcNow)
                {
                    DataHelper.GetFeaturedAdditionsData();
                    Globals.FeaturedAdditionsDataExpiration = System.DateTime.UtcNow.AddDays(1);
                }
            }
            else
            {
                DataHelper.GetFeaturedAdditionsData();
                Globals.FeaturedAdditionsDataExpiration = System.DateTime.UtcNow.AddDays(1);
            }
            
            FeaturedList = new List<TrackListModel>();

            if (FeaturedList != null && FeaturedList.Count > 0)
            {
                FeaturedList.Clear();
            }

            // Sorts by Id ascending; if Id is a string, the order is textual, so "10" comes before
            // "9".
            FeaturedList = Globals.FeaturedAdditionsData.OrderBy(o => o.Id).ToList();

            if (FeaturedList != null && viewFeaturedAdditions != null)
            {
                // Three-column grid, matching the third-of-width sizing used in the height
                // calculation below.
                layoutManager = new GridLayoutManager(this, 3);
                adapter = new FeaturedAdditionsAdapter(this, FeaturedList);

                viewFeaturedAdditions.SetAdapter(adapter);
                viewFeaturedAdditions.SetLayoutManager(layoutManager);

                // Posted so the calculation runs after the view has been laid out.
                viewFeaturedAdditions.Post(() =>
                {
                    int _nHeight = ScreenUtility.ScreenHeight;
                    // Each grid cell is taken as a third of the screen width plus 35dp.
                    int _nImageWidth = (ScreenUtility.ScreenWidth / 3) + SELBERIOUtility.ConvertDPToPixels(35);
                    bool isShowFooter = false;

                    // The footer test repeats InitFooter's conditions: the flag is set, a track
                    // and its footer view exist, and the stream URL is non-empty.
                    if (Globals.isShowPlayingFooter)
                    {
                        if (AndroidGlobal.CurrentPlayingTrack != null && 
                            AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                        {
                            if(!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                            {
                                isShowFooter = true;
                            }
                            else
                            {
                                isShowFooter = false;
                            }
                            
                        }
                        else
                        {
                            isShowFooter = false;
                        }
                    }
                    else
                    {
                        isShowFooter = false;
                    }

                    if (isShowFooter)
                    {
                        // Subtracts three grid rows, 10dp, the status bar, and two action-bar
                        // heights, or three when the footer is shown. For example, 1080x2340 at
                        // density 3 with a 72 px status bar and a 168 px bar and no footer:
                        // 2340-1395-30-72-336 = 507.
                        _nHeight = _nHeight - (_nImageWidth * 3) - SELBERIOUtility.ConvertDPToPixels(10) - ScreenUtility.StatusBarHeight - nActionBarHeight - nActionBarHeight - nActionBarHeight;
                    }
                    else
                    {
                        _nHeight = _nHeight - (_nImageWidth * 3) - SELBERIOUtility.ConvertDPToPixels(10) - ScreenUtility.StatusBarHeight - nActionBarHeight - nActionBarHeight;
                    }

                    // Clamps the row height between one action bar and one cell width; in the
                    // example, 507 is capped to 465, while a 1920 px screen gives 87, which is
                    // raised to 168.
                    if (_nHeight < nActionBarHeight)
                    {
                        _nHeight = nActionBarHeight;
                    }

                    if(_nHeight >= _nImageWidth)
                    {
                        _nHeight = _nImageWidth;
                    }


                    viewRecentAdditions.LayoutParameters.Height = _nHeight;
                    viewRecentAdditions.Invalidate();
                    viewRecentAdditions.RequestLayout();
                    // The loading indicator is stopped only once sizing is done, so the spinner
                    // covers the layout step.
                    ScreenUtility.StopLoading();
                });

                // A new handler is attached with each new adapter; it finds the tapped catalogue
                // ID in FeaturedList and opens that album.
                adapter.ItemClick += (sender, args) =>
                {
                    string _sCatalogueID = FeaturedList.Where(c => c.Id == args.FACatalogueID).FirstOrDefault().Id;
            
                    GoToAlbumPage(_sCatalogueID);
                };
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }

        void GoBackToPrevious()
        {            
            // Finishes only if a previous page exists and is not the home page (compared
            // case-insensitively through ToLower); otherwise the activity stays open.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()) && NavigationUtility.GetPreviousPage().ToLower() != "homepage")
            {
                NavigationUtility.RemoveLastPage();
                Finish();
            }
        }

        void WelcomeFreeUser()
        {
            // The greeting is shown once, to free users only, and its flag is cleared before the
            // alert appears.
            if(Globals.IsFreeUser && Globals.IsFirstTimeGreeting)
            {
                Globals.IsFirstTimeGreeting = false;
                AlertUtility.WelcomePreview(this);
            }            
        }

        public void SubscriptionWarning()
        {
            if(Globals.SubscriptionAboutToExpireWarning)
            {
                Globals.SubscriptionAboutToExpireWarning = false;
                AlertUtility.ShowWarningView(this);
            }

            if(Globals.StudentStaleWarning)
            {
                Globals.StudentStaleWarning = false;
                AlertUtility.ShowWarningStaleView(this);
            }
        }

        /// <summary>
        /// Fetches recent additions after a network check; the offline popup is hidden first and
        /// only shown again if Globals.NetworkBroken is still set after CheckNetwork.
        /// </summary>
        async void GetRecentAdditions()
        {
            try {
                ScreenUtility.StartLoading (this, "");

                HideOfflineMode();
                SELBERIOUtility.CheckNetwork(this);
                if (!Globals.NetworkBroken)
                {
                    if (Globals.IsFreeUser)
                    {
                        // Free users call the album endpoint with Globals.MaxRecords and page "1",
                        // and the result counts only if the status is OK with a non-empty
                        // trackLists.
                        IRestResponse<Album> response = await AndroidAPI.CallGetAlbum(Globals.MaxRecords.ToString(), "1");
                        // Results are applied inside RunOnUiThread because they update views and
                        // go on into SetRecentAdditions.
                        RunOnUiThread(() =>
                        {
                            if (response.StatusCode == System.Net.HttpStatusCode.OK && response.Data != null &&
                        response.Data.trackLists != null && response.Data.trackLists.Count > 0)
                            {
                                Globals.RecentAdditionsData = response.Data.trackLists;
                                Globals.RecentAdditionsDataExpiration = System.DateTime.UtcNow.AddDays(1);
                                SetRecentAdditions();
                            }
                            else
                            {
                                // On failure the recent row is hidden, but the featured grid is
                                // still loaded.
                                viewRecentAdditions.Visibility = ViewStates.Invisible;
                                LoadFeaturedAdditions();
                                ScreenUtility.StopLoading();
                            }
                        });
                    }
                    else
                    {
                        // Other users call the recent-additions endpoint, and any OK status is
                        // accepted.
                        IRestResponse<List<AlbumListModel>> response = await AndroidAPI.CallGetRecentAdditions(Globals.MaxRecords_Recent.ToString(), "1");

                        RunOnUiThread(() =>
                        {
                            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                List<AlbumListModel> listRecentAdditionsResult = response.Data;

                                // Maps each album to a TrackListModel, with CatalogueID becoming
                                // Id and UpdatedDate becoming ReleaseDate.
                                Globals.RecentAdditionsData = listRecentAdditionsResult
                                .Select(item => new TrackListModel
                                {
                                    Id = item.CatalogueID,
                                    Artwork = item.ArtWork,
                                    ArtworkLowRes = item.ArtWorkLowRes,
                                    Category = item.Category,
                                    Title = item.CatalogueName,
                                    label = item.label,
                                    ReleaseDate = item.UpdatedDate
                                }).ToList();

                                Globals.RecentAdditionsDataExpiration = System.DateTime.UtcNow.AddDays(1);
                                SetRecentAdditions();
                            }
                            else
                            {
                                viewRecentAdditions.Visibility = ViewStates.Invisible;
                                LoadFeaturedAdditions();
                                ScreenUtility.StopLoading();
                            }
                        });
                    }                    
                }
                else
                {
                    // Offline: the spinner is stopped and the offline popup replaces both lists.
                    ScreenUtility.StopLoading(); 
                    ShowOfflineMode();
                }
            } 
            catch(Exception ex)
            {
                // Exceptions raised in this method, including those after the await, stop the
                // spinner and are only logged.
                ScreenUtility.StopLoading ();
                System.Console.WriteLine (ex.Message);
            }
        }

        void GoToAlbumPage(string CatalogueID)
        {
            Intent intent = new Intent(this, typeof(AlbumPage));
            // The catalogue ID is sent as a JSON string, so the album page must deserialize it.
            intent.PutExtra("CatalogueID", JsonConvert.SerializeObject(CatalogueID));
            StartActivity(intent);
        }

        void ShowOfflineMode()
        {
            try
            {
                // The popup is 30dp smaller than the grid's current size in each dimension,
                // measured before the grid is hidden.
                int _nHeight = viewFeaturedAdditions.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int _nWidth = viewFeaturedAdditions.Width - SELBERIOUtility.ConvertDPToPixels(30);

                viewRecentAdditions.Visibility = ViewStates.Invisible;
                viewFeaturedAdditions.Visibility = ViewStates.Invisible;

                var vwMain = FindViewById<RelativeLayout>(Resource.Id.main_content);

                View viewOffline = LayoutInflater.From(this).Inflate(Resource.Layout.ViewOffline, null);

                vwOffline = new PopupWindow(viewOffline, _nWidth, _nHeight);
                vwOffline.Focusable = false;
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;

                var lblOffline = viewOffline.FindViewById<TextView>(Resource.Id.lblOffline);
                lblOffline.Text = Messages.OfflineMode_Messages[0];
                lblOffline.Gravity = GravityFlags.Center;

                var lblOfflineMore = viewOffline.FindViewById<TextView>(Resource.Id.lblOfflineMore);
                lblOfflineMore.Text = Messages.OfflineMode_Messages[1];
                lblOfflineMore.Gravity = GravityFlags.Center;

                // The offline icon height is the screen width minus 60dp, capped at 120dp; at
                // density 3 on a 1080 px screen, 900 is capped to 360.
                int _nMaxWidth = (ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60));
                if (_nMaxWidth > SELBERIOUtility.ConvertDPToPixels(120))
                {
                    _nMaxWidth = SELBERIOUtility.ConvertDPToPixels(120);
                }

                FontIconDrawable icon = new FontIconDrawable(Application.Context, '\uF1EB'.ToString(), AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);
                var imgOffline = viewOffline.FindViewById<ImageView>(Resource.Id.imgOffline);
                imgOffline.LayoutParameters.Height = _nMaxWidth;
                imgOffline.SetImageDrawable(icon);

                var btnRetry = viewOffline.FindViewById<Button>(Resource.Id.btnRetry);
                // The retry button is collapsed to zero size, so it takes no space.
                btnRetry.LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                
                // The popup is centred over the main content; it is neither focusable nor
                // touchable outside.
                vwOffline.ShowAtLocation(vwMain, GravityFlags.Center, 0, 0);
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        void HideOfflineMode()
        {
            // Both lists are made visible again and any open popup is dismissed, disposed and
            // released.
            viewRecentAdditions.Visibility = ViewStates.Visible;
            viewFeaturedAdditions.Visibility = ViewStates.Visible;

            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }
        #endregion
        #region Event Delegates

        void InitFooter()
        {
            // The footer is bound only when the flag is set, a current track with a footer view
            // exists, and its stream URL is non-empty; otherwise FooterLoaded is reset.
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if(!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        // The shared footer and the global current activity are pointed at this
                        // page, so footer callbacks reach it.
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;

                        if (!FooterLoaded)
                        {
                            FooterLoaded = true;

                            // The fragment transaction is skipped while the device is locked, but
                            // FooterLoaded is still set, so the next call uses Replace.
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var trans = this.SupportFragmentManager.BeginTransaction();
                                trans.Add(Resource.Id.footer_player, viewFooter);

                                trans.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;

                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var trans = this.SupportFragmentManager.BeginTransaction();
                                // After the first load, Replace re-seats the shared fragment in
                                // this page's footer container.
                                trans.Replace(Resource.Id.footer_player, viewFooter);

                                trans.Commit();
                            }
                        }
                    }
                    else
                    {
                        FooterLoaded = false;
                        return;
                    }
                }
                else
                {
                    FooterLoaded = false;
                    return;
                }
            }
            else
            {
                FooterLoaded = false;
                return;
            }
        }
        #endregion
        #region Events

        private void HandleMediaEnded(object sender, System.EventArgs e)
        {
            // use playlist loop settings

            if (Globals.isPlayListLoop)
            {
                // set the next track info when player ended current track
                InitFooter();
            }
            else
            {
                // Without playlist looping, the footer just switches to its stopped icon when a
                // track ends.
                if (viewFooter != null)
                {
                    viewFooter.SetPlayIcons(false);
                }
            }
        }

        private void HandleErrorCatched(object sender, System.EventArgs e)
        {
            // A playback error shows a general failure alert, resets the play icon and clears any
            // spinner.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
            if(viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }
            ScreenUtility.StopLoading();
        }

        private void HandleMediaPrepared(object sender, System.EventArgs e)
        {
            // Re-binds the footer for the newly prepared track, then syncs the icon with
            // Globals.isAudioPlaying.
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        private void HandleMediaPlayingState(object sender, System.EventArgs e)
        {
            // Same refresh as HandleMediaPrepared, run whenever the service reports a play-state
            // change.
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        #endregion
    }
}
