// Stands in for the Android host: the device counts the app's HTTP requests in flight, so a screen is read after their answers arrive; not the real thing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.StandIn
{
    public static partial class Device
    {
        static int inflight;
        static readonly IDisposable netWatch = WatchNetwork();

        static IDisposable WatchNetwork()
        {
            DistributedContextPropagator.Current = DistributedContextPropagator.CreateNoOutputPropagator();
            return DiagnosticListener.AllListeners.Subscribe(new Watch<DiagnosticListener>(l =>
            {
                if (l.Name == "HttpHandlerDiagnosticListener") l.Subscribe(new Watch<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref inflight);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") { Interlocked.Exchange(ref lastDone, Environment.TickCount64); Interlocked.Decrement(ref inflight); }
                }));
            }));
        }

        /// <summary>True while no request is in flight.</summary>
        static bool NetworkIdle => Volatile.Read(ref inflight) <= 0;

        sealed class Watch<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Watch(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }
}
