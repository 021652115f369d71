/*
 * Backs the order-parameters page, where the user switches optional order features on and off. The
 * constructor takes the OrderViewModel from the current shell's MainVM, so every toggle writes
 * straight into the order that is being built. FillParameters builds a fixed list of five
 * localized items and drops any types that the server settings exclude. It then marks as added
 * each item that the order already contains. Tapping an item flips both its IsAdded flag and its
 * membership in OrderVM.Parameters, which keeps the two in step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ZensaBex.Models;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class ParametersPageViewModel : BaseViewModel
    {
        public ParametersPageViewModel()
        {
            OrderVM = ((AppShell)Shell.Current).MainVM.OrderVM;
            
            FillParameters();
            
            GoBackCommand = new AsyncCommand(GoBack);
            ParametersListItemTappedCommand = new Command<ParameterItem>(ParametersListItemTapped);
        }

        #region props

        public OrderViewModel OrderVM { get; set; }

        /// <summary>
        /// A copy of the order's parameters taken when the page opens; later toggles change
        /// OrderVM.Parameters, not this set.
        /// </summary>
        public HashSet<string> TempParameters { get; set; }

        public List<ParameterItem> Parameters { get; set; }

        public ICommand GoBackCommand { get; }

        public ICommand ParametersListItemTappedCommand { get; }

        #endregion
        #region methods
        /// <summary>
        /// The order's set is the source of truth for the toggle: an item whose type is already
        /// present is removed and shown as not added, and any other item is added.
        /// </summary>
        void ParametersListItemTapped(ParameterItem item)
        {
            if (OrderVM.Parameters.Contains(item.Type))
            {
                item.IsAdded = false;
                OrderVM.Parameters.Remove(item.Type);
            }
            else
            {
                item.IsAdded = true;
                OrderVM.Parameters.Add(item.Type);
            }
        }

        async System.Threading.Tasks.Task GoBack()
        {
            await Shell.Current.Navigation.PopAsync();
        }

        void FillParameters()
        {
            TempParameters = new HashSet<string>(OrderVM.Parameters);
            
            Parameters = new List<ParameterItem>
            {
                new ParameterItem()
                {
                    Name = LocalizationResourceManager.Current["Animal"],
                    Type = "animal"
                },
                new ParameterItem()
                {
                    Name = LocalizationResourceManager.Current["Check"],
                    Type = "check"
                },
                new ParameterItem()
                {
                    Name = LocalizationResourceManager.Current["Courier"],
                    Type = "courier"
                },
                new ParameterItem()
                {
                    Name = LocalizationResourceManager.Current["Baggage"],
                    Type = "baggage"
                },
                new ParameterItem()
                {
                    Name = LocalizationResourceManager.Current["Conditioner"],
                    Type = "conditioner"
                }
            };

            // Each excluded type removes every item with that Type; a name that matches no item
            // changes nothing.
            if (Settings.SettingsResult.Parameters?.ExcludedParameters != null)
            {
                foreach (var paramName in Settings.SettingsResult.Parameters.ExcludedParameters)
                {
                    Parameters.RemoveAll(p => p.Type == paramName);
                }
            }

            // The check is needed because exclusions could remove all five items, and Last() would
            // throw on an empty list.
            if (Parameters.Count > 0)
            {
                Parameters.Last().SeparatorColor = Color.White;
            }
            
            foreach (var param in Parameters)
            {
                if (OrderVM.Parameters.Contains(param.Type))
                {
                    param.IsAdded = true;
                }
            }



        }
        #endregion
    }
}
