// Stand-in for the host's printing helpers: paper choices and the print positioning image.
using System.Windows.Media;

namespace Selnevel.VeinApp.Helper.Printing
{
    /// <summary>
    /// Paper sizes.
    /// </summary>
    public enum PaperSize
    {
        A4,
        L,
        Postcard,
    }

    /// <summary>
    /// Paper directions.
    /// </summary>
    public enum PaperDirection
    {
        Portrait,
        Landscape,
    }

    /// <summary>
    /// The image that a print is positioned on and how far it may move.
    /// </summary>
    public class PositioningInfo
    {
        /// <summary>
        /// Creates the positioning info.
        /// </summary>
        public PositioningInfo(ImageSource image, int minX, int maxX, int minY, int maxY)
        {
            this.Image = image;
            this.MinX = minX;
            this.MaxX = maxX;
            this.MinY = minY;
            this.MaxY = maxY;
        }

        /// <summary>
        /// The positioning image.
        /// </summary>
        public ImageSource Image { get; private set; }

        /// <summary>
        /// The movement range.
        /// </summary>
        public int MinX { get; private set; }

        /// <summary>
        /// The movement range.
        /// </summary>
        public int MaxX { get; private set; }

        /// <summary>
        /// The movement range.
        /// </summary>
        public int MinY { get; private set; }

        /// <summary>
        /// The movement range.
        /// </summary>
        public int MaxY { get; private set; }
    }
}
