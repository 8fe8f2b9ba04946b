/*
 * Connects the sticker view code-behind to this add-on's two resource managers and to its
 * DataManager. The base constructor receives the accessor and both resource managers. The
 * CreateDataManager delegate lets the base create the sticker-specific DataManager when it needs
 * one.
 */
#region using directives
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;


#endregion


namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main
{
    /// <summary>
    /// フォトステッカーのView(code-behind)の基底クラスです。
    /// </summary>
    public class EditView : EditViewBase
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="addOnMainAccessor">アクセサ</param>
        public EditView(IAddOnMainAccessor addOnMainAccessor)
            : base(addOnMainAccessor, FuncUnit.StickerPrint.Main.Properties.Resources.ResourceManager, FuncUnit.StickerPrint.StickerPrintRes.Resources.ResourceManager)
        {
            // このビューのDatamanagerを作成
            CreateDataManager = () =>
            {
                DataManager = new DataManager();
            };
        }
        #endregion
    }
}
