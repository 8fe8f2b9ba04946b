using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CASPERUtility;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonControl;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Factories;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Person.Main.Model;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Helper.DetailView;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common
{
    /// <summary>
    /// Base of the four person view controllers: holds the model, the person view models, the
    /// action buttons, the detail view and the drag state, and answers PersonController.
    /// </summary>
    internal abstract class PersonViewControllerBase : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Named persons offered as rename candidates; shared by every view.
        /// </summary>
        internal static readonly List<PersonDataViewModel> allPerson = new List<PersonDataViewModel>();

        /// <summary>
        /// True while the detail view of this controller is open.
        /// </summary>
        protected bool isDetailViewing;

        /// <summary>
        /// True while the detail view is in person-register mode.
        /// </summary>
        protected bool isPersonRegisterMode;

        /// <summary>
        /// Backs Model.
        /// </summary>
        private PersonModel model;

        /// <summary>
        /// Backs VerticalScrollPositionChange.
        /// </summary>
        private double verticalScrollPositionChange;

        /// <summary>
        /// Backs JumpTarget.
        /// </summary>
        private object jumpTarget;

        /// <summary>
        /// Backs RenameEditCompleteCommand.
        /// </summary>
        private RenameEditCompleteCommand renameEditCompleteCommand;

        /// <summary>
        /// Backs SelectAllThumbnailCommand.
        /// </summary>
        private SelectAllThumbnailCommand selectAllThumbnailCommand;

        /// <summary>
        /// Backs UpdateCandidatePersonCommand.
        /// </summary>
        private UpdateCandidatePersonCommand updateCandidatePersonCommand;

        /// <summary>
        /// Backs ChangeTextEditableModeCommand.
        /// </summary>
        private ICommand changeTextEditableModeCommand;

        /// <summary>
        /// Backs ItemTemplateSelector.
        /// </summary>
        private DataTemplateSelector itemTemplateSelector;

        /// <summary>
        /// Backs ItemsRelativeCommand.
        /// </summary>
        private ICommand itemsRelativeCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the lists and the detail view frame and listens to its own property changes.
        /// </summary>
        protected PersonViewControllerBase()
        {
            this.ViewType = PersonViewType.None;
            this.IsSortable = true;
            this.PersonSortType = SortType.Date;
            this.PersonSortOrder = SortOrder.Ascending;
            this.PersonDataViewModelList = new ObservableCollection<PersonDataViewModel>();
            this.ActionButtonCollection = new ObservableCollection<VAItemBase>();
            this.ActionButtonCollectionDetailView = new ObservableCollection<VAItemBase>();
            this.DetailViewFrame = new DetailViewFrame();
            this.PropertyChanged += this.OnPropertyChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Which view this controller shows.
        /// </summary>
        internal PersonViewType ViewType { get; set; }

        /// <summary>
        /// Whether the faces of this view can be sorted.
        /// </summary>
        internal bool IsSortable { get; set; }

        /// <summary>
        /// The sort type last applied by Sort.
        /// </summary>
        internal SortType PersonSortType { get; private set; }

        /// <summary>
        /// The sort order last applied by Sort.
        /// </summary>
        internal SortOrder PersonSortOrder { get; private set; }

        /// <summary>
        /// The persons shown; setting it raises "PersonModel" and routes the list changes to
        /// OnPersonDataListCollectionChanged.
        /// </summary>
        internal PersonModel Model
        {
            get
            {
                return this.model;
            }

            set
            {
                if (this.model == value)
                {
                    return;
                }

                if (this.model != null)
                {
                    this.model.PersonDataListCollectionChangedDelegate = null;
                }

                this.model = value;
                if (this.model != null)
                {
                    this.model.PersonDataListCollectionChangedDelegate = this.OnPersonDataListCollectionChanged;
                }

                this.OnPropertyChanged("PersonModel");
            }
        }

        /// <summary>
        /// One view model per person shown; never null.
        /// </summary>
        public ObservableCollection<PersonDataViewModel> PersonDataViewModelList { get; private set; }

        /// <summary>
        /// The window that owns the view.
        /// </summary>
        protected Window OwnerWindow { get; private set; }

        /// <summary>
        /// The controller that created this view controller.
        /// </summary>
        protected PersonController ParentController { get; private set; }

        /// <summary>
        /// Builds and drives the detail view.
        /// </summary>
        protected DetailViewFrame DetailViewFrame { get; private set; }

        /// <summary>
        /// Action buttons of the thumbnail view.
        /// </summary>
        public ObservableCollection<VAItemBase> ActionButtonCollection { get; private set; }

        /// <summary>
        /// Action buttons of the detail view.
        /// </summary>
        public ObservableCollection<VAItemBase> ActionButtonCollectionDetailView { get; private set; }

        /// <summary>
        /// Picks the template of an action button.
        /// </summary>
        public DataTemplateSelector ItemTemplateSelector
        {
            get
            {
                if (this.itemTemplateSelector == null)
                {
                    this.itemTemplateSelector = new ActionButtonItemsDataTemplateSelector();
                }

                return this.itemTemplateSelector;
            }
        }

        /// <summary>
        /// Runs the action button passed as parameter.
        /// </summary>
        public ICommand ItemsRelativeCommand
        {
            get
            {
                if (this.itemsRelativeCommand == null)
                {
                    this.itemsRelativeCommand = new DelegateCommand<object>(this.ExecuteItemsRelativeCommand, this.CanExecuteItemsRelativeCommand);
                }

                return this.itemsRelativeCommand;
            }
        }

        /// <summary>
        /// Completes a rename of a person or a face.
        /// </summary>
        public ICommand RenameEditCompleteCommand
        {
            get
            {
                if (this.renameEditCompleteCommand == null)
                {
                    this.renameEditCompleteCommand = new RenameEditCompleteCommand(this);
                }

                return this.renameEditCompleteCommand;
            }
        }

        /// <summary>
        /// Selects every face of a person.
        /// </summary>
        public ICommand SelectAllThumbnailCommand
        {
            get
            {
                if (this.selectAllThumbnailCommand == null)
                {
                    this.selectAllThumbnailCommand = new SelectAllThumbnailCommand(this);
                }

                return this.selectAllThumbnailCommand;
            }
        }

        /// <summary>
        /// Moves a face or a person to the chosen candidate person.
        /// </summary>
        public ICommand UpdateCandidatePersonCommand
        {
            get
            {
                if (this.updateCandidatePersonCommand == null)
                {
                    this.updateCandidatePersonCommand = new UpdateCandidatePersonCommand(this);
                }

                return this.updateCandidatePersonCommand;
            }
        }

        /// <summary>
        /// Puts the name of the item passed as parameter into edit mode.
        /// </summary>
        public ICommand ChangeTextEditableModeCommand
        {
            get
            {
                if (this.changeTextEditableModeCommand == null)
                {
                    this.changeTextEditableModeCommand = new DelegateCommand<object>(this.ExecuteChangeTextEditableModeCommand, this.CanExecuteChangeTextEditableModeCommand);
                }

                return this.changeTextEditableModeCommand;
            }
        }

        /// <summary>
        /// Set by the view: fills an IDataObject with "FaceData" (first visible face) and
        /// "VScrollbarPos".
        /// </summary>
        public ICommand GetViewportVisibleItemDataCommand { get; set; }

        /// <summary>
        /// Set by the view: refreshes the panel.
        /// </summary>
        public ICommand UpdatePanelCommand { get; set; }

        /// <summary>
        /// Set by the view: refreshes the layout of the items.
        /// </summary>
        public ICommand UpdateLayoutCommand { get; set; }

        /// <summary>
        /// The vertical scroll position the view is asked to move to.
        /// </summary>
        public double VerticalScrollPositionChange
        {
            get
            {
                return this.verticalScrollPositionChange;
            }

            set
            {
                this.verticalScrollPositionChange = value;
                this.OnPropertyChanged("VerticalScrollPositionChange");
            }
        }

        /// <summary>
        /// The item the view scrolls to; raised only when it changes.
        /// </summary>
        public object JumpTarget
        {
            get
            {
                return this.jumpTarget;
            }

            set
            {
                if (this.jumpTarget != value)
                {
                    this.jumpTarget = value;
                    this.OnPropertyChanged("JumpTarget");
                }
            }
        }

        /// <summary>
        /// The data object of the drag in progress.
        /// </summary>
        protected IDataObject DragData { get; set; }

        /// <summary>
        /// The ghost window shown while dragging.
        /// </summary>
        protected DragGhost DragGhost { get; set; }

        #endregion

        #region View

        /// <summary>
        /// Keeps the owner window and the parent controller and fills the rename candidates.
        /// </summary>
        public virtual void CreateView(Window owner, PersonController controller)
        {
            this.OwnerWindow = owner;
            this.ParentController = controller;
            this.SetCandidatePersonList();
        }

        /// <summary>
        /// Drops any drag left over.
        /// </summary>
        public virtual void DestroyView()
        {
            this.DisposeDragData();
        }

        /// <summary>
        /// Builds the detail view; null when the view has none.
        /// </summary>
        public virtual Dictionary<AddOnViewType, object> CreateDetailView()
        {
            return null;
        }

        /// <summary>
        /// Shows the single-person view of a person; false when the view cannot.
        /// </summary>
        public virtual bool ChangeRegisteredPersonView(int personId)
        {
            return false;
        }

        /// <summary>
        /// Switches to the detail view.
        /// </summary>
        internal abstract void ChangePersonView();

        /// <summary>
        /// Starts editing the name of the focused item.
        /// </summary>
        internal virtual void ChangeEditMode()
        {
        }

        /// <summary>
        /// Unhooks the own handler, the commands and the drag.
        /// </summary>
        protected override void OnUninitialize()
        {
            this.PropertyChanged -= this.OnPropertyChanged;
            this.DisposeDragData();
            if (this.renameEditCompleteCommand != null)
            {
                this.renameEditCompleteCommand.Uninitialize();
                this.renameEditCompleteCommand = null;
            }

            if (this.selectAllThumbnailCommand != null)
            {
                this.selectAllThumbnailCommand.Uninitialize();
                this.selectAllThumbnailCommand = null;
            }

            if (this.updateCandidatePersonCommand != null)
            {
                this.updateCandidatePersonCommand.Uninitialize();
                this.updateCandidatePersonCommand = null;
            }

            base.OnUninitialize();
        }

        /// <summary>
        /// Handles the own property changes: "PersonModel" calls OnPersonModelChanged.
        /// </summary>
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PersonModel")
            {
                this.OnPersonModelChanged(sender);
            }
        }

        /// <summary>
        /// Called after Model was replaced.
        /// </summary>
        protected virtual void OnPersonModelChanged(object sender)
        {
        }

        /// <summary>
        /// Called when persons are added to or removed from Model.PersonDataList.
        /// </summary>
        protected virtual void OnPersonDataListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Empties PersonDataViewModelList.
        /// </summary>
        internal virtual void ClearPersonDataViewModelList()
        {
            this.PersonDataViewModelList.Clear();
        }

        /// <summary>
        /// Saves the view's own settings.
        /// </summary>
        internal virtual void SavePersonSettings()
        {
        }

        /// <summary>
        /// Brings the view's own bookkeeping up to date.
        /// </summary>
        internal virtual void UpdateInnerDatas()
        {
        }

        /// <summary>
        /// Refreshes the information panel.
        /// </summary>
        internal virtual void UpdateInformationView()
        {
        }

        /// <summary>
        /// Enables the view-mode button while a thumbnail is selected.
        /// </summary>
        protected virtual void ChangeThumbnailViewModeButton()
        {
            if (this.ParentController != null && this.ParentController.PersonControlViewController != null)
            {
                this.ParentController.ChangeThumbnailViewModeButton(this.GetSelectedThumbnailCount() > 0);
            }
        }

        /// <summary>
        /// Asks the parent to switch the view mode.
        /// </summary>
        protected void OnViewModeChanged(ViewMode mode)
        {
            if (this.ParentController != null && this.ParentController.PersonControlViewController != null)
            {
                this.ParentController.ChangeViewMode(mode);
            }
        }

        /// <summary>
        /// Fills the information panel with the file of a face; null clears it.
        /// </summary>
        protected void SetInformationData(FaceDataViewModel faceDataViewModel)
        {
            if (faceDataViewModel == null)
            {
                ExternalAccessHelper.SetInformationData(null);
                return;
            }

            FileData fileData = faceDataViewModel.FileData;
            List<Tuple<string, object>> infoList = new List<Tuple<string, object>>();
            infoList.Add(new Tuple<string, object>(Properties.Resources.PersonInfoFileName, fileData.FileName));
            FileInformation fileInfo = CasperHelper.GetFileInformation(fileData.FileObject);
            if (fileInfo != null)
            {
                string date = null;
                string time = null;
                if (fileInfo.TakenDateTime.HasValue)
                {
                    date = fileInfo.TakenDateTime.Value.ToShortDateString();
                    time = fileInfo.TakenDateTime.Value.ToString(CommonDefine.InfoViewTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                }

                string size = null;
                if (fileInfo.FileSize.HasValue)
                {
                    size = fileInfo.FileSize.Value.ToString(System.Globalization.CultureInfo.CurrentCulture) + CommonDefine.InfoViewFileSizeUnit;
                }

                infoList.Add(new Tuple<string, object>(Properties.Resources.PersonInfoDate, date));
                infoList.Add(new Tuple<string, object>(Properties.Resources.PersonInfoTime, time));
                infoList.Add(new Tuple<string, object>(Properties.Resources.PersonInfoSize, size));
                infoList.Add(new Tuple<string, object>(Properties.Resources.PersonInfoFavorite, fileInfo.Rating));
                infoList.Add(new Tuple<string, object>(Properties.Resources.PersonInfoEvent, fileInfo.EventName));
                infoList.Add(new Tuple<string, object>(Properties.Resources.PersonInfoPeople, fileInfo.PersonName));
            }

            ExternalAccessHelper.SetInformationData(infoList);
        }

        /// <summary>
        /// Fills the action button collection from a host button set.
        /// </summary>
        protected void CreateActionButtons(string actionButtonSettingXmlName, ObservableCollection<VAItemBase> actionButtonCollection)
        {
            if (actionButtonCollection == null)
            {
                return;
            }

            actionButtonCollection.Clear();
            foreach (VAItemBase item in PersonAddOnFactory.CreateActionButtonItem(actionButtonSettingXmlName))
            {
                actionButtonCollection.Add(item);
            }
        }

        /// <summary>
        /// Runs an action button.
        /// </summary>
        private void ExecuteItemsRelativeCommand(object args)
        {
            ActionButtonItem button = args as ActionButtonItem;
            if (button == null)
            {
                return;
            }

            switch (button.ItemId)
            {
                case PersonConstants.ActionButtonIdEditAddOnView:
                    if (PersonAddOnHelper.IsWorkshopAddOn(button.FunctionId))
                    {
                        ExternalAccessHelper.RequestSetImages(button.FunctionId, this.GetSelectedImageUniquePathList());
                    }

                    ExternalAccessHelper.RequestExecuteButtonAction(button);
                    break;
                case PersonConstants.ActionButtonIdImageFix:
                    this.ExecuteImageFix(ImageFixMode.ImageFix);
                    break;
                case PersonConstants.ActionButtonIdEffect:
                    this.ExecuteImageFix(ImageFixMode.Effect);
                    break;
                case PersonConstants.ActionButtonIdPdfEditAddOnView:
                    ExternalAccessHelper.RequestExecutePdfEdit(this.GetSelectedImageUniquePathList());
                    break;
                case PersonConstants.ActionButtonIdRegistPerson:
                    this.ChgDetailViewRegistMode(!this.isPersonRegisterMode);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Whether an action button can run.
        /// </summary>
        private bool CanExecuteItemsRelativeCommand(object args)
        {
            ActionButtonItem button = args as ActionButtonItem;
            if (button == null)
            {
                return false;
            }

            switch (button.ItemId)
            {
                case PersonConstants.ActionButtonIdImageFix:
                case PersonConstants.ActionButtonIdEffect:
                    return this.CanExecuteImageFix();
                case PersonConstants.ActionButtonIdRegistPerson:
                    return this.isDetailViewing;
                default:
                    return ExternalAccessHelper.RequestCanExecuteButtonAction(button, this.GetSelectedImageUniquePathList());
            }
        }

        #endregion

        #region Detail view

        /// <summary>
        /// Syncs the selection with the entry the detail view shows.
        /// </summary>
        protected virtual void ChangeViewModelProperty(Dictionary<string, object> context)
        {
        }

        /// <summary>
        /// Rebuilds the detail view list from the thumbnails shown.
        /// </summary>
        internal virtual void UpdateDetailView()
        {
            if (!this.isDetailViewing || this.DetailViewFrame.Settings == null)
            {
                return;
            }

            IList<Dictionary<string, object>> pathList = this.DetailViewFrame.Settings.PathList;
            pathList.Clear();
            int focusIndex = -1;
            int selectedIndex = -1;
            foreach (FaceDataViewModel face in this.EnumDisplayedThumbnails())
            {
                Dictionary<string, object> info = new Dictionary<string, object>();
                info.Add(DetailViewConstants.DetailViewFileFullPathKey, face.FileData.FullPath);
                info.Add(PersonConstants.CurrentFaceKey, face);
                if (face.IsFocused && face.IsSelected)
                {
                    focusIndex = pathList.Count;
                }

                if (selectedIndex < 0 && face.IsSelected)
                {
                    selectedIndex = pathList.Count;
                }

                pathList.Add(info);
            }

            this.DetailViewFrame.Settings.SelectedIndex = (focusIndex >= 0) ? focusIndex : selectedIndex;
            this.DetailViewFrame.UpdateWorkshopView();
        }

        /// <summary>
        /// Updates the detail view after faces were removed; closes it when nothing is left.
        /// </summary>
        internal virtual void UpdateDetailViewForFaceRemoved(IList<FaceObject> removedFaceList)
        {
            if (!this.isDetailViewing)
            {
                return;
            }

            if (!this.HasThumbnailItems())
            {
                this.CloseDetailView();
                return;
            }

            this.UpdateDetailView();
        }

        /// <summary>
        /// Switches person-register mode of the detail view.
        /// </summary>
        protected void ChgDetailViewRegistMode(bool isRegisterMode)
        {
            this.isPersonRegisterMode = isRegisterMode;
        }

        /// <summary>
        /// Asks the host to leave the detail view.
        /// </summary>
        protected void CloseDetailView()
        {
            if (ExternalAccessHelper.RequestUndoDetailView())
            {
                this.DestroyDetailView();
            }
        }

        /// <summary>
        /// Detail view callback for its close button.
        /// </summary>
        protected void CloseAction(Dictionary<string, object> context)
        {
            this.CloseDetailView();
        }

        /// <summary>
        /// Marks the detail view as closed.
        /// </summary>
        internal void DestroyDetailView()
        {
            this.isDetailViewing = false;
            this.ChgDetailViewRegistMode(false);
        }

        #endregion

        #region Thumbnails

        /// <summary>
        /// The thumbnail that has the focus, or null.
        /// </summary>
        internal virtual FaceDataViewModel GetFocusedThumbnail()
        {
            return this.EnumDisplayedThumbnails().FirstOrDefault(face => face.IsFocused);
        }

        /// <summary>
        /// Whether a thumbnail has the focus.
        /// </summary>
        internal virtual bool HasFocusedThumbnail()
        {
            return this.GetFocusedThumbnail() != null;
        }

        /// <summary>
        /// Gives a thumbnail the focus.
        /// </summary>
        internal virtual void SetThumbnailFocus(FaceDataViewModel faceDataViewModel)
        {
            if (faceDataViewModel != null)
            {
                faceDataViewModel.IsFocused = true;
            }
        }

        /// <summary>
        /// Number of thumbnails selected.
        /// </summary>
        internal virtual int GetSelectedThumbnailCount()
        {
            return this.EnumDisplayedThumbnails().Count(face => face.IsSelected);
        }

        /// <summary>
        /// Whether the view shows any thumbnail.
        /// </summary>
        internal virtual bool HasThumbnailItems()
        {
            return this.EnumDisplayedThumbnails().Any();
        }

        /// <summary>
        /// Whether a thumbnail name is being edited.
        /// </summary>
        internal virtual bool HasEditingTextBoxView()
        {
            return this.EnumDisplayedThumbnails().Any(face => face.IsEditing);
        }

        /// <summary>
        /// Cancels name editing.
        /// </summary>
        internal virtual void CancelEditName()
        {
            foreach (FaceDataViewModel face in this.EnumDisplayedThumbnails())
            {
                if (face.IsEditing)
                {
                    face.IsEditTextCancel = true;
                    face.IsEditing = false;
                }
            }
        }

        /// <summary>
        /// Paths of the selected images.
        /// </summary>
        internal abstract List<string> GetSelectedImagePathList();

        /// <summary>
        /// Paths of the selected images in display order.
        /// </summary>
        protected virtual IEnumerable<string> EnumSelectedImagePathListOrderByDisplay()
        {
            foreach (FaceDataViewModel face in this.EnumDisplayedThumbnails())
            {
                if (face.IsSelected)
                {
                    yield return face.FileData.FullPath;
                }
            }
        }

        /// <summary>
        /// Integer mean rating of the selected files, each file once; -1 when none.
        /// </summary>
        protected virtual int AverageThumbnailRate()
        {
            List<FaceDataViewModel> selected = this.EnumDisplayedThumbnails().Where(face => face.IsSelected).ToList();
            if (selected.Count == 0)
            {
                return -1;
            }

            IList<FileData> files = PersonAddOnHelper.GetSelectedThumbnailUniqueFileDatas(selected);
            return files.Sum(file => file.Rating) / files.Count;
        }

        /// <summary>
        /// Resizes the thumbnails; false when nothing was resized.
        /// </summary>
        internal abstract bool UpdateThumbnailSize(double rate);

        /// <summary>
        /// Shows the faces as face crops or whole photos.
        /// </summary>
        internal virtual void ChangeThumbnailMode(ThumbnailMode mode)
        {
            ThumbnailViewMode viewMode = (mode == ThumbnailMode.Face) ? ThumbnailViewMode.Face : ThumbnailViewMode.File;
            foreach (PersonDataViewModel person in this.PersonDataViewModelList)
            {
                person.ThumbnailViewMode = viewMode;
            }
        }

        /// <summary>
        /// Sets the rating of the selected images.
        /// </summary>
        internal abstract void ChangeThumbnailRate(int rate);

        /// <summary>
        /// Sorts the faces of every person, keeping the focus.
        /// </summary>
        internal void Sort(SortType type, SortOrder order)
        {
            this.PersonSortType = type;
            this.PersonSortOrder = order;
            if (!this.IsSortable)
            {
                return;
            }

            FaceDataViewModel focused = this.GetFocusedThumbnail();
            foreach (PersonDataViewModel person in this.PersonDataViewModelList)
            {
                person.SortImages(type, order);
            }

            if (focused != null)
            {
                this.SetThumbnailFocus(focused);
            }
        }

        /// <summary>
        /// Sorts on a menu or gesture request.
        /// </summary>
        internal virtual void ExecuteSort(SortType type, SortOrder order)
        {
            this.Sort(type, order);
        }

        /// <summary>
        /// Whether the groups can be sorted.
        /// </summary>
        internal virtual bool CanExecuteGroupSort()
        {
            return false;
        }

        /// <summary>
        /// Sorts the groups on a menu or gesture request.
        /// </summary>
        internal virtual void ExecuteGroupSort(GroupSortType type)
        {
            this.GroupSort(type);
        }

        /// <summary>
        /// Reorders the groups.
        /// </summary>
        internal virtual void GroupSort(GroupSortType type)
        {
        }

        /// <summary>
        /// Selects every thumbnail.
        /// </summary>
        internal abstract void SelectAllThumbnailItems();

        /// <summary>
        /// Selects every face of a person; null selects all.
        /// </summary>
        internal virtual void SelectAllThumbnailItems(PersonDataViewModel selectPerson)
        {
            if (selectPerson == null)
            {
                this.SelectAllThumbnailItems();
                return;
            }

            foreach (FaceDataViewModel face in EnumFaces(selectPerson))
            {
                face.IsSelected = true;
            }
        }

        /// <summary>
        /// Moves the focus to the next group.
        /// </summary>
        internal virtual void ExecuteFocusMoveToFollowGroup()
        {
        }

        /// <summary>
        /// Moves the focus to the previous group.
        /// </summary>
        internal virtual void ExecuteFocusMoveToPrevGroup()
        {
        }

        /// <summary>
        /// Whether the focus can move to the next group.
        /// </summary>
        internal virtual bool CanExecuteFocusMoveToFollowGroup()
        {
            return false;
        }

        /// <summary>
        /// Whether the focus can move to the previous group.
        /// </summary>
        internal virtual bool CanExecuteFocusMoveToPrevGroup()
        {
            return false;
        }

        /// <summary>
        /// Whether the name of the item can enter edit mode.
        /// </summary>
        internal virtual bool CanExecuteChangeTextEditableModeCommand(object parameter)
        {
            return !this.isDetailViewing;
        }

        /// <summary>
        /// Puts the name of the item into edit mode.
        /// </summary>
        internal virtual void ExecuteChangeTextEditableModeCommand(object parameter)
        {
            IVAEditViewModel item = parameter as IVAEditViewModel;
            if (item != null)
            {
                item.IsEditing = true;
            }
        }

        /// <summary>
        /// Whether the profile dialog can open.
        /// </summary>
        internal virtual bool CanExecuteRegisterProfileCommand(object args)
        {
            return false;
        }

        /// <summary>
        /// Opens the profile dialog.
        /// </summary>
        internal virtual void ExecuteRegisterProfileCommand(object args)
        {
        }

        #endregion

        #region Gestures

        /// <summary>
        /// Whether Open can run.
        /// </summary>
        internal bool CanExecuteOpen()
        {
            return !this.isDetailViewing && this.HasFocusedThumbnail();
        }

        /// <summary>
        /// Whether Rename can run; only persons of the group view are renamed.
        /// </summary>
        internal bool CanExecuteRename()
        {
            return this.ViewType == PersonViewType.RegisteredPersonGroupView && this.HasFocusedThumbnail();
        }

        /// <summary>
        /// Whether Delete can run.
        /// </summary>
        internal virtual bool CanExecuteDelete()
        {
            return this.GetSelectedThumbnailCount() > 0;
        }

        /// <summary>
        /// Deletes the selected thumbnails.
        /// </summary>
        internal virtual void DeleteThumbnailItems()
        {
        }

        /// <summary>
        /// Whether Print can run.
        /// </summary>
        internal bool CanExecutePrint()
        {
            return this.GetSelectedThumbnailCount() > 0;
        }

        /// <summary>
        /// Opens the print dialog with the selected images.
        /// </summary>
        internal virtual void ExecutePrint()
        {
            ExternalAccessHelper.RequestShowFilePrintDialog(this.EnumSelectedImagePathListOrderByDisplay().ToList(), -1);
        }

        /// <summary>
        /// Whether Select all can run.
        /// </summary>
        internal bool CanExecuteSelectAll()
        {
            return this.HasThumbnailItems();
        }

        /// <summary>
        /// Whether Select all of the context menu can run.
        /// </summary>
        internal abstract bool CanExecuteContextMenuSelectAll();

        /// <summary>
        /// Whether Open file location can run.
        /// </summary>
        internal virtual bool CanExecuteOpenFolder()
        {
            return this.HasFocusedThumbnail();
        }

        /// <summary>
        /// Shows the folder of the focused image with the selected images marked.
        /// </summary>
        internal virtual void ExecuteOpenFolder()
        {
            FaceDataViewModel focused = this.GetFocusedThumbnail();
            if (focused == null)
            {
                return;
            }

            this.RequestOpenFolder(focused.FileData.FolderPath, this.EnumSelectedImagePathListOrderByDisplay().ToList(), focused.FileData.FullPath);
        }

        /// <summary>
        /// Whether the selection can be excluded; the group and unregistered views only.
        /// </summary>
        internal bool CanExecuteExclusionPerson()
        {
            return (this.ViewType == PersonViewType.RegisteredPersonGroupView || this.ViewType == PersonViewType.UnregisteredPersonView)
                && this.GetSelectedThumbnailCount() > 0;
        }

        /// <summary>
        /// Excludes the selected faces.
        /// </summary>
        internal virtual void ExecuteExclusionPerson()
        {
        }

        /// <summary>
        /// Whether face or whole-photo mode can be chosen.
        /// </summary>
        internal bool CanChangeThumbnailMode()
        {
            return this.ViewType != PersonViewType.RegisteredPersonGroupView;
        }

        /// <summary>
        /// Whether the faces can be sorted.
        /// </summary>
        internal bool CanExecuteSort()
        {
            return this.IsSortable;
        }

        /// <summary>
        /// Whether the sort submenu of the context menu is enabled.
        /// </summary>
        internal bool CanExecuteContextMenuSort()
        {
            return this.CanExecuteSort();
        }

        /// <summary>
        /// Whether the group sort submenu of the context menu is enabled.
        /// </summary>
        internal bool CanExecuteContextMenuGroupSort()
        {
            return this.CanExecuteGroupSort();
        }

        /// <summary>
        /// Whether a rating can be set.
        /// </summary>
        internal bool CanExecuteSetRate()
        {
            return this.GetSelectedThumbnailCount() > 0;
        }

        /// <summary>
        /// Whether image fix or effect can run.
        /// </summary>
        internal bool CanExecuteImageFix()
        {
            return this.ViewType != PersonViewType.RegisteredPersonGroupView && this.GetSelectedThumbnailCount() > 0;
        }

        /// <summary>
        /// Hands the selected images to the image-fix add-on.
        /// </summary>
        internal void ExecuteImageFix(ImageFixMode mode)
        {
            IList<string> pathList = this.GetSelectedImageUniquePathList();
            if (pathList.Count == 0)
            {
                return;
            }

            RequestParam requestParam = new RequestParam();
            requestParam.TargetName = PersonConstants.ImageFixTargetName;
            requestParam.ActionName = PersonConstants.ExecuteImageFixAction;
            requestParam.InParams = new List<Tuple<Type, object>>();
            requestParam.InParams.Add(new Tuple<Type, object>(typeof(IList<string>), pathList));
            requestParam.InParams.Add(new Tuple<Type, object>(typeof(string), mode.ToString()));
            uint result = PersonAddOnMain.IBaseUnitController.RequestProcess(requestParam);
            if (!VAResultCode.IsSuccess(result))
            {
                PersonAddOnHelper.ThrowRequestProcessException(
                    PersonAddOnHelper.RequestProcessErrorType.ResultCode,
                    PersonAddOnHelper.TargetNames.ImageFix.ToString(),
                    PersonConstants.ExecuteImageFixAction, result);
            }
        }

        #endregion

        #region Names and candidates

        /// <summary>
        /// Registers a face as a new person with the given name and takes it out of the view.
        /// </summary>
        public virtual void RenameEditComplete(FaceData face, string newName, out PersonData person)
        {
            if (face == null)
            {
                throw new ArgumentNullException("face");
            }

            Tuple<PersonObject, int[]> result = PersonController.RegisterFaceDatas(newName, new FaceObject[] { face.FaceObject });
            if (result == null || result.Item1 == null)
            {
                throw new VAUnknownException();
            }

            person = PersonController.GetPersonData(result.Item1.PersonId);
            if (result.Item2 == null || result.Item2.Length == 0)
            {
                this.RemoveFace(face);
            }
        }

        /// <summary>
        /// Names a person; a person named in the unregistered view leaves it.
        /// </summary>
        public virtual void RenameEditComplete(PersonData person, string newName)
        {
            if (person == null)
            {
                throw new ArgumentNullException("person");
            }

            if (!PersonController.SetPersonName(person, newName))
            {
                throw new VAUnknownException();
            }

            person.Name = newName;
            if (this.ViewType == PersonViewType.UnregisteredPersonView)
            {
                this.RemovePerson(person);
            }
        }

        /// <summary>
        /// Moves a face to the chosen person and takes it out of the view.
        /// </summary>
        public virtual void UpdateCandidatePerson(FaceDataViewModel faceDataViewModel, CandidatePersonViewModel person)
        {
            if (faceDataViewModel == null || person == null)
            {
                throw new ArgumentNullException(faceDataViewModel == null ? "faceDataViewModel" : "person");
            }

            int[] removedFaceIds = PersonController.RegisterFaceDatas(person.PersonData, new FaceData[] { faceDataViewModel.FaceData });
            if (removedFaceIds == null)
            {
                throw new VAUnknownException();
            }

            if (removedFaceIds.Length == 0)
            {
                this.RemoveFace(faceDataViewModel.FaceData);
            }
        }

        /// <summary>
        /// Merges a person into the chosen person and takes it out of the view.
        /// </summary>
        public virtual void UpdateCandidatePerson(PersonDataViewModel personDataViewModel, CandidatePersonViewModel person)
        {
            if (personDataViewModel == null || person == null)
            {
                throw new ArgumentNullException(personDataViewModel == null ? "personDataViewModel" : "person");
            }

            if (!PersonController.IntegratePersonDatas(person.PersonData, new PersonData[] { personDataViewModel.PersonData }))
            {
                throw new VAUnknownException();
            }

            this.RemovePerson(personDataViewModel.PersonData);
        }

        /// <summary>
        /// Rebuilds allPerson from the named persons in the database.
        /// </summary>
        internal void SetCandidatePersonList()
        {
            allPerson.Clear();
            foreach (PersonData personData in PersonController.GetPersonDatas(DBDefines.PersonStateNamed))
            {
                allPerson.Add(new PersonDataViewModel(personData, this.ViewType));
            }
        }

        /// <summary>
        /// Takes removed persons out of allPerson.
        /// </summary>
        internal void RemoveRelativePersonData(IList<PersonObject> personObjectList)
        {
            if (personObjectList == null)
            {
                return;
            }

            allPerson.RemoveAll(candidate => personObjectList.Any(personObject => personObject.PersonId == candidate.PersonId));
        }

        #endregion

        #region Model changes

        /// <summary>
        /// The person with the given id in the model, or null.
        /// </summary>
        internal virtual PersonData GetPersonData(int personId)
        {
            if (this.Model == null || this.Model.PersonDataList == null)
            {
                return null;
            }

            return this.Model.PersonDataList.FirstOrDefault(personData => personData.ID == personId);
        }

        /// <summary>
        /// The view model of the person with the given id, or null.
        /// </summary>
        internal PersonDataViewModel GetPersonDataViewModel(int personId)
        {
            return this.PersonDataViewModelList.FirstOrDefault(person => person.PersonId == personId);
        }

        /// <summary>
        /// Adds a person that appeared in the database.
        /// </summary>
        internal virtual void AddPerson(PersonData personData)
        {
        }

        /// <summary>
        /// Adds a face that appeared in the database; returns its view model.
        /// </summary>
        internal virtual FaceDataViewModel AddFace(FaceData faceData)
        {
            return null;
        }

        /// <summary>
        /// Takes a person out of the model and of PersonDataViewModelList.
        /// </summary>
        internal void RemovePerson(PersonData personData)
        {
            if (personData == null)
            {
                return;
            }

            if (this.Model != null && this.Model.PersonDataList != null)
            {
                this.Model.PersonDataList.Remove(personData);
            }

            PersonDataViewModel personDataViewModel = this.GetPersonDataViewModel(personData.ID);
            if (personDataViewModel != null)
            {
                this.PersonDataViewModelList.Remove(personDataViewModel);
            }
        }

        /// <summary>
        /// Takes every person out of the view.
        /// </summary>
        internal virtual void RemoveAllPerson()
        {
            if (this.Model == null || this.Model.PersonDataList == null)
            {
                return;
            }

            foreach (PersonData personData in this.Model.PersonDataList.ToList())
            {
                this.RemovePerson(personData);
            }
        }

        /// <summary>
        /// Replaces the new primary face of a person by the one the database now holds.
        /// </summary>
        internal void UpdatePrimaryFace(PersonData person)
        {
            if (person == null)
            {
                return;
            }

            this.UpdatePrimaryFace(person, PersonController.GetPrimaryFaceData(person));
        }

        /// <summary>
        /// Sets the primary face of a person.
        /// </summary>
        internal virtual void UpdatePrimaryFace(PersonData person, FaceData newPrimaryFace)
        {
            if (person == null || newPrimaryFace == null)
            {
                return;
            }

            person.PrimaryFaceData = newPrimaryFace;
        }

        /// <summary>
        /// Replaces the data of a person.
        /// </summary>
        internal virtual void UpdatePersonData(PersonData personData)
        {
        }

        /// <summary>
        /// Removes a person deleted elsewhere.
        /// </summary>
        internal virtual void DeletePersonData(PersonData personData)
        {
        }

        /// <summary>
        /// Removes a face deleted elsewhere.
        /// </summary>
        internal virtual void DeleteFaceData(FaceData faceData)
        {
        }

        /// <summary>
        /// Drops held data about removed faces.
        /// </summary>
        internal virtual void RemoveRelativeFaceData(IList<FaceObject> faceObjectList)
        {
        }

        /// <summary>
        /// Copies changed file records into the files of the persons shown.
        /// </summary>
        internal virtual void UpdateFileObjectRelativeData(IList<FileObject> fileObjectList)
        {
            if (fileObjectList == null || this.Model == null || this.Model.PersonDataList == null)
            {
                return;
            }

            foreach (FileObject fileObject in fileObjectList)
            {
                foreach (PersonData personData in this.Model.PersonDataList)
                {
                    foreach (FaceData face in personData.FaceList)
                    {
                        if (face.FileData != null && face.FileData.FileId == fileObject.FileId)
                        {
                            face.FileData.UpdateFileData(fileObject);
                        }
                    }

                    FaceData primaryFace = personData.PrimaryFaceData;
                    if (primaryFace != null && primaryFace.FileData != null && primaryFace.FileData.FileId == fileObject.FileId)
                    {
                        primaryFace.FileData.UpdateFileData(fileObject);
                    }
                }
            }
        }

        /// <summary>
        /// Applies changed face records to the thumbnails shown.
        /// </summary>
        internal virtual void UpdateViewByFaceUpdated(UpdatedCasperObjects updatedCasperObjects)
        {
            if (updatedCasperObjects == null)
            {
                return;
            }

            foreach (FaceObject faceObject in updatedCasperObjects.UpdatedFaceObjects)
            {
                foreach (FaceDataViewModel face in this.EnumDisplayedThumbnails())
                {
                    if (face.FaceId != faceObject.FaceId)
                    {
                        continue;
                    }

                    face.FaceData.FaceObject = faceObject;
                    if (face.ThumbnailDataModel == face.FaceData)
                    {
                        face.UpdateThumbnailItemDataModel(face.FaceData);
                    }
                }
            }
        }

        /// <summary>
        /// Persons of the list that the view does not show yet.
        /// </summary>
        internal IList<PersonObject> GetNoDispViewPersonObjects(IList<PersonObject> personObjectList)
        {
            if (personObjectList == null)
            {
                return new List<PersonObject>();
            }

            return personObjectList.Where(personObject => this.GetPersonData(personObject.PersonId) == null).ToList();
        }

        /// <summary>
        /// Faces of the list that the view does not show yet.
        /// </summary>
        internal IList<FaceObject> GetNoDispViewFaceObject(IList<FaceObject> faceObjectList)
        {
            if (faceObjectList == null)
            {
                return new List<FaceObject>();
            }

            HashSet<int> shownFaceIds = new HashSet<int>();
            if (this.Model != null && this.Model.PersonDataList != null)
            {
                foreach (PersonData personData in this.Model.PersonDataList)
                {
                    shownFaceIds.UnionWith(personData.FaceList.Select(face => face.FaceId));
                }
            }

            return faceObjectList.Where(faceObject => !shownFaceIds.Contains(faceObject.FaceId)).ToList();
        }

        /// <summary>
        /// Takes a face out of its person in the model, moving the primary face first.
        /// </summary>
        private void RemoveFace(FaceData face)
        {
            PersonData owner = face.PersonData;
            if (owner == null)
            {
                return;
            }

            if (owner.FaceList.Count <= 1)
            {
                this.RemovePerson(owner);
                return;
            }

            if (face.IsPrimaryFace())
            {
                this.UpdatePrimaryFace(owner);
            }

            owner.FaceList.Remove(face);
            if (owner.FilePathList != null && face.FileData != null)
            {
                owner.FilePathList.Remove(face.FileData.FullPath);
            }
        }

        #endregion

        #region Focus and scrolling

        /// <summary>
        /// The thumbnail to focus after the faces are removed: the focus if it stays, else a
        /// neighbour, else null.
        /// </summary>
        internal virtual FaceDataViewModel GetNewFocusThumbnail(IList<FaceObject> removeFaceObjectList)
        {
            FaceDataViewModel focused = this.GetFocusedThumbnail();
            if (focused == null || removeFaceObjectList == null)
            {
                return focused;
            }

            bool isFocusedRemoved = false;
            List<FaceDataViewModel> remainder = new List<FaceDataViewModel>();
            foreach (FaceDataViewModel face in this.EnumDisplayedThumbnails())
            {
                bool isRemoved = removeFaceObjectList.Any(faceObject => faceObject.FaceId == face.FaceId);
                if (face == focused)
                {
                    isFocusedRemoved = isRemoved;
                    remainder.Add(face);
                }
                else if (!isRemoved)
                {
                    remainder.Add(face);
                }
            }

            if (!isFocusedRemoved)
            {
                return focused;
            }

            return (remainder.Count > 1) ? SearchNewFocusedThumbnail(remainder, focused) : null;
        }

        /// <summary>
        /// The thumbnail that takes the focus from a removed one: the nearest selected one after
        /// it, else before it, else its neighbour (the previous one when it is last).
        /// </summary>
        protected static FaceDataViewModel SearchNewFocusedThumbnail(IList<FaceDataViewModel> targetList, FaceDataViewModel currentFocusedItem)
        {
            int focusedIndex = targetList.IndexOf(currentFocusedItem);
            for (int i = focusedIndex + 1; i < targetList.Count; i++)
            {
                if (targetList[i].IsSelected)
                {
                    return targetList[i];
                }
            }

            for (int i = focusedIndex - 1; i >= 0; i--)
            {
                if (targetList[i].IsSelected)
                {
                    return targetList[i];
                }
            }

            return (focusedIndex == targetList.Count - 1) ? targetList[focusedIndex - 1] : targetList[focusedIndex + 1];
        }

        /// <summary>
        /// Whether removing faces moves the scroll position.
        /// </summary>
        internal virtual bool IsNeededMoveScrollbarByRemoveFace()
        {
            return true;
        }

        /// <summary>
        /// Whether adding faces moves the scroll position.
        /// </summary>
        internal virtual bool IsNeededMoveScrollbarByAddFace()
        {
            return true;
        }

        /// <summary>
        /// Reads the scroll state from the view: position, first visible face, the face counts of
        /// the persons above it, items per row, row height and the face's index in its person.
        /// </summary>
        internal virtual void GetScrollPositionUpdateInfo(out Dictionary<int, int> updateScrollPosPersonDic, out FaceDataViewModel faceDataViewModel, out double scrollPos, out int rowItemCount, out double thumbnailRowHeight, out int faceIndex)
        {
            updateScrollPosPersonDic = null;
            faceDataViewModel = null;
            scrollPos = 0d;
            rowItemCount = 1;
            thumbnailRowHeight = 0d;
            faceIndex = 0;
            if (this.GetViewportVisibleItemDataCommand == null)
            {
                return;
            }

            IDataObject data = new DataObject();
            this.GetViewportVisibleItemDataCommand.Execute(data);
            object position = data.GetData(PersonConstants.ViewportVisibleItemDataKeyVScrollbarPos);
            if (position is double)
            {
                scrollPos = (double)position;
            }

            faceDataViewModel = data.GetData(PersonConstants.ViewportVisibleItemDataKeyFaceData) as FaceDataViewModel;
            if (faceDataViewModel == null || faceDataViewModel.PersonDataViewModel == null)
            {
                return;
            }

            PersonDataViewModel visiblePerson = faceDataViewModel.PersonDataViewModel;
            rowItemCount = Math.Max(1, visiblePerson.CalculateChildrenPerRow(visiblePerson.AvailableSize));
            thumbnailRowHeight = faceDataViewModel.ThumbnailSize.Height + faceDataViewModel.ThumbnailMargin.Bottom;
            faceIndex = visiblePerson.ThumbnailViewItemViewModels.IndexOf(faceDataViewModel);
            updateScrollPosPersonDic = new Dictionary<int, int>();
            int visibleIndex = this.PersonDataViewModelList.IndexOf(visiblePerson);
            for (int i = 0; i < visibleIndex; i++)
            {
                updateScrollPosPersonDic[this.PersonDataViewModelList[i].PersonId] = this.PersonDataViewModelList[i].PersonFaceCount;
            }
        }

        /// <summary>
        /// Scroll shift when a person above the visible one goes: its header and face rows.
        /// </summary>
        internal virtual double CalcMoveScrollValueByRemovePerson(PersonObject person, Dictionary<int, int> updateScrollPersonDic)
        {
            if (person == null || updateScrollPersonDic == null || !updateScrollPersonDic.ContainsKey(person.PersonId))
            {
                return 0d;
            }

            PersonDataViewModel personDataViewModel = this.GetPersonDataViewModel(person.PersonId);
            FaceDataViewModel face = (personDataViewModel == null) ? null : EnumFaces(personDataViewModel).FirstOrDefault();
            if (face == null)
            {
                return 0d;
            }

            int perRow = Math.Max(1, personDataViewModel.CalculateChildrenPerRow(personDataViewModel.AvailableSize));
            int rows = (updateScrollPersonDic[person.PersonId] + perRow - 1) / perRow;
            return personDataViewModel.HeaderHeight + (rows * (face.ThumbnailSize.Height + face.ThumbnailMargin.Bottom));
        }

        /// <summary>
        /// Scroll shift from persons removed before the visible one; covered per person by
        /// CalcMoveScrollValueByRemovePerson here.
        /// </summary>
        internal virtual double CalcMoveScrollValueByCurrentVisiblePersonUpdate(IList<PersonObject> personObjList, Dictionary<int, int> updateScrollPersonDic, int rowItemCount, double thumbnailRowHeight)
        {
            return 0d;
        }

        /// <summary>
        /// Face ids of the person of the given face, in display order.
        /// </summary>
        internal IList<int> GetCurrentViewFaceIdList(FaceDataViewModel faceDataViewModel)
        {
            if (faceDataViewModel == null || faceDataViewModel.PersonDataViewModel == null)
            {
                return new List<int>();
            }

            return EnumFaces(faceDataViewModel.PersonDataViewModel).Select(face => face.FaceId).ToList();
        }

        #endregion

        #region Drag

        /// <summary>
        /// Ends the drag in progress.
        /// </summary>
        internal void DisposeDragData()
        {
            this.DisposeDragData(this.DragData);
        }

        /// <summary>
        /// Ends a drag: clears the dragging marks of its items and closes the ghost.
        /// </summary>
        protected void DisposeDragData(IDataObject dragData)
        {
            IList items = (dragData == null) ? null : dragData.GetData(PersonConstants.DataFormatDataContext) as IList;
            if (items != null)
            {
                foreach (object item in items)
                {
                    FaceDataViewModel face = item as FaceDataViewModel;
                    PersonDataViewModel person = item as PersonDataViewModel;
                    if (face != null)
                    {
                        face.IsDragging = false;
                    }
                    else if (person != null && person.PrimaryFaceDataViewModel != null)
                    {
                        person.PrimaryFaceDataViewModel.IsDragging = false;
                    }
                }
            }

            if (this.DragGhost != null)
            {
                this.DragGhost.Close();
                this.DragGhost = null;
            }

            this.DragData = null;
        }

        #endregion

        #region Host requests and helpers

        /// <summary>
        /// Asks the tree to refresh the registered persons.
        /// </summary>
        protected void RequestUpdateTreeNode()
        {
            PersonController.RequestUpdateTreeNode();
        }

        /// <summary>
        /// Asks the tree to add a node for a person.
        /// </summary>
        protected void RequestCreateTreeNode(PersonData person)
        {
            if (person != null)
            {
                ExternalAccessHelper.RequestCreateTreeNode(person);
            }
        }

        /// <summary>
        /// Asks the folder view to show a folder with files selected.
        /// </summary>
        protected void RequestOpenFolder(string folderPath, IList<string> selectItemPathList, string focusedItemPath)
        {
            ExternalAccessHelper.RequestOpenFolder(folderPath, selectItemPathList, focusedItemPath);
        }

        /// <summary>
        /// The paths without duplicates, sorted.
        /// </summary>
        protected static List<string> GetUniquePathList(List<string> pathList)
        {
            return new List<string>(PersonAddOnHelper.GetUniquePathList(pathList));
        }

        /// <summary>
        /// The selected paths without duplicates.
        /// </summary>
        private IList<string> GetSelectedImageUniquePathList()
        {
            return GetUniquePathList(this.GetSelectedImagePathList() ?? new List<string>());
        }

        /// <summary>
        /// The thumbnails shown: the primary face of each person in the group view, the faces
        /// of each person otherwise.
        /// </summary>
        private IEnumerable<FaceDataViewModel> EnumDisplayedThumbnails()
        {
            foreach (PersonDataViewModel person in this.PersonDataViewModelList)
            {
                if (this.ViewType != PersonViewType.RegisteredPersonGroupView)
                {
                    foreach (FaceDataViewModel face in EnumFaces(person))
                    {
                        yield return face;
                    }
                }
                else if (person.PrimaryFaceDataViewModel != null)
                {
                    yield return person.PrimaryFaceDataViewModel;
                }
            }
        }

        /// <summary>
        /// The face view models of a person in display order.
        /// </summary>
        private static IEnumerable<FaceDataViewModel> EnumFaces(PersonDataViewModel person)
        {
            return person.ThumbnailViewItemViewModels.OfType<FaceDataViewModel>();
        }

        #endregion
    }
}
