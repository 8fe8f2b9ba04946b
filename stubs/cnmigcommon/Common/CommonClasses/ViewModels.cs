// Stand-in for the host's view-model and data-model bases.
using System.ComponentModel;
using System.Windows;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    /// <summary>
    /// Base of the host's view models: change notices and an initialize/uninitialize pair.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the object up.
        /// </summary>
        public void Initialize()
        {
            this.OnInitialize();
        }

        /// <summary>
        /// Releases the object.
        /// </summary>
        public void Uninitialize()
        {
            this.OnUninitialize();
        }

        /// <summary>
        /// Called by Initialize.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Called by Uninitialize.
        /// </summary>
        protected virtual void OnUninitialize()
        {
        }

        /// <summary>
        /// Raises PropertyChanged.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged on the UI thread.
        /// </summary>
        protected void OnPropertyChangedForThreadSafe(string propertyName)
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() => this.OnPropertyChanged(propertyName));
                return;
            }
            this.OnPropertyChanged(propertyName);
        }
    }

    /// <summary>
    /// Base of the host's data models.
    /// </summary>
    public class DataModelBase : ViewModelBase
    {
    }

    /// <summary>
    /// Base of a view model that the host shows as a view: it is entered and left.
    /// </summary>
    public class UIElementViewModel : ViewModelBase
    {
        /// <summary>
        /// Backs Visibility without a WPF-typed field.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// Backs IsEnabled.
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// Whether the view is shown.
        /// </summary>
        public Visibility Visibility
        {
            get { return this.isVisible ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                this.isVisible = value == Visibility.Visible;
                this.OnPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Whether the view takes input.
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Called by the host when the view is shown.
        /// </summary>
        public void Enter()
        {
            this.OnEnter();
        }

        /// <summary>
        /// Called by the host when another view replaces this one.
        /// </summary>
        public void Leave()
        {
            this.OnLeave();
        }

        /// <summary>
        /// Called by Enter.
        /// </summary>
        protected virtual void OnEnter()
        {
        }

        /// <summary>
        /// Called by Leave.
        /// </summary>
        protected virtual void OnLeave()
        {
        }
    }
}
