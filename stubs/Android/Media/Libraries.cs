// Stands in for the Android host's image, colour, analytics and icon-font libraries: plain state, not the real things.
using System;
using System.Collections.Concurrent;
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
            if (uri != null && uri.StartsWith("drawable://") && int.TryParse(uri.Substring(11), out int id)) imageView.SetImageResource(id);
            else if (string.IsNullOrEmpty(uri)) imageView.SetImageDrawable(null);
            else Android.StandIn.ImageTargets.ShowUrl(imageView, uri);
        }
    }

    public partial class DisplayImageOptions : Java.Lang.Object
    {
        public bool InMemory { get; private set; }
        public bool OnDisk { get; private set; }
        public int ImageOnLoading { get; private set; }
        public int ImageOnFail { get; private set; }
        public partial class Builder : Java.Lang.Object
        {
            readonly DisplayImageOptions o = new DisplayImageOptions();
            public Builder CacheInMemory(bool b) { o.InMemory = b; return this; }
            public Builder CacheOnDisk(bool b) { o.OnDisk = b; return this; }
            public Builder ShowImageOnLoading(int resId) { o.ImageOnLoading = resId; return this; }
            public Builder ShowImageOnFail(int resId) { o.ImageOnFail = resId; return this; }
            public DisplayImageOptions Build() => o;
        }
    }

    public partial class ImageLoaderConfiguration : Java.Lang.Object
    {
        public DisplayImageOptions Options { get; private set; }
        public static ImageLoaderConfiguration CreateDefault(Context context) => new ImageLoaderConfiguration();
        public partial class Builder : Java.Lang.Object
        {
            readonly ImageLoaderConfiguration c = new ImageLoaderConfiguration();
            public Builder(Context context) { }
            public Builder DefaultDisplayImageOptions(DisplayImageOptions options) { c.Options = options; return this; }
            public ImageLoaderConfiguration Build() => c;
        }
    }
}

namespace ColorThiefDotNet
{
    public partial struct Color { public byte A, R, G, B; }
    public partial class QuantizedColor
    {
        public QuantizedColor(Color color, int population) { Color = color; Population = population; }
        public Color Color { get; }
        public int Population { get; }
    }
    /// <summary>A bitmap here holds no pixels, so the dominant colour is a neutral grey.</summary>
    public partial class ColorThief
    {
        public QuantizedColor GetColor(Bitmap sourceImage, int quality = 10, bool ignoreWhite = true) => new QuantizedColor(new Color { A = 255, R = 128, G = 128, B = 128 }, 1);
    }
}

namespace Microsoft.AppCenter
{
    public static partial class AppCenter
    {
        public static string AppSecret { get; private set; }
        public static Type[] Services { get; private set; }
        public static void Start(string appSecret, params Type[] services) { AppSecret = appSecret; Services = services; }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>Keeps the events tracked.</summary>
    public partial class Analytics
    {
        public static ConcurrentQueue<KeyValuePair<string, IDictionary<string, string>>> Events { get; } = new();
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) => Events.Enqueue(new(name, properties));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>Keeps the errors tracked.</summary>
    public partial class Crashes
    {
        public static ConcurrentQueue<KeyValuePair<Exception, IDictionary<string, string>>> Errors { get; } = new();
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) => Errors.Enqueue(new(exception, properties));
    }
}

namespace Microsoft.AppCenter.Push
{
    public partial class Push { }
}

namespace Firebase.Analytics
{
    /// <summary>Keeps the events logged.</summary>
    public sealed partial class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        public static FirebaseAnalytics GetInstance(Context context) => instance;
        public ConcurrentQueue<KeyValuePair<string, Bundle>> Events { get; } = new();
        public void LogEvent(string name, Bundle parameters) => Events.Enqueue(new(name, parameters));
    }
}

namespace PaulButcher.IconFonts
{
    public static partial class FontAwesome_5_Regular { public const char angle_left = '\uf104', check = '\uf00c'; }
    public static partial class FontAwesomeIcons { public const char trash_alt = '\uf2ed'; }
}

// Namespaces the app names in using lines without taking anything from them.
namespace Com.Squareup.Picasso { internal static class Namespace { } }
namespace Com.Bitmap.Twoimageswitcher { internal static class Namespace { } }
namespace UniversalImageLoader { internal static class Namespace { } }
namespace UniversalImageLoader.Core.Assist { internal static class Namespace { } }
namespace UniversalImageLoader.Cache.Disc.Naming { internal static class Namespace { } }
namespace Android.Animation { internal static class Namespace { } }
namespace Android.Media.Midi { internal static class Namespace { } }
namespace Android.Graphics.Pdf { internal static class Namespace { } }
namespace Android.Graphics.Drawables.Shapes { internal static class Namespace { } }
namespace Android.Support.V4.Content { internal static class Namespace { } }
namespace Android.Support.V4.Media { internal static class Namespace { } }
namespace Android.Support.V7.Graphics.Drawable { internal static class Namespace { } }
