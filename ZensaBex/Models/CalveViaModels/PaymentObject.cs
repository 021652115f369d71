using ZensaBex.Helpers;

namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// The card an order is paid with; Provider is "AssetPayments" or "LiqPay", Number the card
    /// mask.
    /// </summary>
    public class PaymentObject
    {
        public string Provider { get; set; }
        public string Number { get; set; }
        public PaymentData Data { get; set; }
        public string CardIcon => Helper.ReturnBrand(Number, true) + ".png";
        public string ShortCardName => Helper.ReturnBrand(Number, false) + " xxxx " + Number.Substring(Number.Length - 4);
    }

    public class PaymentData
    {
        public Asset.StatusCard CardInfo { get; set; }
        public string LiqPayCardToken { get; set; }
    }
}
