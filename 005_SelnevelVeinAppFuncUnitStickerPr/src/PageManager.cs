/*
 * Manages the sticker pages: it keeps undo and redo snapshots of the page list, and it gives each
 * page one photo when all-page insertion runs. SetPictureAllPagePictureSlot stores the path list
 * in a field and starts SetPicture through the busy-window worker. SetPicture removes surplus
 * pages and adds missing ones. It then places each photo in its page's picture slots through
 * DataManager and PictureSlotManager, and rebuilds the page thumbnails. The undo and redo
 * dictionaries are filled by the Set...StackData methods and emptied one entry at a time as each
 * matching restore runs, so each snapshot number is used once.
 */
#region using ステートメント
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;

#endregion ステートメント

namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main
{
    /// <summary>
    /// ページの管理クラス
    /// </summary>
    public class PageManager : PageManagerBase
    {
        #region メンバ変数

        /// <summary>
        /// ページIDのベース文字列
        /// </summary>
        private const string pageIdBaseStr = "WorkPage";

        /// <summary>
        /// 全ページ挿入を行うPictureSlotの画像パスのリスト
        /// </summary>
        private Collection<string> pictureFileNameList;

        /// <summary>
        /// ページ情報
        /// </summary>
        private PageDataBase _PageData;
        #endregion メンバ変数

        #region プロパティ
        /// <summary>
        /// ステッカー専用に拡張したページ情報のデータクラス
        /// </summary>
        public new PageDataBase PageData
        {
            // Returns the explicitly assigned page data when one was set, and otherwise the result
            // of ExtractionData.
            get
            {
                PageDataBase data = new PageDataBase();
                if (_PageData == null)
                {
                    data = this.ExtractionData();
                }
                else
                {
                    data = _PageData;
                }
                return data;
            }
            set
            {
                _PageData = value;
            }
        }
        #endregion プロパティ

        /// <summary>
        /// Undoのページ情報のリスト
        /// </summary>
        private Dictionary<int, PageDataBase> undoPageData = new Dictionary<int, PageDataBase>();

        /// <summary>
        /// Redoのページ情報のリスト
        /// </summary>
        private Dictionary<int, PageDataBase> redoPageData = new Dictionary<int, PageDataBase>();

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PageManager()
        {
        }
        #endregion コンストラクタ

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="parent">データマネージャインスタンス</param>
        /// <param name="addOnPath">AddonPath</param>
        /// <returns>実行結果</returns>
        public override bool Initialize(DataManagerBase parent, string addOnPath)
        {
            // CreateNewPageWorkMethod is assigned after base.Initialize, so it replaces any value
            // the base set.
            bool result = base.Initialize(parent, addOnPath);
            // 画像が挿入されたテキストページを積むデリゲードを設定
            this.CreateNewPageWorkMethod = WorkManager.CreateNewPageWorkForAllImage;

            return result;
        }

        /// <summary>
        /// Undo用に退避したページ情報を復元する
        /// </summary>
        /// <param name="undoNumber">Undoのステック番号</param>
        public void UndoStickerPrintPageData(int undoNumber)
        {
            // The undo number runs one ahead of the snapshot key: a call with 3 restores the
            // snapshot stored under 2, and a result of 0 or less returns with no change.
            undoNumber--;

            if (undoNumber <= 0)
            {
                //最初にさかのぼった場合、当該関数は呼ばれないので無視してよい
                return;
            }

            // ContainsKey has already ruled out a missing key, so the TryGetValue branch below
            // finds the entry, which is then removed; each snapshot can therefore be restored at
            // most once.
            if (!undoPageData.ContainsKey(undoNumber))
            {
                //対応する退避データがない場合は何もしない
                return;
            }

            // 1つ前の退避情報
            PageDataBase oldData = null;
            //現在の退避リストから該当礼文を取得する

            if (undoPageData.TryGetValue(undoNumber, out oldData))
            {
                // 初期化してから ページマネージャの管理データに保持
                base.ManagedData = null;
                base.ManagedData = oldData.Clone();

                // ページデータに連動するページサムネイルを消す
                this.DeletePageThumbnailFile();
            }
            //リストから退避データ削除
            undoPageData.Remove(undoNumber);
        }

        /// <summary>
        /// Redo用に退避したページ情報を復元する
        /// </summary>
        /// <param name="redoNumber">Redoのステップ番号</param>
        public void RedoStickerPrintPageData(int redoNumber)
        {
            // Redo numbers are used as stored, with no offset. A number of zero or less, or one
            // with no snapshot, leaves the page data unchanged.
            if (redoNumber <= 0)
            {
                return;
            }

            if (!redoPageData.ContainsKey(redoNumber))
            {
                return;
            }

            // 1つ前の退避情報
            PageDataBase oldData = null;
            //現在の退避リストから該当礼文を取得する

            if (redoPageData.TryGetValue(redoNumber, out oldData))
            {

                base.ManagedData = null;
                base.ManagedData = oldData.Clone();

                // ページデータに連動するページサムネイルを消す
                this.DeletePageThumbnailFile();
            }
            // Removing the entry keeps a redo number from being restored twice, and lets the same
            // number be added again later without Add throwing.
            redoPageData.Remove(redoNumber);
        }

        /// <summary>
        /// undo情報を保持する
        /// </summary>
        /// <param name="undoNumber">Undoの番号</param>
        public void SetUndoPageStackData(int undoNumber)
        {
            // Builds a new PageDataBase from GetPageDetailData for every page, plus the current
            // page ID, rather than storing ManagedData itself.
            PageDataBase pageData = new PageDataBase();
            foreach (var page in ManagedData.DetailData)
            {
                pageData.DetailData.Add(ManagedData.GetPageDetailData(page.PageId, true));
            }
            // 現在のCurrentPageIDを保持
            pageData.CurrentPageId = ManagedData.CurrentPageId;
            // Dictionary.Add throws on a key that already exists, so a number must not be stored
            // again before its restore removes it.
            undoPageData.Add(undoNumber, pageData);
        }

        /// <summary>
        /// redo情報を保持する
        /// </summary>
        /// <param name="redoNumber">Redoの番号</param>
        public void SetRedoPageStackData(int redoNumber)
        {
            PageDataBase pageData = new PageDataBase();
            foreach (var page in ManagedData.DetailData)
            {
                pageData.DetailData.Add(ManagedData.GetPageDetailData(page.PageId, true));
            }
            // 現在のCurrentPageIDを保持
            pageData.CurrentPageId = ManagedData.CurrentPageId;
            // The same rule as the undo store applies: a redo number that is already held makes
            // Add throw.
            redoPageData.Add(redoNumber, pageData);
        }

        /// <summary>
        /// 全ページにピクチャースロットに写真を挿入する
        /// </summary>
        /// <param name="pathList">挿入する写真のパスのリスト</param>
        public void SetPictureAllPagePictureSlot(Collection<string> pathList)
        {
            // A null list returns at once. Otherwise the list is kept in pictureFileNameList,
            // which SetPicture reads, so it must be set before the worker starts.
            if (pathList == null)
            {
                return;
            }
            // 挿入する写真のパスを保持する
            pictureFileNameList = pathList;
            // ビジー画面を表示して写真を挿入する
            DataManagerBase.WaitWorkerExecute(0, SetPicture);
        }

        /// <summary>
        /// ビジー画面で実行するワーカに登録する処理
        /// </summary>
        /// <param name="sender">ワーカから送られたオブジェクト</param>
        /// <param name="eventArgs">ワーカから送られたイベントデータ</param>
        private void SetPicture(Object sender, DoWorkEventArgs eventArgs)
        {
            // Nothing runs without a MessageWindowWorker argument. The page and thumbnail work is
            // sent to the message window's Dispatcher with Invoke, which blocks this worker thread
            // until that work finishes.
            MessageWindowWorker wk = eventArgs.Argument as MessageWindowWorker;
            if (wk != null)
            {
                // 終了処理時に渡されるイベントデータに、引数で渡されたワーカを設定します。
                eventArgs.Result = wk;
                // メッセージウィンドウのディスパッチャに終了処理を登録します。
                wk.MessageWindow.Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    // ページビューにあるサムネイルをすべて削除する
                    DocumentView.DeleteThumbnail();

                    DataManager m = DataManager as DataManager;
                    if (m != null)
                    {
                        // Removes pages from the end toward index 1 until the page count is at
                        // most the smaller of the photo count and AddPageMaxNumber. The index
                        // stops above 0, so the first page is always kept. With five pages and two
                        // photos, indexes 4, 3 and 2 are removed, and the loop stops with two
                        // pages.
                        for (int index = this.ManagedData.DetailData.Count - 1; index > 0; index--)
                        {
                            int pageMaxCount = pictureFileNameList.Count < CommonEditConstants.AddPageMaxNumber ? pictureFileNameList.Count : CommonEditConstants.AddPageMaxNumber;
                            // 最初のページ以降のページを削除する
                            if (this.ManagedData.DetailData.Count <= pageMaxCount)
                            {
                                break;
                            }

                            String pageId;
                            // The ID is copied before RemoveAt so that the matching thumbnail can
                            // still be deleted afterwards; an empty ID becomes null.
                            pageId = String.IsNullOrEmpty(this.ManagedData.DetailData[index].PageId) ? null : String.Copy(this.ManagedData.DetailData[index].PageId);
                            this.ManagedData.DetailData.RemoveAt(index);
                            DocumentView.DeleteThumbnail(pageId);
                        }
                        base.DataManager.ClearPictureSlotEditForAllSlot();
                        // Photos go one per page, in list order. The loop stops with
                        // PAGE_INSERT_LIMIT after AddPageMaxNumber photos, and with UPDATE_LIMIT
                        // once the picture-slot insert limit is reached, whether that happens
                        // before or after a page is filled.
                        for (int i = 0; i < pictureFileNameList.Count; i++)
                        {
                            // ページ数の上限を超える写真は挿入しない
                            if (i >= CommonEditConstants.AddPageMaxNumber)
                            {
                                // エラー表示 挿入できなかった旨
                                DataManagerBase.ExceptionErrorCode = CommonEditResult.PAGE_INSERT_LIMIT;
                                break;

                            }
                            //写真の挿入上限に到達したかのチェック
                            if (this.DataManager.IsPictureSlotInsertLimit)
                            {
                                DataManagerBase.ExceptionErrorCode = CommonEditResult.UPDATE_LIMIT;
                                break;
                            }

                            // 画像データの数だけの Pageデータが無い場合は、ページを作成する
                            if (i >= this.ManagedData.DetailData.Count)
                            {
                                // New pages are added after the current last page. AddPageWork
                                // returns the IDs it created through pageIdList, and each ID is
                                // appended with the default layout.
                                int pageNumber = this.ManagedData.DetailData.Count - 1;
                                //　ページが最大枚数に達している場合は新規ページが追加されず、undefaineのままとなるため、毎回初期化する
                                IList<string> pageIdList = null;
                                this.WorkManager.AddPageWork(this.DefaultLayoutPath, this.ResultFolderPath, pageNumber, ref pageIdList);
                                if (pageIdList != null)
                                {
                                    for (int index = 0; index < pageIdList.Count; index++)
                                    {
                                        this.ManagedData.DetailData.Add(new PageDetailData(pageIdList[index], DefaultLayoutPath, 0, 0, true, 1.0));
                                    }
                                }
                            }


                            // A page view is created for page i so the photo can be placed and its
                            // thumbnail drawn; the view is uninitialized once the thumbnail has
                            // been added.
                            PageView page = CreatePage(false,
                                                       SVGPageThumbnailLongSize,
                                                       ManagedData.DetailData[i].PageId);
                            // PictureMode ピクチャーモードに変更
                            (this.DataManager as DataManager).SetPictureAllPagePictureSlot(ManagedData.DetailData[i].PageId, pictureFileNameList[i]);
                            // The call above has already set this page's picture slots to the
                            // photo, so the restoration and the thumbnail show the new image.
                            page.RestorationSetting(PageUse.PICTURE_SLOT_UNINITIALIZE);
                            //カラーマネジメント適用したサムネイルに置き換える
                            VAImage thumbnail = this.CreateThumbnail(page);
                            // When a page's thumbnail cannot be created, that page is skipped and
                            // the loop moves on to the next photo.
                            if (thumbnail == null)
                            {
                                continue;
                            }

                            string thumbnailPath = System.IO.Path.Combine(ThumbnailPath, ManagedData.DetailData[i].PageId + ".png");
                            // Any older PNG for the page is deleted first. After a successful
                            // save, the thumbnail is decoded from the saved file and set to high
                            // quality before it is shown.
                            if (System.IO.File.Exists(thumbnailPath))
                            {
                                FileUtility.DeleteFile(thumbnailPath);
                            }
                            CommonEditResult saveResult = this.SavePageThumbnail(thumbnail, thumbnailPath);
                            if (EditResultCode.IsSuccess(saveResult))
                            {
                                thumbnail.Decoder.Decode(thumbnailPath, 1);
                                thumbnail.ImageQuality = Quality.High;
                            }

                            // サムネイル作成
                            DocumentView.AddThumbnail(ManagedData.DetailData[i].PageId, thumbnail);
                            page.Uninitialize();
                            page = null;
                            thumbnail = null;

                            // 写真の登録上限に達した場合は終了する
                            if (DataManagerBase.ExceptionErrorCode == CommonEditResult.UPDATE_LIMIT)
                            {
                                // If UPDATE_LIMIT was set while this photo was being inserted, the
                                // loop ends after this page's thumbnail is added.
                                break;
                            }
                        }

                        // カレントページが存在しない場合は先頭のページをカレントにする
                        if (this.ManagedData.GetPageDetailDataIndex(this.ManagedData.CurrentPageId) < 0)
                        {
                            // The removals above can drop the current page. In that case the first
                            // page, which is never removed, becomes current.
                            this.ManagedData.CurrentPageId = this.ManagedData.DetailData[0].PageId;
                        }
                        // 現在のPageIdを上書きし、CommonEditCanvas上にあるObjectのHandlerを置き換える
                        this.RefreshCurrentPage();

                        // 使用済みマーク置き換え
                        m.RefreshMaterialUsedMark();
                    }
                }));
            }
        }
    }
}
