namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    ///    画像補正モード
    /// </summary>
    public enum ImageFixMode
    {
        /// <summary>
        ///    画像補正
        /// </summary>
        ImageFix,

        /// <summary>
        ///    効果
        /// </summary>
        Effect
    }
}
