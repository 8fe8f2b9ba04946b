/*
 * Adds movie-capture behaviour to the common magnified view. When the template is applied, it
 * subscribes to Fitted and MouseDoubleClick. Each Fitted call pushes the reported rate into the
 * control view's zoom slider. It also gives the owner view's magnified image a newly built context
 * menu with Delete, a separator and Print, whose clicks go to MovieCaptureController.Delete and
 * MovieCaptureController.Instance.Print. A left-button double-click over the image area switches
 * the owner view back to Movie mode. Every handler shows exceptions through MessageUtility instead
 * of letting them escape.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.FuncUnit.CommonInput;
using Selnevel.VeinApp.Helper;
namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// 動画撮影拡大表示の画像(MovieCaptureのためdelegate追加)
    /// </summary>
    public class MovieCaptureMagnifiedViewImage : CommonMagnifiedView
    {

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            try
            {
                // The base implementation runs first; if it throws, neither handler below is
                // attached and the error is only shown.
                base.OnApplyTemplate();

                // イベントハンドラ
                this.Fitted += FittedHandler;

                this.MouseDoubleClick += new MouseButtonEventHandler(MovieCaptureMagnifiedViewImage_MouseDoubleClick);
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// 拡大率設定の親画面スライダーをセットし、コンテキストメニューを作成
        /// </summary>
        /// <param name="rate">画像の拡大率</param>
        private void FittedHandler(Double rate)
        {
            try
            {
                // The rate from Fitted becomes the slider value unchanged, so a fit at 0.5 leaves
                // the slider at 0.5.
                MovieCaptureController.Instance.ControlView.ControlViewSlider.ZoomSlider.Value = rate;

                # region ContextMenuを作成(MovieCapture)
                // ContextMenuをセット
                MovieCaptureController.Instance.OwnerView.MovieModeView.MagnifiedViewImage.MagnifiedImage.ContextMenu = CreateContextMenu();                
                # endregion
            }
            catch (Exception exp)
            {
                // If the slider assignment throws, the context menu is not replaced for this fit.
                MessageUtility.ShowExceptionMessage(exp);
            }

        }
        # region 
        void MovieCaptureMagnifiedViewImage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double-click made with the left button pressed continues; a right-button
                // double-click or a null argument does nothing.
                if (e == null || e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                // カーソルが画像上かどうか
                if (!IsHitImageAreaInScrollViewer(e))
                {
                    // Clicks that IsHitImageAreaInScrollViewer rejects leave the view mode
                    // unchanged.
                    return;
                }

                // Setting ViewMode to Movie leaves the magnified display; the Enter command in
                // MovieCaptureMenu does the same from Magnified mode.
                MovieCaptureController.Instance.OwnerView.ViewMode = EnumViewMode.Movie;

            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }
        # endregion
        # region 
        /// <summary>
        /// コンテキストメニューを作成
        /// </summary>
        /// <returns>コンテキストメニュー</returns>
        private VAContextMenu CreateContextMenu()
        {
            // A new menu and new items are built on every call, so each fit replaces the previous
            // menu wholesale.
            try
            {
                // Menu
                VAContextMenu VAContextMenu = new VAContextMenu();

                # region MenuItem生成、追加
                // 削除
                VAContextMenuItem deleteMenu = new VAContextMenuItem();
                deleteMenu.Header = Properties.Resources.FileMenuDelete;
                // office風でセルが全て埋まるのを防ぐ為、親のイベント設定を解除します。
                deleteMenu.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ContextMenuDelete_PreviewMouseLeftButtonUp);
                VAContextMenu.Items.Add(deleteMenu);

                // 区切り線
                Separator separator = new Separator();
                VAContextMenu.Items.Add(separator);

                // 印刷
                VAContextMenuItem printMenu = new VAContextMenuItem();
                printMenu.Header = Properties.Resources.FileMenuPrint;
                // office風でセルが全て埋まるのを防ぐ為、親のイベント設定を解除します。
                printMenu.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ContextMenuPrint_PreviewMouseLeftButtonUp);
                VAContextMenu.Items.Add(printMenu);
                # endregion

                return VAContextMenu;
            }
            catch (Exception exp)
            {
                // Rethrown to FittedHandler, which shows it and leaves the previous ContextMenu in
                // place.
                throw exp;
            }
        }

        /// <summary>
        /// DELETE押下イベント
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        private void ContextMenuDelete_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Delete is called on the controller type itself, not on Instance as Print is.
                MovieCaptureController.Delete();
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }


        /// <summary>
        /// 印刷の押下イベント
        /// 印刷をします。
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        private void ContextMenuPrint_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MovieCaptureController.Instance.Print();
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }
        # endregion
    }
}
