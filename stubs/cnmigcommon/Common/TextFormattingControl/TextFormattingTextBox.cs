// Stand-in for the host's text box of the name editors: a plain TextBox.
using System.Windows.Controls;

namespace Selnevel.VeinApp.Common.TextFormattingControl
{
    /// <summary>
    /// The text box in which a name is typed.
    /// </summary>
    public class TextFormattingTextBox : TextBox
    {
    }
}
