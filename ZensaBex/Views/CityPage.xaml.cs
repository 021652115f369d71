/*
 * Code-behind for a city list page: tapping a row marks that city as current in the bound view
 * model and records it as the selected city.
 */
using ZensaBex.Controls;
using ZensaBex.Models;
using ZensaBex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    public partial class CityPage : ContentPage
    {
        public CityPage()
        {
            InitializeComponent();
        }

        void CityTapped(object sender, ItemTappedEventArgs e)
        {
            CityItem cityItem = e.Item as CityItem;
            CityPageViewModel viewmodel = BindingContext as CityPageViewModel;

            // Clearing every flag first leaves exactly one item marked current, even when the same
            // city is tapped twice.
            foreach (CityItem item in viewmodel.CityList) { item.IsCurrentCity = false; }
            cityItem.IsCurrentCity = true;
            viewmodel.IsCitySelected = true;
            viewmodel.SelectedCity = cityItem.City;
        }
    }
}
