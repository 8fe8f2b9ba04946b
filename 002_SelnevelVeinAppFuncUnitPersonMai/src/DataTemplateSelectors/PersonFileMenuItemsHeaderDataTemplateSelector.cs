/*
 * Chooses the header template for a file menu entry from its view model type and header kind.
 * Person file menu entries use their FileMenuItemHeaderType to pick the level or default template;
 * plain file menu entries always get the default template, and any other item gets null.
 */
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Utilities;
using System.Windows.Controls;
using System.Windows;


namespace Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors
{
    /// <summary>
    /// PersonMainViewModel内の各項目のテンプレートセレクター
    /// 各項目ごとにテンプレートを呼び出すことができる
    /// </summary>
    public class PersonFileMenuItemsHeaderDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Header kinds a person file menu item can report; Level is the only kind with its own
        /// template.
        /// </summary>
        public enum FileMenuHeaderType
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
            // Tested before the general FileMenuItemViewModel, so a person entry always goes
            // through the header-type switch.
            PersonFileMenuItemViewModel presonFileMenu = item as PersonFileMenuItemViewModel;

            if (presonFileMenu == null)
            {
                FileMenuItemViewModel fileMenu = item as FileMenuItemViewModel;

                if (fileMenu == null)
                {
                    return null;
                }
                else
                {
                    return ResourceUtilities.TryFindResource<DataTemplate>(
                                    element, "PersonDefaultFileMenuItem");
                }

            }
            else
            {
                switch (presonFileMenu.FileMenuItemHeaderType)
                {
                    // レベル情報の付与の時
                    case FileMenuHeaderType.Level:
                        return ResourceUtilities.TryFindResource<DataTemplate>(
                                        element, "PersonLevelFileMenuItem");

                    // Text shares the default template with any unlisted value, so a new kind
                    // shows the default template until it gets its own case.
                    case FileMenuHeaderType.Text:

                    // デフォルトの値
                    default:
                        return ResourceUtilities.TryFindResource<DataTemplate>(
                                        element, "PersonDefaultFileMenuItem");
                }
            }
        }
    }
}
