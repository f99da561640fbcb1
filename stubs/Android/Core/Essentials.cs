// Stands in for the Android host: Xamarin.Essentials, not the real library.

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
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}
