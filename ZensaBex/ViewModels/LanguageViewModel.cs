/*
 * Builds a fixed list of five selectable languages, each with a display title, icon file and short
 * id, and marks the entry whose id matches the saved "language" preference. The list is built
 * once, in the constructor.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using ZensaBex.Models;

namespace ZensaBex.ViewModels
{
    public class LanguageViewModel : BaseViewModel
    {
        /// <summary>
        /// Replaced with a fresh list on each construction.
        /// </summary>
        public List<LanguageItem> LanguageList { get; set; }

        public LanguageViewModel()
        {
            SetCurrentLanguage();
        }
       
        private void SetCurrentLanguage()
        {
            LanguageList = new List<LanguageItem>
            {
                new LanguageItem
                {
                    Title = "Українська",
                    Icon = "ukr_lang.png",
                    Id = "uk",
                },
                new LanguageItem
                {
                    Title = "Русский",
                    Icon = "rus_lang.png",
                    Id = "ru",
                },
                new LanguageItem
                {
                    Title = "English",
                    Icon = "en_lang.png",
                    Id = "en"
                },
                new LanguageItem
                {
                    Title = "Azərbaycan",
                    Icon = "az_lang.png",
                    Id = "az",
                },
                new LanguageItem
                {
                    Title = "Беларускі",
                    Icon = "by_lang.png",
                    Id = "by"
                }
            };

            // With no saved value, "en" is used, so English gets flagged.
            var language = Preferences.Get("language", "en");

            foreach (var item in LanguageList)
            {
                // Exact, case-sensitive match. A saved value matching no id, such as "de", leaves
                // every item unflagged. The return stops at the first match.
                if (item.Id == language)
                {
                    item.IsCurrentLanguage = true;
                    return;
                }
            }
        }
    }
}
