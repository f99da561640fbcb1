/*
 * Shows the regions of one continent as a two-column grid of tappable tiles on an Android screen.
 * The continent arrives as a JSON intent extra, and the regions come from an API request run once
 * the options menu is created. Each region is turned into a CategoryModel, and tapping a tile
 * opens CategoryPage with that model. The screen also hosts the shared now-playing footer
 * fragment. It attaches the media-service handlers on resume and detaches them on stop unless the
 * device is locked, and it saves the last-viewed screen to user defaults on each start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V4;
using Android.Graphics;
using Square.Picasso;
using Android.Util;
using Android.Support.V4.View;
using Android.Views.Animations;
using Java.Lang;
using Newtonsoft.Json;
using System.Dynamic;
using RestSharp;
using UniversalImageLoader.Core;
using Xamarin.Essentials;

namespace RalreLor.Droid
{
    /// <summary>
    /// Locked to portrait. The label is empty because the title is shown through the custom action
    /// bar view built in InitActionBar.
    /// </summary>
    [Activity(Label = "", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/NMLTheme")]
    public class RegionPage : AppCompatActivity
    {
        #region Control Declaration
        private Android.Support.V7.Widget.Toolbar NMLToolBar = null;
        private SELBERIOMenuBar NMLMenuToolBar = null;
        /// <summary>
        /// Raw API result, replaced on each successful load.
        /// </summary>
        private List<ContinentRegionModel> RegionList = null;
        private RecyclerView lvwCategories;
        private RecyclerView.LayoutManager layoutManager;
        private CategoryListAdapter adapter;
        private TextView txtTitle;
        #endregion
        #region Variables
        /// <summary>
        /// Deserialized from the "SelectedContinent" extra. LoadData uses its CategoryName both as
        /// the title and as the API query.
        /// </summary>
        private CategoryModel LoadedContinent = null;
        private FooterPlayerView viewFooter;
        #endregion
        #region Global Varaibles
        /// <summary>
        /// Records whether the footer fragment is already in lnrMainLayout, so InitFooter uses Add
        /// the first time and Replace after that.
        /// </summary>
        private bool FooterLoaded = false;
        /// <summary>
        /// Prevents a second subscription when OnResume runs again after an OnStop that skipped
        /// unsubscribing because the device was locked. A duplicate subscription would run each
        /// handler twice per event.
        /// </summary>
        private bool EventHanlderLoaded = false;
        #endregion
        /// <summary>
        /// Holds the offline popup only while it is shown; HideOfflineMode disposes it and sets it
        /// back to null.
        /// </summary>
        private PopupWindow vwOffline;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.activity_ContentDetails);
            // Pushes this page onto the navigation stack that GoBackToPrevious later checks.
            NavigationUtility.AddNewPage("RegionPage");
            // Reads the extras first, so LoadedContinent is set before the menu and LoadData use
            // it.
            GetExtraValues();
            InitMenuToolBar();
            InitActionBar();
            SetupControls();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Records this screen as the most recent one, both in memory and in persisted user
            // defaults, each value serialized to JSON.
            Globals.LastActiveMenu = Globals.MenuButton.Browse;
            Globals.LastViewController = "RegionPage";

            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("RegionPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Browse));
            // Saves the continent only when it has a name.
            if (LoadedContinent != null && !string.IsNullOrEmpty(LoadedContinent.CategoryName))
            {
                AndroidUserDefaultSetting.SetUserDefault("LoadedContinent", JsonConvert.SerializeObject(LoadedContinent));
            }
            // Refreshes the menu bar and the footer on every start, because playback may have
            // changed while another activity was in front.
            NMLMenuToolBar.InitMenuBar();
            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    GoBackToPrevious();
                    break;
            }
            // The Home case still falls through to the base handler after navigating back.
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Uses the same navigation-stack logic as the toolbar's up button instead of the
            // default finish.
            GoBackToPrevious();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Starts loading here, after OnCreate has built the title view and the grid that
            // LoadData writes into.
            LoadData();
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnStop()
        {
            base.OnStop();
            // When the screen is unlocked, the handlers are detached and the flag is cleared so
            // OnResume reattaches them. When the screen is locked, the handlers stay attached and
            // a lock-screen notification is built instead.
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
                // SDK level 20 or lower uses the compat builder; newer levels use the other
                // builder.
                if ((int)global::Android.OS.Build.VERSION.SdkInt <= 20) //Below Android 5.0 Lollipop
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
        /// Updates the footer's album info and play icons each time window focus changes. Any
        /// exception is only logged.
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
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        #region Functions
        /// <summary>
        /// If the previous page is a different page, this page is popped off the stack and
        /// finished. If the previous page is also "regionpage" (case-insensitive), or there is no
        /// previous page, the app returns home. For example, a previous page of "CategoryPage"
        /// leads to RemoveLastPage and then Finish.
        /// </summary>
        private void GoBackToPrevious()
        {
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "regionpage")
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
        /// A missing or empty extra leaves LoadedContinent null.
        /// </summary>
        private void GetExtraValues()
        {
            string jsonData = "";
            jsonData = Intent.GetStringExtra("SelectedContinent");
            if (!string.IsNullOrEmpty(jsonData))
            {
                LoadedContinent = JsonConvert.DeserializeObject<CategoryModel>(jsonData);
            }
            else
            {
                LoadedContinent = null;
            }
        }

        private void InitMenuToolBar()
        {
            LinearLayout lnrMenuToolBar = FindViewById<LinearLayout>(Resource.Id.lnrMenuToolBar);
            NMLMenuToolBar = new SELBERIOMenuBar(this, lnrMenuToolBar);
            NMLMenuToolBar.InitMenuBar();
        }

        private void InitActionBar()
        {
            // The back arrow is a font-glyph drawable. Its size is then set to 24 times the
            // density truncated to an int, so a density of 2.75 gives 24 × 2 = 48 pixels. A
            // density of zero or less falls back to 48.
            FontIconDrawable Back_Icon = new FontIconDrawable(Android.App.Application.Context, '\uf053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            if (ScreenUtility.ScreenDensity > 0)
            {
                Back_Icon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                Back_Icon.size = 48;
            }
            NMLToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.NMLToolBar);
            SetSupportActionBar(NMLToolBar);
            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SupportActionBar.SetHomeButtonEnabled(true);
            this.SupportActionBar.SetHomeAsUpIndicator(Back_Icon);
            // Inflates the custom action bar view, centered in the bar. It holds the title
            // TextView that LoadData fills in.
            View viewActionBar = LayoutInflater.From(this).Inflate(Resource.Layout.content_ActionBarMyCache, null);
            txtTitle = viewActionBar.FindViewById<TextView>(Resource.Id.txtTitle);

            var layoutParams = new Android.Support.V7.App.ActionBar.LayoutParams((int)(GravityFlags.CenterVertical | GravityFlags.CenterHorizontal));

            this.SupportActionBar.SetDisplayShowCustomEnabled(true);
            this.SupportActionBar.SetCustomView(viewActionBar, layoutParams);
        }

        private void SetupControls()
        {
            lvwCategories = FindViewById<RecyclerView>(Resource.Id.lvwCategories);
        }

        /// <summary>
        /// Hides any old offline popup and shows the spinner, then checks the network. When online
        /// it fetches and binds the regions; when offline it shows the popup instead. Any exception
        /// is logged, stops the spinner and shows the generic failure alert.
        /// </summary>
        private async void LoadData()
        {
            txtTitle.Text = LoadedContinent.CategoryName;
            try
            {
                HideOfflineMode();
                ScreenUtility.StartLoading(this, "");
                SELBERIOUtility.CheckNetwork(this);
                if (!Globals.NetworkBroken)
                {
                    // Asks for up to Globals.MaxRecords_Category regions, passing "1" and the
                    // continent name.
                    IRestResponse<List<ContinentRegionModel>> response = await AndroidAPI.GetRegionsByContinent(Globals.MaxRecords_Category.ToString(), "1", LoadedContinent.CategoryName);
                    // Binds the result on the UI thread, since this code runs after the await.
                    RunOnUiThread(() =>
                    {
                        // A non-OK, null or empty response only stops the spinner and leaves the
                        // grid as it was.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK && response.Data != null && response.Data.Count > 0)
                        {
                            RegionList = new List<ContinentRegionModel>();
                            if (RegionList != null && RegionList.Count > 0)
                            {
                                RegionList.Clear();
                            }
                            RegionList = response.Data;
                            List<CategoryModel> CategoryList = new List<CategoryModel>();
                            // Maps each region to a CategoryModel and sorts the list by name. The
                            // cover art becomes a drawable resource id looked up by name:
                            // RegionCoverArt is used when it is non-empty, otherwise CoverArt,
                            // with hyphens removed. For example, "north-africa" looks up the
                            // drawable "northafrica". If no such drawable exists, GetIdentifier
                            // returns 0 and the id is stored as "0".
                            CategoryList = RegionList.Select(r => new CategoryModel()
                            {
                                CategoryID = r.RegionID,
                                CategoryName = r.RegionName,
                                DisplayOrder = 1,
                                CategoryArtCover = this.Resources.GetIdentifier(!string.IsNullOrEmpty(r.RegionCoverArt) ? r.RegionCoverArt.Replace("-", "") : r.CoverArt.Replace("-", ""), "drawable", this.PackageName).ToString()
                            }).OrderBy(r => r.CategoryName).ToList();
                            adapter = new CategoryListAdapter(this, CategoryList);
                            lvwCategories.SetAdapter(adapter);
                            // Sets a two-column grid.
                            layoutManager = new GridLayoutManager(this, 2);
                            lvwCategories.SetLayoutManager(layoutManager);

                            // A tap finds the first model in this load's list whose CategoryID
                            // matches and passes it as JSON to CategoryPage under
                            // "LoadedCategory". If no model matches, the serialized value is null.
                            adapter.ItemClick += (sender, args) =>
                            {
                                Intent intent = new Intent(this, typeof(CategoryPage));
                                var categoryResult = CategoryList.Where(c => c.CategoryID == args.CategoryID).FirstOrDefault();
                                intent.PutExtra("LoadedCategory", JsonConvert.SerializeObject(categoryResult));
                                StartActivity(intent);
                            };

                            ScreenUtility.StopLoading();
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                        }
                    });
                }
                else
                {
                    ScreenUtility.StopLoading();
                    ShowOfflineMode();
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
            }
        }

        private void ShowOfflineMode()
        {
            try
            {
                // The popup is 30dp smaller than the grid in each dimension, and the grid is
                // hidden behind it.
                int _popupOfflineHeight = lvwCategories.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int _popupOfflineWidth = lvwCategories.Width - SELBERIOUtility.ConvertDPToPixels(30);
                lvwCategories.Visibility = ViewStates.Invisible;
                RelativeLayout lnrMainLayout = FindViewById<RelativeLayout>(Resource.Id.lnrMainLayout);
                View viewOffLine = LayoutInflater.From(this).Inflate(Resource.Layout.content_WCCCommon, null);
                vwOffline = new PopupWindow(viewOffLine, _popupOfflineWidth, _popupOfflineHeight);
                vwOffline.Focusable = false;
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;


                TextView tvwPopupOfflineTitle = viewOffLine.FindViewById<TextView>(Resource.Id.txtWCCTitle);
                // Entry 0 of OfflineMode_Messages is the title and entry 1 is the message.
                tvwPopupOfflineTitle.Text = Messages.OfflineMode_Messages[0];
                tvwPopupOfflineTitle.Gravity = GravityFlags.Center;

                TextView tvwPopupOfflineMessage = viewOffLine.FindViewById<TextView>(Resource.Id.txtWCCSubTitle);
                tvwPopupOfflineMessage.Text = Messages.OfflineMode_Messages[1];
                tvwPopupOfflineMessage.Gravity = GravityFlags.Center;

                // The icon height is the screen width minus 60dp, capped at 120dp. Any screen
                // width up to 180dp therefore gives an icon height of at most 120dp.
                int iconSize = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                if (iconSize > SELBERIOUtility.ConvertDPToPixels(120))
                {
                    iconSize = SELBERIOUtility.ConvertDPToPixels(120);
                }

                var NoConnectionIcon = new FontIconDrawable(Android.App.Application.Context, '\uf1eb'.ToString(), AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);
                ImageView imgPopupOffline_Logo = viewOffLine.FindViewById<ImageView>(Resource.Id.imgWCCLogo);
                imgPopupOffline_Logo.LayoutParameters.Height = iconSize;
                imgPopupOffline_Logo.SetImageDrawable(NoConnectionIcon);

                Button btnNextButton = viewOffLine.FindViewById<Button>(Resource.Id.btnWCCNextPage);
                // Collapses the next button to zero size, because this popup offers no onward
                // navigation.
                btnNextButton.LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                // Shows the popup centered on the main layout. It is non-focusable and ignores
                // touches outside it.
                vwOffline.ShowAtLocation(lnrMainLayout, GravityFlags.Center, 0, 0);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Makes the grid visible again and releases the popup, so the next ShowOfflineMode creates
        /// a new one.
        /// </summary>
        private void HideOfflineMode()
        {
            lvwCategories.Visibility = ViewStates.Visible;
            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }

        /// <summary>
        /// Attaches the footer fragment held on AndroidGlobal.CurrentPlayingTrack to this activity.
        /// This happens only when the footer is enabled and the track has a footer view and a
        /// non-empty stream URL; otherwise FooterLoaded is reset to false. The footer's activity
        /// and currentPlayingActivity are pointed at this screen. While the device is locked the
        /// fragment transaction is skipped, but FooterLoaded is still set to true.
        /// </summary>
        private void InitFooter()
        {
            if (Globals.isShowPlayingFooter == true)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;
                        if (FooterLoaded == false)
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                Android.Support.V4.App.FragmentTransaction TransactionPlayer = SupportFragmentManager.BeginTransaction();
                                TransactionPlayer.Add(Resource.Id.lnrMainLayout, viewFooter);
                                TransactionPlayer.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                Android.Support.V4.App.FragmentTransaction Transaction_PlayerFooter = SupportFragmentManager.BeginTransaction();
                                Transaction_PlayerFooter.Replace(Resource.Id.lnrMainLayout, viewFooter);
                                Transaction_PlayerFooter.Commit();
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

        /// <summary>
        /// With playlist looping on, the footer is rebuilt for the next track. With looping off,
        /// the icons are switched to the stopped state.
        /// </summary>
        private void HandleMediaEnded(object sender, EventArgs e)
        {
            if (Globals.isPlayListLoop == true)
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
        /// On a media error, shows the failure alert, switches the icons to stopped and stops the
        /// spinner.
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
        /// Rebuilds the footer before syncing the icons, so a newly prepared track's footer gets
        /// attached first.
        /// </summary>
        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        /// <summary>
        /// Handles play-state changes the same way as a prepared track: rebuild the footer, then
        /// sync the icons with Globals.isAudioPlaying.
        /// </summary>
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
