/*
 * Describes one selectable language by title, icon and id.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace ZensaBex.Models
{
    public class LanguageItem: ObservableObject
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public string Id { get; set; }

        private bool isCurrentLanguage;

        /// <summary>
        /// Only this flag raises change notification, so a view can mark the active language
        /// without rebuilding the list.
        /// </summary>
        public bool IsCurrentLanguage
        {
            get => isCurrentLanguage;
            set => SetProperty(ref isCurrentLanguage, value);
        }
    }
}
