// Stands in for the Android host (Android.Widget): views keep their state and raise their events, nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

    public partial class FrameLayout
    {
        public FrameLayout(Context context) : base(context) { }
        public override ViewGroup.LayoutParams GenerateLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }

    public partial class LinearLayout
    {
        public LinearLayout(Context context) : base(context) { }
        public override ViewGroup.LayoutParams GenerateLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            /// <summary>
            /// The weight is dropped, unlike Android, where it shares out the layout's spare room.
            /// </summary>
            public LayoutParams(int w, int h, float weight) : base(w, h) { }
        }
    }

    public partial class RelativeLayout
    {
        public RelativeLayout(Context context) : base(context) { }
        public override ViewGroup.LayoutParams GenerateLayoutParams(int w, int h) => new LayoutParams(w, h);
        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public partial class TextView
    {
        public TextView(Context context) : base(context) { }
        string text = "";
        public string Text
        {
            get => text;
            set => text = value ?? "";
        }
        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }
        public float TextSize { get; set; } = 14;
        /// <summary>
        /// Text color and all-caps are ignored, unlike Android, which draws the text in that color
        /// or in capitals.
        /// </summary>
        public void SetTextColor(Color color) { }
        public void SetAllCaps(bool allCaps) { }
        public PaintFlags PaintFlags { get; set; }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public event EventHandler<EditorActionEventArgs> EditorAction;
        /// <summary>The keyboard's action key (Done, Search...), as the host's user presses it; true when handled.</summary>
        public bool OnEditorAction(Android.Views.InputMethods.ImeAction action)
        {
            if (EditorAction == null) return false;
            var a = new EditorActionEventArgs(true, action); EditorAction(this, a); return a.Handled;
        }
        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId) { Handled = handled; ActionId = actionId; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
        }
        public override string StandInText => string.IsNullOrEmpty(Text) ? (string.IsNullOrEmpty(Hint) ? null : "(" + Hint + ")") : Text;
    }

    public partial class EditText
    {
        public EditText(Context context) : base(context) { }
    }
    public partial class Button { public Button(Context context) : base(context) { } }

    public partial class ImageView
    {
        public ImageView(Context context) : base(context) { }
        public Drawable Drawable { get; private set; }
        /// <summary>What the screen shows as the image: "@drawable/name", a URL (image loaders set it), "bitmap" or a drawable's type.</summary>
        public string ImageSource { get; set; }
        public void SetImageResource(int resId) { Drawable = null; ImageSource = Android.StandIn.Res.Ref("Drawable", resId); }
        public void SetImageDrawable(Drawable d) { Drawable = d; ImageSource = d == null ? null : "drawable " + d.GetType().Name; }
        public void SetImageBitmap(Bitmap bm) { Drawable = null; ImageSource = bm == null ? null : "bitmap"; }
        /// <summary>
        /// Scale type and color filter are ignored; Android applies them when drawing.
        /// </summary>
        public void SetScaleType(ScaleType t) { }
        public void SetColorFilter(Color color) { }
        public sealed partial class ScaleType { public static readonly ScaleType CenterCrop = new(), FitCenter = new(); }
        public override string StandInText => ImageSource;
    }
    public partial class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        /// <summary>
        /// Setting Max here leaves a larger Progress as it is, unlike Android, which lowers the
        /// progress to the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;
        public int Progress { get => progress; set => SetProgress(value, false); }
        int progress;
        internal void SetProgress(int value, bool fromUser)
        {
            value = Math.Max(0, Math.Min(Max, value));
            if (progress == value) return;
            progress = value;
            (this as SeekBar)?.Raise(value, fromUser);
        }
        public override string StandInText => Progress + "/" + Max;
    }
    public partial class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        internal void Raise(int value, bool fromUser) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(value, fromUser));
        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(int progress, bool fromUser) { Progress = progress; FromUser = fromUser; }
            public int Progress { get; } public bool FromUser { get; }
        }
    }

    /// <summary>Pop-up window: shown, its content view joins the host's overlays; dismissed, it leaves them.</summary>
    public partial class PopupWindow : Java.Lang.Object
    {
        internal static readonly List<PopupWindow> showing = new List<PopupWindow>();
        /// <summary>
        /// Width and height are ignored, unlike Android, which sizes the window with them.
        /// </summary>
        public PopupWindow(View contentView, int width, int height) { ContentView = contentView; }
        public View ContentView { get; set; }
        public bool Focusable { get; set; }
        public bool OutsideTouchable { get; set; }
        public void SetBackgroundDrawable(Drawable d) { }
        public bool IsShowing { get; private set; }
        public event EventHandler DismissEvent;
        /// <summary>A null parent fails, as the device's NullPointerException on its window token.</summary>
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y) { if (parent == null) throw new NullReferenceException("parent"); Show(); }
        void Show()
        {
            if (IsShowing || ContentView == null) return;
            IsShowing = true; showing.Add(this);
            Android.StandIn.Device.Overlays.Add(ContentView);
            var act = Android.StandIn.Device.CurrentActivity;
            Android.StandIn.Device.OverlayBack[ContentView] = Focusable ? Dismiss : () => act?.OnBackPressed();
        }
        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false; showing.Remove(this);
            Android.StandIn.Device.Overlays.Remove(ContentView);
            Android.StandIn.Device.OverlayBack.Remove(ContentView);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>The showing pop-up whose content view is <paramref name="view"/>, if any.</summary>
        public static PopupWindow Of(object view) => showing.Find(p => p.ContentView == view);
    }
}
