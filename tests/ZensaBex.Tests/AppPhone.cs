using System.IO;
using Android.Emulator;
using Microsoft.AspNetCore.Builder;
using Xunit;
using ZensaBex.Droid;
using ZensaBex.Server;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The app on the phone stand-in, started as the phone starts it, against the server fixture.
    /// </summary>
    public static class AppPhone
    {
        /// <summary>
        /// A new process: the app's static rider and account-change flag start empty, as they
        /// would on a phone, not as the last launch in this test process left them. The store
        /// holds <paramref name="storeVersion"/> (1, the installed version: no update).
        /// </summary>
        public static Phone Launch(string install, bool fresh = true, int storeVersion = 1)
        {
            App.User = null;
            App.IsChangingAccount = false;
            return Phone.Launch(typeof(MainActivity).Assembly, Path.Combine(Path.GetTempPath(), "zensabex-tests", install), fresh, storeVersion: storeVersion);
        }

        /// <summary>
        /// A new install signed up through PhonePage with the SMS code the server sent; the
        /// screen ends on the map.
        /// </summary>
        public static Phone SignedUp(WebApplication server, string install, string digits, string name = "Aysel")
        {
            var phone = Launch(install);
            phone.Do("type phoneEntry " + digits);
            phone.Do("tap ForwardButton");
            phone.Do("sms Your ZensaBex code: " + server.LastCode("+994" + digits));
            phone.Do("tap ForwardButton");
            phone.Do("type passwordEntry1 secret1");
            phone.Do("type passwordEntry2 secret1");
            phone.Do("type nameEntry " + name);
            Assert.Contains("page: MainPage", phone.Do("tap ForwardButton"));
            return phone;
        }
    }
}
