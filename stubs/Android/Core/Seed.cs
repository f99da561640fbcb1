// Stands in for the Android host (Mono.Android, Xamarin.Essentials, the support libraries): not the real thing.
// The central types, declared partial so that each part of the stand-in adds its members in its own files.
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        public virtual void Dispose() { }
    }
}

namespace Android.StandIn
{
    /// <summary>The device's part: what the host program sets and drives (UI loop, activity stack, data folder).</summary>
    public static partial class Device
    {
        /// <summary>The app's assembly, where its Resource class and activities are found.</summary>
        public static System.Reflection.Assembly AppAssembly;
        /// <summary>The app's Resources folder (layout/, values/, drawable/ ...).</summary>
        public static string ResourcesDir;
        /// <summary>The app's data folder (preferences, key store, files, databases).</summary>
        public static string DataDir;
        /// <summary>The online/offline switch that connectivity answers from.</summary>
        public static bool Online = true;
        /// <summary>The free space, in bytes, that StatFs reports; null for that of the disk holding the path.</summary>
        public static long? FreeSpace;
    }
}

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object { }
    public partial class ContextWrapper : Context { }
    public partial class Intent : Java.Lang.Object { }
}

namespace Android.OS
{
    public sealed partial class Bundle : Java.Lang.Object { }
}

namespace Android.App
{
    public partial class Activity : Android.Views.ContextThemeWrapper { }
    public partial class Application : Android.Content.ContextWrapper { }
    public abstract partial class Service : Android.Content.ContextWrapper { }
    public partial class Dialog : Java.Lang.Object { }
}

namespace Android.Support.V4.App
{
    public partial class FragmentActivity : Android.App.Activity { }
    public partial class Fragment : Java.Lang.Object { }
}

namespace Android.Support.V7.App
{
    public partial class AppCompatActivity : Android.Support.V4.App.FragmentActivity { }
}
