// Stand-in for the host's custom controls: a combo box and a colour picker button.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selnevel.VeinApp.Helper
{
    /// <summary>
    /// The host's combo box.
    /// </summary>
    public class BaseComboBox : ComboBox
    {
    }

    /// <summary>
    /// A button that shows a colour and lets the user pick another.
    /// </summary>
    public class ColorButton : Button
    {
        /// <summary>
        /// The colour.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color", typeof(Color), typeof(ColorButton),
            new PropertyMetadata(Colors.Black, (d, e) => ((ColorButton)d).Background = new SolidColorBrush((Color)e.NewValue)));

        /// <summary>
        /// Creates the button.
        /// </summary>
        public ColorButton()
        {
            this.Width = 48;
            this.Height = 20;
            this.Background = new SolidColorBrush(this.Color);
        }

        /// <summary>
        /// The colour.
        /// </summary>
        public Color Color
        {
            get { return (Color)this.GetValue(ColorProperty); }
            set { this.SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// Lets the user pick a colour.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            using (System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog())
            {
                dialog.Color = System.Drawing.Color.FromArgb(this.Color.A, this.Color.R, this.Color.G, this.Color.B);
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.Color = Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
                }
            }
        }
    }
}
