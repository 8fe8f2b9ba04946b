/*
 * Holds the add-on's static routines for settings files, the work-in-progress record, registry
 * lookups, a printer check and thumbnail sorting. The settings and the work record are XML files.
 * Their paths and directories come from AddOnMain.PremiumMaterialDataModel, and every method that
 * touches them returns null or false when that model is not set. The write methods create the
 * target directory, delete any old file and serialize into a fresh stream; CreateTemporaryWorkFile
 * also marks its file hidden. CheckTemporaryWork uses GetTemporaryWork and DeleteTemporaryWorkFile
 * to clear leftover work, and Sort picks an ascending or descending chain of the comparison
 * methods at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GlobalResources = Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main.Properties.Resources;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Helper.CipeHelper;
using Selnevel.VeinApp.Helper.DBHelper;
using Microsoft.Win32;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// 業務処理クラス
    /// </summary>
    internal static class BusinessProcess
    {
        #region Serialize / Deserialize

        /// <summary>
        /// 接続情報を取得します
        /// </summary>
        /// <returns>読み込んだ接続情報</returns>
        public static ConnectSetting GetConnectSetting()
        {
            // Without the data model there is no path to read, so null is returned. Callers get
            // the same null when the file is simply absent, and cannot tell the two cases apart.
            if (AddOnMain.PremiumMaterialDataModel == null)
            {
                return null;
            }
            string filePath = AddOnMain.PremiumMaterialDataModel.ConnectSettingFilePath;
            if (File.Exists(filePath) == false)
            {
                return null;
            }
            // Whatever XmlUtilities.Deserialize yields for the file is handed back as is; its
            // contents are not checked here.
            return XmlUtilities.Deserialize<ConnectSetting>(filePath);
        }

        /// <summary>
        /// プレミアム素材設定情報を取得します
        /// </summary>
        /// <returns></returns>
        public static PremiumMaterialSetting GetPremiumMaterialSetting()
        {
            if (AddOnMain.PremiumMaterialDataModel == null)
            {
                return null;
            }
            // Same pattern as GetConnectSetting, but reading the premium material settings path.
            string filePath = AddOnMain.PremiumMaterialDataModel.PremiumMaterialSettingFilePath;
            if (File.Exists(filePath) == false)
            {
                return null;
            }
            return XmlUtilities.Deserialize<PremiumMaterialSetting>(filePath);
        }

        /// <summary>
        /// プレミアム素材設定ファイルへ書き込みます
        /// </summary>
        /// <returns></returns>
        public static bool FlushPremiumMaterialSetting()
        {
            // Returns false rather than throwing when the model is missing, so the caller can
            // treat every failure the same way.
            if (AddOnMain.PremiumMaterialDataModel == null)
            {
                return false;
            }
            // ディレクトリの作成
            string directory = AddOnMain.PremiumMaterialDataModel.AddOnDataPath;
            // The data directory must exist before the stream below can be opened. CreateDirectory
            // signals success with 0, and any other value aborts with false.
            if (Directory.Exists(directory) == false)
            {
                if (FileUtilities.CreateDirectory(directory) != 0)
                {
                    return false;
                }
            }
            // ファイルの削除
            string filePath = AddOnMain.PremiumMaterialDataModel.PremiumMaterialSettingFilePath;
            // The old file is deleted first because FileMode.OpenOrCreate does not truncate an
            // existing file. Without the delete, a shorter serialization would leave old bytes
            // after the new XML.
            if (File.Exists(filePath))
            {
                if (FileUtilities.DeleteFile(filePath) == false)
                {
                    return false;
                }
            }
            // ファイルの書込
            using (var stream = StreamUtilities.GetFileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // A null stream is treated as a failure to open the file, and nothing is written.
                if (stream == null)
                {
                    return false;
                }
                // The object written is the one held on the data model, so changes must be made
                // there before this is called.
                return XmlUtilities.Serialize<PremiumMaterialSetting>(stream, AddOnMain.PremiumMaterialDataModel.PremiumMaterialSetting);
            }
        }

        /// <summary>
        /// 作業中データを取得します
        /// </summary>
        /// <returns>作業中データ</returns>
        public static TemporaryWork GetTemporaryWork()
        {
            if (AddOnMain.PremiumMaterialDataModel == null)
            {
                return null;
            }
            string filePath = AddOnMain.PremiumMaterialDataModel.TemporaryWorkFilePath;
            if (File.Exists(filePath) == false)
            {
                return null;
            }
            return XmlUtilities.Deserialize<TemporaryWork>(filePath);
        }

        /// <summary>
        /// 作業中データファイルを作成します
        /// </summary>
        /// <param name="temporaryWork">作業中データ</param>
        /// <returns>処理状態</returns>
        public static bool CreateTemporaryWorkFile(TemporaryWork temporaryWork)
        {
            if (AddOnMain.PremiumMaterialDataModel == null)
            {
                return false;
            }
            // ディレクトリの作成
            string directory = AddOnMain.PremiumMaterialDataModel.AddOnTemporaryPath;
            // The work record lives in the temporary directory, which is separate from the data
            // directory used for the settings file.
            if (Directory.Exists(directory) == false)
            {
                if (FileUtilities.CreateDirectory(directory) != 0)
                {
                    return false;
                }
            }
            // ファイルの削除
            string filePath = AddOnMain.PremiumMaterialDataModel.TemporaryWorkFilePath;
            if (File.Exists(filePath))
            {
                // Goes through DeleteTemporaryWorkFile rather than deleting directly. That method
                // repeats the model and existence checks.
                if (DeleteTemporaryWorkFile() == false)
                {
                    return false;
                }
            }
            // ファイルの書込
            using (var stream = StreamUtilities.GetFileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                if (stream == null)
                {
                    return false;
                }
                // The using block closes the stream before the attribute step below changes the
                // file's attributes.
                if (XmlUtilities.Serialize<TemporaryWork>(stream, temporaryWork) == false)
                {
                    return false;
                }
            }
            // 隠しファイル属性の付与
            {
                // Any failure to read or set the attributes returns false, even though the file
                // has already been written at this point.
                FileInfo fileInfo = FileUtilities.GetFileInfo(filePath);
                if (fileInfo == null)
                {
                    return false;
                }
                FileAttributes? targetAttributes = FileUtilities.GetAttributes(fileInfo);
                if (targetAttributes == null)
                {
                    return false;
                }
                // Only the Hidden bit is added. ORing keeps every attribute the file already has,
                // and the set call is skipped when the file is already hidden.
                if ((targetAttributes.Value & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    if (FileUtilities.SetAttributes(fileInfo, targetAttributes.Value | FileAttributes.Hidden) == false)
                    {
                        return false;
                    }
                }
            }
            // ここまで来れば処理成功
            return true;
        }

        /// <summary>
        /// 作業中データファイルの削除をします
        /// </summary>
        /// <returns>処理状態</returns>
        public static bool DeleteTemporaryWorkFile()
        {
            if (AddOnMain.PremiumMaterialDataModel == null)
            {
                return false;
            }
            // 作業中データファイルの削除
            string filePath = AddOnMain.PremiumMaterialDataModel.TemporaryWorkFilePath;
            // A missing file counts as success, so callers such as CheckTemporaryWork can call
            // this without checking first.
            if (File.Exists(filePath) == false)
            {
                return true;
            }
            return FileUtilities.DeleteFile(filePath);
        }
        #endregion

        /// <summary>
        /// LCPMに対応しているインストーラーがインストールされているかチェック
        /// </summary>
        /// <returns>true:存在する, false:存在しない</returns>
        public static bool CheckSupportedLcpm()
        {
            // Stays false unless some installed printer reports LCPM support.
            bool result = false;

            // ドライバーライブラリのインスタンスを取得する
            CipeManagerHelper manager = CipeManagerHelper.Instance();
            if (manager != null)
            {
                // プリンタ機種取得
                string[] printerModel = manager.EnumPrinters(true);
                // A null list from EnumPrinters means no printer is checked and the result stays
                // false.
                if (printerModel != null)
                {
                    foreach (string model in printerModel)
                    {
                        // 機種名からプリンタドライバープロパティのインスタンスを取得
                        CipePrinterHelper printerHelper = manager.GetPrinter(model);
                        if (printerHelper != null)
                        {
                            // LCPM対応OSBP取得
                            if (printerHelper.IsSupportedLcpm())
                            {
                                result = true;
                                // The first supporting printer settles the answer. The break
                                // leaves the loop but still reaches Terminate below.
                                break;
                            }
                        }
                    }
                }
            }

            // ドライバーライブラリのインスタンスを解放する
            if (manager != null)
            {
                // Terminate runs whenever an instance was obtained, whether or not a supporting
                // printer was found.
                manager.Terminate();
            }

            return result;
        }

        /// <summary>
        /// ダウンロード済みのプレミアム素材かどうかチェックする
        /// </summary>
        /// <param name="targetPath">ダウンロード先のパス</param>
        /// <returns>
        /// NULLならばダウンロード済みではない<para/>
        /// WARNING文字列がかえるならば警告を出して処理を中断<para/>
        /// ERROR文字列がかえるならばエラーを出して処理を中断
        /// </returns>
        public static string CheckDownloadContents(string targetPath)
        {
            // DBサーバーとのポーリング処理(フリーズ時間増大の主犯)を止める
            CasperHelper.StopBackgroundRegistering();
            // プレミアム素材の利用情報を取得
            PremiumPrintInfo chInfo = CasperHelper.GetPremiumContentsInfo(targetPath);
            // ポーリング処理を再会する
            CasperHelper.StartBackgroundRegistering();

            // A null info means there is nothing to check, which the caller reads as "not yet
            // downloaded" and free to proceed.
            if (chInfo == null)
            {
                // チェックすべき事項が無い場合の処理
                return null;
            }
            // 使用期限チェック
            DateTime nowDate = DateTime.Now;
            // Date drops the time of day, so only calendar days are compared.
            DateTime nowFromTime = nowDate.Date;
            // CompareTo is positive only when today is strictly later than the expiry day, so the
            // expiry day itself still counts as usable. The print check that follows rejects once
            // PrintCount reaches PrintableNum: 5 printed of 5 allowed fails, while 4 of 5 passes.
            if (nowFromTime.CompareTo(chInfo.PremiumContentsInfo.ExpiredDate.Date) > 0)
            {
                // 使用期限切れ
                return GlobalResources.UnavailablePremiumMaterial;
            }
            // 印刷可能残数チェック
            if (chInfo.PremiumContentsInfo.PrintCount >= chInfo.PremiumContentsInfo.PrintableNum)
            {
                // 印刷可能枚数超過
                return GlobalResources.UnavailablePremiumMaterial;
            }
            // 既にテンプレートが存在するかチェック
            if (Directory.Exists(targetPath))
            {
                //     テンプレートが存在する場合は
                //     「このテンプレートは既にダウンロードされています。WARNING!」と表示して処理を終了する
                return GlobalResources.AlreadyDownloaded;
            }

            // Reaching here means the material is within its date and print limits and no
            // directory exists at targetPath yet.
            return null;
        }

        /// <summary>
        /// アドオンデータのルートディレクトリの作成
        /// </summary>
        /// <returns>処理結果</returns>
        public static bool CheckAddOnDataDirectory()
        {
            if (AddOnMain.PremiumMaterialDataModel == null)
            {
                return false;
            }
            string directory = AddOnMain.PremiumMaterialDataModel.AddOnDataPath;
            // Same directory creation as in FlushPremiumMaterialSetting, without writing any file;
            // a directory that already exists counts as success.
            if (Directory.Exists(directory) == false)
            {
                if (FileUtilities.CreateDirectory(directory) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 作業中データの整合
        /// </summary>
        /// <returns>処理結果</returns>
        public static bool CheckTemporaryWork()
        {
            // A work record found on disk means work was left behind. When there is none, nothing
            // needs cleaning up and true is returned.
            var temporaryWork = GetTemporaryWork();
            // 作業中データが記録されていたら
            if (temporaryWork != null)
            {
                // 作業中データに記録されているディレクトリが存在
                string targetPath;
                // The recorded path is used when it exists. Otherwise the standard path
                // AddOnDataRootPath/AddOnName/template/ThemeId is rebuilt from the record's
                // fields.
                if (Directory.Exists(temporaryWork.WorkPath) == true)
                {
                    targetPath = temporaryWork.WorkPath;
                }
                else
                {
                    // 正規ディレクトリで上書き
                    targetPath = PathUtilities.CombinePath(AddOnMain.PremiumMaterialDataModel.AddOnDataRootPath, temporaryWork.AddOnName, "template", temporaryWork.ThemeId);
                }
                // 定形作業ディレクトリを全削除
                if (FileUtilities.DeleteDirectories(targetPath) == false)
                {
                    // The record is only removed after its directory is gone. If the directory
                    // deletion fails, the record stays and the next call retries the cleanup.
                    return false;
                }
                // 作業中データを削除
                return DeleteTemporaryWorkFile();
            }
            return true;
        }

        /// <summary>
        /// プレミアム素材テンプレート印刷用値取得(カレントユーザ)
        /// </summary>
        /// <param name="valueName">印刷方法WSDが作業領域に書き込んだレジストリのキー(PrintJobNameなど)</param>
        /// <returns>読み込んだ値　なければNull</returns>
        public static Object GetRegistryValueForCurrentUser(string valueName)
        {
            // テンプレート、コンテンツ情報をレジストリから取得
            foreach (var printKey in PremiumMaterialDefine.CurrentUserRegistryKeys)
            {
                // Keys from PremiumMaterialDefine.CurrentUserRegistryKeys are tried in list order,
                // and the first non-null value wins. Null means no key held the value.
                var workItem = RegistryUtilities.GetRegistryValue(Registry.CurrentUser, printKey, valueName);
                if (workItem != null)
                {
                    return workItem;
                }
            }
            return null;
        }

        /// <summary>
        /// プレミアム素材テンプレート印刷用値取得(ローカルマシン)
        /// </summary>
        /// <param name="valueName">印刷方法WSDが作業領域に書き込んだレジストリのキー(PrintJobNameなど)</param>
        /// <returns>読み込んだ値　なければNull</returns>
        public static Object GetRegistryValueForLocalMachine(string valueName)
        {
            // テンプレート、コンテンツ情報をレジストリから取得
            foreach (var printKey in PremiumMaterialDefine.LocalMachineRegistryKeys)
            {
                // Same search as GetRegistryValueForCurrentUser, but under HKEY_LOCAL_MACHINE with
                // its own key list.
                var workItem = RegistryUtilities.GetRegistryValue(Registry.LocalMachine, printKey, valueName);
                if (workItem != null)
                {
                    return workItem;
                }
            }
            return null;
        }
        /// <summary>
        /// ODIN BP起動ファイルパス読み込み(テキストファイル)
        /// </summary>
        /// <param name="filePath">ODIN BP起動ファイルパス</param>
        /// <returns>読み込んだ値　なければNull</returns>
        public static Uri PullOutUrlFromText(string filePath)
        {
            string str;
            // The file is read as UTF-8. A null reader means it could not be opened, and the file
            // is left in place.
            using (var reader = StreamUtilities.GetStreamReader(filePath, Encoding.GetEncoding("utf-8")))
            {
                if (reader == null)
                {
                    return null;
                }
                try
                {
                    // Only the first line is read and anything after it is ignored; ReadLine gives
                    // null for an empty file.
                    str = reader.ReadLine();
                }
                catch (OutOfMemoryException)
                {
                    System.Diagnostics.Debug.WriteLine("Failed to pull out odin system file path from text file.");
                    return null;
                }
                catch (IOException)
                {
                    System.Diagnostics.Debug.WriteLine("Failed to pull out odin system file path from text file.");
                    return null;
                }
            }
            // The file is deleted only after a successful read and only once the using block has
            // closed the reader, so no open handle blocks the delete. The delete's result is
            // ignored.
            FileUtilities.DeleteFile(filePath);

            // The line read, possibly null, is turned into the returned Uri by
            // UriUtilities.GetUri.
            return UriUtilities.GetUri(str);
        }

        /// <summary>
        /// 指定した基準でソートを行います。
        /// </summary>
        /// <param name="sortKind">ソート基準</param>
        /// <param name="sortDirection">ソート方法</param>
        /// <param name="enumerable">ソート対象リスト</param>
        /// <returns>ソートした結果のリスト</returns>
        public static IEnumerable<ThumbnailItemViewModel> Sort(SortKind sortKind, SortDirection sortDirection, IEnumerable<ThumbnailItemViewModel> enumerable)
        {
            // Any direction other than Ascending or Descending yields null, so callers must handle
            // a null result.
            switch (sortDirection)
            {
                case SortDirection.Ascending:
                    return SortAscending(sortKind, enumerable);
                case SortDirection.Descending:
                    return SortDescending(sortKind, enumerable);
                default:
                    return null;
            }
        }

        /// <summary>
        /// サムネイルリストを昇順でソートします
        /// </summary>
        /// <param name="sortKind">ソートの基準</param>
        /// <param name="enumerable">ソート対象のリスト</param>
        /// <returns></returns>
        private static IEnumerable<ThumbnailItemViewModel> SortAscending(SortKind sortKind, IEnumerable<ThumbnailItemViewModel> enumerable)
        {
            // ソート用コンテナの生成
            ExtensionList<ThumbnailItemViewModel> sortedList = new ExtensionList<ThumbnailItemViewModel>(enumerable);
            // ソート
            switch (sortKind)
            {
                // Workshop order hands ExtensionList.Sort the category, type and detail ID
                // comparisons, then the template name, in that sequence.
                case SortKind.WorkshopName:
                    sortedList.Sort(CompareToCategoryId, CompareToTypeId, CompareToDetailId, CompareToTemplateName);
                    break;
                case SortKind.ArtistName:
                    // Artist order puts the artist name ahead of the same chain used for workshop
                    // order.
                    sortedList.Sort(CompareToArtistName, CompareToCategoryId, CompareToTypeId, CompareToDetailId, CompareToTemplateName);
                    break;           
                case SortKind.DownloadTime:
                    // Download time is the only comparison here, so entries with equal times get
                    // no further ordering from this call.
                    sortedList.Sort(CompareToDownloadTime);
                    break;
                case SortKind.Template:
                    sortedList.Sort(CompareToTemplateName);
                    break;
            }

            // A sortKind not listed in the switch leaves the list as built from the input, with no
            // Sort call.
            return sortedList;
        }

        /// <summary>
        /// サムネイルリストを降順でソートします
        /// </summary>
        /// <param name="sortKind">ソートの基準</param>
        /// <param name="enumerable">ソート対象のリスト</param>
        /// <returns></returns>
        private static IEnumerable<ThumbnailItemViewModel> SortDescending(SortKind sortKind, IEnumerable<ThumbnailItemViewModel> enumerable)
         {
            // ソート用コンテナの生成
            ExtensionList<ThumbnailItemViewModel> sortedList = new ExtensionList<ThumbnailItemViewModel>(enumerable);
            // Each case mirrors SortAscending, using the Reverse comparisons, which negate the
            // ascending results.
            switch (sortKind)
            {
                case SortKind.WorkshopName:
                    sortedList.Sort(CompareToCategoryIdReverse, CompareToTypeIdReverse, CompareToDetailIdReverse, CompareToTemplateNameReverse);
                    break;
                case SortKind.ArtistName:
                    sortedList.Sort(CompareToArtistNameReverse, CompareToCategoryIdReverse, CompareToTypeIdReverse, CompareToDetailIdReverse, CompareToTemplateNameReverse);
                    break;          
                case SortKind.DownloadTime:
                    sortedList.Sort(CompareToDownloadTimeReverse);
                    break;
                case SortKind.Template:
                    sortedList.Sort(CompareToTemplateNameReverse);
                    break;
            }

            return sortedList;
        }

        /// <summary>
        /// 2つのサムネイル(アーティスト名)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToArtistName(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            // ヌル参照チェック
            if (obj1 == null || obj2 == null || System.Globalization.CultureInfo.CurrentCulture == null || System.Globalization.CultureInfo.CurrentCulture.CompareInfo == null)
            {
                // A null operand, or a missing culture or CompareInfo, reports the pair as equal
                // instead of throwing.
                return 0;
            }
            // Compares using the current culture's string rules, so the order can change with the
            // user's culture setting.
            return System.Globalization.CultureInfo.CurrentCulture.CompareInfo.Compare(obj1.ArtistName, obj2.ArtistName);
        }

        /// <summary>
        /// 2つのサムネイル(テンプレート名)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToTemplateName(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            // ヌル参照チェック
            if (obj1 == null || obj2 == null || System.Globalization.CultureInfo.CurrentCulture == null || System.Globalization.CultureInfo.CurrentCulture.CompareInfo == null)
            {
                return 0;
            }
            // Same culture-aware comparison as CompareToArtistName, applied to TemplateName.
            return System.Globalization.CultureInfo.CurrentCulture.CompareInfo.Compare(obj1.TemplateName, obj2.TemplateName);
        }

        /// <summary>
        /// 2つのサムネイル(カテゴリID)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToCategoryId(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            // ヌル参照チェック
            if (obj1 == null || obj2 == null)
            {
                return 0;
            }
            // The sign of the difference gives the order: CategoryId 3 against 7 gives -4, so 3
            // sorts first.
            return obj1.CategoryId - obj2.CategoryId;
        }

        /// <summary>
        /// 2つのサムネイル(タイプID)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToTypeId(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            // ヌル参照チェック
            if (obj1 == null || obj2 == null)
            {
                return 0;
            }
            // Same difference rule as CompareToCategoryId, applied to TypeId.
            return obj1.TypeId - obj2.TypeId;
        }

        /// <summary>
        /// 2つのサムネイル(詳細ID)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToDetailId(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            // ヌル参照チェック
            if (obj1 == null || obj2 == null)
            {
                return 0;
            }
            // Same difference rule as CompareToCategoryId, applied to DetailId.
            return obj1.DetailId - obj2.DetailId;
        }

        /// <summary>
        /// 2つのサムネイル(ダウンロード日付)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToDownloadTime(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            // ヌル参照チェック
            if (obj1 == null || obj2 == null)
            {
                return 0;
            }
            // DateTime.Compare is negative when obj1 was downloaded earlier, so ascending order
            // puts older downloads first.
            return DateTime.Compare(obj1.DownloadTime, obj2.DownloadTime);
        }

        /// <summary>
        /// 2つのサムネイル(アーティスト名)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToArtistNameReverse(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            // Negating flips the order, so -4 becomes 4. A null pair still gives 0 and stays equal
            // in both directions.
            return CompareToArtistName(obj1, obj2) * -1;
        }

        /// <summary>
        /// 2つのサムネイル(テンプレート名)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToTemplateNameReverse(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            return CompareToTemplateName(obj1, obj2) * -1;
        }

        /// <summary>
        /// 2つのサムネイル(カテゴリID)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToCategoryIdReverse(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            return CompareToCategoryId(obj1, obj2) * -1;
        }

        /// <summary>
        /// 2つのサムネイル(タイプID)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToTypeIdReverse(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            return CompareToTypeId(obj1, obj2) * -1;
        }

        /// <summary>
        /// 2つのサムネイル(詳細ID)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToDetailIdReverse(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            return CompareToDetailId(obj1, obj2) * -1;
        }

        /// <summary>
        /// 2つのサムネイル(ダウンロード日付)を比較して、比較結果を返します
        /// </summary>
        /// <param name="obj1">サムネイル1</param>
        /// <param name="obj2">サムネイル2</param>
        /// <returns>比較結果</returns>
        public static int CompareToDownloadTimeReverse(ThumbnailItemViewModel obj1, ThumbnailItemViewModel obj2)
        {
            // Puts the newest downloads first by negating CompareToDownloadTime.
            return CompareToDownloadTime(obj1, obj2) * -1;
        }
    }
}
