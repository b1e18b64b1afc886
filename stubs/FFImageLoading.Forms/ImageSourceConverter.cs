// Stand-in for the FFImageLoading.Forms package: turns a XAML string into an image source (an absolute URI, else a file name).
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            return Uri.TryCreate(value, UriKind.Absolute, out var uri) && !uri.IsFile
                ? ImageSource.FromUri(uri)
                : ImageSource.FromFile(value);
        }
    }
}
