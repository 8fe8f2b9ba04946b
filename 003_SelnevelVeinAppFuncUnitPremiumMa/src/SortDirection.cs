/*
 * Sort directions, with ascending stored as 0 and descending as 1.
 */
namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    // ソート方向
    enum SortDirection
    {
        Ascending = 0,
        Descending = 1,
    }
}
