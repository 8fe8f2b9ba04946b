/*
 * Chooses the header template for a context menu entry from its view model type and header kind.
 * Person entries use their ContextMenuItemHeaderType to pick the level or default template; plain
 * context menu entries always get the default template, and any other item gets null.
 */
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.Common.Utilities;
using System.Windows.Controls;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors
{
    /// <summary>
    /// PersonMainViewModel内の各項目のテンプレートセレクター
    /// 各項目ごとにテンプレートを呼び出すことができる
    /// </summary>
    public class ContextMenuItemsHeaderDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Header kinds a person context menu item can report; only Level selects a distinct
        /// template.
        /// </summary>
        public enum ContextMenuHeaderType
        {
            Text,
            Level,
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element == null)
            {
                return null;
            }
            // The person view model type is tested first, so it takes precedence over the general
            // ContextMenuItemViewModel check below.
            PersonContextMenuItemViewModel personContextMenuItem = item as PersonContextMenuItemViewModel;

            if (personContextMenuItem == null)
            {
                ContextMenuItemViewModel contextMenuItem = item as ContextMenuItemViewModel;
                if (contextMenuItem == null)
                {
                    return null;
                }
                else
                {
                    return ResourceUtilities.TryFindResource<DataTemplate>(
                                    element, "PersonDefaultContextMenuItem");
                }

            }
            else
            {
                switch (personContextMenuItem.ContextMenuItemHeaderType)
                {
                    // レベル情報の付与の時
                    case ContextMenuHeaderType.Level:
                        return ResourceUtilities.TryFindResource<DataTemplate>(
                                        element, "PersonLevelContextMenuItem");

                    // Text has no template of its own and falls through to the default, as does
                    // any value outside the enum.
                    case ContextMenuHeaderType.Text:

                    // デフォルトの値
                    default:
                        return ResourceUtilities.TryFindResource<DataTemplate>(
                                        element, "PersonDefaultContextMenuItem");
                }
            }
        }
    }
}
