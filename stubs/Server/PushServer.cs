// Stand-in for the push-notification registration server, written for this project: it keeps
// which device token follows which order. It sends no pushes (no device channel exists here).
using System;
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Builder;

namespace ZensaBex.Server
{
    internal static class PushServer
    {
        /// <summary>
        /// Base of the push server under this server's address (taxi_service_settings.php firebase_url).
        /// </summary>
        public const string Path = "/push";

        public static void Map(WebApplication app)
        {
            var registrations = new ConcurrentDictionary<int, PushRegistration>();
            // The app posts to Settings.ServerUrl + "/push/register".
            app.MapPost(Path + "/register", (PushRegistration registration) =>
            {
                registrations[registration.OrderId] = registration;
                Console.WriteLine($"Push registered for order {registration.OrderId}: {registration.Token}");
                return new { Success = true };
            });
        }
    }
}
