// Stand-in for the host's edit framework (CommonEdit): the page list of a project.
using System.Collections.Generic;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Page
{
    /// <summary>
    /// The pages of a project and the current page.
    /// </summary>
    public class PageDataBase
    {
        /// <summary>
        /// The pages in order.
        /// </summary>
        public List<PageDetailData> DetailData { get; } = new List<PageDetailData>();

        /// <summary>
        /// The id of the page being edited.
        /// </summary>
        public string CurrentPageId { get; set; }

        /// <summary>
        /// Finds a page, or a copy of it; null when absent.
        /// </summary>
        public PageDetailData GetPageDetailData(string pageId, bool clone)
        {
            int index = this.GetPageDetailDataIndex(pageId);
            if (index < 0)
            {
                return null;
            }
            return clone ? this.DetailData[index].Clone() : this.DetailData[index];
        }

        /// <summary>
        /// The index of a page; -1 when absent.
        /// </summary>
        public int GetPageDetailDataIndex(string pageId)
        {
            return this.DetailData.FindIndex(page => page.PageId == pageId);
        }

        /// <summary>
        /// A deep copy.
        /// </summary>
        public PageDataBase Clone()
        {
            PageDataBase copy = new PageDataBase { CurrentPageId = this.CurrentPageId };
            this.DetailData.ForEach(page => copy.DetailData.Add(page.Clone()));
            return copy;
        }
    }

    /// <summary>
    /// One page.
    /// </summary>
    public class PageDetailData
    {
        /// <summary>
        /// Creates a page.
        /// </summary>
        public PageDetailData(string pageId, string layoutPath, int backgroundIndex, int frameIndex, bool isVisible, double zoomRate)
        {
            this.PageId = pageId;
            this.LayoutPath = layoutPath;
            this.BackgroundIndex = backgroundIndex;
            this.FrameIndex = frameIndex;
            this.IsVisible = isVisible;
            this.ZoomRate = zoomRate;
        }

        /// <summary>
        /// The page id.
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// The layout of the page.
        /// </summary>
        public string LayoutPath { get; set; }

        /// <summary>
        /// The background and frame chosen for the page.
        /// </summary>
        public int BackgroundIndex { get; set; }

        /// <summary>
        /// The background and frame chosen for the page.
        /// </summary>
        public int FrameIndex { get; set; }

        /// <summary>
        /// True when the page is shown.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// The zoom of the page.
        /// </summary>
        public double ZoomRate { get; set; }

        /// <summary>
        /// A copy.
        /// </summary>
        public PageDetailData Clone()
        {
            return (PageDetailData)this.MemberwiseClone();
        }
    }
}
