using System.IO;
using Android.App;
using Android.Emulator;
using Xamarin.Essentials;
using Xunit;
using ZensaBex.Helpers;
using ZensaBex.Models;

namespace ZensaBex.Tests
{
    /// <summary>
    /// An empty launcher activity: the phone gives the app its data folder, where Preferences live.
    /// </summary>
    [Activity(MainLauncher = true)]
    public class PreferencesOnlyActivity : Activity
    {
    }

    public class UserPersistenceTests
    {
        [Fact]
        public void SignInSurvivesRestart()
        {
            var folder = Path.Combine(Path.GetTempPath(), "zensabex-users");
            Phone.Launch(typeof(PreferencesOnlyActivity).Assembly, folder, freshInstall: true).Quit();
            Helper.SetUser(new User { Phone = "+994501234567", Name = "Aysel", HashCode = Helper.Base64Encode("+994501234567:secret1"), CityInfo = Settings.Cities[0] });

            Phone.Launch(typeof(PreferencesOnlyActivity).Assembly, folder).Quit();
            var user = Helper.GetUser(Preferences.Get("ID", 0));

            Assert.Equal("Aysel", user.Name);
            Assert.Equal("Basic Kzk5NDUwMTIzNDU2NzpzZWNyZXQx", user.Authorization);
            Assert.Equal(256, user.CityInfo.TaxiServiceId);
        }
    }
}
