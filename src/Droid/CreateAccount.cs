/*
 * Gathers the details for a new account, checks them locally, posts them to the server, then opens
 * a confirmation screen or shows an error. OnCreate reads the University and FromActivationCode
 * extras before SetupControls, which puts University into its label. Submit runs DoSubmit, then
 * DoCheckInput, then CreateUser, whose response comes back on the UI thread to AfterCreateUser.
 * AfterCreateUser either opens ConfirmationPage through GoToCheckMailPage or maps the status code
 * to a message. The loading indicator started in CreateUser is stopped on the success,
 * error-status and exception paths alike.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Views.InputMethods;
using System;
using Android.Content;
using RestSharp;
using Android.Content.PM;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using System.Net;

namespace RalreLor.Droid
{
    [Activity(Label = "", Theme = "@style/SELBERIOTheme.Transparent", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CreateAccount : AppCompatActivity
    {
        #region GLOBALS
        TextView Label_University;
        EditText Text_FirstName, Text_LastName, Text_Email, Text_Password, Text_ConfirmPassword;
        TextView Label_Terms, Label_Policy;
        Button Button_Submit, Button_Other, Button_Cancel;
        InputMethodManager imm;
        LinearLayout linearLayout;
        public string University { get; set; }
        public bool FromActivationCode { get; set; }
        #endregion

        #region ACTIVITY METHODS
        /// <summary>
        /// Activity On Create Method
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CreateAccount);
            // Must run before SetupControls, which copies University into Label_University.
            GetExtraValues();
            SetupControls();
        }

        /// <summary>
        /// When user clicked on Back arrow
        /// </summary>
        /// <returns>The options item selected.</returns>
        /// <param name="item">Item.</param>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Finish returns to the activity below this one in the back stack, whereas the
                // cancel button jumps to the main activity.
                this.Finish();
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Gets the extra values.
        /// </summary>
        private void GetExtraValues()
        {
            // GetStringExtra returns null when the key is absent, and that becomes an empty
            // string, so the label is blank rather than null.
            this.University = this.Intent.GetStringExtra("University") ?? "";
            this.FromActivationCode = this.Intent.GetBooleanExtra("FromActivationCode", false);
        }

        /// <summary>
        /// Sets up ALL controls
        /// </summary>
        void SetupControls()
        {
            linearLayout = FindViewById<LinearLayout>(Resource.Id.linearLayout);
            // Fetched once and used by the layout click handler to hide the keyboard.
            imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

            Label_University = FindViewById<TextView>(Resource.Id.Label_University);
            Text_FirstName = FindViewById<EditText>(Resource.Id.Text_FirstName);
            Text_LastName = FindViewById<EditText>(Resource.Id.Text_LastName);
            Text_Email = FindViewById<EditText>(Resource.Id.Text_Email);
            Text_Password = FindViewById<EditText>(Resource.Id.Text_Password);
            Text_ConfirmPassword = FindViewById<EditText>(Resource.Id.Text_ConfirmPassword);
            Label_Terms = FindViewById<TextView>(Resource.Id.Label_Terms);
            Label_Policy = FindViewById<TextView>(Resource.Id.Label_Policy);
            Button_Submit = FindViewById<Button>(Resource.Id.Button_Submit);
            Button_Other = FindViewById<Button>(Resource.Id.Button_Other);
            Button_Cancel = FindViewById<Button>(Resource.Id.Button_Cancel);


            Label_University.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
            Label_University.Text = University;

            //terms and policy labels
            Label_Terms.PaintFlags = PaintFlags.UnderlineText;
            // Both the terms and policy labels open StaticPage, passing the page URL from Globals
            // and a fixed title as extras.
            Label_Terms.Click += (sender, e) =>
            {
                Intent intentStatic = new Intent(this, typeof(StaticPage));
                intentStatic.PutExtra("ContentURL", Globals.TermsOfUseURL);
                intentStatic.PutExtra("ContentTitle", "Terms of Use");
                StartActivity(intentStatic);
            };
            Label_Policy.PaintFlags = PaintFlags.UnderlineText;
            Label_Policy.Click += (sender, e) =>
            {
                Intent intentStatic = new Intent(this, typeof(StaticPage));
                intentStatic.PutExtra("ContentURL", Globals.PrivacyPolicyURL);
                intentStatic.PutExtra("ContentTitle", "Privacy Policy");
                StartActivity(intentStatic);
            };

            //submit button
            Button_Submit.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            Button_Submit.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
            Button_Submit.SetAllCaps(true);
            // The declared layout height sizes the rounded corners of the white submit background.
            float layoutHeight = Button_Submit.LayoutParameters.Height;
            GradientDrawable btnDrawable = new GradientDrawable();
            btnDrawable = BitmapUtility.GetRoundedCorners(this, layoutHeight, AndroidColors.SELBERIOColorWhite);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
            {
                Button_Submit.Background = btnDrawable;
            }
            else
            {
                Button_Submit.SetBackgroundDrawable(btnDrawable);
            }
            Button_Submit.Click += delegate
            {
                DoSubmit();
            };

            //other button
            Button_Other.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Medium, SELBERIOFontStyle.Normal);
            Button_Other.SetTextColor(AndroidColors.SELBERIOColorWhite);
            // A transparent background with mixed-case text makes this button look like a plain
            // text link.
            Button_Other.SetBackgroundColor(Android.Graphics.Color.Transparent);
            Button_Other.SetAllCaps(false);
            Button_Other.Click += delegate
            {
                // Starts a new CodeActivation on top instead of finishing, so this screen stays in
                // the back stack beneath it.
                GoToPreviousPage();
            };

            //cancel button
            Button_Cancel.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            Button_Cancel.SetTextColor(AndroidColors.SELBERIOColorWhite);
            Button_Cancel.SetAllCaps(true);
            float layoutHeight_2 = Button_Cancel.LayoutParameters.Height;
            GradientDrawable btnDrawable2 = new GradientDrawable();
            // The cancel button uses a light blue fill with white text, the reverse of the submit
            // colors.
            btnDrawable2 = BitmapUtility.GetRoundedCorners(this, layoutHeight_2, AndroidColors.SELBERIOColorLightBlue);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
            {
                Button_Cancel.Background = btnDrawable2;
            }
            else
            {
                Button_Cancel.SetBackgroundDrawable(btnDrawable2);
            }
            Button_Cancel.Click += delegate
            {
                NavigationUtility.GoBackToMainActivity();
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
        /// Do submit for create account
        /// </summary>
        void DoSubmit()
        {
            // Network state is checked before the fields. When offline, the general failure alert
            // shows and no validation runs.
            SELBERIOUtility.CheckNetwork(this);
            if (!Globals.NetworkBroken)
            {
                if (DoCheckInput())
                {
                    CreateUser();
                }
            }
            else
            {
                AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure, false);
            }
        }

        /// <summary>
        /// Goes to the Previous Page
        /// </summary>
        void GoToPreviousPage()
        {
            Intent intentCodeActivation = new Intent(Application.Context, typeof(CodeActivation));
            StartActivity(intentCodeActivation);
        }

        /// <summary>
        /// Checks the input
        /// </summary>
        /// <returns><c>true</c>, if input was correct, <c>false</c> otherwise.</returns>
        bool DoCheckInput()
        {
            // Checks stop at the first failure, so one alert shows at a time, in this order: first
            // name, last name, email present, email format, password present, then matching
            // passwords.
            if (string.IsNullOrEmpty(Text_FirstName.Text))
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoFirstName, false);
                return false;
            }

            if (string.IsNullOrEmpty(Text_LastName.Text))
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoLastName, false);
                return false;
            }

            if (string.IsNullOrEmpty(Text_Email.Text))
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoEmail, false);
                return false;
            }

            if (!SELBERIOUtility.TryParseEmail(Text_Email.Text))
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_InvalidEmail, false);
                return false;
            }

            if (string.IsNullOrEmpty(Text_Password.Text))
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoPassword, false);
                return false;
            }

            // String != compares values ordinally, so case and trailing spaces count. Because the
            // password is already known to be non-empty, an empty confirm field fails here.
            if (Text_Password.Text != Text_ConfirmPassword.Text)
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_PwdNotMatch, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the user.
        /// </summary>
        async void CreateUser()
        {
            try
            {
                ScreenUtility.StartLoading(this, "Creating User...");
                // The name and username are built from the two name fields, e.g. "Ann" and "Lee"
                // give name "Ann Lee" and username "Ann.Lee". Spaces inside a field carry into the
                // username unchanged.
                IRestResponse response = await AndroidAPI.CallCreateUser(new UserModel
                {
                    email = Text_Email.Text,
                    name = Text_FirstName.Text + " " + Text_LastName.Text,
                    username = Text_FirstName.Text + "." + Text_LastName.Text,
                    password = Text_Password.Text
                });

                // AfterCreateUser stops the indicator, alerts or starts an activity, so it is
                // posted to the UI thread.
                this.RunOnUiThread(() =>
                {
                    AfterCreateUser(response);
                });
            }
            catch (Exception ex)
            {
                // Any exception from the API call ends here: the message goes to the console and
                // the user sees the generic create-user error.
                System.Console.WriteLine(ex.Message);
                // Posted to the UI thread like the success path, because stopping the indicator
                // and alerting both touch the UI.
                this.RunOnUiThread(() =>
                {
                    ScreenUtility.StopLoading();
                    AlertUtility.Alert(this, Messages.API_title, Messages.API_CreateUser_OtherErr, false);
                });
            }
        }
        
        /// <summary>
        /// After Create user
        /// </summary>
        /// <param name="response">Response.</param>
        void AfterCreateUser(IRestResponse response)
        {
            // Stays empty only on the OK path, so the Length check below alerts for every other
            // status with a non-empty message.
            string ErrorMsg = "";
            if (response.StatusCode == HttpStatusCode.OK)
            {
                GoToCheckMailPage();
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                ErrorMsg = Messages.API_CreateUser_400;
            }
            else if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                ErrorMsg = Messages.API_CreateUser_403;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // A 401 shows the server's status description when there is one, and the generic
                // message when it is null or empty.
                ErrorMsg = (string.IsNullOrEmpty(response.StatusDescription) ? Messages.API_CreateUser_OtherErr : response.StatusDescription);
            }
            else
            {
                ErrorMsg = Messages.API_CreateUser_OtherErr;
            }

            // On OK the indicator was already stopped by GoToCheckMailPage, so this block runs
            // only for error statuses.
            if (ErrorMsg.Length > 0)
            {
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.API_title, ErrorMsg, false);
            }
        }

        /// <summary>
        /// Goes to check mail page when successfully created user
        /// </summary>
        void GoToCheckMailPage()
        {
            // The indicator is stopped before navigation so it does not stay up over the next
            // screen.
            ScreenUtility.StopLoading();
            Intent intentConfirmationPage = new Intent(Application.Context, typeof(ConfirmationPage));
            intentConfirmationPage.PutExtra("ConfirmTitle", "Account Created");
            // ConfirmationPage reads ConfirmTitle and ConfirmMessage in its GetExtraValues and
            // shows them in its two labels.
            intentConfirmationPage.PutExtra("ConfirmMessage", Messages.Gen_SucCreateAccount);
            StartActivity(intentConfirmationPage);
        }
        #endregion
    }
}
