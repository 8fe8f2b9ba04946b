using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Documents;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Interface;
using Selnevel.VeinApp.CommonCustomControl.View;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonDetailView.ViewModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson;
using Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using CASPERUtility;
using Selnevel.VeinApp.CommonCustomControl.CommonImage;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Application = System.Windows.Application;

namespace Selnevel.VeinApp.FuncUnit.Person.Main
{
    /// <summary>
    /// 人物データ表示機能コントローラクラスです。
    /// </summary>
    public class PersonController
    {

        /// <summary>
        /// 移動させるFaceDataの場所を指定するのに使われるキーです。
        /// こちらのキーは移動先のPersonIdを指定するのに利用されます。
        /// </summary>
        private const string MoveFaceDatasPersonIdKey = "personId";
        /// <summary>
        /// 移動させるPersonDataの場所を指定するのに使われるキーです。
        /// こちらのキーは移動させたいPersonIdのリストの指定に利用されます。
        /// </summary>
        private const string MovePersonDatasPersonIdListKey = "personIdList";
        /// <summary>
        /// 移動させるFaceDataの場所を指定するのに使われるキーです。
        /// こちらのキーは移動させたいFaceIdのリストの指定に利用されます。
        /// </summary>
        private const string MoveFaceDatasFaceIdListKey = "faceIdList";
        /// <summary>
        /// PersonDataを統合する先のPersonDataの場所を指定するのに使われるキーです。
        /// </summary>
        private const string IntegratePersonDatasTargetPersonIdKey = "targetPersonId";
        /// <summary>
        /// PersonDataを統合するPersonの場所を指定するのに使われるキーです。
        /// </summary>
        private const string IntegratePersonDatasPersonIdListKey = "personIdList";

        /// <summary>
        /// あなたは誰？表示用のViewModel
        /// </summary>
        internal PersonAddOnMainViewViewModel PersonAddOnMainViewViewModel { get; private set; }

        /// <summary>
        /// オーナーウィンドウを取得または設定します。
        /// </summary>
        public Window OwnerWindow { get; private set; }

        /// <summary>
        /// ファイルメニュータブビューモデルを取得または設定します。
        /// </summary>
        public PersonFileMenuViewModel PersonFileMenuViewModel { get; private set; }

        /// <summary>
        /// 人物データ表示機能の下側のエリア
        /// のビューモデルを取得または設定します。
        /// </summary>
        private PersonControlViewController personControlViewController;

        /// <summary>
        /// 人物データ表示機能の下側のエリア
        /// のビューコントローラーです。
        /// </summary>
        public PersonControlViewController PersonControlViewController
        {
            get { return this.personControlViewController; }
            // Assigning this property hands ownership to the class: the previous controller is
            // uninitialized before being replaced, and the new one is initialized here. Callers
            // therefore pass a freshly constructed controller and must not call Initialize
            // themselves. Assigning null only uninitializes the old one.
            private set
            {
                // 以前の登録を解除します。
                if (this.personControlViewController != null)
                {
                    this.personControlViewController.Uninitialize();
                }
                this.personControlViewController = value;
                // 新しい値を登録します。
                if (this.personControlViewController != null)
                {
                    this.personControlViewController.Initialize();
                }
            }
        }

        /// <summary>
        /// 人物データ表示機能の下側のエリアを
        /// 取得または設定します。
        /// </summary>
        private System.Windows.Controls.UserControl _BottomView;
        /// <summary>
        /// Created once by CreateView and reused across view switches. Each Create*View call only
        /// swaps its DataContext, ClearWorkShopView detaches that DataContext, and Uninitialize
        /// drops the control itself.
        /// </summary>
        public System.Windows.Controls.UserControl BottomView
        {
            get { return this._BottomView; }
            private set { this._BottomView = value; }
        }

        /// <summary>
        /// 画面の表示モードで種類で取得
        /// </summary>
        internal PersonViewType ViewType
        {
            get
            {
                // With no view created, the type reads as None, so the type checks in
                // UpdateViewBySensingUpdate and UpdateViewByFileRemoved match no special case.
                if (CurrentViewController == null)
                {
                    return PersonViewType.None;
                }
                return CurrentViewController.ViewType;
            }
        }

        /// <summary>
        /// ソート可能かどうか
        /// </summary>
        internal bool IsSortable
        {
            get
            {
                // Without a view, sorting is reported as unavailable rather than throwing.
                if (CurrentViewController == null)
                {
                    return false;
                }
                return CurrentViewController.IsSortable;
            }
        }

        /// <summary>
        /// ソートの分類を取得
        /// </summary>
        internal SortType PersonSortClassification
        {
            get
            {
                // Date is the classification reported when no view exists; otherwise the value
                // comes from the current view controller.
                if (CurrentViewController == null)
                {
                    return SortType.Date;
                }
                return CurrentViewController.PersonSortType;
            }
        }

        /// <summary>
        /// ソート順を取得
        /// </summary>
        internal SortOrder PersonSortOrder
        {
            get
            {
                // Ascending is the order reported when no view exists; otherwise the value comes
                // from the current view controller.
                if (CurrentViewController == null)
                {
                    return SortOrder.Ascending;
                }
                return CurrentViewController.PersonSortOrder;
            }
        }

        /// <summary>
        /// 現在の画面を取得または設定します。
        /// </summary>
        private PersonViewControllerBase CurrentViewController { get; set; }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public PersonController()
        {
        }

        /// <summary>
        /// ビューを生成します。
        /// </summary>
        /// <param name="owner">親コントロール</param>
        /// <param name="type">ビュー種別を示す文字列</param>
        /// <param name="id"> モデルの種別を示す文字列</param>
        /// <returns>処理結果コード</returns>
        public uint CreateView(Window owner, string type, string id)
        {
            // The owner is stored first because every Create*View method passes it to the view
            // controller's CreateView, and the warning boxes elsewhere use it as their parent.
            this.OwnerWindow = owner;

            // The file menu view model is created and initialized only on the first call and then
            // survives later view switches until Uninitialize releases it.
            if (this.PersonFileMenuViewModel == null)
            {
                this.PersonFileMenuViewModel = new PersonFileMenuViewModel();
                PersonFileMenuViewModel.Initialize();
            }

            if (this.BottomView == null)
            {
                this.BottomView = new PersonControlView();
            }

            // The type string chooses the screen. The registered type with a null id builds the
            // group view, the same type with an id builds a single-person view, and the
            // unregistered and exclusion types build their own views. Any other string returns an
            // error code and leaves the previous controller in place.
            if (CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson.Equals(type))
            {
                if (id == null)
                {
                    this.CreateRegisteredPersonGroupView();
                }
                else
                {
                    // The add-on view model is dropped only on the single-person path, so a new
                    // one is created further down. The other paths keep the existing instance and
                    // only retarget it.
                    PersonAddOnMainViewViewModel = null;
                    // int.Parse uses the current culture and throws FormatException for a
                    // non-numeric id and OverflowException beyond the Int32 range; for example
                    // "42" shows person 42.
                    this.CreateRegisteredPersonView(int.Parse(id));
                }
            }
            else if (CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson.Equals(type))
            {
                this.CreateUnregisteredPersonView();
            }
            else if (CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson.Equals(type))
            {
                this.CreateExclusionPersonView();
            }
            else
            {
                // An unrecognised type returns before the add-on view model is touched, so its
                // OwnerViewController still points at whatever controller was current before.
                return VAResultCode.Error(VAResultCode.Module.FuncUnit,
                    VAResultCode.Result.Undefined);
            }

            if (this.BottomView == null)
            {
                return VAResultCode.Error(VAResultCode.Module.FuncUnit,
                    VAResultCode.Result.Undefined);
            }

            // The add-on view model is created on demand. OwnerViewController is reassigned on
            // every successful call so that it follows the controller just built.
            if (PersonAddOnMainViewViewModel == null)
            {
                PersonAddOnMainViewViewModel = new PersonAddOnMainViewViewModel();
            }
            PersonAddOnMainViewViewModel.OwnerViewController = CurrentViewController;

            return VAResultCode.Success(VAResultCode.Module.FuncUnit,
                VAResultCode.Result.NormalEnd);
        }

        /// <summary>
        /// ビューを破棄します。
        /// </summary>
        /// <param name="type">除外マスターは、破棄します。</param>
        internal void DestroyView(string type)
        {
            // Only the exclusion view is torn down here; the other types leave their controller
            // for ClearWorkShopView or Uninitialize. DestroyView runs before Uninitialize, and the
            // field is then cleared so that later calls fall into the null guards.
            if (CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson.Equals(type))
            {
                if (CurrentViewController != null)
                {
                    CurrentViewController.DestroyView();
                    CurrentViewController.Uninitialize();
                    CurrentViewController = null;
                }
            }
        }

        /// <summary>
        /// 詳細ビューを生成します。
        /// </summary>
        /// <returns>AddOnプロパティ</returns>
        public Dictionary<AddOnViewType, object> CreateDetailView()
        {
            // There is no null check, so this is only valid after CreateView has set a view
            // controller; with none, it throws NullReferenceException.
            return this.CurrentViewController.CreateDetailView();
        }

        /// <summary>
        /// 詳細ビューを破棄します。
        /// </summary>
        public void DestroyDetailView()
        {
            // Same precondition as CreateDetailView: a view controller must exist.
            this.CurrentViewController.DestroyDetailView();
        }

        /// <summary>
        /// サムネイルグループビューモデルに詳細ビューの候補者座標を登録します。
        /// </summary>
        public void SetCandidatePersonList()
        {
            // Recurring guard: with no view controller, the user sees the internal-error warning
            // with a Hand icon and the call does nothing further. Many command methods below share
            // this pattern.
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            this.CurrentViewController.SetCandidatePersonList();
        }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        internal void Initialize()
        {
        }

        /// <summary>
        /// 終了処理を行います。
        /// </summary>
        internal void Uninitialize()
        {
            // ビューを排除します。
            this.ClearWorkShopView();

            // ClearWorkShopView runs first, so the view controllers release their state before the
            // file menu and add-on view models they may refer to are uninitialized and dropped.
            if (this.PersonFileMenuViewModel != null)
            {
                this.PersonFileMenuViewModel.Uninitialize();
                this.PersonFileMenuViewModel = null;
            }

            if (this.PersonAddOnMainViewViewModel != null)
            {
                this.PersonAddOnMainViewViewModel.Uninitialize();
                this.PersonAddOnMainViewViewModel = null;
            }

            if (this.BottomView != null)
            {
                this.BottomView = null;
            }
        }

        /// <summary>
        /// 表示をクリアします。
        /// </summary>
        internal void ClearWorkShopView()
        {
            // The shared thumbnail image manager is reset before the view controller is
            // uninitialized and cleared, so thumbnails cached for the old screen are not reused by
            // the next one.
            VAThumbnailImageManager.Instance.reset();

            if (this.CurrentViewController != null)
            {
                this.CurrentViewController.Uninitialize();
                this.CurrentViewController = null;
            }

            if (this.BottomView != null)
            {
                if (this.PersonControlViewController != null)
                {
                    this.PersonControlViewController.Uninitialize();
                }

                // Only the binding is detached. The bottom control object stays for reuse by the
                // next CreateView, and PersonControlViewController keeps its reference after being
                // uninitialized.
                this.BottomView.DataContext = null;
            }
        }

        /// <summary>
        /// 表示モードを変更します。
        /// </summary>
        /// <param name="mode"></param>
        internal void ChangeViewMode(ViewMode mode)
        {
            // There is no null check: a Create*View call must have assigned
            // PersonControlViewController first.
            this.PersonControlViewController.ThumbnailViewMode = mode;
        }

        /// <summary>
        /// 登録済み人物表示画面となり指定した人物を表示させます。
        /// </summary>
        /// <param name="personId">人物ID</param>
        internal bool ChangeRegisteredPersonView(int personId)
        {
           // 変更先のビューで使用するId
           string strViewId = personId.ToString(CultureInfo.InvariantCulture);


            // The person id was formatted with InvariantCulture, so the tree path built below
            // always uses plain ASCII digits whatever the user's locale.
            RequestParam param;
            param = new RequestParam();
            param.TargetName = "TreeViewUnit";
            param.ActionName = "GetTreeRootItems";
            // RequestProcess fills OutParam with the tree's root items. A failing result code, or
            // an OutParam that is not a list of ITreeItemInfo, makes the method return false
            // without touching the tree.
            uint rtn = PersonAddOnMain.IBaseUnitController.RequestProcess(param);
            if (!VAResultCode.IsSuccess(rtn))
            {
                return false;
            }

            List<ITreeItemInfo> result = param.OutParam as List<ITreeItemInfo>;

            if (result == null)
            {
                return false;
            }

            // ツリーノードを検索する。
            ITreeItemInfo rgpNode = null;
            // The child looked up under the "RegisteredPersonGroup" root has the path root id,
            // slash, person id; for person 42 that is "RegisteredPersonGroup/42". The loop does
            // not stop, so if several roots carried that id, the last one's lookup result is kept.
            foreach (var item in result)
            {
                if (item.ItemId == "RegisteredPersonGroup")
                {
                    rgpNode = item.GetTreeItemFromChildren(item.ItemId + "/" + strViewId);
                }
            }

            // A missing root or child returns false and leaves the current node unchanged.
            // Otherwise the switch happens by setting CurrentNode on the tree data model; this
            // method builds no view itself.
            if (rgpNode == null)
            {
                return false;
            }

            // ツリーノードを切り替える。
            PersonAddOnMain.ApplicationCurrentDataModel.VATreeViewDataModel.CurrentNode = rgpNode;
            return true;
        }
        
        /// <summary>
        /// 選択されているサムネイル数数を取得
        /// </summary>
        /// <returns></returns>
        internal int GetSelectedThumbnailCount()
        {
            // With no view, zero thumbnails are reported as selected, so selection-dependent
            // commands treat the screen as empty.
            if (this.CurrentViewController == null)
            {
                return 0;
            }
            return this.CurrentViewController.GetSelectedThumbnailCount();
        }

        /// <summary>
        /// サムネイル画像にフォーカスがあるかどうかを取得
        /// </summary>
        /// <returns></returns>
        internal bool HasFocusedThumbnail()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }
            return this.CurrentViewController.HasFocusedThumbnail();
        }

        /// <summary>
        /// 人物一覧表示から詳細表示に切り替えます。
        /// </summary>
        internal void ChangePersonView()
        {
            // Only the bottom control's view mode changes, to DetailView, through ChangeViewMode,
            // so a PersonControlViewController must exist.
            this.ChangeViewMode(ViewMode.DetailView);
        }

        /// <summary>
        /// 編集モードの切り替えを実行する。
        /// </summary>
        internal void ChangeEditMode()
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            this.CurrentViewController.ChangeEditMode();
        }

        /// <summary>
        /// 名前を変更します。
        /// </summary>
        /// <param name="personId">変更する名前の人物Id</param>
        /// <param name="personName">変更する名前</param>
        internal bool RenamePerson(int personId, string personName)
        {
            // Only persons in the named state are searched, and the first one with a matching ID
            // is renamed through SetPersonName. If none matches, nothing is written and the result
            // stays true.
            PersonData[] persons = GetNamedPersonDatas();
            bool isSuccess = true;
            foreach (PersonData person in persons)
            {
                if (person.ID == personId)
                {
                    isSuccess = SetPersonName(person, personName);
                    break;
                }
            }

            // Only the group view mirrors the new name in its own items, and it does so whatever
            // the database write returned. The information area is refreshed afterwards for every
            // view type.
            if (this.CurrentViewController is RegisteredPersonGroupViewController)
            {
                RegisteredPersonGroupViewController vc =
                    this.CurrentViewController as RegisteredPersonGroupViewController;
                vc.RenamePerson(personId, personName);
            }

            this.UpdateInformationView();
            return isSuccess;
        }

        /// <summary>
        /// メタ情報表示エリアの取得
        /// </summary>
        internal void UpdateInformationView()
        {
            if (this.CurrentViewController == null)
            {
                return;
            }

            this.CurrentViewController.UpdateInformationView();
        }

        /// <summary>
        /// 指定したサムネイル表示を削除する。
        /// </summary>
        internal void DeletePersons()
        {
            // Delete means something different per screen: the group view deletes persons, the
            // single-person view deletes its selected thumbnails, and the unregistered view runs
            // exclusion registration. The exclusion view, or no view at all, does nothing.
            if (this.CurrentViewController is RegisteredPersonGroupViewController)
            {
                RegisteredPersonGroupViewController vc =
                    this.CurrentViewController as RegisteredPersonGroupViewController;
                vc.DeletePersons();
            }
            else if (this.CurrentViewController is RegisteredPersonViewController)
            {
                RegisteredPersonViewController vc =
                    this.CurrentViewController as RegisteredPersonViewController;
                vc.DeleteThumbnailItems();
            }
            else if (this.CurrentViewController is UnregisteredPersonViewController)
            {
                // In the unregistered view, deleting is carried out as exclusion registration,
                // which shows the warning box if the controller is missing.
                this.ExecuteExclusionPerson();
            }
        }

        /// <summary>
        /// 指定したサムネイル表示を削除する。
        /// </summary>
        /// <param name="personId">削除する人物Id</param>
        internal bool DeletePersons(int personId)
        {
            // The result stays true when no named person has the ID; in that case nothing is
            // written to the database, but the view update below still runs.
            bool isSuccess = true;
            
            PersonData[] personDatas = GetNamedPersonDatas();
            PersonData targetPerson = null;
            foreach (PersonData person in personDatas)
            {
                if (person.ID == personId)
                {
                    targetPerson = person;
                    // The state is changed to 1 on the in-memory object before SetPersonName
                    // receives it. The name is cleared with an empty string, which SetPersonName
                    // does not count in the survey counters.
                    targetPerson.PersonState = 1;
                    isSuccess = SetPersonName(targetPerson, string.Empty);
                    break;
                }
            }

            // The group view removes the person by ID, while the unregistered view receives the
            // modified person object, which is null when no named person matched.
            if (this.CurrentViewController is RegisteredPersonGroupViewController)
            {
                RegisteredPersonGroupViewController vc =
                    this.CurrentViewController as RegisteredPersonGroupViewController;
                vc.DeletePersons(personId);
            }
            else if (this.CurrentViewController is UnregisteredPersonViewController)
            {
                UnregisteredPersonViewController vc =
                    this.CurrentViewController as UnregisteredPersonViewController;
                vc.RegisteredPerson(targetPerson);
            }

            this.UpdateInformationView();
            return isSuccess;
        }

        /// <summary>
        /// サムネイル画像オブジェクトを保有しているかを確認する。
        /// </summary>
        /// <returns>サムネイル画像オブジェクトを保有している場合：true
        /// したくない場合：false</returns>
        internal bool HasThumbnailItems()
        {
            // With no view, the screen is reported as having no thumbnails.
            if (this.CurrentViewController == null)
            {
                return false;
            }
            return this.CurrentViewController.HasThumbnailItems();
        }

        /// <summary>
        /// 全選択を実行します。
        /// </summary>
        internal void SelectAllThumbnailItems()
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            this.CurrentViewController.SelectAllThumbnailItems();
        }

        /// <summary>
        /// 印刷を実行する
        /// </summary>
        public void ExecutePrint()
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            this.CurrentViewController.ExecutePrint();
        }

        /// <summary>
        /// フォルダを開くを実行する。
        /// </summary>
        internal void ExecuteOpenFolder()
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            this.CurrentViewController.ExecuteOpenFolder();
        }

        /// <summary>
        /// 除外登録を実行する。
        /// </summary>
        internal void ExecuteExclusionPerson()
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            this.CurrentViewController.ExecuteExclusionPerson();
        }

        /// <summary>
        /// サムネイルの表示モードを変更します。
        /// </summary>
        /// <param name="mode">サムネイルの表示モード</param>
        internal void ChangeThumbnailMode(ThumbnailMode mode)
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }
            // The mode is stored in the shared data model before the view applies it, because
            // UpdateViewBySensingUpdate later reapplies whatever mode is stored there after
            // rebuilding the thumbnails.
            PersonAddOnMain.CurrentDataModel.CurrentThumbnailMode = mode;
            this.CurrentViewController.ChangeThumbnailMode(mode);
        }

        /// <summary>
        /// ソートを実行します。
        /// </summary>
        /// <param name="type">ソートタイプ</param>
        internal void ExecuteSort(SortType type)
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            // 今までのソート順を取得
            SortOrder beforOrder = PersonAddOnMain.CurrentDataModel.CurrentSortOrder;

            // Only the type changes. For example, with Descending stored, picking a new type sorts
            // by that type in Descending order; the stored order itself is left as is.
            PersonAddOnMain.CurrentDataModel.CurrentSortType = type;
            // ソートタイプは新しいものを使用し、ソートオーダは今までのソート順を使用する。
            this.CurrentViewController.ExecuteSort(type, beforOrder);
        }        

        /// <summary>
        /// ソートを実行します。
        /// </summary>
        /// <param name="order">ソートオーダー</param>
        internal void ExecuteSort(SortOrder order)
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            // 今までのソートを取得
            SortType beforeSortType = PersonAddOnMain.CurrentDataModel.CurrentSortType;

            // Mirror of the type overload: the new order is stored and applied, and the previously
            // stored type is kept, so switching the order never resets the sort key.
            PersonAddOnMain.CurrentDataModel.CurrentSortOrder = order;
            // ソートオーダは新しいものを使用し、ソートタイプは今までのソート順を使用する。
            this.CurrentViewController.ExecuteSort(beforeSortType, order);
        }

        /// <summary>
        /// グループソートを実行する。
        /// </summary>
        /// <param name="type">グループソートタイプ</param>
        internal void ExecuteGroupSort(GroupSortType type)
        {
            // There is no null guard, unlike the other sort overloads; callers are expected to
            // check CanExecuteGroupSort first, which returns false without a view.
            this.CurrentViewController.ExecuteGroupSort(type);
        }

        /// <summary>
        /// サムネイル表示サイズを変更します。
        /// </summary>
        /// <param name="rate">表示サイズ倍率</param>
        internal void ChangeThumbnailRate(int rate)
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }
            this.CurrentViewController.ChangeThumbnailRate(rate);
        }

        /// <summary>
        /// 画像補正を実行します。
        /// </summary>
        /// <param name="mode">モード</param>
        internal void ExecuteImageFix(ImageFixMode mode)
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }

            this.CurrentViewController.ExecuteImageFix(mode);
        }

        /// <summary>
        /// 次グループへフォーカスを移動を実行する。
        /// </summary>
        internal void ExecuteFocusMoveToFollowGroup()
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }
            this.CurrentViewController.ExecuteFocusMoveToFollowGroup();
        }

        /// <summary>
        /// 前グループへフォーカスを移動を実行する。
        /// </summary>
        internal void ExecuteFocusMoveToPrevGroup()
        {
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError, 
                    MessageBoxImage.Hand);
                return;
            }
            this.CurrentViewController.ExecuteFocusMoveToPrevGroup();
        }

        /// <summary>
        /// 次グループへフォーカスを移動することができるどうか調べる。
        /// </summary>
        internal bool CanExecuteFocusMoveToFollowGroup()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }
            // Both focus-move checks return false without a view, which disables the related
            // commands instead of showing the warning box.
            return this.CurrentViewController.CanExecuteFocusMoveToFollowGroup();
        }

        /// <summary>
        /// 前グループへフォーカスを移動することができるどうか調べる。
        /// </summary>
        internal bool CanExecuteFocusMoveToPrevGroup()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }
            return this.CurrentViewController.CanExecuteFocusMoveToPrevGroup();
        }

        /// <summary>
        /// 選択されているサムネイル画像のファイルパスリストを取得する
        /// </summary>
        /// <returns>サムネイルに対応する画像のリスト</returns>
        internal List<string> GetSelectedImagePathList()
        {
            if (this.CurrentViewController == null)
            {
                // Returns null, not an empty list, when no view exists, so callers must test for
                // null before iterating.
                return null;
            }
            return this.CurrentViewController.GetSelectedImagePathList();
        }

        /// <summary>
        /// 分析ＤＢ変更の通知から表示画像を更新する
        /// </summary>
        /// <param name="updatedCasperObjects">ユーザーID、顔ID、写真ID情報</param>
        internal void UpdateViewByAnalyzeInfoDeleted(UpdatedCasperObjects updatedCasperObjects)
        {
            if (this.CurrentViewController == null)
            {
                return;
            }

            // Losing any person clears every person from this screen, not just the removed ones.
            // No scroll or focus bookkeeping is done on this path.
            if (0 < updatedCasperObjects.RemovedPersonObjects.Count)
            {
                // 人物がなくなったら
                // この画面に表示しているすべての人を除去
                RemoveAllPerson();
            }

            // UpdateLayoutCommand may be unset on a view controller; when it exists, it is
            // executed with a null parameter to refresh every item's state.
            if (this.CurrentViewController.UpdateLayoutCommand != null)
            {
                // 各アイテムの状態を更新
                this.CurrentViewController.UpdateLayoutCommand.Execute(null);
            }
        }

        /// <summary>
        /// ＤＢ更新イベント通知を受信して、ビューモデルを更新する
        /// </summary>
        /// <param name="updatedCasperObjects">更新情報</param>
        internal void UpdateViewBySensingUpdate(UpdatedCasperObjects updatedCasperObjects)
        {
            if (this.CurrentViewController == null)
            {
                return;
            }

            // The exclusion view handles the whole notice itself and returns, skipping all the
            // scroll and focus bookkeeping below.
            if (this.ViewType == PersonViewType.ExclusionPersonView)
            {
                // 除外マスターのイベント処理はここで再実装

                // 除外マスターのView更新処理
                ExclusionPersonViewController vc =
                    this.CurrentViewController as ExclusionPersonViewController;
                if (vc != null)
                {
                    vc.UpdateViewByDatabaseEventNotify(updatedCasperObjects);
                }

                return;
            }

            // リムーブ →  アド → アップデート の順で処理
            if (this.ViewType == PersonViewType.RegisteredPersonGroupView)
            {
                // 表示コンテンツ単位でリムーブ処理
                this.UpdateViewByFileRemoved(updatedCasperObjects);
                // For the group view only, removals are processed first through
                // UpdateViewByFileRemoved, then face updates are applied, before the additions
                // below. This keeps the remove, add, update order.
                this.CurrentViewController.UpdateViewByFaceUpdated(updatedCasperObjects);
            }

            // 非表示の表示コンテンツの取得
            IList<CASPERUtility.PersonObject> noDispViewAddedPersonObjects =
                this.CurrentViewController.GetNoDispViewPersonObjects(
                           updatedCasperObjects.AddedPersonObjects);
            // Both filtered lists are computed once, before any change, so the person loop and the
            // update loop below match faces against the same snapshot of not-yet-shown faces.
            IList<CASPERUtility.FaceObject> noDispViewAddedFaceObjects =
                this.CurrentViewController.GetNoDispViewFaceObject(
                           updatedCasperObjects.AddedFaceObjects);

            // 名前の変更編集をキャンセルする
            this.CurrentViewController.CancelEditName();

            // 編集前のフォーカスを持つサムネイル
            FaceDataViewModel focusedThumbnail = this.CurrentViewController.GetFocusedThumbnail();

            // スクロール位置情報
            Dictionary<int, int> updateScrollPersonDic = null;
            // These starting values are placeholders, since GetScrollPositionUpdateInfo must
            // assign every out argument. beforeScrollValue is the offset before any change, and
            // moveScrollValue collects the row-based deltas added to it.
            int rowItemCount = 1;
            int faceIndex = 0;
            double moveScrollValue = 0;
            double beforeScrollValue = 0;
            double thumbnailRowHeight = 0;
            FaceDataViewModel faceDataViewModel = null;
            // The snapshot is taken after name editing is cancelled and the focused thumbnail is
            // captured, but before any person or face is added, so the row counts describe the
            // layout the user was looking at.
            this.CurrentViewController.GetScrollPositionUpdateInfo(
                out updateScrollPersonDic, out faceDataViewModel,
                out beforeScrollValue, out rowItemCount,
                out thumbnailRowHeight, out faceIndex);

            IList<FaceObject> faceObjects;

            // まだ表示されていない人物の処理
            if (noDispViewAddedPersonObjects.Count > 0)
            {
                // Each new person gets only the added faces that GetFaceObjects matches to its ID.
                // A person with no matching face is still added, with an empty face list.
                foreach (PersonObject personObject in noDispViewAddedPersonObjects)
                {
                    faceObjects = GetFaceObjects(personObject,
                        noDispViewAddedFaceObjects);

                    this.AddPerson(personObject, faceObjects);
                }
            }

            // 動的な増減は受け付けないため、人数オーバーの顔の追加は考慮しなくてよい

            // 個人のアップデート
            IList<FaceObject> faceObjectList;
            if (updatedCasperObjects.UpdatedPersonObjects.Count > 0)
            {
                // Updated persons receive their newly added faces. AddFaces skips persons the view
                // does not show, and the scroll delta is only accumulated when the controller says
                // face additions should move the scrollbar.
                foreach (PersonObject personObject in updatedCasperObjects.UpdatedPersonObjects)
                {
                    faceObjectList = GetFaceObjects(personObject,
                        noDispViewAddedFaceObjects);

                    // 顔の追加
                    this.AddFaces(personObject, faceObjectList);

                    // The delta is the growth in thumbnail rows for that person times the row
                    // height. It is zero for persons missing from updateScrollPersonDic.
                    if (this.CurrentViewController.IsNeededMoveScrollbarByAddFace())
                    {
                        // スクロールバーの更新（人物）
                        moveScrollValue +=
                            CalcMoveScrollValueByAddFaces(personObject,
                                                    updateScrollPersonDic,
                                                    faceObjectList,
                                                    rowItemCount,
                                                    thumbnailRowHeight);
                    }
                }
            }

            // すべてのサムネイル画像の大きさ変更
            this.CurrentViewController.UpdateThumbnailSize(PersonAddOnMain.Settings.PersonSetting.SliderPosition);
            // グループ割り当て切り替え
            this.CurrentViewController.ChangeThumbnailMode(
                PersonAddOnMain.CurrentDataModel.CurrentThumbnailMode);
            // 並べ替え
            this.CurrentViewController.Sort(
                PersonAddOnMain.Settings.PersonSetting.SortType,
                PersonAddOnMain.Settings.PersonSetting.SortOrder);
            // 内部データの更新
            this.CurrentViewController.UpdateInnerDatas();
            // フォーカスの再適用
            this.CurrentViewController.SetThumbnailFocus(focusedThumbnail);

            // By this point resizing, regrouping, sorting, the inner data rebuild and the refocus
            // have run, so the focused thumbnail's row shift can be measured against its new
            // position.
            if (this.CurrentViewController.IsNeededMoveScrollbarByAddFace())
            {
                // スクロールバーの更新（顔を追加した場合の編集前のフォーカスを持つサムネイル）
                moveScrollValue += CalcMoveScrollValueByCurrentVisibleFaceUpdate(
                                                    faceDataViewModel,
                                                    rowItemCount,
                                                    faceIndex,
                                                    thumbnailRowHeight);
            }

            // スクロールバーの位置を更新する
            this.CurrentViewController.VerticalScrollPositionChange = 
                beforeScrollValue + moveScrollValue;
            
            // The layout refresh comes after the scroll position is set, and the detail view is
            // refreshed last, so it reflects the final thumbnail state.
            if (this.CurrentViewController.UpdateLayoutCommand != null)
            {
                // 各アイテムの状態を更新
                this.CurrentViewController.UpdateLayoutCommand.Execute(null);
            }

            // ツールパレット部分の表示の更新処理
            this.CurrentViewController.UpdateDetailView();
        }

        /// <summary>
        /// ファイル削除の通知から表示ビューモデルを更新する
        /// </summary>
        /// <param name="updatedCasperObjects">更新情報</param>
        internal void UpdateViewByFileRemoved(UpdatedCasperObjects updatedCasperObjects)
        {
            // Removal path: focus and scroll snapshots are taken first, persons and faces are
            // removed, held data is released, and then the scroll offset is reduced by the rows
            // that disappeared.
            if (this.CurrentViewController == null)
            {
                return;
            }

            // As in UpdateViewBySensingUpdate, the exclusion view handles the notice on its own
            // and returns.
            if (this.ViewType == PersonViewType.ExclusionPersonView)
            {
                // 除外マスターのイベント処理はここで再実装

                // 除外マスターのView更新処理
                ExclusionPersonViewController vc =
                    this.CurrentViewController as ExclusionPersonViewController;
                if (vc != null)
                {
                    vc.UpdateViewByDatabaseEventNotify(updatedCasperObjects);
                }

                return;
            }

            // 編集前のフォーカスを持つサムネイル
            FaceDataViewModel focusedFaceDataViewModel =
                this.CurrentViewController.GetNewFocusThumbnail(
                    updatedCasperObjects.RemovedFaceObjects);

            // スクロール位置情報
            Dictionary<int, int> updateScrollPersonDic = null;
            // Same snapshot as in UpdateViewBySensingUpdate, taken after the replacement focus is
            // chosen but before anything is removed.
            int rowItemCount = 1;
            int faceIndex = 0;
            double beforeScrollValue = 0;
            double thumbnailRowHeight = 0;
            FaceDataViewModel faceDataViewModel = null;
            double moveScrollValue = 0;
            this.CurrentViewController.GetScrollPositionUpdateInfo(
                out updateScrollPersonDic, out faceDataViewModel,
                out beforeScrollValue, out rowItemCount, out thumbnailRowHeight,
                out faceIndex);

            // 画面に表示されているサムネイルのユーザＩＤのリストを作成
            // →アップデートで表示数調整のためにキャンディデートの移動が必要であれば実行
            IList<int> currentViewFaceIdList = this.CurrentViewController.GetCurrentViewFaceIdList(
                                                            faceDataViewModel);

            //人物 紐付いているサムネイルの削除
            IList<PersonObject> removedPersonList = new List<PersonObject>();
            // Each person's scroll delta is computed before the person is removed, because it
            // needs the face count recorded in the snapshot. Only persons actually found on screen
            // go into removedPersonList.
            if (updatedCasperObjects.RemovedPersonObjects.Count > 0)
            {
                foreach (PersonObject personObject in updatedCasperObjects.RemovedPersonObjects)
                {
                    moveScrollValue +=
                        this.CurrentViewController.CalcMoveScrollValueByRemovePerson(
                            personObject, updateScrollPersonDic);
                    if (this.RemovePerson(personObject))
                    {
                        removedPersonList.Add(personObject);
                    }
                }
            }

            //顔
            if (updatedCasperObjects.UpdatedPersonObjects.Count > 0)
            {
                IList<FaceData> faceDataList;
                // RemoveFaces returns only the faces actually taken off a displayed person. That
                // list feeds the row calculation, so faces the view never showed do not move the
                // scrollbar.
                foreach (PersonObject personObject in updatedCasperObjects.UpdatedPersonObjects)
                {
                    faceDataList = this.RemoveFaces(personObject,
                                updatedCasperObjects.RemovedFaceObjects);

                    if (this.CurrentViewController.IsNeededMoveScrollbarByRemoveFace())
                    {
                        // スクロールバーの更新（顔）
                        moveScrollValue += CalcMoveScrollValueByRemoveFaces(personObject, faceDataList,
                                            faceDataViewModel, currentViewFaceIdList,
                                            updateScrollPersonDic,
                                            rowItemCount,
                                            faceIndex,
                                            thumbnailRowHeight);
                    }
                }
            }

            // 関連する保持するデータを解放
            this.CurrentViewController.RemoveRelativePersonData(
                        updatedCasperObjects.RemovedPersonObjects);
            // 関連する保持するデータを解放
            this.CurrentViewController.RemoveRelativeFaceData(
                        updatedCasperObjects.RemovedFaceObjects);
            // Inner data is rebuilt only after the related person and face data are released. The
            // replacement focus chosen before the removals is then applied.
            this.CurrentViewController.UpdateInnerDatas();
            this.CurrentViewController.SetThumbnailFocus(focusedFaceDataViewModel);

            // スクロールバーの更新（人物）
            moveScrollValue +=
                this.CurrentViewController.CalcMoveScrollValueByCurrentVisiblePersonUpdate(
                                removedPersonList,
                                updateScrollPersonDic,
                                rowItemCount,
                                thumbnailRowHeight);

            // スクロールバーの位置を更新する
            if (moveScrollValue > beforeScrollValue)
            {
                // The offset is clamped at zero: with 120 before and 200 to move it becomes 0,
                // while with 300 before and 200 to move it becomes 100.
                this.CurrentViewController.VerticalScrollPositionChange = 0;
            }
            else
            {
                this.CurrentViewController.VerticalScrollPositionChange =
                    beforeScrollValue - moveScrollValue;
            }
            
            if (this.CurrentViewController.UpdateLayoutCommand != null)
            {
                // 各アイテムの状態を更新
                this.CurrentViewController.UpdateLayoutCommand.Execute(null);
            }

            // ツールパレット部分の表示の更新処理
            this.CurrentViewController.UpdateDetailViewForFaceRemoved(
                        updatedCasperObjects.RemovedFaceObjects);
        }

        /// <summary>
        /// ファイル情報アップデートの通知から表示ビューモデルを更新する
        /// </summary>
        /// <param name="updatedCasperObjects">更新情報</param>
        internal void UpdateViewByFileUpdated(UpdatedCasperObjects updatedCasperObjects)
        {
            // File updates change no layout: only the file relations held by the view and the
            // detail area are refreshed, and the scroll position is left alone.
            if (this.CurrentViewController == null)
            {
                return;
            }

            // 使用ファイルの更新
            this.CurrentViewController.UpdateFileObjectRelativeData(
                updatedCasperObjects.UpdatedFileObjects);

            // ツールパレット部分の表示の更新処理
            this.CurrentViewController.UpdateDetailView();
        }

        /// <summary>
        /// 左側ツリービューの上位ノードの名称を変更を依頼する。
        /// </summary>
        /// <param name="topNodeName">問い合わせ名称</param>
        internal static void UpdateTreeViewTopNodeName(string topNodeName)
        {
            // A null name sends no request. The request passes "Person", the unregistered view
            // type and the new name, in that order, to the tree view unit's ChangeTopNodeName
            // action.
            if (null != topNodeName)
            {
                RequestParam param = new RequestParam
                {
                    TargetName = "TreeViewUnit",
                    ActionName = "ChangeTopNodeName",
                    InParams = new List<Tuple<Type, object>>()
                };
                param.InParams.Add(new Tuple<Type, object>(typeof(string), "Person"));
                param.InParams.Add(
                    new Tuple<Type, object>(
                    typeof(string), CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson));
                param.InParams.Add(new Tuple<Type, object>(typeof(string), topNodeName));
                uint rtn = PersonAddOnMain.IBaseUnitController.RequestProcess(param);
                if (!VAResultCode.IsSuccess(rtn))
                {
                    // Failure codes are mapped to the application's exception types: out of
                    // memory, disk full and application file error each get their own type, and
                    // anything else becomes VAUnknownException.
                    switch (VAResultCode.GetResult(rtn))
                    {
                        case VAResultCode.Result.OutOfMemory:
                            throw new VAOutOfMemoryException();
                        case VAResultCode.Result.DiskFull:
                            throw new VADiskFullException();
                        case VAResultCode.Result.ApplicationFileError:
                            throw new VAApplicationFileException();
                        default:
                            // 未定義エラー
                            throw new VAUnknownException();
                    }
                }
            }
        }

        /// <summary>
        /// アニメーションの開始処理
        /// </summary>
        internal static void StartProgressAnimation()
        {
            // Asks the tree view unit to start its progress animation for the unregistered person
            // node, identified by "Person" and the unregistered view type. Failures throw as in
            // UpdateTreeViewTopNodeName.
            RequestParam param = new RequestParam
            {
                TargetName = "TreeViewUnit",
                ActionName = "StartProgressAnimation",
                InParams = new List<Tuple<Type, object>>()
            };
            param.InParams.Add(new Tuple<Type, object>(typeof(string), "Person"));
            param.InParams.Add(
                new Tuple<Type, object>(
                typeof(string), CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson));
            uint rtn = PersonAddOnMain.IBaseUnitController.RequestProcess(param);
            if (!VAResultCode.IsSuccess(rtn))
            {
                switch (VAResultCode.GetResult(rtn))
                {
                    case VAResultCode.Result.OutOfMemory:
                        throw new VAOutOfMemoryException();
                    case VAResultCode.Result.DiskFull:
                        throw new VADiskFullException();
                    case VAResultCode.Result.ApplicationFileError:
                        throw new VAApplicationFileException();
                    default:
                        // 未定義エラー
                        throw new VAUnknownException();
                }
            }
        }
        /// <summary>
        /// アニメーションの終了処理
        /// </summary>
        internal static void EndProgressAnimation()
        {
            // Counterpart of StartProgressAnimation with the same two identifying parameters, so
            // the pair addresses the same node. Failures throw the same exceptions.
            RequestParam param = new RequestParam
            {
                TargetName = "TreeViewUnit",
                ActionName = "EndProgressAnimation",
                InParams = new List<Tuple<Type, object>>()
            };
            param.InParams.Add(new Tuple<Type, object>(typeof(string), "Person"));
            param.InParams.Add(
                new Tuple<Type, object>(
                typeof(string), CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson));
            uint rtn = PersonAddOnMain.IBaseUnitController.RequestProcess(param);
            if (!VAResultCode.IsSuccess(rtn))
            {
                switch (VAResultCode.GetResult(rtn))
                {
                    case VAResultCode.Result.OutOfMemory:
                        throw new VAOutOfMemoryException();
                    case VAResultCode.Result.DiskFull:
                        throw new VADiskFullException();
                    case VAResultCode.Result.ApplicationFileError:
                        throw new VAApplicationFileException();
                    default:
                        // 未定義エラー
                        throw new VAUnknownException();
                }
            }
        }

        #region  ＤＢ更新イベントに依存

        /// <summary>
        /// 個人に紐づく顔のリストを生成
        /// </summary>
        /// <param name="person">個人</param>
        /// <param name="faceObjects">顔のリスト</param>
        /// <returns>個人に紐づく顔のリスト</returns>
        private static IList<FaceObject> GetFaceObjects(PersonObject person, IList<FaceObject> faceObjects)
        {
            //--- CASPOを使用
            List<FaceObject> ret = new List<FaceObject>();
            // Each face's owner is looked up through the CASPER utility. Faces whose lookup
            // returns an error or no person are skipped, so the result can be empty but is never
            // null.
            PersonObject checkPerosn;
            int res;
            foreach (FaceObject face in faceObjects)
            {
                checkPerosn = null;
                res = face.GetPersonObject(ref checkPerosn);
                if (CasperUtilResult.IsError(res))
                {
                    continue;
                }
                if (checkPerosn == null)
                {
                    continue;
                }

                // Owners are compared by PersonId, not by reference, since each lookup can return
                // a distinct PersonObject for the same person.
                if (person.PersonId == checkPerosn.PersonId)
                {
                    ret.Add(face);
                }
            }
            return ret;
        }

        /// <summary>
        /// 画面に人物を追加する
        /// </summary>
        /// <param name="personObject">個人情報</param>
        /// <param name="faceObjectList">顔情報のリスト</param>
        internal void AddPerson(PersonObject personObject,
            IList<FaceObject> faceObjectList)
        {
            // The person data is built from the database objects and handed straight to the view;
            // there is no null guard, so a view controller must exist.
            PersonData personData = PersonDBHelper.CreatePersonData(personObject, faceObjectList);
            this.CurrentViewController.AddPerson(personData);
        }

        /// <summary>
        /// 画面に顔を追加する
        /// </summary>
        /// <param name="personObj">個人情報</param>
        /// <param name="faceObjectList">顔情報のリスト</param>
        internal void AddFaces(PersonObject personObj,
            IList<FaceObject> faceObjectList)
        {
            // 追加する相手を探す
            PersonData personData = this.CurrentViewController.GetPersonData(personObj.PersonId);
            // A person the view does not show gets no faces; the whole list is ignored.
            if (personData == null)
            {
                return;
            }

            // 顔追加
            FileObject file;
            int res;
            FaceData faceData;
            foreach (FaceObject face in faceObjectList)
            {
                file = null;
                // A face whose file lookup fails is skipped on its own, and the remaining faces
                // are still added.
                res = face.GetFileObject(ref file);
                if (CasperUtilResult.IsError(res))
                {
                    continue;
                }

                // The face and its file are linked in both directions, and the face is tied to the
                // person found on screen, before the view receives it.
                faceData = new FaceData(face);
                faceData.PersonData = personData;
                faceData.FileData = new FileData(file);
                faceData.FileData.FaceData = faceData;

                this.CurrentViewController.AddFace(faceData);
            }
        }

        /// <summary>
        /// 表示する全ての個人を除去する。
        /// </summary>
        internal void RemoveAllPerson()
        {
            // No null guard: only called from UpdateViewByAnalyzeInfoDeleted after it has checked
            // the view controller.
            this.CurrentViewController.RemoveAllPerson();
        }

        /// <summary>
        /// 指定個人を除去する
        /// </summary>
        /// <param name="personObj">個人情報</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal bool RemovePerson(PersonObject personObj)
        {
            // 削除する相手を探す
            PersonData personData = this.CurrentViewController.GetPersonData(personObj.PersonId);
            // Returns false for a person not on screen, which keeps that person out of the removed
            // list used for the later scroll correction.
            if (personData == null)
            {
                return false;
            }

            this.CurrentViewController.RemovePerson(personData);
            return true;
        }

        /// <summary>
        /// 指定個人の顔を除去する（表示する除去する顔がない場合は空リスト）
        /// </summary>
        /// <param name="personObj">個人情報</param>
        /// <param name="faceObjectList">顔情報のリスト</param>
        /// <returns>除去した顔のリスト</returns>
        internal IList<FaceData> RemoveFaces(PersonObject personObj,
            IList<FaceObject> faceObjectList)
        {
            // 削除したものを入れていく
            List<FaceData> ret = new List<FaceData>();

            // 削除する相手を探す
            PersonData personData = this.CurrentViewController.GetPersonData(personObj.PersonId);
            // An empty list, never null, is returned when the person is not shown, so callers can
            // count it without a check.
            if (personData == null)
            {
                return ret;
            }

            //--------------- 顔削除

            // 削除する顔を探す
            foreach (FaceObject face in faceObjectList)
            {
                // Faces are matched by FaceId, and only the first match per face is taken. The
                // removals happen in a second loop, so FaceList is not changed while it is being
                // enumerated.
                foreach (FaceData faceData in personData.FaceList)
                {
                    if (faceData.FaceObject.FaceId == face.FaceId)
                    {
                        ret.Add(faceData);
                        break;
                    }
                }
            }

            foreach (FaceData delFace in ret)
            {
                // 削除サムネイルがPrimaryFaceだった場合、削除した後の先頭のサムネイルをPrimaryFaceにする
                if (delFace.IsPrimaryFace())
                {
                    // The primary face is updated while the deleted face is still in FaceList; the
                    // face and its file path are removed right after.
                    this.CurrentViewController.UpdatePrimaryFace(personData);
                }
                personData.FaceList.Remove(delFace);
                // The file path list is kept in step with the face list by removing the deleted
                // face's full path.
                personData.FilePathList.Remove(delFace.FileData.FullPath);
            }

            return ret;
        }

        /// <summary>
        /// 追加する人物が更新対象かどうかで、どの程度ビューをスクロールすればいいか求める(スクロールバー)
        /// </summary>
        /// <param name="person">個人</param>
        /// <param name="updateScrollPersonDic">スクロールバーを更新するためのディクショナリー</param>
        /// <param name="faceObjList">顔のリスト</param>
        /// <param name="rowItemCount">行ごとのアイテム数</param>
        /// <param name="thumbnailRowHeight">表示画像の高さ</param>
        /// <returns>スクロール幅</returns>
        internal static double CalcMoveScrollValueByAddFaces(
                PersonObject person,
                Dictionary<int, int> updateScrollPersonDic,
                IList<FaceObject> faceObjList,
                int rowItemCount,
                double thumbnailRowHeight)
        {
            // Rows are counted with ceiling division, so rowItemCount must be nonzero (zero throws
            // DivideByZeroException). For example, with 4 per row, going from 4 to 5 faces grows 1
            // row to 2 and moves one row height, while 5 to 8 stays at 2 rows and moves nothing.
            double moveScrollValue = 0;
            if ((null == person)
                || (null == updateScrollPersonDic)
                || (null == faceObjList))
            {
                return moveScrollValue;
            }
            if (updateScrollPersonDic.ContainsKey(person.PersonId))
            {
                int beforeFaceCount = updateScrollPersonDic[person.PersonId];
                int afterFaceCount = beforeFaceCount + faceObjList.Count;
                int afterFaceDispLine = afterFaceCount / rowItemCount;
                if ((afterFaceCount % rowItemCount) > 0)
                {
                    afterFaceDispLine++;
                }

                int beforeFaceDispLine = beforeFaceCount / rowItemCount;
                if ((beforeFaceCount % rowItemCount) > 0)
                {
                    beforeFaceDispLine++;
                }

                moveScrollValue = (afterFaceDispLine - beforeFaceDispLine)
                    * thumbnailRowHeight;
            }

            return moveScrollValue;
        }

        /// <summary>
        /// 編集前のフォーカスを持つサムネイルと個人の関係でどの程度ビューをスクロールすればいいか求める(スクロールバー)
        /// </summary>
        /// <param name="faceDataViewModel">編集前のフォーカスを持つサムネイル</param>
        /// <param name="rowItemCount">行ごとのアイテム数</param>
        /// <param name="faceIndex">顔の個数</param>
        /// <param name="thumbnailRowHeight">表示画像の高さ</param>
        /// <returns>スクロール幅</returns>
        internal static double CalcMoveScrollValueByCurrentVisibleFaceUpdate(
                FaceDataViewModel faceDataViewModel,
                int rowItemCount,
                int faceIndex,
                double thumbnailRowHeight)
        {
            // Returns how many rows the focused thumbnail shifted. A null thumbnail yields zero.
            if (faceDataViewModel == null)
            {
                return 0;
            }

            int index = faceDataViewModel.PersonDataViewModel.
                            ThumbnailViewItemViewModels.IndexOf(faceDataViewModel) + 1;

            // 編集前のフォーカスを持つサムネイルまでの行数
            int beforeDispLine = index / rowItemCount;
            if ((index % rowItemCount) > 0)
            {
                beforeDispLine++;
            }

            // The focused thumbnail's current row is compared with the row for the snapshot
            // position faceIndex. For example, with 4 per row, a current 1-based position of 10 is
            // row 3, faceIndex 5 gives position 6 and row 2, so the result is one row height.
            int afterDispThumbnailCount = (faceIndex + 1);
            int afterDispLine = afterDispThumbnailCount / rowItemCount;
            if ((afterDispThumbnailCount % rowItemCount) > 0)
            {
                afterDispLine++;
            }

            return (beforeDispLine - afterDispLine) * thumbnailRowHeight;
        }

        /// <summary>
        /// 削除する顔が更新対象かどうかで、どの程度ビューをスクロールすればいいか求める(スクロールバー)
        /// </summary>
        /// <param name="person">個人</param>
        /// <param name="faceDataList">顔のリスト</param>
        /// <param name="faceDataViewModel">編集前のフォーカスを持つサムネイル</param>
        /// <param name="currentViewFaceIdList">現在の画面に表示する顔のＩＤリスト</param>
        /// <param name="updateScrollPersonDic">スクロールを更新するための辞書</param>
        /// <param name="rowItemCount">行ごとのアイテム数</param>
        /// <param name="faceIndex">顔の個数</param>
        /// <param name="thumbnailRowHeight">表示画像の高さ</param>
        /// <returns>スクロール幅</returns>
        internal static double CalcMoveScrollValueByRemoveFaces(
                                    PersonObject person,
                                    IList<FaceData> faceDataList,
                                    FaceDataViewModel faceDataViewModel,
                                    IList<int> currentViewFaceIdList,
                                    Dictionary<int, int> updateScrollPersonDic,
                                    int rowItemCount,
                                    int faceIndex,
                                    double thumbnailRowHeight)
        {
            // A positive result means rows disappeared above or around the focus; the caller
            // subtracts it from the old offset. Any null argument yields zero.
            double moveScrollValue = 0;
            if ((null == person)
                || (null == faceDataList)
                || (null == faceDataViewModel)
                || (null == currentViewFaceIdList)
                || (null == updateScrollPersonDic))
            {
                return moveScrollValue;
            }

            //--------------- スクロールバーの更新
            // 顔が取れる前の人物の顔のディメンション数が分かる場合
            if (updateScrollPersonDic.ContainsKey(person.PersonId))
            {
                // When the person's face count is known, the delta is the rows lost. For example,
                // with 4 per row, 9 faces minus 2 leaves 7, which goes from 3 rows to 2 and gives
                // one row height.
                int beforeFaceCount = updateScrollPersonDic[person.PersonId];
                int afterFaceCount = beforeFaceCount - faceDataList.Count;
                int afterFaceDispLine = afterFaceCount / rowItemCount;
                if ((afterFaceCount % rowItemCount) > 0)
                {
                    afterFaceDispLine++;
                }

                // ディメンション数が分かる場合は、
                //計算することでスクロールバーの位置を更新（表示比率は変化しない）
                int beforeFaceDispLine = beforeFaceCount / rowItemCount;
                if ((beforeFaceCount % rowItemCount) > 0)
                {
                    beforeFaceDispLine++;
                }

                moveScrollValue = (beforeFaceDispLine - afterFaceDispLine)
                    * thumbnailRowHeight;

            }
            // 画面に表示されている個人
            else if (faceDataViewModel.PersonDataViewModel.PersonId == person.PersonId)
            {
                // A copy of the visible list is trimmed of deleted IDs, except the focused one. If
                // the focused face itself was deleted, it stays in the copy and the adjustment
                // branch below runs.
                IList<int> targetFaceIdList = new List<int>(currentViewFaceIdList);

                // 現在の画面に表示されている項目のリストから、削除したものをはずす
                bool isNeddAdjustment = false;
                foreach (FaceData faceData in faceDataList)
                {
                    if (targetFaceIdList.Contains(faceData.FaceObject.FaceId))
                    {
                        if (faceDataViewModel.FaceData.FaceObject.FaceId
                                != faceData.FaceObject.FaceId)
                        {
                            targetFaceIdList.Remove(faceData.FaceObject.FaceId);
                        }
                        else
                        {
                            isNeddAdjustment = true;
                        }
                    }
                }

                // 編集前のフォーカスを持つサムネイルが最後にある場合
                if (isNeddAdjustment)
                {
                    // この場合、remove後にaddされた最後の場所から始まる
                    // ★現在の画面に表示されているリストのIndexOfしかできなし親に伝えしてもらっている
                    int index = targetFaceIdList.
                                    IndexOf(faceDataViewModel.FaceData.FaceObject.FaceId);

                    // スクロールバーをデータの増減から求める（現在の表示位置は変えない）
                    if (index == (targetFaceIdList.Count - 1))
                    {
                        // 移動する前の表示の画像の行数
                        int beforeDispThumbnailCount = currentViewFaceIdList.Count;
                        // Focused face last in the trimmed list: the delta is the row drop of the
                        // whole visible list. For example, with 4 per row, 10 visible minus 3
                        // deleted goes from 3 rows to 2, which is one row height.
                        int beforeDispLine = beforeDispThumbnailCount / rowItemCount;
                        if ((beforeDispThumbnailCount % rowItemCount) > 0)
                        {
                            beforeDispLine++;
                        }

                        int afterDispThumbnailCount = beforeDispThumbnailCount
                                                                - faceDataList.Count;
                        int afterDispLine = afterDispThumbnailCount / rowItemCount;
                        if ((afterDispThumbnailCount % rowItemCount) > 0)
                        {
                            afterDispLine++;
                        }

                        int dispLine = beforeDispLine - afterDispLine;
                        moveScrollValue = dispLine * thumbnailRowHeight;

                    }
                    // 編集前のフォーカスを持つサムネイルがIndexの途中にある場合
                    // ★すでに表示されている場合は、表示位置は同じにしたい
                    else
                    {
                        // 編集前のフォーカスを持つサムネイルの次の項目
                        faceIndex = currentViewFaceIdList.
                                        IndexOf(targetFaceIdList[(index + 1)]);
                        // Otherwise faceIndex is replaced by the position, in the original visible
                        // list, of the item now following the focus. The delta compares that
                        // item's row with the focus's row in the trimmed list.
                        int beforeDispLine = (index + 1) / rowItemCount;
                        if (((index + 1) % rowItemCount) > 0)
                        {
                            beforeDispLine++;
                        }

                        int afterDispLine = (faceIndex + 1) / rowItemCount;
                        if (((faceIndex + 1) % rowItemCount) > 0)
                        {
                            afterDispLine++;
                        }

                        moveScrollValue = (afterDispLine - beforeDispLine) * thumbnailRowHeight;
                    }
                }
                // 編集前のフォーカスを持つサムネイルが移動する必要がない場合
                else
                {
                    // 編集前のフォーカスを持つサムネイルのインデックス
                    int index = faceDataViewModel.PersonDataViewModel.
                                    ThumbnailViewItemViewModels.IndexOf(faceDataViewModel) + 1;

                    // スクロールバーをデータの増減から求める（現在の表示位置は変えない）
                    int beforeDispLine = index / rowItemCount;
                    if ((index % rowItemCount) > 0)
                    {
                        beforeDispLine++;
                    }

                    // Focused face not deleted: the row of its current 1-based position is
                    // compared with the row of the snapshot faceIndex plus one. Note that this
                    // result is after minus before, the opposite sign to the branch above.
                    int afterDispLine = (faceIndex + 1) / rowItemCount;
                    if (((faceIndex + 1) % rowItemCount) > 0)
                    {
                        afterDispLine++;
                    }

                    moveScrollValue = (afterDispLine - beforeDispLine) * thumbnailRowHeight;
                }
            }

            //---------------

            return moveScrollValue;
        }

        #endregion      

        #region Register

        /// <summary>
        /// 新規登録を行います。顔情報から登録
        /// </summary>
        /// <param name="personName">人物の名前</param>
        /// <param name="registFaces">登録する顔情報</param>
        /// <returns>登録した人物情報と顔ID群</returns>
        internal static Tuple<PersonObject, int[]> RegisterFaceDatas(string personName,
            IEnumerable<FaceObject> registFaces)
        {
            // The registration survey counter is bumped only when the helper returns a result; a
            // null result is passed back without counting.
            Tuple<PersonObject, int[]> ret =
                PersonDBHelper.RegisterFaceObjects(personName,
                registFaces, 0);

            if (ret != null)
            {
                PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameRegisterPS);
            }

            return ret;
        }

        /// <summary>
        /// 新規登録を行います。顔ID情報から登録
        /// </summary>
        /// <param name="personName">人物の名前</param>
        /// <param name="faceIdList">登録する顔ID情報</param>
        /// <returns>登録した人物情報と顔ID群</returns>
        internal static Tuple<PersonObject, int[]> RegisterFaceDatas(string personName,
            IEnumerable<int> faceIdList)
        {
            // The face objects are looked up from the IDs first and then registered exactly as in
            // the FaceObject overload, including the survey count on success.
            var faces = PersonDBHelper.GetFaceObjects(faceIdList);
            
            Tuple<PersonObject, int[]> ret = 
                PersonDBHelper.RegisterFaceObjects(personName, 
                faces, 0);

            if (ret != null)
            {
                PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameRegisterPS);
            }

            return ret;
        }

        /// <summary>
        /// 指定した人物に顔を登録します。
        /// </summary>
        /// <param name="targetPerson">追加先人物ビュー</param>
        /// <param name="faces">登録する顔</param>
        /// <returns>登録状態</returns>
        internal static int[] RegisterFaceDatas(PersonData targetPerson, FaceData[] faces)
        {
            // Registers the faces to an existing person; no survey counter is touched on this
            // path.
            return PersonDBHelper.RegisterFaceObjects(targetPerson, faces);
        }

        /// <summary>
        /// 代表写真を指定したフェースに紐付ける
        /// </summary>
        /// <param name="personData">代表写真を紐付ける人物情報</param>
        /// <param name="face">フェース情報</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal static bool RegisterPrimaryFaceData(PersonData personData, FaceData face)
        {
            return PersonDBHelper.RegisterPrimaryFaceObject(personData, face);
        }

        /// <summary>
        /// 名前付けを行います。
        /// </summary>
        /// <param name="personData">人物表示データ</param>
        /// <param name="newName">人物名称</param>
        internal static bool SetPersonName(PersonData personData, string newName)
        {
            // Only a successful save with a non-empty name counts as a registration, so clearing a
            // name, as DeletePersons does, is never counted.
            bool ret = PersonDBHelper.SetPersonName(personData, newName);

            if (ret &&
                newName != string.Empty)
            {
                PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameRegisterPS);
            }

            return ret;
        }

        /// <summary>
        /// 人物にプロパティを登録します。
        /// </summary>
        /// <param name="personData">人物表示データ</param>
        /// <param name="relationshipType">人物プロパティの種別</param>
        /// <param name="birthday">誕生日</param>
        internal static bool SetPersonProperties(PersonData personData, int relationshipType, DateTime birthday)
        {
            // The comparison is taken before the save call, so it reflects the relationship type
            // held before saving.
            bool isChangeRelationship = (personData.RelationshipType != relationshipType);

            bool ret = PersonDBHelper.SetPersonProperties(personData, relationshipType, birthday);

            if (ret)
            {
                if (isChangeRelationship)
                {
                    // Only a saved change to one of the four listed relationship types bumps a
                    // counter; any other type, or an unchanged type, counts nothing.
                    if (relationshipType == DBDefines.RelationshipTypeSon)
                    {
                        PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameRegisterPfsn);
                    }
                    else if (relationshipType == DBDefines.RelationshipTypeDaughter)
                    {
                        PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameRegisterPfdt);
                    }
                    else if (relationshipType == DBDefines.RelationshipTypeGrandson)
                    {
                        PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameRegisterPfgsn);
                    }
                    else if (relationshipType == DBDefines.RelationshipTypeGranddaughter)
                    {
                        PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameRegisterPfgdt);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// データベースから代表写真の顔を取得する
        /// </summary>
        /// <param name="personData">人物データ</param>
        /// <returns>PrimaryFaceに設定された顔</returns>
        internal static FaceData GetPrimaryFaceData(PersonData personData)
        {
            return PersonDBHelper.GetPrimaryFaceData(personData);
        }

        /// <summary>
        /// 人物IDから人物の情報を抽出して、personDataに返します。
        /// </summary>
        /// <param name="personId">人物ID</param>
        internal static PersonData GetPersonData(int personId)
        {
            return PersonDBHelper.GetPersonData(personId);
        }

        /// <summary>
        /// 人物を抽出して、personDataに返します。
        /// </summary>
        /// <param name="state">人物状態</param>
        internal static PersonData[] GetPersonDatas(int state)
        {
            return PersonDBHelper.GetPersonDatas(state);
        }

        /// <summary>
        /// 名前が付いている人物を抽出して、personDataに返します。
        /// </summary>
        internal static PersonData[] GetNamedPersonDatas()
        {
            // Named persons are those in the PersonStateNamed state; the renaming and deleting
            // lookups above search only these.
            return PersonDBHelper.GetPersonDatas(DBDefines.PersonStateNamed);
        }

        /// <summary>
        /// 顔を未知の人へ移動させるのに、対象となるデータを登録する。
        /// </summary>
        /// <param name="faceIdList">移動させるFaceの配列</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal bool MoveFaceDatasToUnregisteredPerson(IEnumerable<int> faceIdList)
        {
            // The ID list is carried to the worker in a DataObject under the face list key. The
            // worker reads it back with an int[] cast, so only an array arrives as a usable list.
            IDataObject data = new DataObject();
            data.SetData(MoveFaceDatasFaceIdListKey, faceIdList);

            return this.ShowProgressDialog(data, MoveFaceDatasToUnregisteredPersonDoWork);
        }

        /// <summary>
        /// 顔を未知の人へ移動させるのに、対象となるデータを登録する。
        /// </summary>
        /// <param name="personIdList">移動先のpersonIdの配列</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal bool MovePersonDatasToUnregisteredPerson(IEnumerable<int> personIdList)
        {
            IDataObject data = new DataObject();
            data.SetData(MovePersonDatasPersonIdListKey, personIdList);

            // The person variant shares the same DoWork handler. That handler tells the two apart
            // by which key holds an int[].
            return this.ShowProgressDialog(data, MoveFaceDatasToUnregisteredPersonDoWork);
        }

        /// <summary>
        /// バックグランド処理で顔を移動させる動作を行います。
        /// </summary>
        /// <param name="sender">何もしない</param>
        /// <param name="e">チャット処理で動作させるデータで、
        /// MessagaWindowWorkerクラス使用する。
        /// MoveFaceDatasToUnregisteredPersonで作成されたObjectのディクショナリー
        /// MoveFaceDatasToUnregisteredPersonViewにて移動先のPersonIdを指定したときは
        /// MoveFaceDatasPersonIdKey、(移動させる顔のIdのリスト)MoveFaceDatasFaceIdListKey
        /// MoveFaceDatasToUnregisteredPersonViewにて移動させたいPersonのPersonId
        /// を指定したときは(移動先のpersonIdのリスト)personIdList</param>
        private void MoveFaceDatasToUnregisteredPersonDoWork(
            object sender, DoWorkEventArgs e)
        {
            try
            {
                // 引数を設定
                MessageWindowWorker worker = e.Argument as MessageWindowWorker;
                if (worker == null)
                {
                    return;
                }
                // The worker is put into e.Result before any check, so the completion handler can
                // close the dialog even when this method returns early with a false result.
                e.Result = worker;
                IDataObject data = worker.WorkerParam as IDataObject;
                if (data == null)
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }

                // The "as int[]" casts yield null for a missing key or for any IEnumerable<int>
                // that is not an array. When both are null, the work reports false.
                int[] faceIdList
                    = data.GetData(MoveFaceDatasFaceIdListKey) as int[];

                int[] personIdList
                    = data.GetData(MovePersonDatasPersonIdListKey) as int[];

                if (faceIdList == null
                    && personIdList == null)
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }

                // 子スレッドからVAMessageWindow（生成したスレッドのもの）を制御できない為、Invokeで呼び出して
                // 生成したスレッド上でVAMessageWindowを制御する
                worker.MessageWindow.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    // The lambda runs synchronously on the message window's thread while the
                    // worker thread waits. Background registering is paused and always restarted
                    // in finally, and any exception here becomes a false result rather than
                    // escaping.
                    try
                    {
                        // バックグラウンド登録停止
                        CasperHelper.StopBackgroundRegistering();
                        // A face list takes precedence over a person list. The faces are
                        // registered under an empty name, creating an unnamed person, and success
                        // means a non-null result.
                        if (faceIdList != null)
                        {   // 顔を指定している場合
                            // 無題人物を生成
                            var result = RegisterFaceDatas(
                                string.Empty, faceIdList);
                            
                            if (result == null)
                            {
                                worker.Result = false;
                            }
                            else
                            {
                                worker.Result = true;
                            }
                        }
                        else if (personIdList != null)
                        {   // 人物を指定している場合
                            worker.Result =
                                PersonDBHelper.RegisterUnregisterdPersons(personIdList);
                        }
                    }
                    catch (Exception)
                    {
                        worker.Result = false;
                    }
                    finally
                    {
                        // バックグラウンド登録開始
                        CasperHelper.StartBackgroundRegistering();
                    }
                }));
            }
            catch (VAException)
            {
                // VAExceptions pass through unchanged, out-of-memory errors are wrapped in
                // VAOutOfMemoryException and the rest in VAUnknownException. BackgroundWorker then
                // hands the exception to the completion handler as its error.
                throw;
            }
            catch (OutOfMemoryException outOfMemory)
            {
                throw new VAOutOfMemoryException(outOfMemory.Message, outOfMemory);
            }
            catch (Exception unknown)
            {
                throw new VAUnknownException(unknown.Message, unknown);
            }
        }

        /// <summary>
        /// 顔を除外登録で登録する。
        /// </summary>
        /// <param name="faceIdList">移動させるFaceの配列</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal bool MoveFaceDatasToExclusionPerson(IEnumerable<int> faceIdList)
        {
            // Same packaging as the unregistered move. The faces are later registered as ignored
            // through RegisterIgnoreFaces.
            IDataObject data = new DataObject();
            data.SetData(MoveFaceDatasFaceIdListKey, faceIdList);

            // プログレスダイアログの表示
            return this.ShowProgressDialog(
                data, MoveFaceDatasToExclusionPersonDoWork);
        }

        /// <summary>
        /// 顔を除外登録で登録する。
        /// </summary>
        /// <param name="personIdList">移動先のpersonIdの配列</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal bool MovePersonDatasToExclusionPerson(IEnumerable<int> personIdList)
        {
            IDataObject data = new DataObject();
            data.SetData(MovePersonDatasPersonIdListKey, personIdList);

            // プログレスダイアログの表示
            return this.ShowProgressDialog(
                data, MoveFaceDatasToExclusionPersonDoWork);
        }

        /// <summary>
        /// バックグランド処理で顔を移動させる動作を行います。
        /// </summary>
        /// <param name="sender">何もしない</param>
        /// <param name="e">チャット処理で動作させるデータで、
        /// MessagaWindowWorkerクラス使用する。
        /// MoveFaceDatasToExclusionPersonで作成されたObjectのディクショナリー
        /// MoveFaceDatasToExclusionPersonViewにて(移動させる顔のIdのリスト)
        /// MoveFaceDatasFaceIdListキー、(移動させる人物のPersonIdのリスト)personIdList
        /// キー </param>
        private void MoveFaceDatasToExclusionPersonDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // 引数を設定
                MessageWindowWorker worker = e.Argument as MessageWindowWorker;
                if (worker == null)
                {
                    return;
                }
                e.Result = worker;
                IDataObject data = worker.WorkerParam as IDataObject;
                if (data == null)
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }

                int[] faceIdList
                    = data.GetData(MoveFaceDatasFaceIdListKey) as int[];

                int[] personIdList 
                    = data.GetData(MovePersonDatasPersonIdListKey) as int[];

                if (faceIdList == null
                    && personIdList == null)
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }

                // 子スレッドからVAMessageWindow（生成したスレッドのもの）を制御できない為、Invokeで呼び出して
                // 生成したスレッド上でVAMessageWindowを制御する
                worker.MessageWindow.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    try
                    {
                        // バックグラウンド登録停止
                        CasperHelper.StopBackgroundRegistering();
                        if (faceIdList != null)
                        {   // 顔を指定している場合
                            // Faces are checked first, then persons, in the same way as in the
                            // unregistered move; the helper's bool becomes the dialog result.
                            worker.Result =
                                PersonDBHelper.RegisterIgnoreFaces(faceIdList);
                        }
                        else if (personIdList != null)
                        {   // 人物を指定している場合
                            worker.Result =
                                PersonDBHelper.RegisterIgnorePersons(personIdList);
                        }
                    }
                    catch (Exception)
                    {
                        worker.Result = false;
                    }
                    finally
                    {
                        // バックグラウンド登録開始
                        CasperHelper.StartBackgroundRegistering();
                    }

                }));
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemory)
            {
                throw new VAOutOfMemoryException(outOfMemory.Message, outOfMemory);
            }
            catch (Exception unknown)
            {
                throw new VAUnknownException(unknown.Message, unknown);
            }
        }

        /// <summary>
        /// 顔を移動させるのに、対象となるデータを登録する。
        /// </summary>
        /// <param name="personId">移動先のPersonId</param>
        /// <param name="faceIdList">移動させるFaceの配列</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal bool MoveFaceDatas(int personId, IEnumerable<int> faceIdList)
        {
            // The target person ID is stored boxed under its own key, next to the face ID list;
            // MoveFaceDatas_DoWork requires both.
            IDataObject data = new DataObject();
            data.SetData(MoveFaceDatasPersonIdKey, personId);
            data.SetData(MoveFaceDatasFaceIdListKey, faceIdList);

            // プログレスダイアログの表示
            return this.ShowProgressDialog(data, MoveFaceDatas_DoWork);
        }


        /// <summary>
        /// プログレスダイアログを表示し、ワーカーに渡されたイベントハンドラを実行する。
        /// </summary>
        /// <param name="data">ワーカーに渡すデータ</param>
        /// <param name="workerHandler">
        /// ワーカーに渡される処理を実行するイベントハンドラ</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        private bool ShowProgressDialog(IDataObject data, 
            DoWorkEventHandler workerHandler)
        {
            // The dialog is owned by the application's main window, and the data object travels to
            // the DoWork handler through WorkerParam.
            MessageWindowWorker worker = new MessageWindowWorker();
            worker.MessageWindow = new MessageWindow();
            worker.MessageWindow.Title = ApplicationEnvironment.ApplicationName;
            worker.MessageWindow.Message = Properties.Resources.PersonDialogStatusInProcessing;
            worker.MessageWindow.Owner = System.Windows.Application.Current.MainWindow;
            worker.WorkerParam = data;

            // Both handlers are attached before RunWorkerAsync, so DoWork gets the worker as its
            // argument and the completion handler is sure to run.
            using (BackgroundWorker bw = new BackgroundWorker())
            {
                bw.DoWork += workerHandler;
                bw.RunWorkerCompleted += this.ShowProgressDialog_RunWorkerCompleted;
                bw.RunWorkerAsync(worker);
            }
            // ShowDialog blocks while still pumping messages. That lets the DoWork handler's
            // Dispatcher.Invoke and the posted completion handler run on this thread, and the
            // completion handler's DialogResult assignment ends the wait.
            worker.MessageWindow.ShowDialog();

            // A worker that failed before storing its result counts as a failure.
            return (worker.Result as Nullable<bool>) == true;
        }

        /// <summary>
        /// プログレスダイアログを閉じる
        /// </summary>
        /// <param name="sender">ユニット登録イベントが発生したオブジェクト</param>
        /// <param name="e">アセンブリ参照情報</param>
        private void ShowProgressDialog_RunWorkerCompleted(
            object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result rethrows a DoWork exception wrapped in
                // TargetInvocationException, which the last catch turns into VAUnknownException.
                MessageWindowWorker worker = e.Result as MessageWindowWorker;
                if (worker == null)
                {
                    return;
                }

                // Setting DialogResult on the modal window closes it, which returns control to
                // ShowProgressDialog; the reference is then dropped from the worker.
                worker.MessageWindow.DialogResult = true;
                worker.MessageWindow = null;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemory)
            {
                throw new VAOutOfMemoryException(outOfMemory.Message, outOfMemory);
            }
            catch (Exception unknown)
            {
                throw new VAUnknownException(unknown.Message, unknown);
            }
        }

        /// <summary>
        /// バックグランド処理で顔を移動させる動作を行います。
        /// </summary>
        /// <param name="sender">何もしない</param>
        /// <param name="e">チャット処理で動作させるデータで、
        /// MessagaWindowWorkerクラス使用する。
        /// MoveFaceDatasで作成されたObjectのディクショナリー</param>
        private void MoveFaceDatas_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // 引数を設定
                MessageWindowWorker worker = e.Argument as MessageWindowWorker;
                if (worker == null)
                {
                    return;
                }
                e.Result = worker;
                IDataObject data = worker.WorkerParam as IDataObject;
                if (data == null)
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }

                //--- 必須データの取得

                if (!(data.GetData(MoveFaceDatasPersonIdKey) is int))
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }
                // The type test comes first, so the unboxing cast cannot throw for a missing key
                // or a value of another type; either case reports false instead.
                int targetPersonId = (int)data.GetData(MoveFaceDatasPersonIdKey);

                int[] faceIdList
                    = data.GetData(MoveFaceDatasFaceIdListKey) as int[];
                if (faceIdList == null)
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }

                // 子スレッドからVAMessageWindow（生成したスレッドのもの）を制御できない為、Invokeで呼び出して
                // 生成したスレッド上でVAMessageWindowを制御する
                worker.MessageWindow.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    try
                    {
                        // バックグラウンド登録停止
                        CasperHelper.StopBackgroundRegistering();
                        // The move runs on the window's thread with background registering paused;
                        // an exception, including one from a missing person, becomes false.
                        worker.Result = this.ExecuteMoveFaceDatas(targetPersonId, faceIdList);
                    }
                    catch (Exception)
                    {
                        worker.Result = false;
                    }
                    finally
                    {
                        // バックグラウンド登録開始
                        CasperHelper.StartBackgroundRegistering();
                    }
                }));
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemory)
            {
                throw new VAOutOfMemoryException(outOfMemory.Message, outOfMemory);
            }
            catch (Exception unknown)
            {
                throw new VAUnknownException(unknown.Message, unknown);
            }
        }

        /// <summary>
        /// 渡された顔を移動させる。
        /// </summary>
        /// <param name="personId">移動先</param>
        /// <param name="faceIdList">移動させる顔のリスト</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        private bool ExecuteMoveFaceDatas(int personId, IEnumerable<int> faceIdList)
        {
            // 人物を取る
            PersonData personData = GetPersonData(personId);

            // 顔を取得
            FaceObject[] faces = PersonDBHelper.GetFaceObjects(faceIdList);

            // 移動させる
            int[] retFaceIdList;
            // The helper's out array of resulting face IDs is not used; only its success flag is
            // returned.
            if (!PersonDBHelper.RegisterFaceObjects(
                personData.PersonObject, faces, out retFaceIdList))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定した人物に顔を統合します。
        /// </summary>
        /// <param name="personId">追加先人物のId</param>
        /// <param name="faceIdList">登録する顔</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        public static bool IntegrateFaceDatas(int personId, IEnumerable<int> faceIdList)
        {
            // 人物を取る
            PersonData personData = GetPersonData(personId);

            // 顔を取得
            FaceObject[] faces = PersonDBHelper.GetFaceObjects(faceIdList);

            // 移動させる
            int[] retFaceIdList;
            // Same steps as ExecuteMoveFaceDatas, but static and without a progress dialog or any
            // pause of background registering.
            if (!PersonDBHelper.RegisterFaceObjects(
                personData.PersonObject, faces, out retFaceIdList))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 人を統合するのに、対象となるデータを登録する。
        /// </summary>
        /// <param name="targetPersonId">統合先のPersonId</param>
        /// <param name="personIdList">統合させるPersonIdの配列</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal bool IntegratePersonDatas(int targetPersonId, IEnumerable<int> personIdList)
        {
            // The person list goes under MovePersonDatasPersonIdListKey, which is the key
            // IntegratePersonDatas_DoWork reads back.
            IDataObject data = new DataObject();
            data.SetData(IntegratePersonDatasTargetPersonIdKey, targetPersonId);
            data.SetData(MovePersonDatasPersonIdListKey, personIdList);

            // プログレスダイアログの表示
            return this.ShowProgressDialog(data, IntegratePersonDatas_DoWork);
        }

        /// <summary>
        /// 人を統合します。
        /// </summary>
        /// <param name="targetPerson">統合先の人</param>
        /// <param name="persons">統合させる人</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal static bool IntegratePersonDatas(PersonData targetPerson,
                                                    IEnumerable<PersonData> persons)
        {
            try
            {
                // Any exception from the merge is swallowed and reported as false.
                return PersonDBHelper.IntegratePersons(targetPerson, persons);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 人を統合します。
        /// </summary>
        /// <param name="targetPerson">統合先の人</param>
        /// <param name="personId">統合させるpersonId</param>
        /// <returns>処理結果[成功：true、失敗：false]</returns>
        internal static bool IntegratePersonDatas(PersonData targetPerson, int personId)
        {
            try
            {
                // 統合する人
                List<PersonData> list = new List<PersonData>();
                // The single ID is looked up and wrapped in a one-item list, so the same helper
                // merge is used as for several persons; failures return false.
                PersonData person = PersonDBHelper.GetPersonData(personId);
                list.Add(person);
                return PersonDBHelper.IntegratePersons(targetPerson, list);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// バックグランド処理で人を移動させる動作を行います。
        /// </summary>
        /// <param name="sender">何もしない</param>
        /// <param name="e">チャット処理で動作させるデータで、
        /// MessagaWindowWorkerクラス使用する。
        /// IntegratePersonDatasで作成されたObjectのディクショナリー
        /// 統合先のPersonIdはIntegratePersonDatasTargetPersonIdKey、
        /// 統合させるpersonIdのリストはpersonIdList</param>
        private void IntegratePersonDatas_DoWork(
            object sender, DoWorkEventArgs e)
        {
            try
            {
                // 引数を設定
                MessageWindowWorker worker = e.Argument as MessageWindowWorker;
                if (worker == null)
                {
                    return;
                }
                e.Result = worker;
                IDataObject data = worker.WorkerParam as IDataObject;
                if (data == null)
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }

                //--- 必須データの取得

                if (!(data.GetData(IntegratePersonDatasTargetPersonIdKey) is int))
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }
                // The type test before the unboxing cast means a missing or non-int target ID
                // reports false instead of throwing.
                int targetPersonId = (int)data.GetData(IntegratePersonDatasTargetPersonIdKey);

                int[] personIdList
                    = data.GetData(MovePersonDatasPersonIdListKey) as int[];
                if (personIdList == null)
                {
                    // 処理結果
                    worker.Result = false;
                    return;
                }

                // 子スレッドからVAMessageWindow（生成したスレッドのもの）を制御できない為、Invokeで呼び出して
                // 生成したスレッド上でVAMessageWindowを制御する
                worker.MessageWindow.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    try
                    {
                        // バックグラウンド登録停止
                        CasperHelper.StopBackgroundRegistering();

                        // personIdList → List<PersonData>に変換
                        List<PersonData> persons = new List<PersonData> { };
                        PersonData person;
                        // Every ID is resolved one by one in list order, with no skip for lookups
                        // that return null; the target is resolved separately just before merging.
                        foreach (int id in personIdList)
                        {
                            person = GetPersonData(id);
                            persons.Add(person);
                        }

                        // The static overload catches merge exceptions itself, so the outer catch
                        // only sees failures from the lookups above.
                        worker.Result = IntegratePersonDatas(GetPersonData(targetPersonId), persons);
                    }
                    catch (Exception)
                    {
                        worker.Result = false;
                    }
                    finally
                    {
                        // バックグラウンド登録開始
                        CasperHelper.StartBackgroundRegistering();
                    }
                }));
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemory)
            {
                throw new VAOutOfMemoryException(outOfMemory.Message, outOfMemory);
            }
            catch (Exception unknown)
            {
                throw new VAUnknownException(unknown.Message, unknown);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// ユニットツリーのノードを作成を依頼する。
        /// </summary>
        /// <param name="person">追加する人物</param>
        internal void RequestCreateTreeNode(PersonData person)
        {
            // The dictionary carries the caption, view name and three icon states for the new
            // node.
            Dictionary<string, object> data = this.CreateNodeDictionary(person);

            RequestParam param = new RequestParam();
            // The target name is left null. The bool sent after the dictionary is false, and its
            // meaning lies with the receiving unit.
            param.TargetName = null;
            param.ActionName = "CreateTreeNode";
            param.InParams = new List<Tuple<Type, object>>();
            param.InParams.Add(new Tuple<Type, object>(
                typeof(Dictionary<string, object>), data));
            param.InParams.Add(new Tuple<Type, object>(typeof(bool), false));
            uint rtn = PersonAddOnMain.IBaseUnitController.RequestProcess(param);
            if (!VAResultCode.IsSuccess(rtn))
            {
                switch (VAResultCode.GetResult(rtn))
                {
                    case VAResultCode.Result.OutOfMemory:
                        throw new VAOutOfMemoryException();
                    case VAResultCode.Result.DiskFull:
                        throw new VADiskFullException();
                    case VAResultCode.Result.ApplicationFileError:
                        throw new VAApplicationFileException();
                    default:
                        // 未定義エラー
                        throw new VAUnknownException();
                }
            }
        }

        /// <summary>
        /// ツリーノード作成パラメータのディクショナリーを作成する。
        /// </summary>
        /// <param name="person">情報を取得するユーザー情報オブジェクト</param>
        /// <returns>ツリーノード作成パラメータのDictionary</returns>
        private Dictionary<string, object> CreateNodeDictionary(PersonData person)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // ViewName joins the registered person view type, a slash and the person ID, the same
            // type string CreateView checks before parsing the ID.
            param.Add("ViewId", "RegisteredPerson");
            param.Add("ViewName", CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson
                + "/" + person.ID);
            param.Add("Caption", person.Name);
            param.Add("NodeId", "Person");
            // All three icons come from the primary face's full path, so PrimaryFaceData must be
            // set before a node is requested.
            ImageSource iconImage = CommonEventMethod.CreateTreeNodeIcon(person.PrimaryFaceData.FullPath, CommonEventGlobalMenuIconType.Normal);
            param.Add("IconImage", iconImage);
            ImageSource iconImageMouseOver = CommonEventMethod.CreateTreeNodeIcon(person.PrimaryFaceData.FullPath, CommonEventGlobalMenuIconType.MouseOver);
            param.Add("IconImageMouseOver", iconImageMouseOver);
            ImageSource iconImageButtonDown = CommonEventMethod.CreateTreeNodeIcon(person.PrimaryFaceData.FullPath, CommonEventGlobalMenuIconType.ButtonDown);
            param.Add("IconImageButtonDown", iconImageButtonDown);
            return param;
        }

        /// <summary>
        /// ユニットツリーのノードを更新を依頼する。
        /// </summary>
        internal static void RequestUpdateTreeNode()
        {
            // Only the "RegisteredPerson" view ID is sent; failure codes throw the same exceptions
            // as RequestCreateTreeNode.
            RequestParam param = new RequestParam();
            param.TargetName = null;
            param.ActionName = "UpdateTreeNode";
            param.InParams = new List<Tuple<Type, object>>();
            param.InParams.Add(new Tuple<Type, object>(typeof(string), "RegisteredPerson"));
            uint rtn = PersonAddOnMain.IBaseUnitController.RequestProcess(param);
            if (!VAResultCode.IsSuccess(rtn))
            {
                switch (VAResultCode.GetResult(rtn))
                {
                    case VAResultCode.Result.OutOfMemory:
                        throw new VAOutOfMemoryException();
                    case VAResultCode.Result.DiskFull:
                        throw new VADiskFullException();
                    case VAResultCode.Result.ApplicationFileError:
                        throw new VAApplicationFileException();
                    default:
                        // 未定義エラー
                        throw new VAUnknownException();
                }
            }
        }
        #endregion

        #region Command

        /// <summary>
        /// 人物名編集用のテキストボックスが含まれているサムネイルが
        /// 編集モードとなっているかどうかを返却する
        /// </summary>
        /// <returns>サムネイルが編集モードとなっているかどうか</returns>
        internal bool HasEditingTextBoxThumbnail()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }

            // With no view, nothing is considered to be in name-editing mode.
            return this.CurrentViewController.HasEditingTextBoxView();
        }

        /// <summary>
        /// 人物の名前編集をキャンセルします
        /// </summary>
        internal void CancelEditName()
        {
            if (this.CurrentViewController == null)
            {
                return;
            }
            this.CurrentViewController.CancelEditName();
        }        

        /// <summary>
        /// サムネイル表示モードの変更ボタンの変更を行います。
        /// </summary>
        /// <param name="isEnabled">true：使用可、false:使用不可</param>
        internal void ChangeThumbnailViewModeButton(bool isEnabled)
        {
            // No null check: a Create*View call must have set PersonControlViewController.
            this.PersonControlViewController.ThumbnailViewModeButtonIsEnabled = isEnabled;
        }

        /// <summary>
        /// 人物表示で使われる設定値を保存します
        /// </summary>
        internal void SavePersonSettings()
        {
            if (this.CurrentViewController == null)
            {
                return;
            }

            this.CurrentViewController.SavePersonSettings();
        }

        /// <summary>
        /// 登録済み人物グループ表示コントロールを生成します。
        /// </summary>
        private void CreateRegisteredPersonGroupView()
        {
            // The group view is loaded with every named person from the database. The model is
            // filled and assigned before the controller becomes current and its view is created
            // with this class as its owner.
            PersonData[] personDatas = PersonDBHelper.GetPersonDatas(DBDefines.PersonStateNamed);
            RegisteredPersonModel registeredPersonModel = new RegisteredPersonModel();
            registeredPersonModel.AddPersonDatas(personDatas);
            RegisteredPersonGroupViewController registeredPersonGroupViewController = 
                new RegisteredPersonGroupViewController();
            registeredPersonGroupViewController.Model = registeredPersonModel;
            this.CurrentViewController = registeredPersonGroupViewController;
            this.CurrentViewController.CreateView(this.OwnerWindow, this);


            // Zoom and view-mode commands are bound to the controller just created. Assigning
            // through the property initializes it, and the group view alone hides the view-mode
            // button.
            PersonControlViewController personControlViewController =
                new PersonControlViewController(
                new ZoomCommand(this.CurrentViewController),
                new ViewModeChangeCommand(this.CurrentViewController));
            this.PersonControlViewController = personControlViewController;
            this.PersonControlViewController.ThumbnailViewModeButtonVisibility = Visibility.Collapsed;
            this.BottomView.DataContext = personControlViewController;
        }

        /// <summary>
        /// 登録済み人物表示コントロールを生成します。
        /// </summary>
        /// <param name="personId">表示する人物のId</param>
        private void CreateRegisteredPersonView(int personId)
        {
            // The single-person model holds exactly one entry: whatever the database returns for
            // the given ID.
            PersonData[] personDatas = new PersonData[]{ 
                PersonDBHelper.GetPersonData(personId)};
            RegisteredPersonModel registeredPersonModel = new RegisteredPersonModel();
            registeredPersonModel.AddPersonDatas(personDatas);
            RegisteredPersonViewController registeredPersonViewController =
                new RegisteredPersonViewController();
            registeredPersonViewController.Model = registeredPersonModel;
            this.CurrentViewController = registeredPersonViewController;
            this.CurrentViewController.CreateView(this.OwnerWindow, this);

            PersonControlViewController personControlViewController =
                new PersonControlViewController(
                new ZoomCommand(this.CurrentViewController),
                new ViewModeChangeCommand(this.CurrentViewController));
            this.PersonControlViewController = personControlViewController;            
            this.BottomView.DataContext = personControlViewController;
        }

        /// <summary>
        /// 無題の人物表示コントロールを生成します。
        /// </summary>
        private void CreateUnregisteredPersonView()
        {
            // The unregistered view is loaded with persons in the PersonStateUnknown state.
            PersonData[] personDatas = PersonDBHelper.GetPersonDatas(DBDefines.PersonStateUnknown);
            UnregisteredPersonModel unregisterdPersonModel = new UnregisteredPersonModel();
            unregisterdPersonModel.AddPersonDatas(personDatas);
            UnregisteredPersonViewController unregisterdPersonViewController =
                new UnregisteredPersonViewController();
            unregisterdPersonViewController.Model = unregisterdPersonModel;
            this.CurrentViewController = unregisterdPersonViewController;
            this.CurrentViewController.CreateView(this.OwnerWindow, this);

            PersonControlViewController personControlViewController =
                new PersonControlViewController(
                new ZoomCommand(this.CurrentViewController),
                new ViewModeChangeCommand(this.CurrentViewController));
            this.PersonControlViewController = personControlViewController;
            this.BottomView.DataContext = personControlViewController;
        }

        /// <summary>
        /// 除外人物マスター表示コントロールを生成します。
        /// </summary>
        private void CreateExclusionPersonView()
        {
            ExclusionPersonViewController exclusionPersonViewController =
                new ExclusionPersonViewController();
            // Unlike the other three views, the exclusion controller is initialized explicitly and
            // gets no model here.
            exclusionPersonViewController.Initialize();
            this.CurrentViewController = exclusionPersonViewController;
            this.CurrentViewController.CreateView(this.OwnerWindow, this);

            PersonControlViewController personControlViewController =
                new PersonControlViewController(
                new ZoomCommand(this.CurrentViewController),
                new ViewModeChangeCommand(this.CurrentViewController));
            this.PersonControlViewController = personControlViewController;
            this.BottomView.DataContext = personControlViewController;
        }

        /// <summary>
        /// 開くが有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteOpen()
        {
            if (CurrentViewController == null)
            {
                return false;
            }
            return CurrentViewController.CanExecuteOpen();
        }

        /// <summary>
        /// リネームが有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteRename()
        {
            if (CurrentViewController == null)
            {
                return false;
            }
            return CurrentViewController.CanExecuteRename();
        }

        /// <summary>
        /// 削除が有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteDelete()
        {
            if (CurrentViewController == null)
            {
                return false;
            }
            // In the group view, whether delete is enabled follows the exclusion check instead of
            // the view's own delete check.
            if (CurrentViewController.ViewType == PersonViewType.RegisteredPersonGroupView)
            {
                return CanExecuteExclusionPerson();
            }
            return CurrentViewController.CanExecuteDelete();
        }

        /// <summary>
        /// 印刷が有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecutePrint()
        {
            if (CurrentViewController == null)
            {
                return false;
            }
            return CurrentViewController.CanExecutePrint();
        }

        /// <summary>
        /// 全選択が有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteSelectAll()
        {
            if (CurrentViewController == null)
            {
                return false;
            }
            return CurrentViewController.CanExecuteSelectAll();
        }

        /// <summary>
        /// コンテクストメニューで全選択が有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteContextMenuSelectAll()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }
            return this.CurrentViewController.CanExecuteContextMenuSelectAll();
        }

        /// <summary>
        /// フォルダを開くが有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteOpenFolder()
        {
            if (CurrentViewController == null)
            {
                return false;
            }
            return CurrentViewController.CanExecuteOpenFolder();
        }

        /// <summary>
        /// 除外登録が有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteExclusionPerson()
        {
            if (CurrentViewController == null)
            {
                return false;
            }
            return CurrentViewController.CanExecuteExclusionPerson();
        }

        /// <summary>
        /// サムネイルの表示モードが可能かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanChangeThumbnailMode()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }
            return this.CurrentViewController.CanChangeThumbnailMode();
        }

        /// <summary>
        /// ソートが有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteSort()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }
            return this.CurrentViewController.CanExecuteSort();
        }

        /// <summary>
        /// グループソートが有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteGroupSort()
        {
            // The result stays false when no view exists; otherwise the view decides.
            bool isEnable = false;

            if (CurrentViewController != null)
            {
                isEnable = CurrentViewController.CanExecuteGroupSort();
            }

            return isEnable;
        }

        /// <summary>
        /// 評価設定が有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteSetRate()
        {
            if (CurrentViewController == null)
            {
                return false;
            }
            return CurrentViewController.CanExecuteSetRate();
        }

        /// <summary>
        /// 画像補正が有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteImageFix()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }
            return this.CurrentViewController.CanExecuteImageFix();
        }

        /// <summary>
        /// コンテクストメニューでソートが有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteContextMenuSort()
        {
            if (this.CurrentViewController == null)
            {
                return false;
            }
            return this.CurrentViewController.CanExecuteContextMenuSort();
        }

        /// <summary>
        /// コンテクストメニューでグループソートが有効かどうかの判定を行います。
        /// </summary>
        /// <returns>動作可：true、動作不可能：false</returns>
        internal bool CanExecuteContextMenuGroupSort()
        {
            bool isEnable = false;

            if (CurrentViewController != null)
            {
                isEnable = CurrentViewController.CanExecuteContextMenuGroupSort();
            }

            return isEnable;
        }

        /// <summary>
        /// 指定したサムネイル表示を削除する。
        /// </summary>
        public void DisposeDragData()
        {
            // Uses the same warning guard as the other commands before the view releases its drag
            // data.
            if (this.CurrentViewController == null)
            {
                // パラメータが不正です。
                VAMessageBox.Show(this.OwnerWindow, Properties.Resources.WarningInternalError,
                    MessageBoxImage.Hand);
                return;
            }

            this.CurrentViewController.DisposeDragData();
        }
        #endregion
    }
}
