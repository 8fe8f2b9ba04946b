/*
 * Implements the add-on entry point that the host drives through Initialize, PreProcess,
 * CreateView, Enter, Leave, ExecuteCommandLine and Uninitialize. All of them except Enter return a
 * DoNotInit error until Initialize has succeeded. Initialize builds the shared static data model
 * and the survey counter. PreProcess then decides, through a printer check and a consent dialog,
 * whether the browser view may show the web page, and CreateView builds and caches the menu and
 * main view-model dictionaries for the two views. The page URL is a command-line override held in
 * a field or, when that field is null, a query URL derived from the data model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.DataModel;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Helper.SurveyWrapper;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// API が外部に露出しているアドオンクラスです。
    /// </summary>
    /// <remarks>このクラスはアドオンのエントリポイントです。</remarks>
    public class AddOnMain : AddOnViewBase
    {
        #region "メンバー変数"
        /// <summary>統合プレミアム素材室による Web ページの URL </summary>
        private Uri webBrowserUrl;

        #endregion

        /// <summary>
        /// AddOnMain クラスのインスタンスを初期化します。
        /// </summary>
        public AddOnMain()
        {
        }

        #region "プロパティ"

        /// <summary>
        /// WebBrowserViewModel のインスタンスの参照を アドオンで表示可能な ビュー種別 をキーにして保持するディクショナリーを取得または設定します。
        /// </summary>
        private Dictionary<AddOnViewType, object> WebBrowserViewDictionary { get; set; }

        /// <summary>
        /// DownloadedBrowserViewModel のインスタンスの参照を アドオンで表示可能な ビュー種別 をキーにして保持するディクショナリーを取得または設定します。
        /// </summary>
        private Dictionary<AddOnViewType, object> DownloadedBrowserViewDictionary { get; set; }

        /// <summary>
        /// 統合プレミアム素材室による Web ページの URL を取得します。
        /// </summary>
        private Uri WebBrowserUrl
        {
            // When no override has been stored, the getter builds the URL on every read from the
            // data model's Url through InternalProvider.GetUrlWithQuery and does not keep it, so
            // assigning null returns to this derived URL.
            get
            {
                if (webBrowserUrl == null)
                {
                    return InternalProvider.GetUrlWithQuery(PremiumMaterialDataModel.Url);
                }
                return webBrowserUrl;
            }
            // ExecuteCommandLine and Uninitialize write here, and null means the derived default
            // URL is used.
            set { webBrowserUrl = value; }
        }

        /// <summary>
        /// アドオンが管理する データモデル の参照を取得します。
        /// </summary>
        /// <value>アドオンが管理する データモデル の参照</value>
        internal static PremiumMaterialDataModel PremiumMaterialDataModel { get; private set; }

        /// <summary>
        /// 統合プレミアム素材室のインスタンスを制御する ビューモデル を取得します。
        /// </summary>
        internal static WebBrowserViewModel WebBrowserViewModel { get; private set; }

        /// <summary>
        /// ダウンロード済補償パターン素材室のインスタンスを制御する ビューモデル を取得します。
        /// </summary>
        internal static DownloadedBrowserViewModel DownloadedBrowserViewModel { get; private set; }

        /// <summary>
        /// The survey wrap.
        /// </summary>
        internal static SurveyWrap SurveyWrap { get; private set; }

        #endregion

        #region "publicメソッド"

        /// <summary>
        /// このアドオンを初期化します。
        /// このメソッドは外部に公開されるメソッドであり、AP起動時などのタイミングで呼ばれます。
        /// </summary>
        /// <param name="controller">システムコントローラーへのコントローラー</param>
        /// <returns>リザルトコード</returns>
        public override uint Initialize(IBaseUnitController controller)
        {
            // A second Initialize without an Uninitialize in between is refused with DoTwiceInit
            // and leaves the existing state as it was.
            if (IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.DoTwiceInit);
            }

            // The helper is set up first because the next check reads its
            // ApplicationCurrentDataModel, and later steps show dialogs and change the host
            // display through it.
            if (!ExternalAccessHelper.Initialize(controller))
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.FailedInit);
            }
            // Without the host's current data model and its bottom-view model the add-on reports
            // FailedInit instead of continuing.
            if (ExternalAccessHelper.ApplicationCurrentDataModel == null || ExternalAccessHelper.ApplicationCurrentDataModel.VABottomViewDataModel == null)
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.FailedInit);
            }


            // The static data model is built before the BusinessProcess checks; if a check fails,
            // IsInitialized stays false, so every guarded call afterwards returns DoNotInit.
            PremiumMaterialDataModel = new PremiumMaterialDataModel();
            PremiumMaterialDataModel.Initialize();

            if (!BusinessProcess.CheckAddOnDataDirectory())
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.FailedInit);
            }

            if (!BusinessProcess.CheckTemporaryWork())
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.FailedInit);
            }

            //調査ツール
            SurveyWrap = new SurveyWrap();
            SurveyWrap.Initialize();

            // The counter file name given here is the same one Uninitialize writes to, so launch
            // counts added in CreateView are saved under it.
            SurveyWrap.InitializeCounterInfo("PremiumMaterial.srv", null, 0);

            // Set only after every check above has passed, and this flag is what the guarded
            // methods test.
            IsInitialized = true;
            return VAResultCode.Success(VAResultCode.Module.COMMON);
        }

        /// <summary>
        /// このアドオンを終了します。
        /// このメソッドは外部に公開されるメソッドであり、AP終了時などのタイミングで呼ばれます。
        /// </summary>
        /// <returns>リザルトコード</returns>
        public override uint Uninitialize()
        {
            // Uninitialize without a successful Initialize is refused with DoNotInit.
            if (!IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.DoNotInit);
            }

            // Each cached view model is uninitialized before its dictionary is dropped, and null
            // entries are skipped; CreateView first adds the MainView slot with a null value.
            if (WebBrowserViewDictionary != null)
            {
                foreach (UIElementViewModel uiElementViewModel in WebBrowserViewDictionary.Values)
                {
                    if (uiElementViewModel != null)
                    {
                        uiElementViewModel.Uninitialize();
                    }
                }

                WebBrowserViewDictionary.Clear();
                WebBrowserViewDictionary = null;
            }
            // The static browser view model is cleared even when no dictionary exists, so the next
            // CreateView after a new Initialize builds a fresh one.
            WebBrowserViewModel = null;

            // The manager dictionary holds the file menu and the DownloadedBrowserViewModel
            // itself, so uninitializing its values also covers that view model before the static
            // reference is cleared.
            if (DownloadedBrowserViewDictionary != null)
            {
                foreach (UIElementViewModel uiElementViewModel in DownloadedBrowserViewDictionary.Values)
                {
                    uiElementViewModel.Uninitialize();
                }

                DownloadedBrowserViewDictionary.Clear();
                DownloadedBrowserViewDictionary = null;
                DownloadedBrowserViewModel = null;
            }

            // The data model is released only after both view dictionaries have been
            // uninitialized.
            PremiumMaterialDataModel.Uninitialize();
            PremiumMaterialDataModel = null;

            ExternalAccessHelper.Uninitialize();

            #region Model

            // Clears any URL override set by ExecuteCommandLine, so an add-on that is initialized
            // again starts with the derived URL.
            WebBrowserUrl = null;

            // The counters are written to the same file named in Initialize before Terminate is
            // called and the wrapper reference is dropped.
            if (SurveyWrap != null)
            {
                // ファイル書込み
                SurveyWrap.WriteCounterInfo("PremiumMaterial.srv");
                // 調査ツール終了
                SurveyWrap.Terminate();
                SurveyWrap = null;
            }

            #endregion

            // Clearing the flag makes the guarded methods return DoNotInit again and lets
            // Initialize run once more.
            IsInitialized = false;
            return VAResultCode.Success(VAResultCode.Module.COMMON);
        }

        /// <summary>
        /// このアドオンが担当する機能の処理を行う前に呼ばれます。
        /// </summary>
        /// <param name="previousAddOnName">処理を行う前にいたアドオン名</param>
        /// <param name="previousViewName">処理を行う前にいたビュー名</param>
        /// <param name="viewName">遷移先のビュー名</param>
        /// <returns>リザルトコード</returns>
        /// <remarks>このメソッドを呼んでいるスレッドは、システムコントローラーのスレッドです。</remarks>
        public override uint PreProcess(string previousAddOnName, string previousViewName, string viewName)
        {
            if (!IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.DoNotInit);
            }

            // 状態を保持するために作った。「同一アドオン間」にて操作した場合、操作前と操作後を比較できるので、判定を行う。
            if (previousAddOnName == "PremiumMaterial" && viewName == "MaterialBrowserView" && previousViewName == viewName)
            {
                // When the user selects the browser view again from inside this add-on, only the
                // existing page and the host display are refreshed. The method then returns
                // NoComplete and skips the briefing, printer and consent checks below.
                if (WebBrowserViewModel != null)
                {
                    WebBrowserViewModel.RefleshView();
                }
                RefreshExternalView(viewName);

                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.NoComplete);
            }
            switch (viewName)
            {
                    #region WebBrowser View
                case "MaterialBrowserView":
                    #endregion
                    // The briefing dialog is offered before the printer check, so it can appear
                    // even when the service then turns out to be unusable.
                    ShowCppInfoMessage(viewName);

                    // チェックを行った場合は、ここでチェックしない。
                    if (!PremiumMaterialDataModel.HasSupportedPrinter.HasValue)
                    {
                        // HasSupportedPrinter is nullable and null means not yet checked, so
                        // CheckSupportedLcpm runs at most once per data model and later visits
                        // reuse its result.
                        PremiumMaterialDataModel.HasSupportedPrinter = BusinessProcess.CheckSupportedLcpm();
                    }
                    // Without a supported printer a warning is shown and IsShowWebBrowser becomes
                    // false, which makes CreateView put a BlankViewViewModel in the main slot.
                    if (!PremiumMaterialDataModel.HasSupportedPrinter.Value)
                    {
                        ExternalAccessHelper.ShowWarningMessageBox(Properties.Resources.CanNotUseService);
                        PremiumMaterialDataModel.IsShowWebBrowser = false;
                    }
                    else
                    {
                        // With a supported printer, the page is shown only when
                        // CheckInfoTransProcess reports that the user agreed to send.
                        PremiumMaterialDataModel.IsShowWebBrowser = CheckInfoTransProcess();
                    }
                    break;

                    #region Other View
                default:
                    #endregion
                    // Any other view name only gets the briefing check; ShowCppInfoMessage acts on
                    // just the two known views.
                    ShowCppInfoMessage(viewName);
                    break;
            }

            return VAResultCode.Success(VAResultCode.Module.COMMON);
        }

        /// <summary>
        /// このアドオンが表示可能なビューを作成します。
        /// このメソッドはUIスレッドで実行されるため、表示処理はUIスレッドと同じスレッドで動作します。
        /// そのため、非同期的にファイルの取得を行うことによる画面の固まりが少なくなる可能性があります。
        /// システムコントローラーから表示要求を受け取る度に、このメソッドが実行される可能性があるため、
        /// 実行時間を短くするように留意してください。
        /// また、情報画面を復元するなどで追加の情報画面をこのメソッド内で表示することもしないでください。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="viewName">表示するビューの名前</param>
        /// <param name="viewDictionary">表示サポート辞書</param>
        /// <returns>リザルトコード</returns>
        public override uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            // The out parameter is set to null first, so every error return leaves it null.
            viewDictionary = null;
            if (!IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.DoNotInit);
            }

            switch (viewName)
            {
                case "MaterialBrowserView":
                    // The browser dictionary is built once and reused. Its MainView entry starts
                    // as null and is replaced below on every call, so a change in IsShowWebBrowser
                    // since the last call takes effect.
                    if (WebBrowserViewDictionary == null)
                    {
                        WebBrowserViewDictionary = new Dictionary<AddOnViewType, object>();
                        WebBrowserViewDictionary.Add(AddOnViewType.Menu, new WebBrowserFileMenuViewModel());
                        WebBrowserViewDictionary.Add(AddOnViewType.MainView, null);
                    }

                    if (!PremiumMaterialDataModel.IsShowWebBrowser)
                    {
                        ExternalAccessHelper.ShowWarningMessageBox(Properties.Resources.CanNotDisplayDownloadView);
                        WebBrowserViewModel = null;
                        // When PreProcess denied the page, the browser view model is dropped and a
                        // blank view fills the main slot. The next allowed call then creates a new
                        // WebBrowserViewModel from the current URL.
                        WebBrowserViewDictionary[AddOnViewType.MainView] = new BlankViewViewModel();
                    }
                    else
                    {
                        // An existing browser view model is kept together with its URL, because
                        // only a newly created one reads WebBrowserUrl here; later URL changes
                        // reach it through ExecuteCommandLine.
                        if (WebBrowserViewModel == null)
                        {
                            WebBrowserViewModel = new WebBrowserViewModel();
                            WebBrowserViewModel.Url = WebBrowserUrl;
                        }
                        WebBrowserViewDictionary[AddOnViewType.MainView] = WebBrowserViewModel;
                    }
                    viewDictionary = WebBrowserViewDictionary;
                    break;

                case "MaterialManagerView":
                    if (DownloadedBrowserViewDictionary == null)
                    {
                        DownloadedBrowserViewModel = new DownloadedBrowserViewModel();
                        DownloadedBrowserFileMenuViewModel downloadedBrowserFileMenuViewModel = new DownloadedBrowserFileMenuViewModel();
                        // The file menu and the main view get the same SortMenuViewModel instance,
                        // so sort settings made through either refer to one object.
                        SortMenuViewModel sortMenuViewModel = new SortMenuViewModel();
                        DownloadedBrowserViewModel.SortMenuViewModel = sortMenuViewModel;
                        downloadedBrowserFileMenuViewModel.SortMenuViewModel = sortMenuViewModel;
                        
                        DownloadedBrowserViewDictionary = new Dictionary<AddOnViewType, object>();
                        DownloadedBrowserViewDictionary.Add(AddOnViewType.Menu, downloadedBrowserFileMenuViewModel);
                        DownloadedBrowserViewDictionary.Add(AddOnViewType.MainView, DownloadedBrowserViewModel);
                    }
                    // Unlike the browser dictionary, this one is built once and only released in
                    // Uninitialize.
                    viewDictionary = DownloadedBrowserViewDictionary;
                    break;

                default:
                    // An unknown view name returns FailedInit with viewDictionary still null and
                    // no launch counted.
                    return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.FailedInit);
            }

            // The launch counter goes up on every successful call, including repeat calls that
            // reuse a cached dictionary.
            if (SurveyWrap != null)
            {
                // 起動回数
                SurveyWrap.IncrementCounterInfo(SurveyWrap.ItemNameLaunchCpp);
            }

            return VAResultCode.Success(VAResultCode.Module.COMMON);
        }

        /// <summary>
        /// このアドオンが担当する画面に遷移する時に呼ばれます。
        /// </summary>
        /// <param name="previousAddOnName">遷移前の画面を担当していたアドオン名</param>
        /// <param name="previousViewName">遷移前の画面名</param>
        /// <param name="viewName">遷移先の画面名</param>
        /// <returns>リザルトコード</returns>
        /// <remarks>このメソッドを呼んでいるスレッドは、システムコントローラーのスレッドです。</remarks>
        public override uint Enter(string previousAddOnName, string previousViewName, string viewName)
        {
            // Enter does not test IsInitialized. It marks this add-on as the host's active view
            // when the host data model exists, then resets the host display for the view being
            // entered.
            if (ExternalAccessHelper.ApplicationCurrentDataModel != null)
            {
                ExternalAccessHelper.ApplicationCurrentDataModel.CurrentActiveViewName = "PremiumMaterial";
            }

            RefreshExternalView(viewName);
            return VAResultCode.Success(VAResultCode.Module.COMMON);
        }

        /// <summary>
        /// このアドオンが担当する画面から離れる時に呼ばれます。
        /// </summary>
        /// <param name="viewName">アドオンが現在担当している画面の名前</param>
        /// <param name="currentAddOnName">遷移する画面を担当するアドオン名</param>
        /// <param name="currentViewName">遷移する画面の名前</param>
        /// <returns>リザルトコード</returns>
        /// <remarks>このメソッドを呼んでいるスレッドは、システムコントローラーのスレッドです。</remarks>
        public override uint Leave(string viewName, string currentAddOnName, string currentViewName)
        {
            if (!IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.DoNotInit);
            }

            // 呼ばれた画面が、アドオン内の画面ならば終了する。
            if (currentAddOnName == "PremiumMaterial")
            {
                // A move to another view of this same add-on returns NoComplete; only a move to a
                // different add-on reports Success.
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.NoComplete);
            }

            return VAResultCode.Success(VAResultCode.Module.COMMON);
        }

        /// <summary>
        /// このアドオンが実行可能なコマンドラインを実施します。
        /// </summary>
        /// <remarks>本メソッドは、SM_CPP, SM_DispCPPContents に対応する</remarks>
        /// <param name="commandLineOption">コマンドライン解析</param>
        /// <returns>リザルトコード</returns>
        public uint ExecuteCommandLine(CommandAnalyzer commandLineOption)
        {
            if (!IsInitialized)
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.DoNotInit);
            }

            // OptionF selects the command, and a null analyzer or an empty OptionF is a parameter
            // error that leaves the URL unchanged.
            if (commandLineOption == null || string.IsNullOrEmpty(commandLineOption.OptionF))
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.PrmError);
            }

            switch (commandLineOption.OptionF)
            {
                case "SM_CPP":
                    // SM_CPP, like any unrecognized option, clears the override so that the
                    // derived default URL is used.
                    WebBrowserUrl = null;
                    break;

                case "SM_DispCPPContents":
                    // SM_DispCPPContents needs a -d option, and BusinessProcess.PullOutUrlFromText
                    // extracts the URL from that option's text.
                    if (!commandLineOption.Options.ContainsKey("-d"))
                    {
                        return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.PrmError);
                    }

                    WebBrowserUrl = BusinessProcess.PullOutUrlFromText(commandLineOption.Options["-d"]);
                    break;

                default:
                    WebBrowserUrl = null;
                    break;
            }

            // The URL is stored before the host tree is moved to the browser view. If that move
            // fails, the stored URL stays for the next CreateView, but an existing view model is
            // not updated.
            if (!ExternalAccessHelper.SetTreeViewCurrentNode("PremiumMaterial", "MaterialBrowserView"))
            {
                return VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.FailedInit);
            }

            // An existing browser view model is given the new URL directly, because CreateView
            // assigns the URL only when it creates the view model.
            if (WebBrowserViewModel != null)
            {
                WebBrowserViewModel.Url = WebBrowserUrl;
            }

            return VAResultCode.Success(VAResultCode.Module.COMMON);
        }

        /// <summary>
        /// ブリーフィングダイアログを表示してよいかチェックする
        /// </summary>
        /// <param name="viewName">閲覧中のビュー名</param>
        private static void ShowCppInfoMessage(string viewName)
        {
            // Without loaded settings no briefing is shown.
            if (PremiumMaterialDataModel == null || PremiumMaterialDataModel.PremiumMaterialSetting == null)
            {
                return;
            }

            // ブリーフィングダイアログを表示を対象外とするか 
            bool isExclusion = true;

            // Each of the two views has its own don't-show-next-time flag, and any other view name
            // returns without showing the briefing.
            switch (viewName)
            {
                    #region WebBrowser View
                case "MaterialBrowserView":
                    #endregion
                    isExclusion = PremiumMaterialDataModel.PremiumMaterialSetting.IsNotShowCppBriefingOnBrowserViewNextTime;
                    break;
                    #region ManagerView
                case "MaterialManagerView":
                    #endregion
                    isExclusion = PremiumMaterialDataModel.PremiumMaterialSetting.IsNotShowCppBriefingOnManagerViewNextTime;
                    break;

                default:
                    return;
            }

            // 対象外の場合は終了
            if (isExclusion)
            {
                return;
            }

            // The dialog's return value is ignored; only its checkbox state is read afterwards.
            CppBriefingDialogViewModel viewModel = new CppBriefingDialogViewModel();
            ExternalAccessHelper.RequestShowDialog(viewModel);

            // 「次回より表示しない」がチェックされていたら
            if (viewModel.IsNextTimeDlgChecked)
            {
                // ブリーフィングダイアログを表示を対象外にする
                switch (viewName)
                {
                        #region WebBrowser View
                    case "MaterialBrowserView":
                        #endregion
                        // Ticking the checkbox turns off the briefing for this view only, whatever
                        // way the dialog was closed.
                        PremiumMaterialDataModel.PremiumMaterialSetting.IsNotShowCppBriefingOnBrowserViewNextTime = true;
                        break;
                        #region ManagerView
                    case "MaterialManagerView":
                        #endregion
                        PremiumMaterialDataModel.PremiumMaterialSetting.IsNotShowCppBriefingOnManagerViewNextTime = true;
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// ビューの状態を元に外部アクセスヘルパーの表示状態を再設定します。
        /// </summary>
        /// <param name="viewName">閲覧中のビュー名</param>
        public void RefreshExternalView(string viewName)
        {
            // The browser view clears the information data and asks for the NonInfo display mode
            // and bottom view. The manager view clears the information data and restores the
            // Default bottom view without asking for a display mode. Any other name changes
            // nothing.
            switch (viewName)
            {
                case "MaterialBrowserView":
                    ExternalAccessHelper.SetInformationData(null);
                    ExternalAccessHelper.RequestDisplayMode("NonInfo");
                    ExternalAccessHelper.SetBottomViewType(VABottomViewDataModel.DefaultBottomViewType.NonInfo);
                    break;
                case "MaterialManagerView":
                    ExternalAccessHelper.SetInformationData(null);
                    ExternalAccessHelper.SetBottomViewType(VABottomViewDataModel.DefaultBottomViewType.Default);
                    break;
            }
        }

        /// <summary>
        /// 実行前に、一度だけ表示する、同意文承認ダイアログを表示します。
        /// </summary>
        /// <remarks>会員情報の送信に対する情報調査に同意しておらず、「次回より赤色ダイアログを表示しない」にチェックを入れた時は必ず「送る」を選択する。</remarks>
        /// <returns>「送る」が行われた場合、true</returns>
        private static bool CheckInfoTransProcess()
        {
            // Consent already recorded by InternalProvider skips the dialog entirely.
            if (InternalProvider.IsAgreeSendInfo)
            {
                return true;
            }

            bool isSend = false;

            if (PremiumMaterialDataModel != null && PremiumMaterialDataModel.PremiumMaterialSetting != null)
            {
                // A stored IsNotShowDialogNextTime counts as consent, since this method sets it
                // only after the user chose to send.
                isSend = PremiumMaterialDataModel.PremiumMaterialSetting.IsNotShowDialogNextTime;
            }

            if (!isSend)
            {
                InfoTransDialogViewModel viewModel = new InfoTransDialogViewModel();
                bool? dialogResult = ExternalAccessHelper.RequestShowDialog(viewModel);
                // A null or false dialog result both count as not sending.
                isSend = dialogResult.HasValue && dialogResult.Value;

                // 「次回より赤色ダイアログを表示いない」にチェックされていたら、次回より、表示しない設定に変更する。
                if (isSend && viewModel.IsNextTimeDlgChecked)
                {
                    // The checkbox is saved only when the user also chose to send, so declining
                    // keeps the dialog appearing on later visits.
                    if (PremiumMaterialDataModel != null && PremiumMaterialDataModel.PremiumMaterialSetting != null)
                    {
                        PremiumMaterialDataModel.PremiumMaterialSetting.IsNotShowDialogNextTime = true;
                    }
                }
            }
            return isSend;
        }

        #endregion
    }
}
