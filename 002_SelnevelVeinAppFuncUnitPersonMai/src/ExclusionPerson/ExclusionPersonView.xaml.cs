/*
 * Code-behind for the exclusion-person view. Its only work is loading the XAML-defined content in
 * the constructor.
 */
namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson
{
    #region using ...

    using Selnevel.VeinApp.CommonUserControl.CommonControl.ThumbnailControl.ViewModel;
    using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels;

    #endregion using ...

    /// <summary>
    /// ExclusionPersonView.xaml の相互作用ロジック
    /// </summary>
    public partial class ExclusionPersonView
    {
        #region Constructor
        public ExclusionPersonView()
        {
            // Loads the XAML content. Named elements are usable only after this call.
            this.InitializeComponent();
        }
        #endregion Constructor
    }
}
