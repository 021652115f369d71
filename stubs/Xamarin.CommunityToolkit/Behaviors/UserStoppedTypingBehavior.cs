// Stand-in for Xamarin.CommunityToolkit's UserStoppedTypingBehavior, written for this project.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    /// <summary>
    /// Runs Command with the entry's text once the user has stopped typing for a second. Its
    /// BindingContext is the entry's, so {Binding ...} reaches the page's view model.
    /// </summary>
    public class UserStoppedTypingBehavior : Behavior<InputView>
    {
        const int StoppingTime = 1000;

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior));

        // Counts text changes; a pending timer fires the command only if no change came after it.
        int typingCount;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(InputView view)
        {
            base.OnAttachedTo(view);
            BindingContext = view.BindingContext;
            view.BindingContextChanged += OnViewBindingContextChanged;
            view.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView view)
        {
            view.BindingContextChanged -= OnViewBindingContextChanged;
            view.TextChanged -= OnTextChanged;
            BindingContext = null;
            base.OnDetachingFrom(view);
        }

        void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var view = (InputView)sender;
            int count = ++typingCount;
            Device.StartTimer(TimeSpan.FromMilliseconds(StoppingTime), () =>
            {
                if (count == typingCount && Command?.CanExecute(view.Text) == true)
                    Command.Execute(view.Text);
                return false;
            });
        }
    }
}
