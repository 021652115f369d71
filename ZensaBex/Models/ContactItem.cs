namespace ZensaBex.Models
{
    /// <summary>
    /// A dispatcher phone from the settings; Number has no leading "+".
    /// </summary>
    public class ContactItem
    {
        public string Icon { get; set; }
        public string Number { get; set; }
    }
}
