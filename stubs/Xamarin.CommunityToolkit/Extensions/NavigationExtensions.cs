// Stand-in for Xamarin.CommunityToolkit's NavigationExtensions, written for this project.
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        /// <summary>
        /// The popups on screen, the top one last. The platform shows the top one; a popup leaves
        /// the stack when it is dismissed.
        /// </summary>
        public static ObservableCollection<BasePopup> PopupStack { get; } = new ObservableCollection<BasePopup>();

        /// <summary>
        /// Shows the popup; the Task completes with the result given to Dismiss (default for a
        /// light dismiss).
        /// </summary>
        public static Task<T> ShowPopupAsync<T>(this INavigation navigation, Popup<T> popup)
        {
            PopupStack.Add(popup);
            return popup.Result;
        }
    }
}
