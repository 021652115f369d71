/*
 * Walks the map screen on an emulated phone, each test signing up its own install and phone
 * digits. Route and ToFlameTowers set the usual destination and check its 2.5 km distance.
 * Tomorrow moves the start time through the time and date prompts. Most tests begin from that
 * route and its 3.51 ₼ Ekonom price, and read each price change from the text a command returns.
 * Tests slow or fail map requests through the fixture's Slow, and one lengthens the drivers'
 * stages with SetStep. Both are set back so that later tests in the shared collection run at the
 * usual pace.
 */
using System;
using System.Text.RegularExpressions;
using Android.Emulator;
using Xunit;
using ZensaBex.Server;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The map screen's jobs as a rider walks them on the phone: the pickup, the route and its
    /// price, the order's options, placing, following, cancelling and rating an order.
    /// </summary>
    [Collection("server")]
    public class MapScreenTests
    {
        readonly ServerFixture fixture;

        public MapScreenTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            // Each test gets a fresh instance, so this reset keeps one test's slowed requests out
            // of the next.
            fixture.Slow = default;
        }

        /// <summary>Signed up, with the route from the phone's position to Flame Towers.</summary>
        Phone Route(string install, string digits)
        {
            return ToFlameTowers(AppPhone.SignedUp(fixture.Server, install, digits));
        }

        /// <summary>The route from the phone's position to Flame Towers, searched under "Where to?".</summary>
        static Phone ToFlameTowers(Phone phone)
        {
            phone.Do("tap Where to?");
            phone.Do("type destinationEntry2point Flame");
            // The first search hit must be 2.5 km away, which confirms the expected place was
            // picked.
            Assert.Contains("2.5 km", phone.Do("tap #0"));
            return phone;
        }

        /// <summary>The ride is set for tomorrow at 10:00 through the time and date prompts.</summary>
        static string Tomorrow(Phone phone)
        {
            var page = phone.Do("tap Now");
            // The current time is cut from the page's bracketed label, so the tap works whatever
            // the clock says.
            phone.Do("tap " + Regex.Match(page, @"\[(\d\d:\d\d)\]").Groups[1].Value);
            phone.Do("type time 10:00");
            phone.Do("tap Choose");
            phone.Do("tap " + Regex.Match(page, @"\[(\d\d\.\d\d\.\d{4})\]").Groups[1].Value);
            // The date label is found the same way, and tomorrow is typed in the dd.MM.yyyy form
            // the pattern above reads.
            phone.Do("type date " + DateTime.Today.AddDays(1).ToString("dd.MM.yyyy"));
            phone.Do("tap Choose");
            // ForwardButton confirms the choice and returns the map with the new time and price.
            return phone.Do("tap ForwardButton");
        }

        [Fact]
        public void PickupFollowsGpsAndTheMapAndTheRouteIsEditedBySearchMapAndStopList()
        {
            var phone = AppPhone.SignedUp(fixture.Server, "route", "551120001");
            // Right after sign-up the pickup is the street at the phone's position.
            Assert.Contains("[Üzeyir Hacıbəyov küçəsi", phone.Screen);
            // An address of the list near the phone becomes the pickup.
            Assert.Contains("[Hilton Baku", phone.Do("tap Hilton Baku"));
            phone.Do("tap remove_black_24px");
            Assert.Contains("pins: Машина", phone.Do("tap remove_black_24px"));
            // The slow answer for the first position (the phone stops waiting for it after 10 s)
            // comes after the second's and is dropped.
            fixture.Slow = ("40.3661,49.8372", TimeSpan.FromSeconds(12));
            phone.Do("map 40.3661 49.8372");
            Assert.Contains("[Şirvanşahlar sarayı", phone.Do("map 40.3660 49.8350"));
            fixture.Slow = default;
            // With GPS off, New order warns and asks to turn location on; after Turn on and OK the
            // warning is gone and the pickup is back at the phone's street.
            phone.Do("gps off");
            phone.Do("menu");
            var screen = phone.Do("tap New order");
            Assert.Contains("Turn on device location?", screen);
            Assert.Contains("Location is off", screen);
            phone.Do("tap No thanks");
            Assert.Contains("Turn on device location?", phone.Do("tap Turn on"));
            screen = phone.Do("tap OK");
            Assert.DoesNotContain("Location is off", screen);
            Assert.Contains("[Üzeyir Hacıbəyov küçəsi", screen);

            // Found again, the list is closed by its cross.
            Assert.DoesNotContain("Your location", phone.Do("tap PanContainer"));
            phone.Do("tap Üzeyir Hacıbəyov küçəsi");
            phone.Do("type originEntry1point Hilton");
            // With no place details the tap is dropped; the next one, answered, takes the place.
            fixture.Slow = ("placeid=", null);
            Assert.Contains("page: SearchPage", phone.Do("tap #0"));
            fixture.Slow = default;
            Assert.Contains("[Hilton Baku", phone.Do("tap #0"));
            phone.Do("tap Where to?");
            // From the destination search, Map opens the map picker, which starts at the pickup.
            Assert.Contains("Hilton Baku", phone.Do("tap Map"));
            fixture.Slow = ("40.3661,49.8372", TimeSpan.FromSeconds(12));
            phone.Do("map 40.3661 49.8372");
            // As above, the late answer for the first position must not overwrite the place found
            // at the second.
            Assert.Contains("Flame Towers", phone.Do("map 40.35955 49.82637"));
            fixture.Slow = default;
            Assert.Contains("[2 | Flame Towers]", phone.Do("tap Done"));
            // Tapping the stop count opens the route list; pickup plus destination costs 3.38.
            Assert.Contains("₼3.38", phone.Do("tap 2"));
            phone.Do("tap Add stop");
            phone.Do("type originEntry1point Port Baku");
            // A new stop is appended as #2 and the price rises to 5.43.
            screen = phone.Do("tap #0");
            Assert.Contains("#2 [ContentView] | Port Baku Mall", screen);
            Assert.Contains("₼5.43", screen);
            // Dragging the stop to the start drops the price to 4.05, so the price follows the
            // stops' order and not just which stops there are.
            screen = phone.Do("drag #2 #0");
            Assert.Contains("#0 [ContentView] | Port Baku Mall", screen);
            Assert.Contains("₼4.05", screen);
            // The stop's cross deletes it.
            Assert.Contains("₼3.38", phone.Do("tap #0"));
            screen = phone.Do("tap Done");
            // Back on the map the pickup line shows the searched pickup, and the price is back to
            // 3.38 without the stop.
            Assert.Contains("[1 | Hilton Baku]", screen);
            Assert.Contains("Trip price\n  3.38 ₼", screen);
            phone.Quit();
        }

        [Fact]
        public void SearchedDestinationIsPricedPerCarRaisedOrderedAndRated()
        {
            var phone = Route("ride", "551120002");
            // The default car is priced at 3.51 for this route.
            Assert.Contains("[Ekonom | 3.51 ₼]", phone.Screen);
            var screen = phone.Do("tap Komfort");
            Assert.Contains("Trip price\n  4.52 ₼", screen);
            Assert.Contains("[Order komfort]", screen);
            // Each + raises the price by 0.01: from 4.52 to 4.53 here, and to 4.54 after the raise
            // on the price page.
            Assert.Contains("Trip price\n  4.53 ₼", phone.Do("tap +"));
            phone.Do("tap Change price");
            phone.Do("tap +");
            screen = phone.Do("tap Save");
            Assert.Contains("[Komfort | 4.54 ₼]", screen);
            // The raise carries over to every car: Ekonom moves from 3.51 to 3.53, the same 0.02.
            Assert.Contains("[Ekonom | 3.53 ₼]", screen);

            phone.Do("tap Order komfort");
            // At the fixture's quick pace the ride is over within 1.5 s and the rating prompt
            // appears.
            Assert.Contains("Rate the trip", phone.Do("wait 1.5"));
            phone.Do("tap star5");
            phone.Do("type ratingEntry Thanks");
            screen = phone.Do("tap Send");
            Assert.Contains("[Where to?]", screen);
            Assert.DoesNotContain("Rate the trip", screen);
            // The next ride's rating starts empty.
            ToFlameTowers(phone);
            phone.Do("tap Order ekonom");
            // The rating text typed for the first ride must not carry over to the second.
            Assert.Contains("ratingEntry = \n", phone.Do("wait 1.5"));
            phone.Quit();
        }

        [Fact]
        public void OptionsCommentTimeAndEntranceAreSetAndTheOrderIsCancelledWithAReason()
        {
            var phone = Route("options", "551120003");
            phone.Do("tap parametersImage");
            Assert.Contains("[Pet | check]", phone.Do("tap Pet"));
            // The Pet option adds 1.00: 3.51 becomes 4.51.
            Assert.Contains("Trip price\n  4.51 ₼", phone.Do("tap ForwardButton"));
            phone.Do("tap Comment");
            phone.Do("tap Add template");
            phone.Do("type Add template Near the gate");
            // A saved template is listed, and tapping it fills the comment box.
            Assert.Contains("#0 Near the gate", phone.Do("tap Done"));
            Assert.Contains("commentBox = Near the gate", phone.Do("tap Near the gate"));
            phone.Do("tap ForwardButton");
            var screen = Tomorrow(phone);
            Assert.Contains("[Tomorrow at 10:00]", screen);
            // The scheduled time adds another 1.00, from 4.51 to 5.51.
            Assert.Contains("Trip price\n  5.51 ₼", screen);
            phone.Do("tap Entrance");
            phone.Do("type sectionEntry 3");
            // The typed entrance shows on the map as [3].
            Assert.Contains("[3]", phone.Do("tap ForwardButton"));

            Assert.Contains("Scheduled for 10:00", phone.Do("tap Order ekonom"));
            Assert.Contains("Cancel the order?", phone.Do("tap Cancel"));
            // Confirming the cancel opens the reasons page; after Send the map keeps the route,
            // time and car, ready to order again.
            Assert.Contains("page: ReasonsPage", phone.Do("tap Yes"));
            Assert.Contains("[Too expensive | check]", phone.Do("tap Too expensive"));
            screen = phone.Do("tap Send");
            Assert.Contains("[2 | Flame Towers]", screen);
            Assert.Contains("[Tomorrow at 10:00]", screen);
            Assert.Contains("[Order ekonom]", screen);
            Assert.DoesNotContain("Searching for a car", screen);
            phone.Quit();
        }

        /// <summary>
        /// The fixture's drivers end a ride within a second; here they take 10 s a stage, so the car
        /// is on its way while the rider follows it.
        /// </summary>
        [Fact]
        public void OrderIsFollowedOnTheMapAndOnItsOwnPageAndCancelledThere()
        {
            var phone = Route("follow", "551120004");
            // Stages of 10 s instead of the fixture's 0.2 keep the car on its way long enough to
            // follow; the finally puts back 0.2, the value the fixture starts with, even if an
            // assert fails.
            fixture.Server.SetStep(10);
            try
            {
                // A first ride is on the way in My orders, then over; the next car can still be cancelled.
                phone.Do("tap Order ekonom");
                // 31 s covers three 10 s stages, and My orders then shows the ride with
                // passengers.
                phone.Do("wait 31");
                phone.Do("menu");
                Assert.Contains("With passengers", phone.Do("tap My orders"));
                phone.Do("back");
                phone.Do("wait 10");
                // Another stage ends the ride, and Send closes its rating prompt before the next
                // route.
                phone.Do("tap Send");
                ToFlameTowers(phone);
                // The one Biznes car is not moved by the other tests' rides.
                phone.Do("tap Biznes");
                Assert.Contains("Searching for a car", phone.Do("tap Order biznes"));
                // Just past one 10 s stage a car is found, and its arrival, car, plate and a
                // Cancel button appear.
                var screen = phone.Do("wait 10.5");
                Assert.Matches(@"In \d min", screen);
                Assert.Contains("Qara Mercedes-Benz E 200\n  77-EF-654", screen);
                Assert.Contains("[Cancel]", screen);
                phone.Do("menu");
                // Opening a new order keeps the found car in My orders, where Go to order opens
                // its own page.
                phone.Do("tap New order");
                phone.Do("menu");
                Assert.Contains("Car found", phone.Do("tap My orders"));
                phone.Do("tap #0");
                screen = phone.Do("tap Go to order");
                Assert.Contains("page: OrderInfoPage", screen);
                Assert.Contains("In 2 min", screen);
                Assert.Contains("77-EF-654", screen);
                phone.Do("tap Cancel");
                phone.Do("tap Yes");
                phone.Do("tap Waiting too long");
                // Cancelling with a reason from the order's page returns to the empty map.
                Assert.Contains("[Where to?]", phone.Do("tap Send"));

                // Back on the order's page from the reasons, it follows the order again and
                // closes with it.
                ToFlameTowers(phone);
                phone.Do("tap Biznes");
                phone.Do("tap Order biznes");
                phone.Do("wait 10.5");
                phone.Do("menu");
                phone.Do("tap New order");
                phone.Do("menu");
                phone.Do("tap My orders");
                phone.Do("tap #0");
                phone.Do("tap Go to order");
                phone.Do("tap Cancel");
                Assert.Contains("page: ReasonsPage", phone.Do("tap Yes"));
                screen = phone.Do("back");
                // The toast, and the empty My orders below, show the order was closed although no
                // reason was sent.
                Assert.Contains("toast: The order is closed", screen);
                Assert.Contains("[Where to?]", screen);
                phone.Do("menu");
                Assert.Contains("Nothing here yet", phone.Do("tap My orders"));
            }
            finally
            {
                fixture.Server.SetStep(0.2);
            }
            phone.Quit();
        }

        [Fact]
        public void CarNotFoundOffersRepeatAndANewOrder()
        {
            var phone = Route("notfound", "551120005");
            phone.Do("tap Miniven");
            phone.Do("tap Order miniven");
            // With no minivan driver the search ends within 2.5 s with no car, and Repeat starts
            // it again.
            Assert.Contains("No car found", phone.Do("wait 2.5"));
            phone.Do("tap Repeat");
            Assert.Contains("Searching for a car", phone.Screen);
            Assert.Contains("No car found", phone.Do("wait 2.5"));
            phone.Do("menu");
            // New order clears the failed order from the map.
            var screen = phone.Do("tap New order");
            Assert.Contains("[Where to?]", screen);
            Assert.DoesNotContain("No car found", screen);
            phone.Quit();
        }

        [Fact]
        public void TaximeterRideHasThePickupAloneAtTheBaseFare()
        {
            var phone = AppPhone.SignedUp(fixture.Server, "incity", "551120006");
            phone.Do("tap Where to?");
            var screen = phone.Do("tap By meter");
            // Single fails if the pickup line appears more than once, so the taximeter route holds
            // the pickup alone.
            Assert.Single(screen.Split('\n'), line => line.Contains("[1 | Üzeyir Hacıbəyov küçəsi]"));
            // With no destination the price is the 2.00 base fare at 0 km.
            Assert.Contains("Trip price\n  2.00 ₼\n  0 km", screen);
            phone.Do("tap Order ekonom");
            Assert.Contains("Rate the trip", phone.Do("wait 1.5"));
            phone.Quit();
        }
    }
}
