// Stands in for the Android host: the device's main looper, activity stack and services, not the real thing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
    public static partial class Device
    {
        static readonly Queue<Action> queue = new Queue<Action>();
        static Thread uiThread;
        static int pending;
        static long lastDone;
        static bool stopping;
        /// <summary>The activity stack, bottom first.</summary>
        public static readonly List<Activity> Activities = new List<Activity>();
        public static Activity CurrentActivity { get { lock (Activities) return Activities.LastOrDefault(); } }
        /// <summary>Roots of the dialogs and popups on screen, topmost last.</summary>
        public static readonly List<Android.Views.View> Overlays = new List<Android.Views.View>();
        /// <summary>What the back key does to an overlay (dialogs register here); overlays not in it ignore back.</summary>
        public static readonly Dictionary<Android.Views.View, Action> OverlayBack = new Dictionary<Android.Views.View, Action>();
        /// <summary>Intents no activity of the app answers (mail, browser, chooser): another app would take them.</summary>
        public static readonly List<Intent> SentIntents = new List<Intent>();
        public static Application App;
        internal static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        public static bool IsUiThread => Thread.CurrentThread == uiThread;

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Starts the device: data folder, UI loop, the app's [Application] class, then the launcher activity.</summary>
        public static void Boot(Assembly app, string resourcesDir, string dataDir, Type launcher = null, Intent launchIntent = null)
        {
            AppAssembly = app; ResourcesDir = resourcesDir; DataDir = dataDir;
            // The personal folder (HOME/Documents on this system) is the app's files folder, as on a device.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dataDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", dataDir);
            StartLoop();
            Run(() =>
            {
                var appType = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
                App = appType == null ? new Application() : (Application)Create(appType);
                App.OnCreate();
                launcher ??= app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher == null) return;
                var intent = launchIntent ?? new Intent(Intent.ActionMain);
                intent.SetClass(App, launcher).AddFlags(ActivityFlags.NewTask);
                App.StartActivity(intent);
            });
        }

        /// <summary>Creates an app class through its (IntPtr, JniHandleOwnership) constructor or its parameterless one.</summary>
        internal static object Create(Type t)
        {
            var c = t.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) });
            return c != null && t.GetConstructor(Type.EmptyTypes) == null ? c.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(t);
        }

        static void StartLoop()
        {
            if (uiThread != null) return;
            stopping = false;
            uiThread = new Thread(Loop) { IsBackground = true, Name = "main" };
            uiThread.Start();
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(UiContext);
            while (true)
            {
                Action a;
                lock (queue)
                {
                    while (queue.Count == 0 && !stopping) Monitor.Wait(queue);
                    if (stopping) return;
                    a = queue.Dequeue();
                }
                try { a(); }
                catch (Exception e) { Console.Error.WriteLine("Unhandled on the UI thread: " + e); }
                finally { if (!IsTick(a)) Interlocked.Exchange(ref lastDone, Environment.TickCount64); Interlocked.Decrement(ref pending); }
            }
        }

        /// <summary>Queues work on the UI loop.</summary>
        public static void Post(Action a)
        {
            NoteTick(a);
            Interlocked.Increment(ref pending);
            lock (queue) { queue.Enqueue(a); Monitor.Pulse(queue); }
        }

        /// <summary>Runs on the UI thread and waits; exceptions are rethrown to the caller.</summary>
        public static T Run<T>(Func<T> f)
        {
            if (IsUiThread || uiThread == null) return f();
            T result = default; ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { result = f(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } finally { done.Set(); } });
                done.Wait();
            }
            error?.Throw();
            return result;
        }
        public static void Run(Action a) => Run<object>(() => { a(); return null; });

        /// <summary>Returns when no posted work is queued or running and the loop has been quiet for quietMs (or after maxMs).</summary>
        public static bool WaitIdle(int quietMs = 300, int maxMs = 15000)
        {
            var end = Environment.TickCount64 + maxMs;
            while (Environment.TickCount64 < end)
            {
                if (Volatile.Read(ref pending) == 0 && NetworkIdle && Environment.TickCount64 - Interlocked.Read(ref lastDone) >= quietMs) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>The back key: cancels the top dialog if it takes back, else calls OnBackPressed of the top activity.</summary>
        public static void Back() => Run(() =>
        {
            var top = Overlays.LastOrDefault(OnTop);
            if (top != null) { if (OverlayBack.TryGetValue(top, out var cancel)) cancel(); return; }
            CurrentActivity?.OnBackPressed();
        });

        /// <summary>Stops the loop and forgets the app's activities, overlays and services.</summary>
        public static void Shutdown()
        {
            if (uiThread == null) return;
            try { Run(() => { foreach (var a in Activities.AsEnumerable().Reverse().ToList()) Lifecycle.Destroy(a); }); } catch (Exception e) { Console.Error.WriteLine(e); }
            lock (queue) { stopping = true; queue.Clear(); pending = 0; Monitor.Pulse(queue); }
            uiThread.Join(2000); uiThread = null;
            lock (Activities) Activities.Clear();
            Overlays.Clear(); OverlayBack.Clear(); SentIntents.Clear(); Services.Clear();
            App = null; Android.Content.PrefsStore.Reset();
        }
    }
}
