/*
 * Exposes the contact entries from the loaded settings as a list for binding; Contacts stays null
 * when the settings carry none.
 */
using ZensaBex.Models;
using System.Collections.Generic;
using System.Linq;

namespace ZensaBex.ViewModels
{
    public class ContactsPageViewModel : BaseViewModel
    {
        public List<ContactItem> Contacts { get; set; }

        public ContactsPageViewModel()
        {
            if (Settings.SettingsResult.Contacts != null)
                Contacts = Settings.SettingsResult.Contacts.ToList();
        }
    }
}
