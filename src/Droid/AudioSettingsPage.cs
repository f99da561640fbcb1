/*
 * Shows an activity for choosing streaming audio quality among three rows (premium, standard,
 * low), each enabled and ticked according to the account's maximum and stored bit rates. OnCreate
 * builds the menu bar, the action bar and the rows. OnStart records this page as the last view and
 * redraws the rows, and OnResume subscribes once to the shared media service and attaches the
 * now-playing footer. Tapping an enabled row stores the new bit rate and redraws. Tapping a
 * disabled row shows an upgrade or restriction dialog instead. OnStop unsubscribes only when the
 * device is unlocked; otherwise it builds a lock screen notification.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;

namespace RalreLor.Droid
{
    [Activity(Label = "", Theme = "@style/SELBERIOTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AudioSettingsPage : AppCompatActivity
    {
        Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        SELBERIOMenuBar SELBERIOMenuToolBar;

        /// <summary>
        /// Row, icon, main text and description views are looked up once in SetupControls and
        /// reused by LayoutSubviews, which must not run before SetupControls.
        /// </summary>
        LinearLayout RowPremium;
        LinearLayout RowStandard;
        LinearLayout RowLow;

        TextView IconPremium;
        TextView IconStandard;
        TextView IconLow;

        TextView MainTextPremium;
        TextView MainTextStandard;
        TextView MainTextLow;

        TextView DescriptionPremium;
        TextView DescriptionStandard;
        TextView DescriptionLow;

        AudioSettingsItem premiumOption;
        AudioSettingsItem standardOption;
        AudioSettingsItem lowestOption;

        /// <summary>
        /// Lazily creates the item on first read, so the getter never returns null, even after null
        /// has been assigned through the setter.
        /// </summary>
        public AudioSettingsItem PremiumOption
        {
            get
            {
                if(premiumOption == null)
                {
                    premiumOption = new AudioSettingsItem();
                }
                return premiumOption;
            }
            set
            {
                premiumOption = value;
            }
        }

        public AudioSettingsItem StandardOption
        {
            get
            {
                if (standardOption == null)
                {
                    standardOption = new AudioSettingsItem();
                }
                return standardOption;
            }
            set
            {
                standardOption = value;
            }
        }

        public AudioSettingsItem LowestOption
        {
            get
            {
                if (lowestOption == null)
                {
                    lowestOption = new AudioSettingsItem();
                }
                return lowestOption;
            }
            set
            {
                lowestOption = value;
            }
        }

        /// <summary>
        /// Both are string bit rates filled by GetCurrentBitRates. MaxBitRate is parsed with
        /// Convert.ToInt16 to decide which rows are enabled. SelectedBitRate is compared as an
        /// exact string against the list values.
        /// </summary>
        public string MaxBitRate { get; set; }
        public string SelectedBitRate { get; set; }

        FooterPlayerView viewFooter;
        /// <summary>
        /// True once the footer fragment has been added to MainLayout; later loads use Replace
        /// instead of Add. Any failed footer precondition resets it.
        /// </summary>
        bool FooterLoaded;
        /// <summary>
        /// Guards against subscribing the media handlers twice, which would run every handler twice
        /// per event.
        /// </summary>
        bool EventHanlderLoaded;

        /// <summary>
        /// SetContentView must come before SetupControls, because every FindViewById in the helpers
        /// reads from this layout.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.AudioSettingsPage);

            NavigationUtility.AddNewPage("AudioSettingsPage");

            InitMenuToolBar();
            InitActionBar();            
            SetupControls();
        }

        protected override void OnStart()
        {
            // The last view and menu are saved both in memory and as JSON-serialized user
            // defaults, so they persist beyond this process.
            base.OnStart();            

            Globals.LastActiveMenu = Globals.MenuButton.Others;
            Globals.LastViewController = "AudioSettingsPage";

            //= SAVE DEFAULTS =
            AndroidUserDefaultSetting.SetUserDefault("LastViewController", JsonConvert.SerializeObject("AudioSettingsPage"));
            AndroidUserDefaultSetting.SetUserDefault("LastActiveMenu", JsonConvert.SerializeObject(Globals.MenuButton.Others));

            SELBERIOMenuToolBar.InitMenuBar();
            // Redraws tick marks and colours from the flags set in SetupControls or SaveSettings,
            // after the bit rates have been read again.
            LayoutSubviews();            
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Home is handled by GoBackToPrevious, but the base call still runs and its result
                // is returned.
                GoBackToPrevious();
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // The base implementation is not called, so GoBackToPrevious alone decides where Back
            // goes.
            GoBackToPrevious();
        }

        protected override void OnStop()
        {
            base.OnStop();
            // While the device is locked the media handlers stay subscribed and EventHanlderLoaded
            // stays true, so OnResume does not subscribe them a second time.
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
                // SDK level 20 and below use the compat builder; level 21 and above use the
                // regular one.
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

            // Subscribes only after a fresh start or after OnStop has removed the handlers on an
            // unlocked device.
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

            try
            {
                // Refreshes the footer's album info and play icon whenever focus changes, such as
                // when a dialog closes, so it reflects any playback change made elsewhere.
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

        #region support functions

        private void InitMenuToolBar()
        {
            LinearLayout rltvMenu = FindViewById<LinearLayout>(Resource.Id.navigation_bar);
            SELBERIOMenuToolBar = new SELBERIOMenuBar(this, rltvMenu);
        }

        private void InitActionBar()
        {
            FontIconDrawable fontDrawable = new FontIconDrawable(Android.App.Application.Context
                , FontAwesome_5_Regular.angle_left.ToString()
                , AndroidColors.SELBERIOColorWhite
                , 48
                , SELBERIOFontWeight.Regular);
            // The cast truncates the density before multiplying: density 2.75 gives 24 * 2 = 48
            // pixels. A zero or negative density falls back to 48.
            if (ScreenUtility.ScreenDensity > 0)
            {
                fontDrawable.size = 24 * (int)ScreenUtility.ScreenDensity;
            }
            else
            {
                fontDrawable.size = 48;
            }

            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.SELBERIOToolbar);
            SetSupportActionBar(SELBERIOToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(fontDrawable);

            // Inflating with a null root drops any layout params from the XML; centring comes from
            // the ActionBar LayoutParams passed to SetCustomView.
            var title = LayoutInflater.From(this).Inflate(Resource.Layout.actionbar_title_layout, null);
            title.FindViewById<TextView>(Resource.Id.action_bar_title).Text = "Audio Settings";
            var lp = new Android.Support.V7.App.ActionBar.LayoutParams((int)GravityFlags.Center);

            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(title, lp);
        }

        private void SetupControls()
        {
            // Must run first, because the enabled and selected checks below parse MaxBitRate and
            // compare SelectedBitRate.
            GetCurrentBitRates();

            RowPremium = FindViewById<LinearLayout>(Resource.Id.audioset_row_premium);
            // The handler reads EnabledItem at tap time. An enabled row gives showMessage false
            // and saves the rate; a disabled row gives true and only shows a dialog.
            RowPremium.Click += delegate
            {
                SaveSettings(Messages.AudioSettings_MenuListValue[0], !this.PremiumOption.EnabledItem);
            };

            IconPremium = FindViewById<TextView>(Resource.Id.audioset_icon_premium);
            IconPremium.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Regular);
            // Reads SelectedItem before the flags below are set. The OnStart call to
            // LayoutSubviews redraws the tick with the final values.
            IconPremium.Text = this.PremiumOption.SelectedItem ? FontAwesome_5_Regular.check.ToString() : "";

            MainTextPremium = FindViewById<TextView>(Resource.Id.audioset_labelmaintext_premium);
            MainTextPremium.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            MainTextPremium.Text = Messages.AudioSettings_MenuListText[0];

            DescriptionPremium = FindViewById<TextView>(Resource.Id.audioset_description_premium);
            DescriptionPremium.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Light, SELBERIOFontStyle.Normal);
            DescriptionPremium.Text = Messages.AudioSettings_Description[0];

            // A free user can never pick premium, whatever bit rate is stored.
            if(Globals.IsFreeUser)
            {
                //=== FREE USER ===
                this.PremiumOption.EnabledItem = false;
                this.PremiumOption.SelectedItem = false;
            }
            else
            {
                //=== SUBSCRIPTION ===
                this.PremiumOption.EnabledItem = Convert.ToInt16(MaxBitRate) >= 320 ? true : false;

                //Display checkbox based on the selected bit rate
                this.PremiumOption.SelectedItem = SelectedBitRate == Messages.AudioSettings_MenuListValue[0] ? true : false;
            }

            RowStandard = FindViewById<LinearLayout>(Resource.Id.audioset_row_standard);
            RowStandard.Click += delegate
            {
                SaveSettings(Messages.AudioSettings_MenuListValue[1], !this.StandardOption.EnabledItem);
            };
            
            IconStandard = FindViewById<TextView>(Resource.Id.audioset_icon_standard);
            IconStandard.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Regular);
            IconStandard.Text = this.StandardOption.SelectedItem ? FontAwesome_5_Regular.check.ToString() : "";

            MainTextStandard = FindViewById<TextView>(Resource.Id.audioset_labelmaintext_standard);
            MainTextStandard.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            MainTextStandard.Text = Messages.AudioSettings_MenuListText[1];

            DescriptionStandard = FindViewById<TextView>(Resource.Id.audioset_description_standard);
            DescriptionStandard.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Light, SELBERIOFontStyle.Normal);
            DescriptionStandard.Text = Messages.AudioSettings_Description[1];

            if (Globals.IsFreeUser)
            {
                //=== FREE USER ===
                this.StandardOption.EnabledItem = false;
                this.StandardOption.SelectedItem = false;
            }
            else
            {
                //=== SUBSCRIPTION ===
                this.StandardOption.EnabledItem = Convert.ToInt16(MaxBitRate) >= 128 ? true : false;

                //Display checkbox based on the selected bit rate
                this.StandardOption.SelectedItem = SelectedBitRate == Messages.AudioSettings_MenuListValue[1] ? true : false;
            }

            RowLow = FindViewById<LinearLayout>(Resource.Id.audioset_row_low);
            RowLow.Click += delegate
            {
                SaveSettings(Messages.AudioSettings_MenuListValue[2], !this.LowestOption.EnabledItem);
            };
            
            IconLow = FindViewById<TextView>(Resource.Id.audioset_icon_low);
            IconLow.Typeface = AndroidFonts.FontAwesome5(SELBERIOFontWeight.Regular);
            IconLow.Text = this.LowestOption.SelectedItem ? FontAwesome_5_Regular.check.ToString() : "";

            MainTextLow = FindViewById<TextView>(Resource.Id.audioset_labelmaintext_low);
            MainTextLow.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.SemiBold, SELBERIOFontStyle.Normal);
            MainTextLow.Text = Messages.AudioSettings_MenuListText[2];

            DescriptionLow = FindViewById<TextView>(Resource.Id.audioset_description_low);
            DescriptionLow.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Light, SELBERIOFontStyle.Normal);
            DescriptionLow.Text = Messages.AudioSettings_Description[2];

            if (Globals.IsFreeUser)
            {
                //=== FREE USER ===
                this.LowestOption.EnabledItem = true;
                this.LowestOption.SelectedItem = true;
            }
            else
            {
                //=== SUBSCRIPTION ===
                this.LowestOption.EnabledItem = Convert.ToInt16(MaxBitRate) >= 64 ? true : false;

                //Display checkbox based on the selected bit rate
                this.LowestOption.SelectedItem = SelectedBitRate == Messages.AudioSettings_MenuListValue[2] ? true : false;
            }
        }

        /// <summary>
        /// Reads the bit rates again but does not recompute the enabled or selected flags; it only
        /// draws ticks and text colours from the flags already set. Any exception, such as a view
        /// still being null, is logged and the rest of the redraw is skipped.
        /// </summary>
        private void LayoutSubviews()
        {
            try
            {
                GetCurrentBitRates();

                IconPremium.Text = this.PremiumOption.SelectedItem ? FontAwesome_5_Regular.check.ToString() : "";
                IconStandard.Text = this.StandardOption.SelectedItem ? FontAwesome_5_Regular.check.ToString() : "";
                IconLow.Text = this.LowestOption.SelectedItem ? FontAwesome_5_Regular.check.ToString() : "";

                if (this.PremiumOption.EnabledItem)
                {
                    MainTextPremium.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
                    DescriptionPremium.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
                }
                else
                {
                    MainTextPremium.SetTextColor(AndroidColors.DisabledMenu);
                    DescriptionPremium.SetTextColor(AndroidColors.DisabledMenu);
                }

                if (this.StandardOption.EnabledItem)
                {
                    MainTextStandard.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
                    DescriptionStandard.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
                }
                else
                {
                    MainTextStandard.SetTextColor(AndroidColors.DisabledMenu);
                    DescriptionStandard.SetTextColor(AndroidColors.DisabledMenu);
                }

                if (this.LowestOption.EnabledItem)
                {
                    MainTextLow.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
                    DescriptionLow.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
                }
                else
                {
                    MainTextLow.SetTextColor(AndroidColors.DisabledMenu);
                    DescriptionLow.SetTextColor(AndroidColors.DisabledMenu);
                }                
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void GoBackToPrevious()
        {
            // Leaves by finishing this activity only when there is a previous page and it is not
            // this page; the comparison ignores case.
            if (!String.IsNullOrEmpty(NavigationUtility.GetPreviousPage()))
            {
                if (NavigationUtility.GetPreviousPage().ToLower() != "audiosettingspage")
                {
                    NavigationUtility.RemoveLastPage();
                    this.Finish();
                }
                else
                {
                    // Reached when this page is itself the previous entry. Clears the navigation
                    // stack and opens OthersPage instead. NewTask is needed because the activity
                    // is started from the application context rather than an activity.
                    var othersIntent = new Intent(Android.App.Application.Context, typeof(OthersPage));
                    othersIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);

                    NavigationUtility.ClearNavigationStack();
                    Android.App.Application.Context.StartActivity(othersIntent);
                }
            }
            else
            {
                var othersIntent = new Intent(Android.App.Application.Context, typeof(OthersPage));
                othersIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);

                NavigationUtility.ClearNavigationStack();
                Android.App.Application.Context.StartActivity(othersIntent);
            }

        }

        /// <summary>
        /// Picks the selected rate by first non-empty source: the stored user default, then
        /// AndroidGlobal.BitRate, then the session's rate, then "064". The maximum comes only from
        /// the session, else "064". A locally stored rate can therefore differ from the session's
        /// maximum.
        /// </summary>
        private void GetCurrentBitRates()
        {
            SelectedBitRate = "";
            if (!String.IsNullOrEmpty(AndroidUserDefaultSetting.GetUserDefault("CurrentBitRate")))
            {
                SelectedBitRate = AndroidUserDefaultSetting.GetUserDefault("CurrentBitRate");
            }
            else if (!String.IsNullOrEmpty(AndroidGlobal.BitRate))
            {
                SelectedBitRate = AndroidGlobal.BitRate;
            }
            else if (Globals.session != null && !String.IsNullOrEmpty(Globals.session.BitRate))
            {
                SelectedBitRate = Globals.session.BitRate;
            }
            else// without a session the user is not logged in and is treated as a free user
            {
                SelectedBitRate = "064";
            }

            MaxBitRate = "";
            if (Globals.session != null && !String.IsNullOrEmpty(Globals.session.BitRate))
            {
                MaxBitRate = Globals.session.BitRate;
            }
            else// without a session the user is not logged in and is treated as a free user
            {
                MaxBitRate = "064";
            }
        }

        /// <summary>
        /// showMessage is true when the tapped row is disabled. A disabled row only shows a dialog
        /// and an enabled row saves the rate, except for free users, who are never saved for.
        /// </summary>
        private void SaveSettings(String bitrate, bool showMessage)
        {
            if (Globals.IsFreeUser)
            {
                //=== FREE USER INFO ===
                if (showMessage)
                {
                    AlertUtility.Alert(this, "", Messages.Gen_PreviewSELBERIO_CannotPlay, false);
                }
            }
            else
            {
                //=== PAID USER ===
                if (showMessage)
                {
                    // Institution subscribers get a fixed message and cannot reach the contact
                    // dialog.
                    if (!String.IsNullOrEmpty(AndroidGlobal.SubscriberCategory) && AndroidGlobal.SubscriberCategory == "Institution")
                    {
                        AlertUtility.Alert(this, "", Messages.AudioSettings_AlertMessage[1], false);
                        return;
                    }
                    else
                    {
                        // Maps the value to its display name: value 0 gives text 0, value 1 gives
                        // text 1, and any other value falls back to text 2.
                        var sQuality = bitrate == Messages.AudioSettings_MenuListValue[0] ? Messages.AudioSettings_MenuListText[0] : (bitrate == Messages.AudioSettings_MenuListValue[1] ? Messages.AudioSettings_MenuListText[1] : Messages.AudioSettings_MenuListText[2]);
                        String message = String.Format(Messages.AudioSettings_AlertMessage[0], sQuality);
                        Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(this).Create();
                        // Stops before showing the dialog when the activity is already closing, so
                        // no dialog opens on a finishing window.
                        if (this.IsFinishing) return;
                        alert.SetTitle("");
                        alert.SetMessage(message);
                        alert.SetCanceledOnTouchOutside(false);
                        //: Contact Customer Service
                        alert.SetButton("Contact Customer Service", (c, ev) =>
                        {
                            // The subject names the quality that was tapped, for example the
                            // premium text followed by " Subscription Inquiry".
                            SendEmailToCS(Messages.Email_Subject_Android + " - " + sQuality + " Subscription Inquiry");
                        });
                        //: Cancel
                        alert.SetButton2("Cancel", (c, ev) =>
                        {
                            alert.Dispose();
                        });

                        alert.Show();
                        return;
                    }
                }
                else
                {
                    // Written to both the in-memory global and the user default, so the next
                    // GetCurrentBitRates call, including the one in LayoutSubviews, reads back
                    // this value.
                    AndroidGlobal.BitRate = bitrate;
                    AndroidUserDefaultSetting.SetUserDefault("CurrentBitRate", bitrate);

                    SelectedBitRate = bitrate;
                    // At most one row ends up ticked, because each flag tests the same
                    // SelectedBitRate against a different list value.
                    this.PremiumOption.SelectedItem = SelectedBitRate == Messages.AudioSettings_MenuListValue[0] ? true : false;
                    this.StandardOption.SelectedItem = SelectedBitRate == Messages.AudioSettings_MenuListValue[1] ? true : false;
                    this.LowestOption.SelectedItem = SelectedBitRate == Messages.AudioSettings_MenuListValue[2] ? true : false;

                    LayoutSubviews();
                }
            }
        }

        private void SendEmailToCS(String Email_Subject)
        {
            try
            {
                String[] TO = { Globals.SupportEmail };
                // ACTION_SENDTO with a bare mailto: URI limits the chooser to email apps. The
                // recipient and subject travel as extras.
                Intent emailIntent = new Intent(Intent.ActionSendto);
                emailIntent.SetData(Android.Net.Uri.Parse("mailto:"));
                emailIntent.PutExtra(Intent.ExtraEmail, TO);
                emailIntent.PutExtra(Intent.ExtraSubject, Email_Subject);
                emailIntent.PutExtra(Intent.ExtraText, "");
                StartActivity(Intent.CreateChooser(emailIntent, Email_Subject));
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoMailClient, false);
            }
        }

        /// <summary>
        /// Attaches the shared footer fragment of the current track only when the footer is
        /// enabled, a track with a footer exists and the track has a stream URL. The fragment is
        /// re-pointed at this activity each time.
        /// </summary>
        private void InitFooter()
        {
            if (Globals.isShowPlayingFooter)
            {
                if (AndroidGlobal.CurrentPlayingTrack != null && AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter != null)
                {
                    if (!String.IsNullOrEmpty(AndroidGlobal.CurrentPlayingTrack.UrlStream))
                    {
                        viewFooter = AndroidGlobal.CurrentPlayingTrack.viewPlayerFooter;
                        viewFooter.activity = this;
                        AndroidGlobal.currentPlayingActivity = this;

                        if (!FooterLoaded)
                        {
                            FooterLoaded = true;
                            // While the device is locked, no transaction runs but FooterLoaded
                            // stays true, so the next successful call uses Replace.
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var trackTrans = this.SupportFragmentManager.BeginTransaction();
                                trackTrans.Add(Resource.Id.MainLayout, viewFooter);
                                trackTrans.Commit();
                            }
                        }
                        else
                        {
                            FooterLoaded = true;
                            if (!ScreenUtility.isDeviceLocked(this))
                            {
                                var trackTrans = this.SupportFragmentManager.BeginTransaction();
                                trackTrans.Replace(Resource.Id.MainLayout, viewFooter);
                                trackTrans.Commit();
                            }
                        }
                    }
                    else
                    {
                        // Resetting the flag makes the next successful load Add the fragment again
                        // rather than Replace it.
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
        /// When the playlist loops, the next track may already be current, so the footer is
        /// rebuilt. Otherwise the icon is set to the stopped state.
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
        /// Shows a generic failure alert, resets the play icon and hides any loading indicator so
        /// the screen is not left waiting.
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
        /// Prepared and playing-state events both rebuild the footer, because a new track may bring
        /// a new footer, and then sync its icon with the global playing flag.
        /// </summary>
        private void HandleMediaPrepared(object sender, EventArgs e)
        {
            InitFooter();

            if (viewFooter != null)
            {
                viewFooter.SetPlayIcons(Globals.isAudioPlaying);
            }
        }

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
