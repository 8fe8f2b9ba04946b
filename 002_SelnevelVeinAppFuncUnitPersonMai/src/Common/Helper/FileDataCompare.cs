using System.Collections.Generic;

using Selnevel.VeinApp.FuncUnit.Person.Main.Data;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper
{
    /// <summary>
    /// FileDataのIEqualityComparer実装クラス。
    /// </summary>
    class FileDataCompare : IEqualityComparer<FileData>
    {
        #region 公開メソッド

        /// <summary>
        /// ダブリの判定を行います。
        /// </summary>
        /// <param name="x">判定対象x。</param>
        /// <param name="y">判定対象y。</param>
        /// <returns>判定した結果を returnします。</returns>
        public bool Equals(FileData x, FileData y)
        {
            // Null never equals anything, not even another null, so null entries are never merged
            // as duplicates of each other.
            if (x == null || y == null)
            {
                return false;
            }
            //フルパスを比較してダブリを判定
            return x.FullPath == y.FullPath;
        }

        /// <summary>
        ///ハッシュ値取得します。
        /// </summary>
        /// <param name="obj">判定対象。</param>
        /// <returns>obj のハッシュ コードを returnします。</returns>
        public int GetHashCode(FileData obj)
        {
            if (obj == null)
            {
                return 0;
            }
            // The hash uses FileId while equality uses FullPath, so entries are grouped correctly
            // only when equal paths always carry equal FileIds.
            return obj.FileId.GetHashCode();
        }

        #endregion
    }
}
