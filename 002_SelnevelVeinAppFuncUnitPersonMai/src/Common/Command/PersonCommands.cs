using System.Windows.Input;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command
{
    /// <summary>
    /// 人物操作Commandクラス
    /// </summary>
    internal class PersonCommands
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        private PersonCommands()
        {
            //何もしない
        }

        /// <summary>
        /// 人物_再表示
        /// </summary>
        public static readonly RoutedCommand PersonFileOpenCommand = new RoutedCommand();

        /// <summary>
        /// 人物_名称変更
        /// </summary>
        public static readonly RoutedCommand PersonRenameCommand = new RoutedCommand();

        /// <summary>
        /// 人物_削除
        /// </summary>
        public static readonly RoutedCommand PersonDeleteCommand = new RoutedCommand();

        /// <summary>
        /// 人物印刷
        /// </summary>
        public static readonly RoutedCommand PersonPrintCommand = new RoutedCommand();

        /// <summary>
        /// 人物全選択
        /// </summary>
        public static readonly RoutedCommand PersonAllSelectCommand = new RoutedCommand();

        /// <summary>
        /// 人物フォルダ表示
        /// </summary>
        public static readonly RoutedCommand PersonOpenFolderCommand = new RoutedCommand();

        #region サムネイル表示切り替え操作

        /// <summary>
        /// 人物サムネイル表示形式指定Command
        /// </summary>
        public static readonly RoutedCommand PersonViewModeCommand = new RoutedCommand();

        #endregion

        #region サムネイル並び替え操作

        /// <summary>
        /// 人物サムネイル並び替え指定Command
        /// </summary>
        public static readonly RoutedCommand PersonSortCommand = new RoutedCommand();

        #endregion

        #region カスタマイズ操作

        /// <summary>
        /// 人物お気に入り登録
        /// </summary>
        public static readonly RoutedCommand PersonFavoriterCommand = new RoutedCommand();

        #endregion
    }
}
