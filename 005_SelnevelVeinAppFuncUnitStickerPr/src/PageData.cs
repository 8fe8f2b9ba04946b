/*
 * Extends the shared page data with an all-page insert flag, which starts out false on each new
 * instance.
 */
#region using directives
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
#endregion
namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main
{
    /// <summary>
    /// ページ情報専用のクラス
    /// 
    /// </summary>
    public class PageData : PageDataBase
    {
        /// <summary>
        /// 全ページ挿入フラグ
        /// </summary>
        public bool AllInOneCheck { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PageData()
        {
            this.AllInOneCheck = false;
        }
    }
}
