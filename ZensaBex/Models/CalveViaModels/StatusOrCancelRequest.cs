namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// Also a body of order.cgi; Mode is "STATUS" or "CLOSE".
    /// </summary>
    public class StatusOrCancelRequest
    {
        public string Mode { get; set; }
        public StatusData Data { get; set; }
    }

    public class StatusData
    {
        public int Id { get; set; }
    }

    public class StatusOrCancelResponse : BaseResponse
    {
        public HistoryItem Data { get; set; }
    }
}
