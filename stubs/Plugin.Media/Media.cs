// Stand-in for the Plugin.Media package: a photo is picked from the gallery or taken with the camera by the phone, which answers with a real file.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }

    public interface IMedia
    {
        Task<MediaFile> PickPhotoAsync();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Media();

        /// <summary>
        /// Platform side: asked with "gallery" or "camera", answers the chosen file's path, or null when cancelled.
        /// </summary>
        public static Func<string, Task<string>> ChooseFile { get; set; } = source => Task.FromResult<string>(null);

        class Media : IMedia
        {
            public Task<MediaFile> PickPhotoAsync() => Choose("gallery");

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Choose("camera");

            static async Task<MediaFile> Choose(string source)
            {
                var path = await ChooseFile(source);
                return File.Exists(path) ? new MediaFile(path) : null;
            }
        }
    }
}
