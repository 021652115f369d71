// Stand-in for Xamarin.CommunityToolkit's popups (BasePopup, Popup<T>, Popup), written for this
// project.
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// A view shown over the page, holding one Content view.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public abstract class BasePopup : VisualElement
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(BasePopup), propertyChanged: ChildView.Reparent);

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        /// <summary>
        /// A tap outside the popup: closes it with the default result.
        /// </summary>
        public abstract void LightDismiss();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Content != null)
                SetInheritedBindingContext(Content, BindingContext);
        }
    }

    /// <summary>
    /// A popup whose result, given to Dismiss, completes the Task of ShowPopupAsync.
    /// </summary>
    public class Popup<T> : BasePopup
    {
        readonly TaskCompletionSource<T> result = new TaskCompletionSource<T>();

        public Task<T> Result => result.Task;

        public void Dismiss(T result)
        {
            NavigationExtensions.PopupStack.Remove(this);
            this.result.TrySetResult(result);
        }

        public override void LightDismiss() => Dismiss(default);
    }

    public class Popup : Popup<object>
    {
    }
}
