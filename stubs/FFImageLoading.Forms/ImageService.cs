// Stand-in for the FFImageLoading core package: the image service the app uses to preload a picture into the cache.
using System;
using System.Collections.Generic;

namespace FFImageLoading
{
    public class ImageService
    {
        readonly HashSet<string> _preloaded = new HashSet<string>();

        public static ImageService Instance { get; } = new ImageService();

        public Work.TaskParameter LoadUrl(string url) => new Work.TaskParameter(this, url);

        // Urls preloaded so far (headless, the cache holds the address only).
        public IReadOnlyCollection<string> Preloaded
        {
            get { lock (_preloaded) return new List<string>(_preloaded); }
        }

        internal void Preload(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                throw new ArgumentException("Not an http(s) URL: " + url, nameof(url));
            lock (_preloaded) _preloaded.Add(uri.AbsoluteUri);
        }
    }
}

namespace FFImageLoading.Work
{
    public class TaskParameter
    {
        internal TaskParameter(ImageService service, string path)
        {
            Service = service;
            Path = path;
        }

        internal ImageService Service { get; }

        public string Path { get; }

        public void Preload() => Service.Preload(Path);
    }

    // A change applied to the picture once loaded; Key names it.
    public interface ITransformation
    {
        string Key { get; }
    }
}
