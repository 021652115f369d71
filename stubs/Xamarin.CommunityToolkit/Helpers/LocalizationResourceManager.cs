// Stand-in for Xamarin.CommunityToolkit's LocalizationResourceManager, written for this project.
using System.Globalization;
using System.Resources;
using System.Threading;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Xamarin.CommunityToolkit.Helpers
{
    /// <summary>
    /// The app's one source of translated text: looks keys up in the resources given to Init, in
    /// CurrentCulture.
    /// </summary>
    public class LocalizationResourceManager : ObservableObject
    {
        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        ResourceManager resourceManager;
        CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

        LocalizationResourceManager()
        {
        }

        public void Init(ResourceManager resource) => resourceManager = resource;

        /// <summary>
        /// The text of the key in CurrentCulture; the key itself when there is no text for it (or
        /// before Init), never null.
        /// </summary>
        public string this[string key] => resourceManager?.GetString(key, CurrentCulture) ?? key;

        /// <summary>
        /// Changing the culture raises PropertyChanged with a null name, so every translated
        /// binding (path [Key]) and every LocalizedString reads its text again.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set => SetProperty(ref currentCulture, value, null);
        }
    }
}
