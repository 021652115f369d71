/*
 * Edits the optional scheduled time of the current order, found through the shell's
 * MainVM.OrderVM. The constructor loads an existing PreliminaryDateTime string or defaults to now,
 * and the pickers update Date and Time separately. Saving joins the two, accepts only a future
 * moment, stores it as a string, adds the "preliminary" parameter and asks MainVM to recalculate.
 * Clearing undoes those three steps and goes back.
 */
using Acr.UserDialogs;
using ZensaBex.Views;
using System;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class PreliminaryPageViewModel : BaseViewModel
    {
        public OrderViewModel OrderVM { get; set; }
        public MainPageViewModel MainVM { get; set; }

        private DateTime _date;
        public DateTime Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }
        private TimeSpan _time;
        public TimeSpan Time
        {
            get => _time;
            set => SetProperty(ref _time, value);
        }
        private bool _timeIsSelected;
        public bool TimeIsSelected
        {
            get => _timeIsSelected;
            set => SetProperty(ref _timeIsSelected, value);
        }

        public ICommand SavePreliminaryTimeCommand { get; }
        public ICommand ChangeTimeCommand { get; }
        public ICommand ChangeDateCommand { get; }
        public ICommand ClearPreliminaryTimeCommand { get; }

        public PreliminaryPageViewModel()
        {
            MainVM = ((AppShell)Shell.Current).MainVM;
            OrderVM = MainVM.OrderVM;
            
            if (OrderVM.PreliminaryDateTime != null)
            {
                // Parsed with the current culture, the same culture used by dateTime.ToString()
                // when saving. An existing value counts as an already chosen time.
                var parsedDateTime = DateTime.Parse(OrderVM.PreliminaryDateTime);
                Date = parsedDateTime;
                Time = parsedDateTime.TimeOfDay;
                TimeIsSelected = true;
            }
            else
            {
                // TimeIsSelected stays false until the user picks a time.
                Date = DateTime.Now;
                Time = DateTime.Now.TimeOfDay;
            }

            SavePreliminaryTimeCommand = new Command<bool>(async (isActive) =>
            {
                if (isActive)
                {
                    try
                    {
                        // Date.Date drops any time part. For example, a Date at any hour plus a
                        // Time of 14:30 gives 14:30 on that day.
                        var dateTime = Date.Date.Add(Time);
                        // A moment that is not after now throws into the catch below, which shows
                        // the CheckDate toast. Any other failure in this block ends in the same
                        // toast, and the page stays open.
                        if (dateTime > DateTime.Now)
                        {
                            OrderVM.PreliminaryDateTime = dateTime.ToString();
                            // The parameter tells the recalculation that the order is scheduled;
                            // ClearPreliminaryTimeCommand removes it again.
                            OrderVM.Parameters.Add("preliminary");
                            MainVM.RecalculateWithParamsCommand.Execute(true);

                            await Shell.Current.Navigation.PopAsync();
                        }
                        else
                            throw new Exception();
                    }
                    catch
                    {
                        UserDialogs.Instance.Toast(LocalizationResourceManager.Current["CheckDate"]);
                    }
                }
            });

            ChangeTimeCommand = new Command(async () =>
            {
                var timeResult = await UserDialogs.Instance.TimePromptAsync(new TimePromptConfig
                {
                    Title = LocalizationResourceManager.Current["ChooseTime"],
                    CancelText = LocalizationResourceManager.Current["Back"],
                    OkText = LocalizationResourceManager.Current["Choose"],
                    iOSPickerStyle = iOSPickerStyle.Compact,
                });

                if (timeResult.Ok)
                {
                    // Only the time picker sets TimeIsSelected; choosing a date leaves it
                    // unchanged.
                    Time = timeResult.SelectedTime;
                    TimeIsSelected = true;
                }
            });

            ChangeDateCommand = new Command(async () =>
            {
                // MinimumDate blocks past days, but today with an earlier time can still be
                // chosen; the save check rejects that.
                var dateResult = await UserDialogs.Instance.DatePromptAsync(new DatePromptConfig
                {
                    MinimumDate = DateTime.Now,
                    Title = LocalizationResourceManager.Current["ChooseDate"],
                    CancelText = LocalizationResourceManager.Current["Back"],
                    OkText = LocalizationResourceManager.Current["Choose"],
                    iOSPickerStyle = iOSPickerStyle.Compact
                });

                if (dateResult.Ok)
                {
                    Date = dateResult.SelectedDate;
                }
            });

            ClearPreliminaryTimeCommand = new Command(async () =>
            {
                OrderVM.PreliminaryDateTime = null;
                OrderVM.Parameters.Remove("preliminary");
                MainVM.RecalculateWithParamsCommand.Execute(true);
                await Shell.Current.Navigation.PopAsync();
            });
        }
    }
}
