/*
 * Holds the premium material screen's state: the loaded connection and premium settings, sort and
 * selection state bound by the view, and the file locations the feature uses. OnInitialize loads
 * both settings and guarantees a non-null premium setting, and OnUninitialize flushes that setting
 * and then drops both, so the sort properties may only be read between those two calls. Connection
 * values fall back to PremiumMaterialDefine defaults whenever no connection setting is loaded.
 * Every path property is computed on first read and cached in its field, and the paths build on
 * one another, so each derived path includes the root it was combined from.
 */
using System;
using System.Collections.ObjectModel;
using Selnevel.VeinApp.Common.CommonClasses;
using System.Reflection;
using Selnevel.VeinApp.Common.Utilities;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    internal class PremiumMaterialDataModel : DataModelBase
    {
        private bool isShowWebBrowser = false;
        /// <summary>
        /// Created lazily by SelectedThumbItems and set to null on uninitialize, so the next read
        /// after that returns a fresh empty collection rather than the old selection.
        /// </summary>
        private ObservableCollection<ThumbnailItemViewModel> selectedThumbItems = null;

        /// <summary>
        /// Null in each of these path fields means not yet computed; the matching getter fills it
        /// on first read and reuses it afterwards.
        /// </summary>
        private string locationDirPath = null;
        private string addOnDataRootPath = null;
        private string addOnDataPath = null;
        private string addOnTemporaryPath = null;
        private string connectSettingFilePath = null;
        private string premiumMaterialSettingFilePath = null;
        private string temporaryWorkFilePath = null;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Reset to null on each initialize, a third state apart from true and false, until
            // something sets it.
            this.HasSupportedPrinter = null;

            // The field is written directly, so no IsShowWebBrowser change notification is raised
            // during initialize.
            isShowWebBrowser = false;

            this.ConnectSetting = BusinessProcess.GetConnectSetting();

            this.PremiumMaterialSetting = BusinessProcess.GetPremiumMaterialSetting();
            // This fallback is what lets SortKind and SortDirection dereference
            // PremiumMaterialSetting without a null check; ConnectSetting gets no such fallback,
            // and its getters below handle null instead.
            if (this.PremiumMaterialSetting == null)
            {
                this.PremiumMaterialSetting = new PremiumMaterialSetting();
            }
        }

        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            // Dropping the selection here means the next read of SelectedThumbItems starts a new,
            // empty collection.
            this.selectedThumbItems = null;

            //
            // プレミアム素材専用設定の更新
            // 
            BusinessProcess.FlushPremiumMaterialSetting();


            //
            // 各種設定の初期化
            // 
            this.PremiumMaterialSetting = null;

            this.ConnectSetting = null;
        }


        #region Public_Property

        /// <summary>
        /// プリンタがサポートされているか
        /// </summary>
        public bool? HasSupportedPrinter { get; set; }

        /// <summary>
        /// 素材日和のBrowserを表示するかどうか
        /// </summary>
        public bool IsShowWebBrowser
        {
            get
            {
                return this.isShowWebBrowser;
            }
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (this.isShowWebBrowser == value)
                {
                    return;
                }
                this.isShowWebBrowser = value;
                this.OnPropertyChanged("IsShowWebBrowser");
            }
        }


        public SortKind SortKind
        {
            get
            {
                // Sort values live in PremiumMaterialSetting rather than in fields here, so they
                // follow whatever that object holds, including values loaded on initialize.
                return this.PremiumMaterialSetting.SortKind;
            }

            set
            {
                if (this.PremiumMaterialSetting.SortKind == value)
                {
                    return;
                }

                this.PremiumMaterialSetting.SortKind = value;
                this.OnPropertyChanged("SortKind");
            }
        }

        public SortDirection SortDirection
        {
            get
            {
                return this.PremiumMaterialSetting.SortDirection;
            }

            set
            {
                if (this.PremiumMaterialSetting.SortDirection == value)
                {
                    return;
                }

                this.PremiumMaterialSetting.SortDirection = value;
                this.OnPropertyChanged("SortDirection");
            }
        }

        /// <summary>
        /// Raises both notifications without changing any value, so bound views reread the sort
        /// values after they were changed on PremiumMaterialSetting directly rather than through
        /// these setters.
        /// </summary>
        public void UpdateSortValue()
        {
            this.OnPropertyChanged("SortKind");
            this.OnPropertyChanged("SortDirection");
        }

        /// <summary>
        /// プレミアムで選択されているThumbnailViewerアイテムのリスト
        /// </summary>
        public ObservableCollection<ThumbnailItemViewModel> SelectedThumbItems
        {
            get
            {
                if (this.selectedThumbItems == null)
                {
                    this.selectedThumbItems = new ObservableCollection<ThumbnailItemViewModel>();
                }
                return this.selectedThumbItems;
            }
        }

        /// <summary>
        /// プレミアム素材専用設定
        /// </summary>
        public PremiumMaterialSetting PremiumMaterialSetting { get; private set; }

        /// <summary>
        /// 接続設定
        /// </summary>
        public ConnectSetting ConnectSetting { get; private set; }

        /// <summary>
        /// ダウンロードするプレミアム素材のURL(CPPを除く)
        /// </summary>
        public Uri Url
        {
            get
            {
                // Falls back to the built-in base URL when either no connection setting is loaded
                // or it carries no URL.
                if (this.ConnectSetting != null && this.ConnectSetting.Url != null)
                {
                    return this.ConnectSetting.Url;
                }
                return PremiumMaterialDefine.BaseUrl;
            }
        }

        /// <summary>
        /// 接続タイムアウト値
        /// </summary>
        public UInt32 ConnectTimeout
        {
            get
            {
                // A loaded setting wins even when its timeout is zero; the default applies only
                // when no connection setting is loaded, and the two timeouts below follow the same
                // rule.
                if (this.ConnectSetting != null)
                {
                    return this.ConnectSetting.ConnectTimeout;
                }
                return PremiumMaterialDefine.BaseConnectTimeout;
            }
        }

        /// <summary>
        /// 受信タイムアウト値
        /// </summary>
        public UInt32 RecieveTimeout
        {
            get
            {
                if (this.ConnectSetting != null)
                {
                    return this.ConnectSetting.RecieveTimeout;
                }
                return PremiumMaterialDefine.BaseRecieveTimeout;
            }
        }

        /// <summary>
        /// 送信タイムアウト値
        /// </summary>
        public UInt32 SendTimeout
        {
            get
            {
                if (this.ConnectSetting != null)
                {
                    return this.ConnectSetting.SendTimeout;
                }
                return PremiumMaterialDefine.BaseSendTimeout;
            }
        }

        /// <summary>
        /// LocationDirPath
        /// </summary>
        public string LocationDirPath
        {
            get
            {
                if (this.locationDirPath == null)
                {
                    // If there is no entry assembly or its file info comes back null, the field
                    // stays null and the lookup is retried on the next read.
                    Assembly assembly = Assembly.GetEntryAssembly();
                    if (assembly != null)
                    {
                        System.IO.FileInfo info = FileUtilities.GetFileInfo(assembly.Location);
                        if (info != null)
                        {
                            this.locationDirPath = info.DirectoryName;
                        }
                    }
                }
                return this.locationDirPath;
            }
        }

        /// <summary>
        /// アドオンパス
        /// </summary>
        public string AddOnDataRootPath
        {
            get
            {
                if (this.addOnDataRootPath == null)
                {
                    // Root for the data paths and the temporary path below, taken from the
                    // application's common add-on local data folder.
                    this.addOnDataRootPath = ApplicationEnvironment.GetLocalApplicationDataPath(Common.CommonClasses.ApplicationEnvironment.FolderType.VeinAppAddOnsCommon, null);
                }
                return this.addOnDataRootPath;
            }
        }

        /// <summary>
        /// 作業データパス
        /// </summary>
        public string AddOnDataPath
        {
            get
            {
                if (this.addOnDataPath == null)
                {
                    // Joins the data root with Cpp; the premium setting file below sits in this
                    // folder.
                    this.addOnDataPath = PathUtilities.CombinePath(this.AddOnDataRootPath, "Cpp");
                }
                return this.addOnDataPath;
            }
        }

        /// <summary>
        /// 一時データパス
        /// </summary>
        public string AddOnTemporaryPath
        {
            get
            {
                if (this.addOnTemporaryPath == null)
                {
                    // Temporary files get their own subtree under the same root, apart from the
                    // Cpp data folder above.
                    this.addOnTemporaryPath = PathUtilities.CombinePath(this.AddOnDataRootPath, "Temp\\AddOn\\Cpp");
                }
                return this.addOnTemporaryPath;
            }
        }

        /// <summary>
        /// 接続設定ファイル
        /// </summary>
        public string ConnectSettingFilePath
        {
            get
            {
                if (this.connectSettingFilePath == null)
                {
                    // Resolved against the entry assembly's folder rather than the local data root
                    // that the other files use.
                    this.connectSettingFilePath = PathUtilities.CombinePath(this.LocationDirPath, "AddOn\\PremiumMaterial\\ConnectSetting.xml");
                }
                return this.connectSettingFilePath;
            }
        }

        /// <summary>
        /// プレミアム素材専用設定ファイル
        /// </summary>
        public string PremiumMaterialSettingFilePath
        {
            get
            {
                if (this.premiumMaterialSettingFilePath == null)
                {
                    this.premiumMaterialSettingFilePath = PathUtilities.CombinePath(this.AddOnDataPath, "PremiumMaterialSetting.xml");
                }
                return this.premiumMaterialSettingFilePath;
            }
        }

        /// <summary>
        /// ダウンロード一時ファイル
        /// </summary>
        public string TemporaryWorkFilePath
        {
            get
            {
                if (this.temporaryWorkFilePath == null)
                {
                    // The download work file lives in the temporary folder, so it shares that
                    // folder's root with the settings data.
                    this.temporaryWorkFilePath = PathUtilities.CombinePath(this.AddOnTemporaryPath, "dl.tic");
                }
                return this.temporaryWorkFilePath;
            }
        }
        #endregion
    }
}
