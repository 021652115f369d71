// Stand-in for Xamarin.Forms.GoogleMaps' Map, written for this project. With no map renderer,
// camera calls end at once and raise the camera events themselves; the platform reports the user's
// gestures through the Send* methods.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms.GoogleMaps.Logics;

namespace Xamarin.Forms.GoogleMaps
{
    public class Map : View
    {
        // The map's size in dp while it has not been laid out: a phone screen.
        static readonly Size DefaultScreenSize = new Size(360, 640);

        public static readonly BindableProperty InitialCameraUpdateProperty =
            BindableProperty.Create(nameof(InitialCameraUpdate), typeof(CameraUpdate), typeof(Map), propertyChanged: OnInitialCameraUpdateChanged);

        public static readonly BindableProperty MyLocationEnabledProperty =
            BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Map), default(Thickness));

        CameraPosition cameraPosition = new CameraPosition(new Position(0, 0), 0);

        public event EventHandler<PinClickedEventArgs> PinClicked;

        public event EventHandler<MapClickedEventArgs> MapClicked;

        public event EventHandler<CameraMoveStartedEventArgs> CameraMoveStarted;

        public event EventHandler<CameraMovingEventArgs> CameraMoving;

        public event EventHandler<CameraIdledEventArgs> CameraIdled;

        /// <summary>
        /// Observable collections: the platform follows their changes.
        /// </summary>
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        /// <summary>
        /// Where the camera starts; setting it moves the camera without raising camera events.
        /// </summary>
        public CameraUpdate InitialCameraUpdate
        {
            get => (CameraUpdate)GetValue(InitialCameraUpdateProperty);
            set => SetValue(InitialCameraUpdateProperty, value);
        }

        public bool MyLocationEnabled
        {
            get => (bool)GetValue(MyLocationEnabledProperty);
            set => SetValue(MyLocationEnabledProperty, value);
        }

        /// <summary>
        /// Space along the map's edges that other views cover.
        /// </summary>
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public CameraPosition CameraPosition
        {
            get => cameraPosition;
            private set
            {
                cameraPosition = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Region));
            }
        }

        /// <summary>
        /// The part of the earth on screen, from the camera's target and zoom (north up).
        /// </summary>
        public MapRegion Region
        {
            get
            {
                var centre = WebMercator.ToWorld(CameraPosition.Target);
                double scale = Math.Pow(2, CameraPosition.Zoom);
                double halfWidth = ScreenSize.Width / scale / 2;
                double halfHeight = ScreenSize.Height / scale / 2;
                return new MapRegion(
                    WebMercator.FromWorld(new Point(centre.X - halfWidth, centre.Y + halfHeight)),
                    WebMercator.FromWorld(new Point(centre.X + halfWidth, centre.Y - halfHeight)));
            }
        }

        internal Size ScreenSize => Width > 0 && Height > 0 ? new Size(Width, Height) : DefaultScreenSize;

        public Task<AnimationStatus> AnimateCamera(CameraUpdate update, TimeSpan? duration = null) => MoveCamera(update);

        /// <summary>
        /// Moves the camera at once: raises CameraMoveStarted (not a gesture), CameraMoving and
        /// CameraIdled, and completes.
        /// </summary>
        public Task<AnimationStatus> MoveCamera(CameraUpdate update)
        {
            var position = update.ResolveOn(this);
            SendCameraMoveStarted(false);
            SendCameraMoving(position);
            SendCameraIdled(position);
            return Task.FromResult(AnimationStatus.Finished);
        }

        public void SendCameraMoveStarted(bool isGesture) => CameraMoveStarted?.Invoke(this, new CameraMoveStartedEventArgs(isGesture));

        public void SendCameraMoving(CameraPosition position)
        {
            CameraPosition = position;
            CameraMoving?.Invoke(this, new CameraMovingEventArgs(position));
        }

        public void SendCameraIdled(CameraPosition position)
        {
            CameraPosition = position;
            CameraIdled?.Invoke(this, new CameraIdledEventArgs(position));
        }

        public void SendPinClicked(Pin pin) => PinClicked?.Invoke(this, new PinClickedEventArgs(pin));

        static void OnInitialCameraUpdateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var map = (Map)bindable;
            if (newValue is CameraUpdate update)
                map.CameraPosition = update.ResolveOn(map);
        }
    }
}
