/*
 * Xamarin.Forms page whose constructor just builds its XAML-declared layout.
 */
using ZensaBex.ViewModels;
using Xamarin.Forms;

namespace ZensaBex.Views
{
    public partial class EnterIPPage : ContentPage
    {
        public EnterIPPage()
        {
            InitializeComponent();
        }
    }
}
