using Acr.UserDialogs;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    /// <summary>
    /// The entrance (section) number at the pickup, written into the current order.
    /// </summary>
    public class SectionPageViewModel : BaseViewModel
    {
        private string _sectionText;

        public string PointText { get; }

        public string SectionText
        {
            get => _sectionText;
            set => SetProperty(ref _sectionText, value);
        }

        public ICommand SaveSectionCommand { get; }

        public SectionPageViewModel()
        {
            var orderVM = ((AppShell)Shell.Current).MainVM.OrderVM;

            // The page opens only when the order has a pickup; an entrance already set shows in
            // the entry.
            PointText = orderVM.Points[0].Main;
            SectionText = orderVM.SectionString;

            SaveSectionCommand = new Command<bool>(async (bool isActive) =>
            {
                if (isActive)
                {
                    // The numeric keyboard still lets through text that is not a whole number.
                    if (int.TryParse(SectionText, out int section))
                    {
                        orderVM.Section = section;
                        await Shell.Current.Navigation.PopAsync();
                    }
                    else
                    {
                        UserDialogs.Instance.Toast(LocalizationResourceManager.Current["FailedSection"]);
                    }
                }
            });
        }
    }
}
