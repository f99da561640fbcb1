// Stands in for the Android host (Android.Net, Android.Database, Android.Util of Mono.Android): not the real thing.
using System;
using System.Collections.Generic;
using Android.StandIn;

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string s) { text = s; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }

    /// <summary>Answers from the host's online/offline switch (Device.Online).</summary>
    public partial class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Device.Online ? new NetworkInfo() : null;
    }
    public partial class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => Device.Online;
    }
}

namespace Android.Database
{
    /// <summary>Rows of values in memory under named columns.</summary>
    public partial class MatrixCursor : Java.Lang.Object
    {
        internal readonly string[] columns;
        internal readonly List<Java.Lang.Object[]> rows = new List<Java.Lang.Object[]>();
        public MatrixCursor(string[] columnNames) { columns = columnNames; }
        public void AddRow(Java.Lang.Object[] columnValues) => rows.Add(columnValues);
    }
}

namespace Android.Util
{
    public static partial class Log
    {
        public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; }
    }
    public partial class Pair : Java.Lang.Object
    {
        public Pair(Java.Lang.Object first, Java.Lang.Object second) { }
    }
    /// <summary>The host's screen, as Device describes it.</summary>
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels => Device.ScreenWidth;
        public int HeightPixels => Device.ScreenHeight;
        public float Density => Device.Density;
    }
}
