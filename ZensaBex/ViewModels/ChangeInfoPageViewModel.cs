/*
 * Edits one user field per page instance, chosen by the mode string passed to the constructor:
 * "name", "sex", "mail" or "template". The constructor sets a localized title and pre-fills the
 * matching field from App.User, and SaveAccountCommand writes it back through Helper.SaveUser and
 * pops the page, except that a template is handed to the comments view model instead of the user.
 * Any other mode shows an untitled page whose save does nothing.
 */
using ZensaBex.Models;
using Xamarin.CommunityToolkit.ObjectModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using ZensaBex.Helpers;

namespace ZensaBex.ViewModels
{
    public class ChangeInfoPageViewModel : BaseViewModel
    {
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value);
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty(ref name, value);
            }
        }
        
        private Gender selectedGender;
        public Gender SelectedGender
        {
            get
            {
                return selectedGender;
            }
            set
            {
                SetProperty(ref selectedGender, value);
            }
        }
        /// <summary>
        /// Fixed set of three choices offered in "sex" mode, in this order.
        /// </summary>
        private List<Gender> genders = new List<Gender>
        {
            Gender.Male,
            Gender.Female,
            Gender.Other
        };
        public List<Gender> Genders
        {
            get
            {
                return genders;
            }
            set
            {
                SetProperty(ref genders, value);
            }
        }
        private string email;
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                SetProperty(ref email, value);
            }
        }

        private string template;
        public string Template
        {
            get
            {
                return template;
            }
            set
            {
                SetProperty(ref template, value);
            }
        }

        #region Команды
        public ICommand SaveAccountCommand { get; }
        #endregion

        private string mode;
        private CommentsPageViewModel commentsVm;
        /// <summary>
        /// commentsVm is used only in "template" mode and must be non-null there, since SaveAccount
        /// calls its AddTemplateCommand.
        /// </summary>
        public ChangeInfoPageViewModel(string mode, CommentsPageViewModel commentsVm = null)
        {
            this.mode = mode;
            this.commentsVm = commentsVm;

            SaveAccountCommand = new AsyncCommand(() => SaveAccount());

            switch (mode)
            {
                case "name":
                    Title = LocalizationResourceManager.Current["Name"];
                    Name = App.User.Name;
                    break;
                case "sex":
                    Title = LocalizationResourceManager.Current["Sex"];
                    SelectedGender = App.User.Sex;
                    break;
                case "mail":
                    Title = LocalizationResourceManager.Current["Email"];
                    Email = App.User.Email;
                    break;
                // Template starts empty; nothing is pre-filled for a new template.
                case "template":
                    Title = LocalizationResourceManager.Current["AddTemplate"];
                    break;
                default: break;
            }
        }

        private async Task SaveAccount()
        {
            switch (mode)
            {
                case "name":
                    // An empty value leaves the page open and saves nothing; the name, mail and
                    // template cases share this rule, while "sex" always saves.
                    if (!string.IsNullOrEmpty(name))
                    {
                        App.User.Name = Name;
                        Helper.SaveUser(App.User);
                        ((MainPageViewModel)Shell.Current.BindingContext).UpdateNameLabels();
                        await Shell.Current.Navigation.PopAsync();
                    }
                    break;
                case "sex":
                    App.User.Sex = SelectedGender;
                    Helper.SaveUser(App.User);
                    await Shell.Current.Navigation.PopAsync();
                    break;
                case "mail":
                    if (!string.IsNullOrEmpty(Email))
                    {
                        App.User.Email = Email;
                        Helper.SaveUser(App.User);
                        await Shell.Current.Navigation.PopAsync();
                    }
                    break;
                case "template":
                    if (!string.IsNullOrEmpty(Template))
                    {
                        // The template is not stored on App.User; the comments view model's
                        // command takes it and owns adding it.
                        commentsVm.AddTemplateCommand.Execute(Template);
                        await Shell.Current.Navigation.PopAsync();
                    }
                    break;
                default: break;
            }
        }
    }
}
