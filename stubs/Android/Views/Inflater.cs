// Stands in for the Android host (resources and layout inflation): layouts are read from the app's Resources/layout/*.axml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    public static partial class Device
    {
        /// <summary>The screen the stand-in reports: 1080 x 1920 pixels at density 3 (360 x 640 dp).</summary>
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static float Density = 3f;
    }

    /// <summary>The app's resources by kind and name: the fields of its Resource class, values/strings.xml.</summary>
    public static partial class Res
    {
        static Dictionary<string, Dictionary<string, int>> byName;
        static Dictionary<string, Dictionary<int, string>> byValue;
        static Dictionary<string, string> strings;
        static void Load()
        {
            if (byName != null) return;
            byName = new(); byValue = new();
            var res = Device.AppAssembly?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
            foreach (var kind in res?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                var n = byName[kind.Name] = new(); var v = byValue[kind.Name] = new();
                foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int value = (int)f.GetValue(null);
                    n[f.Name] = value; v.TryAdd(value, f.Name);
                }
            }
        }
        /// <summary>The value of Resource.KIND.NAME, or -1 when there is none.</summary>
        public static int Value(string kind, string name) { Load(); return byName.TryGetValue(kind, out var d) && d.TryGetValue(name, out int v) ? v : -1; }
        /// <summary>The name of the Resource.KIND field holding <paramref name="value"/>, or null.</summary>
        public static string Name(string kind, int value) { Load(); return byValue.TryGetValue(kind, out var d) && d.TryGetValue(value, out var n) ? n : null; }
        public static string Ref(string kind, int value) => "@" + kind.ToLowerInvariant() + "/" + (Name(kind, value) ?? value.ToString());
        /// <summary>The value of a reference such as "@drawable/x" (kind taken from the reference), or -1.</summary>
        public static int Value(string reference)
        {
            if (reference == null || !reference.StartsWith("@") || !reference.Contains('/')) return -1;
            var p = reference.TrimStart('@', '+').Split('/');
            if (p[0].StartsWith("android:")) return -1;
            string kind = p[0] switch { "id" => "Id", "dimen" => "Dimension", "anim" => "Animation", _ => char.ToUpperInvariant(p[0][0]) + p[0].Substring(1) };
            return Value(kind, p[1]);
        }
        /// <summary>A string resource from values/strings.xml by name.</summary>
        public static string String(string name)
        {
            if (strings == null)
            {
                strings = new();
                string file = Path.Combine(Device.ResourcesDir ?? "", "values", "strings.xml");
                if (File.Exists(file))
                    foreach (var e in XDocument.Load(file).Root.Elements("string")) strings[(string)e.Attribute("name")] = Unescape(e.Value);
            }
            return strings.TryGetValue(name, out var s) ? s : null;
        }
        internal static string Unescape(string s) => s?.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        /// <summary>A literal text or a "@string/name" reference resolved.</summary>
        internal static string Text(string value) => value != null && value.StartsWith("@string/") ? String(value.Substring(8)) : Unescape(value);
    }
}

namespace Android.Views
{
    /// <summary>Builds views from the app's layout files (Resources/layout/NAME.axml, NAME from Resource.Layout).</summary>
    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> types = new(StringComparer.OrdinalIgnoreCase);
        LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            string name = Android.StandIn.Res.Name("Layout", resource)
                ?? throw new InvalidOperationException("no layout resource " + resource);
            // Layouts are parsed as text from the resources folder, .axml first and then .xml, not
            // from compiled resources as on Android; an unknown layout id throws
            // InvalidOperationException here, where Android throws Resources.NotFoundException.
            string file = Path.Combine(Android.StandIn.Device.ResourcesDir ?? "", "layout", name + ".axml");
            if (!File.Exists(file)) file = Path.ChangeExtension(file, ".xml");
            var top = XDocument.Load(file).Root;
            if (top.Name.LocalName == "merge")
            {
                // A merge element without a root to attach to throws InvalidOperationException
                // here, where Android throws InflateException.
                if (root == null || !attachToRoot) throw new InvalidOperationException("<merge> needs a root to attach to: " + name);
                foreach (var c in top.Elements()) Build(c, root);
                return root;
            }
            var view = Create(top, root);
            if (attachToRoot && root != null) { root.AddView(view); return root; }
            return view;
        }

        /// <summary>Builds <paramref name="e"/> and its children; the view is added to <paramref name="parent"/> when given.</summary>
        void Build(XElement e, ViewGroup parent)
        {
            if (e.Name.LocalName == "include")
            {
                int id = Android.StandIn.Res.Value((string)e.Attribute("layout"));
                var v = Inflate(id, parent, false);
                if (v == parent) return;
                string vid = (string)e.Attribute(A + "id");
                if (vid != null) v.Id = Android.StandIn.Res.Value(vid);
                if (e.Attribute(A + "layout_width") != null) v.LayoutParameters = Params(e, parent);
                if (e.Attribute(A + "visibility") != null) v.Visibility = Visibility((string)e.Attribute(A + "visibility"));
                parent.AddView(v);
            }
            else if (e.Name.LocalName == "merge") foreach (var c in e.Elements()) Build(c, parent);
            else parent.AddView(Create(e, parent));
        }

        /// <summary>
        /// Only id, visibility, enabled, background, text, hint and src are read; other attributes,
        /// such as padding, gravity or text size, are ignored, unlike Android.
        /// </summary>
        View Create(XElement e, ViewGroup parent)
        {
            var view = New(e);
            view.LayoutParameters = Params(e, parent);
            string s;
            if ((s = (string)e.Attribute(A + "id")) != null) view.Id = Android.StandIn.Res.Value(s);
            if ((s = (string)e.Attribute(A + "visibility")) != null) view.Visibility = Visibility(s);
            if ((string)e.Attribute(A + "enabled") == "false") view.Enabled = false;
            // Only @ references are applied for background and src; a color literal such as
            // #FF0000 is skipped here, while Android turns it into a color drawable.
            if ((s = (string)e.Attribute(A + "background")) != null && s.StartsWith("@")) view.SetBackgroundResource(Android.StandIn.Res.Value(s));
            if (view is TextView tv)
            {
                if ((s = (string)e.Attribute(A + "text")) != null) tv.Text = Android.StandIn.Res.Text(s);
                if ((s = (string)e.Attribute(A + "hint")) != null) tv.Hint = Android.StandIn.Res.Text(s);
            }
            if (view is ImageView iv && (s = (string)e.Attribute(A + "src")) != null && s.StartsWith("@")) iv.SetImageResource(Android.StandIn.Res.Value(s));
            if (view is ViewGroup g) foreach (var c in e.Elements()) Build(c, g);
            return view;
        }

        static ViewStates Visibility(string s) => s == "gone" ? ViewStates.Gone : s == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        static ViewGroup.LayoutParams Params(XElement e, ViewGroup parent)
        {
            int w = Size((string)e.Attribute(A + "layout_width")), h = Size((string)e.Attribute(A + "layout_height"));
            return parent != null ? parent.GenerateLayoutParams(w, h) : new ViewGroup.MarginLayoutParams(w, h);
        }
        static int Size(string s)
        {
            if (s == null || s == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
            if (s == "match_parent" || s == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
            var num = new string(s.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            if (!float.TryParse(num, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f)) return ViewGroup.LayoutParams.WrapContent;
            // Every unit but px, sp and pt included, is scaled by Density as if it were dp;
            // Android scales sp by the font scale and pt by physical size.
            return (int)Math.Round(s.EndsWith("px") ? f : f * Android.StandIn.Device.Density);
        }

        /// <summary>The stand-in view for an element name: short names from Android.Widget/Views/Webkit, full names by type name
        /// (the app's own views and the support libraries); an unknown name gives a plain FrameLayout or View.</summary>
        View New(XElement e)
        {
            string name = e.Name.LocalName == "view" ? (string)e.Attribute("class") : e.Name.LocalName;
            if (!types.TryGetValue(name, out var type))
            {
                var all = typeof(View).Assembly.GetTypes().Concat(Android.StandIn.Device.AppAssembly?.GetTypes() ?? Type.EmptyTypes)
                    .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract).ToList();
                type = name.Contains('.')
                    ? all.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)) ?? all.FirstOrDefault(t => t.Name == name.Substring(name.LastIndexOf('.') + 1))
                    : new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(p => typeof(View).Assembly.GetType(p + name)).FirstOrDefault(t => t != null && !t.IsAbstract);
                types[name] = type;
            }
            // An element naming no known view class gives a plain FrameLayout or View here, where
            // Android fails inflation with an InflateException.
            if (type == null) return e.HasElements ? new FrameLayout(Context) : new View(Context);
            return (View)Activator.CreateInstance(type, Context);
        }
    }

    /// <summary>An activity's or dialog's window: its decor view holds the content.</summary>
    public partial class Window : Java.Lang.Object
    {
        public Window(Context context) { Context = context; decor = new FrameLayout(context) { LayoutParameters = new ViewGroup.LayoutParams(-1, -1) }; }
        public Context Context { get; }
        readonly FrameLayout decor;
        public View DecorView => decor;
        /// <summary>The root of the content, as SetContentView set it.</summary>
        public View ContentView => decor.GetChildAt(0);
        /// <summary>
        /// The layout goes straight into the decor FrameLayout, with no content frame
        /// (android.R.id.content) between them as in an Android window.
        /// </summary>
        public void SetContentView(int layoutResID) { decor.RemoveAllViews(); LayoutInflater.From(Context).Inflate(layoutResID, decor, true); }
        public void SetContentView(View view) { decor.RemoveAllViews(); if (view != null) decor.AddView(view, view.LayoutParameters ?? new FrameLayout.LayoutParams(-1, -1)); }
        public View FindViewById(int id) => decor.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => decor.FindViewById<T>(id);
        /// <summary>The focused view in this window, or null when none has focus.</summary>
        public View CurrentFocus => View.focused != null && decor.Find(v => v == View.focused) != null ? View.focused : null;
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        /// <summary>
        /// The dim amount is ignored here; on Android it sets how dark the window behind a dialog
        /// becomes.
        /// </summary>
        public void SetDimAmount(float amount) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) => decor.SetBackgroundDrawable(d);
    }
    [Flags] public enum WindowManagerFlags { DimBehind = 2, BlurBehind = 4 }
    public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public WindowManagerFlags Flags { get; set; }
        public int WindowAnimations { get; set; }
    }

    public interface IWindowManager { Display DefaultDisplay { get; } }
    public partial class Display : Java.Lang.Object, IWindowManager
    {
        public int Width => Android.StandIn.Device.ScreenWidth;
        public int Height => Android.StandIn.Device.ScreenHeight;
        Display IWindowManager.DefaultDisplay => this;
        internal static readonly Display Instance = new Display();
    }
}
