// Stands in for the Android host (Android.Text, Android.Views.InputMethods, Android.Views.Animations): plain state only.
using System;
using Android.Content;

namespace Android.Text
{
    public partial class TextPaint : Android.Graphics.Paint { }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    /// <summary>The host has no soft keyboard: showing and hiding it do nothing.</summary>
    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Java.Lang.Object windowToken, HideSoftInputFlags flags) => true;
    }
}

namespace Android.Views.Animations
{
    /// <summary>An animation runs at once: AnimationStart when started, AnimationEnd on the UI loop's next turn.</summary>
    public partial class Animation : Java.Lang.Object
    {
        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;
        internal void Run()
        {
            AnimationStart?.Invoke(this, EventArgs.Empty);
            Android.StandIn.Device.Post(() => AnimationEnd?.Invoke(this, EventArgs.Empty));
        }
    }
    public static partial class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}
