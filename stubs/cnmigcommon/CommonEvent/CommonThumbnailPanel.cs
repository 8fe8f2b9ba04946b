// Stand-in for the host's thumbnail panels: the panel that lays one group's thumbnails out in rows (or columns) of equal cells.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    /// <summary>
    /// A panel whose thumbnails can be selected with a rubber band.
    /// </summary>
    public interface IDragSelectable
    {
    }

    /// <summary>
    /// Lays the thumbnails out in lines of equal cells, sized by the first thumbnail (margin included):
    /// rows from left to right when Horizontal, columns from top to bottom when Vertical.
    /// </summary>
    public class CommonThumbnailPanel : Panel, IDragSelectable
    {
        /// <summary>
        /// The direction of a line.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof(Orientation), typeof(CommonThumbnailPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// The direction of a line.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Where a thumbnail lies in the panel, without its margin (after the last layout).
        /// </summary>
        public Rect GetChildRect(int itemIndex)
        {
            return this.GetChildRectExcludeMargin(itemIndex, this.RenderSize);
        }

        /// <summary>
        /// Measures the thumbnails and asks for whole lines.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in this.Children)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            if (this.Children.Count == 0)
            {
                return new Size();
            }
            Size cell = this.GetCellSize();
            int perLine = this.CalculateChildrenPerRow(availableSize);
            int lines = (this.Children.Count + perLine - 1) / perLine;
            return this.Orientation == Orientation.Horizontal
                ? new Size(cell.Width * Math.Min(perLine, this.Children.Count), cell.Height * lines)
                : new Size(cell.Width * lines, cell.Height * Math.Min(perLine, this.Children.Count));
        }

        /// <summary>
        /// Puts each thumbnail into its cell.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this.Children.Count == 0)
            {
                return finalSize;
            }
            Size cell = this.GetCellSize();
            int perLine = this.CalculateChildrenPerRow(finalSize);
            for (int index = 0; index < this.Children.Count; index++)
            {
                int line = index / perLine;
                int position = index % perLine;
                Point origin = this.Orientation == Orientation.Horizontal
                    ? new Point(position * cell.Width, line * cell.Height)
                    : new Point(line * cell.Width, position * cell.Height);
                this.Children[index].Arrange(new Rect(origin, cell));
            }
            return finalSize;
        }

        /// <summary>
        /// Where a thumbnail lies, without its margin, when the panel has the given size.
        /// </summary>
        protected virtual Rect GetChildRectExcludeMargin(int itemIndex, Size finalSize)
        {
            if (itemIndex < 0 || itemIndex >= this.Children.Count)
            {
                return Rect.Empty;
            }
            Size cell = this.GetCellSize();
            int perLine = this.CalculateChildrenPerRow(finalSize);
            int line = itemIndex / perLine;
            int position = itemIndex % perLine;
            Point origin = this.Orientation == Orientation.Horizontal
                ? new Point(position * cell.Width, line * cell.Height)
                : new Point(line * cell.Width, position * cell.Height);
            FrameworkElement child = this.Children[itemIndex] as FrameworkElement;
            Thickness margin = child == null ? new Thickness() : child.Margin;
            return new Rect(
                origin.X + margin.Left,
                origin.Y + margin.Top,
                Math.Max(0, cell.Width - margin.Left - margin.Right),
                Math.Max(0, cell.Height - margin.Top - margin.Bottom));
        }

        /// <summary>
        /// How many thumbnails fit in one line of the given room; at least 1.
        /// </summary>
        protected int CalculateChildrenPerRow(Size availableSize)
        {
            if (this.Children.Count == 0)
            {
                return 1;
            }
            Size cell = this.GetCellSize();
            double room = this.Orientation == Orientation.Horizontal ? availableSize.Width : availableSize.Height;
            double step = this.Orientation == Orientation.Horizontal ? cell.Width : cell.Height;
            if (double.IsInfinity(room) || double.IsNaN(room) || step <= 0)
            {
                return this.Children.Count;
            }
            return Math.Max(1, (int)(room / step));
        }

        /// <summary>
        /// The cell of every thumbnail: the desired size of the first one.
        /// </summary>
        private Size GetCellSize()
        {
            return this.Children.Count == 0 ? new Size() : this.Children[0].DesiredSize;
        }
    }

    /// <summary>
    /// A thumbnail panel used as a fixed grid; it lays out like CommonThumbnailPanel.
    /// </summary>
    public class CommonThumbnailGridPanel : CommonThumbnailPanel
    {
    }
}
