/*
 * Picks the button template for an action item: items that can have children get a menu button,
 * others a plain button.
 */
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Utilities;
using System.Windows.Controls;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors
{
    public class ActionButtonItemsDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element == null)
            {
                return null;
            }

            // The item is read from the container's DataContext, not the item argument; a
            // container that is not a FrameworkElement, or holds no VAItemBase, gets null.
            VAItemBase itemBase = element.DataContext as VAItemBase;

            if (itemBase == null)
            {
                return null;
            }

            if (itemBase.CanChildren == true)
            {
                return ResourceUtilities.TryFindResource<DataTemplate>(element, "VAActionItemMenuButton");
            }
            else
            {
                return ResourceUtilities.TryFindResource<DataTemplate>(element, "VAActionItemButton");
            }
        }
    }
}
