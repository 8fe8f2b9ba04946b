namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    /// 人物ビュー種別
    /// </summary>
    enum PersonViewType
    {
        /// <summary>
        /// 人物ビューなし
        /// </summary>
        None = -1,

        /// <summary>
        /// 未登録人物ビュー
        /// </summary>
        UnregisteredPersonView,

        /// <summary>
        /// 登録人物ビュー
        /// </summary>
        RegisteredPersonView,

        /// <summary>
        /// 登録人物グループビュー
        /// </summary>
        RegisteredPersonGroupView,

        /// <summary>
        /// 除外人物ビュー
        /// </summary>
        ExclusionPersonView,

        PersonView,

        PersonSearchResultView,

        TemporaryPersonView,
    }
}
