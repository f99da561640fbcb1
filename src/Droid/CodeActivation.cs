/*
 * Collects an activation code, sends it to the server and, when the server accepts it, opens the
 * account creation screen. OnCreate inflates the layout first, then InitActionBar and
 * SetupControls look up views in it, so that order is needed. A tap on submit flows through
 * ToSendCode (network and empty check), then DoActivateCode (loading indicator and API call), then
 * AfterCall_AuthCode. AfterCall_AuthCode stores the returned session in Globals and passes its
 * Subscriber to CreateAccount as the "University" extra. A failure at each stage ends in an alert
 * rather than navigation.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using RestSharp;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.PM;
using Newtonsoft.Json;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;

namespace RalreLor.Droid
{
    [Activity(Label = "", Theme = "@style/SELBERIOTheme.Transparent", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CodeActivation : AppCompatActivity
    {
        #region GLOBALS
        /// <summary>
        /// View references are filled in by SetupControls and InitActionBar, so they are null until
        /// OnCreate has run those methods.
        /// </summary>
        EditText txtActivationCode;
        TextView lblTitle, lblDescription;
        Button btnSubmit;
        LinearLayout linearLayout;
        /// <summary>
        /// Kept so the layout click handler can hide the soft keyboard without fetching the service
        /// again.
        /// </summary>
        InputMethodManager imm;
        Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        #endregion

        #region ACTIVITY METHODS
        /// <summary>
        /// Activity On Create Method
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Must come before the two setup calls, since FindViewById finds views only in the
            // inflated layout.
            SetContentView(Resource.Layout.LensActivate);
            InitActionBar();
            SetupControls();
        }

        /// <summary>
        /// Android on create menu
        /// </summary>
        /// <returns>The create options menu.</returns>
        /// <param name="menu">Menu.</param>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // No items are added, so the toolbar shows only the home arrow configured in
            // InitActionBar.
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Android event when menu item is selected.
        /// </summary>
        /// <returns>The options item selected.</returns>
        /// <param name="item">Item.</param>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar's up arrow arrives as the platform Home id. It returns to the main
            // activity instead of finishing this one, and the base call below still runs for every
            // item.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                NavigationUtility.GoBackToMainActivity();
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Initialize Action Bar
        /// </summary>
        private void InitActionBar()
        {
            //nav icon
            FontIconDrawable icon = new FontIconDrawable(Application.Context, '\uF053'.ToString(), AndroidColors.SELBERIOColorWhite, 48, SELBERIOFontWeight.Regular);
            //if dpi is not zero then set to 24dp else 48 px
            icon.size = ((ScreenUtility.ScreenDensity > 0) ? (24 * (int)ScreenUtility.ScreenDensity) : 48);

            // The toolbar has to be installed as the support action bar before the next lines
            // configure SupportActionBar.
            SELBERIOToolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.ToolBar);
            SetSupportActionBar(SELBERIOToolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            // Replaces the default up arrow with the font icon. Its size was set above to 24 times
            // the density, e.g. density 3 gives 72; a density of zero or less gives 48. The int
            // cast drops any fraction before multiplying.
            SupportActionBar.SetHomeAsUpIndicator(icon);
        }

        /// <summary>
        /// Setup controls
        /// </summary>
        private void SetupControls()
        {
            txtActivationCode = FindViewById<EditText>(Resource.Id.txtActivationCode);
            lblTitle = FindViewById<TextView>(Resource.Id.lblTitle);
            lblDescription = FindViewById<TextView>(Resource.Id.lblDescription);
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            linearLayout = FindViewById<LinearLayout>(Resource.Id.linearLayout);
            // Fetched once here and used by the layout click handler to hide the keyboard.
            imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

            //Activation code
            txtActivationCode.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            SELBERIOUtility.SetEditTextIcon(txtActivationCode, SELBERIOIcon.Pincode, SELBERIOIconPosition.LeftSide);

            //Title
            lblTitle.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.ExtraBold, SELBERIOFontStyle.Normal);
            lblTitle.SetTextColor(AndroidColors.SELBERIOColorWhite);
            lblTitle.Text = Messages.Gen_ActivationTitle;

            //Description
            lblDescription.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Light, SELBERIOFontStyle.Normal);
            lblDescription.SetTextColor(AndroidColors.SELBERIOColorWhite);
            lblDescription.Text = Messages.Gen_ActivationInstruction;

            //Submit button
            btnSubmit.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            btnSubmit.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
            btnSubmit.SetAllCaps(true);
            // Reads the height declared in the layout params, not a measured height, so the
            // rounded corners are sized from the layout value.
            float layoutHeight = btnSubmit.LayoutParameters.Height;
            GradientDrawable btnDrawable = new GradientDrawable();
            btnDrawable = BitmapUtility.GetRoundedCorners(this, layoutHeight, AndroidColors.SELBERIOColorWhite);
            // Jelly Bean and later take the Background property; older versions go through
            // SetBackgroundDrawable.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
            {
                btnSubmit.Background = btnDrawable;
            }
            else
            {
                btnSubmit.SetBackgroundDrawable(btnDrawable);
            }
            btnSubmit.Click += delegate
            {
                ToSendCode();
            };

            //layout click
            linearLayout.Click += delegate
            {
                //Hide Keyboard
                imm.HideSoftInputFromWindow(linearLayout.WindowToken, HideSoftInputFlags.None);
            };
        }
        #endregion

        #region OTHER METHODS
        /// <summary>
        /// Check if code is valid
        /// </summary>
        void ToSendCode()
        {
            // The network flag is read right after CheckNetwork. When offline, the general failure
            // alert shows and the input is never validated.
            SELBERIOUtility.CheckNetwork(this);
            if (!Globals.NetworkBroken)
            {
                if (DoCheckInput())
                {
                    // The field text is sent exactly as typed, because DoCheckInput rejects only
                    // null or empty text.
                    DoActivateCode(txtActivationCode.Text);
                }
            }
            else
            {
                AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
            }
        }

        /// <summary>
        /// Checks if we have input
        /// </summary>
        /// <returns><c>true</c>, if check input was done, <c>false</c> otherwise.</returns>
        bool DoCheckInput()
        {
            // Only an empty field fails here; whitespace or a wrongly formatted code passes on to
            // the server.
            if (string.IsNullOrEmpty(txtActivationCode.Text))
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoActivationCode, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Activate Code
        /// </summary>
        /// <param name="activationCode">Activation code.</param>
        async void DoActivateCode(string activationCode)
        {
            // The loading indicator starts before the second network check. On the offline branch
            // it is stopped with no alert; on the online branch AfterCall_AuthCode stops it.
            ScreenUtility.StartLoading(this, "Sending Request...");
            SELBERIOUtility.CheckNetwork(this);

            if (!Globals.NetworkBroken)
            {
                // As an async void method, control returns to ToSendCode at this await, and the
                // response is handled only through the RunOnUiThread call below.
                IRestResponse response = await AndroidAPI.CallActivateCode(activationCode);
                // AfterCall_AuthCode updates the indicator, shows alerts and starts an activity,
                // so it is posted to the UI thread.
                RunOnUiThread(() =>
                {
                    AfterCall_AuthCode(response);
                });
            }
            else
            {
                ScreenUtility.StopLoading();
            }
        }

        /// <summary>
        /// After Call activate code
        /// </summary>
        /// <param name="response">Response.</param>
        void AfterCall_AuthCode(IRestResponse response)
        {
            // Stays empty when the body deserializes to null, and CreateAccount then receives an
            // empty University string.
            string Subscriber = "";
            ScreenUtility.StopLoading();

            // Only a 200 with a non-null body counts as success; any other status, including other
            // 2xx codes, shows the invalid code alert.
            if (response.StatusCode == System.Net.HttpStatusCode.OK && response.Content != null)
            {
                //Deserialize content
                SessionModel session = JsonConvert.DeserializeObject<SessionModel>(response.Content);
                if (session != null)
                {
                    Subscriber = session.Subscriber;
                    // Stored globally for later screens. A null deserialization result leaves any
                    // earlier Globals.session in place.
                    Globals.session = session;
                }

                // Navigation happens on every 200 with content, even when no session was parsed.
                GoCreatePage(Subscriber);
            }
            else
            {
                AlertUtility.Alert(this, Messages.API_title, Messages.API_InvalidActCode, false);
            }
        }

        /// <summary>
        /// Redirect to the CreateAccount Activity
        /// </summary>
        /// <param name="Subscriber">Subscriber.</param>
        void GoCreatePage(string Subscriber)
        {
            Intent intentCreateAccount = new Intent(this, typeof(CreateAccount));
            // CreateAccount reads both keys in its GetExtraValues, where FromActivationCode
            // defaults to false, so true marks arrival from this screen.
            intentCreateAccount.PutExtra("University", Subscriber);
            intentCreateAccount.PutExtra("FromActivationCode", true);
            StartActivity(intentCreateAccount);
        }
        #endregion
    }
}
