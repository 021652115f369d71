/*
 * Builds a page for editing one setting: the mode string both configures the bound view model and
 * picks which input control is shown.
 */
using ZensaBex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeInfoPage : ContentPage
    {
        public ChangeInfoPage(string mode, CommentsPageViewModel commentsVm = null)
        {
            // Must run first, since it creates the named controls that the switch below changes.
            InitializeComponent();

            BindingContext = new ChangeInfoPageViewModel(mode, commentsVm);

            // An unmatched mode makes no control visible here.
            switch (mode)
            {
                case "name":
                    nameEntryGrid.IsVisible = true;
                    break;
                case "sex":
                    sexCollectionView.IsVisible = true;
                    break;
                case "mail":
                    emailEntryGrid.IsVisible = true;
                    break;
                case "template":
                    templateGrid.IsVisible = true;
                    break;
            }
        }
    }
}
