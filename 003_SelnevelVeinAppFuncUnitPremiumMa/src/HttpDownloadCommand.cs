/*
 * Downloads the body at one URI into memory over HTTP and reports the outcome as a result code,
 * while letting another thread abort a transfer in progress. Execute creates a disposable wrapper,
 * publishes it in HttpWrapper, blocks in the download, then clears that field under the lock that
 * Cancel also takes, so Cancel reaches the wrapper only while a download is running. ResultCode
 * starts as a communication error, turns into canceled through Cancel, and turns into normal end
 * only when the download succeeds with no cancel.
 */
using System;
using Selnevel.VeinApp.Helper.HttpLibWrapper;
using HttpLibWrapper = Selnevel.VeinApp.Helper.HttpLibWrapper.Wrapper;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    internal class HttpDownloadCommand : IExecuteCommand
    {
        /// <summary>
        /// Guards HttpWrapper and the canceled result code between the thread running Execute and
        /// the one calling Cancel.
        /// </summary>
        private readonly Object syncObj_HttpWrapper;

        public HttpDownloadCommand(Uri uri,
                                   UInt32 connectTimeout, 
                                   UInt32 receiveTimeout, 
                                   UInt32 sendTimeout)
        {
            this.Uri = uri;
            this.EppHttpTimeout = new EppHttpTimeout(connectTimeout, receiveTimeout, sendTimeout);

            this.syncObj_HttpWrapper = new Object();
            this.HttpWrapper     = null;

            // Starting as a communication error means a command whose Execute never reaches the
            // success path still reports a failure.
            this.ResultCode = VAResultCode.Error(VAResultCode.Module.VeinAppAddOns, VAResultCode.Result.CommunicationError);
            this.ResultMemoryStream = null;
        }

        private Uri Uri { get; set; }

        private EppHttpTimeout EppHttpTimeout { get; set; }

        private HttpLibWrapper HttpWrapper { get; set; }

        public UInt32 ResultCode { get; private set; }

        public System.IO.MemoryStream ResultMemoryStream { get; private set; }

        public bool Execute()
        {
            // The using block disposes the wrapper on every exit path, after HttpWrapper has
            // already been cleared below.
            using(HttpLibWrapper httpWrapper = new HttpLibWrapper("IJMIG", this.EppHttpTimeout))
            {
                this.HttpWrapper = httpWrapper;

                System.IO.MemoryStream repBody       = null;
                EppHttpStatus          eppHttpStatus = null;
                HttpLibMethod          httpMethod    = HttpLibMethod.Invalid;

                EppHttpErrorCD eppHttpErrorCD = httpWrapper.HttpDownload(this.Uri.ToString(),
                                                                         ref eppHttpStatus,
                                                                         out repBody,
                                                                         out httpMethod
                                                                        );
                // Once this block ends, a later Cancel finds null and returns without touching a
                // wrapper that is about to be disposed.
                lock (this.syncObj_HttpWrapper)
                {
                    this.HttpWrapper = null;
                }


                //
                // キャンセル時
                // 
                if (VAResultCode.GetResult(this.ResultCode) == VAResultCode.Result.OperationCanceled)
                {
                    // The cancel check runs before the library error check, so an aborted download
                    // reports OperationCanceled rather than CommunicationError, and
                    // ResultMemoryStream stays null even if a body arrived.
                    return false;
                }

                //
                // HTTPライブラリのエラー時
                // 
                if (eppHttpErrorCD != EppHttpErrorCD.Success)
                {
                    this.ResultCode = VAResultCode.Error(VAResultCode.Module.VeinAppAddOns, VAResultCode.Result.CommunicationError);
                    return false;
                }

                //
                // 成功時
                // 
                this.ResultMemoryStream = repBody;
                this.ResultCode = VAResultCode.Success(VAResultCode.Module.VeinAppAddOns, VAResultCode.Result.NormalEnd);

                // The download counter is bumped only when a survey wrapper exists; a missing one
                // does not affect the result.
                if (AddOnMain.SurveyWrap != null)
                {
                    AddOnMain.SurveyWrap.IncrementCounterInfo(AddOnMain.SurveyWrap.ItemNameDownloadCpp);
                }

                return true;
            }
        }

        /// <summary>
        /// Called before Execute publishes the wrapper, or after Execute clears it, this does
        /// nothing and leaves ResultCode unchanged.
        /// </summary>
        public void Cancel()
        {
            lock (this.syncObj_HttpWrapper)
            {
                if (this.HttpWrapper == null)
                {
                    return;
                }
                this.HttpWrapper.HttpCancelDownload();
                // The result is set to OperationCanceled under the lock, so Execute sees it once the
                // download returns.
                this.ResultCode = VAResultCode.Error(VAResultCode.Module.VeinAppAddOns, VAResultCode.Result.OperationCanceled);
            }
        }
    }
}
