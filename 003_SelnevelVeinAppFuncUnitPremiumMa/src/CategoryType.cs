namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// The categories of premium material: the number after "c" in a cppCategory id.
    /// </summary>
    enum CategoryType
    {
        Category_01 = 1,
        Category_02 = 2,
        Category_03 = 3,
        Category_04 = 4,
        Category_05 = 5,
        Category_06 = 6,
        Category_07 = 7,
        Category_08 = 8,
    }

    /// <summary>
    /// The values of the SEND_INFO_AGREE registry setting.
    /// </summary>
    enum SendInfoAgreeState
    {
        Disagree = 0,
        Agree = 1,
    }
}
