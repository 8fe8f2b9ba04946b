/*
 * A record of one work item, holding a work path, an add-on name and a theme id, that can
 * round-trip through XmlSerializer. Each value lives in a plain property marked XmlIgnore and is
 * mirrored by an Xml-prefixed property mapped to a snake_case element, so the XML element names
 * are kept apart from the names code uses.
 */
using System;
using System.Xml.Serialization;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    [Serializable]
    public class TemporaryWork
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one leaves all three values
        /// null.
        /// </summary>
        public TemporaryWork()
            : this(null, null, null)
        { }

        public TemporaryWork(string workPath, string addOnName, string themeId)
        {
            this.WorkPath      = workPath;
            this.AddOnName     = addOnName;
            this.ThemeId   = themeId;
        }

        // XML処理用
        [XmlElement(ElementName = "work_path")]
        public String XmlWorkPath
        {
            get
            {
                return this.WorkPath;
            }
            set
            {
                this.WorkPath = value;
            }
        }

        // 実際の処理に使うのはこちら
        [XmlIgnore]
        public String WorkPath { get; set; }


        /// <summary>
        /// Reads and writes AddOnName so the element addon_name maps onto the same value.
        /// </summary>
        [XmlElement(ElementName = "addon_name")]
        public String XmlAddOnName
        {
            get
            {
                return this.AddOnName;
            }
            set
            {
                this.AddOnName = value;
            }
        }

        [XmlIgnore]
        public String AddOnName { get; set; }


        /// <summary>
        /// Reads and writes ThemeId so the element theme_id maps onto the same value.
        /// </summary>
        [XmlElement(ElementName = "theme_id")]
        public String XmlThemeId
        {
            get
            {
                return this.ThemeId;
            }
            set
            {
                this.ThemeId = value;
            }
        }

        [XmlIgnore]
        public String ThemeId { get; set; }
    }
}
