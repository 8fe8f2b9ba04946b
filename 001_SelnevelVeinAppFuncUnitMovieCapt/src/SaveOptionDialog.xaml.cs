/*
 * Runs the dialog that saves images taken from the movie capture views as JPEG files. On load it
 * reads the movie path and the saved checkbox choices from the shared MovieCaptureController, and
 * Mode decides which source is saved: the frames selected in the thumbnail list, or the single
 * image shown in the multi-synthesis view. SaveButton_Click checks the target path, hides the
 * dialog and hands a SaveOptionDialogArgs to a CommonInputWaitWindow, which runs
 * SaveDoWorkEventHandler on a worker thread. For each image, Exif metadata and a thumbnail are
 * added before writing. Save failures are reported through ShowErrorDialog, which moves to the UI
 * thread when needed. On success the controller's IsSaved flag and the dialog settings are
 * updated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.Message;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.CommonInput;
using Selnevel.VeinApp.FuncUnit.CommonInput.InputThread;
using Selnevel.VeinApp.FuncUnit.MovieCapture.Main.Properties;
using CommonBusinessProcess = Selnevel.VeinApp.Common.Utilities.CommonBusinessProcess;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// SaveOptionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SaveOptionDialog : Window
    {
        public const int QualityNormal = 95;

        // 命令コマンド
        public static readonly RoutedCommand CloseCommand = new RoutedCommand();


        //SaveOptionDialog.xaml.cs でのみ利用する特殊な依存プロパティ
        public static readonly DependencyProperty SaveAsMovieFileNameIsCheckedProperty =
            DependencyProperty.Register("SaveAsMovieFileNameIsChecked", typeof(bool), typeof(SaveOptionDialog),
                    new PropertyMetadata(SaveAsMovieFileNameCheckBoxChanged));

        //MovieFilePath
        public string MoviePath { get; private set; }

        //保存対象
        private EnumSaveDialogMode _mode;

        //保存対象
        public EnumSaveDialogMode Mode
        {
            get { return _mode; }
            set
            {
                // Setting Mode touches the SaveWithTime control, so it only works after
                // InitializeComponent has run; the time-in-name option is hidden for MultiSynth
                // because that mode saves one image with a fixed name.
                switch (value)
                {
                    case EnumSaveDialogMode.MovieView:
                        SaveWithTime.Visibility = Visibility.Visible;
                        break;
                    case EnumSaveDialogMode.MultiSynth:
                        SaveWithTime.Visibility = Visibility.Collapsed;
                        break;
                    default:
                        break;
                }
                _mode = value;
            }
        }

        /// <summary>
        /// CLR wrapper over the dependency property; every change in its value runs
        /// SaveAsMovieFileNameCheckBoxChanged, which rewrites FileSavePath.
        /// </summary>
        public bool SaveAsMovieFileNameIsChecked
        {
            get { return (bool)this.GetValue(SaveAsMovieFileNameIsCheckedProperty); }
            set { this.SetValue(SaveAsMovieFileNameIsCheckedProperty, value); }
        }

        //編集ディレクトリ
        private string BaseDirectoryPath { get; set; }


        #region 構築/破棄

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SaveOptionDialog()
        {
            try
            {
                InitializeComponent();

                // Runs before Window_Loaded has set BaseDirectoryPath and MoviePath, so at this
                // point it only sets the initial button state; the path is filled in once the
                // window has loaded.
                UpdateControls();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 継承メソッド

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The native window exists at this point, so the icon and system-menu changes below
            // can be applied to it.
            base.OnSourceInitialized(e);

            WindowUtilities.RemoveIcon(this); // ウィンドウのアイコンを削除する
            WindowUtilities.SetValidSystemMenuMoveClose(this); // ウィンドウのシステムメニューを制御する
        }
        #endregion

        #region 画面イベントハンドラ

        /// <summary>
        /// 「OnLoaded」イベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //動画ファイルパス設定 撮影モード時は撮影中動画、プレビュー時はプレビューの動画パスが取れる
                MoviePath = MovieCaptureController.Instance.OwnerView.MovieModeView.MovieView.MoviePath;

                //ファイル保存パスの取得
                BaseDirectoryPath = Path.GetDirectoryName(MoviePath);
                // BaseDirectoryPath keeps the folder chosen by the user, while FileSavePath shows
                // the real target, which can be that folder plus a subfolder named after the
                // movie.
                FileSavePath.Text = BaseDirectoryPath;

                //ファイル名初期値の取得
                FileName.Text = System.IO.Path.GetFileNameWithoutExtension(MoviePath);

                //キーバインディングをセットする
                KeyBinding closeKeyBinding =
                    new KeyBinding(CloseCommand, new KeyGesture(Key.Escape));
                // The same Escape binding is registered on both this dialog and the owner view;
                // only this dialog binds CloseCommand to a handler.
                this.InputBindings.Add(closeKeyBinding);
                MovieCaptureController.Instance.OwnerView.InputBindings.Add(closeKeyBinding);

                //コマンドルーティング
                this.CommandBindings.Add(new CommandBinding(CloseCommand, CommandBinding_CloseExecuted));


                // isSet stays false unless both stored flags are present, so partially stored
                // settings fall back to the defaults below as a whole.
                bool isSet = false;
                //ini から読み出し
                MovieCaptureSettingsManager sm = MovieCaptureController.Instance.SettingsManager;
                if (sm != null)
                {
                    var dialogSettings = sm.MovieCaptureSettings.MovieCaptureSaveDialogSettings;
                    if (dialogSettings != null)
                    {
                        // Both settings are nullable; a value is restored only when it has
                        // actually been stored before.
                        if (dialogSettings.AddCutTimeToFileName != null)
                        {
                            if (dialogSettings.CreateDirectoryMovieFileName != null)
                            {
                                SaveWithTime.IsChecked = dialogSettings.AddCutTimeToFileName.Value;
                                SaveAsMovieFileName.IsChecked = dialogSettings.CreateDirectoryMovieFileName.Value;

                                isSet = true;
                            }
                        }
                    }
                }
                // Defaults: no cut time in the file name, and a subfolder named after the movie.
                if (isSet == false)
                {
                    //初期値は設定する
                    SaveWithTime.IsChecked = false;
                    SaveAsMovieFileName.IsChecked = true;
                }
            }
            catch (Exception ex)
            {
                MessageUtility.ShowExceptionMessage(this, ex);
            }
        }


        /// <summary>
        /// 「OnClosed」イベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 保存ボタン（OK）が押された
        /// 保存処理を行い、ダイアログを閉じる
        /// 失敗時は処理しない
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            ImageFileResult imageResut = ImageFileResult.Error;
            try
            {
                // The trimmed name is used for the checks; the save methods trim FileName.Text
                // again on their own.
                string fileName = CommonBusinessProcess.TrimFileName(FileName.Text);

                //保存する前に保存先をチェック
                imageResut = ImageFileUtility.ValidatePath(FileSavePath.Text, fileName, ".jpg", true);

                // A validation failure shows an error and returns while the dialog is still
                // visible, so the finally block puts focus back on the file name for correction.
                if (imageResut != ImageFileResult.Success)
                {
                    ShowErrorDialog(imageResut);
                    return;
                }

                //保存予定のファイル名
                string fileFullPath = Path.Combine(FileSavePath.Text, fileName + ".jpg");

                // Duplication is accepted here because SaveToFile sends each path through
                // CheckDupAndEntailsNumber before writing. Only the plain name plus .jpg is
                // checked, not the time or counter suffixes added later.
                imageResut = ImageFileUtility.HasWritableAccess(fileFullPath);
                if ((imageResut != ImageFileResult.Success) &&
                    (imageResut != ImageFileResult.Duplication))
                {
                    ShowErrorDialog(imageResut);
                    return;
                }

                //Window は表示しない
                this.Hide(); //非同期ファイル書き込みを予定しているため、処理が完了しないうちに Close はしてはいけない

                // The dialog was hidden just above, so from here on the finally block closes it
                // whatever the result; only the earlier validation failures keep it open.
                switch (this.Mode)
                {
                    case EnumSaveDialogMode.MovieView:
                        {
                            imageResut = SaveMovieView();
                            break;
                        }
                    case EnumSaveDialogMode.MultiSynth:
                        {
                            imageResut = SaveMultiSynthView();
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                //保存が完了したら「保存済みフラグ」を建てる
                if (imageResut == ImageFileResult.Success)
                {
                    // IsSaved is set only when the wait window finished without cancel or error.
                    MovieCaptureController.Instance.IsSaved = true;
                }

                //保存が完了したら保存オプションを保存する
                if (imageResut == ImageFileResult.Success)
                {
                    // The checkbox state is written back to the shared settings object only after
                    // a successful save, so a failed or cancelled attempt leaves the earlier
                    // choices stored.
                    var sm = MovieCaptureController.Instance.SettingsManager;
                    if (sm != null)
                    {
                        var dialogSettings = 
                            sm.MovieCaptureSettings.MovieCaptureSaveDialogSettings;
                        if (dialogSettings != null)
                        {
                            dialogSettings.AddCutTimeToFileName = this.SaveWithTime.IsChecked;
                            dialogSettings.CreateDirectoryMovieFileName = this.SaveAsMovieFileName.IsChecked;
                        }
                    }

                    //ダイアログを閉じる
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                imageResut = ImageFileResult.Error;
                MessageUtility.ShowExceptionMessage(this, exception);
            }
            finally
            {
                //非表示になっていれば、ダイアログを閉じる
                if (this.Visibility == Visibility.Hidden)
                {
                    // Reached for success, cancel, failure and exceptions once Hide has run.
                    this.Close();
                }
                else
                {
                    // Only validation failures reach this branch, because they return before the
                    // dialog is hidden.
                    if (imageResut != ImageFileResult.Success)
                    {
                        //保存に失敗した際は、ファイル名を選択状態にする
                        FileName.Focus();
                        FileName.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// 取消ボタン（キャンセル）が押された
        /// 処理を行わず、ダイアログを閉じる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //ダイアログを閉じる
                this.Close();
            }
            catch (Exception exception)
            {
                MessageUtility.ShowExceptionMessage(this, exception);
            }
        }
        /// <summary>
        /// フォルダ参照ボタンが押された
        /// フォルダ参照ダイアログを表示する
        /// フォルダ参照ダイアログでOKを選択している場合
        /// 保存先フォルダ名を再設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //ダイアログ インスタンス
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                // The folder browser starts at the base folder, not at the movie-name subfolder.
                dialog.SelectedPath = BaseDirectoryPath;
                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                //決定ボタンが押されたとき、フォルダ参照ダイアログの戻り値にフォルダパスを指定する
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    BaseDirectoryPath = dialog.SelectedPath;
                    FileSavePath.Text = BaseDirectoryPath;
                }
                // Runs even when the browser was cancelled; it recomputes FileSavePath from
                // BaseDirectoryPath, which adds the movie-name subfolder again when that option is
                // checked, and it refreshes the Save button.
                UpdateControls();
            }
            catch (Exception exception)
            {
                MessageUtility.ShowExceptionMessage(this, exception);
            }
        }

        /// <summary>
        /// ファイル名テキスト入力ボックスで値が変更れた
        /// アクションボタンの活性/不活性切り替えを行う
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Every edit re-evaluates whether Save may be enabled.
                UpdateControls();
            }
            catch (Exception exception)
            {
                MessageUtility.ShowExceptionMessage(this, exception);
            }
        }
        #endregion

        #region 命令コマンドハンドラ

        private void CommandBinding_CloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //ダイアログを閉じる
                this.Close();
            }
            catch (Exception exception)
            {
                MessageUtility.ShowExceptionMessage(this, exception);
            }
        }
        #endregion

        #region プライベートメソッド

        //ファイル保存処理（ムービービューから Save) 複数保存が可能
        private ImageFileResult SaveMovieView()
        {
            try
            {
                //サムネイル一覧を取得
                var listBox = MovieCaptureController.Instance.OwnerView.MovieModeView.ThumbnailView.MainViewListBox;

                // SelectedItems is copied into a separate list, so the worker thread iterates a
                // fixed snapshot and not the live selection of the list box.
                var movieCaptureImages = new List<MovieCaptureImage>();
                foreach (MovieCaptureImage item in listBox.SelectedItems)
                {
                    movieCaptureImages.Add(item);
                }

                SaveOptionDialogArgs args = new SaveOptionDialogArgs();
                args.Images = movieCaptureImages;
                args.SaveWithTime = this.SaveWithTime.IsChecked;
                args.DirectoryPath = FileSavePath.Text;
                args.FileName = CommonBusinessProcess.TrimFileName(FileName.Text); //末尾の空白を削除
                args.MovieFilePath = 
					MovieCaptureController.Instance.OwnerView.MovieModeView.MovieView.MoviePath; //動画ファイルパス

                // The selected count controls the wait message and the progress display. With zero
                // selected items the count is 0, the single-save message is shown with no
                // progress, and the worker loops over nothing and reports Success.
                return SaveWithWaitWindow(args, listBox.SelectedItems.Count);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //ファイル保存処理 (マルチシンセシスから Save)
        private ImageFileResult SaveMultiSynthView()
        {
            try
            {
                SaveOptionDialogArgs args = new SaveOptionDialogArgs();
                args.FileName = CommonBusinessProcess.TrimFileName(FileName.Text); //末尾の空白を削除
                // No Images list is set here. The worker takes its single-image branch only when
                // the BitmapSource below is non-null, so the view's Source must be a BitmapSource.
                args.MovieFilePath = MovieCaptureController.Instance.OwnerView.MovieModeView.MovieView.MoviePath; //動画ファイルパス

                //表示中の Image.Source を直接取得する
                args.BitmapSource =
                    ((Image)MovieCaptureController.Instance.OwnerView.MultiSynthModeView.CorrectedView.MagnifiedImage).Source as BitmapSource;
                args.DirectoryPath = FileSavePath.Text;

                // Always a single image, so no progress is shown.
                return SaveWithWaitWindow(args, 1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 待機ウィンドウを表示してファイル保存処理を行う
        /// </summary>
        /// <param name="args"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public ImageFileResult SaveWithWaitWindow(SaveOptionDialogArgs args,int count)
        {
            try
            {
                string waitWindowMessage = null;
                // The plural message is used only when more than one image is saved; 0 or 1 both
                // get the single message.
                if (count > 1)
                {
                    waitWindowMessage = global::Selnevel.VeinApp.FuncUnit.MovieCapture.Main.Properties.Resources.WaitWindowMessageSaveMulti;
                }
                else
                {
                    waitWindowMessage = global::Selnevel.VeinApp.FuncUnit.MovieCapture.Main.Properties.Resources.WaitWindowMessageSave;
                }


                CommonInputWaitWindow waitWindow = new CommonInputWaitWindow(waitWindowMessage, null);
                waitWindow.Owner = this.Owner;
                waitWindow.SaveFileAreaName = Path.GetFileName(args.DirectoryPath);

                //複数保存なので、Progress 表示する
                waitWindow.IsShowProgress = count > 1 ? true : false;
                // Starts the progress counter at 0 of count before the worker runs; the worker
                // moves it forward after each saved item.
                waitWindow.CountHandler(0, count);

                // 待機ウィンドウを args に設定する
                args.WaitWindow = waitWindow;

                string strThreadId = "Save";
                // userArgs に args を渡す
                waitWindow.AddThread(strThreadId, this.SaveDoWorkEventHandler, null, args);
                // ShowDialog blocks here until the wait window closes, and the worker thread
                // registered above runs while it is open, so the result can be read right after.
                waitWindow.ShowDialog();
                if (waitWindow.IsCanceled)
                {
                    // A cancel takes priority over the worker result: a worker that stopped at its
                    // cancel check reports Success, and it is still reported as Cancel here. No
                    // error dialog is shown for a cancel.
                    return ImageFileResult.Cancel;
                }
                else
                {
                    var threadResult = waitWindow.CurrentThread.RetDoWorkResult;
                    if (threadResult.EnumResult == EnumThreadResult.Success)
                    {
                        return ImageFileResult.Success;
                    }
                    else
                    {
                        // Every Failed result built in SaveDoWorkEventHandler carries an
                        // ImageFileResult in ObjResult, which is what makes this cast hold. The
                        // error dialog is shown here, so SaveButton_Click does not show it a
                        // second time.
                        ImageFileResult ret = (ImageFileResult)threadResult.ObjResult;
                        ShowErrorDialog(ret);
                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs after every save, including when an exception is rethrown, forcing a full
                // collection with a finalizer pass after the image buffers are used.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        #region デリゲートハンドラ

        public CommonInputThreadResult SaveDoWorkEventHandler(object sender, Object args, Object routedArgs)
        {
            // args is the SaveOptionDialogArgs given to AddThread. ret starts as Success and is
            // replaced only on failure, so a loop that ends early through cancel still returns
            // Success.
            SaveOptionDialogArgs cArgs = args as SaveOptionDialogArgs;
            CommonInputThreadResult ret = null;
            try
            {
                ret =
                    new CommonInputThreadResult(EnumThreadResult.Success, null);
                int saveCount = 0;
                // A non-null BitmapSource marks the single-image (MultiSynth) save; otherwise the
                // Images list is saved one item at a time.
                if (cArgs.BitmapSource != null)
                {
                    //シングルターゲット保存の情報
                    string fullPath = Path.Combine(cArgs.DirectoryPath, cArgs.FileName + ".jpg");
                    var saveTargetBitmap = CreateBitmapSourceWithExifMetadata(
                        cArgs.BitmapSource, cArgs.MovieFilePath, 0);
                    var result = SaveToFile(fullPath, saveTargetBitmap);
                    if (result != ImageFileResult.Success)
                    {
                        ret = new CommonInputThreadResult(EnumThreadResult.Failed, result);
                    }
                }
                else
                {
                    //複数保存の場合
                    int progress = 1;
                    // Cancel is checked before each item, so the item already being written
                    // finishes before the loop stops.
                    foreach (MovieCaptureImage item in cArgs.Images)
                    {
                        //キャンセルチェック
                        if (cArgs.WaitWindow.IsCanceled)
                        {
                            break;
                        }
                        // Suffix example: a position of 1:02:03.45 formatted with "hmmssff" gives
                        // "1020345", so FileName "img" becomes "img_1020345.jpg", and an empty
                        // FileName becomes "1020345.jpg". Days are not in the format.
                        string saveFileSuffix = string.Empty;
                        //保存時刻をファイル名に含める場合
                        if ((cArgs.SaveWithTime == true))
                        {
                            var savedTime = MovieCaptureController.ConvertLongPosToTimeSpan(item.PosValue);
                            if (string.IsNullOrEmpty(cArgs.FileName))
                            {
                                saveFileSuffix = savedTime.ToString("hmmssff");
                            }
                            else
                            {
                                saveFileSuffix = "_" + savedTime.ToString("hmmssff");
                            }

                        }
                        //保存時刻をファイル名に含めない場合
                        else
                        {
                            // Without the time, the first item has no suffix. Later items get
                            // "0001", "0002" and so on only when FileName is empty; with a
                            // non-empty name all items share one path and SaveToFile's duplicate
                            // handling tells them apart.
                            if ((saveCount > 0) && string.IsNullOrEmpty(cArgs.FileName))
                            {
                                saveFileSuffix = saveCount.ToString("0000");
                            }
                            saveCount++;
                        }

                        //保存する
                        try
                        {
                            // A missing stream stops the whole batch with Error, while the files
                            // already written are kept.
                            using (var someStream = item.GetSomeStream)
                            {
                                if (someStream == null)
                                {
                                    ret = new CommonInputThreadResult(EnumThreadResult.Failed, ImageFileResult.Error);
                                    break;
                                }
                                // An item whose bitmap cannot be created is skipped with no error,
                                // and the progress still advances for it.
                                var sourceBitmap =  CommonUtility.CreateBitmapImage(someStream, Size.Empty);
                                if (sourceBitmap != null)
                                {
                                    //ここでメタデータを付加
                                    var posInfo = MovieCaptureController.ConvertLongPosToTimeSpan(item.PosValue);
                                    // The frame position is passed as whole seconds, rounded down;
                                    // for example 83.9 s becomes 83.
                                    var saveTargetBitmap = CreateBitmapSourceWithExifMetadata(
                                        sourceBitmap, cArgs.MovieFilePath, (int)Math.Floor(posInfo.TotalSeconds));

                                    // The suffix comes after the user's name and before the
                                    // extension.
                                    string fullPath = Path.Combine(cArgs.DirectoryPath,
                                        cArgs.FileName + saveFileSuffix + ".jpg");

                                    var result = SaveToFile(fullPath, saveTargetBitmap);
                                    if (result != ImageFileResult.Success)
                                    {
                                        ret = new CommonInputThreadResult(EnumThreadResult.Failed, result);
                                        break;
                                    }
                                }
                            }
                        }
                        catch (UnauthorizedAccessException)
                        {
                            //下位から Exception 送出された場合に「書込権限なし」の可能性を見る
                            ret = new CommonInputThreadResult(EnumThreadResult.Failed, ImageFileResult.NoAccessPerm);
                            // Access denied from the stream, bitmap or metadata steps stops the
                            // batch as NoAccessPerm; exceptions inside SaveToFile are already
                            // turned into result codes there.
                            return ret; //この場合は中止する
                        }
                        catch (Exception)
                        {
                            // Any other exception also stops the batch, as a general Error.
                            ret = new CommonInputThreadResult(EnumThreadResult.Failed, ImageFileResult.Error);
                            return ret; //この場合は中止する
                        }

                        // Progress counts only items that reached this point, starting at 1 after
                        // the first item.
                        cArgs.WaitWindow.CountHandler(progress, cArgs.Images.Count);
                        progress++;
                    }
                }
            }
            catch (Exception)
            {
                // Catches failures outside the per-item handling, for example a null cArgs or
                // Images.
                ret = new CommonInputThreadResult(EnumThreadResult.Failed, ImageFileResult.Error);
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// Exif メタデータとサムネイルを付加した BitmapSource を作成する
        /// </summary>
        /// <param name="source"></param>
        /// <param name="originalFilePath"></param>
        /// <param name="additionalSeconds"></param>
        /// <returns></returns>
        private BitmapSource CreateBitmapSourceWithExifMetadata(BitmapSource source, string originalFilePath, int additionalSeconds)
        {
            //Exif 情報の設定

            //まずは素のメタタグを作る
            BitmapMetadata metaData = new BitmapMetadata("jpg");
            //jpeg:Make: メーカー名
            if (!metaData.ContainsQuery(ExifPrimaryImageDataQuery.Make))
                metaData.SetQuery(
                    VAImageMetadataDictionary.GetWriteableQuery(ExifPrimaryImageDataQuery.Make), 
                    "Selnevel");

            //jpeg:XResolution: "入力画像の横解像度"
            if (!metaData.ContainsQuery(ExifPrimaryImageDataQuery.XResolution))
            {
                //なければ、メタデータ(JFIF) から 上位 32bit が分母(1)、下位 32bit が分子
                ulong val = 0UL;
                // The metadata object was created just above; adding 4294967296 sets the upper 32
                // bits to 1, so a density of 96 becomes a value with 96 in the low half and 1 in
                // the high half.
                if (metaData.ContainsQuery(JfifQuery.XDensity))
                {
                    var data = metaData.GetQuery(JfifQuery.XDensity);
                    // checked makes an overflow throw instead of wrapping; the exception then ends
                    // the current save as an error.
                    val = checked((ulong)data + 4294967296UL);
                }
                else
                {
                    //72dpi
                    val = 4294967368UL;
                }

                metaData.SetQuery(
                    VAImageMetadataDictionary.GetWriteableQuery(ExifPrimaryImageDataQuery.XResolution),
                    val);
            }

            //jpeg:YResolution: "入力画像の縦解像度"
            if (!metaData.ContainsQuery(ExifPrimaryImageDataQuery.YResolution))
            {
                //なければ、メタデータ(JFIF) から 上位 32bit が分母(1)、下位 32bit が分子
                ulong val = 0UL;
                if (metaData.ContainsQuery(JfifQuery.YDensity))
                {
                    var data = metaData.GetQuery(JfifQuery.YDensity);
                    // Same packing as XResolution: density in the low 32 bits, 1 in the high 32
                    // bits.
                    val = checked((ulong)data + 4294967296UL);

                }
                else
                {
                    //72dpi
                    val = 4294967368UL;
                }

                metaData.SetQuery(
                    VAImageMetadataDictionary.GetWriteableQuery(ExifPrimaryImageDataQuery.YResolution),
                    val);
            }

            //jpeg:ResolutionUnit: "Inch(2)" -> 2
            if (!metaData.ContainsQuery(ExifPrimaryImageDataQuery.ResolutionUnit))
                metaData.SetQuery(
                    VAImageMetadataDictionary.GetWriteableQuery(ExifPrimaryImageDataQuery.ResolutionUnit),
                    (ushort)2);

            //jpeg:Software: "ソフトウェア名"
            metaData.SetQuery(
                VAImageMetadataDictionary.GetWriteableQuery(ExifPrimaryImageDataQuery.Software), ApplicationEnvironment.ShortApplicationName);

            //jpeg:YcbcrPositioning: YcbcrSubSampling -> YcbcrPositioning : Centered(2) , Co-sited(1) 
            //初期値は Co-sited(1) で、2:1 の場合だけ Centered(2) とする
            var posValue = metaData.GetQuery(ExifPrimaryImageDataQuery.YcbcrSubSampling);
            // Positioning is 2 only when subsampling reads exactly {2, 1}; a missing or other
            // value keeps 1.
            ushort[] posValues = posValue as ushort[];
            ushort pos = 1;
            if ((posValues != null) && (posValues[0] == 2) && (posValues[1] == 1))
            {
                pos = 2;
            }
            metaData.SetQuery(
                VAImageMetadataDictionary.GetWriteableQuery(ExifPrimaryImageDataQuery.YcbcrPositioning),
                pos);

            //jpeg:DateTime: "yyyy:MM:dd HH:mm:ss" 24時間表示
            string result = DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss");
            // The same save-time string is also used for DateTimeOriginal and DateTimeDigitized
            // below when those are absent, so all three hold the time of saving, not the frame
            // time.
            metaData.SetQuery(
                VAImageMetadataDictionary.GetWriteableQuery(ExifPrimaryImageDataQuery.DateTime),
                result);

            //jpeg:ExifVersion : 0230   4char BitmapMetadataBlob で書き込み
            if (!metaData.ContainsQuery(ExifPrivateTagQuery.ExifVersion))
                metaData.SetQuery(
                    VAImageMetadataDictionary.GetWriteableQuery(ExifPrivateTagQuery.ExifVersion), 
                    new BitmapMetadataBlob(new byte[] { 48, 50, 51, 48 }));

            //jpeg:DateTimeOriginal: "2014:12:03 08:32:27"
            if (!metaData.ContainsQuery(ExifPrivateTagQuery.DateTimeOriginal))
                metaData.SetQuery(
                    VAImageMetadataDictionary.GetWriteableQuery(ExifPrivateTagQuery.DateTimeOriginal), 
                    result);

            //jpeg:DateTimeDigitized: "2014:12:03 08:32:27" 
            if (!metaData.ContainsQuery(ExifPrivateTagQuery.DateTimeDigitized))
                metaData.SetQuery(
                    VAImageMetadataDictionary.GetWriteableQuery(ExifPrivateTagQuery.DateTimeDigitized), 
                    result);

            //jpeg:ComponentsConfiguration: "YCbCr(123) 0"  4byte
            metaData.SetQuery(
                VAImageMetadataDictionary.GetWriteableQuery(ExifPrivateTagQuery.ComponentsConfiguration),
                new BitmapMetadataBlob(new byte[] { 1, 2, 3, 0 }));

            //jpeg:FlashpixVersion: 0100   4byte
            if (!metaData.ContainsQuery(ExifPrivateTagQuery.FlashpixVersion))
                metaData.SetQuery(
                    VAImageMetadataDictionary.GetWriteableQuery(ExifPrivateTagQuery.FlashpixVersion),
                    new BitmapMetadataBlob(new byte[] { 48, 49, 48, 48 }));

            //カラースペースは 1 sRGB 固定
            metaData.SetQuery(
                VAImageMetadataDictionary.GetWriteableQuery(ExifPrivateTagQuery.ColorSpace),
                (ushort)1);
            //jpeg:PixelXDimension: "1280"
            metaData.SetQuery(
                VAImageMetadataDictionary.GetWriteableQuery(ExifPrivateTagQuery.PixelXDimension),
                (uint)source.PixelWidth);
            //jpeg:PixelYDimension: "960"
            metaData.SetQuery(
                VAImageMetadataDictionary.GetWriteableQuery(ExifPrivateTagQuery.PixelYDimension),
                (uint)source.PixelHeight);

            //サムネイルイメージを作るために、テンポラリファイルに出力して、開き直す

            //サムネイルイメージ作業用仮ファイル　保存先とファイル名
            string thumbnailFilefolderPath =
                Path.Combine(MovieCaptureController.Instance.TempFolderPath, "thumbnail");
            // All thumbnail work files go under the controller's temp folder, in a thumbnail
            // subfolder created on first use.
            if (!Directory.Exists(thumbnailFilefolderPath))
            {
                Directory.CreateDirectory(thumbnailFilefolderPath);
            }
            
            //ファイル名は乱数を含む ex) Temp/thumbnail/2910934e.0zk.jpg
            string thumbnailFileName =
                Path.Combine(thumbnailFilefolderPath, Path.GetRandomFileName() + ".jpg");

            //仮保存対象
            BitmapSource thumbnailSourceBitmap = null;

            //保存処理
            if (ImageFileUtility.SaveToJpeg(thumbnailFileName, source) == ImageFileResult.Success)
            {
                //長辺が 160 になるようにサムネイルイメージをリサイズ処理
                Size frameSize = new Size(160, 0);
                // A zero in the size is left for CreateBitmapImage to fill in. Landscape images
                // get width 160, and portrait or square ones get height 160; for example 1280x960
                // uses the width, and 960x960 uses the height.
                if (source.Width <= source.Height)
                {
                    frameSize.Width = 0;
                    frameSize.Height = 160;
                }
                // The thumbnail is read back from the temporary JPEG written from source just
                // above, not taken from source directly.
                BitmapImage resizedSource = CommonUtility.CreateBitmapImage(thumbnailFileName, frameSize);
                // The thumbnail is set to 72 dpi in both directions.
                thumbnailSourceBitmap = ImageFileUtility.ConvertBitmapSourceResolution(resizedSource, 72, 72);
            }
            // If the temporary save failed, thumbnailSourceBitmap is still null and the frame is
            // built with the metadata but no thumbnail.
            return BitmapFrame.Create(source, thumbnailSourceBitmap, metaData, null);
        }

        /// <summary>
        /// Turns exceptions into result codes, so callers get PathTooLong or Error instead of an
        /// exception; the path actually written may differ from fullPath after the duplicate check.
        /// </summary>
        private ImageFileResult SaveToFile(string fullPath, BitmapSource source)
        {
            try
            {
                ImageFileResult saveResult = ImageFileResult.Success;

                // The duplicate check runs just before the write, so any name collision is handled
                // per file at the moment each file is written.
                try
                {
                    //ファイル名重複チェック
                     fullPath = CommonUtility.CheckDupAndEntailsNumber(fullPath);

                    //jpgで保存
                    saveResult = ImageFileUtility.SaveToJpeg(fullPath, source);
                }
                catch (PathTooLongException)
                {
                    // PathTooLongException gets its own result because ShowErrorDialog shows a
                    // specific message for it.
                    return ImageFileResult.PathTooLong;
                }
                catch (Exception)
                {
                    return ImageFileResult.Error;
                }
                return saveResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //ファイル名フォルダ選択状態更新
        private void UpdateControls()
        {
            // Save is disabled when the drive of the base folder is not ready or the name is
            // blank. Text made only of ideographic spaces (U+3000) counts as whitespace for
            // IsNullOrWhiteSpace, yet the Contains check keeps Save enabled for it.
            try
            {
                //保存先のフォルダ名が不正のとき、実行ボタンを不活性へする
                if (!ImageFileUtility.IsDriveReady(BaseDirectoryPath) || 
                    ((string.IsNullOrWhiteSpace(FileName.Text) && !FileName.Text.Contains("\u3000"))))
                {
                    SaveButton.IsEnabled = false;
                }
                else
                {
                    SaveButton.IsEnabled = true;
                }

                //コントロール更新
                if (this.SaveAsMovieFileNameIsChecked)
                {
                    // Same path rule as SaveAsMovieFileNameCheckBoxChangedEvent; for example base
                    // D:\Cap with movie D:\Cap\run1.avi gives D:\Cap\run1.
                    FileSavePath.Text = Path.Combine(BaseDirectoryPath, Path.GetFileNameWithoutExtension(this.MoviePath));
                }
                else
                {
                    FileSavePath.Text = BaseDirectoryPath;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //保存失敗エラー表示
        private void ShowErrorDialog(ImageFileResult result)
        {
            try
            {
                // SaveWithWaitWindow and SaveButton_Click call this method; when it is called from
                // another thread, Invoke runs it again synchronously on the UI thread and returns
                // only after the message is closed.
                if (!Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        ShowErrorDialog(result);
                    });
                    return;
                }

                // The message is owned by the topmost modal window, which after Hide may not be
                // this dialog.
                Window dialog = WindowUtilities.GetTopModalWindow();

                //保存失敗
                switch (result)
                {
                    case ImageFileResult.NotExist:
                    case ImageFileResult.NoAccessPerm:
                    case ImageFileResult.ReadOnly:
                        {
                            //保存時のエラーダイアログ
                            MessageUtility.ShowErrorMessage(dialog, ErrorKind.SaveNotExistOrNoAccessPermOrReadOnly);
                            break;
                        }
                    case ImageFileResult.NotRegularFile:
                        {
                            //保存時のエラーダイアログ
                            MessageUtility.ShowErrorMessage(dialog, ErrorKind.SaveNotFile);
                            break;
                        }
                    // A duplication result is reported with the file-count-over message, not a
                    // plain save error.
                    case ImageFileResult.Duplication:
                        {
                            //保存時のエラーダイアログ
                            MessageUtility.ShowErrorMessage(dialog, ErrorKind.SaveQuestionFileCountOver);
                            break;
                        }
                    case ImageFileResult.PathTooLong:
                        {
                            //保存時は特別なエラー内容を出す
                            MessageUtility.ShowErrorMessage(dialog, ErrorKind.SavePathTooLong);
                            break;
                        }
                    case ImageFileResult.ExistMovieFile:
                        {
                            //保存時に動画ファイルがある場合特別なエラー内容を出す
                            MessageUtility.ShowErrorMessage(dialog, ErrorKind.SaveExistMovieFile);
                            break;
                        }
                    case ImageFileResult.Success:
                        {
                            //発動しない
                            break;
                        }
                    default:
                        {
                            //保存時のエラーダイアログ
                            MessageUtility.ShowErrorMessage(dialog, ErrorKind.Save);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 依存プロパティのチェックボックスのイベントハンドラ

        /// <summary>
        /// SaveAsMovieFileName のチェックボックスの状態に変更があったときに、画面の保存先のパスの状態を変更する
        /// </summary>
        private void SaveAsMovieFileNameCheckBoxChangedEvent()
        {
            try
            {
                // Only FileSavePath is changed here; BaseDirectoryPath stays as it is, so turning
                // the option off returns to the plain base folder.
                if (this.SaveAsMovieFileNameIsChecked)
                {
                    FileSavePath.Text = Path.Combine(BaseDirectoryPath, Path.GetFileNameWithoutExtension(this.MoviePath));
                }
                else
                {
                    FileSavePath.Text = BaseDirectoryPath;
                }
            }
            catch (Exception ex)
            {
                MessageUtility.ShowExceptionMessage(this, ex);
            }
        }

        /// <summary>
        /// Static property-changed callback registered in the dependency property metadata; it
        /// forwards to the instance on which the value changed.
        /// </summary>
        private static void SaveAsMovieFileNameCheckBoxChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SaveOptionDialog dialog = sender as SaveOptionDialog;
            try
            {
                // Returns when sender is not a SaveOptionDialog, so nothing is called on a null
                // dialog.
                if (dialog is SaveOptionDialog == false)
                {
                    return;
                }
                dialog.SaveAsMovieFileNameCheckBoxChangedEvent();
            }
            catch (Exception ex)
            {
                MessageUtility.ShowExceptionMessage(dialog, ex);
            }
        }

        #endregion

    }
}
