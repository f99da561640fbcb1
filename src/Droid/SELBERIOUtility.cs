/*
 * Android helpers that convert dp to pixels with the display density, check an email's format,
 * return to MainActivity after clearing session values, run a network readiness check, put
 * icon-glyph drawables on an EditText, and download a plain image. The methods do not call one
 * another.
 */
using System;
using System.Net;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Newtonsoft.Json;

namespace RalreLor.Droid
{
    public class SELBERIOUtility
    {
        /// <summary>
        /// Android dimension conversion (DP -> PX)
        /// </summary>
        public static int ConvertDPToPixels(int pdValue)
        {
            var metrics = Android.App.Application.Context.Resources.DisplayMetrics;
            // Rounding is away from zero, so a midpoint goes up: 3 dp at density 1.5 is 4.5 and
            // becomes 5 px, where default rounding would give 4.
            return (int)Math.Round(pdValue * metrics.Density, MidpointRounding.AwayFromZero);
        }

        public static bool TryParseEmail(string emailadd)
        {
            bool result = false;
            try
            {
                // Only FormatException is caught and gives false; any other exception from the
                // MailAddress constructor reaches the caller.
                var addr = new System.Net.Mail.MailAddress(emailadd);
                if (addr != null && !String.IsNullOrEmpty(addr.Address))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            catch (FormatException ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return result;
        }

        public static void BackToLogin(Context context, bool boolShowExpiredMessage = false)
        {
            // Only session values are cleared here; the navigation stack, the stored credential
            // and the media service are left alone, and the intent sets NewTask without ClearTop.
            LoginUtility.CleanSessionValue();
            Intent intent = new Intent(Application.Context, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }

        public static void CheckNetwork(Context context)
        {
            // The bool result of the readiness check is discarded.
            AndroidAPI.IfReadyToCallAPI(context);
        }

        public static void SetEditTextIcon(Android.Widget.EditText target, SELBERIOIcon icon = SELBERIOIcon.None, SELBERIOIconPosition position = SELBERIOIconPosition.LeftSide)
        {
            FontIconDrawable iconDrawable;
            // Each known icon becomes a glyph drawable in the light blue color at size 40 and
            // light weight; None and unlisted values leave the EditText unchanged.
            switch (icon)
            {
                case SELBERIOIcon.Email:
                    iconDrawable = new FontIconDrawable(Application.Context, "\uF0E0", AndroidColors.SELBERIOColorLightBlue, 40, SELBERIOFontWeight.Light);
                    break;
                case SELBERIOIcon.Password:
                    iconDrawable = new FontIconDrawable(Application.Context, "\uF30D", AndroidColors.SELBERIOColorLightBlue, 40, SELBERIOFontWeight.Light);
                    break;
                case SELBERIOIcon.Pincode:
                    iconDrawable = new FontIconDrawable(Application.Context, "\uF19C", AndroidColors.SELBERIOColorLightBlue, 40, SELBERIOFontWeight.Light);
                    break;
                case SELBERIOIcon.Username:
                    iconDrawable = new FontIconDrawable(Application.Context, "\uF2BD", AndroidColors.SELBERIOColorLightBlue, 40, SELBERIOFontWeight.Light);
                    break;
                case SELBERIOIcon.None:
                    iconDrawable = null;
                    break;
                default:
                    iconDrawable = null;
                    break;
            }

            if (iconDrawable != null)
            {
                if (position == SELBERIOIconPosition.BottomSide)
                {
                    // SetCompoundDrawablesWithIntrinsicBounds sets all four slots, so drawables on
                    // the other three sides are cleared; LeftSide and any unlisted position use
                    // the left slot.
                    target.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, iconDrawable);
                }
                else if (position == SELBERIOIconPosition.RightSide)
                {
                    target.SetCompoundDrawablesWithIntrinsicBounds(null, null, iconDrawable, null);
                }
                else if (position == SELBERIOIconPosition.TopSide)
                {
                    target.SetCompoundDrawablesWithIntrinsicBounds(null, iconDrawable, null, null);
                }
                else
                {
                    target.SetCompoundDrawablesWithIntrinsicBounds(iconDrawable, null, null, null);
                }
            }
        }

        public static Android.Graphics.Bitmap GetImageBitmapFromUrl(string url)
        {
            Android.Graphics.Bitmap imageBitmap = null;
            using (WebClient webClient = new WebClient())
            {
                // There is no try/catch here, so download failures propagate; an empty response,
                // or bytes DecodeByteArray cannot decode, gives null.
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }
            return imageBitmap;
        }

    }
}
