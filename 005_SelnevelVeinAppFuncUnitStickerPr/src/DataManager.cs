/*
 * Holds the sticker-print edit state and connects this assembly's page and picture-slot managers
 * to the shared edit framework. The constructor installs factory delegates that create the sticker
 * PageManager and PictureSlotManager, and Initialize overrides the lookup of the positioning image
 * used for printing. When all-page insertion is requested, ShowDetailSettings records the current
 * pages and slots as an undo step, then hands the photo list to PageManager. The undo and redo
 * methods form a cycle. Running an undo first records the current state as a redo step, then
 * restores the earlier snapshot. Running a redo first stacks a new undo step, then restores the
 * redo snapshot.
 */
#region using ステートメント
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Commands;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.Helper.Template;
#endregion

namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main
{
    /// <summary>
    /// フォトステッカー メインのデータ管理クラス
    /// </summary>
    public class DataManager : DataManagerBase
    {
        #region プロパティ

        /// <summary>
        /// 全ページ挿入フラグ
        /// </summary>
        public bool AllInOneCheck { set; get; }

        /// <summary>
        /// ステッカー設定のインスタンスを保持するプロパティ
        /// </summary>
        public PictureSlotStickerSettings StickerSettings { get; set; }

        /// <summary>
        /// CO表示用のカンバスの一覧リストを取得するプロパティ
        /// </summary>
        public new Collection<SlotCanvas> GetSlotCanvasList
        {
            // The member is hidden with new, so only callers that hold this DataManager type get
            // the current page's PictureSlotList; calls made through DataManagerBase reach the
            // base member instead.
            get
            {
                return PageManager.CurrentPage.PictureSlotList;
            }
        }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataManager()
        {
            // ページ作成デリゲートの設定
            CreatePageManager = () =>
            {
                // The factory assigns the PageManager property and returns the result of its
                // Initialize, so the caller learns whether page setup with ProjectSavePath
                // succeeded.
                PageManager = new PageManager();
                return PageManager.Initialize(this, this.ProjectSavePath);
            };
            // ピクチャースロット作成デリゲートの設定
            CreatePictureSlotManager = () =>
            {
                PictureSlotManager = new PictureSlotManager();
                // The picture-slot manager is initialized with the base-unit controller rather
                // than a path, and this delegate returns no result.
                PictureSlotManager.Initialize(this, BaseUnitController);
            };
            // ステッカー用の設定を初期化
            StickerSettings = new PictureSlotStickerSettings();
            // 自動再生で使用する画像パスのリストを取得するデリゲートには自分で作ったものを入れる
            GetAutoFlowImagePathList = GetAutoFlowImagePathLIstFromPictureSlot;

        }
        #endregion

        #region メソッド

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="addOnMainAccessor">Addon(Main)のアクセサ</param>
        /// <param name="manager">プロジェクトのインスタンス</param>
        /// <returns>実行結果</returns>
        public override bool Initialize(IAddOnMainAccessor addOnMainAccessor, ProjectManager manager)
        {
            // LauncherButtonの表示各ファンクションによって独自
            DisableLauncherButtons = LauncherButtonKinds.ButtonHome | LauncherButtonKinds.ButtonAddPage |  LauncherButtonKinds.ButtonTemplate;

            // DisableLauncherButtons is set before the base call, while NoScaling and
            // GetPositioningInfo are set after it, so those two replace whatever the base
            // Initialize assigned.
            bool result = base.Initialize(addOnMainAccessor, manager);
            // ステッカーの場合に変倍無効に設定
            NoScaling = true;
            // 印刷用位置決め画像取得デリゲートの上書き
            GetPositioningInfo = new GetPositioningInfoDelegate(() =>
            {
                // The delegate returns null, meaning no positioning image, when the theme names no
                // bitmap or when that bitmap is absent from the project's template/cpx/thmb
                // folder.
                Selnevel.VeinApp.Helper.Printing.PositioningInfo positionInfo = null;
                // 現在のテンプレートで使用している位置決め用ビットマップの取得
                string positionImage = ThemeUtility.GetPrtPositionBmpName(PageManager.WorkManager.GetUsingCpxFileName((ProjectSavePath)),SelectPaperSize, SelectPaperDirection.ToString(), ProjectSavePath);
                if (!String.IsNullOrEmpty(positionImage))
                {
                    String path = System.IO.Path.Combine(this.ProjectSavePath, "template", "cpx", "thmb", positionImage);
                    if (File.Exists(path))
                    {
                        ImageSource source = null;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                // The file is copied into a MemoryStream sized to the file's
                                // length, so the FileStream can be closed before decoding starts.
                                ms.SetLength(fs.Length);
                                fs.Read(ms.GetBuffer(), 0, (int)fs.Length);
                                ms.Flush();
                            }
                            // BitmapCacheOption.OnLoad makes Create decode the whole image at
                            // once, which lets the MemoryStream be disposed when the using block
                            // ends.
                            source = System.Windows.Media.Imaging.BitmapFrame.Create(ms, System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile | System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                        }
                        // ピクチャースロットに位置決め画像用の矩形を描画している関係上、必ず位置決め移動値の重心位置は固定となるため。
                        positionInfo = new Selnevel.VeinApp.Helper.Printing.PositioningInfo(source, -2000, 2000, -2000, 2000);
                    }
                }
                return positionInfo;
            });

            return result;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void Uninitialize()
        {
            base.Uninitialize();
            StickerSettings = null;
        }

        /// <summary>
        /// ステッカー詳細設定画面を開く処理
        /// </summary>
        public override void ShowDetailSettings()
        {
            try
            {
                StickerSettingDialog dialog = new StickerSettingDialog();
                dialog.Initialize(this.StickerSettings);
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                // ShowDialog returns true only when the dialog is accepted; cancelling leaves
                // StickerSettings and AllInOneCheck as they were.
                if (dialog.ShowDialog() == true)
                {
                    this.StickerSettings = dialog.ManagedData;
                    AllInOneCheck = StickerSettings.AllInOneCheck;
                    // 全ページ挿入のチェックが入手された場合はそれを実行する
                    var pm = this.PageManager as PageManager;
                    // The all-page insert lives on this assembly's PageManager, so with any other
                    // page manager type nothing is inserted.
                    if (pm != null && StickerSettings.AllInOneCheck == true)
                    {
                        Collection<string> c = new Collection<string>();
                        // The full paths are collected, as every slot holds them.
                        foreach (var f in PreviewListAllPicturePath)
                        {
                            System.IO.FileInfo fi = new System.IO.FileInfo(f);
                            if (fi != null)
                            {
                                c.Add(fi.FullName);
                            }
                        }
                        if (c.Count > 0)
                        { 
                            // 全ページ挿入前にCOの差配管理を行う
                            var undoNumber = this.GetUndoNumber;
                            // The snapshot is taken before SetPictureAllPagePictureSlot changes
                            // pages and slots, so undoing returns to the state before the insert.
                            // callRedo is passed as false here, while the redo path passes true.
                            this.StackStickerPrintUndoCommand(undoNumber, false);
                            pm.SetPictureAllPagePictureSlot(c);
                            // Only the dialog data's flag is cleared; the DataManager's own
                            // AllInOneCheck, copied above, keeps its value.
                            StickerSettings.AllInOneCheck = false;
                        }
                    }
                }
            }
            catch (System.OutOfMemoryException)
            { 
                // エラー表示
                MessageUtility.ShowMessage(CommonEditResult.ALL_IN_ONE_ERROR);
            }
            catch (System.IO.IOException)
            {
                // エラー表示
                MessageUtility.ShowMessage(CommonEditResult.ERROR);
            }
        }

        /// <summary>
        /// 全ページのピクチャースロットに写真を挿入する
        /// </summary>
        /// <param name="pageId">変更対象のページID</param>
        /// <param name="path">挿入する写真のパス</param>
        public void SetPictureAllPagePictureSlot(string pageId, string path)
        {
            var m = this.PictureSlotManager as PictureSlotManager;
            if (m != null)
            {
                m.SetPictureAllPagePictureSlot(pageId, path);
            }
        }

        /// <summary>
        /// ページサムネイルの再書き出しを行う。
        /// </summary>
        public void RedrawPageThumbnail()
        {
            this.PageManager.RedrawPageThumbnail();
        }

        /// <summary>
        /// ステッカー印刷のUndo処理を積む。
        /// </summary>
        /// <param name="undoNo">印刷Undoの番号</param>
        /// <param name="callRedo">Redoを積むかどうか 初回を積む場合はtrue </param>
        public void StackStickerPrintUndoCommand(int undoNo, bool callRedo)
        {
            PageManager pageManager = this.PageManager as PageManager;
            PictureSlotManager pictureSlotManager = PictureSlotManager as PictureSlotManager;

            // Handlers on a multicast delegate run in the order they were added. SetRedoData
            // therefore records the current state as a redo step before the page and slot handlers
            // overwrite it with the undo snapshot.
            UndoCommand undo = new UndoCommand();
            // RedoNumber
            undo.UndoExecuteMethod += SetRedoData;
            // ページ系結果の退避
            undo.UndoExecuteMethod += pageManager.UndoStickerPrintPageData;
            // ピクチャースロット系処理
            undo.UndoExecuteMethod += pictureSlotManager.UndoStickerPrintPictureSlotData;
            // undoのNumberを設定する。
            undo.Number = this.GetUndoNumber;
            // 現在のデータをUndo用に退避する
            SetUndoData(undoNo);
            // undoNo keys the stored snapshot, while the command itself carries GetUndoNumber,
            // read again when it is built.
            StackUndoCommand(undo, callRedo);
        }

        /// <summary>
        /// Undoコマンドを積む
        /// </summary>
        /// <param name="redoNumber">Redoの番号</param>
        internal void StackUndoCommand(int redoNumber)
        {
            // 最初に戻すときと同じUndoNumberを利用する。
            var number = this.GetUndoNumber;
            // Stacks a new undo step under the current GetUndoNumber with callRedo set to true. As
            // the first redo handler, it records the present state before the page and slot redo
            // handlers restore theirs.
            this.StackStickerPrintUndoCommand(number, true);
        }

        /// <summary>
        /// ステッカー印刷のRedo処理を積む
        /// </summary>
        /// <param name="redoNo">Redoの番号</param>
        public void StackStickerPrintRedoCommand(int redoNo)
        {

            PageManager pageManager = this.PageManager as PageManager;
            PictureSlotManager pictureSlotManager = PictureSlotManager as PictureSlotManager;

            RedoCommand redo = new RedoCommand();
            //過去に戻したように見せるための処理を定義
            redo.RedoExecuteMethod += StackUndoCommand;
            // ページ系結果の退避
            redo.RedoExecuteMethod += pageManager.RedoStickerPrintPageData;
            // ピクチャースロット系処理
            redo.RedoExecuteMethod += pictureSlotManager.RedoStickerPrintPictureSlotData;
            // The redo snapshot and this command share redoNo, which the page and slot redo
            // handlers look up without the one-step offset that the undo handlers apply.
            redo.Number = redoNo;
            // 現在のデータをRedoStackに積む
            StackRedoCommand(redo);
        }

        /// <summary>
        /// Undo用のデータを積む
        /// </summary>
        /// <param name="undoNumber">UndoNumber</param>
        public void SetUndoData(int undoNumber)
        {
            //まず、ページ情報/ピクチャースロット/ファイル，ページを保持しておく
            PageManager pageManager = this.PageManager as PageManager;
            // Both managers key their snapshot by the same number, so a later undo restores pages
            // and slots from one matching step.
            PictureSlotManager pictureSlotManager = PictureSlotManager as PictureSlotManager;

            //ページ情報の保持
            pageManager.SetUndoPageStackData(undoNumber);
            //ピクチャースロットの退避
            pictureSlotManager.SetUndoStackData(undoNumber);
        }

        /// <summary>
        /// Redo用のデータを積む
        /// </summary>
        /// <param name="redoNumber">RedoNumber</param>
        public void SetRedoData(int redoNumber)
        {
            // A number below 1 stops before anything is saved, and so does missing page data or
            // missing slot data; in those cases no redo step is stacked at all.
            if (redoNumber < 1)
            {
                return;
            }

            PageManager pageManager = this.PageManager as PageManager;
            PageDataBase pageData = pageManager.PageData;
            if (pageData == null)
            {
                return;
            }

            PictureSlotManager pictureSlotManager = PictureSlotManager as PictureSlotManager;
            PictureSlotData pictureData = pictureSlotManager.ManagedData;
            if (pictureData == null)
            {
                return;
            }

            // まず、ページ情報/ピクチャースロット/ファイル，ページを保持しておく
            redoNumber = this.GetRedoNumber;

            //ページ情報の保持
            pageManager.SetRedoPageStackData(redoNumber);
            //ピクチャースロットの退避
            pictureSlotManager.SetRedoStackData(redoNumber);

            // The incoming number only serves the guard above. The snapshots were stored under the
            // value read again from GetRedoNumber, and that same value goes into the redo command
            // so its handlers find them.
            StackStickerPrintRedoCommand(redoNumber);
        }

        #endregion メソッド

    }
}
