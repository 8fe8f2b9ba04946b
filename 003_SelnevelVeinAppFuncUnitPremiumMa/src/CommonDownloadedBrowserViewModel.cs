using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// Base of the downloaded-material view and its file menu: the menu command and the shared
    /// sort menu.
    /// </summary>
    class CommonDownloadedBrowserViewModel : UIElementViewModel
    {
        /// <summary>
        /// Backs MenuItemCommand.
        /// </summary>
        private ICommand menuItemCommand;

        /// <summary>
        /// The sort menu, shared by the view and its file menu.
        /// </summary>
        public SortMenuViewModel SortMenuViewModel { get; set; }

        /// <summary>
        /// Runs a menu item; the parameter names it, such as "Delete" or "SelectAll".
        /// </summary>
        public ICommand MenuItemCommand
        {
            get
            {
                if (this.menuItemCommand == null)
                {
                    this.menuItemCommand = new DelegateCommand<object>(this.ExecuteMenuItem);
                }
                return this.menuItemCommand;
            }
        }

        /// <summary>
        /// Runs a menu item.
        /// </summary>
        protected virtual void ExecuteMenuItem(object arg)
        {
        }
    }
}
