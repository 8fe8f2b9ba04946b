// Stand-in for the host's text block that shows its whole text as a tool tip when the text is cut off.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Selnevel.VeinApp.Common.CommonControl
{
    /// <summary>
    /// A text block that trims its text with an ellipsis and shows the whole text as a tool tip when it does not fit.
    /// </summary>
    public class DisplayToolTipTextBlock : TextBlock
    {
        /// <summary>
        /// Creates the text block.
        /// </summary>
        public DisplayToolTipTextBlock()
        {
            this.TextTrimming = TextTrimming.CharacterEllipsis;
            this.SetBinding(ToolTipProperty, new Binding("Text") { RelativeSource = RelativeSource.Self });
        }

        /// <summary>
        /// Opens the tool tip only when the text is wider than the block.
        /// </summary>
        protected override void OnToolTipOpening(ToolTipEventArgs e)
        {
            FormattedText formatted = new FormattedText(
                this.Text ?? string.Empty,
                CultureInfo.CurrentUICulture,
                this.FlowDirection,
                new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch),
                this.FontSize,
                this.Foreground,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            if (formatted.Width <= this.ActualWidth - this.Padding.Left - this.Padding.Right)
            {
                e.Handled = true;
            }
            base.OnToolTipOpening(e);
        }
    }
}
