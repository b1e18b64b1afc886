// Stand-in for Xamarin.Essentials (whose netstandard build throws): network access as the phone reports it.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static readonly object _lock = new object();
        /// <summary>
        /// This stub starts as Internet, whereas Xamarin.Essentials reports the device's actual
        /// current access.
        /// </summary>
        static NetworkAccess _access = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess
        {
            get { lock (_lock) return _access; }
        }

        // Platform side: the phone's network changed.
        public static void SetNetworkAccess(NetworkAccess access)
        {
            lock (_lock)
            {
                if (_access == access)
                    return;
                _access = access;
            }
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }
}
