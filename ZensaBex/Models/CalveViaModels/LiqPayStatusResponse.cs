using System.Text.Json.Serialization;

namespace ZensaBex.Models.CalveViaModels
{
    /// <summary>
    /// LiqPay's answer to action "status"; Status "success" or "wait_accept" with a CardToken
    /// means the card was saved.
    /// </summary>
    public class LiqPayStatusResponse
    {
        public string Status { get; set; }
        public string CardToken { get; set; }

        [JsonPropertyName("sender_card_mask2")]
        public string CardMask { get; set; }
    }
}
