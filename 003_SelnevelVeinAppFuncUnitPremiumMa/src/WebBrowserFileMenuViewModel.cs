/*
 * Backs a file menu whose MenuItemCommand takes a string parameter. Update asks to display
 * MaterialBrowserView in the PremiumMaterial area and is enabled only while
 * PremiumMaterialDataModel.IsShowWebBrowser is true; every other parameter is enabled but does
 * nothing. Between Initialize and Uninitialize the model listens to the data model's
 * PropertyChanged, so the menu's enabled state is refreshed when IsShowWebBrowser changes.
 */
using System.ComponentModel;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Interface;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    class WebBrowserFileMenuViewModel : UIElementViewModel, IVAEndFileMenuItemProperty
    {
        #region フィールド
        private ICommand menuItemCommand;
        #endregion

        #region 読み込み時処理（コンストラクタ・Initialize・Uninitialize）
        // ＜コンストラクタ・デストラクタ＞
        
        public WebBrowserFileMenuViewModel()
        {
            this.IsInitialized = false;
        }
        #endregion

        #region 画面イベント(Initialize/UnInitialize)時処理
        // UIElementViewModel.Initializeメソッドから呼び出される処理
        protected override void OnInitialize()
        {
            if (this.IsInitialized == true)
            {
                return;
            }

            base.OnInitialize();
            
            // AddOnMain.PremiumMaterialDataModel must already exist here. The handler is removed
            // again in OnUninitialize.
            AddOnMain.PremiumMaterialDataModel.PropertyChanged += this.PremiumMaterialDataModel_PropertyChanged;

            this.IsInitialized = true;
        }

        // UIElementViewModel.UnInitializeメソッドから呼び出される処理
        protected override void OnUninitialize()
        {
            if (this.IsInitialized == false)
            {
                return;
            }

            AddOnMain.PremiumMaterialDataModel.PropertyChanged -= this.PremiumMaterialDataModel_PropertyChanged;

            base.OnUninitialize();
            this.IsInitialized = false;
        }

        // 初期化状態
        private bool IsInitialized { get; set; }
        #endregion
        
        #region プロパティ
        // IVAEndFileMenuItemPropertyインターフェースで定義されているプロパティ

        public FileMenuItemViewModel HelpMenuItemViewModel { get; set; }


        public FileMenuItemViewModel ToolMenuItemViewModel { get; set; }


        // ＜メニュー処理＞

        public ICommand MenuItemCommand
        {
            get
            {
                if (this.menuItemCommand == null)
                {
                    // Both delegates receive the menu's command parameter. CanExecuteMenuItem is
                    // asked again whenever the property-changed handler calls
                    // CallCanExecuteChanged.
                    this.menuItemCommand = new DelegateCommand<object>(this.ExecuteMenuItem, this.CanExecuteMenuItem);
                }
                return this.menuItemCommand;
            }
        }
        #endregion

        #region メソッド
        // ＜メニュー処理＞

        // メニューアイテム活性化処理
        private bool CanExecuteMenuItem(object arg)
        {
            string parameter = arg as string;
            switch (parameter)
            {
                case "Update":
                    // Read live from the data model on each query.
                    return AddOnMain.PremiumMaterialDataModel.IsShowWebBrowser;
            }
            return true;
        }

        // メニューアイテム処理
        private void ExecuteMenuItem(object arg)
        {
            string parameter = arg as string;
            switch (parameter)
            {
                case "Update" :
                    // Webブラウザ表示
                    ExternalAccessHelper.RequestDisplayView("PremiumMaterial", "MaterialBrowserView");
                    break;
            }
        }
        
        #region 内部イベントハンドラ
        private void PremiumMaterialDataModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only an IsShowWebBrowser change makes the menu ask CanExecuteMenuItem again.
                case "IsShowWebBrowser":
                    ((DelegateCommand)this.MenuItemCommand).CallCanExecuteChanged();
                    break;
            }
        }
        #endregion
        #endregion
    }
}
