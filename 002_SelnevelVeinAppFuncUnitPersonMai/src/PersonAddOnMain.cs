#region Using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Input;

using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.DataModel;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ProfileDialog;
using Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson;

using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Configurations;
using Selnevel.VeinApp.Helper.SurveyWrapper;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using DBHelper = Selnevel.VeinApp.Helper.DBHelper;

#endregion

namespace Selnevel.VeinApp.FuncUnit.Person.Main
{
    /// <summary>
    /// This class is an implementation of AddOn interface.
    /// </summary>
    public class PersonAddOnMain : AddOnDetailViewBase
    {
        #region constants
        /// <summary>
        /// AddOn
        /// </summary>
        private const string AddOnEntryName = "Person";

        /// <summary>
        /// Display Function Using Log file name
        /// </summary>
        private const string CounterFileName = "Person.srv";
        #endregion

        #region Common properties in accessible from inside the tool

        /// <summary>
        /// IBaseUnitController
        /// </summary>
        internal static IBaseUnitController IBaseUnitController
        {
            get;
            private set;
        }

        /// <summary>
        /// ApplicationCurrentDataModel
        /// </summary>
        internal static ApplicationCurrentDataModel ApplicationCurrentDataModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Survey
        /// </summary>
        internal static SurveyWrap Survey
        {
            get;
            private set;
        }

        #endregion

        #region Common properties in accessible from the outside of the tool

        /// <summary>
        /// CurrentDataModel
        /// </summary>
        public static PersonCurrentDataModel CurrentDataModel
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// PersonController
        /// </summary>
        private PersonController PersonController
        {
            get;
            set;
        }

        /// <summary>
        /// Key=>Person, Main
        /// </summary>
        private Dictionary<string, Dictionary<AddOnViewType, object>> ViewList
        {
            get;
            set;
        }

        /// <summary>
        /// Control resource dictionary.
        /// </summary>
        private ResourceDictionary ControlResourceDictionary
        {
            get;
            set;
        }

        /// <summary>
        /// PersonSettings
        /// </summary>
        public static PersonSettings Settings
        {
            get;
            set;
        }

        #region public implement

        /// <summary>
        /// Constructor
        /// </summary>
        public PersonAddOnMain() : base()
        {
        }

        /// <summary>
        /// This method initliazes AddOn.
        /// </summary>
        /// <param name="controller">IBaseUnitController interface object.</param>
        public override uint Initialize(IBaseUnitController controller)
        {
            try
            {
                // A second Initialize returns success with the already-initialized code and
                // changes no state.
                if (base.IsInitialized == true)
                {
                    return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnAlreadyInitialized);
                }

                //Precompile setting for creation acceleration of Serializer instance.
                XmlUtilities.PrecompileXmlSerializer<PersonResources>();
                XmlUtilities.PrecompileXmlSerializer<PersonSettings>();
                XmlUtilities.PrecompileXmlSerializer<PersonRelationship>();

                // The controller is stored before the request below because RequestProcess is
                // called through this static property.
                IBaseUnitController = controller;

                //Set a currentdatamodel storing the using data by system common.
                RequestParam requestParam = new RequestParam()
                {
                    ActionName = "GetCurrentDataModel",
                };
                uint ret = IBaseUnitController.RequestProcess(requestParam);
                if (VAResultCode.IsSuccess(ret) == false)
                {
                    return ret;
                }

                // The host hands the shared data model back through OutParam; any other type, or
                // none, fails initialization.
                ApplicationCurrentDataModel = requestParam.OutParam as ApplicationCurrentDataModel;
                if (ApplicationCurrentDataModel == null)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnInitializeFailed);
                }

                // Check resource dictionary.
                if (Application.Current == null || Application.Current.Resources == null)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
                }

                // Merges the current resource dictionary.
                if (this.ControlResourceDictionary == null)
                {
                    this.ControlResourceDictionary = ResourceUtilities.GetResourceDictionary(new Uri[]
                    {
                        new Uri("pack://application:,,,/eltalia;Component/RegisteredPersonGroup/ProfileDialog/ProfileDialogResource.xaml", UriKind.Absolute),
                        new Uri("pack://application:,,,/eltalia;Component/ResourceDictionaries/PersonFileMenuResource.xaml", UriKind.Absolute),
                        new Uri("pack://application:,,,/eltalia;Component/ResourceDictionaries/PersonContextMenuResource.xaml", UriKind.Absolute),
                        new Uri("pack://application:,,,/eltalia;Component/ResourceDictionaries/PersonCommonResource.xaml", UriKind.Absolute),
                        new Uri("pack://application:,,,/eltalia;Component/ExclusionPerson/ResourceDictionaries/ExclusionPersonViewResources.xaml", UriKind.Absolute),
                    });
                    // Merges the acquired resource dictionary.
                    ResourceUtilities.MergedResourceDictionary(Application.Current.Resources, new ResourceDictionary[]
                    {
                        this.ControlResourceDictionary
                    });
                }

                if (ExternalAccessHelper.Initialize(controller) == false)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
                }

                // Create each view model.
                this.ViewList = new Dictionary<string, Dictionary<AddOnViewType, object>>();
                // The data model must be ready before the controller is initialized, as the
                // controller works on the static CurrentDataModel.
                CurrentDataModel = new PersonCurrentDataModel();
                CurrentDataModel.Initialize();
                this.PersonController = new PersonController();
                this.PersonController.Initialize();

                //----------Person configuration class----------//
                Settings = new PersonSettings();
                Settings.LoadPersonSettings();

                // Usage survey counter.
                Survey = new SurveyWrap();
                if (null != Survey)
                {
                    Survey.Initialize();
                    Survey.InitializeCounterInfo(CounterFileName, null, 0);
                }

                // IsInitialized is set only once every step has succeeded, so an early error
                // return leaves the add-on able to retry, though the statics already assigned stay
                // set.
                base.IsInitialized = true;
                return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);
            }
            catch (VAException ex)
            {
                // Host exceptions pass on to the caller; any other exception becomes an
                // UnknownError result code.
                throw ex;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Assert(false, ex.Message);
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
        }

        /// <summary>
        /// This method uninitializes AddOn.
        /// </summary>
        /// <returns>uint</returns>
        public override uint Uninitialize()
        {
            try
            {
                if (base.IsInitialized == false)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnNotInitialized);
                }

                // Controller settings are saved first, while the controller and Settings still
                // exist; both are released further down.
                this.PersonController.SavePersonSettings();

                //----------Person configuration class----------//
                bool settingsSaveResult = PersonSettings.SavePersonSettings(Settings.PersonSetting);
                // A failed settings save only warns the user; shutdown still continues.
                if (false == settingsSaveResult)
                {
                    VAMessageBox.Show(Properties.Resources.WarningRequiredFileDeleteOrDamage, MessageBoxImage.Error);
                }
                // Settings is public and static, so callers must not use it after Uninitialize.
                Settings = null;

                // Usage survey counter.
                if (null != Survey)
                {
                    Survey.WriteCounterInfo(CounterFileName);
                    Survey.Terminate();
                    Survey = null;
                }

                // Removes merged the resource dictionary.
                if (Application.Current != null && Application.Current.Resources != null)
                {
                    // Only the dictionary merged by Initialize is removed, leaving other resources
                    // in the application untouched.
                    ResourceUtilities.RemoveMergedResourceDictionary(Application.Current.Resources, new ResourceDictionary[]
                    {
                        this.ControlResourceDictionary
                    });
                }
                this.ControlResourceDictionary = null;

                // Release each view model.
                if (this.PersonController != null)
                {
                    this.PersonController.Uninitialize();
                    this.PersonController = null;
                }

                if (CurrentDataModel != null)
                {
                    CurrentDataModel.Uninitialize();
                    CurrentDataModel = null;
                }

                // Teardown runs roughly in reverse of Initialize, and the controller is dropped
                // last so code above can still use it.
                ExternalAccessHelper.Uninitialize();
                ApplicationCurrentDataModel = null;
                IBaseUnitController = null;
                base.IsInitialized = false;
                return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);
            }
            catch (VAException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Assert(false, ex.Message);
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
        }

        /// <summary>
        /// This method creates a view of the AddOn.
        /// </summary>
        /// <param name="owner">View object</param>
        /// <param name="viewName">View identifiable name of AddOn (unique view per AddOn)</param>
        /// <param name="viewDictionary">the created view identified AddOnViewType as a dictionary type</param>
        /// <returns>Creation result</returns>
        public override uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            viewDictionary = null;
            try
            {
                if (base.IsInitialized == false)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnNotInitialized);
                }

                // A view name is either "Group" or "Group/Id"; names with more segments leave both
                // parts null and make the dictionary lookup below throw, which ends as
                // UnknownError.
                string[] viewNameArray = viewName.Split('/');
                if (viewNameArray == null)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
                }

                string viewNameStr = null;
                string viewSubstanceStr = null;
                if (viewNameArray.Length == 1)
                {
                    viewNameStr = viewNameArray[0];
                }
                else if (viewNameArray.Length == 2)
                {
                    viewNameStr = viewNameArray[0];
                    viewSubstanceStr = viewNameArray[1];
                }

                // Any existing view state in the controller is cleared before a new view is
                // created, since it keeps just one set of main, bottom and file menu view models.
                if (this.ViewList.Count != 0)
                {
                    this.PersonController.ClearWorkShopView();
                }

                // A known view name reuses the cached dictionary, but its entries are replaced
                // with the controller's current view models, because CreateView may have rebuilt
                // them.
                if (this.ViewList.ContainsKey(viewNameStr))
                {
                    viewDictionary = this.ViewList[viewNameStr];

                    this.PersonController.CreateView(owner, viewNameStr, viewSubstanceStr);
                    viewDictionary[AddOnViewType.MainView] = this.PersonController.PersonAddOnMainViewViewModel;
                    viewDictionary[AddOnViewType.BottomView] = this.PersonController.BottomView;
                    viewDictionary[AddOnViewType.FileMenu] = this.PersonController.PersonFileMenuViewModel;

                    // A reused view reports the already-initialized code while still counting as
                    // success.
                    return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnAlreadyInitialized);
                }
                else
                {
                    viewDictionary = new Dictionary<AddOnViewType, object>();
                    this.PersonController.CreateView(owner, viewNameStr, viewSubstanceStr);
                    viewDictionary = new Dictionary<AddOnViewType, object>();
                    viewDictionary[AddOnViewType.MainView] = this.PersonController.PersonAddOnMainViewViewModel;
                    viewDictionary.Add(AddOnViewType.BottomView, this.PersonController.BottomView);
                    viewDictionary.Add(AddOnViewType.FileMenu, this.PersonController.PersonFileMenuViewModel);
                    // The cache is keyed by group name only, so "Group/3" and "Group/5" share one
                    // entry.
                    this.ViewList.Add(viewNameStr, viewDictionary);

                    return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);
                }
            }
            catch (VAException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Assert(false, ex.Message);
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
        }

        /// <summary>
        /// This method processes the action at the time of AddOn and a change of a view.
        /// </summary>
        /// <param name="previousAddOnName">It is the name of previous AddOn.</param>
        /// <param name="previousViewName">It is the name of the previous View.</param>
        /// <param name="viewName">View name which switch()d</param>
        /// <returns>Enter result</returns>
        public override uint Enter(string previousAddOnName, string previousViewName, string viewName)
        {
            try
            {
                if (base.IsInitialized == false)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnNotInitialized);
                }

                if (string.IsNullOrEmpty(viewName))
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.DatasIsInsufficient);
                }

                string[] viewNameArray = viewName.Split('/');
                if (viewNameArray == null)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
                }

                string viewNameStr = null;
                if (viewNameArray.Length == 1)
                {
                    viewNameStr = viewNameArray[0];
                }
                else if (viewNameArray.Length == 2)
                {
                    viewNameStr = viewNameArray[0];
                }
                // The Enter branch for a known view does no work; Enter only checks its arguments
                // and reports success.
                if (this.ViewList.ContainsKey(viewNameStr))
                {
                    if (previousAddOnName != AddOnEntryName)
                    {
                    }
                }

                return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException)
                {
                    throw new VAOutOfMemoryException(ex.Message);
                }
                else if (ex is VAException)
                {
                    System.Diagnostics.Debug.WriteLine("If the exception was the VAException" + Environment.NewLine + ex.Message);
                    throw ex;
                }
                else
                {
                    System.Diagnostics.Debug.Assert(false, ex.Message);
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
                }
            }
        }

        /// <summary>
        /// This method processes the action at the time of AddOn and a change of a view.
        /// </summary>
        /// <param name="viewName">previousviewname</param>
        /// <param name="currentAddOnName">currentAddOnName</param>
        /// <param name="currentViewName">currentViewName</param>
        /// <returns>uint</returns>
        public override uint Leave(string viewName, string currentAddOnName, string currentViewName)
        {
            try
            {
                if (base.IsInitialized == false)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnNotInitialized);
                }
                if (string.IsNullOrEmpty(viewName))
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.DatasIsInsufficient);
                }
                string[] viewNameArray = viewName.Split('/');
                if (viewNameArray == null)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
                }

                string viewNameStr = null;
                if (viewNameArray.Length == 1)
                {
                    viewNameStr = viewNameArray[0];
                }
                else if (viewNameArray.Length == 2)
                {
                    viewNameStr = viewNameArray[0];
                }

                // Do not change the view in this AddOn.
                if (this.ViewList.ContainsKey(viewNameStr))
                {
                    if (currentAddOnName == AddOnEntryName)
                    {
                        return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnAlreadyMoved);
                    }
                }

                return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException)
                {
                    throw new VAOutOfMemoryException(ex.Message);
                }
                else if (ex is VAException)
                {
                    System.Diagnostics.Debug.WriteLine("If the exception was the VAException" + Environment.NewLine + ex.Message);
                    throw ex;
                }
                else
                {
                    System.Diagnostics.Debug.Assert(false, ex.Message);
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
                }
            }
        }

        /// <summary>
        /// This method destroys the view of AddOn
        /// </summary>
        /// <param name="viewName">View identifiable name of AddOn (unique view per AddOn)</param>
        /// <returns>Destroy result</returns>
        public override uint DestroyView(string viewName)
        {
            try
            {
                if (base.IsInitialized == false)
                {
                    return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.AddOnNotInitialized);
                }

                string[] viewNameArray = viewName.Split('/');
                if (viewNameArray != null)
                {
                    if (viewNameArray.Length > 0)
                    {
                        // The controller's view is destroyed even when the name was not in the
                        // cache.
                        if (this.ViewList.ContainsKey(viewNameArray[0]))
                        {
                            this.ViewList.Remove(viewNameArray[0]);
                        }

                        this.PersonController.DestroyView(viewNameArray[0]);
                    }
                }

                return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);
            }
            catch (VAException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Assert(false, ex.Message);
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
        }
        #endregion

        /// <summary>
        /// This method creates the details view of the AddOn.
        /// </summary>
        /// <param name="owner">Deployment destination of the Window object</param>
        /// <param name="detailViewDictionary">the created view identified AddOnViewType as a dictionary type</param>
        /// <returns>Creation result</returns>
        public override uint CreateDetailView(Window owner, out Dictionary<AddOnViewType, object> detailViewDictionary)
        {
            // The detail view is built outside the try, so exceptions from the controller are not
            // turned into result codes; Add throws if a detail view is already registered, and
            // that ends as UnknownError.
            detailViewDictionary = this.PersonController.CreateDetailView();
            try
            {
                this.ViewList.Add("PersonDetailView", detailViewDictionary);
                return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);
            }
            catch (VAException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Assert(false, ex.Message);
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
        }

        /// <summary>
        /// Destroies the details view of the AddOn
        /// </summary>
        /// <returns>Destroy result</returns>
        public override uint DestroyDetailView()
        {
            try
            {
                // Tearing down the detail view switches the controller back to the thumbnail view
                // and restores the tree selection from the candidate person list, in that order.
                if (this.ViewList.ContainsKey("PersonDetailView"))
                {
                    this.ViewList.Remove("PersonDetailView");
                }

                // Destroy detail view.
                this.PersonController.DestroyDetailView();

                // Change the thumbnail mode to group mode.
                this.PersonController.ChangeViewMode(ViewMode.ThumbnailView);

                // Set the value of TreeView selectedItem by Candidate person list.
                this.PersonController.SetCandidatePersonList();

                return VAResultCode.Success(VAResultCode.Module.AddOn, VAResultCode.Result.Success);
            }
            catch (VAException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Assert(false, ex.Message);
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
        }

        /// <summary>
        /// This method associates Node of TreeView with Dictionary who exists in Menu.
        /// </summary>
        /// <param name="dict">
        /// The node of the current TreeView, the Loaded data in the menu, and the Dictionary that preparation is done on
        /// Clone was done from the node of the current TreeView.
        /// It is including be the following.
        /// ViewName、NodeId、Caption
        /// </param>
        /// <returns>IList of Dictionary</returns>
        public IList<Dictionary<string, object>> GetChildren(Dictionary<string, object> dict)
        {
            List<Dictionary<string, object>> dicList = new List<Dictionary<string, object>>();

            // Get the value of "ViewName".
            string viewName = "";
            if (dict.ContainsKey("ViewName"))
            {
                viewName = dict["ViewName"] as string;
            }

            // When the node is the "Registered Person".
            if (CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson.Equals(viewName))
            {
                // Only registered persons become child nodes; other groups return an empty list.
                PersonData[] personDatas = PersonController.GetNamedPersonDatas();

                foreach (PersonData personData in personDatas)
                {
                    Dictionary<string, object> registeredPersonDict = CreateNodeDictionary(dict, personData.ID, personData.Name, personData.PrimaryFaceData.FullPath);
                    dicList.Add(registeredPersonDict);
                    registeredPersonDict = null;
                }
            }

            return dicList;
        }

        /// <summary>
        /// This function processes the action by the gesture.
        /// </summary>
        /// <param name="gesture">The action that did</param>
        /// <param name="senderName">A sender name</param>
        /// <returns>process result code</returns>
        public void ExecuteGesture(PersonGestures gesture, string senderName)
        {
            // Several gestures, such as PersonThumbnailMode, SetSort, SetFavorites and GroupSort,
            // are accepted here but do nothing; JudgeGesture still decides whether they are
            // enabled.
            switch (gesture)
            {
                case PersonGestures.Open:
                    ChangePersonView();
                    break;

                case PersonGestures.Rename:
                    ChangeEditMode();
                    break;

                case PersonGestures.Delete:
                    DeletePersons();
                    break;

                case PersonGestures.Print:
                    ExecutePrint();
                    break;

                case PersonGestures.SelectAll:
                case PersonGestures.ContextMenuSelectAll:
                    SelectAllThumbnailItems();
                    break;

                case PersonGestures.OpenFolder:
                    ExecuteOpenFolder();
                    break;

                case PersonGestures.PersonThumbnailMode:
                    break;

                case PersonGestures.PersonFaceThumbnailMode:
                    ChangeThumbnailMode(ThumbnailMode.Face);
                    break;

                case PersonGestures.PersonFileThumbnailMode:
                    ChangeThumbnailMode(ThumbnailMode.File);
                    break;

                case PersonGestures.SetSort:
                case PersonGestures.ContextMenuSetSort:
                    break;

                case PersonGestures.SortDate:
                case PersonGestures.ContextMenuSortDate:
                    ExecuteSort(SortType.Date);
                    break;

                case PersonGestures.SortType:
                case PersonGestures.ContextMenuSortType:
                    ExecuteSort(SortType.Extension);
                    break;

                case PersonGestures.SortName:
                case PersonGestures.ContextMenuSortName:
                    ExecuteSort(SortType.Name);
                    break;

                case PersonGestures.SortAscendingOrder:
                case PersonGestures.ContextMenuSortAscendingOrder:
                    ExecuteSort(SortOrder.Ascending);
                    break;

                case PersonGestures.SortDescendingOrder:
                case PersonGestures.ContextMenuSortDescendingOrder:
                    ExecuteSort(SortOrder.Descending);
                    break;

                case PersonGestures.SetFavorites:
                    break;

                case PersonGestures.SetRateZero:
                    ChangeThumbnailRate(0);
                    break;

                case PersonGestures.SetRateOne:
                    ChangeThumbnailRate(1);
                    break;

                case PersonGestures.SetRateTwo:
                    ChangeThumbnailRate(2);
                    break;

                case PersonGestures.SetRateThree:
                    ChangeThumbnailRate(3);
                    break;

                case PersonGestures.SetRateFour:
                    ChangeThumbnailRate(4);
                    break;

                case PersonGestures.SetRateFive:
                    ChangeThumbnailRate(5);
                    break;

                case PersonGestures.ImageFix:
                    ExecuteImageFix(ImageFixMode.ImageFix);
                    break;

                case PersonGestures.Effect:
                    ExecuteImageFix(ImageFixMode.Effect);
                    break;

                case PersonGestures.FocusMoveToFollowGroup:
                    ExecuteFocusMoveToFollowGroup();
                    break;

                case PersonGestures.FocusMoveToPrevGroup:
                    ExecuteFocusMoveToPrevGroup();
                    break;

                case PersonGestures.ExclusionPerson:
                    ExecuteExclusionPerson();
                    break;

                case PersonGestures.GroupSort:
                    break;

                case PersonGestures.GroupSortRegistrationOrder:
                case PersonGestures.ContextMenuSetGroupSortRegistrationOrder:
                    ExecuteGroupSort(GroupSortType.RegistrationOrder);
                    break;

                case PersonGestures.GroupSortMuchOrder:
                case PersonGestures.ContextMenuSetGroupSortMuchOrder:
                    ExecuteGroupSort(GroupSortType.MuchOrder);
                    break;

                case PersonGestures.ContextMenuSetGroupSort:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This function judges whether the action by the gesture was executed.
        /// </summary>
        /// <param name="gesture">The action that did</param>
        /// <param name="senderName">A sender name</param>
        /// <returns>judge result ( true:Execute process false:Do not process )</returns>
        public bool JudgeGesture(PersonGestures gesture, string senderName)
        {
            // Every gesture is disabled until Initialize has created the controller and again
            // after Uninitialize.
            if (this.PersonController == null)
            {
                return false;
            }
            switch (gesture)
            {
                case PersonGestures.Open:
                    return CanExecuteOpen();

                case PersonGestures.Rename:
                    return CanExecuteRename();

                case PersonGestures.Delete:
                    return CanExecuteDelete();

                case PersonGestures.Print:
                    return CanExecutePrint();

                case PersonGestures.SelectAll:
                    return CanExecuteSelectAll();

                case PersonGestures.OpenFolder:
                    return CanExecuteOpenFolder();

                case PersonGestures.PersonThumbnailMode:
                    return CanChangeThumbnailMode();

                case PersonGestures.PersonFaceThumbnailMode:
                case PersonGestures.PersonFileThumbnailMode:
                    return true;

                case PersonGestures.SetSort:
                    return CanExecuteSort();

                case PersonGestures.SortDate:
                case PersonGestures.SortType:
                case PersonGestures.SortName:
                case PersonGestures.SortAscendingOrder:
                case PersonGestures.SortDescendingOrder:
                    return true;

                case PersonGestures.SetFavorites:
                    return CanExecuteSetRate();

                case PersonGestures.SetRateZero:
                case PersonGestures.SetRateOne:
                case PersonGestures.SetRateTwo:
                case PersonGestures.SetRateThree:
                case PersonGestures.SetRateFour:
                case PersonGestures.SetRateFive:
                    return true;

                case PersonGestures.ImageFix:
                case PersonGestures.Effect:
                    return CanExecuteImageFix();

                case PersonGestures.FocusMoveToFollowGroup:
                    return CanExecuteFocusMoveToFollowGroup();

                case PersonGestures.FocusMoveToPrevGroup:
                    return CanExecuteFocusMoveToPrevGroup();

                case PersonGestures.ContextMenuSetSort:
                    return CanExecuteContextMenuSort();

                case PersonGestures.ContextMenuSortDate:
                case PersonGestures.ContextMenuSortType:
                case PersonGestures.ContextMenuSortName:
                case PersonGestures.ContextMenuSortAscendingOrder:
                case PersonGestures.ContextMenuSortDescendingOrder:
                    return true;

                case PersonGestures.ContextMenuSelectAll:
                    return CanExecuteContextMenuSelectAll();

                case PersonGestures.ExclusionPerson:
                    return CanExecuteExclusionPerson();

                case PersonGestures.GroupSort:
                    return CanExecuteGroupSort();

                case PersonGestures.GroupSortRegistrationOrder:
                case PersonGestures.GroupSortMuchOrder:
                    return true;

                case PersonGestures.ContextMenuSetGroupSort:
                    return CanExecuteContextMenuGroupSort();

                case PersonGestures.ContextMenuSetGroupSortRegistrationOrder:
                case PersonGestures.ContextMenuSetGroupSortMuchOrder:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// This function gets deletion candidate image pathlist.
        /// </summary>
        /// <returns>Deletion candidate image pathlist</returns>
        public IList<string> GetDeleteImagePathList()
        {
            return this.PersonController.GetSelectedImagePathList();
        }

        /// <summary>
        /// This function gets printing candidate image pathlist.
        /// </summary>
        /// <returns>Delete candidate image pathlist</returns>
        public IList<string> GetPrintImagePathList()
        {
            return this.PersonController.GetSelectedImagePathList();
        }

        /// <summary>
        /// This function judges whether the node of the specified ViewName is the renamed object.
        /// </summary>
        /// <param name="viewName">The ViewName of the Node that wants to rename</param>
        /// <returns>judge result ( true:Can do the change of the Caption false:Do not do the change of the Caption)</returns>
        public bool CanRenameChild(string viewName)
        {
            // A node can be renamed or deleted only when its view name carries a person id, as in
            // "Group/Id".
            string[] viewNames = viewName.Split('/');
            return (viewNames.Length == 2);
        }

        /// <summary>
        /// This function rename the node of the specified ViewName.
        /// </summary>
        /// <param name="viewName">The ViewName of the Node that wants to rename</param>
        /// <param name="inputCaption">The new caption</param>
        /// <param name="definitionCaption">The validated caption</param>
        /// <returns>rename result ( true:Succeeded in getting the caption false:Failed in getting the caption)</returns>
        public bool RenameChild(string viewName, string inputCaption, out string definitionCaption)
        {
            // The caption is passed back unchanged on any failure, so the caller can keep the
            // user's text.
            definitionCaption = inputCaption;

            // Check whether it is possible to rename the view.
            if (this.CanRenameChild(viewName) == false)
            {
                return false;
            }

            // Check the validaty of chane data.
            uint ret = CommonBusinessProcess.ValidateAddOnCommonName(inputCaption);
            if (VAResultCode.IsSuccess(ret) == false)
            {
                return false;
            }
            // The trimmed name, not the raw input, is both stored and returned.
            definitionCaption = CommonBusinessProcess.TrimAddOnCommonName(inputCaption);

            // Execute rename.
            string[] viewNames = viewName.Split('/');
            // The second segment must be a numeric person id; Convert.ToInt32 here uses the
            // current culture.
            return this.RenamePerson(Convert.ToInt32(viewNames[1]), definitionCaption);
        }

        /// <summary>
        /// This function judges whether the node of the specified ViewName is deleted.
        /// </summary>
        /// <param name="viewName">The ViewName of the Node that wants to delete</param>
        /// <returns>judge result ( true:Can delete the Node false:Do not delete the Node)</returns>
        public bool CanDeleteChild(string viewName)
        {
            string[] viewNames = viewName.Split('/');
            return (viewNames.Length == 2);
        }

        /// <summary>
        /// This function delete the node of the specified ViewName.
        /// </summary>
        /// <param name="viewName">The ViewName of the Node that wants to delete</param>
        /// <returns>delete result ( true:Succeeded in deleting the Node false:Interrupted in deleting the Node)</returns>
        public bool DeleteChild(string viewName)
        {
            // Confirm to user.
            MessageBoxResult result = VAMessageBox.Show(Properties.Resources.OperationOfDelete,
                                                        MessageBoxButton.YesNo,
                                                        MessageBoxImage.Warning,
                                                        MessageBoxResult.Yes);
            // Only an explicit Yes deletes; closing the dialog counts as cancel.
            if (result != MessageBoxResult.Yes)
            {
                // Suspension
                return false;
            }
            string[] viewNames = viewName.Split('/');

            // Execute the delete function.
            return this.DeletePersons(Convert.ToInt32(viewNames[1]));
        }

        /// <summary>
        /// This method checks whether you can process the drag and drop.
        /// </summary>
        /// <param name="dropTargetViewName">Target ViewName of drop</param>
        /// <param name="dragSourceAddOnName">Drag source AddOnName</param>
        /// <param name="dragSourceViewName">Drag source ViewName</param>
        /// <param name="keyStates">The key that was pressed</param>
        /// <param name="dragSourceData">Drag source data</param>
        /// <param name="dragSourceAllowOperation">Drag source allowed operation</param>
        /// <returns>judge result ( Can do Operation:Non-draggingNetworkOperation)</returns>
        public DragDropEffects CanExecuteDrop(string dropTargetViewName, string dragSourceAddOnName, string dragSourceViewName,
                                              DragDropKeyStates keyStates, IDataObject dragSourceData, DragDropEffects dragSourceAllowOperation)
        {
            if (string.IsNullOrEmpty(dragSourceAddOnName) || string.IsNullOrEmpty(dragSourceViewName) || string.IsNullOrEmpty(dropTargetViewName))
            {
                return DragDropEffects.None;
            }

            if (dragSourceData == null)
            {
                return DragDropEffects.None;
            }

            // Except drag and drop operation inside the person management addOn.
            if (AddOnEntryName.Equals(dragSourceAddOnName) == false)
            {
                return DragDropEffects.None;
            }

            string[] dropTargetViewNames = dropTargetViewName.Split('/');
            // The drop target's first segment is the group.
            string dropTargetParent = dropTargetViewNames[0];

            // When the drop candidate is not a person, it is not possible.
            if (dropTargetViewNames.Length == 1)
            {
                // Dropping onto the source group itself is not possible.
                if (dropTargetParent.Equals(dragSourceViewName))
                {
                    return DragDropEffects.None;
                }

                if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson))
                {
                    // MakeUnregisteredPerson
                    return DragDropEffects.Move;
                }
                else if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson))
                {
                    // DeleteExclusionPerson
                    return DragDropEffects.Move;
                }

                return DragDropEffects.None;
            }

            // From here the target has a second segment, which must parse as an invariant-culture
            // integer; a non-numeric id throws a FormatException out of this method, since there
            // is no catch here.
            int dropTargetId = Convert.ToInt32(dropTargetViewNames[1], CultureInfo.InvariantCulture);

            // Move face to the person in the registered person group.
            if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson))
            {
                // RegisterPersonThumbnail
                return DragDropEffects.Move;
            }
            else if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson))
            {
                string[] dragSourceViewNames = dragSourceViewName.Split('/');
                string dragSourceParentInternal = dragSourceViewNames[0];
                // A source of one segment is the registered group view itself, so the drag data
                // holds person ids; it is refused if any of them is the target person, because a
                // person cannot be merged into itself.
                if (dragSourceViewNames.Length == 1)
                {
                    if (dragSourceParentInternal.Equals(CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson))
                    {
                        int[] dragSourceDataList = dragSourceData.GetData(CommonDefine.DragSourceDataParamIdList) as int[];
                        if (dragSourceDataList == null)
                        {
                            return DragDropEffects.None;
                        }

                        foreach (int id in dragSourceDataList)
                        {
                            // When two people that gripped are the same person, it is not possible.
                            if (id == dropTargetId)
                            {
                                return DragDropEffects.None;
                            }
                        }

                        // IntegratePerson
                        return DragDropEffects.Move;
                    }
                }
                else
                {
                    // A source of two segments is one registered person, so its faces may move to
                    // any other person but not back onto the same id.
                    int dragSourceId = Convert.ToInt32(dragSourceViewNames[1], CultureInfo.InvariantCulture);
                    // When two people that gripped are the same person, it is not possible.
                    if (dragSourceId == dropTargetId)
                    {
                        return DragDropEffects.None;
                    }

                    // Face move
                    return DragDropEffects.Move;
                }
            }

            // Any target group other than unregistered or registered, such as a person in the
            // exclusion group, falls through to an allowed move.
            return DragDropEffects.Move;
        }

        /// <summary>
        /// Prepare drop.
        /// </summary>
        /// <param name="isDropOutOfApplication">Whether drop process in out of application</param>
        public void PrepareDrop(bool isDropOutOfApplication)
        {
            this.PersonController.DisposeDragData();
        }

        /// <summary>
        /// This method executes the drag and drop.
        /// </summary>
        /// <param name="dropTargetViewName">Target ViewName of drop</param>
        /// <param name="dragSourceAddOnName">Drag source AddOnName</param>
        /// <param name="dragSourceViewName">Drag source ViewName</param>
        /// <param name="dragSourceData">Drag source data</param>
        /// <param name="operation">Exec operation</param>
        /// <returns>modification result ( true:Success in the change false:The change was suspended)</returns>
        public bool ExecuteDrop(string dropTargetViewName, string dragSourceAddOnName, string dragSourceViewName,
                                IDataObject dragSourceData, DragDropEffects operation)
        {
            if (string.IsNullOrEmpty(dragSourceViewName) || string.IsNullOrEmpty(dropTargetViewName))
            {
                return false;
            }

            if (dragSourceData == null)
            {
                return false;
            }

            // Except drag and drop operation inside the person management addOn.
            if (AddOnEntryName.Equals(dragSourceAddOnName) == false)
            {
                return false;
            }

            // Allow only move operation.
            if (operation != DragDropEffects.Move)
            {
                return false;
            }

            // Routing is decided by the source group and depth: unregistered (group or person),
            // exclusion, registered group (person ids) or a registered person (face ids); any
            // other source returns false.
            string[] dragSourceViewNames = dragSourceViewName.Split('/');
            string dragSourceParent = dragSourceViewNames[0];

            // Every branch needs the dragged ids as an int array under the shared key; a missing
            // key or another type rejects the drop.
            int[] idList = dragSourceData.GetData(CommonDefine.DragSourceDataParamIdList) as int[];
            if (idList == null)
            {
                return false;
            }

            // Drag source from unregistered person.
            if (dragSourceParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson))
            {
                // Drag thumbnail item is person.
                bool isPerson = false;
                // A two-segment source inside the unregistered group means whole persons were
                // dragged, so the ids are person ids; otherwise they are face ids.
                if (dragSourceViewNames.Length == 2)
                {
                    isPerson = true;
                }

                return ExecuteDropFromUnregisteredPerson(dropTargetViewName, idList, isPerson);
            }

            if (dragSourceParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson))
            {
                return ExecuteDropFromExclusionPerson(dropTargetViewName, idList);
            }

            if (dragSourceParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson) && dragSourceViewNames.Length == 1)
            {
                return ExecuteDropFromRegisteredPersonGroup(dropTargetViewName, idList);
            }

            if (dragSourceParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson) && dragSourceViewNames.Length == 2)
            {
                return ExecuteDropFromRegisteredPerson(dropTargetViewName, idList);
            }

            return false;
        }

        /// <summary>
        /// Execute drop from unregistered person.
        /// </summary>
        /// <param name="dropTargetViewName">Target ViewName of drop</param>
        /// <param name="idList">person id or face id List</param>
        /// <param name="isPerson">Drag thumbnail item is person</param>
        /// <returns>success : true / failure : false</returns>
        private bool ExecuteDropFromUnregisteredPerson(string dropTargetViewName, int[] idList, bool isPerson)
        {
            string[] dropTargetViewNames = dropTargetViewName.Split('/');
            string dropTargetParent = dropTargetViewNames[0];

            bool result = false;
            if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson))
            {
                // Register person.
                int personId = Convert.ToInt32(dropTargetViewNames[1], CultureInfo.InvariantCulture);
                // Dragged persons are merged into the target person, while single faces are only
                // reassigned to it.
                if (isPerson)
                {
                    // Integrate person.
                    result = this.PersonController.IntegratePersonDatas(personId, idList);
                }
                else
                {
                    // Move face.
                    result = this.PersonController.MoveFaceDatas(personId, idList);
                }
            }
            else if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson))
            {
                // To Exclusion person.
                if (isPerson)
                {
                    // Make person to exlusion person.
                    result = this.PersonController.MovePersonDatasToExclusionPerson(idList);
                }
                else
                {
                    // Make face to exlusion person.
                    result = this.PersonController.MoveFaceDatasToExclusionPerson(idList);
                }
            }

            // Targets other than a registered person or the exclusion group leave the result
            // false, so the drop is reported as suspended.
            return result;
        }

        /// <summary>
        /// Execute drop from exclusionPerson.
        /// </summary>
        /// <param name="dropTargetViewName">Target ViewName of drop</param>
        /// <param name="idList">person id or face id List</param>
        /// <returns>success : true / failure : false</returns>
        private bool ExecuteDropFromExclusionPerson(string dropTargetViewName, int[] idList)
        {
            string[] dropTargetViewNames = dropTargetViewName.Split('/');
            string dropTargetParent = dropTargetViewNames[0];

            bool result = false;
            if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson))
            {
                result = this.PersonController.MoveFaceDatasToUnregisteredPerson(idList);
            }
            else if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson) && dropTargetViewNames.Length == 2)
            {
                int personId = Convert.ToInt32(dropTargetViewNames[1], CultureInfo.InvariantCulture);
                result = this.PersonController.MoveFaceDatas(personId, idList);
            }

            return result;
        }

        /// <summary>
        /// Execute drop from RegisteredPersonGroup.
        /// </summary>
        /// <param name="dropTargetViewName">Target ViewName of drop</param>
        /// <param name="idList">person idList</param>
        /// <returns>success : true / failure : false</returns>
        private bool ExecuteDropFromRegisteredPersonGroup(string dropTargetViewName, int[] idList)
        {
            string[] dropTargetViewNames = dropTargetViewName.Split('/');
            string dropTargetParent = dropTargetViewNames[0];

            bool result = false;
            if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson))
            {
                // Make exlusion person.
                result = this.PersonController.MovePersonDatasToExclusionPerson(idList);
            }
            else if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson))
            {
                // Move for unregistered person.
                result = this.PersonController.MovePersonDatasToUnregisteredPerson(idList);
            }
            else if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson) && dropTargetViewNames.Length == 2)
            {
                // Integrate person.
                int personId = Convert.ToInt32(dropTargetViewNames[1], CultureInfo.InvariantCulture);
                result = this.PersonController.IntegratePersonDatas(personId, idList);
            }

            return result;
        }

        /// <summary>
        /// Execute drop from RegisteredPerson.
        /// </summary>
        /// <param name="dropTargetViewName">Target ViewName of drop</param>
        /// <param name="idList">face idList</param>
        /// <returns>success : true / failure : false</returns>
        private bool ExecuteDropFromRegisteredPerson(string dropTargetViewName, int[] idList)
        {
            string[] dropTargetViewNames = dropTargetViewName.Split('/');
            string dropTargetParent = dropTargetViewNames[0];

            bool result = false;
            if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson))
            {
                // Make exlusion person.
                result = this.PersonController.MoveFaceDatasToExclusionPerson(idList);
            }
            else if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson))
            {
                // Move for unregistered person.
                result = this.PersonController.MoveFaceDatasToUnregisteredPerson(idList);
            }
            else if (dropTargetParent.Equals(CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson) && dropTargetViewNames.Length == 2)
            {
                // Move face.
                int personId = Convert.ToInt32(dropTargetViewNames[1], CultureInfo.InvariantCulture);
                result = this.PersonController.MoveFaceDatas(personId, idList);
            }

            return result;
        }

        /// <summary>
        /// This method notifies the changed details of data to the AddOn.
        /// </summary>
        /// <param name="eventType">Changed Event type</param>
        /// <param name="updatedCasperObjects">Changed data</param>
        public void DatabaseEventNotify(DBHelper.EventType eventType, DBHelper.UpdatedCasperObjects updatedCasperObjects)
        {
            // The delegate is stored in a MethodInvoker so BeginInvoke gets a concrete delegate
            // type; an anonymous method cannot be passed as Delegate directly.
            System.Windows.Forms.MethodInvoker mi = null;
            // Database notifications may arrive on any thread, so all view work is queued to the
            // WPF dispatcher; with no Application the event is dropped.
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(mi = delegate()
                {
                    try
                    {
                        // Show the main window being not visible state.
                        if (Application.Current.MainWindow == null || Application.Current.MainWindow.IsVisible == false)
                        {
                            return;
                        }

                        switch (eventType)
                        {
                            case DBHelper.EventType.Detect:
                                if (null != PersonController)
                                {
                                    // Modify the name of UnregisteredPerson to recognition process.
                                    PersonController.UpdateTreeViewTopNodeName(Selnevel.VeinApp.FuncUnit.Person.Entry.Properties.Resources.RecognizingPersonTreeNodeText);

                                    // Start progress animation.
                                    PersonController.StartProgressAnimation();
                                }
                                break;

                            case DBHelper.EventType.ClusteringEnd:
                                if (null != PersonController)
                                {
                                    // Modify the name of UnregisteredPerson to finish process.
                                    PersonController.UpdateTreeViewTopNodeName(Selnevel.VeinApp.FuncUnit.Person.Entry.Properties.Resources.UnregisterPersonTreeNodeText);

                                    // End progress animation.
                                    PersonController.EndProgressAnimation();
                                }
                                break;

                            case DBHelper.EventType.AnalyzeInfoDeleted:
                                if (null != PersonController)
                                {
                                    PersonController.UpdateViewByAnalyzeInfoDeleted(updatedCasperObjects);

                                    // Request main addin to update tree node.
                                    PersonController.RequestUpdateTreeNode();
                                }
                                break;

                            case DBHelper.EventType.FileSystemCreated:
                                if (null != PersonController)
                                {
                                    PersonController.UpdateViewBySensingUpdate(updatedCasperObjects);
                                }
                                break;

                            case DBHelper.EventType.FileSystemUpdated:
                                if (null != PersonController)
                                {
                                    PersonController.UpdateViewByFileUpdated(updatedCasperObjects);
                                }
                                break;

                            case DBHelper.EventType.FileSystemDeleted:
                                if (null != PersonController)
                                {
                                    PersonController.UpdateViewByFileRemoved(updatedCasperObjects);

                                    // Request main addin to update tree node.
                                    PersonController.RequestUpdateTreeNode();
                                }
                                break;

                            case DBHelper.EventType.DetectionInfoCreated:
                                break;

                            case DBHelper.EventType.DetectionInfoUpdated:
                                break;

                            case DBHelper.EventType.DetectionInfoDeleted:
                                break;

                            default:
                                break;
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
                        System.Diagnostics.Debug.Assert(false, ex.Message);
                        throw new VAUnknownException(ex.Message, ex);
                    }
                });
            }
        }

        /// <summary>
        /// Shows the send receive interrupt panel.
        /// </summary>
        /// <param name="isShow">true to show the interrupt panel, false to hide it</param>
        public static bool RequestInterruptPanel(bool isShow)
        {
            // Show the send receive interrupt panel.
            RequestParam requestParam = new RequestParam()
            {
                ActionName = isShow == true ? "ShowGrayLightDarkTextInterruptPanel" : "HideInterruptPanel",
            };
            // IBaseUnitController is set only in Initialize and cleared in Uninitialize, so
            // calling this outside that window throws NullReferenceException.
            uint ret = IBaseUnitController.RequestProcess(requestParam);
            return VAResultCode.IsSuccess(ret);
        }

        #region When executing the action from GUI
        /// <summary>
        /// This function create the main window node dictionary being for menu.
        /// </summary>
        /// <param name="dictionary">The node of the current TreeView, the Loaded data in the menu, and the Dictionary that preparation is done on
        /// Clone was done from the node of the current TreeView.
        /// It is including be the following.
        /// ViewName、NodeId、Caption</param>
        /// <returns>Dictionary that preparation is done on</returns>
        private Dictionary<string, object> CreateNodeDictionary(Dictionary<string, object> dictionary, int id, string name, string path)
        {
            // The node dictionary is a shallow copy of the parent node, so keys not overwritten
            // below, such as the view type, are inherited from the group node.
            Dictionary<string, object> subDictionary = new Dictionary<string, object>(dictionary);

            // Set ViewName the node.
            if (subDictionary.ContainsKey("ViewName"))
            {
                // A child view name is the parent's name plus "/" and the person id, for example
                // "RegisteredPerson" with id 12 becomes "RegisteredPerson/12"; the drop and rename
                // code later splits this form apart.
                subDictionary["ViewName"] = subDictionary["ViewName"] + "/" + id.ToString();
            }

            // Set Caption the node.
            if (subDictionary.ContainsKey("Caption"))
            {
                subDictionary["Caption"] = name;
            }
            else
            {
                subDictionary.Add("Caption", name);
            }

            // Set NodeId.
            if (subDictionary.ContainsKey("NodeId"))
            {
                // NodeId is always the add-on entry name, so the host sends node actions for every
                // person back to this add-on.
                subDictionary["NodeId"] = AddOnEntryName;
            }
            else
            {
                subDictionary.Add("NodeId", AddOnEntryName);
            }

            // Set icon.
            ImageSource icon = CommonEventMethod.CreateTreeNodeIcon(path, CommonEventGlobalMenuIconType.Normal);
            if (subDictionary.ContainsKey("IconImage"))
            {
                subDictionary["IconImage"] = icon;
            }
            else
            {
                subDictionary.Add("IconImage", icon);
            }

            // Set icon for mouse-over icon.
            ImageSource mouseOverIcon = CommonEventMethod.CreateTreeNodeIcon(path, CommonEventGlobalMenuIconType.MouseOver);
            if (subDictionary.ContainsKey("IconImageMouseOver"))
            {
                subDictionary["IconImageMouseOver"] = mouseOverIcon;
            }
            else
            {
                subDictionary.Add("IconImageMouseOver", mouseOverIcon);
            }

            // Set button down icon.
            ImageSource buttonDownIcon = CommonEventMethod.CreateTreeNodeIcon(path, CommonEventGlobalMenuIconType.ButtonDown);
            if (subDictionary.ContainsKey("IconImageButtonDown"))
            {
                subDictionary["IconImageButtonDown"] = buttonDownIcon;
            }
            else
            {
                subDictionary.Add("IconImageButtonDown", buttonDownIcon);
            }

            // Remove disable icon key.
            if (subDictionary.ContainsKey("IconImageDisable"))
            {
                subDictionary.Remove("IconImageDisable");
            }

            return subDictionary;
        }

        #region Create condition of gesture functions
        /// <summary>
        /// Get the selected thumbnail item count of main thumbnail.
        /// </summary>
        /// <returns>selected thumbnail count</returns>
        private int GetSelectedThumbnailCount()
        {
            return this.PersonController.GetSelectedThumbnailCount();
        }

        /// <summary>
        /// Determine if any one thumbnail item is focused(forward focus) in all of main thumbnail.
        /// </summary>
        /// <returns>If thumbnail item is focused then return true, else retrun false.</returns>
        private bool HasFocusedThumbnail()
        {
            return this.PersonController.HasFocusedThumbnail();
        }
        #endregion

        #region Create execute of gesture functions
        /// <summary>
        /// Change to person view.
        /// </summary>
        private void ChangePersonView()
        {
            this.PersonController.ChangePersonView();
        }

        /// <summary>
        /// Change to edit mode.
        /// </summary>
        private void ChangeEditMode()
        {
            this.PersonController.ChangeEditMode();
        }

        /// <summary>
        /// Rename person.
        /// </summary>
        /// <param name="personId">Person Id</param>
        /// <param name="personName">Person name of input</param>
        /// <returns>Result of process </returns>
        private bool RenamePerson(int personId, string personName)
        {
            return this.PersonController.RenamePerson(personId, personName);
        }

        /// <summary>
        /// Delete person of all thumbnails.
        /// </summary>
        private void DeletePersons()
        {
            this.PersonController.DeletePersons();
        }

        /// <summary>
        /// Delete person by personId.
        /// </summary>
        /// <param name="personId">Delete target person id</param>
        /// <returns>Whether it is possible to carry out deletion</returns>
        private bool DeletePersons(int personId)
        {
            return this.PersonController.DeletePersons(personId);
        }

        /// <summary>
        /// Determine if thumbnail items exists.
        /// </summary>
        /// <returns>If thumbnail items is existed then return true, else retrun false.</returns>
        private bool HasThumbnailItems()
        {
            return this.PersonController.HasThumbnailItems();
        }

        /// <summary>
        /// Determine whether it is possible to carry out printing.
        /// </summary>
        private bool CanExecutePrint()
        {
            return this.PersonController.CanExecutePrint();
        }

        /// <summary>
        /// Execute print.
        /// </summary>
        private void ExecutePrint()
        {
            this.PersonController.ExecutePrint();
        }

        /// <summary>
        /// Select all thumbnail items that main view thumbnail.
        /// </summary>
        private void SelectAllThumbnailItems()
        {
            this.PersonController.SelectAllThumbnailItems();
        }

        /// <summary>
        /// Execute open the folder of main view thumbnail.
        /// </summary>
        private void ExecuteOpenFolder()
        {
            this.PersonController.ExecuteOpenFolder();
        }

        /// <summary>
        /// Execute exclusion person of main view thumbnail.
        /// </summary>
        private void ExecuteExclusionPerson()
        {
            this.PersonController.ExecuteExclusionPerson();
        }

        /// <summary>
        /// Change thumbnail mode of main view thumbnail.
        /// </summary>
        /// <param name="mode">Thumbnail mode</param>
        private void ChangeThumbnailMode(Common.Constants.ThumbnailMode mode)
        {
            this.PersonController.ChangeThumbnailMode(mode);
        }

        /// <summary>
        /// Exec sort.
        /// </summary>
        /// <param name="type">SortType</param>
        private void ExecuteSort(SortType type)
        {
            this.PersonController.ExecuteSort(type);
        }

        /// <summary>
        /// Exec sort.
        /// </summary>
        /// <param name="order">SortOrder</param>
        private void ExecuteSort(SortOrder order)
        {
            this.PersonController.ExecuteSort(order);
        }

        /// <summary>
        /// Exec group sort.
        /// </summary>
        /// <param name="type">GroupSortType</param>
        private void ExecuteGroupSort(GroupSortType type)
        {
            this.PersonController.ExecuteGroupSort(type);
        }

        /// <summary>
        /// Change thumbnail rate.
        /// </summary>
        /// <param name="rate">Rate</param>
        private void ChangeThumbnailRate(int rate)
        {
            this.PersonController.ChangeThumbnailRate(rate);
        }

        /// <summary>
        /// Execute image fix.
        /// </summary>
        /// <param name="mode">Thumbnail mode</param>
        private void ExecuteImageFix(ImageFixMode mode)
        {
            this.PersonController.ExecuteImageFix(mode);
        }

        /// <summary>
        /// Execute focus move to follow group.
        /// </summary>
        private void ExecuteFocusMoveToFollowGroup()
        {
            this.PersonController.ExecuteFocusMoveToFollowGroup();
        }

        /// <summary>
        /// Execute focus move to pre group.
        /// </summary>
        private void ExecuteFocusMoveToPrevGroup()
        {
            this.PersonController.ExecuteFocusMoveToPrevGroup();
        }
        #endregion

        #region Create canexecute of gesture functions
        /// <summary>
        /// Determines whether execute the open.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteOpen()
        {
            return this.PersonController.CanExecuteOpen();
        }

        /// <summary>
        /// Determines whether execute the rename.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteRename()
        {
            return this.PersonController.CanExecuteRename();
        }

        /// <summary>
        /// Determines whether execute the delete.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteDelete()
        {
            return this.PersonController.CanExecuteDelete();
        }

        /// <summary>
        /// Determines whether execute the select all.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteSelectAll()
        {
            return this.PersonController.CanExecuteSelectAll();
        }

        /// <summary>
        /// Determines whether execute the select all.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteContextMenuSelectAll()
        {
            return this.PersonController.CanExecuteContextMenuSelectAll();
        }

        /// <summary>
        /// Determines whether execute the open folder.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteOpenFolder()
        {
            return this.PersonController.CanExecuteOpenFolder();
        }

        /// <summary>
        /// Determines whether execute the exclusion person.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteExclusionPerson()
        {
            return this.PersonController.CanExecuteExclusionPerson();
        }

        /// <summary>
        /// Determines whether change thumbnail mode.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanChangeThumbnailMode()
        {
            return this.PersonController.CanChangeThumbnailMode();
        }

        /// <summary>
        /// Determines whether execute the sort.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteSort()
        {
            return this.PersonController.CanExecuteSort();
        }

        /// <summary>
        /// Determines whether execute the group sort.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteGroupSort()
        {
            return this.PersonController.CanExecuteGroupSort();
        }

        /// <summary>
        /// Determines whether change the rate.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteSetRate()
        {
            return this.PersonController.CanExecuteSetRate();
        }

        /// <summary>
        /// Determines whether execute the image fix.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteImageFix()
        {
            return this.PersonController.CanExecuteImageFix();
        }

        /// <summary>
        /// Determines whether execute the focus move to follow group.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteFocusMoveToFollowGroup()
        {
            return this.PersonController.CanExecuteFocusMoveToFollowGroup();
        }

        /// <summary>
        /// Determines whether execute the focus move to previous group.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteFocusMoveToPrevGroup()
        {
            return this.PersonController.CanExecuteFocusMoveToPrevGroup();
        }

        /// <summary>
        /// Determines whether execute the sort of context menu.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteContextMenuSort()
        {
            return this.PersonController.CanExecuteContextMenuSort();
        }

        /// <summary>
        /// Determines whether execute the group sort of context menu.
        /// </summary>
        /// <returns>Return value after checking ON/OFF of this gesture.
        /// （true:Can execute false:Can not execute）</returns>
        private bool CanExecuteContextMenuGroupSort()
        {
            return this.PersonController.CanExecuteContextMenuGroupSort();
        }
        #endregion
        #endregion

        /// <summary>
        /// When the addOn starts, exec process.
        /// </summary>
        public override bool CanAcceptLaunchRequest()
        {
            if (this.PersonController.HasEditingTextBoxThumbnail())
            {
                this.PersonController.CancelEditName();
            }

            return base.CanAcceptLaunchRequest();
        }
    }
}
