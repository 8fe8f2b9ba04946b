// Stand-in for the host's element tree helpers: finding the elements around an element or under a point.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Selnevel.VeinApp.Common.Utilities
{
    /// <summary>
    /// Walks the element tree.
    /// </summary>
    public static class ElementTreeUtilities
    {
        /// <summary>
        /// The element itself or its nearest ancestor of type T (visual parents first, logical parents where there is no visual one); null when there is none.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element;
            while (current != null)
            {
                T found = current as T;
                if (found != null)
                {
                    return found;
                }
                current = GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// The element itself or its nearest ancestor of type T; null when there is none.
        /// </summary>
        public static T FindParentFrameworkElement<T>(this FrameworkElement element) where T : FrameworkElement
        {
            return FindAncestor<T>(element);
        }

        /// <summary>
        /// The first visual descendant of type T, depth first; null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, index);
                T found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The element of type T under a point of the reference element (the element hit, or its nearest ancestor of type T); null when there is none.
        /// </summary>
        public static T GetElementFromPosition<T>(UIElement reference, Point point) where T : DependencyObject
        {
            return FindAncestor<T>(reference.InputHitTest(point) as DependencyObject);
        }

        /// <summary>
        /// The visual parent, or the logical parent of an element that has no visual parent.
        /// </summary>
        private static DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = null;
            if (element is Visual || element is Visual3D)
            {
                parent = VisualTreeHelper.GetParent(element);
            }
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
