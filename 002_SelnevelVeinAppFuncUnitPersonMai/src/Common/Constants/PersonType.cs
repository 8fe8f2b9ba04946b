namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    /// 人物種別
    /// </summary>
    enum PersonType
    {
        /// <summary>
        /// 未登録人物
        /// </summary>
        UnregisteredPerson = 1,

        /// <summary>
        /// 登録人物
        /// </summary>
        RegisteredPerson,
    }
}
