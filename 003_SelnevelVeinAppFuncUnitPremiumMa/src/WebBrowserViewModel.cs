/*
 * Backs a page shown in a web browser control and turns script calls from that page into
 * downloads. OnInitialize creates an HtmlScriptHost whose ExecuteScriptEvent reaches
 * ExecuteDownload for the ExecuteDownload message. A download validates and prepares its target,
 * then starts a worker thread and shows a ProgressDialogViewModel modally. The worker waits for
 * the dialog, runs DownloadSequenceHelper, checks the temporary work and closes the dialog. The
 * dialog's cancel path calls DownloadSequenceHelper.Cancel. The refresh and script-invocation
 * commands are assigned from outside and only raised here.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main.Properties;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// <para></para>共通WebBrowserUC用画面のコントロールに紐づけるViewModel
    /// </summary>
    class WebBrowserViewModel : UIElementViewModel
    {
        #region フィールド
        /// <summary>
        /// Navigation target behind Url. The setter raises change notification through the
        /// thread-safe helper.
        /// </summary>
        private Uri url;
        private HtmlScriptHost htmlScriptHost;
        private ICommand documentCompletedCommand;
        #endregion

        #region コンストラクタ／デストラクタ
        // ＜public＞
        
        /// <summary>
        /// <para>メンバ変数の初期化を行うコンストラクタメソッド</para>
        /// </summary>
        public WebBrowserViewModel()
        {
            this.IsInitialized = false;
        }


        #endregion

        #region メソッド
        // ＜public＞
 
        // 画面スタート時
        protected override void OnInitialize()
        {
            if (this.IsInitialized == true)
            {
                return;
            }

            base.OnInitialize();

            // Assigned through the property so its change notification is raised. OnUninitialize
            // removes the event subscription before it drops the host.
            this.HtmlScriptHost = new HtmlScriptHost();
            this.HtmlScriptHost.ExecuteScriptEvent += this.ExecuteScriptEvent;

            this.IsInitialized = true;
        }


        // 画面終了時
        protected override void OnUninitialize()
        {
            if (this.IsInitialized == false)
            {
                return;
            }

            if (this.HtmlScriptHost != null)
            {
                this.HtmlScriptHost.ExecuteScriptEvent -= this.ExecuteScriptEvent;
                this.HtmlScriptHost = null;
            }
            
            base.OnUninitialize();
            this.IsInitialized = false;
        }

        protected override void OnEnter()
        {
        }

        #endregion

        // 初期化
        private bool IsInitialized { get; set; }


        #region プロパティ
        // ＜public＞

        /// <summary>
        /// <para>共通WebBrowserUCのNavigateメソッド実行で使用するパラメータ[引数]のプロパティ</para>
        /// </summary>
        public Uri Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
                // Notifies on every assignment, even when the value is unchanged, unlike
                // HtmlScriptHost.
                base.OnPropertyChangedForThreadSafe("Url");
            }
        }


        /// <summary>
        /// <para>共通WebBrowserUCのScriptメソッド実行で呼び出すメソッドを記述したクラスのプロパティ</para>
        /// </summary>
        public HtmlScriptHost HtmlScriptHost
        {
            get
            {
                return this.htmlScriptHost;
            }
            set
            {
                if (this.htmlScriptHost != value)
                {
                    this.htmlScriptHost = value;
                    base.OnPropertyChangedForThreadSafe("HtmlScriptHost");
                }
            }
        }


        // Rev1.5 2015_09_07 追加要望対応
        /// <summary>
        /// <para>共通WebBrowserUCのNavigateメソッド再実行で呼び出すメソッドコマンド</para>
        /// </summary>
        public ICommand RefreshCommand { get; set; }


        /// <summary>
        /// <para>共通WebBrowserUCのScriptメソッド実行で呼び出すメソッドコマンド</para>
        /// </summary>
        public ICommand InvokeScriptCommand { get; set; }


        /// <summary>
        /// <para>WebBrowserの読み込みが完了した際に呼び出すメソッドコマンドのプロパティ</para>
        /// </summary>
        public ICommand DocumentCompletedCommand
        {
            get
            {
                if (this.documentCompletedCommand == null)
                {
                    this.documentCompletedCommand = new DelegateCommand(this.OnDocumentCompleted);
                }
                return this.documentCompletedCommand;
            }
        }
        #endregion

        // ＜内部＞
        private void OnDocumentCompleted()
        {
        }

        #region メソッド
        // ＜public＞

        /// <summary>
        /// <para>共通WebBrowserUCのRefreshメソッド呼び出し</para>
        /// </summary>
        public void RefleshView()
        {
            // Raises whatever command was assigned to RefreshCommand; this class never assigns it.
            DelegateCommand.RaiseExecuteCommand(this.RefreshCommand);
        }


        // ＜internal＞
        /// <summary>
        /// <para>共通WebBrowserUCのScript()メソッド実行</para>
        /// </summary>
        /// <param name="scriptName">
        /// <para>実行するメソッド名</para>
        /// </param>
        /// <param name="parameters">
        /// <para>メソッドに対する引数</para>
        /// </param>
        /// <returns>メソッドの戻り値</returns>
        private object ExecuteInvokeScript(string scriptName, params object[] parameters)
        {
            // Only a DelegateCommand that takes a name with an argument array and returns object
            // is accepted. Any other command, or none, yields null.
            DelegateCommand<Tuple<string, object[]>, object> command = this.InvokeScriptCommand as DelegateCommand<Tuple<string, object[]>, object>;
            if (command == null)
            {
                return null;
            }

            return command.ExecuteEx(new Tuple<string, object[]>(scriptName, parameters));
        }
        #endregion

        #region 内部イベントハンドラ
        // ＜internal＞
        /// <summary>
        /// <para>共通WebBrowserUCからScript()メソッドの呼び出し時</para>
        /// <para>SriptとしてC#側のメソッドを呼び出す為のイベント設定をしたコードがあります。</para>
        /// <para>
        /// <para>JSのメソッドをC#から呼び出し</para>
        /// <para>
        /// <para>webBrowserOperate.js/HtmlScriptHostListener：</para>
        /// <para>・中身がC#で定義したメソッドごとのswitch文</para>
        /// </para>
        /// <para>JSのメソッドからC#のメソッドをイベントを介して呼び出し</para>
        /// <para>
        /// <para>PremiumMaterialHtmlScriptHost.cs/HtmlScriptHost：</para>
        /// <para>・このHtmlScriptHostクラスからScriptCodeAttributeが定義してあるメソッドに対して処理を戻す</para>
        /// </para>
        /// <para>JSのメソッドは上記2つの再起処理で完了。（javascriptから受け取るのはstring型のみという制約）</para>
        /// <para>
        /// <para>webBrowserOperate.js/webBrowserOperate：</para>
        /// <para>・HtmlScriptHostを介して値を受け取りたい場合のみ使用する変数</para>
        /// </para>
        /// </para>
        /// </summary>
        /// <param name="sender">
        /// <para>イベント呼び出し元</para>
        /// </param>
        /// <param name="e">
        /// <para>イベント引数</para>
        /// </param>
        private void ExecuteScriptEvent(object sender, ScriptEventArgs e)
        {
            // Only the ExecuteDownload message is handled; other messages are ignored.
            if (e == null)
            {
                return;
            }

            // イベントの分岐
            switch (e.ExecuteMessage)
            {
                case "ExecuteDownload":
                    this.ExecuteDownload(e.Parameters);
                    break;
                default:
                    break;
            }
        }


        // ＜internal＞
        private void ExecuteDownload(string parameter)
        {
            // A parameter that cannot be turned into download info stops here with the
            // download-failed warning.
            DownloadInfoWk info = InternalFactory.CreateDownloadInfoWk(parameter);
            if (info == null)
            {
                // DLに失敗しました
                ExternalAccessHelper.ShowWarningMessageBox(Resources.FailedDownload);
                return;
            }

            // A non-null result is a message to show, and the download is refused.
            string result = BusinessProcess.CheckDownloadContents(info.TargetSaveFolderPath);
            if (result != null)
            {
                ExternalAccessHelper.ShowWarningMessageBox(result);
                return;
            }

            TemporaryWork temporary;
            // The save folder path goes to TemporaryWork only when IsReadInternalXml is set;
            // otherwise null is passed.
            if (info.IsReadInternalXml)
            {
                temporary = new TemporaryWork(info.TargetSaveFolderPath, info.TargetAddOnName, info.TargetThemeIdDirName);
            }
            else
            {
                temporary = new TemporaryWork(null, info.TargetAddOnName, info.TargetThemeIdDirName);
            }

            bool createResult = BusinessProcess.CreateTemporaryWorkFile(temporary);
            if (createResult == false)
            {
                // DLに失敗しました
                ExternalAccessHelper.ShowWarningMessageBox(Resources.FailedDownload);
                return;
            }

            // The using block ends, and disposes the dialog, only after the modal
            // RequestShowDialog returns. The worker closes the dialog at the end of
            // AsyncExecuteDownload.
            using (ProgressDialogViewModel vm = new ProgressDialogViewModel())
            {
                vm.CancelEvent += this.CancelEvent;
                // The worker finds its dialog through UserObject.
                info.UserObject = vm;

                // スレッド処理を開始します
                System.Threading.Thread thread = new System.Threading.Thread(this.AsyncExecuteDownload, PremiumMaterialDefine.ThreadStackSize);
                // The thread starts before the dialog is shown, then blocks in WaitForDialogShow
                // until the dialog is up.
                thread.Start(info);

                // ここでModal表示
                ExternalAccessHelper.RequestShowDialog(vm);
            }
        }

        // CancelEvent（ボタンクリック時）イベント
        public void CancelEvent(object sender, EventArgs e)
        {
            // Runs on the thread that raised CancelEvent. When the window's close is refused, that
            // is the dialog's background thread.
            DownloadSequenceHelper.Cancel();
        }

        /// <summary>
        /// The result has three values: true for a completed download, null when the dialog was
        /// cancelled before the sequence began, and false otherwise, including when no dialog was
        /// attached.
        /// </summary>
        private void AsyncExecuteDownload(object arg)
        {
            bool? result = false;
            DownloadInfoWk info = (DownloadInfoWk)arg;
            ProgressDialogViewModel vm = info.UserObject as ProgressDialogViewModel;
            if (vm != null)
            {
                vm.WaitForDialogShow();
                // Cancellation state is reset before the dialog is checked, so a cancel left from
                // an earlier download is cleared for this one.
                DownloadSequenceHelper.ResetCancel();
                // A DialogResult of null means cancel was already pressed, so the sequence is
                // skipped.
                if (vm.DialogResult.HasValue == false)
                {
                    result = null;
                }
                else
                {
                    result = DownloadSequenceHelper.ExecuteSequence(info);
                    if (result == true)
                    {
                        // The temporary work file is deleted only after a successful sequence. The
                        // result stays true whatever the delete returns.
                        bool deleteResult = BusinessProcess.DeleteTemporaryWorkFile();
                        if (deleteResult == true)
                        {
                            result = true;
                        }
                    }
                }
            }

            // Runs on every path: after success, failure or cancellation.
            BusinessProcess.CheckTemporaryWork();

            // 失敗したら出す メッセージボックス
            // 成功した場合は保存したサムネ側でメッセージを出す
            if (result == false)
            {
                // A cancelled run (null) shows no message.
                this.SyncShowMessageBoxFailedDownload();
            }

            if (vm != null)
            {
                // Close marshals itself onto the UI thread and turns a false DialogResult into
                // true.
                vm.Close();
            }
        }

        private void SyncShowMessageBoxFailedDownload()
        {
            if (Application.Current != null)
            {
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    // Called from the worker, it re-invokes itself synchronously on the UI thread
                    // so the message box is shown there.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(this.SyncShowMessageBoxFailedDownload));
                    return;
                }
            }

            ExternalAccessHelper.ShowWarningMessageBox(Resources.FailedDownload);
        }
        #endregion
    }
}
