// Stand-in written for this project: how the phone shows the library controls (the toolkit's
// popups, touch effects and expanders; the maps library's map; Sharpnado's collection view).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using SharpnadoList = Sharpnado.CollectionView.CollectionView;

namespace Android.Emulator
{
    internal sealed partial class Screen
    {
        private Map map;
        private SharpnadoList reorderable;

        public static void ResetLibraries()
        {
            NavigationExtensions.PopupStack.Clear();
        }

        private bool WalkLibrary(Element element)
        {
            switch (element)
            {
                case Expander expander:
                    if (expander.Header != null)
                    {
                        var texts = CollapseItem(expander.Header);
                        Line("[" + string.Join(" | ", texts) + "] (" + (expander.IsExpanded ? "expanded" : "collapsed") + ")");
                        AddTarget(expander.TapHeader, texts.Concat(new[] { NameOf(expander) }).ToArray());
                    }
                    if (expander.IsExpanded && expander.Content != null)
                    {
                        Walk(expander.Content);
                    }
                    return true;
                case Map shown:
                    map = map ?? shown;
                    var centre = shown.CameraPosition.Target;
                    var pins = shown.Pins.Where(p => p.IsVisible).ToList();
                    Line(string.Format(CultureInfo.InvariantCulture, "map: centre {0:0.00000}, {1:0.00000}; pins: {2}; polylines: {3}", centre.Latitude, centre.Longitude,
                        pins.Count == 0 ? "none" : string.Join(", ", pins.Select(p => p.Label)), shown.Polylines.Count));
                    foreach (var pin in pins)
                    {
                        AddTarget(() => shown.SendPinClicked(pin), pin.Label);
                    }
                    return true;
                case SharpnadoList list:
                    if (interactive && list.EnableDragAndDrop)
                    {
                        reorderable = reorderable ?? list;
                    }
                    var views = ItemViews.GetOrCreateValue(list);
                    var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    for (int i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        DrawItem(list, i, () => CollapseItem(ItemView(list, views, item, list.ItemTemplate)), () => list.TapItem(item));
                    }
                    return true;
            }
            return false;
        }

        private void DrawPopups()
        {
            foreach (var popup in NavigationExtensions.PopupStack.Reverse().ToList())
            {
                lines.Add("popup: " + popup.GetType().Name);
                Name(popup);
                indent++;
                if (popup.Content != null)
                {
                    platform.RealiseTree(popup.Content);
                    popup.Content.Layout(new Rectangle(0, 0, PlatformServices.ScreenWidth, PlatformServices.ScreenHeight));
                    Walk(popup.Content);
                }
                indent--;
                interactive = false;
                AwaitsUser = true;
            }
        }

        private Action TouchCommand(View view)
        {
            var command = TouchEffect.GetCommand(view);
            if (command == null)
            {
                return null;
            }
            var parameter = TouchEffect.GetCommandParameter(view);
            return () =>
            {
                if (command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            };
        }

        /// <summary>Drags the shown map so that its centre is there, as a finger does.</summary>
        public bool MoveMap(double latitude, double longitude)
        {
            if (map == null)
            {
                return false;
            }
            var position = new CameraPosition(new Position(latitude, longitude), map.CameraPosition.Zoom, map.CameraPosition.Bearing);
            map.SendCameraMoveStarted(true);
            map.SendCameraMoving(position);
            map.SendCameraIdled(position);
            return true;
        }

        /// <summary>Drags item #from of the shown reorderable list and drops it at #to, as a finger does.</summary>
        public bool DragItem(int from, int to)
        {
            reorderable?.MoveItem(from, to);
            return reorderable != null;
        }

        /// <summary>The back key on a popup dismisses it lightly (no result).</summary>
        public static bool ClosePopup()
        {
            var popup = NavigationExtensions.PopupStack.LastOrDefault();
            popup?.LightDismiss();
            return popup != null;
        }
    }
}
