// Stand-in for the host's interfaces: file menu ends and tree nodes.
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.Common.Interface
{
    /// <summary>
    /// A file menu to which the host adds its own Help and Tool menus.
    /// </summary>
    public interface IVAEndFileMenuItemProperty
    {
        /// <summary>
        /// The host's Help menu.
        /// </summary>
        FileMenuItemViewModel HelpMenuItemViewModel { get; set; }

        /// <summary>
        /// The host's Tool menu.
        /// </summary>
        FileMenuItemViewModel ToolMenuItemViewModel { get; set; }
    }

    /// <summary>
    /// A node of the navigation tree: the add-on and its view.
    /// </summary>
    public interface ITreeItemInfo
    {
        /// <summary>
        /// The add-on.
        /// </summary>
        string FunctionId { get; }

        /// <summary>
        /// The view.
        /// </summary>
        string ItemId { get; }

        /// <summary>
        /// The node below this one with an item id; null when there is none.
        /// </summary>
        ITreeItemInfo GetTreeItemFromChildren(string itemId);
    }
}
