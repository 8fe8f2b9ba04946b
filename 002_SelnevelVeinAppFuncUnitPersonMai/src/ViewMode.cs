namespace Selnevel.VeinApp.FuncUnit.Person.Main
{
    /// <summary>
    ///    表示モード
    /// </summary>
    public enum ViewMode
    {
        /// <summary>
        ///    サムネイル表示
        /// </summary>
        ThumbnailView,

        /// <summary>
        ///    詳細表示
        /// </summary>
        DetailView
    }
}
