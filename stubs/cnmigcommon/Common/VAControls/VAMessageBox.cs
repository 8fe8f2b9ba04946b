// Stand-in for the host's message box.
using System.Windows;

namespace Selnevel.VeinApp.Common.VAControls
{
    /// <summary>
    /// The host's message box.
    /// </summary>
    public static class VAMessageBox
    {
        /// <summary>
        /// Shows a message over a window.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string message, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(owner, message, owner == null ? string.Empty : owner.Title, button, image, defaultResult);
        }
    }
}
