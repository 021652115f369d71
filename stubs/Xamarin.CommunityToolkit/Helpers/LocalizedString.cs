// Stand-in for Xamarin.CommunityToolkit's LocalizedString, written for this project.
using System;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Xamarin.CommunityToolkit.Helpers
{
    /// <summary>
    /// Text made by a generator on every read of Localized; it tells its bindings to read again
    /// whenever the language changes.
    /// </summary>
    public class LocalizedString : ObservableObject
    {
        readonly Func<string> generator;

        public LocalizedString(Func<string> generator)
        {
            this.generator = generator;
            LocalizationResourceManager.Current.PropertyChanged += (sender, e) => OnPropertyChanged(null);
        }

        public string Localized => generator();
    }
}
