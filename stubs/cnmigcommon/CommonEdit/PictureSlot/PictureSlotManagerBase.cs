// Stand-in for the host's edit framework (CommonEdit): manages the picture slots of a project.
using System.Collections.Generic;
using System.Linq;
using Selnevel.VeinApp.Common.AddOn;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot
{
    /// <summary>
    /// Manages the picture slots of a project.
    /// </summary>
    public class PictureSlotManagerBase
    {
        /// <summary>
        /// The slots.
        /// </summary>
        public PictureSlotData ManagedData { get; set; } = new PictureSlotData();

        /// <summary>
        /// The project's data manager.
        /// </summary>
        public DataManagerBase DataManager { get; private set; }

        /// <summary>
        /// The host controller.
        /// </summary>
        public IBaseUnitController BaseUnitController { get; private set; }

        /// <summary>
        /// The project folder.
        /// </summary>
        public string ResultFolderPath
        {
            get { return this.DataManager.ProjectSavePath; }
        }

        /// <summary>
        /// The photos in the slots, each once, in slot order.
        /// </summary>
        public IList<string> UsedPicturePath
        {
            get { return this.ManagedData.DetailData.Where(slot => slot.PicturePath != null).Select(slot => slot.PicturePath).Distinct().ToList(); }
        }

        /// <summary>
        /// Sets the manager up for a project.
        /// </summary>
        public void Initialize(DataManagerBase dataManager, IBaseUnitController controller)
        {
            this.DataManager = dataManager;
            this.BaseUnitController = controller;
        }

        /// <summary>
        /// Shows or hides the date on every photo; redraws the page thumbnails when asked.
        /// </summary>
        public void SetAllDateSetting(bool visible, bool redrawThumbnail)
        {
            foreach (PictureSlotDetailData slot in this.ManagedData.DetailData)
            {
                slot.IsDateVisible = visible;
            }
            this.UpdateDateSetting();
            if (redrawThumbnail)
            {
                this.DataManager.PageManager.RedrawPageThumbnail();
            }
        }

        /// <summary>
        /// Redraws the dates with the current date settings.
        /// </summary>
        public void UpdateDateSetting()
        {
            this.DataManager.OnViewUpdateRequested();
        }

        /// <summary>
        /// Puts backed-up page thumbnails back.
        /// </summary>
        public void ReturnPageThumbnailImage(Dictionary<string, string> pageThumbnailImagePath)
        {
            foreach (KeyValuePair<string, string> pair in pageThumbnailImagePath)
            {
                this.DataManager.ReturnPageThumbnailImage(pair.Value, pair.Key);
            }
        }

        /// <summary>
        /// Restores and consumes the undo snapshot of the given number.
        /// </summary>
        public void UndoPictureSlot(int number)
        {
            this.RestoreSnapshot(this.DataManager.UndoPictureSlotData, number);
        }

        /// <summary>
        /// Restores and consumes the redo snapshot of the given number.
        /// </summary>
        public void RedoPictureSlot(int number)
        {
            this.RestoreSnapshot(this.DataManager.RedoPictureSlotData, number);
        }

        /// <summary>
        /// Restores and removes a snapshot.
        /// </summary>
        private void RestoreSnapshot(Dictionary<int, PictureSlotUndoData> snapshots, int number)
        {
            PictureSlotUndoData data;
            if (snapshots.TryGetValue(number, out data))
            {
                this.ManagedData = data.PictureSlotData.Clone();
                this.ReturnPageThumbnailImage(data.PageThumbnailImagePath);
                this.DataManager.ReloadPageThumbnail();
                snapshots.Remove(number);
            }
        }
    }
}
