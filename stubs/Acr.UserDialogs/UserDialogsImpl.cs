// Stand-in for Acr.UserDialogs' Android implementation, written for this project: its dialogs are
// the phone's Android dialogs (stubs/Android) and show on its text screen.
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs.Builders;
using Android.App;
using Android.Widget;

namespace Acr.UserDialogs
{
    public class UserDialogsImpl : AbstractUserDialogs
    {
        private Dialog loading;

        public UserDialogsImpl(Func<Activity> getTopActivity)
        {
            TopActivityFunc = getTopActivity;
        }

        protected internal Func<Activity> TopActivityFunc { get; set; }

        /// <summary>
        /// The maskType argument is ignored here, and the title becomes the message of a plain
        /// ProgressDialog; the library's Android ShowLoading passes both on to its own progress
        /// overlay.
        /// </summary>
        public override void ShowLoading(string title = null, MaskType? maskType = null)
        {
            var activity = TopActivityFunc();
            activity.RunOnUiThread(() =>
            {
                loading?.Dismiss();
                loading = ProgressDialog.Show(activity, null, title);
            });
        }

        public override void HideLoading()
        {
            TopActivityFunc().RunOnUiThread(() =>
            {
                loading?.Dismiss();
                loading = null;
            });
        }

        public override IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            var activity = TopActivityFunc();
            var toast = Android.Widget.Toast.MakeText(activity, title, dismissTimer > TimeSpan.FromSeconds(2) ? ToastLength.Long : ToastLength.Short);
            activity.RunOnUiThread(toast.Show);
            return new Disposable(() => activity.RunOnUiThread(toast.Cancel));
        }

        public override Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            var result = new TaskCompletionSource<bool>();
            Ask(message, title, okText ?? "Ok", null, result, cancelToken);
            return result.Task;
        }

        public override Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var result = new TaskCompletionSource<bool>();
            Ask(message, title, okText ?? "Ok", cancelText ?? "Cancel", result, cancelToken);
            return result.Task;
        }

        public override IDisposable TimePrompt(TimePromptConfig config)
        {
            var activity = TopActivityFunc();
            return Show(activity, () => TimePromptBuilder.Build(activity, config));
        }

        public override IDisposable DatePrompt(DatePromptConfig config)
        {
            var activity = TopActivityFunc();
            return Show(activity, () => DatePromptBuilder.Build(activity, config));
        }

        protected virtual IDisposable Show(Activity activity, Func<Dialog> dialogBuilder)
        {
            Dialog dialog = null;
            activity.RunOnUiThread(() =>
            {
                dialog = dialogBuilder();
                dialog.Show();
            });
            return new Disposable(() => activity.RunOnUiThread(() => dialog?.Dismiss()));
        }

        private void Ask(string message, string title, string okText, string cancelText, TaskCompletionSource<bool> result, CancellationToken? cancelToken)
        {
            var activity = TopActivityFunc();
            var disposable = Show(activity, () =>
            {
                var builder = new AlertDialog.Builder(activity).SetTitle(title).SetMessage(message).SetPositiveButton(okText, (s, e) => result.TrySetResult(true));
                if (cancelText != null)
                {
                    builder.SetNegativeButton(cancelText, (s, e) => result.TrySetResult(false));
                }
                var dialog = builder.Create();
                dialog.CancelEvent += (s, e) => result.TrySetResult(false);
                return dialog;
            });
            Cancellable(disposable, cancelToken, () => result.TrySetCanceled());
        }

        private sealed class Disposable : IDisposable
        {
            private readonly Action action;

            public Disposable(Action action)
            {
                this.action = action;
            }

            public void Dispose()
            {
                action();
            }
        }
    }
}

namespace Acr.UserDialogs.Builders
{
    public static class TimePromptBuilder
    {
        /// <summary>An Android time picker; on the phone it is answered by typing "time HH:mm" and tapping OK.</summary>
        public static Dialog Build(Activity activity, TimePromptConfig config)
        {
            var time = config.SelectedTime ?? DateTime.Now.TimeOfDay;
            var dialog = new TimePickerDialog(activity, (s, e) => config.OnAction?.Invoke(new TimePromptResult(true, new TimeSpan(e.HourOfDay, e.Minute, 0))), time.Hours, time.Minutes, config.Use24HourClock ?? true);
            dialog.SetTitle(config.Title);
            dialog.SetButton(DialogButtonType.Positive, config.OkText, null);
            dialog.SetButton(DialogButtonType.Negative, config.CancelText, (s, e) => config.OnAction?.Invoke(new TimePromptResult(false, time)));
            dialog.SetCancelable(config.IsCancellable);
            dialog.CancelEvent += (s, e) => config.OnAction?.Invoke(new TimePromptResult(false, time));
            return dialog;
        }
    }

    public static class DatePromptBuilder
    {
        /// <summary>An Android date picker; on the phone it is answered by typing "date dd.MM.yyyy" and tapping OK.</summary>
        public static Dialog Build(Activity activity, DatePromptConfig config)
        {
            var date = config.SelectedDate ?? DateTime.Today;
            var dialog = new DatePickerDialog(activity, (s, e) => config.OnAction?.Invoke(new DatePromptResult(true, e.Date)), date.Year, date.Month - 1, date.Day);
            if (config.MinimumDate != null)
            {
                dialog.DatePicker.MinDate = new DateTimeOffset(config.MinimumDate.Value.Date).ToUnixTimeMilliseconds();
            }
            if (config.MaximumDate != null)
            {
                dialog.DatePicker.MaxDate = new DateTimeOffset(config.MaximumDate.Value.Date).ToUnixTimeMilliseconds();
            }
            dialog.SetTitle(config.Title);
            dialog.SetButton(DialogButtonType.Positive, config.OkText, null);
            dialog.SetButton(DialogButtonType.Negative, config.CancelText, (s, e) => config.OnAction?.Invoke(new DatePromptResult(false, date)));
            dialog.SetCancelable(config.IsCancellable);
            dialog.CancelEvent += (s, e) => config.OnAction?.Invoke(new DatePromptResult(false, date));
            return dialog;
        }
    }
}
