using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZensaBex.Models
{
    /// <summary>
    /// The signed-in rider, kept by Helper as JSON in Preferences. HashCode is Base64 of
    /// "phone:password"; the lists are never null.
    /// </summary>
    public class User
    {
        public int Id { get; set; }
        public string Phone { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string HashCode { get; set; }
        public string Authorization => "Basic " + HashCode;
        public City CityInfo { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// "dd.MM.yyyy".
        /// </summary>
        public string BirthDate { get; set; }
        public Gender Sex { get; set; }
        public ObservableCollection<FavoriteItem> LocalFavorites { get; set; } = new ObservableCollection<FavoriteItem>();
        public List<CardItem> SavedCards { get; set; } = new List<CardItem>();
        public List<string> Comments { get; set; } = new List<string>();
    }
}
