// Stand-in written for this project: web views on the phone. A tap on a Xamarin.Forms WebView
// submits the first form of its page and raises Navigating/Navigated with the URL it lands on; a
// view with InvokeAction(string) (the captcha page's bridge) is completed with a generated token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Android.Emulator
{
    internal sealed partial class Screen
    {
        private static readonly ConditionalWeakTable<WebView, string> Landed = new ConditionalWeakTable<WebView, string>();
        private static readonly Regex Attribute = new Regex(@"([\w-]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))");

        private void DrawWebView(WebView web)
        {
            string shown = Landed.TryGetValue(web, out var url) ? url : web.Source is UrlWebViewSource source ? source.Url : "html page";
            var name = NameOf(web);
            Line("[web" + (name == null ? string.Empty : " " + name) + "] " + shown);
            AddTarget(() => Submit(web), "web", name);
        }

        private bool DrawHybridWebView(Element element)
        {
            var invoke = element.GetType().GetMethod("InvokeAction", new[] { typeof(string) });
            if (invoke == null)
            {
                return false;
            }
            var name = NameOf(element);
            Line("[web" + (name == null ? string.Empty : " " + name) + "] (a tap completes it)");
            // The captcha service's stand-in: any completed check yields a fresh token.
            AddTarget(() => invoke.Invoke(element, new object[] { "P1_" + Guid.NewGuid().ToString("N") }), "web", name);
            return true;
        }

        private static async void Submit(WebView web)
        {
            string html, baseUrl;
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                if (web.Source is HtmlWebViewSource source)
                {
                    html = source.Html;
                    baseUrl = source.BaseUrl;
                }
                else
                {
                    baseUrl = Landed.TryGetValue(web, out var url) ? url : ((UrlWebViewSource)web.Source).Url;
                    html = await client.GetStringAsync(baseUrl);
                }
                // Only the first form this pattern finds is sent, and only the name and value of
                // its input tags. A real web view also runs the page's scripts and sends select,
                // textarea and button fields.
                var form = Regex.Match(html ?? string.Empty, @"<form\b([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (!form.Success)
                {
                    return;
                }
                var attributes = Attributes(form.Groups[1].Value);
                var target = attributes.GetValueOrDefault("action", baseUrl ?? string.Empty);
                var action = baseUrl != null ? new Uri(new Uri(baseUrl), target) : new Uri(target);
                var fields = Regex.Matches(form.Groups[2].Value, @"<input\b([^>]*)>", RegexOptions.IgnoreCase).Select(m => Attributes(m.Groups[1].Value))
                    .Where(a => a.ContainsKey("name")).Select(a => new KeyValuePair<string, string>(a["name"], a.GetValueOrDefault("value", string.Empty))).ToList();
                HttpResponseMessage response;
                if (string.Equals(attributes.GetValueOrDefault("method", "get"), "post", StringComparison.OrdinalIgnoreCase))
                {
                    response = await client.PostAsync(action, new FormUrlEncodedContent(fields));
                }
                else
                {
                    var query = await new FormUrlEncodedContent(fields).ReadAsStringAsync();
                    response = await client.GetAsync(new UriBuilder(action) { Query = query }.Uri);
                }
                // At most one redirect is followed, because auto-redirect is off and only this
                // Location header is read. Navigated is raised for that URL without loading it,
                // while a real web view loads each page it lands on.
                var landed = response.Headers.Location != null ? new Uri(action, response.Headers.Location).ToString() : action.ToString();
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = landed }, landed);
                web.SendNavigating(navigating);
                if (!navigating.Cancel)
                {
                    Landed.AddOrUpdate(web, landed);
                    web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = landed }, landed, WebNavigationResult.Success));
                }
            }
        }

        private static Dictionary<string, string> Attributes(string text)
        {
            var attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match match in Attribute.Matches(text))
            {
                attributes[match.Groups[1].Value] = WebUtility.HtmlDecode(match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Success ? match.Groups[3].Value : match.Groups[4].Value);
            }
            return attributes;
        }
    }
}
