/*
 * Modal dialog that edits a PictureSlotDateSettings object in place. Initialize loads the object's
 * values into three combo boxes, a colour control and two check boxes, and tags each combo item
 * with its enum value. OK writes the controls back into the same object and sets DialogResult
 * true. The caller passes a clone and reads ManagedData only after a true result. A left-button
 * press drags the window, and Escape is marked handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;

namespace Selnevel.VeinApp.FuncUnit.PhotoLayoutPrint.Main
{
    /// <summary>
    /// ڍאݒ_Cit
    /// </summary>
    public partial class PhotoLayoutSettingDialog : Window
    {
        /// <summary>
        /// ҏW̓eێp[f[^uWFNg
        /// </summary>
        public PictureSlotDateSettings ManagedData { get; set; }

        /// <summary>
        /// RXgN^
        /// </summary>
        public PhotoLayoutSettingDialog()
        {
            this.InitializeComponent();
            // Pressing the left button anywhere on the window starts a drag move.
            this.MouseLeftButtonDown += delegate { DragMove(); };
        }

        /// <summary>
        /// _C[W̏fs܂
        /// </summary>
        public void Initialize(PictureSlotDateSettings dateSetteings)
        {
            this.ManagedData = dateSetteings;
            // The combo indexes are the enum values cast to int, but OK reads the value back from
            // the selected item's Tag. Each item's Tag must therefore be the enum value whose
            // number equals that item's index; for example, index 0 of the size combo must be
            // tagged with the DateFontSize value 0.
            ComboDateDirection.SelectedIndex = (int)this.ManagedData.Direction;
            ComboDatePositon.SelectedIndex = (int)this.ManagedData.Position;
            ComboDateSize.SelectedIndex = (int)this.ManagedData.FontSize;
            DateColor.Color = this.ManagedData.FontColor;
            AllDateVisible.IsChecked = this.ManagedData.AllVisible;
            CheckDate.IsChecked = this.ManagedData.IsDateVisible;

            Large.Tag = DateFontSize.Large;
            Medium.Tag = DateFontSize.Medium;
            Small.Tag = DateFontSize.Small;
            Tiny.Tag = DateFontSize.Tiny;
            TopLeft.Tag = DatePosition.TopLeft;
            BottomLeft.Tag = DatePosition.BottomLeft;
            TopRight.Tag = DatePosition.TopRight;
            BottomRight.Tag = DatePosition.BottomRight;
            Horizontal.Tag = DateTextOrientation.Landscape;
            Vertical.Tag = DateTextOrientation.Portrait;
        }

        /// <summary>
        /// OK_Nړ֐ł
        /// </summary>
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Both check boxes must hold true or false, because IsChecked.Value throws
            // InvalidOperationException when the state is null.
            this.ManagedData.AllVisible = this.AllDateVisible.IsChecked.Value;
            this.ManagedData.IsDateVisible = this.CheckDate.IsChecked.Value;
            // Each combo needs a selected ComboBoxItem whose Tag holds the matching enum type;
            // otherwise the cast throws.
            this.ManagedData.Direction = (DateTextOrientation)(this.ComboDateDirection.SelectedItem as ComboBoxItem).Tag;
            this.ManagedData.Position = (DatePosition)(this.ComboDatePositon.SelectedItem as ComboBoxItem).Tag;
            this.ManagedData.FontSize = (DateFontSize)(this.ComboDateSize.SelectedItem as ComboBoxItem).Tag;
            this.ManagedData.FontColor = this.DateColor.Color;

            // Setting DialogResult to true closes the dialog and makes ShowDialog return true to
            // the caller.
            this.DialogResult = true;
        }

        #region Ή
        /// <summary>
        /// A[gL[@\
        /// </summary>
        private void PhotoLayoutSetting_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape is marked handled so the key press stops routing here. This handler does not
            // close the dialog.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }
        }
        #endregion //Ή

        private void AllDateVisible_Unchecked(object sender, RoutedEventArgs e)
        {
            // Turning off the all-images option also clears the date check box; turning it back on
            // does not tick the box again.
            this.CheckDate.IsChecked = false;

        }
    }
}
