// Stand-in for Xamarin.Essentials (whose netstandard build throws): opening an address in another app; the phone shows what was opened.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        static readonly List<string> _opened = new List<string>();

        // Platform side: raised with each address opened.
        public static event Action<string> Opened;

        public static IReadOnlyList<string> OpenedUris
        {
            get { lock (_opened) return _opened.ToArray(); }
        }

        public static Task<bool> CanOpenAsync(string uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            return Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));
        }

        public static Task OpenAsync(string uri)
        {
            if (!Uri.TryCreate(uri ?? throw new ArgumentNullException(nameof(uri)), UriKind.Absolute, out _))
                throw new UriFormatException("Not an absolute URI: " + uri);
            lock (_opened) _opened.Add(uri);
            Opened?.Invoke(uri);
            return Task.CompletedTask;
        }
    }
}
