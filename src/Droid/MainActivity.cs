using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using AlertDialog = Android.App.AlertDialog;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Push;
using Newtonsoft.Json;
using RestSharp;

namespace RalreLor.Droid
{
    /// <summary>
    /// This is the launcher activity, locked to portrait. The intent filter lets a browsable VIEW
    /// intent with the ralrelor scheme and activation host open it as well. GetExtraValues then
    /// reads that link from Intent.Data.
    /// </summary>
    [Activity(Label = "@string/ApplicationName", Theme = "@style/NMLTheme.Login", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" }, DataScheme = "ralrelor", DataHost = "activation")]
    public class MainActivity : AppCompatActivity
    {
        // These view fields are looked up in SetupControls and stay null until OnCreate has called
        // it, so no code that runs before then may touch them.
        EditText txtUserName;
        EditText txtPassword;
        Button btnLogin;
        Button btnPreviewNML;
        Button btnForgotPassword;
        Button btnSignUp;
        TextView lblVersion;
        // This is the root layout of the login view. Tapping it hides the soft keyboard (see the
        // end of SetupControls).
        LinearLayout MainLinearLayoutLogin;

        //For Main Intent
        public bool ShowExpiredMessage { get; set; }
        // SetupControls fetches this from the system input method service. It is used only to hide
        // the keyboard when the background is tapped.
        private InputMethodManager imm;
        // The order of these steps matters. The layout is set first, because SetupControls finds
        // its views in it. The application object is published on App.Current before the service
        // is bound through it. The activation link is read before OnStart, which can start
        // ContinueToAutoLogin.
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Must come before SetupControls, because FindViewById finds nothing until a content
            // view exists.
            SetContentView(Resource.Layout.LoginView);
            //Making Sure App is pointing to live service
            if (string.IsNullOrEmpty(Globals.API_URL) || string.IsNullOrEmpty(Globals.CENTRAL_REPO))
            {
                // Defaults are applied only when the API URL or the central repository is empty,
                // so values already set on Globals are kept.
                LoginUtility.SetMobileAppDefault();
            }

            //Set Default Language = EN-GB
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            //EN-GB formatting for DateTime
            
            //Setup App Center
            AppCenter.Start("<APPCENTER_ANDROID_SECRET>",
                 typeof(Analytics), typeof(Crashes), typeof(Push));
            //Setup ScreenWidth and ScreenHeight
            ScreenUtility.SetTopOffset();


            //Setup MediaPlayer Service
            // The application object is published on App.Current before BindSELBERIOService, which is
            // reached through that property.
            App.Current.QUATELORMusicApplication = Application as QUATELORMusicApplication;
            // OnRestart later calls UnBind on this same application object.
            App.Current.QUATELORMusicApplication.BindSELBERIOService();

            //Get Values passed from LaunchScreen
            GetExtraValues();


            //Setup Controls
            SetupControls();
        }

        // OnStart runs on every start, including after OnRestart, so the version check and the
        // login step run again each time the activity becomes visible, not only at first launch.
        protected override void OnStart()
        {
            base.OnStart();

            // Assigned again here because OnStart also follows OnRestart, when OnCreate is not
            // called.
            App.Current.QUATELORMusicApplication = Application as QUATELORMusicApplication;

            //Setup Device Constants for API Calls
            OSUtility.SetupDeviceConstants();
            //Check for New Version and Auto Login after that
            CheckForNewVersion();
        }

        // Stops any loading indicator started by a pending call, so the indicator does not stay on
        // screen once another activity covers this one.
        protected override void OnPause()
        {
            base.OnPause();
            //Stop Loading
            ScreenUtility.StopLoading();

        }
        // Called only when a stopped activity comes back, before OnStart. It calls UnBind on the
        // application object that OnCreate used for BindSELBERIOService.
        protected override void OnRestart()
        {
            base.OnRestart();
            App.Current.QUATELORMusicApplication.UnBind();
        }
        // Notifications are cancelled for every user. A preview (free) user's recently played list
        // and all saved defaults are then removed, so preview state does not carry over to the
        // next launch; a subscriber's defaults are kept and only a log line is written.
        protected override void OnDestroy()
        {
            base.OnDestroy();
            QUATELORMediaCallbackEvent.CancellAllNotifcation();
            if (Globals.IsFreeUser)
            {
                // The user name is read here, before RemoveAllUserDefault clears the defaults on
                // the next line.
                OfflineHelper.DeleteRecentlyPlayed(AndroidUserDefaultSetting.GetUserName());
                AndroidUserDefaultSetting.RemoveAllUserDefault();
            }
            else
            {
                Console.WriteLine(DateTime.Now.ToString() + " - MainActivity : OnDestroy" + System.Environment.NewLine);
            }
        }

        // Reads what the launching intent carried. A missing ShowExpiredMessage extra gives false.
        // With no data URI, ActivationCode becomes null, and ContinueToAutoLogin then chooses
        // AutoLogin.
        private void GetExtraValues()
        {
            ShowExpiredMessage = Intent.GetBooleanExtra("ShowExpiredMessage", false);
            // The ralrelor://activation link the app was opened with, handled in ContinueToAutoLogin.
            AndroidGlobal.ActivationCode = Intent.Data?.ToString();
        }


        // Finds every view, styles it, and attaches click handlers. It must run after
        // SetContentView, and it runs only once, from OnCreate, so each handler is attached
        // exactly once.
        private void SetupControls()
        {
            //Setup View
            txtUserName = FindViewById<EditText>(Resource.Id.txtUserName);
            txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
            btnForgotPassword = FindViewById<Button>(Resource.Id.btnForgot);
            btnPreviewNML = FindViewById<Button>(Resource.Id.btnPreview);
            btnSignUp = FindViewById<Button>(Resource.Id.btnSignup);
            lblVersion = FindViewById<TextView>(Resource.Id.lblVersion);
            MainLinearLayoutLogin = FindViewById<LinearLayout>(Resource.Id.MainLinearLayoutLogin);
            // The cast is needed because GetSystemService returns a plain Java object.
            imm = (InputMethodManager)GetSystemService(InputMethodService);


            //Setup components
            txtUserName.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            // Puts the user-name icon inside the left side of the text box.
            SELBERIOUtility.SetEditTextIcon(
                txtUserName, SELBERIOIcon.Username, SELBERIOIconPosition.LeftSide);

            txtPassword.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            SELBERIOUtility.SetEditTextIcon(
               txtPassword, SELBERIOIcon.Password, SELBERIOIconPosition.LeftSide);
            // Lets the keyboard's Done action on the password field start the login (see
            // HandleEditorAction).
            txtPassword.EditorAction += HandleEditorAction;

            // The login button uses light blue text on a white rounded shape, which is the reverse
            // of the preview button below.
            btnLogin.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            btnLogin.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
            btnLogin.SetAllCaps(true);


            // The radius is the button's height as given in the layout. A 48-pixel-high button
            // gets a radius of 48, which rounds its ends fully. LayoutParameters.Height is the raw
            // layout value, so this expects a fixed height; wrap_content or match_parent would
            // give a negative number here.
            float cornerRadius = btnLogin.LayoutParameters.Height;
            GradientDrawable rShape = new GradientDrawable();
            rShape = BitmapUtility.GetRoundedCorners(this,
                               cornerRadius,
                               AndroidColors.SELBERIOColorWhite);

            // The Background property maps to setBackground, which exists only from API 16. Older
            // devices use the deprecated SetBackgroundDrawable instead.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                btnLogin.Background = rShape;
            }
            else
            {
                btnLogin.SetBackgroundDrawable(rShape);
            }
            // DoLogin checks the network and the input before any request is sent.
            btnLogin.Click += delegate
            {
                DoLogin();
            };
            //Other Buttons
            btnForgotPassword.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Medium, SELBERIOFontStyle.Normal);
            // The forgot-password and sign-up buttons are text-only links: white text on a
            // transparent background, in mixed case.
            btnForgotPassword.SetTextColor(AndroidColors.SELBERIOColorWhite);
            btnForgotPassword.SetBackgroundColor(Color.Transparent);
            btnForgotPassword.SetAllCaps(false);
            btnForgotPassword.Click += delegate
            {
                ForgotPassword();
            };
            // The preview button is drawn as the reverse of the login button: white text on a
            // light blue rounded shape.
            btnPreviewNML.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            btnPreviewNML.SetTextColor(AndroidColors.SELBERIOColorWhite);
            btnPreviewNML.SetAllCaps(true);


            // The radius and shape variables from the login button are reused here; the preview
            // button gets its own height-based radius.
            cornerRadius = btnPreviewNML.LayoutParameters.Height;
            rShape = new GradientDrawable();
            rShape = BitmapUtility.GetRoundedCorners(this,
                                cornerRadius,
                                AndroidColors.SELBERIOColorLightBlue);

            if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
            {
                btnPreviewNML.Background = rShape;
            }
            else
            {
                btnPreviewNML.SetBackgroundDrawable(rShape);
            }
            // PreviewNML starts a free session without asking for credentials.
            btnPreviewNML.Click += delegate
            {
                PreviewNML();
            };
            // Sign-up calls the auth API and, depending on the answer, opens account creation or
            // code activation.
            btnSignUp.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Medium, SELBERIOFontStyle.Normal);
            btnSignUp.SetTextColor(AndroidColors.SELBERIOColorWhite);
            btnSignUp.SetBackgroundColor(Color.Transparent);
            btnSignUp.SetAllCaps(false);
            btnSignUp.Click += delegate
            {
                DoSignUp();
            };

            lblVersion.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Light, SELBERIOFontStyle.Normal);
            lblVersion.SetTextColor(AndroidColors.SELBERIOColorWhite);
            // Shows the full version string, the same value CallAPIToCheckNewVersion compares
            // against the server's AppVersion.
            lblVersion.Text = AndroidAppVersion.GetAppFullVersion();

            //Hide Keyboard when View Clicked
            MainLinearLayoutLogin.Click += delegate
            {
                // Hides the keyboard using the layout's window token, whichever text box has
                // focus.
                imm.HideSoftInputFromWindow(MainLinearLayoutLogin.WindowToken, HideSoftInputFlags.None);
            };
        }
        //Check New Version
        private void ContinueToUpdatePage(MobileAppVersionModel model)
        {
            // Opens the server-supplied AppURL with a VIEW intent. With no model or an empty URL
            // nothing happens at all, not even ContinueToAutoLogin, so the user stays on the login
            // screen.
            if (model != null && !string.IsNullOrEmpty(model.AppURL))
            {
                var uri = Android.Net.Uri.Parse(model.AppURL);
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }
        }
        //AutoLogin
        private void ContinueToAutoLogin()
        {
            //Check if there is an activation code 
            if (AndroidGlobal.ActivationCode != null)
            {
                // A non-null code means the app was opened through a link, so the link is handled
                // instead of an automatic login.
                HandleOpenURL();
            }
            else
            {
                //AutoLogin
                AutoLogin();
            }
        }
        //Check For New Version
        private void CheckForNewVersion()
        {
            // Both branches and the catch lead on to the login step, so a failed network check or
            // an exception here does not hold up start-up. CallAPIToCheckNewVersion returns at its
            // first await, so any exception after that point is not caught by this try.
            try
            {
                //Check Network
                SELBERIOUtility.CheckNetwork(this);
                //Check Network
                if (!Globals.NetworkBroken)
                {
                    //Run API
                    CallAPIToCheckNewVersion();
                }
                else
                {
                    //Continue to AutoLogin
                    ContinueToAutoLogin();
                }
            }
            catch (Exception e)
            {
                // After logging the error, the version check is skipped and start-up moves on to
                // the login step.
                Console.WriteLine(e.Message);
                //Continue to AutoLogin
                ContinueToAutoLogin();
            }
        }
        // This method is async void, so the caller does not wait for it. The result is handled on
        // the UI thread, and every branch that does not show the update dialog ends in
        // ContinueToAutoLogin.
        private async void CallAPIToCheckNewVersion()
        {
            ScreenUtility.StartLoading(this, "Checking for Updates...");
            IRestResponse response = await AndroidAPI.CallCheckNewVersion();
            RunOnUiThread(() =>
            {

                //Stop Loading
                ScreenUtility.StopLoading();

                // This empty model is replaced by the deserialized one on success, or set to null
                // when the JSON is invalid.
                MobileAppVersionModel model = new MobileAppVersionModel();
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        // A body of JSON null also gives null here, and that is then treated like
                        // a failed check.
                        model = JsonConvert.DeserializeObject<MobileAppVersionModel>(response.Content);
                    }
                    catch (JsonException e)
                    {
                        Console.WriteLine(e.Message);
                        model = null;
                    }
                    // SiteID above zero marks a real answer. An update is offered only when the
                    // version strings differ and the server's build number is higher. For example,
                    // a server build of 120 against a local build of 118 qualifies; an equal or
                    // lower build never does, whatever the version strings say.
                    if (model != null && model.SiteID > 0)
                    {
                        //Compare Versions
                        if (model.AppVersion != AndroidAppVersion.GetAppFullVersion() && model.AppBuildNo > AndroidAppVersion.GetBuild())
                        {
                            //Check if we should show the new version message
                            if (model.BroadCastVersion && Globals.ShowUpdateToNewVersion)
                            {
                                // This is reached only when the server broadcasts the version and
                                // the prompt has not yet been answered; either dialog button sets
                                // ShowUpdateToNewVersion to false. From API 20 the platform dialog
                                // is used, and below that the support-library dialog. Both build
                                // the same view.
                                if ((int)Android.OS.Build.VERSION.SdkInt >= 20)
                                {
                                    //Show Message
                                    ShowNewVersionView(model);
                                }
                                else
                                {
                                    // Same dialog built with Android.Support.V7.App.AlertDialog
                                    // for devices below API 20.
                                    ShowNewVersionViewCompat(model);
                                }

                            }
                            else
                            {
                                //Continue
                                ContinueToAutoLogin();
                            }
                        }
                        else
                        {
                            //Continue
                            ContinueToAutoLogin();
                        }
                    }
                    else
                    {

                        //Continue
                        ContinueToAutoLogin();
                    }
                }
                else
                {
                    //Continue
                    ContinueToAutoLogin();
                }

            });
        }
        // Builds an empty dialog, shows it, and then swaps in the NewVersionAppView layout. Yes
        // opens the update page; No continues to the login step.
        private void ShowNewVersionView(MobileAppVersionModel model)
        {
            AlertDialog alert;
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage("");
                alert = builder.Create();

                // Returns before Show when the activity is finishing, because a dialog cannot be
                // attached to a window that is going away. On this path neither the dialog nor the
                // login step follows.
                if (this.IsFinishing)
                {
                    return;
                }
                // The custom layout is set only after Show, because an AlertDialog installs its
                // own content when it is first shown, and that would replace a view set earlier.
                alert.Show();

                Window window = alert.Window;
                window.SetContentView(Resource.Layout.NewVersionAppView);
                Drawable drawable;
                // Context.GetDrawable exists only from API 21. Older devices load the same color
                // resource through Resources.GetDrawable.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    drawable = GetDrawable(Resource.Color.NMLColorGrey);
                }
                else
                {
                    drawable = this.Resources.GetDrawable(Resource.Color.NMLColorGrey);
                }
                window.SetBackgroundDrawable(drawable);
                // Stretches the dialog window to the screen size held by ScreenUtility, so the
                // custom layout fills the screen.
                window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

                TextView lblTitle = window.FindViewById<TextView>(Resource.Id.lblAppMessage);
                lblTitle.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
                // The bold title shows the server's AppMessage; the body below uses the first
                // entry of NewVersionNotificationMessages.
                lblTitle.Text = model.AppMessage;

                TextView lblMessage = window.FindViewById<TextView>(Resource.Id.lblMessage);
                lblMessage.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
                lblMessage.Text = Messages.NewVersionNotificationMessages[0];

                Button btnYes = window.FindViewById<Button>(Resource.Id.btnYes);
                btnYes.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
                btnYes.SetTextColor(AndroidColors.SELBERIOColorWhite);


                // The Yes button gets the same height-based rounded shape as the preview button.
                float cornerRadius = btnYes.LayoutParameters.Height;
                GradientDrawable rShape = new GradientDrawable();
                rShape = BitmapUtility.GetRoundedCorners(this,
                                   cornerRadius,
                                   AndroidColors.SELBERIOColorLightBlue);

                if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                {
                    btnYes.Background = rShape;
                }
                else
                {
                    btnYes.SetBackgroundDrawable(rShape);
                }
                // Yes closes the dialog, marks the prompt as answered and opens the update URL.
                // The login step is not run on this path.
                btnYes.Click += delegate
                {
                    alert.Dismiss();
                    alert.Dispose();
                    Globals.ShowUpdateToNewVersion = false;
                    //Go to Update Page
                    ContinueToUpdatePage(model);
                };

                Button btnNo = window.FindViewById<Button>(Resource.Id.btnNo);
                btnNo.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
                btnNo.SetTextColor(AndroidColors.SELBERIOColorWhite);
                btnNo.SetBackgroundColor(Color.Transparent);
                // No closes the dialog, marks the prompt as answered, and carries on with the
                // start-up flow.
                btnNo.Click += delegate
                {
                    alert.Dismiss();
                    alert.Dispose();
                    Globals.ShowUpdateToNewVersion = false;
                    //Continue to AutoLogin
                    ContinueToAutoLogin();

                };


                alert.SetTitle("");
                alert.SetMessage("");
                // Touches outside the dialog do not close it, so one of the two buttons has to be
                // used to leave it.
                alert.SetCanceledOnTouchOutside(false);
            }
            catch (Exception e)
            {
                // Any failure while building the dialog falls back to the login step, so start-up
                // is not left waiting for an answer.
                ContinueToAutoLogin();
                Console.WriteLine(e.Message);
            }
        }
        // Copy of ShowNewVersionView using the support-library dialog, chosen for devices below
        // API 20. The layout, buttons and fallbacks are the same.
        private void ShowNewVersionViewCompat(MobileAppVersionModel model)
        {
            Android.Support.V7.App.AlertDialog alert;
            try
            {
                Android.Support.V7.App.AlertDialog.Builder builder = new Android.Support.V7.App.AlertDialog.Builder(this);
                builder.SetTitle("");
                builder.SetMessage("");
                alert = builder.Create();

                // The same finishing check as in ShowNewVersionView: the method returns with no
                // dialog and no login step.
                if (this.IsFinishing)
                {
                    return;
                }
                alert.Show();

                Window window = alert.Window;

                // As above, the layout replaces the dialog content only after Show.
                window.SetContentView(Resource.Layout.NewVersionAppView);
                Drawable drawable;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                {
                    drawable = GetDrawable(Resource.Color.NMLColorGrey);
                }
                else
                {
                    drawable = this.Resources.GetDrawable(Resource.Color.NMLColorGrey);
                }
                window.SetBackgroundDrawable(drawable);
                window.SetLayout(ScreenUtility.ScreenWidth, ScreenUtility.ScreenHeight);

                TextView lblTitle = window.FindViewById<TextView>(Resource.Id.lblAppMessage);
                lblTitle.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
                lblTitle.Text = model.AppMessage;

                TextView lblMessage = window.FindViewById<TextView>(Resource.Id.lblMessage);
                lblMessage.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
                lblMessage.Text = Messages.NewVersionNotificationMessages[0];

                Button btnYes = window.FindViewById<Button>(Resource.Id.btnYes);
                btnYes.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
                btnYes.SetTextColor(AndroidColors.SELBERIOColorWhite);


                float cornerRadius = btnYes.LayoutParameters.Height;
                GradientDrawable rShape = new GradientDrawable();
                rShape = BitmapUtility.GetRoundedCorners(this,
                                   cornerRadius,
                                   AndroidColors.SELBERIOColorLightBlue);

                if ((int)Android.OS.Build.VERSION.SdkInt >= 16)
                {
                    btnYes.Background = rShape;
                }
                else
                {
                    btnYes.SetBackgroundDrawable(rShape);
                }
                // Yes closes the dialog, marks the prompt as answered and opens the update page.
                btnYes.Click += delegate
                {
                    alert.Dismiss();
                    alert.Dispose();
                    Globals.ShowUpdateToNewVersion = false;
                    //Go to Update Page
                    ContinueToUpdatePage(model);
                };

                Button btnNo = window.FindViewById<Button>(Resource.Id.btnNo);
                btnNo.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
                btnNo.SetTextColor(AndroidColors.SELBERIOColorWhite);
                btnNo.SetBackgroundColor(Color.Transparent);
                // No closes the dialog, marks the prompt as answered and continues to the login
                // step.
                btnNo.Click += delegate
                {
                    alert.Dismiss();
                    alert.Dispose();
                    Globals.ShowUpdateToNewVersion = false;
                    //Continue to AutoLogin
                    ContinueToAutoLogin();

                };


                alert.SetTitle("");
                alert.SetMessage("");
                alert.SetCanceledOnTouchOutside(false);
            }
            catch (Exception e)
            {
                // Any failure here also falls back to the login step.
                ContinueToAutoLogin();
                Console.WriteLine(e.Message);
            }
        }
        //Login

        //Do Login
        private void DoLogin()
        {
            // A request is sent only when the network check passes and both fields are filled in.
            // When offline, a generic failure alert is shown instead. CallAPIToLogin is async
            // void, so errors in its await are not caught by this try.
            try
            {
                //Check Network
                SELBERIOUtility.CheckNetwork(this);
                //Check Network
                if (!Globals.NetworkBroken)
                {
                    // DoCheckInput shows its own alert when it fails, so nothing else is done
                    // here.
                    if (DoCheckInput())
                    {
                        //Start Loading
                        ScreenUtility.StartLoading(this, "");
                        //Call API
                        CallAPIToLogin();
                    }
                }
                else
                {
                    // The final false argument is passed through to AlertUtility.Alert unchanged,
                    // the same as in the other alerts.
                    AlertUtility.Alert(this, Messages.Gen_title,
                                       Messages.Gen_Failure, false);
                }
            }
            catch (Exception e)
            {
                //Stop Loading
                ScreenUtility.StopLoading();
                Console.WriteLine(e.Message);
            }
        }
        // Unlike DoLogin, sign-up needs no input; it starts loading and asks the auth API which
        // page should follow.
        private void DoSignUp()
        {
            try
            {
                //Check Network
                SELBERIOUtility.CheckNetwork(this);
                //Check Network
                if (!Globals.NetworkBroken)
                {
                    //Start Loading
                    ScreenUtility.StartLoading(this, "");
                    //Calls API
                    CallAPIToSignUp();
                }
                else
                {
                    AlertUtility.Alert(this, Messages.Gen_title,
                                       Messages.Gen_Failure, false);
                }
            }
            catch (Exception e)
            {
                //Stop Loading
                ScreenUtility.StopLoading();
                Console.WriteLine(e.Message);
            }
        }
        //Start Preview NML
        private void PreviewNML()
        {
            // Preview sets up the same free session whether or not the network check passes. It
            // then opens a fixed playlist folder in PlaylistItemsPage.
            try
            {
                ScreenUtility.StartLoading(this, "");
                //Check Network
                SELBERIOUtility.CheckNetwork(this);
                //Check Network
                if (!Globals.NetworkBroken)
                {
                    //User will be considered as free_user
                    Globals.IsFreeUser = true;
                    // IsFreeUser makes OnDestroy wipe the defaults later. ShowLastView is cleared,
                    // just as in GoToLastView.
                    Globals.ShowLastView = false;
                    // Clears any earlier subscriber's saved values before the preview user name is
                    // written on the next lines; the reverse order would erase that name.
                    AndroidUserDefaultSetting.RemoveAllUserDefault();
                    SessionModel sessionModel = new SessionModel();
                    sessionModel.AccessKey = Globals.Free_AccessKey;
                    sessionModel.SecretKey = Globals.Free_SecretKey;
                    // The preview session has fixed values: the shared free keys, bit rate "064"
                    // and WMA streaming.
                    sessionModel.BitRate = "064";
                    sessionModel.StreamingType = "WMA";
                    sessionModel.MemberName = "Preview NMLW";
                    sessionModel.SubscriberCategory = "PreviewNMLW";
                    AndroidUserDefaultSetting.SetUserDefault("UserName", "previewnmlw");
                    // Other pages read the session from here, so it must be set before the
                    // playlist page starts.
                    Globals.session = sessionModel;
                }
                else
                {
                    //User will be considered as free_user
                    Globals.IsFreeUser = true;
                    Globals.ShowLastView = false;
                    AndroidUserDefaultSetting.RemoveAllUserDefault();
                    SessionModel sessionModel = new SessionModel();
                    sessionModel.AccessKey = Globals.Free_AccessKey;
                    sessionModel.SecretKey = Globals.Free_SecretKey;
                    sessionModel.BitRate = "064";
                    sessionModel.StreamingType = "WMA";
                    sessionModel.MemberName = "Preview NMLW";
                    sessionModel.SubscriberCategory = "PreviewNMLW";
                    AndroidUserDefaultSetting.SetUserDefault("UserName", "previewnmlw");
                    Globals.session = sessionModel;
                }

                ScreenUtility.StopLoading();
                ResourcesModel PreviewNMLWModel = new ResourcesModel();
                PreviewNMLWModel.Name = "Fenvirel Music Library World";
                // The folder is passed as JSON under CurrentPlaylistFolder, the same key that
                // GoToLastView uses to reopen PlaylistItemsPage.
                PreviewNMLWModel.Resource = "/Free/NMLPlaylists/NMLW/77392";

                var intent = new Intent(this, typeof(PlaylistItemsPage));
                intent.PutExtra("CurrentPlaylistFolder", JsonConvert.SerializeObject(PreviewNMLWModel));
                // ClearTop closes any activities above an existing instance of the page in its
                // task.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(intent);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }
        //Start Forgot Password
        private void ForgotPassword()
        {
            try
            {
                // Opens the PasswordReset activity on top of this one.
                Intent intent = new Intent(this, typeof(PasswordReset));
                StartActivity(intent);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        //Setting default Login button as default action
        private void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done action is handled. Any other editor action stays unhandled, so the
            // keyboard's default behaviour applies to it.
            e.Handled = false;
            if (e.ActionId == ImeAction.Done)
            {
                DoLogin();
                e.Handled = true;
            }
        }
        //Check User Input
        private bool DoCheckInput()
        {

            //UserName empty
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                // The user name is checked first, so with both fields empty only the user-name
                // alert appears. A name made only of spaces passes, because IsNullOrEmpty does not
                // trim.
                AlertUtility.Alert(this, Messages.Val_title,
                                  Messages.Val_NoUserName, false);
                return false;
            }
            //Password empty
            if (string.IsNullOrEmpty(txtPassword.Text))
            {
                // The password is checked only once the user name is present.
                AlertUtility.Alert(this, Messages.Val_title,
                                  Messages.Val_NoPassword, false);
                return false;
            }
            //All checked
            return true;
        }
        //Login
        private async void CallAPIToLogin()
        {
            // The credentials are read when the request starts.
            IRestResponse response = await AndroidAPI.CallLogin(txtUserName.Text, txtPassword.Text);
            RunOnUiThread(() =>
            {
                Console.WriteLine(response.StatusCode);
                // The user name is read from the text box again on the UI thread. AfterCall_Login
                // stores credentials and offline data under that name.
                AfterCall_Login(response, txtUserName.Text);
            });
        }
        // Handles the reply for a manual login (Relogin false) and for AutoLogin's online refresh
        // (Relogin true). Success stores the session, decides on the expiry warning, saves the
        // credential and settings, and opens the last page. Every failure sets MsgStr instead, and
        // the block at the end handles it.
        private void AfterCall_Login(IRestResponse response, string username, bool Relogin = false)
        {
            string TitleStr = Messages.API_title;
            string MsgStr = "";
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    SessionModel sessionModel = new SessionModel();
                    // Invalid JSON makes this throw, and nothing in this method catches it. A body
                    // of JSON null gives null and leads to the prom_AutoLogin message.
                    sessionModel = JsonConvert.DeserializeObject<SessionModel>(response.Content);

                    if (sessionModel != null)
                    {
                        // The session is published before anything below reads Globals.session for
                        // the bit rate, member name and category.
                        Globals.session = sessionModel;
                        Globals.StudentStaleWarning = sessionModel.StaleWarningAccount;
                    }
                    if (sessionModel != null)
                    {

                        // The relogin path passes the saved user name. If that name is empty, the
                        // login is treated as failed.
                        if (!string.IsNullOrEmpty(username))
                        {
                            //Check for offline streaming usage for un uploaded files
                            AndroidDownloadHelper.UploadOfflineStreamingLogs(username);
                            //Check and delete expired content
                            AndroidDownloadHelper.DeleteAllExpiredOfflineContent(username);
                            //Calculating Remaining days before expiration
                            TimeSpan ts = sessionModel.SubscriptionExpiration.Subtract(DateTime.UtcNow);
                            // TimeSpan.Days truncates toward zero. An expiry 36 hours ahead gives
                            // 1, and one 12 hours in the past gives 0, which still counts as
                            // valid. Only a full day past the expiry gives -1 and counts as
                            // expired.
                            AndroidGlobal.RemainingDaysBeforeExpiration = ts.Days;

                            // Zero or more days left counts as valid. A negative value leads to
                            // the subscription-expired message.
                            if (AndroidGlobal.RemainingDaysBeforeExpiration >= 0)
                            {
                                //is Subscription about to expire??
                                if (AndroidGlobal.RemainingDaysBeforeExpiration <= Globals.AboutToExpireWarningDays)
                                {
                                    // The warning is raised only within AboutToExpireWarningDays,
                                    // and never for institutions or for AutoRenew "Y". If that
                                    // setting were 7, a personal account with 5 days left and no
                                    // auto-renew would be warned. ToLower uses the current
                                    // culture, which OnCreate sets to en-GB.
                                    if (sessionModel.SubscriberCategory.ToLower() == "institution")
                                    {
                                        Globals.SubscriptionAboutToExpireWarning = false;
                                    }
                                    else
                                    {
                                        if (sessionModel.AutoRenew == "Y")
                                        {
                                            Globals.SubscriptionAboutToExpireWarning = false;
                                        }
                                        else
                                        {
                                            Globals.SubscriptionAboutToExpireWarning = true;
                                        }
                                    }
                                }
                                else
                                {
                                    Globals.SubscriptionAboutToExpireWarning = false;
                                }


                                //Save Session credentials in keychain
                                AndroidKeyChainUtility.AddCredential(username, sessionModel);

                                //Get the Bit Rate From User Defualt Store
                                //Check if the user is still loging in or reloggin??
                                string BitRate = "";
                                // Choosing the bit rate. A relogin keeps the user's saved
                                // CurrentBitRate, then AndroidGlobal.BitRate, then the session's
                                // rate. A fresh login takes the session's rate from the server.
                                // Both fall back to "064". So a manual login replaces a saved
                                // choice of "128" with the server's rate, while a relogin keeps
                                // "128".
                                if (Relogin)
                                {
                                    if (!string.IsNullOrEmpty(AndroidUserDefaultSetting.GetUserDefault("CurrentBitRate")))
                                    {
                                        BitRate = AndroidUserDefaultSetting.GetUserDefault("CurrentBitRate");
                                    }
                                    else if (!string.IsNullOrEmpty(AndroidGlobal.BitRate))
                                    {
                                        BitRate = AndroidGlobal.BitRate;
                                    }
                                    else if (Globals.session != null && !string.IsNullOrEmpty(Globals.session.BitRate))
                                    {
                                        BitRate = Globals.session.BitRate;
                                    }
                                    else
                                    {
                                        BitRate = "064";
                                    }
                                }
                                else
                                {
                                    if (Globals.session != null && !string.IsNullOrEmpty(Globals.session.BitRate))
                                    {
                                        BitRate = Globals.session.BitRate;
                                    }
                                    else
                                    {
                                        BitRate = "064";
                                    }
                                }

                                // The chosen rate is written to both the defaults and
                                // AndroidGlobal, so the two stay in step.
                                AndroidUserDefaultSetting.SetUserDefault("CurrentBitRate", BitRate);
                                AndroidGlobal.BitRate = BitRate;

                                // The member name and category come from Globals.session, which on
                                // this path is the sessionModel stored above.
                                AndroidGlobal.MemberName = Globals.session.MemberName;
                                AndroidUserDefaultSetting.SetUserDefault("MemberName", Globals.session.MemberName);
                                AndroidUserDefaultSetting.SetUserDefault("UserName", username);
                                AndroidGlobal.SubscriberCategory = Globals.session.SubscriberCategory;
                                AndroidUserDefaultSetting.SetUserDefault("SubscriberCategory", Globals.session.SubscriberCategory);
                                // GoToLastView stops the loading indicator, so this path needs no
                                // StopLoading of its own.
                                GoToLastView();

                            }
                            else
                            {
                                //Subscription Expired
                                MsgStr = Messages.API_Login_SubscriptionExpired;
                            }
                        }
                        else
                        {
                            //Invalid Login Credentials
                            MsgStr = Messages.prom_AutoLogin;
                        }
                    }
                    else
                    {
                        //Empty Login Credentials
                        MsgStr = Messages.prom_AutoLogin;
                    }

                    break;
                // A 401 means the credentials were rejected.
                case HttpStatusCode.Unauthorized:
                    MsgStr = Messages.API_Login_Unauthorized;
                    break;
                // 406 and 403 are shown as turn-away messages. 406 uses the stale-student text.
                case HttpStatusCode.NotAcceptable:
                    TitleStr = Messages.API_TurnAway_title;
                    MsgStr = Messages.API_StudentLogin_Stale;
                    break;
                case HttpStatusCode.Forbidden:
                    TitleStr = Messages.API_TurnAway_title;
                    MsgStr = Messages.API_Login_Forbidden;
                    break;
                // 409 gives the same subscription-expired message as a negative day count.
                case HttpStatusCode.Conflict:
                    MsgStr = Messages.API_Login_SubscriptionExpired;
                    Console.WriteLine(response.StatusDescription);
                    break;
                // A 500 reuses the prompt to log in again, and the status text is logged.
                case HttpStatusCode.InternalServerError:
                    MsgStr = Messages.prom_AutoLogin;
                    Console.WriteLine(response.StatusDescription);
                    break;
                // Any other code ends here, including a request that got no response at all, which
                // RestSharp reports with StatusCode 0.
                default:
                    MsgStr = Messages.API_Login_OtherErr;
                    break;
            }
            // Any message means the login failed. All saved defaults are cleared, including the
            // last page and playback state, both text boxes are emptied, and loading stops before
            // the alert is shown.
            if (MsgStr.Length > 0)
            {
                //Remove the SessionModel and Stopping the Player
                AndroidUserDefaultSetting.RemoveAllUserDefault();
                txtUserName.Text = "";
                txtPassword.Text = "";

                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, TitleStr, MsgStr, false);
            }
        }
        //Account Activations
        private void HandleOpenURL()
        {
            try
            {
                if (AndroidGlobal.ActivationCode.Contains("ralrelor://activation"))
                {
                    AutoActivateAccount();
                }
                else
                {
                    AndroidGlobal.ActivationCode = "";
                }
            }
            catch (Exception e)
            {
                AndroidGlobal.ActivationCode = "";
                Console.WriteLine(e.Message);
            }
        }
        // Parses the activation link's query string and sends its five values to CallActivateUser.
        // Every path clears ActivationCode and stops loading. An alert appears when MsgStr holds a
        // message at the final check.
        private async void AutoActivateAccount()
        {
            ScreenUtility.StartLoading(this, "");
            string MsgStr = "";
            string TitleStr = "Account Activation";
            //Check Network
            SELBERIOUtility.CheckNetwork(this);
            //Check Network
            if (!Globals.NetworkBroken)
            {

                try
                {
                    string ActivationCode = AndroidGlobal.ActivationCode.Replace("ralrelor://activation?", "");
                    if (!string.IsNullOrEmpty(ActivationCode))
                    {
                        string[] arr = new string[5];
                        // Values are taken by position, not by name, so the order must be s, sb,
                        // u, st, e. Fewer than five parts throws IndexOutOfRangeException, and the
                        // catch below reports an unknown error.
                        arr = ActivationCode.Split('&');
                        // When any part is empty, no call is made. MsgStr then stays empty, so the
                        // method only clears the code and stops loading.
                        if (!string.IsNullOrEmpty(arr[0]) && !string.IsNullOrEmpty(arr[1])
                           && !string.IsNullOrEmpty(arr[2]) && !string.IsNullOrEmpty(arr[3])
                           && !string.IsNullOrEmpty(arr[4]))
                        {
                            string SignatureStr = arr[0].Replace("s=", "");
                            string SubscriberStr = arr[1].Replace("sb=", "");
                            // u and st must be whole numbers. Otherwise Convert.ToInt32 throws
                            // FormatException, which the catch below handles. From the example
                            // above, u=12 gives 12 and st=3 gives 3.
                            int UsersIDInt = Convert.ToInt32(arr[2].Replace("u=", ""));
                            int SubscriptionTypeIDInt = Convert.ToInt32(arr[3].Replace("st=", ""));
                            string ExpiresDateStr = arr[4].Replace("e=", "");

                            // The await is inside the try, so exceptions from the call are caught
                            // below.
                            IRestResponse response = await AndroidAPI.CallActivateUser(SignatureStr, SubscriberStr, UsersIDInt, SubscriptionTypeIDInt, ExpiresDateStr);

                            RunOnUiThread(() =>
                            {
                                // Status decides the message: OK means the account was activated,
                                // Unauthorized is read as already activated, and anything else
                                // gives a generic error.
                                if (response != null && response.StatusCode == HttpStatusCode.OK)
                                {
                                    //Account Sucessfully Activation
                                    MsgStr = "You have successfully activated your Fenvirel Music Library World Personal Playlist account.";
                                }
                                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    //Account Already Activation
                                    MsgStr = "Your Fenvirel Music Library World Personal Playlist account is already activated. Please try to login instead.";
                                }
                                else
                                {
                                    Console.WriteLine(response.StatusDescription);
                                    MsgStr = "An unknown error occurred while processing your request. Please try again.";
                                }
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    // A parsing or call failure clears the code and sets the generic error
                    // message.
                    AndroidGlobal.ActivationCode = "";
                    Console.WriteLine(e.Message);
                    MsgStr = "An unknown error occurred while processing your request. Please try again.";
                }
            }
            else
            {
                // When offline, the link is dropped and the general failure message is shown.
                AndroidGlobal.ActivationCode = "";
                MsgStr = Messages.Gen_Failure;
            }
            if (!string.IsNullOrEmpty(MsgStr) && MsgStr.Length > 0)
            {
                // This clears the same state as a failed login: the code, all saved defaults and
                // both text boxes.
                AndroidGlobal.ActivationCode = "";
                //Remove the SessionModel and Stopping the Player
                AndroidUserDefaultSetting.RemoveAllUserDefault();
                txtUserName.Text = "";
                txtPassword.Text = "";

                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, TitleStr, MsgStr, false);
            }
            else
            {
                // The code is cleared on this path as well.
                AndroidGlobal.ActivationCode = "";
                ScreenUtility.StopLoading();

            }

        }
        //AutoLogin
        private async void AutoLogin()
        {

            // The saved credential is an array read by position: 0 access key, 1 secret key, 2
            // window, 3 subscriber, 4 expiry text, 5 streaming type, 6 bit rate, 7 member name, 8
            // user name, 9 category, 10 auto-renew.
            string[] loginInfo = AndroidKeyChainUtility.GetSavedCredential();
            //Check Network
            SELBERIOUtility.CheckNetwork(this);
            //Check Network
            if (!Globals.NetworkBroken)
            {
                try
                {
                    //Check if a login exists
                    if (loginInfo.Length >= 10)
                    {
                        if (!string.IsNullOrEmpty(loginInfo[0]) && !string.IsNullOrEmpty(loginInfo[1]))
                        {
                            // Loading starts only once a refresh request is really going to be
                            // sent.
                            ScreenUtility.StartLoading(this, "");
                            Globals.session = new SessionModel();
                            Globals.session.AccessKey = loginInfo[0];
                            Globals.session.SecretKey = loginInfo[1];
                            IRestResponse response = await AndroidAPI.CallExtend();
                            RunOnUiThread(() =>
                           {

                               //Login the user with the User & Password
                               AfterCall_Login(response, AndroidUserDefaultSetting.GetUserName(), true);

                           });
                        }
                        else
                        {
                            ScreenUtility.StopLoading();
                            // Saved credentials without keys prompt the user to log in by hand.
                            AlertUtility.Alert(this, "", Messages.prom_AutoLogin, false);
                        }
                    }
                    else
                    {
                        ScreenUtility.StopLoading();
                    }
                }
                catch (Exception e)
                {
                    // Any failure during the online refresh is logged and the login screen stays.
                    Console.WriteLine(e.Message);
                    ScreenUtility.StopLoading();
                }
            }
            else
            {
                //Check if a login exists
                if (loginInfo.Length == 11)
                {

                    ScreenUtility.StartLoading(this, "");
                    SessionModel session = new SessionModel();
                    session.AccessKey = loginInfo[0];
                    session.SecretKey = loginInfo[1];
                    session.Window = Convert.ToInt32(loginInfo[2]);
                    session.Subscriber = loginInfo[3];
                    // Underscores in the saved expiry are turned back into colons, so "12_30_00"
                    // becomes "12:30:00".
                    session.SubscriptionExpires = loginInfo[4].Replace("_", ":");
                    session.StreamingType = loginInfo[5];
                    session.BitRate = loginInfo[6];
                    session.MemberName = loginInfo[7];

                    session.SubscriberCategory = loginInfo[9];
                    // An empty auto-renew value is read as "N", so the expiry warning below treats
                    // the account as not auto-renewing.
                    if (!string.IsNullOrEmpty(loginInfo[10]))
                    {
                        session.AutoRenew = loginInfo[10];
                    }
                    else
                    {
                        session.AutoRenew = "N";
                    }
                    Globals.session = session;
                    //Calculating Remaining days before expiration
                    TimeSpan ts = session.SubscriptionExpiration.Subtract(DateTime.UtcNow);
                    // Same truncated day count as in AfterCall_Login: 12 hours past the expiry
                    // still gives 0 and counts as valid.
                    AndroidGlobal.RemainingDaysBeforeExpiration = ts.Days;

                    if (AndroidGlobal.RemainingDaysBeforeExpiration >= 0)
                    {
                        //is Subscription about to expire??
                        if (AndroidGlobal.RemainingDaysBeforeExpiration <= Globals.AboutToExpireWarningDays)
                        {
                            // Same warning rule as in AfterCall_Login: institutions and AutoRenew
                            // "Y" are never warned.
                            if (session.SubscriberCategory.ToLower() == "institution")
                            {
                                Globals.SubscriptionAboutToExpireWarning = false;
                            }
                            else
                            {
                                if (session.AutoRenew == "Y")
                                {
                                    Globals.SubscriptionAboutToExpireWarning = false;
                                }
                                else
                                {
                                    //Show the SubscriptionAboutToExpire warning
                                    Globals.SubscriptionAboutToExpireWarning = true;
                                }
                            }

                        }
                        else
                        {
                            Globals.SubscriptionAboutToExpireWarning = false;
                        }
                        // The credential is saved again under the stored user name, entry 8.
                        AndroidKeyChainUtility.AddCredential(loginInfo[8],
                                                   session);

                        //Get the Bit Rate From User Defualt Store
                        string BitRate = "";
                        // Same precedence as a relogin: saved CurrentBitRate, then
                        // AndroidGlobal.BitRate, then the session's rate, then "064".
                        if (!string.IsNullOrEmpty(AndroidUserDefaultSetting.GetUserDefault("CurrentBitRate")))
                        {
                            BitRate = AndroidUserDefaultSetting.GetUserDefault("CurrentBitRate");
                        }
                        else if (!string.IsNullOrEmpty(AndroidGlobal.BitRate))
                        {
                            BitRate = AndroidGlobal.BitRate;
                        }
                        else if (Globals.session != null && !string.IsNullOrEmpty(Globals.session.BitRate))
                        {
                            BitRate = Globals.session.BitRate;
                        }
                        else
                        {
                            BitRate = "064";
                        }
                        AndroidUserDefaultSetting.SetUserDefault("CurrentBitRate", BitRate);
                        AndroidGlobal.BitRate = BitRate;
                        AndroidGlobal.MemberName = Globals.session.MemberName;
                        AndroidUserDefaultSetting.SetUserDefault("MemberName", Globals.session.MemberName);
                        // The stored user name is written back to the defaults, so later reads
                        // such as OnDestroy's GetUserName find it.
                        AndroidUserDefaultSetting.SetUserDefault("UserName", loginInfo[8]);
                        ScreenUtility.StopLoading();
                        GoToLastView();
                    }
                    else
                    {
                        //Remove the SessionModel and Stopping the Player
                        AndroidUserDefaultSetting.RemoveAllUserDefault();

                        // An expired offline session clears the saved defaults and the text boxes,
                        // then shows the subscription-expired alert.
                        txtUserName.Text = "";
                        txtPassword.Text = "";
                        ScreenUtility.StopLoading();
                        AlertUtility.Alert(this, Messages.API_title, Messages.API_Login_SubscriptionExpired, false);
                    }

                }
                else
                {

                    ScreenUtility.StopLoading();
                }
            }
        }
        //Sign Up
        private async void CallAPIToSignUp()
        {
            // The auth reply decides whether sign-up goes to account creation or to code
            // activation.
            IRestResponse response = await AndroidAPI.CallAuth();
            RunOnUiThread(() =>
            {

                Console.WriteLine(response.StatusCode);
                AfterCall_Auth(response);

            });
        }
        private void AfterCall_Auth(IRestResponse response)
        {
            // Only an OK reply with a body leads to account creation. Any other reply, including
            // an error status, opens code activation instead.
            if (response.StatusCode == HttpStatusCode.OK && response.Content != null)
            {
                SessionModel session = new SessionModel();
                session = JsonConvert.DeserializeObject<SessionModel>(response.Content);
                // The session is stored globally before CreateAccount starts.
                Globals.session = session; //Important
                GotoCreateAccount(session.Subscriber);
            }
            else
            {
                GotoCodeActivation();
            }
        }
        private void GotoCreateAccount(string subscriber)
        {
            ScreenUtility.StopLoading();

            Intent intent = new Intent(this, typeof(CreateAccount));
            // The subscriber from the auth reply is passed as University, and FromActivationCode
            // false marks that this page was not reached through code activation.
            intent.PutExtra("University", subscriber);
            intent.PutExtra("FromActivationCode", false);
            StartActivity(intent);
        }
        //OR
        private void GotoCodeActivation()
        {
            ScreenUtility.StopLoading();

            // This is the fallback when the auth call gives no usable session.
            Intent intent = new Intent(this, typeof(CodeActivation));
            StartActivity(intent);
        }
        //Last View
        private void GoToLastView()
        {
            // Marks the user as a subscriber, so OnDestroy keeps the defaults. It then restores
            // playback state from the saved JSON and opens the page named by LastViewController,
            // with HomePage as the fallback.
            ScreenUtility.StopLoading();
            Globals.IsFreeUser = false;
            Globals.ShowLastView = false;

            //Getting Current Playing
            string CurrentPlayingTrackStore = AndroidUserDefaultSetting.GetUserDefault("CurrentPlayingTrack");
            // Each piece of playback state is restored only when a value was saved. Malformed JSON
            // makes the deserializer throw, and nothing in this method catches it.
            if (!string.IsNullOrEmpty(CurrentPlayingTrackStore))
            {
                AndroidGlobal.CurrentPlayingTrack = JsonConvert
                    .DeserializeObject<TrackViewModel>(CurrentPlayingTrackStore);
            }

            //Getting Current Track List
            string CurrentPlayingListStore = AndroidUserDefaultSetting.GetUserDefault("CurrentPlayingList");
            if (!string.IsNullOrEmpty(CurrentPlayingListStore))
            {
                // The track is restored before the list so the index lookup below can use it.
                // FindIndex returns -1 when the track's Seq is not in the list, and Math.Max turns
                // that into 0. For example, Seq 5 at position 2 gives 2; a missing Seq gives the
                // first track.
                AndroidGlobal.CurrentPlayingList = JsonConvert
                    .DeserializeObject<List<TrackViewModel>>(CurrentPlayingListStore);
                // The service plays CurrentPlayingList[iPlayNumber], so the kept track's place in the list goes with it.
                if (AndroidGlobal.CurrentPlayingTrack != null)
                    Globals.iPlayNumber = Math.Max(0, AndroidGlobal.CurrentPlayingList.FindIndex(t => t.Seq == AndroidGlobal.CurrentPlayingTrack.Seq));
            }

            //Getting Current Track Queue
            string CurrentTrackGroupStore = AndroidUserDefaultSetting.GetUserDefault("CurrentTrackGroup");
            if (!string.IsNullOrEmpty(CurrentTrackGroupStore))
            {
                // The saved queue is restored under CurrentTrackGroup.
                AndroidGlobal.CurrentTrackGroup = JsonConvert
                    .DeserializeObject<List<TrackViewModel>>(CurrentTrackGroupStore);
            }

            //Getting Current Album Info
            string CurrentAlbumInfo = AndroidUserDefaultSetting.GetUserDefault("CurrentAlbumInfo");
            if (!string.IsNullOrEmpty(CurrentAlbumInfo))
            {

                // The album info for the restored track is restored as a TrackListModel.
                AndroidGlobal.CurrentAlbumInfo = JsonConvert.DeserializeObject<TrackListModel>(CurrentAlbumInfo);

            }

            //Getting isPlayListLoop Value
            string isPlayListLoop = AndroidUserDefaultSetting.GetUserDefault("isPlayListLoop");
            if (!string.IsNullOrEmpty(isPlayListLoop))
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case. Any other text
                // throws FormatException. A missing value gives false.
                Globals.isPlayListLoop = Convert.ToBoolean(isPlayListLoop);
            }
            else
            {
                Globals.isPlayListLoop = false;
            }

            //Getting isPlayListShuffle Value
            string isPlayListShuffle = AndroidUserDefaultSetting.GetUserDefault("isPlayListShuffle");
            if (!string.IsNullOrEmpty(isPlayListShuffle))
            {
                Globals.isPlayListShuffle = Convert.ToBoolean(isPlayListShuffle);
            }
            else
            {
                Globals.isPlayListShuffle = false;
            }

            // Nothing plays straight after login, whatever was playing when the state was saved.
            Globals.isAudioPlaying = false;

            //Getting isShowPlayingFooter value
            string isShowPlayingFooter = AndroidUserDefaultSetting.GetUserDefault("isShowPlayingFooter");
            // This flag is stored in the same way as the loop and shuffle flags and defaults to
            // false.
            if (!string.IsNullOrEmpty(isShowPlayingFooter))
            {
                Globals.isShowPlayingFooter = Convert.ToBoolean(isShowPlayingFooter);
            }
            else
            {
                Globals.isShowPlayingFooter = false;
            }


            //Populating UI
            string LastViewController = "";
            string LastPageStore = "";
            LastViewController = AndroidUserDefaultSetting.GetUserDefault("LastViewController");
            // The page name is stored as a JSON string, so the stored text "\"AlbumPage\"" gives
            // AlbumPage. A missing value becomes an empty string, which falls to the default case.
            LastViewController = !string.IsNullOrEmpty(LastViewController) ? JsonConvert
                .DeserializeObject<string>(LastViewController) : "";

            //Getting Last Active Menu
            string LastActiveMenu = AndroidUserDefaultSetting.GetUserDefault("LastActiveMenu");
            if (!string.IsNullOrEmpty(LastActiveMenu))
            {
                // A saved menu value replaces Globals.LastActiveMenu. When none is saved, the
                // current value is kept.
                Globals.LastActiveMenu = JsonConvert.DeserializeObject<Globals.MenuButton>(LastActiveMenu);
            }

            // A stored JSON null deserializes to null and opens HomePage, just like an empty or
            // unknown page name.
            if (LastViewController != null)
            {
                switch (LastViewController)
                {
                    // An album page needs LastCatalogueID. It is unwrapped from JSON and
                    // serialized again for the extra; without it the app opens HomePage.
                    case "AlbumPage":
                        LastPageStore = "";
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("LastCatalogueID");
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {

                            string CatalogueID = !string.IsNullOrEmpty(LastPageStore) ? JsonConvert
                                .DeserializeObject<string>(LastPageStore) : "";

                            Intent intent = new Intent(this, typeof(AlbumPage));
                            intent.PutExtra("CatalogueID", JsonConvert.SerializeObject(CatalogueID));
                            // Every page here is started with ClearTop and NewTask, so activities
                            // above an existing instance of the page in its task are closed.
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(HomePage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }

                        break;
                    // The player page needs a saved current track. Without one, the app falls back
                    // to the last album, and without that to HomePage.
                    case "AudioPlayerPage":
                        LastPageStore = "";
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("CurrentPlayingTrack");
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            AndroidGlobal.CurrentPlayingTrack = JsonConvert
                                .DeserializeObject<TrackViewModel>(LastPageStore);
                            Intent intent = new Intent(this, typeof(AudioPlayerPage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            LastPageStore = "";
                            LastPageStore = AndroidUserDefaultSetting.GetUserDefault("LastCatalogueID");

                            if (!string.IsNullOrEmpty(LastPageStore))
                            {
                                string CatalogueID = !string.IsNullOrEmpty(LastPageStore) ? JsonConvert
                                    .DeserializeObject<string>(LastPageStore) : "";

                                Intent intent = new Intent(this, typeof(AlbumPage));
                                intent.PutExtra("CatalogueID", JsonConvert.SerializeObject(CatalogueID));
                                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                                StartActivity(intent);
                            }
                            else
                            {
                                Intent intent = new Intent(this, typeof(HomePage));
                                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                                StartActivity(intent);
                            }

                        }

                        break;
                    // Pages that need no saved data are opened directly.
                    case "AudioSettingsPage":
                        LastPageStore = "";
                        Intent AudioSettingsPageintent = new Intent(this, typeof(AudioSettingsPage));
                        AudioSettingsPageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(AudioSettingsPageintent);
                        break;
                    case "BrowsePage":
                        LastPageStore = "";
                        Intent BrowsePageintent = new Intent(this, typeof(BrowsePage));
                        BrowsePageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(BrowsePageintent);
                        break;
                    // The category is restored from LastLoadedCategory and passed on as JSON.
                    // Without it the app opens BrowsePage.
                    case "CategoryPage":
                        LastPageStore = "";
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("LastLoadedCategory");
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            CategoryModel LoadedCategory = !string.IsNullOrEmpty(LastPageStore) ? JsonConvert
                                .DeserializeObject<CategoryModel>(LastPageStore) : null;

                            Intent intent = new Intent(this, typeof(CategoryPage));
                            intent.PutExtra("LoadedCategory", JsonConvert.SerializeObject(LoadedCategory));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(BrowsePage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        break;
                    // Same as AlbumPage, but it opens the offline album page.
                    case "OfflineAlbumPage":
                        LastPageStore = "";
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("LastCatalogueID");
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            string CatalogueID = !string.IsNullOrEmpty(LastPageStore) ? JsonConvert
                                .DeserializeObject<string>(LastPageStore) : "";

                            Intent intent = new Intent(this, typeof(OfflineAlbumPage));
                            intent.PutExtra("CatalogueID", JsonConvert.SerializeObject(CatalogueID));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(HomePage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        break;
                    case "OfflineContentAlbumsPage":
                        LastPageStore = "";
                        Intent OfflineContentAlbumsPageintent = new Intent(this, typeof(OfflineContentAlbumsPage));
                        OfflineContentAlbumsPageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(OfflineContentAlbumsPageintent);
                        break;
                    case "OfflineContentPlaylistsPage":
                        LastPageStore = "";
                        Intent OfflineContentPlaylistsPageintent = new Intent(this, typeof(OfflineContentPlaylistsPage));
                        OfflineContentPlaylistsPageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(OfflineContentPlaylistsPageintent);
                        break;
                    case "OfflineContentTypePage":
                        LastPageStore = "";
                        Intent OfflineContentTypePageintent = new Intent(this, typeof(OfflineContentTypePage));
                        OfflineContentTypePageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(OfflineContentTypePageintent);
                        break;
                    // The saved playlist JSON is passed on exactly as stored, without
                    // deserializing it. Without it the app opens PlaylistsPage.
                    case "OfflinePlaylistDataPage":
                        LastPageStore = "";
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("LastSelectedPlaylist");
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            Intent intent = new Intent(this, typeof(OfflinePlaylistDataPage));
                            intent.PutExtra("SelectedPlaylist", LastPageStore);
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(PlaylistsPage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        break;
                    case "OthersPage":
                        LastPageStore = "";
                        Intent OthersPageintent = new Intent(this, typeof(OthersPage));
                        OthersPageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(OthersPageintent);
                        break;
                    // Same as the offline playlist case, but for the online PlaylistDataPage.
                    case "PlaylistDataPage":
                        LastPageStore = "";
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("LastSelectedPlaylist");
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            Intent intent = new Intent(this, typeof(PlaylistDataPage));
                            intent.PutExtra("SelectedPlaylist", LastPageStore);
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(PlaylistsPage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        break;
                    // Reopens the saved playlist tab, or PlaylistsPage when none is saved.
                    case "PlaylistFoldersPage":
                        LastPageStore = "";
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("CurrentPlaylistTab");
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            Intent intent = new Intent(this, typeof(PlaylistFoldersPage));
                            intent.PutExtra("CurrentPlaylistTab", LastPageStore);
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(PlaylistsPage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        break;
                    // Reads CurrentPlaylistFolder, the key PreviewNML also uses, and passes it on
                    // as stored.
                    case "PlaylistItemsPage":
                        LastPageStore = "";
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("CurrentPlaylistFolder");
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            Intent intent = new Intent(this, typeof(PlaylistItemsPage));
                            intent.PutExtra("CurrentPlaylistFolder", LastPageStore);
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(PlaylistsPage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        break;
                    case "PlaylistsPage":
                        LastPageStore = "";
                        Intent PlaylistsPageintent = new Intent(this, typeof(PlaylistsPage));
                        PlaylistsPageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(PlaylistsPageintent);
                        break;
                    case "RecentAdditionsPage":
                        LastPageStore = "";
                        Intent RecentAdditionsPageintent = new Intent(this, typeof(RecentAdditionsPage));
                        RecentAdditionsPageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(RecentAdditionsPageintent);
                        break;
                    case "RecentlyPlayedPage":
                        LastPageStore = "";
                        Intent RecentlyPlayedPageintent = new Intent(this, typeof(RecentlyPlayedPage));
                        RecentlyPlayedPageintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(RecentlyPlayedPageintent);
                        break;
                    case "RegionPage":
                        LastPageStore = "";
                        // The stored continent is trimmed before the empty check, so a value made
                        // only of spaces counts as missing and the app opens BrowsePage.
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("LoadedContinent").Trim();
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            CategoryModel SelectedContinent = !string.IsNullOrEmpty(LastPageStore) ? JsonConvert
                                .DeserializeObject<CategoryModel>(LastPageStore) : null;

                            Intent intent = new Intent(this, typeof(RegionPage));
                            intent.PutExtra("SelectedContinent", JsonConvert.SerializeObject(SelectedContinent));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(BrowsePage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        break;
                    case "SearchPage":
                        LastPageStore = "";
                        // The search page always opens. The saved search text is added as an extra
                        // only when one exists.
                        LastPageStore = AndroidUserDefaultSetting.GetUserDefault("SearchBarText").Trim();

                        Intent intent1 = new Intent(this, typeof(SearchPage));
                        if (!string.IsNullOrEmpty(LastPageStore))
                        {
                            intent1.PutExtra("SearchBarText", JsonConvert
                                .DeserializeObject<string>(LastPageStore));
                        }
                        intent1.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(intent1);

                        break;
                    // A static page needs both the saved URL and the title. Without them the app
                    // opens OthersPage.
                    case "StaticPage":
                        LastPageStore = "";
                        string ContentURL = "";
                        string ContentTitle = "";
                        ContentURL = AndroidUserDefaultSetting.GetUserDefault("LastContentURL");
                        ContentTitle = AndroidUserDefaultSetting.GetUserDefault("LastContentTitle");
                        if (!string.IsNullOrEmpty(ContentURL) && !string.IsNullOrEmpty(ContentTitle))
                        {
                            Intent intent = new Intent(this, typeof(StaticPage));
                            intent.PutExtra("ContentURL", JsonConvert
                                .DeserializeObject<string>(ContentURL));
                            intent.PutExtra("ContentTitle", JsonConvert
                                .DeserializeObject<string>(ContentTitle));
                            // WithNavigationStack is set to true only on this path.
                            intent.PutExtra("WithNavigationStack", true);
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(OthersPage));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                            StartActivity(intent);
                        }

                        break;
                    // Any page name not listed above, including an empty one, opens HomePage.
                    default:
                        Intent DefaultViewintent = new Intent(this, typeof(HomePage));
                        DefaultViewintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                        StartActivity(DefaultViewintent);
                        break;
                }
            }
            else
            {
                // This path handles a page name that deserialized to null.
                Intent DefaultViewintent = new Intent(this, typeof(HomePage));
                DefaultViewintent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(DefaultViewintent);
            }
        }
    }
}
