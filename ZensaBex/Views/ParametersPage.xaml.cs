/*
 * When the page is left, runs the shell main view model's recalculate command, passing true only
 * if the temporary parameters differ from the order's parameters as a set.
 */
using ZensaBex.ViewModels;
using Xamarin.Forms;

namespace ZensaBex.Views
{
    public partial class ParametersPage : ContentPage
    {
        public ParametersPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The binding context must be a ParametersPageViewModel, or this cast throws.
            var vm = (ParametersPageViewModel)BindingContext;

            ((AppShell)Shell.Current).MainVM.RecalculateWithParamsCommand.Execute(!vm.OrderVM.Parameters.SetEquals(vm.TempParameters));
        }
    }
}
