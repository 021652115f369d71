/*
 * When the page appears, waits half a second, then focuses the section entry and moves its cursor
 * past any existing text.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SectionPage : ContentPage
    {
        public SectionPage()
        {
            InitializeComponent();

        }



        protected override void OnAppearing()
        {
            base.OnAppearing();

            Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
            {
                this.sectionEntry.Focus();
                if (this.sectionEntry.Text != null)
                {
                    this.sectionEntry.CursorPosition = this.sectionEntry.Text.Length;
                }

                // Returning false stops the timer, so this runs once each time the page appears.
                return false;
            });
        }
    }
}
