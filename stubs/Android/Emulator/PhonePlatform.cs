// Stand-in written for this project: Xamarin.Forms' Android platform without pixels. It shows the
// application's MainPage, realises Shell content, sends Appearing/Disappearing, gives focus, and
// shows Page alerts and action sheets as Android dialogs.
using System;
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.Emulator
{
    internal sealed class PhonePlatform
    {
        private Page shown;
        private VisualElement focused;

        private PhonePlatform(Xamarin.Forms.Application application)
        {
            Application = application;
        }

        public Xamarin.Forms.Application Application { get; }

        public static void Load(Xamarin.Forms.Application application)
        {
            var platform = new PhonePlatform(application);
            DeviceState.Current.Platform = platform;
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                {
                    platform.Show(application.MainPage);
                }
            };
            application.DescendantAdded += (s, e) => platform.Realise(e.Element);
            MessagingCenter.Subscribe<Page, AlertArguments>(platform, Page.AlertSignalName, (page, args) => platform.ShowAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(platform, Page.ActionSheetSignalName, (page, args) => platform.ShowActionSheet(args));
            platform.Show(application.MainPage);
        }

        public void Unload()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        /// <summary>The page on the screen: the top modal page, else the Shell's or NavigationPage's current page.</summary>
        public Page CurrentPage
        {
            get
            {
                var page = Application.MainPage;
                var modal = page?.Navigation.ModalStack.LastOrDefault();
                page = modal ?? page;
                while (page is IPageContainer<Page> container && container.CurrentPage != null && container.CurrentPage != page)
                {
                    page = container.CurrentPage;
                }
                return page;
            }
        }

        public static bool SendBackButtonPressed()
        {
            var platform = DeviceState.Current.Platform;
            var main = platform?.Application.MainPage;
            if (main == null)
            {
                return false;
            }
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    main.Navigation.PopModalAsync();
                }
                return true;
            }
            return main.SendBackButtonPressed();
        }

        private void Show(Page page)
        {
            var old = shown;
            shown = page;
            old?.SendDisappearing();
            if (page != null)
            {
                RealiseTree(page);
                page.SendAppearing();
            }
        }

        /// <summary>Does for the element and everything under it what creating renderers does.</summary>
        public void RealiseTree(Element element)
        {
            Realise(element);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                RealiseTree(child);
            }
        }

        public void Realise(Element element)
        {
            // No renderer or native view is created: an element is only marked platform-enabled
            // and hooked for focus and scroll requests. This happens once per element, because an
            // element that is already enabled is skipped.
            if (element is VisualElement visual && !((IVisualElementController)visual).IsPlatformEnabled)
            {
                ((IVisualElementController)visual).IsPlatformEnabled = true;
                visual.FocusChangeRequested += OnFocusChangeRequested;
                if (visual is ScrollView scrollView)
                {
                    ((IScrollViewController)scrollView).ScrollToRequested += OnScrollToRequested;
                }
                if (visual is Xamarin.Forms.GoogleMaps.Map map)
                {
                    // Once loaded, the map reports its camera idle where it starts, as Android's map does.
                    Device.BeginInvokeOnMainThread(() => map.SendCameraIdled(map.CameraPosition));
                }
            }
            if (element is Shell shell && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content && content.Page == null)
            {
                RealiseTree(content.GetOrCreateContent());
            }
        }

        /// <summary>
        /// A scroll ends at once where it was asked to: at the given position, or at the top of
        /// the given element.
        /// </summary>
        private void OnScrollToRequested(object sender, ScrollToRequestedEventArgs args)
        {
            var controller = (IScrollViewController)sender;
            var position = args.Mode == ScrollToMode.Element ? controller.GetScrollPositionForElement((VisualElement)args.Element, args.Position) : new Point(args.ScrollX, args.ScrollY);
            controller.SetScrolledPosition(position.X, position.Y);
            controller.SendScrollFinished();
        }

        private void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
        {
            Focus(args.Focus ? (VisualElement)sender : null, (VisualElement)sender);
            args.Result = true;
        }

        /// <summary>Moves the focus to the element (null: takes it from <paramref name="from"/>).</summary>
        public void Focus(VisualElement element, VisualElement from = null)
        {
            if (element == null && from != focused)
            {
                return;
            }
            var old = focused;
            focused = element;
            if (old != null && old != element)
            {
                old.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
            element?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        private void ShowAlert(AlertArguments args)
        {
            var builder = new AlertDialog.Builder(DeviceState.Current.Activity).SetTitle(args.Title).SetMessage(args.Message);
            if (args.Accept != null)
            {
                builder.SetPositiveButton(args.Accept, (s, e) => args.SetResult(true));
            }
            builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(false));
            var dialog = builder.Create();
            dialog.CancelEvent += (s, e) => args.SetResult(false);
            dialog.Show();
        }

        private void ShowActionSheet(ActionSheetArguments args)
        {
            var items = (args.Destruction != null ? new[] { args.Destruction } : new string[0]).Concat(args.Buttons ?? new string[0]).ToArray();
            var builder = new AlertDialog.Builder(DeviceState.Current.Activity).SetTitle(args.Title).SetItems(items, (s, e) => args.SetResult(items[e.Which]));
            if (args.Cancel != null)
            {
                builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(args.Cancel));
            }
            var dialog = builder.Create();
            dialog.CancelEvent += (s, e) => args.SetResult(args.Cancel);
            dialog.Show();
        }
    }
}
