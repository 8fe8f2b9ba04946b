// Stand-in for the host's paper size names.
using System.Collections.Generic;

namespace Selnevel.VeinApp.Helper.Printing
{
    /// <summary>
    /// Display names of the paper sizes that templates name.
    /// </summary>
    public static class VAPaperSizeResources
    {
        /// <summary>
        /// The known sizes by template name.
        /// </summary>
        private static readonly Dictionary<string, VAPaperSize> Sizes = new Dictionary<string, VAPaperSize>
        {
            { "A4", new VAPaperSize("A4") },
            { "Letter", new VAPaperSize("Letter") },
            { "L", new VAPaperSize("L (89x127mm)") },
            { "KG", new VAPaperSize("4\"x6\"") },
            { "2L", new VAPaperSize("2L (127x178mm)") },
            { "Postcard", new VAPaperSize("Postcard") },
        };

        /// <summary>
        /// A paper size; null when unknown.
        /// </summary>
        public static VAPaperSize GetPaperSize(string name)
        {
            VAPaperSize size;
            return name != null && Sizes.TryGetValue(name, out size) ? size : null;
        }
    }

    /// <summary>
    /// A paper size.
    /// </summary>
    public class VAPaperSize
    {
        /// <summary>
        /// A size with its display name.
        /// </summary>
        public VAPaperSize(string displayName)
        {
            this.DisplayName = displayName;
        }

        /// <summary>
        /// The name shown to the user.
        /// </summary>
        public string DisplayName { get; private set; }
    }
}
