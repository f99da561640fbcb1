// Stands in for the Android host: Xamarin.Essentials, not the real library.
using System;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>The app's data folder, chosen by the host.</summary>
        public static string AppDataDirectory => Android.StandIn.Device.DataDir ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string CacheDirectory => System.IO.Path.Combine(AppDataDirectory, "cache");
    }
}

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    /// <summary>Answers from the host's online/offline switch (Device.Online).</summary>
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Android.StandIn.Device.Online ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public static class Platform
    {
        public static Android.App.Activity CurrentActivity => Android.StandIn.Device.CurrentActivity;
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}
