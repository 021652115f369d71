/*
 * Shell hosting one page: the phone page when built with mainPage false, or else the main page
 * bound to a new view model.
 */
using ZensaBex.ViewModels;
using ZensaBex.Views;
using Xamarin.Forms;

namespace ZensaBex
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public MainPageViewModel MainVM;
        public AppShell(bool mainPage = true)
        {
            InitializeComponent();

            if (!mainPage)
            {
                shellContent.ContentTemplate = new DataTemplate(typeof(PhonePage));
                // Early return leaves MainVM null for this shell.
                return;
            }

            MainVM = new MainPageViewModel();
            BindingContext = MainVM;
            shellContent.ContentTemplate = new DataTemplate(typeof(MainPage));
        }
    }
}
