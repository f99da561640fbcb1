// Stands in for the Android host's image, colour, analytics and icon-font libraries: plain state, not the real things.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>What the image loaders do: the URL they were given becomes the ImageView's image (a bitmap of that source).</summary>
    internal static partial class ImageTargets
    {
        internal static void ShowUrl(ImageView view, string url)
        {
            view.SetImageDrawable(new BitmapDrawable(null, new Bitmap { Source = url }));
            view.ImageSource = url;
        }
    }
}

namespace Square.Picasso
{
    public partial class Picasso : Java.Lang.Object
    {
        static readonly Picasso instance = new Picasso();
        public static Picasso With(Context context) => instance;
        /// <summary>
        /// Any path is accepted here, where Picasso throws IllegalArgumentException on an empty or
        /// blank path.
        /// </summary>
        public RequestCreator Load(string path) => new RequestCreator(path);
    }

    public partial class RequestCreator : Java.Lang.Object
    {
        internal RequestCreator(string path) { Path = path; }
        public string Path { get; }
        public int PlaceholderResId { get; private set; }
        public RequestCreator Placeholder(int placeholderResId) { PlaceholderResId = placeholderResId; return this; }
        public void Into(ImageView target) => Into(target, null, null);
        /// <summary>No path: the placeholder stays and no callback runs. Otherwise the URL is shown and onSuccess runs on the UI loop.</summary>
        public void Into(ImageView target, Action onSuccess, Action onError)
        {
            if (string.IsNullOrEmpty(Path)) { if (PlaceholderResId != 0) target.SetImageResource(PlaceholderResId); return; }
            Android.StandIn.ImageTargets.ShowUrl(target, Path);
            // onError never runs here, since nothing is fetched that could fail.
            if (onSuccess != null) Android.StandIn.Device.Post(onSuccess);
        }
    }
}

namespace UniversalImageLoader.Core
{
    public partial class ImageLoader : Java.Lang.Object
    {
        public static ImageLoader Instance { get; } = new ImageLoader();
        public ImageLoaderConfiguration Configuration { get; private set; }
        /// <summary>Only the first configuration counts, as in the library.</summary>
        public void Init(ImageLoaderConfiguration configuration) { if (Configuration == null) Configuration = configuration; }
        /// <summary>"drawable://ID" shows that resource; any other URI is shown as the image's source.</summary>
        public void DisplayImage(string uri, ImageView imageView)
        {
            // This works here without Init, where the library throws IllegalStateException until a
            // configuration has been given.
            if (uri != null && uri.StartsWith("drawable://") && int.TryParse(uri.Substring(11), out int id)) imageView.SetImageResource(id);
            else if (string.IsNullOrEmpty(uri)) imageView.SetImageDrawable(null);
            else Android.StandIn.ImageTargets.ShowUrl(imageView, uri);
        }
    }

    public partial class DisplayImageOptions : Java.Lang.Object
    {
        public partial class Builder : Java.Lang.Object
        {
            /// <summary>
            /// These builders drop every setting they are given, unlike the library's builders,
            /// which keep them in the options and configuration they build.
            /// </summary>
            public Builder CacheInMemory(bool b) => this;
            public Builder CacheOnDisk(bool b) => this;
            public Builder ShowImageOnLoading(int resId) => this;
            public Builder ShowImageOnFail(int resId) => this;
            public DisplayImageOptions Build() => new DisplayImageOptions();
        }
    }

    public partial class ImageLoaderConfiguration : Java.Lang.Object
    {
        public static ImageLoaderConfiguration CreateDefault(Context context) => new ImageLoaderConfiguration();
        public partial class Builder : Java.Lang.Object
        {
            public Builder(Context context) { }
            public Builder DefaultDisplayImageOptions(DisplayImageOptions options) => this;
            public ImageLoaderConfiguration Build() => new ImageLoaderConfiguration();
        }
    }
}

namespace ColorThiefDotNet
{
    public partial struct Color { public byte A, R, G, B; }
    public partial class QuantizedColor
    {
        public QuantizedColor(Color color) { Color = color; }
        public Color Color { get; }
    }
    /// <summary>A bitmap here holds no pixels, so the dominant colour is a neutral grey.</summary>
    public partial class ColorThief
    {
        public QuantizedColor GetColor(Bitmap sourceImage, int quality = 10, bool ignoreWhite = true) => new QuantizedColor(new Color { A = 255, R = 128, G = 128, B = 128 });
    }
}

namespace Microsoft.AppCenter
{
    public static partial class AppCenter
    {
        /// <summary>
        /// These App Center and Firebase calls start, send and record nothing here.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public partial class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) { }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public partial class Crashes { }
}

namespace Microsoft.AppCenter.Push
{
    public partial class Push { }
}

namespace Firebase.Analytics
{
    public sealed partial class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        public static FirebaseAnalytics GetInstance(Context context) => instance;
        public void LogEvent(string name, Bundle parameters) { }
    }
}

// Namespaces the app names in using lines without taking anything from them.
namespace Com.Bitmap.Twoimageswitcher { internal static class Namespace { } }
namespace PaulButcher.IconFonts { internal static class Namespace { } }
namespace UniversalImageLoader { internal static class Namespace { } }
namespace UniversalImageLoader.Core.Assist { internal static class Namespace { } }
namespace UniversalImageLoader.Cache.Disc.Naming { internal static class Namespace { } }
namespace Android.Animation { internal static class Namespace { } }
namespace Android.Graphics.Drawables.Shapes { internal static class Namespace { } }
namespace Android.Support.V4.Content { internal static class Namespace { } }
namespace Android.Support.V4.Media { internal static class Namespace { } }
namespace Android.Support.V7.Graphics.Drawable { internal static class Namespace { } }
