using System;
using Xamarin.Forms;

namespace performance.Controls
{
    /// <summary>
    /// A web view whose page script can call back into the app: the phone's side passes each call
    /// of the page's invokeCSharpAction(data) to InvokeAction.
    /// </summary>
    public class HybridWebView : WebView
    {
        Action<string> _action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView),
            propertyChanged: (bindable, oldValue, newValue) => ((WebView)bindable).Source = newValue as string);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public void RegisterAction(Action<string> callback)
        {
            _action = callback;
        }

        public void InvokeAction(string data)
        {
            _action?.Invoke(data);
        }
    }
}
