// Counts the app's HTTP requests in flight (from HttpClient's diagnostics), so the phone knows when the app is waiting on the network.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace PhoneDevice
{
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight, installed;
        static long lastResponse;
        /// <summary>Requests in flight; a response counts a little longer, while its body is read and handed on.</summary>
        public static int InFlight => Volatile.Read(ref inFlight) + (Environment.TickCount64 - Interlocked.Read(ref lastResponse) < 500 ? 1 : 0);

        public static void Install()
        {
            if (Interlocked.Exchange(ref installed, 1) == 0) DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request") Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.Response") { Interlocked.Exchange(ref lastResponse, Environment.TickCount64); Interlocked.Decrement(ref inFlight); }
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
