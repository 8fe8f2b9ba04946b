/*
 * Shows one thumbnail per face of every person stored in the ignored state, and keeps the
 * thumbnails, the shared data model and a sorted view over them consistent. OnInitialize wraps
 * ThumbnailViewItemViewModels in a ListCollectionView, reloads all faces from the database, sizes
 * them and applies the current sort. OnEnter and OnLeave hook the collection-changed handler,
 * which asks for the interrupt panel whenever the list is empty, and record this type in
 * TransitHoldObject. Selection arrives through SelectedItemChangedCommand, which rewrites the
 * shared selected files, faces and average rating. The Remove overloads narrow person to faces to
 * single items, patching the PersonData shared by thumbnails of one person; the next-focus helpers
 * pick a survivor after a deletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CASPERUtility;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.Helper.DBHelper;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels {
    /// <summary>
    /// 除外設定画面のサムネイル一覧の共通ビューモデル
    /// </summary>
    internal abstract class ExclusionPersonViewViewModelBase : ThumbnailViewViewModel<ExclusionPersonViewThumbnailItemViewModel> {
        #region フィールド

        /// <summary>
        /// Set on the first OnInitialize and cleared by OnUninitialize, so initialization runs once
        /// per initialize/uninitialize cycle.
        /// </summary>
        protected bool isInitialized;
        /// <summary>
        /// Set by OnUninitialize; from then on ExecuteSelectedItemChanged ignores selection
        /// changes. Nothing in this class sets it back to false.
        /// </summary>
        protected bool isUninitialized;
        /// <summary>
        /// Makes OnLeave do its work once per visit; OnEnter sets it back to false.
        /// </summary>
        protected bool isLeave;

        #region 添付プロパティ関連

        /// <summary>
        /// Thumbnail一覧内で選択されているのアイテム
        /// </summary>
        private IList selectedThumbnailList;

        #endregion

        #region コマンド

        /// <summary>
        /// Thumbnail一覧で選択されているのアイテムの変更コマンド
        /// </summary>
        private ICommand selectedItemChangedCommand;

        #endregion

        #endregion

        #region プロパティ

        /// <summary>
        /// サムネイルのアイテム群
        /// </summary>
        public override ObservableCollection<ExclusionPersonViewThumbnailItemViewModel> ThumbnailViewItemViewModels { get; set; }

        /// <summary>
        /// ビューモデル内で本人一覧が格納されているオブジェクト
        /// </summary>
        public ListCollectionView ListCollectionView { get; set; }

        /// <summary>
        /// Thumbnail一覧内で選択されているのアイテム
        /// </summary>
        public IList SelectedThumbnailList {
            // Created lazily so readers never get null; setting the property to null only means
            // the next read builds a fresh empty list.
            get {
                if (selectedThumbnailList == null) {
                    selectedThumbnailList = new List<ExclusionPersonViewThumbnailItemViewModel>();
                }
                return selectedThumbnailList;
            }
            // Replaces the reference rather than copying items, so the stored list may be the very
            // list the caller passed in.
            set {
                selectedThumbnailList = value;
                OnPropertyChanged("SelectedThumbnailList");
            }
        }

        /// <summary>
        /// スクロールバーの位置を変更するコマンド
        /// </summary>
        public ICommand UpdateScrollPositionCommand { get; set; }

        /// <summary>
        /// マウスダブルクリックによる名前テキストフィールドの編集可能状態を切り替えるコマンド
        /// </summary>
        public ICommand ChangeTextEditableModeCommand { get; set; }

        #endregion

        #region 初期化・終了処理系

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExclusionPersonViewViewModelBase() {
        }

        /// <summary>
        /// <see cref="ViewModelBase.OnInitialize"/>
        /// </summary>
        protected override void OnInitialize() {
            // base.OnInitialize runs on every call, while the steps below run only until
            // OnUninitialize clears isInitialized.
            try {
                base.OnInitialize();

                if (isInitialized) {
                    return;
                }

                isInitialized = true;
                base.OnInitialize();

                // The view must exist before loading and sorting, because SortThumbnailList and
                // Remove both work through it; it sorts the same collection the handlers observe.
                ListCollectionView = new ListCollectionView(ThumbnailViewItemViewModels);
                //Thumbnailのリストを取得、形成する
                SetThumbnailCollection();
                // Sizing comes after loading because SetThumbnailSize does nothing on an empty
                // list, then sorting applies the current sort type to the loaded items.
                SetThumbnailSize();
                SortThumbnailList();
            }
            catch (Exception) {
                // Rethrows unchanged, keeping the original stack trace; no cleanup is done here.
                throw;
            }
        }

        /// <summary>
        /// ビューモデルに入る処理
        /// </summary>
        protected override void OnEnter() {
            try {
                isLeave = false;
                base.OnEnter();
                // The runtime type of the derived view model is recorded so OnLeave can tell
                // whether it is still the current holder.
                PersonAddOnMain.ApplicationCurrentDataModel.TransitHoldObject = GetType();
                // Calls the handler once by hand to bring the empty-list panel in line with the
                // current count before subscribing; the handler only reads the sender's Count, so
                // a Reset argument is enough.
                ThumbnailViewItemViewModels_CollectionChanged(ThumbnailViewItemViewModels, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                // Subscribed here and removed in OnLeave, so adds and removes only drive the panel
                // while this view model is entered.
                ThumbnailViewItemViewModels.CollectionChanged += ThumbnailViewItemViewModels_CollectionChanged;
                Visibility = Visibility.Visible;
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// ビューモデルを離れる処理
        /// </summary>
        protected override void OnLeave() {
            try {
                // A second OnLeave without an OnEnter in between returns here, so base.OnLeave and
                // the unsubscribe are not repeated.
                if (isLeave) {
                    return;
                }

                isLeave = true;
                base.OnLeave();
                Visibility = Visibility.Collapsed;

                // Selection is dropped on leave so stale items are not used as focus or path
                // sources on the next visit.
                SelectedThumbnailList.Clear();

                ThumbnailViewItemViewModels.CollectionChanged -= ThumbnailViewItemViewModels_CollectionChanged;
                // The panel is hidden only if TransitHoldObject still names this type; if another
                // view model entered since and stored its own type, its panel state is left alone.
                if (PersonAddOnMain.ApplicationCurrentDataModel.TransitHoldObject as Type == GetType()) {
                    PersonAddOnMain.RequestInterruptPanel(false);
                }
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// <see cref="ViewModelBase.OnUninitialize"/>
        /// </summary>
        protected override void OnUninitialize() {
            try {
                // Without a prior OnInitialize there is nothing to tear down, so isUninitialized
                // stays false in that case.
                if (!isInitialized) {
                    return;
                }

                isUninitialized = true;
                base.OnUninitialize();
                // Thumbnails created after this get a null command from
                // CreateExclusionPersonViewThumbnailItemViewModel; existing ones keep the
                // reference they were given.
                ChangeTextEditableModeCommand = null;
                // Clearing the flag lets a later OnInitialize rebuild the list and view from
                // scratch.
                isInitialized = false;
            }
            catch (Exception) {
                throw;
            }
        }

        #endregion

        #region 処理系

        /// <summary>
        /// <see cref="ExclusionPersonViewThumbnailItemViewModel"/>のリストを設定する処理
        /// </summary>
        protected void SetThumbnailCollection() {
            // Existing items are uninitialized before the collection is cleared, so no item is
            // dropped while still initialized.
            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in ThumbnailViewItemViewModels) {
                thumbnail.Uninitialize();
            }

            ThumbnailViewItemViewModels.Clear();
            // Shared selection state is reset together with the list so the data model never names
            // files or items that are no longer shown.
            PersonAddOnMain.CurrentDataModel.ExclusionPersonDataModel.CurrentSelectedFiles.Clear();
            SelectedThumbnailList.Clear();
            // -1 is the same value ExecuteSelectedItemChanged stores when nothing is selected.
            PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = -1;

            // 顔データを全件分取得する（除外人数表示ビューなので除外状態の人物だけ）
            PersonData[] persons = PersonDBHelper.GetPersonDatas(DBDefines.PersonStateIgnored);
            // 配列をリストに変換
            IList<PersonData> personList = persons.ToList();
            //取得したデータを追加する
            Add(personList);
        }

        /// <summary>
        /// 選択された画像アイテムからフォーカスのある画像を取得する処理
        /// </summary>
        /// <param name="checkSelected">選択されている画像かどうかも確認するか</param>
        /// <returns>フォーカスのある画像</returns>
        protected ExclusionPersonViewThumbnailItemViewModel GetCurrentFocusThumbnail(bool checkSelected) {
            // Scans SelectedThumbnailList in its stored order, which ExecuteSelectedItemChanged
            // arranges with focused items first, and returns the first focused entry, skipping
            // unselected ones when checkSelected is true; null if none matches.
            if (SelectedThumbnailList == null || SelectedThumbnailList.Count == 0) {
                return null;
            }

            ExclusionPersonViewThumbnailItemViewModel target = null;

            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in SelectedThumbnailList) {
                if (thumbnail == null || !thumbnail.IsFocused) {
                    continue;
                }

                if (checkSelected && !thumbnail.IsSelected) {
                    continue;
                }

                target = thumbnail;
                break;
            }
            return target;
        }

        /// <summary>
        /// サムネイル一覧をソートする処理
        /// </summary>
        protected void SortThumbnailList() {
            // DeferRefresh makes the view re-sort once when the block ends instead of after each
            // added description.
            using (ListCollectionView.DeferRefresh()) {
                ListCollectionView.SortDescriptions.Clear();

                // Each branch sorts by its key and falls back to file name and then FaceId so ties
                // are ordered the same way every time; for example, two faces with the same
                // TakenDate in date order are ordered by file name, then by FaceId. A sort type
                // not listed leaves no descriptions, so the view keeps source order.
                switch (PersonAddOnMain.CurrentDataModel.CurrentSortType) {
                    case SortType.Name:
                        if (PersonAddOnMain.CurrentDataModel.CurrentSortOrder == SortOrder.Ascending) {
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FileDataFileName", ListSortDirection.Ascending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FaceId", ListSortDirection.Ascending));
                        } else {
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FileDataFileName", ListSortDirection.Descending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FaceId", ListSortDirection.Descending));
                        }
                        break;
                    case SortType.Date:
                        if (PersonAddOnMain.CurrentDataModel.CurrentSortOrder == SortOrder.Ascending) {
                            ListCollectionView.SortDescriptions.Add(new SortDescription("TakenDate", ListSortDirection.Ascending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FileDataFileName", ListSortDirection.Ascending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FaceId", ListSortDirection.Ascending));
                        } else {
                            ListCollectionView.SortDescriptions.Add(new SortDescription("TakenDate", ListSortDirection.Descending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FileDataFileName", ListSortDirection.Descending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FaceId", ListSortDirection.Descending));
                        }
                        break;
                    case SortType.Extension:
                        if (PersonAddOnMain.CurrentDataModel.CurrentSortOrder == SortOrder.Ascending) {
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FileDataExtension", ListSortDirection.Ascending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("TakenDate", ListSortDirection.Ascending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FileDataFileName", ListSortDirection.Ascending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FaceId", ListSortDirection.Ascending));
                        } else {
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FileDataExtension", ListSortDirection.Descending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("TakenDate", ListSortDirection.Descending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FileDataFileName", ListSortDirection.Descending));
                            ListCollectionView.SortDescriptions.Add(new SortDescription("FaceId", ListSortDirection.Descending));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 顔ID指定で Thumbnail アイテムを取得する処理
        /// </summary>
        /// <param name="faceId">顔ID</param>
        /// <returns>取得した Thumbnail</returns>
        internal ExclusionPersonViewThumbnailItemViewModel GetExclusionPersonViewThumbnailItemViewModel(int faceId) {
            // Linear search of the source collection by FaceId; returns the first match or null
            // when the face is not shown.
            ExclusionPersonViewThumbnailItemViewModel target = null;

            // サムネイル一覧からサムネイルを取得
            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in ThumbnailViewItemViewModels) {
                if (thumbnail.FaceId != faceId) {
                    continue;
                }
                target = thumbnail;
                break;
            }
            return target;
        }

        /// <summary>
        /// 本人一覧から全アイテムを取り除く処理
        /// </summary>
        internal void RemoveAll() {
            // 配列に変換し、一旦本人一覧からすべてのサムネイルアイテムを取り除く
            IEnumerable<ExclusionPersonViewThumbnailItemViewModel> removeThumbnailArray = ThumbnailViewItemViewModels.ToArray();
            // Iterates a snapshot array because each Remove takes the item out of the underlying
            // collection through ListCollectionView, which would break a foreach over the live
            // collection.
            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in removeThumbnailArray) {
                Remove(thumbnail);
            }
        }

        /// <summary>
        /// 本人情報を本人一覧に追加する処理
        /// </summary>
        /// <param name="personList">取得したい本人のリスト</param>
        internal void Add(IList<PersonData> personList) {
            // A null list throws, while an empty list adds nothing.
            if (personList == null) {
                throw new ArgumentNullException("personList");
            }

            // リストの人数分当人情報を追加
            foreach (PersonData person in personList) {
                Add(person);
            }
        }

        /// <summary>
        /// 本人情報を本人一覧に追加する処理
        /// </summary>
        /// <param name="person">取得したい本人</param>
        internal void Add(PersonData person) {
            if (person == null) {
                throw new ArgumentNullException("person");
            }

            // Add(FaceData) appends only faces missing from the found person's list, so iterating
            // this FaceList is not disturbed when the found person is this same object.
            foreach (FaceData face in person.FaceList) {
                Add(face);
            }
        }

        /// <summary>
        /// 顔情報を本人一覧に追加する処理
        /// </summary>
        /// <param name="face">追加したい顔情報</param> 
        internal void Add(FaceData face) {
            // Each face becomes exactly one thumbnail, even when its person already has
            // thumbnails.
            if (face == null) {
                throw new ArgumentNullException("face");
            }

            // 顔を追加する人を特定する
            PersonData person = GetPersonData(face.PersonData.ID);
            // GetPersonData looks for an existing thumbnail of the same person ID; if one is found
            // and it does not yet hold this face, the face and its file path are attached to that
            // shared PersonData and the face is repointed to it, so all thumbnails of one person
            // share one object.
            if (person != null && !person.FaceList.Contains(face)) {
                // 特定した人に顔を追加する
                person.FaceList.Add(face);
                person.FilePathList.Add(face.FileData.FullPath);
                face.PersonData = person;
            }
            // Created through the virtual factory, initialized and switched to the current
            // thumbnail mode before being added, because adding raises CollectionChanged and makes
            // the item visible to the view.
            ExclusionPersonViewThumbnailItemViewModel viewModel = CreateExclusionPersonViewThumbnailItemViewModel(face);
            viewModel.Initialize();
            viewModel.ChangeThumbnailMode(PersonAddOnMain.CurrentDataModel.CurrentThumbnailMode);
            ThumbnailViewItemViewModels.Add(viewModel);
        }

        /// <summary>
        /// CreateExclusionPersonViewThumbnailItemViewModelを作成する処理
        /// </summary>
        /// <param name="face"><see cref="FaceData"/></param>
        /// <returns></returns>
        protected virtual ExclusionPersonViewThumbnailItemViewModel CreateExclusionPersonViewThumbnailItemViewModel(FaceData face) {
            // Hands each item the current ChangeTextEditableModeCommand reference; after
            // OnUninitialize that is null.
            return  new ExclusionPersonViewThumbnailItemViewModel(face) {
                ChangeTextEditableModeCommand = ChangeTextEditableModeCommand
            };
        }

        /// <summary>
        /// サムネイルアイテムから人物情報を取り除く処理
        /// </summary>
        /// <param name="personObject">人物情報（ここでは顔の情報はnull想定）</param>
        internal void Remove(PersonObject personObject) {
            // A null argument throws, but an ID with no thumbnail in the list is silently ignored.
            if (personObject == null) {
                throw new ArgumentNullException("personObject");
            }

            // 本人特定
            PersonData person = GetPersonData(personObject.PersonId);
            if (person == null) {
                return;
            }

            Remove(person);
        }

        /// <summary>
        /// サムネイルアイテムから人物情報を取り除く処理
        /// </summary>
        /// <param name="person">削除したい本人</param>
        internal void Remove(PersonData person) {
            if (person == null) {
                throw new ArgumentNullException("person");
            }

            // 使いまわしなのでメンバを操作するとバグる
            List<FaceData> removeFaceDataList = new List<FaceData>(person.FaceList);
            // Iterates a copy because Remove(item) removes each face from the shared FaceList,
            // which may be this same list.
            foreach (FaceData face in removeFaceDataList) {
                Remove(face.FaceId);
            }
        }

        /// <summary>
        /// サムネイルアイテムから顔情報を取り除く処理
        /// </summary>
        /// <param name="faceId">削除したい顔のFaceID</param>
        internal void Remove(int faceId) {
            // A face that is not shown is ignored rather than treated as an error.
            ExclusionPersonViewThumbnailItemViewModel item = GetExclusionPersonViewThumbnailItemViewModel(faceId);
            if (item == null) {
                return;
            }

            Remove(item);
        }

        /// <summary>
        /// サムネイルアイテムから人物情報を取り除く処理
        /// </summary>
        /// <param name="item">取り除きたいサムネイルアイテム</param>
        internal void Remove(ExclusionPersonViewThumbnailItemViewModel item) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }

            // Person ID and primary status are read before the face is detached from its person
            // below.
            int personId = item.PersonId;
            bool isRemoveTargetPrimary = item.FaceData.IsPrimaryFace();

            // 通常選択解除
            item.IsSelected = false;
            // ListCollectionView.Remove removes the item from the underlying
            // ThumbnailViewItemViewModels, so CollectionChanged fires and the empty panel is
            // requested if this was the last item.
            ListCollectionView.Remove(item);

            PersonData originalPersonData = item.PersonData;

            // 以降 ListCollectionView の都合上 remove した後に同じ人物の顔情報を新たに追加するのでの意図しない参照を行わないよう、この処理にはデータベースから新たに取得したものを参照する
            PersonData personFormDB = PersonDBHelper.GetPersonData(personId);

            // 参照データ削除
            originalPersonData.FaceList.Remove(item.FaceData);
            // List.Remove drops one occurrence; a file with two faces of the same person appears
            // twice after two Adds, so removing one of those faces leaves one entry for the file.
            originalPersonData.FilePathList.Remove(item.FileDataFullPath);

            // プライマリ顔の場合、代替候補を取得して差し替えてから除く
            if (isRemoveTargetPrimary && personFormDB != null) {
                // The primary face is taken from the fresh database copy and repointed to the
                // shared in-memory PersonData; if the database no longer returns the person, the
                // primary is left unchanged.
                FaceData primaryFaceData = personFormDB.PrimaryFaceData;
                primaryFaceData.PersonData = originalPersonData;
                originalPersonData.PrimaryFaceData = primaryFaceData;
            }
            // Uninitialized last, after its data is detached and the primary is replaced.
            item.Uninitialize();
        }

        /// <summary>
        /// <see cref="ThumbnailViewItemViewModels"/> が変更したときに動作するイベント ハンドラ
        /// </summary>
        /// <param name="sender">
        /// イベント送信元
        /// </param>
        /// <param name="e">
        /// イベントデータ
        /// </param>
        protected void ThumbnailViewItemViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Only the sender's count matters: 0 requests the panel, any other count hides it.
            // During ChangeThumbnailMode the Clear requests it and the first re-add hides it
            // again.
            ObservableCollection<ExclusionPersonViewThumbnailItemViewModel> sourceList = sender as ObservableCollection<ExclusionPersonViewThumbnailItemViewModel>;
            if (sourceList == null) {
                return;
            }
            if (sourceList.Count <= 0) {
                PersonAddOnMain.RequestInterruptPanel(true);
            } else {
                PersonAddOnMain.RequestInterruptPanel(false);
            }
        }

        /// <summary>
        /// サムネイルのサイズを変更する処理
        /// </summary>
        internal void UpdateThumbnailSize() {
            // Sizes first, then asks the view to adjust scrolling without bringing the focused
            // item into view.
            SetThumbnailSize();
            UpdateScrollPosition(false);
        }

        /// <summary>
        /// スクロールバーの位置を変更する処理
        /// </summary>
        /// <param name="IsBringIntoFocusItem">フォーカスのあるアイテム</param>
        public void UpdateScrollPosition(bool IsBringIntoFocusItem) {
            // The command is optional and supplied from outside; it is executed only when it
            // exists and its CanExecute allows it, with the flag passed as the parameter.
            if (UpdateScrollPositionCommand == null || !DelegateCommand.RaiseCanExecuteCommand(UpdateScrollPositionCommand, null)) {
                return;
            }

            DelegateCommand.RaiseExecuteCommand(UpdateScrollPositionCommand, IsBringIntoFocusItem);
        }

        /// <summary>
        /// サムネイルのサイズを指定する処理
        /// </summary>
        protected void SetThumbnailSize() {
            // Every item gets the same area size from the helper; an empty or missing list is left
            // alone.
            if (ThumbnailViewItemViewModels == null || ThumbnailViewItemViewModels.Count <= 0) {
                return;
            }

            Size thumbnailAreaSize = PersonAddOnHelper.CalculateThumbnailAreaSize();
            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in ThumbnailViewItemViewModels) {
                thumbnail.Width = thumbnailAreaSize.Width;
                thumbnail.Height = thumbnailAreaSize.Height;
            }
        }

        /// <summary>
        /// サムネイル一覧にアイテムは存在するかチェックを行う処理
        /// </summary>
        /// <returns>
        /// サムネイル一覧にアイテムが1つ以上存在すれば真、1つも存在しなければ偽
        /// </returns>
        public bool HasThumbnailItems() {
            // Counts the source collection, so items hidden by the view still count.
            return ThumbnailViewItemViewModels.Count > 0;
        }

        /// <summary>
        /// 人物IDを指定して対応する人物情報を返す処理
        /// </summary>
        /// <param name="personId">任意の本人のid外部キー</param>
        /// <returns>一覧に該当する本人がいる場合はその本人のデータ、見つけられない場合は空</returns>
        protected PersonData GetPersonData(int personId) {
            // Returns the PersonData of the first thumbnail whose person ID matches, or null;
            // persons with no thumbnail cannot be found this way.
            PersonData personData = null;

            foreach (ExclusionPersonViewThumbnailItemViewModel viewModel in ThumbnailViewItemViewModels) {
                PersonData target = viewModel.PersonData;
                if (personId != target.ID) {
                    continue;
                }

                personData = target;
                break;
            }
            return personData;
        }

        /// <summary>
        /// 現在選択中のサムネイルが所属するオリジナル画像の一意のパスの一覧を返す処理
        /// </summary>
        /// <returns>
        /// 選択中のサムネイルが所属するオリジナル画像の一意のパスの一覧
        /// </returns>
        internal IList<string> GetSelectedImageUniquePathList() {
            // Several faces can come from one image, so paths are reduced to unique ones by the
            // helper.
            List<string> pathList = GetSelectedImagePathList();
            IList<string> uniquePathList = PersonAddOnHelper.GetUniquePathList(pathList);
            return uniquePathList;
        }

        /// <summary>
        /// 現在選択中のサムネイルの画像パスを返す処理
        /// </summary>
        /// <returns>
        /// 選択中のサムネイルの画像パス
        /// </returns>
        internal List<string> GetSelectedImagePathList() {
            // Order follows SelectedThumbnailList, focused item first, and includes only items
            // whose IsSelected is true; use the next method for display order.
            List<string> pathList = new List<string>();
            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in SelectedThumbnailList) {
                if (!thumbnail.IsSelected) {
                    continue;
                }
                pathList.Add(thumbnail.FileDataFullPath);
            }
            return pathList;
        }

        /// <summary>
        /// 現在選択中のサムネイルの画像パス(アイテムのSortの順番でソート)を返す処理
        /// </summary>
        /// <returns>
        /// 選択中のサムネイルの画像パス
        /// </returns>
        internal List<string> GetSelectedImagePathListOrderByListCollectionView() {
            // Enumerates the ListCollectionView, so paths come out in the current sort order.
            List<string> pathList = new List<string>();
            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in ListCollectionView) {
                if (!thumbnail.IsSelected) {
                    continue;
                }
                pathList.Add(thumbnail.FileData.FullPath);
            }
            return pathList;
        }

        /// <summary>
        /// ビューモデル内で保持しているサムネイルの大きさを変更する処理
        /// </summary>
        /// <param name="mode">変更したいモード</param>
        internal void ChangeThumbnailMode(ThumbnailMode mode) {
            // Nothing happens when the stored setting already equals the requested mode.
            if (PersonAddOnMain.Settings.PersonSetting.ExclusionPersonThumbnailMode == mode) {
                return;
            }
            IList thumbnailList = new List<ExclusionPersonViewThumbnailItemViewModel>();
            Size newSize = PersonAddOnHelper.CalculateThumbnailAreaSize();

            // -1 means no focused item was found, so no item is refocused below.
            int currentFocusedFaceId = -1;
            // Focus is remembered by FaceId and cleared before the collection is emptied; if
            // several items are focused, the last one in source order wins.
            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in ThumbnailViewItemViewModels) {
                thumbnail.ChangeThumbnailMode(mode);
                thumbnailList.Add(thumbnail);

                if (thumbnail.IsFocused) {
                    currentFocusedFaceId = thumbnail.FaceId;
                    thumbnail.IsFocused = false;
                }
            }
            // Clearing and re-adding the same items makes the view rebuild them at the new size;
            // CollectionChanged fires for the Clear and for each add.
            ThumbnailViewItemViewModels.Clear();

            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in thumbnailList) {
                thumbnail.Width = newSize.Width;
                thumbnail.Height = newSize.Height;
                ThumbnailViewItemViewModels.Add(thumbnail);
                if (thumbnail.FaceId == currentFocusedFaceId) {
                    thumbnail.IsFocused = true;
                }
            }

            // The setting is stored only after all items are switched, so the early return above
            // compares against the last completed change.
            PersonAddOnMain.Settings.PersonSetting.ExclusionPersonThumbnailMode = mode;
        }

        /// <summary>
        /// 指定したサムネイルアイテムにフォーカスを当てる処理
        /// </summary>
        /// <param name="item">フォーカスを当てたいサムネイルアイテム</param>
        internal static void SetFocusedThumbnail(ExclusionPersonViewThumbnailItemViewModel item) {
            // A null item is ignored; focus on other items is not cleared here.
            if (item == null) {
                return;
            }

            item.IsFocused = true;
        }

        /// <summary>
        /// フォーカスが当たっているサムネイルを保持しているかチェックする処理
        /// </summary>
        /// <returns>フォーカスが当たっているサムネイルを保持していたら真を返す</returns>
        internal bool HasFocusedThumbnail() {
            // Checks every shown item, selected or not, and stops at the first focused one.
            bool hasFocusedThumbnail = false;

            foreach (ExclusionPersonViewThumbnailItemViewModel thumbnail in ThumbnailViewItemViewModels) {
                if (!thumbnail.IsFocused) {
                    continue;
                }

                hasFocusedThumbnail = true;
                break;
            }

            return hasFocusedThumbnail;
        }

        /// <summary>
        /// 処理対象のサムネイル取得
        /// </summary>
        /// <returns>フォーカスが当たっているサムネイル</returns>
        protected ExclusionPersonViewThumbnailItemViewModel GetTargetThumbnail() {
            // When something is focused, returns the focused item that is also selected, which is
            // null if the focused item is not selected; otherwise returns the first selected
            // entry, or null with no selection.
            ExclusionPersonViewThumbnailItemViewModel target = null;

            bool hasFocusedThumbnail = HasFocusedThumbnail();
            if (hasFocusedThumbnail) {
                target = GetCurrentFocusThumbnail(true);
            } else {
                // フォーカスが当たっているサムネイルが存在しない場合は最初の選択中サムネイルをターゲットとする
                if (SelectedThumbnailList.Count == 0) {
                    return null;
                }
                target = SelectedThumbnailList[0] as ExclusionPersonViewThumbnailItemViewModel;
            }
            return target;
        }

        #endregion

        #region コマンド実装系

        #region 選択されたアイテムを変更する処理

        /// <summary>
        /// Thumbnail一覧で選択されているのアイテムの変更コマンド
        /// </summary>
        public ICommand SelectedItemChangedCommand {
            // Created once and reused; the argument's Item1 is the view's selected item list,
            // Item2 is not used by ExecuteSelectedItemChanged here.
            get {
                try {
                    if (selectedItemChangedCommand == null) {
                        selectedItemChangedCommand = new DelegateCommand<Tuple<IList, object>>(ExecuteSelectedItemChanged);
                    }

                    return selectedItemChangedCommand;
                }
                catch (Exception) {
                    // A failure while building the command yields null to the binding instead of
                    // an exception.
                    return null;
                }
            }
        }

        /// <summary>
        /// 選択されたアイテムを変更する処理
        /// </summary>
        /// <param name="args">
        /// 選択されているアイテム
        /// </param>
        protected virtual void ExecuteSelectedItemChanged(Tuple<IList, object> args) {
            // After OnUninitialize, late selection events from the view are ignored.
            if (isUninitialized) {
                return;
            }

            if (args == null || args.Item1.Count < 0) {
                return;
            }
            IList selectedItemList = args.Item1;
            // Both shared lists are rebuilt from scratch from the new selection, in the order the
            // view supplied it.
            PersonAddOnMain.CurrentDataModel.ExclusionPersonDataModel.CurrentSelectedFiles.Clear();
            PersonAddOnMain.CurrentDataModel.ExclusionPersonDataModel.CurrentSelectedFaces.Clear();
            int rating = 0;
            int count = selectedItemList.Count;
            if (count > 0) {
                int sum = 0;
                List<ExclusionPersonViewThumbnailItemViewModel> selectedItemSortedList = new List<ExclusionPersonViewThumbnailItemViewModel>();
                foreach (ExclusionPersonViewThumbnailItemViewModel item in selectedItemList) {
                    PersonAddOnMain.CurrentDataModel.ExclusionPersonDataModel.CurrentSelectedFiles.Add(item.FileDataFullPath);
                    PersonAddOnMain.CurrentDataModel.ExclusionPersonDataModel.CurrentSelectedFaces.Add(item.FaceId);
                    
                    // The focused item goes to the front so GetCurrentFocusThumbnail and
                    // GetTargetThumbnail find it first; a selection of A, B (focused), C is stored
                    // as B, A, C.
                    if (item.IsFocused) {
                       selectedItemSortedList.Insert(0, item);
                    } else {
                       selectedItemSortedList.Add(item); 
                    }
                }

                // Stored through the setter so the change notification is raised.
                SelectedThumbnailList = selectedItemSortedList;

                // 選択中のサムネイルから重複のないFileDataリストを取得
                IList<FileData> uniqueFileDatas = PersonAddOnHelper.GetSelectedThumbnailUniqueFileDatas(selectedItemSortedList);
                // Ratings are averaged per unique file, so a file with several selected faces
                // counts once; checked addition throws OverflowException instead of wrapping.
                foreach (FileData fileData in uniqueFileDatas) {
                    sum = checked(sum + fileData.Rating);
                }
                // Integer division truncates: files rated 3 and 4 give 7 / 2 = 3.
                rating = sum / uniqueFileDatas.Count();
            } else {
                // 選択中アイテムが0の場合はSelectedThumbnailListにそのまま詰め直す
                SelectedThumbnailList = selectedItemList;
                // -1 marks an empty selection, the same value SetThumbnailCollection stores.
                rating = -1;
            }
            PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rating;
        }

        /// <summary>
        /// 削除後にフォーカスするサムネイルを取得する処理（削除するサムネイルを顔情報に変換して判定する）
        /// </summary>
        /// <param name="removeViewModelList">削除する<see cref="ExclusionPersonViewThumbnailItemViewModel"/>のリスト</param>
        /// <returns>フォーカスする<see cref="ExclusionPersonViewThumbnailItemViewModel"/></returns>
        internal ExclusionPersonViewThumbnailItemViewModel GetNextFocusThumbnailByFileRemoved(IList<ExclusionPersonViewThumbnailItemViewModel> removeViewModelList) {
            // A null list yields null; each item is mapped to its FaceObject and the FaceObject
            // overload decides.
            if (removeViewModelList == null) {
                return null;
            }
            IList<FaceObject> removeFaceObjectList = new List<FaceObject>();
            foreach (ExclusionPersonViewThumbnailItemViewModel trimingThumvnail in removeViewModelList) {
                removeFaceObjectList.Add(trimingThumvnail.FaceData.FaceObject);
            }
            return GetNextFocusThumbnailByFileRemoved(removeFaceObjectList);
        }

        /// <summary>
        /// 削除後にフォーカスするサムネイルを取得する処理
        /// </summary>
        /// <param name="removeFaceObjectList">削除する<see cref="CASPERUtility.FaceObject"/>のリスト</param>
        /// <returns>フォーカスする<see cref="ExclusionPersonViewThumbnailItemViewModel"/></returns>
        internal ExclusionPersonViewThumbnailItemViewModel GetNextFocusThumbnailByFileRemoved(IList<FaceObject> removeFaceObjectList) {
            // Starts from the current target; with no focused or selected item there is nothing to
            // move, so null is returned.
            ExclusionPersonViewThumbnailItemViewModel target = GetTargetThumbnail();
            if (target == null) {
                return null;
            }
            // 選択中のアイテムにフォーカスしているアイテムが存在する場合はフォーカスするアイテムを移動させる
            bool isCurrentFocusDeleted = false;
            IList<ExclusionPersonViewThumbnailItemViewModel> remainderItems = new List<ExclusionPersonViewThumbnailItemViewModel>();
            // Walks the view in display order; the current target is matched first and breaks
            // before isRemoveItem is set, so it stays in remainderItems where
            // SearchNewFocusedThumbnail needs its index. For view A, B, C, D removing B and C with
            // target C, the remainder is A, C, D.
            foreach (ExclusionPersonViewThumbnailItemViewModel currentFaceById in ListCollectionView) {
                bool isRemoveItem = false;
                foreach (FaceObject removeFaceObject in removeFaceObjectList) {
                    if (removeFaceObject.FaceId == currentFaceById.FaceId) {
                        if (removeFaceObject.FaceId == target.FaceId) {
                            isCurrentFocusDeleted = true;
                            break;
                        }
                        isRemoveItem = true;
                        break;
                    }
                }
                if (!isRemoveItem) {
                    remainderItems.Add(currentFaceById);
                }
            }
            // With more than one remaining entry, a deleted target is replaced by a neighbour and
            // a surviving one is kept; with one or none left, a deleted target leaves nothing to
            // focus.
            if (remainderItems.Count > 1) {
                if (isCurrentFocusDeleted) {
                    return SearchNewFocusedThumbnail(remainderItems, target);
                }
                return target;
            }
            if (isCurrentFocusDeleted) {
                return null;
            }
            return target;
        }

        /// <summary>
        /// 新しいサムネイルの取得
        /// </summary>
        /// <param name="targetList">操作対象のサムネイルのリスト</param>
        /// <param name="currentFocusedItem">現在フォーカスされているサムネイル</param>
        /// <returns>フォーカスされるサムネイル</returns>
        protected static ExclusionPersonViewThumbnailItemViewModel SearchNewFocusedThumbnail(IList<ExclusionPersonViewThumbnailItemViewModel> targetList, ExclusionPersonViewThumbnailItemViewModel currentFocusedItem) {
            // The list must hold the current item and at least one other. For a last item, the
            // nearest selected item before it is returned, else the one just before it; otherwise
            // the nearest selected item after it, then before it, else the one just after it. For
            // A, T, C, D with nothing else selected, C is returned; if D is selected, D is.
            int focusedItemIndex = targetList.IndexOf(currentFocusedItem);
            // 削除するアイテム内にフォーカスしているアイテムがあれば次にフォーカスするアイテムを探る
            if (focusedItemIndex == targetList.Count - 1) {
                ExclusionPersonViewThumbnailItemViewModel target = null;

                // 選択中のアイテムを探す
                for (int i = focusedItemIndex - 1; i >= 0; i--) {
                    ExclusionPersonViewThumbnailItemViewModel current = targetList[i];
                    if (!current.IsSelected) {
                        continue;
                    }
                    target = current;
                    break;
                }

                if (target != null) {
                    return target;
                }

                return targetList[focusedItemIndex - 1];
            }

            ExclusionPersonViewThumbnailItemViewModel newTarget = null;

            // 選択中のアイテムを探す
            for (int i = focusedItemIndex + 1; i < targetList.Count; i++) {
                ExclusionPersonViewThumbnailItemViewModel current = targetList[i];
                if (!current.IsSelected) {
                    continue;
                }
                newTarget = current;
                break;
            }

            // 後方に選択中のアイテムがなかった場合は前方を探す
            if (newTarget == null) {
                // 選択中のアイテムを探す
                for (int i = focusedItemIndex - 1; i >= 0; i--) {
                    ExclusionPersonViewThumbnailItemViewModel current = targetList[i];
                    if (!current.IsSelected) {
                        continue;
                    }
                    newTarget = current;
                    break;
                }
            }

            if (newTarget != null) {
                return newTarget;
            }

            // No other item is selected, so the one just after the current item is used.
            return targetList[focusedItemIndex + 1];
        }
        #endregion
        #endregion
    }
}
