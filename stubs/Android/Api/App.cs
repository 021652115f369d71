// Stand-in for Android.App (Activity, dialogs, the Activity attribute), written for this project
// from what the Droid head and the other stand-ins call. Dialogs show on the phone's text screen.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Emulator;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public bool MainLauncher { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    public class Application : Context
    {
        /// <summary>The application's context: the app itself, not one of its activities.</summary>
        public static Context Context => DeviceState.Current.Application;
    }

    public class Activity : Context
    {
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>Runs the action on the main thread: now if called there, else queued.</summary>
        public void RunOnUiThread(Action action)
        {
            var loop = DeviceState.Current.Loop;
            if (loop.IsMainThread)
            {
                action();
            }
            else
            {
                loop.Post(_ => action(), null);
            }
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            DeviceState.Current.RequestPermissions(this, permissions, requestCode);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            DeviceState.Current.StartActivity(intent, this, requestCode);
        }

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                DeviceState.Current.Finished(this);
            }
        }

        /// <summary>
        /// Only this activity finishes here; Android's FinishAffinity also finishes every activity
        /// below it in the task that shares its affinity.
        /// </summary>
        public void FinishAffinity()
        {
            Finish();
        }

        internal void Create(Bundle bundle)
        {
            OnCreate(bundle);
        }

        internal void Start()
        {
            OnStart();
            OnResume();
        }

        internal void Pause()
        {
            OnPause();
        }

        internal void Resume()
        {
            OnResume();
        }

        internal void ActivityResult(int requestCode, Result resultCode)
        {
            // OnActivityResult always gets a null Intent here, whereas Android passes the Intent
            // that the started activity set as its result.
            OnActivityResult(requestCode, resultCode, null);
        }
    }

    public class Dialog
    {
        private bool cancelable = true;

        public Dialog(Context context)
        {
            Context = context;
        }

        public event EventHandler CancelEvent;

        public event EventHandler DismissEvent;

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        internal string Title { get; private set; }

        public virtual void SetTitle(string title)
        {
            Title = title;
        }

        public void SetCancelable(bool flag)
        {
            cancelable = flag;
        }

        public virtual void Show()
        {
            if (!IsShowing)
            {
                IsShowing = true;
                DeviceState.Current.Dialogs.Add(this);
            }
        }

        public virtual void Dismiss()
        {
            if (IsShowing)
            {
                IsShowing = false;
                DeviceState.Current.Dialogs.Remove(this);
                DismissEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual void Cancel()
        {
            // Each call raises CancelEvent again; Android's Dialog sends its cancel callback only
            // once until the dialog is shown again.
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        /// <summary>The phone's back key: cancels the dialog if it may be cancelled.</summary>
        internal void Back()
        {
            if (cancelable)
            {
                Cancel();
            }
        }

        internal virtual bool Modal => true;

        /// <summary>What the device screen shows of the dialog; the last line holds its buttons.</summary>
        internal virtual void Describe(List<string> lines)
        {
            lines.Add("dialog" + (string.IsNullOrEmpty(Title) ? string.Empty : ": " + Title));
        }

        internal virtual bool Tap(string text)
        {
            return false;
        }

        internal virtual bool Type(string field, string value)
        {
            return false;
        }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class AlertDialog : Dialog
    {
        private readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttons = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();
        private string[] items;
        private EventHandler<DialogClickEventArgs> itemHandler;

        public AlertDialog(Context context) : base(context)
        {
        }

        internal string Message { get; private set; }

        public void SetMessage(string message)
        {
            Message = message;
        }

        public void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[whichButton] = (text, handler);
        }

        internal void SetItems(string[] texts, EventHandler<DialogClickEventArgs> handler)
        {
            items = texts;
            itemHandler = handler;
        }

        internal override void Describe(List<string> lines)
        {
            base.Describe(lines);
            if (!string.IsNullOrEmpty(Message))
            {
                lines.Add("  " + Message);
            }
            DescribeFields(lines);
            for (int i = 0; items != null && i < items.Length; i++)
            {
                lines.Add("  [" + items[i] + "]");
            }
            var row = new List<string>();
            foreach (var type in new[] { DialogButtonType.Negative, DialogButtonType.Neutral, DialogButtonType.Positive })
            {
                if (buttons.TryGetValue(type, out var button) && !string.IsNullOrEmpty(button.Text))
                {
                    row.Add("[" + button.Text + "]");
                }
            }
            if (row.Count > 0)
            {
                lines.Add("  " + string.Join(" ", row));
            }
        }

        internal virtual void DescribeFields(List<string> lines)
        {
        }

        internal override bool Tap(string text)
        {
            for (int i = 0; items != null && i < items.Length; i++)
            {
                if (Screen.Matches(items[i], text))
                {
                    itemHandler?.Invoke(this, new DialogClickEventArgs(i));
                    Dismiss();
                    return true;
                }
            }
            foreach (var pair in buttons)
            {
                if (Screen.Matches(pair.Value.Text, text))
                {
                    Clicked(pair.Key);
                    pair.Value.Handler?.Invoke(this, new DialogClickEventArgs((int)pair.Key));
                    Dismiss();
                    return true;
                }
            }
            return false;
        }

        internal virtual void Clicked(DialogButtonType which)
        {
        }

        public class Builder
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                dialog.SetTitle(title);
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.SetMessage(message);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetButton(DialogButtonType.Positive, text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetButton(DialogButtonType.Negative, text, handler);
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetItems(items, handler);
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.SetCancelable(cancelable);
                return this;
            }

            public AlertDialog Create()
            {
                // Every Create and Show returns the one dialog made in the builder's constructor,
                // so later builder calls change a dialog already handed out; Android's Builder
                // makes a new AlertDialog on each Create.
                return dialog;
            }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>On the phone: a time picker answered by typing "time HH:mm" and tapping the positive button.</summary>
    public class TimePickerDialog : AlertDialog
    {
        private readonly EventHandler<TimeSetEventArgs> callBack;
        private int hour;
        private int minute;

        /// <summary>
        /// is24HourView is ignored here: the time is always described and typed as 24-hour HH:mm,
        /// whereas Android's picker shows AM/PM when it is false.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            this.callBack = callBack;
            UpdateTime(hourOfDay, minute);
            SetButton(DialogButtonType.Negative, "Cancel", null);
            SetButton(DialogButtonType.Positive, "OK", null);
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            hour = hourOfDay;
            minute = minuteOfHour;
        }

        internal override void DescribeFields(List<string> lines)
        {
            lines.Add($"  time = {hour:00}:{minute:00}");
        }

        internal override bool Type(string field, string value)
        {
            if (field == "time" && TimeSpan.TryParse(value, out var time))
            {
                UpdateTime(time.Hours, time.Minutes);
                return true;
            }
            return false;
        }

        internal override void Clicked(DialogButtonType which)
        {
            if (which == DialogButtonType.Positive)
            {
                callBack?.Invoke(this, new TimeSetEventArgs(hour, minute));
            }
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }

            public int Minute { get; }
        }
    }

    /// <summary>On the phone: a date picker answered by typing "date dd.MM.yyyy" and tapping the positive button.</summary>
    public class DatePickerDialog : AlertDialog
    {
        private readonly EventHandler<DateSetEventArgs> callBack;
        private DateTime date;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack;
            date = new DateTime(year, monthOfYear + 1, dayOfMonth);
            SetButton(DialogButtonType.Negative, "Cancel", null);
            SetButton(DialogButtonType.Positive, "OK", null);
        }

        public Android.Widget.DatePicker DatePicker { get; } = new Android.Widget.DatePicker();

        internal override void DescribeFields(List<string> lines)
        {
            lines.Add("  date = " + date.ToString("dd.MM.yyyy"));
        }

        internal override bool Type(string field, string value)
        {
            if (field == "date" && DateTime.TryParseExact(value, new[] { "dd.MM.yyyy", "yyyy-MM-dd" }, null, System.Globalization.DateTimeStyles.None, out var typed))
            {
                // The picker keeps the date within its bounds, as Android's does.
                date = DatePicker.Clamp(typed);
                return true;
            }
            return false;
        }

        internal override void Clicked(DialogButtonType which)
        {
            if (which == DialogButtonType.Positive)
            {
                callBack?.Invoke(this, new DateSetEventArgs(date.Year, date.Month - 1, date.Day));
            }
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            public int MonthOfYear { get; }

            public int DayOfMonth { get; }

            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    /// <summary>On the phone: the loading text, shown below the screen; it does not take taps.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        internal override bool Modal => false;

        internal override void Describe(List<string> lines)
        {
            // The title given to Show is stored but never described here; Android shows it above
            // the message.
            lines.Add("loading: " + Message);
        }

        public static ProgressDialog Show(Context context, string title, string message)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }
    }
}

namespace Android.Widget
{
    public class DatePicker
    {
        /// <summary>Milliseconds since 1970-01-01 UTC, as on Android; 0 = no bound.</summary>
        public long MinDate { get; set; }

        /// <summary>
        /// Android's picker starts with bounds of 1900 and 2100 rather than none, and here a bound
        /// of exactly the epoch cannot be set, because 0 reads as unbounded.
        /// </summary>
        public long MaxDate { get; set; }

        internal DateTime Clamp(DateTime date)
        {
            if (MinDate != 0 && date < DateTimeOffset.FromUnixTimeMilliseconds(MinDate).LocalDateTime.Date)
            {
                date = DateTimeOffset.FromUnixTimeMilliseconds(MinDate).LocalDateTime.Date;
            }
            if (MaxDate != 0 && date > DateTimeOffset.FromUnixTimeMilliseconds(MaxDate).LocalDateTime.Date)
            {
                date = DateTimeOffset.FromUnixTimeMilliseconds(MaxDate).LocalDateTime.Date;
            }
            return date;
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast
    {
        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        internal string Text { get; }

        internal ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        public void Show()
        {
            DeviceState.Current.ShowToast(this);
        }

        public void Cancel()
        {
            DeviceState.Current.Toasts.RemoveAll(t => t.Toast == this);
        }
    }
}
