// Stand-in for the host's edit framework (CommonEdit): the picture slots of a project.
using System.Collections.Generic;
using System.Linq;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot
{
    /// <summary>
    /// What a slot holds.
    /// </summary>
    public enum SlotMode
    {
        Picture,
        Text,
    }

    /// <summary>
    /// The picture slots of every page.
    /// </summary>
    public class PictureSlotData
    {
        /// <summary>
        /// The slots.
        /// </summary>
        public List<PictureSlotDetailData> DetailData { get; } = new List<PictureSlotDetailData>();

        /// <summary>
        /// The current page, set by the page manager; null until it sets one.
        /// </summary>
        public string GetPageId { get; set; }

        /// <summary>
        /// A deep copy.
        /// </summary>
        public PictureSlotData Clone()
        {
            PictureSlotData copy = new PictureSlotData { GetPageId = this.GetPageId };
            copy.DetailData.AddRange(this.DetailData.Select(slot => slot.Clone()));
            return copy;
        }
    }

    /// <summary>
    /// One picture slot.
    /// </summary>
    public class PictureSlotDetailData
    {
        /// <summary>
        /// The page of the slot.
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// The slot id.
        /// </summary>
        public string SlotId { get; set; }

        /// <summary>
        /// What the slot holds.
        /// </summary>
        public SlotMode SlotMode { get; set; }

        /// <summary>
        /// The photo in the slot, or null.
        /// </summary>
        public string PicturePath { get; set; }

        /// <summary>
        /// True when the photo's date is printed.
        /// </summary>
        public bool IsDateVisible { get; set; }

        /// <summary>
        /// Empties the slot.
        /// </summary>
        public void Initialize()
        {
            this.PageId = null;
            this.SlotId = null;
            this.SlotMode = SlotMode.Picture;
            this.PicturePath = null;
            this.IsDateVisible = false;
        }

        /// <summary>
        /// A copy.
        /// </summary>
        public PictureSlotDetailData Clone()
        {
            return (PictureSlotDetailData)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// A slot snapshot kept for undo or redo, with backups of the page thumbnails.
    /// </summary>
    public class PictureSlotUndoData
    {
        /// <summary>
        /// The slots.
        /// </summary>
        public PictureSlotData PictureSlotData { get; set; }

        /// <summary>
        /// Backup thumbnail files by page id.
        /// </summary>
        public Dictionary<string, string> PageThumbnailImagePath { get; } = new Dictionary<string, string>();
    }
}
