/*
 * Holds the person view's user settings and reads and writes them as XML in the add-on's local
 * application data folder, under the file name PersonConstants.SettingFileName. LoadPersonSettings
 * first loads the built-in defaults through PersonResources, then tries the user file. It builds
 * PersonSetting from the defaults only when no user file was read. Properties marked XmlIgnore are
 * never saved, so they are copied from the defaults on every load. Values live in the nested
 * PersonSetting instance, which ZoomCommand and PersonAddOnHelper read through
 * PersonAddOnMain.Settings.PersonSetting. SavePersonSettings writes a given instance back and
 * reports failure as false instead of throwing.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;

using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using System.Collections.ObjectModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Configurations
{
    /// <summary>
    /// Person設定情報クラス
    /// </summary>
    public class PersonSettings
    {
        #region フィールド

        /// <summary>
        /// 人物では使わないが、既存仕様と共通のため残す。
        /// ギャラリー追加でフォルダ、人物において
        /// それぞれ手前に表示するテキストを指定する。
        /// それぞれのGroup名とGroupに属する順番を指定
        /// Directoryは設定値ファイルのノード数分作成する為
        /// 可変長対応のコレクションオブジェクトを使用。
        /// </summary>
        private Collection<int> groupSortOrder = new Collection<int>();

        #endregion

        #region プロパティ

        #region スライダーによるサムネイルの表示倍率調整に関する属性
        /// <summary>
        /// スライダーの位置を保持するプロパティ
        /// </summary>
        public double SliderPosition { get; set; }
        /// <summary>
        /// スライダーの最小値を保持するプロパティ
        /// </summary>
        [XmlIgnore]
        public int MinSliderPosition { get ; set ; }
        /// <summary>
        /// スライダーの最大値を保持するプロパティ
        /// </summary>
        [XmlIgnore]
        public int MaxSliderPosition { get; set; }
        /// <summary>
        /// スライダーの比率を保持するプロパティ
        /// </summary>
        [XmlIgnore]
        public double SliderReduction { get; set; }
        /// <summary>
        /// スライダーの増分値を保持するプロパティ
        /// </summary>
        [XmlIgnore]
        public double SliderIncrement { get; set; }
        #endregion

        #region テキストボックスに関する属性
        /// <summary>
        /// 人物名の文字数の上限値を保持するプロパティ
        /// </summary>
        [XmlIgnore]
        public int MaxPersonNumberOfCharacters { get; set; }
        #endregion

        #region サムネイル表示に関する属性
        /// <summary>
        /// 登録済みビュー状態の時のサムネイル表示モードを保持するプロパティ
        /// </summary>
        public ThumbnailMode RegisteredThumbnailMode { get; set; }
        /// <summary>
        /// 未登録ビュー状態の時のサムネイル表示モードを保持するプロパティ
        /// </summary>
        public ThumbnailMode UnregisteredThumbnailMode { get; set; }
        /// <summary>
        /// 除外人物ビュー状態の時のサムネイル表示モードを保持するプロパティ
        /// </summary>
        public ThumbnailMode ExclusionPersonThumbnailMode { get; set; }
        #endregion

        #region 表示順に関する属性
        /// <summary>
        /// 表示順制御の属性。
        /// </summary>
        public SortType SortType { get; set; }
        /// <summary>
        /// 表示順制御の属性。
        /// </summary>
        public SortOrder SortOrder { get; set; }
        #endregion

        #region グループ名表示順に関する属性
        /// <summary>
        /// 人物では使わないが、既存仕様と共通のため残す。
        /// ギャラリー追加でフォルダ、人物において
        /// それぞれ手前に表示するテキストを指定する。
        /// それぞれのGroup名とGroupに属する順番を指定
        /// Directoryは設定値ファイルのノード数分作成する為
        /// 可変長対応のコレクションオブジェクトを使用。
        /// </summary>
        [XmlIgnore]
        public Collection<int> GroupSortOrder
        {
            // Get-only and XmlIgnore, so the collection is never loaded from or written to the
            // file. It starts empty, and the same instance is returned every time, so callers
            // change it in place.
            get { return this.groupSortOrder; }
        }
        #endregion
        /// <summary>
        /// Person設定の情報を持ったクラス
        /// </summary>
        public PersonSettings PersonSetting { get; set; }
        #endregion

        #region 内部メソッド

        /// <summary>
        /// Person設定情報をロードします
        /// </summary>
        internal void LoadPersonSettings()
        {
            // 設定値リソースから設定値を取得しプロパティに格納
            PersonResources resources = new PersonResources();
            // Must run before the fallback below, which reads resources.PersonResource for its
            // values.
            resources.LoadPersonSettings();

            // サーバ側デシリアライズ処理
            this.DeserializeMethod();

            //設定値ファイルを読み込めなかった場合は固定値リソースの値を使用する。

            if (null == this.PersonSetting)
            {
                // Reached when the user file is missing, could not be read, or deserialized to
                // null. The result of DeserializeMethod itself is not checked. A PersonSetting
                // left over from an earlier load is kept instead. Only the six serialized values
                // are taken from the defaults here.
                this.PersonSetting = new PersonSettings();
                this.PersonSetting.SliderPosition = resources.PersonResource.SliderPosition;
                this.PersonSetting.SortType = resources.PersonResource.SortType;
                this.PersonSetting.SortOrder = resources.PersonResource.SortOrder;
                this.PersonSetting.RegisteredThumbnailMode = resources.PersonResource.RegisteredThumbnailMode;
                this.PersonSetting.UnregisteredThumbnailMode = resources.PersonResource.UnregisteredThumbnailMode;
                this.PersonSetting.ExclusionPersonThumbnailMode = resources.PersonResource.ExclusionPersonThumbnailMode;
            }
            // Copied from the defaults after the branch on every load, because these properties
            // are XmlIgnore and so never come from the user file. For example, a SliderIncrement
            // element in the file is ignored and the resource value is used.
            this.PersonSetting.SliderReduction = resources.PersonResource.SliderReduction;
            this.PersonSetting.SliderIncrement = resources.PersonResource.SliderIncrement;
            this.PersonSetting.MaxPersonNumberOfCharacters = resources.PersonResource.MaxPersonNumberOfCharacters;
            this.PersonSetting.MinSliderPosition = resources.PersonResource.MinSliderPosition;
            this.PersonSetting.MaxSliderPosition = resources.PersonResource.MaxSliderPosition;
        }

        /// <summary>
        /// サーバ側のPerson設定値ファイルのデシリアライズ処理
        /// </summary>
        /// <returns>サーバ側デシリアライズ結果</returns>
        private Boolean DeserializeMethod()
        {
            // Starts true, so a missing settings file counts as success; only an exception while
            // reading turns it false.
            Boolean resultDeserialize = true;

            // アプリケーションディレクトリ以下のパスを作成
            string[] subPath = { PersonConstants.AddOnName };
            // The path is the AddOn local application data folder, with a subfolder named
            // PersonConstants.AddOnName, joined to PersonConstants.SettingFileName.
            // SavePersonSettings builds the same path.
            string personSettingFile = System.IO.Path.Combine(ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.AddOn, subPath), PersonConstants.SettingFileName);
            // 設定ファイルチェック
            if (true == System.IO.File.Exists(personSettingFile))
            {
                try
                {
                    // XMLシリアライザオブジェクト作成
                    XmlSerializer personSerializer = XmlUtilities.GetPrecompiledXmlSerializer<PersonSettings>();

                    PersonSettings personSettings = XmlUtilities.Deserialize<PersonSettings>(personSerializer, personSettingFile);
                    // A null result leaves PersonSetting as it was, which LoadPersonSettings then
                    // treats like a missing file if it is still null.
                    if (null != personSettings)
                    {
                        this.PersonSetting = personSettings;
                    }
                }
                catch (Exception)
                {
                    // The exception is swallowed. PersonSetting keeps its previous value, and
                    // LoadPersonSettings falls back to the defaults if that value is null.
                    resultDeserialize = false;
                }
            }
            return resultDeserialize;
        }

        /// <summary>
        /// Person設定情報を保存します
        /// </summary>
        /// <param name="settings">Person設定情報</param>
        /// <returns>正常に保存完了:true，保存失敗 false </returns>
        internal static bool SavePersonSettings(PersonSettings settings)
        {
            // Stays true when settings is null: nothing is written and the call still reports
            // success.
            bool ret = true;

            try
            {        // シリアライズ
                // アプリケーションディレクトリ以下のパスを作成
                string[] subPath = { PersonConstants.AddOnName };
                string personSettingFile = System.IO.Path.Combine(ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.AddOn, subPath), PersonConstants.SettingFileName);

                if (null != settings)
                {

                    // The folder is created first so that File.Create below does not fail on a
                    // missing directory.
                    if (!System.IO.Directory.Exists(ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.AddOn, subPath)))
                    {
                        System.IO.Directory.CreateDirectory(ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.AddOn, subPath));

                    }

                    // 設定ファイルチェック
                    if (System.IO.File.Exists(personSettingFile))
                    {
                        // The old file is removed before a new one is created. A failure between
                        // the two steps leaves no settings file, and the next load then falls back
                        // to the defaults.
                        System.IO.File.Delete(personSettingFile);
                    }
                    // XMLシリアライザオブジェクト作成
                    XmlSerializer personSerializer = XmlUtilities.GetPrecompiledXmlSerializer<PersonSettings>();
                    // The using block closes the stream even when Serialize throws. XmlIgnore
                    // properties, including GroupSortOrder, are left out of the written XML.
                    using (System.IO.FileStream stream = System.IO.File.Create(personSettingFile))
                    {
                        personSerializer.Serialize(stream, settings);
                    }
                }
            }
            catch (ArgumentException)
            {
                // Every catch, including the final one for any other Exception, gives false, so no
                // exception leaves this method and the caller learns only success or failure.
                ret = false;
            }
            catch (NotSupportedException)
            {
                ret = false;
            }
            catch (System.IO.PathTooLongException)
            {
                ret = false;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                ret = false;
            }
            catch (UnauthorizedAccessException)
            {
                ret = false;
            }
            catch (System.InvalidOperationException)
            {
                ret = false;
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }
        #endregion
    }
}
