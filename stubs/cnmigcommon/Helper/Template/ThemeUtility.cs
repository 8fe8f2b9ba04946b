// Stand-in for the host's template helpers.
using System.IO;
using Selnevel.VeinApp.Helper.Printing;

namespace Selnevel.VeinApp.Helper.Template
{
    /// <summary>
    /// Reads facts from templates.
    /// </summary>
    public static class ThemeUtility
    {
        /// <summary>
        /// The name of a template's print positioning image for a paper: "&lt;template&gt;_&lt;size&gt;_&lt;direction&gt;.png";
        /// null when no template is used.
        /// </summary>
        public static string GetPrtPositionBmpName(string cpxFileName, PaperSize paperSize, string paperDirection, string projectSavePath)
        {
            if (string.IsNullOrEmpty(cpxFileName))
            {
                return null;
            }
            return string.Format("{0}_{1}_{2}.png", Path.GetFileNameWithoutExtension(cpxFileName), paperSize, paperDirection);
        }
    }
}
