// Stands in for the Android host (Android.Graphics, drawables, RenderScript): plain state, no pixels, not the real thing.
using System;
using System.IO;

namespace Android.Graphics
{
    /// <summary>A real ARGB colour value.</summary>
    public partial struct Color : IEquatable<Color>
    {
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }
        public Color(int argb) { this.argb = argb; }
        readonly int argb;
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static Color Transparent => new Color(0);
        public static implicit operator int(Color c) => c.argb;
        public bool Equals(Color o) => argb == o.argb;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => argb;
        public override string ToString() => "#" + argb.ToString("X8");
    }

    /// <summary>Keeps where its image came from (file, URL, resource or bytes); holds no pixels.</summary>
    public partial class Bitmap
    {
        public string Source { get; internal set; }
        public static Bitmap CreateBitmap(Bitmap src) => new Bitmap { Source = src.Source };
        /// <summary>
        /// The crop rectangle is ignored, and a null source gives a bitmap with no source, where
        /// Android throws on a null source.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap src, int x, int y, int width, int height) => new Bitmap { Source = src?.Source };
        public override string ToString() => Source ?? "bitmap";
    }

    public static partial class BitmapFactory
    {
        /// <summary>Null when the file is missing, as on a device.</summary>
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? new Bitmap { Source = pathName } : null;
        /// <summary>
        /// Any non-empty array gives a bitmap here, whatever its bytes, and the offset is ignored;
        /// Android returns null for data it cannot decode.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => data == null || length <= 0 ? null : new Bitmap { Source = "bytes:" + length };
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap { Source = Android.StandIn.Res.Ref("Drawable", id) };
    }

    public partial class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public Rect() { }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    [Flags] public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32 }
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
    /// <summary>PixelFormat's opacity values, as a drawable reports them.</summary>
    public enum Format { Translucent = -3 }

    /// <summary>Keeps the asset or style it was made from.</summary>
    public partial class Typeface : Java.Lang.Object
    {
        public string Name { get; private set; }
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) => new Typeface { Name = path };
        /// <summary>
        /// The style is ignored, so Default and DefaultBold are the same plain face here, unlike
        /// Android, where DefaultBold is bold.
        /// </summary>
        public static Typeface DefaultFromStyle(TypefaceStyle style) => new Typeface { Name = "sans-serif" };
        public static Typeface Default { get; } = DefaultFromStyle(TypefaceStyle.Normal);
        public static Typeface DefaultBold { get; } = DefaultFromStyle(TypefaceStyle.Bold);
        public override string ToString() => Name;
    }

    public partial class ColorFilter : Java.Lang.Object { }
    public partial class PorterDuff : Java.Lang.Object { }

    public partial class Paint : Java.Lang.Object
    {
        public enum Style { Fill, Stroke, FillAndStroke }
        public enum Align { Left, Center, Right }
        public Align TextAlign { get; set; }
        public bool UnderlineText { get; set; }
        public bool AntiAlias { get; set; }
        public float TextSize { get; set; }
        public Color Color { get; set; }
        public int Alpha { get => Color.A; set => Color = new Color(Color.R, Color.G, Color.B, value); }
        /// <summary>
        /// The typeface is returned but not kept, and the style and colour filter below are dropped
        /// too, where Android's Paint stores all of them.
        /// </summary>
        public Typeface SetTypeface(Typeface t) => t;
        public void SetStyle(Style s) { }
        public ColorFilter SetColorFilter(ColorFilter f) => f;
        public void SetARGB(int a, int r, int g, int b) => Color = new Color(r, g, b, a);
        /// <summary>No font metrics here: a glyph box of the text size.</summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds) { bounds.Left = 0; bounds.Right = (int)(TextSize * (end - start)); bounds.Top = -(int)TextSize; bounds.Bottom = 0; }
    }

    public partial class Canvas : Java.Lang.Object
    {
        public void DrawText(string text, float x, float y, Paint paint) { }
    }
}

namespace Android.Graphics.Drawables
{
    using Android.Graphics;

    public abstract partial class Drawable
    {
        int alpha = 255;
        public Rect Bounds { get; } = new Rect();
        public void SetBounds(int left, int top, int right, int bottom) { Bounds.Left = left; Bounds.Top = top; Bounds.Right = right; Bounds.Bottom = bottom; }
        public virtual int Alpha { get => alpha; set { alpha = value; SetAlpha(value); } }
        public abstract int Opacity { get; }
        public virtual int IntrinsicHeight => -1;
        public virtual int IntrinsicWidth => -1;
        public virtual bool IsStateful => false;
        public virtual bool SetState(int[] stateSet) => false;
        public abstract void Draw(Canvas canvas);
        public abstract void SetAlpha(int alpha);
        public abstract void SetColorFilter(ColorFilter colorFilter);
        public virtual void ClearColorFilter() => SetColorFilter(null);
    }

    /// <summary>Base of the stand-in's own drawables: draws nothing.</summary>
    public abstract partial class PlainDrawable : Drawable
    {
        public override int Opacity => -3;
        public override void Draw(Canvas canvas) { }
        public override void SetAlpha(int alpha) { }
        public override void SetColorFilter(ColorFilter colorFilter) { }
    }

    public partial class BitmapDrawable : PlainDrawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override string ToString() => Bitmap?.ToString();
    }

    public partial class GradientDrawable : PlainDrawable
    {
        public enum Orientation { TopBottom, TrBl, RightLeft, BrTl, BottomTop, BlTr, LeftRight, TlBr }
        public GradientDrawable() { }
        /// <summary>
        /// The orientation, colours, fill, corner radius and stroke are all dropped here, unlike
        /// Android's GradientDrawable.
        /// </summary>
        public GradientDrawable(Orientation orientation, int[] colors) { }
        public void SetColor(Color color) { }
        public void SetCornerRadius(float radius) { }
        public void SetStroke(int width, Color color) { }
    }
}

namespace Android.Renderscripts
{
    using Android.Graphics;

    /// <summary>RenderScript runs nothing: the blur leaves the copy as it is.</summary>
    public partial class RenderScript : Java.Lang.Object
    {
        public static RenderScript Create(Android.Content.Context context) => new RenderScript();
        public void Destroy() { }
    }
    public partial class BaseObj : Java.Lang.Object
    {
        public void Destroy() { }
    }
    [Flags] public enum AllocationUsage { Script = 1, GraphicsTexture = 2 }
    public partial class Type : Java.Lang.Object { }
    public partial class Element : Java.Lang.Object
    {
        public static Element U8_4(RenderScript rs) => new Element();
    }
    public partial class Allocation : BaseObj
    {
        public enum MipmapControl { MipmapNone, MipmapFull, MipmapOnSyncToTexture }
        public Type Type { get; } = new Type();
        public static Allocation CreateFromBitmap(RenderScript rs, Bitmap b, MipmapControl mips, AllocationUsage usage) => new Allocation();
        public static Allocation CreateTyped(RenderScript rs, Type type) => new Allocation();
        public void CopyTo(Bitmap b) { }
    }
    public partial class ScriptIntrinsicBlur : BaseObj
    {
        public static ScriptIntrinsicBlur Create(RenderScript rs, Element e) => new ScriptIntrinsicBlur();
        public void SetInput(Allocation a) { }
        public void SetRadius(float r) { }
        public void ForEach(Allocation output) { }
    }
}
