/*
 * Presents one person's data as a selectable group of face thumbnails. Edits to name,
 * relationship, birthday and state go to the model, and the model's change notifications are
 * raised again under the view-model property names. Initialization builds a primary face view
 * model and one face view model per entry of the model's face list, then keeps the thumbnail
 * collection in step with that list through collection-change events; teardown detaches the
 * handlers and releases these objects. SortImages rebuilds the thumbnail collection by date, name
 * or extension. Rubber-band selection runs through UpdateSelection: it clears the four corner
 * candidates, marks thumbnails whose bounds meet the dragged rectangle, records the corners and
 * returns the top-left one, with selectedItems and candidateItems as the state these methods
 * share.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    /// <summary>
    /// 人物データ一式の情報を保持するビューモデルクラス
    /// </summary>
    internal class PersonDataViewModel : ListBoxViewModel
    {
        #region 内部定義

        /// <summary>
        /// 基準座標から、左上・右上・左下・右下を対象を選択するための列挙型
        /// </summary>
        private enum SelectionVector
        {
            /// <summary> 左上 </summary>
            ToLeftTop,

            /// <summary> 右上 </summary>
            ToRightTop,

            /// <summary> 左下 </summary>
            ToLeftBottom,

            /// <summary> 右下 </summary>
            ToRightBottom
        }

        #endregion

        #region 定数

        /// <summary>
        /// 既定の人物領域名の高さ(px)
        /// </summary>
        private const double DEFAULT_HEADER_HEIGHT = 20.0;

        /// <summary>
        /// 既定の人物領域名の幅(px)
        /// </summary>
        private const double DEFAULT_HEADER_WIDTH = 115.0;

        /// <summary>
        /// 未登録人物一覧の顔画像領域のマージン(左側)
        /// </summary>
        private const double UnregisteredPersonThumbnailListBoxMarginLeft = 0.0;

        /// <summary>
        /// 未登録人物一覧の顔画像領域のマージン(上側)
        /// </summary>
        private const double UnregisteredPersonThumbnailListBoxMarginTop = 0.0;

        /// <summary>
        /// 未登録人物一覧の顔画像領域のマージン(右側)
        /// </summary>
        private const double UnregisteredPersonThumbnailListBoxMarginRight = 0.0;

        /// <summary>
        /// 未登録人物一覧の顔画像領域のマージン(下側)
        /// </summary>
        private const double UnregisteredPersonThumbnailListBoxMarginBottom = 10.0;

        /// <summary>
        /// 未登録人物一覧の顔画像パネルのマージン(左側)
        /// </summary>
        private const double UnregisteredPersonThumbnailPanelMarginLeft = 20.0;

        /// <summary>
        /// 未登録人物一覧の顔画像パネルのマージン(上側)
        /// </summary>
        private const double UnregisteredPersonThumbnailPanelMarginTop = 15.0;
        
        /// <summary>
        /// 未登録人物一覧の顔画像パネルのマージン(右側)
        /// </summary>
        private const double UnregisteredPersonThumbnailPanelMarginRight = 0.0;

        /// <summary>
        /// 未登録人物一覧の顔画像パネルのマージン(下側)
        /// </summary>
        private const double UnregisteredPersonThumbnailPanelMarginBottom = 0.0;
        #endregion

        #region プロパティ

        /// <summary>
        /// 人物データ一式を保持するオブジェクト
        /// </summary>
        internal PersonData PersonData { get; private set; }
        
        /// <summary>
        /// 人物識別ID
        /// </summary>
        public int PersonId
        {
            // Reads through to the wrapped model and has no setter, so the id is fixed by the
            // PersonData passed to the constructor.
            get { return PersonData.PersonObject.PersonId; }
        }

        /// <summary>
        /// 人物名
        /// </summary>
        public string PersonName
        {
            get { return PersonData.Name; }
            set
            {
                // The model is written first and the notification then uses the view-model name;
                // the model's own "Name" change is mapped to the same PersonName notification in
                // PersonDataChanged.
                PersonData.Name = value;
                this.OnPropertyChanged("PersonName");
            }
        }

        /// <summary>
        /// 人物関係
        /// </summary>
        public int RelationshipType
        {
            get { return PersonData.RelationshipType; }
            set
            {
                PersonData.RelationshipType = value;
                this.OnPropertyChanged("RelationshipType");
            }
        }

        /// <summary>
        /// 誕生日
        /// </summary>
        public DateTime Birthday
        {
            get { return PersonData.Birthday; }
            set
            {
                PersonData.Birthday = value;
                this.OnPropertyChanged("Birthday");
            }
        }

        /// <summary>
        /// 人物状態
        /// </summary>
        public int PersonState
        {
            get { return PersonData.PersonState; }
            set
            {
                PersonData.PersonState = value;
                this.OnPropertyChanged("PersonState");
            }
        }

        /// <summary>
        /// 人物ごとの顔画像数
        /// </summary>
        public int PersonFaceCount
        {
            // Counts the model's face list directly; bindings learn of a change only when
            // PersonData reports FaceList or FaceDataList, since FaceListCollectionChanged does
            // not raise this name.
            get { return PersonData.FaceList.Count; }
        }

        /// <summary>
        /// サムネイル表示に使用する顔画像
        /// </summary>
        private FaceDataViewModel primaryFaceDataViewModel;
        public FaceDataViewModel PrimaryFaceDataViewModel
        {
            get
            {
                return primaryFaceDataViewModel;
            }
            set
            {
                // Only a different instance triggers work, so the handler is never attached twice
                // to the same view model.
                if (primaryFaceDataViewModel != value)
                {
                    // 登録解除
                    if (primaryFaceDataViewModel != null)
                    {
                        // The outgoing view model is detached before the field is replaced,
                        // otherwise it would keep a reference to this instance and keep calling
                        // its handler.
                        primaryFaceDataViewModel.PropertyChanged -= PrimaryFaceDataViewModelChanged;
                    }

                    primaryFaceDataViewModel = value;

                    // 登録
                    if (primaryFaceDataViewModel != null)
                    {
                        primaryFaceDataViewModel.PropertyChanged += PrimaryFaceDataViewModelChanged;
                    }

                    this.OnPropertyChanged("PrimaryFaceDataViewModel");
                }
            }
        }

        /// <summary>
        /// サムネイルがフォーカスされているかを示す値
        /// </summary>
        public bool IsThumbnailFocused { get; set; }
        /// <summary>
        /// サムネイル表示モードを取得・設定します。
        /// </summary>
        private ThumbnailViewMode _ThumbnailViewMode;
        public ThumbnailViewMode ThumbnailViewMode
        {
            get { return _ThumbnailViewMode; }
            set
            {
                // Assigning the current mode again returns before any item is touched.
                if (_ThumbnailViewMode.Equals(value))
                {
                    return;
                }
                
                _ThumbnailViewMode = value;

                // 表示該当FaceViewModelにも反映
                foreach (FaceDataViewModel faceViewModel in this.ThumbnailViewItemViewModels)
                {
                    // The foreach casts every item in the thumbnail collection to
                    // FaceDataViewModel, so the collection must hold only that type;
                    // AddFaceDataViewModel does not copy the mode, so it reaches only the items
                    // present at the time of the assignment.
                    faceViewModel.ThumbnailViewMode = _ThumbnailViewMode;
                }
            }
        }

        /// <summary>
        /// 選択状態か
        /// </summary>
        public override bool IsSelected
        {
            // The person's selection is stored on the primary face view model, so
            // PrimaryFaceDataViewModel must already be set before this is read or written.
            get { return PrimaryFaceDataViewModel.IsSelected; }
            set { PrimaryFaceDataViewModel.IsSelected = value; }
        }
        /// <summary>
        /// how to display personlist like registered or unregisterd
        /// </summary>
        private PersonViewType _TargetViewType;
        public PersonViewType TargetViewType
        {
            // Set once in the constructor; apart from this getter it only decides which margins
            // the constructor applies.
            get { return _TargetViewType; }
        }

        /// <summary>
        /// Copied into each face view model when that view model is created, so a command assigned
        /// later does not reach existing thumbnails.
        /// </summary>
        public ICommand ChangeTextEditableModeCommand { get; set; }

        #endregion

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="personData">人物データ一式を保持するオブジェクト</param>
        public PersonDataViewModel(PersonData personData)
            : this(personData, PersonViewType.None)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="personData">人物データ一式を保持するオブジェクト</param>
        public PersonDataViewModel(PersonData personData, PersonViewType ViewType)
            : this(personData, ViewType, null, null, null, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="personData">人物</param>
        /// <param name="renameEditCompleteCommand">人物名編集確定コマンド参照</param>
        /// <param name="updateCandidatePersonCommand">再登録モード変更コマンド参照</param>
        public PersonDataViewModel(PersonData personData, PersonViewType ViewType,
            ICommand renameEditCompleteCommand,ICommand selectAllThumbnailCommand, ICommand updateCandidatePersonCommand,ICommand changeTextEditableModeCommand)
        {
            // Checked first because every property getter and OnInitialize dereference PersonData.
            if (personData == null)
            {
                throw new System.ArgumentNullException("personData");
            }
            this.HeaderHeight = DEFAULT_HEADER_HEIGHT;
            
            // The header text box starts at the default 115 by 20 pixel size.
            _TextBoxSize = new Size(DEFAULT_HEADER_WIDTH, DEFAULT_HEADER_HEIGHT);
            // Unregistered views get a 10 px gap under the list box and a panel offset of 20 px
            // left and 15 px top; registered views zero only the list box margin;
            // PersonViewType.None, used by the one-argument constructor, sets neither margin.
            if (ViewType.Equals(PersonViewType.UnregisteredPersonView))
            {
                this.ThumbnailListBoxMargin = new Thickness(UnregisteredPersonThumbnailListBoxMarginLeft, UnregisteredPersonThumbnailListBoxMarginTop, UnregisteredPersonThumbnailListBoxMarginRight, UnregisteredPersonThumbnailListBoxMarginBottom);
                this.ThumbnailPanelMargin = new Thickness(UnregisteredPersonThumbnailPanelMarginLeft, UnregisteredPersonThumbnailPanelMarginTop, UnregisteredPersonThumbnailPanelMarginRight, UnregisteredPersonThumbnailPanelMarginBottom);
            }
            else if (ViewType.Equals(PersonViewType.RegisteredPersonView))
            {
                this.ThumbnailListBoxMargin = new Thickness(0.0, 0.0, 0.0, 0.0);
            }
            
            this.PersonData = personData;
            this.RenameEditCompleteCommand = renameEditCompleteCommand;
            this.SelectAllThumbnailCommand = selectAllThumbnailCommand;
            this.UpdateCandidatePersonCommand = updateCandidatePersonCommand;
            this.ChangeTextEditableModeCommand = changeTextEditableModeCommand;
            // This is the one command built here rather than passed in, and it receives this
            // instance.
            this.CheckCandidatePersonCommand = new CheckCandidatePersonCommand(this);
            // Created before Initialize and kept for the object's whole life, because the
            // selection methods add to it and OnUninitialize clears it.
            candidateItems = new Dictionary<SelectionVector, FaceDataViewModel>();
            _TargetViewType = ViewType;

            // Runs last so that PersonData, the commands and candidateItems are already in place;
            // OnInitialize reads PersonData and the commands while building face view models.
            this.Initialize();
        }

        #endregion

        #region サムネイル選択状態テーブル

        /// <summary>
        /// 人物ごとの顔画像に対する現在の選択判定済みアイテムを保持します。
        /// </summary>
        private IList<FaceDataViewModel> selectedItems = null;

        /// <summary>
        /// 人物ごとの顔画像に対する、次に選択判定するアイテムの候補を保持します。
        /// </summary>
        private Dictionary<SelectionVector, FaceDataViewModel> candidateItems = null;

        #endregion

        #region 機能(外部公開)

        /// <summary>
        /// 顔画像を指定の条件で並べ替え
        /// </summary>
        /// <param name="type">並べ替え条件(日付/名前/拡張子)</param>
        /// <param name="order">昇順/降順</param>
        public void SortImages(Selnevel.VeinApp.Common.Defines.SortType type, Selnevel.VeinApp.Common.Defines.SortOrder order)
        {
            // A snapshot is taken because the live collection is cleared and refilled at the end
            // of this method.
            List<ListBoxItemViewModel> orig = this.ThumbnailViewItemViewModels.ToList();
            List<FaceDataViewModel> list = new List<FaceDataViewModel>();
            // Each element is cast to FaceDataViewModel, and any focus is dropped so that no item
            // keeps focus through the reorder.
            foreach (FaceDataViewModel faceDataViewModel in orig)
            {
                if (faceDataViewModel.IsFocused)
                {
                    faceDataViewModel.IsFocused = false;
                }
                list.Add(faceDataViewModel);
            }

            // FileId昇順(PKとして並べた際、昇順になり、PKの若番E順にFileId付与されてる)でソートしたリストを生成
            // 以上の理由で、取り出し時の元を保持したい
            var actualList = (from i in list orderby i.FileData.FileObject.FileId select i).ToArray();

            // Sortアルゴリズムは Quick + Insertly
            // anyway sort may be not stable, so use A/B as left/right comparer
            Array.Sort(actualList, delegate(FaceDataViewModel item1, FaceDataViewModel item2)
            {
                FaceDataViewModel A = item1;
                FaceDataViewModel B = item2;
                int ret = 0;

                // A null first argument orders before a non-null one; two nulls, or a null second
                // argument, compare as equal.
                if (A == null)
                {
                    if (B == null)
                    {
                        ret = 0;
                    }
                    else
                    {
                        ret = -1;
                    }
                }
                else
                {
                    if (B == null)
                    {
                        ret = 0;
                    }
                    else if (type == Selnevel.VeinApp.Common.Defines.SortType.Date)
                    {
                        // Date order compares TakenDateTime and breaks ties with a
                        // case-insensitive file name comparison, so two photos taken at the same
                        // moment sort as "a.jpg" before "B.jpg".
                        ret = A.FileData.FileObject.TakenDateTime.CompareTo(B.FileData.FileObject.TakenDateTime);
                        if (ret == 0)
                        {
                            ret = string.Compare(A.FileData.FileObject.FileName, B.FileData.FileObject.FileName, StringComparison.OrdinalIgnoreCase);
                        }
                    }
                    else if (type == Selnevel.VeinApp.Common.Defines.SortType.Name)
                    {
                        // Name order has no tie-breaker, so items with equal names end up in
                        // whatever order Array.Sort leaves them; that sort is not stable, so the
                        // FileId pre-order is not guaranteed to survive.
                        ret = string.Compare(A.FileData.FileObject.FileName, B.FileData.FileObject.FileName, StringComparison.OrdinalIgnoreCase);
                    }
                    else if (type == Selnevel.VeinApp.Common.Defines.SortType.Extension)
                    {
                        // Extension order compares only the extension text, including its dot and
                        // ignoring case, so ".JPG" and ".jpg" tie and fall through to
                        // TakenDateTime and then the file name; in ascending order "x.bmp" comes
                        // before "a.png".
                        ret = string.Compare(Path.GetExtension(A.FileData.FileObject.FileName),
                                            Path.GetExtension(B.FileData.FileObject.FileName), StringComparison.OrdinalIgnoreCase);
                        if (ret == 0)
                        {
                            ret = A.FileData.FileObject.TakenDateTime.CompareTo(B.FileData.FileObject.TakenDateTime);
                            if (ret == 0)
                            {
                                ret = string.Compare(A.FileData.FileObject.FileName, B.FileData.FileObject.FileName, StringComparison.OrdinalIgnoreCase);
                            }
                        }
                    }
                }

                // 昇順はそのまま、降順は符号を反転
                ret = ret * ((order == Selnevel.VeinApp.Common.Defines.SortOrder.Ascending) ? 1 : -1);

                // For a SortType other than Date, Name or Extension every pair compares equal.
                // Descending order flips the sign before this return, so a comparison of 1 becomes
                // -1 and the whole order reverses.
                return ret;
            });

            // Collectionへの登録
            this.ThumbnailViewItemViewModels.Clear();
            // The collection was emptied just before this loop, so afterwards it holds exactly the
            // sorted items, each once.
            foreach (var item in actualList)
            {
                // Every re-added item's thumbnail is set to Collapsed on the way back in.
                item.ThumbnailVisibility = System.Windows.Visibility.Collapsed;
                this.ThumbnailViewItemViewModels.Add(item);
            }
        }

        /// <summary>
        /// 人物領域プライマリ画像変更
        /// </summary>
        /// <param name="newPrimaryFaceData">new face data object</param>
        public void ChangePrimaryFaceData(FaceData newPrimaryFaceData)
        {
            // The model is updated, then the existing primary view model is refreshed in place
            // rather than replaced, so its PropertyChanged subscription and the instance behind
            // IsSelected stay the same.
            this.PersonData.PrimaryFaceData = newPrimaryFaceData;
            this.PrimaryFaceDataViewModel.UpdateThumbnailItemDataModel(newPrimaryFaceData);
        }

        #endregion

        #region 初期化

        /// <summary>
        /// 終了処理
        /// </summary>
        protected override void OnUninitialize()
        {
            // Commands are dropped first; face view models keep the references copied into them at
            // creation.
            this.RenameEditCompleteCommand = null;
            this.SelectAllThumbnailCommand = null;
            this.UpdateCandidatePersonCommand = null;
            this.CheckCandidatePersonCommand = null;
            this.ChangeTextEditableModeCommand = null;

            if (this.PersonData != null)
            {
                // Handlers come off before PersonData.Uninitialize so that no change raised during
                // the model's teardown reaches this instance.
                this.PersonData.PropertyChanged -= this.PersonDataChanged;

                this.PersonData.FaceList.CollectionChanged -= this.FaceListCollectionChanged;

                this.PersonData.Uninitialize();
                this.PersonData = null;
            }

            if (primaryFaceDataViewModel != null)
            {
                // Removing a newly built delegate works because delegate equality compares target
                // and method, so it matches the one added in OnInitialize.
                primaryFaceDataViewModel.PropertyChanged -= new PropertyChangedEventHandler(PrimaryFaceDataViewModelChanged);
                primaryFaceDataViewModel.Uninitialize();
                primaryFaceDataViewModel = null;
            }

            if (this.ThumbnailViewItemViewModels != null)
            {
                // Base teardown runs only while the thumbnail collection still exists, and the
                // collection is nulled afterwards, so members that enumerate it must not be used
                // after this point.
                base.OnUninitialize();

                this.ThumbnailViewItemViewModels = null;
            }

            // candidateItems is nulled here, so the selection methods cannot run after teardown.
            this.candidateItems.Clear();
            this.candidateItems = null;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void OnInitialize()
        {
            // Base initialization runs first; the loop at the end adds to
            // ThumbnailViewItemViewModels, so that collection has to exist by then.
            base.OnInitialize();

            this.PersonData.PropertyChanged += this.PersonDataChanged;

            // The primary face must be non-null here, since its FileData is read on the next line.
            FaceData face = this.PersonData.PrimaryFaceData;
            // Written to the field rather than the property, so no PrimaryFaceDataViewModel
            // notification is raised and the handler is attached by hand below. The primary view
            // model receives only the text-edit mode command, not the rename or candidate
            // commands.
            this.primaryFaceDataViewModel = new FaceDataViewModel(this, face, face.FileData);

            this.primaryFaceDataViewModel.ChangeTextEditableModeCommand = this.ChangeTextEditableModeCommand;
            this.primaryFaceDataViewModel.PropertyChanged += new PropertyChangedEventHandler(PrimaryFaceDataViewModelChanged);

            // Subscribing before the loop means that faces added to the list from now on get a
            // view model through FaceListCollectionChanged, while the loop covers the faces
            // already present.
            this.PersonData.FaceList.CollectionChanged += this.FaceListCollectionChanged;

            foreach (var face_ in this.PersonData.FaceList)
            {
                AddFaceDataViewModel(face_);
            }
        }

        /// <summary>
        /// 画像データに対する表示色設定とコマンドを設定し、リストに追加します
        /// </summary>
        /// <param name="face">追加する画像データ</param>
        private void AddFaceDataViewModel(FaceData face)
        {
            // Each face view model gets the same three commands this instance holds; these are
            // null when one of the shorter constructors was used.
            FaceDataViewModel faceViewModel = new FaceDataViewModel(this, face, face.FileData);
            faceViewModel.RenameEditCompleteCommand = this.RenameEditCompleteCommand;
            faceViewModel.UpdateCandidatePersonCommand = this.UpdateCandidatePersonCommand;
            faceViewModel.ChangeTextEditableModeCommand = this.ChangeTextEditableModeCommand;
            this.ThumbnailViewItemViewModels.Add(faceViewModel);

            // The list box height depends on how many thumbnails there are, so it is announced
            // again after every add.
            this.OnPropertyChanged("ListBoxHeight");
        } 
        
        /// <summary>
        /// 指定の画像データを、表示モデルから削除します
        /// </summary>
        /// <param name="face">削除する画像データ</param>
        private void RemoveFaceDataViewModel(FaceData face)
        {
            // Matching is by FaceId, so a different FaceData object with the same id also removes
            // the thumbnail; only the first match is removed.
            foreach (FaceDataViewModel faceViewModel in this.ThumbnailViewItemViewModels)
            {
                if (face.FaceObject.FaceId == faceViewModel.FaceData.FaceObject.FaceId)
                {
                    this.ThumbnailViewItemViewModels.Remove(faceViewModel);
                    // Stopping right after Remove also avoids enumerating the collection after it
                    // has been modified.
                    break;
                }
            }

            // Raised even when no thumbnail matched.
            this.OnPropertyChanged("ListBoxHeight");
        }

        #endregion

        #region イベントハンドラ

        #region EventHandler-CommandBinding

        /// <summary>
        /// サムネイル選択変更時に実行するコマンド
        /// </summary>
        private ICommand thumbnailSelectionChangedCommand;

        /// <summary>
        /// サムネイル選択変更時に実行するコマンドを定義したプロパティ
        /// </summary>
        public ICommand ThumbnailSelectionChangedCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding receives the same
                // command instance.
                if (thumbnailSelectionChangedCommand == null)
                {
                    thumbnailSelectionChangedCommand =
                        new DelegateCommand<object>(ExecuteThumbnailSelectionChangedCommand);
                }
                return thumbnailSelectionChangedCommand;
            }
        }

        /// <summary>
        /// サムネイル選択変更時に実行するコマンドの実処理
        /// </summary>
        /// <param name="args">引数</param>
        private void ExecuteThumbnailSelectionChangedCommand(object args)
        {
            // Convert.ToBoolean gives false for null and passes a boxed bool through; a string
            // must read True or False, ignoring case, or a FormatException results.
            this.IsThumbnailFocused = Convert.ToBoolean(args);
        }

        #endregion

        #region EventHandler-PropertyChanged

        /// <summary>
        /// 人物データのプロパティ値変更時のイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        private void PersonDataChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Model property names are mapped to the names views bind to: Name becomes
                // PersonName, and both FaceDataList and FaceList become PersonFaceCount. Any other
                // name is ignored.
                switch (e.PropertyName)
                {
                    case "Name":
                        this.OnPropertyChanged("PersonName");
                        break;

                    case "RelationshipType":
                        this.OnPropertyChanged("RelationshipType");
                        break;

                    case "Birthday":
                        this.OnPropertyChanged("Birthday");
                        break;

                    case "PersonState":
                        this.OnPropertyChanged("PersonState");
                        break;

                    case "FaceDataList":
                        {
                            this.OnPropertyChanged("PersonFaceCount");
                        }
                        break;

                    case "FaceList":
                        {
                            this.OnPropertyChanged("PersonFaceCount");
                        }
                        break;

                    case "PrimaryFaceData":
                        {
                            // The new primary is read from the sender; when it is null, the
                            // existing primary view model is updated with null face and file data
                            // instead of being replaced.
                            PersonData personData = sender as PersonData;
                            if (personData != null)
                            {
                                FaceData faceData = null;
                                FileData fileData = null;
                                if (personData.PrimaryFaceData != null)
                                {
                                    faceData = personData.PrimaryFaceData;
                                    fileData = personData.PrimaryFaceData.FileData;
                                }
                                this.PrimaryFaceDataViewModel.UpdateViewModel(faceData, fileData);
                                // The instance is unchanged, so this notification is what makes
                                // bindings read the updated content again.
                                this.OnPropertyChanged("PrimaryFaceDataViewModel");
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (VAException)
            {
                // Application exceptions pass through as they are; out-of-memory and any other
                // exception are wrapped in the application's own types, with the original kept as
                // the inner exception.
                throw;
            }
            catch (OutOfMemoryException oom)
            {
                throw new VAOutOfMemoryException(oom.Message, oom);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// プライマリ変更時イベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        private void PrimaryFaceDataViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                FaceDataViewModel faceDataViewModel = sender as FaceDataViewModel;
                if (faceDataViewModel == null)
                {
                    return;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oom)
            {
                throw new VAOutOfMemoryException(oom.Message, oom);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 画像データリストの要素が変わった際のイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="args">引数</param>
        private void FaceListCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            try
            {
                // Only Add and Remove are mirrored into the thumbnail list, one item at a time, so
                // a multi-item event adds or removes several view models.
                if (args.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (object newItem in args.NewItems)
                    {
                        FaceData face = newItem as FaceData;
                        // Entries that are not FaceData are skipped.
                        if (face != null)
                        {
                            this.AddFaceDataViewModel(face);
                        }
                    }
                }
                else if (args.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (object oldItem in args.OldItems)
                    {
                        FaceData face = oldItem as FaceData;
                        if (face != null)
                        {
                            // Each removed face is matched to its thumbnail by FaceId in
                            // RemoveFaceDataViewModel.
                            RemoveFaceDataViewModel(face);
                        }
                    }

                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException oom)
            {
                throw new VAOutOfMemoryException(oom.Message, oom);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        #endregion

        #region 選択肢の状態同期

        /// <summary>
        /// 現在のマウス入力の始点～終点から、選択状態を更新した時の
        /// 最後に選択した顔画像データを取得します
        /// </summary>
        /// <param name="startPosition">始点</param>
        /// <param name="endPosition">終点</param>
        /// <param name="childBoundsTable">サムネイル初期表示位置情報テーブル</param>
        /// <returns>最後の選択アイテム</returns>
        internal FaceDataViewModel UpdateSelection(Point startPosition, Point endPosition, Dictionary<ListBoxItemViewModel, ListViewItemRect> childBoundsTable)
        {
            // Candidates are cleared first so that the corners reflect only the current drag;
            // UpdateSelectedItems then fills them again and GetLastSelectionItem reads the
            // top-left one.
            this.ClearCandidateItems();
            this.UpdateSelectedItems(startPosition, endPosition, childBoundsTable);

            return this.GetLastSelectionItem();
        }

        /// <summary>
        /// 現在の選択済みアイテムのリストを取得します
        /// </summary>
        /// <returns>選択済みアイテムリスト</returns>
        internal IList<FaceDataViewModel> GetSelectedItems()
        {
            // Returns the stored list itself, which is null until the first selection update.
            return this.selectedItems;
        }

        /// <summary>
        /// 現在のマウス入力の始点～終点より、選択状態を更新します
        /// </summary>
        /// <param name="startPosition">始点</param>
        /// <param name="endPosition">終点</param>
        /// <param name="childBoundsTable">サムネイル初期表示位置情報テーブル</param>
        internal void UpdateSelectedItems(Point startPosition, Point endPosition, Dictionary<ListBoxItemViewModel, ListViewItemRect> childBoundsTable)
        {
            IList<FaceDataViewModel> result = new List<FaceDataViewModel>();

            // A Rect built from two points spans them whichever way the mouse moved, so dragging
            // up-left covers the same area as dragging down-right.
            Rect rect = new Rect(startPosition, endPosition);

            // Every key is cast to FaceDataViewModel, and only thumbnails whose owning person has
            // this PersonId are touched; thumbnails of other persons keep their state.
            foreach (FaceDataViewModel child in childBoundsTable.Keys)
            {
                if (child.PersonDataViewModel.PersonId == this.PersonId)
                {
                    ListViewItemRect listboxItemRect = childBoundsTable[child];

                    // A thumbnail is selected when its stored bounds overlap the drag area at all,
                    // not only when fully enclosed; a click with no drag gives a zero-size
                    // rectangle that still selects the item under it.
                    if (listboxItemRect.ItemBounds.IntersectsWith(rect))
                    {
                        child.IsSelected = true;
                        result.Add(child);

                        // Candidates are updated in the order the table enumerates its keys, so
                        // that order decides which items end up in each corner.
                        this.UpdateCandidateItems(child, childBoundsTable);
                    }
                    else
                    {
                        child.IsSelected = false;
                    }
                }
            }

            // The whole list is replaced, so items from a previous drag do not remain in it.
            this.selectedItems = result;
        }

        /// <summary>
        /// 次に選択するアイテム候補リストをクリアします
        /// </summary>
        internal void ClearCandidateItems()
        {
            this.candidateItems.Clear();
        }

        /// <summary>
        /// 次に選択するアイテム候補リストを更新します
        /// 
        /// 候補登録は、
        /// ・縦・横の順で、先に見つかったもの
        /// ・同じ行の中であればLeftが優先、左に見つからなければ下の行という順で候補取得
        /// </summary>
        /// <param name="targetItem">対象アイテム</param>
        /// <param name="childBoundsTable">サムネイル初期表示位置情報テーブル</param>
        internal void UpdateCandidateItems(FaceDataViewModel targetItem, Dictionary<ListBoxItemViewModel, ListViewItemRect> childBoundsTable)
        {
            // On the first selected item of a pass, all four corners are seeded with that item;
            // later items only move the corners through the checks below.
            if (this.candidateItems.ContainsKey(SelectionVector.ToLeftTop) == false)
            {
                this.candidateItems.Add(SelectionVector.ToLeftTop, targetItem);
            }

            if (this.candidateItems.ContainsKey(SelectionVector.ToRightTop) == false)
            {
                this.candidateItems.Add(SelectionVector.ToRightTop, targetItem);
            }

            if (this.candidateItems.ContainsKey(SelectionVector.ToLeftBottom) == false)
            {
                this.candidateItems.Add(SelectionVector.ToLeftBottom, targetItem);
            }

            if (this.candidateItems.ContainsKey(SelectionVector.ToRightBottom) == false)
            {
                this.candidateItems.Add(SelectionVector.ToRightBottom, targetItem);
            }

            ListViewItemRect listboxItemRect;
            Rect targetRect;

            // targetItem and every current candidate must be keys in childBoundsTable, or the
            // indexer throws KeyNotFoundException.
            listboxItemRect = childBoundsTable[targetItem];
            targetRect = listboxItemRect.ItemBounds;

            // Positions are rounded to whole pixels with Convert.ToInt32, which rounds halves to
            // even, so items at Y 10.4 and 9.6 both become 10 and count as the same row.
            int targetX = Convert.ToInt32(targetRect.X);
            int targetY = Convert.ToInt32(targetRect.Y);

#region 右上領域チェック
            FaceDataViewModel rightTop = this.candidateItems[SelectionVector.ToRightTop];
            listboxItemRect = childBoundsTable[rightTop];
            Rect rightTopRect = listboxItemRect.ItemBounds;

            int rightTopX = Convert.ToInt32(rightTopRect.X);
            int rightTopY = Convert.ToInt32(rightTopRect.Y);

            // Right-top moves to the target only when the target is in the same row and further
            // right, so it ends at the rightmost selected item in the row where it was seeded.
            if (rightTopY == targetY && rightTopX < targetX)
            {
                this.candidateItems[SelectionVector.ToRightTop] = targetItem;
            }
#endregion
            
#region 左下領域チェック
            FaceDataViewModel leftBottom = this.candidateItems[SelectionVector.ToLeftBottom];
            listboxItemRect = childBoundsTable[leftBottom];
            Rect leftBottomRect = listboxItemRect.ItemBounds;

            int leftBottomX = Convert.ToInt32(leftBottomRect.X);
            int leftBottomY = Convert.ToInt32(leftBottomRect.Y);

            // A target in a lower row takes over both bottom corners, restarting the bottom-right
            // search in that row, so left-bottom ends as the first item met in the lowest row.
            if (leftBottomY < targetY)
            {
                this.candidateItems[SelectionVector.ToLeftBottom] = targetItem;
                this.candidateItems[SelectionVector.ToRightBottom] = targetItem;
            }
#endregion

#region 右下領域チェック
            // For four thumbnails at (0,0), (100,0), (0,100) and (100,100) visited in that order,
            // the corners end as left-top (0,0), right-top (100,0), left-bottom (0,100) and
            // right-bottom (100,100).
            FaceDataViewModel rightBottom = this.candidateItems[SelectionVector.ToRightBottom];
            listboxItemRect = childBoundsTable[rightBottom];
            Rect rightBottomRect = listboxItemRect.ItemBounds;

            int rightBottomX = Convert.ToInt32(rightBottomRect.X);
            int rightBottomY = Convert.ToInt32(rightBottomRect.Y);

            // Bottom-right advances along its row like right-top, ending at the rightmost selected
            // item of the lowest row.
            if (rightBottomY == targetY && rightBottomX < targetX)
            {
                this.candidateItems[SelectionVector.ToRightBottom] = targetItem;
            }
#endregion
        }

        /// <summary>
        /// 現在の選択状態から、最後に操作が行われた画像を取得します
        /// 
        /// candidateItems.hashを参照し、原点から到達する順は、
        /// 横・縦の順で、先に見つかったもの
        /// 同じ行の中であればLeftが優先、左に見つからなければ下の行という順で候補取得
        /// </summary>
        /// <returns>最後に操作が行われた画像。何も操作無かったらnull</returns>
        internal FaceDataViewModel GetLastSelectionItem()
        {
            // No candidates, or an empty selection, means nothing was picked, so null is returned.
            if (candidateItems.Count == 0 || selectedItems.Count == 0)
            {
                return null;
            }

            // Left-top is never moved after seeding, so this is the first intersecting thumbnail
            // met during the last rectangle pass.
            return candidateItems[SelectionVector.ToLeftTop];
        }

        /// <summary>
        /// 選択済みアイテム一覧を設定し、各顔画像の選択状態を更新します。
        /// </summary>
        /// <param name="selectedItems">サムネイル領域において、ユーザーが顔画像を選択したアイテム一覧</param>
        internal void UpdateSelectedItems(IList<FaceDataViewModel> selectedItems)
        {
            // 画像アイテムの選択状態を更新する
            this.selectedItems = selectedItems;
            // ToList takes a snapshot before item state changes. Membership in the given list
            // decides IsSelected, so items missing from it are deselected, and candidateItems
            // keeps what the last rectangle pass built.
            foreach (FaceDataViewModel item in this.ThumbnailViewItemViewModels.ToList())
            {
                item.IsSelected = this.selectedItems.Contains(item);
            }
        }

        /// <summary>
        /// 現在表示しているサムネイル画像群のうち、
        /// 選択状態になっているものを表示順序で枚挙して返す
        /// </summary>
        /// <returns>選択状態のアイテム</returns>
        internal IEnumerable<FaceDataViewModel> EnumSelectedFaceDataViewModelOrderByDisplay()
        {
            // Runs lazily: IsSelected is checked as the caller enumerates, in the collection's
            // current order, which after SortImages is the sorted order.
            foreach (FaceDataViewModel faceViewModel in this.ThumbnailViewItemViewModels)
            {
                if (faceViewModel.IsSelected)
                {
                    yield return faceViewModel;
                }
            }
        }
        #endregion

        #endregion
    }
}
