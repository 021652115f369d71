namespace ZensaBex.Views {
    
    
    public partial class ReasonsPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Callers that pass only the order ID get the Main cancellation source.
        /// </summary>
        public ReasonsPage(int orderID, CancellationPageSource cancellationPageSource = CancellationPageSource.Main) {
            this.InitializeComponent();
            // The page's bindings resolve against this view model, which is built for the given
            // order and source.
            this.BindingContext = new ZensaBex.ViewModels.ReasonsPageViewModel(orderID, cancellationPageSource);
        }
    }
}
