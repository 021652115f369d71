/*
 * Holds two plain strings, Mode and Text, with no defaults or validation.
 */
namespace ZensaBex.Models
{
    public class AddFavoriteItem
    {
        public string Mode { get; set; }
        public string Text { get; set; }
    }
}
