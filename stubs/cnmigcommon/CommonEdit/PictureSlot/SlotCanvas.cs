// Stand-in for the host's edit framework (CommonEdit): the canvas of a picture slot.
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot
{
    /// <summary>
    /// The canvas that shows one picture slot.
    /// </summary>
    public class SlotCanvas : Canvas
    {
        /// <summary>
        /// The slot shown.
        /// </summary>
        public string SlotId { get; set; }
    }
}
