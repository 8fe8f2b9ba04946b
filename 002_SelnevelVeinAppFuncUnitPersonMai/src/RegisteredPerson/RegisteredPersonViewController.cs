/*
 * Drives the registered-person thumbnail view. It turns the current model's person list into
 * person and face view models and subscribes to every face's property changes, so that the focused
 * "current" face, the information panel and the selected-thumbnail rating follow the user's
 * selection. The constructor builds two context menus and two action button sets. The inherited
 * commands (delete, select all, open folder, sort, rating, switching to a detail view) act on the
 * IsSelected and IsFocused flags of the face view models. The detail view's update and delete
 * callbacks route back into this class. The drag commands stop background registering, publish
 * face ids and paths in a data object and move a ghost window; after a completed move they detach
 * the dragged faces from the person and restart registering. OnUninitialize unhooks every handler
 * and releases the menus and the model.
 */
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.Helper.DetailView;
using Selnevel.VeinApp.Helper.AddOnArgument;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.Person.PersonRes;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson.ContextMenu;
using Selnevel.VeinApp.Helper.DBHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson
{
    /// <summary>
    /// Many members read PersonDataViewModelList[0] directly, so they act only on the first person
    /// in the list. UpdatePersonData keeps the model down to a single person. Every face view model
    /// reached through ThumbnailViewItemViewModels is cast to FaceDataViewModel by the foreach
    /// loops.
    /// </summary>
    class RegisteredPersonViewController : PersonViewControllerBase
    {            
        /// <summary>
        /// Backing field for DragDropData. It is replaced on each preview drag by
        /// ExecutePreviewDragCommand.
        /// </summary>
        private IDataObject _DragDropData = null;        
        /// <summary>
        /// Backing field for SelectedItems. DeleteThumbnailItems and ExecuteAfterDragCommand remove
        /// entries through this field directly, so those removals raise no SelectedItems change
        /// notification.
        /// </summary>
        private IList selectedItems = null;
        /// <summary>
        /// Written on the select-all worker thread by SelectAllThumbnail and read afterwards by the
        /// UI-thread action that SelectAllThumbnailItems queues. It becomes the new SelectedItems
        /// list.
        /// </summary>
        private IList<FaceDataViewModel> SelectedAllItems;
        /// <summary>
        /// The face that select-all leaves focused. It is either the face that was focused
        /// beforehand, or the first face met by the background pass when none was.
        /// </summary>
        private FaceDataViewModel SelectedAllFocusedItem;
        /// <summary>
        /// Backing field for CurrentFaceDataViewModel. It is changed through the property so that
        /// bindings are notified.
        /// </summary>
        private FaceDataViewModel _CurrentFaceDataViewModel = null;        

        /// <summary>
        /// Menu entries for the thumbnail list. They are built once in CreateContextMenuItems, and
        /// each entry is uninitialized in OnUninitialize.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItemViewModels { get; set; }

        /// <summary>
        /// Reduced menu for the detail view. CreateDetailView attaches it to a VAContextMenu.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItemViewModelsDetailView { get; set; }

        /// <summary>
        /// Data object exposed to the view for the drag. It raises DragDropData only when a
        /// different object reference is assigned.
        /// </summary>
        public IDataObject DragDropData 
        {
            get
            {
                return _DragDropData;
            }
            set
            {
                if (_DragDropData != value)
                {
                    _DragDropData = value;
                    OnPropertyChanged("DragDropData");
                }
            }
        }

        /// <summary>
        /// Non-generic IList, so it can hold either the view's own selection list or the
        /// List&lt;FaceDataViewModel&gt; that select-all creates. Assigning the same reference
        /// again raises nothing.
        /// </summary>
        public IList SelectedItems 
        {
            get
            {
                return this.selectedItems;
            }
            set
            {
                if (this.selectedItems != value)
                {
                    this.selectedItems = value;
                    OnPropertyChanged("SelectedItems");
                }
            }
        }

        /// <summary>
        /// The PropertyChanged handler is attached before anything else, so that a later
        /// "PersonModel" notification rebuilds the view model list. The menus and buttons are built
        /// once here and reused for every model the controller shows.
        /// </summary>
        public RegisteredPersonViewController()
            : base()
        {
            ViewType = PersonViewType.RegisteredPersonView;          
            this.PropertyChanged += this.RegisteredPersonViewPropertyChanged;
            CreateContextMenuItems();
            CreateContextMenuItemsDetailView();
            // Fills the expanded-view and detail-view button collections from resource
            // definitions. CreateDetailView later wraps the detail-view collection in a
            // ConvertedActionButtonPanel.
            CreateActionButtons(PersonRes.Resources.PersonExpandActionItems, ActionButtonCollection);
            CreateActionButtons(PersonRes.Resources.PersonDetailViewActionItems, ActionButtonCollectionDetailView);            			
        }

        /// <summary>
        /// The base builds the view first. A launch is counted in the survey only when the base
        /// left a Model in place; without a model the method returns after base.CreateView.
        /// </summary>
        public override void CreateView(Window owner, PersonController controller)
        {
            base.CreateView(owner, controller);
            if(this.Model == null)
            {
                return;
            }
            PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameLaunchPV);
        }

        /// <summary>
        /// Builds the detail view from every face of every person. Each face contributes one
        /// dictionary holding its full path and, under "CurrentFaceKey", the view model itself,
        /// which ChangeViewModelProperty reads back later. SelectedIndex is the position i inside
        /// that face's own person list. For example, thumbnails [A, B, C] with B both selected and
        /// focused give three path entries and SelectedIndex 1. Any null thumbnail entry abandons
        /// the whole build and returns null before a view is created.
        /// </summary>
        public override Dictionary<AddOnViewType, object> CreateDetailView()
        {
            var settings = new DetailViewSettings();
            settings.OwnerWindow = this.OwnerWindow;
            IList<Dictionary<string, dynamic>> pathList = new List<Dictionary<string, dynamic>>();            
            foreach (var personDataView in PersonDataViewModelList)
            {
                for (int i = 0; i < personDataView.ThumbnailViewItemViewModels.Count; i++)
                {
                    // A single null entry returns null for the whole detail view, not just a
                    // skipped item.
                    if (personDataView.ThumbnailViewItemViewModels[i] == null)
                    {
                        return null;
                    }
                    var faceDataViewModel = personDataView.ThumbnailViewItemViewModels[i] as FaceDataViewModel;
                    var dic = new Dictionary<string, dynamic>();                    
                    // FileData is cast to ThumbnailViewItemDataModel to reach FullPath. The same
                    // key is read back as the current file path in ChangeViewModelProperty.
                    dic.Add(DetailViewConstants.DetailViewFileFullPathKey, ((ThumbnailViewItemDataModel)(faceDataViewModel.FileData)).FullPath);
                    dic.Add("CurrentFaceKey", faceDataViewModel);
                    // If several faces are both selected and focused, the last one met sets
                    // SelectedIndex.
                    if (faceDataViewModel.IsSelected && faceDataViewModel.IsFocused)
                    {
                        settings.SelectedIndex = i;
                    }
                    pathList.Add(dic);
                }
            }
            settings.SetPathList(pathList);
            
            // CloseAction is the base class callback. UpdateAction and DeleteAction are the
            // private handlers below, which keep this controller's selection and data in step with
            // what the detail view does.
            settings.CloseAction = this.CloseAction;
            settings.UpdateAction = this.UpdateAction;
            settings.DeleteAction = this.DeleteAction;                       
            settings.IBaseUnitController = PersonAddOnMain.IBaseUnitController;
            var contextmenu = new Helper.VAContextMenu();
            contextmenu.ItemsSource = ContextMenuItemViewModelsDetailView;            
            contextmenu.Style = Selnevel.VeinApp.Common.Utilities.ResourceUtilities.TryFindResource<Style>("PersonContextMenuStyle");
            contextmenu.ItemContainerStyle = Selnevel.VeinApp.Common.Utilities.ResourceUtilities.TryFindResource<Style>("PersonContextMenuItemStyle");
            settings.ContextMenu = contextmenu;
            settings.ActionButtonView = new ConvertedActionButtonPanel(ActionButtonCollectionDetailView, ItemTemplateSelector, ItemsRelativeCommand);
            // DetailViewFrame returns its views under its own string keys. They are re-keyed here
            // to the AddOnViewType values the caller expects.
            var viewDic = DetailViewFrame.CreateDetailView(settings);
            var retDic = new Dictionary<AddOnViewType, object>();
            retDic.Add(AddOnViewType.WorkshopView, viewDic[DetailViewConstants.DetailViewWorkshopViewKey]);
            retDic.Add(AddOnViewType.ControlView, viewDic[DetailViewConstants.DetailViewControlViewKey]);
            // isDetailViewing makes DeleteThumbnailItems also remove the detail view's current
            // item, and makes RemoveAllPerson close the detail view first. Register mode is
            // switched off while the detail view is showing.
            this.isDetailViewing = true;
            this.isPersonRegisterMode = false;
            return retDic;
        }

        internal override bool HasFocusedThumbnail()
        {
            // Returns true if any face of any person is focused. The break leaves only the inner
            // loop; the outer loop keeps going, but the result cannot change back to false.
            bool isSelected = false;
            foreach (PersonDataViewModel personDataView in PersonDataViewModelList)
            {
                foreach (FaceDataViewModel viewModel in personDataView.ThumbnailViewItemViewModels)
                {
                    if (viewModel.IsFocused)
                    {
                        isSelected = true;
                        break;
                    }
                }
            }
            return isSelected;
        }

        internal override bool UpdateThumbnailSize(double rate)
        {
            // Returns false without a model. Otherwise it copies the rate to every face, whether
            // selected or not, and returns true.
            if(this.Model == null)
            {
                return false;
            }
            foreach (PersonDataViewModel personDataView in PersonDataViewModelList)
            {
                foreach (FaceDataViewModel viewModel in personDataView.ThumbnailViewItemViewModels)
                {
                    viewModel.ThumbnailImageRate = rate;
                }
            }
            return true;
        }

        private void InitializePersonDataViewModelList()
        {
            // The list is cleared before the model check, so a null model leaves an empty view.
            PersonDataViewModelList.Clear();
            if (this.Model == null)
            {
                return;
            }
            // Each person gets a view model tied to this view type. The thumbnail mode from the
            // settings maps Face to Face, and every other value to File.
            foreach (PersonData personData in this.Model.PersonDataList)
            {
                PersonDataViewModel PersonDataViewModelCache = new PersonDataViewModel(personData, this.ViewType);
                if (PersonAddOnMain.Settings.PersonSetting.RegisteredThumbnailMode == ThumbnailMode.Face)
                {
                    PersonDataViewModelCache.ThumbnailViewMode = ThumbnailViewMode.Face;
                }
                else
                {
                    PersonDataViewModelCache.ThumbnailViewMode = ThumbnailViewMode.File;
                }
                foreach (FaceDataViewModel viewModel in PersonDataViewModelCache.ThumbnailViewItemViewModels)
                {
                    // Each face handler is removed again in ClearPersonDataViewModelList. Faces
                    // added later get their handler in AddFace.
                    viewModel.PropertyChanged += this.FaceDataViewModelChanged;
                }
                PersonDataViewModelList.Add(PersonDataViewModelCache);
            }
            // The saved mode and sort settings are copied into the shared current data model
            // before sorting. ChangeViewModelProperty later reads CurrentThumbnailMode from there
            // to style newly added faces.
            PersonAddOnMain.CurrentDataModel.CurrentThumbnailMode = PersonAddOnMain.Settings.PersonSetting.RegisteredThumbnailMode;
            PersonAddOnMain.CurrentDataModel.CurrentSortType = PersonAddOnMain.Settings.PersonSetting.SortType;
            PersonAddOnMain.CurrentDataModel.CurrentSortOrder = PersonAddOnMain.Settings.PersonSetting.SortOrder;
            Sort(PersonAddOnMain.CurrentDataModel.CurrentSortType, PersonAddOnMain.CurrentDataModel.CurrentSortOrder);
        }

        private void RegisteredPersonViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a "PersonModel" change rebuilds the list. Failures follow the wrapping used
            // throughout this class: a VAException passes through unchanged, OutOfMemoryException
            // becomes VAOutOfMemoryException, and any other exception becomes VAUnknownException,
            // each keeping the original as its inner exception.
            try
            {
                if (e.PropertyName == "PersonModel")
                {
                    InitializePersonDataViewModelList();                    
                }
            }
            catch(VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        #region Generate Context Menu
        /// <summary>
        /// Create context menu items
        /// </summary>
        private void CreateContextMenuItems()
        {
            // Every entry sends PersonCommandManager.PersonViewRelayCommand with a PersonGestures
            // value as its parameter, so the gesture alone decides what a click does. Entries
            // built with the argument true sit between the groups. The order of the Add calls is
            // the order shown in the menu.
            ObservableCollection<ContextMenuItemViewModel> contextMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuOpen,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Open
            });
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuDelete,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Delete
            });
            contextMenuItems.Add(new ContextMenuItemViewModel(true));
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuPrint,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Print
            });
            contextMenuItems.Add(new ContextMenuItemViewModel(true));
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuSelectAll,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.ContextMenuSelectAll
            });
            contextMenuItems.Add(new ContextMenuItemViewModel(true));
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuOpenFileLocation,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.OpenFolder
            });

            // The People entry has two children. Each is built with the ThumbnailMode it stands
            // for, Face or File, and has its own gesture for switching mode.
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuPeople,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.PersonThumbnailMode,
                Children = new ObservableCollection<ContextMenuItemViewModel> 
                { 
                    new RegisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuShowFaceAreaOnly, ThumbnailMode.Face, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.PersonFaceThumbnailMode
                    },
                    new RegisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuShowEntirePhoto, ThumbnailMode.File, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.PersonFileThumbnailMode
                    }
                }
            });
            // The Sort submenu holds three SortType children (date, extension, name), then an
            // entry built with true, then the two SortOrder children. Each child has its own
            // gesture.
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuSort,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.ContextMenuSetSort,
                Children = new ObservableCollection<ContextMenuItemViewModel>
                {
                    new RegisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortDate, SortType.Date, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortDate
                    },
                    new RegisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortType, SortType.Extension, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortType
                    },
                    new RegisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortName, SortType.Name, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortName
                    },
                    new ContextMenuItemViewModel(true),
                    new RegisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortAscending, SortOrder.Ascending, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortAscendingOrder
                    },
                    new RegisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortDescending, SortOrder.Descending, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.ContextMenuSortDescendingOrder
                    }
                }
            });
            contextMenuItems.Add(new ContextMenuItemViewModel(true));
            // The Favorite submenu offers ratings 0 through 5. Each child is built with its number
            // and has a matching SetRate gesture, which ChangeThumbnailRate eventually serves.
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuFavorite,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.SetFavorites,
                Children = new ObservableCollection<ContextMenuItemViewModel> 
                { 
                    new RegisteredPersonContextMenuItemViewModel(0)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateZero
                    },
                    new RegisteredPersonContextMenuItemViewModel(1)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateOne
                    },
                    new RegisteredPersonContextMenuItemViewModel(2)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateTwo
                    },
                    new RegisteredPersonContextMenuItemViewModel(3)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateThree
                    },
                    new RegisteredPersonContextMenuItemViewModel(4)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateFour
                    },
                    new RegisteredPersonContextMenuItemViewModel(5)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateFive
                    }
                }
            });
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuCorrectEnhance,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.ImageFix
            });
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuSpecialFilters,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Effect
            });
            this.ContextMenuItemViewModels = contextMenuItems;
        }

        private void CreateContextMenuItemsDetailView()
        {
            // The detail view menu is a subset of the list menu: it has no Open, Select All,
            // People or Sort entries. Its Favorite parent, unlike the list version, has no command
            // of its own; only its rating children do.
            ObservableCollection<ContextMenuItemViewModel> contextMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuDelete,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Delete
            });
            contextMenuItems.Add(new ContextMenuItemViewModel(true));
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuPrint,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Print
            });
            contextMenuItems.Add(new ContextMenuItemViewModel(true));
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuOpenFileLocation,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.OpenFolder
            });
            contextMenuItems.Add(new ContextMenuItemViewModel(true));

            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuFavorite,
                Children = new ObservableCollection<ContextMenuItemViewModel> 
                { 
                    new RegisteredPersonContextMenuItemViewModel(0)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateZero
                    },
                    new RegisteredPersonContextMenuItemViewModel(1)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateOne
                    },
                    new RegisteredPersonContextMenuItemViewModel(2)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateTwo
                    },
                    new RegisteredPersonContextMenuItemViewModel(3)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateThree
                    },
                    new RegisteredPersonContextMenuItemViewModel(4)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateFour
                    },
                    new RegisteredPersonContextMenuItemViewModel(5)
                    {
                        MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                        MenuCommandParameter = PersonGestures.SetRateFive
                    }
                }
            });
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuCorrectEnhance,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.ImageFix
            });
            contextMenuItems.Add(new ContextMenuItemViewModel()
            {
                Header = Properties.Resources.ContextMenuSpecialFilters,
                MenuCommand = PersonCommandManager.PersonViewRelayCommand,
                MenuCommandParameter = PersonGestures.Effect
            });
            this.ContextMenuItemViewModelsDetailView = contextMenuItems;
        }

        private List<FaceDataViewModel> GetSelectedThumbnails()
        {
            // Collects faces by their IsSelected flag, in person order and then thumbnail order.
            // It does not look at the SelectedItems list, so the two can differ while a selection
            // is being rebuilt.
            List<FaceDataViewModel> SelectedItems = new List<FaceDataViewModel>();
            foreach (PersonDataViewModel personDataView in PersonDataViewModelList)
            {
                foreach (FaceDataViewModel viewModel in personDataView.ThumbnailViewItemViewModels)
                {
                    if (viewModel.IsSelected)
                    {
                        SelectedItems.Add(viewModel);
                    }
                }
            }
            return SelectedItems;
        }

        internal override int GetSelectedThumbnailCount()
        {
            // Counts through a fresh walk over all thumbnails on every call.
            List<FaceDataViewModel> items = GetSelectedThumbnails();
            return items.Count;
        }

        #endregion
        #region Developing

        FaceDataViewModel GetCurrentFaceDataViewModel()
        {
            // Chooses the face that the information panel shows. With no selected face it returns
            // null; with one, that face. With several, it returns the first focused one, or
            // otherwise the first selected. For example, selected [A, B, C] with C focused: A is
            // kept as a fallback, B is skipped, and C replaces A at the break. A face that is
            // focused but not selected is never returned.
            var temp_faceview_model_combine = new ObservableCollection<FaceDataViewModel>();
            FaceDataViewModel retViewModel = null;
            foreach (PersonDataViewModel personDataView in PersonDataViewModelList)
            {
                foreach (FaceDataViewModel viewModel in personDataView.ThumbnailViewItemViewModels)
                {
                    if (viewModel.IsSelected)
                    {
                        temp_faceview_model_combine.Add(viewModel);
                    }
                }
            }
            if (temp_faceview_model_combine.Count == 1)
            {
                retViewModel = temp_faceview_model_combine[0];
            }
            else if (temp_faceview_model_combine.Count > 1)
            {
                foreach (var viewModel in temp_faceview_model_combine)
                {
                    if (viewModel.IsFocused)
                    {
                        retViewModel = viewModel;
                        break;
                    }
                    if (retViewModel == null)
                    {
                        retViewModel = viewModel;
                    }
                }
            }
            return retViewModel;
        }

        internal override List<String> GetSelectedImagePathList()
        {
            // Works from the SelectedItems list, not the IsSelected flags. A null list gives an
            // empty result, and entries that are not FaceDataViewModel are skipped.
            List<String> ret = new List<string>();
            if (this.SelectedItems == null)
            {
                return ret;
            }

            foreach (var item in this.SelectedItems)
            {
                FaceDataViewModel faceModel = item as FaceDataViewModel;
                if (faceModel != null)
                {
                    // The path is the file's folder and file name joined with Path.Combine, so for
                    // example folder "D:\\Pics" and name "a.jpg" give "D:\\Pics\\a.jpg".
                    string filePath = Path.Combine(faceModel.FileData.FileObject.FolderPath, faceModel.FileData.FileObject.FileName);
                    ret.Add(filePath);
                }
            }
            return ret;
        }

        internal override void ChangePersonView()
        {
            // Asks the base unit controller to run "ChangeDetailView" with the single string
            // argument "Person".
            var requestParam = new RequestParam()
            {
                ActionName = "ChangeDetailView",
                InParams = new List<Tuple<Type, dynamic>>()
                {
                    new Tuple<Type, dynamic>(typeof(string), "Person"),
                }
            };

            var ret = PersonAddOnMain.IBaseUnitController.RequestProcess(requestParam);
            // A failing result code is mapped to a specific exception type: out of memory, disk
            // full and application file error. Any other failure becomes VAUnknownException.
            if (!VAResultCode.IsSuccess(ret))
            {
                switch (VAResultCode.GetResult(ret))
                {
                    case VAResultCode.Result.OutOfMemory:
                        throw new VAOutOfMemoryException();

                    case VAResultCode.Result.DiskFull:
                        throw new VADiskFullException();

                    case VAResultCode.Result.ApplicationFileError:
                        throw new VAApplicationFileException();

                    default:
                        throw new VAUnknownException();
                }
            }
        }

        internal override void DeleteThumbnailItems()
        {
            // Nothing is deleted while the current face is being edited.
            if (this.CurrentFaceDataViewModel != null && this.CurrentFaceDataViewModel.IsEditing == true)
            {
                return;
            }
            List<FaceDataViewModel> selectedFaces = new List<FaceDataViewModel>();
            List<CASPERUtility.FaceObject> faceObjectList = new List<CASPERUtility.FaceObject>();
            // Gathers every selected face of every person together with its FaceObject, in list
            // order, for the PersonController call below.
            foreach (PersonDataViewModel personDataView in PersonDataViewModelList)
            {
                foreach (FaceDataViewModel viewModel in personDataView.ThumbnailViewItemViewModels)
                {
                    if (viewModel.IsSelected)
                    {
                        selectedFaces.Add(viewModel);
                        faceObjectList.Add(viewModel.FaceData.FaceObject);
                    }
                }
            }
            // A null result shows the internal error box and returns before anything in the view
            // changes. A non-empty Item2 takes the branch the code marks as already deleted, which
            // only refreshes the information panel and the tree.
            var tup = PersonController.RegisterFaceDatas(String.Empty, faceObjectList);
            if (tup == null)
            {
                Selnevel.VeinApp.Common.VAControls.VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }
            if (tup.Item2.Length > 0)
            {
                // already deleted            
                UpdateInformationView();
                RequestUpdateTreeNode();
            }
            else
            {
                foreach (var personDataView in PersonDataViewModelList)
                {
                    var personData = personDataView.PersonData;


                    // Every selected face is handled against every listed person. Before a focused
                    // face goes, focus moves to a neighbour: for the last thumbnail to the
                    // previous one, otherwise to the next. For example, with 4 thumbnails, index 3
                    // passes focus to 2 and index 1 passes it to 3. A lone thumbnail hands focus
                    // to nobody.
                    foreach (var faceDataViewModel in selectedFaces)
                    {
                        if (faceDataViewModel.IsFocused)
                        {
                            int index = personDataView.ThumbnailViewItemViewModels.IndexOf(faceDataViewModel);
                            if (1 < personDataView.ThumbnailViewItemViewModels.Count)
                            {
                                if (index >= personDataView.ThumbnailViewItemViewModels.Count - 1)
                                {
                                    personDataView.ThumbnailViewItemViewModels[index - 1].IsFocused = true;
                                }
                                else
                                {
                                    personDataView.ThumbnailViewItemViewModels[index + 1].IsFocused = true;
                                }
                            }
                        }
                        // The face is deselected and dropped from the selection list and from the
                        // person's FaceList. If it was the person's primary face,
                        // UpdatePrimaryFace chooses another.
                        faceDataViewModel.IsSelected = false;
                        if (this.selectedItems != null && this.selectedItems.Contains(faceDataViewModel))
                        {
                            this.selectedItems.Remove(faceDataViewModel);
                        }
                        personData.FaceList.Remove(faceDataViewModel.FaceData);

                        if (faceDataViewModel.FaceId == personData.PrimaryFaceData.FaceId)
                        {
                            this.UpdatePrimaryFace(personData);
                        }
                    }
                }
                // Only the tree refresh is requested here; the information panel is updated after
                // the focus fix-up below.
                this.RequestUpdateTreeNode();

                // Only person 0 is searched for the face that inherited focus. Setting IsFocused
                // false and then true gives that face a fresh focus transition, and it is then
                // left focused but unselected.
                foreach (FaceDataViewModel viewModel in PersonDataViewModelList[0].ThumbnailViewItemViewModels)
                {
                    if (viewModel.IsFocused)
                    {
                        // focus release and refresh detail view
                        viewModel.IsFocused = false;
                        viewModel.IsFocused = true;
                        viewModel.IsSelected = false;
                        break;
                    }
                }
                this.UpdateInformationView();
            }

            // While the detail view is open, its current item is removed too. This runs after both
            // branches above, so it also happens when Item2 was non-empty.
            if (this.isDetailViewing)
            {
                DetailViewFrame.DeleteCurrentView();
            }
        }

        #endregion
        #region Select All

        /// <summary>
        /// Select all thumbnail
        /// </summary>
        internal override void SelectAllThumbnailItems()
        {
            // A person with no thumbnails has nothing to select.
            if (PersonDataViewModelList[0].ThumbnailViewItemViewModels.Count == 0)
            {
                return;
            }

            // An existing selection list is cleared in place and keeps its identity. Only when it
            // is null is a new List<FaceDataViewModel> assigned, which raises SelectedItems.
            if (this.SelectedItems != null)
            {
                this.SelectedItems.Clear();
            }
            else
            {
                this.SelectedItems = new List<FaceDataViewModel>();
            }

            // focusItem is captured before the fallback focus is set, so in the no-focus case it
            // stays null. The background pass then makes the first face it meets, the first face
            // of person 0, the focused item.
            var focusItem = GetFocusedThumbnail();
            if (focusItem == null)
            {
                // With no focused face, the first face of person 0 is focused.
                var firstItem = PersonDataViewModelList[0].ThumbnailViewItemViewModels[0] as FaceDataViewModel;
                SetThumbnailFocus(firstItem);
            }
            // The threshold compares only person 0's thumbnail count with
            // ApplicationEnvironment.BackGroundSelectAllCount, yet both paths select the faces of
            // every person. At or above the threshold the work runs on a worker thread. If the
            // setting were 500, then 500 thumbnails would take the background path and 499 the
            // loop.
            if (PersonDataViewModelList[0].ThumbnailViewItemViewModels.Count >= ApplicationEnvironment.BackGroundSelectAllCount)
            {
                // Select all thumbnails from the background and Set it to SelectedItems from the UI after excutions.
                // background
                SelectAllBackground(PersonDataViewModelList, focusItem);
                // UI
                Action action = () =>
                    {
                        // Runs once the dispatcher reaches Input priority, after
                        // SelectAllBackground has returned. It replaces the cleared list with the
                        // worker's list, which raises SelectedItems, and reapplies focus.
                        this.SelectedItems = this.SelectedAllItems as IList;

                        this.SetThumbnailFocus(this.SelectedAllFocusedItem);
                    };
                Application.Current.Dispatcher.BeginInvoke(action,
                    System.Windows.Threading.DispatcherPriority.Input);
            }
            else
            {
                // Main thread
                foreach (var item in PersonDataViewModelList)
                {
                    // On the calling thread each face is flagged and appended to the same list
                    // instance, so the list's identity never changes on this path.
                    foreach (var cache in item.ThumbnailViewItemViewModels)
                    {
                        cache.IsSelected = true;
                        this.SelectedItems.Add(cache);
                    }
                }
            }
        }

        private void SelectAllBackground(ObservableCollection<Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel.PersonDataViewModel> itemViewModel, object focusItem)
        {
            /// <summary>
            /// Method allow to select all thumbnails data from background
            /// </summary>
            using (var viewModel = new Selnevel.VeinApp.Common.WaitDialogViewModel())
            {
                // The dialog cannot be closed by the user; only the worker closes it when the
                // selection is done.
                viewModel.Title = ApplicationEnvironment.ApplicationName;
                viewModel.Message = Properties.Resources.PersonDialogStatusInProcessing;
                viewModel.IsCloseButtonEnabled = false;

                Thread backGroundThread = new Thread(new ParameterizedThreadStart(ExecuteSelectAllBackground));
                // The dictionary keys must match those read in ExecuteSelectAllBackground. The
                // focus item travels as object and is cast back there.
                Dictionary<String, dynamic> backGroundThreadDic = new Dictionary<String, dynamic>();
                backGroundThreadDic.Add("WaitDialogViewModel", viewModel);
                backGroundThreadDic.Add("ListBoxItemViewModel", itemViewModel);
                backGroundThreadDic.Add("FocusItem", focusItem);
                backGroundThread.Start(backGroundThreadDic);

                // After starting the worker, the calling thread hands the dialog view model to
                // PersonCommandManager.PersonViewCommandExecute. The using block disposes the view
                // model once that call returns.
                PersonCommandManager.PersonViewCommandExecute(viewModel);
            }
        }

        private void ExecuteSelectAllBackground(object args)
        {
            // Unpacks the arguments that SelectAllBackground packed. If the dialog or the list is
            // missing, the method returns before any selection work.
            var context = args as Dictionary<String, dynamic>;


            Selnevel.VeinApp.Common.WaitDialogViewModel viewModel = context["WaitDialogViewModel"] as Selnevel.VeinApp.Common.WaitDialogViewModel;
            ObservableCollection<PersonDataViewModel> listBoxItemViewModel = context["ListBoxItemViewModel"] as  ObservableCollection<PersonDataViewModel>;
            var focusItem = context["FocusItem"] as dynamic;
            if (viewModel == null)
            {
                return;
            }
            if (listBoxItemViewModel == null)
            {
                return;
            }

            // The order is fixed: wait until the dialog is shown, do the selection, then close the
            // dialog.
            viewModel.WaitForDialogShow();
            SelectAllThumbnail(listBoxItemViewModel, focusItem);
            viewModel.Close();
        }

        private void SelectAllThumbnail(ObservableCollection<PersonDataViewModel> personDataViewModel, dynamic FocusItem)
        {
            try
            {
                // Runs on the worker thread. The results go into the two fields that the queued UI
                // action reads, and a new list is made on every call.
                SelectedAllItems = new List<FaceDataViewModel>();
                SelectedAllFocusedItem = FocusItem as FaceDataViewModel;

                foreach (var item in personDataViewModel)
                {
                    foreach (FaceDataViewModel cache in item.ThumbnailViewItemViewModels)
                    {
                        // Every face gets IsSelected, and any handlers on that property run on
                        // this worker thread. The first face met becomes focused only when no
                        // focus item was passed in.
                        cache.IsSelected = true;
                        if (SelectedAllFocusedItem == null)
                        {
                            SelectedAllFocusedItem = cache;
                            cache.IsFocused = true;
                        }
                        SelectedAllItems.Add(cache);
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        internal override bool CanExecuteContextMenuSelectAll()
        {
            // Select All is enabled only when the selection list is null or empty. For example,
            // one selected item makes it return false.
            if (this.SelectedItems != null && this.SelectedItems.Count > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        internal override void ExecuteOpenFolder()
        {
            // The folder and source path come from the focused face; if several are focused, the
            // last one met wins. Every selected face adds its full path. With no focused face,
            // both folder and source stay null when passed to RequestOpenFolder.
            IList<String> selectPathList = new List<String>();
            string parentFolderPath = null;
            string sourcePath = null;
            foreach (PersonDataViewModel personDataView in PersonDataViewModelList)
            {
                foreach (FaceDataViewModel viewModel in personDataView.ThumbnailViewItemViewModels)
                {
                    if (viewModel.IsFocused)
                    {
                        parentFolderPath = viewModel.FileData.FileObject.FolderPath;
                        sourcePath = Path.Combine(viewModel.FileData.FileObject.FolderPath, viewModel.FileData.FileObject.FileName);
                    }
                    if (viewModel.IsSelected)
                    {
                        var picturePath = Path.Combine(viewModel.FileData.FileObject.FolderPath, viewModel.FileData.FileObject.FileName);
                        selectPathList.Add(picturePath);
                    }
                }
            }
            RequestOpenFolder(parentFolderPath, selectPathList, sourcePath);
        }

        internal override void ChangeThumbnailMode(ThumbnailMode mode)
        {
            // After the base switches the mode, the choice is saved as RegisteredThumbnailMode,
            // which InitializePersonDataViewModelList reads the next time the list is built.
            base.ChangeThumbnailMode(mode);
            PersonAddOnMain.Settings.PersonSetting.RegisteredThumbnailMode = mode;
        }

        internal override void ExecuteSort(SortType type, SortOrder order)
        {
            // Sorting is done by the base Sort with the given type and order.
            Sort(type, order);
        }

        internal override void ChangeThumbnailRate(int rate)
        {
            // The new rating is written to each selected face's FileData, and its FaceData is
            // collected for the database call. If one of them is the current face,
            // CurrentFaceDataViewModel gets the rating as well.
            List<FaceDataViewModel> items = GetSelectedThumbnails();
            List<FaceData> faceDatas = new List<FaceData>();
            foreach (FaceDataViewModel item in items)
            {
                item.FileData.Rating = rate;
                if (item.IsFocused || item.IsSelected)
                {
                    item.FileData.Rating = rate;
                    faceDatas.Add(item.FaceData);

                    if (item.Equals(this.CurrentFaceDataViewModel))
                    {
                        this.CurrentFaceDataViewModel.FileData.Rating = rate;
                    }
                }
            }
            // PersonDBHelper.SetRating stores the rating for all collected faces at once. If it
            // returns false, the error box is shown and the method returns; the ratings already
            // set in memory stay as they are, and neither the information panel nor
            // CurrentSelectedThumbnailsRate is updated.
            bool ret = Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper.PersonDBHelper.SetRating(faceDatas, rate);
            if (ret == false)
            {
                Selnevel.VeinApp.Common.VAControls.VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
                return;
            }
            this.UpdateInformationView();
            PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;
        }

        #region Process in detail view

        internal override void UpdatePersonData(PersonData personData)
        {
            // The whole person list is replaced by the single given person. Without a model
            // nothing happens.
            if (this.Model != null)
            {
                this.Model.PersonDataList.Clear();
                this.Model.PersonDataList.Add(personData);
            }
        }

        internal override void DeletePersonData(PersonData personData)
        {
            // Clears every person from the model, whichever person is passed. The tree refresh is
            // requested even when there is no model.
            if (this.Model != null)
            {
                this.Model.PersonDataList.Clear();
            }
            RequestUpdateTreeNode();
        }

        internal override void DeleteFaceData(FaceData faceData)
        {
            // Acts only when person 0 has the same ID as the face's person. The FaceData held by
            // person 0's thumbnail with a matching FaceId is the object removed from FaceList.
            if (PersonDataViewModelList.Count == 0)
            {
                return;
            }
            PersonDataViewModel view = PersonDataViewModelList[0];
            if (view.PersonData.ID != faceData.PersonData.ID)
            {
                return;
            }
            FaceData matchFace = null;
            foreach (FaceDataViewModel fView in view.ThumbnailViewItemViewModels)
            {
                if (fView.FaceData.FaceObject.FaceId == faceData.FaceObject.FaceId)
                {
                    matchFace = fView.FaceData;
                    break;
                }
            }
            view.PersonData.FaceList.Remove(matchFace);
        }

        internal override void UpdateInformationView()
        {
            // Shows the face chosen by GetCurrentFaceDataViewModel, or nothing when it returns
            // null.
            this.ExecuteUpdateFileInfo(this.GetCurrentFaceDataViewModel());
        }

        /// <summary>
        /// Execute updating file informations
        /// </summary>
        /// <param name="param">
        /// param : FaceDataViewModel. null for no data
        /// </param>
        void ExecuteUpdateFileInfo(object param)
        {
            // Any parameter that is not a FaceDataViewModel is treated as null, which clears the
            // information data. Exceptions are wrapped as in RegisteredPersonViewPropertyChanged.
            try
            {
                FaceDataViewModel viewModel = param as FaceDataViewModel;
                if (viewModel == null)
                {
                    this.SetInformationData(null);
                }
                else
                {
                    this.SetInformationData(viewModel);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        #endregion

        #region Methods called by View

        internal override FaceDataViewModel AddFace(FaceData faceData)
        {
            // Only a person whose PersonState equals DBDefines.PersonStateNamed accepts the face.
            // The face is added to FaceList first, and the matching view model is then looked for
            // by person id and FaceId. The view model found gets the change handler and is
            // returned. The result is null when the state differs, no person view model has the
            // id, or no thumbnail carries the FaceId.
            FaceDataViewModel viewModel = null;
            if (faceData.PersonData.PersonObject.PersonState == DBDefines.PersonStateNamed)
            {
                faceData.PersonData.FaceList.Add(faceData);

                foreach (var pViewModel in this.PersonDataViewModelList)
                {
                    if (pViewModel.PersonId == faceData.PersonData.ID)
                    {
                        foreach (FaceDataViewModel fViewModel in pViewModel.ThumbnailViewItemViewModels)
                        {
                            if (fViewModel.FaceData.FaceObject.FaceId == faceData.FaceObject.FaceId)
                            {
                                fViewModel.PropertyChanged += this.FaceDataViewModelChanged;
                                viewModel = fViewModel;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            return viewModel;
        }

        internal override void RemoveAllPerson()
        {
            // The detail view is closed before the base removes the persons.
            if (this.isDetailViewing)
            {
                this.CloseDetailView();
            }
            base.RemoveAllPerson();
        }

        internal override void SetThumbnailFocus(FaceDataViewModel faceDataViewModel)
        {
            // A null argument is ignored. This sets focus on the given face but does not clear
            // focus from any other face.
            if (faceDataViewModel != null)
            {
                faceDataViewModel.IsFocused = true;
            }
        }

        #endregion

        private void FaceDataViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Reacts only to IsSelected and IsFocused changes. CurrentFaceDataViewModel is
                // replaced only while some face is focused; otherwise it keeps its previous value.
                // The information panel is always refreshed.
                if (e.PropertyName == "IsSelected" || e.PropertyName == "IsFocused")
                {
                    FaceDataViewModel viewModel = sender as FaceDataViewModel;
                    if (viewModel == null)
                    {
                        return;
                    }

                    bool isHasFocus = this.HasFocusedThumbnail();
                    if (isHasFocus)
                    {
                        this.CurrentFaceDataViewModel = GetCurrentFaceDataViewModel();
                    }
                    this.UpdateInformationView();

                    //if viewModel is selected
                    if (this.GetSelectedThumbnailCount() > 0)
                    {
                        //Set current thumbnails rate.
                        PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = this.AverageThumbnailRate();
                    }
                    else
                    {
                        // -1 marks that no thumbnail is selected; otherwise the average rating of
                        // the selected thumbnails is published. The thumbnail-mode button is then
                        // updated for both cases.
                        PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = -1;
                    }
                    this.ChangeThumbnailViewModeButton();
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        #region Drag Related

        /// <summary>
        /// Updated from FaceDataViewModelChanged. DeleteThumbnailItems checks its IsEditing flag,
        /// and ChangeThumbnailRate keeps its rating in step.
        /// </summary>
        public FaceDataViewModel CurrentFaceDataViewModel
        {
            get
            {
                return this._CurrentFaceDataViewModel;
            }
            set
            {
                if (this._CurrentFaceDataViewModel != value)
                {
                    this._CurrentFaceDataViewModel = value;
                    OnPropertyChanged("CurrentFaceDataViewModel");
                }
            }
        }

        #region PrepareDragCommand

        private ICommand _PrepareDragCommand = null;

        /// <summary>
        /// Created lazily and cached for later reads.
        /// </summary>
        public ICommand PrepareDragCommand
        {
            get
            {
                if (this._PrepareDragCommand == null)
                {
                    this._PrepareDragCommand = new DelegateCommand(ExecutePrepareDragCommand);
                }
                return this._PrepareDragCommand;
            }
        }

        private void ExecutePrepareDragCommand()
        {
            // Background registering is paused for the drag. CanExecuteAfterDragCommand starts it
            // again.
            CasperHelper.StopBackgroundRegistering();
        }

        #endregion

        #region PreviewDragCommand

        private ICommand _PreviewDragCommand = null;

        /// <summary>
        /// The execute and can-execute delegates share the drag data object. CanExecute validates
        /// it and records it in DragData before Execute builds the drag payload.
        /// </summary>
        public ICommand PreviewDragCommand
        {
            get
            {
                if (this._PreviewDragCommand == null)
                {
                    this._PreviewDragCommand = new DelegateCommand<object>(this.ExecutePreviewDragCommand, this.CanExecutePreviewDragCommand);
                }
                return this._PreviewDragCommand;
            }
        }

        /// <summary>
        /// Execute PreviewDragCommand command
        /// </summary>
        /// <param name="parameter">The type is DataObject</param>
        private void ExecutePreviewDragCommand(object parameter)
        {
            // Reads the dragged items from "DataContext". The source name is
            // "RegisteredPersonGroup/" followed by person 0's id, for example
            // "RegisteredPersonGroup/12".
            IDataObject data = parameter as IDataObject;
            if (data == null)
            {
                return;
            }

            IList list = data.GetData("DataContext") as IList;
            PersonDataViewModel personViewModel = PersonDataViewModelList[0];

            IDataObject dragDrop = new DataObject();
            dragDrop.SetData(CommonDefine.DragSourceDataViewName, "RegisteredPersonGroup" + '/' + personViewModel.PersonId);

            IDataObject param = new DataObject();
            List<int> faceIdList = new List<int>();
            List<String> highPathList = new List<string>();
            // Each dragged face is dimmed to opacity 0.5, and its full path and FaceId are
            // collected. ExecuteAfterDragCommand restores opacity 1.0 when the drop was not a
            // move.
            foreach (object item in list)
            {
                FaceDataViewModel faceViewModel = item as FaceDataViewModel;
                if (faceViewModel != null)
                {
                    //Thumbnail Image is semiTransparency
                    faceViewModel.ThumbnailOpacity = 0.5;
                    highPathList.Add(faceViewModel.FileData.FullPath);
                    faceIdList.Add(faceViewModel.FaceData.FaceObject.FaceId);
                }
            }

            //to high imagePathList
            List<string> pathList = GetUniquePathList(highPathList);

            // The id array has one entry per dragged face. The path array is whatever
            // GetUniquePathList returned for the collected paths. Both go into a nested data
            // object stored under DragSourceDataParam.
            param.SetData(CommonDefine.DragSourceDataParamIdList, faceIdList.ToArray());
            param.SetData(CommonDefine.DragSourceDataParamPathList, pathList.ToArray());
            dragDrop.SetData(CommonDefine.DragSourceDataParam, param);
            this.DragDropData = dragDrop;

            // A ghost is created only if none exists yet. It uses the pointer point, the primary
            // image, the computed thumbnail size and the number of dragged items.
            Point? point = data.GetData("DragDropData") as Point?;
            FaceDataViewModel faceDataViewModel = data.GetData("PrimaryImage") as FaceDataViewModel;
            Size size = PersonAddOnHelper.CalculateThumbnailSize();
            //create and show ghost
            if (DragGhost == null)
            {
                DragGhost = CommonEventFoctory.CreateDragGhost(point, faceDataViewModel, size, list.Count);
                DragGhost.Show();
            }
        }

        private bool CanExecutePreviewDragCommand(object parameter)
        {
            // Besides checking, this stores the data object in DragData and sets IsDragging on the
            // first FaceDataViewModel in the list. It requires a non-empty "DataContext" list, a
            // Point under "DragDropData", a FaceDataViewModel under "PrimaryImage", and at least
            // one face in the list.
            IDataObject data = parameter as IDataObject;
            if (data == null)
            {
                return false;
            }
            //save dataobject
            this.DragData = data;

            IList list = data.GetData("DataContext") as IList;
            if (list == null || list.Count == 0)
            {
                return false;
            }

            Point? point = data.GetData("DragDropData") as Point?;
            if (!point.HasValue)
            {
                return false;
            }

            FaceDataViewModel faceViewModel = data.GetData("PrimaryImage") as FaceDataViewModel;
            if (faceViewModel == null)
            {
                return false;
            }

            bool ret = false;
            foreach (object item in list)
            {
                if (item is FaceDataViewModel)
                {
                    ret = true;
                    FaceDataViewModel viewModel = item as FaceDataViewModel;
                    viewModel.IsDragging = true;
                    break;
                }
            }
            if (!ret)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region DraggingCommand

        private ICommand _DraggingCommand = null;

        /// <summary>
        /// Moves the drag ghost as the pointer moves. The can-execute half checks what the execute
        /// half reads without checking itself.
        /// </summary>
        public ICommand DraggingCommand
        {
            get
            {
                if (this._DraggingCommand == null)
                {
                    this._DraggingCommand = new DelegateCommand<object>(this.ExecuteDraggingCommand, this.CanExecuteDraggingCommand);
                }
                return this._DraggingCommand;
            }
        }

        /// <summary>
        /// Execute _DraggingCommand command
        /// </summary>
        /// <param name="parameter">The type is DataObject</param>
        private void ExecuteDraggingCommand(object parameter)
        {
            // Relies on CanExecuteDraggingCommand having confirmed the point, the ghost and its
            // DragGhostViewModel. The ghost's view model takes the new screen position.
            IDataObject data = parameter as IDataObject;
            Point? gsp = data.GetData("DragDropData") as Point?;
            DragGhostViewModel viewModel = (DragGhost as FrameworkElement).DataContext as DragGhostViewModel;
            viewModel.GhostShowScreenPosition = gsp.Value;
        }

        private bool CanExecuteDraggingCommand(object parameter)
        {
            IDataObject data = parameter as IDataObject;
            if (data == null)
            {
                return false;
            }

            Point? point = data.GetData("DragDropData") as Point?;
            if (!point.HasValue)
            {
                return false;
            }

            if (DragGhost == null)
            {
                return false;
            }

            // The ghost must be a FrameworkElement whose DataContext is a DragGhostViewModel;
            // otherwise the command stays disabled.
            DragGhostViewModel viewModel = (DragGhost as FrameworkElement).DataContext as DragGhostViewModel;
            if (viewModel == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region AfterDragCommand

        private ICommand _AfterDragCommand = null;

        public ICommand AfterDragCommand
        {
            get
            {
                if (this._AfterDragCommand == null)
                {
                    this._AfterDragCommand = new DelegateCommand<object>(this.ExecuteAfterDragCommand, this.CanExecuteAfterDragCommand);
                }
                return this._AfterDragCommand;
            }
        }

        /// <summary>
        /// Execute AfterDragCommand command
        /// </summary>
        /// <param name="parameter">The type is DataObject</param>
        private void ExecuteAfterDragCommand(object parameter)
        {
            // The saved drag data is disposed before the result is read. The cast of
            // "DragDropResult" succeeds because CanExecuteAfterDragCommand required a
            // DragDropEffects value.
            IDataObject data = parameter as IDataObject;
            DisposeDragData(this.DragData);

            IList list = data.GetData("DataContext") as IList;
            DragDropEffects effect = (DragDropEffects)data.GetData("DragDropResult");
            if (effect == DragDropEffects.Move)
            {
                IList<FaceDataViewModel> selectedItems = new List<FaceDataViewModel>();
                foreach (object o in list)
                {
                    FaceDataViewModel viewModel = o as FaceDataViewModel;
                    if (viewModel != null)
                    {
                        selectedItems.Add(viewModel);
                    }
                }
                var personDataViewModel = PersonDataViewModelList[0];
                // If the move took as many faces as the person holds, only the tree is refreshed
                // and the method returns; the dragged view models are left as they are.
                if (selectedItems.Count == personDataViewModel.PersonData.FaceList.Count)
                {               
                    this.RequestUpdateTreeNode();
                    return;
                }

                bool ret = false;
                foreach (FaceDataViewModel faceDatViewModel in selectedItems)
                {
                    // Focus hands over before removal. If the person has a single face, the
                    // information data is cleared instead. The last thumbnail passes focus to the
                    // previous one, any other to the next; for example, with 5 thumbnails, index 4
                    // passes focus to 3.
                    if (faceDatViewModel.IsFocused)
                    {
                        int index = PersonDataViewModelList[0].ThumbnailViewItemViewModels.IndexOf(faceDatViewModel);
                        if (PersonDataViewModelList[0].PersonData.FaceList.Count == 1)
                        {                            
                            PersonAddOnMain.ApplicationCurrentDataModel.InformationData = null;
                        }
                        else if (1 < PersonDataViewModelList[0].ThumbnailViewItemViewModels.Count && index >= PersonDataViewModelList[0].ThumbnailViewItemViewModels.Count - 1)
                        {                            
                            PersonDataViewModelList[0].ThumbnailViewItemViewModels[index - 1].IsFocused = true;
                        }
                        else
                        {
                            PersonDataViewModelList[0].ThumbnailViewItemViewModels[index + 1].IsFocused = true;
                        }
                    }

                    // The face is deselected, dropped from the selection list and removed from the
                    // person's FaceList. If it was the primary face, the primary is read again
                    // from PersonDBHelper.
                    faceDatViewModel.IsSelected = false;
                    if (this.selectedItems != null && this.selectedItems.Contains(faceDatViewModel))
                    {
                        this.selectedItems.Remove(faceDatViewModel);
                    }
                    personDataViewModel.PersonData.FaceList.Remove(faceDatViewModel.FaceData);
                    if (faceDatViewModel.FaceId == faceDatViewModel.PersonDataViewModel.PrimaryFaceDataViewModel.FaceId)
                    {
                        ret = true;
                        var faceData = PersonDBHelper.GetPrimaryFaceData(personDataViewModel.PersonData);
                        personDataViewModel.PersonData.PrimaryFaceData = faceData;
                    }
                }
                // The tree refreshes once at the end, and only if a primary face was replaced.
                if (ret)
                {                    
                    this.RequestUpdateTreeNode();
                }
            }
            else
            {
                // For any result other than Move, the dimmed thumbnails return to full opacity and
                // stay in the person.
                foreach (object o in list)
                {
                    FaceDataViewModel viewModel = o as FaceDataViewModel;
                    if (viewModel != null)
                    {
                        viewModel.ThumbnailOpacity = 1.0;
                    }
                }
            }
        }

        private bool CanExecuteAfterDragCommand(object parameter)
        {
            // Background registering restarts on every call, before any check, so it also restarts
            // when the parameter is rejected. The command is enabled only for a non-empty list
            // with a DragDropEffects result and at least one face.
            CasperHelper.StartBackgroundRegistering();   
            IDataObject data = parameter as IDataObject;
            if (data == null)
            {
                return false;
            }

            IList list = data.GetData("DataContext") as IList;
            if (list == null || list.Count == 0)
            {
                return false;
            }

            object resultEffect = data.GetData("DragDropResult");
            if (!(resultEffect is DragDropEffects))
            {
                return false;
            }

            bool ret = false;
            foreach (object item in list)
            {
                if (item is FaceDataViewModel)
                {
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                return false;
            }
            return true;
        }

        #endregion
        #endregion

        #region PreviewMouseDoubleClickCommand

        private ICommand _PreviewMouseDoubleClickCommand = null;

        /// <summary>
        /// The execute delegate takes no parameter, while the can-execute delegate receives the
        /// clicked ListBoxItem.
        /// </summary>
        public ICommand PreviewMouseDoubleClickCommand
        {
            get
            {
                if (this._PreviewMouseDoubleClickCommand == null)
                {
                    this._PreviewMouseDoubleClickCommand = new DelegateCommand(this.ExecutePreviewMouseDoubleClickCommand, this.CanExecutePreviewMouseDoubleClickCommand);
                }
                return this._PreviewMouseDoubleClickCommand;
            }
        }

        /// <summary>
        /// Execute PreviewMouseDoubleClickCommand command
        /// </summary>
        private void ExecutePreviewMouseDoubleClickCommand()
        {
            // The double click sends the Open gesture under the registered-person thumbnail group
            // view type, the same gesture as the context menu's Open entry.
            ExternalAccessHelper.RequestExecuteGesture("ExecuteGesture",
                PersonGestures.Open, CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson);
        }

        private void UpdateAction(Dictionary<String, dynamic> context)
        {
            // Called by the detail view after an update. The selection is synchronised first, then
            // detail-view register mode is switched off.
            ChangeViewModelProperty(context);
            ChgDetailViewRegistMode(false);
        }

        protected override void ChangeViewModelProperty(Dictionary<String, dynamic> context)
        {
            // The current dictionary is one of the entries built in CreateDetailView, so it holds
            // the full path and the face view model under "CurrentFaceKey".
            var unitContext = context[DetailViewConstants.DetailViewCurrentDictionaryKey];
            String currentFileFullPath = unitContext[DetailViewConstants.DetailViewFileFullPathKey];
            FaceDataViewModel currentModel = unitContext["CurrentFaceKey"];

            #region Update AddOn for detail view

            if (context.ContainsKey(DetailViewConstants.DetailViewUpdateAddOnDataKey))
            {
                dynamic updatedPairModel = context[DetailViewConstants.DetailViewUpdateAddOnDataKey];
                // The update is applied only when Item1's person id equals person 0's id. Item2
                // must yield a file object; an error result throws VAUnknownException before
                // anything is added.
                if (this.PersonDataViewModelList[0].PersonId == updatedPairModel.Item1.PersonId)
                {
                    CASPERUtility.FileObject newFileObject = null;
                    int fileObjectResult = updatedPairModel.Item2.GetFileObject(ref newFileObject);
                    if (CASPERUtility.CasperUtilResult.IsError(fileObjectResult))
                    {
                        throw new VAUnknownException();
                    }

                    // The new FaceData is linked to person 0 and to a new FileData, and that
                    // FileData points back to the face, before AddFace inserts it.
                    FaceData newFaceData = new FaceData(updatedPairModel.Item2);
                    newFaceData.PersonData = PersonDataViewModelList[0].PersonData;
                    newFaceData.FileData = new FileData(newFileObject);
                    newFaceData.FileData.FaceData = newFaceData;

                    // add range
                    FaceDataViewModel viewModel = AddFace(newFaceData);
                    // The added face takes the saved slider position and the current thumbnail
                    // mode. Any mode other than Face or File leaves its view mode unchanged.
                    viewModel.ThumbnailImageRate = PersonAddOnMain.Settings.PersonSetting.SliderPosition;
                    switch (PersonAddOnMain.CurrentDataModel.CurrentThumbnailMode)
                    {
                        case ThumbnailMode.Face:
                            viewModel.ThumbnailViewMode = ThumbnailViewMode.Face;
                            break;

                        case ThumbnailMode.File:
                            viewModel.ThumbnailViewMode = ThumbnailViewMode.File;
                            break;
                    }

                    // sort
                    Sort(PersonAddOnMain.Settings.PersonSetting.SortType, PersonAddOnMain.Settings.PersonSetting.SortOrder);

                    // detailview change
                    UpdateDetailView();
                }
            }

            #endregion

            // SelectedItems must be non-null here. Afterwards only the face whose FaceId matches
            // the current one is focused, selected and listed.
            SelectedItems.Clear();

            if (PersonDataViewModelList != null)
            {
                foreach (PersonDataViewModel pViewModel in PersonDataViewModelList)
                {
                    foreach (FaceDataViewModel fViewModel in pViewModel.ThumbnailViewItemViewModels)
                    {
                        fViewModel.IsFocused = false;
                        fViewModel.IsSelected = false;

                        // Matching by FaceId rather than by reference still finds the face when
                        // the view model passed by the detail view is a different object.
                        if (fViewModel.FaceData.FaceObject.FaceId == currentModel.FaceData.FaceObject.FaceId)
                        {
                            fViewModel.IsFocused = true;
                            fViewModel.IsSelected = true;
                            SelectedItems.Add(fViewModel);
                        }
                    }
                }
            }
        }        

        private void DeleteAction(Dictionary<String, dynamic> context)
        {
            // A delete from the detail view runs the same path as a delete from the list; the
            // context dictionary is not read.
            DeleteThumbnailItems();
        }

        private bool CanExecutePreviewMouseDoubleClickCommand(object parameter)
        {
            // Double click is allowed only on a ListBoxItem whose DataContext is a focused
            // FaceDataViewModel.
            ListBoxItem listBoxItem = parameter as ListBoxItem;
            if (listBoxItem == null)
            {
                return false;
            }
            FaceDataViewModel viewModel = listBoxItem.DataContext as FaceDataViewModel;
            if (viewModel == null)
            {
                return false;
            }
            if (!viewModel.IsFocused)
            {
                return false;
            }
            return true;
        }

        #endregion        

        #region Destroying Processes

        protected override void OnUninitialize()
        {
            // The face handlers are detached and the person view models released before the base
            // tears down. The menus, the PropertyChanged handler, PersonCommandManager and the
            // model are released after it, in that order.
            this.ClearPersonDataViewModelList();
            base.OnUninitialize();

            if (this.ContextMenuItemViewModelsDetailView != null)
            {
                // Each menu item is uninitialized before the collection is cleared and set to
                // null. The same is done for both menus.
                foreach (var item in this.ContextMenuItemViewModelsDetailView)
                {
                    item.Uninitialize();
                }
                this.ContextMenuItemViewModelsDetailView.Clear();
                this.ContextMenuItemViewModelsDetailView = null;
            }


            if (this.ContextMenuItemViewModels != null)
            {
                foreach (var item in this.ContextMenuItemViewModels)
                {
                    item.Uninitialize();
                }
                this.ContextMenuItemViewModels.Clear();
                this.ContextMenuItemViewModels = null;
            }                     

            this.PropertyChanged -= this.RegisteredPersonViewPropertyChanged;
            PersonCommandManager.Uninitialize();

            // The model is uninitialized and set to null last.
            if (Model != null)
            {
                Model.Uninitialize();
                Model = null;
            }
        }

        internal override void ClearPersonDataViewModelList()
        {
            // Each face handler is removed before its person view model is uninitialized, then the
            // base clears the list. When the list is null, nothing is done.
            if (this.PersonDataViewModelList != null)
            {
                foreach (var personDataViewModel in this.PersonDataViewModelList)
                {
                    foreach (FaceDataViewModel faceDataViewModel in personDataViewModel.ThumbnailViewItemViewModels)
                    {
                        faceDataViewModel.PropertyChanged -= this.FaceDataViewModelChanged;
                    }
                    personDataViewModel.Uninitialize();
                }
                base.ClearPersonDataViewModelList();
            }
        }

        #endregion
    }
}
