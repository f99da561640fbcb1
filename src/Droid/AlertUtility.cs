/*
 * Builds and shows modal dialogs on an Activity: two plain OK alerts and three full-layout panels
 * (a welcome preview, a subscription-expiry warning and a stale-account warning). Every method
 * casts the context to Activity and returns without showing anything when that activity is
 * finishing. The three panels share one sequence: create an empty AlertDialog, show it, swap in a
 * custom layout, size the window from screen metrics and ScreenUtility.StatusBarHeight, then style
 * the header image, texts and the single button. That button's click dismisses and disposes the
 * dialog, and text comes from Messages arrays by index.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Graphics.Drawable;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace RalreLor.Droid
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls; each dialog lives in a local
    /// captured by its own click handler.
    /// </summary>
    public class AlertUtility
    {
        /// <summary>
        /// The context must be an Activity, since it is cast without a check. With backToLogin the
        /// OK button hands off to SELBERIOUtility.BackToLogin with the same context; otherwise it
        /// disposes the dialog's C# wrapper.
        /// </summary>
        public static void Alert(Context context, string title, string message, bool backToLogin = false)
        {
            AlertDialog alert = new AlertDialog.Builder(context).Create();
            // The dialog object already exists here, but nothing is shown while the activity is
            // finishing, so an alert raised during teardown is dropped.
            if (((Activity)context).IsFinishing) return;
            alert.SetTitle(title);
            alert.SetMessage(message);
            // A touch outside the dialog does not close it, leaving the OK button or the back key
            // as the way out.
            alert.SetCanceledOnTouchOutside(false);
            if (backToLogin)
            {
                alert.SetButton("OK", (c, ev) =>
                {
                    // AlertDialog buttons close the dialog after their listener runs, so this
                    // branch only navigates.
                    SELBERIOUtility.BackToLogin(context);
                });
            }
            else
            {
                alert.SetButton("OK", (c, ev) =>
                {
                    alert?.Dispose();
                });
            }
            alert.Show();
        }
        /// <summary>
        /// Same dialog as the first overload, but OK runs actionCustom first and then disposes the
        /// dialog. actionCustom must not be null: it is invoked directly, so a null would throw
        /// inside the click handler after the dialog is already visible.
        /// </summary>
        public static void Alert(Context context, string title, string message, Action actionCustom)
        {
            AlertDialog alert = new AlertDialog.Builder(context).Create();
            if (((Activity)context).IsFinishing) return;
            alert.SetTitle(title);
            alert.SetMessage(message);
            alert.SetCanceledOnTouchOutside(false);
            alert.SetButton("OK", (c, ev) =>
            {
                actionCustom.Invoke();
                alert?.Dispose();
            });

            alert.Show();
        }
        /// <summary>
        /// Shows a near-full-screen welcome panel from Layout_WelcomePreview, filled with
        /// Messages.Gen_PreviewNML entries 0 to 2, so that array needs at least three entries.
        /// </summary>
        public static void WelcomePreview(Context context)
        {
            int float_top = 0;
            int float_left_right = 0;
            // The inset on each vertical side is 50 dp plus the status bar height, so the panel
            // clears the status bar. StatusBarHeight is 0 until ScreenUtility.SetTopOffset has
            // run.
            float_top = SELBERIOUtility.ConvertDPToPixels(50) + ScreenUtility.StatusBarHeight;
            float_left_right = SELBERIOUtility.ConvertDPToPixels(20);
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetTitle("");
            builder.SetMessage("");
            AlertDialog alert = builder.Create();
            if (((Activity)context).IsFinishing) return;
            // Show must come before SetContentView: AlertDialog installs its own layout when first
            // shown, which would overwrite a content view set earlier.
            alert.Show();
            Window window = alert.Window;
            window.SetContentView(Resource.Layout.Layout_WelcomePreview);
            Drawable drawable;
            // Context.GetDrawable exists from API 21; older versions fall back to
            // Resources.GetDrawable.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                drawable = context.GetDrawable(Resource.Drawable.rounded_fullwidth);
            }
            else
            {
                drawable = context.Resources.GetDrawable(Resource.Drawable.rounded_fullwidth);
            }
            window.SetBackgroundDrawable(drawable);
            // Window size is the display minus the inset on both sides. For example, a 1080×1920
            // display with 40 px side insets and 160 px top insets yields 1000×1600. The metrics
            // come from the application context, not from the activity.
            window.SetLayout(Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels - float_left_right * 2, Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels - float_top * 2);

            ImageView img = window.FindViewById<ImageView>(Resource.Id.imagHeader);
            Resources resources = context.Resources;
            // The header bitmap is decoded on every call and wrapped so its corners can be
            // rounded; here the radius is 23 dp converted to pixels.
            Bitmap bitmap = BitmapFactory.DecodeResource(resources, Resource.Drawable.headerbg);
            RoundedBitmapDrawable roundedBitmapDrawable = RoundedBitmapDrawableFactory.Create(resources, bitmap);
            roundedBitmapDrawable.CornerRadius = SELBERIOUtility.ConvertDPToPixels(23);
            img.SetImageDrawable(roundedBitmapDrawable);
            img.SetScaleType(ImageView.ScaleType.FitCenter);

            TextView t_title = window.FindViewById<TextView>(Resource.Id.t_title);
            t_title.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
            t_title.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
            t_title.Text = Messages.Gen_PreviewNML[0];

            TextView t2 = window.FindViewById<TextView>(Resource.Id.t_preview2);
            t2.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            t2.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
            t2.Text = Messages.Gen_PreviewNML[1];

            TextView t3 = window.FindViewById<TextView>(Resource.Id.t3);
            t3.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
            t3.SetTextColor(AndroidColors.SELBERIOColorContentTitle);
            t3.Text = Messages.Gen_PreviewNML[2];

            Button btn_yes = window.FindViewById<Button>(Resource.Id.btn_preview_yes);
            btn_yes.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            btn_yes.SetTextColor(AndroidColors.SELBERIOColorWhite);
            btn_yes.SetAllCaps(true);
            // This is the height declared in the button's layout params, read before measurement.
            // A fixed size gives its pixel value, while match_parent or wrap_content give -1 or
            // -2. The value feeds BitmapUtility.GetRoundedCorners together with the light blue
            // fill.
            float h = btn_yes.LayoutParameters.Height;
            GradientDrawable gd = new GradientDrawable();
            gd = BitmapUtility.GetRoundedCorners(context, h, AndroidColors.SELBERIOColorLightBlue);
            // The View.Background setter exists from API 16; earlier versions use
            // SetBackgroundDrawable.
            if ((int)Build.VERSION.SdkInt >= 16)
            {
                btn_yes.Background = gd;
            }
            else
            {
                btn_yes.SetBackgroundDrawable(gd);
            }

            btn_yes.Click += delegate
            {
                // Dismiss closes the window and Dispose then releases the C# wrapper of the
                // captured dialog.
                alert.Dismiss();
                alert?.Dispose();
            };

            alert.SetTitle("");
            alert.SetMessage("");
            // Applied after Show, so outside-touch cancellation is off from here on and only the
            // button or the back key closes the panel.
            alert.SetCanceledOnTouchOutside(false);
        }
        /// <summary>
        /// Shows the subscription-expiry panel. Window setup, header and button match
        /// WelcomePreview. The texts come from Messages.Subscription_AboutToExpire, which needs at
        /// least three entries, and from AndroidGlobal.RemainingDaysBeforeExpiration.
        /// </summary>
        public static void ShowWarningView(Context context)
        {
            int float_top = 0;
            int float_left_right = 0;
            float_top = SELBERIOUtility.ConvertDPToPixels(50) + ScreenUtility.StatusBarHeight;
            float_left_right = SELBERIOUtility.ConvertDPToPixels(20);
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetTitle("");
            builder.SetMessage("");
            AlertDialog alert = builder.Create();
            if (((Activity)context).IsFinishing) return;
            alert.Show();
            Window window = alert.Window;
            // The ids t1, t2, btn_yes and ImagViewHeader are looked up in this layout, which
            // ShowWarningStaleView also uses.
            window.SetContentView(Resource.Layout.Layout_WarningStaleSubscription);
            Drawable drawable;
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                drawable = context.GetDrawable(Resource.Drawable.rounded_fullwidth);
            }
            else
            {
                drawable = context.Resources.GetDrawable(Resource.Drawable.rounded_fullwidth);
            }
            window.SetBackgroundDrawable(drawable);
            window.SetLayout(Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels - float_left_right * 2, Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels - float_top * 2);

            ImageView img = window.FindViewById<ImageView>(Resource.Id.ImagViewHeader);
            Resources resources = context.Resources;
            Bitmap bitmap = BitmapFactory.DecodeResource(resources, Resource.Drawable.headerbg);
            RoundedBitmapDrawable roundedBitmapDrawable = RoundedBitmapDrawableFactory.Create(resources, bitmap);
            // Here the corner radius is 23 × ScreenDensity, e.g. 23 × 2.75 = 63.25 px; a density
            // of zero or less falls back to a flat 23 px.
            if (ScreenUtility.ScreenDensity > 0)
            {
                roundedBitmapDrawable.CornerRadius = 23 * ScreenUtility.ScreenDensity;
            }
            else
            {
                roundedBitmapDrawable.CornerRadius = 23;
            }
            img.SetImageDrawable(roundedBitmapDrawable);
            img.SetScaleType(ImageView.ScaleType.FitCenter);

            TextView t1 = window.FindViewById<TextView>(Resource.Id.t1);
            t1.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
            t1.Text = Messages.Subscription_AboutToExpire[0];

            TextView t2 = window.FindViewById<TextView>(Resource.Id.t2);
            t2.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            // The day count picks the message. With 0, entry 1 is filled with "today"; with 1,
            // entry 2 is filled with "1 day"; above 1, entry 2 gets e.g. "5 days". A negative
            // count leaves the text empty.
            if (AndroidGlobal.RemainingDaysBeforeExpiration == 0)
            {
                t2.Text = string.Format(Messages.Subscription_AboutToExpire[1], "today");
            }
            else if (AndroidGlobal.RemainingDaysBeforeExpiration == 1)
            {
                t2.Text = string.Format(Messages.Subscription_AboutToExpire[2], AndroidGlobal.RemainingDaysBeforeExpiration.ToString() + " day");
            }
            else if (AndroidGlobal.RemainingDaysBeforeExpiration > 1)
            {
                t2.Text = string.Format(Messages.Subscription_AboutToExpire[2], AndroidGlobal.RemainingDaysBeforeExpiration.ToString() + " days");
            }
            else
            {
                t2.Text = "";
            }
            Button btn_yes = window.FindViewById<Button>(Resource.Id.btn_yes);
            btn_yes.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            btn_yes.SetTextColor(AndroidColors.SELBERIOColorWhite);
            btn_yes.SetAllCaps(true);
            float h = btn_yes.LayoutParameters.Height;
            GradientDrawable gd = new GradientDrawable();
            gd = BitmapUtility.GetRoundedCorners(context, h, AndroidColors.SELBERIOColorLightBlue);
            if ((int)Build.VERSION.SdkInt >= 16)
            {
                btn_yes.Background = gd;
            }
            else
            {
                btn_yes.SetBackgroundDrawable(gd);
            }

            btn_yes.Click += delegate
            {
                alert.Dismiss();
                alert?.Dispose();
            };

            alert.SetTitle("");
            alert.SetMessage("");
            alert.SetCanceledOnTouchOutside(false);
        }
        /// <summary>
        /// Shows the stale-account panel with the same layout, sizing, header and button as
        /// ShowWarningView. Both texts are taken directly from Messages.Student_AboutToStale
        /// entries 0 and 1, regardless of the day count.
        /// </summary>
        public static void ShowWarningStaleView(Context context)
        {
            int float_top = 0;
            int float_left_right = 0;
            float_top = SELBERIOUtility.ConvertDPToPixels(50) + ScreenUtility.StatusBarHeight;
            float_left_right = SELBERIOUtility.ConvertDPToPixels(20);
            AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetTitle("");
            builder.SetMessage("");
            AlertDialog alert = builder.Create();
            if (((Activity)context).IsFinishing) return;
            alert.Show();
            Window window = alert.Window;
            window.SetContentView(Resource.Layout.Layout_WarningStaleSubscription);
            Drawable drawable;
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                drawable = context.GetDrawable(Resource.Drawable.rounded_fullwidth);
            }
            else
            {
                drawable = context.Resources.GetDrawable(Resource.Drawable.rounded_fullwidth);
            }
            window.SetBackgroundDrawable(drawable);
            window.SetLayout(Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels - float_left_right * 2, Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels - float_top * 2);

            ImageView img = window.FindViewById<ImageView>(Resource.Id.ImagViewHeader);
            Resources resources = context.Resources;
            Bitmap bitmap = BitmapFactory.DecodeResource(resources, Resource.Drawable.headerbg);
            RoundedBitmapDrawable roundedBitmapDrawable = RoundedBitmapDrawableFactory.Create(resources, bitmap);
            if (ScreenUtility.ScreenDensity > 0)
            {
                roundedBitmapDrawable.CornerRadius = 23 * ScreenUtility.ScreenDensity;
            }
            else
            {
                roundedBitmapDrawable.CornerRadius = 23;
            }
            img.SetImageDrawable(roundedBitmapDrawable);
            img.SetScaleType(ImageView.ScaleType.FitCenter);

            TextView t1 = window.FindViewById<TextView>(Resource.Id.t1);
            t1.Typeface = AndroidFonts.SystemFont(SELBERIOFontWeight.Black, SELBERIOFontStyle.Normal);
            t1.Text = Messages.Student_AboutToStale[0];

            TextView t2 = window.FindViewById<TextView>(Resource.Id.t2);
            t2.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            t2.Text = Messages.Student_AboutToStale[1];

            Button btn_yes = window.FindViewById<Button>(Resource.Id.btn_yes);
            btn_yes.Typeface = AndroidFonts.OpenSans(SELBERIOFontWeight.Regular, SELBERIOFontStyle.Normal);
            btn_yes.SetTextColor(AndroidColors.SELBERIOColorWhite);
            btn_yes.SetAllCaps(true);
            float h = btn_yes.LayoutParameters.Height;
            GradientDrawable gd = new GradientDrawable();
            gd = BitmapUtility.GetRoundedCorners(context, h, AndroidColors.SELBERIOColorLightBlue);
            if ((int)Build.VERSION.SdkInt >= 16)
            {
                btn_yes.Background = gd;
            }
            else
            {
                btn_yes.SetBackgroundDrawable(gd);
            }

            btn_yes.Click += delegate
            {
                alert.Dismiss();
                alert?.Dispose();
            };
            alert.SetTitle("");
            alert.SetMessage("");
            alert.SetCanceledOnTouchOutside(false);
        }
    }
}
