// Stand-in for the taxi backend, written for this project: every path of the app's ICalveViaApi,
// answered from the accounts, orders and places this server keeps.
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using JsonOptions = Microsoft.AspNetCore.Http.Json.JsonOptions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace ZensaBex.Server
{
    internal static class TaxiBackend
    {
        const string Prefix = "/api/online_order/taxi_service/{taxiServiceId:int}/calvevia/proxy";

        static object Fail(int error) => new { Success = false, ErrorCode = error };

        public static void Map(WebApplication app)
        {
            var api = app.MapGroup(Prefix);
            var json = app.Services.GetRequiredService<IOptions<JsonOptions>>().Value.SerializerOptions;

            api.MapGet("/client/register.cgi", ([FromQuery(Name = "phone_number")] string phone, [FromHeader(Name = "h-captcha-response")] string captcha, Clients clients) =>
            {
                var error = clients.SendCode(phone, captcha);
                return error == 0 ? new { Success = true, OtpValidityInterval = Clients.CodeSeconds } : Fail(error);
            });

            api.MapGet("/client/register/otp.cgi", ([FromQuery(Name = "phone_number")] string phone, string token, string password, string name, Clients clients) =>
            {
                var error = clients.Confirm(phone, token, password, name);
                return error == 0 ? new { Success = true } : Fail(error);
            });

            api.MapGet("/client/login.cgi", ([FromHeader] string authorization, Clients clients) =>
                clients.Authorize(authorization, out var error) != null ? new { Success = true } : Fail(error));

            api.MapGet("/client/unregister.cgi", ([FromHeader] string authorization, Clients clients) =>
            {
                var client = clients.Authorize(authorization, out var error);
                if (client == null)
                {
                    return Fail(error);
                }
                clients.Remove(client);
                return new { Success = true };
            });

            api.MapGet("/client/order_history.cgi", ([FromHeader] string authorization, [FromQuery(Name = "only_open")] int? onlyOpen, Clients clients, Orders orders) =>
            {
                var client = clients.Authorize(authorization, out var error);
                return client == null ? Fail(error) : new { Success = true, HistoryItems = orders.History(client.Phone, onlyOpen == 1) };
            });

            api.MapGet("/client/popular_addresses.cgi", ([FromHeader] string authorization, Clients clients, Orders orders) =>
            {
                var client = clients.Authorize(authorization, out var error);
                return client == null ? Fail(error) : new { Success = true, Points = orders.Popular(client.Phone) };
            });

            api.MapPost("/order.cgi", ([FromHeader] string authorization, OrderRequest request, Clients clients, Orders orders, Places places) =>
            {
                var client = clients.Authorize(authorization, out var error);
                if (client == null)
                {
                    return Fail(error);
                }
                switch (request.Mode)
                {
                    case "CALCULATE":
                        return new { Success = true, orders.Price(client.Phone, request.Data.Deserialize<ClientData>(json)).Cost };
                    case "CREATE":
                        // A point sent by its coordinates alone (a map-service place) is stored with the address there.
                        var data = request.Data.Deserialize<ClientData>(json);
                        data = data with { Points = data.Points?.Select(p => p.ObjectName != null || p.StreetName != null || p.SettlementName != null ? p
                            : places.Nearest(p.Latitude, p.Longitude, 200).Select(n => n.ToPoint() with { Latitude = p.Latitude, Longitude = p.Longitude }).FirstOrDefault() ?? p).ToArray() };
                        error = orders.Create(client.Phone, data, out var order);
                        return error != 0 ? Fail(error) : new { Success = true, order.Id, order.Cost, FindCarDelay = Orders.FindCarDelay(order), orders.CarTimeout };
                }
                var found = orders.Get(client.Phone, request.Data.Deserialize<StatusData>(json).Id);
                if (found == null || (request.Mode == "CLOSE" && !orders.Cancel(found)))
                {
                    return Fail(Orders.NoOrder);
                }
                return new { Success = true, Data = found.ToData() };
            });

            api.MapPost("/orders/rate.cgi", ([FromHeader] string authorization, RatingRequest rating, Clients clients, Orders orders) =>
            {
                var client = clients.Authorize(authorization, out var error);
                var order = client == null ? null : orders.Get(client.Phone, rating.Id);
                if (order == null)
                {
                    return Fail(client == null ? error : Orders.NoOrder);
                }
                orders.Rate(order, rating);
                return new { Success = true };
            });

            api.MapGet("/settings/all.cgi", ([FromHeader] string authorization, HttpRequest http, Clients clients, Orders orders, ServerOptions options) =>
            {
                var client = clients.Authorize(authorization, out var error);
                if (client == null)
                {
                    return Fail(error);
                }
                return new
                {
                    Success = true,
                    CarTypes = Orders.Tariffs.Select(t => new CarType(t.Id, t.CarName)).ToArray(),
                    PaymentServerObjects = new[]
                    {
                        new PaymentServerObject("AssetPayments", new(ServerApp.Self(http) + CardProvider.Transactions, null)),
                        new PaymentServerObject("accumulative", new(null, orders.Balance(client.Phone)))
                    },
                    Contacts = new[] { new ContactItem("call_24px.png", "994124040404"), new ContactItem("phone_android_24px.png", "994502404040") },
                    GeoObject = new { Local = options.LocalGeo },
                    Parameters = new { ExcludedParameters = new[] { "courier" } }
                };
            });

            api.MapGet("/drivers/positions.cgi", (string bbox, Orders orders) =>
            {
                var box = bbox.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                return new { Success = true, Locations = orders.Positions(box[0], box[1], box[2], box[3]) };
            });

            api.MapGet("/{language}/geo/search.cgi", (string text, Places places) =>
                new { Success = true, Points = places.Find(text ?? "").Take(20).Select(p => p.ToPoint()).ToArray() });

            api.MapGet("/{language}/geo/search/reverse.cgi", (double longitude, double latitude, double? radius, Places places) =>
                new { Success = true, Points = places.Nearest(latitude, longitude, radius ?? 200).Select(p => p.ToPoint()).ToArray() });

            app.MapGet("/widget/online_order/taxi_service_settings.php", (int id, HttpRequest http) =>
                new { Url = ServerApp.Self(http), FirebaseUrl = ServerApp.Self(http) + PushServer.Path });
        }
    }
}
