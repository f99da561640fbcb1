// Stands in for the Android host (Android.Views.View and ViewGroup): plain state and events, no rendering.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Top = 48, Bottom = 80, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4 }

    public partial class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action) { Action = action; }
        public MotionEventActions Action { get; set; }
    }


    public interface IViewParent { }

    public partial class View
    {
        public View(Context context) { Context = context; }
        public Context Context { get; protected internal set; }
        public virtual int Id { get; set; } = -1;
        public IViewParent Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Selected { get; set; }
        public bool Focusable { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public string TransitionName { get; set; }
        public bool DrawingCacheEnabled { get; set; }
        public Bitmap DrawingCache => null;
        public Drawable Background { get; set; }
        public Color BackgroundColor { get; private set; }
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        /// <summary>
        /// Width and Height come only from a positive layout width or height, so MatchParent and
        /// WrapContent give 0, unlike Android, where they are the sizes measured by layout.
        /// </summary>
        public int Width => LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : 0;
        public int Height => LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : 0;
        public int Top { get; set; }
        public int Bottom => Top + Height;
        /// <summary>
        /// Unlike Android, a view whose layout parameters are 0 by 0 counts as not shown.
        /// </summary>
        public bool IsShown => Visibility == ViewStates.Visible && LayoutParameters is not { Width: 0, Height: 0 } && (Parent is not View p || p.IsShown);
        /// <summary>
        /// The view itself stands as its window token, where Android gives the window's token, or
        /// null while detached.
        /// </summary>
        public Java.Lang.Object WindowToken => this;
        public View RootView { get { View v = this; while (v.Parent is View p) v = p; return v; } }

        public void SetBackgroundColor(Color color) { BackgroundColor = color; Background = null; }
        /// <summary>
        /// The resource is ignored and Background stays as it was, unlike Android, which loads it.
        /// </summary>
        public void SetBackgroundResource(int resId) { }
        public void SetBackgroundDrawable(Drawable d) => Background = d;
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void ScrollBy(int x, int y) => SetScroll(ScrollX + x, ScrollY + y);
        public void SmoothScrollTo(int x, int y) => SetScroll(x, y);
        internal void SetScroll(int x, int y)
        {
            int ox = ScrollX, oy = ScrollY;
            ScrollX = x; ScrollY = y;
            if (ox != x || oy != y) ScrollChange?.Invoke(this, new ScrollChangeEventArgs(y));
        }
        public void RequestLayout() { }
        public void Invalidate() { }
        public void RefreshDrawableState() { }
        public void RequestApplyInsets() { }
        public void BuildDrawingCache() { }
        public void DestroyDrawingCache() { }
        public virtual void ComputeScroll() { }
        public void RequestDisallowInterceptTouchEvent(bool disallow) { }
        public void GetWindowVisibleDisplayFrame(Rect outRect) { }
        public void StartAnimation(Animations.Animation animation) => animation?.Run();
        public bool Post(Action action) { Android.StandIn.Device.Post(action); return true; }

        // focus: one focused view for the whole device, as a window has one
        internal static View focused;
        public bool RequestFocus() { focused = this; return true; }
        public void ClearFocus() { if (focused == this) focused = null; }

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public View FindViewById(int id) => id == -1 ? null : Find(v => v.Id == id);
        internal virtual View Find(Predicate<View> match) => match(this) ? this : null;

        // events and listeners
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        IOnTouchListener touchListener;
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
        public bool HasClickHandler => Click != null;
        public virtual bool PerformClick()
        {
            // A disabled view neither clicks nor reports a click here, unlike Android, whose
            // PerformClick calls the listener whatever the enabled state.
            if (!Enabled) return false;
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
        public bool CallOnClick() => PerformClick();
        public virtual bool PerformLongClick()
        {
            if (!Enabled || LongClick == null) return false;
            var a = new LongClickEventArgs(true); LongClick(this, a); return a.Handled;
        }
        /// <summary>Delivers a touch to the touch listener, as the device does; true when consumed.</summary>
        public bool DispatchTouch(MotionEvent e) => touchListener != null && touchListener.OnTouch(this, e);

        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(int scrollY) { ScrollY = scrollY; }
            public int ScrollY { get; }
        }

        /// <summary>What the host's screen shows for this view beside its type and id: its text or image source.</summary>
        public virtual string StandInText => null;
    }

    public abstract partial class ViewGroup : IViewParent
    {
        protected ViewGroup(Context context) : base(context) { }
        internal readonly List<View> children = new List<View>();
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public virtual void AddView(View child) => AddView(child, -1);
        public void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child, -1); }
        public virtual void AddView(View child, int index)
        {
            // A child that has a parent is moved from it silently, unlike Android, which throws
            // IllegalStateException until the old parent removes it.
            if (child.Parent is ViewGroup old) old.children.Remove(child);
            child.Parent = this;
            child.LayoutParameters ??= GenerateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
        }
        public void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
        public void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
        internal override View Find(Predicate<View> match)
        {
            if (match(this)) return this;
            foreach (var c in children.ToArray()) { var v = c.Find(match); if (v != null) return v; }
            return null;
        }
        /// <summary>The layout parameters a child of this group gets (inflation and AddView without any).</summary>
        public virtual LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }
}
