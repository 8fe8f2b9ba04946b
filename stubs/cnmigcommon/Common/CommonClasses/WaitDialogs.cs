// Stand-in for the host's wait dialogs and commands: the wait dialog view model, the progress
// window that runs a background work, and the relay command.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selnevel.VeinApp.Common
{
    /// <summary>
    /// A wait dialog with a message that a worker thread closes when it is done.
    /// </summary>
    public class WaitDialogViewModel : CommonClasses.AsyncDialogViewModel
    {
        /// <summary>
        /// Backs Message.
        /// </summary>
        private string message;

        /// <summary>
        /// The text shown.
        /// </summary>
        public string Message
        {
            get { return this.message; }
            set
            {
                this.message = value;
                this.OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Whether the user may close the dialog.
        /// </summary>
        public bool IsCloseButtonEnabled { get; set; } = true;

        /// <summary>
        /// Closes the dialog; a call from a worker thread goes to the UI thread.
        /// </summary>
        public new void Close()
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(new Action(this.Close));
                return;
            }
            base.Close();
        }
    }
}

namespace Selnevel.VeinApp.Common.CommonClasses
{
    /// <summary>
    /// A progress window and the background work it waits for.
    /// </summary>
    public class MessageWindowWorker
    {
        /// <summary>
        /// The window shown while the work runs.
        /// </summary>
        public MessageWindow MessageWindow { get; set; }

        /// <summary>
        /// The input of the work.
        /// </summary>
        public object WorkerParam { get; set; }

        /// <summary>
        /// The output of the work.
        /// </summary>
        public object Result { get; set; }
    }

    /// <summary>
    /// A small modal window with a message.
    /// </summary>
    public class MessageWindow : Window
    {
        /// <summary>
        /// Shows the message.
        /// </summary>
        private readonly TextBlock text = new TextBlock { Margin = new Thickness(24) };

        /// <summary>
        /// Creates the window.
        /// </summary>
        public MessageWindow()
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ShowInTaskbar = false;
            this.Content = this.text;
        }

        /// <summary>
        /// The message.
        /// </summary>
        public string Message
        {
            get { return this.text.Text; }
            set { this.text.Text = value; }
        }
    }

    /// <summary>
    /// A command that runs a delegate with its parameter.
    /// </summary>
    public class RelayCommand : DelegateCommand
    {
        /// <summary>
        /// A command that runs an action.
        /// </summary>
        public RelayCommand(Action<object> execute)
            : base(execute, null)
        {
        }

        /// <summary>
        /// A command that runs an action when canExecute allows it.
        /// </summary>
        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
            : base(execute, canExecute)
        {
        }
    }
}
