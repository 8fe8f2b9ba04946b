/*
 * Drives the screen that lists downloaded premium materials as thumbnails. OnInitialize builds the
 * ThumbnailViewerViewModel and subscribes to the bottom slider model and to the shared selection
 * in AddOnMain.PremiumMaterialDataModel. OnEnter reloads the items, restores the saved slider
 * value and calls UpdateSortValue. OnLeave records the slider and stops tracking item changes, and
 * OnUninitialize unsubscribes and writes the slider value back into the settings. The item count
 * decides, through RequestInterruptPanel, whether the empty-state panel is raised. Deletion,
 * select-all and the workshop button act on the selected thumbnails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using System.Xml.Serialization;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.DataModel;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    class DownloadedBrowserViewModel : CommonDownloadedBrowserViewModel
    {
        #region フィールド
        // Rev1.6 2015_09_15 Webブラウザからの戻ってきた時のポジションリセットフィールド追加

        // 離れた時のスライダー位置（％）を記憶したフィールド
        private double lastSliderValue = 0.0d;
        // Rev1.6 2015_09_15 Webブラウザからの戻ってきた時のポジションリセットフィールド追加 ここまで
        // 離れたことを示すフラグのフィールド
        private bool isLeave = false;

        // サムネイル親ビューモデルのフィールド
        private ThumbnailViewerViewModel thumbnailViewerViewModel;

        /// <summary>
        /// Created lazily by WorkshopButtonCommand. Its enabled state is refreshed whenever the
        /// shared selection changes.
        /// </summary>
        private ICommand workshopButtonCommand;

        /// <summary>
        /// One serializer for ThemeExInfo, built with the instance and passed to the item factory
        /// on every OnEnter.
        /// </summary>
        private XmlSerializer xmlSerializer = new XmlSerializer(typeof(ThemeExInfo));
        #endregion
        
        #region コンストラクタ／デストラクタ
        // ＜コンストラクタ・デストラクタ＞

        public DownloadedBrowserViewModel()
        {
            this.IsInitialized = false;
        }
        #endregion
        
        #region プロパティ
        // ＜public＞

        // サムネイル親ビューモデルのプロパティ
        public ThumbnailViewerViewModel ThumbnailViewerViewModel
        {
            get
            {
                return this.thumbnailViewerViewModel;
            }
            // Swapping the viewer uninitializes the old one before the new one is initialized.
            // Assigning null only tears down the old one, and assigning the current instance does
            // nothing.
            private set
            {
                if (this.thumbnailViewerViewModel != value)
                {
                    if (this.thumbnailViewerViewModel != null)
                    {
                        this.thumbnailViewerViewModel.Uninitialize();
                        this.thumbnailViewerViewModel = null;
                    }
                    if (value != null)
                    {
                        this.thumbnailViewerViewModel = value;
                        this.thumbnailViewerViewModel.Initialize();
                    }
                }
            }
        }


        // PremiumMaterialクラスのSelectedThumbItemsプロパティがnull以外（ダウンロードしたテンプレが存在した時）と同じ処理
        public ICommand WorkshopButtonCommand
        {
            get
            {
                if (this.workshopButtonCommand == null)
                {
                    // CanExecuteWorkshopButton is re-evaluated only when
                    // SelectedThumbItems_CollectionChanged calls CallCanExecuteChanged.
                    this.workshopButtonCommand = new DelegateCommand(this.ExecuteWorkshopButton, this.CanExecuteWorkshopButton);
                }
                return this.workshopButtonCommand;
            }
        }
        #endregion
        
        #region メソッド
        #region public override メソッド
        // ＜public＞

        #region 読み込み時処理（Initialize・Uninitialize）
        // UIElementViewModel.Initializeメソッドから呼び出される処理
        protected override void OnInitialize()
        {
            // Makes a repeated Initialize a no-op until OnUninitialize clears the flag.
            if (this.IsInitialized == true)
            {
                return;
            }

            base.OnInitialize();

            // サムネイル親ビューモデルの初期化
            this.ThumbnailViewerViewModel = new ThumbnailViewerViewModel();

            // イベント取得
            if (ExternalAccessHelper.ApplicationCurrentDataModel != null && ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel != null)
            {
                // Subscribed only if the application data model and its bottom view model exist at
                // this moment. OnUninitialize removes the handler under the same check.
                ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel.PropertyChanged += this.VABottomViewDataModel_PropertyChanged;
            }
            // The selection watcher keeps the workshop button's enabled state in step with
            // SelectedThumbItems.
            if (AddOnMain.PremiumMaterialDataModel != null)
            {
                // サムネイルの選択状態変更した際のイベントメソッド
                AddOnMain.PremiumMaterialDataModel.SelectedThumbItems.CollectionChanged += this.SelectedThumbItems_CollectionChanged;
            }

            this.IsInitialized = true;
        }

        // UIElementViewModel.UnInitializeメソッドから呼び出される処理
        protected override void OnUninitialize()
        {
            if (this.IsInitialized == false)
            {
                return;
            }

            base.OnUninitialize();

            // サムネイル親ビューモデルの初期化解除
            this.ThumbnailViewerViewModel = null;


            // BMTと異なる箇所

            // イベントの開放
            if (ExternalAccessHelper.ApplicationCurrentDataModel != null && ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel != null)
            {
                ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel.PropertyChanged -= this.VABottomViewDataModel_PropertyChanged;
            }
            if (AddOnMain.PremiumMaterialDataModel != null)
            {
                AddOnMain.PremiumMaterialDataModel.SelectedThumbItems.CollectionChanged -= this.SelectedThumbItems_CollectionChanged;
            }


            // BMTと異なる箇所ここまで


            if (AddOnMain.PremiumMaterialDataModel != null)
            {
                if (AddOnMain.PremiumMaterialDataModel.PremiumMaterialSetting != null)
                {
                    // If OnLeave ran since the last OnEnter, the slider value recorded there is
                    // saved. Otherwise the current bottom-view value is saved. If neither source
                    // is available, the setting keeps its old value.
                    if (this.isLeave == true)
                    {
                        AddOnMain.PremiumMaterialDataModel.PremiumMaterialSetting.SliderValue = this.lastSliderValue;
                    }
                    else if (ExternalAccessHelper.ApplicationCurrentDataModel != null && ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel != null)
                    {
                        AddOnMain.PremiumMaterialDataModel.PremiumMaterialSetting.SliderValue = ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel.SliderPercentValue;
                    }
                }
            }
            this.IsInitialized = false;
        }

        /// <summary>
        /// Runs each time the screen is shown. It clears the leave flag and claims
        /// TransitHoldObject for this type, which OnLeave checks later. It does nothing more if the
        /// viewer has not been built.
        /// </summary>
        protected override void OnEnter()
        {
            // Rev0.1_10.2_2015_07_06 追加
            this.isLeave = false;
            // Rev0.1_10.2_2015_07_06 追加ここまで

            if (this.ThumbnailViewerViewModel == null)
            {
                return;
            }

            // OnLeave compares TransitHoldObject with this type before it clears the interrupt
            // panel.
            ExternalAccessHelper.ApplicationCurrentDataModel.TransitHoldObject = this.GetType();

            // Called by hand with a Reset before subscribing, so the empty-state panel matches the
            // items already present: zero items raises it, and one or more lowers it.
            this.ThumbnailViewerViewModel_ThumbnailViewItemViewModels_CollectionChanged(
                this.ThumbnailViewerViewModel.ThumbnailViewItemViewModels,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            // From here each Clear and Add below also reaches the handler. Loading three items
            // therefore raises the panel on Clear (count 0) and lowers it on the first Add (count
            // 1).
            this.ThumbnailViewerViewModel.ThumbnailViewItemViewModels.CollectionChanged += this.ThumbnailViewerViewModel_ThumbnailViewItemViewModels_CollectionChanged;

            List<ThumbnailItemViewModel> list = InternalFactory.CreateThumbnailItemViewModels(this.xmlSerializer);
            // A null list leaves the current items, the slider and UpdateSortValue untouched.
            if (list == null)
            {
                return;
            }

            this.ThumbnailViewerViewModel.ThumbnailViewItemViewModels.Clear();
            foreach (var vm in list)
            {
                this.ThumbnailViewerViewModel.ThumbnailViewItemViewModels.Add(vm);
            }
            
            if (AddOnMain.PremiumMaterialDataModel != null)
            {
                if (AddOnMain.PremiumMaterialDataModel.PremiumMaterialSetting != null)
                {
                    if (ExternalAccessHelper.ApplicationCurrentDataModel != null)
                    {
                        // SetSliderValue reports whether the slider actually moved. When it moved,
                        // the bottom view's change notification reaches
                        // VABottomViewDataModel_PropertyChanged. When it did not, the handler is
                        // called directly, so thumbnail sizes and scroll position are still
                        // refreshed for the restored value.
                        bool sliderMoved = ExternalAccessHelper.SetSliderValue(AddOnMain.PremiumMaterialDataModel.PremiumMaterialSetting.SliderValue);
                        if (sliderMoved == false)
                        {
                            this.VABottomViewDataModel_PropertyChanged(ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel, new PropertyChangedEventArgs("SliderPercentValue"));
                        }
                    }
                }
            }

            if (AddOnMain.PremiumMaterialDataModel != null)
            {
                // Reached only when the item list was loaded and replaced above.
                AddOnMain.PremiumMaterialDataModel.UpdateSortValue();
            }
        }

        // 画面遷移で離れる処理（アドオンの画面を離れたと判定できない為アドオン独自で追加した処理）
        protected override void OnLeave()
        {
            // Only the first OnLeave after an OnEnter does any work. Later calls return at once.
            if (this.isLeave == true)
            {
                return;
            }

            this.isLeave = true;

            // Recorded so OnUninitialize can save the slider position this screen had when it was
            // left.
            this.lastSliderValue = ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel.SliderPercentValue;

            // イベントの開放
            this.ThumbnailViewerViewModel.ThumbnailViewItemViewModels.CollectionChanged -= this.ThumbnailViewerViewModel_ThumbnailViewItemViewModels_CollectionChanged;

            // The interrupt panel is cleared only while TransitHoldObject still holds this type,
            // that is, when no other screen has claimed it since OnEnter.
            if (ExternalAccessHelper.ApplicationCurrentDataModel.TransitHoldObject as Type == this.GetType())
            {
                ExternalAccessHelper.RequestInterruptPanel(false);
            }
        }
        #endregion
        
        #region 入力処理(ボタンクリック等)
        // ＜メニュー処理＞

        // メニューアイテム処理
        protected override void ExecuteMenuItem(object arg)
        {
            // Delete and SelectAll are the only handled values. Anything else, including a
            // non-string argument, does nothing.
            string parameter = arg as string;
            switch (parameter)
            {
                case "Delete" :
                    // サムネイルコンテンツ削除
                    this.DeleteContents(); 
                    break;

                // Rev1.8、Rev1.7 2015_12_18、Rev1.6 2015_09_07 追加要望対応
                case "SelectAll" : 
                    // サムネイルコンテンツすべて選択
                    this.SelectAllContents();
                    break;
                // ここまで
                default :
                    break;
            }
        }
        #endregion
        #endregion


        /// <summary>
        /// Disabled when the data model is missing or nothing is selected, so ExecuteWorkshopButton
        /// runs only with at least one selected item.
        /// </summary>
        private bool CanExecuteWorkshopButton(object arg)
        {
            if (AddOnMain.PremiumMaterialDataModel == null)
            {
                return false;
            }
            if (AddOnMain.PremiumMaterialDataModel.SelectedThumbItems.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses ThumbnailViewerViewModel, which is set between OnInitialize and OnUninitialize.
        /// </summary>
        private void ExecuteWorkshopButton()
        {
            // 選択アイテムがダブルクリックされた時と同じコマンドを実行する
            DelegateCommand.RaiseCommand(this.ThumbnailViewerViewModel.MouseDoubleClickCommand);
        }
        // 初期化
        private bool IsInitialized { get; set; }


        // Rev1.8、Rev1.7 2015_12_18、Rev1.6 2015_09_07 追加要望対応
        // サムネイルコンテンツすべて選択するメソッド
        public void SelectAllContents()
        {
            // Sets IsSelected on every loaded item. Before OnInitialize has built the viewer, it
            // does nothing.
            if (this.ThumbnailViewerViewModel == null)
            {
                return;
            }
            foreach (var vm in this.ThumbnailViewerViewModel.ThumbnailViewItemViewModels)
            {
                vm.IsSelected = true;
            }
        }

        // サムネイルコンテンツ削除メソッド
        public void DeleteContents()
        {
            if (AddOnMain.PremiumMaterialDataModel == null || this.ThumbnailViewerViewModel == null)
            {
                return;
            }

            // Works on a copy of the shared selection, so the loops below do not walk
            // SelectedThumbItems itself while items are removed from the viewer.
            List<ThumbnailItemViewModel> selectedThumbItems = new List<ThumbnailItemViewModel>(AddOnMain.PremiumMaterialDataModel.SelectedThumbItems);
            if (selectedThumbItems.Count <= 0)
            {
                return;
            }

            // A dialog that returns null counts as No, the same as an explicit No.
            bool? question = ExternalAccessHelper.ShowYesNoMessageBox(Resources.DeletePremiumMaterial);
            if (question.HasValue == false || question.Value == false)
            {
                return;
            }

            List<ThumbnailItemViewModel> deleteList = new List<ThumbnailItemViewModel>();
            bool hasAbnormality = false;
            // Each item needs its ThemeExInfo, category and theme ID, a successful
            // RequestDeleteProjects and then a successful folder delete, and the first failure
            // stops the loop. Items handled before the failure stay deleted. For example, with
            // three items selected and the second folder delete failing, only the first is removed
            // from the viewer and the error box appears.
            foreach (ThumbnailItemViewModel vm in selectedThumbItems)
            {
                if (vm.ThemeExInfo == null || vm.ThemeExInfo.CppCategory == null || vm.ThemeExInfo.ThemeId == null ||
                    ExternalAccessHelper.RequestDeleteProjects(vm.ThemeExInfo.CppCategory.AddOn, vm.ThemeExInfo.ThemeId.Id) == false)
                {
                    hasAbnormality = true;
                    break;
                }

                // The item's FolderPath is the directory removed from disk.
                bool result = FileUtilities.DeleteDirectories(vm.FolderPath);
                if (result == false)
                {
                    hasAbnormality = true;
                    break;
                }

                deleteList.Add(vm);
            }

            // Only items whose project and folder were both deleted are removed from the view. A
            // Remove that finds no matching item also counts as an abnormality.
            foreach (ThumbnailItemViewModel vm in deleteList)
            {
                bool result = this.ThumbnailViewerViewModel.ThumbnailViewItemViewModels.Remove(vm);
                if (result == false)
                {
                    hasAbnormality = true;
                    break;
                }
            }

            // 失敗したら、内部プロジェクトXMLの整合性がおかしくなるのであらかじめ検知はしたい
            if (hasAbnormality)
            {
                ExternalAccessHelper.ShowErrorMessageBox(Resources.InternalError);
            }
        }


        /// <summary>
        /// Reacts only to SliderPercentValue and only while the active view is PremiumMaterial, so
        /// slider moves on other screens are ignored. OnEnter also calls it directly when restoring
        /// the slider did not move it.
        /// </summary>
        private void VABottomViewDataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            VABottomViewDataModel vm = sender as VABottomViewDataModel;
            if (vm == null)
            {
                return;
            }
            
            switch (e.PropertyName)
            {
                // スライダーバーの値が変わったとき
                case "SliderPercentValue" :
                    if (this.ThumbnailViewerViewModel != null && ExternalAccessHelper.ApplicationCurrentDataModel != null)
                    {
                        if (ExternalAccessHelper.ApplicationCurrentDataModel.CurrentActiveViewName == "PremiumMaterial")
                        {
                            // サムネイルの大きさ変更処理
                            this.ThumbnailViewerViewModel.SetThumbnailSize();
                            // スクロールバーを元の位置に戻す
                            this.ThumbnailViewerViewModel.UpdateScrollPosition(false);
                        }
                    }
                    break;

            }
        }


        // Rev1.6 2015_09_07 追加要望対応
        private void SelectedThumbItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The cast yields null if the command is not a DelegateCommand, and then no
            // notification is sent.
            DelegateCommand command = this.WorkshopButtonCommand as DelegateCommand;
            if (command != null)
            {
                command.CallCanExecuteChanged();
            }
        }


        // サムネイルの基幹クラスViewModelのサムネイル表示部に変更があった時に行う処理
        // 【true】プレビューが空状態は状態を変える事を求められているので、サムネイルが無い場合は表示を浮かす為にtrue、有る場合にfalseを送る
        private void ThumbnailViewerViewModel_ThumbnailViewItemViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a sender of type ObservableCollection of ThumbnailItemViewModel is handled.
            // OnEnter passes the viewer's item list itself.
            ObservableCollection<ThumbnailItemViewModel> itemViewModels = sender as ObservableCollection<ThumbnailItemViewModel>;
            if (itemViewModels == null)
            {
                return;
            }
            
            if (itemViewModels.Count <= 0)
            {
                ExternalAccessHelper.RequestInterruptPanel(true);
            }
            else
            {
                ExternalAccessHelper.RequestInterruptPanel(false);
            }
        }
        #endregion
    }
}
