/*
 * Holds the files and face positions currently selected in the exclusion-person view, as two lists
 * that are created on first read and then kept. Callers never get null from either property and
 * change the returned list in place, since neither property has a setter.
 */
using System.Collections.Generic;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson
{
    /// <summary>
    /// 除外人物資料模型類別
    /// </summary>
    public class ExclusionPersonDataModel : DataModelBase
    {
        /// <summary>
        /// 當前所選檔案集合
        /// </summary>
        private IList<string> currentSelectedFiles;

        /// <summary>
        /// 當前所選臉孔位置集合
        /// </summary>
        private IList<int> currentSelectedFaces;

        /// <summary>
        /// 初始化
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        protected override void OnUninitialize()
        {
            base.OnUninitialize();
        }

        /// <summary>
        /// 取得當前所選檔案集合
        /// </summary>
        public IList<string> CurrentSelectedFiles
        {
            get
            {
                // The first read creates an empty list and later reads return that same instance.
                // Anything a caller adds stays in the model until the field is replaced, which no
                // code here does.
                if (this.currentSelectedFiles == null)
                {
                    this.currentSelectedFiles = new List<string>();
                }

                return this.currentSelectedFiles;
            }
        }

        /// <summary>
        /// 取得當前所選臉孔位置集合
        /// </summary>
        public IList<int> CurrentSelectedFaces
        {
            get
            {
                // Same lazy creation as the file list: an empty list on first read, then the same
                // instance every time.
                if (this.currentSelectedFaces == null)
                {
                    this.currentSelectedFaces = new List<int>();
                }

                return this.currentSelectedFaces;
            }
        }
    }
}
