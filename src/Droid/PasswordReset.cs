/*
 * Lets a user request a password reset by email. SetupControls styles the title, description,
 * email field and submit button. Tapping submit runs a network check, validates the address, then
 * posts the request asynchronously and handles the reply on the UI thread. A 200 OK response opens
 * ConfirmationPage with a success message; anything else shows an API failure alert. Tapping the
 * background layout hides the soft keyboard, and the toolbar's up button returns to the main
 * activity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace RalreLor.Droid
{
    [Activity(Label = "", Theme = "@style/SELBERIOTheme.Transparent", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PasswordReset : Android.Support.V7.App.AppCompatActivity
    {
        EditText txtEmailAddress;
        TextView lblTitle;
        TextView lblDescription;
        Button btnSubmit;

        LinearLayout linearLayout;

        /// <summary>
        /// Obtained once in SetupControls and used by the background-tap handler to hide the
        /// keyboard.
        /// </summary>
        InputMethodManager imm;

        Android.Support.V7.Widget.Toolbar SELBERIOToolBar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.ResetPWD);
            InitActionBar();
			SetupControls();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// A selected item with this id navigates to the main activity rather than finishing
			// this one. All items then reach the base handler.
			if (item.ItemId == 16908332)
			{
				NavigationUtility.GoBackToMainActivity();
			}
			return base.OnOptionsItemSelected(item);
		}
		void InitActionBar()
		{
            // Icon size example: a density of 3.0 gives 24 * 3 = 72. A non-positive density keeps
            // 48.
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
			SetSupportActionBar(SELBERIOToolBar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetHomeAsUpIndicator(iconDrawable);
		}
        private void SetupControls()
        {
            txtEmailAddress = FindViewById<EditText>(Resource.Id.txttEmail);
            lblTitle = FindViewById<TextView>(Resource.Id.labelTitle);
            lblDescription = FindViewById<TextView>(Resource.Id.labelDescription);
            btnSubmit = FindViewById<Button>(Resource.Id.btnLogin);
            linearLayout = FindViewById<LinearLayout>(Resource.Id.linearLayout);

            imm = (InputMethodManager)this.GetSystemService(Context.InputMethodService);

            txtEmailAddress.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            SELBERIOUtility.SetEditTextIcon(txtEmailAddress, SELBERIOIcon.Email, SELBERIOIconPosition.LeftSide);

            lblTitle.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.ExtraBold, SELBERIOFontStyle.Normal);
            lblTitle.SetTextColor(AndroidColors.SELBERIOColorWhite);
            lblTitle.Text = Messages.Gen_ResetPWDTitle;

            lblDescription.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Light, SELBERIOFontStyle.Normal);
            lblDescription.SetTextColor(AndroidColors.SELBERIOColorWhite);
            lblDescription.Text = Messages.Gen_ResetPWDInstruction;

            btnSubmit.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            btnSubmit.SetTextColor(AndroidColors.SELBERIOColorLightBlue);
            btnSubmit.SetAllCaps(true);

            // The corner radius comes from the button's layout-parameter height.
            // SetBackgroundDrawable is used only below Jelly Bean.
            float radius = btnSubmit.LayoutParameters.Height;
            GradientDrawable loginBGShape = new GradientDrawable();

            loginBGShape = BitmapUtility.GetRoundedCorners(this, radius, AndroidColors.SELBERIOColorWhite);

            if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBean)
            {
                btnSubmit.Background = loginBGShape;
            }
            else
            {
                btnSubmit.SetBackgroundDrawable(loginBGShape);
            }
            btnSubmit.Click += (object sender, EventArgs e) => { ToPasswordReset(); };
            // Tapping the outer layout dismisses the soft keyboard using that layout's window
            // token.
            linearLayout.Click += (object sender, EventArgs e) =>
            {
                imm.HideSoftInputFromWindow(linearLayout.WindowToken, HideSoftInputFlags.None);
            };
        }

        private void ToPasswordReset(){
            // The network is checked before validation, so an offline device gets the general
            // failure alert without its email being validated.
            SELBERIOUtility.CheckNetwork(this);
            if (!Globals.NetworkBroken)
            {
                if (DoCheckInput())
                { 
                    Post_ResetPWD_Async();
                }
            }
            else
            {
                AlertUtility.Alert(this, Messages.Gen_title, Messages.Gen_Failure);
            }
        }
        private bool DoCheckInput(){
            // Empty text and malformed addresses get different alerts. Only an address that passes
            // TryParseEmail returns true.
            if (string.IsNullOrEmpty(txtEmailAddress.Text))
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_NoEmail);
                return false;
            }
            else if (!SELBERIOUtility.TryParseEmail(txtEmailAddress.Text))
            {
                AlertUtility.Alert(this, Messages.Val_title, Messages.Val_InvalidEmail);
                return false;
            }
            return true;
        }
        /// <summary>
        /// The network is checked again after the loading indicator starts; if it is offline at
        /// that point, the indicator is dismissed without an alert. As async void, any exception is
        /// caught here, logged, and the indicator is dismissed.
        /// </summary>
        private async void Post_ResetPWD_Async()
        {
            try
            {
                ScreenUtility.StartLoading(this, "Sending Request...");
                SELBERIOUtility.CheckNetwork(this);
                if(!Globals.NetworkBroken){
                    var response = await AndroidAPI.CallPasswordReset(txtEmailAddress.Text);
                    // The response is handed to AfterCall on the UI thread, which starts
                    // activities and shows alerts.
                    RunOnUiThread(() =>
                    {
                        AfterCall(response);
                    });
                }
                else
                {
                    ScreenUtility.StopLoading();
                }
            }
            catch (Exception ex)
            {
                ScreenUtility.StopLoading();
                Console.WriteLine(ex.Message);
            }
        }
		void AfterCall(RestSharp.IRestResponse response)
		{
            // A null response or any non-OK status, such as 400 or 500, is treated as a failure.
            // The indicator is dismissed on both branches before the navigation or the alert.
            if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
			{
				Console.WriteLine(response.StatusCode);

                ScreenUtility.StopLoading();
                Intent intent = new Intent(this, typeof(ConfirmationPage));
                intent.PutExtra("ConfirmTitle", Messages.Gen_ResetPWDTitle);
                intent.PutExtra("ConfirmMessage", Messages.Gen_SucResetPWD);
                StartActivity(intent);
			}
			else
			{
                ScreenUtility.StopLoading();
                AlertUtility.Alert(this, Messages.API_title, Messages.API_FailToResetPwd);
            }
        }
    }
}
