using System.Windows;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ProfileDialog
{
    /// <summary>
    /// プロフィールダイアログ表示用のディレクトリクラス
    /// </summary>
    public partial class ProfileDialogResource : ResourceDictionary
    {
        /// <summary>
		/// コンストラクタ
		/// </summary>
        public ProfileDialogResource()
        {
		}
	}
}
