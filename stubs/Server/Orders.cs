// Stand-in for the taxi backend, written for this project: prices, orders and the stand-in drivers
// near the centre of Baku who take an order and move it on one stage per step.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;

namespace ZensaBex.Server
{
    internal record Tariff(int Id, string CarName, double BaseFare, double PerKm);

    internal class Driver
    {
        public int CarTypeId;
        public CarInfo Car;
        public double Latitude, Longitude, Bearing;
        public Order Order;
    }

    internal class Order
    {
        public int Id;
        public string Phone;
        public ClientData Data;
        public Tariff Tariff;
        public double Cost, BonusUsed;
        public DateTime StartAt, NextStep;
        public DateTime? Preliminary, Served, Arrived, WithPassengers, Closed;
        public int ClosedStatus;
        public Driver Driver;
        public CarLocation Location;
        public RatingRequest Rating, CancelReason;

        static string Out(DateTime? date) => date?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        public OrderData ToData() => new(Id, Cost, Data.Points, Out(Served), Out(Preliminary), Out(Arrived), Out(WithPassengers), Out(Closed), ClosedStatus,
            Driver?.Car, Location, new(Tariff.Id, Tariff.CarName), Data.Parameters, Data.Notes, Data.Section, Data.Payment, Data.UseBonus);
    }

    internal class Orders
    {
        /// <summary>
        /// Closed statuses: done, cancelled by the rider, no car found.
        /// </summary>
        public const int Done = 1, Cancelled = 4, CarNotFound = 2;
        public const int CardRefused = -301, ProviderRefused = -302, BadOrder = -303, NoOrder = -304;

        public static readonly Tariff[] Tariffs =
        {
            new(1, "Ekonom", 2.0, 0.6), new(2, "Komfort", 2.5, 0.8), new(3, "Biznes", 4.0, 1.2), new(4, "Miniven", 3.5, 1.0)
        };

        /// <summary>
        /// Price of each option; "courier" is not offered (settings exclude it).
        /// </summary>
        static readonly Dictionary<string, double> Options = new() { ["animal"] = 1.0, ["baggage"] = 1.0, ["conditioner"] = 0.5, ["preliminary"] = 1.0, ["check"] = 0 };

        readonly List<Driver> drivers = new()
        {
            new() { CarTypeId = 1, Car = new("Ağ", "Toyota Prius", "10-AB-123", "+994501112233"), Latitude = 40.3750, Longitude = 49.8480 },
            new() { CarTypeId = 1, Car = new("Boz", "Hyundai Accent", "90-BC-456", "+994502223344"), Latitude = 40.3800, Longitude = 49.8600 },
            new() { CarTypeId = 1, Car = new("Göy", "Chevrolet Cobalt", "10-FG-987", "+994553334455"), Latitude = 40.3900, Longitude = 49.8450 },
            new() { CarTypeId = 2, Car = new("Qara", "Toyota Camry", "10-CD-789", "+994504445566"), Latitude = 40.3700, Longitude = 49.8400 },
            new() { CarTypeId = 2, Car = new("Gümüşü", "Kia Optima", "99-DE-321", "+994515556677"), Latitude = 40.3850, Longitude = 49.8550 },
            new() { CarTypeId = 3, Car = new("Qara", "Mercedes-Benz E 200", "77-EF-654", "+994706667788"), Latitude = 40.3660, Longitude = 49.8520 }
        };

        readonly Dictionary<int, Order> orders = new();
        readonly CardProvider cards;
        TimeSpan step;
        int lastId = 1000;

        public Orders(CardProvider cards, TimeSpan step)
        {
            this.cards = cards;
            this.step = step;
        }

        /// <summary>
        /// Sets how long a stage takes from now on, as the step option does at the start.
        /// </summary>
        public void SetStep(TimeSpan value)
        {
            lock (this)
            {
                step = value;
            }
        }

        /// <summary>
        /// Seconds a search lasts before "car not found": six steps.
        /// </summary>
        public int CarTimeout => (int)Math.Ceiling(step.TotalSeconds * 6);

        public static double RouteKm(Point[] points) =>
            points == null ? 0 : points.Zip(points.Skip(1), (a, b) => Places.Distance(a.Latitude, a.Longitude, b.Latitude, b.Longitude)).Sum() / 1000;

        public static Tariff TariffOf(ClientData data) => Tariffs.FirstOrDefault(t => t.Id == data.CarType?.Id) ?? Tariffs[0];

        /// <summary>
        /// Bonus account: 5% of each finished ride, less what open and finished orders spent.
        /// </summary>
        public double Balance(string phone)
        {
            lock (this)
            {
                var mine = orders.Values.Where(o => o.Phone == phone);
                return Math.Round(mine.Where(o => o.ClosedStatus == Done).Sum(o => o.Cost * 0.05) - mine.Where(o => o.ClosedStatus is 0 or Done).Sum(o => o.BonusUsed), 2);
            }
        }

        /// <summary>
        /// Base fare and per km of the car type, plus the added cost and the options; bonuses
        /// pay what they can. Returns the price and the bonus spent.
        /// </summary>
        public (double Cost, double Bonus) Price(string phone, ClientData data)
        {
            var tariff = TariffOf(data);
            var price = tariff.BaseFare + tariff.PerKm * RouteKm(data.Points) + data.AddCost + (data.Parameters ?? new string[0]).Sum(p => Options.GetValueOrDefault(p));
            price = Math.Max(0, Math.Round(price, 2));
            var bonus = data.UseBonus == true ? Math.Min(Balance(phone), price) : 0;
            return (Math.Round(price - bonus, 2), bonus);
        }

        /// <summary>
        /// Stores the order (searching from now or from its preliminary time), or gives an error
        /// code: a card this provider never issued, a provider not offered, no points, an unreadable
        /// time. The app sends the time in its culture, e.g. "13.12.2026 15:40:00".
        /// </summary>
        public int Create(string phone, ClientData data, out Order order)
        {
            order = null;
            DateTime preliminary = default;
            if (data.Payment != null && data.Payment.Provider != "AssetPayments")
            {
                return ProviderRefused;
            }
            if (data.Payment != null && !cards.Issued(data.Payment.Data?.CardInfo?.PaymentToken))
            {
                return CardRefused;
            }
            if (data.Points == null || data.Points.Length == 0 || (data.PreliminaryDateTime != null &&
                !DateTime.TryParseExact(data.PreliminaryDateTime, new[] { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy H:mm:ss", "yyyy-MM-dd HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out preliminary)))
            {
                return BadOrder;
            }
            var (cost, bonus) = Price(phone, data);
            lock (this)
            {
                var start = data.PreliminaryDateTime == null || preliminary < DateTime.Now ? DateTime.Now : preliminary;
                order = new Order
                {
                    Id = ++lastId, Phone = phone, Data = data, Tariff = TariffOf(data), Cost = cost, BonusUsed = bonus,
                    StartAt = start, NextStep = start + step, Preliminary = data.PreliminaryDateTime == null ? null : preliminary
                };
                orders[order.Id] = order;
                return 0;
            }
        }

        /// <summary>
        /// Delay in seconds before the search starts (a preliminary order), 0 for now.
        /// </summary>
        public static int FindCarDelay(Order order) => Math.Max(0, (int)(order.StartAt - DateTime.Now).TotalSeconds);

        public Order Get(string phone, int id)
        {
            lock (this)
            {
                return orders.TryGetValue(id, out var order) && order.Phone == phone ? order : null;
            }
        }

        /// <summary>
        /// Open orders only, or every finished one, newest first.
        /// </summary>
        public OrderData[] History(string phone, bool onlyOpen)
        {
            lock (this)
            {
                return orders.Values.Where(o => o.Phone == phone && (o.ClosedStatus == 0) == onlyOpen).OrderByDescending(o => o.Id).Select(o => o.ToData()).ToArray();
            }
        }

        /// <summary>
        /// The client's own most used addresses, by their coordinates.
        /// </summary>
        public Point[] Popular(string phone)
        {
            lock (this)
            {
                return orders.Values.Where(o => o.Phone == phone).SelectMany(o => o.Data.Points).GroupBy(p => (p.Latitude, p.Longitude))
                    .OrderByDescending(g => g.Count()).Take(10).Select(g => g.Last()).ToArray();
            }
        }

        public bool Cancel(Order order)
        {
            lock (this)
            {
                if (order.ClosedStatus != 0)
                {
                    return false;
                }
                Close(order, Cancelled, DateTime.Now);
                return true;
            }
        }

        public void Rate(Order order, RatingRequest rating)
        {
            lock (this)
            {
                if (rating.IsReason)
                {
                    order.CancelReason = rating;
                }
                else
                {
                    order.Rating = rating;
                }
            }
        }

        public DriverLocation[] Positions(double lonMin, double latMin, double lonMax, double latMax)
        {
            lock (this)
            {
                return drivers.Where(d => d.Latitude >= latMin && d.Latitude <= latMax && d.Longitude >= lonMin && d.Longitude <= lonMax)
                    .Select(d => new DriverLocation(d.Order == null ? "free" : "busy", d.Bearing, d.Latitude, d.Longitude, new[] { new CarType(d.CarTypeId, Tariffs.First(t => t.Id == d.CarTypeId).CarName) })).ToArray();
            }
        }

        /// <summary>
        /// Moves each due open order on one stage: the nearest free car of its type takes it (or,
        /// past the timeout, no car is found), the car arrives, the passengers get in, the ride ends.
        /// </summary>
        public void Step(DateTime now)
        {
            lock (this)
            {
                foreach (var order in orders.Values.Where(o => o.ClosedStatus == 0 && o.NextStep <= now && o.StartAt <= now))
                {
                    order.NextStep = now + step;
                    var from = order.Data.Points[0];
                    var to = order.Data.Points[order.Data.Points.Length - 1];
                    if (order.Driver == null)
                    {
                        var driver = drivers.Where(d => d.Order == null && d.CarTypeId == order.Tariff.Id)
                            .OrderBy(d => Places.Distance(d.Latitude, d.Longitude, from.Latitude, from.Longitude)).FirstOrDefault();
                        if (driver != null)
                        {
                            driver.Order = order;
                            order.Driver = driver;
                            // 30 km/h through town, at least two minutes.
                            order.Served = now.AddMinutes(Math.Max(2, Math.Ceiling(Places.Distance(driver.Latitude, driver.Longitude, from.Latitude, from.Longitude) / 500)));
                            Move(order, driver.Latitude, driver.Longitude, now);
                        }
                        else if (now >= order.StartAt.AddSeconds(CarTimeout))
                        {
                            Close(order, CarNotFound, now);
                        }
                    }
                    else if (order.Arrived == null)
                    {
                        order.Arrived = now;
                        Move(order, from.Latitude, from.Longitude, now);
                    }
                    else if (order.WithPassengers == null)
                    {
                        order.WithPassengers = now;
                    }
                    else
                    {
                        Move(order, to.Latitude, to.Longitude, now);
                        Close(order, Done, now);
                    }
                }
            }
        }

        static void Move(Order order, double latitude, double longitude, DateTime now)
        {
            var driver = order.Driver;
            if (driver.Latitude != latitude || driver.Longitude != longitude)
            {
                driver.Bearing = Math.Round(Places.Bearing(driver.Latitude, driver.Longitude, latitude, longitude));
            }
            driver.Latitude = latitude;
            driver.Longitude = longitude;
            order.Location = new(now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), latitude, longitude, driver.Bearing);
        }

        static void Close(Order order, int status, DateTime now)
        {
            order.ClosedStatus = status;
            order.Closed = now;
            if (order.Driver != null)
            {
                order.Driver.Order = null;
            }
        }
    }

    /// <summary>
    /// Runs the stand-in drivers: a few times per step it moves on the orders that are due.
    /// </summary>
    internal class Drivers : BackgroundService
    {
        readonly Orders orders;
        readonly TimeSpan tick;

        public Drivers(Orders orders, ServerOptions options)
        {
            this.orders = orders;
            tick = TimeSpan.FromMilliseconds(Math.Clamp(options.Step.TotalMilliseconds / 4, 20, 250));
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            using var timer = new PeriodicTimer(tick);
            while (await timer.WaitForNextTickAsync(stoppingToken))
            {
                orders.Step(DateTime.Now);
            }
        }
    }
}
