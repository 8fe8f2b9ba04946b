// Stand-in for the host's file menu item view model.
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    /// <summary>
    /// One item of the host's file menu, or a separator.
    /// </summary>
    public class FileMenuItemViewModel : UIElementViewModel
    {
        /// <summary>
        /// Backs IsChecked.
        /// </summary>
        private bool isChecked;

        /// <summary>
        /// An item.
        /// </summary>
        public FileMenuItemViewModel()
            : this(false)
        {
        }

        /// <summary>
        /// An item or a separator.
        /// </summary>
        public FileMenuItemViewModel(bool isSeparator)
        {
            this.IsSeparator = isSeparator;
            this.Children = new ObservableCollection<FileMenuItemViewModel>();
        }

        /// <summary>
        /// True for a separator.
        /// </summary>
        public bool IsSeparator { get; private set; }

        /// <summary>
        /// The text.
        /// </summary>
        public object Header { get; set; }

        /// <summary>
        /// The sub-items.
        /// </summary>
        public ObservableCollection<FileMenuItemViewModel> Children { get; set; }

        /// <summary>
        /// The command.
        /// </summary>
        public ICommand MenuCommand { get; set; }

        /// <summary>
        /// The command's parameter.
        /// </summary>
        public object MenuCommandParameter { get; set; }

        /// <summary>
        /// The check mark.
        /// </summary>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                this.isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }
    }
}
