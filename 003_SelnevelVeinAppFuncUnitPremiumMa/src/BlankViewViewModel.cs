using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// 白紙表示を行うUIのビューモデルです。
    /// </summary>
    internal class BlankViewViewModel : UIElementViewModel
    {
        /// <summary>
        /// BlankViewViewModelクラスのインスタンスを初期化します。
        /// </summary>
		public BlankViewViewModel()
            :base()
        {
        }
    }
}
