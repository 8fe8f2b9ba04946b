// Stand-in for the host's edit framework (CommonEdit): the open project.
using System.Collections.Generic;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Project
{
    /// <summary>
    /// The project that an edit view works on: its folder, theme and photos.
    /// </summary>
    public class ProjectManager
    {
        /// <summary>
        /// Creates a project.
        /// </summary>
        public ProjectManager(string projectSavePath, IList<string> picturePaths)
        {
            this.ProjectSavePath = projectSavePath;
            this.PicturePaths = picturePaths;
        }

        /// <summary>
        /// The project folder.
        /// </summary>
        public string ProjectSavePath { get; private set; }

        /// <summary>
        /// The photos of the project.
        /// </summary>
        public IList<string> PicturePaths { get; private set; }

        /// <summary>
        /// The theme (template) of the project; null when none is chosen.
        /// </summary>
        public ThemeInfo ThemeInfo { get; set; }
    }

    /// <summary>
    /// Facts about a theme.
    /// </summary>
    public class ThemeInfo
    {
        /// <summary>
        /// The theme's subcategory, such as PL_IDPhoto.
        /// </summary>
        public string SubCategory { get; set; }
    }
}
