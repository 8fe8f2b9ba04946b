using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main
{
    /// <summary>
    /// The sticker settings dialog. It edits a copy of the settings it is given; ManagedData holds
    /// the result after OK.
    /// </summary>
    public partial class StickerSettingDialog : Window
    {
        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public StickerSettingDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The edited settings.
        /// </summary>
        public PictureSlotStickerSettings ManagedData { get; private set; }

        /// <summary>
        /// Shows a copy of the given settings.
        /// </summary>
        public void Initialize(PictureSlotStickerSettings settings)
        {
            this.ManagedData = new PictureSlotStickerSettings { AllInOneCheck = settings.AllInOneCheck };
            this.AllInOneCheck.IsChecked = this.ManagedData.AllInOneCheck;
        }

        /// <summary>
        /// Takes the check box into the settings and closes the dialog.
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.ManagedData.AllInOneCheck = this.AllInOneCheck.IsChecked == true;
            this.DialogResult = true;
        }
    }
}
