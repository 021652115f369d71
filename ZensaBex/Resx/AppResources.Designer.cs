namespace ZensaBex.Resx {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZensaBex.Resx.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }

        public static string AddCard {
            get {
                return ResourceManager.GetString("AddCard", resourceCulture);
            }
        }

        public static string AdditionalPoint {
            get {
                return ResourceManager.GetString("AdditionalPoint", resourceCulture);
            }
        }

        public static string AddTemplate {
            get {
                return ResourceManager.GetString("AddTemplate", resourceCulture);
            }
        }

        public static string AddToFavorites {
            get {
                return ResourceManager.GetString("AddToFavorites", resourceCulture);
            }
        }

        public static string AddWork {
            get {
                return ResourceManager.GetString("AddWork", resourceCulture);
            }
        }

        public static string After {
            get {
                return ResourceManager.GetString("After", resourceCulture);
            }
        }

        public static string Airport {
            get {
                return ResourceManager.GetString("Airport", resourceCulture);
            }
        }

        public static string AirportPoint {
            get {
                return ResourceManager.GetString("AirportPoint", resourceCulture);
            }
        }

        public static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }

        public static string Animal {
            get {
                return ResourceManager.GetString("Animal", resourceCulture);
            }
        }

        public static string At {
            get {
                return ResourceManager.GetString("At", resourceCulture);
            }
        }

        public static string AuthorizePageTitle {
            get {
                return ResourceManager.GetString("AuthorizePageTitle", resourceCulture);
            }
        }

        public static string Available {
            get {
                return ResourceManager.GetString("Available", resourceCulture);
            }
        }

        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }

        public static string Baggage {
            get {
                return ResourceManager.GetString("Baggage", resourceCulture);
            }
        }

        public static string Birth {
            get {
                return ResourceManager.GetString("Birth", resourceCulture);
            }
        }

        public static string Bonuses {
            get {
                return ResourceManager.GetString("Bonuses", resourceCulture);
            }
        }

        public static string BusStation {
            get {
                return ResourceManager.GetString("BusStation", resourceCulture);
            }
        }

        public static string BusStationPoint {
            get {
                return ResourceManager.GetString("BusStationPoint", resourceCulture);
            }
        }

        public static string ByTaximeter {
            get {
                return ResourceManager.GetString("ByTaximeter", resourceCulture);
            }
        }

        public static string Cafe {
            get {
                return ResourceManager.GetString("Cafe", resourceCulture);
            }
        }

        public static string Calculating {
            get {
                return ResourceManager.GetString("Calculating", resourceCulture);
            }
        }

        public static string Call {
            get {
                return ResourceManager.GetString("Call", resourceCulture);
            }
        }

        public static string CallDispatcher {
            get {
                return ResourceManager.GetString("CallDispatcher", resourceCulture);
            }
        }

        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        public static string CancelingOrder {
            get {
                return ResourceManager.GetString("CancelingOrder", resourceCulture);
            }
        }

        public static string CantAddCard {
            get {
                return ResourceManager.GetString("CantAddCard", resourceCulture);
            }
        }

        public static string CantChangePrice {
            get {
                return ResourceManager.GetString("CantChangePrice", resourceCulture);
            }
        }

        public static string CantSendCode {
            get {
                return ResourceManager.GetString("CantSendCode", resourceCulture);
            }
        }

        public static string CardAdded {
            get {
                return ResourceManager.GetString("CardAdded", resourceCulture);
            }
        }

        public static string CarHere {
            get {
                return ResourceManager.GetString("CarHere", resourceCulture);
            }
        }

        public static string CarNotFound {
            get {
                return ResourceManager.GetString("CarNotFound", resourceCulture);
            }
        }

        public static string CarNotFoundAdditional {
            get {
                return ResourceManager.GetString("CarNotFoundAdditional", resourceCulture);
            }
        }

        public static string CarType {
            get {
                return ResourceManager.GetString("CarType", resourceCulture);
            }
        }

        public static string CarTypeCargoBus {
            get {
                return ResourceManager.GetString("CarTypeCargoBus", resourceCulture);
            }
        }

        public static string CarTypeEconom {
            get {
                return ResourceManager.GetString("CarTypeEconom", resourceCulture);
            }
        }

        public static string CarTypeMinibus {
            get {
                return ResourceManager.GetString("CarTypeMinibus", resourceCulture);
            }
        }

        public static string CarTypeMinivan {
            get {
                return ResourceManager.GetString("CarTypeMinivan", resourceCulture);
            }
        }

        public static string CarTypeNormal {
            get {
                return ResourceManager.GetString("CarTypeNormal", resourceCulture);
            }
        }

        public static string CarTypePassBus {
            get {
                return ResourceManager.GetString("CarTypePassBus", resourceCulture);
            }
        }

        public static string CarTypePickup {
            get {
                return ResourceManager.GetString("CarTypePickup", resourceCulture);
            }
        }

        public static string CarTypeUniversal {
            get {
                return ResourceManager.GetString("CarTypeUniversal", resourceCulture);
            }
        }

        public static string Cash {
            get {
                return ResourceManager.GetString("Cash", resourceCulture);
            }
        }

        public static string CenterExample {
            get {
                return ResourceManager.GetString("CenterExample", resourceCulture);
            }
        }

        public static string Change {
            get {
                return ResourceManager.GetString("Change", resourceCulture);
            }
        }

        public static string ChangeAccount {
            get {
                return ResourceManager.GetString("ChangeAccount", resourceCulture);
            }
        }

        public static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }

        public static string ChangePrice {
            get {
                return ResourceManager.GetString("ChangePrice", resourceCulture);
            }
        }

        public static string ChangeTo {
            get {
                return ResourceManager.GetString("ChangeTo", resourceCulture);
            }
        }

        public static string Check {
            get {
                return ResourceManager.GetString("Check", resourceCulture);
            }
        }

        public static string CheckDate {
            get {
                return ResourceManager.GetString("CheckDate", resourceCulture);
            }
        }

        public static string Checking {
            get {
                return ResourceManager.GetString("Checking", resourceCulture);
            }
        }

        public static string CheckPoints {
            get {
                return ResourceManager.GetString("CheckPoints", resourceCulture);
            }
        }

        public static string Choose {
            get {
                return ResourceManager.GetString("Choose", resourceCulture);
            }
        }

        public static string ChooseBirthDate {
            get {
                return ResourceManager.GetString("ChooseBirthDate", resourceCulture);
            }
        }

        public static string ChooseCar {
            get {
                return ResourceManager.GetString("ChooseCar", resourceCulture);
            }
        }

        public static string ChooseDate {
            get {
                return ResourceManager.GetString("ChooseDate", resourceCulture);
            }
        }

        public static string ChooseLanguage {
            get {
                return ResourceManager.GetString("ChooseLanguage", resourceCulture);
            }
        }

        public static string ChooseOnMap {
            get {
                return ResourceManager.GetString("ChooseOnMap", resourceCulture);
            }
        }

        public static string ChooseTime {
            get {
                return ResourceManager.GetString("ChooseTime", resourceCulture);
            }
        }

        public static string ChooseYourCity {
            get {
                return ResourceManager.GetString("ChooseYourCity", resourceCulture);
            }
        }

        public static string CityName {
            get {
                return ResourceManager.GetString("CityName", resourceCulture);
            }
        }

        public static string CityPageTitle {
            get {
                return ResourceManager.GetString("CityPageTitle", resourceCulture);
            }
        }

        public static string ClearComment {
            get {
                return ResourceManager.GetString("ClearComment", resourceCulture);
            }
        }

        public static string CodePlaceholder {
            get {
                return ResourceManager.GetString("CodePlaceholder", resourceCulture);
            }
        }

        public static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }

        public static string Conditioner {
            get {
                return ResourceManager.GetString("Conditioner", resourceCulture);
            }
        }

        public static string ConfirmAndAuthorizePageTitle {
            get {
                return ResourceManager.GetString("ConfirmAndAuthorizePageTitle", resourceCulture);
            }
        }

        public static string ConfirmationFailed {
            get {
                return ResourceManager.GetString("ConfirmationFailed", resourceCulture);
            }
        }

        public static string ConfirmCodePageAdditional {
            get {
                return ResourceManager.GetString("ConfirmCodePageAdditional", resourceCulture);
            }
        }

        public static string ConfirmCodePageTitle {
            get {
                return ResourceManager.GetString("ConfirmCodePageTitle", resourceCulture);
            }
        }

        public static string ConfirmDelete {
            get {
                return ResourceManager.GetString("ConfirmDelete", resourceCulture);
            }
        }

        public static string ConnectInternet {
            get {
                return ResourceManager.GetString("ConnectInternet", resourceCulture);
            }
        }

        public static string Courier {
            get {
                return ResourceManager.GetString("Courier", resourceCulture);
            }
        }

        public static string CreatingOrder {
            get {
                return ResourceManager.GetString("CreatingOrder", resourceCulture);
            }
        }

        public static string DifferentPasswords {
            get {
                return ResourceManager.GetString("DifferentPasswords", resourceCulture);
            }
        }

        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }

        public static string DontLeave {
            get {
                return ResourceManager.GetString("DontLeave", resourceCulture);
            }
        }

        public static string DriverCanceled {
            get {
                return ResourceManager.GetString("DriverCanceled", resourceCulture);
            }
        }

        public static string DriverComment {
            get {
                return ResourceManager.GetString("DriverComment", resourceCulture);
            }
        }

        public static string EditingPoint {
            get {
                return ResourceManager.GetString("EditingPoint", resourceCulture);
            }
        }

        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }

        public static string EnterAddress {
            get {
                return ResourceManager.GetString("EnterAddress", resourceCulture);
            }
        }

        public static string EnterSectionNumber {
            get {
                return ResourceManager.GetString("EnterSectionNumber", resourceCulture);
            }
        }

        public static string EnterStreetNumber {
            get {
                return ResourceManager.GetString("EnterStreetNumber", resourceCulture);
            }
        }

        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }

        public static string FailedDelete {
            get {
                return ResourceManager.GetString("FailedDelete", resourceCulture);
            }
        }

        public static string FailedOrder {
            get {
                return ResourceManager.GetString("FailedOrder", resourceCulture);
            }
        }

        public static string FailedSection {
            get {
                return ResourceManager.GetString("FailedSection", resourceCulture);
            }
        }

        public static string FailedToCalculate {
            get {
                return ResourceManager.GetString("FailedToCalculate", resourceCulture);
            }
        }

        public static string FarFromCity {
            get {
                return ResourceManager.GetString("FarFromCity", resourceCulture);
            }
        }

        public static string Favorites {
            get {
                return ResourceManager.GetString("Favorites", resourceCulture);
            }
        }

        public static string FavoritesPageAdditional {
            get {
                return ResourceManager.GetString("FavoritesPageAdditional", resourceCulture);
            }
        }

        public static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }

        public static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }

        public static string ForgotPasswordPageAdditional {
            get {
                return ResourceManager.GetString("ForgotPasswordPageAdditional", resourceCulture);
            }
        }

        public static string Forward {
            get {
                return ResourceManager.GetString("Forward", resourceCulture);
            }
        }

        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }

        public static string FromWhereGoing {
            get {
                return ResourceManager.GetString("FromWhereGoing", resourceCulture);
            }
        }

        public static string GettingConfirmation {
            get {
                return ResourceManager.GetString("GettingConfirmation", resourceCulture);
            }
        }

        public static string GettingLocation {
            get {
                return ResourceManager.GetString("GettingLocation", resourceCulture);
            }
        }

        public static string GoodDay {
            get {
                return ResourceManager.GetString("GoodDay", resourceCulture);
            }
        }

        public static string GoodEvening {
            get {
                return ResourceManager.GetString("GoodEvening", resourceCulture);
            }
        }

        public static string GoodMorning {
            get {
                return ResourceManager.GetString("GoodMorning", resourceCulture);
            }
        }

        public static string GoodNight {
            get {
                return ResourceManager.GetString("GoodNight", resourceCulture);
            }
        }

        public static string GoToOrder {
            get {
                return ResourceManager.GetString("GoToOrder", resourceCulture);
            }
        }

        public static string Gym {
            get {
                return ResourceManager.GetString("Gym", resourceCulture);
            }
        }

        public static string H {
            get {
                return ResourceManager.GetString("H", resourceCulture);
            }
        }

        public static string HaveAccount {
            get {
                return ResourceManager.GetString("HaveAccount", resourceCulture);
            }
        }

        public static string HaveNiceTrip {
            get {
                return ResourceManager.GetString("HaveNiceTrip", resourceCulture);
            }
        }

        public static string House {
            get {
                return ResourceManager.GetString("House", resourceCulture);
            }
        }

        public static string ID {
            get {
                return ResourceManager.GetString("ID", resourceCulture);
            }
        }

        public static string IncorrectCode {
            get {
                return ResourceManager.GetString("IncorrectCode", resourceCulture);
            }
        }

        public static string IncorrectPassword {
            get {
                return ResourceManager.GetString("IncorrectPassword", resourceCulture);
            }
        }

        public static string IsCanceled {
            get {
                return ResourceManager.GetString("IsCanceled", resourceCulture);
            }
        }

        public static string IsCarArrived {
            get {
                return ResourceManager.GetString("IsCarArrived", resourceCulture);
            }
        }

        public static string IsCarFound {
            get {
                return ResourceManager.GetString("IsCarFound", resourceCulture);
            }
        }

        public static string IsCarSearching {
            get {
                return ResourceManager.GetString("IsCarSearching", resourceCulture);
            }
        }

        public static string IsDone {
            get {
                return ResourceManager.GetString("IsDone", resourceCulture);
            }
        }

        public static string IsPreliminaryOrder {
            get {
                return ResourceManager.GetString("IsPreliminaryOrder", resourceCulture);
            }
        }

        public static string IsWithPassengers {
            get {
                return ResourceManager.GetString("IsWithPassengers", resourceCulture);
            }
        }

        public static string IsYourLanguage {
            get {
                return ResourceManager.GetString("IsYourLanguage", resourceCulture);
            }
        }

        public static string Km {
            get {
                return ResourceManager.GetString("Km", resourceCulture);
            }
        }

        public static string Kyiv {
            get {
                return ResourceManager.GetString("Kyiv", resourceCulture);
            }
        }

        public static string Kyiv2 {
            get {
                return ResourceManager.GetString("Kyiv2", resourceCulture);
            }
        }

        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }

        public static string LeftTime {
            get {
                return ResourceManager.GetString("LeftTime", resourceCulture);
            }
        }

        public static string LoadingData {
            get {
                return ResourceManager.GetString("LoadingData", resourceCulture);
            }
        }

        public static string LoadingMap {
            get {
                return ResourceManager.GetString("LoadingMap", resourceCulture);
            }
        }

        public static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }

        public static string Map {
            get {
                return ResourceManager.GetString("Map", resourceCulture);
            }
        }

        public static string Market {
            get {
                return ResourceManager.GetString("Market", resourceCulture);
            }
        }

        public static string MinutesArrive {
            get {
                return ResourceManager.GetString("MinutesArrive", resourceCulture);
            }
        }

        public static string MoreSymbols {
            get {
                return ResourceManager.GetString("MoreSymbols", resourceCulture);
            }
        }

        public static string MoreThan3Points {
            get {
                return ResourceManager.GetString("MoreThan3Points", resourceCulture);
            }
        }

        public static string MyOrders {
            get {
                return ResourceManager.GetString("MyOrders", resourceCulture);
            }
        }

        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        public static string NewOrder {
            get {
                return ResourceManager.GetString("NewOrder", resourceCulture);
            }
        }

        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }

        public static string NoData {
            get {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }

        public static string NoLocation {
            get {
                return ResourceManager.GetString("NoLocation", resourceCulture);
            }
        }

        public static string NoRequests {
            get {
                return ResourceManager.GetString("NoRequests", resourceCulture);
            }
        }

        public static string NoThanks {
            get {
                return ResourceManager.GetString("NoThanks", resourceCulture);
            }
        }

        public static string Now {
            get {
                return ResourceManager.GetString("Now", resourceCulture);
            }
        }

        public static string OfActiveOrders {
            get {
                return ResourceManager.GetString("OfActiveOrders", resourceCulture);
            }
        }

        public static string Order {
            get {
                return ResourceManager.GetString("Order", resourceCulture);
            }
        }

        public static string OrderClosed {
            get {
                return ResourceManager.GetString("OrderClosed", resourceCulture);
            }
        }

        public static string OrderDetails {
            get {
                return ResourceManager.GetString("OrderDetails", resourceCulture);
            }
        }

        public static string OrderHistory {
            get {
                return ResourceManager.GetString("OrderHistory", resourceCulture);
            }
        }

        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }

        public static string OtherPoint {
            get {
                return ResourceManager.GetString("OtherPoint", resourceCulture);
            }
        }

        public static string ParametersPageTitle {
            get {
                return ResourceManager.GetString("ParametersPageTitle", resourceCulture);
            }
        }

        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }

        public static string PasswordAndNamePageTitle {
            get {
                return ResourceManager.GetString("PasswordAndNamePageTitle", resourceCulture);
            }
        }

        public static string Payment {
            get {
                return ResourceManager.GetString("Payment", resourceCulture);
            }
        }

        public static string PaymentOption {
            get {
                return ResourceManager.GetString("PaymentOption", resourceCulture);
            }
        }

        public static string PhonePageAdditional {
            get {
                return ResourceManager.GetString("PhonePageAdditional", resourceCulture);
            }
        }

        public static string PhonePageTitle {
            get {
                return ResourceManager.GetString("PhonePageTitle", resourceCulture);
            }
        }

        public static string PlanTrip {
            get {
                return ResourceManager.GetString("PlanTrip", resourceCulture);
            }
        }

        public static string PointNaming {
            get {
                return ResourceManager.GetString("PointNaming", resourceCulture);
            }
        }

        public static string PointNotChosen {
            get {
                return ResourceManager.GetString("PointNotChosen", resourceCulture);
            }
        }

        public static string PopularAddresses {
            get {
                return ResourceManager.GetString("PopularAddresses", resourceCulture);
            }
        }

        public static string PreliminaryOn {
            get {
                return ResourceManager.GetString("PreliminaryOn", resourceCulture);
            }
        }

        public static string PreliminaryOrder {
            get {
                return ResourceManager.GetString("PreliminaryOrder", resourceCulture);
            }
        }

        public static string PreparingPaymentForm {
            get {
                return ResourceManager.GetString("PreparingPaymentForm", resourceCulture);
            }
        }

        public static string Price {
            get {
                return ResourceManager.GetString("Price", resourceCulture);
            }
        }

        public static string Profile {
            get {
                return ResourceManager.GetString("Profile", resourceCulture);
            }
        }

        public static string RailwayStation {
            get {
                return ResourceManager.GetString("RailwayStation", resourceCulture);
            }
        }

        public static string RailwayStationPoint {
            get {
                return ResourceManager.GetString("RailwayStationPoint", resourceCulture);
            }
        }

        public static string RatingAdditional {
            get {
                return ResourceManager.GetString("RatingAdditional", resourceCulture);
            }
        }

        public static string RatingPlaceholder {
            get {
                return ResourceManager.GetString("RatingPlaceholder", resourceCulture);
            }
        }

        public static string RatingTitle {
            get {
                return ResourceManager.GetString("RatingTitle", resourceCulture);
            }
        }

        public static string ReallyCancel {
            get {
                return ResourceManager.GetString("ReallyCancel", resourceCulture);
            }
        }

        public static string Reason {
            get {
                return ResourceManager.GetString("Reason", resourceCulture);
            }
        }

        public static string Reason_Driver {
            get {
                return ResourceManager.GetString("Reason_Driver", resourceCulture);
            }
        }

        public static string Reason_Expensive {
            get {
                return ResourceManager.GetString("Reason_Expensive", resourceCulture);
            }
        }

        public static string Reason_Mistake {
            get {
                return ResourceManager.GetString("Reason_Mistake", resourceCulture);
            }
        }

        public static string Reason_Place {
            get {
                return ResourceManager.GetString("Reason_Place", resourceCulture);
            }
        }

        public static string Reason_Plans {
            get {
                return ResourceManager.GetString("Reason_Plans", resourceCulture);
            }
        }

        public static string Reason_Time {
            get {
                return ResourceManager.GetString("Reason_Time", resourceCulture);
            }
        }

        public static string ReloadingMap {
            get {
                return ResourceManager.GetString("ReloadingMap", resourceCulture);
            }
        }

        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }

        public static string Repeat {
            get {
                return ResourceManager.GetString("Repeat", resourceCulture);
            }
        }

        public static string RepeatPassword {
            get {
                return ResourceManager.GetString("RepeatPassword", resourceCulture);
            }
        }

        public static string RequestsComments {
            get {
                return ResourceManager.GetString("RequestsComments", resourceCulture);
            }
        }

        public static string RestoringOrder {
            get {
                return ResourceManager.GetString("RestoringOrder", resourceCulture);
            }
        }

        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        public static string Searching {
            get {
                return ResourceManager.GetString("Searching", resourceCulture);
            }
        }

        public static string SearchingCar {
            get {
                return ResourceManager.GetString("SearchingCar", resourceCulture);
            }
        }

        public static string SearchingCarAdditional {
            get {
                return ResourceManager.GetString("SearchingCarAdditional", resourceCulture);
            }
        }

        public static string SearchingLocation {
            get {
                return ResourceManager.GetString("SearchingLocation", resourceCulture);
            }
        }

        public static string SearchingNumber {
            get {
                return ResourceManager.GetString("SearchingNumber", resourceCulture);
            }
        }

        public static string Section {
            get {
                return ResourceManager.GetString("Section", resourceCulture);
            }
        }

        public static string SendAgain {
            get {
                return ResourceManager.GetString("SendAgain", resourceCulture);
            }
        }

        public static string SendingRating {
            get {
                return ResourceManager.GetString("SendingRating", resourceCulture);
            }
        }

        public static string SendingSMS {
            get {
                return ResourceManager.GetString("SendingSMS", resourceCulture);
            }
        }

        public static string SendRating {
            get {
                return ResourceManager.GetString("SendRating", resourceCulture);
            }
        }

        public static string Sex {
            get {
                return ResourceManager.GetString("Sex", resourceCulture);
            }
        }

        public static string Taximeter {
            get {
                return ResourceManager.GetString("Taximeter", resourceCulture);
            }
        }

        public static string TaxiPhones {
            get {
                return ResourceManager.GetString("TaxiPhones", resourceCulture);
            }
        }

        public static string Templates {
            get {
                return ResourceManager.GetString("Templates", resourceCulture);
            }
        }

        public static string TestYourServer {
            get {
                return ResourceManager.GetString("TestYourServer", resourceCulture);
            }
        }

        public static string ThankYou {
            get {
                return ResourceManager.GetString("ThankYou", resourceCulture);
            }
        }

        public static string TodayAt {
            get {
                return ResourceManager.GetString("TodayAt", resourceCulture);
            }
        }

        public static string TomorrowAt {
            get {
                return ResourceManager.GetString("TomorrowAt", resourceCulture);
            }
        }

        public static string ToOrder {
            get {
                return ResourceManager.GetString("ToOrder", resourceCulture);
            }
        }

        public static string ToWhereGoing {
            get {
                return ResourceManager.GetString("ToWhereGoing", resourceCulture);
            }
        }

        public static string Trip {
            get {
                return ResourceManager.GetString("Trip", resourceCulture);
            }
        }

        public static string TripPrice {
            get {
                return ResourceManager.GetString("TripPrice", resourceCulture);
            }
        }

        public static string TryAgain {
            get {
                return ResourceManager.GetString("TryAgain", resourceCulture);
            }
        }

        public static string TurnOn {
            get {
                return ResourceManager.GetString("TurnOn", resourceCulture);
            }
        }

        public static string UnderDevelopment {
            get {
                return ResourceManager.GetString("UnderDevelopment", resourceCulture);
            }
        }

        public static string Understood {
            get {
                return ResourceManager.GetString("Understood", resourceCulture);
            }
        }

        public static string UnknownLocation {
            get {
                return ResourceManager.GetString("UnknownLocation", resourceCulture);
            }
        }

        public static string UseBonus {
            get {
                return ResourceManager.GetString("UseBonus", resourceCulture);
            }
        }

        public static string WaitForNextSMS {
            get {
                return ResourceManager.GetString("WaitForNextSMS", resourceCulture);
            }
        }

        public static string WhereIs {
            get {
                return ResourceManager.GetString("WhereIs", resourceCulture);
            }
        }

        public static string WillArrive {
            get {
                return ResourceManager.GetString("WillArrive", resourceCulture);
            }
        }

        public static string Work {
            get {
                return ResourceManager.GetString("Work", resourceCulture);
            }
        }

        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }

        public static string YouHave {
            get {
                return ResourceManager.GetString("YouHave", resourceCulture);
            }
        }

        public static string YourLocation {
            get {
                return ResourceManager.GetString("YourLocation", resourceCulture);
            }
        }

        public static string YourName {
            get {
                return ResourceManager.GetString("YourName", resourceCulture);
            }
        }

        public static string YouWereRegistered {
            get {
                return ResourceManager.GetString("YouWereRegistered", resourceCulture);
            }
        }

        public static string CarTypeBusiness {
            get {
                return ResourceManager.GetString("CarTypeBusiness", resourceCulture);
            }
        }

        public static string CarTypeDelivery {
            get {
                return ResourceManager.GetString("CarTypeDelivery", resourceCulture);
            }
        }

        public static string CarTypePremium {
            get {
                return ResourceManager.GetString("CarTypePremium", resourceCulture);
            }
        }

        public static string CarTypeDriver {
            get {
                return ResourceManager.GetString("CarTypeDriver", resourceCulture);
            }
        }

        public static string CarTypeComfort {
            get {
                return ResourceManager.GetString("CarTypeComfort", resourceCulture);
            }
        }

        public static string PaymentTerms {
            get {
                return ResourceManager.GetString("PaymentTerms", resourceCulture);
            }
        }

        public static string NewCardNeeded {
            get {
                return ResourceManager.GetString("NewCardNeeded", resourceCulture);
            }
        }
    }
}
