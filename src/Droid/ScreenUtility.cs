/*
 * Reads screen metrics from the application context, records the status bar height that
 * AlertUtility uses to inset its panels, manages one shared full-screen loading dialog, and
 * reports whether the device is locked. StartLoading and StopLoading share the static
 * LoadingDialog. Starting replaces whatever instance is held, closing a visible one first;
 * stopping closes it but keeps the reference. StatusBarHeight is 0 until SetTopOffset runs.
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
using Android.Views;
using Android.Widget;

namespace RalreLor.Droid
{
    public class ScreenUtility
    {
        /// <summary>
        /// Computed on each read from the application context's display metrics. Density is the
        /// dp-to-pixel factor, e.g. 2.0 means 1 dp is 2 px.
        /// </summary>
        public static float ScreenDensity => Android.App.Application.Context.Resources.DisplayMetrics.Density;
        public static int ScreenWidth => Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;
        public static int ScreenHeight => Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels;

        /// <summary>
        /// Stays 0 until SetTopOffset finds the platform dimension.
        /// </summary>
        public static int StatusBarHeight;
        public static float NavigationBarHeight;
        public static float TopOffset;
        public static void HandleCutOffMode(Activity activity, Bundle bundle)
        {
            // Only initializes Xamarin.Essentials with the given activity and saved-state bundle.
            Xamarin.Essentials.Platform.Init(activity, bundle);
        }
        public static void SetTopOffset()
        {
            //statusbar height
            int statusbarid = Android.App.Application.Context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            // GetIdentifier returns 0 when the resource is missing, and StatusBarHeight then keeps
            // its previous value.
            if (statusbarid > 0)
            {
                StatusBarHeight = Android.App.Application.Context.Resources.GetDimensionPixelSize(statusbarid);
            }
        }

        public static Dialog LoadingDialog;
        /// <summary>
        /// Inflates the progress layout with no parent and sets its message only when one is given.
        /// The inner l_loadingfullscreen view becomes the content of a new full-screen,
        /// non-cancelable dialog. Any exception is logged and yields null, which callers must
        /// check.
        /// </summary>
        public static Dialog Loading(Context context, string message = "")
        {
            try
            {
                View loadingView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.layout_progressdialog, null);
                if (!string.IsNullOrEmpty(message))
                {
                    TextView t_message1 = loadingView.FindViewById<TextView>(Resource.Id.t_message);
                    t_message1.Text = message;
                }

                LinearLayout fullscreenLayout = loadingView.FindViewById<LinearLayout>(Resource.Id.l_loadingfullscreen);
                var d = new Dialog(context, Resource.Style.ThemeDeviceDefaultLightNoTitleBarFullScreen);
                d.SetContentView(fullscreenLayout);
                d.SetCancelable(false);
                return d;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        public static void StartLoading(Context context, string message = "")
        {
            try
            {
                // Only one loading dialog is tracked. A visible one is closed first, a hidden one
                // is simply replaced, and in each branch the new dialog is shown only if Loading
                // returned one.
                if (LoadingDialog != null)
                {
                    if (!LoadingDialog.IsShowing)
                    {
                        LoadingDialog = Loading(context, message);
                        if (LoadingDialog != null)
                        {
                            LoadingDialog.Show();
                        }
                    }
                    else
                    {
                        LoadingDialog.Dismiss();
                        LoadingDialog.Cancel();
                        LoadingDialog = Loading(context, message);
                        if (LoadingDialog != null)
                        {
                            LoadingDialog.Show();
                        }
                    }
                }
                else
                {
                    LoadingDialog = Loading(context, message);
                    if (LoadingDialog != null)
                    {
                        LoadingDialog.Show();
                    }
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static void StopLoading()
        {
            try
            {
                if (LoadingDialog != null)
                {
                    // The reference is kept after closing, so the next StartLoading finds it not
                    // showing and replaces it.
                    LoadingDialog.Dismiss();
                    LoadingDialog.Cancel();
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Locked means the keyguard is up or, failing that, the screen is not interactive, so a
        /// screen that is off without a lock still counts as locked.
        /// </summary>
        public static bool isDeviceLocked(Context context)
        {
            bool isLocked = false;

            // First we check the locked state
            KeyguardManager keyguardManager = (KeyguardManager)context.GetSystemService(Context.KeyguardService);
            bool inKeyguardRestrictedInputMode;
            // IsKeyguardLocked is used from API 28; older versions use
            // InKeyguardRestrictedInputMode.
            if ((int)Build.VERSION.SdkInt >= 28)
            {
                inKeyguardRestrictedInputMode = keyguardManager.IsKeyguardLocked;
            }
            else
            {
                inKeyguardRestrictedInputMode = keyguardManager.InKeyguardRestrictedInputMode();
            }

            if (inKeyguardRestrictedInputMode)
            {
                isLocked = true;
            }
            else
            {
                // If password is not set in the settings, the inKeyguardRestrictedInputMode() returns false,
                // so we need to check if screen on for this case
                PowerManager powerManager = (PowerManager)context.GetSystemService(Context.PowerService);
                // IsInteractive exists from API 20; older versions fall back to IsScreenOn.
                if ((int)Build.VERSION.SdkInt >= 20)
                {
                    isLocked = !powerManager.IsInteractive;
                }
                else
                {
                    isLocked = !powerManager.IsScreenOn;
                }
            }

            return isLocked;
        }
    }
}
