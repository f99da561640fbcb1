// Stands in for the Android host (Android.App of Mono.Android): activities, application, services, attributes; not the real thing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    public partial class Activity
    {
        internal int State; // 0 created, 1 stopped, 2 started, 3 resumed, -1 destroyed
        internal bool NoHistory;
        public Activity() { }
        public virtual Intent Intent { get; set; }
        public Application Application => Device.App;
        public bool IsFinishing { get; private set; }
        /// <summary>The options menu built by OnCreateOptionsMenu, whose items the host can pick.</summary>
        public IMenu Menu { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Device.Post(() => Lifecycle.Remove(this));
        }
        public void RunOnUiThread(Action action) { if (Device.IsUiThread) action(); else Device.Post(action); }
        /// <summary>
        /// Does nothing in this stub, whereas Android applies the given enter and exit animations
        /// to the next activity transition.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }

        internal void DoCreate(Bundle b) => OnCreate(b);
        internal void DoStart() => OnStart();
        internal void DoRestart() => OnRestart();
        internal void DoResume() => OnResume();
        internal void DoPause() => OnPause();
        internal void DoStop() => OnStop();
        internal void DoDestroy() => OnDestroy();
    }

    public partial class Application
    {
        static Application current;
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();
        public Application() { current = this; }
        /// <summary>
        /// The handle and ownership arguments are ignored here, while in Xamarin.Android this
        /// constructor wraps an existing Java object.
        /// </summary>
        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : this() { }
        /// <summary>The application's context, as Android's Application.Context.</summary>
        public static Context Context => current;
        public static System.Threading.SynchronizationContext SynchronizationContext => Device.UiContext;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Remove(callback);
        internal void Notify(Action<IActivityLifecycleCallbacks> a) { foreach (var c in callbacks.ToList()) a(c); }

        public partial interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public abstract partial class Service
    {
        public Service() { }
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        public abstract IBinder OnBind(Intent intent);
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
    }
    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public sealed partial class KeyguardManager : Java.Lang.Object
    {
        /// <summary>
        /// Both members always return false in this stub; on Android they report whether the lock
        /// screen is showing or restricting input.
        /// </summary>
        public bool IsKeyguardLocked => false;
        public bool InKeyguardRestrictedInputMode() => false;
    }

    public partial class ActivityOptions : Java.Lang.Object
    {
        /// <summary>
        /// Ignores the activity and shared elements and returns empty options with an empty bundle,
        /// while Android builds a scene transition from them.
        /// </summary>
        public static ActivityOptions MakeSceneTransitionAnimation(Activity activity, params Android.Util.Pair[] sharedElements) => new ActivityOptions();
        public Bundle ToBundle() => new Bundle();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed partial class ApplicationAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// The actions are discarded here, unlike Xamarin.Android's attribute, which keeps them for
        /// the generated manifest.
        /// </summary>
        public IntentFilterAttribute(string[] actions) { }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }
}

namespace Android.StandIn
{
    /// <summary>The activity stack's transitions, as Android's activity manager makes them.</summary>
    internal static partial class Lifecycle
    {
        static void Pause(Activity a)
        {
            if (a.State != 3) return;
            a.State = 2; a.DoPause();
            Fragments(a, f => f.DoPause());
            Device.App?.Notify(c => c.OnActivityPaused(a));
        }
        static void Stop(Activity a)
        {
            Pause(a);
            if (a.State != 2) return;
            a.State = 1; a.DoStop();
            Fragments(a, f => f.DoStop());
            Device.App?.Notify(c => c.OnActivityStopped(a));
        }
        internal static void Destroy(Activity a)
        {
            Stop(a);
            lock (Device.Activities) Device.Activities.Remove(a);
            if (a.State > 1 || a.State < 0) return;
            a.State = -1;
            (a as Android.Support.V4.App.FragmentActivity)?.SupportFragmentManager.DestroyAll();
            a.DoDestroy();
            foreach (var v in Device.Overlays.Where(v => v.Context == a).ToList()) { Device.Overlays.Remove(v); Device.OverlayBack.Remove(v); }
            Device.App?.Notify(c => c.OnActivityDestroyed(a));
        }
        static void Resume(Activity a)
        {
            if (a.State == 1) { a.DoRestart(); }
            if (a.State == 1 || a.State == 0) { a.State = 2; a.DoStart(); Fragments(a, f => f.DoStart()); Device.App?.Notify(c => c.OnActivityStarted(a)); }
            if (a.State != 2) return;
            a.State = 3; a.DoResume();
            Fragments(a, f => f.DoResume());
            Device.App?.Notify(c => c.OnActivityResumed(a));
            // The window gets focus once drawn, after the work posted while resuming (fragment commits) has run.
            Device.Post(() => { if (a.State == 3) a.OnWindowFocusChanged(true); });
        }
        static void Fragments(Activity a, Action<Android.Support.V4.App.Fragment> f)
        {
            if (a is Android.Support.V4.App.FragmentActivity fa) foreach (var x in fa.SupportFragmentManager.Fragments.ToList()) f(x);
        }
        internal static void BuildMenu(Activity a)
        {
            var m = a.Menu ??= new StandInMenu();
            m.Clear();
            a.OnCreateOptionsMenu(m);
        }

        /// <summary>Starts the activity an intent names, honouring ClearTask, ClearTop, SingleTop and NoHistory.</summary>
        internal static void Launch(Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type)) { Device.SentIntents.Add(intent); return; }
            var flags = intent.Flags;
            List<Activity> stack; lock (Device.Activities) stack = Device.Activities.ToList();
            if (flags.HasFlag(ActivityFlags.ClearTask) && flags.HasFlag(ActivityFlags.NewTask))
                foreach (var a in stack.AsEnumerable().Reverse()) Destroy(a);
            else if (flags.HasFlag(ActivityFlags.ClearTop) || flags.HasFlag(ActivityFlags.SingleTop))
            {
                var i = flags.HasFlag(ActivityFlags.ClearTop) ? stack.FindLastIndex(a => a.GetType() == type && !a.IsFinishing)
                    : stack.Count > 0 && stack[^1].GetType() == type ? stack.Count - 1 : -1;
                if (i >= 0)
                {
                    foreach (var a in stack.Skip(i + 1).Reverse()) Destroy(a);
                    // The reused activity is only resumed and keeps its old Intent, whereas
                    // Android hands it the new intent through OnNewIntent.
                    if (flags.HasFlag(ActivityFlags.SingleTop)) { Resume(stack[i]); return; }
                    Destroy(stack[i]);
                }
            }
            var prev = Device.CurrentActivity;
            if (prev != null) Pause(prev);
            var act = (Activity)Device.Create(type);
            act.Intent = intent;
            act.NoHistory = flags.HasFlag(ActivityFlags.NoHistory) || type.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(x => x.NoHistory);
            lock (Device.Activities) Device.Activities.Add(act);
            act.DoCreate(null);
            Device.App?.Notify(c => c.OnActivityCreated(act, null));
            if (act.State == 0 && !act.IsFinishing) { Resume(act); BuildMenu(act); }
            if (prev != null) { if (prev.NoHistory || prev.IsFinishing) Destroy(prev); else Stop(prev); }
        }

        /// <summary>Finishes an activity: the top one gives way to the one below, which comes back.</summary>
        internal static void Remove(Activity a)
        {
            if (a.State < 0) return;
            var wasTop = Device.CurrentActivity == a;
            Destroy(a);
            var below = Device.CurrentActivity;
            if (wasTop && below != null) Resume(below);
        }

        internal static Service GetService(Type t, bool create)
        {
            if (!Device.Services.TryGetValue(t, out var s) && create)
            {
                Device.Services[t] = s = (Service)Device.Create(t);
                s.OnCreate();
            }
            return s;
        }
    }

    public static partial class Device
    {
        static System.Threading.SynchronizationContext uiContext;
        /// <summary>The UI loop's SynchronizationContext.</summary>
        public static System.Threading.SynchronizationContext UiContext => uiContext ??= new LoopContext();
    }
}
