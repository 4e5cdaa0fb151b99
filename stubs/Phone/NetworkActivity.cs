// The phone stand-in: counts the app's HTTP requests under way, so that "until idle" also waits
// for answers that have not arrived yet (HttpClient reports each request's start and stop).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Phone
{
    public sealed class NetworkActivity : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int _inFlight;
        static IDisposable _subscription;

        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Watch()
        {
            _subscription ??= DiagnosticListener.AllListeners.Subscribe(new NetworkActivity());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref _inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref _inFlight);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }
}
