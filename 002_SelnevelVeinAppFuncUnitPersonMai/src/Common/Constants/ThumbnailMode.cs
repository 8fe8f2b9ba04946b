namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    ///    サムネイルモード
    /// </summary>
    public enum ThumbnailMode
    {
        /// <summary>
        /// 顔(bodyResource)表示モード
        /// </summary>
        Face,

        /// <summary>
        /// ファイル表示モード
        /// </summary>
        File
    }
}
