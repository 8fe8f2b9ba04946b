using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// The briefing on premium material, shown before a view until "don't show again" is checked.
    /// </summary>
    class CppBriefingDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public CppBriefingDialogViewModel()
        {
            this.Title = Properties.Resources.ApplicationName;
            this.OkCommand = new DelegateCommand(() =>
            {
                this.DialogResult = true;
                this.Close();
            });
        }

        /// <summary>
        /// The "don't show again" check box.
        /// </summary>
        public bool IsNextTimeDlgChecked { get; set; }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public ICommand OkCommand { get; private set; }
    }

    /// <summary>
    /// Asks for consent to send usage information; DialogResult true means consent.
    /// </summary>
    class InfoTransDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Creates the dialog.
        /// </summary>
        public InfoTransDialogViewModel()
        {
            this.Title = Properties.Resources.ApplicationName;
            this.AgreeCommand = new DelegateCommand(() => this.CloseWith(true));
            this.DisagreeCommand = new DelegateCommand(() => this.CloseWith(false));
        }

        /// <summary>
        /// The "don't ask again" check box.
        /// </summary>
        public bool IsNextTimeDlgChecked { get; set; }

        /// <summary>
        /// Gives consent.
        /// </summary>
        public ICommand AgreeCommand { get; private set; }

        /// <summary>
        /// Refuses consent.
        /// </summary>
        public ICommand DisagreeCommand { get; private set; }

        /// <summary>
        /// Closes the dialog with a result.
        /// </summary>
        private void CloseWith(bool result)
        {
            this.DialogResult = result;
            this.Close();
        }
    }
}
