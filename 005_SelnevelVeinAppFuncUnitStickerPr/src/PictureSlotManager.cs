/*
 * Manages the sticker picture slots: it puts a photo into a page's picture-mode slots, stores
 * snapshots of the slot data and page thumbnails for undo and redo, and restores them. Snapshots
 * are kept in DataManager's UndoPictureSlotData and RedoPictureSlotData collections, under the
 * same numbers the page manager uses, and each restore removes its entry after use. AllInOneCheck
 * reflects the DataManager's flag, or is false when the DataManager is not the sticker one.
 */
#region using directives
using System;
using System.Collections.Generic;
using System.IO;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
#endregion
namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main
{
    /// <summary>
    /// ピクチャースロットの編集管理クラスです。
    /// </summary>
    public class PictureSlotManager : PictureSlotManagerBase
    {
        #region プロパティ

        /// <summary>
        /// 全ページ挿入フラグ
        /// </summary>
        public bool AllInOneCheck
        {
            get 
            {
                DataManager dm = DataManager as DataManager;
                bool result = false;
                if (dm != null)
                {
                    result = dm.AllInOneCheck;
                }
                return result;
            }
        }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PictureSlotManager()
        {
        }

        #endregion コンストラクタ

        #region メソッド

        /// <summary>
        /// ピクチャースロットに写真を挿入する
        /// </summary>
        /// <param name="pageId">変更対象のページID</param>
        /// <param name="path">挿入する写真のパス</param>
        internal void SetPictureAllPagePictureSlot(string pageId, string path)
        {
            // A null or empty page ID or path returns before IsUpdatePageObject is set.
            if (String.IsNullOrEmpty(pageId) || String.IsNullOrEmpty(path))
            {
                return;
            }

            //変更があったかどうか
            bool changed = false;

            // Every slot on the given page that is in Picture mode receives the same path; slots
            // on other pages or in other modes are left alone.
            for (int index = 0; index < this.ManagedData.DetailData.Count; index++)
            {
                // 一致しないページは初期化を行わない
                if ((this.ManagedData.DetailData[index].PageId.Equals(pageId) &&
                    (this.ManagedData.DetailData[index].SlotMode == SlotMode.Picture)))
                {

                    // Initialize clears the slot, so its ID, page and mode are saved first and
                    // written back, which keeps the slot in place.
                    string sloatId = this.ManagedData.DetailData[index].SlotId;
                    //いったん初期化する
                    this.ManagedData.DetailData[index].Initialize();
                    //スロットＩＤは残しておく
                    this.ManagedData.DetailData[index].SlotId = sloatId;
                    this.ManagedData.DetailData[index].PageId = pageId;
                    this.ManagedData.DetailData[index].SlotMode = SlotMode.Picture;
                    // Once RegistrationImageMaxNumber pictures or more are in use, the slot is
                    // left empty and UPDATE_LIMIT is raised; PageManager's insert loop checks that
                    // code to stop.
                    if (this.UsedPicturePath.Count >= CommonEditConstants.RegistrationImageMaxNumber)
                    {
                        //エラー画面の出力を行う
                        DataManagerBase.ExceptionErrorCode = CommonEditResult.UPDATE_LIMIT;
                        //登録できる画像の上限なので、写真は挿入しない
                        this.ManagedData.DetailData[index].PicturePath = null;
                    }
                    else
                    {
                        this.ManagedData.DetailData[index].PicturePath = path;
                    }
                    // changed becomes true even when the limit left the slot empty, so the page
                    // objects are refreshed in either case; it stays false when no slot matched.
                    changed = true;
                }
            }

            //表示オブジェクト更新が必要かのフラグ
            this.DataManager.IsUpdatePageObject = changed;

        }
        /// <summary>
        /// Stores the slot data's Clone, plus backups of the page thumbnail images, under the given
        /// number, so a later undo can restore both.
        /// </summary>
        internal void SetUndoStackData(int number)
        //　アセットを積む
        {
            PictureSlotUndoData data = new PictureSlotUndoData();
            data.PictureSlotData = this.ManagedData.Clone();
            this.DataManager.BackupPageThumbnailImage(this.ManagedData.GetPageId, data);
            DataManager.UndoPictureSlotData.Add(number, data);
        }

        /// <summary>
        /// 指定した番特のRedoにﾋﾟｸﾁｬｰスロットの現在の状態を積む
        /// </summary>
        internal void SetRedoStackData(int number)
        //　アセットを積む
        {
            PictureSlotUndoData data = new PictureSlotUndoData();
            data.PictureSlotData = this.ManagedData.Clone();
            this.DataManager.BackupPageThumbnailImage(this.ManagedData.GetPageId, data);
            DataManager.RedoPictureSlotData.Add(number, data);

        }

        /// <summary>
        /// undoのスタックにあるデータを取り出す処理
        /// </summary>
        /// <param name="number">unduのステップ数</param>
        public void UndoStickerPrintPictureSlotData(int number)
        {
            //Undoのスタック番号はその他Undo情報と関係しており、
            //ピクチャースロット自体の番号はUndo番号と1相違がある。
            number --;
            // As on the page side, the received number runs one ahead of the key: 3 restores the
            // snapshot under 2, and 1 or less does nothing.
            if (number <= 0)
            {
                //最初にさかのぼった場合、当該関数は呼ばれないので無視してよい
                return;
            }

            if (!DataManager.UndoPictureSlotData.ContainsKey(number))
            {
                //対応する退避データがない場合は何もしない
                return;
            }

            // After the restore, the entry is removed and the used-material marks are refreshed to
            // match the restored slots.
            PictureSlotUndoData data = DataManager.UndoPictureSlotData[number];
            this.ReturnStackPictureData(data);

            // アクセス済なので、リストから削除する
            DataManager.UndoPictureSlotData.Remove(number);
            // 使用画像の表示情報の置き換え
            this.DataManager.RefreshMaterialUsedMark();
        }

        /// <summary>
        /// Redoのスタックにあるデータを取り出す処理
        /// </summary>
        /// <param name="number">Redoのステップ</param>
        public void RedoStickerPrintPictureSlotData(int number)
        {
            // Redo numbers are looked up unchanged; a number that is missing, or zero or less,
            // leaves the slots as they are.
            if (number <= 0)
            {
                return;
            }

            if (!DataManager.RedoPictureSlotData.ContainsKey(number))
            {
                //対応する退避データがない場合は何もしない
                return;
            }

            PictureSlotUndoData data = DataManager.RedoPictureSlotData[number];
            this.ReturnStackPictureData(data);

            // アクセス済なので、リストから削除する
            DataManager.RedoPictureSlotData.Remove(number);

            // 使用画像の表示情報の置き換え
            this.DataManager.RefreshMaterialUsedMark();
        }

        /// <summary>
        /// 退避してあった元データを返却する
        /// </summary>
        /// <param name="stackData">元データ</param>
        private void ReturnStackPictureData(PictureSlotUndoData stackData)
        {
            // 一旦オブジェクトを初期化させます。
            base.ManagedData = new PictureSlotData();
            // ManagedData has already been emptied above, so a null snapshot or a missing
            // DataManager leaves the slots empty rather than unchanged.
            if (stackData == null || DataManager == null)
            {
                return;
            }
            // The restore works from the snapshot's Clone. Slots on the current page also go
            // through RestorationSetting, while slots on other pages only get their data back.
            PictureSlotData data = stackData.PictureSlotData.Clone();
            DataManager dm = DataManager as DataManager;

            base.ManagedData = new PictureSlotData();
            //カレントページのIDを取得する
            String currentId = dm.CurrentPageId;
            foreach (var p in data.DetailData)
            {
                this.ManagedData.DetailData.Add(p);

                // カレントページのスロットは設定を復元する
                if ((currentId != null) && currentId.Equals(p.PageId))
                {
                    dm.RestorationSetting(p.SlotId);
                }
            }
            //サムネイルを記入するためのイメージを差し替える。

            string thumbnailFolder = System.IO.Path.Combine(this.ResultFolderPath, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.PAGE_SLOT_THUMB));
            // The slot thumbnail folder is deleted and recreated empty. Each page thumbnail saved
            // with the snapshot is then put back, and the page thumbnails are reloaded once for
            // each page.
            FileUtility.DeleteDirectory(thumbnailFolder);
            if (!System.IO.Directory.Exists(thumbnailFolder))
            {
                System.IO.Directory.CreateDirectory(thumbnailFolder);
            }
            foreach (string pageId in stackData.PageThumbnailImagePath.Keys)
            {
                string path = stackData.PageThumbnailImagePath[pageId];
                dm.ReturnPageThumbnailImage(path, pageId);
                dm.ReloadPageThumbnail();
            }
        }
        #endregion メソッド
    }
}
