namespace ZensaBex.Views
{
    /// <summary>
    /// Where ReasonsPage was opened from; it decides where the page goes after the reason is sent.
    /// </summary>
    public enum CancellationPageSource
    {
        Main,
        HistoryItem,
        OrderInfo,
        CarArrivedAlert,
        OnTheWayAlert
    }
}
