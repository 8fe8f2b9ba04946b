/*
 * Represents one entry of the registered-person context menu and keeps its check mark in step with
 * the shared current data model. The constructor subscribes to the model's PropertyChanged event.
 * It pre-checks the item when its Value equals the model's current thumbnail mode, sort type, sort
 * order or selected-thumbnail rate. The handler then re-evaluates the check whenever the matching
 * property name is raised. OnInitialize and OnUninitialize are guarded by a flag so repeated calls
 * run once, uninitializing removes the handler, and entering and leaving toggle the item's
 * visibility.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using ThumbnailMode = Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants.ThumbnailMode;
using PersonConstants = Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants.PersonConstants;
using ContextMenuHeaderType = Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors.ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson.ContextMenu
{
    internal class RegisteredPersonContextMenuItemViewModel : PersonContextMenuItemViewModel
    {
        #region プロパティ

        /// <summary>
        /// Set by OnInitialize and cleared by OnUninitialize; both guards read it to ignore
        /// repeated calls, so the base initialization and the handler removal each happen once per
        /// initialize/uninitialize pair.
        /// </summary>
        private bool isInitialized; // 初期化フラグ
        /// <summary>
        /// 現在データモデル
        /// </summary>
        private PersonCurrentDataModel CurrentDataModel
        {
            // Read from PersonAddOnMain on every access rather than cached, so subscribing and
            // unsubscribing both go to whatever model that returns at the time of the call.
            get { return PersonAddOnMain.CurrentDataModel; }
        }

        #endregion
        /// <summary>コンストロクタ</summary>
        /// <param name="level">ランク</param>
        public RegisteredPersonContextMenuItemViewModel(int level)
            : this(string.Empty, level, ContextMenuHeaderType.Level, PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>コンストロクタ</summary>
        /// <param name="header">ヘッダ文字列</param>
        /// <param name="value">値</param>
        /// <param name="headerType">ヘッダタイプ</param>
        public RegisteredPersonContextMenuItemViewModel(string header, object value, ContextMenuHeaderType headerType)
            : this(header, value, headerType, PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>コンストロクタ</summary>
        /// <param name="header">ヘッダ文字列</param>
        /// <param name="value">値</param>
        /// <param name="headerType">ヘッダタイプ</param>
        /// <param name="maxRate">評価</param>
        public RegisteredPersonContextMenuItemViewModel(string header, object value, ContextMenuHeaderType headerType, int maxRate)
            : base(header, value, headerType, maxRate)
        {
            // Subscribed in the constructor, independently of OnInitialize, so the item follows
            // the model from the moment it exists; the matching removal is in OnUninitialize.
            CurrentDataModel.PropertyChanged += CurrentDataModelPropertyChanged;

            // Value's runtime type picks which model property the item mirrors, and the first
            // matching type wins. The level-only constructor passes an int, so such items fall
            // into the rate branch below.
            if (Value is ThumbnailMode)
            {
                // サムネイルモード
                var thumbnailMode = (ThumbnailMode) Value;
                if (thumbnailMode == CurrentDataModel.CurrentThumbnailMode)
                {
                    IsChecked = true;
                }
            }
            else if (Value is SortType)
            {
                // ソートタイプ
                var sortType = (SortType) Value;
                if (sortType == CurrentDataModel.CurrentSortType)
                {
                    IsChecked = true;
                }
            }
            else if (Value is SortOrder)
            {
                // ソート順
                var sortOrder = (SortOrder) Value;
                if (sortOrder == CurrentDataModel.CurrentSortOrder)
                {
                    IsChecked = true;
                }
            }
            else if (Value is int)
            {
                // 画像評価
                var thumbnailRate = (int) Value;
                // An int value is compared with the selected thumbnails' rate, but the item is
                // pre-checked only when that rate is above zero. For example, value 3 with current
                // rate 3 is checked, while value 0 with current rate 0 is not; the change handler
                // below has no such zero rule.
                if (thumbnailRate == CurrentDataModel.CurrentSelectedThumbnailsRate)
                {
                    if (CurrentDataModel.CurrentSelectedThumbnailsRate > 0)
                    {
                        IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// 初期化処理イベント
        /// </summary>
        protected override void OnInitialize()
        {
            // A second OnInitialize without an OnUninitialize in between returns here, so
            // base.OnInitialize runs once.
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
            base.OnInitialize();
        }
        /// <summary>
        /// 非初期化処理イベント
        /// </summary>
        protected override void OnUninitialize()
        {
            if (!isInitialized)
            {
                return;
            }

            // Removal of the handler is skipped when Value is null.
            if (Value != null)
            {
                CurrentDataModel.PropertyChanged -= CurrentDataModelPropertyChanged;
            }

            base.OnUninitialize();
            // Cleared after the base call so that a later OnInitialize runs its full path again.
            isInitialized = false;
        }

        /// <summary>
        /// Enterイベント
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();

            // Shown after the base Enter handling; OnLeave collapses it again, so while left the
            // item takes no layout space.
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaveイベント
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();

            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Raised by the shared model. Each case reacts only to its own property name and only when
        /// Value has the matching type, setting IsChecked true on equality and false otherwise.
        /// Items that share one property therefore behave like a radio group when their values
        /// differ, and property names not listed here are ignored.
        /// </summary>
        private void CurrentDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                switch (e.PropertyName)
                {
                        #region 個人認証：評価

                    // Unlike the constructor, this case checks a value of 0 too when it equals the
                    // current rate.
                    case "PersonSelectedThumbnailRate":
                        if (Value is int)
                        {
                            var rate = (int)Value;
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
                        #endregion

                        #region 個人認証：ソート順

                    case "PersonSortOrder":
                        if (Value is SortOrder)
                        {
                            var sortOrder = (SortOrder)Value;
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
                        #endregion

                        #region 個人認証：ソートタイプ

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
                        #endregion

                        #region 個人認証：サムネイルモード

                    case "PersonThumbnailMode":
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
                        #endregion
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
            #region Exception
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            #endregion
        }
    }
}
