#region using ステートメント
using System.Windows;
#endregion ステートメント

namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main
{
    /// <summary>
    /// ステッカー 詳細設定ダイアログのデータクラス
    /// </summary>
    public class PictureSlotStickerSettings
    {
        /// <summary>
        /// 全ページ挿入のチェック
        /// </summary>
        public bool AllInOneCheck { get; set; }
    }
}
