/*
 * Supplies the helpers behind the premium print material feature. InternalProvider reads registry
 * values and the OS version into cached statics for URL queries, and turns a deserialized
 * ThemeExInfo into display strings. InternalFactory builds a DownloadInfoWk from a downloaded info
 * XML, and builds thumbnail view models from contents already on disk. DownloadSequenceHelper
 * writes the info XML, downloads and unzips the main archive into the folders DownloadInfoWk
 * computed, and then registers the result through CasperHelper; Cancel stops it through a shared
 * static flag. PremiumMaterialSetting persists its options as XML through string proxy properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Helper.Printing;
using System.Xml.Serialization;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{

    #region InternalProvider

    /// <summary>
    /// Stateless apart from lazily filled caches: the registry-backed strings are read on first use
    /// and reused for the life of the process. A later change to the registry is not seen once a
    /// value is cached.
    /// </summary>
    internal static class InternalProvider
    {
        #region メンバ

        /// <summary>
        /// Cached query values. Null means not resolved yet, so a getter whose lookup found nothing
        /// tries the lookup again on its next call.
        /// </summary>
        static string lngString;
        static string resString;
        static string araString;
        static string osvString;
        /// <summary>
        /// Three states: null until IsAgreeSendInfo first runs, then fixed at true or false for the
        /// rest of the process.
        /// </summary>
        static bool? isAgreeSendInfo;

        #endregion メンバ


        #region プロパティ

        /// <summary>
        /// Maps the raw registry "Language" value through LcidLanguageDictionary. Only a value
        /// found as a key is cached, so a missing or unknown value gives an empty string and is
        /// looked up again on each call.
        /// </summary>
        static string LngString
        {
            get
            {
                if (lngString == null)
                {
                    var tmpLngString = BusinessProcess.GetRegistryValueForCurrentUser("Language") as string;

                    if ((tmpLngString != null) && PremiumMaterialDefine.LcidLanguageDictionary.ContainsKey(tmpLngString))
                    {
                        lngString = PremiumMaterialDefine.LcidLanguageDictionary[tmpLngString];
                    }
                }

                if (lngString != null)
                {
                    return lngString;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Caches whatever the registry returns, cast to string. A missing value, or one that is
        /// not a string, stays null, so it is read again next time and returns an empty string.
        /// </summary>
        static string ResString
        {
            get
            {
                if (resString == null)
                {
                    resString = BusinessProcess.GetRegistryValueForCurrentUser("RESIDENCE") as string;
                }

                if (resString != null)
                {
                    return resString;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Works the same way as ResString, but for the "AREA" registry value.
        /// </summary>
        static string AraString
        {
            get
            {
                if (araString == null)
                {
                    araString = BusinessProcess.GetRegistryValueForCurrentUser("AREA") as string;
                }

                if (araString != null)
                {
                    return araString;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Formats the major and minor OS version with the invariant culture, so a version of 10.0
        /// gives "W10.0" whatever the user's locale is.
        /// </summary>
        static string OsvString
        {
            get
            {
                if ((osvString == null) && (Environment.OSVersion != null) && (Environment.OSVersion.Version != null))
                {
                    osvString = string.Format(CultureInfo.InvariantCulture,
                        "W{0}.{1}",
                        Environment.OSVersion.Version.Major,
                        Environment.OSVersion.Version.Minor);
                }

                if (osvString != null)
                {
                    return osvString;
                }

                return string.Empty;
            }
        }


        /// <summary>
        /// True only when the local machine value is a boxed Int32 that equals
        /// SendInfoAgreeState.Agree. A missing value, another type or any other number caches
        /// false.
        /// </summary>
        public static bool IsAgreeSendInfo
        {
            get
            {
                if (isAgreeSendInfo == null)
                {
                    var value = BusinessProcess.GetRegistryValueForLocalMachine("SEND_INFO_AGREE");

                    if ((value != null) && (value is Int32) && ((int)value == (int)SendInfoAgreeState.Agree))
                    {
                        isAgreeSendInfo = true;
                    }
                    else
                    {
                        isAgreeSendInfo = false;
                    }
                }

                // Both branches above assign a value, so the cast below cannot meet null.
                Debug.Assert(isAgreeSendInfo != null);
                return (bool)isAgreeSendInfo;
            }
        }

        #endregion プロパティ


        #region メソッド

        // 使用環境に応じてURLにパラメータを付加する
        public static Uri GetUrlWithQuery(Uri baseUrl)
        {
            // A null base URL gives null rather than an exception, so callers can pass through an
            // unset address.
            if (baseUrl == null)
            {
                return null;
            }

            // A URL that already has a query string is returned unchanged, so no second query is
            // appended and no existing parameters are merged with the new ones.
            if (!String.IsNullOrEmpty(baseUrl.Query))
            {
                return baseUrl;
            }

            // Unresolved values take part as empty strings, so a missing language still yields the
            // "LNG=&" part. FNC is always the fixed literal shown here.
            return new Uri(string.Format(CultureInfo.InvariantCulture,
                "{0}?LNG={1}&RES={2}&ARA={3}&FNC=MIG_CPP&OSV={4}",
                baseUrl,
                LngString,
                ResString,
                AraString,
                OsvString));
        }

        //プレミアムマテリアルのカテゴリ情報を分解してint配列にして渡す
        public static int[] GetCategoryIdList(string categoryData)
        {
            // Expects text such as "c1t2d3": the letters c, t and d, in that order, each followed
            // by a number. Anything shorter than six characters, or text with a letter missing or
            // out of order, returns null.
            if ((categoryData == null) || (categoryData.Length < 6))
            {
                return null;
            }
            // Each index is the first occurrence of the letter in any case. For example, "C10T2D7"
            // gives idxC 0, idxT 3 and idxD 5.
            var idxC = categoryData.IndexOf("c", StringComparison.OrdinalIgnoreCase);
            var idxT = categoryData.IndexOf("t", StringComparison.OrdinalIgnoreCase);
            var idxD = categoryData.IndexOf("d", StringComparison.OrdinalIgnoreCase);

            if ((idxC < 0) || (idxT < 0) || (idxD < 0))
            {
                return null;
            }
            // Because the three letters differ, their indexes are distinct, so after this check
            // each Substring below has a length of zero or more.
            if ((idxC > idxT) || (idxC > idxD) || (idxT > idxD))
            {
                return null;
            }

            // For "c1t2d3" this yields {1, 2, 3}, in the order category, type, detail. Each part
            // goes to ConvertUtilities.ToInt32 with 0 as its second argument, and the d part runs
            // to the end of the text.
            return new int[]
            {
                ConvertUtilities.ToInt32(categoryData.Substring(idxC + 1, idxT - idxC - 1), 0),
                ConvertUtilities.ToInt32(categoryData.Substring(idxT + 1, idxD - idxT - 1), 0),
                ConvertUtilities.ToInt32(categoryData.Substring(idxD + 1), 0)
            };
        }

        /// <summary>
        /// Maps the eight CategoryType values to their localized names. Any other id returns null;
        /// CreateThumbnailItemViewModels stores that null as the item's FileName.
        /// </summary>
        public static string GetCategoryName(int CategoryId)
        {
            switch (CategoryId)
            {
                case (int)CategoryType.Category_01:
                    return Properties.Resources.Category_1;
                case (int)CategoryType.Category_02:
                    return Properties.Resources.Category_2;
                case (int)CategoryType.Category_03:
                    return Properties.Resources.Category_3;
                case (int)CategoryType.Category_04:
                    return Properties.Resources.Category_4;
                case (int)CategoryType.Category_05:
                    return Properties.Resources.Category_5;
                case (int)CategoryType.Category_06:
                    return Properties.Resources.Category_6;
                case (int)CategoryType.Category_07:
                    return Properties.Resources.Category_7;
                case (int)CategoryType.Category_08:
                    return Properties.Resources.Category_8;
                default:
                    Debug.Assert(false);
                    return null;
            }
        }

        /// <summary>
        /// Returns null when any level of the ArtistName chain is missing. Otherwise it returns the
        /// localized choice made by GetInnerTextByLocale, which can itself be null.
        /// </summary>
        public static string GetArtistName(ThemeExInfo themeExInfo)
        {
            if ((themeExInfo == null) || (themeExInfo.ArtistName == null) || (themeExInfo.ArtistName.StringList == null))
            {
                return null;
            }

            return GetInnerTextByLocale(themeExInfo.ArtistName.StringList.StringItemCollection);
        }

        /// <summary>
        /// Follows the same null chain and locale choice as GetArtistName, but for the template
        /// name.
        /// </summary>
        public static string GetTemplateName(ThemeExInfo themeExInfo)
        {
            if ((themeExInfo == null) || (themeExInfo.TemplateName == null) || (themeExInfo.TemplateName.StringList == null))
            {
                return null;
            }

            return GetInnerTextByLocale(themeExInfo.TemplateName.StringList.StringItemCollection);
        }

        // プレミアム向け印刷素材の情報項目を集めた情報リスト（カテゴリ情報を除く）を取得する。
        public static IList<Tuple<string, object>> GetContentsInfoData(ThemeExInfo themeExInfo)
        {
            if (themeExInfo == null)
            {
                return null;
            }

            IList<Tuple<string, object>> contentsInfoList = new List<Tuple<string, object>>();

            var tmpTemplateName = GetTemplateName(themeExInfo);
            if (tmpTemplateName != null)
            {
                contentsInfoList.Add(new Tuple<string, object>(Properties.Resources.Info_Template, tmpTemplateName));
            }

            var artistName = GetArtistName(themeExInfo);
            if (artistName != null)
            {
                contentsInfoList.Add(new Tuple<string, object>(Properties.Resources.Info_ArtistName, artistName));
            }

            var copyright = GetCopyright(themeExInfo);
            if (copyright != null)
            {
                contentsInfoList.Add(new Tuple<string, object>(Properties.Resources.Info_Copyright, copyright));
            }

            // An empty PrintQuota is treated as absent by GetPrintQuota, so no row with blank text
            // appears.
            string printQuota = GetPrintQuota(themeExInfo);
            if (printQuota != null)
            {
                contentsInfoList.Add(new Tuple<string, object>(Properties.Resources.Info_PrintQuota, printQuota));
            }

            string usagePeriod = GetUsagePeriod(themeExInfo);
            DateTime tmpDateTime;
            if (usagePeriod != null)
            {
                // The text is read in the current culture and shown again as a short date in the
                // user's format. Text that cannot be read is shown as it is.
                if (DateTime.TryParse(usagePeriod, out tmpDateTime))
                {
                    usagePeriod = tmpDateTime.ToShortDateString();
                }
                contentsInfoList.Add(new Tuple<string, object>(Properties.Resources.Info_UsagePeriod, usagePeriod));
            }

            // Null when the region has no sizes or any size is not recognized; in those cases the
            // paper size row is dropped entirely.
            var pageSize = GetPaperSizeInfo(themeExInfo);
            if (pageSize != null)
            {
                contentsInfoList.Add(new Tuple<string, object>(Properties.Resources.Info_PaperSize, pageSize));
            }

            // GetPaperType returns an empty string rather than null when no type value is set; an
            // empty type reads "None". The row is added in both cases.
            var paperType = GetPaperType(themeExInfo);
            if (paperType != null)
            {
                contentsInfoList.Add(new Tuple<string, object>(Properties.Resources.Info_SuggestedPaper, paperType));
            }

            return contentsInfoList;
        }

        /// <summary>
        /// Returns the text of the first item whose Language equals the resource ThemeLanguage. If
        /// no item matches, it returns the text of the first item that has a non-null Default. It
        /// returns null when there is neither.
        /// </summary>
        static string GetInnerTextByLocale(System.Collections.ObjectModel.Collection<StringItem> stringItemCollection)
        {
            if (stringItemCollection == null)
            {
                return null;
            }

            string defaultString = null;

            var viewLanguage = Properties.Resources.ThemeLanguage;
            foreach (var item in stringItemCollection)
            {
                if (item == null)
                {
                    continue;
                }

                // A language match ends the scan at once, so it wins over a default item even when
                // the default item comes earlier.
                if (item.Language == viewLanguage)
                {
                    return item.InnerText;
                }
                else if ((defaultString == null) && item.Default != null)
                {
                    // Only the first default item is kept, because later ones are skipped once
                    // defaultString is set.
                    defaultString = item.InnerText;
                }
            }

            return defaultString;
        }

        static string GetCopyright(ThemeExInfo themeExInfo)
        {
            if ((themeExInfo == null) || (themeExInfo.Copyright == null) || (themeExInfo.Copyright.StringList == null))
            {
                return null;
            }

            return GetInnerTextByLocale(themeExInfo.Copyright.StringList.StringItemCollection);
        }

        /// <summary>
        /// The raw quota text is shown as stored; no number conversion is done here, unlike
        /// DownloadInfoWk, which parses it.
        /// </summary>
        static string GetPrintQuota(ThemeExInfo themeExInfo)
        {
            if ((themeExInfo == null) || (themeExInfo.CppInfo == null) || (String.IsNullOrEmpty(themeExInfo.CppInfo.PrintQuota)))
            {
                return null;
            }

            return themeExInfo.CppInfo.PrintQuota;
        }

        /// <summary>
        /// Returns the raw text. GetContentsInfoData reformats it as a date only if it parses.
        /// </summary>
        static string GetUsagePeriod(ThemeExInfo themeExInfo)
        {
            if ((themeExInfo == null) || (themeExInfo.CppInfo == null) || (String.IsNullOrEmpty(themeExInfo.CppInfo.UsagePeriod)))
            {
                return null;
            }

            return themeExInfo.CppInfo.UsagePeriod;
        }

        /// <summary>
        /// Joins the display names of the paper sizes listed for the user's region into one string,
        /// using the resource Delimiter. The region is taken from the application's configured
        /// AreaId.
        /// </summary>
        static string GetPaperSizeInfo(ThemeExInfo themeExInfo)
        {
            if ((themeExInfo == null) || (themeExInfo.PaperSizeInfo == null) || (themeExInfo.PaperSizeInfo.RegionCollection == null))
            {
                return null;
            }

            string tmpAreaId = null;
            // Any missing level in the settings chain leaves tmpAreaId null, which selects the
            // "Other" region below.
            if ((ExternalAccessHelper.ApplicationCurrentDataModel != null)
                && (ExternalAccessHelper.ApplicationCurrentDataModel.ApplicationSettingDataModel != null)
                && (ExternalAccessHelper.ApplicationCurrentDataModel.ApplicationSettingDataModel.CurrentConfigurationSettings != null)
                && (ExternalAccessHelper.ApplicationCurrentDataModel.ApplicationSettingDataModel.CurrentConfigurationSettings.GeneralSetting != null))
            {
                tmpAreaId = ExternalAccessHelper.ApplicationCurrentDataModel.ApplicationSettingDataModel.CurrentConfigurationSettings.GeneralSetting.AreaId;
            }

            string regionKey;
            // The comparison ignores case, so an AreaId of "jp" or "Jp" also selects "JP". Every
            // other value, including empty, selects "Other".
            if ((tmpAreaId != null) && (tmpAreaId.ToLower(CultureInfo.InvariantCulture) == "JP".ToLower(CultureInfo.InvariantCulture)))
            {
                regionKey = "JP";
            }
            else
            {
                regionKey = "Other";
            }

            System.Collections.ObjectModel.Collection<PaperSize> paperSizeCollection = null;
            // Takes the first region with a matching name and a non-null PaperSizeList. A matching
            // region without a list is skipped, and the scan continues to later entries with the
            // same name.
            foreach (var item in themeExInfo.PaperSizeInfo.RegionCollection)
            {
                if ((item != null) && (item.RegionName == regionKey))
                {
                    if (item.PaperSizeList != null)
                    {
                        paperSizeCollection = item.PaperSizeList.PaperSizeCollection;
                        break;
                    }
                }
            }

            if ((paperSizeCollection != null) && (paperSizeCollection.Count > 0))
            {
                var sb = new StringBuilder();

                for (int i = 0; i < paperSizeCollection.Count; i++)
                {
                    var paperSize = paperSizeCollection[i];
                    // A single bad entry discards the whole result instead of returning a partial
                    // list of names.
                    if (paperSize == null)
                    {
                        Debug.Assert(false);
                        return null;
                    }

                    // Looks up the size value in VAPaperSizeResources. An unknown size also makes
                    // the whole result null.
                    var paperSizeTag = VAPaperSizeResources.GetPaperSize(paperSize.Size);
                    if (paperSizeTag == null)
                    {
                        Debug.Assert(false);
                        return null;
                    }

                    sb.Append(paperSizeTag.DisplayName);
                    // Stops before appending after the last name, so the delimiter appears only
                    // between names. For example, sizes X and Y give X, then Delimiter, then Y.
                    if (paperSizeCollection.Count <= (i + 1))
                    {
                        break;
                    }
                    sb.Append(Properties.Resources.Delimiter);
                }

                return sb.ToString();
            }

            return null;
        }

        static string GetPaperType(ThemeExInfo themeExInfo)
        {
            // A missing PaperTypeInfo or PaperType returns null, which is the only case in which
            // the paper type row is left out.
            if ((themeExInfo == null) || (themeExInfo.PaperTypeInfo == null) || (themeExInfo.PaperTypeInfo.PaperType == null))
            {
                return null;
            }

            // A null TypeValue returns an empty string; an empty one maps to None. The four known
            // names map to their resources.
            if (themeExInfo.PaperTypeInfo.PaperType.TypeValue != null)
            {
                switch (themeExInfo.PaperTypeInfo.PaperType.TypeValue)
                {
                    case "Glossy":
                        return Properties.Resources.PaperType_Glossy;
                    case "Matte":
                        return Properties.Resources.PaperType_Matte;
                    case "Plain":
                        return Properties.Resources.PaperType_Plain;
                    case "Tshirt":
                        return Properties.Resources.PaperType_Tshirt;
                    case "":
                        return Properties.Resources.None;
                    default:
                        // An unrecognized type name also returns an empty string, so the row is
                        // shown with blank text.
                        Debug.Assert(false);
                        return string.Empty;
                }
            }

            return string.Empty;
        }

        #endregion メソッド
    }

    #endregion InternalProvider


    #region InternalFactory

    /// <summary>
    /// Builds the objects that the download and list views work on: a DownloadInfoWk from a remote
    /// info XML, and view models for contents already registered.
    /// </summary>
    internal static class InternalFactory
    {
        /// <summary>
        /// The parameter must hold exactly two comma-separated parts, the main contents URL and
        /// then the info XML URL. Any other count skips the download and returns null.
        /// </summary>
        public static DownloadInfoWk CreateDownloadInfoWk(string parameter)
        {
            DownloadInfoWk downloadInfoWk = null;

            HttpDownloadCommand infoXmlDownloadCommand = null;

            var parameterUrl = parameter.Split(',');

            if ((parameterUrl != null) && (parameterUrl.Length == 2))
            {
                var mainUrl = UriUtilities.GetUri(parameterUrl[0]);
                var infoXmlUrl = UriUtilities.GetUri(parameterUrl[1]);
                // Uses the same three timeouts from the premium material data model as the main
                // archive download in DownloadSequenceHelper.
                infoXmlDownloadCommand = new HttpDownloadCommand(infoXmlUrl,
                    AddOnMain.PremiumMaterialDataModel.ConnectTimeout,
                    AddOnMain.PremiumMaterialDataModel.RecieveTimeout,
                    AddOnMain.PremiumMaterialDataModel.SendTimeout);
                // Runs synchronously here, outside any CommandProcesser, so
                // DownloadSequenceHelper.Cancel cannot stop this request.
                infoXmlDownloadCommand.Execute();

                // On a failed download no DownloadInfoWk is built, and the caller gets null.
                if (VAResultCode.IsSuccess(infoXmlDownloadCommand.ResultCode))
                {
                    downloadInfoWk = DownloadInfoWk.CreateInstance(infoXmlDownloadCommand.ResultMemoryStream, infoXmlUrl, mainUrl);
                }
            }

            // The downloaded stream is disposed after CreateInstance has read it, and also on
            // failure, so this method owns the stream in every path.
            if ((infoXmlDownloadCommand != null) && (infoXmlDownloadCommand.ResultMemoryStream != null))
            {
                infoXmlDownloadCommand.ResultMemoryStream.Dispose();
            }

            return downloadInfoWk;
        }

        /// <summary>
        /// Builds one view model for each registered premium contents folder that has a readable
        /// template\ThemeExInfo.xml. It returns null when CasperHelper reports no paths, and an
        /// empty list when none qualify.
        /// </summary>
        public static List<ThumbnailItemViewModel> CreateThumbnailItemViewModels(XmlSerializer xmlSerializer)
        {
            // Paired with StartBackgroundRegistering at the end. Both the listing and the per-path
            // queries run while background registering is stopped.
            CasperHelper.StopBackgroundRegistering();

            List<ThumbnailItemViewModel> thumbnailItemViewModels = null;

            var contentsFullPaths = CasperHelper.GetPremiumObjectPaths();

            if (contentsFullPaths != null)
            {
                thumbnailItemViewModels = new List<ThumbnailItemViewModel>();

                foreach (string contentsFullPath in contentsFullPaths)
                {
                    var contentsInfo = CasperHelper.GetPremiumContentsInfo(contentsFullPath);
                    if ((contentsInfo != null) && (contentsInfo.ParentFileObject != null))
                    {
                        // This is the same template\ThemeExInfo.xml location that
                        // DownloadSequenceHelper.ExecuteSequence writes before unzipping.
                        var contentsFullPathTemplateInfoXml = PathUtilities.CombinePath(contentsFullPath, "template", "ThemeExInfo.xml");

                        if (File.Exists(contentsFullPathTemplateInfoXml))
                        {
                            // The caller supplies the serializer, so one instance can be reused
                            // for every folder in the loop.
                            var themeExInfo = XmlUtilities.Deserialize<ThemeExInfo>(xmlSerializer, contentsFullPathTemplateInfoXml);

                            if (themeExInfo != null)
                            {
                                var thumbnailItemViewModel = new ThumbnailItemViewModel(themeExInfo);
                                // The download time comes from the registered object's creation
                                // time, not from the file system.
                                thumbnailItemViewModel.DownloadTime = contentsInfo.ParentFileObject.CreateDateTime;
                                thumbnailItemViewModel.FolderPath = contentsFullPath;
                                thumbnailItemViewModel.FullPath = PathUtilities.CombinePath(contentsFullPath, "template", "thumbnail.jpg");

                                //プレミアムマテリアルに登録されているが、Themeの分類情報が不正な場合はThumbnail一覧からは外す。
                                if (themeExInfo.CppCategory != null)
                                {
                                    // An item whose category id cannot be parsed is skipped. An
                                    // item with no CppCategory is still added, with its category,
                                    // type, detail and file name left unset.
                                    var categoryId = InternalProvider.GetCategoryIdList(themeExInfo.CppCategory.Id);
                                    if (categoryId != null)
                                    {
                                        thumbnailItemViewModel.CategoryId = categoryId[0];
                                        thumbnailItemViewModel.TypeId = categoryId[1];
                                        thumbnailItemViewModel.DetailId = categoryId[2];
                                        // FileName holds the localized category name, not a file
                                        // name; an unknown category id makes it null.
                                        thumbnailItemViewModel.FileName = InternalProvider.GetCategoryName(categoryId[0]);
                                    }
                                    else
                                    {
                                        Debug.Assert(false);
                                        continue;
                                    }
                                }
                                thumbnailItemViewModel.ArtistName = InternalProvider.GetArtistName(themeExInfo);
                                thumbnailItemViewModel.TemplateName = InternalProvider.GetTemplateName(themeExInfo);
                                thumbnailItemViewModels.Add(thumbnailItemViewModel);
                            }
                        }
                    }
                }
            }

            // Reached on every path that returns normally, including when no paths were found.
            CasperHelper.StartBackgroundRegistering();

            return thumbnailItemViewModels;
        }
    }

    #endregion InternalFactory


    #region DownloadSequenceHelper

    // コンテンツ探索及びDL開始をCasperからダウンロード状況を取得しながらハンドリングする内部関数
    internal static class DownloadSequenceHelper
    {
        /// <summary>
        /// Guards CommandProcesser so that Cancel and the end of DownloadUnzipContents never use it
        /// at the same time.
        /// </summary>
        private static readonly Object syncObj_Cancel = new object();

        /// <summary>
        /// Holds the processor of the download in progress, or null between downloads. Cancel uses
        /// it to reach the running command.
        /// </summary>
        private static CommandProcesser CommandProcesser { get; set; }

        /// <summary>
        /// Once Cancel sets this flag it stays true until ResetCancel is called, so every later
        /// sequence returns at once as cancelled.
        /// </summary>
        public static bool IsCanceled { get; private set; }

        /// <summary>
        /// Downloads the archive at url and unzips it into unzipPath. It returns a VAResultCode
        /// value: success, OperationCanceled, Failure when no data arrived, or the failing
        /// command's own code.
        /// </summary>
        private static uint DownloadUnzipContents(Uri url, string unzipPath)
        {
            using (CommandProcesser commandProcesser = new CommandProcesser())
            {
                var tmpResultCode = VAResultCode.Success(VAResultCode.Module.COMMON, VAResultCode.Result.Success);

                // Published so that a Cancel call during the download or unzip can reach this
                // processor.
                CommandProcesser = commandProcesser;

                // A cancel that arrives before this point skips the network request entirely.
                if (IsCanceled)
                {
                    tmpResultCode = VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.OperationCanceled);
                }
                else
                {
                    // ダウンロード
                    HttpDownloadCommand httpDownloadCommand = new HttpDownloadCommand(url,
                        AddOnMain.PremiumMaterialDataModel.ConnectTimeout,
                        AddOnMain.PremiumMaterialDataModel.RecieveTimeout,
                        AddOnMain.PremiumMaterialDataModel.SendTimeout);
                    commandProcesser.Execute(httpDownloadCommand);

                    if (httpDownloadCommand.ResultMemoryStream == null)
                    {
                        // A cancelled download has no stream either; it is reported as cancelled.
                        tmpResultCode = (VAResultCode.GetResult(httpDownloadCommand.ResultCode) == VAResultCode.Result.OperationCanceled) || IsCanceled
                            ? VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.OperationCanceled)
                            : VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.Failure);
                    }
                    else
                    {
                        // The using statement disposes the downloaded stream once unzipping is
                        // done or skipped.
                        using (MemoryStream unzipStream = httpDownloadCommand.ResultMemoryStream)
                        {
                            // Cancellation is checked before success, so a cancelled run is
                            // reported as cancelled even if the command's own code is a success.
                            if ((VAResultCode.GetResult(httpDownloadCommand.ResultCode) == VAResultCode.Result.OperationCanceled)
                                || IsCanceled)
                            {
                                tmpResultCode = VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.OperationCanceled);
                            }
                            else if (!VAResultCode.IsSuccess(httpDownloadCommand.ResultCode))
                            {
                                tmpResultCode = httpDownloadCommand.ResultCode;
                            }
                            else
                            {
                                // 解凍
                                UnzipCommand unzipCommand = new UnzipCommand(unzipStream, unzipPath);
                                // Extracts the archive from memory straight into the target
                                // folder; no archive file is written to disk.
                                commandProcesser.Execute(unzipCommand);

                                if ((VAResultCode.GetResult(unzipCommand.ResultCode) == VAResultCode.Result.OperationCanceled)
                                    || IsCanceled)
                                {
                                    tmpResultCode = VAResultCode.Error(VAResultCode.Module.COMMON, VAResultCode.Result.OperationCanceled);
                                }
                                else if (!VAResultCode.IsSuccess(unzipCommand.ResultCode))
                                {
                                    tmpResultCode = unzipCommand.ResultCode;
                                }
                            }
                        }
                    }
                }

                // Cleared under the lock before the using statement disposes the processor, so a
                // later Cancel finds null and never reaches a disposed processor.
                lock (syncObj_Cancel)
                {
                    CommandProcesser = null;
                }
                return tmpResultCode;
            }
        }

        /// <summary>
        /// Returns null when cancelled, false on any failure, and true on success. It needs a
        /// DownloadInfoWk that CreateInstance has filled in.
        /// </summary>
        public static bool? ExecuteSequence(DownloadInfoWk downloadInfoWk)
        {
            if (IsCanceled)
            {
                return null;
            }

            // A non-zero value from CreateDirectory counts as failure. Creating the template
            // folder also creates the save folder above it.
            var tmpInt = FileUtilities.CreateDirectory(downloadInfoWk.TargetTemplateFolderPath);
            if (tmpInt != 0)
            {
                return false;
            }

            // The info XML bytes from CreateInstance are saved into the template folder first, so
            // the folder holds the theme's description before the archive arrives.
            var contentsFullPath = PathUtilities.CombinePath(downloadInfoWk.TargetTemplateFolderPath, "ThemeExInfo.xml");

            if (!FileUtilities.WriteAllBytes(contentsFullPath, downloadInfoWk.InfoXmlBuffer))
            {
                return false;
            }

            // Unzips into TargetSaveFolderPath, the parent of the template folder written above.
            uint tmpResult = DownloadUnzipContents(downloadInfoWk.MainContentsUrl,
                downloadInfoWk.TargetSaveFolderPath);

            // Cancellation is checked before success or failure, so a cancelled unzip returns
            // null, not false.
            if (VAResultCode.GetResult(tmpResult) == VAResultCode.Result.OperationCanceled)
            {
                return null;
            }

            if (!VAResultCode.IsSuccess(tmpResult))
            {
                return false;
            }

            // Registration runs while background registering is stopped;
            // StartBackgroundRegistering is called again whether or not registration succeeds.
            CasperHelper.StopBackgroundRegistering();

            var premiumPrintInfo = CasperHelper.GetPremiumContentsInfo(downloadInfoWk.TargetSaveFolderPath);
            var isSuccess = true;

            // A folder that CasperHelper already knows is not registered a second time, and the
            // call counts as a success.
            if (premiumPrintInfo == null)
            {
                isSuccess = CasperHelper.RegisterPremiumObject(
                downloadInfoWk.TargetSaveFolderPath,
                downloadInfoWk.PrintQuota,
                downloadInfoWk.UsageDuring,
                downloadInfoWk.UsagePeriod,
                DateTime.Now);
            }
            CasperHelper.StartBackgroundRegistering();
            if (!isSuccess)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The flag is set before taking the lock. Even with no processor running yet, the checks
        /// in DownloadUnzipContents and ExecuteSequence still see the cancel.
        /// </summary>
        public static void Cancel()
        {
            IsCanceled = true;

            // Calls Cancel on the processor in use, if any. A download that has already finished
            // is not affected.
            lock (syncObj_Cancel)
            {
                if (CommandProcesser != null)
                {
                    CommandProcesser.Cancel();
                }
            }
        }

        /// <summary>
        /// Must be called before a new sequence after a cancel, or ExecuteSequence returns null at
        /// once.
        /// </summary>
        public static void ResetCancel()
        {
            IsCanceled = false;
        }
    }

    #endregion DownloadSequenceHelper


    /// <summary>
    /// Holds the paths, URL and usage limits for one theme download. Only CreateInstance can build
    /// it, and it either fills every path or returns null.
    /// </summary>
    internal class DownloadInfoWk
    {
        /// <summary>
        /// Private, so every instance comes from CreateInstance with its required fields already
        /// checked.
        /// </summary>
        DownloadInfoWk()
        {
        }

        /// <summary>
        /// A copy of the downloaded info XML, written to disk unchanged by ExecuteSequence.
        /// </summary>
        public byte[] InfoXmlBuffer
        {
            get;
            private set;
        }

        /// <summary>
        /// TargetSaveFolderPath with a "template" folder appended. It receives ThemeExInfo.xml.
        /// </summary>
        public string TargetTemplateFolderPath
        {
            get;
            private set;
        }

        // ダウンロードデータの保存先フォルダ
        public string TargetSaveFolderPath
        {
            get;
            private set;
        }

        public Uri MainContentsUrl
        {
            get;
            private set;
        }

        public string TargetAddOnName
        {
            get;
            private set;
        }

        /// <summary>
        /// The theme id with ".mig" appended, used as the last folder of TargetSaveFolderPath.
        /// </summary>
        public string TargetThemeIdDirName
        {
            get;
            private set;
        }

        /// <summary>
        /// int.MaxValue is the fallback passed when the quota text is converted.
        /// </summary>
        public int PrintQuota
        {
            get;
            private set;
        }

        public DateTime UsagePeriod
        {
            get;
            private set;
        }

        /// <summary>
        /// Always DateTime.MaxValue when built by CreateInstance.
        /// </summary>
        public DateTime UsageDuring
        {
            get;
            private set;
        }


        public object UserObject { get; set; }

        /// <summary>
        /// True when the save root comes from ConnectSetting.DownloadFolderPath, false when it
        /// comes from the add-on data root.
        /// </summary>
        public bool IsReadInternalXml { get; set; }


        /// <summary>
        /// Returns null if the data model or either URL is missing, if the XML does not
        /// deserialize, if the add-on name, theme id or CppInfo is missing or invalid, or if the
        /// chosen root folder does not exist.
        /// </summary>
        public static DownloadInfoWk CreateInstance(Stream infoXmlStream, Uri infoXmlUrl, Uri mainUrl)
        {
            if ((AddOnMain.PremiumMaterialDataModel == null)
                || (infoXmlUrl == null)
                || (mainUrl == null))
            {
                return null;
            }

            var themeExInfo = XmlUtilities.Deserialize<ThemeExInfo>(infoXmlStream);
            if (themeExInfo == null)
            {
                return null;
            }

            var downloadInfoWk = new DownloadInfoWk();
            // The buffer is taken after deserialization has read the same stream.
            downloadInfoWk.InfoXmlBuffer = StreamUtilities.ToArray(infoXmlStream);

            downloadInfoWk.MainContentsUrl = mainUrl;

            // Checked after the buffer copy; a missing add-on name discards the partly filled
            // instance.
            if ((themeExInfo.CppCategory == null) || string.IsNullOrEmpty(themeExInfo.CppCategory.AddOn))
            {
                return null;
            }
            downloadInfoWk.TargetAddOnName = themeExInfo.CppCategory.AddOn;

            string tmpPath;

            // アドオン機能の保存先フォルダは、設定ファイルのパスが空ならばデフォルト、空でなければ設定ファイルのパスとする
            if ((AddOnMain.PremiumMaterialDataModel.ConnectSetting != null) && (!String.IsNullOrEmpty(AddOnMain.PremiumMaterialDataModel.ConnectSetting.DownloadFolderPath)))
            {
                // A configured folder that does not exist is created here, and the existence check
                // below then decides whether it can be used.
                tmpPath = AddOnMain.PremiumMaterialDataModel.ConnectSetting.DownloadFolderPath;
                if (!System.IO.Directory.Exists(tmpPath))
                {
                    FileUtilities.CreateDirectory(tmpPath);
                }

                downloadInfoWk.IsReadInternalXml = true;
            }
            else
            {
                // The add-on name becomes one path segment, so a name with separators, "." or ".."
                // is rejected. The configured folder branch above does not use the name in its
                // path.
                if (!IsSingleFolderName(downloadInfoWk.TargetAddOnName))
                {
                    return null;
                }

                // Under the add-on data root this gives AddOnDataRootPath, then the add-on name,
                // then template. The folder must already exist, because this branch does not
                // create it.
                tmpPath = PathUtilities.CombinePath(AddOnMain.PremiumMaterialDataModel.AddOnDataRootPath,
                    downloadInfoWk.TargetAddOnName,
                    "template");

                downloadInfoWk.IsReadInternalXml = false;
            }

            if (!System.IO.Directory.Exists(tmpPath))
            {
                return null;
            }

            // The theme id passes the same single-segment check, so the save folder stays directly
            // under tmpPath.
            if ((themeExInfo.ThemeId == null) || !IsSingleFolderName(themeExInfo.ThemeId.Id))
            {
                return null;
            }
            downloadInfoWk.TargetThemeIdDirName = themeExInfo.ThemeId.Id + ".mig";

            // For theme id "abc" this gives tmpPath\abc.mig, and the template folder below becomes
            // tmpPath\abc.mig\template.
            downloadInfoWk.TargetSaveFolderPath = PathUtilities.CombinePath(tmpPath, downloadInfoWk.TargetThemeIdDirName);

            if (string.IsNullOrEmpty(downloadInfoWk.TargetSaveFolderPath))
            {
                return null;
            }

            downloadInfoWk.TargetTemplateFolderPath = PathUtilities.CombinePath(downloadInfoWk.TargetSaveFolderPath, "template");

            if (string.IsNullOrEmpty(downloadInfoWk.TargetTemplateFolderPath))
            {
                return null;
            }

            // CPP情報
            if (themeExInfo.CppInfo == null)
            {
                return null;
            }
            // The quota text is converted to an int; ConvertUtilities.ToInt32 receives
            // int.MaxValue as its fallback argument.
            downloadInfoWk.PrintQuota = ConvertUtilities.ToInt32(themeExInfo.CppInfo.PrintQuota, int.MaxValue);
            // The format passed is yyyy/%M/%d, whose single M and d specifiers let .NET read a
            // one- or two-digit month and day. DateTime.MaxValue is passed as the fallback.
            downloadInfoWk.UsagePeriod = ConvertUtilities.ToDateTime(themeExInfo.CppInfo.UsagePeriod, "yyyy/%M/%d", DateTime.MaxValue);
            downloadInfoWk.UsageDuring = DateTime.MaxValue;
            return downloadInfoWk;
        }

        /// <summary>
        /// True only for a non-empty name without invalid file name characters, which include the
        /// path separators, that is neither "." nor "..". Such a name stays one level below the
        /// folder it is combined with.
        /// </summary>
        private static bool IsSingleFolderName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && (name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
                && (name != ".")
                && (name != "..");
        }
    }

    // プレミアム向け印刷素材の設定データ
    [Serializable]
    public class PremiumMaterialSetting
    {
        // 既定値
        public PremiumMaterialSetting()
        {
            // These defaults stay in place for any element that is missing from the loaded XML.
            IsNotShowDialogNextTime = false;

            this.SortKind = SortKind.WorkshopName;

            this.SortDirection = SortDirection.Ascending;
            this.SliderValue = 0;
        }

        #region 大ダイアログ

        /// <summary>
        /// The XML holds the flag as text, and the typed property below is excluded from
        /// serialization.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "notshow_dialog")]
        public string XmlIsNotShowDialogNextTime
        {
            get
            {
                // The invariant culture writes "True" or "False" regardless of the user's locale.
                return IsNotShowDialogNextTime.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                // Unreadable or missing text is passed to ConvertUtilities.ToBoolean with false as
                // its fallback.
                IsNotShowDialogNextTime = ConvertUtilities.ToBoolean(value, false);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        internal bool IsNotShowDialogNextTime { get; set; }

        #endregion 大ダイアログ


        #region 新着通知ダイアログ

        [System.Xml.Serialization.XmlElement(ElementName = "notshow_cppbriefing_on_browserview")]
        public string XmlIsNotShowCppBriefingOnBrowserViewNextTime
        {
            get
            {
                return IsNotShowCppBriefingOnBrowserViewNextTime.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                IsNotShowCppBriefingOnBrowserViewNextTime = ConvertUtilities.ToBoolean(value, false);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        internal bool IsNotShowCppBriefingOnBrowserViewNextTime { get; set; }


        [System.Xml.Serialization.XmlElement(ElementName = "notshow_cppbriefing_on_managerview")]
        public string XmlIsNotShowCppBriefingOnManagerViewNextTime
        {
            get
            {
                return IsNotShowCppBriefingOnManagerViewNextTime.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                IsNotShowCppBriefingOnManagerViewNextTime = ConvertUtilities.ToBoolean(value, false);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        internal bool IsNotShowCppBriefingOnManagerViewNextTime { get; set; }

        #endregion 新着通知ダイアログ


        #region 一覧設定

        /// <summary>
        /// The enum is stored as its integer text, so renaming enum members keeps old files
        /// readable, but renumbering them does not.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "sortkind")]
        public string XmlSortKind
        {
            get
            {
                return ((int)this.SortKind).ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                // Unreadable text is passed to ConvertUtilities.ToEnum with WorkshopName as the
                // fallback, the same value the constructor sets.
                this.SortKind = ConvertUtilities.ToEnum(value, Main.SortKind.WorkshopName);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        internal SortKind SortKind { get; set; }


        [System.Xml.Serialization.XmlElement(ElementName = "sortdirection")]
        public string XmlSortDirection
        {
            get
            {
                return ((int)this.SortDirection).ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                // Converted the same way as SortKind, with Ascending as the fallback, the same
                // value the constructor sets.
                this.SortDirection = ConvertUtilities.ToEnum(value, Main.SortDirection.Ascending);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        internal SortDirection SortDirection { get; set; }


        [System.Xml.Serialization.XmlElement(ElementName = "slidervalue")]
        public string XmlSliderValue
        {
            get
            {
                // Written with the invariant culture, so a decimal point stays "." under any
                // locale.
                return SliderValue.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                SliderValue = ConvertUtilities.ToDouble(value, 0);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        internal double SliderValue { get; set; }

        #endregion 一覧設定
    }

}
//EOF
