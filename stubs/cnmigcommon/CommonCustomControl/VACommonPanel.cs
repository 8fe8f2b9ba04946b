// Stand-in for the host's thumbnail panel: rows of equal cells, containers only for the rows in view, its own vertical scrolling.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

namespace Selnevel.VeinApp.CommonCustomControl.CommonControl
{
    /// <summary>
    /// The first and last item index of a range; Last is below First when the range is empty.
    /// </summary>
    public struct IndexRange
    {
        /// <summary>
        /// A range of item indexes.
        /// </summary>
        public IndexRange(int first, int last)
            : this()
        {
            this.First = first;
            this.Last = last;
        }

        /// <summary>
        /// The first index.
        /// </summary>
        public int First { get; private set; }

        /// <summary>
        /// The last index.
        /// </summary>
        public int Last { get; private set; }
    }

    /// <summary>
    /// Items panel of a thumbnail list: lays the items out left to right in rows of equal cells,
    /// makes containers only for the rows in view and scrolls vertically itself. A cell is the
    /// first item's Width and Height plus its RightMargin and BottomMargin (96 square when the
    /// items are not ThumbnailViewItemViewModels).
    /// </summary>
    public class VACommonPanel : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// Pixels scrolled by one line.
        /// </summary>
        private const double LineHeight = 16;

        /// <summary>
        /// The size of the whole layout and of the visible part.
        /// </summary>
        private Size extent, viewport;

        /// <summary>
        /// The size of an item and of its cell (item plus gaps).
        /// </summary>
        private Size itemSize = new Size(96, 96), cellSize = new Size(96, 96);

        /// <summary>
        /// The vertical scroll offset.
        /// </summary>
        private double offset;

        /// <summary>
        /// Items per row.
        /// </summary>
        private int itemsPerRow = 1;

        /// <summary>
        /// The indexes of the items in view, as of the last measure.
        /// </summary>
        public IndexRange VisibleIndexRange { get; private set; }

        /// <summary>
        /// The scroll viewer that shows this panel.
        /// </summary>
        public ScrollViewer ScrollOwner { get; set; }

        /// <summary>
        /// Whether horizontal scrolling is possible; the rows wrap, so it is never used.
        /// </summary>
        public bool CanHorizontallyScroll { get; set; }

        /// <summary>
        /// Whether vertical scrolling is possible.
        /// </summary>
        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// The width of the layout.
        /// </summary>
        public double ExtentWidth
        {
            get { return this.extent.Width; }
        }

        /// <summary>
        /// The height of the layout.
        /// </summary>
        public double ExtentHeight
        {
            get { return this.extent.Height; }
        }

        /// <summary>
        /// The visible width.
        /// </summary>
        public double ViewportWidth
        {
            get { return this.viewport.Width; }
        }

        /// <summary>
        /// The visible height.
        /// </summary>
        public double ViewportHeight
        {
            get { return this.viewport.Height; }
        }

        /// <summary>
        /// Always 0: the rows wrap.
        /// </summary>
        public double HorizontalOffset
        {
            get { return 0; }
        }

        /// <summary>
        /// The vertical scroll offset.
        /// </summary>
        public double VerticalOffset
        {
            get { return this.offset; }
        }

        /// <summary>
        /// The bounds of an item in layout coordinates (not moved by scrolling).
        /// </summary>
        public Rect GetChildRect(int index)
        {
            return new Rect(
                (index % this.itemsPerRow) * this.cellSize.Width,
                (index / this.itemsPerRow) * this.cellSize.Height,
                this.itemSize.Width,
                this.itemSize.Height);
        }

        /// <summary>
        /// Scrolls to an offset, kept within the layout.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            offset = Math.Max(0, Math.Min(offset, this.extent.Height - this.viewport.Height));
            if (offset != this.offset)
            {
                this.offset = offset;
                if (this.ScrollOwner != null)
                {
                    this.ScrollOwner.InvalidateScrollInfo();
                }
                this.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Does nothing: the rows wrap.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
        }

        /// <summary>
        /// Scrolls one line up.
        /// </summary>
        public void LineUp()
        {
            this.SetVerticalOffset(this.offset - LineHeight);
        }

        /// <summary>
        /// Scrolls one line down.
        /// </summary>
        public void LineDown()
        {
            this.SetVerticalOffset(this.offset + LineHeight);
        }

        /// <summary>
        /// Scrolls one page up.
        /// </summary>
        public void PageUp()
        {
            this.SetVerticalOffset(this.offset - this.viewport.Height);
        }

        /// <summary>
        /// Scrolls one page down.
        /// </summary>
        public void PageDown()
        {
            this.SetVerticalOffset(this.offset + this.viewport.Height);
        }

        /// <summary>
        /// Scrolls up by the system's wheel lines.
        /// </summary>
        public void MouseWheelUp()
        {
            this.SetVerticalOffset(this.offset - (SystemParameters.WheelScrollLines * LineHeight));
        }

        /// <summary>
        /// Scrolls down by the system's wheel lines.
        /// </summary>
        public void MouseWheelDown()
        {
            this.SetVerticalOffset(this.offset + (SystemParameters.WheelScrollLines * LineHeight));
        }

        /// <summary>
        /// Does nothing: the rows wrap.
        /// </summary>
        public void LineLeft()
        {
        }

        /// <summary>
        /// Does nothing: the rows wrap.
        /// </summary>
        public void LineRight()
        {
        }

        /// <summary>
        /// Does nothing: the rows wrap.
        /// </summary>
        public void PageLeft()
        {
        }

        /// <summary>
        /// Does nothing: the rows wrap.
        /// </summary>
        public void PageRight()
        {
        }

        /// <summary>
        /// Does nothing: the rows wrap.
        /// </summary>
        public void MouseWheelLeft()
        {
        }

        /// <summary>
        /// Does nothing: the rows wrap.
        /// </summary>
        public void MouseWheelRight()
        {
        }

        /// <summary>
        /// Scrolls the item that holds the visual into view.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            UIElementCollection children = this.InternalChildren;
            for (int i = 0; i < children.Count; i++)
            {
                if (children[i] == visual || children[i].IsAncestorOf(visual))
                {
                    this.ScrollIndexIntoView(this.ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0)));
                    break;
                }
            }
            return rectangle;
        }

        /// <summary>
        /// Scrolls an item into view, also one without a container (ListBox.ScrollIntoView).
        /// </summary>
        protected override void BringIndexIntoView(int index)
        {
            this.ScrollIndexIntoView(index);
        }

        /// <summary>
        /// Sizes the cells, scrolls within the layout and makes the containers of the rows in view.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            int count = owner == null ? 0 : owner.Items.Count;
            this.UpdateCellSize(owner);

            double width = double.IsInfinity(availableSize.Width) ? this.cellSize.Width * Math.Max(1, count) : availableSize.Width;
            this.itemsPerRow = Math.Max(1, (int)(width / this.cellSize.Width));
            int rows = (count + this.itemsPerRow - 1) / this.itemsPerRow;
            this.extent = new Size(width, rows * this.cellSize.Height);
            this.viewport = new Size(width, double.IsInfinity(availableSize.Height) ? this.extent.Height : availableSize.Height);
            this.offset = Math.Max(0, Math.Min(this.offset, this.extent.Height - this.viewport.Height));
            if (this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();
            }

            int first = Math.Min(count, (int)(this.offset / this.cellSize.Height) * this.itemsPerRow);
            int last = Math.Min(count, (int)Math.Ceiling((this.offset + this.viewport.Height) / this.cellSize.Height) * this.itemsPerRow) - 1;
            this.VisibleIndexRange = new IndexRange(first, last);
            this.Realize(first, last);
            return this.viewport;
        }

        /// <summary>
        /// Puts each container at its cell, moved up by the scroll offset.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;
            for (int i = 0; i < children.Count; i++)
            {
                Rect rect = this.GetChildRect(generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0)));
                rect.Offset(0, -this.offset);
                children[i].Arrange(rect);
            }
            return finalSize;
        }

        /// <summary>
        /// Drops the containers of removed, replaced or moved items.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    this.RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
                case NotifyCollectionChangedAction.Move:
                    this.RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                    break;
            }
            base.OnItemsChanged(sender, args);
        }

        /// <summary>
        /// Takes the cell size from the first item.
        /// </summary>
        private void UpdateCellSize(ItemsControl owner)
        {
            ThumbnailViewItemViewModel item = owner != null && owner.Items.Count > 0 ? owner.Items[0] as ThumbnailViewItemViewModel : null;
            if (item != null)
            {
                this.itemSize = new Size(Math.Max(1, item.Width), Math.Max(1, item.Height));
                this.cellSize = new Size(this.itemSize.Width + item.RightMargin, this.itemSize.Height + item.BottomMargin);
            }
        }

        /// <summary>
        /// Makes and measures the containers from first to last and drops the others.
        /// </summary>
        private void Realize(int first, int last)
        {
            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                GeneratorPosition position = new GeneratorPosition(i, 0);
                int index = generator.IndexFromGeneratorPosition(position);
                if (index < first || index > last)
                {
                    generator.Remove(position, 1);
                    this.RemoveInternalChildRange(i, 1);
                }
            }
            if (first > last)
            {
                return;
            }

            GeneratorPosition start = generator.GeneratorPositionFromIndex(first);
            int childIndex = start.Offset == 0 ? start.Index : start.Index + 1;
            using (generator.StartAt(start, GeneratorDirection.Forward, true))
            {
                for (int index = first; index <= last; index++, childIndex++)
                {
                    bool isNew;
                    UIElement child = (UIElement)generator.GenerateNext(out isNew);
                    if (isNew)
                    {
                        if (childIndex >= children.Count)
                        {
                            this.AddInternalChild(child);
                        }
                        else
                        {
                            this.InsertInternalChild(childIndex, child);
                        }
                        generator.PrepareItemContainer(child);
                    }
                    // Unbounded, so that a change of the item's size reaches this panel.
                    child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                }
            }
        }

        /// <summary>
        /// Scrolls the least distance that shows the whole item.
        /// </summary>
        private void ScrollIndexIntoView(int index)
        {
            if (index < 0)
            {
                return;
            }
            Rect rect = this.GetChildRect(index);
            if (rect.Top < this.offset)
            {
                this.SetVerticalOffset(rect.Top);
            }
            else if (rect.Bottom > this.offset + this.viewport.Height)
            {
                this.SetVerticalOffset(rect.Bottom - this.viewport.Height);
            }
        }
    }
}
