using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    #region ArtistName

    /// <summary>
    /// Wraps the stringList element of artistName.
    /// </summary>
    [Serializable]
    public class ArtistName
    {
        // クリエイター
        [XmlElement(ElementName = "stringList")]
        public StringList StringList { get; set; }
    }

    #endregion

    #region PaperSizeList

    [Serializable]
    public class PaperSizeList
    {
        /// <summary>
        /// Null until first read of PaperSizeCollection.
        /// </summary>
        private Collection<PaperSize> paperSizeCollection;

        // 用紙サイズコレクション
        [XmlElement(ElementName = "paperSize")]
        public Collection<PaperSize> PaperSizeCollection
        {
            get
            {
                // Because XmlElement sits on the collection, repeated paperSize elements appear
                // directly inside paperSizeList with no extra wrapping element.
                if (this.paperSizeCollection == null)
                {
                    this.paperSizeCollection = new Collection<PaperSize>();
                }
                return this.paperSizeCollection;
            }
        }
    }

    #endregion

    #region PaperTypeInfo

    /// <summary>
    /// Holds a single paperType element; a missing element leaves PaperType null.
    /// </summary>
    [Serializable]
    public class PaperTypeInfo
    {
        // 用紙タイプ
        [XmlElement(ElementName = "paperType")]
        public PaperType PaperType { get; set; }
    }

    #endregion

    #region PaperType

    /// <summary>
    /// The type value stays a string exactly as it appears in the attribute.
    /// </summary>
    [Serializable]
    public class PaperType
    {
        // タイプ
        [XmlAttribute(AttributeName = "type")]
        public string TypeValue { get; set; }
    }

    #endregion

    #region PaperSize

    /// <summary>
    /// The size stays a string exactly as it appears in the attribute.
    /// </summary>
    [Serializable]
    public class PaperSize
    {
        // サイズ
        [XmlAttribute(AttributeName = "size")]
        public string Size { get; set; }
    }

    #endregion

    #region Region

    /// <summary>
    /// One region element: its regionName attribute and the paperSizeList of sizes for that region.
    /// </summary>
    [Serializable]
    public class Region
    {
        // 地域名
        [XmlAttribute(AttributeName = "regionName")]
        public string RegionName { get; set; }

        // 用紙サイズ
        [XmlElement(ElementName = "paperSizeList")]
        public PaperSizeList PaperSizeList { get; set; }
    }

    #endregion

    #region PaperSizeInfo

    [Serializable]
    public class PaperSizeInfo
    {
        /// <summary>
        /// Null until first read of RegionCollection.
        /// </summary>
        private Collection<Region> regionCollection;

        // 用紙サイズ リージョン
        [XmlElement(ElementName = "region")]
        public Collection<Region> RegionCollection
        {
            // Repeated region elements sit directly inside paperSizeInfo and are added to this
            // collection in document order.
            get
            {
                if (this.regionCollection == null)
                {
                    this.regionCollection = new Collection<Region>();
                }
                return this.regionCollection;
            }
        }
    }

    #endregion

    #region CppInfo

    /// <summary>
    /// printQuota and usagePeriod are kept as strings, so a malformed number in them does not make
    /// deserialization fail.
    /// </summary>
    [Serializable]
    public class CppInfo
    {
        // 印刷権数
        [XmlAttribute(AttributeName = "printQuota")]
        public string PrintQuota { get; set; }

        // 使用対象期間
        [XmlAttribute(AttributeName = "usagePeriod")]
        public string UsagePeriod { get; set; }
    }

    #endregion

    #region CppCategory

    /// <summary>
    /// Both id and addOn are read as plain strings; no check is made on their values here.
    /// </summary>
    [Serializable]
    public class CppCategory
    {
        // ID
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        // アドオンの使用
        [XmlAttribute(AttributeName = "addOn")]
        public string AddOn { get; set; }
    }

    #endregion

    #region Copyright

    [Serializable]
    public class Copyright
    {
        // 著作権
        [XmlElement(ElementName = "stringList")]
        public StringList StringList { get; set; }
    }

    #endregion

    #region TemplateName

    [Serializable]
    public class TemplateName
    {
        // 型式番号文字列リスト
        [XmlElement(ElementName = "stringList")]
        public StringList StringList { get; set; }
    }

    #endregion

    #region StringList

    [Serializable]
    public class StringList
    {
        private Collection<StringItem> stringItemCollection;

        // 文字ごとのコレクション
        [XmlElement(ElementName = "string")]
        public Collection<StringItem> StringItemCollection
        {
            get
            {
                // Created on first read, so an empty stringList yields an empty collection rather
                // than null.
                if (this.stringItemCollection == null)
                {
                    this.stringItemCollection = new Collection<StringItem>();
                }
                return this.stringItemCollection;
            }
        }
    }

    #endregion

    #region StringItem

    /// <summary>
    /// default is kept as a string rather than a bool, so whatever the attribute holds is passed
    /// through unchanged.
    /// </summary>
    [Serializable]
    public class StringItem
    {
        // 言語
        [XmlAttribute(AttributeName = "lang")]
        public string Language { get; set; }

        // 基本言語
        [XmlAttribute(AttributeName = "default")]
        public string Default { get; set; }

        // 文字
        [XmlText]
        public String InnerText { get; set; }
    }

    #endregion

    #region ThemeName

    [Serializable]
    public class ThemeName
    {
        // テーマ名文字列リスト
        [XmlElement(ElementName = "stringList")]
        public StringList StringList { get; set; }
    }

    #endregion

    #region ThemeId

    /// <summary>
    /// The id is taken from the id attribute of the themeId element.
    /// </summary>
    [Serializable]
    public class ThemeId
    {
        // Id
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
    }

    #endregion

    /// <summary>
    /// Only this root carries the XML namespace; absent child elements leave their properties null,
    /// so readers must check each one before use.
    /// </summary>
    [XmlRoot("themeExInfo", Namespace = "http://selnevel.co.jp/inkjet/2012/theme/exinfo")]
    public class ThemeExInfo
    {

        // リビジョン
        [XmlElement(ElementName = "revision")]
        public String Revision { get; set; }

        // テーマID
        [XmlElement(ElementName = "themeId")]
        public ThemeId ThemeId { get; set; }

        // テーマ名
        [XmlElement(ElementName = "themeName")]
        public ThemeName ThemeName { get; set; }

        // 型式番号文字列リスト
        [XmlElement(ElementName = "templateName")]
        public TemplateName TemplateName { get; set; }

        // クリエイター
        [XmlElement(ElementName = "artistName")]
        public ArtistName ArtistName { get; set; }

        // 著作権
        [XmlElement(ElementName = "copyright")]
        public Copyright Copyright { get; set; }

        // プレミアム素材 カテゴリ
        [XmlElement(ElementName = "cppCategory")]
        public CppCategory CppCategory { get; set; }

        // プレミアム素材 情報
        [XmlElement(ElementName = "cppInfo")]
        public CppInfo CppInfo { get; set; }

        // 用紙サイズ情報
        [XmlElement(ElementName = "paperSizeInfo")]
        public PaperSizeInfo PaperSizeInfo { get; set; }

        // 用紙タイプ情報
        [XmlElement(ElementName = "paperTypeInfo")]
        public PaperTypeInfo PaperTypeInfo { get; set; }
    }
}
