// Part of the Sharpnado.Shadows stand-in, written for this project.
namespace Sharpnado.Shadows
{
    /// <summary>
    /// Makes the namespace Sharpnado.Shadows exist: the app imports it (MainPageViewModel.cs)
    /// without using anything from it.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}
