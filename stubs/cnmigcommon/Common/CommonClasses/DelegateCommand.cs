// Stand-in for the host's command classes.
using System;
using System.Windows.Input;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    /// <summary>
    /// A command that runs a delegate; a null delegate does nothing.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// Runs the command.
        /// </summary>
        private readonly Action<object> execute;

        /// <summary>
        /// Tells whether the command may run; null for always.
        /// </summary>
        private readonly Func<object, bool> canExecute;

        /// <summary>
        /// A command that runs an action.
        /// </summary>
        public DelegateCommand(Action execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// A command that runs an action when canExecute allows it.
        /// </summary>
        public DelegateCommand(Action execute, Func<object, bool> canExecute)
            : this(execute == null ? null : new Action<object>(parameter => execute()), canExecute)
        {
        }

        /// <summary>
        /// A command that runs an action with the command parameter.
        /// </summary>
        protected DelegateCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Backs CanExecuteChanged for CallCanExecuteChanged.
        /// </summary>
        private EventHandler canExecuteChanged;

        /// <summary>
        /// Raised when CanExecute may answer otherwise: by CallCanExecuteChanged and whenever WPF
        /// requeries its commands.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                this.canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                this.canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Whether the command may run.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(parameter);
        }

        /// <summary>
        /// Runs the command.
        /// </summary>
        public void Execute(object parameter)
        {
            this.execute?.Invoke(parameter);
        }

        /// <summary>
        /// Raises CanExecuteChanged.
        /// </summary>
        public void CallCanExecuteChanged()
        {
            this.canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs a command if it is set and may run.
        /// </summary>
        public static void RaiseCommand(ICommand command)
        {
            RaiseCommand(command, null);
        }

        /// <summary>
        /// Runs a command with a parameter if it is set and may run.
        /// </summary>
        public static void RaiseCommand(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        /// <summary>
        /// Runs a command if it is set and may run.
        /// </summary>
        public static void RaiseExecuteCommand(ICommand command)
        {
            RaiseCommand(command, null);
        }

        /// <summary>
        /// Runs a command with a parameter if it is set and may run.
        /// </summary>
        public static void RaiseExecuteCommand(ICommand command, object parameter)
        {
            RaiseCommand(command, parameter);
        }

        /// <summary>
        /// Whether a command is set and may run with the parameter.
        /// </summary>
        public static bool RaiseCanExecuteCommand(ICommand command, object parameter)
        {
            return command != null && command.CanExecute(parameter);
        }
    }

    /// <summary>
    /// A command with a typed parameter; a parameter of another type is passed as default(T).
    /// </summary>
    public class DelegateCommand<T> : DelegateCommand
    {
        /// <summary>
        /// A command that runs an action with the parameter.
        /// </summary>
        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// A command that runs an action with the parameter when canExecute allows it.
        /// </summary>
        public DelegateCommand(Action<T> execute, Func<object, bool> canExecute)
            : base(execute == null ? null : new Action<object>(parameter => execute(parameter is T ? (T)parameter : default(T))), canExecute)
        {
        }
    }

    /// <summary>
    /// A command that returns a result.
    /// </summary>
    public class DelegateCommand<T, R> : DelegateCommand
    {
        /// <summary>
        /// Computes the result.
        /// </summary>
        private readonly Func<T, R> function;

        /// <summary>
        /// A command that computes a result from the parameter.
        /// </summary>
        public DelegateCommand(Func<T, R> function)
            : base(parameter => function(parameter is T ? (T)parameter : default(T)), null)
        {
            this.function = function;
        }

        /// <summary>
        /// Runs the command and returns its result.
        /// </summary>
        public R ExecuteEx(T parameter)
        {
            return this.function(parameter);
        }
    }
}
