/*
 * Code-behind for the profile dialog view, a UserControl whose constructor only loads the content
 * declared in its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonMessageBoxGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Utilities;
using System.Windows.Threading;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ProfileDialog
{
    /// <summary>
    /// ProfileDialogViewのコードビハインクラス
    /// </summary>
    public partial class ProfileDialogView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProfileDialogView()
        {
            // Builds the element tree declared in XAML; named elements of the view are null until
            // this call returns.
            InitializeComponent();
        }
    }


}
