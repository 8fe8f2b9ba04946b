// Stand-in for the host's add-on definitions: view keys and work folder names.
namespace Selnevel.VeinApp.Common.AddOn.Defines
{
    /// <summary>
    /// Keys of the views that an add-on returns from CreateView.
    /// </summary>
    public enum AddOnViewType
    {
        MainView,
        Menu,
        ControlView,
        BottomView,
        FileMenu,
        WorkshopView,
        ManipulationView,
    }

    /// <summary>
    /// Work folders inside an edit project.
    /// </summary>
    public enum AddOnFolderType
    {
        PAGE_SLOT_THUMB,
    }

    /// <summary>
    /// Names of the folders inside an edit project.
    /// </summary>
    public static class AddOnFolderNameDefine
    {
        /// <summary>
        /// The top work folder of a project.
        /// </summary>
        public static string FolderNameWorkTop
        {
            get { return "work"; }
        }

        /// <summary>
        /// Gets the relative path of a work folder.
        /// </summary>
        public static string GetFolderPath(AddOnFolderType type)
        {
            return System.IO.Path.Combine(FolderNameWorkTop, type.ToString().ToLowerInvariant());
        }
    }
}
