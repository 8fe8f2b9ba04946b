#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson.ContextMenu;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

using CASPERUtility;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Helper.DetailView;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

#endregion//using

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
#region using

#endregion//using

  /// <summary>
  /// 未登録人物ビューコントローラクラス
  /// </summary>
  internal class UnregisteredPersonViewController : PersonViewControllerBase
  {
    #region フィールド
    /// <summary>
    /// ドラッグ＆ドロップのドラッグ処理で使用するデータオブジェクト
    /// </summary>
    private IDataObject _DragDropData = null;
    /// <summary>
    /// 選択状態の人物ビューモデル
    /// </summary>
    private PersonDataViewModel _CurrentPersonDataViewModel = null;
    /// <summary>
    /// 最前面の顔ビューモデル
    /// </summary>
    private FaceDataViewModel _CurrentFaceDataViewModel = null;
    /// <summary>
    /// 人物リスト内で選択されているアイテムのコレクション
    /// </summary>
    private IList selectedItems = null;
    /// <summary>
    /// 人物リスト内で選択されているアイテム
    /// </summary>
    private object selectedItem = null;
    #endregion//フィールド


    #region プロパティ
    /// <summary>
    /// ドラッグ＆ドロップのドラッグ処理で使用するデータオブジェクトを取得および設定します。 
    /// </summary>
    public IDataObject DragDropData
    {
      get
      {
        return this._DragDropData;
      }
      set
      {
        // Notification is raised only when a different object is assigned, so setting the same
        // data object twice is silent; ExecutePreviewDragCommand assigns a freshly built object
        // for every drag.
        if (this._DragDropData != value)
        {
          this._DragDropData = value;
          OnPropertyChanged("DragDropData");
        }
      }
    }

    /// <summary>
    /// 選択状態の人物ビューモデルを取得および設定します。
    /// </summary>
    public PersonDataViewModel CurrentPersonDataViewModel
    {
      get
      {
        return this._CurrentPersonDataViewModel;
      }
      set
      {
        // PersonDataViewModelChanged writes the owner of whichever face changed selection or focus
        // here, and the group focus-move methods locate this entry in PersonDataViewModelList to
        // find the neighbouring group.
        if (this._CurrentPersonDataViewModel != value)
        {
          this._CurrentPersonDataViewModel = value;
          OnPropertyChanged("CurrentPersonDataViewModel");
        }
      }
    }

    /// <summary>
    /// 最前面の顔ビューモデルを取得および設定します。
    /// </summary>
    public FaceDataViewModel CurrentFaceDataViewModel
    {
      get
      {
        return this._CurrentFaceDataViewModel;
      }
      set
      {
        // Filled from GetFocusedThumbnail, so it can be null; the focus-move CanExecute methods
        // dereference it only after HasFocusedThumbnail has returned true.
        if (this._CurrentFaceDataViewModel != value)
        {
          this._CurrentFaceDataViewModel = value;
          OnPropertyChanged("CurrentFaceDataViewModel");
        }
      }
    }

    /// <summary>
    /// 右クリックのメニュー項目ビューモデルのコレクションを取得および設定します。 
    /// </summary>
    public ObservableCollection<ContextMenuItemViewModel> ContextMenuItemViewModels { get; set; }

    /// <summary>
    /// 詳細ビュー表示時の右クリックのメニュー項目ビューモデルのコレクションを取得および設定します。 
    /// </summary>
    public ObservableCollection<ContextMenuItemViewModel> ContextMenuItemViewModelsDetailView { get; set; }

    /// <summary>
    /// 人物リスト内で選択されているアイテム群を取得および設定します。
    /// </summary>
    public IList SelectedItems
    {
      get { return this.selectedItems; }
      set
      {
        // The incoming list is not kept: a new List<FaceDataViewModel> is built holding only faces
        // whose owning person view model is still in PersonDataViewModelList. For example, a UI
        // selection of three faces where one belongs to a person already dragged away stores two.
        // Every item must be a FaceDataViewModel because foreach casts each one. A null value
        // stores null rather than an empty list, which is why the other methods test SelectedItems
        // for null first.
        IList items = null;
        if (value != null)
        {
          items = new List<FaceDataViewModel>();
          foreach (FaceDataViewModel item in value)
          {
            if (PersonDataViewModelList.Contains(item.PersonDataViewModel))
            {
              items.Add(item);
            }
          }
        }
        this.selectedItems = items;
        OnPropertyChanged("SelectedItems");
      }
    }

    /// <summary>
    /// 人物リスト内で選択されているアイテムを取得および設定します。 
    /// </summary>
    public object SelectedItem
    {
      get { return this.selectedItem; }
      set
      {
        // Null is accepted without checks; a non-null value must be a FaceDataViewModel and is
        // stored only if its person is still listed. Otherwise the previous item is kept.
        FaceDataViewModel item = value as FaceDataViewModel;
        if (value == null || PersonDataViewModelList.Contains(item.PersonDataViewModel))
        {
          this.selectedItem = value;
        }
        // Raised even when the new value was rejected, so listeners re-read whatever value is
        // actually held.
        OnPropertyChanged("SelectedItem");
      }
    }

    /// <summary>
    /// 人物ごとの主顔情報のコレクションを取得および設定します。
    /// </summary>
    public PrimaryFaceDataViewModelList PrimaryFaceCollection { get; set; }

    /// <summary>
    /// 未登録者顔ビューの並び順ID群を取得します。 
    /// </summary>
    internal IList<int> FaceIDList { get; private set; }
    #endregion//プロパティ

    #region 各種メソッド

    #region コンストラクタ
    /// <summary>
    /// インスタンスを構築します。
    /// </summary>
    internal UnregisteredPersonViewController()
    {
      // ViewType is set before any person view model exists, since AddPersonDataViewModel and
      // OnPersonDataListCollectionChanged pass it into every PersonDataViewModel they construct.
      ViewType = PersonViewType.UnregisteredPersonView;
      // OnUninitialize detaches this handler again.
      this.PropertyChanged += UnregisteredPersonViewPropertyChanged;

      // メニューアイテム作成
      CreateContextMenuItems();
      // Both menu sets are built once here and bound later: the list view uses
      // ContextMenuItemViewModels, and CreateDetailView binds the detail-view set.
      CreateContextMenuItemsDetailView();

      // アクションボタン作成
      CreateActionButtons(PersonRes.Resources.PersonExpandActionItems, ActionButtonCollection);
      // The second collection is the one CreateDetailView wraps into the detail view's
      // ConvertedActionButtonPanel.
      CreateActionButtons(PersonRes.Resources.PersonDetailViewActionItems, ActionButtonCollectionDetailView);

      // 更新通知待合せをセット(登録人物の登録済準備中状態の解除を発行したオブジェクトが保持して、待合せする)
      PersonAddOnMain.ApplicationCurrentDataModel.TransitHoldObject = this.GetType();

      // The handler is run once by hand with a Reset event before it is subscribed, so the
      // interrupt panel matches the starting list. An empty list requests the panel; Reset reaches
      // only the default branch, so no handlers are attached here.
      PersonDataViewModelList_CollectionChanged(PersonDataViewModelList, new NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
      // Detached first thing in OnUninitialize so that clearing the list during shutdown does not
      // keep toggling the interrupt panel.
      PersonDataViewModelList.CollectionChanged += PersonDataViewModelList_CollectionChanged;
    }
    #endregion//コンストラクタ

    #region パブリックメソッド
    /// <summary>
    /// ビューを作成します。 
    /// </summary>
    /// <param name="owner">オーナービュー</param>
    /// <param name="controller">人物情報コントローラ</param>
    public override void CreateView(Window owner, PersonController controller)
    {
      // The base call must come first; if it leaves Model null, the view-open counter is not
      // incremented.
      base.CreateView(owner, controller);

      if (Model == null)
      {
        return;
      }

      // 人物ビューを開いた時の情報採取処理 
      PersonAddOnMain.Survey.IncrementCounterInfo(PersonAddOnMain.Survey.ItemNameLaunchPV);
    }

    /// <summary>
    /// 詳細ビューを作成します。 
    /// </summary>
    public override Dictionary<AddOnViewType, object> CreateDetailView()
    {
      // 詳細ビュー用のコンテキスト生成
      DetailViewSettings context = new DetailViewSettings();

      // The detail view is owned by the same window the list view was created for.
      context.OwnerWindow = OwnerWindow;

      // One dictionary is built per face, walking persons and then faces in display order. Each
      // holds the file path and the face view model under "CurrentFaceKey", which
      // ChangeViewModelProperty reads back when the detail view reports its current item.
      IList<Dictionary<string, object>> fullPaths = new List<Dictionary<string, object>>();
      Dictionary<string, object> selected = null;

      foreach (PersonDataViewModel personViewModel in PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          var fullPath = new Dictionary<string, object>();
          fullPath.Add(DetailViewConstants.DetailViewFileFullPathKey, faceViewModel.FileData.FullPath);
          fullPath.Add("CurrentFaceKey", faceViewModel);

          // Only selected faces can become the starting item of the detail view.
          if (faceViewModel.IsSelected)
          {
            // A focused selected face wins, otherwise the first selected face is used. With faces
            // A (selected) and B (selected and focused), B is chosen; with A and C both selected
            // and neither focused, A stays.
            if (faceViewModel.IsFocused || selected == null)
            {
              selected = fullPath;
            }
          }

          fullPaths.Add(fullPath);
        }
      }

      // The list order passed here is the display order, so index positions in the detail view
      // match the thumbnails.
      context.SetPathList(fullPaths);
      // IndexOf compares references, so selected must be one of the dictionaries just added; when
      // nothing is selected it is null and SelectedIndex becomes -1.
      context.SelectedIndex = fullPaths.IndexOf(selected);
      // The detail view calls back UpdateAction to sync selection to its current item and
      // DeleteAction to run ExecuteExclusionPerson on it.
      context.CloseAction = CloseAction;
      context.UpdateAction = UpdateAction;
      context.DeleteAction = DeleteAction;
      context.IBaseUnitController = PersonAddOnMain.IBaseUnitController;

      // ビューを生成して返す
      VAContextMenu contextMenu = new VAContextMenu();
      // The detail view gets its own reduced menu set from CreateContextMenuItemsDetailView; the
      // styles are looked up by resource key.
      contextMenu.ItemsSource = this.ContextMenuItemViewModelsDetailView;
      contextMenu.Style = ResourceUtilities.TryFindResource<Style>("PersonContextMenuStyle");
      contextMenu.ItemContainerStyle = ResourceUtilities.TryFindResource<Style>("PersonContextMenuItemStyle");
      context.ContextMenu = contextMenu;

      //DetailViewの登録完了ボタン
      context.ActionButtonView = new ConvertedActionButtonPanel(this.ActionButtonCollectionDetailView, this.ItemTemplateSelector, this.ItemsRelativeCommand);

      // The frame returns a dictionary keyed by DetailViewConstants entries, and each is indexed
      // directly below, so all three keys must be present.
      var result = this.DetailViewFrame.CreateDetailView(context);

      // The frame's file-menu entry is exposed to the add-on host as its ManipulationView.
      Dictionary<AddOnViewType, object> returnValue = new Dictionary<AddOnViewType, object>();
      returnValue.Add(AddOnViewType.WorkshopView, result[DetailViewConstants.DetailViewWorkshopViewKey]);
      returnValue.Add(AddOnViewType.ControlView, result[DetailViewConstants.DetailViewControlViewKey]);
      returnValue.Add(AddOnViewType.ManipulationView, result[DetailViewConstants.DetailViewFileMenuKey]);

      // 詳細表示フラグを立てる
      isDetailViewing = true;
      // With isDetailViewing set, name editing and group sort are refused, RemoveAllPerson closes
      // the detail view first, and ExecuteExclusionPerson deletes the current detail item.
      isPersonRegisterMode = false;
      return returnValue;
    }

    /// <summary>
    /// サムネイルの移動倍率を更新します。 
    /// </summary>
    /// <param name="rate">移動倍率</param>
    /// <returns>倍率更新可否</returns>
    internal override bool UpdateThumbnailSize(double rate)
    {
      // Returns false without a model so callers can tell the rate was not applied.
      if (Model == null)
      {
        return false;
      }
      // The rate is written to every face view model, not only the selected ones.
      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          faceViewModel.ThumbnailImageRate = rate;
        }
      }
      return true;
    }

    /// <summary>
    /// 新規人物を追加して、画面更新を行います。 
    /// </summary>
    /// <param name="personData">新規登録対象の人物データ</param>
    internal void RegisteredPerson(PersonData personData)
    {
      // Unlike AddPerson, no person-state check is made here, and nothing happens when there is no
      // model.
      if (Model != null)
      {
        Model.PersonDataList.Add(personData);
      }
    }

    /// <summary>
    /// 人物を追加します。 
    /// </summary>
    /// <param name="personData">人物データ</param>
    internal override void AddPerson(PersonData personData)
    {
      // A null person is ignored.
      if (personData == null)
      {
        return;
      }
      else if (personData.PersonObject.PersonState == DBDefines.PersonStateUnknown)
      {
        // Only persons in the unknown state belong in this view; persons in any other state are
        // dropped silently.
        Model.PersonDataList.Add(personData);
      }
    }

    /// <summary>
    /// 顔情報を追加します。 
    /// </summary>
    /// <param name="faceData">追加する顔データ</param>
    /// <returns>追加した顔情報のビューモデル</returns>
    internal override FaceDataViewModel AddFace(FaceData faceData)
    {
      // Stays null, and is returned as null, when the person is not unknown or no matching face
      // view model is found.
      FaceDataViewModel faceDataViewModel = null;
      // Faces of persons in any other state are ignored, and the panel is not refreshed for them.
      if (faceData.PersonData.PersonObject.PersonState == DBDefines.PersonStateUnknown)
      {
        // The face is added to the model first; the loop below then looks for a face view model
        // with the same ID under the matching person.
        faceData.PersonData.FaceList.Add(faceData);

        // 更新のアニメーション用取得
        foreach (PersonDataViewModel personDataViewModel in this.PersonDataViewModelList)
        {
          if (personDataViewModel.PersonId == faceData.PersonData.ID)
          {
            foreach (FaceDataViewModel faceViewModel in personDataViewModel.ThumbnailViewItemViewModels)
            {
              if (faceViewModel.FaceData.FaceObject.FaceId == faceData.FaceObject.FaceId)
              {
                // The returned view model is wired to PersonDataViewModelChanged so its selection
                // and focus changes update the current person, face and information area.
                faceViewModel.PropertyChanged += new PropertyChangedEventHandler(PersonDataViewModelChanged);
                faceDataViewModel = faceViewModel;
                break;
              }
            }
            // The search stops at the first person with a matching ID whether or not the face was
            // found inside it.
            break;
          }
        }
        // 顔情報登録完了後パネル更新呼び出し
        if (UpdatePanelCommand != null)
        {
          // The panel is refreshed only for faces that were actually added.
          UpdatePanelCommand.Execute(null);
        }
      }
      return faceDataViewModel;
    }

    /// <summary>
    /// すべての人物を削除します。
    /// </summary>
    internal override void RemoveAllPerson()
    {
      // 詳細ビュー表示中は閉じる
      if (isDetailViewing)
      {
        // The detail view is closed before the base class clears the data it shows.
        CloseDetailView();
      }

      // After the base call, selection and FaceIDList still refer to faces that are gone, so both
      // are emptied next.
      base.RemoveAllPerson();

      // Clear acts on the filtered copy held by this class, not on the list the UI passed to the
      // SelectedItems setter.
      if (SelectedItems != null)
      {
        SelectedItems.Clear();
      }
      SelectedItem = null;

      // FaceIDList is null only before the first InitializePersonDataViewModelList.
      if (FaceIDList != null)
      {
        FaceIDList.Clear();
      }

      // The view-mode button is refreshed to match the now empty selection.
      ChangeThumbnailViewModeButton();
    }

    /// <summary>
    /// 顔情報を削除します。 
    /// </summary>
    /// <param name="faceObjectList">顔オブジェクト</param>
    internal override void RemoveRelativeFaceData(IList<FaceObject> faceObjectList)
    {
      // For each removed face object, at most one matching selected face view model is taken out
      // of the selection.
      foreach (FaceObject faceObj in faceObjectList)
      {
        // Without a selection there is nothing to remove, so the whole outer loop stops.
        if (SelectedItems == null) { break; }

        // Matching is by face ID rather than by reference, since the face objects come from the
        // caller.
        foreach (var selectItem in SelectedItems)
        {
          var faceItem = selectItem as FaceDataViewModel;

          if (faceItem == null) { continue; }
          if (faceItem.FaceData.FaceObject.FaceId == faceObj.FaceId)
          {
            // The break right after Remove is required: continuing the foreach over a list that
            // has just changed would make the enumerator throw.
            this.selectedItems.Remove(faceItem);
            break;
          }
        }
      }
      // Called even when nothing was removed, so the button always reflects the current selection.
      ChangeThumbnailViewModeButton();
    }

    /// <summary>
    /// 人物名変更完了を行います。 
    /// </summary>
    internal override void CancelEditName()
    {
      // Only the first edit found is cancelled. A person whose group name is being edited takes
      // precedence over its own faces and over all later persons.
      foreach (PersonDataViewModel personDataViewModel in this.PersonDataViewModelList)
      {

        //グループ名を編集中の場合
        if (personDataViewModel.IsEditing)
        {
          // Setting IsEditTextCancel before IsEditing is cleared marks the end of the edit as a
          // cancel rather than a commit.
          personDataViewModel.PrimaryFaceDataViewModel.IsEditTextCancel = true;
          personDataViewModel.IsEditing = false;
          personDataViewModel.IsOpen = false;
          return;
        }

        // A thumbnail edit counts only while the face view model's HasFocus is false, the same
        // test GetEditingFaceDataViewModel uses.
        foreach (FaceDataViewModel faceViewModel in personDataViewModel.ThumbnailViewItemViewModels)
        {
          //サムネイルの名前を編集中の場合
          if (faceViewModel.HasFocus == false && faceViewModel.IsEditing)
          {
            faceViewModel.IsEditTextCancel = true;
            faceViewModel.IsEditing = false;
            return;
          }
        }
      }
    }


    /// <summary>
    /// 内部で保持しているデータを最新に更新します 
    /// </summary>
    internal override void UpdateInnerDatas()
    {
      // 未登録顔ビュー並び順ID群を更新
      IList<int> tempIDs = new List<int>();
      // FaceIDList is rebuilt in display order, persons first and then faces within each. For
      // example, P1 with faces 10 and 11 followed by P2 with face 7 gives [10, 11, 7].
      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          tempIDs.Add(faceViewModel.FaceData.FaceObject.FaceId);
        }
      }
      // FaceIDList must already exist here. The old list is emptied before it is replaced, so any
      // caller still holding that reference sees it empty.
      FaceIDList.Clear();
      FaceIDList = tempIDs;
    }


    /// <summary>
    /// サムネイルのフォーカスをセットします。 
    /// </summary>
    /// <param name="faceDataViewModel">ターゲットの<c>FaceDataViewModel</c></param>
    internal override void SetThumbnailFocus(FaceDataViewModel faceDataViewModel)
    {
      // Setting IsFocused raises PropertyChanged on the face, which runs
      // PersonDataViewModelChanged and updates the current person and face.
      if (faceDataViewModel != null)
      {
        faceDataViewModel.IsFocused = true;

        // SelectedItem is reassigned only on a change; the setter may still reject a face whose
        // person is no longer listed.
        if (SelectedItem != faceDataViewModel)
        {
          this.SelectedItem = faceDataViewModel;
        }
      }
      else
      {
        // A null target clears the focused item so the information area has nothing to show.
        this.SelectedItem = null;
      }
    }

    /// <summary>
    /// 顔情報の更新によるビュー更新
    /// </summary>
    /// <param name="updatedCasperObjects">更新した顔情報</param>
    internal override void UpdateViewByFaceUpdated(UpdatedCasperObjects updatedCasperObjects)
    {
      // The unknown-state persons are reloaded from the database so updated faces can be matched
      // against fresh data; if there are none, nothing is updated.
      PersonData[] personDatas = PersonDBHelper.GetPersonDatas(DBDefines.PersonStateUnknown);
      if (personDatas.Length == 0)
      {
        return;
      }

      // Collects persons whose primary face changed, each at most once.
      IList<PersonData> updatePersonDatas = new List<PersonData>();

      foreach (FaceObject updatedFaceObject in updatedCasperObjects.UpdatedFaceObjects)
      {
        // Faces that have no view model in this view are skipped.
        FaceDataViewModel faceDataViewModel = GetFaceDataViewModel(updatedFaceObject.FaceId);
        if (faceDataViewModel != null)
        {
          FaceData updatedFaceData = null;
          // The first person in the database result that owns the face ID supplies the updated
          // face data.
          foreach (PersonData personData in personDatas)
          {
            updatedFaceData = personData.GetFaceData(updatedFaceObject.FaceId);
            if (updatedFaceData != null)
            {
              break;
            }
          }

          // If the database no longer has the face under an unknown person, the view model keeps
          // its old data.
          if (updatedFaceData != null)
          {
            faceDataViewModel.FaceData = updatedFaceData;

            // In face mode the thumbnail is hidden and its data model rebuilt from the new face
            // data, presumably to redraw the face area.
            if (PersonAddOnMain.CurrentDataModel.CurrentThumbnailMode == ThumbnailMode.Face)
            {
              faceDataViewModel.ThumbnailDataModel.ThumbnailVisibility = Visibility.Collapsed;
              faceDataViewModel.UpdateThumbnailItemDataModel(updatedFaceData);
            }

            // The check reads FaceData just replaced above, so IsPrimaryFace reflects the database
            // copy rather than the stale view data.
            if (faceDataViewModel.FaceData.IsPrimaryFace() && !updatePersonDatas.Contains(updatedFaceData.PersonData))
            {
              updatePersonDatas.Add(updatedFaceData.PersonData);
            }
          }
        }
      }

      // Second pass: for each collected person, the model's matching person takes the database
      // primary face object.
      FaceObject primaryFaceObject = null;
      foreach (PersonData updatePersonData in updatePersonDatas)
      {
        // note: 主顔情報の変更は主顔しか知らされていないため、グループ情報には主顔の情報のみを設定する
        primaryFaceObject = updatePersonData.PrimaryFaceData.FaceObject;

        // Persons are matched by ID because the database objects and Model.PersonDataList entries
        // are separate instances.
        foreach (PersonData personData in this.Model.PersonDataList)
        {
          if (personData.ID == updatePersonData.ID)
          {
            personData.PrimaryFaceData.FaceObject = primaryFaceObject;
            break;
          }
        }
      }
    }

    /// <summary>
    /// 情報表示領域を更新 
    /// </summary>
    internal override void UpdateInformationView()
    {
      // イベント送出
      ExecuteUpdateFileInfo(this.GetTargetThumbnail());
    }
    #endregion

    #region 終了メソッド
    /// <summary>
    /// 終了処理内部メソッド 
    /// </summary>
    protected override void OnUninitialize()
    {
      // Unsubscribing first keeps the list clearing below from calling RequestInterruptPanel for
      // every removal.
      if (PersonDataViewModelList != null)
      {
        PersonDataViewModelList.CollectionChanged -= PersonDataViewModelList_CollectionChanged;
      }

      // The constructor registered this controller's type as TransitHoldObject; if it is still the
      // holder, the interrupt panel is released before shutdown.
      if (PersonAddOnMain.ApplicationCurrentDataModel.TransitHoldObject as Type == GetType())
      {
        PersonAddOnMain.RequestInterruptPanel(false);
      }

      // The group order must be saved before ClearPersonDataViewModelList, because
      // SaveGroupSortOrder reads the person view model list and would otherwise store an empty
      // order.
      SaveGroupSortOrder();

      // 親クラスの終了処理
      ClearPersonDataViewModelList();
      // The base shutdown runs after this class has detached its own handlers from every person
      // and face view model.
      base.OnUninitialize();

      // Each menu item view model is uninitialized before the collection is cleared and dropped.
      if (ContextMenuItemViewModelsDetailView != null)
      {
        foreach (ContextMenuItemViewModel viewModel in this.ContextMenuItemViewModelsDetailView)
        {
          viewModel.Uninitialize();
        }
        ContextMenuItemViewModelsDetailView.Clear();
        ContextMenuItemViewModelsDetailView = null;
      }

      if (ContextMenuItemViewModels != null)
      {
        foreach (ContextMenuItemViewModel viewModel in this.ContextMenuItemViewModels)
        {
          viewModel.Uninitialize();
        }
        ContextMenuItemViewModels.Clear();
        ContextMenuItemViewModels = null;
      }

      this.PropertyChanged -= UnregisteredPersonViewPropertyChanged;

      // Runs after the menus are torn down, since every menu item holds a PersonCommandManager
      // command.
      PersonCommandManager.Uninitialize();

      // The model is uninitialized last, after every view model built from it is gone.
      if (Model != null)
      {
        Model.Uninitialize();
        Model = null;
      }
    }

    ///<summary>
    ///人物リストViewModelの初期化メソッド
    ///</summary>
    internal override void ClearPersonDataViewModelList()
    {
      //初期化済みの場合は戻る
      if (PersonDataViewModelList == null)
      {
        return;
      }

      // Handlers are detached before the base clears the list. Removing with a new delegate works
      // because delegates compare equal when target and method match.
      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          // Face view models were subscribed in AddPersonDataViewModel, AddFace or
          // OnPersonDataListCollectionChanged.
          faceViewModel.PropertyChanged -= new PropertyChangedEventHandler(PersonDataViewModelChanged);
        }
        personViewModel.PropertyChanged -= new PropertyChangedEventHandler(PersonDataViewModelPropertyChanged);
        personViewModel.Uninitialize();
      }

      // The base call presumably clears the list itself; the primary-face collection is handled
      // here.
      base.ClearPersonDataViewModelList();

      // Nulled as well as cleared, so AddPersonDataViewModel cannot run again until
      // InitializePersonDataViewModelList creates a new collection.
      if (PrimaryFaceCollection != null)
      {
        PrimaryFaceCollection.Clear();
        PrimaryFaceCollection = null;
      }
    }
    #endregion//終了メソッド
    #endregion//各種メソッド

    #region 各種内部メソッド
    /// <summary>
    /// 編集中のテキストボックスが表示されているかどうかの情報を返却します。 
    /// </summary>
    /// <returns>編集中のテキストボックスが表示されているときTrueを、そうでないときFalseを返却します。</returns>
    internal override bool HasEditingTextBoxView()
    {
      // Group header edits are checked before thumbnail edits, and only when none is found are the
      // selected thumbnails inspected.
      bool hasEditorVisibility = false;
      hasEditorVisibility = HasEditingTextBoxHeader();
      if (hasEditorVisibility)
      {
        return hasEditorVisibility;
      }
      // Only faces in SelectedItems are considered, so an edited face outside the selection is not
      // reported.
      hasEditorVisibility = HasEditingTextBoxThumbnail();

      return hasEditorVisibility;
    }

    /// <summary>
    /// 人物の状態を保存します。 
    /// </summary>
    internal override void SavePersonSettings()
    {
      // グループ順の情報を保存する
      SaveGroupSortOrder();
    }
    #endregion//各種内部メソッド

    #region private 各種メソッド
    /// <summary>
    /// 未登録者人物データを初期化します。 
    /// </summary>
    private void InitializePersonDataViewModelList()
    {
      // 各種ViewModelの初期化
      ResetPersonDataViewModelList();
      // Both resets run before the model check, so stale view models are cleared even when there
      // is no model to rebuild from.
      ResetPrimaryFaceCollection();

      // With no model, the person list stays empty and FaceIDList keeps its previous value.
      if (Model == null)
      {
        return;
      }

      // A fresh collection is needed because ClearPersonDataViewModelList may have set the old one
      // to null.
      PrimaryFaceCollection = new PrimaryFaceDataViewModelList();

      // A saved group order from an earlier session takes priority over the model's own order.
      int groupSortOrderCount = PersonAddOnMain.Settings.PersonSetting.GroupSortOrder.Count;
      if (groupSortOrderCount > 0)
      {
        // 人物DBに保存された並びがある場合
        // 人物データリストを作成しなおし
        Dictionary<int, PersonData> personDict = new Dictionary<int, PersonData>();
        // Model person IDs must be unique; Dictionary.Add throws on a duplicate key.
        foreach (PersonData personData in this.Model.PersonDataList)
        {
          personDict.Add(personData.ID, personData);
        }
        // 人物DB上の人物データがあるGroupSortOrder内の順番にPersonDataViewModelListをつくる
        IList<int> deleteList = new List<int>();
        // The saved order is followed first. With saved order [5, 3, 9] and model persons 3, 5 and
        // 8, the list becomes 5, 3 and then 8, and 9 is removed from the settings.
        foreach (int groupSortValue in PersonAddOnMain.Settings.PersonSetting.GroupSortOrder)
        {
          if (personDict.ContainsKey(groupSortValue) == true)
          {
            PersonData findData = personDict[groupSortValue];
            AddPersonDataViewModel(findData);
            // 処理済みを除去
            personDict.Remove(groupSortValue);
          }
          else
          {
            // データがなくなった人物の記憶は削除する為に保持しておく
            deleteList.Add(groupSortValue);
          }
        }

        // 人物DBから削除された人物の記憶を削除
        foreach (int deleteValue in deleteList)
        {
          // Stale IDs are removed only after the loop, because removing from GroupSortOrder while
          // enumerating it would throw.
          PersonAddOnMain.Settings.PersonSetting.GroupSortOrder.Remove(deleteValue);
        }

        // 新規人物データを作る
        if (personDict.Count > 0)
        {
          // Persons missing from the saved order are appended after the ordered ones.
          foreach (PersonData personData in personDict.Values)
          {
            AddPersonDataViewModel(personData);
          }
        }
      }
      else
      {
        // 人物DB側で設定された並び順で人物データリストを作成して保持（登録日時順）
        foreach (PersonData personData in this.Model.PersonDataList)
        {
          // No saved order: the model's own order is used.
          AddPersonDataViewModel(personData);
        }
      }

      // 人物DB側で記憶された表示状態を反映して保持（サムネイル表示/ファイル表示）
      PersonAddOnMain.CurrentDataModel.CurrentThumbnailMode = PersonAddOnMain.Settings.PersonSetting.UnregisteredThumbnailMode;

      // 人物DB側で記憶された表示状態を反映して保持（登録日時順）
      PersonAddOnMain.CurrentDataModel.CurrentSortType = PersonAddOnMain.Settings.PersonSetting.SortType;
      // The sort settings are copied into the current data model before Sort runs with them.
      PersonAddOnMain.CurrentDataModel.CurrentSortOrder = PersonAddOnMain.Settings.PersonSetting.SortOrder;

      // Sort実行
      this.Sort(PersonAddOnMain.CurrentDataModel.CurrentSortType, PersonAddOnMain.CurrentDataModel.CurrentSortOrder);

      // 未登録顔ビューの並び順IDを一時的に保持
      IList<int> tempIDs = new List<int>();
      // FaceIDList is taken only after sorting, so it matches what the user sees.
      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          tempIDs.Add(faceViewModel.FaceData.FaceObject.FaceId);
        }
      }
      // Assigned without Clear, since the first call starts with FaceIDList null.
      FaceIDList = tempIDs;
    }

    /// <summary>
    /// 人物データビューモデルを追加します。 
    /// </summary>
    /// <param name="personData">人物情報</param>
    private void AddPersonDataViewModel(PersonData personData)
    {
      // Each person view model receives the controller's commands so renaming, selecting all,
      // changing candidates and edit-mode switching route back to this class.
      var personDataViewModel = new PersonDataViewModel(
          personData,
          this.ViewType,
          this.RenameEditCompleteCommand,
          this.SelectAllThumbnailCommand,
          this.UpdateCandidatePersonCommand,
          this.ChangeTextEditableModeCommand);

      // Only ThumbnailMode.Face maps to face view; any other saved mode shows whole files.
      if (PersonAddOnMain.Settings.PersonSetting.UnregisteredThumbnailMode == ThumbnailMode.Face)
      {
        personDataViewModel.ThumbnailViewMode = ThumbnailViewMode.Face;
      }
      else
      {
        personDataViewModel.ThumbnailViewMode = ThumbnailViewMode.File;
      }

      // Faces are subscribed before the person is added, so selection events raised during the add
      // already reach the controller.
      foreach (FaceDataViewModel faceViewModel in personDataViewModel.ThumbnailViewItemViewModels)
      {
        faceViewModel.PropertyChanged += new PropertyChangedEventHandler(PersonDataViewModelChanged);
      }
      // Adding raises CollectionChanged, which attaches PersonDataViewModelPropertyChanged to this
      // person and updates the interrupt panel.
      this.PersonDataViewModelList.Add(personDataViewModel);
      // PrimaryFaceCollection must be non-null here; InitializePersonDataViewModelList creates it
      // before any call.
      this.PrimaryFaceCollection.Add(personDataViewModel);
    }

    /// <summary>
    /// 右クリックメニューの項目を作成します。
    /// </summary>
    private void CreateContextMenuItems()
    {
      // Every item sends its PersonGestures value through the single PersonViewRelayCommand, so
      // the gesture alone tells the handler which action was chosen.
      ObservableCollection<ContextMenuItemViewModel> itemViewModels = new ObservableCollection<ContextMenuItemViewModel>();

      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuOpen, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.Open });
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuDelete, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ExclusionPerson });

      // ContextMenuItemViewModel(true) entries are placed between groups of items.
      itemViewModels.Add(new ContextMenuItemViewModel(true));
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuPrint, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.Print });
      itemViewModels.Add(new ContextMenuItemViewModel(true));
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuSelectAll, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSelectAll });
      itemViewModels.Add(new ContextMenuItemViewModel(true));
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuOpenFileLocation, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.OpenFolder });

      // The parent items carry a gesture as well as their children; each child also passes its
      // ThumbnailMode, SortType or SortOrder value to UnregisteredPersonContextMenuItemViewModel.
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuPeople, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.PersonThumbnailMode,
        Children = new ObservableCollection<ContextMenuItemViewModel> {
          new UnregisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuShowFaceAreaOnly, ThumbnailMode.Face, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.PersonFaceThumbnailMode },
          new UnregisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuShowEntirePhoto, ThumbnailMode.File, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.PersonFileThumbnailMode }
        }
      });

      // Sort type and sort order are separate child groups within one submenu.
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuSort, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSetSort,
        Children = new ObservableCollection<ContextMenuItemViewModel> { 
          new UnregisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortDate, SortType.Date, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSortDate },
          new UnregisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortType, SortType.Extension, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSortType },
          new UnregisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortName, SortType.Name, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSortName },
          new ContextMenuItemViewModel(true),
          new UnregisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortAscending, SortOrder.Ascending, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSortAscendingOrder },
          new UnregisteredPersonContextMenuItemViewModel(Properties.Resources.ContextMenuSortDescending, SortOrder.Descending, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Text) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSortDescendingOrder },
        }
      });

      // The two group-sort children select the orders that GroupSort implements: registration
      // order and face count.
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuGroupSort, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSetGroupSort,
        Children = new ObservableCollection<ContextMenuItemViewModel> {
          new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuGroupSortRegistrationOrder, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSetGroupSortRegistrationOrder },
          new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuGroupSortMuchOrder, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ContextMenuSetGroupSortMuchOrder }
        }
      });

      itemViewModels.Add(new ContextMenuItemViewModel(true));

      // Ratings 0 to 5 map to SetRateZero through SetRateFive; ChangeThumbnailRate applies the
      // chosen value.
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuFavorite, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetFavorites,
        Children = new ObservableCollection<ContextMenuItemViewModel> {
          new UnregisteredPersonContextMenuItemViewModel(0) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateZero },
          new UnregisteredPersonContextMenuItemViewModel(1) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateOne },
          new UnregisteredPersonContextMenuItemViewModel(2) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateTwo },
          new UnregisteredPersonContextMenuItemViewModel(3) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateThree },
          new UnregisteredPersonContextMenuItemViewModel(4) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateFour },
          new UnregisteredPersonContextMenuItemViewModel(5) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateFive }
        }
      });

      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuCorrectEnhance, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ImageFix });
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuSpecialFilters, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.Effect });

      // The collection is assigned only once it is complete.
      this.ContextMenuItemViewModels = itemViewModels;
    }

    /// <summary>
    /// 人物詳細ビューの右クリックメニューの項目を作成します。 
    /// </summary>
    private void CreateContextMenuItemsDetailView()
    {
      // The detail-view menu is a reduced set with no open, select-all, view-mode, sort or
      // group-sort entries.
      ObservableCollection<ContextMenuItemViewModel> itemViewModels = new ObservableCollection<ContextMenuItemViewModel>();

      // Delete here uses the Delete gesture, while the list menu's delete uses ExclusionPerson.
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuDelete, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.Delete });
      itemViewModels.Add(new ContextMenuItemViewModel(true));
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuPrint, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.Print });
      itemViewModels.Add(new ContextMenuItemViewModel(true));
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuOpenFileLocation, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.OpenFolder });
      itemViewModels.Add(new ContextMenuItemViewModel(true));
      // The favourite parent has no command of its own, unlike the list menu, so only its rating
      // children act.
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuFavorite,
        Children = new ObservableCollection<ContextMenuItemViewModel> {
          new UnregisteredPersonContextMenuItemViewModel(0) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateZero },
          new UnregisteredPersonContextMenuItemViewModel(1) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateOne },
          new UnregisteredPersonContextMenuItemViewModel(2) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateTwo },
          new UnregisteredPersonContextMenuItemViewModel(3) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateThree },
          new UnregisteredPersonContextMenuItemViewModel(4) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateFour },
          new UnregisteredPersonContextMenuItemViewModel(5) { MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.SetRateFive }
        }
      });
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuCorrectEnhance, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.ImageFix });
      itemViewModels.Add(new ContextMenuItemViewModel { Header = Properties.Resources.ContextMenuSpecialFilters, MenuCommand = PersonCommandManager.PersonViewRelayCommand, MenuCommandParameter = PersonGestures.Effect });

      // CreateDetailView binds this collection into the detail view's context menu.
      this.ContextMenuItemViewModelsDetailView = itemViewModels;
    }

    /// <summary>
    /// 編集中のヘッダーが表示されているかどうかの情報を返却します。 
    /// </summary>
    /// <returns>編集中のヘッダーが表示されているときTrueを、そうでないときFalseを返却します。</returns>
    internal bool HasEditingTextBoxHeader()
    {
      // Returns on the first person whose group name is being edited.
      foreach (PersonDataViewModel personViewModel in PersonDataViewModelList)
      {
        if (personViewModel.IsEditing)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// 編集中のサムネイルが表示されているかどうかの情報を返却します。 
    /// </summary>
    /// <returns>編集中のサムネイルが表示されているときTrueを、そうでないときFalseを返却します。</returns>
    internal bool HasEditingTextBoxThumbnail()
    {
      // No selection means no thumbnail can be reported as being edited.
      if (SelectedItems == null)
      {
        return false;
      }

      foreach (var item in SelectedItems)
      {
        var faceViewModel = item as FaceDataViewModel;
        if (faceViewModel != null && faceViewModel.IsEditing)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// 編集中のヘッダーを表示中の人物ビューモデルを返却します。 
    /// </summary>
    /// <returns>人物ビューモデル</returns>
    internal PersonDataViewModel GetEditingPersonDataViewModel()
    {
      // Returns the first editing person in display order, or null.
      foreach (PersonDataViewModel personViewModel in PersonDataViewModelList)
      {
        if (personViewModel.IsEditing)
        {
          return personViewModel;
        }
      }
      return null;
    }

    /// <summary>
    /// 編集中のヘッダーを表示中の顔情報ビューモデルを返却します。 
    /// </summary>
    /// <returns>顔情報ビューモデル</returns>
    internal FaceDataViewModel GetEditingFaceDataViewModel()
    {
      // Items are enumerated as ListBoxItemViewModel and converted with as, so an item that is not
      // a FaceDataViewModel comes back as null.
      foreach (PersonDataViewModel personViewModel in PersonDataViewModelList)
      {
        foreach (ListBoxItemViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          // The same HasFocus-false condition as CancelEditName, so this returns the face that
          // method would cancel.
          if (faceViewModel.HasFocus == false && faceViewModel.IsEditing)
          {
            return faceViewModel as FaceDataViewModel;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// 現在処理対象として選択されているサムネイルを返却します。 
    /// </summary>
    /// <param name="checkFocused">Trueの場合、フォーカス情報をチェックする、Falseの場合、フォーカスに無関係に返却する</param>
    /// <param name="checkSelected">Trueの場合、選択状態情報をチェックする、Falseの場合、選択状態に無関係に返却する</param>
    /// <returns>対象の顔情報ビューモデル</returns>
    internal FaceDataViewModel GetCurrentThumbnail(bool checkFocused, bool checkSelected)
    {
      // Only SelectedItem is examined. With both flags true, it is returned only if it is focused
      // and selected; with both false, any face held in SelectedItem is returned.
      FaceDataViewModel faceDataViewModel = this.SelectedItem as FaceDataViewModel;
      if (faceDataViewModel == null
        || (checkFocused && !faceDataViewModel.IsFocused)
        || (checkSelected && !faceDataViewModel.IsSelected))
      {
        return null;
      }
      return faceDataViewModel;
    }

    /// <summary>
    /// 未登録者のサムネイルがサムネイル編集状態かどうかを判定します。 
    /// </summary>
    /// <returns>編集中の場合はTrueを、それ以外の場合はFalseを返却します。</returns>
    internal bool HasEditingThumbnail()
    {
      // Gives the same answer as HasEditingTextBoxThumbnail: true as soon as one selected face is
      // editing.
      bool returnValue = false;
      if (SelectedItems == null)
      {
        return returnValue;
      }
      foreach (var item in SelectedItems)
      {
        var faceViewModel = item as FaceDataViewModel;
        if (faceViewModel != null && faceViewModel.IsEditing)
        {
          returnValue = true;
          break;
        }
      }
      return returnValue;
    }

    /// <summary>
    /// 指定した顔IDの<c>FaceDataViewModel</c>を取得します
    /// </summary>
    /// <param name="faceId">顔情報ID</param>
    /// <returns><c>FaceDataViewModel</c></returns>
    private FaceDataViewModel GetFaceDataViewModel(int faceId)
    {
      // A linear search over every face of every person that returns null when the ID is not
      // shown.
      foreach (PersonDataViewModel personDataViewModel in PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceDataViewModel in personDataViewModel.ThumbnailViewItemViewModels)
        {
          if (faceDataViewModel.FaceData.FaceObject.FaceId == faceId)
          {
            return faceDataViewModel;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// 次のフォーカスを当てる顔の位置を取得します。 
    /// </summary>
    /// <param name="delFaceList">削除する顔のリスト</param>
    /// <returns>次のフォーカスを当てる顔のID</returns>
    private int GetNextFocusThumbnail(IList<FaceData> delFaceList)
    {
      // Finds the lowest and highest positions of the removed faces in FaceIDList and picks the
      // face just after the block, or just before it when the block ends the list. Callers must
      // run it before removing those IDs from FaceIDList.
      int faceIndex = -1;
      int firstIndex = FaceIDList.Count;
      int lastIndex = 0;
      int nextFaceId = -1;
      foreach (FaceData faceData in delFaceList)
      {
        // Positions come from FaceIDList, so the result follows display order rather than the
        // order of delFaceList.
        faceIndex = FaceIDList.IndexOf(faceData.FaceObject.FaceId);
        if (faceIndex <= firstIndex)
        {
          firstIndex = faceIndex;
        }
        if (lastIndex <= faceIndex)
        {
          lastIndex = faceIndex;
        }
      }
      // With FaceIDList [10, 11, 12, 13] and faces 11 and 12 removed, first is 1 and last is 2, so
      // 13 is chosen. Removing 12 and 13 picks 11. Removing all four makes the span equal Count -
      // 1, and the result stays -1.
      if (FaceIDList.Count - 1 != lastIndex - firstIndex)
      {
        if (lastIndex < FaceIDList.Count - 1)
        {
          nextFaceId = FaceIDList[lastIndex + 1];
        }
        else if (0 < firstIndex)
        {
          // Used only when the removed block reaches the end of the list.
          nextFaceId = FaceIDList[firstIndex - 1];
        }
      }
      // -1 means there is no face to focus; callers test for 0 < id before looking it up.
      return nextFaceId;
    }

    /// <summary>
    /// 情報表示領域更新イベントを送出 
    /// </summary>
    /// <param name="param">パラメータ</param>
    private void ExecuteUpdateFileInfo(object param)
    {
      try
      {
        // Anything other than a FaceDataViewModel, including null, clears the information area.
        FaceDataViewModel faceDataViewModel = param as FaceDataViewModel;
        if (faceDataViewModel == null)
        {
          SetInformationData(null);
        }
        else
        {
          SetInformationData(faceDataViewModel);
        }
      }
      catch (VAException)
      {
        throw;
      }
      catch (OutOfMemoryException ex)
      {
        // VAExceptions pass through unchanged, out-of-memory becomes VAOutOfMemoryException, and
        // anything else becomes VAUnknownException; the other handlers in this class use the same
        // mapping.
        throw new VAOutOfMemoryException(ex.Message, ex);
      }
      catch (Exception ex)
      {
        throw new VAUnknownException(ex.Message, ex);
      }

    }

    /// <summary>
    /// 先頭に存在する顔情報ビューモデルの取得 
    /// </summary>
    /// <returns><c>FaceDataViewModel</c></returns>
    private FaceDataViewModel GetTopFaceDataViewModel()
    {
      // Returns the first face of the first person only. If that person has no faces the result is
      // null, because the outer loop also breaks after one pass.
      FaceDataViewModel returnValue = null;
      foreach (var personDataViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceDataViewModel in personDataViewModel.ThumbnailViewItemViewModels)
        {
          returnValue = faceDataViewModel;
          break;
        }
        break;
      }
      return returnValue;
    }

    /// <summary>
    /// 人物DBにグループ順を保存します 
    /// </summary>
    private void SaveGroupSortOrder()
    {
      // Without a settings chain nothing is saved.
      if (PersonAddOnMain.Settings == null
        || PersonAddOnMain.Settings.PersonSetting == null
        || PersonAddOnMain.Settings.PersonSetting.GroupSortOrder == null)
      {
        return;
      }
      // The stored order is cleared before the list check, so a null person list saves an empty
      // order, and the next InitializePersonDataViewModelList falls back to the model's order.
      PersonAddOnMain.Settings.PersonSetting.GroupSortOrder.Clear();
      // A null list is expected after ClearPersonDataViewModelList.
      if (this.PersonDataViewModelList == null)
      {
        return;
      }
      // Person IDs are saved in current display order; InitializePersonDataViewModelList restores
      // this order.
      foreach (PersonDataViewModel personDataViewModel in this.PersonDataViewModelList)
      {
        PersonAddOnMain.Settings.PersonSetting.GroupSortOrder.Add(personDataViewModel.PersonId);
      }
    }

    /// <summary>
    /// 人物情報モデルが変更されたときの処理を行います。 
    /// </summary>
    /// <param name="sender">イベント発生オブジェクト</param>
    /// <param name="e">イベントパラメータ</param>
    protected override void OnPersonDataListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      try
      {
        // Only Add and Remove are handled; other collection actions, such as Reset, change
        // nothing.
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
          if (this.PersonDataViewModelList != null)
          {
            // Every new PersonData gets its own view model, and FaceIDList is rebuilt after each
            // one.
            foreach (var newItem in e.NewItems)
            {
              var personData = newItem as PersonData;
              if (personData != null)
              {
                // The name is cleared before the view model is built, so the new entry starts
                // without a name.
                personData.Name = null;

                // Built the same way as in AddPersonDataViewModel.
                var personDataViewModel
                  = new PersonDataViewModel(
                    personData,
                    this.ViewType,
                    this.RenameEditCompleteCommand,
                    this.SelectAllThumbnailCommand,
                    this.UpdateCandidatePersonCommand,
                    this.ChangeTextEditableModeCommand);
                  // The primary-face entry is added before the list entry; adding to the list
                  // raises CollectionChanged, which subscribes the person and updates the
                  // interrupt panel.
                  this.PrimaryFaceCollection.Add(personDataViewModel);
               
                  this.PersonDataViewModelList.Add(personDataViewModel);
                  // Mode and slider size are reapplied to all view models after each added person,
                  // so the new thumbnails match the others.
                  ChangeThumbnailMode(PersonAddOnMain.Settings.PersonSetting.UnregisteredThumbnailMode);
                  UpdateThumbnailSize(PersonAddOnMain.Settings.PersonSetting.SliderPosition);

                // Faces are subscribed after the person is in the list, unlike
                // AddPersonDataViewModel.
                foreach (FaceDataViewModel faceViewModel in personDataViewModel.ThumbnailViewItemViewModels)
                {
                  faceViewModel.PropertyChanged += new PropertyChangedEventHandler(PersonDataViewModelChanged);
                }
                

                // 未登録者顔ビューの並び順IDを一時的に保持
                var tempIDs = new List<int>();
                // Rebuilt from the whole list so the new person's faces take their display
                // positions.
                foreach (var personViewModel in this.PersonDataViewModelList)
                {
                  foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
                  {
                    tempIDs.Add(faceViewModel.FaceData.FaceObject.FaceId);
                  }
                }
                FaceIDList = tempIDs;
              }
            }
            // 名前付きの人物一覧を作り直す
            PersonViewControllerBase.allPerson.Clear();
            // After the loop, the shared allPerson list is rebuilt once per Add event from the
            // database's named persons, using the view model constructor without commands.
            foreach (var personData in PersonController.GetPersonDatas(DBDefines.PersonStateNamed))
            {
              var wPersonData = new PersonDataViewModel(personData, this.ViewType);
              PersonViewControllerBase.allPerson.Add(wPersonData);
            }
          }
        }
        else if (e.Action == NotifyCollectionChangedAction.Remove)
        {
          if (this.PersonDataViewModelList != null)
          {
            // Each removed person is matched by ID; the break is required because the list being
            // enumerated is modified.
            foreach (var oldItem in e.OldItems)
            {
              var personData = oldItem as PersonData;
              if (personData != null)
              {
                // 人物ビューモデルの人物情報と渡された人物情報のIDが一致したら削除
                foreach (var personViewModel in this.PersonDataViewModelList)
                {
                  // FaceIDList and the selection are not touched on this path.
                  if (personViewModel.PersonId == personData.PersonObject.PersonId)
                  {
                    this.PersonDataViewModelList.Remove(personViewModel);
                    this.PrimaryFaceCollection.Remove(personViewModel);
                    break;
                  }
                }
              }
            }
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

    /// <summary>
    /// 人物名変更完了オペレーション（指定されたIDに紐づく顔情報データを指定された名前に変更する）
    /// </summary>
    /// <param name="face">顔情報</param>
    /// <param name="newName">変更後の名前</param>
    /// <param name="person">変更後の人物情報</param>
    public override void RenameEditComplete(FaceData face, string newName, out PersonData person)
    {
      // 人物情報の初期化
      person = null;

      // The next face to focus is chosen before the base rename, while the renamed face is still
      // in the view and in FaceIDList.
      IList<FaceObject> tmpFaceObjectList = new List<FaceObject>();
      tmpFaceObjectList.Add(face.FaceObject);
      // GetNewFocusThumbnail takes face objects, so the single face is wrapped in a one-item list.
      FaceDataViewModel displayFace = GetNewFocusThumbnail(tmpFaceObjectList);

      try
      {
        // Any failure in the base rename shows the internal-error box and returns, leaving person
        // as the base set it and FaceIDList and the selection unchanged.
        base.RenameEditComplete(face, newName, out person);
      }
      catch (Exception)
      {
        VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
        return;
      }

      //  人物登録で登録された中に赤い未登録の枠が残る不具合の対応で追加
      FaceIDList.Remove(face.FaceObject.FaceId);

      // ツリー作成要求
      RequestCreateTreeNode(person);

      // Only the renamed face is removed from the selection; the break avoids continuing a foreach
      // over a changed list.
      if (SelectedItems != null)
      {
        foreach (FaceDataViewModel faceDataViewModel in SelectedItems)
        {
          if (faceDataViewModel.FaceData.FaceObject.FaceId == face.FaceObject.FaceId)
          {
            faceDataViewModel.IsSelected = false;
            // IsSelected is cleared as well as the list entry, so the face view model and
            // SelectedItems agree.
            SelectedItems.Remove(faceDataViewModel);
            break;
          }
        }
      }
      // Cleared outright, whichever face it held, because SetThumbnailFocus sets the new one next.
      if (SelectedItem != null) { SelectedItem = null; }

      // A null displayFace leaves nothing focused.
      SetThumbnailFocus(displayFace);

      // 画像情報の更新
      UpdateInformationView();
      // The confirmation message appears only while the main window is visible; the new name is
      // placed in the resource format string with invariant culture.
      if (PersonAddOnHelper.IsMainWindowVisible())
      {
        ExternalAccessHelper.ShowMessageBox(
          String.Format(
            CultureInfo.InvariantCulture,
            Properties.Resources.RegisteredProfile,
            newName
            ), MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
      }

      // The panel is refreshed last, after selection and focus are settled.
      if (UpdatePanelCommand != null)
      {
        UpdatePanelCommand.Execute(null);
      }
    }


    /// <summary>
    /// 人物名変更完了オペレーション（顔IDに直結しない名前変更、未選択状態と登録済人物への変更用）
    /// </summary>
    /// <param name="person">変更後の人物情報</param>
    /// <param name="newName">変更後の名前</param>
    public override void RenameEditComplete(PersonData person, string newName)
    {
      // This overload has no single face, so no focus target is computed in advance.
      try
      {
        base.RenameEditComplete(person, newName);
      }
      catch (Exception)
      {
        VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
        return;
      }

      // Every face of the renamed person leaves the unregistered order list.
      foreach (FaceData face in person.FaceList)
      {
        FaceIDList.Remove(face.FaceObject.FaceId);
      }

      IList items = null;
      //選択されている項目から対象人物を除去する
      if (SelectedItems != null)
      {
        // Matching faces are collected first and removed in a second pass, because removing inside
        // the first foreach would invalidate its enumerator.
        items = new List<FaceDataViewModel>();
        foreach (FaceDataViewModel item in SelectedItems)
        {
          if (item.PersonDataViewModel.PersonId == person.ID)
          {
            items.Add(item);
          }
        }
        // The Contains check makes a repeated removal harmless.
        foreach (FaceDataViewModel item in items)
        {
          if (SelectedItems.Contains(item))
          {
            SelectedItems.Remove(item);
          }
        }
      }


      //選択項目中に、最終フォーカス情報がある場合フォーカスを除去
      if (SelectedItem != null)
      {
        // Focus is dropped only when the focused face belongs to the renamed person; a focused
        // face of another person stays.
        FaceDataViewModel faceDataViewModel = SelectedItem as FaceDataViewModel;
        if (faceDataViewModel.PersonDataViewModel.PersonId == person.ID)
        {
          faceDataViewModel.IsFocused = false;
          SelectedItem = null;
        }
      }

      // 情報表示領域を更新する
      UpdateInformationView();

      // パネル部とフッター部の状況を更新
      if (UpdatePanelCommand != null)
      {
        UpdatePanelCommand.Execute(null);
      }

      // ツリー作成開始
      RequestCreateTreeNode(person);

      if (PersonAddOnHelper.IsMainWindowVisible())
      {
        ExternalAccessHelper.ShowMessageBox(
          String.Format(
            CultureInfo.InvariantCulture,
            Properties.Resources.RegisteredProfile,
            newName
            ), MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
      }
    }

    /// <summary>
    /// 候補人物の変更オペレーション（選択中の顔情報の人物情報を指定された人物情報に変更する）
    /// </summary>
    /// <param name="faceDataViewModel">顔情報</param>
    /// <param name="person">変更後の人物情報データ</param>
    public override void UpdateCandidatePerson(FaceDataViewModel faceDataViewModel, CandidatePersonViewModel person)
    {
      // As in the face overload of RenameEditComplete, the focus target is chosen before the base
      // call moves the face.
      IList<FaceObject> tmpFaceObjectList = new List<FaceObject>();
      tmpFaceObjectList.Add(faceDataViewModel.FaceData.FaceObject);
      FaceDataViewModel displayFace = GetNewFocusThumbnail(tmpFaceObjectList);

      try
      {
        // On failure the error box is shown and nothing below runs.
        base.UpdateCandidatePerson(faceDataViewModel, person);
      }
      catch (Exception)
      {
        VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
        return;
      }

      //  人物登録で登録された中に赤い未登録の枠が残る不具合の対応で追加
      FaceIDList.Remove(faceDataViewModel.FaceData.FaceObject.FaceId);
      if (SelectedItems != null)
      {
        // Removes only the moved face from the selection, stopping at the first match to keep the
        // enumeration valid.
        foreach (FaceDataViewModel dataViewModel in SelectedItems)
        {
          if (dataViewModel.FaceData.FaceObject.FaceId == faceDataViewModel.FaceData.FaceObject.FaceId)
          {
            dataViewModel.IsSelected = false;
            SelectedItems.Remove(dataViewModel);
            break;
          }
        }
      }
      if (SelectedItem != null) { SelectedItem = null; }

      SetThumbnailFocus(displayFace);

      // 情報表示領域を更新する
      UpdateInformationView();

      // パネル部とフッター部の状況を更新
      if (UpdatePanelCommand != null)
      {
        UpdatePanelCommand.Execute(null);
      }

      // The message shows the candidate person's name, not a typed one.
      if (PersonAddOnHelper.IsMainWindowVisible())
      {
        ExternalAccessHelper.ShowMessageBox(
          String.Format(
            CultureInfo.InvariantCulture,
            Properties.Resources.RegisteredProfile,
            person.Name
            ), MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
      }
    }

    /// <summary>
    /// 候補人物の変更オペレーション（選択中の顔情報の人物情報を指定された人物情報に変更する）
    /// </summary>
    /// <param name="personDataViewModel">人物情報</param>
    /// <param name="person">変更後の人物情報データ</param>
    public override void UpdateCandidatePerson(PersonDataViewModel personDataViewModel, CandidatePersonViewModel person)
    {
      FaceDataViewModel displayFace = null;
      displayFace = GetFocusedThumbnail();
      if (displayFace != null)
      {
        if (displayFace.PersonDataViewModel == personDataViewModel)
        {
          displayFace = null;
        }
      }

      try
      {
        base.UpdateCandidatePerson(personDataViewModel, person);
      }
      catch (Exception)
      {
        VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
        return;
      }

      if (displayFace == null)
      {
        //削除した人物に変わり、次にフォーカスする顔情報データを取得
        int nextFaceId = GetNextFocusThumbnail(personDataViewModel.PersonData.FaceList);
        displayFace = GetFaceDataViewModel(nextFaceId);
      }

      // 未登録者顔ビューの並び順IDから対象人物の顔を除去
      foreach (FaceData suggestedFace in personDataViewModel.PersonData.FaceList)
      {
        // Uses the person's FaceList as it stands after the base call.
        FaceIDList.Remove(suggestedFace.FaceObject.FaceId);
      }

      IList items = null;
      //選択されている項目から対象人物を除去する
      if (SelectedItems != null)
      {
        // The same two-pass removal as in the person overload of RenameEditComplete.
        items = new List<FaceDataViewModel>();
        foreach (FaceDataViewModel item in SelectedItems)
        {
          if (item.PersonDataViewModel.PersonId == personDataViewModel.PersonId)
          {
            items.Add(item);
          }
        }
        foreach (FaceDataViewModel item in items)
        {
          if (SelectedItems.Contains(item))
          {
            SelectedItems.Remove(item);
          }
        }
      }

      //選択項目中に、最終フォーカス情報がある場合フォーカスを除去
      if (SelectedItem != null)
      {
        FaceDataViewModel faceDataViewModel = SelectedItem as FaceDataViewModel;
        if (faceDataViewModel.PersonDataViewModel.PersonId == personDataViewModel.PersonId)
        {
          faceDataViewModel.IsFocused = false;
          SelectedItem = null;
        }
      }

      // 情報表示領域を更新する
      UpdateInformationView();

      // パネル部とフッター部の状況を更新
      if (UpdatePanelCommand != null)
      {
        UpdatePanelCommand.Execute(null);
      }

      if (PersonAddOnHelper.IsMainWindowVisible())
      {
        ExternalAccessHelper.ShowMessageBox(
          String.Format(
            CultureInfo.InvariantCulture,
            Properties.Resources.RegisteredProfile,
            person.Name
            ), MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
      }
    }
    #endregion//各種内部メソッド

    #region 各種コマンド
    #region PrepareDragCommand
    /// <summary>
    /// 準備前のドラッグ＆ドロップのコマンドを取得します。 
    /// </summary>
    public ICommand PrepareDragCommand
    {
      get
      {
        // Created on first access and then reused.
        if (this._PrepareDragCommand == null)
        {
          this._PrepareDragCommand =
            new DelegateCommand(
                this.ExecutePrepareDragCommand
              );
        }
        return this._PrepareDragCommand;
      }
    }
    private ICommand _PrepareDragCommand = null;

    /// <summary>
    /// 準備前のドラッグ＆ドロップのコマンドを実行します。 
    /// </summary>
    private void ExecutePrepareDragCommand()
    {
      // First of the four drag steps; CanExecuteAfterDragCommand starts background registering
      // again.
      CasperHelper.StopBackgroundRegistering();
    }
    #endregion//PrepareDragCommand

    #region PreviewDragCommand
    /// <summary>
    /// ドラッグ開始前のドラッグ＆ドロップのコマンドを取得します。 
    /// </summary>
    public ICommand PreviewDragCommand
    {
      get
      {
        // Both delegates take the IDataObject the view passes in; CanExecutePreviewDragCommand
        // also stores it for later disposal.
        if (this._PreviewDragCommand == null)
        {
          this._PreviewDragCommand =
            new DelegateCommand<object>(
                this.ExecutePreviewDragCommand
              , this.CanExecutePreviewDragCommand
              );
        }
        return this._PreviewDragCommand;
      }
    }
    private ICommand _PreviewDragCommand = null;

    /// <summary>
    ///  ドラッグ開始前のドラッグ＆ドロップのコマンドを実行します。 
    /// </summary>
    /// <param name="parameter">イベントの引数</param>
    private void ExecutePreviewDragCommand(object parameter)
    {
      // Expects an IDataObject carrying "DataContext" (the dragged items), "DragDropData" (the
      // start point) and "PrimaryImage" (the item shown under the cursor).
      PersonDataViewModel targetPersonViewModel = null;
      FaceDataViewModel targetFaceViewModel = null;
      IDataObject param = parameter as IDataObject;
      // Anything other than an IDataObject ends the command with no drag data built.
      if (param == null)
      {
        return;
      }

      // The list is read without checks; CanExecutePreviewDragCommand returns false when it is
      // missing or empty.
      IList dataContext = param.GetData("DataContext") as IList;
      // ドラッグ元のビュー名
      IDataObject dragSourceDataObject = new DataObject();

      System.Object obj = dataContext[0];
      // The first item decides the source name. A group drag appends "/" and the person ID, so
      // dragging person 42 gives the unregistered view type followed by "/42".
      if (obj is PersonDataViewModel)
      {
        var targetPerson = obj as PersonDataViewModel;
        dragSourceDataObject.SetData(CommonDefine.DragSourceDataViewName, 
                 CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson +
                 "/" + targetPerson.PersonId);
      }
      else
      {
        dragSourceDataObject.SetData(CommonDefine.DragSourceDataViewName
                     , CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson);
      }
      // サムネイル情報
      IDataObject dragSourceDataParamObject = new DataObject();

      // idList mixes kinds: face IDs for dragged thumbnails, the person ID for a dragged group.
      List<int> idList = new List<int>();
      int thumbnailCounter = 0;
      List<string> pathList = new List<string>();

      //サムネイルまたは、人物ビューからのドラッグの場合
      foreach (object obj2 in dataContext)
      {
        FaceDataViewModel targetThumbnail = obj2 as FaceDataViewModel;
        targetPersonViewModel = obj2 as PersonDataViewModel;
        // Only selected faces are carried; an unselected face in the list is ignored.
        if (targetThumbnail != null && targetThumbnail.IsSelected == true)
        {
          // ドラッグ中のサムネイルの不透明度を下げる
          targetThumbnail.ThumbnailOpacity = 0.5;

          // ドラッグしたサムネイルのファイルパスをセットする
          string fileFullPath = Path.Combine(targetThumbnail.FileData.FileObject.FolderPath, targetThumbnail.FileData.FileObject.FileName);
          pathList.Add(fileFullPath);
          // ドラッグしたサムネイルの顔IDをセットする
          idList.Add(targetThumbnail.FileData.FaceData.FaceObject.FaceId);
          thumbnailCounter++;
        }
        else if (targetPersonViewModel != null)
        {
          // ドラッグしているグループ内に含まれるサムネイル
          foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
          {
            // A group is accepted only if it is still in this view's person list.
            if (personViewModel == targetPersonViewModel)
            {
              foreach (FaceDataViewModel faceViewModel in targetPersonViewModel.ThumbnailViewItemViewModels)
              {
                // ドラッグ中のサムネイルの不透明度を下げる
                faceViewModel.ThumbnailOpacity = 0.5;

                //  ドラッグしたグループの顔のファイルパスをセットする
                string fileFullPath = Path.Combine(faceViewModel.FaceData.FileData.FileObject.FolderPath, faceViewModel.FaceData.FileData.FileObject.FileName);
                pathList.Add(fileFullPath);
                // The group's primary face becomes the preview image.
                if (faceViewModel.FaceData.FaceObject.FaceId == targetPersonViewModel.PrimaryFaceDataViewModel.FaceData.FaceObject.FaceId)
                {
                  // プレビューに使用するサムネイル
                  targetFaceViewModel = faceViewModel;
                }
              }

              // ドラッグしたグループの人物IDをセットする
              idList.Add(personViewModel.PersonId);

              // For a group the counter is set to that group's face count rather than added to.
              thumbnailCounter = personViewModel.ThumbnailViewItemViewModels.Count; // 枚数
              break;
            }
          }
        }
      }

      // 重複を除いたファイルパスのリスト
      List<string> uniquePathList = GetUniquePathList(pathList);

      // Both lists are stored as arrays; duplicate paths, such as two faces from one photo, were
      // merged just above.
      dragSourceDataParamObject.SetData(CommonDefine.DragSourceDataParamIdList, idList.ToArray());
      dragSourceDataParamObject.SetData(CommonDefine.DragSourceDataParamPathList, uniquePathList.ToArray());

      dragSourceDataObject.SetData(CommonDefine.DragSourceDataParam, dragSourceDataParamObject);
      // Publishing DragDropData raises its change notification.
      this.DragDropData = dragSourceDataObject;

      // ドラッグ中の付随画像作成処理
      // ドラッグ開始位置の保存
      Nullable<Point> dragStartPoint = param.GetData("DragDropData") as Nullable<Point>;
      // ドラッグの開始位置に表示する初期値を設定

      var primaryFaceViewModel = param.GetData("PrimaryImage") as FaceDataViewModel;
      // "PrimaryImage" can be either a face or a person view model, so both casts are tried and at
      // most one succeeds.
      targetPersonViewModel = param.GetData("PrimaryImage") as PersonDataViewModel;

      Size standardSize;
      ThumbnailViewItemViewModel thumbnailViewModel = null;
      int thumbnailCount = 0;
      // A face preview counts every item in the dragged list; a group preview uses the counter
      // worked out above.
      if (primaryFaceViewModel != null)
      {
        thumbnailViewModel = primaryFaceViewModel;
        thumbnailCount = dataContext.Count;
      }
      else if (targetPersonViewModel != null)
      {
        thumbnailViewModel = targetFaceViewModel;
        thumbnailCount = thumbnailCounter;
      }
      // The ghost is created only when none exists, so a repeated preview keeps the existing one.
      if (DragGhost == null)
      {
        standardSize = PersonAddOnHelper.CalculateThumbnailSize();
        DragGhost = CommonEventFoctory.CreateDragGhost(dragStartPoint, thumbnailViewModel, standardSize, thumbnailCount);
        DragGhost.Show();
      }
    }

    /// <summary>
    /// ドラッグ開始前のドラッグ＆ドロップのコマンドを実行できるかどうかを表す値を取得します。 
    /// </summary>
    /// <param name="parameter">イベントパラメータ</param>
    private bool CanExecutePreviewDragCommand(object parameter)
    {
      // This CanExecute has side effects: it stores the data object and marks the drag source.
      IDataObject param = parameter as IDataObject;
      if (param == null)
      {
        return false;
      }

      // Kept in DragData so ExecuteAfterDragCommand can dispose it at the end of the drag.
      DragData = param;

      // A missing or empty item list disables the drag.
      IList dataContext = param.GetData("DataContext") as IList;
      if (dataContext == null || dataContext.Count == 0)
      {
        return false;
      }

      // Only the first face or person item is marked as dragging, and the method returns at once;
      // items of other types are skipped.
      foreach (object dataObj in dataContext)
      {
        if (dataObj is FaceDataViewModel)
        {
          // ドラッグのソースになったサムネイルを横棒で表示しておく
          var faceDataViewModel = dataObj as FaceDataViewModel;
          {
            faceDataViewModel.IsDragging = true;
          }
          return true;
        }
        else if (dataObj is PersonDataViewModel)
        {
          //ドラッグのソースになったサムネイルを横棒で表示しておく
          var personDataViewModel = dataObj as PersonDataViewModel;
          {
            personDataViewModel.PrimaryFaceDataViewModel.IsDragging = true;
          }
          return true;
        }
      }

      return false;
    }
    #endregion//PreviewDragCommand

    #region DraggingCommand
    /// <summary>
    /// ドラッグ中のイベントに対応するコマンドを取得します。 
    /// </summary>
    public ICommand DraggingCommand
    {
      get
      {
        if (this._DraggingCommand == null)
        {
          this._DraggingCommand =
            new DelegateCommand<object>(
                this.ExecuteDraggingCommand
              , this.CanExecuteDraggingCommand
              );
        }
        return this._DraggingCommand;
      }
    }
    private ICommand _DraggingCommand = null;

    /// <summary>
    /// ドラッグ中のイベントに対応するコマンド実行します。 
    /// </summary>
    /// <param name="parameter">イベントの引数</param>
    private void ExecuteDraggingCommand(object parameter)
    {
      // Relies on CanExecuteDraggingCommand having confirmed the point, the ghost and its view
      // model.
      IDataObject param = parameter as IDataObject;
      Nullable<Point> dragPoint = param.GetData("DragDropData") as Nullable<Point>;

      DragGhostViewModel viewModel = this.DragGhost.DataContext as DragGhostViewModel;
      viewModel.GhostShowScreenPosition = dragPoint.Value;
    }

    /// <summary>
    /// ドラッグ中のイベントに対応するコマンドを実行できるかどうかを表す値を取得します。 
    /// </summary>
    /// <param name="parameter">イベントパラメータ</param>
    private bool CanExecuteDraggingCommand(object parameter)
    {
      // Each check guards a dereference made in ExecuteDraggingCommand.
      IDataObject param = parameter as IDataObject;
      if (param == null)
      {
        return false;
      }

      Nullable<Point> dragPoint = param.GetData("DragDropData") as Nullable<Point>;
      if (!dragPoint.HasValue)
      {
        return false;
      }

      // No ghost means the preview step has not run, so there is nothing to move.
      if (this.DragGhost == null)
      {
        return false;
      }

      // Defensive programming
      DragGhostViewModel viewModel = this.DragGhost.DataContext as DragGhostViewModel;
      if (viewModel == null)
      {
        return false;
      }

      return true;
    }
    #endregion//DraggingCommand

    #region AfterDragCommand
    /// <summary>
    /// ドラッグ終了後のイベントに対応するコマンドを取得します。 
    /// </summary>
    public ICommand AfterDragCommand
    {
      get
      {
        if (this._AfterDragCommand == null)
        {
          this._AfterDragCommand =
            new DelegateCommand<object>(
                this.ExecuteAfterDragCommand
              , this.CanExecuteAfterDragCommand
              );
        }
        return this._AfterDragCommand;
      }
    }
    private ICommand _AfterDragCommand = null;

    /// <summary>
    /// ドラッグ終了後のイベントに対応するコマンド実行（他一覧に移動完了する）します。 
    /// </summary>
    /// <param name="mvPersonDataViewModel">人物データビューモデル</param>
    private void ExecuteAfterDragCommandToOtherView(PersonDataViewModel mvPersonDataViewModel)
    {
      // A group moved out of this view: focus may need to move to a neighbouring face before the
      // group's faces disappear.
      FaceDataViewModel willFocusFace = null;
      bool hasFocused = false;
      // 選択情報の取得
      willFocusFace = GetFocusedThumbnail();
      // 移動する人物の顔にフォーカスがある場合は除く
      if (willFocusFace != null)
      {
        // hasFocused records that some face had focus, even if that face is then discarded because
        // it belongs to the moving group.
        hasFocused = true;
        if (willFocusFace.PersonDataViewModel == mvPersonDataViewModel)
        {
          willFocusFace = null;
        }
      }

      // フォーカスしている場合に、削除対象であればフォーカスを外すために次のフォーカスを記憶する
      if (hasFocused && willFocusFace == null)
      {
        //削除した人物に変わり、次にフォーカスする顔情報データを取得
        int nextFaceId = GetNextFocusThumbnail(mvPersonDataViewModel.PersonData.FaceList);
        // -1 from GetNextFocusThumbnail means no face remains, so focus is left empty.
        if (0 < nextFaceId)
        {
          willFocusFace = GetFaceDataViewModel(nextFaceId);
        }
      }

      // 人物モデルグループから人物データビューモデルを除去する
      PersonDataViewModelList.Remove(mvPersonDataViewModel);

      // 未登録者顔ビューの並び順IDから対象人物の顔を除去
      foreach (FaceData suggestedFace in mvPersonDataViewModel.PersonData.FaceList)
      {
        // Runs after GetNextFocusThumbnail, which needs these IDs still present.
        FaceIDList.Remove(suggestedFace.FaceObject.FaceId);
      }

      IList items = null;
      //選択されている項目から対象人物を除去する
      if (SelectedItems != null)
      {
        // Faces of the moved group lose focus and then leave the selection in a second pass.
        items = new List<FaceDataViewModel>();
        foreach (FaceDataViewModel item in SelectedItems)
        {
          if (item.PersonDataViewModel.PersonId == mvPersonDataViewModel.PersonId)
          {
            item.IsFocused = false;
            items.Add(item);
          }
        }
        foreach (FaceDataViewModel item in items)
        {
          if (SelectedItems.Contains(item))
          {
            SelectedItems.Remove(item);
          }
        }
      }

      //選択項目中に、最終フォーカス情報がある場合フォーカスを除去
      if (SelectedItem != null)
      {
        FaceDataViewModel faceDataViewModel = SelectedItem as FaceDataViewModel;
        if (faceDataViewModel.PersonDataViewModel.PersonId == mvPersonDataViewModel.PersonId)
        {
          faceDataViewModel.IsFocused = false;
          SelectedItem = null;
        }
      }

      // 次にフォーカスする顔がある場合
      if (willFocusFace != null)
      {
        // The previous IsSelected value is captured because focusing may change it; it is restored
        // afterwards.
        bool isSelected = willFocusFace.IsSelected;
        SetThumbnailFocus(willFocusFace);
        // フォーカス後、選択状態が変わっていたら、元に戻す
        if (willFocusFace.IsSelected != isSelected)
        {
          willFocusFace.IsSelected = isSelected;
        }
      }
    }

    /// <summary>
    /// ドラッグ終了後のイベントに対応するコマンド実行（他一覧に移動完了する）します。 
    /// </summary>
    /// <param name="mvFaceDataViewModelList">顔情報データビューモデルのリスト</param>
    private void ExecuteAfterDragCommandToOtherView(IList<FaceDataViewModel> mvFaceDataViewModelList)
    {
      FaceDataViewModel willFocusFace = null;

      // 同一人物のVMを取得
      IList<FaceDataViewModel> otherFaceDataViewModelList = new List<FaceDataViewModel>();

      // Dragged faces are matched to the instances currently in the list by face ID, taking the
      // first match per face.
      foreach (FaceDataViewModel mfvm in mvFaceDataViewModelList)
      {
        foreach (PersonDataViewModel personDataViewModel in PersonDataViewModelList)
        {
          bool isConfrm = false;
          foreach (FaceDataViewModel pdvm in personDataViewModel.ThumbnailViewItemViewModels)
          {
            if (pdvm.FaceData.FaceObject.FaceId == mfvm.FaceData.FaceObject.FaceId)
            {
              otherFaceDataViewModelList.Add(pdvm);
              isConfrm = true;
              break;
            }
          }
          if (isConfrm == true)
          {
            break;
          }
        }
      }

      // GetNextFocusThumbnail works on FaceData, so the matched view models are converted.
      IList<FaceData> otherFaceDataList = new List<FaceData>();

      foreach (FaceDataViewModel faceDataViewModel in otherFaceDataViewModelList)
      {
        otherFaceDataList.Add(faceDataViewModel.FaceData);
      }

      // 次にフォーカスする顔情報データを取得
      int nextFaceId = GetNextFocusThumbnail(otherFaceDataList);
      // Only a real face ID leads to a focus target.
      if (0 < nextFaceId)
      {
        willFocusFace = GetFaceDataViewModel(nextFaceId);
      }

      foreach (FaceDataViewModel faceDataViewModel in otherFaceDataViewModelList)
      {
        // A person with a single face is removed entirely; otherwise only that face leaves the
        // person's FaceList. Dragging two of three faces from one person leaves that person with
        // the third.
        if (faceDataViewModel.PersonDataViewModel.PersonFaceCount == 1)
        {
          // 人物ビューモデル→人物モデルリストから対象人物を除去
          PersonDataViewModelList.Remove(faceDataViewModel.PersonDataViewModel);
        }
        else
        {
          // 人物の顔の数が１より多い場合には、人物情報の子供の顔だけ入れ替え
          faceDataViewModel.PersonDataViewModel.PersonData.FaceList.Remove(faceDataViewModel.FaceData);
          // When the removed face was the primary face, a new primary is requested; a null answer
          // keeps the old one.
          if (faceDataViewModel.FaceData.FaceObject.FaceId == faceDataViewModel.PersonDataViewModel.PrimaryFaceDataViewModel.FaceData.FaceObject.FaceId)
          {
            FaceData faceData = PersonController.GetPrimaryFaceData(faceDataViewModel.PersonDataViewModel.PersonData);
            if (faceData != null)
            {
              faceDataViewModel.PersonDataViewModel.PersonData.PrimaryFaceData = faceData;
            }
          }
        }

        // 未登録顔IDリストから対象顔を除去
        FaceIDList.Remove(faceDataViewModel.FaceData.FaceObject.FaceId);
        // Selection entries are removed by face ID with an immediate break, so the foreach is not
        // continued after the change.
        if (SelectedItems != null)
        {
          foreach (FaceDataViewModel dataViewModel in SelectedItems)
          {
            if (dataViewModel.FaceData.FaceObject.FaceId == faceDataViewModel.FaceData.FaceObject.FaceId)
            {
              dataViewModel.IsSelected = false;
              SelectedItems.Remove(dataViewModel);
              break;
            }
          }
        }

        // SelectedItem is cleared for every moved face, even one that was not focused.
        if (SelectedItem != null)
        {
          SelectedItem = null;
        }
      }

      // Focus is restored with the same keep-selection step as the group overload.
      if (willFocusFace != null)
      {
        bool isSelected = willFocusFace.IsSelected;
        SetThumbnailFocus(willFocusFace);

        // フォーカス後、選択状態が変わっていたら、元に戻す
        if (willFocusFace.IsSelected != isSelected)
        {
          willFocusFace.IsSelected = isSelected;
        }
      }
    }

    /// <summary>
    /// ドラッグ終了後のイベントに対応するコマンド実行（他一覧に移動完了する）します。 
    /// </summary>
    /// <param name="targetList">移動元リスト</param>
    private void ExecuteAfterDragCommandToOtherView(IList targetList)
    {
      // Dispatches on content: a person view model means a group drag, face view models mean a
      // thumbnail drag.
      if(targetList == null){ return; }

      // targetList が[顔情報VM集合]または[人物情報VM]で構成されている
      IList<FaceDataViewModel> faceDataViewModelList = new List<FaceDataViewModel>();

      PersonDataViewModel personDataViewModel = null;
      // The first person view model stops the scan and wins, and faces seen before it are not
      // used.
      foreach (var item in targetList)
      {
        personDataViewModel = item as PersonDataViewModel;
        var faceDataViewModel = item as FaceDataViewModel;

        if (personDataViewModel != null)
        {
          // 人物情報VMなら以下処理省く
          break;
        }
        if (faceDataViewModel != null)
        {
          faceDataViewModelList.Add(faceDataViewModel);
        }
      }

      // Groups take priority over faces.
      if (personDataViewModel != null)
      {
        ExecuteAfterDragCommandToOtherView(personDataViewModel);
      }
      else if (faceDataViewModelList.Count > 0)
      {
        ExecuteAfterDragCommandToOtherView(faceDataViewModelList);
      }
      else
      {
        // A list with neither kind shows the internal-error box.
        VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
      }
    }

    /// <summary>
    /// ドラッグ終了後のイベントに対応するコマンドを実行します。 
    /// </summary>
    /// <param name="parameter">イベントの引数</param>
    private void ExecuteAfterDragCommand(object parameter)
    {
      // Last drag step: it runs after the drop with the result in "DragDropResult" and an optional
      // "DropTarget".
      IDataObject param = parameter as IDataObject;

      IList dataContext = param.GetData("DataContext") as IList;

      // The data object stored by CanExecutePreviewDragCommand is disposed here, whatever the
      // result was.
      DisposeDragData(DragData);

      // An unboxing cast: "DragDropResult" must be present and hold a DragDropEffects value.
      DragDropEffects dragDropResult = (DragDropEffects)param.GetData("DragDropResult");

      // Only a move changes data; any other result just restores the dimmed thumbnails.
      if (dragDropResult == DragDropEffects.Move)
      {
        PersonViewType dropTarget = PersonViewType.None;

        // Without the key, the default PersonViewType.None is kept.
        if (param.GetDataPresent("DropTarget"))
        {
          // DropTargetが取得できた場合はPersonViewTypeへ変換
          dropTarget = (PersonViewType)param.GetData("DropTarget");
        }

        // No drop target means the items left this view, so they are only removed here. The viewer
        // sets DropTarget for a drop inside this view, which rebuilds the whole model from the database.
        if (dropTarget == PersonViewType.None)
        {
          //drop target is out of this veiw, doing only delete process.
          ExecuteAfterDragCommandToOtherView(dataContext);
        }
        else
        {
          //drop target is this view, doing person add proecess.

          //before add person, saving selected face id.
          List<int> tmpSaveFaceIds = new List<int>();
          // Int32.MinValue stands for "no focused face" and is compared against real face IDs
          // below.
          int tmporaryFocusedFaceId = Int32.MinValue;
          // When SelectedItems is null, no IDs are saved, so the reselect loop below never calls
          // SelectedItems.Add.
          if (this.SelectedItems != null)
          {
            foreach (FaceDataViewModel item in this.SelectedItems)
            {
              tmpSaveFaceIds.Add(item.FaceId);
              if (item.IsFocused)
              {
                tmporaryFocusedFaceId = item.FaceId;
              }
            }
          }

          //get person data and create model for person adding process.
          PersonData[] personDatas = PersonDBHelper.GetPersonDatas(DBDefines.PersonStateUnknown);
          // The model is rebuilt from the database's unknown persons rather than patched, so the
          // view models are new instances.
          UnregisteredPersonModel model = new UnregisteredPersonModel();
          model.AddPersonDatas(personDatas);

          // 表示データの追加
          this.Model = model;

          // 選択状態のものをクリア
          if (this.SelectedItems != null)
          {
            // Old selection entries belong to the replaced view models and are discarded.
            this.SelectedItems.Clear();
          }
          this.SelectedItem = null;

          // The rebuilt thumbnails take the slider's current size.
          this.UpdateThumbnailSize(PersonAddOnMain.Settings.PersonSetting.SliderPosition);

          // 保存していた選択顔を再び選択状態へ。
          // 顔IDでのループを行う必要があるので先頭からループ
          foreach (var item in this.PersonDataViewModelList)
          {
            foreach (FaceDataViewModel faceItem in item.ThumbnailViewItemViewModels)
            {
              // Selection is restored by face ID, because the old and new view models are
              // different objects. Saved IDs [4, 9] with 9 focused reselect both and focus 9.
              if (tmpSaveFaceIds.Contains(faceItem.FaceId))
              {
                faceItem.IsSelected = true;
                this.SelectedItems.Add(faceItem);
                if (tmporaryFocusedFaceId == faceItem.FaceId)
                {
                  faceItem.IsFocused = true;
                  this.SelectedItem = faceItem;
                }
              }
            }
          }
        }

        // The tree and information area are refreshed after both kinds of move.
        RequestUpdateTreeNode();

        UpdateInformationView();

        if (UpdatePanelCommand != null)
        {
          UpdatePanelCommand.Execute(null);
        }
      }
      else
      {
        //drop failure or drop at old target
        foreach (System.Object obj in dataContext)
        {
          // A failed or cancelled drop returns dragged thumbnails to full opacity.
          if (obj is FaceDataViewModel)
          {
            var faceDataViewModel = obj as FaceDataViewModel;
            faceDataViewModel.ThumbnailOpacity = 1;
          }
          else if (obj is PersonDataViewModel)
          {
            // For a group, only a person still in the list has its faces restored.
            foreach (PersonDataViewModel person in this.PersonDataViewModelList)
            {
              if (person == obj as PersonDataViewModel)
              {
                foreach (FaceDataViewModel faceViewModel in person.ThumbnailViewItemViewModels)
                {
                  faceViewModel.ThumbnailOpacity = 1;
                }
                break;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// ドラッグ終了後のイベントに対応するコマンドを実行できるかどうかを表す値を取得します。 
    /// </summary>
    /// <param name="parameter">イベントパラメータ</param>
    private bool CanExecuteAfterDragCommand(object parameter)
    {
      // Runs at the very top, before any check, so background registering restarts on every query,
      // even those that return false.
      CasperHelper.StartBackgroundRegistering();

      IDataObject param = parameter as IDataObject;
      if (param == null)
      {
        return false;
      }
      IList dataContext = param.GetData("DataContext") as IList;
      if (dataContext == null || dataContext.Count == 0)
      {
        return false;
      }

      // 人物グループのサムネイルであることのチェック
      bool isInsidePersonThumbnail = false;
      // The command is enabled if any item is a face or a person view model.
      foreach (object dataObj in dataContext)
      {
        if (dataObj is FaceDataViewModel)
        {
          isInsidePersonThumbnail = true;
          break;
        }
        if (dataObj is PersonDataViewModel)
        {
          isInsidePersonThumbnail = true;
          break;
        }
      }

      if (!isInsidePersonThumbnail)
      {
        return false;
      }

      return true;
    }
    #endregion//AfterDragCommand
    #endregion//各種コマンド

    #region ハンドラ
    /// <summary>
    /// プロパティ値変更の通知に対応するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生オブジェクト</param>
    /// <param name="e">イベントパラメータ</param>
    protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      try
      {
        // Changes to CurrentPersonDataViewModel are consumed here without passing them to the base
        // class; SelectedItem refreshes the information area, and any other name goes to the base.
        if (e.PropertyName == "CurrentPersonDataViewModel")
        {
        }
        else if (e.PropertyName == "SelectedItem")
        {
          // 情報表示領域を更新する
          UpdateInformationView();
        }
        else
        {
          // それ以外は親クラスに任せる
          base.OnPropertyChanged(sender, e);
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
    /// <summary>
    /// 人物情報コントローラのモデルが変更されたときの処理を行います。
    /// </summary>
    /// <param name="sender">イベント発生オブジェクト</param>
    protected override void OnPersonModelChanged(object sender)
    {
      // The base handles the model swap first; then every view model and FaceIDList are rebuilt
      // from the new model.
      base.OnPersonModelChanged(sender);

      // 各種Viewmodelの初期化
      InitializePersonDataViewModelList();
    }

    /// <summary>
    /// 選択されているサムネイルの件数を取得します。 
    /// </summary>
    /// <returns>選択されているサムネイルの件数</returns>
    internal override int GetSelectedThumbnailCount()
    {
      // Counts faces flagged IsSelected across all persons, which can differ from
      // SelectedItems.Count because that list is filtered.
      return GetSelectedThumbnails().Count;
    }

    /// <summary>
    /// 選択されているサムネイルを取得します。 
    /// </summary>
    /// <returns>選択されているサムネイル</returns>
    internal List<FaceDataViewModel> GetSelectedThumbnails()
    {
      // Walks every face in display order and collects those whose IsSelected is set.
      List<FaceDataViewModel> retList = new List<FaceDataViewModel>();
      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          if (faceViewModel.IsSelected)
          {
            retList.Add(faceViewModel);
          }
        }
      }
      return retList;
    }

    /// <summary>
    /// 対象のサムネイルを取得します。 
    /// </summary>
    /// <returns>対象の顔情報ビューモデル</returns>
    private FaceDataViewModel GetTargetThumbnail()
    {
      FaceDataViewModel faceDataViewModel = null;
      // When a focused face is in the selection, only SelectedItem is checked, and it is returned
      // only if it is both focused and selected.
      bool hasFocused = this.HasFocusedThumbnailInSelectedItems();
      if(hasFocused){
        faceDataViewModel = this.GetCurrentThumbnail(true, true);
      }else if(this.SelectedItems != null  && this.SelectedItems.Count > 0){
        // Otherwise the first entry of SelectedItems is used, and with no selection the result is
        // null, which clears the information area.
        faceDataViewModel = this.SelectedItems[0] as FaceDataViewModel;
      }
      return faceDataViewModel;
    }

    /// <summary>
    /// フォーカスの当たっているサムネイルがあるかどうかの情報を取得します。 
    /// </summary>
    /// <returns>フォーカスの当たっているサムネイルがあるときTrueを、そうでないときFalseを返却します。</returns>
    internal override bool HasFocusedThumbnail()
    {
      // GetFocusedThumbnail comes from the base class.
      if (GetFocusedThumbnail() != null){
        return true;
      }

      return false;
    }

    /// <summary>
    /// 選択項目中にフォーカスの当たっているサムネイルがあるかどうかの情報を取得します。 
    /// </summary>
    /// <returns>フォーカスの当たっているサムネイルがあるときTrueを、そうでないときFalseを返却します。</returns>
    private bool HasFocusedThumbnailInSelectedItems()
    {
      // Looks only at SelectedItems, not at every face.
      if (SelectedItems == null)
      {
        return false;
      }
      bool returnValue = false;
      foreach (var item in SelectedItems)
      {
        var faceViewModel = item as FaceDataViewModel;
        if (faceViewModel != null && faceViewModel.IsFocused)
        {
          returnValue = true;
          break;
        }
      }
      return returnValue;
    }

    /// <summary>
    /// 人物グループViewModelのプロパティ変更に対応するイベントハンドラです。 
    /// </summary>
    /// <param name="sender">イベント発生オブジェクト</param>
    /// <param name="e">イベントパラメータ</param>
    private void PersonDataViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      try
      {
        // Only selection and focus changes matter; face property changes of any other kind are
        // ignored.
        if (e.PropertyName == "IsSelected" || e.PropertyName == "IsFocused")
        {
          FaceDataViewModel eventSenderVm = sender as FaceDataViewModel;
          if (eventSenderVm == null)
          {
            return;
          }

          // Each face view model carries a link to its owning person, which becomes the current
          // person.
          PersonDataViewModel changedPersonDataViewModel = eventSenderVm.PersonDataViewModel;

          //選択状態の人物ビューモデルの変更
          this.CurrentPersonDataViewModel = changedPersonDataViewModel;

          // Re-read rather than taken from the sender, since the sender may have just lost focus.
          this.CurrentFaceDataViewModel = this.GetFocusedThumbnail();

          // 情報表示領域を更新する
          UpdateInformationView();

          // The average rate of the selection is recomputed only for selection changes, not for
          // focus changes alone.
          if (e.PropertyName == "IsSelected")
          {
            // 現在の状態で表示するサムネイル倍率を記憶
            PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = base.AverageThumbnailRate();
          }

          // 表示モードボタンの状態を更新
          ChangeThumbnailViewModeButton();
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
    #endregion//ハンドラ

    #region 各種コマンド

    #region SelectAllItemsCommand
    /// <summary>
    /// 全ての項目を選択するコマンドを取得および設定します。 
    /// </summary>
    public ICommand SelectAllItemsCommand
    {
      get
      {
        return this.selectAllItemsCommand;
      }
      set
      {
        // Assigned from outside; while it is null, SelectAllThumbnailItems does nothing.
        this.selectAllItemsCommand = value;
        OnPropertyChanged("SelectAllItemsCommand");
      }
    }
    private ICommand selectAllItemsCommand = null;
    #endregion//SelectAllItemsCommand

    #region JumpTargetItemCommand
    /// <summary>
    /// フォーカス済みの項目へジャンプするコマンドを取得および設定します。 
    /// </summary>
    public ICommand JumpTargetItemCommand
    {
      get
      {
        return this.jumpTargetItemCommand;
      }
      set
      {
        // Also assigned from outside; ExecuteUpdateFocusedItem and ExecuteGroupSort skip the jump
        // while it is null.
        this.jumpTargetItemCommand = value;
        OnPropertyChanged("JumpTargetItemCommand");
      }
    }
    private ICommand jumpTargetItemCommand = null;
    #endregion//JumpTargetItemCommand

    #region UpdateSelectedItemsCommand
    /// <summary>
    /// 選択されている項目を更新するコマンドを取得します。
    /// </summary>
    public ICommand UpdateSelectedItemCommand
    {
      get
      {
        if (this.updateSelectedItemCommand == null)
        {
          // Created on first access; its parameter is the selection list the view reports.
          this.updateSelectedItemCommand = new DelegateCommand<object>(this.ExecuteUpdateSelectedItem);
        }
        return this.updateSelectedItemCommand;
      }
    }
    private ICommand updateSelectedItemCommand = null;


    /// <summary>
    /// 選択されている項目を更新するコマンドを実行します。 
    /// </summary>
    /// <param name="param">パラメータ</param>
    private void ExecuteUpdateSelectedItem(object param)
    {
      // Null, or any parameter that is not an IList, leaves SelectedItems null; a list goes
      // through the filtering setter.
      if (param == null)
      {
        SelectedItems = null;
        return;
      }
      SelectedItems = param as IList;
    }
    #endregion//UpdateSelectedItemsCommand

    #region UpdateFocusedItemCommand
    /// <summary>
    /// フォーカスの当たっているサムネイルを更新するコマンドを取得します。 
    /// </summary>
    public ICommand UpdateFocusedItemCommand
    {
      get
      {
        if (this.updateFocusedItemCommand == null)
        {
          this.updateFocusedItemCommand = new DelegateCommand<object>(this.ExecuteUpdateFocusedItem);
        }
        return this.updateFocusedItemCommand;
      }
    }
    private ICommand updateFocusedItemCommand = null;

    /// <summary>
    /// フォーカスの当たっているサムネイルを更新するコマンドを実行します。 
    /// </summary>
    /// <param name="param">パラメータ</param>
    private void ExecuteUpdateFocusedItem(object param)
    {
      // The setter may keep the old value if the face's person is gone, so the jump below goes to
      // whatever SelectedItem ends up holding.
      this.SelectedItem = param;
      if (this.JumpTargetItemCommand != null)
      {
        this.JumpTargetItemCommand.Execute(this.SelectedItem);
      }
    }
    #endregion//UpdateFocusedItemCommand

    #region 各種操作
    /// <summary>
    /// 名前編集モード切替コマンドを実行できるかどうかを取得します。 
    /// </summary>
    /// <param name="parameter">コマンドのパラメータ</param>
    /// <returns>詳細ビュー表示中でなければTrue</returns>
    internal override bool CanExecuteChangeTextEditableModeCommand(object parameter)
    {
      // Name editing is refused while the detail view is open.
      return !isDetailViewing;
    }

    /// <summary>
    /// 人物の詳細ビューへ切り替えます。 
    /// </summary>
    internal override void ChangePersonView()
    {
      // Asks the base unit to switch to the detail view with the string "Person" as its only
      // input.
      RequestParam requestParam = new RequestParam
      {
        ActionName = "ChangeDetailView",
        InParams = new List<Tuple<Type, object>> { new Tuple<Type, object>(typeof(string), "Person") }
      };
      uint result = PersonAddOnMain.IBaseUnitController.RequestProcess(requestParam);
      // A failing result code is turned into the matching exception type, and any code not listed
      // becomes VAUnknownException.
      if (!VAResultCode.IsSuccess(result))
      {
        switch (VAResultCode.GetResult(result))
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

    /// <summary>
    /// 選択されている画像のパスのリストを取得します。 
    /// </summary>
    /// <returns>画像のパスのリスト</returns>
    internal override List<string> GetSelectedImagePathList()
    {
      // Returns an empty list rather than null when nothing is selected.
      List<string> pathList = new List<string>();
      if (SelectedItems == null)
      {
        return pathList;
      }
      foreach (var item in SelectedItems)
      {
        var faceViewModel = item as FaceDataViewModel;
        if (faceViewModel != null)
        {
          string fileFullPath = Path.Combine(faceViewModel.FileData.FileObject.FolderPath, faceViewModel.FileData.FileObject.FileName);
          pathList.Add(fileFullPath);
        }
      }
      return pathList;
    }

    /// <summary>
    /// 全てのサムネイルを選択します。 
    /// </summary>
    internal override void SelectAllThumbnailItems()
    {
      // The current SelectedItem is passed as the command parameter.
      if (SelectAllItemsCommand != null)
      {
        SelectAllItemsCommand.Execute(SelectedItem);
      }
    }

    /// <summary>
    /// 指定した人物のサムネイルを全て選択します。 
    /// </summary>
    /// <param name="selectPerson">選択する人物</param>
    internal override void SelectAllThumbnailItems(PersonDataViewModel selectPerson)
    {
      // The command receives the person's first face as its anchor.
      if (SelectAllItemsCommand != null && selectPerson != null)
      {
        SelectAllItemsCommand.Execute(selectPerson.ThumbnailViewItemViewModels[0]);
      }
      // The person's first face is focused when no face has focus or the focused face belongs to
      // another person.
      if (!HasFocusedThumbnail() || GetFocusedThumbnail().FaceData.PersonData.ID != selectPerson.PersonData.ID)
      {
        if (selectPerson.ThumbnailViewItemViewModels.Count > 0)
        {
          selectPerson.ThumbnailViewItemViewModels[0].IsFocused = true;
        }
      }
    }

    /// <summary>
    /// 右クリックメニューの全選択を実行できるかどうかを取得します。 
    /// </summary>
    /// <returns>選択項目がなければTrue</returns>
    internal override bool CanExecuteContextMenuSelectAll()
    {
      // Offered only when nothing is selected.
      if (SelectedItems != null && SelectedItems.Count > 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 選択されている画像のフォルダを開きます。 
    /// </summary>
    internal override void ExecuteOpenFolder()
    {
      // The folder comes from the focused face, and the paths from every selected face.
      IList<string> pathList = new List<string>();
      string folderPath = null;
      string focusedFilePath = null;
      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          // If several faces were focused, the last one in display order sets the folder; with
          // none, folderPath stays null.
          if (faceViewModel.IsFocused)
          {
            folderPath = faceViewModel.FileData.FileObject.FolderPath;
            focusedFilePath = Path.Combine(faceViewModel.FileData.FileObject.FolderPath, faceViewModel.FileData.FileObject.FileName);
          }
          if (faceViewModel.IsSelected)
          {
            string fileFullPath = Path.Combine(faceViewModel.FileData.FileObject.FolderPath, faceViewModel.FileData.FileObject.FileName);
            pathList.Add(fileFullPath);
          }
        }
      }
      // The focused file path is passed separately from the selected paths.
      RequestOpenFolder(folderPath, pathList, focusedFilePath);
    }

    /// <summary>
    /// 選択されている顔を人物の対象外にします。 
    /// </summary>
    internal override void ExecuteExclusionPerson()
    {
      try
      {
        // Selected faces are marked as ignored in the database and then removed from their
        // persons; a person left with no faces is removed from the model.
        FaceDataViewModel focusedFace = null;
        IList<FaceData> faceDataList = new List<FaceData>();
        IList<FaceDataViewModel> faceViewModelList = new List<FaceDataViewModel>();
        IList<FaceObject> faceObjectList = new List<FaceObject>();
        // Entries of SelectedItems are cast to FaceDataViewModel by the foreach.
        if (SelectedItems != null)
        {
          foreach (FaceDataViewModel item in SelectedItems)
          {
            if (item.IsFocused)
            {
              focusedFace = item;
              faceViewModelList.Add(item);
            }
            else if (item.IsSelected)
            {
              faceDataList.Add(item.FaceData);
              faceObjectList.Add(item.FaceData.FaceObject);
              faceViewModelList.Add(item);
            }
          }
        }
        // フォーカスのある顔を先頭にする
        if (focusedFace != null)
        {
          // The focused face goes first in both lists. Selected a, b (focused), c gives [b, a, c].
          faceDataList.Insert(0, focusedFace.FaceData);
          faceObjectList.Insert(0, focusedFace.FaceData.FaceObject);
        }

        // The next focus target is chosen before any data changes.
        FaceDataViewModel displayFace = GetNewFocusThumbnail(faceObjectList);
        // A false result becomes an exception, which the catch below turns into an error box; none
        // of the in-memory removals below then run.
        if (!PersonDBHelper.RegisterIgnoreFaces(faceDataList))
        {
          throw new InvalidOperationException("Person registration error!");
        }

        // Works on the view models gathered above, including the focused one.
        foreach (FaceDataViewModel faceViewModel in faceViewModelList)
        {
          PersonData personData = faceViewModel.PersonDataViewModel.PersonData;
          // A person keeping other faces loses only this face; a person with one face is removed
          // as well.
          if (personData.FaceList.Count > 1)
          {
            if (personData.FaceList.Contains(faceViewModel.FaceData))
            {
              FaceData primaryFaceData = personData.PrimaryFaceData;
              if (primaryFaceData != null)
              {
                // 主顔を除外する場合は主顔を入れ替える
                if (faceViewModel.FaceId == primaryFaceData.FaceId)
                {
                  // An excluded primary face is replaced before removal, so the person never keeps
                  // a primary that is no longer in its FaceList.
                  FaceData newPrimaryFaceData = PersonController.GetPrimaryFaceData(personData);
                  if (newPrimaryFaceData != null)
                  {
                    personData.PrimaryFaceData = newPrimaryFaceData;
                  }
                }
                personData.FaceList.Remove(faceViewModel.FaceData);
              }
            }
          }
          else
          {
            personData.FaceList.Remove(faceViewModel.FaceData);
            // Removing from Model.PersonDataList drops the whole person from the model.
            this.Model.PersonDataList.Remove(personData);
          }
        }

        // Every remaining selection entry is deselected and removed from FaceIDList, then the list
        // is emptied.
        if (SelectedItems != null)
        {
          foreach (FaceDataViewModel item in SelectedItems)
          {
            item.IsSelected = false;
            FaceIDList.Remove(item.FaceId);
          }
          SelectedItems.Clear();
        }

        if (displayFace != null)
        {
          // Focusing the next face keeps its previous selection state, as in the drag handlers.
          bool isSelected = displayFace.IsSelected;
          SetThumbnailFocus(displayFace);
          // フォーカス後、選択状態が変わっていたら、元に戻す
          if (displayFace.IsSelected != isSelected)
          {
            displayFace.IsSelected = isSelected;
          }
        }

        // 情報表示領域を更新する
        UpdateInformationView();

        // パネル部とフッター部の状況を更新
        if (UpdatePanelCommand != null)
        {
          UpdatePanelCommand.Execute(null);
        }

        // In the detail view, the excluded item is also dropped from the detail list.
        if (isDetailViewing)
        {
          DetailViewFrame.DeleteCurrentView();
        }
      }
      catch (Exception)
      {
        // Any failure shows the internal-error box instead of propagating.
        ExternalAccessHelper.ShowErrorMessageBox(Properties.Resources.WarningInternalError);
      }
    }

    /// <summary>
    /// サムネイルの表示モードを切り替えます。 
    /// </summary>
    /// <param name="mode">表示モード</param>
    internal override void ChangeThumbnailMode(ThumbnailMode mode)
    {
      // The mode is saved as the unregistered view's setting, which AddPersonDataViewModel and
      // InitializePersonDataViewModelList read.
      base.ChangeThumbnailMode(mode);
      PersonAddOnMain.Settings.PersonSetting.UnregisteredThumbnailMode = mode;
    }

    /// <summary>
    /// 並べ替えを実行します。 
    /// </summary>
    /// <param name="type">並べ替えの種類</param>
    /// <param name="order">並べ替えの順序</param>
    internal override void ExecuteSort(SortType type, SortOrder order)
    {
      // After sorting, FaceIDList is rebuilt in the new order, the same way as UpdateInnerDatas.
      Sort(type, order);

      // 未登録顔ビュー並び順ID群を更新
      IList<int> tempIDs = new List<int>();
      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          tempIDs.Add(faceViewModel.FaceData.FaceObject.FaceId);
        }
      }
      // The old list is cleared before replacement, so an old reference held elsewhere sees it
      // empty.
      FaceIDList.Clear();
      FaceIDList = tempIDs;
    }

    /// <summary>
    /// グループの並べ替えを実行できるかどうかを取得します。 
    /// </summary>
    /// <returns>詳細ビュー表示中でなければTrue</returns>
    internal override bool CanExecuteGroupSort()
    {
      // Group sorting is refused while the detail view is open.
      bool returnValue = true;
      if (isDetailViewing)
      {
        returnValue = false;
      }
      return returnValue;
    }

    /// <summary>
    /// グループの並べ替えを実行します。 
    /// </summary>
    /// <param name="type">グループの並べ替えの種類</param>
    internal override void ExecuteGroupSort(GroupSortType type)
    {
      GroupSort(type);
      // Keeps FaceIDList in the new display order, as ExecuteSort does.
      UpdateInnerDatas();
      // The jump runs only when the view has supplied the command.
      if (JumpTargetItemCommand != null)
      {
        // With a face selected, the view jumps to it and the view model with the same face ID is
        // focused again after the reorder.
        FaceDataViewModel selectedFace = SelectedItem as FaceDataViewModel;
        if (selectedFace != null)
        {
          JumpTargetItemCommand.Execute(SelectedItem);
          foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
          {
            foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
            {
              if (selectedFace.FaceId == faceViewModel.FaceId)
              {
                faceViewModel.IsFocused = true;
              }
            }
          }
        }
        else
        {
          // Without a selected face the jump targets the first face of the first group, which may
          // be null.
          FaceDataViewModel topFace = GetTopFaceDataViewModel();
          jumpTargetItemCommand.Execute(topFace);
        }
      }
    }

    /// <summary>
    /// グループを並べ替えます。 
    /// </summary>
    /// <param name="type">グループの並べ替えの種類</param>
    internal override void GroupSort(GroupSortType type)
    {
      // Both orders rebuild PersonDataViewModelList and rewrite the saved GroupSortOrder to match.
      switch (type)
      {
        // Follows Model.PersonDataList; a view model whose person is not in the model is dropped.
        case GroupSortType.RegistrationOrder:
          {
            // 人物情報モデルの並び順に並べ替える
            IList<PersonDataViewModel> sortedList = new List<PersonDataViewModel>();
            foreach (PersonData personData in this.Model.PersonDataList)
            {
              foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
              {
                if (personViewModel.PersonId == personData.ID)
                {
                  sortedList.Add(personViewModel);
                  // Detached first because Clear raises Reset, which the collection handler
                  // ignores, while each re-Add attaches the handler again; without this, each
                  // person would end up subscribed twice.
                  personViewModel.PropertyChanged -= new PropertyChangedEventHandler(PersonDataViewModelPropertyChanged);
                }
              }
            }
            // Emptying the list makes the collection handler request the interrupt panel, and the
            // first Add below withdraws it.
            this.PersonDataViewModelList.Clear();
            PersonAddOnMain.Settings.PersonSetting.GroupSortOrder.Clear();
            foreach (PersonDataViewModel personViewModel in sortedList)
            {
              this.PersonDataViewModelList.Add(personViewModel);
              PersonAddOnMain.Settings.PersonSetting.GroupSortOrder.Add(personViewModel.PersonId);
            }
          }
          break;
        // Persons are grouped by face count, and the groups are added from largest to smallest.
        case GroupSortType.MuchOrder:
          {
            // 顔の数が多い順に並べ替える
            Dictionary<int, IList<PersonDataViewModel>> faceCountDict = new Dictionary<int, IList<PersonDataViewModel>>();
            // Within one count, list order is kept. Counts P1 = 2, P2 = 5 and P3 = 2 give P2, P1,
            // P3.
            foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
            {
              if (faceCountDict.ContainsKey(personViewModel.PersonFaceCount))
              {
                faceCountDict[personViewModel.PersonFaceCount].Add(personViewModel);
              }
              else
              {
                IList<PersonDataViewModel> personList = new List<PersonDataViewModel>();
                personList.Add(personViewModel);
                faceCountDict.Add(personViewModel.PersonFaceCount, personList);
              }
              // Detached for the same double-subscription reason as in RegistrationOrder.
              personViewModel.PropertyChanged -= new PropertyChangedEventHandler(PersonDataViewModelPropertyChanged);
            }
            this.PersonDataViewModelList.Clear();
            PersonAddOnMain.Settings.PersonSetting.GroupSortOrder.Clear();
            // Only the buckets are sorted, by key in descending order, so persons with equal
            // counts keep the order they were bucketed in.
            foreach (KeyValuePair<int, IList<PersonDataViewModel>> pair in faceCountDict.OrderByDescending(value => value.Key))
            {
              foreach (PersonDataViewModel personViewModel in pair.Value)
              {
                this.PersonDataViewModelList.Add(personViewModel);
                PersonAddOnMain.Settings.PersonSetting.GroupSortOrder.Add(personViewModel.PersonId);
              }
            }
          }
          break;
        // Any other type leaves the order and the settings untouched.
        default:
          return;
      }
    }

    /// <summary>
    /// 選択されているサムネイルのお気に入り度を変更します。 
    /// </summary>
    /// <param name="rate">お気に入り度</param>
    internal override void ChangeThumbnailRate(int rate)
    {
      // The faces come from the IsSelected flags, not from SelectedItems.
      List<FaceDataViewModel> selectedThumbnails = GetSelectedThumbnails();
      List<FaceData> faceDataList = new List<FaceData>();
      foreach (FaceDataViewModel faceViewModel in selectedThumbnails)
      {
        faceViewModel.FileData.Rating = rate;
        if (faceViewModel.IsFocused || faceViewModel.IsSelected)
        {
          faceViewModel.FileData.Rating = rate;
          faceDataList.Add(faceViewModel.FaceData);
          if (CurrentFaceDataViewModel != null && faceViewModel.Equals(CurrentFaceDataViewModel))
          {
            CurrentFaceDataViewModel.FileData.Rating = rate;
          }
        }
      }

      // Ratings are written to the database in one call for all collected faces.
      bool result = PersonDBHelper.SetRating(faceDataList, rate);
      if (!result)
      {
        VAMessageBox.Show(OwnerWindow, Properties.Resources.WarningInternalError, MessageBoxImage.Error);
        return;
      }
      PersonAddOnMain.CurrentDataModel.CurrentSelectedThumbnailsRate = rate;
      UpdateInformationView();
    }

    /// <summary>
    /// 次のグループの先頭へフォーカスを移動します。 
    /// </summary>
    internal override void ExecuteFocusMoveToFollowGroup()
    {
      // Moves from the last face of the current group to the first face of the next group.
      if (CanExecuteFocusMoveToFollowGroup())
      {
        PersonDataViewModel nextPerson = null;
        FaceDataViewModel nextFace = null;
        // The loop stops before the last person, which has no following group.
        for (int index = 0; index < this.PersonDataViewModelList.Count - 1; index++)
        {
          if (this.PersonDataViewModelList.ElementAt(index) == CurrentPersonDataViewModel)
          {
            nextPerson = this.PersonDataViewModelList.ElementAt(index + 1);
            nextFace = nextPerson.ThumbnailViewItemViewModels.First() as FaceDataViewModel;
            break;
          }
        }
        if (nextFace != null)
        {
          // The old face is deselected and unfocused before the new one gains focus and selection,
          // so only one face ends up focused.
          CurrentFaceDataViewModel.IsSelected = false;
          CurrentFaceDataViewModel.IsFocused = false;
          nextFace.IsFocused = true;
          nextFace.IsSelected = true;
        }
      }
    }

    /// <summary>
    /// 前のグループの末尾へフォーカスを移動します。 
    /// </summary>
    internal override void ExecuteFocusMoveToPrevGroup()
    {
      // Mirrors ExecuteFocusMoveToFollowGroup, moving from the first face of a group to the last
      // face of the previous one.
      if (CanExecuteFocusMoveToPrevGroup())
      {
        PersonDataViewModel prevPerson = null;
        FaceDataViewModel prevFace = null;
        // Starts at index 1, because the first person has no previous group.
        for (int index = 1; index < this.PersonDataViewModelList.Count; index++)
        {
          if (this.PersonDataViewModelList.ElementAt(index) == CurrentPersonDataViewModel)
          {
            prevPerson = this.PersonDataViewModelList.ElementAt(index - 1);
            prevFace = prevPerson.ThumbnailViewItemViewModels.Last() as FaceDataViewModel;
            break;
          }
        }
        if (prevFace != null)
        {
          CurrentFaceDataViewModel.IsSelected = false;
          CurrentFaceDataViewModel.IsFocused = false;
          prevFace.IsFocused = true;
          prevFace.IsSelected = true;
        }
      }
    }

    /// <summary>
    /// 次のグループへフォーカスを移動できるかどうかを取得します。 
    /// </summary>
    /// <returns>移動できるときTrue</returns>
    internal override bool CanExecuteFocusMoveToFollowGroup()
    {
      // All three conditions must hold: a face has focus, its group is not the last, and it is the
      // last face in that group.
      if (!HasFocusedThumbnail())
      {
        return false;
      }
      // Assumes CurrentFaceDataViewModel already follows the focused face, which
      // PersonDataViewModelChanged keeps current.
      if (CurrentFaceDataViewModel.PersonDataViewModel == this.PersonDataViewModelList.Last())
      {
        return false;
      }
      // Focus inside a group moves normally, so this command applies only at a group's last face.
      if (CurrentFaceDataViewModel != CurrentFaceDataViewModel.PersonDataViewModel.ThumbnailViewItemViewModels.Last())
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 前のグループへフォーカスを移動できるかどうかを取得します。 
    /// </summary>
    /// <returns>移動できるときTrue</returns>
    internal override bool CanExecuteFocusMoveToPrevGroup()
    {
      // Same three tests mirrored: not the first group, and the first face within it.
      if (!HasFocusedThumbnail())
      {
        return false;
      }
      if (CurrentFaceDataViewModel.PersonDataViewModel == this.PersonDataViewModelList.First())
      {
        return false;
      }
      if (CurrentFaceDataViewModel != CurrentFaceDataViewModel.PersonDataViewModel.ThumbnailViewItemViewModels.First())
      {
        return false;
      }
      return true;
    }
    #endregion//各種操作

    #region ChangeViewCommand
    /// <summary>
    /// ビュー切換えを行うコマンドを取得します。 
    /// </summary>
    public ICommand ChangeViewCommand
    {
      get
      {
        if (this.changeViewCommand == null)
        {
          this.changeViewCommand = new DelegateCommand<object>(this.ExecuteChangeView);
        }
        return this.changeViewCommand;
      }
    }
    private ICommand changeViewCommand = null;

    /// <summary>
    /// ビュー切換えを行うコマンドを実行します
    /// </summary>
    /// <param name="param">パラメータ</param>
    private void ExecuteChangeView(object param)
    {
      // Any ViewMode value leads to the detail view, and other parameters are ignored.
      if(!(param is ViewMode)) { return; }
      ChangeDetailView();
    }

    /// <summary>
    /// 詳細ビューへ切り替えます。 
    /// </summary>
    private void ChangeDetailView()
    {
      // The target is fixed to DetailView whatever mode was requested.
      OnViewModeChanged(ViewMode.DetailView);
    }
    #endregion//ChangeViewCommand

    #region PreviewMouseDoubleClickCommand
    /// <summary>
    /// ダブルクリック時のコマンドを取得します。 
    /// </summary>
    public ICommand PreviewMouseDoubleClickCommand
    {
      get
      {
        if (this._PreviewMouseDoubleClickCommand == null)
        {
          this._PreviewMouseDoubleClickCommand
            = new DelegateCommand(
                this.ExecutePreviewMouseDoubleClickCommand
              , this.CanExecutePreviewMouseDoubleClickCommand
              );
        }
        return this._PreviewMouseDoubleClickCommand;
      }
    }
    private ICommand _PreviewMouseDoubleClickCommand = null;

    /// <summary>
    /// ダブルクリック時のコマンドを実行します。 
    /// </summary>
    private void ExecutePreviewMouseDoubleClickCommand()
    {
      // A double-click is handled as the Open gesture for the unregistered view.
      ExternalAccessHelper.RequestExecuteGesture(
        "ExecuteGesture"
      , PersonGestures.Open
      , CommonDefine.AddOnThumbnailGroupViewTypeUnregisteredPerson
      );
    }

    /// <summary>
    /// 詳細ビューの項目を更新します。 
    /// </summary>
    /// <param name="context">詳細ビュー設定用コンテキスト</param>
    private void UpdateAction(Dictionary<string, object> context)
    {
      // The selection follows the detail view's current item, then the detail view is set back to
      // unregistered mode.
      ChangeViewModelProperty(context);
      ChgDetailViewRegistMode(false/*未登録Mode*/);
    }

    /// <summary>
    /// ViewModelのプロパティを切り替える 
    /// </summary>
    /// <param name="context">詳細ビュー設定用コンテキスト</param>
    protected override void ChangeViewModelProperty(Dictionary<string, object> context)
    {
      // 現在選択しているものへ切り替える
      var currentItem = context[DetailViewConstants.DetailViewCurrentDictionaryKey] as Dictionary<string, object>;
      // Reads the face view model that CreateDetailView stored under "CurrentFaceKey".
      var currentFace = (FaceDataViewModel)currentItem["CurrentFaceKey"];

      // 一旦すべてをクリアして
      this.SelectedItem = null;
      // SelectedItems must be non-null here, as it is cleared without a check.
      this.SelectedItems.Clear();
      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          faceViewModel.IsFocused = false;
          faceViewModel.IsSelected = false;

          // 選択する
          if (faceViewModel.FaceData.FaceObject.FaceId == currentFace.FaceData.FaceObject.FaceId)
          {
            // Flags are set and the list is added to directly, bypassing the filtering
            // SelectedItems setter; each flag change still runs PersonDataViewModelChanged.
            faceViewModel.IsFocused = true;
            faceViewModel.IsSelected = true;
            this.SelectedItems.Add(faceViewModel);
            this.SelectedItem = faceViewModel;
          }
        }
      }
    }

    /// <summary>
    /// 詳細ビューの項目を削除します。 
    /// </summary>
    /// <param name="context">詳細ビュー設定用コンテキスト</param>
    private void DeleteAction(Dictionary<string, object> context)
    {
      // Deleting in the detail view marks the current face as excluded, the same as the list
      // view's delete.
      this.ExecuteExclusionPerson();
    }

    /// <summary>
    /// ダブルクリック時のコマンドを実行できるかどうかを表す値を取得します。 
    /// </summary>
    /// <param name="parameter">コマンドのパラメータ</param>
    /// <returns>ダブルクリック時のコマンドを実行できるかどうか</returns>
    private bool CanExecutePreviewMouseDoubleClickCommand(object parameter)
    {
      // The parameter must be a ListBoxItem whose DataContext is a face view model.
      ListBoxItem target = parameter as ListBoxItem;
      if (target == null)
      {
        return false;
      }

      var faceItem = target.DataContext as FaceDataViewModel;
      if (faceItem == null)
      {
        return false;
      }

      // The face must be both selected and focused, so a double-click on an unfocused item does
      // not open it.
      if (!faceItem.IsSelected || !faceItem.IsFocused)
      {
        return false;
      }

      return true;
    }
    #endregion//PreviewMouseDoubleClickCommand    

    #endregion//各種コマンド

    #region 各種イベントハンドラ

    #region UnregisteredPersonViewPropertyChanged
    /// <summary>
    /// プロパティ値変更の通知に対応するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生オブジェクト</param>
    /// <param name="e">イベントパラメータ</param>
    private void UnregisteredPersonViewPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      try
      {
        if (e.PropertyName == "CurrentPersonDataViewModel")
        {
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
    #endregion//UnregisteredPersonViewPropertyChanged

    #region PersonDataViewModelList_CollectionChanged
    /// <summary>
    /// コレクション変更時のイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生オブジェクト</param>
    /// <param name="e">イベントパラメータ</param>
    private void PersonDataViewModelList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only an ObservableCollection<PersonDataViewModel> sender is handled; anything else is
      // ignored.
      ObservableCollection<PersonDataViewModel> personDataViewModelCollection = sender as ObservableCollection<PersonDataViewModel>;
      if (personDataViewModelCollection == null)
      {
        return;
      }

      // Add and Remove keep each person's PropertyChanged subscription in step with list
      // membership, while other actions such as Reset leave subscriptions alone.
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          {
            foreach (PersonDataViewModel personDataViewModel in e.NewItems)
            {
              // 人物ビューモデルのプロパティ変更監視
              personDataViewModel.PropertyChanged += new PropertyChangedEventHandler(PersonDataViewModelPropertyChanged);
            }
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          {
            foreach (PersonDataViewModel personDataViewModel in e.OldItems)
            {
              personDataViewModel.PropertyChanged -= new PropertyChangedEventHandler(PersonDataViewModelPropertyChanged);
            }
          }
          break;
        // Reset, Replace and Move reach here, which is why callers that Clear the list detach
        // handlers themselves.
        default:
          break;
      }

      // Run for every action, so an empty list requests the interrupt panel and any other count
      // withdraws it.
      if (personDataViewModelCollection.Count <= 0)
      {
        // 人物がいない場合は中断パネルを表示する
        PersonAddOnMain.RequestInterruptPanel(true);
      }
      else
      {
        // 人物がいる場合は中断パネルを表示しない
        PersonAddOnMain.RequestInterruptPanel(false);
      }
    }
    #endregion//PersonDataViewModelList_CollectionChanged

    #region PersonDataViewModelPropertyChanged
    /// <summary>
    /// プロパティ値変更の通知に対応するイベントハンドラです。
    /// </summary>
    /// <param name="sender">イベント発生オブジェクト</param>
    /// <param name="e">イベントパラメータ</param>
    private void PersonDataViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      try
      {
        switch (e.PropertyName)
        {
          // Only changes to the primary face are handled.
          case "PrimaryFaceDataViewModel":
            {
              //主顔の変更された人物データビューモデル
              PersonDataViewModel viewModel = sender as PersonDataViewModel;
              if (viewModel == null)
              {
                return;
              }
              // The primary-face collection entry for this person is refreshed so it shows the new
              // primary face.
              this.PrimaryFaceCollection.Update(viewModel);
           }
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
        throw new VAUnknownException(ex.Message, ex);
      }
    }
    #endregion//PersonDataViewModelPropertyChanged

    #region 各種初期化メソッド
    /// <summary>
    /// 人物リストViewModelの初期化メソッド
    /// </summary>
    private void ResetPersonDataViewModelList()
    {
      // Detaches face and person handlers and uninitializes each view model, like
      // ClearPersonDataViewModelList, but clears the list itself and leaves PrimaryFaceCollection
      // alone.
      if (PersonDataViewModelList == null)
      {
        return;
      }

      foreach (PersonDataViewModel personViewModel in this.PersonDataViewModelList)
      {
        foreach (FaceDataViewModel faceViewModel in personViewModel.ThumbnailViewItemViewModels)
        {
          faceViewModel.PropertyChanged -= new PropertyChangedEventHandler(PersonDataViewModelChanged);
        }
        personViewModel.PropertyChanged -= new PropertyChangedEventHandler(PersonDataViewModelPropertyChanged);
        personViewModel.Uninitialize();
      }

      // The Reset raised by Clear is ignored by the collection handler, apart from requesting the
      // interrupt panel for the now empty list.
      this.PersonDataViewModelList.Clear();
    }

    /// <summary>
    /// 人物ごとの主顔情報リストを初期化メソッド
    /// </summary>
    private void ResetPrimaryFaceCollection()
    {
      // main:人物ごとの主顔情報リストViewModelの初期化
      if (PrimaryFaceCollection == null)
      {
        return;
      }

      // The collection is uninitialized but not nulled; InitializePersonDataViewModelList replaces
      // it whenever a model exists.
      PrimaryFaceCollection.Uninitialize();
    }
    #endregion//各種初期化メソッド

    #endregion//各種イベントハンドラ
  }
}
