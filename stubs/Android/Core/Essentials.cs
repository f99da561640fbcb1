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
