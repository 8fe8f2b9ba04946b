// Stand-in for the host's group header control: the row above a group's thumbnails.
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    /// <summary>
    /// The header of a group; shows its content (a derived header adds its own properties).
    /// </summary>
    public class CommonHeaderControl : ContentControl
    {
    }
}
