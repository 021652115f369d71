namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// Settings of one taxi service; CarTypes[0] is the default car type.
    /// </summary>
    public class SettingsResponse : BaseResponse
    {
        public CarType[] CarTypes { get; set; }
        public PaymentServerObject[] PaymentServerObjects { get; set; }
        public ContactItem[] Contacts { get; set; }
        public GeoObject GeoObject { get; set; }
        public ParametersSetting Parameters { get; set; }
    }

    /// <summary>
    /// Local true: addresses come from the taxi backend's geo search, not the map service.
    /// </summary>
    public class GeoObject
    {
        public bool Local { get; set; }
    }

    public class ParametersSetting
    {
        public string[] ExcludedParameters { get; set; }
    }

    /// <summary>
    /// Type is "AssetPayments", "LiqPay" or "accumulative" (bonus account).
    /// </summary>
    public class PaymentServerObject
    {
        public string Type { get; set; }
        public PaymentsSetting PaymentsSetting { get; set; }
    }

    /// <summary>
    /// TransactionRequestURL for AssetPayments, Balance for the bonus account, the keys for LiqPay.
    /// </summary>
    public class PaymentsSetting
    {
        public string TransactionRequestURL { get; set; }
        public double Balance { get; set; }
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }
    }
}
