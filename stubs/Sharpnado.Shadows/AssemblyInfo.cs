// Stand-in for Sharpnado.Shadows and Sharpnado.CollectionView, written for this project: the XAML
// namespace that maps both (xmlns:sh="http://sharpnado.com").
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Shades")]
[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.CollectionView")]
