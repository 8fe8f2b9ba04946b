using System;
using System.Windows;
using Selnevel.VeinApp.Common.Message;
using Selnevel.VeinApp.Common.Utilities;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// Shows the unit's messages.
    /// </summary>
    internal static class MessageUtility
    {
        /// <summary>
        /// Shows an unexpected error over the top window.
        /// </summary>
        public static void ShowExceptionMessage(Exception exception)
        {
            ShowExceptionMessage(WindowUtilities.GetTopModalWindow(), exception);
        }

        /// <summary>
        /// Shows an unexpected error over a window.
        /// </summary>
        public static void ShowExceptionMessage(Window owner, Exception exception)
        {
            Show(owner, Properties.Resources.ErrorUnexpected + Environment.NewLine + exception.Message);
        }

        /// <summary>
        /// Shows the message of an error kind over a window.
        /// </summary>
        public static void ShowErrorMessage(Window owner, ErrorKind kind)
        {
            Show(owner, Properties.Resources.ResourceManager.GetString("Error" + kind, Properties.Resources.Culture));
        }

        /// <summary>
        /// Shows an error box, with an owner when there is one.
        /// </summary>
        private static void Show(Window owner, string message)
        {
            if (owner == null)
            {
                MessageBox.Show(message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                MessageBox.Show(owner, message, owner.Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
