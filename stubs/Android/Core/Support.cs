// Stands in for the Android host (Android.Support.V4.App, V4.Util, V7.App support libraries): not the real thing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.Support.V4.App
{
    public partial class FragmentActivity
    {
        FragmentManager fragments;
        public FragmentManager SupportFragmentManager => fragments ??= new FragmentManager(this);
    }

    public partial class Fragment
    {
        internal int State; // 0 detached, 1 created, 2 started, 3 resumed
        internal int ContainerId;
        public Fragment() { }
        public FragmentActivity Activity { get; internal set; }
        public Android.Views.View View { get; internal set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
        /// <summary>
        /// When no activity is attached, this throws NullReferenceException here, where the support
        /// library throws IllegalStateException.
        /// </summary>
        public void StartActivity(Intent intent, Bundle options) => Activity.StartActivity(intent, options);
        internal void DoStart() { if (State == 1) { State = 2; OnStart(); } }
        internal void DoResume() { DoStart(); if (State == 2) { State = 3; OnResume(); } }
        internal void DoPause() { if (State == 3) { State = 2; OnPause(); } }
        internal void DoStop() { DoPause(); if (State == 2) { State = 1; OnStop(); } }
    }

    /// <summary>Holds an activity's fragments; transactions run on the UI loop and put each fragment's view in its container.</summary>
    public partial class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        internal FragmentManager(FragmentActivity a) { activity = a; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Add(int containerId, Fragment f)
        {
            if (f.Activity != null && f.Activity != activity) f.Activity.SupportFragmentManager.Remove(f);
            if (Fragments.Contains(f)) return;
            Fragments.Add(f);
            f.Activity = activity; f.ContainerId = containerId;
            f.OnCreate(null);
            f.State = 1;
            var container = activity.FindViewById<ViewGroup>(containerId);
            var view = f.OnCreateView(LayoutInflater.From(activity), container, null);
            f.View = view;
            if (view != null) container?.AddView(view);
            if (activity.State >= 2) f.DoStart();
            if (activity.State == 3) f.DoResume();
        }
        internal void Remove(Fragment f)
        {
            if (!Fragments.Remove(f)) return;
            f.DoStop();
            if (f.View != null) { (f.View.Parent as ViewGroup)?.RemoveView(f.View); f.View = null; }
            f.OnDestroy();
            f.State = 0; f.Activity = null;
        }
        internal void Replace(int containerId, Fragment f)
        {
            foreach (var old in Fragments.Where(x => x.ContainerId == containerId && x != f).ToList()) Remove(old);
            Add(containerId, f);
        }
        internal void DestroyAll() { foreach (var f in Fragments.ToList()) Remove(f); }
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        internal FragmentTransaction(FragmentManager m) { manager = m; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) { ops.Add(() => manager.Add(containerViewId, fragment)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add(() => manager.Replace(containerViewId, fragment)); return this; }
        /// <summary>
        /// This returns 0 here, where the support library returns a negative number for a
        /// transaction that was not added to the back stack.
        /// </summary>
        public int Commit() { Device.Post(() => { foreach (var op in ops) op(); }); return 0; }
    }

    public partial class ActivityOptionsCompat : Java.Lang.Object
    {
        /// <summary>
        /// The shared elements are ignored and ToBundle gives an empty bundle, unlike the support
        /// library, which puts the transition into the bundle.
        /// </summary>
        public static ActivityOptionsCompat MakeSceneTransitionAnimation(Activity activity, params Android.Support.V4.Util.Pair[] sharedElements) => new ActivityOptionsCompat();
        public Bundle ToBundle() => new Bundle();
    }
}

namespace Android.Support.V4.Util
{
    public partial class Pair : Java.Lang.Object
    {
        /// <summary>
        /// Both values are dropped here, unlike the support library's Pair, which keeps them as
        /// First and Second.
        /// </summary>
        public Pair(Java.Lang.Object first, Java.Lang.Object second) { }
    }
}

namespace Android.Support.V7.App
{
    public partial class AppCompatActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar { Toolbar = toolbar };
    }

    /// <summary>The action bar over the app's Toolbar: its custom view joins the Toolbar.</summary>
    public partial class ActionBar : Java.Lang.Object
    {
        public Android.Support.V7.Widget.Toolbar Toolbar { get; internal set; }
        /// <summary>
        /// These setters do nothing here, unlike the support library's action bar, which changes
        /// what it shows.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool v) { }
        public void SetHomeButtonEnabled(bool v) { }
        public void SetDisplayShowCustomEnabled(bool v) { }
        public void SetHomeAsUpIndicator(Android.Graphics.Drawables.Drawable d) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetCustomView(View view, LayoutParams layoutParams)
        {
            view.LayoutParameters = layoutParams;
            (Toolbar as ViewGroup)?.AddView(view);
        }

        public partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            /// <summary>
            /// The gravity is ignored here, where the support library keeps it in Gravity.
            /// </summary>
            public LayoutParams(int gravity) : base(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent) { }
            public LayoutParams(GravityFlags gravity) : this((int)gravity) { }
            public LayoutParams(int width, int height, int gravity) : base(width, height) { }
        }
    }
}
