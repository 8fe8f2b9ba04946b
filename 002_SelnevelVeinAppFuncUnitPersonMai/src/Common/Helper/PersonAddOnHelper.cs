/*
 * Collects static helpers for the person add-on. These cover thumbnail sizing from the shared
 * slider setting, recognition of workshop add-on names, and removal of duplicate paths and file
 * data. They also cover turning a failed request's result code into a VA exception, and checking
 * whether the main window can be seen. CalculateThumbnailAreaSize builds on
 * CalculateThumbnailSize, which reads PersonAddOnMain.Settings.PersonSetting.SliderPosition, so
 * both follow the value ZoomCommand stores there. The three GetSelectedThumbnailUniqueFileDatas
 * overloads differ only in how they reach a FileData from each item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Globalization;

using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper
{
    /// <summary>
    /// PersonAddOnのヘルパークラス
    /// </summary>
    internal static class PersonAddOnHelper
    {
        /// <summary>
        /// 表示サイズ計算
        /// </summary>
        /// <returns>表示サイズ</returns>
        public static Size CalculateThumbnailSize()
        {
            // Settings.PersonSetting must already be set, normally by
            // PersonSettings.LoadPersonSettings, or this line throws NullReferenceException.
            double value = PersonAddOnMain.Settings.PersonSetting.SliderPosition;
            // The 72-pixel base side is scaled by 2 to the power 2*value/100: a value of 0 gives
            // 72, 50 gives 144, 100 gives 288, and -50 gives 36. Width and height always match.
            Size originalThumbnailSize = new Size(72, 72);

            //拡大率の指数
            double exponent = 2 * (value / 100);

            //元のサイズに2の累乗を掛けて表示サイズを求める
            Size thumbnailSize = new Size((originalThumbnailSize.Width * Math.Pow(2, exponent)), (originalThumbnailSize.Height * Math.Pow(2, exponent)));
            return thumbnailSize;
        }

        /// <summary>
        /// サムネイル表示領域サイズ計算
        /// </summary>
        /// <returns>サムネイル表示領域サイズ</returns>
        public static Size CalculateThumbnailAreaSize()
        {
            Size thumbnailAreaSize = new Size();

            // Each side is converted separately by ThumbnailUtilities, starting from the
            // slider-based image size, so the area size follows the slider too.
            Size thumbnailSize = CalculateThumbnailSize();
            thumbnailAreaSize.Width = Selnevel.VeinApp.Common.Utilities.ThumbnailUtilities.GetThumbnailAreaSideFromThumbnailImageAreaSide(thumbnailSize.Width);
            thumbnailAreaSize.Height = Selnevel.VeinApp.Common.Utilities.ThumbnailUtilities.GetThumbnailAreaSideFromThumbnailImageAreaSide(thumbnailSize.Height);

            return thumbnailAreaSize;
        }

        /// <summary>
        /// ワークショップアドオンかどうかを判定
        /// </summary>
        /// <param name="addOnName">アドオン名</param>
        /// <returns>ワークショップアドオンかどうか</returns>
        public static bool IsWorkshopAddOn(string addOnName)
        {
            // Exact, case-sensitive comparison against the eight workshop ids. A null or unknown
            // name falls to default and gives false.
            switch (addOnName)
            {
                case PersonConstants.WorkShopAddonIdCalendarPring:
                case PersonConstants.WorkShopAddonIdDiscLabelPrint:
                case PersonConstants.WorkShopAddonIdCollagePring:
                case PersonConstants.WorkShopAddonIdCardPring:
                case PersonConstants.WorkShopAddonIdPhotoLayoutPrint:
                case PersonConstants.WorkShopAddonIdMovieLayoutPrint:
                case PersonConstants.WorkShopAddonIdStickerPrint:
                case PersonConstants.WorkShopAddonIdPaperCraftPrint:
                    return true;

                default:
                    return false;
            }

        }
        /// <summary>
        /// ファイルパスの重複を排除したリストを返却
        /// </summary>
        /// <param name="pathList">パスのリスト</param>
        /// <returns>重複を排除したパスのリスト</returns>
        public static IList<string> GetUniquePathList(List<string> pathList)
        {
            string prev = string.Empty;
            List<string> uniquePathList = new List<string>();

            // Copied before sorting so the caller's list keeps its order. A null pathList throws
            // ArgumentNullException here.
            List<string> orignalThumbnailList = new List<string>(pathList);
            // After sorting, equal paths sit next to each other, so comparing each one to the
            // previous removes duplicates. The result is in sorted order, not input order: b, a, b
            // gives a, b.
            orignalThumbnailList.Sort();

            foreach (string item in orignalThumbnailList)
            {
                // prev starts as string.Empty, so empty-string entries, which sort to the front,
                // are never added.
                if (item != prev)
                {
                    uniquePathList.Add(item);
                    prev = item;
                }
            }

            return uniquePathList;
        }

        #region 例外処理
        /// <summary>
        /// リクエスト時の例外処理用のエラータイプ
        /// </summary>
        internal enum RequestProcessErrorType
        {
            /// <summary>
            /// リザルトコードのエラー
            /// </summary>
            ResultCode,

            /// <summary>
            /// OutParamがnullのエラー
            /// </summary>
            OutParam
        }

        /// <summary>
        /// リクエスト先の対象名称
        /// </summary>
        internal enum TargetNames
        {
            /// <summary>
            /// BaseUnit
            /// </summary>
            BaseUnit,
            /// <summary>
            /// OcrLink
            /// </summary>
            OcrLink,
            /// <summary>
            /// ImageFix
            /// </summary>
            ImageFix,
            /// <summary>
            /// MovieCapture
            /// </summary>
            MovieCapture,
            /// <summary>
            /// PdfEdit
            /// </summary>
            PdfEdit,
            /// <summary>
            /// FolderViewUnit
            /// </summary>
            FolderViewUnit,
            /// <summary>
            /// TreeViewUnit
            /// </summary>
            TreeViewUnit
        }

        /// <summary>
        /// 各種リクエスト時の戻り値エラー発生時に例外を投げます。
        /// </summary>
        /// <param name="errorType">RequestProcessErrorType</param>
        /// <param name="targetName">リクエスト先の対象名称</param>
        /// <param name="actionName">アクション名称</param>
        /// <param name="resultCode">リザルトコード</param>
        internal static void ThrowRequestProcessException(RequestProcessErrorType errorType, string targetName, string actionName, uint resultCode)
        {
            try
            {
                #region 共通リクエストエラー
                // The message is formatted with the current culture and names the error type,
                // target, action and decoded result. For example: RequestProcess Error [ Type :
                // ResultCode, TargetName : ImageFix, ActionName : ExecuteImageFix, Result : ... ].
                string requestError = string.Format(CultureInfo.CurrentCulture
                    , "RequestProcess Error [ Type : {0}, TargetName : {1}, ActionName : {2}, Result : {3} ]"
                    , errorType.ToString()
                    , targetName
                    , actionName
                    , VAResultCode.GetResult(resultCode).ToString());
                #endregion

                #region 例外処理判定
                // The decoded result picks the exception type: OutOfMemory, DiskFull and
                // ApplicationFileError each get their own VA exception, and every other result
                // becomes VAUnknownException. All of them carry the message above.
                if (VAResultCode.Result.OutOfMemory == VAResultCode.GetResult(resultCode))
                {
                    // メモリ不足
                    throw new VAOutOfMemoryException(requestError);
                }
                else if (VAResultCode.Result.DiskFull == VAResultCode.GetResult(resultCode))
                {
                    // ディスク容量不足
                    throw new VADiskFullException(requestError);
                }
                else if (VAResultCode.Result.ApplicationFileError == VAResultCode.GetResult(resultCode))
                {
                    // アプリケーションファイル入出力例外
                    throw new VAApplicationFileException(requestError);
                }
                else
                {
                    // 想定外の例外
                    throw new VAUnknownException(requestError);
                } 
                #endregion
            }
            catch (VAException)
            {
                // An exception caught here as VAException is rethrown only when
                // VAResultCode.IsShutdown is true for the code. Otherwise it is dropped, the
                // method returns normally, and code after the call keeps running.
                if (VAResultCode.IsShutdown(resultCode))
                {
                    throw;
                }
            }
        }
        #endregion

        /// <summary>
        /// 人物名付与対象の顔IDリストから重複の無いファイル情報取得
        /// </summary>
        /// <param name="orignalThumbnailList">人物名付与対象の顔IDリスト</param>
        /// <returns>ファイル情報リスト</returns>
        internal static IList<FileData> GetSelectedThumbnailUniqueFileDatas(List<FaceDataViewModel> orignalThumbnailList)
        {
            List<FileData> uniqueFileDatas = null;
            // FileDataCompare decides which FileData count as equal. Distinct keeps the first of
            // each in input order, so three faces from two files give two FileData. A null list
            // throws ArgumentNullException.
            var uniqueFileDataCollection = orignalThumbnailList.Select((item) => { return item.FileData; }).Distinct(new FileDataCompare());
            uniqueFileDatas = uniqueFileDataCollection.ToList<FileData>();
            return uniqueFileDatas;
        }

        /// <summary>
        /// ファイル情報リストから重複の無いファイル情報取得
        /// </summary>
        /// <param name="orignalThumbnailList">ファイル情報リスト</param>
        /// <returns>ファイル情報リスト</returns>
        internal static IList<FileData> GetSelectedThumbnailUniqueFileDatas(List<FileData> orignalThumbnailList)
        {
            List<FileData> uniqueFileDatas = null;
            // Same as the overload above, but the items are already FileData, so the Select passes
            // each one through unchanged.
            var uniqueFileDataCollection = orignalThumbnailList.Select((item) => { return item; }).Distinct(new FileDataCompare());
            uniqueFileDatas = uniqueFileDataCollection.ToList<FileData>();
            return uniqueFileDatas;
        }

        /// <summary>
        /// 人物除外ビューのサムネイルリストから重複の無いファイル情報取得
        /// </summary>
        /// <param name="orignalThumbnailList">人物除外ビューのサムネイルリスト</param>
        /// <returns>ファイル情報リスト</returns>
        internal static IList<FileData> GetSelectedThumbnailUniqueFileDatas(List<ExclusionPersonViewThumbnailItemViewModel> orignalThumbnailList)
        {
            List<FileData> uniqueFileDatas = null;
            // Same duplicate removal, taking the FileData from each exclusion view thumbnail.
            var uniqueFileDataCollection = orignalThumbnailList.Select((item) => { return item.FileData; }).Distinct(new FileDataCompare());
            uniqueFileDatas = uniqueFileDataCollection.ToList<FileData>();
            return uniqueFileDatas;
        }

        /// <summary>
        /// メインウィンドウが最小化状態かどうか
        /// </summary>
        /// <returns>true:可視状態。false:最小化状態</returns>
        internal static bool IsMainWindowVisible()
        {
            //MainWindow表示状態取得
            Window window = ExternalAccessHelper.ReuqestGetCurrentMainWindow();
            if (null == window)
            {
                //MainWindowがNullの場合アプリ終了を意味するためfalse
                return false;
            }

            // A hidden or minimized window is not visible.
            if (false == window.IsVisible || WindowState.Minimized == window.WindowState)
            {
                return false;
            }
            // Only a window that is visible and not minimized gets here, so a normal or maximized
            // window gives true.
            return true;
        }
    }
}
