/*
 * Shared base for view models, giving property-change support through ObservableObject.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Xamarin.CommunityToolkit.ObjectModel;

namespace ZensaBex.ViewModels
{
    public abstract class BaseViewModel : ObservableObject
    {
    }
}
