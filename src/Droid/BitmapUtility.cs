/*
 * Builds bitmaps for the UI: a screenshot of the activity window with the status bar cropped off,
 * an image downloaded from a URL, a blurred copy of either, and a rounded solid-color background
 * drawable. When blurring is asked for, the screenshot and download paths both pass their bitmap
 * to BlurImage with radius 24. Both then get null on devices whose SDK level is below 20.
 */
using System;
using System.Net;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Renderscripts;
using Android.Views;

namespace RalreLor.Droid
{
    public class BitmapUtility
    {
        public static Bitmap TakScreenShot(Activity activity, bool blur = false)
        {
            View view = activity.Window.DecorView;
            view.DrawingCacheEnabled = true;
            view.BuildDrawingCache();
            Bitmap screenshot = view.DrawingCache;
            Rect frame = new Rect();
            // The visible display frame's Top is taken as the status bar height; e.g. on a
            // 1080x1920 display with Top 63, the crop starts at y 63 and is 1080x1857.
            activity.Window.DecorView.GetWindowVisibleDisplayFrame(frame);
            int statusBarHeight = frame.Top;
            int width = activity.WindowManager.DefaultDisplay.Width;
            int height = activity.WindowManager.DefaultDisplay.Height;
            Bitmap bitmap = Bitmap.CreateBitmap(screenshot, 0, statusBarHeight, width, height - statusBarHeight);
            if (blur)
            {
                bitmap = BlurImage(activity, bitmap, 24);
            }
            // The drawing cache is released only after the crop and the optional blur have been
            // made from it.
            view.DestroyDrawingCache();
            return bitmap;
        }

        public static Bitmap GetImageBitmapFromUrl(Context context, string url, bool blur_image = false)
        {
            Bitmap imageBitmap = null;
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    var imageBytes = webClient.DownloadData(url);
                    // An empty download or any exception leaves imageBitmap null, and the
                    // exception message is only written to the console.
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        Bitmap bitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                        if (blur_image)
                        {
                            imageBitmap = BlurImage(context, bitmap, 24);
                        }
                        else
                        {
                            imageBitmap = bitmap;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return imageBitmap;
        }

        public static Bitmap BlurImage(Context context, Bitmap image, int radius = 12)
        {
            Bitmap outputs = null;
            // The result bitmap is created from the input first, so the blurred allocation has a
            // target of matching size and format to copy into.
            outputs = Bitmap.CreateBitmap(image);
            if ((int)Build.VERSION.SdkInt >= 20)
            {
                RenderScript rs = RenderScript.Create(context);
                Allocation input = Allocation.CreateFromBitmap(rs, image, Allocation.MipmapControl.MipmapFull, AllocationUsage.Script);
                Allocation output = Allocation.CreateTyped(rs, input.Type);
                // U8_4 is four 8-bit channels per pixel, matching the input allocation;
                // ScriptIntrinsicBlur accepts radii above 0 up to 25, so the callers' 12 and 24
                // are in range.
                ScriptIntrinsicBlur script = ScriptIntrinsicBlur.Create(rs, Element.U8_4(rs));
                script.SetInput(input);
                script.SetRadius(radius);
                script.ForEach(output);
                output.CopyTo(outputs);
                // The RenderScript objects are destroyed only after CopyTo, once the output bitmap
                // holds the result.
                script.Destroy();
                input.Destroy();
                output.Destroy();
                rs.Destroy();
            }
            else
            {
                outputs = null;
            }

            return outputs;
        }

        /// <summary>
        /// Create a round backgroud drawable with specific _radius value.
        /// </summary>
        /// <returns>The rounded corners.</returns>
        /// <param name="context">Context.</param>
        /// <param name="_radius">Radius.</param>
        /// <param name="_backgroundcolor">Backgroundcolor.</param>
        public static GradientDrawable GetRoundedCorners(Context context, float _radius, Color _backgroundcolor)
        {
            GradientDrawable result = new GradientDrawable();
            try
            {
                result.SetColor(_backgroundcolor);
                result.SetCornerRadius(_radius);
                // A 1-pixel stroke in the fill color keeps the edge the same color as the
                // background.
                result.SetStroke(1, _backgroundcolor);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return result;
        }
    }
}
