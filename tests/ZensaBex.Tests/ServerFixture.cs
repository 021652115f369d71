using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Xamarin.CommunityToolkit.Helpers;
using Xunit;
using ZensaBex.Resx;
using ZensaBex.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZensaBex.Tests
{
    /// <summary>
    /// The server stand-in, started once on a free port; the app's base addresses point at it.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public WebApplication Server { get; }

        public ServerFixture()
        {
            Server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--step", "0.2" });
            Server.StartAsync().Wait();
            Settings.TaxiServerUrl = Server.Urls.First();
            Settings.MapsServerUrl = Settings.TaxiServerUrl + "/maps/api";
            LocalizationResourceManager.Current.Init(AppResources.ResourceManager);
        }

        public void Dispose() => Server.StopAsync().Wait();
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
