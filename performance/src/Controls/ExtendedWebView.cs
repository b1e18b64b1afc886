using System;
using Xamarin.Forms;

namespace performance.Controls
{
    /// <summary>
    /// A web view that shows the address in Uri (with IsPdf, a PDF document) and raises LoadUrl once
    /// the phone reports the page loaded.
    /// </summary>
    public class ExtendedWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(ExtendedWebView),
            propertyChanged: (bindable, oldValue, newValue) => ((WebView)bindable).Source = newValue as string);

        public event EventHandler LoadUrl;

        public ExtendedWebView()
        {
            Navigated += (sender, e) => LoadUrl?.Invoke(this, EventArgs.Empty);
        }

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public bool IsPdf { get; set; }
    }
}
