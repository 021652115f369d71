using Xamarin.Forms;

namespace ZensaBex.Controls
{
    /// <summary>
    /// The root layout of the pages with entries: its children overlap in one cell, and the
    /// window resizes above the soft keyboard (App sets WindowSoftInputModeAdjust.Resize).
    /// </summary>
    public class KeyboardView : Grid
    {
    }
}
