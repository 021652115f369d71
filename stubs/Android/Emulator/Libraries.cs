// Stand-in written for this project: how the phone shows the library controls (toolkit popups,
// touch effects, expanders; maps; Sharpnado lists).
using System;
using Xamarin.Forms;

namespace Android.Emulator
{
    internal sealed partial class Screen
    {
        private bool WalkLibrary(Element element)
        {
            return false;
        }

        private void DrawPopups()
        {
        }

        private Action TouchCommand(View view)
        {
            return null;
        }

        public bool MoveMap(double latitude, double longitude)
        {
            return false;
        }

        public bool ClosePopup()
        {
            return false;
        }

        public static void ResetLibraries()
        {
        }
    }
}
