namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// AssetPayments request values: PaymentUrl from the settings' TransactionRequestURL, Email
    /// made from the rider's phone.
    /// </summary>
    public static class PaymentSettings
    {
        public static string PaymentUrl;
        public static string Email;
    }
}
