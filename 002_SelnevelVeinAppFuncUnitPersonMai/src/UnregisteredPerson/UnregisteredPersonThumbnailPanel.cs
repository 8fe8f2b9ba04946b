/*
 * A wrap panel layout for person thumbnails that computes where the item at a given index sits. It
 * measures from the first child only, so every item is treated as the same size. Items go in rows
 * when Orientation is horizontal and in columns otherwise. When the child contains an Image, the
 * returned rectangle covers just the image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonEvent = Selnevel.VeinApp.FuncUnit.CommonEvent;
using Common = Selnevel.VeinApp.Common;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
    public class UnregisteredPersonThumbnailPanel : CommonEvent.CommonThumbnailGroupViewer.CommonThumbnailPanel
    {
        #region Protected Methods

        protected override Rect GetChildRectExcludeMargin(int itemIndex, Size finalSize)
        {
            Thickness itemMargin = new Thickness(0);
            double width = 0;
            double height = 0;
            if(Children.Count > 0)
            {
                FrameworkElement child = Children[0] as FrameworkElement;
                Image imageElement = Common::Utilities.ElementTreeUtilities.FindVisualChild<Image>(child);
                itemMargin = child.Margin;
                height = child.Height;
                // A NaN Height means no explicit size was set, so the laid-out ActualHeight is
                // used, then RenderSize as a last fallback. Width below follows the same order.
                if( height.Equals( double.NaN ) )
                {
                    height = child.ActualHeight;
                    if( height.Equals( double.NaN ) )
                    {
                        height = child.RenderSize.Height;
                    }
                }

                width = child.Width;
                if( width.Equals( double.NaN ) )
                {
                    width = child.ActualWidth;
                    if( width.Equals( double.NaN ) )
                    {
                        width = child.RenderSize.Width;
                    }
                }

                //画像が表示しているサイズが解るとそれを使用する。
                if(imageElement != null)
                {
                    double actualHeight = imageElement.ActualHeight;
                    double actualWidth = imageElement.ActualWidth;

                    Point imageLeftTop = imageElement.TranslatePoint(new Point(0, 0), child);
                    Point imageRightBottom = imageElement.TranslatePoint( new Point( actualWidth, actualHeight ), child );
                    // The image's offset inside the child is folded into the margins so the stride
                    // stays that of the whole item. For example, margin 4, child 100x100 and image
                    // 80x90 at (10,5) give left 14, top 9, right 14 and bottom 9, and 80+14+14 is
                    // still 108.
                    itemMargin = new Thickness(child.Margin.Left + imageLeftTop.X, child.Margin.Top + imageLeftTop.Y,
                        child.Margin.Right + width - imageRightBottom.X, child.Margin.Bottom + height - imageRightBottom.Y);

                    width = actualWidth;
                    height = actualHeight;
                }
            }

            int row = 0, col = 0;
            if (Orientation == Orientation.Horizontal)
            {
                int itemCountPerRow = CalculateChildrenPerRow(finalSize);
                // Row-major order: with 3 per row, index 7 lands on row 2, column 1.
                row = itemIndex / itemCountPerRow;
                col = itemIndex % itemCountPerRow;
            }
            else
            {
                int itemCountPerCol = CalculateChildrenPerCol(finalSize);
                col = itemIndex / itemCountPerCol;
                row = itemIndex % itemCountPerCol;
            }

            // The left edge is the leading margin plus one full stride per column. In the image
            // example, column 1 starts at 14 + 108 = 122.
            Rect ret = new Rect(itemMargin.Left + (width + itemMargin.Right + itemMargin.Left) * col,
                                itemMargin.Top + (height + itemMargin.Bottom + itemMargin.Top) * row,
                                width, height);

            return ret;
        }

        /// <summary>
        /// Gives the same count as per line, because CalculateChildrenPerLine measures along Height
        /// when Orientation is vertical.
        /// </summary>
        protected int CalculateChildrenPerCol(Size availableSize)
        {
            return CalculateChildrenPerLine(availableSize);
        }

        protected int CalculateChildrenPerLine(Size availableSize)
        {
            int childrenPerLine;
            Orientation orientation = Orientation;
            double availableSizePerLine = (orientation == Orientation.Horizontal) ? availableSize.Width : availableSize.Height;
            if (availableSizePerLine == Double.PositiveInfinity)
            {
                // Unbounded space puts every child on a single line.
                childrenPerLine = Children.Count;
            }
            else
            {
                Thickness margin = (Children[0] as FrameworkElement).Margin;
                Size actualChildSize = new Size((Children[0] as FrameworkElement).ActualWidth + margin.Left + margin.Right,
                                                (Children[0] as FrameworkElement).ActualHeight + margin.Top + margin.Bottom);
                double perLineChildSize = (orientation == Orientation.Horizontal) ? actualChildSize.Width : actualChildSize.Height;
                // The division truncates: width 350 over a 100-wide child with margin 4 on each
                // side gives 3.24, so 3 fit. At least 1 is kept, and the checked cast throws
                // OverflowException rather than wrapping.
                childrenPerLine = Math.Max(1, checked((int)(availableSizePerLine / perLineChildSize)));
            }

            return childrenPerLine;
        }
        #endregion
    }
}
