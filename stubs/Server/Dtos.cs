// Stand-in for the app's remote servers, written for this project: the JSON shapes exchanged with
// the app. Names go on the wire as the snake_case of these C# names (the app's rule too).
using System;

namespace ZensaBex.Server
{
    internal record Point(string Id, string SettlementExternalId, string StreetExternalId, string RegionName, string SettlementName,
        string StreetName, string BuildingNumber, string ObjectName, double Longitude, double Latitude);

    internal record CarType(int Id, string CarName);

    internal record CardInfo(Guid? PaymentToken, string CardMask);

    internal record PaymentData(CardInfo CardInfo, string LiqPayCardToken);

    internal record Payment(string Provider, string Number, PaymentData Data);

    /// <summary>
    /// Body of order.cgi: Mode CALCULATE/CREATE carries ClientData, STATUS/CLOSE carries StatusData.
    /// </summary>
    internal record OrderRequest(string Mode, System.Text.Json.JsonElement Data);

    internal record ClientData(int Section, string PreliminaryDateTime, string Notes, string ClientName, string[] Parameters, string Phone,
        Point[] Points, double AddCost, CarType CarType, Payment Payment, bool? UseBonus);

    internal record StatusData(int Id);

    internal record RatingRequest(int Id, int Rating, string RatingComment, bool IsReason);

    internal record CarInfo(string CarColorName, string CarModel, string CarStateNumber, string Phone);

    internal record CarLocation(string DateTime, double Latitude, double Longitude, double Bearing);

    /// <summary>
    /// One order as STATUS (data) and the history (history_items) give it.
    /// </summary>
    internal record OrderData(int Id, double Cost, Point[] Points, string ServeDateTime, string PreliminaryDateTime, string ArrivedDateTime,
        string WithPassengersDateTime, string ClosedDateTime, int ClosedStatus, CarInfo CarInfo, CarLocation Location, CarType CarType,
        string[] Parameters, string Notes, int Section, Payment Payment, bool? UseBonus);

    internal record PaymentsSetting(string TransactionRequestURL, double? Balance);

    internal record PaymentServerObject(string Type, PaymentsSetting PaymentsSetting);

    internal record ContactItem(string Icon, string Number);

    internal record DriverLocation(string Status, double Bearing, double Latitude, double Longitude, CarType[] CarTypes);

    internal record LatLng(double Lat, double Lng);

    internal record AddressComponent(string LongName, string ShortName, string[] Types);

    internal record Geometry(LatLng Location);

    internal record GoogleAddress(AddressComponent[] AddressComponents, string FormattedAddress, Geometry Geometry, string PlaceId, string[] Types);

    internal record StructuredFormatting(string MainText, string SecondaryText);

    internal record Prediction(string Description, string PlaceId, StructuredFormatting StructuredFormatting, int? DistanceMeters, string[] Types);

    internal record TextValue(string Text, int Value);

    internal record Leg(TextValue Distance, LatLng StartLocation, LatLng EndLocation);

    internal record Polyline(string Points);

    internal record Route(Polyline OverviewPolyline, Leg[] Legs);

    internal record PushRegistration(string Token, int OrderId, string Name, string Phone, string Language, int ServerId);
}
