using Xamarin.Forms;
using Point = ZensaBex.Models.CalveViaModels.Point;

namespace ZensaBex.Controls
{
    /// <summary>
    /// Shows the first point of an order's route with its own template and the others with a
    /// second one; the view models number the points through Point.Index.
    /// </summary>
    public class PointTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FirstPointTemplate { get; set; }

        public DataTemplate NPointTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return ((Point)item).Index == 0 ? FirstPointTemplate : NPointTemplate;
        }
    }
}
