// Stand-in for Xamarin.CommunityToolkit's Expander and ExpandState, written for this project.
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum ExpandState
    {
        Expanding,
        Expanded,
        Collapsing,
        Collapsed
    }

    /// <summary>
    /// A Header that stays shown and a Content shown only while IsExpanded. A header tap toggles
    /// IsExpanded and then runs Command with CommandParameter.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class Expander : View
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), propertyChanged: ChildView.Reparent);

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), propertyChanged: ChildView.Reparent);

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: OnIsExpandedChanged);

        public static readonly BindableProperty StateProperty =
            BindableProperty.Create(nameof(State), typeof(ExpandState), typeof(Expander), ExpandState.Collapsed, BindingMode.OneWayToSource);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Expander));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Expander));

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>
        /// Expanding or Collapsing right after IsExpanded changes, Expanded or Collapsed once the
        /// main thread has run the change.
        /// </summary>
        public ExpandState State
        {
            get => (ExpandState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// What the platform calls when the user taps the header.
        /// </summary>
        public void TapHeader()
        {
            IsExpanded = !IsExpanded;
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Header != null)
                SetInheritedBindingContext(Header, BindingContext);
            if (Content != null)
                SetInheritedBindingContext(Content, BindingContext);
        }

        static void OnIsExpandedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var expander = (Expander)bindable;
            expander.State = (bool)newValue ? ExpandState.Expanding : ExpandState.Collapsing;
            // The toolkit's Expander animates the change and sets State to Expanded or Collapsed
            // when that animation ends. This stub animates nothing and sets State on the next
            // main-thread turn, from IsExpanded as it is at that moment.
            Device.BeginInvokeOnMainThread(() => expander.State = expander.IsExpanded ? ExpandState.Expanded : ExpandState.Collapsed);
        }
    }
}
