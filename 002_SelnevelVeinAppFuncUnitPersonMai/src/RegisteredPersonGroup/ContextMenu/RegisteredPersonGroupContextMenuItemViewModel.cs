/*
 * Context menu item view model whose checked state follows one setting of the shared
 * PersonCurrentDataModel. The type of the item's Value decides which setting: ThumbnailMode,
 * SortType, SortOrder, or an int rate. The constructor sets the starting check and subscribes to
 * the model's PropertyChanged. The handler then re-evaluates the check whenever a notification
 * name matching the item's kind arrives. OnInitialize and OnUninitialize are guarded by
 * isInitialized so each runs once per cycle, and OnEnter and OnLeave make the item visible or
 * collapsed.
 */
using System;
using System.ComponentModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ContextMenu
{
    /// <summary>
    /// シーン含めた現在の表示状態を扱うコンテキストメニュー項目を表すViewModelクラスです。
    /// </summary>
    /// <remarks>
    /// シーン含めた現在の表示状態を扱うコンテキストメニュー項目ViewModelの初期化処理を行います。
    /// </remarks>
    internal class RegisteredPersonGroupContextMenuItemViewModel : PersonContextMenuItemViewModel
    {
        #region Fields

        /// <summary>
        /// 初期化済みかどうか
        /// </summary>
        private bool isInitialized;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// RegisteredPersonGroupContextMenuItemViewModelのデフォルトコンストラクタです。
        /// </summary>
        /// <param name="level">
        /// <para>Face評価 レベル値</para>
        /// <para>表示対象とするレベル以下のFaceが表示対象となる。</para>
        /// <para>例）『大、中、小』で、2(中)表示の場合、『大、中』のFaceを表示する。</para>
        /// </param>
        public RegisteredPersonGroupContextMenuItemViewModel(int level)
            : this(string.Empty, level, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Level,
                   PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>
        /// RegisteredPersonGroupContextMenuItemViewModelのコンストラクタです。
        /// </summary>
        /// <param name="header">ヘッダ</param>
        /// <param name="value">コマンドに渡すパラメータ</param>
        /// <param name="headerType">ヘッダでデータバインドする時の表示選択</param>
        /// <param name="maxRate">最大レート</param>
        public RegisteredPersonGroupContextMenuItemViewModel(string header, object value,
                                                                 ContextMenuItemsHeaderDataTemplateSelector.
                                                                     ContextMenuHeaderType headerType, int maxRate)
            : base(header, value, headerType, maxRate)
        {
            // Subscribed before the starting check is computed. The model is read from
            // PersonAddOnMain.CurrentDataModel on each access, so it must already exist when an
            // item is constructed.
            CurrentDataModel.PropertyChanged += CurrentDataModelPropertyChanged;
            // Each branch can only set IsChecked to true. An item that matches nothing keeps
            // whatever state the base constructor left.
            if (Value is ThumbnailMode)
            {
                if ((ThumbnailMode)Value == CurrentDataModel.CurrentThumbnailMode)
                {
                    IsChecked = true;
                }
            }
            else if (Value is SortType)
            {
                if ((SortType)Value == CurrentDataModel.CurrentSortType)
                {
                    IsChecked = true;
                }
            }
            else if (Value is SortOrder)
            {
                if ((SortOrder)Value == CurrentDataModel.CurrentSortOrder)
                {
                    IsChecked = true;
                }
            }
            else if (Value is int && (int)Value == CurrentDataModel.CurrentSelectedThumbnailsRate && CurrentDataModel.CurrentSelectedThumbnailsRate > 0)
            {
                // A rate item starts checked only when the current rate is above zero. With a
                // current rate of 0, no rate item starts checked, not even one whose value is 0.
                IsChecked = true; 
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// 現在データーモデル情報を取得します。
        /// </summary>
        private PersonCurrentDataModel CurrentDataModel
        {
            get
            {
                // The model is static and shared by every item, so one change notification updates
                // the check of every item that is subscribed.
                return PersonAddOnMain.CurrentDataModel;
            }
        }

        #endregion Properties

        #region Event Processing Methods

        /// <summary>
        /// データーモデルの状態変更通知
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント引数</param>
        private void CurrentDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Matches the fixed notification names raised by PersonCurrentDataModel. Any other
                // name falls to the default case and changes nothing.
                switch (e.PropertyName)
                {
                    case "PersonSelectedThumbnailRate":
                        // Unlike the constructor, this has no above-zero condition. For example,
                        // an item with value 2 is unchecked when the rate changes from 2 to 3, and
                        // an item with value 0 becomes checked when the rate changes to 0.
                        if(this.Value is int)
                        {
                            int rate = (int) Value;
                            if (rate == CurrentDataModel.CurrentSelectedThumbnailsRate)
                            {
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                            }
                        }
                        break;

                    case "PersonSortOrder":
                        // Items of other kinds ignore this name, so a SortType item keeps its
                        // check when only the sort order changes.
                        if (Value is SortOrder)
                        {
                            var sortOrder = (SortOrder) Value;
                            if (sortOrder == CurrentDataModel.CurrentSortOrder)
                            {
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                            }
                        }

                        break;
                    
                    case "PersonSortType":
                        if (Value is SortType)
                        {
                            var sortType = (SortType)Value;
                            if (sortType == CurrentDataModel.CurrentSortType)
                            {
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                            }
                        }
                        break;

                    case "PersonThumbnailMode":
                        // Only thumbnail mode items react here, each checking itself when its mode
                        // equals the new current mode and unchecking otherwise.
                        if (Value is ThumbnailMode)
                        {
                            var mode = (ThumbnailMode)Value;
                            if (mode == CurrentDataModel.CurrentThumbnailMode)
                            {
                                IsChecked = true;
                            }
                            else
                            {
                                 IsChecked = false;
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (VAException)
            {
                // VA exceptions pass through unchanged; out-of-memory and all other exceptions are
                // wrapped.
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

        #endregion Event Processing Methods

        #region Methods
        
        #region Init/Uninit Methods
        
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        protected override void OnInitialize()
        {
            // A second call before uninitialization returns at once, so the base initialization,
            // which sets up the event commands, runs once per cycle.
            if (isInitialized)
            {
                return;
            }
            this.isInitialized = true;

            // 基底の初期化
            base.OnInitialize(); //イベントコマンドにコマンドセットする。
        }

        /// <summary>
        /// 終了処理を実行します。
        /// </summary>
        /// <remarks>
        /// 基底の終了処理を実行する前にイベントの登録を解除しないと、
        /// UnboundEventCommandが実行されてしまいます。
        /// 終了処理内では必ずisInitializedを判定保護してください。
        /// </remarks>
        protected override void OnUninitialize()
        {
            // Skipped when the item was never initialized or is already uninitialized, so the base
            // cleanup is not repeated.
            if (isInitialized == false)
            {
                return;
            }

            // The handler added in the constructor is removed here only when the item has a Value.
            if (Value != null)
            {
                CurrentDataModel.PropertyChanged -= CurrentDataModelPropertyChanged;
            }

            // 終了処理を実行
            // イベントコマンド(MenuItemViewControllerとFaceSliderViewController)
            // に設定されているデリゲートを削除します。
            base.OnUninitialize();

            // Reset after the base cleanup so a later OnInitialize can run again.
            this.isInitialized = false;
        }

        #endregion Init/Uninit Methods
        
        /// <summary>
        /// マウスカーソルが入った場合に呼ばれます。
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // Set after the base handling. OnLeave collapses the item again.
            this.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// マウスカーソルが出た場合に呼ばれます。
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion Methods
    }
}
