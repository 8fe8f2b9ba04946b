/*
 * Holds the built-in default values for the person settings, read from an XML string embedded in
 * the assembly's resources. LoadPersonSettings deserializes that string into a new PersonResources
 * and keeps it in the PersonResource property. The defaults are therefore read from the nested
 * instance, not from the loading object's own properties. PersonSettings.LoadPersonSettings uses
 * those values when no user settings file was loaded, and also for the values that are never saved
 * to the file. Any failure leaves PersonResource as it was.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;

using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Configurations
{
    /// <summary>
    /// Person設定情報リソースクラス
    /// </summary>
    public class PersonResources
    {
        #region プロパティ

        #region スライダーによるサムネイルの表示倍率調整に関する属性
        /// <summary>
        /// スライダーの位置を保持するプロパティ
        /// </summary>
        public double SliderPosition{ get ; set ; }
        /// <summary>
        /// スライダーの最小値を保持するプロパティ
        /// </summary>
        public int MinSliderPosition{ get ; set ; }
        /// <summary>
        /// スライダーの最大値を保持するプロパティ
        /// </summary>
        public int MaxSliderPosition{ get ; set ; }
        /// <summary>
        /// スライダーの比率を保持するプロパティ
        /// </summary>
        public double SliderReduction { get; set; }
        /// <summary>
        /// スライダーの増分値を保持するプロパティ
        /// </summary>
        public double SliderIncrement { get; set; }
        #endregion

        #region テキストボックスに関する属性
        /// <summary>
        /// 人物名の文字数の上限値を保持するプロパティ
        /// </summary>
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
        public SortOrder SortOrder{ get; set; }
        #endregion
        
        /// <summary>
        /// Filled by LoadPersonSettings. On a new instance it stays null when the resource string
        /// is empty or deserializing fails.
        /// </summary>
        public PersonResources PersonResource { get; set; }

        #endregion

        #region 内部メソッド
        internal void LoadPersonSettings()
        {
            // Person設定情報リソースを取得
            string contents = PersonRes.Resources.PersonResources;

            // Every exception is swallowed by the catch below, including one thrown while getting
            // the serializer. Callers can tell a failed load from a successful one only by looking
            // at PersonResource.
            try
            {
                // Null or empty resource text skips deserializing entirely.
                if (false == string.IsNullOrEmpty(contents))
                {
                    // デシリアライザーを事前コンパイル済み実行ファイルから取得
                    XmlSerializer xmlSerializer = XmlUtilities.GetPrecompiledXmlSerializer<PersonResources>();

                    using (TextReader reader = new StringReader(contents))
                    {
                        // デシリアライズしてプロパティに格納
                        PersonResources personResource = xmlSerializer.Deserialize(reader) as PersonResources;
                        // If deserializing gives no PersonResources object, this check keeps the
                        // previous value of PersonResource.
                        if (null != personResource)
                        {
                            this.PersonResource = personResource;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // 例外が発生した場合は初期値を設定する為無処理
            }
        }
        #endregion
    }
}
