// The phone stand-in: counts the app's HTTP requests under way, so that "until idle" also waits
// for answers that have not arrived yet. The runtime's HTTP events report each request's start and
// stop, those of HttpClient and also the request that opens a WebSocket (the live-update hub),
// which HttpClient's diagnostics do not see.
using System.Diagnostics.Tracing;
using System.Threading;

namespace Phone
{
    public sealed class NetworkActivity : EventListener
    {
        static int _inFlight;
        static NetworkActivity _listener;

        public static int InFlight => Volatile.Read(ref _inFlight);

        public static void Watch()
        {
            _listener ??= new NetworkActivity();
        }

        protected override void OnEventSourceCreated(EventSource eventSource)
        {
            if (eventSource.Name == "System.Net.Http")
                EnableEvents(eventSource, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart")
                Interlocked.Increment(ref _inFlight);
            else if (e.EventName == "RequestStop")
                Interlocked.Decrement(ref _inFlight);
        }
    }
}
