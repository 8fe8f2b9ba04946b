// Stand-in for the host's edit framework (CommonEdit): manages the pages of a project. The page
// renderer is not rebuilt: a page view lists its slots and a thumbnail is a blank page image.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.VAImages;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    /// <summary>
    /// Creates the work of new pages.
    /// </summary>
    public delegate IList<string> CreateNewPageWorkDelegate(string layoutPath, string resultFolder, IList<string> picturePaths);

    /// <summary>
    /// How a page view is set up again.
    /// </summary>
    public enum PageUse
    {
        PICTURE_SLOT_UNINITIALIZE,
    }

    /// <summary>
    /// Manages the pages of a project.
    /// </summary>
    public class PageManagerBase
    {
        /// <summary>
        /// The thumbnail list, created when the view first asks for it.
        /// </summary>
        private DocumentView documentView;

        /// <summary>
        /// The project's data manager.
        /// </summary>
        public DataManagerBase DataManager { get; private set; }

        /// <summary>
        /// The pages.
        /// </summary>
        public PageDataBase ManagedData { get; set; }

        /// <summary>
        /// True when dates are shown on the photos of a page.
        /// </summary>
        public bool PictureControlDateVisible { get; set; }

        /// <summary>
        /// Creates the first pages of a new project.
        /// </summary>
        public CreateNewPageWorkDelegate CreateNewPageWorkMethod { get; set; }

        /// <summary>
        /// Creates the work of new pages.
        /// </summary>
        public WorkManager WorkManager { get; private set; }

        /// <summary>
        /// The layout of new pages.
        /// </summary>
        public string DefaultLayoutPath { get; private set; }

        /// <summary>
        /// The project folder.
        /// </summary>
        public string ResultFolderPath { get; private set; }

        /// <summary>
        /// The folder of the page thumbnails.
        /// </summary>
        public string ThumbnailPath { get; private set; }

        /// <summary>
        /// The long side of a page thumbnail in pixels.
        /// </summary>
        public int SVGPageThumbnailLongSize
        {
            get { return 160; }
        }

        /// <summary>
        /// The page being edited.
        /// </summary>
        public PageView CurrentPage { get; private set; }

        /// <summary>
        /// The page thumbnail list.
        /// </summary>
        public DocumentView DocumentView
        {
            get { return this.documentView ?? (this.documentView = new DocumentView()); }
        }

        /// <summary>
        /// Sets the manager up for a project folder.
        /// </summary>
        public virtual bool Initialize(DataManagerBase parent, string addOnPath)
        {
            this.DataManager = parent;
            this.ResultFolderPath = addOnPath;
            this.ThumbnailPath = Path.Combine(addOnPath, AddOnFolderNameDefine.GetFolderPath(AddOnFolderType.PAGE_SLOT_THUMB));
            this.DefaultLayoutPath = Path.Combine(addOnPath, "template", "layout");
            this.ManagedData = new PageDataBase();
            this.WorkManager = new WorkManager(parent);
            this.CreateNewPageWorkMethod = this.WorkManager.CreateNewPageWork;
            return true;
        }

        /// <summary>
        /// Creates the first pages of a new project from its photos.
        /// </summary>
        public void CreateNewPages(IList<string> picturePaths)
        {
            foreach (string pageId in this.CreateNewPageWorkMethod(this.DefaultLayoutPath, this.ResultFolderPath, picturePaths))
            {
                this.ManagedData.DetailData.Add(new PageDetailData(pageId, this.DefaultLayoutPath, 0, 0, true, 1.0));
            }
            this.ManagedData.CurrentPageId = this.ManagedData.DetailData[0].PageId;
            this.DataManager.PictureSlotManager.ManagedData.GetPageId = this.ManagedData.CurrentPageId;
        }

        /// <summary>
        /// A copy of the pages.
        /// </summary>
        public PageDataBase ExtractionData()
        {
            return this.ManagedData.Clone();
        }

        /// <summary>
        /// Deletes the thumbnail files of pages that are no longer in the project.
        /// </summary>
        public void DeletePageThumbnailFile()
        {
            if (!Directory.Exists(this.ThumbnailPath))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(this.ThumbnailPath, "*.png"))
            {
                if (this.ManagedData.GetPageDetailDataIndex(Path.GetFileNameWithoutExtension(file)) < 0)
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Creates the view of a page.
        /// </summary>
        public PageView CreatePage(bool isCurrent, int longSize, string pageId)
        {
            return new PageView(pageId, this.DataManager.PictureSlotManager.ManagedData.DetailData.Where(slot => slot.PageId == pageId).Select(slot => slot.SlotId));
        }

        /// <summary>
        /// Creates the thumbnail of a page: a blank page image.
        /// </summary>
        public VAImage CreateThumbnail(PageView page)
        {
            int width = this.SVGPageThumbnailLongSize * 3 / 4;
            byte[] pixels = Enumerable.Repeat((byte)255, width * this.SVGPageThumbnailLongSize).ToArray();
            return new VAImage { Source = BitmapSource.Create(width, this.SVGPageThumbnailLongSize, 96, 96, PixelFormats.Gray8, null, pixels, width) };
        }

        /// <summary>
        /// Saves a page thumbnail as PNG.
        /// </summary>
        public CommonEditResult SavePageThumbnail(VAImage thumbnail, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)thumbnail.Source));
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                encoder.Save(stream);
            }
            return CommonEditResult.SUCCESS;
        }

        /// <summary>
        /// Builds the view of the current page again.
        /// </summary>
        public void RefreshCurrentPage()
        {
            this.CurrentPage = this.CreatePage(true, this.SVGPageThumbnailLongSize, this.ManagedData.CurrentPageId);
            this.DataManager.PictureSlotManager.ManagedData.GetPageId = this.ManagedData.CurrentPageId;
            this.DataManager.OnViewUpdateRequested();
        }

        /// <summary>
        /// Draws every page thumbnail again.
        /// </summary>
        public void RedrawPageThumbnail()
        {
            this.DocumentView.DeleteThumbnail();
            foreach (PageDetailData page in this.ManagedData.DetailData)
            {
                VAImage thumbnail = this.CreateThumbnail(this.CreatePage(false, this.SVGPageThumbnailLongSize, page.PageId));
                this.SavePageThumbnail(thumbnail, Path.Combine(this.ThumbnailPath, page.PageId + ".png"));
                this.DocumentView.AddThumbnail(page.PageId, thumbnail);
            }
        }
    }
}
