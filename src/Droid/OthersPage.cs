/*
 * Shows the "Others" menu screen. It has a toolbar with a back arrow and the member name, a
 * recycler list of menu entries, the app version, a logout button and a shared player footer
 * fragment. OnCreate builds the views and the list once. OnStart and OnResume record this page as
 * the last active one, subscribe to media service events and attach or refresh the footer. Menu
 * taps are dispatched by MenuID to audio settings, static web pages, an email chooser or a "Coming
 * Soon!" alert. Logout clears local session data, stops playback and returns to the main activity.
 * Back navigation reads the NavigationUtility page stack.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;

namespace RalreLor.Droid
{
    [Activity(Label = "", Theme = "@style/SELBERIOTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class OthersPage : Android.Support.V7.App.AppCompatActivity
    {
        #region Set up Controls
        Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        private SELBERIOMenuBar SELBERIOMenuToolBar;
        private List<MenuModel> MenuItems;
        private Button Button_Logout;
        private TextView lblVersion;
        private RecyclerView listView;
        private RecyclerView.LayoutManager layoutManager;
        private OthersMenuAdapter adapter;
        #endregion

        #region Set up Valuable;
        FooterPlayerView viewFooter;

        /// <summary>
        /// True once the footer fragment has been placed in frameFooterPlayer. InitFooter uses it
        /// to choose Add on the first attach and Replace afterwards. It is reset to false whenever
        /// the footer cannot be shown, so the next attach starts with Add again.
        /// </summary>
        bool FooterLoaded;

        /// <summary>
        /// Prevents the media service handlers from being subscribed twice, since OnResume runs on
        /// every return to the foreground; OnStop clears it only when it actually unsubscribes
        /// them.
        /// </summary>
        bool EventHanlderLoaded;
        #endregion

        #region Initialization
        protected override void OnCreate(Bundle savedInstanceState)
		{
            base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.OthersPage);

            // Pushes this page onto the navigation stack that GoBackToPrevious later reads. The
            // setup calls below rely on the layout set just above, and LoadData needs listView,
            // which SetupControls assigns.
            NavigationUtility.AddNewPage("OthersPage");
            InitMenuToolBar();
            InitActionBar();
            SetupControls();
            LoadData();
		}

        protected override void OnStart()
        {
            base.OnStart();

            // Records this page as the last menu and view shown, both in the globals and,
            // JSON-serialized, in the user-default store.
            Globals.LastActiveMenu = Globals.MenuButton.Others;
            Globals.LastViewController = "OthersPage";
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("OthersPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Others));
            // The menu bar is re-initialized after LastActiveMenu has been updated, then the
            // player footer is attached or refreshed.
            SELBERIOMenuToolBar.InitMenuBar();
            InitFooter();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // A selected item whose id equals this constant is handled as a back request. Every
            // item, matched or not, still passes to the base implementation.
            if (item.ItemId == 16908332)
            {
                GoBackToPrevious();
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            GoBackToPrevious();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // If the screen is not locked, the handlers are detached and the flag is cleared so
            // that OnResume reattaches them. If the device is locked, they stay subscribed and a
            // lock-screen notification is built instead, using the compat builder for API level 20
            // and below.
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
            // Refreshes the shared footer's album info and play/pause icons whenever window focus
            // changes. Any exception is only logged, so a footer problem cannot crash the
            // activity.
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
                Console.WriteLine(ex.Message);
            }
        }
        #endregion
        #region Handle MenuBar
        void InitMenuToolBar()
        {
            LinearLayout mainLayout = FindViewById<LinearLayout>(Resource.Id.MenuToolBar);
            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, mainLayout);
            SELBERIOMenuToolBar.InitMenuBar();
        }
        #endregion
        #region Set Up Action Bar
        void InitActionBar()
        {
			// Size example: a screen density of 2.75 is truncated by the cast to 2, giving 24 * 2
			// = 48. A non-positive density falls back to 48.
			FontIconDrawable iconDrawable = new FontIconDrawable(Android.App.Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48);
            if (ScreenUtility.ScreenDensity > 0)
            {
                iconDrawable.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                iconDrawable.size = 48;
            }
            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // Zero insets and title margins let the custom view set below use the toolbar width
            // next to the up arrow.
            SELBERIOToolBar.ContentInsetStartWithNavigation = 0;
            SELBERIOToolBar.ContentInsetEndWithActions = 0;
            SELBERIOToolBar.SetTitleMargin(0, 0, 0, 0);
            SetSupportActionBar(SELBERIOToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(iconDrawable);
            View v = LayoutInflater.From(this).Inflate(Resource.Layout.toolbar_custom, null);
            TextView profileIcon = v.FindViewById<Android.Widget.TextView>(Resource.Id.profileimg);
            profileIcon.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Black);
            profileIcon.Text = FontAwesome5Icon.UserCircle.ToString();
            TextView name = v.FindViewById<Android.Widget.TextView>(Resource.Id.name);
            // Free users see a fixed preview label instead of a member name, so this method reads
            // Globals.session only for non-free users.
            if (Globals.IsFreeUser)
            {
                name.Text = "Preview SELBERIO World";
            }
            else
            {
                name.Text = Globals.session.MemberName;
            }
            Android.Support.V7.App.ActionBar.LayoutParams layout = new Android.Support.V7.App.ActionBar.LayoutParams((int)Android.Views.GravityFlags.Center);
            layout.RightMargin = 0;
            layout.LeftMargin = 0;

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(v, layout);

		}
        #endregion

        private void SetupControls()
        {
            listView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            lblVersion = FindViewById<TextView>(Resource.Id.txtVesrion);
            lblVersion.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Light, SELBERIOFontStyle.Normal);
            lblVersion.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
            lblVersion.Text = AndroidAppVersion.GetAppFullVersion();

            Button_Logout = FindViewById<Button>(Resource.Id.btnLogout);
            Button_Logout.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            Button_Logout.SetTextColor(AndroidColors.SELBERIOColorWhite);
            Button_Logout.SetAllCaps(true);

            // The corner radius is taken from the button's layout-parameter height, so the
            // rounding follows the button's size.
            float radius = Button_Logout.LayoutParameters.Height;
            GradientDrawable logoutBGShape = new GradientDrawable();

            logoutBGShape = BitmapUtility.GetRoundedCorners(this, radius, AndroidColors.SELBERIOColorLightBlue);

            // The Background property setter is used from Jelly Bean onward; older versions go
            // through SetBackgroundDrawable.
            if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBean)
            {
                Button_Logout.Background = logoutBGShape;
            }
            else
            {
                Button_Logout.SetBackgroundDrawable(logoutBGShape);
            }
            Button_Logout.Click += (object sender, EventArgs e) =>
            {
                DoLogOut();
            };
        }
		#region Load Data
			private void LoadData()
			{
				// The loading indicator wraps this synchronous setup. The adapter is bound before
				// the layout manager and the item-click handler are set.
				ScreenUtility.StartLoading(this);
				// MenuItems is the same list the adapter displays, so DoMenuAction can index it
				// with the position the adapter reports.
				MenuItems = AndroidGlobal.OthersMenuList;
				layoutManager = new LinearLayoutManager(this);
				adapter = new OthersMenuAdapter(this, MenuItems);
				listView.SetAdapter(adapter);
				listView.SetLayoutManager(layoutManager);
				adapter.ItemClick += (sender,args) =>
				{
					DoMenuAction(args.MenuPosition);
				};
				ScreenUtility.StopLoading();
			}
        #endregion 
        private void GoBackToPrevious()
        {
            // If the previous entry is a different page, it is removed and this activity finishes
            // to reveal it. If the previous entry is also "OthersPage" (compared
            // case-insensitively through ToLower), or there is no previous entry, navigation goes
            // to home instead.
            if (!string.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "otherspage")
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
        #region Handle MenuAction
        protected void DoMenuAction(int position)
		{
			// The action is chosen by MenuID, not by list position, so reordering OthersMenuList
			// does not change what each entry does. Any MenuID outside 1 to 6 shows a "Coming
			// Soon!" alert.
			MenuModel item = MenuItems[position];
			//audio setting
			if (item.MenuID == 1)
			{
				GoToAudioSettings();
			}
			//about SELBERIO
			else if(item.MenuID == 2){
				GoToStaticPage(Globals.AboutNMLURL, item.MenuName);
			}
			//FAQ
			else if (item.MenuID == 3)
			{
				GoToStaticPage(Globals.FAQURL, item.MenuName);
			}
			//privacy policy
			else if (item.MenuID == 4)
			{
				GoToStaticPage(Globals.PrivacyPolicyURL, item.MenuName);
			}
			//term of use
			else if (item.MenuID == 5)
			{
				GoToStaticPage(Globals.TermsOfUseURL, item.MenuName);
			}
			//contact SELBERIO
			else if (item.MenuID == 6)
			{
				SendEmail();
			}
			else{
                AlertUtility.Alert(this, "", "Coming Soon!");
			}

		}
        private void SendEmail()
        {
            try
            {
                String[] recipient = new String[] { @Globals.SupportEmail };
				// ActionSendto with a bare mailto: URI limits handlers to email apps. Recipient,
				// subject and an empty body travel as extras, and the chooser is titled with the
				// same subject. Any exception is logged and reported as no mail client available.
				Intent email = new Intent(Intent.ActionSendto);
                email.SetData(Android.Net.Uri.Parse("mailto:"));
                email.PutExtra(Android.Content.Intent.ExtraEmail, recipient);
                email.PutExtra(Android.Content.Intent.ExtraSubject, Messages.Email_Subject_Android);
                email.PutExtra(Android.Content.Intent.ExtraText, "");
                StartActivity(Intent.CreateChooser(email, Messages.Email_Subject_Android));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoMailClient);
            }
        }
        private void GoToAudioSettings()
        {
            Intent intent = new Intent(this, typeof(AudioSettingsPage));
            StartActivity(intent);
        }
        private void GoToStaticPage(string url, string title)
        {
            // StaticPage receives the URL and title as extras. WithNavigationStack is passed as
            // true for every entry opened from this menu.
            Intent intent = new Intent(this, typeof(StaticPage));
            intent.PutExtra("ContentURL", url);
            intent.PutExtra("ContentTitle", title);
            intent.PutExtra("WithNavigationStack", true);
            StartActivity(intent);
        }
        /// <summary>
        /// Runs as async void, so failures are caught here: any exception is logged and only the
        /// loading indicator is dismissed, leaving the user on this page.
        /// </summary>
        public async void DoLogOut(){
            try
            {
                ScreenUtility.StartLoading(this, "Logging Out");
                SELBERIOUtility.CheckNetwork(this);
                // Online, the server logout is awaited first. Its status code only decides whether
                // the response body is logged, and local cleanup then runs on the UI thread either
                // way. Offline, the same cleanup runs without a server call.
                if (!Globals.NetworkBroken)
                {
                    var response = await AndroidAPI.CallLogOut();
                    RunOnUiThread(() =>
                    {
                        if(response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Console.WriteLine(response.Content);
                        }
                        // For free users, the recently played list for the stored user name is
                        // deleted before all user defaults are removed. Session values are then
                        // cleared, and BackToLogin(true) also drops the stored credential.
                        if (Globals.IsFreeUser)
                        {
                            OfflineHelper.DeleteRecentlyPlayed(AndroidUserDefaultSetting.GetUserName());
                        }
                        AndroidUserDefaultSetting.RemoveAllUserDefault();
                        LoginUtility.CleanSessionValue();
                        BackToLogin(true);
                    });
                }
                else
                {
                    if (Globals.IsFreeUser)
                    {
                        OfflineHelper.DeleteRecentlyPlayed(AndroidUserDefaultSetting.GetUserName());
                    }
                    AndroidUserDefaultSetting.RemoveAllUserDefault();
                    LoginUtility.CleanSessionValue();
                    BackToLogin(true);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                ScreenUtility.StopLoading();
            }
        }
        /// <summary>
        /// Teardown order: optional credential removal, stop playback, unbind the music
        /// application, cancel notifications, dismiss the loading indicator, then open the main
        /// activity and finish this one.
        /// </summary>
        public void BackToLogin(bool IfRemoveKey){
            if (IfRemoveKey)
            {
                AndroidKeyChainUtility.RemoveCredential();
            }
            App.Current.QUATELORMediaService.Stop();
            App.Current.QUATELORMusicApplication.UnBind();
            QUATELORMediaCallbackEvent.CancellAllNotifcation();
            ScreenUtility.StopLoading();

            NavigationUtility.GoBackToMainActivity();
            this.Finish();
        }
        #endregion
        #region PlayerFooter Action
        void InitFooter()
        {
            // The footer is attached only when it is enabled globally and the current track has
            // both a footer view and a non-empty stream URL. The shared fragment is pointed at
            // this activity before any transaction.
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
                            // While the device is locked, no fragment transaction is committed,
                            // yet FooterLoaded is still set, so the next call uses Replace.
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var ft = SupportFragmentManager.BeginTransaction();
                                ft.Add(Resource.Id.frameFooterPlayer, viewFooter);
                                ft.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var ft = SupportFragmentManager.BeginTransaction();
                                ft.Replace(Resource.Id.frameFooterPlayer, viewFooter);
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
        void HandleMediaEnded(object sender, System.EventArgs e)
        {
            // With playlist looping on, the footer is re-initialized for the next track; otherwise
            // it only switches to the not-playing icon.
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
        void HandleErrorCatched(object sender, System.EventArgs e)
        {
            // Reports a generic failure, resets the footer icon to not playing and dismisses any
            // loading indicator.
            AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(false);
            }
            ScreenUtility.StopLoading();
        }

        void HandleMediaPrepared(object sender, System.EventArgs e)
        {
            // Prepared and playing-state events both re-run InitFooter and then sync the play icon
            // with Globals.isAudioPlaying.
            InitFooter();
            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }
        void HandleMediaPlayingState(object sender, System.EventArgs e)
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
