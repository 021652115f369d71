/*
 * Code-behind for a Xamarin.Forms page defined wholly by its compiled XAML.
 */
using ZensaBex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreliminaryPage : ContentPage
    {
        public PreliminaryPage()
        {
            // Builds the XAML-declared controls; without it the page stays empty.
            InitializeComponent();
        }
    }
}
