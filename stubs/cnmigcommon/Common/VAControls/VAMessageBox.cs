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
            return owner == null
                ? MessageBox.Show(message, ApplicationName, button, image, defaultResult)
                : MessageBox.Show(owner, message, owner.Title, button, image, defaultResult);
        }

        /// <summary>
        /// Shows a message with an OK button over a window.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string message, MessageBoxImage image)
        {
            return Show(owner, message, MessageBoxButton.OK, image, MessageBoxResult.OK);
        }

        /// <summary>
        /// Shows a message over the main window.
        /// </summary>
        public static MessageBoxResult Show(string message, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return Show(Application.Current == null ? null : Application.Current.MainWindow, message, button, image, defaultResult);
        }

        /// <summary>
        /// Shows a message with an OK button over the main window.
        /// </summary>
        public static MessageBoxResult Show(string message, MessageBoxImage image)
        {
            return Show(message, MessageBoxButton.OK, image, MessageBoxResult.OK);
        }

        /// <summary>
        /// The caption of a box without owner.
        /// </summary>
        private static string ApplicationName
        {
            get { return Common.CommonClasses.ApplicationEnvironment.ApplicationName; }
        }
    }
}
