// Stand-in for the app's remote servers, written for this project: builds the one in-memory web
// app that answers as the taxi backend, the map web services, the push server and the card provider.
using System;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ZensaBex.Server
{
    /// <summary>
    /// Step: how often a stand-in driver moves an order on; LocalGeo: settings send geo_object.local.
    /// </summary>
    internal record ServerOptions(TimeSpan Step, bool LocalGeo);

    public static class ServerApp
    {
        /// <summary>
        /// The app, not started. Tests pass e.g. "--urls", "http://127.0.0.1:0", "--step", "0.2".
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
            {
                builder.WebHost.UseUrls("http://localhost:5080");
            }
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var step = TimeSpan.FromSeconds(double.Parse(builder.Configuration["step"] ?? "5", CultureInfo.InvariantCulture));
            var places = new Places(Path.Combine(AppContext.BaseDirectory, "places.json"));
            var cards = new CardProvider();
            builder.Services.AddSingleton(places);
            builder.Services.AddSingleton(cards);
            builder.Services.AddSingleton(new Clients());
            builder.Services.AddSingleton(new Orders(cards, step));
            builder.Services.AddSingleton(new ServerOptions(step, builder.Configuration["geo"] == "local"));
            builder.Services.AddHostedService<Drivers>();
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower;
                o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
                o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            });

            var app = builder.Build();
            TaxiBackend.Map(app);
            MapServices.Map(app);
            CardProvider.Map(app);
            PushServer.Map(app);
            return app;
        }

        /// <summary>
        /// The last code "sent" by SMS to the phone ("+994..."), or null.
        /// </summary>
        public static string LastCode(this WebApplication app, string phone) => app.Services.GetRequiredService<Clients>().LastCode(phone);

        /// <summary>
        /// Makes the card provider accept a submitted form (paid false: decline it again): that
        /// transaction's, or with no id every transaction's. Only tests call this; no HTTP path reaches it.
        /// </summary>
        public static void SetPaid(this WebApplication app, string transactionId = null, bool paid = true) => app.Services.GetRequiredService<CardProvider>().SetPaid(transactionId, paid);

        /// <summary>
        /// Sets how long the stand-in drivers take a stage from now on, as --step does at the start.
        /// Only tests call this; no HTTP path reaches it.
        /// </summary>
        public static void SetStep(this WebApplication app, double seconds) => app.Services.GetRequiredService<Orders>().SetStep(TimeSpan.FromSeconds(seconds));

        /// <summary>
        /// This server's own address as the caller sees it.
        /// </summary>
        internal static string Self(HttpRequest request) => $"{request.Scheme}://{request.Host}";
    }
}
