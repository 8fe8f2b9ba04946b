namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    /// 人物ジェスチャ定義
    /// </summary>
    public enum PersonGestures
    {
        #region 人物関連タスクメニュー

        /// <summary>
        /// 開く
        /// </summary>
        Open,

        /// <summary>
        /// 名前の変更
        /// </summary>
        Rename,

        /// <summary>
        /// 削除
        /// </summary>
        Delete,

        /// <summary>
        /// 印刷
        /// </summary>
        Print,

        /// <summary>
        /// すべて選択
        /// </summary>
        SelectAll,

        /// <summary>
        /// フォルダを開く
        /// </summary>
        OpenFolder,

        #endregion

        #region サムネイル/詳細切り替え

        /// <summary>
        /// 人物(顔) サムネイルモード
        /// </summary>
        PersonFaceThumbnailMode,

        /// <summary>
        /// 人物(ファイル) サムネイルモード
        /// </summary>
        PersonFileThumbnailMode,

        #endregion

        #region 並び替え

        /// <summary>
        /// 日付順
        /// </summary>
        SortDate,

        /// <summary>
        /// 種類
        /// </summary>
        SortType,

        /// <summary>
        /// 名前
        /// </summary>
        SortName,

        /// <summary>
        /// 昇順
        /// </summary>
        SortAscendingOrder,

        /// <summary>
        /// 降順
        /// </summary>
        SortDescendingOrder,

        #endregion

        #region レート

        /// <summary>
        /// 評価なし
        /// </summary>
        SetRateZero,

        /// <summary>
        /// レート1設定
        /// </summary>
        SetRateOne,

        /// <summary>
        /// レート2設定
        /// </summary>
        SetRateTwo,

        /// <summary>
        /// レート3設定
        /// </summary>
        SetRateThree,

        /// <summary>
        /// レート4設定
        /// </summary>
        SetRateFour,

        /// <summary>
        /// レート5設定
        /// </summary>
        SetRateFive,

        #endregion

        #region 画像補正/効果切り替え

        /// <summary>
        /// 画像補正モード
        /// </summary>
        ImageFix,

        /// <summary>
        /// 効果モード
        /// </summary>
        Effect,

        #endregion

        #region フォーカス移動

        /// <summary>
        /// 人物フォーカス要求(下方向)
        /// </summary>
        FocusMoveToFollowGroup,

        /// <summary>
        /// 人物フォーカス要求(上方向)
        /// </summary>
        FocusMoveToPrevGroup,

        #endregion

        #region コンテキストメニュー
        /// <summary>
        /// 日付順(コンテキストメニュー)
        /// </summary>
        ContextMenuSortDate,

        /// <summary>
        /// 種類(コンテキストメニュー)
        /// </summary>
        ContextMenuSortType,

        /// <summary>
        /// 名前(コンテキストメニュー)
        /// </summary>
        ContextMenuSortName,

        /// <summary>
        /// 昇順(コンテキストメニュー)
        /// </summary>
        ContextMenuSortAscendingOrder,

        /// <summary>
        /// 降順(コンテキストメニュー)
        /// </summary>
        ContextMenuSortDescendingOrder,

        /// <summary>
        /// すべて選択(コンテキストメニュー)
        /// </summary>
        ContextMenuSelectAll,

        /// <summary>
        /// お気に入り
        /// </summary>
        SetFavorites,

        #endregion

        #region 人物表示形式コントロールの部品化対応
        /// <summary>
        /// 人物モード(人物表示形式コントローラで管理)
        /// </summary>
        PersonThumbnailMode,
        #endregion

        #region 人物サムネイル表示形式コントロール対応

        /// <summary>
        /// 並び替え
        /// </summary>
        SetSort,

        /// <summary>
        /// 並び替え(コンテキストメニュー)
        /// </summary>
        ContextMenuSetSort,
        #endregion

        #region 人物表示形式コントロールの部品化対応(その3)

        /// <summary>
        /// 除外人物(人物タブ除外ビュー)
        /// </summary>
        ExclusionPerson,
        #endregion

        #region 人物表示形式の第八・第九修正案対応

        /// <summary>
        /// グループ並び順
        /// </summary>
        GroupSort,

        /// <summary>
        /// 登録順
        /// </summary>
        GroupSortRegistrationOrder,

        /// <summary>
        /// 多い順
        /// </summary>
        GroupSortMuchOrder,

        /// <summary>
        /// グループ並び順(コンテキストメニュー)
        /// </summary>
        ContextMenuSetGroupSort,

        /// <summary>
        /// 登録順(コンテキストメニュー)
        /// </summary>
        ContextMenuSetGroupSortRegistrationOrder,

        /// <summary>
        /// 多い順(コンテキストメニュー)
        /// </summary>
        ContextMenuSetGroupSortMuchOrder,
        #endregion

    }
}
