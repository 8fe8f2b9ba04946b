using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// The sort menu of the downloaded material: sets the sort kind and direction of the data
    /// model, and tells by name which of them is chosen.
    /// </summary>
    class SortMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Backs SortCommand.
        /// </summary>
        private ICommand sortCommand;

        /// <summary>
        /// Creates the menu and follows the data model's sort settings.
        /// </summary>
        public SortMenuViewModel()
        {
            AddOnMain.PremiumMaterialDataModel.PropertyChanged += (sender, e) => this.OnPropertyChanged("Item[]");
        }

        /// <summary>
        /// True when the named SortKind or SortDirection is chosen, for the check marks.
        /// </summary>
        public bool this[string name]
        {
            get
            {
                PremiumMaterialDataModel model = AddOnMain.PremiumMaterialDataModel;
                return model != null && (model.SortKind.ToString() == name || model.SortDirection.ToString() == name);
            }
        }

        /// <summary>
        /// Chooses the SortKind or SortDirection named by the parameter.
        /// </summary>
        public ICommand SortCommand
        {
            get
            {
                if (this.sortCommand == null)
                {
                    this.sortCommand = new DelegateCommand<string>(this.ExecuteSort);
                }
                return this.sortCommand;
            }
        }

        /// <summary>
        /// Sets the sort kind or direction of the data model.
        /// </summary>
        private void ExecuteSort(string name)
        {
            SortKind kind;
            SortDirection direction;
            if (System.Enum.TryParse(name, out kind))
            {
                AddOnMain.PremiumMaterialDataModel.SortKind = kind;
            }
            else if (System.Enum.TryParse(name, out direction))
            {
                AddOnMain.PremiumMaterialDataModel.SortDirection = direction;
            }
        }
    }
}
