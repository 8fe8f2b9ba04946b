// Stand-in for the host's edit framework (CommonEdit): messages, file helpers and the busy window.
using System.IO;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Helper
{
    /// <summary>
    /// Shows edit messages.
    /// </summary>
    public static class MessageUtility
    {
        /// <summary>
        /// Shows the message of a result.
        /// </summary>
        public static void ShowMessage(CommonEditResult result)
        {
            MessageBox.Show(result.ToString());
        }
    }

    /// <summary>
    /// File helpers that ignore missing files.
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// Deletes a file if it exists.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes a folder and its contents if it exists.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
    }

    /// <summary>
    /// The busy window that a background work runs behind.
    /// </summary>
    public class MessageWindowWorker
    {
        /// <summary>
        /// The busy window.
        /// </summary>
        public Window MessageWindow { get; } = new Window
        {
            Width = 240,
            Height = 80,
            WindowStyle = WindowStyle.ToolWindow,
            WindowStartupLocation = WindowStartupLocation.CenterScreen,
            Content = "...",
        };
    }
}
