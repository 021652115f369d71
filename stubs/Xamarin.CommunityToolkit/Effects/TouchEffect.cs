// Stand-in for Xamarin.CommunityToolkit's TouchEffect, written for this project: the attached
// properties the app sets. The platform runs Command(CommandParameter) when the view is tapped.
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    /// <summary>
    /// Setting these attached properties here only stores their values; in
    /// Xamarin.CommunityToolkit, setting them also adds the touch effect to the view.
    /// </summary>
    public static class TouchEffect
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);

        public static readonly BindableProperty NativeAnimationProperty =
            BindableProperty.CreateAttached("NativeAnimation", typeof(bool), typeof(TouchEffect), false);

        public static readonly BindableProperty DisallowTouchThresholdProperty =
            BindableProperty.CreateAttached("DisallowTouchThreshold", typeof(int), typeof(TouchEffect), 0);

        public static ICommand GetCommand(BindableObject bindable) => (ICommand)bindable.GetValue(CommandProperty);

        public static void SetCommand(BindableObject bindable, ICommand value) => bindable.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject bindable) => bindable.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(BindableObject bindable, object value) => bindable.SetValue(CommandParameterProperty, value);

        public static bool GetNativeAnimation(BindableObject bindable) => (bool)bindable.GetValue(NativeAnimationProperty);

        public static void SetNativeAnimation(BindableObject bindable, bool value) => bindable.SetValue(NativeAnimationProperty, value);

        public static int GetDisallowTouchThreshold(BindableObject bindable) => (int)bindable.GetValue(DisallowTouchThresholdProperty);

        public static void SetDisallowTouchThreshold(BindableObject bindable, int value) => bindable.SetValue(DisallowTouchThresholdProperty, value);
    }
}
