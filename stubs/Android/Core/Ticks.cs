// Stands in for the Android host: how the device's loop tells a periodic timer's ticks from work a user waits for, not the real thing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Android.StandIn
{
    public static partial class Device
    {
        static readonly Dictionary<MethodInfo, long> lastTick = new Dictionary<MethodInfo, long>();
        static readonly List<Action> uncounted = new List<Action>();

        /// <summary>True for work a timer posts again within 250 ms (a periodic tick, e.g. a progress display): it runs, but the loop still counts as idle.</summary>
        static bool RepeatedTick(Action a)
        {
            if (Environment.GetEnvironmentVariable("J15DBG") != null) Console.Error.WriteLine(Environment.TickCount64 + " post " + a.Method.DeclaringType + "::" + a.Method.Name + " ui=" + IsUiThread);
            if (IsUiThread || !new StackTrace().GetFrames().Any(f => f.GetMethod()?.DeclaringType?.FullName == "System.Threading.TimerQueueTimer")) return false;
            long now = Environment.TickCount64;
            lock (lastTick)
            {
                bool repeat = lastTick.TryGetValue(a.Method, out long t) && now - t < 250;
                lastTick[a.Method] = now;
                if (repeat) lock (uncounted) uncounted.Add(a);
                return repeat;
            }
        }

        static bool Counted(Action a)
        {
            lock (uncounted) return !uncounted.Remove(a);
        }
    }
}
