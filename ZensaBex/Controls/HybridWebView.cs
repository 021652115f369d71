using System;
using Xamarin.Forms;

namespace ZensaBex.Controls
{
    /// <summary>
    /// A web view with a bridge back to the app: the page loaded from Source calls
    /// InvokeAction with its result (the captcha token), which runs the registered action.
    /// </summary>
    public class HybridWebView : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(HybridWebView));

        Action<object> action;

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public void RegisterAction(Action<object> callback)
        {
            action = callback;
        }

        /// <summary>
        /// The JavaScript bridge's entry, called by the platform with the data the page sends.
        /// </summary>
        public void InvokeAction(string data)
        {
            action?.Invoke(data);
        }
    }
}
