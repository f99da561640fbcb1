/*
 * Displays the page at a URL passed in the intent in a WebView, under an action bar with a back
 * arrow and the title that also came with the intent. When the WithNavigationStack extra is true,
 * the activity also joins the app's navigation stack, shows the menu toolbar, records itself as
 * the last view and hosts the shared player footer, which follows media service events. OnCreate
 * reads the extras and builds the bars. OnCreateOptionsMenu checks the network and either loads
 * the URL or shows an offline popup. OnResume subscribes to media events and OnStop unsubscribes,
 * except while the device is locked. SELBERIOWebClient drives the loading indicator and sends
 * mailto links to an email app.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V7.App;
using ActionBar = Android.Support.V7.App.ActionBar;
using Java.Net;
using Java.IO;
using Newtonsoft.Json;
using RestSharp;
using Android.Support.V4.Content;
using Android.Support.V4.Media;
using Android.Support.Design.Widget;
using Android.Util;
using System.Xml.Serialization;
using Android.Net;
using Android.Support.V7.Widget;
using Xamarin.Essentials;

namespace RalreLor.Droid
{
	/// <summary>
    /// Static Page
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/SELBERIOTheme")]
    public class StaticPage : AppCompatActivity
    {
        /// <summary>
        /// Assigned in SetupControls; the URL is loaded into it only when OnCreateOptionsMenu finds
        /// the network working.
        /// </summary>
        private WebView wvContent;
        private Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        /// <summary>
        /// Created only when WithNavigationStack is true and stays null otherwise, so every use
        /// must sit behind that flag.
        /// </summary>
        private SELBERIOMenuBar SELBERIOMenuToolBar;
        /// <summary>
        /// Hidden while the offline popup is shown, and its size sets the popup's size.
        /// </summary>
        private ScrollView ScrollViewContainer;

        /// <summary>
        /// Filled by GetExtraValues from the intent, with a missing string extra becoming "" rather
        /// than null.
        /// </summary>
        public string ContentURL { get; set; }
        public string ContentTitle { get; set; }
        /// <summary>
        /// Chooses between two modes: stack navigation with menu bar, footer and media events, or a
        /// plain page that just finishes on back.
        /// </summary>
        public bool WithNavigationStack { get; set; }

        /// <summary>
        /// The shared footer fragment taken from AndroidGlobal.CurrentPlayingTrack; null until
        /// InitFooter finds a playable track.
        /// </summary>
        private FooterPlayerView viewFooter = null;
        /// <summary>
        /// Tells InitFooter whether to Add the footer fragment (false) or Replace it (true); it is
        /// reset to false whenever no playable track is found.
        /// </summary>
        private bool FooterLoaded = false;
        /// <summary>
        /// Keeps OnResume from subscribing the media handlers twice; it stays true when OnStop
        /// skips unsubscribing on a locked device.
        /// </summary>
        private bool EventHanlderLoaded = false;
        /// <summary>
        /// The popup currently on screen, or null; HideOfflineMode disposes it so each
        /// ShowOfflineMode builds a new one.
        /// </summary>
        private PopupWindow vwOffline = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.StaticPage);

            // Must run first, because every later step reads WithNavigationStack and InitActionBar
            // reads ContentTitle.
            GetExtraValues();

            // Only stack-mode pages are pushed, so GoBackToPrevious, which pops them, is only
            // called in that mode.
            if (WithNavigationStack)
            {
                NavigationUtility.AddNewPage("StaticPage");
            }

            // The menu bar must be set up before OnStart, which calls InitMenuBar on
            // SELBERIOMenuToolBar whenever WithNavigationStack is true; that field is only created
            // here in the same case.
            InitMenuToolBar();
            InitActionBar();
            SetupControls();
        }

        /// <summary>
        /// In stack mode, each start records this page as the last view, along with its URL and
        /// title, both as globals and as JSON strings in user defaults, and then refreshes the menu
        /// bar.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            if (WithNavigationStack == true)
            {
                Globals.LastActiveMenu = Globals.MenuButton.Others;
                Globals.LastViewController = "StaticPage";

                AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("StaticPage"));
                AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Others));
                AndroidUserDefaultSetting.SetUserDefault("LastContentURL", JsonConvert.SerializeObject(ContentURL));
                AndroidUserDefaultSetting.SetUserDefault("LastContentTitle", JsonConvert.SerializeObject(ContentTitle));

                // Safe to dereference here only because InitMenuToolBar created the menu bar under
                // the same WithNavigationStack condition.
                SELBERIOMenuToolBar.InitMenuBar();
            }
        }

        /// <summary>
        /// The toolbar's up arrow is routed to the same logic as the hardware back button.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                if (WithNavigationStack == true)
                {
                    GoBackToPrevious();
                }
                else
                {
                    Finish();
                }
            }

            // The base result is returned for every item, including Home after it has been handled
            // above.
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            if (WithNavigationStack == true)
            {
                GoBackToPrevious();
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// Loading happens here, not in OnCreate, so each time the menu is created any old offline
        /// popup is removed and the network is checked again before the URL loads.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            HideOfflineMode();
            SELBERIOUtility.CheckNetwork(this);

            if (!Globals.NetworkBroken)
            {
                // A new client is attached on each load, bringing its loading indicator and mailto
                // handling.
                wvContent.SetWebViewClient(new SELBERIOWebClient(this));
                wvContent.SetBackgroundColor(AndroidColors.SELBERIOColorWhite);

                wvContent.Settings.JavaScriptEnabled = true;
                // ContentURL may be "" when the intent carried no URL, since GetExtraValues turns
                // a null extra into "".
                wvContent.LoadUrl(ContentURL);
            }
            else
            {
                ShowOfflineMode();
            }

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Handlers come off only when the screen is unlocked; on a locked device they stay
        /// attached so playback events keep reaching this page, and a lock screen notification is
        /// built.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            if (WithNavigationStack)
            {
                if (!ScreenUtility.isDeviceLocked(this))
                {
                    //remove eventhladers
                    App.Current.QUATELORMediaService.MediaEnded -= HandleMediaEnded;
                    App.Current.QUATELORMediaService.MediaPrepared -= HandleMediaPrepared;
                    App.Current.QUATELORMediaService.ErrorCatched -= HandleErrorCatched;
                    App.Current.QUATELORMediaService.MediaPlayingState -= HandleMediaPlayingState;
                    EventHanlderLoaded = false;
                }
                else
                {
                    //show notifier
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
        }

        /// <summary>
        /// Subscribes to the four media events once per subscription cycle, then reattaches the
        /// footer on every resume.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (WithNavigationStack)
            {
                if (!EventHanlderLoaded)
                {
                    //add eventhandlers
                    App.Current.QUATELORMediaService.MediaEnded += HandleMediaEnded;
                    App.Current.QUATELORMediaService.MediaPrepared += HandleMediaPrepared;
                    App.Current.QUATELORMediaService.ErrorCatched += HandleErrorCatched;
                    App.Current.QUATELORMediaService.MediaPlayingState += HandleMediaPlayingState;
                    EventHanlderLoaded = true;
                }

                InitFooter();
            }
        }

        /// <summary>
        /// Each focus change refreshes the footer's album info and play icons from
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
            catch(Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Back to the previous activity
        /// </summary>
        private void GoBackToPrevious()
        {
            // An empty stack, or a previous entry that is another StaticPage (compared
            // case-insensitively), both lead to clearing the stack and restarting OthersPage. Any
            // other previous page is popped and this activity finishes to reveal it.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "staticpage")
                {
                    NavigationUtility.RemoveLastPage();

                    Finish();
                }
                else
                {
                    // ClearTop with NewTask is needed because the activity is started from the
                    // application context and not from this activity.
                    Intent intent = new Intent(Android.App.Application.Context, typeof(OthersPage));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    NavigationUtility.ClearNavigationStack();

                    Android.App.Application.Context.StartActivity(intent);
                }
            }
            else
            {
                Intent intent = new Intent(Android.App.Application.Context, typeof(OthersPage));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                NavigationUtility.ClearNavigationStack();

                Android.App.Application.Context.StartActivity(intent);
            }
        }

        /// <summary>
        /// Initialize the ActionBar and meta data
        /// </summary>
        private void InitActionBar()
        {
            //Text Icons ----------------------------------------
            FontIconDrawable icon = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            // The (int) cast truncates the density before multiplying, so a density of 2.75 gives
            // 24 * 2 = 48; a density of 0 or below falls back to 48.
            if (ScreenUtility.ScreenDensity > 0.00f)
            {
                icon.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                icon.size = 48;
            }

            //ActionBar TextSetup
            SELBERIOToolBar = (Android.Support.V7.Widget.Toolbar)FindViewById(Resource.Id.MainActionBar);
            base.SetSupportActionBar(SELBERIOToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(icon);

            // A custom centred title view replaces the default title, which is why the Activity
            // attribute sets an empty Label.
            View abView = LayoutInflater.From(this).Inflate(Resource.Layout.ActionTitle, null);

            ((TextView)abView.FindViewById(Resource.Id.action_bar_title)).Text = ContentTitle;

            var param = new ActionBar.LayoutParams(GravityFlags.Center);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(abView, param);
        }

        /// <summary>
        /// Retrieve data parse in trough intent
        /// </summary>
        private void GetExtraValues()
        {
            // A missing string extra becomes "" instead of null, and a missing boolean extra
            // defaults to false.
            ContentURL = Intent.GetStringExtra("ContentURL") ?? "";
            ContentTitle = Intent.GetStringExtra("ContentTitle") ?? "";
            WithNavigationStack = Intent.GetBooleanExtra("WithNavigationStack", false);
        }

        /// <summary>
        /// Map necessary controls
        /// </summary>
        private void SetupControls()
        {
            ScrollViewContainer = FindViewById<ScrollView>(Resource.Id.NMLSVMainContainer);
            wvContent = FindViewById<WebView>(Resource.Id.NMLWVContent);
        }

        /// <summary>
        /// Set visiblity and initialize menu toolbar property
        /// </summary>
        private void InitMenuToolBar()
        {
            // The toolbar view exists in every layout, but SELBERIOMenuBar is only built for stack
            // mode.
            LinearLayout vwMenuToolBar = FindViewById<LinearLayout>(Resource.Id.NMLLLMenuToolBar);
            if (WithNavigationStack)
            {
                vwMenuToolBar.Visibility = ViewStates.Visible;
                SELBERIOMenuToolBar = new SELBERIOMenuBar(this, vwMenuToolBar);
            }
            else
            {
                vwMenuToolBar.Visibility = ViewStates.Invisible;
                // Invisible still keeps its layout space, so the height is also set to 0 to
                // collapse the bar.
                vwMenuToolBar.LayoutParameters.Height = 0;
            }
        }

        /// <summary>
        /// Show outside network indicator
        /// </summary>
        private void ShowOfflineMode()
        {
            try
            {
                // The popup is 30dp narrower and 30dp shorter than the scroll container it covers.
                int iHeight = ScrollViewContainer.Height - SELBERIOUtility.ConvertDPToPixels(30);
                int iWidth = ScrollViewContainer.Width - SELBERIOUtility.ConvertDPToPixels(30);

                ScrollViewContainer.Visibility = ViewStates.Invisible;
                RelativeLayout vwAnchor = FindViewById<RelativeLayout>(Resource.Id.NMLRLHomeContainer);
                View vwOfflinePopup = LayoutInflater.From(this).Inflate(Resource.Layout.SELBERIOOfflineIndicator, null);
                vwOffline = new PopupWindow(vwOfflinePopup, iWidth, iHeight);

                vwOffline.Focusable = false;
                vwOffline.SetBackgroundDrawable(null);
                vwOffline.OutsideTouchable = false;

                TextView txtMesssages1 = vwOfflinePopup.FindViewById<TextView>(Resource.Id.NMLTVOMHeader);
                txtMesssages1.Text = Messages.OfflineMode_Messages[0];
                txtMesssages1.Gravity = GravityFlags.Center;

                TextView txtMesssages2 = vwOfflinePopup.FindViewById<TextView>(Resource.Id.NMLTVOMContent);
                txtMesssages2.Text = Messages.OfflineMode_Messages[1];
                txtMesssages2.Gravity = GravityFlags.Center;

                // The icon's height is the screen width minus 60dp, capped at 120dp, so it fits
                // narrow screens without growing on wide ones.
                int iImageHeight = ScreenUtility.ScreenWidth - SELBERIOUtility.ConvertDPToPixels(60);
                if (iImageHeight > SELBERIOUtility.ConvertDPToPixels(120))
                {
                    iImageHeight = SELBERIOUtility.ConvertDPToPixels(120);
                }

                //Set the indicator image
                FontIconDrawable icon = new FontIconDrawable(Android.App.Application.Context, '\uF1EB'.ToString(), AndroidColors.DisabledMenu, 80, SELBERIOFontWeight.Bold);

                ImageView img = vwOfflinePopup.FindViewById<ImageView>(Resource.Id.NMLIMGOMLogo);
                img.LayoutParameters.Height = iImageHeight;
                img.SetImageDrawable(icon);

                Button btn = vwOfflinePopup.FindViewById<Button>(Resource.Id.btnOfflineMode);
                // A zero-by-zero layout leaves the button in the layout but takes it off screen.
                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, 0);
                btn.LayoutParameters = param;    //hide button

                // Any exception while building or showing the popup is written to the console, and
                // the scroll view stays hidden.
                vwOffline.ShowAtLocation(vwAnchor, GravityFlags.Center, 0, 0);
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// HIde outide network indicator
        /// </summary>
        private void HideOfflineMode()
        {
            // Restores the content first, whether or not a popup exists.
            ScrollViewContainer.Visibility = ViewStates.Visible;

            if (vwOffline != null)
            {
                vwOffline.Dismiss();
                vwOffline.Dispose();
                vwOffline = null;
            }
        }

        /// <summary>
        /// Initialize player footer
        /// </summary>
        private void InitFooter()
        {
            // The footer attaches only when footer display is on, a current track exists, it has a
            // footer view and its stream URL isn't empty; if any check fails, FooterLoaded goes
            // back to false so the next success uses Add.
            if (Globals.isShowPlayingFooter == true)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null)
                {
                    if (AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                    {
                        if (!string.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                        {
                            // The same fragment instance moves between activities, so its activity
                            // reference and the global current activity are pointed at this page.
                            viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                            viewFooter.activity = this;
                            AndroidGlobal.currentPlayingActivity = this;

                            if (!FooterLoaded)
                            {
                                FooterLoaded = true;
                                // On a locked device no transaction is run but FooterLoaded is
                                // still set, so the next call uses Replace.
                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                                    transaction.Add(Resource.Id.SELBERIOFlvVideoPlayer, viewFooter);
                                    transaction.Commit();
                                }
                            }
                            else
                            {
                                FooterLoaded = true;
                                if (!ScreenUtility.isDeviceLocked(this))
                                {
                                    Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                                    transaction.Replace(Resource.Id.SELBERIOFlvVideoPlayer, viewFooter);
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
            else
            {
                FooterLoaded = false;
            }
        }

        /// <summary>
        /// With playlist loop on, the footer is rebuilt for the next track; otherwise it only
        /// switches to the stopped icon.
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
        /// Shows a generic failure alert, resets the play icons and stops any loading indicator
        /// that is still running.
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
        /// Rebuilds the footer before setting its icons, because viewFooter may still be null until
        /// InitFooter finds the new track.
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
        /// Uses the same rebuild-then-refresh steps as HandleMediaPrepared for any change in
        /// playing state.
        /// </summary>
        private void HandleMediaPlayingState(object sender, EventArgs e)
        {
            InitFooter();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }
    }

    /// <summary>
    /// Webclient handler
    /// </summary>
    public class SELBERIOWebClient : WebViewClient
    {
        /// <summary>
        /// Used as the host for the loading indicator.
        /// </summary>
        public AppCompatActivity mActivity;
        /// <summary>
        /// False from page start until page finish.
        /// </summary>
        public bool PageLoaded { get; set; }

        public SELBERIOWebClient(AppCompatActivity _activity)
        {
            mActivity = _activity;
        }

        public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
            ScreenUtility.StartLoading(mActivity, "Loading...");
            PageLoaded = false;
            base.OnPageStarted(view, url, favicon);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            ScreenUtility.StopLoading();
            PageLoaded = true;
            base.OnPageFinished(view, url);
        }

        /// <summary>
        /// Returning true stops the WebView from loading the link, and returning false lets it load
        /// the link itself.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            if (request.Url.ToString().StartsWith("mailto:"))
            {
                string strMailID = request.Url.ToString().Replace("mailto:", "");

                Intent intent = new Intent(Intent.ActionSendto);
                intent.SetData(Android.Net.Uri.Parse("mailto:"));
                intent.PutExtra(Intent.ExtraEmail, new String[] { strMailID.Split('?')[0]});
                intent.PutExtra(Intent.ExtraSubject, "");
                intent.PutExtra(Intent.ExtraText, "");

                // Starts a chooser so the user picks the email app, titled with
                // Messages.Email_Subject_Android.
                view.Context.StartActivity(Intent.CreateChooser(intent, Messages.Email_Subject_Android));
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
