// Stands in for the Android host (Android.OS of Mono.Android): not the real thing.
using System;
using System.Collections.Generic;
using System.IO;
using Android.StandIn;

namespace Android.OS
{
    /// <summary>A key-value bag, as Android's Bundle.</summary>
    public sealed partial class Bundle
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        public Bundle() { }
        internal void Put(string key, object value) => map[key] = value;
        public object Get(string key) => map.TryGetValue(key, out var v) ? v : null;
        T Get<T>(string key, T def) => map.TryGetValue(key, out var v) && v is T t ? t : def;
        public ICollection<string> KeySet() => map.Keys;
        public void PutString(string key, string value) => Put(key, value);
        public string GetString(string key) => Get<string>(key, null);
        public bool GetBoolean(string key, bool defaultValue = false) => Get(key, defaultValue);
    }

    public enum BuildVersionCodes { JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18, Kitkat = 19, KitkatWatch = 20, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28 }

    public static partial class Build
    {
        public static partial class VERSION
        {
            /// <summary>The stand-in device runs Android 9 (API 28).</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public partial interface IBinder { }
    public partial class Binder : Java.Lang.Object, IBinder
    {
        public Binder() { }
    }

    public sealed partial class PowerManager : Java.Lang.Object
    {
        public bool IsInteractive => true;
        public bool IsScreenOn => true;
    }

    /// <summary>Free space of the disk holding the path (or Device.FreeSpace when set), counted in 4 KiB blocks.</summary>
    public partial class StatFs : Java.Lang.Object
    {
        readonly long free;
        public StatFs(string path) { free = Device.FreeSpace ?? new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace; }
        public long BlockSizeLong => 4096;
        public long AvailableBlocksLong => free / 4096;
        public int BlockSize => 4096;
        public int AvailableBlocks => (int)Math.Min(int.MaxValue, AvailableBlocksLong);
    }

    /// <summary>Storage folders, under the host's data folder.</summary>
    public static partial class Environment
    {
        static Java.IO.File Under(string name) { var d = Path.Combine(Device.DataDir ?? ".", name); Directory.CreateDirectory(d); return new Java.IO.File(d); }
        public static Java.IO.File DataDirectory => Under("data");
    }
}
