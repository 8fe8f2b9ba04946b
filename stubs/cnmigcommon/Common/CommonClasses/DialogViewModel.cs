// Stand-in for the host's dialog view models: the host shows one in a window whose content the
// add-on's DataTemplate draws.
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    /// <summary>
    /// Base of a dialog's view model.
    /// </summary>
    public class DialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Closes the window while the dialog is shown.
        /// </summary>
        private Action closeWindow;

        /// <summary>
        /// Backs WindowStyle without a WPF-typed field.
        /// </summary>
        private int windowStyle = (int)WindowStyle.SingleBorderWindow;

        /// <summary>
        /// Backs Title.
        /// </summary>
        private string title;

        /// <summary>
        /// The window title.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                this.OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// The style of the dialog's window.
        /// </summary>
        public WindowStyle WindowStyle
        {
            get { return (WindowStyle)this.windowStyle; }
            set { this.windowStyle = (int)value; }
        }

        /// <summary>
        /// Whether the dialog's window may be transparent.
        /// </summary>
        public bool AllowsTransparency { get; set; }

        /// <summary>
        /// The result that the host hands back.
        /// </summary>
        public bool? DialogResult { get; set; }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public void Close()
        {
            this.closeWindow?.Invoke();
        }

        /// <summary>
        /// Shows the dialog modally and returns DialogResult.
        /// </summary>
        public bool? ShowDialog(Window owner)
        {
            Window window = new Window
            {
                Owner = owner,
                Content = this,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                WindowStyle = this.WindowStyle,
                AllowsTransparency = this.AllowsTransparency,
            };
            window.SetBinding(Window.TitleProperty, new Binding("Title") { Source = this });
            window.Closing += (sender, e) => e.Cancel = !this.OnCanClosing();
            window.ContentRendered += (sender, e) => this.OnShown();
            this.closeWindow = window.Close;
            window.ShowDialog();
            this.closeWindow = null;
            return this.DialogResult;
        }

        /// <summary>
        /// Asked before the window closes; false keeps it open.
        /// </summary>
        protected virtual bool OnCanClosing()
        {
            return true;
        }

        /// <summary>
        /// Called once the window is on screen.
        /// </summary>
        protected virtual void OnShown()
        {
        }
    }

    /// <summary>
    /// A dialog that a worker thread waits on while it is shown.
    /// </summary>
    public class AsyncDialogViewModel : DialogViewModel, IDisposable
    {
        /// <summary>
        /// Set once the dialog is on screen.
        /// </summary>
        private readonly ManualResetEvent shown = new ManualResetEvent(false);

        /// <summary>
        /// Blocks the calling (worker) thread until the dialog is on screen.
        /// </summary>
        public void WaitForDialogShow()
        {
            this.shown.WaitOne();
        }

        /// <summary>
        /// Releases the wait handle.
        /// </summary>
        public void Dispose()
        {
            this.shown.Dispose();
        }

        /// <summary>
        /// Releases WaitForDialogShow.
        /// </summary>
        protected override void OnShown()
        {
            this.shown.Set();
        }
    }
}
