/*
 * Runs the ride-ordering flow through the app's API service instead of the phone, against the
 * shared server fixture. Each call feeds the next. Sign-up yields the Basic header that the
 * settings, order and history calls use. The settings give the card provider's URL, and the
 * provider's transaction gives the card info the order pays with. The created order's Id then
 * picks out its history item. The "server" collection makes this class share one fixture, and so
 * one server, with the phone tests.
 */
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using ZensaBex.Helpers;
using ZensaBex.Models.CalveViaModels;
using ZensaBex.Server;
using ZensaBex.Services;

namespace ZensaBex.Tests
{
    /// <summary>
    /// A rider signs up, saves a card with the card provider, orders with it, and the order in the
    /// history shows the card's brand and the ride's requests.
    /// </summary>
    [Collection("server")]
    public class HistoryItemTests
    {
        readonly ServerFixture fixture;

        public HistoryItemTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task OrderPaidByCardShowsBrandAndRequestsInHistory()
        {
            var api = new ApiService();
            const string phone = "+994501112233";
            await api.GetCode(256, phone);
            Assert.True((await api.ConfirmCode(256, phone, fixture.Server.LastCode(phone), "secret1", "Aysel")).Success);
            // Basic authorization is the base64 of "phone:password", so it only works with the
            // password confirmed just above.
            var authorization = "Basic " + Helper.Base64Encode(phone + ":secret1");

            var settings = await api.GetSettings(authorization, 256);
            // First throws if the settings list no payment server of that type; the URL is set
            // before GetAssetPaymentsResponse is called.
            PaymentSettings.PaymentUrl = settings.PaymentServerObjects.First(x => x.Type == "AssetPayments").PaymentsSetting.TransactionRequestURL;
            var payment = await api.GetAssetPaymentsResponse();
            // The transaction is marked paid before its form is posted, so the transaction info
            // read afterwards carries a card.
            fixture.Server.SetPaid(payment.TransactionId);
            // The form's target is cut from the first action attribute in the provider's HTML and
            // posted with a card number; the names expected below end in that number's last four
            // digits, 5678.
            var action = Regex.Match(payment.HtmlIframeForm, "action=\"([^\"]+)\"").Groups[1].Value;
            await new HttpClient().PostAsync(action, new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("card_number", "4169 7388 1234 5678") }));
            var card = (await api.GetTransactionInfo(payment.TransactionId)).Card;

            var request = new CreateOrCalculateRequest
            {
                Mode = "CREATE",
                Data = new ClientData
                {
                    Phone = phone,
                    CarType = settings.CarTypes[0],
                    Points = new[] { new Point { Latitude = 40.35955, Longitude = 49.82637 }, new Point { Latitude = 40.3958, Longitude = 49.8679 } },
                    Parameters = new[] { "baggage", "incity" },
                    Notes = "Call me",
                    Payment = new PaymentObject { Provider = "AssetPayments", Number = card.CardMask, Data = new PaymentData { CardInfo = card } }
                }
            };
            var order = await api.CreateOrCalculate(authorization, request, 256);
            // Single fails the test if the history holds no item, or more than one, with the new
            // order's Id.
            var item = (await api.GetHistory(authorization, 256, 1, true)).HistoryItems.Single(x => x.Id == order.Id);

            Assert.Equal("Visa xxxx 5678", item.PaymentName);
            Assert.Equal("visa", item.CardImage);
            // The expected text joins the two requests' display names with a comma and puts the
            // note after a full stop.
            Assert.Equal("Luggage, By taximeter. Call me", Helper.FillRequests(item.Parameters, item.Notes));
        }
    }
}
