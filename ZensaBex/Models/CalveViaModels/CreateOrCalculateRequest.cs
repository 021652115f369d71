namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// Body of order.cgi; Mode is "CALCULATE" or "CREATE".
    /// </summary>
    public class CreateOrCalculateRequest
    {
        public string Mode { get; set; }
        public ClientData Data { get; set; }
    }

    public class ClientData
    {
        public int Section { get; set; }

        /// <summary>
        /// DateTime.ToString() in the app's culture, null for a ride now.
        /// </summary>
        public string PreliminaryDateTime { get; set; }
        public string Notes { get; set; }
        public string ClientName { get; set; }
        public string[] Parameters { get; set; }
        public string Phone { get; set; }
        public Point[] Points { get; set; }
        public double AddCost { get; set; }
        public CarType CarType { get; set; }

        /// <summary>
        /// Null means cash.
        /// </summary>
        public PaymentObject Payment { get; set; }
        public bool? UseBonus { get; set; }
    }

    /// <summary>
    /// Cost for CALCULATE; Id, FindCarDelay and CarTimeout (seconds) for CREATE. ErrorCode -301 or
    /// -302 means the card token was refused.
    /// </summary>
    public class CreateOrCalculateResponse : BaseResponse
    {
        public int Id { get; set; }
        public double Cost { get; set; }
        public int FindCarDelay { get; set; }
        public int CarTimeout { get; set; }
    }
}
