/*
 * Shows a title and a message handed in by the caller, with one button that returns to the main
 * activity. OnCreate reads the ConfirmTitle and ConfirmMessage extras into properties before
 * SetupControls copies them into the two labels, so that order is needed. A missing extra becomes
 * an empty string and leaves its label blank.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Content.PM;
using Android.Widget;

namespace RalreLor.Droid
{
    [Activity(Label = "", Theme = "@style/SELBERIOTheme.Transparent", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ConfirmationPage : AppCompatActivity
    {
        #region GLOBALS
        TextView lblTitle, lblDescription;
        Button btnSubmit;
        public string ConfirmTitle { get; set; }
        public string ConfirmMessage { get; set; }
        #endregion

        #region ACTIVITY METHODS

        /// <summary>
        /// Activity On Create Method
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Confirmation);
            GetExtraValues();
            SetupControls();
        }

        /// <summary>
        /// Gets the extra values.
        /// </summary>
        private void GetExtraValues()
        {
            // GetStringExtra returns null for an absent key, and the ?? turns that into an empty
            // string, so the label assignments never get null.
            this.ConfirmTitle = this.Intent.GetStringExtra("ConfirmTitle") ?? "";
            this.ConfirmMessage = this.Intent.GetStringExtra("ConfirmMessage") ?? "";
        }

        /// <summary>
        /// Sets up ALL controls
        /// </summary>
        void SetupControls()
        {
            lblTitle = FindViewById<TextView>(Resource.Id.lblTitle);
            lblDescription = FindViewById<TextView>(Resource.Id.lblDescription);
            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);

            //Title
            lblTitle.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.ExtraBold, SELBERIOFontStyle.Normal);
            lblTitle.SetTextColor(AndroidColors.SELBERIOColorWhite);
            lblTitle.Text = ConfirmTitle;

            //Description
            lblDescription.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Light, SELBERIOFontStyle.Normal);
            lblDescription.SetTextColor(AndroidColors.SELBERIOColorWhite);
            lblDescription.Text = ConfirmMessage;

            //Submit button
            btnSubmit.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            btnSubmit.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
            btnSubmit.SetAllCaps(true);
            // The layout's declared height sizes the rounded corners, matching the styling used on
            // the other screens.
            float layoutHeight = btnSubmit.LayoutParameters.Height;
            GradientDrawable btnDrawable = new GradientDrawable();
            btnDrawable = BitmapUtility.GetRoundedCorners(this, layoutHeight, AndroidColors.SELBERIOColorWhite);
            // Jelly Bean and later take the Background property; older versions use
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
                // Navigates to the main activity and does not finish this one.
                NavigationUtility.GoBackToMainActivity();
            };
        }
        #endregion
    }
}
