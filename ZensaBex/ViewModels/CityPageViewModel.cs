/*
 * Backs the city selection page: it builds CityList from Settings.Cities, pre-selects the stored
 * user's city, and on continue hands the selected city to Helper.UserCityCheck or asks the user to
 * choose one. A second command opens EnterIPPage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.ObjectModel;

using ZensaBex.Models;
using ZensaBex.Views;
using ZensaBex.Helpers;
using Xamarin.CommunityToolkit.Helpers;

namespace ZensaBex.ViewModels
{
    public class CityPageViewModel : BaseViewModel
    {
        public List<CityItem> CityList { get; set; }
        /// <summary>
        /// A plain field, so changes to it raise no property notification.
        /// </summary>
        public City SelectedCity;

        private bool _isCitySelected;
        public bool IsCitySelected
        { 
            get 
            { 
                return _isCitySelected; 
            } 
            set 
            { 
                SetProperty(ref _isCitySelected, value);
            } 
        }

        #region Команды
        public ICommand GoForwardCommand { get; }
        public ICommand GoToEnterIPPageCommand { get; }
        #endregion

        public CityPageViewModel()
        {
            FillCities();

            GoForwardCommand = new AsyncCommand(() => GoForward());
            GoToEnterIPPageCommand = new AsyncCommand(() => GoToEnterIPPage());
            
        }

        private async Task GoForward()
        {
            if (IsCitySelected)
            {
                await Helper.UserCityCheck(SelectedCity);
            }
            else
            {
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["ChooseYourCity"]);
                return;
            }
        }

        private async Task GoToEnterIPPage()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new EnterIPPage());
        }


        private void FillCities()
        {
            CityList = new List<CityItem>();
            
            for (int i = 0; i < Settings.Cities.Count; i++)
            {
                CityList.Add(new CityItem() { City = Settings.Cities[i] });
            }

            // Assumes Settings.Cities is non-empty; with no cities the index is -1 and the list
            // throws. Only the last item gets a white separator.
            CityList[CityList.Count - 1].SeparatorColor = Color.White;

            // A stored "ID" preference is taken to mean App.User exists; a city matches only when
            // both the taxi service id and the center latitude equal the user's, and the first
            // match becomes current and selected.
            if (Preferences.ContainsKey("ID"))
            {
                foreach (CityItem city in CityList)
                {
                    if (App.User.CityInfo.TaxiServiceId == city.City.TaxiServiceId && App.User.CityInfo.Center.Latitude == city.City.Center.Latitude)
                    {
                        city.IsCurrentCity = true;
                        IsCitySelected = true;
                        SelectedCity = city.City;
                        break;
                    }
                }
            }
        }
    }
}
