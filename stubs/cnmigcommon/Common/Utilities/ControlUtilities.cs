// Stand-in for the host's control helpers: the element under a point and the container of an item.
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.Common.Utilities
{
    /// <summary>
    /// Finds elements of controls.
    /// </summary>
    public static class ControlUtilities
    {
        /// <summary>
        /// The framework element under a point of the reference element; null when there is none.
        /// </summary>
        public static FrameworkElement GetFrameworkElementFromPoint(UIElement reference, Point point)
        {
            return ElementTreeUtilities.GetElementFromPosition<FrameworkElement>(reference, point);
        }

        /// <summary>
        /// The element itself or its nearest ancestor of type T; null when there is none.
        /// </summary>
        public static T FindParentFrameworkElement<T>(DependencyObject element) where T : FrameworkElement
        {
            return ElementTreeUtilities.FindAncestor<T>(element);
        }

        /// <summary>
        /// The container of an item of an items control; null while it has none.
        /// </summary>
        public static DependencyObject ContainersFromItem(ItemsControl itemsControl, object item)
        {
            return itemsControl.ItemContainerGenerator.ContainerFromItem(item);
        }
    }
}
