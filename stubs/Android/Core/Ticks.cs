// Stands in for the Android host: how the device's loop tells a periodic timer's ticks from work a user waits for, not the real thing.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Android.StandIn
{
    public static partial class Device
    {
        static readonly Dictionary<MethodInfo, Queue<long>> recentPosts = new Dictionary<MethodInfo, Queue<long>>();
        static readonly HashSet<Action> ticks = new HashSet<Action>(ReferenceEqualityComparer.Instance);

        /// <summary>Work posted from another thread by the same code a third time within 300 ms is a periodic tick (e.g. a
        /// progress display): it runs as any other, but does not keep the loop from counting as quiet.</summary>
        static void NoteTick(Action a)
        {
            if (IsUiThread) return;
            long now = Environment.TickCount64;
            lock (recentPosts)
            {
                if (!recentPosts.TryGetValue(a.Method, out var q)) recentPosts[a.Method] = q = new Queue<long>();
                while (q.Count > 0 && now - q.Peek() > 300) q.Dequeue();
                q.Enqueue(now);
                if (q.Count > 2) lock (ticks) ticks.Add(a);
            }
        }

        static bool IsTick(Action a)
        {
            lock (ticks) return ticks.Remove(a);
        }
    }
}
