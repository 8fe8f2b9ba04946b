/*
 * Edit view for the photo layout print add-on. It passes the accessor and two resource managers to
 * the base, and registers a factory through which the base creates this add-on's DataManager and
 * stores it in DataManager.
 */
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.AddOn;

namespace Selnevel.VeinApp.FuncUnit.PhotoLayoutPrint.Main
{
    /// <summary>
    /// VCfBbgrAijTv[W쐬j̃C[X܂
    /// </summary>
    public class EditView : EditViewBase
    {
        /// <summary>
        /// RXgN^
        /// </summary>
        public EditView(IAddOnMainAccessor addOnMainAccessor)
            : base(addOnMainAccessor, Properties.Resources.ResourceManager, Selnevel.VeinApp.FuncUnit.PhotoLayoutPrint.PhotoLayoutPrintRes.Resources.ResourceManager)
        {
            CreateDataManager = () => DataManager = new DataManager();
        }
    }
}
