/*
 * Handles the File and Edit menus of the movie capture screen and the commands behind them. Five
 * static RoutedCommands are declared. When the menu loads, key gestures for four of them are added
 * to the owner view and command bindings for all five to the owner window. Every binding object is
 * also added to the controller's InputBindingList or CommandBindingList. Each Executed handler
 * reads OwnerView.ViewMode to decide whether and how to act, while the menu's preview handlers
 * read ControlView.ViewMode to enable or disable items before the menu opens. Errors are shown
 * through MessageUtility, except in the constructor, which rethrows.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.FuncUnit.CommonInput.ThumbnailViewer;
using Selnevel.VeinApp.FuncUnit.CommonInput.ModeView;
using Selnevel.VeinApp.Helper;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{

    /// <summary>
    /// MovieCaptureMenu.xaml の相互作用ロジック
    /// メニュー親クラス：CommandMenu
    /// </summary>
    public partial class MovieCaptureMenu : CommandMenu
    {
        #region"メニューコマンド定義"
        // オープン
        public static readonly RoutedCommand OpenCommand = new RoutedCommand();
        // 削除
        public static readonly RoutedCommand DeleteCommand = new RoutedCommand();
        // 保存
        public static readonly RoutedCommand SaveCommand = new RoutedCommand();
        // 印刷
        public static readonly RoutedCommand PrintCommand = new RoutedCommand();
        // 全選択
        public static readonly RoutedCommand SelectAllCommand = new RoutedCommand();

        #endregion

        #region "メニュー定義"
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public MovieCaptureMenu()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception exp)
            {
                // Construction failures go to the caller instead of a message box, so a failed
                // InitializeComponent leaves no menu instance.
                throw exp;
            }
        }

        /// <summary>
        /// メニューの画面が表示されたときのイベント
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        private void Menu_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region ショートカットキー作成
                // 開く[Enter]
                KeyBinding keyOpenMagnifiedView = new KeyBinding(OpenCommand, new KeyGesture(Key.Return));
                // The gesture lives on OwnerView.InputBindings, so Enter raises OpenCommand only
                // while keyboard focus is inside the owner view.
                MovieCaptureController.Instance.OwnerView.InputBindings.Add(keyOpenMagnifiedView);
                // The same KeyBinding object is also kept in the controller's list, so that list
                // and the view's collection refer to identical instances.
                MovieCaptureController.Instance.InputBindingList.Add(keyOpenMagnifiedView);

                // 削除[Delete](表示切替・画像削除解除)
                KeyBinding keyDelete = new KeyBinding(DeleteCommand, new KeyGesture(Key.Delete));
                // Delete raises DeleteCommand, whose handler ignores it only in Corrected mode.
                MovieCaptureController.Instance.OwnerView.InputBindings.Add(keyDelete);
                MovieCaptureController.Instance.InputBindingList.Add(keyDelete);

                // 印刷[Ctrl]+[P]
                KeyBinding keyPrint = new KeyBinding(PrintCommand, new KeyGesture(Key.P, ModifierKeys.Control));
                // Ctrl+P reaches the same Print call as the magnified image's context menu, but
                // passes a Corrected-mode guard first.
                MovieCaptureController.Instance.OwnerView.InputBindings.Add(keyPrint);
                MovieCaptureController.Instance.InputBindingList.Add(keyPrint);

                // 全選択[Ctrl]+[A]
                KeyBinding keySelectAll = new KeyBinding(SelectAllCommand, new KeyGesture(Key.A, ModifierKeys.Control));
                MovieCaptureController.Instance.OwnerView.InputBindings.Add(keySelectAll);
                MovieCaptureController.Instance.InputBindingList.Add(keySelectAll);
                #endregion

                #region Create Shotcut For Windows
                // 開く
                CommandBinding cbOpen = new CommandBinding(OpenCommand, CommandBinding_OpenExecuted);
                // Command bindings sit on OwnerWindow rather than OwnerView; a command raised by a
                // gesture in the owner view routes up the element tree and is executed here once
                // it reaches the window.
                MovieCaptureController.Instance.OwnerWindow.CommandBindings.Add(cbOpen);
                MovieCaptureController.Instance.CommandBindingList.Add(cbOpen);

                // 削除
                CommandBinding cbDelete = new CommandBinding(DeleteCommand, CommandBinding_DeleteExecuted);
                MovieCaptureController.Instance.OwnerWindow.CommandBindings.Add(cbDelete);
                MovieCaptureController.Instance.CommandBindingList.Add(cbDelete);

                // 保存
                CommandBinding cbSave = new CommandBinding(SaveCommand, CommandBinding_SaveExecuted);
                // No KeyBinding is created for SaveCommand in this method, so it gets a handler
                // here but no shortcut.
                MovieCaptureController.Instance.OwnerWindow.CommandBindings.Add(cbSave);
                MovieCaptureController.Instance.CommandBindingList.Add(cbSave);

                // 印刷
                CommandBinding cbPrint = new CommandBinding(PrintCommand, CommandBinding_PrintExecuted);
                MovieCaptureController.Instance.OwnerWindow.CommandBindings.Add(cbPrint);
                MovieCaptureController.Instance.CommandBindingList.Add(cbPrint);

                // 全選択
                CommandBinding cbSelectAll = new CommandBinding(SelectAllCommand, CommandBinding_SelectAllExecuted);
                MovieCaptureController.Instance.OwnerWindow.CommandBindings.Add(cbSelectAll);
                MovieCaptureController.Instance.CommandBindingList.Add(cbSelectAll);
                #endregion
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// プレビュー/拡大画面の切替(開いている画面はそのまま表示しておいて裏側を切替)
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        internal void CommandBinding_OpenExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Corrected and MultiSynth modes ignore Open entirely, for the Enter key as well
                // as the menu item.
                if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.Corrected
                    || MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.MultiSynth)
                {
                    return;
                }

                # region プレビューー/拡大モード切替
                // Open toggles: Magnified goes back to Movie, and Movie opens the magnified view;
                // any other mode falls through with no change.
                if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.Magnified)
                {
                    MovieCaptureController.Instance.OwnerView.ViewMode = EnumViewMode.Movie;
                }
                else if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.Movie)
                {
                    // The switch into Magnified is left to the controller's ShowMagnifiedView,
                    // unlike the return to Movie above, which sets ViewMode directly.
                    MovieCaptureController.Instance.ShowMagnifiedView();
                }
                # endregion
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// 削除選択
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        internal void CommandBinding_DeleteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Delete is refused only in Corrected mode; Movie, Magnified and MultiSynth all
                // reach MovieCaptureController.Delete.
                if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.Corrected)
                {
                    return;
                }

                MovieCaptureController.Delete();
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// 保存コマンド
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        private void CommandBinding_SaveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Playback is paused before anything else, so even the no-selection message appears
            // with playback paused.
            try
            {
                # region 保存操作
                // 再生中なら一時停止
                MovieCaptureController.Instance.ControlWindow.ExecutePause();

                // MainViewにて未選択のときは保存ダイアログを表示しない
                if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.Movie
                    && MovieCaptureController.Instance.OwnerView.ThumbnailListBox.SelectedItems.Count == 0)
                {
                    // Only Movie mode requires a thumbnail selection. With none selected, the
                    // message is shown and the method returns before the control window is hidden,
                    // so it stays visible. Magnified, Corrected and MultiSynth go straight on to
                    // the dialog.
                    MovieCaptureController.Instance.ControlWindow.ShowMessageBoxWithControlWindowEnabled(Properties.Resources.NotSelectImageMessage,
                                                                        MessageBoxImage.Exclamation, false);
                    return;
                }

                // コントロールウィンドウを非表示
                MovieCaptureController.Instance.HideControlWindow();

                // 保存ダイアログを表示
                SaveOptionDialog saveOptionDialog = new SaveOptionDialog();

                // The dialog has two modes: MultiSynth mode gets EnumSaveDialogMode.MultiSynth,
                // and every other view mode, Magnified and Corrected included, gets MovieView.
                if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.MultiSynth)
                {
                    saveOptionDialog.Mode = EnumSaveDialogMode.MultiSynth;
                }
                else
                {
                    saveOptionDialog.Mode = EnumSaveDialogMode.MovieView;
                }

                // With the owner window set, CenterOwner places the dialog over it.
                saveOptionDialog.Owner = MovieCaptureController.Instance.OwnerWindow;
                saveOptionDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialog blocks until the dialog closes, so the control window is shown again
                // only after the save dialog is dismissed.
                saveOptionDialog.ShowDialog();

                // コントロールウィンドウを表示
                MovieCaptureController.Instance.ShowControlWindow(false);
                # endregion
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// 印刷操作
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        internal void CommandBinding_PrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Printing is refused only in Corrected mode, matching the Delete guard.
                if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.Corrected)
                {
                    return;
                }

                MovieCaptureController.Instance.Print();
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// 全選択操作
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        internal void CommandBinding_SelectAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The shared ThumbnailListBox is fully selected first in every mode; in Magnified mode
            // none of the branches below run, so that is all that happens.
            try
            {
                // サムネイルリストのアイテム全選択
                MovieCaptureController.Instance.OwnerView.ThumbnailListBox.SelectAll();

                // The Movie, Corrected and MultiSynth branches repeat the same three steps on that
                // mode's own ThumbnailView. They adjust the key focus item, add every thumbnail to
                // ListBoxSelectedItems, then call MainViewListBox_SelectionChanged directly so the
                // view updates from the completed list.
                if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.Movie)
                {
                    # region 動画プレビューモード

                    // 新規の選択項目となっているものが選択解除された場合(最新項目がない場合は選択された画像なし)
                    if (MovieCaptureController.Instance.OwnerView.MovieModeView.ThumbnailView.NewKeyFocusItem != null
                        && MovieCaptureController.Instance.OwnerView.MovieModeView.ThumbnailView.NewKeyFocusItem.IsSelected)
                    {
                        // When the mode's NewKeyFocusItem exists and is already selected, its
                        // index is reset to 0 and it is kept selected.
                        MovieCaptureController.Instance.OwnerView.MovieModeView.ThumbnailView.NewKeyFocusItemIndex = 0;
                        MovieCaptureController.Instance.OwnerView.MovieModeView.ThumbnailView.NewKeyFocusItem.IsSelected = true;
                    }

                    // 選択リストに遷移前の選択リストのアイテムをすべて追加
                    // 動画ビュー
                    foreach (CommonThumbnail commonThumbnail in MovieCaptureController.Instance.OwnerView.ThumbnailListBox.Items)
                    {
                        // Each CommonThumbnail from the shared list box is added only if absent,
                        // so a repeated Select All adds no duplicates; with five items of which
                        // two are already listed, three are appended. An item that is not a
                        // CommonThumbnail makes the foreach cast throw, and the catch below shows
                        // it.
                        if (!MovieCaptureController.Instance.OwnerView.MovieModeView.ThumbnailView.ListBoxSelectedItems.Contains(commonThumbnail))
                        {
                            MovieCaptureController.Instance.OwnerView.MovieModeView.ThumbnailView.ListBoxSelectedItems.Add(commonThumbnail);
                        }
                    }

                    // 動画ビューのメインビューのリストボックスの選択変更された際のイベントを発火
                    MovieCaptureController.Instance.OwnerView.MovieModeView.ThumbnailView.MainViewListBox_SelectionChanged();
                    # endregion
                }
                else if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.Corrected)
                {
                    # region 補正ビューモード

                    // 新規の選択項目となっているものが選択解除された場合(最新項目がない場合は選択された画像なし)
                    if (MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.NewKeyFocusItem != null
                        && MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.NewKeyFocusItem.IsSelected)
                    {
                        // Same key-focus step as the Movie branch, applied to CorrectedModeView.
                        MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.NewKeyFocusItemIndex = 0;
                        MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.NewKeyFocusItem.IsSelected = true;
                    }

                    // 選択リストに遷移前の選択リストのアイテムをすべて追加
                    // 補正ビュー
                    foreach (CommonThumbnail commonThumbnail in MovieCaptureController.Instance.OwnerView.ThumbnailListBox.Items)
                    {
                        // Same duplicate-free merge, into CorrectedModeView's
                        // ListBoxSelectedItems.
                        if (!MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.ListBoxSelectedItems.Contains(commonThumbnail))
                        {
                            MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.ListBoxSelectedItems.Add(commonThumbnail);
                        }
                    }

                    // 動画ビューのメインビューのリストボックスの選択変更された際のイベントを発火
                    MovieCaptureController.Instance.OwnerView.CorrectedModeView.ThumbnailView.MainViewListBox_SelectionChanged();
                    # endregion
                }
                else if (MovieCaptureController.Instance.OwnerView.ViewMode == EnumViewMode.MultiSynth)
                {
                    # region 光彩生成ビューモード

                    // 新規の選択項目となっているものが選択解除された場合(最新項目がない場合は選択された画像なし)
                    if (MovieCaptureController.Instance.OwnerView.MultiSynthModeView.ThumbnailView.NewKeyFocusItem != null
                        && MovieCaptureController.Instance.OwnerView.MultiSynthModeView.ThumbnailView.NewKeyFocusItem.IsSelected)
                    {
                        // Same key-focus step, applied to MultiSynthModeView.
                        MovieCaptureController.Instance.OwnerView.MultiSynthModeView.ThumbnailView.NewKeyFocusItemIndex = 0;
                        MovieCaptureController.Instance.OwnerView.MultiSynthModeView.ThumbnailView.NewKeyFocusItem.IsSelected = true;
                    }

                    // 選択リストに遷移前の選択リストのアイテムをすべて追加
                    // 動画ビュー
                    foreach (CommonThumbnail commonThumbnail in MovieCaptureController.Instance.OwnerView.ThumbnailListBox.Items)
                    {
                        // Same duplicate-free merge, into MultiSynthModeView's
                        // ListBoxSelectedItems.
                        if (!MovieCaptureController.Instance.OwnerView.MultiSynthModeView.ThumbnailView.ListBoxSelectedItems.Contains(commonThumbnail))
                        {
                            MovieCaptureController.Instance.OwnerView.MultiSynthModeView.ThumbnailView.ListBoxSelectedItems.Add(commonThumbnail);
                        }
                    }

                    // 動画ビューのメインビューのリストボックスの選択変更された際のイベントを発火
                    MovieCaptureController.Instance.OwnerView.MultiSynthModeView.ThumbnailView.MainViewListBox_SelectionChanged();
                    # endregion
                }
            }
            catch (Exception exp)
            {
                // Any failure, including a cast failure in the loops, is shown here and leaves in
                // place whatever selection steps already ran.
                MessageUtility.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// ファイルメニュー押下時の処理
        /// ウィンドウに描画されているモードによって有効コマンドを変更する。
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        private void CommandMenuFile_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Item states are chosen from ControlView.ViewMode just before the File menu
                // opens; a mode not listed here leaves every item as it was last set.
                switch (MovieCaptureController.Instance.ControlView.ViewMode)
                {
                    case EnumViewMode.Movie:
                        // In Movie mode, Open, Delete and Print need a selected thumbnail, while
                        // Save stays enabled either way; with nothing selected, choosing Save
                        // shows the not-selected message instead of the dialog.
                        if (MovieCaptureController.Instance.OwnerView.ThumbnailListBox.SelectedItem != null)
                        {
                            menuItemOpen.IsEnabled = true;
                            menuItemDelete.IsEnabled = true;
                            menuItemSave.IsEnabled = true;
                            menuItemPrint.IsEnabled = true;
                        }
                        else
                        {
                            menuItemOpen.IsEnabled = false;
                            menuItemDelete.IsEnabled = false;
                            menuItemSave.IsEnabled = true;
                            menuItemPrint.IsEnabled = false;
                        }
                        break;
                    // Magnified disables Open only. The Enter gesture still reaches
                    // CommandBinding_OpenExecuted, because a menu item's IsEnabled does not affect
                    // key bindings, and there it switches back to Movie.
                    case EnumViewMode.Magnified:
                        menuItemOpen.IsEnabled = false;
                        menuItemDelete.IsEnabled = true;
                        menuItemSave.IsEnabled = true;
                        menuItemPrint.IsEnabled = true;
                        break;
                    // Corrected disables all four items; the Delete and Print handlers also refuse
                    // this mode, while the Save handler does not check it.
                    case EnumViewMode.Corrected:
                        menuItemOpen.IsEnabled = false;
                        menuItemDelete.IsEnabled = false;
                        menuItemSave.IsEnabled = false;
                        menuItemPrint.IsEnabled = false;
                        break;
                    // MultiSynth keeps Save and Print enabled and ties only Delete to a selection
                    // in the shared list box.
                    case EnumViewMode.MultiSynth:
                        menuItemOpen.IsEnabled = false;
                        menuItemSave.IsEnabled = true;
                        menuItemPrint.IsEnabled = true;
                        // 削除のみ光彩画像生成モードのメインビュー選択画像を元に有効・無効を判定
                        if (MovieCaptureController.Instance.OwnerView.ThumbnailListBox.SelectedItem != null)
                        {
                            menuItemDelete.IsEnabled = true;
                        }
                        else
                        {
                            menuItemDelete.IsEnabled = false;
                        }
                        break;
                }
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }

        /// <summary>
        /// 編集メニュー押下時の処理
        /// ウィンドウに描画されているモードによって有効コマンドを変更する。
        /// </summary>
        /// <param name="sender">イベントのソース</param>
        /// <param name="e">イベントデータ</param>
        private void CommandMenuEdit_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Select All is disabled only in Magnified mode, and unlisted modes leave it
                // unchanged. The Ctrl+A gesture still runs its handler in Magnified mode, where it
                // just selects every thumbnail in the shared list box.
                switch (MovieCaptureController.Instance.ControlView.ViewMode)
                {
                    case EnumViewMode.Movie:
                        menuItemSelectAll.IsEnabled = true;
                        break;
                    case EnumViewMode.Magnified:
                        menuItemSelectAll.IsEnabled = false;
                        break;
                    case EnumViewMode.Corrected:
                    case EnumViewMode.MultiSynth:
                        menuItemSelectAll.IsEnabled = true;
                        break;
                }
            }
            catch (Exception exp)
            {
                MessageUtility.ShowExceptionMessage(exp);
            }
        }
        #endregion
    }
}
