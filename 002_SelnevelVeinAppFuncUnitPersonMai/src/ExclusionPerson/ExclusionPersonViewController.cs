/*
 * Drives the "other people" (exclusion) person view: it prepares the shared current data model
 * from settings, creates and tears down an ExclusionPersonViewViewModel, and forwards most
 * commands from the parent controller to that view model. When a detail view is opened, it builds
 * one path entry per thumbnail, each holding the file path and the FaceData under
 * "CurrentFaceKey". ChangeViewModelProperty, UpdateDetailView and UpdateDetailViewForFaceRemoved
 * read those entries back to keep the detail view and the thumbnail selection in step. Database
 * change notifications go through UpdateViewByDatabaseEventNotify, which refreshes the view model
 * before it adjusts the detail view. Deletion is not offered from this view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.Helper.DetailView;
using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Helper.DBHelper;
using CASPERUtility;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson
{
    class ExclusionPersonViewController : PersonViewControllerBase
    {
        #region プロパティ

        /// <summary>
        /// Null before CreateView and after DestroyView; most members below check it for null
        /// before they forward a call to it.
        /// </summary>
        public ExclusionPersonViewViewModel ExclusionPersonViewViewModel { get; set; }

        #endregion

        #region コンストラクタ・デストラクタ

        public ExclusionPersonViewController()
            : base()
        {
            // ビュー種別
            ViewType = PersonViewType.ExclusionPersonView;
        }
        #endregion

        #region 各ビュー イベントハンドラ
        #region 全ビュー共通

        /// <summary>
        /// ビュー生成後の処理
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="controller"></param>
        public override void CreateView(Window owner, PersonController controller)
        {
            // These shared model values are written before base.CreateView runs, so they are
            // already set when the base code executes. Thumbnail mode comes from the
            // exclusion-specific setting, but sort type and order come from the general person
            // settings.
            PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = -1;
            // サムネイルビューモード取得
            PersonAddOnMain.CurrentDataModel.CurrentThumbnailMode = PersonAddOnMain.Settings.PersonSetting.ExclusionPersonThumbnailMode;

            PersonAddOnMain.CurrentDataModel.CurrentSortType = PersonAddOnMain.Settings.PersonSetting.SortType;
            PersonAddOnMain.CurrentDataModel.CurrentSortOrder = PersonAddOnMain.Settings.PersonSetting.SortOrder;

            base.CreateView(owner, controller);

            // 「その他の人」ビュー ビューモデル・コントローラ初期化処理
            if (this.ExclusionPersonViewViewModel == null)
            {
                // Created only when absent, so a repeated CreateView without a DestroyView in
                // between keeps the existing view model and its state. Subscribing before
                // Initialize and Enter means selection changes raised during start-up already
                // reach the thumbnail-mode button handler.
                this.ExclusionPersonViewViewModel = new ExclusionPersonViewViewModel() { ChangeTextEditableModeCommand = ChangeTextEditableModeCommand };
                
                this.ExclusionPersonViewViewModel.PropertyChanged += ExclusionPersonViewViewModel_PropertyChanged;
                // ViewModel, ViewController初期化
                this.ExclusionPersonViewViewModel.Initialize();
                // ViewModel入場処理
                this.ExclusionPersonViewViewModel.Enter();
            }

            // ライフイベント関連
            PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameLaunchPV);
        }

        /// <summary>
        /// ビュー破棄前の処理
        /// </summary>
        public override void DestroyView()
        {
            // The base teardown runs first. The view model then runs Leave and Uninitialize, the
            // reverse of Enter and Initialize in CreateView.
            base.DestroyView();

            // 「その他の人」ビュー ビューモデル・コントローラ終了処理
            if (this.ExclusionPersonViewViewModel != null)
            {
                // ViewModel退場処理
                this.ExclusionPersonViewViewModel.Leave();
                // ViewModel, ViewController終了
                this.ExclusionPersonViewViewModel.Uninitialize();
                // Unsubscribing before the reference is dropped stops the discarded view model
                // from calling back into this controller.
                this.ExclusionPersonViewViewModel.PropertyChanged -= ExclusionPersonViewViewModel_PropertyChanged;
                this.ExclusionPersonViewViewModel = null;
            }
        }

        #endregion
        #region その他の人ビュー用

        /// <summary>
        /// （その他の人ビュー用）コントローラ初期化
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Builds the detail-view action buttons into ActionButtonCollectionDetailView, which
            // CreateDetailView later wraps in a ConvertedActionButtonPanel.
            this.CreateActionButtons(PersonRes.Resources.PersonDetailViewActionItems,
                                     this.ActionButtonCollectionDetailView);
        }

        /// <summary>
        /// （その他の人ビュー用）コントローラ終了処理
        /// </summary>
        protected override void OnUninitialize()
        {
            // Any open detail view is closed first, while the view model that backs it still
            // exists. DestroyView then releases the view model, and only after that is the person
            // data list cleared and the base teardown run.
            if (isDetailViewing)
            {
                DestroyDetailView();
            }

            DestroyView();

            ClearPersonDataViewModelList();

            base.OnUninitialize();
        }

        /// <summary>
        /// （その他の人ビュー用）人物データリスト変更時
        /// </summary>
        /// <param name="sender">イベント送信側</param>
        /// <param name="e">イベント引数</param>
        protected override void OnPersonDataListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        { }

        /// <summary>
        /// サムネイル表示モード選択ボタンの有効・無効を切り換えます
        /// </summary>
        /// <remarks>
        /// サムネイルが選択された場合に有効にします
        /// </remarks>
        protected override void ChangeThumbnailViewModeButton()
        {
            if (this.ParentController != null)
            {
                // The button is enabled as soon as at least one thumbnail is selected. For
                // example, a count of 0 gives false and a count of 2 gives true.
                bool ThumbnailSelected = this.GetSelectedThumbnailCount() > 0;
                this.ParentController.ChangeThumbnailViewModeButton(ThumbnailSelected);
            }
        }

        /// <summary>
        /// 選択された写真のパスを取得する
        /// </summary>
        /// <returns>選択された写真のパス</returns>
        protected override System.Collections.Generic.IEnumerable<string> EnumSelectedImagePathListOrderByDisplay()
        {
            // The paths are returned in the display order of the list collection view, not in
            // selection order.
            return this.ExclusionPersonViewViewModel.GetSelectedImagePathListOrderByListCollectionView();
        }
        #endregion

        #region 詳細画面
        /// <summary>
        /// Returns null when no view model exists. Otherwise it returns the workshop, control and
        /// file-menu views built by DetailViewFrame, keyed by AddOnViewType.
        /// </summary>
        public override Dictionary<AddOnViewType, object> CreateDetailView()
        {
            DetailViewSettings settings = new DetailViewSettings();
            settings.OwnerWindow = this.OwnerWindow;
            ExclusionPersonViewViewModel viewModel = ExclusionPersonViewViewModel;
            if (viewModel == null)
            {
                return null;
            }

            // Both indexes start at -1. If neither is set by the loop, settings.SelectedIndex is
            // not assigned here.
            int focusIndex = -1;
            int selectedIndex = -1;
            IList<Dictionary<String, Object>> pathList = new List<Dictionary<String, Object>>();

            // Each entry's index in pathList matches its position in the collection view as long
            // as no item is skipped.
            for (int i = 0; i < viewModel.ListCollectionView.Count; i++)
            {
                ExclusionPersonViewThumbnailItemViewModel item =
                    viewModel.ListCollectionView.GetItemAt(i) as ExclusionPersonViewThumbnailItemViewModel;

                if (item == null)
                {
                    continue;
                }

                Dictionary<String, Object> info = new Dictionary<string, object>();
                // The "CurrentFaceKey" entry is the link that ChangeViewModelProperty and
                // UpdateDetailViewForFaceRemoved later use to find the FaceData for a detail-view
                // position.
                info.Add(DetailViewConstants.DetailViewFileFullPathKey, item.FaceData.FileData.FullPath);
                info.Add("CurrentFaceKey", item.FaceData);
                pathList.Add(info);
                // focusIndex ends at the last item that is both focused and selected, while
                // selectedIndex keeps the first selected item. For example, with items 1 and 3
                // selected and item 3 focused, focusIndex is 3 and selectedIndex is 1.
                if (item.IsFocused &&
                    item.IsSelected)
                {
                    focusIndex = i;
                }
                if (selectedIndex < 0)
                {
                    if (item.IsSelected)
                    {
                        selectedIndex = i;
                    }
                }
            }
            // A focused and selected item wins over the first selected item. In the example above,
            // the detail view opens on item 3; with no focus it would open on item 1.
            if (focusIndex >= 0)
            {
                settings.SelectedIndex = focusIndex;
            }
            else if (selectedIndex >= 0)
            {
                // 選択済み -> 選択状態
                settings.SelectedIndex = selectedIndex;
            }
            settings.SetPathList(pathList);

            // コンテキストメニュー登録
            VAContextMenu VaMenu = new VAContextMenu();
            VaMenu.Style = ResourceUtilities.TryFindResource<Style>("VAContextMenuStyle");
            VaMenu.ItemsSource = viewModel.ContextMenuViewModel.DetailViewContextMenuItemViewModels;
            VaMenu.ItemContainerStyle = ResourceUtilities.TryFindResource<Style>("PersonContextMenuItemStyle");
            settings.ContextMenu = VaMenu;

            settings.ActionButtonView = new ConvertedActionButtonPanel(
                this.ActionButtonCollectionDetailView,
                this.ItemTemplateSelector,
                this.ItemsRelativeCommand);

            // The detail view calls back into this controller to close, to report a change of the
            // shown image (update), and to delete.
            settings.CloseAction = new DetailViewCallback(CloseAction);
            settings.UpdateAction = new DetailViewCallback(UpdateAction);
            settings.DeleteAction = new DetailViewCallback(DeleteAction);

            settings.IBaseUnitController = PersonAddOnMain.IBaseUnitController;

            Dictionary<string, FrameworkElement> viewObjects = DetailViewFrame.CreateDetailView(settings);

            Dictionary<AddOnViewType, object> viewList = new Dictionary<AddOnViewType, object>();
            viewList.Add(AddOnViewType.WorkshopView, viewObjects[DetailViewConstants.DetailViewWorkshopViewKey]);
            viewList.Add(AddOnViewType.ControlView, viewObjects[DetailViewConstants.DetailViewControlViewKey]);
            viewList.Add(AddOnViewType.ManipulationView, viewObjects[DetailViewConstants.DetailViewFileMenuKey]);

            // This flag gates UpdateDetailView, UpdateDetailViewForFaceRemoved, select-all and
            // name editing until the detail view is closed.
            isDetailViewing = true;
            isPersonRegisterMode = false;

            return viewList;
        }

        void UpdateAction(Dictionary<string, object> context)
        {
            // First moves the thumbnail focus and selection to the face now shown in the detail
            // view, then calls ChgDetailViewRegistMode with false.
            ChangeViewModelProperty(context);
            ChgDetailViewRegistMode(false);
        }

        void DeleteAction(Dictionary<string, object> context)
        {
        }

        /// <summary>
        /// UI選択状態を詳細表示のサムネイルに合わせる
        /// </summary>
        /// <param name="context"></param>
        protected override void ChangeViewModelProperty(Dictionary<string, object> context)
        {
            // The context holds, under DetailViewCurrentDictionaryKey, one of the path entries
            // built by CreateDetailView or UpdateDetailView, so "CurrentFaceKey" is present in it.
            // The casts throw if the entry has another shape.
            Dictionary<string, object> wsViewContext =
                (Dictionary<string, object>)context[DetailViewConstants.DetailViewCurrentDictionaryKey];
            FaceData currentFace = (FaceData)wsViewContext["CurrentFaceKey"];

            // Every item is cleared first, so afterwards only items whose FaceId matches the shown
            // face are focused and selected. If several items share that FaceId, all of them end
            // up marked.
            foreach (ExclusionPersonViewThumbnailItemViewModel item in ExclusionPersonViewViewModel.ListCollectionView)
            {
                item.IsFocused = false;
                item.IsSelected = false;
                if (item.FaceId == currentFace.FaceId)
                {
                    item.IsFocused = true;
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// 表示対象のアイテムリストを更新します。
        /// </summary>
        internal override void UpdateDetailView()
        {
            // Does nothing unless a detail view is open, because DetailViewFrame.Settings holds
            // the list of that view.
            if (isDetailViewing == false)
            {
                return;
            }

            // The path list is rebuilt in place from the current collection view, and
            // SelectedIndex is reset to -1. If nothing is selected afterwards, it stays -1.
            DetailViewFrame.Settings.PathList.Clear();
            DetailViewFrame.Settings.SelectedIndex = -1;
            int focusIndex = -1;
            int selectedIndex = -1;
            for (int i = 0; i < ExclusionPersonViewViewModel.ListCollectionView.Count; i++)
            {
                var item = ExclusionPersonViewViewModel.ListCollectionView.GetItemAt(i) as ExclusionPersonViewThumbnailItemViewModel;
                if (item == null)
                {
                    continue;
                }
                Dictionary<string, object> info = new Dictionary<string, object>();
                info.Add(DetailViewConstants.DetailViewFileFullPathKey, item.FaceData.FileData.FullPath);
                info.Add("CurrentFaceKey", item.FaceData);
                DetailViewFrame.Settings.PathList.Add(info);

                // Selected & Focusedの index
                if (item.IsFocused &&
                    item.IsSelected)
                {
                    focusIndex = i;
                }
                // Selectedの最小index
                if (selectedIndex < 0)
                {
                    if (item.IsSelected)
                    {
                        selectedIndex = i;
                    }
                }
            }
            // Same choice as in CreateDetailView: the last focused-and-selected item first, then
            // the first selected item.
            if (focusIndex >= 0)
            {
                DetailViewFrame.Settings.SelectedIndex = focusIndex;
            }
            else if (selectedIndex >= 0)
            {
                // 選択済み -> 選択状態
                DetailViewFrame.Settings.SelectedIndex = selectedIndex;
            }
            DetailViewFrame.UpdateWorkshopView();
        }


        /// <summary>
        /// 顔が削除されたときの詳細表示の更新処理をします。
        /// </summary>
        internal override void UpdateDetailViewForFaceRemoved(IList<FaceObject> removedFaceList)
        {
            // Does nothing when no detail view is open. It also does nothing when no entry is
            // selected, since SelectedIndex below 0 skips everything.
            if (isDetailViewing == false)
            {
                return;
            }

            FaceData currentFace = null;

            if (DetailViewFrame.Settings.SelectedIndex >= 0)
            {
                // currentDictionary is the entry shown now; its reference is used later to find
                // its new position with IndexOf.
                Dictionary<string, object> currentDictionary = this.DetailViewFrame.Settings.PathList[this.DetailViewFrame.Settings.SelectedIndex];
                currentFace = currentDictionary["CurrentFaceKey"] as FaceData;
                if (currentFace == null)
                {
                    throw new VAUnknownException();
                }

                // 削除対象を除いた詳細表示の対象リストを作る
                bool isCurrentFaceRemove = false;

                foreach (FaceObject item in removedFaceList)
                {
                    if (currentFace.FaceId == item.FaceId)
                    {
                        isCurrentFaceRemove = true;
                    }

                    IList<Dictionary<String, Object>> removeObjects = new List<Dictionary<String, Object>>();
                    foreach (Dictionary<string, object> info in DetailViewFrame.Settings.PathList)
                    {
                        FaceData faceData = info["CurrentFaceKey"] as FaceData;
                        if (faceData == null)
                        {
                            throw new VAUnknownException();
                        }
                        // The shown face's own entry is never removed inside this loop, even when
                        // it is in removedFaceList. It stays in place so its index can still be
                        // found, and only isCurrentFaceRemove records that it must go.
                        if (faceData.FaceId == item.FaceId &&
                            currentFace.FaceId != item.FaceId)
                        {
                            removeObjects.Add(info);
                        }
                    }
                    foreach (Dictionary<string, object> info in removeObjects)
                    {
                        DetailViewFrame.Settings.PathList.Remove(info);
                    }
                }

                // 残りアイテムが一個しかない場合
                if (DetailViewFrame.Settings.PathList.Count == 1)
                {
                    // 現在表示している写真の顔が削除される場合、詳細表示を消す
                    if (isCurrentFaceRemove)
                    {
                        // The shown face was deleted and nothing else remains, so the detail view
                        // is closed.
                        CloseDetailView();
                    }
                    // 現在表示している写真の顔が削除されない場合、こちらに表示切り替え
                    else
                    {
                        DetailViewFrame.Settings.SelectedIndex = 0;
                        DetailViewFrame.UpdateWorkshopView();
                    }
                }
                // 削除した結果、残りがある場合
                // 現在表示している写真の顔が削除される場合、
                else
                {
                    // Computed while the shown entry is still in the list, so its index relates to
                    // the list before it is removed.
                    int currentDictionaryIdx = DetailViewFrame.Settings.PathList.IndexOf(currentDictionary);

                    if (isCurrentFaceRemove)
                    {
                        // 先に表示対象のSelectedIndexを計算しておく
                        if (currentDictionaryIdx == DetailViewFrame.Settings.PathList.Count - 1)
                        {
                            // 現在位置が最後なので最後尾のアイテムを選択
                            DetailViewFrame.Settings.SelectedIndex = currentDictionaryIdx - 1;
                        }
                        else if (currentDictionaryIdx == 0)
                        {
                            DetailViewFrame.Settings.SelectedIndex = 0;
                        }
                        else
                        {
                            DetailViewFrame.Settings.SelectedIndex = currentDictionaryIdx;
                        }

                        // The list is rebuilt through UpdateDetailView rather than
                        // UpdateWorkshopView, because an entry has been removed.
                        DetailViewFrame.Settings.PathList.Remove(currentDictionary);

                        // 再描画
                        DetailViewFrame.UpdateDetailView();
                    }
                    // 人物が削除されない場合
                    else
                    {
                        // The shown face survives, so the index is moved to its position after the
                        // other entries were removed. For example, it moves from 3 to 1 when two
                        // earlier entries were dropped.
                        DetailViewFrame.Settings.SelectedIndex = currentDictionaryIdx;
                        DetailViewFrame.UpdateWorkshopView();
                    }
                }
            }
        }

        internal override void UpdateViewByFaceUpdated(UpdatedCasperObjects updatedCasperObjects)
        {
        }
        #endregion

        #endregion
        #region インスタンスメソッド

        /// <summary>
        /// データベースの状態の更新通知によるビューの更新
        /// </summary>
        /// <param name="updatedCasperObjects">DBでの更新情報</param>
        internal void UpdateViewByDatabaseEventNotify(UpdatedCasperObjects updatedCasperObjects)
        {
            // その他の人ビュー更新
            ExclusionPersonViewViewModel.UpdateViewByDatabaseEventNotify(updatedCasperObjects);
            // 削除された人物
            RemoveRelativePersonData(updatedCasperObjects.RemovedPersonObjects);
            // サムネイル表示モード選択ボタン有効化/無効化
            ChangeThumbnailViewModeButton();
            // 削除された顔
            UpdateDetailViewForFaceRemoved(updatedCasperObjects.RemovedFaceObjects);
            // 表示対象のアイテムリストを更新
            UpdateDetailView();
        }


        /// <summary>
        /// 指定されたIDの人物データを取得する
        /// </summary>
        /// <param name="personId">人物ID</param>
        /// <returns>指定されたIDの人物データ</returns>
        /// <remarks>
        /// 指定したIDの人物データが「その他の人」ビューに存在しない場合、nullを返す
        /// </remarks>
        internal override PersonData GetPersonData(int personId)
        {
            // Linear search over the thumbnail view models. The first item with a matching
            // PersonId wins, and null is returned when there is no view model or no match.
            PersonData personData = null;

            if (this.ExclusionPersonViewViewModel == null)
            {
                return null;
            }

            // ExclusionPersonViewViewModel.ThumbnailViewItemViewModels から指定したPersonIdの
            // 人物データを探す
            foreach (ExclusionPersonViewThumbnailItemViewModel viewModel in ExclusionPersonViewViewModel.ThumbnailViewItemViewModels)
            {
                if ((viewModel.PersonId == personId))
                {
                    personData = viewModel.PersonData;
                    break;
                }
            }

            return personData;
        }

        /// <summary>
        /// 全ての人物の人物情報を消去します。
        /// </summary>
        internal override void RemoveAllPerson()
        {
            // Any open detail view is closed before the items it shows are removed. The button
            // state is refreshed afterwards, because the selection becomes empty.
            if (isDetailViewing)
            {
                CloseDetailView();
            }

            ExclusionPersonViewViewModel.RemoveAll();
            ChangeThumbnailViewModeButton();
        }

        /// <summary>
        /// 削除しても表示が残るサムネイルを返す（その他の人では削除しないので不要）
        /// </summary>
        /// <returns>新フォーカスのサムネイル</returns>
        internal override FaceDataViewModel GetNewFocusThumbnail(System.Collections.Generic.IList<FaceObject> removeFaceObjectList)
        {
       
            // Always returns null.
            return null;
        }

        /// <summary>
        /// 指定のファイル情報から、人物関連データ（詳細表示中の場合も含む）を更新します
        /// </summary>
        internal override void UpdateFileObjectRelativeData(System.Collections.Generic.IList<FileObject> fileObjectList)
        {
            ExclusionPersonViewViewModel.UpdateFileObject(fileObjectList);
        }
        #endregion

        #region サブメニューから起動されるコマンド
        /// <summary>
        /// 削除が実行できるかどうかを判定できるか
        /// </summary>
        /// <returns>選択写真の存在状況</returns>
        internal override bool CanExecuteDelete()
        {

            // Always returns false, so deletion is never executable from this view.
            return false;
        }

        /// <summary>
        /// 選択したサムネイルアイテムを削除します。
        /// </summary>
        internal override void DeleteThumbnailItems()
        {

        }

        /// <summary>
        /// 氏名編集のキャンセル
        /// </summary>
        internal override void CancelEditName()
        {
            ExclusionPersonViewViewModel.CancelEditName();
        }
        #endregion

        #region コマンドから呼び出される
        /// <summary>
        /// サムネイルが存在するかどうかを判定する
        /// </summary>
        /// <returns>
        /// サムネイルが存在する場合 : true<br/>
        /// サムネイルが存在しない場合 : false<br/>
        /// </returns>
        internal override bool HasThumbnailItems()
        {
            // With no view model, it reports no thumbnails instead of throwing.
            if (ExclusionPersonViewViewModel == null)
            {
                return false;
            }
            return ExclusionPersonViewViewModel.HasThumbnailItems();
        }
        /// <summary>
        /// サムネイルアイテムの表示状態を変更する
        /// </summary>
        /// <param name="mode">変更するサムネイルアイテムの表示状態</param>
        internal override void ChangeThumbnailMode(Common.Constants.ThumbnailMode mode)
        {
            ExclusionPersonViewViewModel.ChangeThumbnailMode(mode);
        }

        /// <summary>
        /// 選択されたサムネイル写真のファイル名一覧を取得する
        /// </summary>
        /// <returns>選択状態のサムネイル写真のファイル名一覧を返す。
        /// 写真が選択されていない場合は空の一覧を返す
        /// </returns>
        internal override System.Collections.Generic.List<string> GetSelectedImagePathList()
        {
            if (ExclusionPersonViewViewModel == null)
            {
                // With no view model, it returns a new empty list, never null.
                return new System.Collections.Generic.List<string>();
            }
            return ExclusionPersonViewViewModel.GetSelectedImagePathList();
        }

        /// <summary>
        /// サムネイルサイズの更新
        /// </summary>
        /// <param name="rate">サイズ変更率</param>
        /// <returns>サムネイルサイズ変更が正しくできたかどうか</returns>
        /// <remarks>
        /// パラメータがマイナスの値の場合、サイズ変更は行わずにfalseを返す
        /// </remarks>
        internal override bool UpdateThumbnailSize(double rate)
        {
            // The rate is only checked for sign and is not passed on; the view model recomputes
            // the size itself. For example, rate -0.5 returns false, while rate 0 resizes and
            // returns true.
            if (rate < 0)
            {
                return false;
            }
            if (ExclusionPersonViewViewModel == null)
            {
                return false;
            }
            ExclusionPersonViewViewModel.UpdateThumbnailSize();
            return true;
        }

        /// <summary>
        /// 選択中のサムネイルアイテムのカウントを取得する
        /// </summary>
        /// <returns>選択中のサムネイルアイテムのカウント</returns>
        internal override int GetSelectedThumbnailCount()
        {
            // Reads SelectedThumbnailList directly, with no null check on the view model.
            return ExclusionPersonViewViewModel.SelectedThumbnailList.Count;
        }

        /// <summary>
        /// Focusedサムネイルアイテムが選択されているか確認する。
        /// </summary>
        /// <returns>Focusedサムネイルアイテムが存在する場合はtrue</returns>
        internal override bool HasFocusedThumbnail()
        {
            bool result = false;
            if (ExclusionPersonViewViewModel == null)
            {
                return result;
            }

            result = ExclusionPersonViewViewModel.HasFocusedThumbnail();
            return result;
        }

        internal override void UpdateInformationView()
        {
            if (ExclusionPersonViewViewModel == null)
            {
                return;
            }

            ExclusionPersonViewViewModel.UpdateInformationView();
        }

        /// <summary>
        /// ビューを切り換える
        /// </summary>
        internal override void ChangePersonView()
        {
            // The switch is requested through ExternalAccessHelper rather than handled inside this
            // controller.
            Common.Helper.ExternalAccessHelper.RequestChangeDetailView();
        }

        /// <summary>
        /// 選択した写真のフォルダを表示する
        /// </summary>
        internal override void ExecuteOpenFolder()
        {
            ExclusionPersonViewViewModel.ExecuteOpenFolder();
        }

        /// <summary>
        /// 印刷画面を起動する
        /// </summary>
        internal override void ExecutePrint()
        {
            ExclusionPersonViewViewModel.ExecutePrint();
        }

        /// <summary>
        /// リストを全て選択する
        /// </summary>
        internal override void SelectAllThumbnailItems()
        {
            // Passes true to ExecuteSelectAll, which selects every thumbnail.
            this.ExclusionPersonViewViewModel.ExecuteSelectAll(true);
        }

        /// <summary>
        /// レートが変更された場合の処理
        /// </summary>
        /// <param name="rate">レート</param>
        internal override void ChangeThumbnailRate(int rate)
        {
            this.ExclusionPersonViewViewModel.ChangeThumbnailRate(rate);
        }

        /// <summary>
        /// コンテキストメニューの実行可能チェック
        /// </summary>
        /// <returns></returns>
        internal override bool CanExecuteContextMenuSelectAll()
        {
            // Select-all is refused while a detail view is open or when there is no view model;
            // otherwise the view model decides.
            if (this.isDetailViewing)
            {
                return false;
            }
            if (this.ExclusionPersonViewViewModel == null)
            {
                return false;
            }

            return this.ExclusionPersonViewViewModel.CanExecuteContextMenuSelectAll();
        }

        /// <summary>
        /// 氏名編集モード切換の実行可能チェック
        /// </summary>
        /// <returns></returns>
        internal override bool CanExecuteChangeTextEditableModeCommand(object parameter)
        {
            // Name-editing mode can be toggled only while no detail view is open.
            return !this.isDetailViewing;
        }

        /// <summary>
        /// 氏名編集モード切換の実行
        /// </summary>
        /// <returns></returns>
        internal override void ExecuteChangeTextEditableModeCommand(object parameter)
        {
        }
        #endregion

        #region プロパティ変更時のイベントハンドラ
        /// <summary>
        /// 「その他の人」ビューのViewModelのプロパティ変更時のハンドラ
        /// </summary>
        /// <param name="sender">イベント送信側</param>
        /// <param name="e">イベント引数</param>
        void ExclusionPersonViewViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to SelectedThumbnailList, matched by its exact name string, refresh the
            // thumbnail-mode button; every other property change is ignored.
            if (e.PropertyName == "SelectedThumbnailList")
            {
                ChangeThumbnailViewModeButton();
            }
        }
        #endregion
    }
}
