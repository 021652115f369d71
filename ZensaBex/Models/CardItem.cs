using Refit;
using System;

namespace ZensaBex.Models
{
    /// <summary>
    /// CreationDateTime is DateTime.MinValue if never set, and this type does not fix whether its
    /// Kind is local or UTC.
    /// </summary>
    public class CardItem
    {
        /// <summary>
        /// Имя карты
        /// </summary>
        public string CardName { get; set; }
        /// <summary>
        /// Маска карты
        /// </summary>
        public string CardMask { get; set; }
        /// <summary>
        /// Токен платежа
        /// </summary>
        public string PaymentToken { get; set; }
        /// <summary>
        /// Система сбора оплаты
        /// </summary>
        public string Provider { get; set; }
        /// <summary>
        /// Время создания
        /// </summary>
        public DateTime CreationDateTime { get; set; }
    }
}
