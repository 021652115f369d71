/*
 * Holds the tracked order's id, car timeout, status and two Sent flags, and builds status or
 * cancel requests for that id.
 */
using ZensaBex.Models;
using ZensaBex.Models.CalveViaModels;
using System;
using Xamarin.Forms;

namespace ZensaBex.ViewModels
{
    public class OrderStatusViewModel : BaseViewModel
    {
        public int Id { get; set; }

        public DateTime CarTimeout { get; set; }

        public OrderStatus OrderStatus {get; set;}

        public bool SentCarArrived;
        public bool SentWithPassengers;

        //Helper method to create StatusOrCancel request
        public StatusOrCancelRequest CreateRequest(string mode)
        {
            // Wraps the current Id with the given mode, for example CLOSE when cancelling.
            return new StatusOrCancelRequest()
            {
                Data = new StatusData()
                {
                    Id = Id
                },
                Mode = mode
            };
        }
    }
}
