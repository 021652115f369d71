using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xamarin.CommunityToolkit.Helpers;
using Xunit;
using ZensaBex.Resx;
using ZensaBex.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZensaBex.Tests
{
    /// <summary>
    /// The server stand-in, started once on a free port; the app's base addresses point at it.
    /// The map web services are reached through a network that passes each request on, unless a
    /// test makes it slow or failing for some requests.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        readonly HttpClient client = new HttpClient();
        readonly WebApplication network = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });

        public WebApplication Server { get; }

        /// <summary>
        /// Map requests whose unescaped query holds Text are answered Delay later, or with a
        /// server error when Delay is null; a null Text passes every request on at once.
        /// </summary>
        public (string Text, TimeSpan? Delay) Slow { get; set; }

        public ServerFixture()
        {
            Server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--step", "0.2" });
            Server.StartAsync().Wait();
            Settings.TaxiServerUrl = Server.Urls.First();
            network.Run(PassOn);
            network.StartAsync().Wait();
            Settings.MapsServerUrl = network.Urls.First() + "/maps/api";
            LocalizationResourceManager.Current.Init(AppResources.ResourceManager);
        }

        async Task PassOn(HttpContext http)
        {
            var (text, delay) = Slow;
            if (text != null && Uri.UnescapeDataString(http.Request.QueryString.Value).Contains(text))
            {
                if (delay == null)
                {
                    http.Response.StatusCode = 500;
                    return;
                }
                await Task.Delay(delay.Value);
            }
            using var answer = await client.GetAsync(Settings.TaxiServerUrl + http.Request.Path + http.Request.QueryString);
            http.Response.StatusCode = (int)answer.StatusCode;
            http.Response.ContentType = answer.Content.Headers.ContentType?.ToString();
            await answer.Content.CopyToAsync(http.Response.Body);
        }

        public void Dispose()
        {
            network.StopAsync().Wait();
            Server.StopAsync().Wait();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
