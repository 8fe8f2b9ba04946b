// Stand-in for the host's edit framework (CommonEdit): how dates are printed on photos.
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot
{
    /// <summary>
    /// Size of the date text, in the order of the settings dialog's list.
    /// </summary>
    public enum DateFontSize
    {
        Large,
        Medium,
        Small,
        Tiny,
    }

    /// <summary>
    /// Corner of the date, in the order of the settings dialog's list.
    /// </summary>
    public enum DatePosition
    {
        BottomRight,
        BottomLeft,
        TopLeft,
        TopRight,
    }

    /// <summary>
    /// Direction of the date text, in the order of the settings dialog's list.
    /// </summary>
    public enum DateTextOrientation
    {
        Landscape,
        Portrait,
    }

    /// <summary>
    /// How dates are printed on photos; saved as XML.
    /// </summary>
    public class PictureSlotDateSettings
    {
        /// <summary>
        /// True when the date setting applies to every photo.
        /// </summary>
        public bool AllVisible { get; set; }

        /// <summary>
        /// True when the date is printed.
        /// </summary>
        public bool IsDateVisible { get; set; }

        /// <summary>
        /// Direction of the date text.
        /// </summary>
        public DateTextOrientation Direction { get; set; }

        /// <summary>
        /// Corner of the date.
        /// </summary>
        public DatePosition Position { get; set; }

        /// <summary>
        /// Size of the date text.
        /// </summary>
        public DateFontSize FontSize { get; set; }

        /// <summary>
        /// Colour of the date text.
        /// </summary>
        public Color FontColor { get; set; } = Colors.Orange;

        /// <summary>
        /// A copy.
        /// </summary>
        public PictureSlotDateSettings Clone()
        {
            return (PictureSlotDateSettings)this.MemberwiseClone();
        }
    }
}
