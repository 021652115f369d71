/*
 * Opens the phone dialer for a tapped contact in the page's list, dialing its number with a "+"
 * prefix, and writes any failure to the console.
 */
using System;
using ZensaBex.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZensaBex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactsPage : ContentPage
    {
        public ContactsPage()
        {
            InitializeComponent();
        }

        private void ContactTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var c = e.Item as ContactItem;
                // A number of 4912345 is dialed as +4912345, so Number is expected without a
                // leading plus sign.
                PhoneDialer.Open($"+{c!.Number}");
            }
            catch (Exception ex)
            {
                // Exceptions are caught here, so a failure only writes a console line and the page
                // shows nothing to the user.
                Console.WriteLine($"Exception while opening dialer: {ex.Message}");
            }
        }
    }
}
