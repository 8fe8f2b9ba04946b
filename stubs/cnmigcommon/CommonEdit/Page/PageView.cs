// Stand-in for the host's edit framework (CommonEdit): page views. The renderer is not rebuilt.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.VAImages;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    /// <summary>
    /// The view of one page: its slot canvases.
    /// </summary>
    public class PageView
    {
        /// <summary>
        /// Creates the view of a page.
        /// </summary>
        public PageView(string pageId, IEnumerable<string> slotIds)
        {
            this.PageId = pageId;
            this.PictureSlotList = new Collection<SlotCanvas>();
            foreach (string slotId in slotIds)
            {
                this.PictureSlotList.Add(new SlotCanvas { SlotId = slotId });
            }
        }

        /// <summary>
        /// The page id.
        /// </summary>
        public string PageId { get; private set; }

        /// <summary>
        /// The canvases of the page's slots.
        /// </summary>
        public Collection<SlotCanvas> PictureSlotList { get; private set; }

        /// <summary>
        /// Sets the page up again from the slot data.
        /// </summary>
        public void RestorationSetting(PageUse use)
        {
        }

        /// <summary>
        /// Releases the page view.
        /// </summary>
        public void Uninitialize()
        {
            this.PictureSlotList.Clear();
        }
    }

    /// <summary>
    /// The list of page thumbnails beside the page.
    /// </summary>
    public class DocumentView
    {
        /// <summary>
        /// The thumbnails in page order.
        /// </summary>
        public ObservableCollection<VAImage> Thumbnails { get; } = new ObservableCollection<VAImage>();

        /// <summary>
        /// Removes every thumbnail.
        /// </summary>
        public void DeleteThumbnail()
        {
            this.Thumbnails.Clear();
        }

        /// <summary>
        /// Removes the thumbnail of a page.
        /// </summary>
        public void DeleteThumbnail(string pageId)
        {
            for (int index = this.Thumbnails.Count - 1; index >= 0; index--)
            {
                if (Equals(this.Thumbnails[index].Tag, pageId))
                {
                    this.Thumbnails.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Adds the thumbnail of a page.
        /// </summary>
        public void AddThumbnail(string pageId, VAImage thumbnail)
        {
            thumbnail.Tag = pageId;
            this.Thumbnails.Add(thumbnail);
        }
    }
}
