using System.Threading.Tasks;
using Xamarin.Forms;
using ZensaBex.Models;
using ZensaBex.Views;

namespace ZensaBex.Helpers
{
    public static partial class Helper
    {
        /// <summary>
        /// A signed-in rider moves to the city and the app restarts on it; otherwise sign-up goes
        /// on in that city. Both callers (the city list, and the main page when the rider is far
        /// from the city: fromMainPage) end the same way.
        /// </summary>
        public static async Task UserCityCheck(City city, bool fromMainPage = false)
        {
            if (App.User == null)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new PhonePage(city));
                return;
            }
            App.User.CityInfo = city;
            SaveUser(App.User);
            Application.Current.MainPage = new AppShell(true);
        }
    }
}
