// Stand-in for the host's application environment: names and per-user data folders.
using System;
using System.IO;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    /// <summary>
    /// Facts about the running application.
    /// </summary>
    public static class ApplicationEnvironment
    {
        /// <summary>
        /// Kinds of per-user data folders.
        /// </summary>
        public enum FolderType
        {
            AddOn,
            VeinAppAddOnsCommon,
            Survey,
        }

        /// <summary>
        /// The program's name.
        /// </summary>
        public static string ApplicationName
        {
            get { return "VeinApp"; }
        }

        /// <summary>
        /// The program's short name, written into files it saves.
        /// </summary>
        public static string ShortApplicationName
        {
            get { return "VeinApp"; }
        }

        /// <summary>
        /// From this many items on, select all runs in the background behind a wait dialog.
        /// </summary>
        public static int BackGroundSelectAllCount
        {
            get { return 500; }
        }

        /// <summary>
        /// Gets a per-user data folder, with optional subfolders; the folder is not created.
        /// </summary>
        public static string GetLocalApplicationDataPath(FolderType type, string[] subFolders)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Selnevel", "VeinApp", type.ToString());
            foreach (string sub in subFolders ?? new string[0])
            {
                path = Path.Combine(path, sub);
            }
            return path;
        }
    }
}
