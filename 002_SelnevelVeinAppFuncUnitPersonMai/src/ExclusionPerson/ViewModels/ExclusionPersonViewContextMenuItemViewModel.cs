/*
 * Keeps a context-menu item's check mark in step with the shared person data model that holds the
 * exclusion view's thumbnail mode, sort type, sort order and thumbnail rate. The constructor
 * subscribes to that model's PropertyChanged and sets the first check state by comparing the
 * item's Value with the matching current setting. After that, CurrentDataModelPropertyChanged
 * checks the state again whenever one of those four settings changes. Which setting an item
 * follows depends only on the runtime type of Value. OnUninitialize removes the subscription, and
 * OnEnter and OnLeave show or collapse the item.
 */
namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Selnevel.VeinApp.Common.CommonClasses;
    using Selnevel.VeinApp.Common.Defines;
    using Selnevel.VeinApp.Common.Exceptions;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
    using Selnevel.VeinApp.FuncUnit.Person.Main.DataModel;
    using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
    using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

    /// <summary>
    /// ContextMenuItemViewModelを表すクラス
    /// </summary>
    internal class ExclusionPersonViewContextMenuItemViewModel : PersonContextMenuItemViewModel
    {
        /// <summary>
        /// 初期化済みフラグ
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Gets the current data model.
        /// </summary>
        /// <value>
        /// The current data model.
        /// </value>
        private static PersonCurrentDataModel CurrentDataModel
        {
            // Every instance reads the same static model from PersonAddOnMain, so all items share
            // one state and one change notifies all of them.
            get { return PersonAddOnMain.CurrentDataModel; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExclusionPersonViewContextMenuItemViewModel" /> class.
        /// </summary>
        /// <param name="level">The level.</param>
        public ExclusionPersonViewContextMenuItemViewModel(int level)
            : this(string.Empty, level, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Level, PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExclusionPersonViewContextMenuItemViewModel" /> class.
        /// </summary>
        /// <param name="header">The header string.</param>
        /// <param name="value">The value.</param>
        /// <param name="headerType">The header type.</param>
        public ExclusionPersonViewContextMenuItemViewModel(string header, object value, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType headerType)
            : this(header, value, headerType, PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExclusionPersonViewContextMenuItemViewModel" /> class.
        /// </summary>
        /// <param name="header">The header string.</param>
        /// <param name="value">The value.</param>
        /// <param name="headerType">The header type.</param>
        /// <param name="maxRate">The maximum rate.</param>
        public ExclusionPersonViewContextMenuItemViewModel(string header, object value, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType headerType, int maxRate)
            : base(header, value, headerType, maxRate)
        {
            // The subscription is made at construction, before OnInitialize runs, so the item
            // reacts to model changes from the moment it exists.
            CurrentDataModel.PropertyChanged += new PropertyChangedEventHandler(this.CurrentDataModelPropertyChanged);

            // The type tests run in order and the first match decides. A Value of any other type,
            // or null, leaves IsChecked at its default false.
            if (this.Value is ThumbnailMode)
            {
                if ((ThumbnailMode)this.Value == CurrentDataModel.CurrentThumbnailMode)
                {
                    this.IsChecked = true;
                }
            }
            else if (this.Value is SortType)
            {
                if ((SortType)this.Value == CurrentDataModel.CurrentSortType)
                {
                    this.IsChecked = true;
                }
            }
            else if (this.Value is SortOrder)
            {
                if ((SortOrder)this.Value == CurrentDataModel.CurrentSortOrder)
                {
                    this.IsChecked = true;
                }
            }
            else if (this.Value is int)
            {
                // A rate item is checked only when the current rate is positive. With Value 0 and
                // a current rate of 0 nothing is checked, while Value 3 and a current rate of 3
                // checks the item.
                if (((int)this.Value == CurrentDataModel.CurrentSelectedThumbnailsRate) && (CurrentDataModel.CurrentSelectedThumbnailsRate > 0))
                {
                    this.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// OnInitializeをオーバーライド
        /// </summary>
        protected override void OnInitialize()
        {
            // Repeated calls are ignored, so the base initialization runs once per cycle. The flag
            // is set before the base call.
            if (this.isInitialized)
            {
                return;
            }

            this.isInitialized = true;

            base.OnInitialize();
        }

        /// <summary>
        /// OnUninitializeをオーバーライド
        /// </summary>
        protected override void OnUninitialize()
        {
            // Uninitializing an item that is not initialized does nothing, so the base teardown
            // runs once for each initialization.
            if (!this.isInitialized)
            {
                return;
            }

            if (this.Value != null)
            {
                // A new delegate built from the same instance and method compares equal to the one
                // added in the constructor, so this removes that subscription.
                CurrentDataModel.PropertyChanged -= new PropertyChangedEventHandler(this.CurrentDataModelPropertyChanged);
            }

            base.OnUninitialize();

            // The flag is cleared after the base teardown, so a later OnInitialize runs a full
            // initialization again.
            this.isInitialized = false;
        }

        /// <summary>
        /// OnEnterをオーバーライド
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // Entering shows the item and OnLeave collapses it, so it takes no layout space while
            // the view is left.
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// OnLeaveをオーバーライド
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Viewモデルのプロパティ変更時の処理
        /// </summary>
        /// <param name="sender">イベント元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void CurrentDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Property names are matched as literal strings, so they must match the names the
                // model raises exactly.
                switch (e.PropertyName)
                {
                    case "PersonSelectedThumbnailRate":
                        {
                            // Each case acts only for items whose Value has the matching type, so
                            // a rate change leaves sort and mode items untouched. Other property
                            // names fall to default and do nothing.
                            if (this.Value is int)
                            {
                                int rate = (int)this.Value;

                                // This comparison has no positive-rate test, unlike the
                                // constructor, so a current rate of 0 checks an item whose Value
                                // is 0.
                                if (rate == CurrentDataModel.CurrentSelectedThumbnailsRate)
                                {
                                    this.IsChecked = true;
                                    // This break leaves the switch directly and skips the reset
                                    // below. The IsChecked setter raises PropertyChanged only when
                                    // the value really changes.
                                    break;
                                }

                                this.IsChecked = false;
                            }

                            break;
                        }

                    case "PersonSortOrder":
                        {
                            if (this.Value is SortOrder)
                            {
                                SortOrder order = (SortOrder)this.Value;

                                if (order == CurrentDataModel.CurrentSortOrder)
                                {
                                    this.IsChecked = true;
                                    break;
                                }

                                this.IsChecked = false;
                            }

                            break;
                        }

                    case "PersonSortType":
                        {
                            if (this.Value is SortType)
                            {
                                SortType type = (SortType)this.Value;

                                if (type == CurrentDataModel.CurrentSortType)
                                {
                                    this.IsChecked = true;
                                    break;
                                }

                                this.IsChecked = false;
                            }

                            break;
                        }

                    case "PersonThumbnailMode":
                        {
                            if (this.Value is ThumbnailMode)
                            {
                                ThumbnailMode mode = (ThumbnailMode)this.Value;

                                if (mode == CurrentDataModel.CurrentThumbnailMode)
                                {
                                    this.IsChecked = true;
                                    break;
                                }

                                this.IsChecked = false;
                            }

                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }
            catch (VAException)
            {
                // Exceptions of the application's VAException family pass through unchanged.
                // Out-of-memory is wrapped as VAOutOfMemoryException and anything else as
                // VAUnknownException, each keeping the original message and inner exception.
                throw;
            }
            catch (OutOfMemoryException e1)
            {
                throw new VAOutOfMemoryException(e1.Message, e1);
            }
            catch (Exception e1)
            {
                throw new VAUnknownException(e1.Message, e1);
            }
        }
    }
}
