/*
 * Drives a thumbnail view of named persons that shows one primary face per person. The persons are
 * held in the inherited PersonDataViewModelList, which a single RegisteredPersonGroupViewModel
 * shares and which is rebuilt when the "PersonModel" property changes. User actions arrive as
 * commands and context-menu gestures: rename, merge with a candidate, profile dialog, drag and
 * drop, double click, rating, delete and select all. Rename, delete, rating, merge and profile
 * edits write through PersonController or PersonDBHelper, and the view models change only for
 * writes that return true. Focus and selection changes raised by the person and face view models
 * refresh the information panel and the average rating of the selection. Background registration
 * through CasperHelper is stopped while the profile dialog or a drag runs and is started again
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.Properties;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ContextMenu;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ProfileDialog;
using Selnevel.VeinApp.FuncUnit.Person.PersonRes;
using Selnevel.VeinApp.Helper.DBHelper;
using CASPERUtility;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup
{
    internal class RegisteredPersonGroupViewController : PersonViewControllerBase
    {
        #region Private Members

        /// <summary>
        /// Drag payload built by ExecutePreviewDragCommand and published through the DragDropData
        /// property, so the bound view sees a change notification for each new drag.
        /// </summary>
        private IDataObject _DragDropData;
        /// <summary>
        /// Lives only for one showing of the profile dialog: ExecuteRegisterProfile creates it when
        /// null and sets it back to null in its finally block.
        /// </summary>
        private ProfileDialogViewModel dialogViewModel;
        /// <summary>
        /// Built once in the constructor from the relationship resource XML, then handed to every
        /// profile dialog so they all share the same items.
        /// </summary>
        private ObservableCollection<ComboBoxItem> relationshipComboBoxItems;
        /// <summary>
        /// Filled on the worker thread by SelectAllThumbnail and read later on the UI dispatcher by
        /// the callback queued in SelectAllThumbnailItems.
        /// </summary>
        private IList<FaceDataViewModel> SelectedAllItems;
        /// <summary>
        /// Focus target chosen by SelectAllThumbnail: either the focus item passed in or, when that
        /// is null, the first person's primary face.
        /// </summary>
        private FaceDataViewModel SelectedAllFocusedItem;
        /// <summary>
        /// Guards ExecuteRegisterProfileCommand against running again while a profile dialog from
        /// an earlier call is still open.
        /// </summary>
        private bool IsExecuteRegisterEvent = false;
        private PersonDataViewModel _CurrentPersonDataViewModel;
        /// <summary>
        /// Selection list bound to the view; it holds FaceDataViewModel entries, one primary face
        /// per selected person.
        /// </summary>
        private IList selectedItems;
        /// <summary>
        /// Commands below are created lazily by their property getters and then reused for the
        /// controller's lifetime.
        /// </summary>
        private ICommand profileCommand;
        private ICommand renameEditCompleteCommand;
        private ICommand updateCandidatePersonCommand;
        private ICommand _PrepareDragCommand;
        private ICommand _PreviewDragCommand;
        private ICommand _DraggingCommand;
        private ICommand _AfterDragCommand;
        private ICommand _PreviewMouseDoubleClickCommand;

        #endregion

        #region Public Members

        public IDataObject DragDropData
        {
            get { return this._DragDropData; }
            set
            {
                // A notification is raised only for a different object reference, so setting the
                // same payload twice does not notify the view twice.
                if (!ReferenceEquals(this._DragDropData, value))
                {
                    this._DragDropData = value;
                    OnPropertyChanged("DragDropData");
                }
            }
        }

        /// <summary>
        /// After InitializePersonDataViewModelList this holds exactly one entry, the shared
        /// RegisteredPersonGroupViewModel.
        /// </summary>
        public ObservableCollection<RegisteredPersonGroupViewModel> RegisteredPersonGroupViewModelList { get; set; }

        public RegisteredPersonGroupViewModel RegisteredPersonGroupViewModel { get; set; }

        /// <summary>
        /// Set when a primary face gains focus and by ExecuteRegisterProfile;
        /// RegisterCommandExecuted and ExecuteUpdateCandidatePersonCommand act on whichever person
        /// this holds.
        /// </summary>
        public PersonDataViewModel CurrentPersonDataViewModel
        {
            get { return this._CurrentPersonDataViewModel; }
            set
            {
                if (ReferenceEquals(this._CurrentPersonDataViewModel, value) == false)
                {
                    this._CurrentPersonDataViewModel = value;
                    this.OnPropertyChanged("CurrentPersonDataViewModel");
                }
            }
        }

        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItemViewModels { get; set; }

        public IList SelectedItems
        {
            get { return selectedItems; }
            set
            {
                // The comparison on IList is by reference, so only assigning a different list
                // instance raises "SelectedItems"; Clear and Add on the current list raise nothing
                // here.
                if (selectedItems != value)
                {
                    selectedItems = value;
                    OnPropertyChanged("SelectedItems");
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes to its own PropertyChanged first, so a later "PersonModel" change rebuilds
        /// the person view models through RegisteredPersonGroupViewPropertyChanged.
        /// </summary>
        internal RegisteredPersonGroupViewController()
        {
            ViewType = Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants.PersonViewType.RegisteredPersonGroupView;
            IsSortable = false;

            PropertyChanged += RegisteredPersonGroupViewPropertyChanged;

            this.RegisteredPersonGroupViewModelList = new ObservableCollection<RegisteredPersonGroupViewModel>();

            CreateActionButtons(PersonRes.Resources.RegisteredPersonGroupActionItems, this.ActionButtonCollection);
            CreateContextMenuItems();
            CreateRelationshipComboBox();
            
            // Records this controller's type as the transit hold object; OnUninitialize compares
            // against it before releasing the interrupt panel.
            PersonAddOnMain.ApplicationCurrentDataModel.TransitHoldObject = this.GetType();

            // Runs the collection handler once with a Reset so the interrupt panel matches the
            // list before any real change arrives; an empty list at this point requests the panel.
            PersonDataViewModelList_CollectionChanged(PersonDataViewModelList, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            // Subscribed only after the manual call above, so that initial state is applied once
            // and later adds or removes keep it in step.
            PersonDataViewModelList.CollectionChanged += PersonDataViewModelList_CollectionChanged;
        }
        #endregion

        #region Override Method
        
        public override void CreateView(Window owner, PersonController controller)
        {
            // The survey counter below is incremented only when the base call leaves a Model in
            // place.
            base.CreateView(owner, controller);

            if (this.Model == null)
                return;
                
            PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameLaunchPV);
        }

        public override bool ChangeRegisteredPersonView(int personId)
        {           
            // Forwards the person id to the parent controller, which performs the actual switch of
            // view.
            return this.ParentController.ChangeRegisteredPersonView(personId);
        }

        /// <summary>
        /// Applies the same rate to the primary face of each person; returns false, and changes
        /// nothing, when no model is loaded.
        /// </summary>
        internal override bool UpdateThumbnailSize(double rate)
        {
            if (Model == null)
                return false;
            
            foreach(PersonDataViewModel vm in PersonDataViewModelList)
            {
                vm.PrimaryFaceDataViewModel.ThumbnailImageRate = rate;
            }
         
            return true;
        }
        
        internal override void ChangePersonView()
        {
            // Nothing happens when no person is current or while the current person's name is
            // being edited, so an open rename is not interrupted by a view change.
            PersonDataViewModel currentPerson = this.GetCurrentPersonDataViewModel();
                
            if (currentPerson == null)
                return;
                
            if( currentPerson.PrimaryFaceDataViewModel.IsEditing )
                return;
                
            this.ParentController.ChangeRegisteredPersonView(currentPerson.PersonId);
        }

        /// <summary>
        /// Edit mode starts only when UpdateScrollPosition returns true; if
        /// UpdateScrollPositionCommand is unset or refuses the face, the thumbnail stays out of
        /// edit mode.
        /// </summary>
        internal override void ChangeEditMode()
        {
            FaceDataViewModel vm = this.GetFocusedThumbnail();
            
            if(vm == null)
                return;
            bool isScrolllUpdated = this.UpdateScrollPosition(vm);
            
            if (isScrolllUpdated == true)
                vm.IsEditing = true;
        }
        
        /// <summary>
        /// Changes only the displayed name of the first person whose id matches; nothing is written
        /// to the store here.
        /// </summary>
        internal void RenamePerson(int personId, string personName)
        {
            foreach (PersonDataViewModel viewModel in PersonDataViewModelList)
            {
                if (viewModel.PersonId == personId)
                {
                    viewModel.PersonName = personName;
                    break;
                }
            }
        }

        /// <summary>
        /// Persons are removed here by clearing their stored name through SetPersonName with an
        /// empty string; on success the view model is dropped from both the visible list and
        /// allPerson.
        /// </summary>
        internal void DeletePersons()
        {
            bool error = false;

            PersonDataViewModel vm = GetCurrentPersonDataViewModel();

            if (vm == null)
                return;

            if (vm.PrimaryFaceDataViewModel.IsEditing)
                return;

            // The default button is Yes; only an explicit No cancels the delete.
            MessageBoxResult dialogResult = VAMessageBox.Show(this.OwnerWindow, Properties.Resources.OperationOfDelete,
                MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);

            if (dialogResult == MessageBoxResult.No)
                return;

            // Store writes are done in this first pass and the successes collected, so the second
            // pass can remove items without changing PersonDataViewModelList while it is being
            // enumerated.
            List<PersonDataViewModel> listPersonDataViewModel = new List<PersonDataViewModel>();
            foreach (PersonDataViewModel personDataViewModel in PersonDataViewModelList)
            {
                if (personDataViewModel.IsSelected)
                {
                    // PersonState is set to 1 before the store write and to 2 when the write
                    // fails; a failed person stays in the list.
                    personDataViewModel.PersonState = 1;
                    bool isDeleteSuccess = PersonController.SetPersonName(personDataViewModel.PersonData, string.Empty);
                    if (!isDeleteSuccess)
                    {
                        personDataViewModel.PersonState = 2;
                        error = true;
                        continue;
                    }

                    listPersonDataViewModel.Add(personDataViewModel);
                }
            }

            foreach (PersonDataViewModel personDataViewModel in listPersonDataViewModel)
            {
                // Focus is moved before removal while removeIndex is still valid. Example with
                // three persons: focus at index 2 (the last) moves to index 1; focus at index 0 or
                // 1 moves to the next index; a single remaining person leaves nothing to focus, so
                // the information panel is cleared instead.
                if (personDataViewModel.PrimaryFaceDataViewModel.IsFocused)
                {
                    int removeIndex = PersonDataViewModelList.IndexOf(personDataViewModel);

                    if (PersonDataViewModelList.Count == 1)
                    {
                        PersonAddOnMain.ApplicationCurrentDataModel.InformationData = null;
                    }
                    else if( 1 < PersonDataViewModelList.Count && (PersonDataViewModelList.Count - 1) <= removeIndex )
                    {
                        PersonDataViewModelList[removeIndex - 1].PrimaryFaceDataViewModel.IsFocused = true;
                    }
                    else
                    {
                        PersonDataViewModelList[removeIndex + 1].PrimaryFaceDataViewModel.IsFocused = true;
                    }
                }

                personDataViewModel.PrimaryFaceDataViewModel.IsSelected = false;
                // Keeps the shared allPerson list in step with the visible list.
                RemoveCandidatePerson(personDataViewModel.PersonId);
                PersonDataViewModelList.Remove(personDataViewModel);
            }
            
            // Failures produce a single error message after all successful deletions have already
            // been applied.
            if (error)
            {
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
            }

            // The tree is refreshed and remaining selections cleared even when some deletes
            // failed.
            this.RequestUpdateTreeNode();

            foreach (PersonDataViewModel viewModel in PersonDataViewModelList)
            {
                if (viewModel.PrimaryFaceDataViewModel.IsSelected)
                {
                    viewModel.PrimaryFaceDataViewModel.IsSelected = false;
                }
            }

            // Display Information about selected thumbnail
            this.SetInformationData(null);

        }
        
        /// <summary>
        /// Removes the view model for one id without any store write; the break right after Remove
        /// keeps the foreach from continuing over the modified collection.
        /// </summary>
        internal void DeletePersons(int personId)
        { 
            foreach (PersonDataViewModel viewModel in PersonDataViewModelList)
            {
                if (viewModel.PersonId == personId)
                {
                    PersonDataViewModelList.Remove(viewModel);
                    break;
                }
            }
            
            // allPerson is cleaned up even when no visible view model matched the id.
            this.RemoveCandidatePerson(personId);  
            SetInformationData();
        }

        internal override void UpdatePrimaryFace(PersonData person, FaceData newPrimaryFace)
        {            
            // Returns quietly when either argument is null or the person is not shown in this
            // view.
            if (person == null || newPrimaryFace == null)
                return;
            
            PersonDataViewModel viewModel = this.GetPersonDataViewModel(person.ID);
            if (viewModel == null)
                return;

            viewModel.ChangePrimaryFaceData(newPrimaryFace);
        }

        /// <summary>
        /// Finds the first entry in the shared allPerson list with this id and removes it after the
        /// loop, so the list is not modified during enumeration.
        /// </summary>
        private void RemoveCandidatePerson(int personId)
        {
            PersonDataViewModel viewModel = null;
            foreach (PersonDataViewModel person in allPerson)
            {
                if (person.PersonId == personId)
                {
                    viewModel = person;
                    break;
                }
            }

            if (viewModel != null)
            {
                allPerson.Remove(viewModel);
            }
        }

        /// <summary>
        /// For each selected person, SetRating is applied to all of its faces in the store; only
        /// after it succeeds is the in-memory FileData rating updated. Persons whose write fails
        /// are skipped.
        /// </summary>
        internal override void ChangeThumbnailRate(int rate)
        {
            bool updated = false;
            bool error = false;
            foreach (PersonDataViewModel viewModel in PersonDataViewModelList)
            {
                if (viewModel.IsSelected)
                {
                    bool isRatingChanged = PersonDBHelper.SetRating(viewModel.PersonData.FaceList, rate);
                    if (isRatingChanged == false)
                    {
                        error = true;
                        continue;
                    }

                    foreach (FaceData face in viewModel.PersonData.FaceList)
                    {
                        face.FileData.Rating = rate;
                    }
                    updated = true;
                }
            }

            // The shared selected-rate value changes only if at least one person's rating was
            // written.
            if (updated)
            {
                PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;
            }
        }

        internal override void SelectAllThumbnailItems()
        {
            // Does nothing while the current person's name is being edited.
            PersonDataViewModel personViewModel = GetCurrentPersonDataViewModel();
            if (personViewModel != null && personViewModel.PrimaryFaceDataViewModel.IsEditing)
                return;

            // The existing selection list is reused when present, so its reference and the bound
            // view stay the same.
            if (SelectedItems != null)
                SelectedItems.Clear();
            else
                SelectedItems = new List<FaceDataViewModel>();

            // The focused face is read before the fallback below; when nothing was focused,
            // viewModel stays null even after the first person receives focus.
            FaceDataViewModel viewModel = GetFocusedThumbnail();

            if (viewModel == null && 0 < PersonDataViewModelList.Count)
                this.SetThumbnailFocus(this.PersonDataViewModelList[0].PrimaryFaceDataViewModel);

            // Large lists take the background path with a wait dialog. Example: with
            // BackGroundSelectAllCount at 500, 600 persons go to the background, 499 are selected
            // inline.
            if (PersonDataViewModelList.Count >= ApplicationEnvironment.BackGroundSelectAllCount)
            {
                // SelectAllBackground returns after the wait dialog handling completes; the worker
                // has then filled SelectedAllItems and SelectedAllFocusedItem.
                this.SelectAllBackground(this.PersonDataViewModelList, viewModel);
                Action dlgSelect = new Action(delegate()
                {
                    SelectedItems = SelectedAllItems as IList;
                    this.SetThumbnailFocus(this.SelectedAllFocusedItem);
                });
                // Queued at Input priority, so the new selection list and focus are applied on the
                // UI thread after the current work finishes rather than inside this call.
                Application.Current.Dispatcher.BeginInvoke(dlgSelect, System.Windows.Threading.DispatcherPriority.Input);
            }
            else
            {
                // Inline path: every person is selected and its primary face added to
                // SelectedItems; when nothing was focused, the first person's face is focused
                // once, guarded by hasFocus.
                bool hasFocus = false;
                foreach (PersonDataViewModel vm in PersonDataViewModelList)
                {
                    vm.IsSelected = true;
                    if (viewModel == null && hasFocus == false)
                    {
                        this.SetThumbnailFocus(PersonDataViewModelList[0].PrimaryFaceDataViewModel);
                        hasFocus = true;
                    }
                    SelectedItems.Add(vm.PrimaryFaceDataViewModel);
                }
            }
        }

        /// <summary>
        /// Arguments are packed into a string-keyed dictionary for the thread start; the keys must
        /// match those read in ExecuteSelectAllBackground.
        /// </summary>
        private void SelectAllBackground(ObservableCollection<PersonDataViewModel> itemViewModel, object focusItem)
        {
            using (WaitDialogViewModel viewModel = new WaitDialogViewModel())
            {
                viewModel.Title = ApplicationEnvironment.ApplicationName;
                viewModel.Message = Properties.Resources.PersonDialogStatusInProcessing;
                viewModel.IsCloseButtonEnabled = false;

                Thread waitThread = new Thread(ExecuteSelectAllBackground);
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("WaitDialogViewModel", viewModel);
                param.Add("ListBoxItemViewModel", itemViewModel);
                param.Add("FocusItem", focusItem);
                waitThread.Start(param);

                // The wait dialog is passed to PersonViewCommandExecute, and the using block
                // disposes it once that call returns.
                PersonCommandManager.PersonViewCommandExecute(viewModel);
            }
        }

        /// <summary>
        /// Runs on the worker thread: it waits until the dialog is shown, selects every person,
        /// then closes the dialog.
        /// </summary>
        private void ExecuteSelectAllBackground(object args)
        {
            Dictionary<string, object> param = args as Dictionary<string, object>;
            WaitDialogViewModel viewModel = param["WaitDialogViewModel"] as WaitDialogViewModel;
            ObservableCollection<PersonDataViewModel> itemViewModel = param["ListBoxItemViewModel"] as ObservableCollection<PersonDataViewModel>;
            object focusItem = param["FocusItem"];

            if (viewModel == null)
                return;

            if (itemViewModel == null)
                return;

            viewModel.WaitForDialogShow();

            this.SelectAllThumbnail(itemViewModel, focusItem);

            viewModel.Close();
        }

        /// <summary>
        /// Each person is selected and its primary face collected; when no focus item was given,
        /// the first person's primary face becomes the focus target.
        /// </summary>
        private void SelectAllThumbnail(ObservableCollection<PersonDataViewModel> personDataViewModel, object FocusItem)
        {
            try
            {
                SelectedAllItems = new List<FaceDataViewModel>();
                this.SelectedAllFocusedItem = FocusItem as FaceDataViewModel;

                foreach (PersonDataViewModel viewModel in personDataViewModel)
                {
                    if (this.SelectedAllFocusedItem == null)
                        this.SelectedAllFocusedItem = viewModel.PrimaryFaceDataViewModel;

                    viewModel.IsSelected = true;
                    SelectedAllItems.Add(viewModel.PrimaryFaceDataViewModel);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException e)
            {
                throw new VAOutOfMemoryException(e.Message, e);
            }
            catch (Exception e)
            {
                throw new VAUnknownException(e.Message, e);
            }
        }

        /// <summary>
        /// Returns true only when SelectedItems is null or empty.
        /// </summary>
        internal override bool CanExecuteContextMenuSelectAll()
        {
            // Present Viewera don't allow to execute SelectAll by Context menu.
            if (SelectedItems != null && 0 < SelectedItems.Count)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Each selected person is reread from the store by id, so the paths come from the stored
        /// face list rather than the in-memory one; each path joins folder and file name.
        /// </summary>
        internal override List<string> GetSelectedImagePathList()
        {
            List<string> imagePathList = new List<string>();

            foreach (PersonDataViewModel vm in PersonDataViewModelList)
            {
                if (vm.IsSelected)
                {
                    PersonData person = PersonDBHelper.GetPersonData(vm.PersonId);
                    foreach (FaceData face in person.FaceList)
                    {
                        string filePath = Path.Combine(face.FileData.FileObject.FolderPath, face.FileData.FileObject.FileName);
                        imagePathList.Add(filePath);
                    }
                }
            }

            return imagePathList;
        }

        internal override bool CanExecuteOpenFolder()
        {
            // Open folder is always disabled in this view.
            return false;
        }

        /// <summary>
        /// True when any FaceDataViewModel in the current selection is in edit mode; entries of
        /// other types are ignored, and a null selection gives false.
        /// </summary>
        internal bool HasEditingTextBox()
        {
            if (SelectedItems == null)
                return false;

            foreach (object item in SelectedItems)
            {
                FaceDataViewModel vm = item as FaceDataViewModel;
                if (vm != null && vm.IsEditing)
                    return true;
            }


            return false;
        }

        internal override bool HasEditingTextBoxView()
        {
            return this.HasEditingTextBox();
        }

        /// <summary>
        /// A new face is appended to its person's data only when that person's state is named. The
        /// method returns null, so no thumbnail is added; this view shows one thumbnail per person,
        /// not per face.
        /// </summary>
        internal override FaceDataViewModel AddFace(FaceData faceData)
        {
            if (faceData.PersonData.PersonObject.PersonState == DBDefines.PersonStateNamed)
            {
                faceData.PersonData.FaceList.Add(faceData);
                faceData.PersonData.FilePathList.Add(faceData.FileData.FullPath);
            }

            return null;
        }

        internal override void RemoveAllPerson()
        {
            base.RemoveAllPerson();
            // The information panel is recomputed after the base class has cleared the persons.
            this.SetInformationData();
        }

        /// <summary>
        /// Cancels only the first person whose primary face is editing but lacks keyboard focus:
        /// the cancel flag is raised first, then edit mode and IsOpen are cleared.
        /// </summary>
        internal override void CancelEditName()
        {
            foreach (PersonDataViewModel viewModel in this.PersonDataViewModelList)
            {
                if (viewModel.PrimaryFaceDataViewModel.HasFocus == false && viewModel.PrimaryFaceDataViewModel.IsEditing)
                {
                    viewModel.PrimaryFaceDataViewModel.IsEditTextCancel = true;
                    viewModel.PrimaryFaceDataViewModel.IsEditing = false;
                    viewModel.PrimaryFaceDataViewModel.IsOpen = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first primary face whose IsFocused is true, or null when none is focused.
        /// </summary>
        internal override FaceDataViewModel GetFocusedThumbnail()
        {
            foreach (PersonDataViewModel vm in this.PersonDataViewModelList)
            {
                if (vm.PrimaryFaceDataViewModel.IsFocused == true)
                    return vm.PrimaryFaceDataViewModel;
            }
            return null;
        }

        /// <summary>
        /// Chooses which primary face should hold focus after the faces in removeFaceObjectList are
        /// removed. Removed unfocused faces are left out of the candidates, while the focused face
        /// always stays in so the search has a reference point. Example: persons A (focused), B and
        /// C with A and B removed gives candidates [A, C], and the search runs. Removing A when it
        /// is the only person gives [A], so the result is null.
        /// </summary>
        internal override FaceDataViewModel GetNewFocusThumbnail(IList<FaceObject> removeFaceObjectList)
        {
            FaceDataViewModel primaryFaceViewModel = this.GetFocusedThumbnail();
            if (primaryFaceViewModel == null)
                return null;

            bool removeFaceObjectListContainsFocusedFace = false;
            List<FaceDataViewModel> destinationFaceViewModelList = new List<FaceDataViewModel>();
            bool isContainRemoveFaceObjectList;

            foreach (PersonDataViewModel pvm in this.PersonDataViewModelList)
            {
                isContainRemoveFaceObjectList = false;

                foreach (FaceObject faceObj in removeFaceObjectList)
                {
                    if (faceObj.FaceId == pvm.PrimaryFaceDataViewModel.FaceData.FaceObject.FaceId)
                    {
                        if (faceObj.FaceId != primaryFaceViewModel.FaceData.FaceObject.FaceId)
                        {
                            isContainRemoveFaceObjectList = true;
                            break;
                        }
                        // A second match of the focused face id only breaks; the flag is already
                        // set and the focused person stays a candidate.
                        if (removeFaceObjectListContainsFocusedFace == true)
                        {
                            break;
                        }
                        removeFaceObjectListContainsFocusedFace = true;
                        break;  // The face set to primaryFaceViewModel is case "isContainRemoveFaceObjectList == false".
                    }
                }

                if (isContainRemoveFaceObjectList == false)
                {
                    destinationFaceViewModelList.Add(pvm.PrimaryFaceDataViewModel);
                }
            }

                        
            if (1 < destinationFaceViewModelList.Count)
            {
                if (removeFaceObjectListContainsFocusedFace == true)
                {
                    // Search New Focused Thumbnail.
                    return PersonViewControllerBase.SearchNewFocusedThumbnail(destinationFaceViewModelList, primaryFaceViewModel);
                }
                else
                {
                    // Focused Thumbnail isn't deleted.
                    return primaryFaceViewModel;
                }
            }
            else if (removeFaceObjectListContainsFocusedFace == true)
            {
                // only focused thumbnail.
                return null;
            }

            return primaryFaceViewModel;
        }

        internal override void SetThumbnailFocus(FaceDataViewModel faceDataViewModel)
        {
            if (faceDataViewModel != null)
            {
                faceDataViewModel.IsFocused = true;
            }
            SetInformationData();
        }

        internal override double CalcMoveScrollValueByRemovePerson(PersonObject person, Dictionary<int, int> updateScrollPersonDic)
        {
            // Always 0 in this view, so removing a person never shifts the scroll position here.
            return 0;   // Not Support.
        }

        internal override double CalcMoveScrollValueByCurrentVisiblePersonUpdate(IList<PersonObject> personObjList, Dictionary<int, int> updateScrollPersonDic, int rowItemCount, double thumbnailRowHeight)
        {
            // Search Move Position Method.
            double movePosition = 0;            
            // Counts the persons in personObjList whose ids are keys of updateScrollPersonDic,
            // turns that count into rows (rounding up), and multiplies by the row height. Example:
            // 7 matches at 3 per row gives 2 full rows plus 1 partial, so 3 rows; at a height of
            // 120 the result is 360.
            IList<PersonObject> joinPersonObjList = null;

            // A null list or dictionary gives 0.
            if (personObjList == null || updateScrollPersonDic == null)
                return movePosition;

            joinPersonObjList = new List<PersonObject>();
            foreach (PersonObject personObj in personObjList)
            {
                if (updateScrollPersonDic.ContainsKey(personObj.PersonId))
                    joinPersonObjList.Add(personObj);
            }


            int currentThumbnailRow = joinPersonObjList.Count / rowItemCount;
            if (0 < (joinPersonObjList.Count % rowItemCount))
                currentThumbnailRow ++;	// Add Last Line.

            movePosition = currentThumbnailRow * thumbnailRowHeight;

            return movePosition;
        }

        /// <summary>
        /// Adding or removing faces never moves the scrollbar in this view, as both of these return
        /// false.
        /// </summary>
        internal override bool IsNeededMoveScrollbarByRemoveFace()
        {
            return false;
        }

        internal override bool IsNeededMoveScrollbarByAddFace()
        {
            return false;
        }

        internal override void GetScrollPositionUpdateInfo(out Dictionary<int, int> updateScrollPosPersonDic, out FaceDataViewModel faceDataViewModel, out double scrollPos, out int rowItemCount, out double thumbnailRowHeight, out int faceIndex)
        {
            // Defaults are returned when the viewport command is unset or reports no face;
            // rowItemCount defaults to 1, not 0.
            rowItemCount = 1;
            faceIndex = 0;
            scrollPos = 0d;
            faceDataViewModel = null;
            thumbnailRowHeight = 0d;
            updateScrollPosPersonDic = null;

            if (this.GetViewportVisibleItemDataCommand != null)
            {
                IDataObject data = new DataObject();
                // The view fills this DataObject under the keys "VScrollbarPos" and "FaceData"; a
                // missing or non-double scroll position leaves 0.
                this.GetViewportVisibleItemDataCommand.Execute(data);

                object objScrollPos = data.GetData("VScrollbarPos");
                if (objScrollPos != null && objScrollPos is double)
                    scrollPos = (double)objScrollPos;

                faceDataViewModel = data.GetData("FaceData") as FaceDataViewModel;
                if (faceDataViewModel != null)
                {
                    PersonDataViewModel personViewModel = faceDataViewModel.PersonDataViewModel;
                    
                    // The row height is the thumbnail height plus its bottom margin, and the
                    // number per row comes from the group view model's available size.
                    rowItemCount = RegisteredPersonGroupViewModel.CalculateChildrenPerRow(RegisteredPersonGroupViewModel.AvailableSize);
                    thumbnailRowHeight = faceDataViewModel.ThumbnailSize.Height + faceDataViewModel.ThumbnailMargin.Bottom;
                    faceIndex = RegisteredPersonGroupViewModel.ThumbnailViewItemViewModels.IndexOf(faceDataViewModel);

                    // Maps each person shown before the visible face's person to its face count.
                    // Example: when the visible face belongs to the fourth person, the first three
                    // persons are added.
                    updateScrollPosPersonDic = new Dictionary<int, int>();

                    int viewModelIndex = this.RegisteredPersonGroupViewModel.PersonDataViewModelList.IndexOf(personViewModel);
                    for (int i = 0; i < viewModelIndex; i++)
                    {
                        PersonDataViewModel viewModel = this.RegisteredPersonGroupViewModel.PersonDataViewModelList[i];
                        updateScrollPosPersonDic.Add(viewModel.PersonId, viewModel.PersonFaceCount);
                    }
                }
            }
        }
        #endregion

        #region Internal Methods

        
        /// <summary>
        /// Clear Main View's resource. Called by PersonController in case press close button.
        /// </summary>
        protected override void OnUninitialize()
        {
            // The handler added in the constructor is detached first, so clearing the list below
            // does not toggle the interrupt panel again.
            if (PersonDataViewModelList != null)
                PersonDataViewModelList.CollectionChanged -= PersonDataViewModelList_CollectionChanged;

            // If current navigation is Person, navigation bar isn't lock.
            if (PersonAddOnMain.ApplicationCurrentDataModel.TransitHoldObject as Type == GetType())
                PersonAddOnMain.RequestInterruptPanel(false);

            // Person and group view models are released before the base uninitialize, then the
            // context menu items, then the handler, command manager and model.
            ClearRegisteredPersonGroupViewModelList();
            ClearPersonDataViewModelList();
            base.OnUninitialize();

            // Each menu item is uninitialized before the collection is cleared and dropped.
            if (ContextMenuItemViewModels != null)
            {
                foreach (ContextMenuItemViewModel viewModel in ContextMenuItemViewModels)
                {
                    viewModel.Uninitialize();
                }
                ContextMenuItemViewModels.Clear();
                ContextMenuItemViewModels = null;
            }

            PropertyChanged -= RegisteredPersonGroupViewPropertyChanged;

            // Model is uninitialized and set to null last, after everything that could still refer
            // to it has been released.
            PersonCommandManager.Uninitialize();
            if (Model != null)
            {
                Model.Uninitialize();
                Model = null;
            }

        }

        /// <summary>
        /// Detaches PersonDataViewModelChanged from both the person view model and its primary
        /// face, the two subscriptions made by CreatePersonDataViewModel and
        /// InitializePersonDataViewModelList, before the base clears the list.
        /// </summary>
        internal override void ClearPersonDataViewModelList()
        {
            if (PersonDataViewModelList == null)
                return;

            foreach (PersonDataViewModel viewModel in PersonDataViewModelList)
            {
                viewModel.PropertyChanged -= PersonDataViewModelChanged;
                viewModel.PrimaryFaceDataViewModel.PropertyChanged -= PersonDataViewModelChanged;
                viewModel.Uninitialize();
            }

            base.ClearPersonDataViewModelList();
        }

        /// <summary>
        /// The group view model is created once and then reused; clearing PersonDataViewModelList
        /// raises a Reset, which updates the interrupt panel through the collection handler.
        /// </summary>
        private void InitializePersonDataViewModelList()
        {
            this.RegisteredPersonGroupViewModelList.Clear();

            if (this.RegisteredPersonGroupViewModel == null)
            {
                this.RegisteredPersonGroupViewModel = new RegisteredPersonGroupViewModel(this);
            }

            PersonDataViewModelList.Clear();
            foreach (PersonData person in this.Model.PersonDataList)
            {
                PersonDataViewModel personViewModel = CreatePersonDataViewModel(person);

                if (personViewModel != null)
                {
                    // Subscribing to the primary face is what lets IsFocused changes reach
                    // PersonDataViewModelChanged, because that handler acts on focus only when the
                    // sender is a FaceDataViewModel.
                    personViewModel.PrimaryFaceDataViewModel.PropertyChanged += PersonDataViewModelChanged;
                    PersonDataViewModelList.Add(personViewModel);
                }
            }
            // The group view model shares this same collection instance, so later adds and removes
            // here show in the group view without copying.
            this.RegisteredPersonGroupViewModel.PersonDataViewModelList = PersonDataViewModelList;

            RegisteredPersonGroupViewModelList.Add(this.RegisteredPersonGroupViewModel);
        }

        /// <summary>
        /// The thumbnail's rename, merge and edit-mode commands are wired back to this controller,
        /// so actions on a thumbnail run the handlers in this class.
        /// </summary>
        private PersonDataViewModel CreatePersonDataViewModel(PersonData personData)
        {
            PersonDataViewModel vm = new PersonDataViewModel(personData, ViewType);
            vm.PropertyChanged += PersonDataViewModelChanged;
            vm.RenameEditCompleteCommand = this.RenameEditCompleteCommand;
            vm.UpdateCandidatePersonCommand = this.UpdateCandidatePersonCommand;
            vm.ChangeTextEditableModeCommand = this.ChangeTextEditableModeCommand;
            return vm;
        }

        private void CreateContextMenuItems()
        {
            // Rating submenu with levels 0 to 5, each sending the matching SetRate gesture through
            // the shared relay command.
            ObservableCollection<ContextMenuItemViewModel> rate = new ObservableCollection<ContextMenuItemViewModel>
            {
                new RegisteredPersonGroupContextMenuItemViewModel(0)
                {
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.SetRateZero
                },
                new RegisteredPersonGroupContextMenuItemViewModel(1)
                {
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.SetRateOne
                },
                new RegisteredPersonGroupContextMenuItemViewModel(2)
                {
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.SetRateTwo
                },
                new RegisteredPersonGroupContextMenuItemViewModel(3)
                {
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.SetRateThree
                },
                new RegisteredPersonGroupContextMenuItemViewModel(4)
                {
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.SetRateFour
                },
                new RegisteredPersonGroupContextMenuItemViewModel(5)
                {
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.SetRateFive
                }
            };

            // Most entries send a gesture through PersonViewRelayCommand; the register-profile
            // entry instead uses ProfileCommand, whose getter creates it here on first access.
            ObservableCollection<ContextMenuItemViewModel> viewModels = new ObservableCollection<ContextMenuItemViewModel>()
            {
                new ContextMenuItemViewModel(){Header = Properties.Resources.ContextMenuOpen,
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.Open},
                new ContextMenuItemViewModel(){Header = Properties.Resources.ContextMenuRename,
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.Rename},
                new ContextMenuItemViewModel(){Header = Properties.Resources.ContextMenuDelete,
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.Delete},
                new ContextMenuItemViewModel(true),
                new ContextMenuItemViewModel(){Header = Properties.Resources.ContextMenuPrint,
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.Print},
                new ContextMenuItemViewModel(true),
                new ContextMenuItemViewModel(){Header = Properties.Resources.ContextMenuSelectAll,
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.ContextMenuSelectAll},
                new ContextMenuItemViewModel(true),
                new ContextMenuItemViewModel(){Header = Properties.Resources.ContextMenuRegisterProfile,
                    MenuCommand = this.ProfileCommand},
                new ContextMenuItemViewModel(true),
                new ContextMenuItemViewModel(){Header = Properties.Resources.ContextMenuFavorite,
                    MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                    MenuCommandParameter = PersonGestures.SetFavorites,
                    Children = rate
                },
            };

            ContextMenuItemViewModels = viewModels;
        }

        private void CreateRelationshipComboBox()
        {
            // The resource string is XML deserialized into PersonRelationship.
            string strRelationship = PersonRes.Resources.PersonRelationship;

            XmlSerializer deserializer = XmlUtilities.GetPrecompiledXmlSerializer<PersonRelationship>();

            using (TextReader reader = new StringReader(strRelationship))
            {
                PersonRelationship relationship = (PersonRelationship) deserializer.Deserialize(reader);
                // Sorting by ID makes the combo box follow the relationship IDs rather than their
                // order in the XML.
                Array.Sort(relationship.RelationshipList, (PersonRelationship.Relationship rel1, PersonRelationship.Relationship rel2) => { return rel1.ID.CompareTo(rel2.ID); });

                relationshipComboBoxItems = new ObservableCollection<ComboBoxItem>();
                foreach (PersonRelationship.Relationship item in relationship.RelationshipList)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    // Display text is looked up in the resource manager by each entry's Name;
                    // entries marked Default start selected.
                    cbi.Content = Selnevel.VeinApp.FuncUnit.Person.Main.Properties.Resources.ResourceManager.GetString(item.Name);
                    if (item.Default)
                    {
                        cbi.IsSelected = true;
                    }
                    cbi.HorizontalContentAlignment = HorizontalAlignment.Left;
                    cbi.VerticalContentAlignment = VerticalAlignment.Center;
                    relationshipComboBoxItems.Add(cbi);
                }
            }
        }

        /// <summary>
        /// Returns -1 when nothing is selected. Otherwise the FileData of every face of every
        /// selected person is collected and reduced to unique files, so an image holding several
        /// faces counts once. Integer division truncates: ratings 3, 4 and 4 give 11 / 3 = 3.
        /// </summary>
        protected override int AverageThumbnailRate()
        {
            int averageRate = 0;
            int countThumbnailSelected = this.GetSelectedThumbnailCount();
            if (countThumbnailSelected > 0)
            {
                int totalRating = 0;
                List<FileData> fileList = new List<FileData>();
                foreach (PersonDataViewModel vm in PersonDataViewModelList)
                {
                    if (vm.IsSelected)
                    {
                        foreach (FaceData face in vm.PersonData.FaceList)
                        {
                            fileList.Add(face.FileData);
                        }
                    }
                }

                IList<FileData> fileUnique = PersonAddOnHelper.GetSelectedThumbnailUniqueFileDatas(fileList);
                foreach (FileData file in fileUnique)
                {
                    totalRating += file.Rating;
                }

                averageRate = totalRating / fileUnique.Count();
            }
            else
            {
                averageRate = -1;
            }

            return averageRate;
        }

        /// <summary>
        /// With one selected person that person is returned. With several, the focused person wins,
        /// even if that person is not itself selected. If several are selected and none is focused,
        /// the last selected in list order is kept. With no selection the result is null.
        /// </summary>
        private PersonDataViewModel GetCurrentPersonDataViewModel()
        {
            PersonDataViewModel currentPerson = null;
            int selectedPersonCount = 0;
            foreach (PersonDataViewModel person in PersonDataViewModelList)
            {
                if (person.IsSelected == true)
                {
                    currentPerson = person;
                    selectedPersonCount++;
                }
            }

            if (1 < selectedPersonCount)
            {
                //  no action if target thumbnail isn't focus.
                foreach (PersonDataViewModel person in PersonDataViewModelList)
                {
                    if (person.PrimaryFaceDataViewModel.IsFocused == true)
                    {
                        currentPerson = person;
                        break;
                    }
                }
            }

            return currentPerson;
        }

        /// <summary>
        /// Sums PersonFaceCount over the selected persons. Example: selections with 5 and 3 faces
        /// show "8" formatted in the current culture. A zero total clears the panel.
        /// </summary>
        private void SetInformationData()
        {
            int selectedItemCount = 0;


            foreach (PersonDataViewModel person in PersonDataViewModelList)
            {
                if (person.IsSelected)
                {
                    selectedItemCount += person.PersonFaceCount;
                }
            }

            if (selectedItemCount == 0)
            {
                PersonAddOnMain.ApplicationCurrentDataModel.InformationData = null;
            }
            else
            {
                var information = new List<Tuple<string, object>>
                {
                    new Tuple<string, object>(Selnevel.VeinApp.FuncUnit.Person.Main.Properties.Resources.PersonInfoNoOfImages, selectedItemCount.ToString(CultureInfo.CurrentCulture))
                };
                PersonAddOnMain.ApplicationCurrentDataModel.InformationData = information;
            }
        }
        
        /// <summary>
        /// Background registration is stopped for the whole dialog; the finally block restarts it,
        /// detaches RegisterExecuted and drops the dialog even when showing the dialog throws.
        /// </summary>
        private void ExecuteRegisterProfile()
        {
            try
            {
                CasperHelper.StopBackgroundRegistering();

                PersonDataViewModel dataViewModel = this.GetCurrentPersonDataViewModel();
                // With no current person, an error message is shown and no dialog opens; the
                // finally block still runs.
                if (dataViewModel == null)
                {
                    VAMessageBox.Show(OwnerWindow, Selnevel.VeinApp.FuncUnit.Person.Main.Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                    return;
                }
                this.CurrentPersonDataViewModel = dataViewModel;
                
                if (dialogViewModel == null)
                {
                    dialogViewModel = new ProfileDialogViewModel();
                }

                dialogViewModel.Title = Properties.Resources.ProfileDialogTitle;
                dialogViewModel.WindowStyle = WindowStyle.None;
                dialogViewModel.AllowsTransparency = true;
                // The handler is added on each call and removed in finally, so a reused dialog
                // view model never holds it twice.
                dialogViewModel.RegisterExecuted += RegisterCommandExecuted;
                dialogViewModel.RelationshipComboBoxItems = this.relationshipComboBoxItems;
                dialogViewModel.SelectedPersonDataViewModel = dataViewModel;

                RequestParam request = new RequestParam
                {
                    ActionName = "ShowDialog",
                    InParams = new List<Tuple<Type, object>>
                    {
                        new Tuple<Type, object>(typeof(object), dialogViewModel),
                    }
                };

                // The dialog is shown through the base unit controller; a failing result code is
                // mapped to out-of-memory, disk-full, application-file or unknown exceptions.
                uint ret = PersonAddOnMain.IBaseUnitController.RequestProcess(request);
                if (VAResultCode.IsSuccess(ret) == false)
                {
                    VAResultCode.Result result = VAResultCode.GetResult(ret);
                    if (VAResultCode.Result.OutOfMemory == result)
                    {
                        throw new VAOutOfMemoryException();
                    }
                    else if (VAResultCode.Result.DiskFull == result)
                    {
                        throw new VADiskFullException();
                    }
                    else if (VAResultCode.Result.ApplicationFileError == result)
                    {
                        throw new VAApplicationFileException();
                    }
                    else
                    {
                        throw new VAUnknownException();
                    }
                }
            }
            finally
            {
                if (dialogViewModel != null)
                {
                    dialogViewModel.RegisterExecuted -= RegisterCommandExecuted;
                }
                dialogViewModel = null;

                CasperHelper.StartBackgroundRegistering();
            }
        }

        /// <summary>
        /// Uninitializes each group view model but leaves the collection itself intact.
        /// </summary>
        private void ClearRegisteredPersonGroupViewModelList()
        {
            if (RegisteredPersonGroupViewModelList == null)
                return;

            foreach (RegisteredPersonGroupViewModel viewModel in RegisteredPersonGroupViewModelList)
            {
                viewModel.Uninitialize();
            }

        }

        /// <summary>
        /// Lazy iterator: paths are built only as the caller enumerates, in display order (person
        /// order, then each person's thumbnail order), from in-memory view models without a store
        /// read.
        /// </summary>
        protected override IEnumerable<string> EnumSelectedImagePathListOrderByDisplay()
        {
            foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
            {
                if (personViewModel.IsSelected)
                {
                    foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
                    {
                        string filePath = Path.Combine(faceViewModel.FileData.FileObject.FolderPath, faceViewModel.FileData.FileObject.FileName);
                        yield return filePath;
                    }
                }
            }
        }
        #endregion

        #region Command Property

        public ICommand ProfileCommand
        {
            get
            {
                if (this.profileCommand == null)
                {
                    // Enabled only while at least one thumbnail is selected.
                    this.profileCommand = new RelayCommand(
                        this.ExecuteRegisterProfileCommand,
                        this.CanExecuteRegisterProfileCommand
                    );
                }
                return this.profileCommand;
            }
        }

        internal override bool CanExecuteRegisterProfileCommand(object args)
        {
            return this.GetSelectedThumbnailCount() > 0;
        }

        internal override void ExecuteRegisterProfileCommand(object args)
        {
            // A second request while the flag is set returns at once; the flag is cleared in
            // finally, so an exception does not leave the command blocked.
            if (IsExecuteRegisterEvent)
                return;

            IsExecuteRegisterEvent = true;
            try
            {
                this.ExecuteRegisterProfile();
            }
            finally
            {
                IsExecuteRegisterEvent = false;
            }
        }

        public ICommand RenameEditCompleteCommand
        {
            get
            {
                if (this.renameEditCompleteCommand == null)
                {
                    this.renameEditCompleteCommand = new DelegateCommand<object>(
                        this.ExecuteRenameEditCompleteCommand
                    );
                }
                return this.renameEditCompleteCommand;
            }
        }

        /// <summary>
        /// Expects a Tuple of the face view model and the typed name; a null argument or a
        /// different tuple type shows the internal error message.
        /// </summary>
        private void ExecuteRenameEditCompleteCommand(object args)
        {
            if (args == null)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }
            Tuple<object, string> tuple = args as Tuple<object, string>;
            if (tuple == null)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }

            FaceDataViewModel faceViewModel = tuple.Item1 as FaceDataViewModel;
            string inputName = tuple.Item2;

            // An unchanged name returns without a store write and without leaving edit mode.
            if (inputName == faceViewModel.PersonDataViewModel.PersonName)
                return;

            if (faceViewModel == null || inputName == null)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }

            // The store is written first; the displayed name changes and edit mode ends only after
            // it succeeds.
            bool result = PersonController.SetPersonName(faceViewModel.PersonDataViewModel.PersonData, inputName);

            if (!result)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }

            // Update Person Name
            faceViewModel.PersonDataViewModel.PersonName = inputName;
            faceViewModel.PersonDataViewModel.PrimaryFaceDataViewModel.IsEditing = false;

            // Update Application State (Dataviewer's Tree State)
            RequestUpdateTreeNode();
            // The count shown in the information panel is recomputed after the tree node refresh.
            SetInformationData();
        }

        public ICommand UpdateCandidatePersonCommand
        {
            get
            {
                if (this.updateCandidatePersonCommand == null)
                {
                    this.updateCandidatePersonCommand = new DelegateCommand<object>(
                        this.ExecuteUpdateCandidatePersonCommand
                    );
                }
                return this.updateCandidatePersonCommand;
            }
        }

        /// <summary>
        /// Merges the person behind the thumbnail (Item1) into the candidate person (Item2). The
        /// thumbnail's person is removed from the view and the candidate's view model, if shown,
        /// takes its faces. A missing piece, or both ids being the same, stops with the error
        /// message.
        /// </summary>
        private void ExecuteUpdateCandidatePersonCommand(object args)
        {
            if (args == null)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }
            Tuple<object, object> tuple = args as Tuple<object, object>;
            if (tuple == null)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }
            FaceDataViewModel destPersonViewModel = tuple.Item1 as FaceDataViewModel;
            CandidatePersonViewModel srcCandidatePersonViewModel = tuple.Item2 as CandidatePersonViewModel;
            if (destPersonViewModel == null || srcCandidatePersonViewModel == null ||
                destPersonViewModel.PersonDataViewModel.PersonId == srcCandidatePersonViewModel.PersonData.ID)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }

            // 1. Integrate personData
            FaceData[] faceDataArray = new FaceData[destPersonViewModel.PersonDataViewModel.PersonData.FaceList.Count];
            // Face and file path lists are snapshotted before IntegratePersonDatas, so step 3.2
            // re-adds the entries the person had before the merge.
            destPersonViewModel.PersonDataViewModel.PersonData.FaceList.CopyTo(faceDataArray, 0);
            List<string> filePathList = null;
            if (destPersonViewModel.PersonDataViewModel.PersonData != null &&
                destPersonViewModel.PersonDataViewModel.PersonData.FilePathList != null)
            {
                filePathList = new List<string>(destPersonViewModel.PersonDataViewModel.PersonData.FilePathList);
            }

            List<PersonData> personDataList = new List<PersonData>();
            personDataList.Add(destPersonViewModel.PersonDataViewModel.PersonData);
            // The merge is applied in the store; the view is left unchanged if it fails.
            bool ret = PersonController.IntegratePersonDatas(srcCandidatePersonViewModel.PersonData, personDataList);
            if (!ret)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }

            // To refresh till DB when the process operation is done, refresh till DB once again
            PersonData refreshePersonData = PersonController.GetPersonData(srcCandidatePersonViewModel.PersonData.ID);
            // A failed reread of the candidate stops with an error before any view model is
            // removed.
            if (refreshePersonData == null)
            {
                VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }


            // 2. Remove destination ViewModel;
            if (destPersonViewModel.PersonDataViewModel.PrimaryFaceDataViewModel.IsFocused)
            {
                // Same focus rule as in DeletePersons: the last index hands focus to the previous
                // person, any other index to the next, and a single person clears the panel.
                int removeIndex = PersonDataViewModelList.IndexOf(destPersonViewModel.PersonDataViewModel);

                if (PersonDataViewModelList.Count == 1)
                {
                    PersonAddOnMain.ApplicationCurrentDataModel.InformationData = null;
                }
                else if (1 < PersonDataViewModelList.Count && (PersonDataViewModelList.Count - 1) <= removeIndex)
                {
                    PersonDataViewModelList[removeIndex - 1].PrimaryFaceDataViewModel.IsFocused = true;
                    SetInformationData();
                }
                else
                {
                    PersonDataViewModelList[removeIndex + 1].PrimaryFaceDataViewModel.IsFocused = true;
                    SetInformationData();
                }
            }
            PersonDataViewModelList.Remove(destPersonViewModel.PersonDataViewModel);

            // 3. Add Faces
            PersonDataViewModel destinationPerson = null;

            // 3.1 Refer ViewModelList and determine setting destination or not
            foreach (PersonDataViewModel personViewModel in PersonDataViewModelList)
            {
                // Only the candidate's view model in the visible list receives the snapshotted
                // faces; if the candidate is not shown, only the store reflects the merge.
                if (personViewModel.PersonId == srcCandidatePersonViewModel.PersonData.ID)
                {
                    destinationPerson = personViewModel;
                    break;
                }
            }

            // 3.2 Set personData
            if (destinationPerson != null && destinationPerson.PersonData != null)
            {
                foreach (FaceData faceData in faceDataArray)
                {
                    destinationPerson.PersonData.FaceList.Add(faceData);
                }

                if (filePathList != null && destinationPerson.PersonData.FilePathList != null)
                {
                    foreach (string filePath in filePathList)
                    {
                        destinationPerson.PersonData.FilePathList.Add(filePath);
                    }
                }
            }

            // Edit mode is cleared on the current person, whichever person last received focus.
            CurrentPersonDataViewModel.PrimaryFaceDataViewModel.IsEditing = false;

            RequestUpdateTreeNode();
        }

        public ICommand PrepareDragCommand
        {
            get
            {
                if (this._PrepareDragCommand == null)
                {
                    // Starting a drag stops background registration; CanExecuteAfterDragCommand
                    // starts it again.
                    this._PrepareDragCommand = new DelegateCommand(this.ExecutePrepareDragCommand);
                }

                return this._PrepareDragCommand;
            }
        }

        private void ExecutePrepareDragCommand()
        {
            CasperHelper.StopBackgroundRegistering();
        }

        public ICommand PreviewDragCommand
        {
            get
            {
                if (this._PreviewDragCommand == null)
                {
                    this._PreviewDragCommand = new DelegateCommand<object>(
                        this.ExecutePreviewDragCommand,
                        this.CanExecutePreviewDragCommand
                    );
                }

                return this._PreviewDragCommand;
            }
        }

        /// <summary>
        /// Builds a nested DataObject: the outer one names this view as the drag source and carries
        /// the inner one, which holds the person ids and the deduplicated file paths.
        /// </summary>
        private void ExecutePreviewDragCommand(object parameter)
        {
            int cnt = 0;
            IDataObject data = parameter as IDataObject;
            if (data == null)
                return;
            IList selectedThumbnails = data.GetData("DataContext") as IList;

            IDataObject dropData = new DataObject();
            dropData.SetData(CommonDefine.DragSourceDataViewName, CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson);

            IDataObject dragData = new DataObject();

            List<int> personIdList = new List<int>();
            List<string> filePathList = new List<string>();
            foreach (object item in selectedThumbnails)
            {
                FaceDataViewModel vm = item as FaceDataViewModel;
                if (vm != null)
                {
                    // Dragged thumbnails are dimmed to half opacity; ExecuteAfterDragCommand
                    // restores full opacity when the drop is not a move.
                    vm.ThumbnailOpacity = 0.5;
                    foreach (string path in vm.PersonDataViewModel.PersonData.FilePathList)
                    {
                        filePathList.Add(path);
                        // cnt counts every file path before deduplication, and that total is the
                        // number shown on the drag ghost.
                        cnt++;
                    }
                    personIdList.Add(vm.PersonDataViewModel.PersonId);
                }
            }

            List<string> uniquePathList = PersonViewControllerBase.GetUniquePathList(filePathList);
            dragData.SetData(CommonDefine.DragSourceDataParamIdList, personIdList.ToArray());
            dragData.SetData(CommonDefine.DragSourceDataParamPathList, uniquePathList.ToArray());
            dropData.SetData(CommonDefine.DragSourceDataParam, dragData);

            this.DragDropData = dropData;

            Point? dragDropData = data.GetData("DragDropData") as Point?;
            FaceDataViewModel primaryImage = data.GetData("PrimaryImage") as FaceDataViewModel;
            // The ghost is created and shown only when none exists, so repeated previews during
            // one drag reuse it.
            if (this.DragGhost == null)
            {
                Size size = PersonAddOnHelper.CalculateThumbnailSize();
                this.DragGhost = CommonEventFoctory.CreateDragGhost(dragDropData, primaryImage, size, cnt);
                this.DragGhost.Show();
            }
        }

        /// <summary>
        /// Besides answering, this stores the data in DragData and marks the first
        /// FaceDataViewModel found as dragging. It returns true only when the selection holds at
        /// least one FaceDataViewModel.
        /// </summary>
        private bool CanExecutePreviewDragCommand(object parameter)
        {
            IDataObject data = parameter as IDataObject;
            if (data == null)
                return false;
            this.DragData = data;
            IList selectedThumbnails = data.GetData("DataContext") as IList;
            if (selectedThumbnails == null || selectedThumbnails.Count == 0)
                return false;

            bool isExecutable = false;
            foreach (object item in selectedThumbnails)
            {
                if (item is FaceDataViewModel)
                {
                    FaceDataViewModel vm = item as FaceDataViewModel;
                    vm.IsDragging = true;
                    isExecutable = true;
                    break;
                }
            }

            if (isExecutable == false)
                return false;

            return true;
        }

        public ICommand DraggingCommand
        {
            get
            {
                if (this._DraggingCommand == null)
                {
                    this._DraggingCommand = new DelegateCommand<object>(
                        this.ExecuteDraggingCommand,
                        this.CanExecuteDraggingCommand
                    );
                }

                return this._DraggingCommand;
            }
        }

        /// <summary>
        /// Moves the ghost to the reported screen point; it runs only after
        /// CanExecuteDraggingCommand has confirmed the point, the ghost and its view model.
        /// </summary>
        private void ExecuteDraggingCommand(object parameter)
        {
            IDataObject data = parameter as IDataObject;
            Point? dragDropData = data.GetData("DragDropData") as Point?;
            DragGhostViewModel vm = this.DragGhost.DataContext as DragGhostViewModel;
            vm.GhostShowScreenPosition = dragDropData.Value;
        }

        private bool CanExecuteDraggingCommand(object parameter)
        {
            IDataObject data = parameter as IDataObject;
            if (data == null)
                return false;
            Point? dragDropData = data.GetData("DragDropData") as Point?;
            if (dragDropData.HasValue == false)
                return false;
            if (this.DragGhost == null)
                return false;
            DragGhostViewModel vm = this.DragGhost.DataContext as DragGhostViewModel;
            if (vm == null)
                return false;

            return true;
        }

        public ICommand AfterDragCommand
        {
            get
            {
                if (this._AfterDragCommand == null)
                {
                    this._AfterDragCommand = new DelegateCommand<object>(
                        this.ExecuteAfterDragCommand,
                        this.CanExecuteAfterDragCommand
                    );
                }

                return this._AfterDragCommand;
            }
        }

        /// <summary>
        /// The drag data is disposed first. For a Move, the dragged faces and their distinct person
        /// ids are collected. Any other drop result only restores the dimmed thumbnails.
        /// </summary>
        private void ExecuteAfterDragCommand(object parameter)
        {
            IDataObject data = parameter as IDataObject;
            this.DisposeDragData(this.DragData);
            IList selectedThumbnails = data.GetData("DataContext") as IList;

            // The stored drop result is unboxed directly into DragDropEffects.
            DragDropEffects effect = (DragDropEffects)data.GetData("DragDropResult");
            if (effect == DragDropEffects.Move)
            {
                IList<int> personIdList = new List<int>();
                IList<FaceDataViewModel> faceViewModelList = new List<FaceDataViewModel>();
                foreach (object item in selectedThumbnails)
                {
                    FaceDataViewModel faceViewModel = item as FaceDataViewModel;
                    if (faceViewModel != null)
                    {
                        faceViewModelList.Add(faceViewModel);
                        if (!personIdList.Contains(faceViewModel.PersonDataViewModel.PersonId))
                        {
                            personIdList.Add(faceViewModel.PersonDataViewModel.PersonId);
                        }
                    }
                }

                // The person that received the drop is found by comparison: a named person from
                // the store whose stored face count exceeds its shown view model's count. The
                // first such person is used.
                PersonDataViewModel destPersonViewModel = null;

                // PersonDatas from DB
                foreach (PersonData personData in PersonController.GetPersonDatas(DBDefines.PersonStateNamed))
                {
                    // A temporary view model is built for each stored person only to compare id
                    // and face count.
                    PersonDataViewModel personViewModel = new PersonDataViewModel(personData, this.ViewType);
                    foreach (PersonDataViewModel personDataViewModel in this.PersonDataViewModelList)
                    {
                        if (personViewModel.PersonId == personDataViewModel.PersonId
                            && personViewModel.PersonData.FaceList.Count > personDataViewModel.PersonData.FaceList.Count)
                        {
                            destPersonViewModel = personDataViewModel;
                            break;
                        }
                    }
                    if (destPersonViewModel != null)
                        break;
                }

                // No receiving person was found in this view, so the dragged persons are removed
                // from the view and from allPerson, with focus handed on by the usual index rule.
                if (destPersonViewModel == null)
                {
                    // 1. Remove destination ViewModel;
                    foreach (FaceDataViewModel fvm in faceViewModelList)
                    {
                        if (fvm.IsFocused)
                        {
                            int removeIndex = this.PersonDataViewModelList.IndexOf(fvm.PersonDataViewModel);

                            if (this.PersonDataViewModelList.Count == 1)
                            {
                                PersonAddOnMain.ApplicationCurrentDataModel.InformationData = null;
                            }
                            else if (1 < this.PersonDataViewModelList.Count && (this.PersonDataViewModelList.Count - 1) <= removeIndex)
                            {
                                this.PersonDataViewModelList[removeIndex - 1].PrimaryFaceDataViewModel.IsFocused = true;
                            }
                            else
                            {
                                this.PersonDataViewModelList[removeIndex + 1].PrimaryFaceDataViewModel.IsFocused = true;
                            }
                        }
                        this.PersonDataViewModelList.Remove(fvm.PersonDataViewModel);
                    }

                    // remove from presented view all people
                    IList<PersonDataViewModel> removeApvList = new List<PersonDataViewModel>();
                    // Matches are collected first and removed afterwards, so allPerson is not
                    // modified while it is being enumerated.
                    foreach (PersonDataViewModel pvm in allPerson)
                    {
                        if (personIdList.Contains(pvm.PersonId))
                        {
                            removeApvList.Add(pvm);
                        }
                    }

                    foreach (PersonDataViewModel vm in removeApvList)
                    {
                        allPerson.Remove(vm);
                    }

                    foreach (PersonDataViewModel vm in PersonDataViewModelList)
                    {
                        if (vm.PrimaryFaceDataViewModel.IsSelected)
                        {
                            vm.PrimaryFaceDataViewModel.IsSelected = false;
                        }
                    }

                    SetInformationData(null);
                    
                    this.RequestUpdateTreeNode();
                }
                else
                {
                    // 3. Add Faces
                    foreach (FaceDataViewModel faceViewModel in faceViewModelList)
                    {
                        // 3.2 Set personData
                        if (faceViewModel != null && faceViewModel.PersonDataViewModel != null
                            && faceViewModel.PersonDataViewModel.PersonData != null && destPersonViewModel.PersonData != null)
                        {
                            // The dragged persons' in-memory faces and paths are appended to the
                            // receiving person before those persons are removed below.
                            foreach (FaceData faceData in faceViewModel.PersonDataViewModel.PersonData.FaceList)
                            {
                                destPersonViewModel.PersonData.FaceList.Add(faceData);
                            }

                            if (faceViewModel.PersonDataViewModel.PersonData.FilePathList != null && 
                                destPersonViewModel.PersonData.FilePathList != null)
                            {
                                foreach (string filePath in faceViewModel.PersonDataViewModel.PersonData.FilePathList)
                                {
                                    destPersonViewModel.PersonData.FilePathList.Add(filePath);
                                }
                            }
                        }
                    }

                    // 2. Remove destination ViewModel;
                    foreach (FaceDataViewModel fvm in faceViewModelList)
                    {
                        // Removal after the faces are appended follows the same focus rule and
                        // allPerson cleanup as the branch above.
                        if (fvm.IsFocused)
                        {
                            int removeIndex = this.PersonDataViewModelList.IndexOf(fvm.PersonDataViewModel);

                            if (this.PersonDataViewModelList.Count == 1)
                            {
                                PersonAddOnMain.ApplicationCurrentDataModel.InformationData = null;
                            }
                            else if (1 < this.PersonDataViewModelList.Count && (this.PersonDataViewModelList.Count - 1) <= removeIndex)
                            {
                                this.PersonDataViewModelList[removeIndex - 1].PrimaryFaceDataViewModel.IsFocused = true;
                            }
                            else
                            {
                                this.PersonDataViewModelList[removeIndex + 1].PrimaryFaceDataViewModel.IsFocused = true;
                            }
                        }
                        this.PersonDataViewModelList.Remove(fvm.PersonDataViewModel);
                    }

                    IList<PersonDataViewModel> remove = new List<PersonDataViewModel>();
                    // This is the same shared allPerson list as above, reached through its full
                    // type name.
                    foreach (PersonDataViewModel personViewModel in Selnevel.VeinApp.FuncUnit.Person.Main.Common.PersonViewControllerBase.allPerson)
                    {
                        if (personIdList.Contains(personViewModel.PersonId))
                        {
                            remove.Add(personViewModel);
                        }
                    }

                    foreach (PersonDataViewModel viewModel in remove)
                    {
                        Selnevel.VeinApp.FuncUnit.Person.Main.Common.PersonViewControllerBase.allPerson.Remove(viewModel);
                    }

                    foreach (PersonDataViewModel vm in PersonDataViewModelList)
                    {
                        if (vm.PrimaryFaceDataViewModel.IsSelected)
                        {
                            vm.PrimaryFaceDataViewModel.IsSelected = false;
                        }
                    }

                    SetInformationData(null);

                    this.RequestUpdateTreeNode();
                }
            }
            else
            {
                foreach (object item in selectedThumbnails)
                {
                    FaceDataViewModel vm = item as FaceDataViewModel;
                    if (vm != null)
                    {
                        vm.ThumbnailOpacity = 1d;
                    }
                }
            }
        }

        /// <summary>
        /// Background registration is restarted on every query, before any checks, so it restarts
        /// even when the command then reports false.
        /// </summary>
        private bool CanExecuteAfterDragCommand(object parameter)
        {
            CasperHelper.StartBackgroundRegistering();

            IDataObject data = parameter as IDataObject;
            if (data == null)
                return false;

            IList selectedThumbnails = data.GetData("DataContext") as IList;
            // Returns true only when the selection holds at least one FaceDataViewModel.
            if (selectedThumbnails == null || selectedThumbnails.Count == 0)
                return false;


            bool isExecutable = false;
            foreach (object item in selectedThumbnails)
            {
                if (item is FaceDataViewModel)
                {
                    isExecutable = true;
                    break;
                }
            }

            if (isExecutable == false)
                return false;

            return true;
        }

        public ICommand PreviewMouseDoubleClickCommand
        {
            get
            {
                if (this._PreviewMouseDoubleClickCommand == null)
                {
                    this._PreviewMouseDoubleClickCommand = new DelegateCommand(
                        this.ExecutePreviewMouseDoubleClickCommand,
                        this.CanExecutePreviewMouseDoubleClickCommand
                    );
                }
                return this._PreviewMouseDoubleClickCommand;
            }
        }

        /// <summary>
        /// Forwards the current person's primary face to the group view model's view-change
        /// command.
        /// </summary>
        private void ExecutePreviewMouseDoubleClickCommand()
        {
            RegisteredPersonGroupViewModel groupViewModel = this.RegisteredPersonGroupViewModel;
            PersonDataViewModel dataViewModel = this.GetCurrentPersonDataViewModel();

            groupViewModel.RegisteredPersonViewChangeCommand.Execute(dataViewModel.PrimaryFaceDataViewModel);
        }

        private bool CanExecutePreviewMouseDoubleClickCommand(object parameter)
        {
            // A double click counts only on a ListBoxItem whose face view model is both selected
            // and focused.
            ListBoxItem item = parameter as ListBoxItem;
            if (item == null)
                return false;

            FaceDataViewModel vm = item.DataContext as FaceDataViewModel;
            if (vm == null)
                return false;

            if (vm.IsSelected == false || vm.IsFocused == false)
                return false;

            return true;
        }

        #endregion






        #region ControlScrollBar

        /// <summary>
        /// Assigned from outside this class; while it is null, UpdateScrollPosition returns false
        /// and ChangeEditMode does nothing.
        /// </summary>
        public ICommand UpdateScrollPositionCommand { get; set; }

        /// <summary>
        /// Update Scroll Position
        /// </summary>
        /// <param name="face"></param>
        /// <returns>true: Need Update ScrollPosition.</returns>
        private bool UpdateScrollPosition(FaceDataViewModel face)
        {
            if (UpdateScrollPositionCommand == null)
                return false;

            // When the command refuses the face, nothing runs and false is returned.
            if (DelegateCommand.RaiseCanExecuteCommand(UpdateScrollPositionCommand, face) == false)
                return false;

            DelegateCommand.RaiseExecuteCommand(UpdateScrollPositionCommand, face);

            return true;
        }

        #endregion







        #region Event Handler

        private void RegisteredPersonGroupViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // A new person model rebuilds every person view model; the
                // "CurrentPersonDataViewModel" branch only returns on null and does nothing more.
                if (e.PropertyName == "PersonModel")
                {
                    InitializePersonDataViewModelList();
                }
                else if (e.PropertyName == "CurrentPersonDataViewModel")
                {
                    if (CurrentPersonDataViewModel == null)
                        return;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Receives changes from both person and primary face view models. IsFocused is handled
        /// only when the sender is a FaceDataViewModel; IsSelected from either sender refreshes the
        /// panel.
        /// </summary>
        private void PersonDataViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                FaceDataViewModel senderViewModel = sender as FaceDataViewModel;

                // Focused Person Changed
                if (e.PropertyName == "IsFocused")
                {
                    if (senderViewModel == null)
                        return;

                    if (CurrentPersonDataViewModel != null)
                    {
                        // When focus moves to another person, every selection on the previously
                        // current person is cleared first.
                        if (!ReferenceEquals(CurrentPersonDataViewModel, senderViewModel.PersonDataViewModel))
                        {
                            CurrentPersonDataViewModel.ChangeAllSelection(false);
                        }
                    }

                    // With no focused thumbnail left, the information panel is cleared instead of
                    // recomputed.
                    if (!HasFocusedThumbnail())
                    {
                        PersonAddOnMain.ApplicationCurrentDataModel.InformationData = null;
                    }
                    else
                    {
                        SetInformationData();
                    }

                    // Person View Dependency
                    CurrentPersonDataViewModel = senderViewModel.PersonDataViewModel;

                }
                else if (e.PropertyName == "IsSelected")
                {
                    // The average rating is recomputed alongside the information panel.
                    SetInformationData();
                    PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = this.AverageThumbnailRate();
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Applies the dialog's values to the current person in three independent writes: name,
        /// relationship with birthday, and primary face. Each view model field changes only after
        /// its own write succeeds, and a failure sets error without skipping the later writes.
        /// </summary>
        private void RegisterCommandExecuted(object sender, EventArgs e)
        {
            try
            {
                bool error = false;

                ProfileDialogViewModel dataViewModel = (ProfileDialogViewModel)sender;

                if (CurrentPersonDataViewModel == null || dataViewModel == null)
                {
                    VAMessageBox.Show(OwnerWindow, Selnevel.VeinApp.FuncUnit.Person.Main.Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                    return;
                }

                bool isChangedPersonName = false;
                bool isChangedRelationship = false;
                bool isChangedBirthday = false;
                bool isChangedPrimaryFace = false;

                // The name is trimmed before comparing, so a name differing only in trimmed
                // characters causes no write.
                string trimName = CommonBusinessProcess.TrimAddOnCommonName(dataViewModel.SelectedPersonName);                
                if (CurrentPersonDataViewModel.PersonName != trimName)
                {
                    bool ret = PersonController.SetPersonName(this.CurrentPersonDataViewModel.PersonData, trimName);
                    if (ret)
                    {
                        this.CurrentPersonDataViewModel.PersonName = trimName;
                        isChangedPersonName = true;
                    }
                    else
                    {
                        error = true;
                    }
                }

                // Relationship and birthday are written together when either differs, and also
                // whenever the selected birthday is default(DateTime).
                if (CurrentPersonDataViewModel.RelationshipType != dataViewModel.SelectedRelationshipType
                    || this.CurrentPersonDataViewModel.Birthday != dataViewModel.SelectedBirthday
                    || default(DateTime) == dataViewModel.SelectedBirthday)
                {
                    if (CurrentPersonDataViewModel.RelationshipType != dataViewModel.SelectedRelationshipType)
                        isChangedRelationship = true;
                    if (CurrentPersonDataViewModel.Birthday != dataViewModel.SelectedBirthday)
                        isChangedBirthday = true;

                    bool ret = PersonController.SetPersonProperties(CurrentPersonDataViewModel.PersonData, dataViewModel.SelectedRelationshipType, dataViewModel.SelectedBirthday);
                    if (ret)
                    {
                        this.CurrentPersonDataViewModel.RelationshipType = dataViewModel.SelectedRelationshipType;
                        this.CurrentPersonDataViewModel.Birthday = dataViewModel.SelectedBirthday;
                    }
                    else
                    {
                        error = true;
                    }
                }

                // SelectedPersonFaceNo is one-based: a value of 3 selects FaceList[2].
                if (CurrentPersonDataViewModel.PrimaryFaceDataViewModel.FullPath != dataViewModel.SelectedThumbnailFilePath)
                {
                    FaceData faceData = CurrentPersonDataViewModel.PersonData.FaceList[dataViewModel.SelectedPersonFaceNo - 1];
                    bool ret = PersonController.RegisterPrimaryFaceData(CurrentPersonDataViewModel.PersonData, faceData);
                    if (ret)
                    {
                        this.CurrentPersonDataViewModel.ChangePrimaryFaceData(faceData);
                        isChangedPrimaryFace = true;
                    }
                    else
                    {
                        error = true;
                    }
                }

                // The survey counter rises once per dialog when any of the four changes succeeded
                // or was flagged.
                if (isChangedPersonName || isChangedRelationship || isChangedBirthday || isChangedPrimaryFace)
                {
                    PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameRegisterPF);
                }

                // A single error message covers every failed write; the candidate list is rebuilt
                // only when nothing failed, while the tree node is refreshed either way.
                if (error)
                {
                    VAMessageBox.Show(OwnerWindow, Selnevel.VeinApp.FuncUnit.Person.Main.Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                }
                else
                {
                    this.SetCandidatePersonList();
                }
                RequestUpdateTreeNode();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// An empty person list requests the interrupt panel and a non-empty one releases it;
        /// senders of any other type are ignored.
        /// </summary>
        private void PersonDataViewModelList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ObservableCollection<PersonDataViewModel> list = sender as ObservableCollection<PersonDataViewModel>;
            if (list == null)
                return;

            if (list.Count <= 0)
                PersonAddOnMain.RequestInterruptPanel(true);
            else
                PersonAddOnMain.RequestInterruptPanel(false);
        }

        #endregion
    }
}
