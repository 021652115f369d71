/*
 * Shows the library's Android time prompt by building it against the topmost activity.
 */
using Acr.UserDialogs;
using System;

namespace ZensaBex.Droid
{
    internal class CustomUserDialogsImpl : UserDialogsImpl
    {
        public CustomUserDialogsImpl(Func<Android.App.Activity> getTopActivity) : base(getTopActivity)
        {
        }

        public override IDisposable TimePrompt(TimePromptConfig config)
        {

            // Read once so Show and the builder closure get the same activity.
            var currentActivity = TopActivityFunc();
            return this.Show(currentActivity, () => Acr.UserDialogs.Builders.TimePromptBuilder.Build(currentActivity, config));
        }
    }
}
