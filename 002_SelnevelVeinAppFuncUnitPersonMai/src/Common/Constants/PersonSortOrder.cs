namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    /// 人物ソート順
    /// </summary>
    enum PersonSortOrder
    {
        /// <summary>
        /// 昇順
        /// </summary>
        Ascending,

        /// <summary>
        /// 降順
        /// </summary>
        Descending,
    }
}
