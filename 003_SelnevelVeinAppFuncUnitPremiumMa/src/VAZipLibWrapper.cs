/*
 * Passes zip and unzip calls to native functions in NativeMethods and turns their integer result
 * into a bool, with only VaZipOk (0) meaning success. UnzipMemory first copies the stream's bytes
 * into unmanaged memory, so the native side reads them through a pointer plus a length.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// 解凍、圧縮ライブラリ「VAZipLib」のラッパー：ライブラリを直接扱うラップクラス
    /// </summary>
    public static class VAZipLibWrapper
    {
        #region ライブラリ内のメソッドが返却する戻り値

        /// <summary>
        /// 正常終了
        /// </summary>
        private const int VaZipOk = 0;
        #endregion

        #region public メソッド
        /// <summary>
        /// ファイルをフォルダ構成を保持したZIPに圧縮します
        /// </summary>
        /// <param name="targetPath">圧縮対象のフォルダパス</param>
        /// <param name="zipPath">圧縮先のフルパス</param>
        public static bool Zip(string targetPath, string zipPath)
        {
            return NativeMethods.ZipFilesToFile(targetPath, zipPath) == VaZipOk;
        }

        /// <summary>
        /// ZIPをフォルダ構成で解凍します
        /// </summary>
        /// <param name="zipPath">解凍対象のZIPのフルパス</param>
        /// <param name="unzipFolderPath">解凍先のフォルダパス</param>
        public static bool Unzip(string zipPath, string unzipFolderPath)
        {
            return NativeMethods.UnzipFileToFiles(zipPath, unzipFolderPath) == VaZipOk;
        }

        /// <summary>
        /// ZIPをフォルダ構成で解凍します
        /// </summary>
        /// <param name="memoryStream">対象ZIPのメモリストリーム</param>
        /// <param name="unzipFolderPath">解凍先のフォルダパス</param>
        public static bool UnzipMemory(MemoryStream memoryStream, string unzipFolderPath)
        {
            if (memoryStream == null)
            {
                return false;
            }
            // ToArray copies the whole stream, whatever its current Position.
            byte[] data = memoryStream.ToArray();
            IntPtr unManagedArray = System.Runtime.InteropServices.Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, unManagedArray, data.Length);
            try
            {
                // The length is passed as a uint alongside the pointer, so the native side knows
                // how many bytes to read.
                return NativeMethods.UnzipMemoryToFiles(unManagedArray, (uint)data.Length, unzipFolderPath) == VaZipOk;
            }
            finally
            {
                // The finally block frees the unmanaged block even when the native call throws.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(unManagedArray);
            }
        }
        #endregion
    }
}
