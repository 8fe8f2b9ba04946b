// Stand-in for the host's wait window (CommonInput): runs works on worker threads behind a modal
// window with a message, an optional progress count and a cancel button.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonInput.InputThread;

namespace Selnevel.VeinApp.FuncUnit.CommonInput
{
    /// <summary>
    /// A modal wait window that runs its threads once shown and closes when they end.
    /// </summary>
    public class CommonInputWaitWindow : Window
    {
        /// <summary>
        /// The threads to run.
        /// </summary>
        private readonly List<CommonInputThread> threads = new List<CommonInputThread>();

        /// <summary>
        /// Shows the progress.
        /// </summary>
        private readonly TextBlock progress = new TextBlock { Margin = new Thickness(0, 8, 0, 8) };

        /// <summary>
        /// Backs IsCanceled across threads.
        /// </summary>
        private volatile bool isCanceled;

        /// <summary>
        /// A wait window with a message.
        /// </summary>
        public CommonInputWaitWindow(string message, Window owner)
        {
            this.Owner = owner;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ShowInTaskbar = false;
            Button cancel = new Button { Content = "Cancel", HorizontalAlignment = HorizontalAlignment.Right, Padding = new Thickness(12, 2, 12, 2) };
            cancel.Click += (sender, e) => this.isCanceled = true;
            StackPanel panel = new StackPanel { Margin = new Thickness(16), MinWidth = 280 };
            panel.Children.Add(new TextBlock { Text = message });
            panel.Children.Add(this.progress);
            panel.Children.Add(cancel);
            this.Content = panel;
            this.ContentRendered += (sender, e) => new Thread(this.RunThreads).Start();
        }

        /// <summary>
        /// The name of the folder being saved to, shown in the title.
        /// </summary>
        public string SaveFileAreaName
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        /// <summary>
        /// Whether the count is shown.
        /// </summary>
        public bool IsShowProgress { get; set; }

        /// <summary>
        /// True once the user cancelled; read by the works.
        /// </summary>
        public bool IsCanceled
        {
            get { return this.isCanceled; }
        }

        /// <summary>
        /// The thread that ran last.
        /// </summary>
        public CommonInputThread CurrentThread { get; private set; }

        /// <summary>
        /// Shows the count of done items; may be called from a worker thread.
        /// </summary>
        public void CountHandler(int done, int total)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.progress.Text = this.IsShowProgress ? done + " / " + total : string.Empty;
            }));
        }

        /// <summary>
        /// Adds a work to run when the window is shown.
        /// </summary>
        public void AddThread(string threadId, CommonInputThreadDelegate work, object routedArgs, object args)
        {
            this.threads.Add(new CommonInputThread(threadId, work, args, routedArgs));
        }

        /// <summary>
        /// Runs the works in turn, then closes the window.
        /// </summary>
        private void RunThreads()
        {
            foreach (CommonInputThread thread in this.threads)
            {
                this.CurrentThread = thread;
                thread.Run();
                if (this.isCanceled)
                {
                    break;
                }
            }
            this.Dispatcher.BeginInvoke(new Action(this.Close));
        }
    }
}

namespace Selnevel.VeinApp.FuncUnit.CommonInput.InputThread
{
    /// <summary>
    /// A work of a wait window.
    /// </summary>
    public delegate CommonInputThreadResult CommonInputThreadDelegate(object sender, object args, object routedArgs);

    /// <summary>
    /// The outcome of a work.
    /// </summary>
    public enum EnumThreadResult
    {
        Success,
        Failed,
    }

    /// <summary>
    /// The outcome of a work and its value.
    /// </summary>
    public class CommonInputThreadResult
    {
        /// <summary>
        /// An outcome.
        /// </summary>
        public CommonInputThreadResult(EnumThreadResult result, object value)
        {
            this.EnumResult = result;
            this.ObjResult = value;
        }

        /// <summary>
        /// Success or failure.
        /// </summary>
        public EnumThreadResult EnumResult { get; private set; }

        /// <summary>
        /// The value, such as an error code.
        /// </summary>
        public object ObjResult { get; private set; }
    }

    /// <summary>
    /// A work with its arguments and, once run, its outcome.
    /// </summary>
    public class CommonInputThread
    {
        /// <summary>
        /// The work.
        /// </summary>
        private readonly CommonInputThreadDelegate work;

        /// <summary>
        /// Its arguments.
        /// </summary>
        private readonly object args, routedArgs;

        /// <summary>
        /// A work.
        /// </summary>
        public CommonInputThread(string threadId, CommonInputThreadDelegate work, object args, object routedArgs)
        {
            this.ThreadId = threadId;
            this.work = work;
            this.args = args;
            this.routedArgs = routedArgs;
        }

        /// <summary>
        /// The id the work was added with.
        /// </summary>
        public string ThreadId { get; private set; }

        /// <summary>
        /// The outcome; a failure when the work threw.
        /// </summary>
        public CommonInputThreadResult RetDoWorkResult { get; private set; }

        /// <summary>
        /// Runs the work.
        /// </summary>
        public void Run()
        {
            try
            {
                this.RetDoWorkResult = this.work(this, this.args, this.routedArgs);
            }
            catch (Exception ex)
            {
                this.RetDoWorkResult = new CommonInputThreadResult(EnumThreadResult.Failed, ex);
            }
        }
    }
}
