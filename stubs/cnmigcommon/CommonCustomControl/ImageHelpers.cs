// Stand-in for the host's image helpers: placeholder icons and the thumbnail cache.
using System.Windows;
using System.Windows.Media;

namespace Selnevel.VeinApp.CommonCustomControl.ImageQueue
{
    /// <summary>
    /// Icons shown instead of images.
    /// </summary>
    public static class IconImageFactory
    {
        /// <summary>
        /// The icon of a file that cannot be shown: a question mark.
        /// </summary>
        public static ImageSource QuestionIconImage
        {
            get
            {
                FormattedText text = new FormattedText("?", System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 48, Brushes.Gray);
                DrawingImage icon = new DrawingImage(new GeometryDrawing(Brushes.Gray, null, text.BuildGeometry(new Point())));
                icon.Freeze();
                return icon;
            }
        }
    }
}

namespace Selnevel.VeinApp.CommonCustomControl.CommonImage
{
    /// <summary>
    /// The cache of decoded thumbnails.
    /// </summary>
    public class VAThumbnailImageManager
    {
        /// <summary>
        /// The one manager.
        /// </summary>
        public static VAThumbnailImageManager Instance { get; } = new VAThumbnailImageManager();

        /// <summary>
        /// Drops the cached thumbnails; WPF's own image cache is the only cache here.
        /// </summary>
        public void reset()
        {
        }
    }
}
