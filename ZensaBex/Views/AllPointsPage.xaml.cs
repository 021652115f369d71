/*
 * Each time the page appears, it clears the main view model's edited point name and then awaits a
 * price recalculation.
 */
using System;
using Xamarin.Forms;
using ZensaBex.ViewModels;

namespace ZensaBex.Views
{
    public partial class AllPointsPage : ContentPage
    {
        public AllPointsPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            // The cast throws if the binding context is not an AllPointsPageViewModel.
            var vm = (AllPointsPageViewModel)base.BindingContext;
            vm.MainVM.EditedPointName = null; 
            await vm.CalculatePrice();
        }
    }
}
