/*
 * Models a modal progress dialog whose closing is controlled. A close started from the window is
 * refused and turned into the cancel button's action on a background thread, while Close() from
 * code marks the close as self-initiated and lets it through. DialogResult starts false,
 * cancelling sets it to null and raises CancelEvent, and Close() turns a non-null result into
 * true. Callers can therefore tell a finished run (true) from a cancelled one (null).
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    class ProgressDialogViewModel : AsyncDialogViewModel
    {
        #region フィールド
        private bool isSelfClose;
        private System.Threading.Thread thread;
        private ICommand buttonClickCommand;
        #endregion

        #region コンストラクタ／デストラクタ
        // ＜public＞

        public ProgressDialogViewModel()
        {
            isSelfClose = false;
            thread = null;

            DialogResult = false;
            this.Title = Properties.Resources.ApplicationName;
        }


        #endregion

        #region イベント
        // ＜public＞

        public event EventHandler CancelEvent;
        #endregion

        #region プロパティ
        // ＜public＞

        public ICommand ButtonClickCommand
        {
            get
            {
                if (this.buttonClickCommand == null)
                {
                    this.buttonClickCommand = new DelegateCommand(this.ExecuteButtonClick);
                }
                return this.buttonClickCommand;
            }
        }

        #endregion

        #region メソッド
        // ＜private＞

        private void ExecuteButtonClick()
        {
            // Null marks cancellation. Close() leaves it null, and the download worker in
            // WebBrowserViewModel skips the download when it finds no value.
            this.DialogResult = null;

            if (this.CancelEvent != null)
            {
                this.CancelEvent(this, EventArgs.Empty);
            }
        }

        // ＜protected＞

        protected override bool OnCanClosing()
        {
            // Only a close started through Close() is allowed.
            if (this.isSelfClose)
            {
                return true;
            }
            else
            {
                // The thread field stops repeated close attempts from starting a second worker
                // while one is running. The worker clears the field when it finishes.
                if (thread == null)
                {
                    thread = new System.Threading.Thread(this.AsyncClosing, PremiumMaterialDefine.ThreadStackSize);
                    thread.Start();
                }
                return false;
            }
        }

        // 指定スレッドの終了
        private void AsyncClosing()
        {
            // Runs the cancel button command from the worker thread, which sets DialogResult to
            // null and raises CancelEvent.
            DelegateCommand.RaiseExecuteCommand(this.ButtonClickCommand);

            thread = null;
        }

        #endregion

        #region public override メソッド
        // ＜public＞

        public void Close()
        {
            if (Application.Current != null)
            {
                // Off the UI thread, the call is re-issued synchronously on the dispatcher and
                // this invocation returns.
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(Close));
                    return;
                }
            }

            // A false result becomes true and a null result stays null, so a finished run reports
            // true and a cancelled one keeps null.
            if (this.DialogResult.HasValue == true)
            {
                this.DialogResult = true;
            }

            // Set before base.Close so that OnCanClosing lets this close through.
            this.isSelfClose = true;
            base.Close();
        }


        #endregion
    }
}
