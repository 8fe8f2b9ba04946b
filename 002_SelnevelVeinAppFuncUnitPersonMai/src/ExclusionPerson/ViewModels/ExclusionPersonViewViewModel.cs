/*
 * Drives the thumbnail view of excluded faces. On initialize it subscribes to the shared current
 * data model so that sort changes re-sort the list, and it builds the action buttons, the context
 * menu sub view model and the drag and drop helper; uninitialize undoes these steps. Commands
 * bound from the view route into renaming a face as a new person, moving a face to a candidate
 * person, action buttons, double-click open and select all. Database change notifications go
 * through UpdateViewByDatabaseEventNotify. It saves the scroll anchor through a view-supplied
 * command, removes faces, restores focus and scroll, and refreshes updated thumbnails. Every path
 * that removes items computes the next focus target before removing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Factories;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.InternalClasses;
using Selnevel.VeinApp.FuncUnit.Person.Main.Properties;
using Selnevel.VeinApp.Helper.DBHelper;
using CASPERUtility;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels
{
    /// <summary>
    /// 除外登録情報ビューのViewModelクラスです。
    /// </summary>
    internal class ExclusionPersonViewViewModel : ExclusionPersonViewViewModelBase
    {
        #region フィールド
        
        /// <summary>
        /// RenameCommandのフィールドです。
        /// </summary>
        private ICommand renameCommand;

        /// <summary>
        /// RenameEditCompleteCommandのフィールドです。
        /// </summary>
        private ICommand renameEditCompleteCommand;

        /// <summary>
        /// UpdateCandidatePersonCommand
        /// </summary>
        private ICommand updateCandidatePersonCommand;

        /// <summary>
        /// アイテムテンプレート セレクタのフィールドです。
        /// </summary>
        private DataTemplateSelector itemTemplateSelector;

        /// <summary>
        /// アクションボタンアイテムコレクションのフィールドです。
        /// </summary>
        private ObservableCollection<Selnevel.VeinApp.Common.CommonClasses.VAItemBase> actionButtonCollection;

        /// <summary>
        /// 項目が切り替わった時に実行されるコマンドのフィールドです。
        /// </summary>
        private ICommand itemsRelativeCommand;

        /// <summary>
        /// MouseDoubleClickCommandのフィールドです。
        /// </summary>
        private ICommand mouseDoubleClickCommand;

        /// <summary>
        /// Set by SelectAllThumbnail to the focused item, or to the first item it focuses itself,
        /// and consumed and cleared by ExecuteSelectAll. On the asynchronous path it is read right
        /// after the dialog request returns, so its value there depends on when the dialog runs the
        /// callback.
        /// </summary>
        private ExclusionPersonViewThumbnailItemViewModel focusTargetAfterSelectAll = null;

        /// <summary>
        /// ScrollToTargetCommandのフィールドです。
        /// </summary>
        private ICommand getLeftTopItemIndexCommand;

        /// <summary>
        /// ScrollToTargetCommandのフィールドです。
        /// </summary>
        private ICommand scrollToItemViewModelCommand;

        /// <summary>
        /// PreviewDragCommand
        /// </summary>
        private ICommand previewDragCommand;

        /// <summary>
        /// DraggingCommand
        /// </summary>
        private ICommand draggingCommand;

        /// <summary>
        /// AfterDragCommand
        /// </summary>
        private ICommand afterDragCommand;

        #endregion フィールド

        #region プロパティ
        /// <summary>
        /// スクロールコマンドを取得または設定します。
        /// </summary>
        public ICommand ScrollToTargetCommand { get; set; }

        /// <summary>
        /// コンテキストメニュービューモデルを取得または設定します。
        /// </summary>
        public ExclusionPersonViewContextMenuViewModel ContextMenuViewModel { get; set; }

        #endregion プロパティ

        #region 初期化
        /// <summary>
        /// Initializes a new instance of the ExclusionPersonViewViewModel class.
        /// </summary>
        public ExclusionPersonViewViewModel()
        {
        }

        /// <summary>
        /// ビューモデルの初期化時に呼び出されます。
        /// </summary>
        protected override void OnInitialize()
        {
            // Order matters here: base initialization runs first, then the sort subscription, the
            // action buttons, the context menu and drag and drop, and the initial sort runs last,
            // once everything it may touch exists.
            try
            {
                // align ensure base initialize is in head 
                base.OnInitialize();

                // PersonCurrentDataModel PropertyChanged event
                PersonAddOnMain.CurrentDataModel.PropertyChanged += this.PersonCurrentDataModel_PropertyChanged;

                // Create ActionButtonItems
                IList<Selnevel.VeinApp.Common.CommonClasses.VAItemBase> actionButtonItemList = PersonAddOnFactory.CreateActionButtonItem(PersonRes.Resources.ExclusionPersonActionItems);

                // Binding to View Model
                this.ActionButtonCollection.Clear();
                // The property has no setter, so items are copied into the same collection
                // instance the view is bound to; the Clear above keeps a repeated initialize from
                // duplicating buttons.
                foreach (Selnevel.VeinApp.Common.CommonClasses.VAItemBase item in actionButtonItemList)
                {
                    this.ActionButtonCollection.Add(item);
                }

                // Sub view model initialize
                if (this.ContextMenuViewModel == null)
                {
                    // Created only when absent, so a second initialize keeps the existing menu;
                    // OnUninitialize sets it back to null so the next initialize builds a fresh
                    // one.
                    this.ContextMenuViewModel = new ExclusionPersonViewContextMenuViewModel();
                    this.ContextMenuViewModel.Initialize();
                }

                // drag & drop
                ExclusionPersonViewDragDropHelper.Initialize(this);

                // Sort Thumbnail
                this.SortThumbnailList();
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace so initialization failures reach the
                // caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Enter時に実行される処理です。
        /// </summary>
        protected override void OnEnter()
        {
            try
            {
                // The leave flag is reset before base.OnEnter runs, so the base sees this view as
                // entered from the start of its enter handling.
                this.isLeave = false;

                // Align ensure base class method to be called
                base.OnEnter();

                // Show default information
                DisplayInfoViewHelper.DisplayInfoView(null);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Leave時に実行される処理です。
        /// </summary>
        protected override void OnLeave()
        {
            try
            {
                // Align ensure base class method to be called
                base.OnLeave();

                // The selection lists live on the shared data model, not on this view model;
                // clearing them on leave keeps consumers such as the PDF edit button action, which
                // reads CurrentSelectedFiles, from acting on this view's old selection.
                PersonAddOnMain.CurrentDataModel.ExclusionPersonDataModel.CurrentSelectedFiles.Clear();
                PersonAddOnMain.CurrentDataModel.ExclusionPersonDataModel.CurrentSelectedFaces.Clear();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Teardown roughly mirrors OnInitialize: it unsubscribes first, then tears down the base,
        /// the context menu, drag and drop and the button list.
        /// </summary>
        protected override void OnUninitialize()
        {
            try
            {
                // Without this the shared data model would keep a reference to this instance and
                // keep re-sorting a view model that is being torn down.
                PersonAddOnMain.CurrentDataModel.PropertyChanged -= this.PersonCurrentDataModel_PropertyChanged;

                // Align ensure base class method to be called 
                base.OnUninitialize();

                // Sub view model uninitialize
                if (this.ContextMenuViewModel != null)
                {
                    // Uninitialize runs before the reference is dropped so the sub view model can
                    // release its own hooks; the null lets OnInitialize recreate it later.
                    this.ContextMenuViewModel.Uninitialize();
                    this.ContextMenuViewModel = null;
                }

                // drag & drop
                ExclusionPersonViewDragDropHelper.Uninitialize();

                // Uses the field rather than the property so teardown never creates an empty
                // collection just to clear it.
                if (this.actionButtonCollection != null)
                {
                    this.actionButtonCollection.Clear();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion 初期化

        #region イベント

        /// <summary>
        /// Executes when property changed at person current data model.
        /// </summary>
        /// <param name="sender">PersonCurrentDataModel</param>
        /// <param name="e">Event arguments</param>
        protected void PersonCurrentDataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only the two sort-related properties trigger work; every other property change
                // on the shared model is ignored here.
                switch (e.PropertyName)
                {
                    case "PersonSortType":
                    case "PersonSortOrder":
                        ExclusionPersonViewThumbnailItemViewModel targetItemViewModel = this.GetCurrentFocusThumbnail(true);
                        if (targetItemViewModel != null)
                        {
                            // WPFの動作に委ねると、同じ要素に対して
                            // ListCollectionButton.MoveCurrentTo(targetItemViewModel)
                            // と同等のことが実行され、BringIntoViewもされるため、
                            // いったんフォーカスを外してからソートする。
                            targetItemViewModel.IsFocused = false;
                        }
                        // Re-sorts with the previously focused thumbnail unfocused; focus is not
                        // restored here.
                        this.SortThumbnailList();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion イベント

        #region ThumbnailItemViewModel

        /// <summary>
        /// Each new thumbnail gets this view model's lazily created command instances, so all
        /// thumbnails share one rename-complete command and one candidate-update command, and their
        /// edit box and drop actions call back into this class.
        /// </summary>
        protected override ExclusionPersonViewThumbnailItemViewModel CreateExclusionPersonViewThumbnailItemViewModel(FaceData face)
        {
            ExclusionPersonViewThumbnailItemViewModel result = base.CreateExclusionPersonViewThumbnailItemViewModel(face);
            result.RenameEditCompleteCommand = this.RenameEditCompleteCommand; 
            result.UpdateCandidatePersonCommand = this.UpdateCandidatePersonCommand;             
            return result;
        }
        #endregion ThumbnailItemViewModel

        #region コマンド

        #region RenameCommand

        /// <summary>
        /// RenameCommandを取得します。
        /// </summary>
        public ICommand RenameCommand
        {
            // Created once on first access and reused; if creation throws, the getter yields null
            // and the view gets no command.
            get
            {
                try
                {
                    if (this.renameCommand == null)
                    {
                        this.renameCommand = new DelegateCommand<object>(this.ExecuteRenameCommand);
                    }

                    return this.renameCommand;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// RenameCommandを実行します。
        /// </summary>
        /// <param name="param">ThumbnailItemViewModel</param>
        private void ExecuteRenameCommand(object param)
        {
            // The parameter is expected to be a thumbnail view model; anything else is ignored
            // silently. Setting IsEditing only opens the edit box, and the rename itself completes
            // through RenameEditCompleteCommand.
            if (param == null)
            {
                return;
            }

            ExclusionPersonViewThumbnailItemViewModel viewModel = param as ExclusionPersonViewThumbnailItemViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Display EditBox.
            viewModel.IsEditing = true;
        }

        /// <summary>
        /// IDが編集中の状態になっているビューを編集前の状態に戻します。
        /// </summary>
        public void CancelEditName()
        {
            // 連続して名前編集することは有り得ないので、TRUEになったらbreak
            foreach (ExclusionPersonViewThumbnailItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                // IsEditTextCancel is set before IsEditing turns false, so when the thumbnail
                // leaves edit mode the cancel flag is already in place. The loop stops at the
                // first editing item.
                if (item.IsEditing)
                {
                    // 編集キャンセル状態に変更
                    item.IsEditTextCancel = true;
                    item.IsEditing = false;
                    break;
                }
            }
        }
        #endregion RenameCommand

        #region RenameEditCompleteCommand

        /// <summary>
        /// RenameEditCompleteCommand
        /// </summary>
        public ICommand RenameEditCompleteCommand
        {
            get
            {
                // Unlike RenameCommand this getter has no try block; the instance is still created
                // once and shared through CreateExclusionPersonViewThumbnailItemViewModel.
                if (this.renameEditCompleteCommand == null)
                {
                    this.renameEditCompleteCommand = new DelegateCommand<object>(this.ExecuteRenameEditCompleteCommand);
                }

                return this.renameEditCompleteCommand;
            }
        }
        #endregion RenameEditCompleteCommand

        #region UpdateCandidatePersonCommand
        /// <summary>
        /// UpdateCandidatePersonCommand
        /// </summary>
        public ICommand UpdateCandidatePersonCommand
        {
            get
            {
                if (this.updateCandidatePersonCommand == null)
                {
                    this.updateCandidatePersonCommand = new DelegateCommand<object>(this.ExecuteUpdateCandidatePersonCommand);
                }
                return this.updateCandidatePersonCommand;
            }
        }

        /// <summary>
        /// 人物候補の顔画像を指定の人物に登録する。
        /// </summary>
        /// <param name="faceData">対象の人物候補</param>
        /// <param name="target">除外登録者に設定する対象人物候補</param>
        public void RegisterFaceData(FaceData faceData, PersonData target)
        {
            // Wraps the single face in an array for the controller call, then removes affected
            // thumbnails. Nothing is removed when the call returns null; the error is raised only
            // after the removal branch, as an InvalidOperationException that
            // ExecuteUpdateCandidatePersonCommand catches.
            bool isError = false;

            List<FaceData> registFaceDataList = new List<FaceData>();
            registFaceDataList.Add(faceData);

            // Null means the registration failed. An empty array means only this face was moved,
            // so only it is removed. Otherwise the returned ids are faces no longer in the
            // database, and those faces are removed from the view.
            int[] updateFaceIds = PersonController.RegisterFaceDatas(target, registFaceDataList.ToArray());
            if (updateFaceIds == null)
            {
                isError = true;
            }
            else if (updateFaceIds.Length == 0)
            {
                this.Remove(faceData.FaceId);
            }
            else
            {
                // Example: a returned array of 12 and 15 removes the thumbnails with those face
                // ids; the passed face is removed only if its id is among them.
                foreach (int removeFaceId in updateFaceIds)
                {
                    this.Remove(removeFaceId);
                }
            }

            if (isError)
            {
                // Callers rely on this exception to skip the tree node request and the success
                // message.
                throw new InvalidOperationException("Register FaceData Error.");
            }
        }

        /// <summary>
        /// 除外登録者名の変更を実行します。
        /// </summary>
        private void ExecuteRenameEditCompleteCommand(object args)
        {
            // Check OK/Fail
            if (args == null)
            {
                // The parameter is expected to be a (thumbnail, new name) tuple. On any mismatch
                // the error box is shown and the method returns without calling CancelEditName, so
                // the edit box stays as it is.
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                return;
            }

            Tuple<object, string> parameter = args as Tuple<object, string>;
            if (parameter == null)
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                return;
            }

            ExclusionPersonViewThumbnailItemViewModel viewModel = parameter.Item1 as ExclusionPersonViewThumbnailItemViewModel;
            string faceName = parameter.Item2;

            if ((viewModel == null) || string.IsNullOrEmpty(faceName))
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                return;
            }

            // 除外登録者として登録
            IList<FaceObject> faceObjects = new List<FaceObject>();
            faceObjects.Add(viewModel.FaceData.FaceObject);
            // Registers the face under a person with the typed name. A null result means the
            // registration failed, and in that case the edit box is cancelled after the error box
            // so the thumbnail goes back to its earlier name.
            Tuple<PersonObject, int[]> result = PersonController.RegisterFaceDatas(faceName, faceObjects);
            if (result == null)
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                this.CancelEditName();
                return;
            }

            // The new person's id is needed later to request its tree node.
            PersonObject personObject = result.Item1;

            // エラーが無ければViewを更新する。
            
            viewModel.IsEditing = false;

            // The next focus target is computed from the face that is about to go away, before
            // Remove runs, because the item's position is lost once it leaves the list.
            IList<FaceObject> registeredFaceObjectList = new List<FaceObject>();
            registeredFaceObjectList.Add(viewModel.FaceData.FaceObject);
            ExclusionPersonViewThumbnailItemViewModel nextItemViewModel = this.GetNextFocusThumbnailByFileRemoved(registeredFaceObjectList);

            // After removal the next item gets focus, then the tree node for the new person is
            // requested.
            this.Remove(viewModel);

            SetFocusedThumbnail(nextItemViewModel);

            ExternalAccessHelper.RequestCreateTreeNode(personObject.PersonId);
           
            // The confirmation box appears only while the main window is visible; the registration
            // is already done either way.
            if (PersonAddOnHelper.IsMainWindowVisible())
            {
                ExternalAccessHelper.ShowMessageBox(
                    string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    Properties.Resources.RegisteredProfile, 
                    faceName),
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk, 
                    MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// 人物候補の表示名を除外登録者の名前に変更した後、
        /// 指定された除外登録者に属するように移動させる。
        /// </summary>
        /// <param name="args">除外登録者</param>
        private void ExecuteUpdateCandidatePersonCommand(object args)
        {
            // Check OK/Fail
            if (args == null)
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                return;
            }

            // The parameter is expected to be a (thumbnail, candidate person view model) tuple.
            // Any mismatch, or a target equal to the face's current person, shows the internal
            // error box and stops.
            Tuple<object, object> parameter = args as Tuple<object, object>;
            if (parameter == null)
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                return;
            }

            ExclusionPersonViewThumbnailItemViewModel viewModel = parameter.Item1 as ExclusionPersonViewThumbnailItemViewModel;
            Main.ViewModel.CandidatePersonViewModel target = parameter.Item2 as Main.ViewModel.CandidatePersonViewModel;
            
            // 同じ場合も処理を行わないためにエラーメッセージを表示する。
            if (viewModel == null || target == null || viewModel.PersonId == target.PersonData.ID)
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                return;
            }

            // The try covers registration and refocusing; any exception, including the one
            // RegisterFaceData throws on a null result, shows the error box and returns before the
            // tree node request and the message.
            try
            {
                IList<FaceObject> faceObjects = new List<FaceObject>();
                faceObjects.Add(viewModel.FaceData.FaceObject);
                // Computed before RegisterFaceData removes the thumbnail, for the same reason as
                // in the rename path.
                ExclusionPersonViewThumbnailItemViewModel nextItemViewModel = this.GetNextFocusThumbnailByFileRemoved(faceObjects);

                this.RegisterFaceData(viewModel.FaceData, target.PersonData);

                SetFocusedThumbnail(nextItemViewModel);
            }
            catch (Exception)
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                return;
            }

            // Requests the tree node for the existing target person, where the rename path used
            // the newly created person's id.
            ExternalAccessHelper.RequestCreateTreeNode(target.PersonData.ID);

            // メッセージ表示
            if (PersonAddOnHelper.IsMainWindowVisible())
            {
                ExternalAccessHelper.ShowMessageBox(
                    string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    Properties.Resources.RegisteredProfile, 
                    target.Name),
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk, 
                    MessageBoxResult.OK);
            }
        }
        #endregion UpdateCandidatePersonCommand

        #region ActionButtonItemsRelativeCommand

        /// <summary>
        /// 画像アイテムテンプレート セレクタを取得します。
        /// </summary>
        public DataTemplateSelector ItemTemplateSelector
        {
            get
            {
                try
                {
                    // Created once and cached; the catch makes the getter return null instead of
                    // throwing into binding.
                    if (this.itemTemplateSelector == null)
                    {
                        this.itemTemplateSelector = new ActionButtonItemsDataTemplateSelector();
                    }

                    return this.itemTemplateSelector;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// アクションボタンアイテムコレクションを取得します。
        /// </summary>
        public ObservableCollection<Selnevel.VeinApp.Common.CommonClasses.VAItemBase> ActionButtonCollection
        {
            get
            {
                try
                {
                    if (this.actionButtonCollection == null)
                    {
                        this.actionButtonCollection = new ObservableCollection<Selnevel.VeinApp.Common.CommonClasses.VAItemBase>();
                    }

                    return this.actionButtonCollection;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 項目が切り替わった時に実行されるコマンドを取得します。
        /// </summary>
        public ICommand ItemsRelativeCommand
        {
            get
            {
                try
                {
                    if (this.itemsRelativeCommand == null)
                    {
                        // Paired with a can-execute callback, so button enabling follows
                        // initialization state and the external availability checks below.
                        this.itemsRelativeCommand = new RelayCommand(
                            this.ExecuteItemsRelativeCommand, this.CanExecuteItemsRelativeCommand);
                    }

                    return this.itemsRelativeCommand;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 項目が切り替わった時に実行される処理です。
        /// </summary>
        /// <param name="args">引数</param>
        private void ExecuteItemsRelativeCommand(object args)
        {
            ActionButtonItem button = args as ActionButtonItem;
            if (button != null)
            {
                this.ExecuteButtonAction(button);
            }
        }

        /// <summary>
        /// 項目が切り替わった時に実行されるかどうかを取得する。
        /// </summary>
        /// <param name="args">引数</param>
        /// <returns>実行できる値が true の場合、それ以外は false です。</returns>
        private bool CanExecuteItemsRelativeCommand(object args)
        {
            // Buttons stay disabled until the base marks the view model initialized.
            if (!this.isInitialized)
            {
                return false;
            }

            // Non-button arguments are never executable; ExecuteItemsRelativeCommand ignores them
            // the same way.
            ActionButtonItem button = args as ActionButtonItem;
            if (button == null)
            {
                return false;
            }

            return this.CanExecuteButtonAction(button);
        }

        /// <summary>
        /// ボタンアイテムのアクションを実行する。
        /// </summary>
        /// <param name="button">ボタン情報</param>
        private void ExecuteButtonAction(ActionButtonItem button)
        {
            // Dispatch is by ItemId; any ItemId not listed falls to default and does nothing here.
            switch (button.ItemId)
            {
                case "EditView":
                    // For workshop add-ons the selected image paths are handed over first, so the
                    // add-on already has them when the button action request follows.
                    if (PersonAddOnHelper.IsWorkshopAddOn(button.FunctionId))
                    {
                        this.ExecuteSetImages(button.FunctionId);
                    }

                    ExternalAccessHelper.RequestExecuteButtonAction(button);
                    break;
                case "ImageFix":
                case "Effect":
                    // ImageFix and Effect share one path; only the gesture differs, and the
                    // request is tagged with the exclusion-person view type so the receiver knows
                    // which thumbnail group it comes from.
                    PersonGestures gesture = PersonGestures.ImageFix;

                    if (button.ItemId == "Effect")
                    {
                        gesture = PersonGestures.Effect;
                    }

                    // 確認したい機能によって、対象のジェスチャーを切り替える
                    ExternalAccessHelper.RequestExecuteGesture(
                        "ExecuteGesture",
                        gesture,
                        CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson); 
                    break;
                // Uses the shared selected-file list, which OnLeave clears.
                case "PdfEditAddOnView":
                    ExternalAccessHelper.RequestExecutePdfEdit(
                        PersonAddOnMain.CurrentDataModel.ExclusionPersonDataModel.CurrentSelectedFiles);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ボタンアイテムのアクションが実行可能かどうかを取得する。
        /// </summary>
        /// <param name="button">ボタン情報</param>
        /// <returns>実行できる値が true の場合、それ以外は false です。</returns>
        private bool CanExecuteButtonAction(ActionButtonItem button)
        {
            // Branches on FunctionId, not ItemId. Example: a button with FunctionId "ImageFix" and
            // ItemId "Effect" is judged with the Effect gesture; a button with any other
            // FunctionId is judged from the selected image path list.
            bool isExecute = false;
            if (button.FunctionId == "ImageFix")
            {
                PersonGestures gesture = PersonGestures.ImageFix;
                
                // Picks the gesture to judge, ImageFix by default or Effect, before asking whether
                // the gesture can run.
                if (button.ItemId == "Effect")
                {
                    gesture = PersonGestures.Effect;
                }

                // 確認したい機能によって、対象のジェスチャーを切り替える
                isExecute = ExternalAccessHelper.RequestCanExecuteGesture(
                    "JudgeGesture",
                    gesture,
                    CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson);
            }
            else
            {
                // Check Commandable
                isExecute = ExternalAccessHelper.RequestCanExecuteButtonAction(
                    button, this.GetSelectedImageUniquePathList());
            }

            // False unless the external check, gesture or button action, grants it.
            return isExecute;
        }

        /// <summary>
        /// 選択中の画像データを渡す。
        /// </summary>
        /// <param name="tagetName">アクション相手の名前</param>
        /// <returns>処理が正常に完了すれば true。それ以外は false。</returns>
        private bool ExecuteSetImages(string tagetName)
        {
            // Collects the unique paths of the selected images and passes them with the target
            // name; the result reports whether the handover succeeded.
            IList<string> uniqueKeyPathList = this.GetSelectedImageUniquePathList();
            return ExternalAccessHelper.RequestSetImages(tagetName, uniqueKeyPathList);
        }
        #endregion ActionButtonItemsRelativeCommand       
 
        #region MouseDoubleClickCommand
        /// <summary>
        /// MouseDoubleClickCommandを取得します。
        /// </summary>
        public ICommand MouseDoubleClickCommand
        {
            get
            {
                try
                {
                    if (this.mouseDoubleClickCommand == null)
                    {
                        // The execute part takes no argument, while the can-execute part receives
                        // the selected items list from the view.
                        this.mouseDoubleClickCommand = new DelegateCommand(
                            this.ExecuteMouseDoubleClicCommand, this.CanExecuteMouseDoubleClickCommand);
                    }

                    return this.mouseDoubleClickCommand;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// MouseDoubleClickCommandを実行します。
        /// </summary>
        private void ExecuteMouseDoubleClicCommand()
        {
            // ジェスチャー依頼
            ExternalAccessHelper.RequestExecuteGesture(
                "ExecuteGesture",
                PersonGestures.Open, 
                CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson);
        }

        /// <summary>
        /// MouseDoubleClickCommandが実行できるかを取得します。
        /// </summary>
        /// <param name="parameter">選択項目</param>
        /// <returns>実行できる場合はtrue、それ以外はfalse。</returns>
        private bool CanExecuteMouseDoubleClickCommand(object parameter)
        {
            // Double-click is allowed only for a non-empty list in which no entry is null or in
            // name-edit mode. Example: three selected items with the second one editing returns
            // false, so double-clicking inside the edit box does not open the image.
            IList items = parameter as IList;

            if (items == null)
            {
                return false;
            }

            if (items.Count == 0)
            {
                return false;
            }

            // One editing or null entry is enough to refuse, and the loop returns at the first
            // one.
            foreach (ExclusionPersonViewThumbnailItemViewModel item in items)
            {
                if ((item == null) || item.IsEditing)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion MouseDoubleClickCommand

        #region GestureCommand

        /// <summary>
        /// すべて選択する。
        /// </summary>
        /// <param name="doAsynchronous">trueならば非同期、falseなら同期で実行</param>
        public void ExecuteSelectAll(bool doAsynchronous)
        {
            try
            {
                // The background path is taken only when asked for and the item count reaches the
                // configured threshold. Example: if BackGroundSelectAllCount were 300, 300 items
                // would select in the background and 299 synchronously.
                if (doAsynchronous &&
                    ThumbnailViewItemViewModels.Count >= ApplicationEnvironment.BackGroundSelectAllCount)
                {
                    // Asynchronous thumbnail select all
                    AsyncSelectAllThumbnail();
                }
                else
                {
                    // Synchronous thumbnail select all
                    SelectAllThumbnail();
                }

                // The stored target is used once for keyboard focus and then cleared, so a later
                // select all does not reuse a stale item.
                if (focusTargetAfterSelectAll != null)
                {
                    MoveKeyBoardFocus(focusTargetAfterSelectAll);
                    focusTargetAfterSelectAll = null; // 1回使ったら破棄
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Thumbnail全選択を非同期で行います。
        /// </summary>
        private void AsyncSelectAllThumbnail()
        {
            // show processing dialog
            ExternalAccessHelper.ReuqestShowProcessingDialog(this.SubAsyncSelectAllThumbnail);
        }

        /// <summary>
        /// 全選択処理を行います。
        /// </summary>
        /// <param name="arg">UI処理中ダイアログ</param>
        private void SubAsyncSelectAllThumbnail(object arg)
        {
            // The argument must be the wait dialog's view model; otherwise it returns without
            // selecting and without closing anything.
            WaitDialogViewModel vm = arg as WaitDialogViewModel;
            if (vm == null)
            {
                // Waiting for the dialog to show before the long selection loop means the dialog
                // is on screen while the loop runs; Close is called only after every item is
                // selected.
                return;
            }

            // Wait for dialog show
            vm.WaitForDialogShow();

            // Thumbnail select all
            this.SelectAllThumbnail();

            // Close dialog
            vm.Close();
        }

        /// <summary>
        /// Thumbnail全選択を行います。
        /// </summary>
        private void SelectAllThumbnail()
        {
            try
            {
                // Walks the collection view, so items are visited in the current sorted view
                // order; the focused item, if any, becomes the focus target.
                foreach (ExclusionPersonViewThumbnailItemViewModel item in this.ListCollectionView)
                {
                    item.IsSelected = true;
                    if (item.IsFocused)
                    {
                        this.focusTargetAfterSelectAll = item;
                    }
                }
                // When nothing was focused, the first item in view order gets focus. Example: five
                // items with none focused puts focus on the item at view index 0 and stores it as
                // the target; an empty view changes nothing.
                if (this.ListCollectionView.Count != 0 && this.focusTargetAfterSelectAll == null)
                {
                    ExclusionPersonViewThumbnailItemViewModel target = this.ListCollectionView.GetItemAt(0) as ExclusionPersonViewThumbnailItemViewModel;
                    if (target != null)
                    {
                        target.IsFocused = true;
                        this.focusTargetAfterSelectAll = target;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// キーボードフォーカスを次アイテムへ進める / 戻す。
        /// </summary>
        /// <param name="targetThumbnail">フォーカス動作後の項目</param>
        private static void MoveKeyBoardFocus(ExclusionPersonViewThumbnailItemViewModel targetThumbnail)
        {
            // Does nothing for a null target.
            if (targetThumbnail == null)
            {
                return;
            }

            // サムネイルのフォーカスを移動した状態であれば外す
            if (targetThumbnail.IsFocused)
            {
                // Turning focus off first makes the following assignment a change from false to
                // true, even when the item was already focused.
                targetThumbnail.IsFocused = false;
            }

            // フォーカス対象サムネイルのフォーカスON
            // サムネイルのPropertychangedがスクロールなりなんなり処理するので追加で何かしなくていい。
            targetThumbnail.IsFocused = true;

            // Refreshes the information view for the newly focused thumbnail.
            DisplayInfoViewHelper.DisplayInfoView(targetThumbnail);
        }

        /// <summary>
        /// すべて選択できる状態かどうかを取得します。
        /// </summary>
        /// <returns>実行できる場合はtrue、それ以外はfalse。</returns>
        internal bool CanExecuteContextMenuSelectAll()
        {
            // 一件でも選択されていた場合は実行できない
            if (this.SelectedThumbnailList.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects the full paths of selected items in view order. The file to highlight and its
        /// folder come from the focused item if it is selected, otherwise from the first selected
        /// item; a focused but unselected item is ignored.
        /// </summary>
        internal void ExecuteOpenFolder()
        {
            IList<string> fileNameList = new List<string>();
            ExclusionPersonViewThumbnailItemViewModel focusItem = null;
            ExclusionPersonViewThumbnailItemViewModel firstSelectedItem = null;
            foreach (ExclusionPersonViewThumbnailItemViewModel item in this.ListCollectionView)
            {
                if (item.IsSelected)
                {
                    if (item.IsFocused)
                    {
                        focusItem = item;
                    }
                    fileNameList.Add(item.FileDataFullPath);
                    if (firstSelectedItem == null)
                    {
                        firstSelectedItem = item;
                    }
                }
            }

            // Nothing selected means no request is sent.
            if (fileNameList.Count == 0)
            {
                return;
            }

            string folder = null;
            string selectedFile = null;
            // Example: items A, B and C are selected with C focused, so the folder and highlight
            // come from C while all three paths are passed.
            if (focusItem != null)
            {
                selectedFile = focusItem.FileDataFullPath;
                folder = focusItem.FileData.FolderPath;
            }
            else if (firstSelectedItem != null)
            {
                selectedFile = firstSelectedItem.FileDataFullPath;
                folder = firstSelectedItem.FileData.FolderPath;
            }
            else
            {
                return;
            }

            ExternalAccessHelper.RequestOpenFolder(folder, fileNameList, selectedFile);
        }

        /// <summary>
        /// 印刷を行います。
        /// </summary>
        internal void ExecutePrint()
        {
            // The path list follows the collection view order, so print pages follow the sorted
            // view order rather than the order of selection.
            List<string> fileNameList = this.GetSelectedImagePathListOrderByListCollectionView();

            // 印刷ダイアログをオープンする。
            // 最初に表示されるページは全ての画像の中で、selectedの一番小さい添え字に設定される。
            ExternalAccessHelper.RequestShowFilePrintDialog(fileNameList, -1);
        }

        /// <summary>
        /// 右Viewの表示を更新します。
        /// </summary>
        internal void UpdateInformationView()
        {
            // Shows the thumbnail chosen by GetTargetThumbnail in the information view.
            ExclusionPersonViewThumbnailItemViewModel viewModel = this.GetTargetThumbnail();
            DisplayInfoViewHelper.DisplayInfoView(viewModel);
        }

        #region SelectedItemChangedCommand
        /// <summary>
        /// 項目変更時に実行される処理です。
        /// </summary>
        /// <param name="args">引数</param>
        protected override void ExecuteSelectedItemChanged(Tuple<System.Collections.IList, object> args)
        {
            // Late selection events that arrive after teardown are dropped.
            if (this.isUninitialized)
            {
                return;
            }

            if ((args == null) || (args.Item1.Count < 0))
            {
                // refer to base class description
                return;
            }

            // The changed item is captured before the base runs; it is shown in the information
            // view afterwards.
            object targetItem = args.Item2;

            // 基底じゃないとフォーカスとか動かないようになっているので、先に。
            base.ExecuteSelectedItemChanged(args);

            DisplayInfoViewHelper.DisplayInfoView(targetItem);
        }
        #endregion SelectedItemChangedCommand

        /// <summary>
        /// 選択中のファイルのレートを変更します。
        /// </summary>
        /// <param name="rate">レート値</param>
        internal void ChangeThumbnailRate(int rate)
        {
            // Each selected face's file rating is set in memory and the faces are collected, so
            // the database update can be sent in one call with the same rate.
            List<FaceData> changeRateList = new List<FaceData>();
            foreach (ExclusionPersonViewThumbnailItemViewModel selectedThumbnail in this.SelectedThumbnailList)
            {
                FaceData faceData = selectedThumbnail.FaceData;
                faceData.FileData.Rating = rate;
                changeRateList.Add(faceData);
            }

            // On failure the error box is shown and the shared rate and the information view are
            // left as they were.
            bool isResult = PersonDBHelper.SetRating(changeRateList, rate);
            if (isResult == false)
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.WarningInternalError);
                return;
            }

            // The shared rate is published for other consumers, and then the information view is
            // refreshed to show it.
            PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;

            // Update view
            this.UpdateInformationView();
        }
        #endregion GestureCommand

        /// <summary>
        /// スクログログコマンドを取得または設定します。
        /// </summary>
        public ICommand GetLeftTopItemIndexCommand
        {
            get
            {
                // Supplied by the view; UpdateViewByDatabaseEventNotify uses it to read the
                // current scroll state into a DataObject.
                return this.getLeftTopItemIndexCommand;
            }

            set
            {
                // Assigning the same instance again raises no change notification.
                if (this.getLeftTopItemIndexCommand == value)
                {
                    return;
                }

                this.getLeftTopItemIndexCommand = value;
                this.OnPropertyChanged("GetLeftTopItemIndexCommand");
            }
        }

        /// <summary>
        /// スクログログコマンドを取得または設定します。
        /// </summary>
        public ICommand ScrollToItemViewModelCommand
        {
            get
            {
                // Supplied by the view; ScrollToItemViewModel calls it with the target index and
                // offset to restore scrolling.
                return this.scrollToItemViewModelCommand;
            }

            set
            {
                // Same no-op guard as the other view-supplied command.
                if (this.scrollToItemViewModelCommand == value)
                {
                    return;
                }

                this.scrollToItemViewModelCommand = value;
                this.OnPropertyChanged("ScrollToItemViewModelCommand");
            }
        }

        #region update view data

        /// <summary>
        /// 登録情報の変更通知に沿って、画面を更新する
        /// </summary>
        /// <param name="updatedCasperObjects">登録情報</param>
        internal void UpdateViewByDatabaseEventNotify(Helper.DBHelper.UpdatedCasperObjects updatedCasperObjects)
        {
            // レビューデバイスでの変更(ファイル移動等)を受けて、名前変更変更モードになるのを防ぐ。
            this.CancelEditName();

            // Editing is cancelled first, and the next focus is computed from the removed faces
            // while they are still in the list.
            ExclusionPersonViewThumbnailItemViewModel focusItem = this.GetNextFocusThumbnailByFileRemoved(
                updatedCasperObjects.RemovedFaceObjects);

            // 表示の維持に必要な情報を退避する。
            double leftTopItemVerticalPoint = 0.0d;
            // -1 means no scroll anchor was captured; ScrollToItemViewModel treats it as a reason
            // to skip restoring.
            int leftTopItemViewModelIndex = -1;
            double scrollVerticalOffset = 0.0d;
            IList<int> beforeUpdateViewFaceList = new List<int>();
            ExclusionPersonViewThumbnailItemViewModel leftTopItemViewModel = null;

            // When the view has not supplied the command, nothing is captured: the anchor stays
            // null, the face id list stays empty and scroll restoring is skipped.
            if (this.GetLeftTopItemIndexCommand != null)
            {
                // 表示の維持に必要な情報を退避する。
                IDataObject dataContaienr = new DataObject();
                // The view fills the container under the keys read below.
                this.GetLeftTopItemIndexCommand.Execute(dataContaienr);

                // A key the view did not set comes back as null, which fails the type checks below
                // and leaves the defaults in place.
                object leftTopItemVerticalPointObj = dataContaienr.GetData("LeftTopItemVerticalPoint");
                object leftTopItemViewModelIndexObj = dataContaienr.GetData("LeftTopItemViewModelIndex");
                object scrollVerticalOffsetObj = dataContaienr.GetData("ScrollVerticalOffset");

                if (leftTopItemVerticalPointObj is double)
                {
                    leftTopItemVerticalPoint = (double)leftTopItemVerticalPointObj;
                }

                if (leftTopItemViewModelIndexObj is int)
                {
                    leftTopItemViewModelIndex = (int)leftTopItemViewModelIndexObj;
                    // The anchor item is resolved now, before removals, because the index shifts
                    // once items leave the view.
                    leftTopItemViewModel = this.ListCollectionView.GetItemAt(leftTopItemViewModelIndex) as ExclusionPersonViewThumbnailItemViewModel;
                }
                
                if (scrollVerticalOffsetObj is double)
                {                    
                    scrollVerticalOffset = (double)scrollVerticalOffsetObj;
                }

                // Face ids in the current view order are kept so that a surviving neighbour can be
                // found if the anchor itself is removed.
                foreach (ExclusionPersonViewThumbnailItemViewModel item in this.ListCollectionView)
                {
                    beforeUpdateViewFaceList.Add(item.FaceId);
                }
            }

            // Only removed persons in the ignore group affect this view; others are skipped.
            foreach (PersonObject removedPerson in updatedCasperObjects.RemovedPersonObjects)
            {
                // 無視は除外登録者のグループであるため
                if (PersonDBHelper.IsIgnorePerson(removedPerson))
                {
                    this.Remove(removedPerson);
                }
            }

            // Each removed face's thumbnail is removed by id.
            foreach (FaceObject removedFace in updatedCasperObjects.RemovedFaceObjects)
            {
                this.Remove(removedFace.FaceId);
            }

            // Focus is set after every removal so the chosen item is still present.
            SetFocusedThumbnail(focusItem);

            // Scroll restoring runs after the removals and before updated thumbnails are
            // refreshed.
            this.ScrollToItemViewModel(leftTopItemViewModelIndex, leftTopItemViewModel, beforeUpdateViewFaceList, leftTopItemVerticalPoint, scrollVerticalOffset);

            bool targetPersonIsUpdated = false;
            bool updatedSize = false;

            // Updated faces are refreshed only when an ignore-group person exists, and only the
            // first such person is used to look up face data.
            PersonData[] personIgnoreGroupList = PersonDBHelper.GetPersonDatas(DBDefines.PersonStateIgnored);
            if (personIgnoreGroupList.Length > 0)
            {
                PersonData ignoredPerson = personIgnoreGroupList[0];
                foreach (FaceObject updatedFace in updatedCasperObjects.UpdatedFaceObjects)
                {
                    // Updated faces not shown in this view give null and are skipped.
                    ExclusionPersonViewThumbnailItemViewModel updateItem = this.GetExclusionPersonViewThumbnailItemViewModel(updatedFace.FaceId);
                    if (updateItem != null)
                    {
                        // FaceIdが同じデータを検索して渡すことでサムネイル画像の更新を行う
                        FaceData updatedFaceData = ignoredPerson.GetFaceData(updateItem.FaceId);

                        if (updatedFaceData != null)
                        {
                            // A refreshed thumbnail marks the size for recalculation once, after
                            // the loop, rather than once per face.
                            updateItem.UpdateFaceData(updatedFaceData);
                            updatedSize = true;

                            // If an updated face is the person's primary face, every thumbnail's
                            // person data has to point at the new primary face object.
                            if (updateItem.FaceData.IsPrimaryFace())
                            {
                                // 画像を除外情報の顔写真にしているかどうかのチェックです
                                targetPersonIsUpdated = true;
                            }
                        }
                    }                    
                }
                if (targetPersonIsUpdated)
                {
                    // The same primary face object is assigned to every thumbnail's person data,
                    // so all thumbnails show the same primary face.
                    FaceObject primaryFace = ignoredPerson.PrimaryFaceData.FaceObject;
                    foreach (ExclusionPersonViewThumbnailItemViewModel item in this.ThumbnailViewItemViewModels)
                    {
                        item.PersonData.PrimaryFaceData.FaceObject = primaryFace;
                    }
                }
                if (updatedSize)
                {
                    this.SetThumbnailSize();
                }
            }

            // Runs on every path, including when no ignore-group person exists.
            this.UpdateScrollPosition(false);
        }

        /// <summary>
        /// 指定との順となるように変換したIDリストを作成する
        /// </summary>
        /// <param name="faceIdList">データモデル上のIDリスト</param>
        /// <param name="index">優先したい表示のturyクに応じて前後を判断する</param>
        /// <returns>変換後のIDリスト</returns>
        private static IList<int> CreateShearchFaceIdList(IList<int> faceIdList, int index)
        {
            // Reorders ids so the search starts at the anchor, walks forward, then walks backward
            // from just before it. Example: ids 10, 11, 12, 13 and 14 with index 2 give 12, 13,
            // 14, 11 and 10; index 0 returns the list in its original order.
            IList<int> resultList = new List<int>();

            // Forward part, from the anchor to the end.
            for (int i = index; i < faceIdList.Count; i++)
            {
                resultList.Add(faceIdList[i]);
            }

            // Backward part, from just before the anchor down to the first id.
            for (int i = index - 1; i >= 0; i--)
            {
                resultList.Add(faceIdList[i]);
            }

            return resultList;
        }

        private void ScrollToItemViewModel(int leftTopItemViewModelIndex, ExclusionPersonViewThumbnailItemViewModel leftTopItemViewModel, IList<int> beforeUpdateViewFaceList, double leftTopItemVerticalPoint, double scrollVerticalOffset)
        {
            // Restoring needs the view's command, a non-empty view and a captured anchor; without
            // any of them the scroll position is left alone.
            if (this.ScrollToItemViewModelCommand == null)
            {
                return;
            }

            if (this.ListCollectionView.Count == 0)
            {
                return;
            }

            if (leftTopItemViewModel == null)
            {
                return;
            }

            if (leftTopItemViewModelIndex < 0)
            {
                return;
            }

            IDataObject scrollDataObject = new DataObject();

            // -1 here means the anchor item was removed by the update.
            int scrollTargetIndex = this.ListCollectionView.IndexOf(leftTopItemViewModel);
            double scrollOffset = 0.0d;

            // 表示の維持に必要な情報が更新で失われた場合、の対処
            if (scrollTargetIndex == -1)
            {
                // コンストラクタで何もせずに返るすパターンはここにも来ることに注意
                IList<int> beforeFaceIdList = CreateShearchFaceIdList(beforeUpdateViewFaceList, leftTopItemViewModelIndex);
                // Uses the first id in search order that still has a thumbnail, so the nearest
                // later item wins, then the nearest earlier one.
                ExclusionPersonViewThumbnailItemViewModel scrollTarget = null;
                foreach (int faceId in beforeFaceIdList)
                {
                    scrollTarget = this.GetExclusionPersonViewThumbnailItemViewModel(faceId);
                    if (scrollTarget != null)
		            {
                        break;
                    }
                }
                // If no captured face survives, scrolling goes to index 0.
                scrollTargetIndex = 0;
                if (scrollTarget != null)
                {
                    scrollTargetIndex = this.ListCollectionView.IndexOf(scrollTarget);
                }
                // A substitute target is scrolled to with no offset, since its old pixel position
                // is unknown.
                scrollOffset = 0.0d;
            }
            else
            {
                // Keeps the anchor at the same pixel distance from the viewport top. Example: a
                // vertical point of 340 and a scroll offset of 300 give an offset of 40.
                scrollOffset = leftTopItemVerticalPoint - scrollVerticalOffset;
            }

            // These keys are the ones the view's scroll command reads.
            scrollDataObject.SetData("ScrollTargetIndex", scrollTargetIndex);
            scrollDataObject.SetData("ScrollOffset", scrollOffset);

            this.ScrollToItemViewModelCommand.Execute(scrollDataObject);
        }
        #endregion update view data

        #region thumbnail
        /// <summary>
        /// Each file object is compared with every thumbnail, so the work is files times
        /// thumbnails. Both the thumbnail's own file data and the person's primary-face file data
        /// are updated when they carry the matching file id.
        /// </summary>
        internal void UpdateFileObject(IList<FileObject> fileObjectList)
        {
            foreach (FileObject fileObject in fileObjectList)
            {
                foreach (ExclusionPersonViewThumbnailItemViewModel item in this.ThumbnailViewItemViewModels)
                {
                    // More than one thumbnail can share a file, so the loop does not stop at the
                    // first match.
                    if (item.FileData.FileId == fileObject.FileId)
                    {
                        item.FileData.UpdateFileData(fileObject);
                    }

                    // ファイル移動の際、モードによってFaceObjectの更新に任せたい
                    // ファイルも存在する為、別途唯一FaceObjectから伸びている
                    // 容認のファイル情報を直接更新する
                    if (item.FaceData.IsPrimaryFace() && item.PersonData.PrimaryFaceData.FileData.FileId == fileObject.FileId)
                    {
                        item.PersonData.PrimaryFaceData.FileData.UpdateFileData(fileObject);
                    }
                }
            }
        }
        #endregion thumbnail

        #region drag and drop

        /// <summary>
        /// PreviewDragCommand
        /// </summary>
        public ICommand PreviewDragCommand
        {
            get
            {
                // Taken from the drag and drop helper on first access. If the helper returns null,
                // the field stays null and the next access asks again.
                if (this.previewDragCommand == null)
                {
                    this.previewDragCommand = ExclusionPersonViewDragDropHelper.PreviewDragCommand;
                }

                return this.previewDragCommand;
            }
        }

        /// <summary>
        /// DraggingCommand
        /// </summary>
        public ICommand DraggingCommand
        {
            get
            {
                // Same lazy pattern as PreviewDragCommand.
                if (this.draggingCommand == null)
                {
                    this.draggingCommand = ExclusionPersonViewDragDropHelper.DraggingCommand;
                }

                return this.draggingCommand;
            }
        }

        /// <summary>
        /// AfterDragCommand
        /// </summary>
        public ICommand AfterDragCommand
        {
            get
            {
                if (this.afterDragCommand == null)
                {
                    // Same lazy pattern as PreviewDragCommand.
                    this.afterDragCommand = ExclusionPersonViewDragDropHelper.AfterDragCommand;
                }

                return this.afterDragCommand;
            }
        }

        #endregion drag and drop

        #endregion コマンド

        /// <summary>
        /// ビューモデルからアイテムを取り除き、
        /// フォーカスを残すため、
        /// ビューは人物登録済み画像を削除した後にフォーカスのあったエリアを表示し、
        /// ビューモデルは削除対象アイテムの次アイテムのフォーカスをONにする 
        /// </summary>
        /// <param name="removeList">除去対象</param>
        public void UpdateView(IList<ExclusionPersonViewThumbnailItemViewModel> removeList)
        {
            try
            {
                // The next focus target is computed while the items to remove are still in the
                // list.
                ExclusionPersonViewThumbnailItemViewModel nextFocusItem = this.GetNextFocusThumbnailByFileRemoved(removeList);

                foreach (ExclusionPersonViewThumbnailItemViewModel item in removeList)
                {
                    this.Remove(item);
                }

                // Focus moves to the computed item after all removals, and then the scroll
                // position is updated.
                SetFocusedThumbnail(nextFocusItem);
                this.UpdateScrollPosition(false);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
