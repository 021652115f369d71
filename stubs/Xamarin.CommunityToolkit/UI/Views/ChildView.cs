// Part of the Xamarin.CommunityToolkit stand-in, written for this project.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    static class ChildView
    {
        /// <summary>
        /// propertyChanged of a property that holds a child view (Content, Header): the owner
        /// becomes the view's parent, which hands it the owner's binding context.
        /// </summary>
        public static void Reparent(BindableObject owner, object oldValue, object newValue)
        {
            if (oldValue is View oldView)
                oldView.Parent = null;
            if (newValue is View newView)
                newView.Parent = (Element)owner;
        }
    }
}
