// Stand-in for Xamarin.Forms.GoogleMaps' map event arguments and AnimationStatus, written for this
// project.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public enum AnimationStatus
    {
        Canceled,
        Finished
    }

    public sealed class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; }
    }

    public sealed class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }

        /// <summary>
        /// Set by a handler that has dealt with the click itself.
        /// </summary>
        public bool Handled { get; set; }
    }

    public sealed class CameraMoveStartedEventArgs : EventArgs
    {
        public CameraMoveStartedEventArgs(bool isGesture)
        {
            IsGesture = isGesture;
        }

        /// <summary>
        /// True when the user moves the map, false when the app does.
        /// </summary>
        public bool IsGesture { get; }
    }

    public sealed class CameraMovingEventArgs : EventArgs
    {
        public CameraMovingEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; }
    }

    public sealed class CameraIdledEventArgs : EventArgs
    {
        public CameraIdledEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; }
    }
}
