namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    /// レートレベル定義値。
    /// </summary>
    enum RateLevel
    {
        /// <summary>
        /// NULLレート値
        /// </summary>
        RateNull = -1,

        /// <summary>
        /// レート0値
        /// </summary>
        Rate0,

        /// <summary>
        /// レート1値
        /// </summary>
        Rate1,

        /// <summary>
        /// レート2値
        /// </summary>
        Rate2,

        /// <summary>
        /// レート3値
        /// </summary>
        Rate3,

        /// <summary>
        /// レート4値
        /// </summary>
        Rate4,

        /// <summary>
        /// レート5値
        /// </summary>
        Rate5,
    }
}
