/*
 * Shows a captcha web page in a popup and closes it, handing back as the popup's result whatever
 * string the page sends.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Text.Json;
using Xamarin.Forms.Xaml;
using ZensaBex.Controls;
using Xamarin.CommunityToolkit.UI.Views;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CaptchaPopup : Popup
    {
        public CaptchaPopup()
        {
            InitializeComponent();
            // The callback is registered before the page source is set, so it is in place when the
            // page loads.
            captchaWebView.RegisterAction(data =>
            {
                Dismiss((string)data);
            });
            captchaWebView.Source = "https://app.example/captcha";
        }
    }
}
