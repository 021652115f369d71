/*
 * Handles taps on the language list by showing a toast for the already saved language or the "by"
 * item; otherwise it moves the current-language flag to the tapped item, saves its id and switches
 * the localization culture.
 */
using System.Globalization;
using Acr.UserDialogs;
using ZensaBex.Controls;
using ZensaBex.Models;
using ZensaBex.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZensaBex.Views
{
    public partial class LanguagePage : ContentPage
    {
        public LanguagePage()
        {
            InitializeComponent();
        }

        void LanguageItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as LanguageItem;

            // With no saved preference the current language counts as "en".
            if (Preferences.Get("language", "en") == item.Id)
            {
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["IsYourLanguage"]);
                return;
            }

            if (item.Id == "by")
            {
                UserDialogs.Instance.Toast(LocalizationResourceManager.Current["UnderDevelopment"]);
                return;
            }

            var vm = this.BindingContext as LanguageViewModel;

            // Clearing the old flag keeps a single item marked as current.
            var currentLanguage = vm.LanguageList.Find(x => x.IsCurrentLanguage);
            currentLanguage.IsCurrentLanguage = false;

            item.IsCurrentLanguage = true;

            CultureInfo culture = new CultureInfo(item.Id);

            // Saving the id makes the next tap on it hit the check above.
            Preferences.Set("language", item.Id);
            LocalizationResourceManager.Current.CurrentCulture = culture;
        }
    }
}
