/*
 * A context menu item for the unregistered-person view whose checked state follows the shared
 * model returned by PersonAddOnMain.CurrentDataModel. The Value given at construction decides
 * which setting it stands for: a ThumbnailMode, SortType or SortOrder value, or an int rate. The
 * constructor subscribes to the model's PropertyChanged and checks the item if its value equals
 * the current setting. The handler then keeps IsChecked up to date as those settings change.
 * Hovering shows the item and leaving collapses it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson.ContextMenu
{
    /// <summary>
    /// 未登録人物コンテキストメニュー表示のViewModel
    /// </summary>
    internal class UnregisteredPersonContextMenuItemViewModel : PersonContextMenuItemViewModel
    {
        /// <summary>初期化済みか</summary>
        private bool isInitialized;
        
        /// <summary>
        /// CurrentDataModel
        /// </summary>
        private PersonCurrentDataModel CurrentDataModel
        {
            get
            {
                // Read on each access, so each comparison uses the model current at that moment
                // rather than a stored reference.
                return PersonAddOnMain.CurrentDataModel;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="level">人物レベル</param>
        public UnregisteredPersonContextMenuItemViewModel(int level)
            : this(string.Empty, level, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Level, PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="header">ヘッダー文字列</param>
        /// <param name="value">値</param>
        /// <param name="headerType">ヘッダータイプ</param>
        public UnregisteredPersonContextMenuItemViewModel(string header, object value, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType headerType)
            : this(header, value, headerType, PersonConstants.DefaultMaxRate)
        {            
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="header">ヘッダー文字列</param>
        /// <param name="value">値</param>
        /// <param name="headerType">ヘッダータイプ</param>
        /// <param name="maxRate">最大値</param>
        public UnregisteredPersonContextMenuItemViewModel(string header, object value, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType headerType, int maxRate)
            :base(header,value,headerType,maxRate)
		{
		 	// 現在の状態に合わせてチェック状態を初期化する
            this.CurrentDataModel.PropertyChanged += new PropertyChangedEventHandler(this.CurrentDataModelPropertyChanged);

            // Only one branch applies, chosen by the runtime type of Value; a value of any other
            // type, or null, leaves IsChecked unset here.
            if (this.Value is ThumbnailMode)
            {
                ThumbnailMode mode = (ThumbnailMode)this.Value;
                if (mode == this.CurrentDataModel.CurrentThumbnailMode)
                {
                    // Only true is set at construction; a non-matching item keeps whatever
                    // IsChecked it already had.
                    this.IsChecked = true;
                }
            }
            else if (this.Value is SortType)
            {
                SortType sortType = (SortType)this.Value;
                if (sortType == this.CurrentDataModel.CurrentSortType)
                {
                    this.IsChecked = true;
                }
            }
            else if (this.Value is SortOrder)
            {
                SortOrder sortOrder = (SortOrder)this.Value;
                if (sortOrder == this.CurrentDataModel.CurrentSortOrder)
                {
                    this.IsChecked = true;
                }
            }
            else if (this.Value is int)
            {
                int rate = (int)this.Value;
                // At construction a rate is checked only when it equals the current rate and that
                // rate is above zero; e.g. with a current rate of 0 an item of value 0 starts
                // unchecked, while a current rate of 3 checks the item of value 3.
                if (rate == this.CurrentDataModel.CurrentSelectedThumbnailsRate
                    && this.CurrentDataModel.CurrentSelectedThumbnailsRate >0)
                {
                    this.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        protected override void OnInitialize()
        {
            // The flag makes repeated calls run the base initialization only once until
            // OnUninitialize resets it.
            if (this.isInitialized == false)
            {
                this.isInitialized = true;

                base.OnInitialize();
            }
        }

        /// <summary>
        /// 開放メソッド
        /// </summary>
        protected override void OnUninitialize()
        {
            // Uninitializing an item that was never initialized, or a second time, does nothing.
            if (this.isInitialized == false)
            {
                return;
            }

            if (this.Value != null)
            {
                // A new delegate for the same instance method compares equal to the one added in
                // the constructor, so this removes that subscription.
                this.CurrentDataModel.PropertyChanged -= new PropertyChangedEventHandler(this.CurrentDataModelPropertyChanged);
            }
            base.OnUninitialize();

            // Clearing the flag lets the item be initialized again later.
            this.isInitialized = false;
        }

        /// <summary>
		/// ホバー時のイベントハンドラ
		/// </summary>
		protected override void OnEnter()
		{
			base.OnEnter();
			// Entering shows the item; OnLeave below collapses it, so it takes no layout space
			// while not hovered.
			base.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// ホバー解除時のイベントハンドラ
		/// </summary>
		protected override void OnLeave()
		{
			base.OnLeave();
			base.Visibility = Visibility.Collapsed;
		}

        /// <summary>
        /// CurrentDataModelプロパティ変更ハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void CurrentDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // 変更されたプロパティに応じてチェック状態を更新する
                switch (e.PropertyName)
                {
                    // Each case touches only items whose Value has the matching type and sets
                    // IsChecked both ways, so among those items exactly the ones equal to the new
                    // setting end up checked; other property names are ignored.
                    case "PersonSelectedThumbnailRate":
                        {
                            if (this.Value is int)
                            {
                                // Unlike the constructor, this comparison has no positive-rate
                                // condition, so after a change to a current rate of 0 an item of
                                // value 0 becomes checked.
                                int rate = (int)this.Value;
                                if (rate == this.CurrentDataModel.CurrentSelectedThumbnailsRate)
                                {
                                    this.IsChecked = true;
                                }
                                else
                                {
                                    this.IsChecked = false;
                                }
                            }
                            break;
                        }
                    case "PersonSortOrder":
                        {
                            if (this.Value is SortOrder)
                            {
                                SortOrder sortOrder = (SortOrder)this.Value;
                                if (sortOrder == this.CurrentDataModel.CurrentSortOrder)
                                {
                                    this.IsChecked = true;
                                }
                                else
                                {
                                    this.IsChecked = false;
                                }
                            }
                            break;
                        }
                    case "PersonSortType":
                        {
                            if (this.Value is SortType)
                            {
                                SortType sortType = (SortType)this.Value;

                                if (sortType == this.CurrentDataModel.CurrentSortType)
                                {
                                    this.IsChecked = true;
                                }
                                else
                                {
                                    this.IsChecked = false;
                                }
                            }
                            break;
                        }
                    case "PersonThumbnailMode":
                        {
                            if (this.Value is ThumbnailMode)
                            {
                                ThumbnailMode mode = (ThumbnailMode)this.Value;

                                if (mode == this.CurrentDataModel.CurrentThumbnailMode)
                                {
                                    this.IsChecked = true;
                                }
                                else
                                {
                                    this.IsChecked = false;
                                }
                            }
                            break;
                        }
                }
            }
            catch (VAException)
            {
                // Errors leave the handler as VAException types: those pass through, out-of-memory
                // becomes VAOutOfMemoryException and all others VAUnknownException.
                throw;
            }
            catch (OutOfMemoryException exp)
            {
                throw new VAOutOfMemoryException(exp.Message, exp);
            }
            catch (Exception exp)
            {
                throw new VAUnknownException(exp.Message, exp);
            }
        }
    }
}
