/*
 * Lays out grouped list content and scrolls vertically just enough to keep a given list item fully
 * inside the viewport.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common
{
    public class PersonViewPanel
        : CommonListBoxGroupViewPanel, IScrollInfo
    {
        /// <summary>
        /// Returns the rectangle with no offset change, so bring-into-view requests cause no
        /// scrolling.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return rectangle;
        }

        public void MoveScroll(ListViewItem item)
        {
            if (item == null)
            {
                return;
            }

            // 垂直スクロールの移動量を求める
            GeneralTransform gt = item.TransformToAncestor(this);

            Point offset = gt.Transform(new Point(0, 0));

            // Example: offset 100, viewport 200, item at 280 with height 40 ends at 320, so scroll
            // down 20; an item at 80 scrolls up 20.
            if (offset.Y + item.ActualHeight > this.VerticalOffset + this.ViewportHeight)
            {
                // 下方向にはみ出す場合
                double y = offset.Y + item.ActualHeight
                    - (this.VerticalOffset + this.ViewportHeight);
                this.SetVerticalOffset(this.VerticalOffset + y);
            }
            if (offset.Y < this.VerticalOffset)
            {
                // 上方向にはみ出す場合
                double y = offset.Y - this.VerticalOffset;
                this.SetVerticalOffset(this.VerticalOffset + y);
            }
        }
    }
}
