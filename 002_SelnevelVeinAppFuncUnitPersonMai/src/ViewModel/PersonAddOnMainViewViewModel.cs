//------------------------------------------------------------------------------------
// 機　能：人物分類画面ビュー　ビューモデルクラス
// ------------------------------------------------------------------------------------

using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    /// <summary>
    /// 人物分類画面のビューモデルクラス
    /// </summary>
    internal class PersonAddOnMainViewViewModel :UIElementViewModel
    {
        /// <summary>
        /// 対象ビューのメインビューモデル
        /// </summary>
        private Common.PersonViewControllerBase ownerViewController;
        /// <summary>
        /// 対象ビューのメインビューモデルを取得、設定します
        /// </summary>
        public Common.PersonViewControllerBase OwnerViewController
        {
            get
            {
                return ownerViewController;
            }
            set
            {
                // Setting the same controller again returns early, so bound views get no
                // PropertyChanged for an assignment that changes nothing.
                if (ownerViewController == value)
                {
                    return;
                }

                ownerViewController = value;
                // Raised after the field is updated, so listeners that read OwnerViewController
                // get the new controller.
                OnPropertyChanged("OwnerViewController");
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal PersonAddOnMainViewViewModel() : base()
        {
        }
    }
}
