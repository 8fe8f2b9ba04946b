// Stand-in for the host's custom controls that the units' XAML names: icon button, menus.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selnevel.VeinApp.Helper
{
    /// <summary>
    /// A button that shows an icon for each state: normal, mouse over, pressed, held, disabled.
    /// </summary>
    public class VAButton : Button
    {
        /// <summary>
        /// Shows the icon.
        /// </summary>
        private readonly Image icon = new Image { Stretch = Stretch.None };

        /// <summary>
        /// Backs IsHold.
        /// </summary>
        private bool isHold;

        /// <summary>
        /// Creates the button.
        /// </summary>
        public VAButton()
        {
            this.Content = this.icon;
            this.MouseEnter += (sender, e) => this.UpdateIcon();
            this.MouseLeave += (sender, e) => this.UpdateIcon();
            this.IsEnabledChanged += (sender, e) => this.UpdateIcon();
            this.Loaded += (sender, e) => this.UpdateIcon();
        }

        /// <summary>
        /// The icons of the states.
        /// </summary>
        public ImageSource NormalIcon { get; set; }

        /// <summary>
        /// The icons of the states.
        /// </summary>
        public ImageSource MouseOverIcon { get; set; }

        /// <summary>
        /// The icons of the states.
        /// </summary>
        public ImageSource DisableIcon { get; set; }

        /// <summary>
        /// The icons of the states.
        /// </summary>
        public ImageSource HoldIcon { get; set; }

        /// <summary>
        /// The icons of the states.
        /// </summary>
        public ImageSource ButtonDownIcon { get; set; }

        /// <summary>
        /// True while the button stays pressed, as a mode switch.
        /// </summary>
        public bool IsHold
        {
            get { return this.isHold; }
            set
            {
                this.isHold = value;
                this.UpdateIcon();
            }
        }

        /// <summary>
        /// Shows the pressed icon.
        /// </summary>
        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            this.UpdateIcon();
        }

        /// <summary>
        /// Shows the icon of the current state.
        /// </summary>
        private void UpdateIcon()
        {
            this.icon.Source = !this.IsEnabled ? this.DisableIcon
                : this.IsPressed ? this.ButtonDownIcon
                : this.isHold ? this.HoldIcon
                : this.IsMouseOver ? this.MouseOverIcon
                : this.NormalIcon;
        }
    }

    /// <summary>
    /// The host's command menu bar.
    /// </summary>
    public class CommandMenu : Menu
    {
    }

    /// <summary>
    /// An item of the command menu bar.
    /// </summary>
    public class CommandMenuItem : MenuItem
    {
    }

    /// <summary>
    /// The host's context menu.
    /// </summary>
    public class VAContextMenu : ContextMenu
    {
    }

    /// <summary>
    /// An item of the host's context menu.
    /// </summary>
    public class VAContextMenuItem : MenuItem
    {
    }
}
