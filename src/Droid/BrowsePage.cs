/*
 * Shows a two-column grid of five fixed geographic regions and opens RegionPage with the tapped
 * region serialized as JSON. OnCreate registers the page with NavigationUtility and then builds
 * the menu bar, toolbar and grid in that order. OnStart records this page as the last location,
 * both in Globals and in user defaults. OnResume subscribes to the shared media service events
 * once, guarded by EventHanlderLoaded, and OnStop unsubscribes only when the device is not locked.
 * Lifecycle steps and media events call InitFooter, which attaches the shared player footer
 * fragment while a track with a stream URL is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using static RalreLor.Droid.SELBERIOUtility;

namespace RalreLor.Droid
{
    /// <summary>
    /// Portrait-locked activity with an empty label; the visible title is the custom action bar
    /// view set up in InitActionBar.
    /// </summary>
    [Activity(Label = "", Theme = "@style/NMLTheme",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class BrowsePage : Android.Support.V7.App.AppCompatActivity
    {

        Android.Support.V7.Widget.Toolbar NMLToolBar;
        SELBERIOMenuBar NMLMenuToolBar;
        List<CategoryModel> CategoryList;
        RecyclerView lvwCategories;
        private RecyclerView.LayoutManager layoutManager;
        RegionListAdapter adapter;

        /// <summary>
        /// Footer fragment taken from AndroidGlobal.CurrentPlayingTrack rather than created here;
        /// it stays null until InitFooter finds a current track with a footer view and a stream
        /// URL.
        /// </summary>
        FooterPlayerView viewFooter;
        /// <summary>
        /// True once the footer fragment has been attached here, so later InitFooter calls take the
        /// Replace path; reset to false whenever the footer cannot be shown.
        /// </summary>
        bool FooterLoaded = false;
        /// <summary>
        /// Tracks whether this instance's handlers are attached to the media service, so repeated
        /// OnResume calls do not subscribe them twice.
        /// </summary>
        bool EventHanlderLoaded = false;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.Browse);
            // The page name is pushed before the UI is built; GoBackToPrevious later compares the
            // previous entry against this name.
            NavigationUtility.AddNewPage("BrowsePage");
            InitMenuToolBar();
            InitActionBar();
            SetupControls();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // save location
            Globals.LastActiveMenu = Globals.MenuButton.Browse;
            Globals.LastViewController = "BrowsePage";
            // Both values are stored JSON-serialized, the page name as a quoted JSON string and
            // the menu button through its JSON form.
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("BrowsePage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Browse));

            // The menu bar is re-initialized on every start, not only in OnCreate. InitFooter runs
            // here and again in OnResume, so on a normal start the second call finds FooterLoaded
            // set and takes the Replace path.
            NMLMenuToolBar.InitMenuBar();
            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // This fixed item id is handled as back navigation; every item, including this
                // one, still reaches the base implementation after the switch.
                case 16908332:
                    GoBackToPrevious();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // The back key uses the same navigation-stack logic as the toolbar icon instead of the
            // default finish.
            GoBackToPrevious();
        }

        protected override void OnStop()
        {
            base.OnStop();

            // When the screen is unlocked, handlers are detached and the flag cleared so OnResume
            // re-attaches them. When it is locked, handlers stay attached and a lock-screen
            // notification is built instead.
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
                // SDK levels 20 and below use the compat notification builder; 21 and above use
                // the other one.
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

            // OnResume runs on every return to the foreground. The flag prevents a second
            // subscription when OnStop skipped removal because the device was locked.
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
            // Refreshes the footer's album info and play icons on focus changes; any exception is
            // only logged.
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
            // If a previous page exists and differs from this one (compared case-insensitively),
            // this page is popped and finished. If the stack is empty or the previous entry is
            // also BrowsePage, navigation returns home.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "browsepage")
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
            // The icon size is 24 times the density truncated to an int: density 3 gives 72,
            // density 1.5 gives 24. A density of zero or less falls back to 48.
            if (ScreenUtility.ScreenDensity > 0)
            {
                drawable.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                drawable.size = 48;
            }
            NMLToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.NMLToolBar);
            SetSupportActionBar(NMLToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(drawable);

            // Inflated without a parent and attached as a centered custom view that carries the
            // fixed title.
            View viewActionBar = LayoutInflater.From(this).Inflate(Resource.Layout.CustomActionbar, null);
            TextView textviewTitle = viewActionBar.FindViewById<TextView>(Resource.Id.customToolBarTitle);
            textviewTitle.Text = "Geographic Areas";

            Android.Support.V7.App.ActionBar.LayoutParams layout = new Android.Support.V7.App.ActionBar.LayoutParams((int)GravityFlags.Center);

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(viewActionBar, layout);
        }

        /// <summary>
        /// Sets up controls
        /// </summary>
        private void SetupControls()
        {
            try
            {
                // set categoyr dummy data
                SetCategoriesData();
                adapter = new RegionListAdapter(this, CategoryList);
                lvwCategories = FindViewById<RecyclerView>(Resource.Id.lvwCategories);
                lvwCategories.SetAdapter(adapter);
                // A span count of 2 lays the five regions out in two columns.
                layoutManager = new GridLayoutManager(this, 2);
                lvwCategories.SetLayoutManager(layoutManager);

                // add onclick item event for the list
                adapter.ItemClick += (sender, args) =>
                {
                    var Intent = new Intent(this, typeof(RegionPage));
                    // The tapped position maps to DisplayOrder, which starts at 1: position 0
                    // selects Africa and position 4 Oceania. FirstOrDefault yields null when no
                    // order matches, and that null is serialized into the extra as well.
                    var selected = CategoryList.Where(c => c.DisplayOrder == (args.RegionPosition+1)).FirstOrDefault();
                    Intent.PutExtra("SelectedContinent", JsonConvert.SerializeObject(selected));
                    StartActivity(Intent);

                };
            }
            catch (Exception x)
            {
                // Setup failures are only logged, which can leave the grid without an adapter or
                // click handler.
                Console.WriteLine(x.Message);
            }
        }

        /// <summary>
        /// Set list of category data
        /// </summary>
        private void SetCategoriesData()
        {
            // Builds the fixed five-region list. Each CategoryArtCover holds a drawable resource
            // id written as text, and the final sort by DisplayOrder is what the tap lookup in
            // SetupControls relies on.
            CategoryList = new List<CategoryModel>();
            var Data = new List<CategoryModel>();

            if (CategoryList != null && CategoryList.Count > 0)
            {
                CategoryList.Clear();
            }
            Data.Add(new CategoryModel() { CategoryID = 1, CategoryArtCover = Resource.Drawable.GEOImg_Africa.ToString(), CategoryName = "Africa", DisplayOrder = 1 });
            Data.Add(new CategoryModel() { CategoryID = 1, CategoryArtCover = Resource.Drawable.GEOImg_Americas.ToString(), CategoryName = "Americas", DisplayOrder = 2 });
            Data.Add(new CategoryModel() { CategoryID = 1, CategoryArtCover = Resource.Drawable.GEOImg_Asia.ToString(), CategoryName = "Asia", DisplayOrder = 3 });
            Data.Add(new CategoryModel() { CategoryID = 1, CategoryArtCover = Resource.Drawable.GEOImg_Europe.ToString(), CategoryName = "Europe", DisplayOrder = 4 });
            Data.Add(new CategoryModel() { CategoryID = 1, CategoryArtCover = Resource.Drawable.GEOImg_Oceania.ToString(), CategoryName = "Oceania", DisplayOrder = 5 });

            CategoryList = Data.OrderBy(c=>c.DisplayOrder).ToList();
        }

        /// <summary>
        /// Inits the footer_ activity configuration.
        /// </summary>
        private void InitFooter()
        {
            // The footer is attached only when the global footer flag is on and the current track
            // has both a footer view and a non-empty stream URL. Any failed check resets
            // FooterLoaded, so the next successful call adds the fragment again.
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null)
                {
                    if (AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                    {
                        if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream)) {


                                viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                                // The shared footer is pointed at this activity, and this activity
                                // is registered globally, so the most recently initialized page
                                // owns the footer.
                                viewFooter.activity = this;
                                AndroidGlobal.currentPlayingActivity = this;

                                // The first attach uses Add and later calls use Replace on the
                                // same frame, so the fragment is not stacked twice. On a locked
                                // device the flag is still set but no transaction is committed.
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
            // With playlist looping on, the footer is re-initialized for the continuing playback;
            // otherwise only the icons switch to the stopped state.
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
            // On a media error, the user is alerted, the icons are reset to stopped and any
            // loading indicator is dismissed.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }
            ScreenUtility.StopLoading();
        }

        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            // Prepared and playing-state events both re-run InitFooter and then sync the icons
            // with Globals.isAudioPlaying.
            InitFooter();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

        private void HandleMediaPlayingState(object sender, EventArgs e)
        {
            // Same sequence as HandleMediaPrepared, so state changes can also attach a footer that
            // was not shown before.
            InitFooter();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }
        #endregion
    }
}
