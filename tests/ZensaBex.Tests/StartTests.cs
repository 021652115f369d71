using Xunit;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The start: launched as the phone launches it, a newer version in the store is installed
    /// first, a new install asks for the phone number, a signed-in one opens on the map.
    /// </summary>
    [Collection("server")]
    public class StartTests
    {
        readonly ServerFixture fixture;

        public StartTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void NewInstallSignsUpWithTheSmsCodeAndRestartsOnTheMap()
        {
            var phone = AppPhone.Launch("start", storeVersion: 2);
            Assert.Contains("store: updating the app to version 2", phone.Screen);
            var screen = phone.Do("back");
            Assert.DoesNotContain("store:", screen);
            Assert.Contains("page: PhonePage", screen);
            phone.Quit();

            AppPhone.SignedUp(fixture.Server, "start", "551110001").Quit();

            phone = AppPhone.Launch("start", fresh: false);
            Assert.Contains("page: MainPage", phone.Screen);
            Assert.Contains("Aysel", phone.Screen);
            phone.Quit();
        }
    }
}
