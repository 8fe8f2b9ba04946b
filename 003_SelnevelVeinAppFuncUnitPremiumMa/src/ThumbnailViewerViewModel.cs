using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// The thumbnail list of the downloaded material: keeps the data model's selection, the sort
    /// order and the thumbnail size, and routes keys and double-clicks.
    /// </summary>
    class ThumbnailViewerViewModel : UIElementViewModel
    {
        /// <summary>
        /// Creates the list.
        /// </summary>
        public ThumbnailViewerViewModel()
        {
            this.ThumbnailViewItemViewModels = new ObservableCollection<ThumbnailItemViewModel>();
            this.MouseDoubleClickCommand = new DelegateCommand(this.OpenInWorkshop);
            this.KeyCommand = new DelegateCommand<string>(this.ExecuteKey);
        }

        /// <summary>
        /// The thumbnails.
        /// </summary>
        public ObservableCollection<ThumbnailItemViewModel> ThumbnailViewItemViewModels { get; private set; }

        /// <summary>
        /// Opens the selected material in its workshop.
        /// </summary>
        public ICommand MouseDoubleClickCommand { get; private set; }

        /// <summary>
        /// Runs a key of the list: "SelectAll", "Delete" or "Enter".
        /// </summary>
        public ICommand KeyCommand { get; private set; }

        /// <summary>
        /// Set by the list control: updates its scroll position.
        /// </summary>
        public ICommand UpdateScrollPositionCommand { get; set; }

        /// <summary>
        /// Set by the list control: scrolls to an item.
        /// </summary>
        public ICommand ScrollToTargetCommand { get; set; }

        /// <summary>
        /// Sizes the thumbnails from the host's zoom slider: from ThumbMinSize at 0 up to
        /// DefaultRadix^MaxPower times that at 100.
        /// </summary>
        public void SetThumbnailSize()
        {
            double percent = ExternalAccessHelper.ApplicationCurrentDataModel == null ? 0 : ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel.SliderPercentValue;
            double side = PremiumMaterialDefine.ThumbMinSize.Width * Math.Pow(PremiumMaterialDefine.DefaultRadix, PremiumMaterialDefine.MaxPower * percent / 100);
            foreach (ThumbnailItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                item.Width = side;
                item.Height = side;
            }
        }

        /// <summary>
        /// Asks the list control to update its scroll position.
        /// </summary>
        public void UpdateScrollPosition(bool isBringIntoFocusItem)
        {
            DelegateCommand.RaiseCommand(this.UpdateScrollPositionCommand, isBringIntoFocusItem);
        }

        /// <summary>
        /// Starts following the items and the sort settings.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.ThumbnailViewItemViewModels.CollectionChanged += this.OnItemsChanged;
            AddOnMain.PremiumMaterialDataModel.PropertyChanged += this.OnDataModelPropertyChanged;
        }

        /// <summary>
        /// Stops following and drops the selection.
        /// </summary>
        protected override void OnUninitialize()
        {
            this.ThumbnailViewItemViewModels.CollectionChanged -= this.OnItemsChanged;
            if (AddOnMain.PremiumMaterialDataModel != null)
            {
                AddOnMain.PremiumMaterialDataModel.PropertyChanged -= this.OnDataModelPropertyChanged;
                AddOnMain.PremiumMaterialDataModel.SelectedThumbItems.Clear();
            }
            base.OnUninitialize();
        }

        /// <summary>
        /// Follows the selection of new items; removed items leave the selection.
        /// </summary>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                return;
            }
            foreach (ThumbnailItemViewModel item in e.NewItems ?? new ThumbnailItemViewModel[0])
            {
                item.PropertyChanged += this.OnItemPropertyChanged;
            }
            this.SetThumbnailSize();
            ObservableCollection<ThumbnailItemViewModel> selected = AddOnMain.PremiumMaterialDataModel.SelectedThumbItems;
            foreach (ThumbnailItemViewModel item in selected.Where(item => !this.ThumbnailViewItemViewModels.Contains(item)).ToList())
            {
                selected.Remove(item);
            }
        }

        /// <summary>
        /// Mirrors a selection change into the data model and the information panel.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ThumbnailItemViewModel item = (ThumbnailItemViewModel)sender;
            ObservableCollection<ThumbnailItemViewModel> selected = AddOnMain.PremiumMaterialDataModel.SelectedThumbItems;
            if (e.PropertyName != "IsSelected" || item.IsSelected == selected.Contains(item))
            {
                return;
            }
            if (item.IsSelected)
            {
                selected.Add(item);
            }
            else
            {
                selected.Remove(item);
            }
            ExternalAccessHelper.SetInformationData(selected.Count == 1 ? selected[0].ContentsInfoData : null);
        }

        /// <summary>
        /// Sorts the thumbnails again when the sort settings change.
        /// </summary>
        private void OnDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "SortKind" && e.PropertyName != "SortDirection")
            {
                return;
            }
            PremiumMaterialDataModel model = AddOnMain.PremiumMaterialDataModel;
            var sorted = BusinessProcess.Sort(model.SortKind, model.SortDirection, this.ThumbnailViewItemViewModels);
            if (sorted == null)
            {
                return;
            }
            int index = 0;
            foreach (ThumbnailItemViewModel item in sorted.ToList())
            {
                this.ThumbnailViewItemViewModels.Move(this.ThumbnailViewItemViewModels.IndexOf(item), index++);
            }
        }

        /// <summary>
        /// Runs a key of the list.
        /// </summary>
        private void ExecuteKey(string key)
        {
            switch (key)
            {
                case "SelectAll":
                    AddOnMain.DownloadedBrowserViewModel.SelectAllContents();
                    break;
                case "Delete":
                    AddOnMain.DownloadedBrowserViewModel.DeleteContents();
                    break;
                case "Enter":
                    this.OpenInWorkshop();
                    break;
            }
        }

        /// <summary>
        /// Asks the material's add-on to create a project from the first selected material.
        /// </summary>
        private void OpenInWorkshop()
        {
            ThumbnailItemViewModel item = AddOnMain.PremiumMaterialDataModel.SelectedThumbItems.FirstOrDefault();
            if (item == null || item.ThemeExInfo == null || item.ThemeExInfo.CppCategory == null || item.ThemeExInfo.ThemeId == null)
            {
                return;
            }
            if (!ExternalAccessHelper.RequestCreateProject(item.ThemeExInfo.CppCategory.AddOn, item.ThemeExInfo.ThemeId.Id))
            {
                ExternalAccessHelper.ShowErrorMessageBox(Properties.Resources.InternalError);
            }
        }
    }
}
