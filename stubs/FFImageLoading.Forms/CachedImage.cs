// Stand-in for the FFImageLoading.Forms package: an image view that checks its source and reports failures (headless: no pixels, loading is immediate).
using FFImageLoading.Work;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage),
            propertyChanged: (b, o, n) => ((CachedImage)b).Load());
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty ErrorCommandProperty = BindableProperty.Create(nameof(ErrorCommand), typeof(ICommand), typeof(CachedImage));
        static readonly BindablePropertyKey IsLoadingPropertyKey = BindableProperty.CreateReadOnly(nameof(IsLoading), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty IsLoadingProperty = IsLoadingPropertyKey.BindableProperty;

        public event EventHandler<CachedImageEvents.ErrorEventArgs> Error;

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }

        public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }

        public ICommand ErrorCommand { get => (ICommand)GetValue(ErrorCommandProperty); set => SetValue(ErrorCommandProperty, value); }

        public bool IsLoading { get => (bool)GetValue(IsLoadingProperty); private set => SetValue(IsLoadingPropertyKey, value); }

        public List<ITransformation> Transformations { get; } = new List<ITransformation>();

        /// <summary>
        /// Runs synchronously whenever Source changes, so IsLoading is true only inside this call;
        /// the real CachedImage loads in the background and applies Aspect, placeholders,
        /// downsampling and Transformations, which this stub stores but never uses.
        /// </summary>
        void Load()
        {
            var source = Source;
            if (source == null)
                return;
            IsLoading = true;
            var failure = Check(source);
            IsLoading = false;
            if (failure == null)
                return;
            var args = new CachedImageEvents.ErrorEventArgs(failure);
            Error?.Invoke(this, args);
            if (ErrorCommand?.CanExecute(args) == true)
                ErrorCommand.Execute(args);
        }

        /// <summary>
        /// Only file existence and the URI scheme are checked; http and https addresses are never
        /// fetched, so a missing remote image raises no Error here, unlike the real view.
        /// </summary>
        static Exception Check(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file when !File.Exists(file.File ?? ""):
                    return new FileNotFoundException("Image file not found", file.File);
                case UriImageSource uri when uri.Uri.Scheme != "http" && uri.Uri.Scheme != "https" && uri.Uri.Scheme != "file":
                    return new NotSupportedException("Unsupported image URI: " + uri.Uri);
                case UriImageSource uri when uri.Uri.IsFile && !File.Exists(uri.Uri.LocalPath):
                    return new FileNotFoundException("Image file not found", uri.Uri.LocalPath);
                default:
                    return null;
            }
        }
    }

    public class CachedImageEvents
    {
        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(Exception exception) => Exception = exception;

            public Exception Exception { get; }
        }
    }
}
