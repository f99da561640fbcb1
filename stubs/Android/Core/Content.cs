// Stands in for the Android host (Android.Content, .PM, .Res of Mono.Android): not the real thing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.StandIn;

namespace Android.Content
{
    public abstract partial class Context
    {
        public const string InputMethodService = "input_method", LayoutInflaterService = "layout_inflater", ConnectivityService = "connectivity",
            PowerService = "power", KeyguardService = "keyguard";
        public virtual Context BaseContext => this;
        public virtual string PackageName => Android.Content.PM.PackageManager.Manifest.PackageName;
        public virtual Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager();
        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;
        public virtual Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
        public virtual Android.Content.Res.Resources.Theme Theme => new Android.Content.Res.Resources.Theme();
        public virtual Java.IO.File FilesDir => Dir("files");
        public virtual Java.IO.File CacheDir => Dir("cache");
        static Java.IO.File Dir(string name) { var d = Path.Combine(Device.DataDir, name); Directory.CreateDirectory(d); return new Java.IO.File(d); }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => PrefsStore.Get(name);
        public virtual Stream OpenFileInput(string name)
        {
            var p = Path.Combine(FilesDir.Path, name);
            if (!File.Exists(p)) throw new Java.IO.FileNotFoundException(p + " (No such file or directory)");
            return File.OpenRead(p);
        }
        public virtual Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(Path.Combine(FilesDir.Path, name), mode.HasFlag(FileCreationMode.Append) ? FileMode.Append : FileMode.Create);

        /// <summary>The system services the app asks for; the views' services are the view stand-in's classes.</summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            ConnectivityService => new Android.Net.ConnectivityManager(),
            PowerService => new PowerManager(),
            KeyguardService => new KeyguardManager(),
            LayoutInflaterService => Android.Views.LayoutInflater.From(this),
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            _ => null
        };

        /// <summary>Starts an activity: queued on the UI loop, as the activity manager does.</summary>
        public virtual void StartActivity(Intent intent) => Device.Post(() => Lifecycle.Launch(intent));
        /// <summary>
        /// The options bundle is dropped, so scene transitions have no effect here, unlike Android,
        /// which applies them when starting the activity.
        /// </summary>
        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);

        public virtual ComponentName StartService(Intent service)
        {
            Device.Post(() =>
            {
                var s = Lifecycle.GetService(service.ComponentType, true);
                // Each start passes flags 0 and startId 1, while Android gives every start request
                // a new, increasing startId.
                s.OnStartCommand(service, 0, 1);
            });
            return new ComponentName();
        }
        /// <summary>Creates the service if asked, runs OnBind and hands the binder to the connection on the UI loop.</summary>
        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            Device.Post(() =>
            {
                var s = Lifecycle.GetService(service.ComponentType, flags.HasFlag(Bind.AutoCreate));
                if (s == null) return;
                var binder = s.OnBind(service);
                if (binder != null) conn.OnServiceConnected(new ComponentName(), binder);
            });
            return true;
        }
        /// <summary>
        /// Does nothing here; on Android, unbinding disconnects the connection and can destroy a
        /// service that was only bound and has no bindings left.
        /// </summary>
        public virtual void UnbindService(IServiceConnection conn) { }
    }

    [Flags] public enum FileCreationMode { Private = 0, Append = 32768, WorldReadable = 1, WorldWriteable = 2, MultiProcess = 4 }
    [Flags] public enum Bind { None = 0, AutoCreate = 1, DebugUnbind = 2, NotForeground = 4 }
    [Flags] public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, SingleTop = 0x20000000, NoHistory = 0x40000000, ClearTask = 0x8000, ReorderToFront = 0x20000, NoAnimation = 0x10000 }

    public partial interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public sealed partial class ComponentName : Java.Lang.Object { }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW",
            ActionSendto = "android.intent.action.SENDTO", ActionChooser = "android.intent.action.CHOOSER",
            ExtraEmail = "android.intent.extra.EMAIL", ExtraSubject = "android.intent.extra.SUBJECT", ExtraText = "android.intent.extra.TEXT",
            ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";
        Bundle extras;
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { ComponentType = type; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; set; }
        /// <summary>The class the intent names, if any.</summary>
        public Type ComponentType { get; private set; }
        public Bundle Extras => extras;
        Bundle E => extras ??= new Bundle();

        public Intent SetClass(Context packageContext, Type type) { ComponentType = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public static Intent CreateChooser(Intent target, string title) { var i = new Intent(ActionChooser); i.E.Put(ExtraIntent, target); i.E.Put(ExtraTitle, title); return i; }

        public Intent PutExtra(string name, string value) { E.Put(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { E.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.Put(name, value); return this; }
        public string GetStringExtra(string name) => extras?.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras != null ? extras.GetBoolean(name, defaultValue) : defaultValue;
        public override string ToString() => $"Intent {{ act={Action} dat={Data} cmp={ComponentType?.Name} }}";
    }

    public partial interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
    }
    public partial interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    /// <summary>Shared preferences kept as one JSON file per name under DataDir/shared_prefs.</summary>
    internal sealed class PrefsStore : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, PrefsStore> open = new Dictionary<string, PrefsStore>();
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static void Reset() { lock (open) open.Clear(); }
        internal static PrefsStore Get(string name) { lock (open) return open.TryGetValue(name, out var p) ? p : open[name] = new PrefsStore(name); }
        PrefsStore(string name)
        {
            file = Path.Combine(Device.DataDir, "shared_prefs", name + ".json");
            if (!File.Exists(file)) return;
            foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                values[p.Name] = p.Value.ValueKind switch
                {
                    JsonValueKind.String => p.Value.GetString(),
                    JsonValueKind.True => true,
                    JsonValueKind.False => false,
                    JsonValueKind.Number => p.Value.TryGetInt64(out var l) ? l : p.Value.GetDouble(),
                    _ => null
                };
        }
        /// <summary>
        /// Converts any stored value with Convert.ChangeType, so GetString on a stored number or
        /// bool returns its text, whereas Android's getString throws ClassCastException for a
        /// non-string value.
        /// </summary>
        T Read<T>(string key, T def) { lock (values) return values.TryGetValue(key, out var v) && v != null ? (T)Convert.ChangeType(v, typeof(T)) : def; }
        public string GetString(string key, string defValue) => Read(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly PrefsStore prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly object removed = new object();
            public Editor(PrefsStore p) { prefs = p; }
            ISharedPreferencesEditor Set(string k, object v) { lock (changes) changes[k] = v ?? removed; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Set(key, value);
            public ISharedPreferencesEditor Remove(string key) => Set(key, removed);
            public bool Commit()
            {
                lock (prefs.values)
                {
                    lock (changes) foreach (var c in changes) if (c.Value == removed) prefs.values.Remove(c.Key); else prefs.values[c.Key] = c.Value;
                    changes.Clear();
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
                    // Changes go to a JSON file rather than the XML file Android writes, and a
                    // failed write throws here instead of making Commit return false as on
                    // Android.
                    File.WriteAllText(prefs.file, JsonSerializer.Serialize(prefs.values));
                }
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5 }
    public enum Permission { Denied = -1, Granted = 0 }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    /// <summary>Answers from the app's Properties/AndroidManifest.xml beside its Resources folder.</summary>
    public partial class PackageManager : Java.Lang.Object
    {
        static PackageInfo manifest;
        internal static PackageInfo Manifest
        {
            get
            {
                if (manifest != null) return manifest;
                var info = new PackageInfo { PackageName = "app", VersionName = "1.0", VersionCode = 1 };
                var path = Device.ResourcesDir == null ? null : Path.Combine(Device.ResourcesDir, "..", "Properties", "AndroidManifest.xml");
                if (path != null && File.Exists(path))
                {
                    XNamespace a = "http://schemas.android.com/apk/res/android";
                    var root = XDocument.Load(path).Root;
                    info.PackageName = (string)root.Attribute("package") ?? info.PackageName;
                    info.VersionName = (string)root.Attribute(a + "versionName") ?? info.VersionName;
                    if (int.TryParse((string)root.Attribute(a + "versionCode"), out var code)) info.VersionCode = code;
                }
                return manifest = info;
            }
        }
        /// <summary>
        /// Ignores both arguments and returns this app's own manifest data for any package name,
        /// while Android looks up the named package and throws NameNotFoundException when it is not
        /// installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) => Manifest;
    }
}

namespace Android.Content.Res
{
    public sealed partial class AssetManager : Java.Lang.Object { }

    public partial class Resources : Java.Lang.Object
    {
        /// <summary>The one Resources object of the app (screen metrics shared by all contexts).</summary>
        public static Resources System { get; } = new Resources();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
        /// <summary>The framework's status bar height (24dp), or the app's Resource.KIND.NAME field; 0 when there is none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage) => defPackage == "android" ? (name == "status_bar_height" ? StatusBarHeightId : 0)
            : Math.Max(0, Android.StandIn.Res.Value(defType == "attr" ? "Attribute" : char.ToUpperInvariant(defType[0]) + defType.Substring(1), name));
        const int StatusBarHeightId = 0x01050000;
        /// <summary>
        /// Any id other than the status bar height gives 0 here, whereas Android returns that
        /// resource's dimension or throws Resources.NotFoundException for an unknown id.
        /// </summary>
        public int GetDimensionPixelSize(int id) => id == StatusBarHeightId ? (int)(24 * DisplayMetrics.Density) : 0;

        /// <summary>A drawable or colour resource: it keeps the resource's id and shows as its reference.</summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new ResDrawable { Id = id };
        sealed class ResDrawable : Android.Graphics.Drawables.PlainDrawable
        {
            public int Id;
            public override string ToString() => Android.StandIn.Res.Name("Drawable", Id) != null ? Android.StandIn.Res.Ref("Drawable", Id) : Android.StandIn.Res.Ref("Color", Id);
        }

        public sealed partial class Theme : Java.Lang.Object
        {
            public TypedArray ObtainStyledAttributes(int[] attrs) => new TypedArray(attrs);
        }
    }

    /// <summary>Theme attributes: only the action bar size (56dp) has a value.</summary>
    public partial class TypedArray : Java.Lang.Object
    {
        readonly int[] attrs;
        internal TypedArray(int[] a) { attrs = a; }
        public float GetDimension(int index, float defValue) =>
            index < attrs.Length && (attrs[index] == Android.Resource.Attribute.ActionBarSize || attrs[index] == Android.StandIn.Res.Value("Attribute", "actionBarSize"))
                ? 56 * Resources.System.DisplayMetrics.Density : defValue;
        public void Recycle() { }
    }
}

namespace Android
{
    public partial class Resource
    {
        public partial class Id { public const int Home = 16908332, Text1 = 16908308; }
        public partial class Layout { public const int SimpleListItem1 = 17367043; }
        public partial class Attribute { public const int ActionBarSize = 16843499, StateEnabled = 16842910; }
    }
}
