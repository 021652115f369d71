/*
 * Walks the side menu's lists on an emulated phone. Each test signs up a rider under its own
 * install name and phone digits, so no two tests share an account or a history. Ride and Route are
 * the shared map steps, and OnPayments and AddCard lead into the card provider's form. The tests
 * steer the shared fixture: whether card forms come back paid and which map requests are slowed or
 * failed. Both are put back afterwards, Slow by the constructor and by the tests and paid by
 * AddCard's finally. Each phone.Do returns text that the asserts search.
 */
using Android.Emulator;
using Xunit;
using ZensaBex.Server;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The side menu's lists on the phone: order history, favourites (and the main screen's
    /// quick picks), payment methods and bank cards added through the card provider's form.
    /// </summary>
    [Collection("server")]
    public class ListsAndPaymentsTests
    {
        readonly ServerFixture fixture;

        public ListsAndPaymentsTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            // xUnit makes a new instance for each test, so clearing Slow here keeps a slow or
            // failing setting left by an earlier test from reaching this one.
            fixture.Slow = default;
        }

        /// <summary>From the map: a ride to the place, ordered and over; the app starts again on the map.</summary>
        static Phone Ride(Phone phone, string install, string car = "ekonom", string place = "Opera və Balet Teatrı")
        {
            Route(phone, place);
            phone.Do("tap " + car);
            phone.Do("tap Order " + car);
            // The three-second wait outlasts a ride at the fixture's usual pace, so the order is
            // over before the app is quit.
            phone.Do("wait 3");
            phone.Quit();
            // The same install is launched again, keeping the signed-in rider and the finished
            // ride; callers must go on with the returned phone, since the one passed in has been
            // quit.
            return AppPhone.Launch(install, fresh: false);
        }

        static string Route(Phone phone, string place)
        {
            phone.Do("tap Where to?");
            phone.Do("type destinationEntry2point " + place);
            // Returns the text after the place is picked, so callers can check the route and its
            // price on the map.
            return phone.Do("tap " + place);
        }

        /// <summary>A new rider on the payment page.</summary>
        Phone OnPayments(string install, string digits)
        {
            var phone = AppPhone.SignedUp(fixture.Server, install, digits);
            phone.Do("menu");
            phone.Do("tap Payment");
            return phone;
        }

        /// <summary>The card provider's form, submitted paid or not, from the payment page.</summary>
        string AddCard(Phone phone, bool paid)
        {
            fixture.Server.SetPaid(paid: paid);
            try
            {
                phone.Do("tap Add card");
                return phone.Do("tap web");
            }
            finally
            {
                // Reset in finally so that a failing tap or assert inside never leaves later card
                // forms paid.
                fixture.Server.SetPaid(paid: false);
            }
        }

        [Fact]
        public void HistoryShowsTheRideAndRepeatsIt()
        {
            var phone = AppPhone.SignedUp(fixture.Server, "history", "553330001");
            phone = Ride(phone, "history");
            phone.Do("menu");

            // The one finished ride is listed with its place, status and price; the bonus test
            // below builds on this 2.48.
            Assert.Contains("Opera və Balet Teatrı | Completed | 2.48 ₼", phone.Do("tap Order history"));
            var order = phone.Do("tap #0");
            Assert.Contains("Opera və Balet Teatrı", order);
            Assert.Contains("Cash\nPayment", order);
            Assert.Contains("Ekonom\nCar type", order);
            Assert.Contains("No requests\nRequests and comments", order);
            // Repeat puts the same destination and car back on the map, ready to order again.
            var map = phone.Do("tap Repeat");
            Assert.Contains("[2 | Opera və Balet Teatrı]", map);
            Assert.Contains("[Order ekonom]", map);
            phone.Quit();
        }

        [Fact]
        public void FavouritesSetHomeAndWorkAddAPlaceAndRemoveIt()
        {
            var phone = AppPhone.SignedUp(fixture.Server, "favourites", "553330002");
            phone.Do("menu");
            phone.Do("tap Favorites");
            phone.Do("tap Home");
            phone.Do("type searchEntry Opera");
            // With no place details the tap is dropped; the next one, answered, saves the place.
            fixture.Slow = ("placeid=", null);
            Assert.Contains("page: AddFavoritePage", phone.Do("tap Opera və Balet Teatrı"));
            fixture.Slow = default;
            Assert.Contains("[Home | Nizami küçəsi 95, Səbail r., Bakı]", phone.Do("tap Opera və Balet Teatrı"));
            phone.Do("tap Work");
            phone.Do("type searchEntry Nizami küçəsi");
            // A street picked without a building number goes to the number page first.
            Assert.Contains("page: NumberPage", phone.Do("tap #0"));
            // The slow answer for "1" (the phone stops waiting for it after 10 s) comes after the
            // one for "10" and is dropped.
            fixture.Slow = ("address=1,", System.TimeSpan.FromSeconds(12));
            phone.Do("type numberEntry 1");
            phone.Do("type numberEntry 10");
            fixture.Slow = default;
            // Only the answer for "10" is kept, so the work place gets building 10, not 1.
            Assert.Contains("[Work | Nizami küçəsi, 10]", phone.Do("tap #0"));

            phone.Do("tap Add to favorites");
            phone.Do("type searchEntry Flame");
            phone.Do("tap Flame Towers");
            phone.Do("type namingEntry Office");
            Assert.Contains("[Office | Mehdi Hüseyn küçəsi 1A, Səbail r., Bakı]", phone.Do("tap Done"));
            phone.Do("tap Add to favorites");
            phone.Do("tap Choose on map");
            // Picked on the map, the place's name comes from the map request for those
            // coordinates.
            Assert.Contains("Qız qalası", phone.Do("map 40.3661 49.8372"));
            phone.Do("tap Done");
            phone.Do("type namingEntry Old city");
            // The new place is fourth in the list, after home, work and the office, hence #3.
            Assert.Contains("#3 [Remove] (swipe) | [Old city | Neftçilər prospekti]", phone.Do("tap Done"));
            Assert.DoesNotContain("Old city", phone.Do("tap Remove #3"));
            // Home and work are only cleared.
            Assert.Contains("#0 [Remove] (swipe) | [Home]\n", phone.Do("tap Remove #0"));
            phone.Quit();
        }

        [Fact]
        public void QuickPickedWorkOrFavouritePricesTheRoute()
        {
            var phone = AppPhone.SignedUp(fixture.Server, "quickpick", "553330003");
            // With work not yet set, tapping it on the map opens the favourites page to set it.
            Assert.Contains("page: FavoritesPage", phone.Do("tap Work"));
            phone.Do("tap Work");
            phone.Do("type searchEntry Flame");
            phone.Do("tap Flame Towers");

            Assert.Contains("[Work | Flame Towers]", phone.Do("back"));
            Assert.Contains("#0 Flame Towers", phone.Do("tap Where to?"));
            phone.Do("back");
            // With work set, tapping it on the map makes it the destination and prices the route
            // at once.
            var map = phone.Do("tap Work");
            Assert.Contains("[2 | Flame Towers]", map);
            Assert.Contains("[Ekonom | 3.51 ₼]", map);
            phone.Quit();

            // Started again, the search page offers the favourites.
            phone = AppPhone.Launch("quickpick", fresh: false);
            phone.Do("tap Where to?");
            Assert.Contains("[Ekonom | 3.51 ₼]", phone.Do("tap Work"));
            phone.Quit();
        }

        [Fact]
        public void BonusesFromARidePayPartOfTheNext()
        {
            var phone = AppPhone.SignedUp(fixture.Server, "bonus", "553330004");
            phone = Ride(phone, "bonus");
            Route(phone, "Opera və Balet Teatrı");

            // The first ride cost 2.48 ₼ and left 0.12 ₼ of bonuses.
            Assert.Contains("[Pay with bonuses | Available: 0.12₼]", phone.Do("tap Cash"));
            phone.Do("tap Pay with bonuses");
            // The bonuses come off the next price of the same route: 2.48 − 0.12 = 2.36.
            Assert.Contains("[Ekonom | 2.36 ₼]", phone.Do("tap ForwardButton"));
            phone.Quit();
        }

        [Fact]
        public void AddedCardIsShownAndChosenForTheNextOrder()
        {
            var phone = OnPayments("addcard", "553330005");

            var cards = AddCard(phone, true);
            // Cash holds #0, so the first card is #1; the list shows it shortened, while the map
            // below shows its last four digits.
            Assert.Contains("#1 [Remove] (swipe) | Visa xxxx 78", cards);
            Assert.Contains("toast: Card added", cards);
            phone.Do("tap ForwardButton");
            // The card just added is already the payment for the next route, without being picked.
            Assert.Contains("[Visa xxxx 5678]", Route(phone, "Flame Towers"));
            phone.Quit();
        }

        [Fact]
        public void SavedCardIsChosenAndRemovedBackToCash()
        {
            var phone = OnPayments("removecard", "553330006");
            AddCard(phone, true);
            // Cash is chosen on the payment page first, so the card on the map below comes from
            // picking it in the map's own payment list.
            phone.Do("tap Cash");
            phone.Do("tap ForwardButton");
            Route(phone, "Flame Towers");
            phone.Do("tap Cash");
            phone.Do("tap Visa xxxx 78");
            Assert.Contains("[Visa xxxx 5678]", phone.Do("tap ForwardButton"));

            phone.Do("tap Visa xxxx 5678");
            // Removing the card at #1 leaves no card on the payment page, and the map falls back
            // to cash.
            Assert.DoesNotContain("Visa", phone.Do("tap Remove #1"));
            Assert.Contains("[Cash]", phone.Do("tap ForwardButton"));
            phone.Quit();
        }

        [Fact]
        public void UnpaidCardFormFailsAndAddsNothing()
        {
            var phone = OnPayments("unpaid", "553330007");

            // With the form left unpaid the app stays on the payment page with a failure toast and
            // lists no card.
            var screen = AddCard(phone, false);
            Assert.Contains("page: PaymentsPage", screen);
            Assert.Contains("toast: Card was not confirmed", screen);
            Assert.DoesNotContain("Visa", screen);
            phone.Quit();
        }

        [Fact]
        public void HistoryIsEmptyAtFirstAndAnOrderWithNoCarIsCancelled()
        {
            var phone = AppPhone.SignedUp(fixture.Server, "nocar", "553330008");
            phone.Do("menu");
            // A new rider's history is empty before any ride.
            Assert.Contains("Nothing here yet", phone.Do("tap Order history"));
            phone.Do("back");
            // No stand-in driver has a minivan.
            phone = Ride(phone, "nocar", "miniven");
            phone.Do("menu");

            // The cancelled order is still listed, with its status and its price of 4.29.
            Assert.Contains("Opera və Balet Teatrı | Cancelled | 4.29 ₼", phone.Do("tap Order history"));
            phone.Quit();
        }
    }
}
