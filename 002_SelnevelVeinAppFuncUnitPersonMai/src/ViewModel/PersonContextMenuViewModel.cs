using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    /// <summary>
    /// Person 相簿分類處理視圖物件(右邊,主要顯示視圖)上方的 context panel 顯示的檢視模型類別
    /// </summary>
    internal class PersonContextMenuViewModel : UIElementViewModel
    {
        /// <summary>
        /// 是否已經初始化
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// 取得或是設定 context menu 內含的項目
        /// </summary>
        public IList<ContextMenuItemViewModel> ContextMenuItemViewModels { get; protected set; }

        /// <summary>
        /// 類別 PersonContextMenuViewModel 初始化
        /// </summary>
        public PersonContextMenuViewModel()
            : base()
        {
        }
        
        /// <summary>
        /// 初始化
        /// </summary>
        protected override void OnInitialize()
        {
            // Guards against a repeated initialize building the menu items a second time.
            if (this.isInitialized)
            {
                return;
            }

            // Items are created before the base initialization runs, so base logic already sees
            // the populated list.
            this.CreateContextMenuChildren();

            base.OnInitialize();
            this.isInitialized = true;
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        protected override void OnUninitialize()
        {
            if (!this.isInitialized)
            {
                return;
            }

            // Items are dropped on uninitialize and rebuilt by CreateContextMenuChildren on the
            // next initialize.
            this.ContextMenuItemViewModels = null;

            base.OnUninitialize();
            this.isInitialized = false;
        }

        /// <summary>
        /// 進入時顯示
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();

            // The panel is shown only while entered; OnLeave collapses it, so it takes no layout
            // space when hidden.
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 離開時隱藏
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();

            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 建立 context menu 的 ContextMenuItemViewModels 項目
        /// </summary>
        protected virtual void CreateContextMenuChildren()
        {
        }
    }
}
