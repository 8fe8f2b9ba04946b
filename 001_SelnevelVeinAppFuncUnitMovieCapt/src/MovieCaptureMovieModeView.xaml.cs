/*
 * Sets up the movie mode view after it loads. The magnified image's ImageScroll gets a scroll
 * viewer template found by resource key. The thumbnail main list box gets new padding on its first
 * visual child and on that child's first child.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// MovieCaptureMovieModeView.xaml の相互作用ロジック
    /// </summary>
    public partial class MovieCaptureMovieModeView : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MovieCaptureMovieModeView()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// イベント：UserControlを描画したら発生(リソース取得など、初期化のため)
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // TryFindResource gives null when the key is not found, so ImageScroll's Template
                // would then be set to null.
                MagnifiedViewImage.ImageScroll.Template = this.TryFindResource("FineLineScrollViewerTemplateView") as ControlTemplate;

                // Walks the list box's visual tree by index, so it relies on the template already
                // being applied, which Loaded provides.
                DependencyObject dependencyObject = VisualTreeHelper.GetChild(ThumbnailView.MainViewListBox, 0);
                Border border = dependencyObject as Border;
                if (border != null)
                {
                    border.Padding = new Thickness(1, 0, 1, 4);
                }
                // Child 0 of the same element is taken as the ScrollViewer; its padding becomes 5
                // on three sides and -10 at the bottom.
                ScrollViewer scroll = VisualTreeHelper.GetChild(dependencyObject, 0) as ScrollViewer;
                scroll.Padding = new Thickness(5, 5, 5, -10);
            }

            catch (System.Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }
    }
}
