/*
 * Keeps the add-on's link to the host application in static state and sends the host named
 * requests through RequestProcessWk. Initialize must run first. It stores the controller, fetches
 * the shared ApplicationCurrentDataModel with a GetCurrentDataModel request and merges three
 * resource dictionaries into Application.Current.Resources; Uninitialize removes the dictionaries
 * and clears all of that state again. The setter methods write into the fetched data model and do
 * nothing when it is missing. The Request methods report success only when the request succeeds,
 * and some also require the result code it hands back to succeed. The message box helpers all
 * funnel into ShowMessageBox, which moves itself onto the UI thread when needed.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.DataModel;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Interface;
using Selnevel.VeinApp.Common.Stores;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.VAControls;
using GlobalResources = Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main.Properties.Resources;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// 外部アクセスヘルパー
    /// </summary>
    internal static class ExternalAccessHelper
    {
        #region プロパティ
        /// <summary>
        /// 初期化済みか
        /// </summary>
        private static bool IsInitialized { get; set; }

        /// <summary>
        /// 外部アクセス用コントローラ
        /// </summary>
        private static IBaseUnitController IBaseUnitController { get; set; }

        /// <summary>
        /// アドオンで使用するリソースディクショナリ
        /// </summary>
        private static ResourceDictionary ControlResourceDictionary { get; set; }

        /// <summary>
        /// サイトからのデータ配送系
        /// </summary>
        public static ApplicationCurrentDataModel ApplicationCurrentDataModel { get; private set; }
        #endregion

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="controller">外部アクセス用コントローラ</param>
        /// <returns>成功ならtrue</returns>
        public static bool Initialize(IBaseUnitController controller)
        {
            // 初期化済みか
            if (IsInitialized)
            {
                // A second call returns false without touching the stored state, so Uninitialize
                // must run before initializing again.
                return false;
            }
            if (controller == null)
            {
                return false;
            }

            // The controller is stored before the steps below. If one of them fails, the
            // controller stays set while IsInitialized stays false, so a later call can try again.
            IBaseUnitController = controller;

            // サイトデータモデルをもらってくる
            var request = new RequestProcessWk(IBaseUnitController, "GetCurrentDataModel");
            uint result = request.Execute();
            if (!VAResultCode.IsSuccess(result))
            {
                return false;
            }
            // The out parameter must be an ApplicationCurrentDataModel; any other type ends
            // initialization with false.
            ApplicationCurrentDataModel = request.OutParam as ApplicationCurrentDataModel;
            if (ApplicationCurrentDataModel == null)
            {
                return false;
            }

            // アドオンで使用するリソースディクショナリをマージ
            if (Application.Current == null || Application.Current.Resources == null)
            {
                return false;
            }
            // The three dictionaries are loaded as one and kept in ControlResourceDictionary, so
            // Uninitialize can remove exactly what was merged here.
            ControlResourceDictionary = ResourceUtilities.GetResourceDictionary(
                new Uri("pack://application:,,,/velrimex;Component/ResourceDictionaries/PremiumMaterialMenuResource.xaml", UriKind.Absolute),
                new Uri("pack://application:,,,/velrimex;Component/ResourceDictionaries/PremiumMaterialMainResource.xaml", UriKind.Absolute),
                new Uri("pack://application:,,,/velrimex;Component/ResourceDictionaries/PremiumMaterialDialogResource.xaml", UriKind.Absolute));
            ResourceUtilities.MergedResourceDictionary(Application.Current.Resources, ControlResourceDictionary);
            // Set only after every earlier step has succeeded.
            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public static void Uninitialize()
        {
            // Does nothing unless Initialize completed, so calling it twice does no harm.
            if (!IsInitialized)
            {
                return;
            }

            // アドオンで使用したリソースディクショナリを解除
            if(Application.Current != null && Application.Current.Resources != null)
            {
                // Removal is skipped when there is no application or resource collection, but the
                // stored references below are cleared either way.
                ResourceUtilities.RemoveMergedResourceDictionary(Application.Current.Resources, ControlResourceDictionary);
            }
            ControlResourceDictionary = null;

            ApplicationCurrentDataModel = null;
            IBaseUnitController = null;
            IsInitialized = false;
        }

        /// <summary>
        /// インフォメーションリストをセットする
        /// </summary>
        /// <param name="infoData">インフォメーションリスト</param>
        public static void SetInformationData(IList<Tuple<string, object>> infoData)
        {
            if (ApplicationCurrentDataModel == null)
            {
                return;
            }
            // The list reference itself is replaced; no copy of infoData is made here.
            ApplicationCurrentDataModel.InformationData = infoData;
        }

        /// <summary>
        /// BOTTOM補助操作エリア表示タイプをセットする
        /// </summary>
        /// <param name="bottomViewType">BOTTOM表示タイプ</param>
        public static void SetBottomViewType(VABottomViewDataModel.DefaultBottomViewType bottomViewType)
        {
            if (ApplicationCurrentDataModel == null || ApplicationCurrentDataModel.VABottomViewDataModel == null)
            {
                return;
            }
            ApplicationCurrentDataModel.VABottomViewDataModel.DefaultViewType = bottomViewType;
        }

        /// <summary>
        /// スライダー値をセットする
        /// </summary>
        /// <param name="val">値(0-100)</param>
        public static bool SetSliderValue(double val)
        {
            // Returns false when the slider already holds val, so the caller can tell whether
            // anything changed. For example, 50 against 50 gives false, while 50 against 60 sets
            // the value and gives true.
            if (ApplicationCurrentDataModel == null || ApplicationCurrentDataModel.VABottomViewDataModel == null ||
                ApplicationCurrentDataModel.VABottomViewDataModel.SliderPercentValue == val)
            {
                return false;
            }
            ApplicationCurrentDataModel.VABottomViewDataModel.SliderPercentValue = val;
            return true;
        }

        /// <summary>
        /// ツリービューの現在ノード番号をセットする
        /// </summary>
        /// <param name="functionId">アドオンで登録したFunctionのId</param>
        /// <param name="itemId">アドオンで登録したFunctionが持つアイテムのId</param>
        public static bool SetTreeViewCurrentNode(string functionId, string itemId)
        {
            // サイトセントラルに渡すメニューアイテムを得る
            var request = new RequestProcessWk(IBaseUnitController, "TreeViewUnit", "GetTreeRootItems");
            // The TreeViewUnit's root items are searched for one whose FunctionId and ItemId both
            // match, and the first match becomes the current node.
            uint result = request.Execute();
            var menuItemList = request.OutParam as List<ITreeItemInfo>;
            if (!VAResultCode.IsSuccess(result) || menuItemList == null)
            {
                return false;
            }
            foreach (ITreeItemInfo item in menuItemList)
            {
                // 指定したノードを現在ノードにセットする
                if (item.FunctionId == functionId && item.ItemId == itemId)
                {
                    ApplicationCurrentDataModel.VATreeViewDataModel.CurrentNode = item;
                    return true;
                }
            }
            // When no item matches, the current node is left unchanged.
            return false;
        }

        /// <summary>
        /// 指定したView名を作成する
        /// </summary>
        /// <param name="addonName">初期化データなどで利用するアドオン名(管理用)</param>
        /// <param name="viewName">初期化データなどで利用するビュー名(管理用)</param>
        /// <returns></returns>
        public static bool RequestDisplayView(string addonName, string viewName)
        {
            var request = new RequestProcessWk(IBaseUnitController, "DisplayView",
                new Tuple<Type, object>(typeof(string), addonName),
                new Tuple<Type, object>(typeof(string), viewName));
            uint result = request.Execute();
            // Two codes must succeed: the one from executing the request and the one the
            // DisplayView command returns as its out parameter.
            if (!VAResultCode.IsSuccess(result) || !VAResultCode.IsSuccess((uint)request.OutParam))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定した表示方法でサイトセントラルを切り替える
        /// </summary>
        /// <param name="mode">表示方法</param>
        public static bool RequestDisplayMode(string mode)
        {
            var request = new RequestProcessWk(IBaseUnitController, "SetDisplayMode",
                new Tuple<Type, object>(typeof(string), mode));
            uint result = request.Execute();
            // Only the execution code is checked here; the out parameter of SetDisplayMode is not
            // read.
            if (!VAResultCode.IsSuccess(result))
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// インタラプトパネルの表示状態を切り替える
        /// </summary>
        /// <param name="isShow">表示状態(true:表示, false:非表示)</param>
        public static bool RequestInterruptPanel(bool isShow)
        {
            // The request name alone selects showing or hiding the panel, and no parameters are
            // sent.
            string cmd = isShow ? "ShowGrayLightDarkTextInterruptPanel" : "HideInterruptPanel";
            var request = new RequestProcessWk(IBaseUnitController, cmd);
            uint result = request.Execute();
            return VAResultCode.IsSuccess(result);
        }

        /// <summary>
        /// プロジェクトを作成する
        /// </summary>
        /// <param name="addOnName">初期化データなどで利用するアドオン名(管理用)</param>
        /// <param name="themeId">テーマID</param>
        /// <returns></returns>
        public static bool RequestCreateProject(string addOnName, string themeId)
        {
            // The request goes to the named add-on with the theme ID as its only argument. As in
            // RequestDisplayView, both the execution code and the returned code must succeed.
            var request = new RequestProcessWk(IBaseUnitController, addOnName, "CreateProject", 
                new Tuple<Type, object>(typeof(string), themeId));
            uint result = request.Execute();
            if (!VAResultCode.IsSuccess(result) || !VAResultCode.IsSuccess((uint)request.OutParam))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// プロジェクトを削除する
        /// </summary>
        /// <param name="addOnName">初期化データなどで利用するアドオン名(管理用)</param>
        /// <param name="themeId">テーマID</param>
        /// <returns></returns>
        public static bool RequestDeleteProjects(string addOnName, string themeId)
        {
            // Same two-code check as RequestCreateProject, using the DeleteProjects command.
            var request = new RequestProcessWk(IBaseUnitController, addOnName, "DeleteProjects", 
                new Tuple<Type, object>(typeof(string), themeId));
            uint result = request.Execute();
            if (!VAResultCode.IsSuccess(result) || !VAResultCode.IsSuccess((uint)request.OutParam))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// YesNo の MessageBox を表示する
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        public static bool? ShowYesNoMessageBox(string message)
        {
            // Yes maps to true and No to false through ShowMessageBox.
            return ShowMessageBox(GlobalResources.ApplicationName, message, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// WARNING の MessageBox を表示する
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        public static void ShowWarningMessageBox(string message)
        {
            // The result is dropped, since an OK-only box offers no choice.
            ShowMessageBox(GlobalResources.ApplicationName, message, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// ERROR の MessageBox を表示する
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        public static void ShowErrorMessageBox(string message)
        {
            ShowMessageBox(GlobalResources.ApplicationName, message, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// MessageBox を表示し、ユーザーの選択結果を返却する
        /// </summary>
        /// <param name="caption">ダイアログブログタイトル</param>
        /// <param name="message">表示メッセージ</param>
        /// <param name="buttonType">ボタン種類</param>
        /// <param name="iconType">アイコン種類</param>
        /// <returns>ユーザーの選択結果</returns>
        public static bool? ShowMessageBox(string caption, string message, MessageBoxButton buttonType, MessageBoxImage iconType)
        {
            // マルチスレッド対応のため
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                // When called off the UI thread, the method re-invokes itself synchronously on the
                // dispatcher and returns that call's result.
                return Application.Current.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Func<string, string, MessageBoxButton, MessageBoxImage, bool?>(ShowMessageBox),
                    caption, 
                    message, buttonType, iconType) as bool?;
            }

            // Without a main window to own the box, false is returned as if the user had declined.
            if (Application.Current.MainWindow == null)
            {
                return false;
            }

            // OK is passed as the default result of the box.
            var result = VAMessageBox.Show(
                Application.Current.MainWindow,
                message,
                buttonType,
                iconType,
                MessageBoxResult.OK
                );


            // OK and Yes give true, Cancel gives null, and every other result, such as No, gives
            // false.
            switch (result)
            {
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.Cancel:
                    return null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// DialogViewModelとViewModelLocatorでバインドしているダイアログを表示する。
        /// </summary>
        /// <param name="dialogViewModel">DialogViewModel型 タイトルと表示したい画面のコントロールViewModelを含んだ物</param>
        public static bool? RequestShowDialog(DialogViewModel dialogViewModel)
        {
            var request = new RequestProcessWk(IBaseUnitController, "ShowDialog", 
                new Tuple<Type, object>(typeof(object), dialogViewModel));
            uint result = request.Execute();
            if (!VAResultCode.IsSuccess(result))
            {
                // Null stands for a failed request, so it cannot be told apart from a dialog that
                // itself returned null.
                return null;
            }
            return (bool?)request.OutParam;
        }
    }
}
