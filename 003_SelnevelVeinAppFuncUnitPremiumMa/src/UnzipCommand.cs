using System.IO;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// Zip 解凍を実行します。
    /// </summary>
    internal class UnzipCommand : IExecuteCommand
    {
        /// <summary>
        /// Zip 解凍 対象ファイルを展開した Memory を取得します。
        /// </summary>
        private MemoryStream MemoryStream { get; set; }

        /// <summary>
        /// 解凍したファイルをを出力するフォルダ用パスを取得します。
        /// </summary>
        private string UnzipFolderPath { get; set; }

        /// <summary>
        /// リザルトコードを取得します。
        /// </summary>
        public uint ResultCode { get; private set; }

        /// <summary>
        /// UnzipCommandクラスを初期化する
        /// </summary>
        /// <param name="memoryStream">圧縮ファイル</param>
        /// <param name="unzipFolderPath">解凍ファイルの出力フォルダパス</param>
        public UnzipCommand(MemoryStream memoryStream, string unzipFolderPath)
        {
            MemoryStream = memoryStream;
            UnzipFolderPath = unzipFolderPath;

            // ResultCode starts as FailedInit and becomes Success only after a successful unzip. A
            // failed or never-run command therefore reports failure.
            ResultCode = VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.FailedInit);
        }

        /// <summary>
        /// Zip ファイルの解凍を実行する
        /// </summary>
        /// <returns>解凍結果</returns>
        public bool Execute()
        {
            if (!VAZipLibWrapper.UnzipMemory(MemoryStream, UnzipFolderPath))
            {
                return false;
            }

            ResultCode = VAResultCode.Success(VAResultCode.Module.COMMON);
            return true;
        }

        /// <summary>
        /// 処理を中断します。
        /// </summary>
        public void Cancel()
        {
        }
    }
}
