// Stand-in for the host's edit framework (CommonEdit): creates the work of new pages.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    /// <summary>
    /// Creates new pages: a page id and the page's picture slot. The stand-in layout has one
    /// picture slot a page.
    /// </summary>
    public class WorkManager
    {
        /// <summary>
        /// The project's data manager.
        /// </summary>
        private readonly DataManagerBase dataManager;

        /// <summary>
        /// The last page number handed out.
        /// </summary>
        private int lastPageNumber;

        /// <summary>
        /// Creates the work manager of a project.
        /// </summary>
        public WorkManager(DataManagerBase dataManager)
        {
            this.dataManager = dataManager;
        }

        /// <summary>
        /// The first pages of a new project: one page with the first photo.
        /// </summary>
        public IList<string> CreateNewPageWork(string layoutPath, string resultFolder, IList<string> picturePaths)
        {
            return new List<string> { this.CreatePage(picturePaths.FirstOrDefault()) };
        }

        /// <summary>
        /// The first pages of a new project: one page a photo, at least one page.
        /// </summary>
        public IList<string> CreateNewPageWorkForAllImage(string layoutPath, string resultFolder, IList<string> picturePaths)
        {
            List<string> pageIds = picturePaths.Take(CommonEditConstants.AddPageMaxNumber).Select(this.CreatePage).ToList();
            if (pageIds.Count == 0)
            {
                pageIds.Add(this.CreatePage(null));
            }
            return pageIds;
        }

        /// <summary>
        /// Adds an empty page after pageNumber; pageIds stays as it is when the page limit is reached.
        /// </summary>
        public void AddPageWork(string layoutPath, string resultFolder, int pageNumber, ref IList<string> pageIds)
        {
            if (this.dataManager.PageManager.ManagedData.DetailData.Count >= CommonEditConstants.AddPageMaxNumber)
            {
                return;
            }
            pageIds = new List<string> { this.CreatePage(null) };
        }

        /// <summary>
        /// The template file that the project uses, or null.
        /// </summary>
        public string GetUsingCpxFileName(string projectSavePath)
        {
            string folder = Path.Combine(projectSavePath, "template", "cpx");
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.cpx").Select(Path.GetFileName).FirstOrDefault() : null;
        }

        /// <summary>
        /// Creates a page id and the page's picture slot.
        /// </summary>
        private string CreatePage(string picturePath)
        {
            string pageId = "WorkPage" + (++this.lastPageNumber);
            this.dataManager.PictureSlotManager.ManagedData.DetailData.Add(new PictureSlotDetailData
            {
                PageId = pageId,
                SlotId = pageId + "_Slot1",
                SlotMode = SlotMode.Picture,
                PicturePath = picturePath,
            });
            return pageId;
        }
    }
}
