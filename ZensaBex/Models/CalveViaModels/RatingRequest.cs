namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// A rating, or with IsReason the cancel reason in RatingComment.
    /// </summary>
    public class RatingRequest
    {
        public int Id { get; set; }
        public int Rating { get; set; }
        public string RatingComment { get; set; }
        public bool IsReason { get; set; }
    }
}
