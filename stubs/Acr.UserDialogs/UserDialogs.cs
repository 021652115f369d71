// Stand-in for Acr.UserDialogs' shared API, written for this project from the app's calls.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        private static IUserDialogs instance;

        public static IUserDialogs Instance
        {
            get => instance ?? throw new ArgumentException("UserDialogs.Instance is not set: the platform must set it at start.");
            set => instance = value;
        }
    }

    public enum MaskType
    {
        None,
        Clear,
        Black,
        Gradient
    }

    public enum iOSPickerStyle
    {
        Auto,
        Inline,
        Wheels,
        Compact
    }

    /// <summary>
    /// Only nine members are declared here; the library's IUserDialogs also has ActionSheet,
    /// Prompt, Login and Progress dialogs and overloads that take config objects, such as
    /// Toast(ToastConfig), none of which exist here.
    /// </summary>
    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();

        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        IDisposable TimePrompt(TimePromptConfig config);

        IDisposable DatePrompt(DatePromptConfig config);

        Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null);

        Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null);
    }

    public class TimePromptConfig
    {
        public string Title { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        public bool IsCancellable { get; set; } = true;

        public TimeSpan? SelectedTime { get; set; }

        public bool? Use24HourClock { get; set; }

        public iOSPickerStyle? iOSPickerStyle { get; set; }

        public Action<TimePromptResult> OnAction { get; set; }
    }

    public class DatePromptConfig
    {
        public string Title { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        public bool IsCancellable { get; set; } = true;

        public DateTime? SelectedDate { get; set; }

        public DateTime? MinimumDate { get; set; }

        public DateTime? MaximumDate { get; set; }

        public iOSPickerStyle? iOSPickerStyle { get; set; }

        public Action<DatePromptResult> OnAction { get; set; }
    }

    public class TimePromptResult
    {
        public TimePromptResult(bool ok, TimeSpan selectedTime)
        {
            Ok = ok;
            SelectedTime = selectedTime;
        }

        public bool Ok { get; }

        public TimeSpan SelectedTime { get; }
    }

    public class DatePromptResult
    {
        public DatePromptResult(bool ok, DateTime selectedDate)
        {
            Ok = ok;
            SelectedDate = selectedDate;
        }

        public bool Ok { get; }

        public DateTime SelectedDate { get; }
    }

    /// <summary>The async prompts wrap the platform's sync ones through the config's OnAction.</summary>
    public abstract class AbstractUserDialogs : IUserDialogs
    {
        public abstract void ShowLoading(string title = null, MaskType? maskType = null);

        public abstract void HideLoading();

        public abstract IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        public abstract Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        public abstract Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        public abstract IDisposable TimePrompt(TimePromptConfig config);

        public abstract IDisposable DatePrompt(DatePromptConfig config);

        public Task<TimePromptResult> TimePromptAsync(TimePromptConfig config, CancellationToken? cancelToken = null)
        {
            if (config.OnAction != null)
            {
                throw new ArgumentException("OnAction should not be set with the async version.");
            }
            var result = new TaskCompletionSource<TimePromptResult>();
            config.OnAction = r => result.TrySetResult(r);
            Cancellable(TimePrompt(config), cancelToken, () => result.TrySetCanceled());
            return result.Task;
        }

        public Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null)
        {
            if (config.OnAction != null)
            {
                throw new ArgumentException("OnAction should not be set with the async version.");
            }
            var result = new TaskCompletionSource<DatePromptResult>();
            config.OnAction = r => result.TrySetResult(r);
            Cancellable(DatePrompt(config), cancelToken, () => result.TrySetCanceled());
            return result.Task;
        }

        protected static void Cancellable(IDisposable dialog, CancellationToken? cancelToken, Action cancelled)
        {
            cancelToken?.Register(() =>
            {
                dialog.Dispose();
                cancelled();
            });
        }
    }
}
