// Stand-in for the host's zoom slider with step buttons; here a plain slider.
using System.Windows.Controls;

namespace Selnevel.VeinApp.Common.CommonControl
{
    /// <summary>
    /// The zoom slider of the bottom bar.
    /// </summary>
    public class ButtonSlider : Slider
    {
    }
}
