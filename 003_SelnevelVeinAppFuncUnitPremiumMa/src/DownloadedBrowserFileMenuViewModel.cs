/*
 * Routes file-menu commands for the downloaded-items screen to the shared
 * DownloadedBrowserViewModel held by AddOnMain, so deleting or selecting all from this menu does
 * the same work as the screen itself. The help and tool menu item properties satisfy
 * IVAEndFileMenuItemProperty and only store values. A flag guards OnInitialize and OnUninitialize,
 * so repeated calls run the base logic once per cycle.
 */
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Interface;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    class DownloadedBrowserFileMenuViewModel : CommonDownloadedBrowserViewModel, IVAEndFileMenuItemProperty
    {
        #region 読み込み時処理（コンストラクタ・Initialize・Uninitialize）
        // ＜コンストラクタ・デストラクタ＞

        public DownloadedBrowserFileMenuViewModel()
        {
            this.IsInitialized = false;
        }
        #endregion

        #region 画面イベント(Initialize/UnInitialize)時処理
        // UIElementViewModel.Initializeメソッドから呼び出される処理
        protected override void OnInitialize()
        {
            // A second Initialize without an Uninitialize in between returns here without doing
            // anything.
            if (this.IsInitialized == true)
            {
                return;
            }

            base.OnInitialize();
            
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
            this.IsInitialized = false;
        }

        // 初期化状態
        private bool IsInitialized { get; set; }
        #endregion
        
        #region プロパティ
        // IVAEndFileMenuItemPropertyインターフェースで定義されているプロパティ

        public FileMenuItemViewModel HelpMenuItemViewModel { get; set; }


        public FileMenuItemViewModel ToolMenuItemViewModel { get; set; }

        #endregion
        
        #region メソッド
        #region public override メソッド
        // ＜メニュー処理＞

        // メニューアイテム処理
        protected override void ExecuteMenuItem(object arg)
        {
            string parameter = arg as string;
            // Two parameter strings, SelectAll and FileMenu_SelectAll, lead to the same action.
            // Any other value is ignored, including a non-string argument, which arrives as null
            // after the cast.
            switch (parameter)
            {
                case "Delete":
                    // Acts on the shared instance in AddOnMain, not on this object, so
                    // AddOnMain.DownloadedBrowserViewModel must already be set when the menu is
                    // used.
                    AddOnMain.DownloadedBrowserViewModel.DeleteContents();
                    break;
                case "SelectAll":
                    AddOnMain.DownloadedBrowserViewModel.SelectAllContents();
                    break;
                case "FileMenu_SelectAll":
                    AddOnMain.DownloadedBrowserViewModel.SelectAllContents();
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion
    }
}
