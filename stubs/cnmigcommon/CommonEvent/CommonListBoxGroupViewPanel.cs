// Stand-in for the host's panel of grouped thumbnail lists: stacks one container per group and scrolls them itself (IScrollInfo), with jumps to a group.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    /// <summary>
    /// Items panel of a CommonListBoxGroupViewer. It realizes a container for every group (no
    /// virtualization), stacks them top to bottom at the viewport width and scrolls vertically.
    /// </summary>
    public class CommonListBoxGroupViewPanel : VirtualizingPanel, IScrollInfo
    {
        /// <summary>
        /// Pixels of one scroll line.
        /// </summary>
        private const double LineSize = 16;

        /// <summary>
        /// Where each group lies in content coordinates, by item index.
        /// </summary>
        private readonly Dictionary<int, Rect> childrenRectTable = new Dictionary<int, Rect>();

        /// <summary>
        /// The size of all groups.
        /// </summary>
        private Size extent;

        /// <summary>
        /// The size of the visible part.
        /// </summary>
        private Size viewport;

        /// <summary>
        /// The scroll offsets.
        /// </summary>
        private Vector offset;

        /// <summary>
        /// Creates the panel with no pending jump.
        /// </summary>
        public CommonListBoxGroupViewPanel()
        {
            this.JumpIndex = -1;
        }

        /// <summary>
        /// The index of the group a jump is bringing into view; -1 when none.
        /// </summary>
        public int JumpIndex { get; set; }

        /// <summary>
        /// Where each group lies in content coordinates, by item index (after the last measure).
        /// </summary>
        public Dictionary<int, Rect> ChildrenRectTable
        {
            get { return this.childrenRectTable; }
        }

        /// <summary>
        /// Whether the panel may scroll horizontally.
        /// </summary>
        public bool CanHorizontallyScroll { get; set; }

        /// <summary>
        /// Whether the panel may scroll vertically.
        /// </summary>
        public bool CanVerticallyScroll { get; set; }

        /// <summary>
        /// The width of all groups.
        /// </summary>
        public double ExtentWidth
        {
            get { return this.extent.Width; }
        }

        /// <summary>
        /// The height of all groups.
        /// </summary>
        public double ExtentHeight
        {
            get { return this.extent.Height; }
        }

        /// <summary>
        /// The width of the visible part.
        /// </summary>
        public double ViewportWidth
        {
            get { return this.viewport.Width; }
        }

        /// <summary>
        /// The height of the visible part.
        /// </summary>
        public double ViewportHeight
        {
            get { return this.viewport.Height; }
        }

        /// <summary>
        /// The horizontal offset (always 0: groups take the viewport width).
        /// </summary>
        public double HorizontalOffset
        {
            get { return this.offset.X; }
        }

        /// <summary>
        /// The vertical offset.
        /// </summary>
        public double VerticalOffset
        {
            get { return this.offset.Y; }
        }

        /// <summary>
        /// The scroll viewer that shows the panel.
        /// </summary>
        public ScrollViewer ScrollOwner { get; set; }

        /// <summary>
        /// Scrolls up one line.
        /// </summary>
        public void LineUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - LineSize);
        }

        /// <summary>
        /// Scrolls down one line.
        /// </summary>
        public void LineDown()
        {
            this.SetVerticalOffset(this.VerticalOffset + LineSize);
        }

        /// <summary>
        /// Scrolls left one line.
        /// </summary>
        public void LineLeft()
        {
            this.SetHorizontalOffset(this.HorizontalOffset - LineSize);
        }

        /// <summary>
        /// Scrolls right one line.
        /// </summary>
        public void LineRight()
        {
            this.SetHorizontalOffset(this.HorizontalOffset + LineSize);
        }

        /// <summary>
        /// Scrolls up one page.
        /// </summary>
        public void PageUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - this.ViewportHeight);
        }

        /// <summary>
        /// Scrolls down one page.
        /// </summary>
        public void PageDown()
        {
            this.SetVerticalOffset(this.VerticalOffset + this.ViewportHeight);
        }

        /// <summary>
        /// Scrolls left one page.
        /// </summary>
        public void PageLeft()
        {
            this.SetHorizontalOffset(this.HorizontalOffset - this.ViewportWidth);
        }

        /// <summary>
        /// Scrolls right one page.
        /// </summary>
        public void PageRight()
        {
            this.SetHorizontalOffset(this.HorizontalOffset + this.ViewportWidth);
        }

        /// <summary>
        /// Scrolls up for one wheel notch.
        /// </summary>
        public void MouseWheelUp()
        {
            this.SetVerticalOffset(this.VerticalOffset - (LineSize * SystemParameters.WheelScrollLines));
        }

        /// <summary>
        /// Scrolls down for one wheel notch.
        /// </summary>
        public void MouseWheelDown()
        {
            this.SetVerticalOffset(this.VerticalOffset + (LineSize * SystemParameters.WheelScrollLines));
        }

        /// <summary>
        /// Scrolls left for one wheel notch.
        /// </summary>
        public void MouseWheelLeft()
        {
            this.LineLeft();
        }

        /// <summary>
        /// Scrolls right for one wheel notch.
        /// </summary>
        public void MouseWheelRight()
        {
            this.LineRight();
        }

        /// <summary>
        /// Sets the horizontal offset, kept inside the extent.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
            double value = Math.Max(0, Math.Min(offset, this.extent.Width - this.viewport.Width));
            if (value != this.offset.X)
            {
                this.offset.X = value;
                this.InvalidateArrange();
                this.ScrollOwner?.InvalidateScrollInfo();
            }
        }

        /// <summary>
        /// Sets the vertical offset, kept inside the extent.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            double value = Math.Max(0, Math.Min(offset, this.extent.Height - this.viewport.Height));
            if (value != this.offset.Y)
            {
                this.offset.Y = value;
                this.InvalidateArrange();
                this.ScrollOwner?.InvalidateScrollInfo();
            }
        }

        /// <summary>
        /// Scrolls so that a rectangle of a descendant is visible.
        /// </summary>
        Rect IScrollInfo.MakeVisible(Visual visual, Rect rectangle)
        {
            if (visual == null || !this.IsAncestorOf(visual))
            {
                return rectangle;
            }
            Rect bounds = visual.TransformToAncestor(this).TransformBounds(rectangle);
            if (bounds.Bottom > this.viewport.Height)
            {
                this.SetVerticalOffset(this.VerticalOffset + bounds.Bottom - this.viewport.Height);
                bounds.Offset(0, -(bounds.Bottom - this.viewport.Height));
            }
            if (bounds.Top < 0)
            {
                this.SetVerticalOffset(this.VerticalOffset + bounds.Top);
                bounds.Offset(0, -bounds.Top);
            }
            return bounds;
        }

        /// <summary>
        /// Brings a target group into view (ExecuteJumpTarget), then lets the viewer act on it.
        /// </summary>
        internal void JumpTo(object target)
        {
            this.ExecuteJumpTarget(this, target);
            this.UpdateLayout();
            CommonListBoxGroupViewer viewer = ItemsControl.GetItemsOwner(this) as CommonListBoxGroupViewer;
            if (viewer != null)
            {
                viewer.NotifyJumpEnded(target);
            }
        }

        /// <summary>
        /// Scrolls the group of an item index to the top (GetJumpVerticalOffset).
        /// </summary>
        protected override void BringIndexIntoView(int index)
        {
            this.JumpIndex = index;
            this.InvalidateMeasure();
            this.UpdateLayout();
            double jumpOffset = this.GetJumpVerticalOffset(index);
            this.JumpIndex = -1;
            if (jumpOffset >= 0)
            {
                this.SetVerticalOffset(jumpOffset);
            }
        }

        /// <summary>
        /// Realizes containers a derived panel wants ahead of scrolling; every container is realized anyway.
        /// </summary>
        protected virtual void CreateHiddenItems()
        {
        }

        /// <summary>
        /// The vertical offset that shows the group of an item index at the top; -1 when it is unknown.
        /// </summary>
        protected virtual double GetJumpVerticalOffset(int jumpIndex)
        {
            Rect rect;
            return this.childrenRectTable.TryGetValue(jumpIndex, out rect) ? rect.Y : -1;
        }

        /// <summary>
        /// Finds a target among the owner's items and brings it into view.
        /// </summary>
        protected virtual void ExecuteJumpTarget(CommonListBoxGroupViewPanel panel, object target)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(panel);
            int index = owner == null ? -1 : owner.Items.IndexOf(target);
            if (index >= 0)
            {
                panel.BringIndexIntoView(index);
            }
        }

        /// <summary>
        /// Realizes the containers of the items from startIndex to endIndex, in order.
        /// </summary>
        protected void GenerateContainer(int startIndex, int endIndex)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            if (owner == null || startIndex < 0 || endIndex < startIndex || endIndex >= owner.Items.Count)
            {
                return;
            }
            UIElementCollection children = this.InternalChildren;
            IItemContainerGenerator generator = this.ItemContainerGenerator;
            GeneratorPosition start = generator.GeneratorPositionFromIndex(startIndex);
            int childIndex = start.Offset == 0 ? start.Index : start.Index + 1;
            using (generator.StartAt(start, GeneratorDirection.Forward, true))
            {
                for (int index = startIndex; index <= endIndex; index++, childIndex++)
                {
                    bool isNew;
                    UIElement child = generator.GenerateNext(out isNew) as UIElement;
                    if (child == null)
                    {
                        break;
                    }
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
                }
            }
        }

        /// <summary>
        /// Realizes every group and stacks the groups at the viewport width.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            int count = owner == null ? 0 : owner.Items.Count;
            if (count > 0)
            {
                this.CreateHiddenItems();
                this.GenerateContainer(0, count - 1);
            }
            UIElementCollection children = this.InternalChildren;
            double width = double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width;
            double top = 0;
            this.childrenRectTable.Clear();
            for (int childIndex = 0; childIndex < children.Count; childIndex++)
            {
                UIElement child = children[childIndex];
                child.Measure(new Size(double.IsInfinity(availableSize.Width) ? double.PositiveInfinity : width, double.PositiveInfinity));
                if (double.IsInfinity(availableSize.Width))
                {
                    width = Math.Max(width, child.DesiredSize.Width);
                }
                int itemIndex = this.ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(childIndex, 0));
                this.childrenRectTable[itemIndex] = new Rect(0, top, width, child.DesiredSize.Height);
                top += child.DesiredSize.Height;
            }
            this.UpdateScrollInfo(new Size(width, top), availableSize);
            return new Size(
                double.IsInfinity(availableSize.Width) ? width : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? top : availableSize.Height);
        }

        /// <summary>
        /// Places the groups, shifted by the scroll offsets.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            this.UpdateScrollInfo(this.extent, finalSize);
            UIElementCollection children = this.InternalChildren;
            for (int childIndex = 0; childIndex < children.Count; childIndex++)
            {
                int itemIndex = this.ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(childIndex, 0));
                Rect rect;
                if (!this.childrenRectTable.TryGetValue(itemIndex, out rect))
                {
                    rect = new Rect(0, 0, finalSize.Width, children[childIndex].DesiredSize.Height);
                }
                rect.Width = Math.Max(rect.Width, finalSize.Width);
                rect.Offset(-this.offset.X, -this.offset.Y);
                children[childIndex].Arrange(rect);
            }
            return finalSize;
        }

        /// <summary>
        /// Drops the containers of removed, replaced or moved groups.
        /// </summary>
        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    if (args.ItemUICount > 0)
                    {
                        this.RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    }
                    break;
            }
            base.OnItemsChanged(sender, args);
        }

        /// <summary>
        /// Keeps extent, viewport and offsets consistent and tells the scroll viewer.
        /// </summary>
        private void UpdateScrollInfo(Size newExtent, Size newViewport)
        {
            if (double.IsInfinity(newViewport.Width))
            {
                newViewport.Width = newExtent.Width;
            }
            if (double.IsInfinity(newViewport.Height))
            {
                newViewport.Height = newExtent.Height;
            }
            bool changed = newExtent != this.extent || newViewport != this.viewport;
            this.extent = newExtent;
            this.viewport = newViewport;
            double maxY = Math.Max(0, this.extent.Height - this.viewport.Height);
            double maxX = Math.Max(0, this.extent.Width - this.viewport.Width);
            if (this.offset.Y > maxY || this.offset.X > maxX)
            {
                this.offset = new Vector(Math.Min(this.offset.X, maxX), Math.Min(this.offset.Y, maxY));
                changed = true;
            }
            if (changed && this.ScrollOwner != null)
            {
                this.ScrollOwner.InvalidateScrollInfo();
            }
        }
    }
}
