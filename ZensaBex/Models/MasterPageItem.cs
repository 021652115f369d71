/*
 * Describes one menu entry: a localized title, an icon and the Type it targets.
 */
using System;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;

namespace ZensaBex.Models
{
    public class MasterPageItem : ObservableObject
    {
        public LocalizedString Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }

        private bool _showCount;

        /// <summary>
        /// Notifies bound views when toggled, unlike the other properties, which raise no
        /// notification.
        /// </summary>
        public bool ShowCount
        {
            get => _showCount;
            set => SetProperty(ref _showCount, value);
        }
        
    }
}
