/*
 * Four sort kinds, fixed at the values 0 to 3 in the order they are declared.
 */
namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    // ソート種別
    enum SortKind
    {
        WorkshopName = 0,
        ArtistName = 1,
        DownloadTime = 2,
        Template = 3,
    }
}
