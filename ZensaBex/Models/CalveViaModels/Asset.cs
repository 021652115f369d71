using System;

namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// AssetPayments card provider: the created transaction with its form, and the transaction's
    /// card once paid.
    /// </summary>
    public static class Asset
    {
        public class StatusCard
        {
            public Guid? PaymentToken { get; set; }
            public string CardMask { get; set; }
        }

        public class PaymentResponse
        {
            public string TransactionId { get; set; }
            public string HtmlIframeForm { get; set; }
        }

        /// <summary>
        /// Card is null until the transaction is paid.
        /// </summary>
        public class TransactionInfo
        {
            public StatusCard Card { get; set; }
        }
    }
}
