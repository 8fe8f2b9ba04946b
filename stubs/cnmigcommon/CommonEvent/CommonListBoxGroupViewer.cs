// Stand-in for the host's grouped thumbnail viewer: a scrolling list of groups, one thumbnail list box per group, with rubber-band selection, drag commands and scroll helpers.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.CommonControl;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    /// <summary>
    /// Shows its items (one view model per group) in a scroll viewer, each group through its own
    /// CommonThumbnailListBox. Derived viewers handle the mouse and keys through the virtual handlers;
    /// the view controller is reached through bindings of the properties below.
    /// </summary>
    public class CommonListBoxGroupViewer : ItemsControl
    {
        /// <summary>
        /// The focused item; bound to the controller.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(CommonListBoxGroupViewer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The selected items; bound to the controller.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            "SelectedItems", typeof(IList), typeof(CommonListBoxGroupViewer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemsChanged));

        /// <summary>
        /// The data of the drag in progress, filled by the controller's PreviewDragCommand.
        /// </summary>
        public static readonly DependencyProperty DragDropDataProperty = DependencyProperty.Register(
            "DragDropData", typeof(IDataObject), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// Run before a drag starts.
        /// </summary>
        public static readonly DependencyProperty PrepareDragCommandProperty = DependencyProperty.Register(
            "PrepareDragCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// Asked whether a drag may start, then run to build its data.
        /// </summary>
        public static readonly DependencyProperty PreviewDragCommandProperty = DependencyProperty.Register(
            "PreviewDragCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// Run while a drag goes on.
        /// </summary>
        public static readonly DependencyProperty DraggingCommandProperty = DependencyProperty.Register(
            "DraggingCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// Run when a drag has ended.
        /// </summary>
        public static readonly DependencyProperty AfterDragCommandProperty = DependencyProperty.Register(
            "AfterDragCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// Run on a double click.
        /// </summary>
        public static readonly DependencyProperty PreviewMouseDoubleClickCommandProperty = DependencyProperty.Register(
            "PreviewMouseDoubleClickCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// Set by the viewer when loaded: fills an IDataObject with the first visible item; written back to the controller.
        /// </summary>
        public static readonly DependencyProperty GetViewportVisibleItemDataCommandProperty = DependencyProperty.Register(
            "GetViewportVisibleItemDataCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// Set by the viewer when loaded: lays the groups out again; written back to the controller.
        /// </summary>
        public static readonly DependencyProperty UpdateLayoutCommandProperty = DependencyProperty.Register(
            "UpdateLayoutCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// Set by the viewer when loaded: measures the panels again; written back to the controller.
        /// </summary>
        public static readonly DependencyProperty UpdatePanelCommandProperty = DependencyProperty.Register(
            "UpdatePanelCommand", typeof(ICommand), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// The vertical offset the controller asks for; the viewer scrolls there when it changes.
        /// </summary>
        public static readonly DependencyProperty VerticalScrollPositionChangeProperty = DependencyProperty.Register(
            "VerticalScrollPositionChange", typeof(double), typeof(CommonListBoxGroupViewer), new FrameworkPropertyMetadata(0.0, OnVerticalScrollPositionChangeChanged));

        /// <summary>
        /// The group the controller asks to jump to; the items panel brings it into view when it changes.
        /// </summary>
        public static readonly DependencyProperty JumpTargetProperty = DependencyProperty.Register(
            "JumpTarget", typeof(object), typeof(CommonListBoxGroupViewer), new FrameworkPropertyMetadata(null, OnJumpTargetChanged));

        /// <summary>
        /// Where a rubber band started, on the ScrollContentPresenter.
        /// </summary>
        public static readonly DependencyProperty StartPositionProperty = DependencyProperty.RegisterAttached(
            "StartPosition", typeof(Point), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// The scroll offsets when a rubber band started, on the ScrollContentPresenter.
        /// </summary>
        public static readonly DependencyProperty StartScrollBarPositionProperty = DependencyProperty.RegisterAttached(
            "StartScrollBarPosition", typeof(Point), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// The adorner of a running rubber band, on the ScrollContentPresenter.
        /// </summary>
        public static readonly DependencyProperty SelectionAdornerProperty = DependencyProperty.RegisterAttached(
            "SelectionAdorner", typeof(SelectionAdorner), typeof(CommonListBoxGroupViewer));

        /// <summary>
        /// The selected items as the derived viewer keeps them.
        /// </summary>
        protected IList selectedItems;

        /// <summary>
        /// The anchor of a range selection.
        /// </summary>
        protected object lastSelectedItem;

        /// <summary>
        /// Whether Shift was held at the last selecting key.
        /// </summary>
        protected bool isDownShift;

        /// <summary>
        /// The pointer position of the last move, on the ScrollContentPresenter.
        /// </summary>
        protected Point nowMousePoint;

        /// <summary>
        /// The element drags and rubber bands start on (the viewer, set when it is loaded).
        /// </summary>
        protected FrameworkElement dragItem;

        /// <summary>
        /// Where the left button went down, on the ScrollContentPresenter; null when it is up.
        /// </summary>
        protected Point? lastMouseLeftButtonDownPosition;

        /// <summary>
        /// Bounds of the thumbnails in content coordinates, filled by the list boxes during a rubber band.
        /// </summary>
        private readonly Dictionary<ListBoxItemViewModel, ListViewItemRect> childBoundsTable = new Dictionary<ListBoxItemViewModel, ListViewItemRect>();

        /// <summary>
        /// An offset asked for before the next layout update, applied again after it.
        /// </summary>
        private double? pendingVerticalOffset;

        /// <summary>
        /// Creates the viewer: a scroll viewer over a CommonListBoxGroupViewPanel.
        /// </summary>
        public CommonListBoxGroupViewer()
        {
            FrameworkElementFactory scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer));
            scrollViewer.SetValue(ScrollViewer.CanContentScrollProperty, true);
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.SetValue(UIElement.FocusableProperty, false);
            scrollViewer.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            this.Template = new ControlTemplate(typeof(CommonListBoxGroupViewer)) { VisualTree = scrollViewer };
            this.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(CommonListBoxGroupViewPanel)));
            this.Focusable = true;
            this.selectedItems = new List<object>();

            this.Loaded += this.OnLoaded;
            this.Unloaded += this.OnUnloaded;
            this.PreviewKeyDown += this.OnPreviewKeyDown;
            this.PreviewMouseDown += this.OnPreviewMouseDown;
            this.PreviewMouseUp += this.OnPreviewMouseUp;
            this.PreviewMouseWheel += this.OnPreviewMouseWheel;
            this.QueryContinueDrag += this.OnQueryContinueDrag;
        }

        /// <summary>
        /// Whether Shift is held now.
        /// </summary>
        public static bool IsShiftKeyPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift; }
        }

        /// <summary>
        /// Whether Ctrl is held now.
        /// </summary>
        public static bool IsControlKeyPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control; }
        }

        /// <summary>
        /// The focused item.
        /// </summary>
        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// The selected items; setting the same list again still passes it on to the bound controller.
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                return (IList)this.GetValue(SelectedItemsProperty);
            }

            set
            {
                if (value != null && ReferenceEquals(value, this.GetValue(SelectedItemsProperty)))
                {
                    BindingExpression binding = this.GetBindingExpression(SelectedItemsProperty);
                    if (binding != null)
                    {
                        binding.UpdateSource();
                    }
                    return;
                }
                this.SetValue(SelectedItemsProperty, value);
            }
        }

        /// <summary>
        /// The data of the drag in progress.
        /// </summary>
        public IDataObject DragDropData
        {
            get { return (IDataObject)this.GetValue(DragDropDataProperty); }
            set { this.SetValue(DragDropDataProperty, value); }
        }

        /// <summary>
        /// Run before a drag starts.
        /// </summary>
        public ICommand PrepareDragCommand
        {
            get { return (ICommand)this.GetValue(PrepareDragCommandProperty); }
            set { this.SetValue(PrepareDragCommandProperty, value); }
        }

        /// <summary>
        /// Asked whether a drag may start, then run to build its data.
        /// </summary>
        public ICommand PreviewDragCommand
        {
            get { return (ICommand)this.GetValue(PreviewDragCommandProperty); }
            set { this.SetValue(PreviewDragCommandProperty, value); }
        }

        /// <summary>
        /// Run while a drag goes on.
        /// </summary>
        public ICommand DraggingCommand
        {
            get { return (ICommand)this.GetValue(DraggingCommandProperty); }
            set { this.SetValue(DraggingCommandProperty, value); }
        }

        /// <summary>
        /// Run when a drag has ended.
        /// </summary>
        public ICommand AfterDragCommand
        {
            get { return (ICommand)this.GetValue(AfterDragCommandProperty); }
            set { this.SetValue(AfterDragCommandProperty, value); }
        }

        /// <summary>
        /// Run on a double click.
        /// </summary>
        public ICommand PreviewMouseDoubleClickCommand
        {
            get { return (ICommand)this.GetValue(PreviewMouseDoubleClickCommandProperty); }
            set { this.SetValue(PreviewMouseDoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// Fills an IDataObject with the first visible item.
        /// </summary>
        public ICommand GetViewportVisibleItemDataCommand
        {
            get { return (ICommand)this.GetValue(GetViewportVisibleItemDataCommandProperty); }
            set { this.SetValue(GetViewportVisibleItemDataCommandProperty, value); }
        }

        /// <summary>
        /// Lays the groups out again.
        /// </summary>
        public ICommand UpdateLayoutCommand
        {
            get { return (ICommand)this.GetValue(UpdateLayoutCommandProperty); }
            set { this.SetValue(UpdateLayoutCommandProperty, value); }
        }

        /// <summary>
        /// Measures the panels again.
        /// </summary>
        public ICommand UpdatePanelCommand
        {
            get { return (ICommand)this.GetValue(UpdatePanelCommandProperty); }
            set { this.SetValue(UpdatePanelCommandProperty, value); }
        }

        /// <summary>
        /// The vertical offset the controller asks for.
        /// </summary>
        public double VerticalScrollPositionChange
        {
            get { return (double)this.GetValue(VerticalScrollPositionChangeProperty); }
            set { this.SetValue(VerticalScrollPositionChangeProperty, value); }
        }

        /// <summary>
        /// The group to jump to.
        /// </summary>
        public object JumpTarget
        {
            get { return this.GetValue(JumpTargetProperty); }
            set { this.SetValue(JumpTargetProperty, value); }
        }

        /// <summary>
        /// Bounds of the thumbnails in content coordinates (pointer position plus scroll offset).
        /// </summary>
        public Dictionary<ListBoxItemViewModel, ListViewItemRect> ChildBoundsTable
        {
            get { return this.childBoundsTable; }
        }

        /// <summary>
        /// Whether a rubber band has begun (the button is down on the background).
        /// </summary>
        public bool IsBeginDraggingSelection { get; private set; }

        /// <summary>
        /// The scroll viewer of the template; null before the template is applied.
        /// </summary>
        public ScrollViewer ScrollViewer
        {
            get { return ElementTreeUtilities.FindVisualChild<ScrollViewer>(this); }
        }

        /// <summary>
        /// The presenter inside the scroll viewer; positions of the handlers are taken on it.
        /// </summary>
        public ScrollContentPresenter ScrollContentPresenter
        {
            get
            {
                ScrollViewer scrollViewer = this.ScrollViewer;
                return scrollViewer == null ? null : ElementTreeUtilities.FindVisualChild<ScrollContentPresenter>(scrollViewer);
            }
        }

        /// <summary>
        /// The panel that holds one container per group.
        /// </summary>
        public Panel ListBoxGroupViewerItemsPanel
        {
            get
            {
                ScrollContentPresenter presenter = this.ScrollContentPresenter;
                return presenter == null ? null : ElementTreeUtilities.FindVisualChild<Panel>(presenter);
            }
        }

        /// <summary>
        /// Records where a rubber band starts.
        /// </summary>
        public static void SetStartPosition(DependencyObject element, Point value)
        {
            if (element != null)
            {
                element.SetValue(StartPositionProperty, value);
            }
        }

        /// <summary>
        /// Where the rubber band started.
        /// </summary>
        public static Point GetStartPosition(DependencyObject element)
        {
            return element == null ? new Point() : (Point)element.GetValue(StartPositionProperty);
        }

        /// <summary>
        /// The scroll offsets when the rubber band started.
        /// </summary>
        public static Point GetStartScrollBarPosition(DependencyObject element)
        {
            return element == null ? new Point() : (Point)element.GetValue(StartScrollBarPositionProperty);
        }

        /// <summary>
        /// The adorner of the running rubber band; null when none runs.
        /// </summary>
        public static SelectionAdorner GetSelectionAdorner(DependencyObject element)
        {
            return element == null ? null : (SelectionAdorner)element.GetValue(SelectionAdornerProperty);
        }

        /// <summary>
        /// Starts a rubber band at the recorded start position: keeps the scroll offsets and shows the adorner.
        /// </summary>
        public void BeginDraggingSelection()
        {
            ScrollContentPresenter presenter = this.ScrollContentPresenter;
            if (presenter == null)
            {
                return;
            }
            this.IsBeginDraggingSelection = true;
            this.childBoundsTable.Clear();
            presenter.SetValue(StartScrollBarPositionProperty, this.GetScrollbarPosition());
            SelectionAdorner adorner = new SelectionAdorner(presenter);
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(presenter);
            if (layer != null)
            {
                layer.Add(adorner);
            }
            presenter.SetValue(SelectionAdornerProperty, adorner);
        }

        /// <summary>
        /// Ends the rubber band: removes the adorner and releases the mouse.
        /// </summary>
        public void FinishDraggingSelection()
        {
            this.IsBeginDraggingSelection = false;
            ScrollContentPresenter presenter = this.ScrollContentPresenter;
            if (presenter == null)
            {
                return;
            }
            SelectionAdorner adorner = GetSelectionAdorner(presenter);
            if (adorner != null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(presenter);
                if (layer != null)
                {
                    layer.Remove(adorner);
                }
                presenter.ClearValue(SelectionAdornerProperty);
            }
            if (presenter.IsMouseCaptured)
            {
                presenter.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// The element of type T at a point of the ScrollContentPresenter (scroll bars included); null when there is none.
        /// </summary>
        public T GetElementFromPosition<T>(Point point) where T : DependencyObject
        {
            ScrollContentPresenter presenter = this.ScrollContentPresenter;
            if (presenter == null)
            {
                return null;
            }
            return ElementTreeUtilities.GetElementFromPosition<T>(this, presenter.TranslatePoint(point, this));
        }

        /// <summary>
        /// The list box of the group at a point of the ScrollContentPresenter (same coordinates as the
        /// viewer's); only the height of the group's container counts. Null when no group is there.
        /// </summary>
        public ListView GetPointToListBox(Point point)
        {
            ScrollContentPresenter presenter = this.ScrollContentPresenter;
            Panel panel = this.ListBoxGroupViewerItemsPanel;
            if (presenter == null || panel == null)
            {
                return null;
            }
            foreach (UIElement child in panel.Children)
            {
                FrameworkElement container = child as FrameworkElement;
                if (container == null || !container.IsVisible)
                {
                    continue;
                }
                Point position = presenter.TranslatePoint(point, container);
                if (position.Y >= 0 && position.Y < container.ActualHeight)
                {
                    return ElementTreeUtilities.FindVisualChild<ListView>(container);
                }
            }
            return null;
        }

        /// <summary>
        /// The list boxes of the groups that are at least partly in view, top to bottom.
        /// </summary>
        public List<ListView> GetDispListBoxes()
        {
            List<ListView> listBoxes = new List<ListView>();
            ScrollContentPresenter presenter = this.ScrollContentPresenter;
            Panel panel = this.ListBoxGroupViewerItemsPanel;
            if (presenter == null || panel == null)
            {
                return listBoxes;
            }
            foreach (UIElement child in panel.Children)
            {
                FrameworkElement container = child as FrameworkElement;
                if (container == null || !container.IsVisible)
                {
                    continue;
                }
                Point top = container.TranslatePoint(new Point(), presenter);
                if (top.Y < presenter.ActualHeight && top.Y + container.ActualHeight > 0)
                {
                    ListView listBox = ElementTreeUtilities.FindVisualChild<ListView>(container);
                    if (listBox != null)
                    {
                        listBoxes.Add(listBox);
                    }
                }
            }
            return listBoxes;
        }

        /// <summary>
        /// The scroll offsets (horizontal, vertical).
        /// </summary>
        public Point GetScrollbarPosition()
        {
            ScrollViewer scrollViewer = this.ScrollViewer;
            return scrollViewer == null ? new Point() : new Point(scrollViewer.HorizontalOffset, scrollViewer.VerticalOffset);
        }

        /// <summary>
        /// Whether the pointer of a mouse event lies on the thumbnail area (not on a scroll bar, not outside).
        /// </summary>
        public bool IsMousePointInOwnViewer(object sender, MouseEventArgs e)
        {
            ScrollContentPresenter presenter = this.ScrollContentPresenter;
            if (presenter == null || e == null)
            {
                return false;
            }
            Point position = e.GetPosition(presenter);
            return position.X >= 0 && position.Y >= 0 && position.X < presenter.ActualWidth && position.Y < presenter.ActualHeight;
        }

        /// <summary>
        /// Scrolls up one page.
        /// </summary>
        public void PageUp()
        {
            ScrollViewer scrollViewer = this.ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.PageUp();
            }
        }

        /// <summary>
        /// Scrolls down one page.
        /// </summary>
        public void PageDown()
        {
            ScrollViewer scrollViewer = this.ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.PageDown();
            }
        }

        /// <summary>
        /// Scrolls to the top.
        /// </summary>
        public void ScrollToTop()
        {
            ScrollViewer scrollViewer = this.ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// Scrolls to the bottom.
        /// </summary>
        public void ScrollToBottom()
        {
            ScrollViewer scrollViewer = this.ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToBottom();
            }
        }

        /// <summary>
        /// Lets the derived viewer act on the end of a jump; called by the items panel.
        /// </summary>
        internal void NotifyJumpEnded(object target)
        {
            this.OnJumpEnded(target);
        }

        /// <summary>
        /// Takes the keyboard focus on a press, so that the key handlers run; then the press goes on.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (!this.IsKeyboardFocusWithin)
            {
                this.Focus();
            }
            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Sets the commands that the controller receives through the OneWayToSource bindings.
        /// </summary>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.dragItem = this;
            this.GetViewportVisibleItemDataCommand = new DelegateCommand<IDataObject>(this.GetViewportVisibleItemData);
            this.UpdateLayoutCommand = new DelegateCommand(this.RefreshLayout);
            this.UpdatePanelCommand = new DelegateCommand(this.RefreshPanels);
        }

        /// <summary>
        /// Ends a rubber band left running.
        /// </summary>
        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.IsBeginDraggingSelection)
            {
                this.FinishDraggingSelection();
            }
        }

        /// <summary>
        /// Key handling of the derived viewer; the base does nothing.
        /// </summary>
        protected virtual void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Mouse-down handling of the derived viewer; the base does nothing.
        /// </summary>
        protected virtual void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Mouse-up handling of the derived viewer; the base does nothing.
        /// </summary>
        protected virtual void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Wheel handling of the derived viewer; the scroll viewer scrolls in any case.
        /// </summary>
        protected virtual void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        /// <summary>
        /// Drag-loop handling of the derived viewer; WPF's default rules (Esc cancels, release drops) apply.
        /// </summary>
        protected virtual void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
        }

        /// <summary>
        /// Fills the data with the first visible item; the base gives only the vertical offset ("VScrollbarPos").
        /// </summary>
        protected virtual void GetViewportVisibleItemData(IDataObject outData)
        {
            if (outData != null)
            {
                outData.SetData("VScrollbarPos", this.GetScrollbarPosition().Y);
            }
        }

        /// <summary>
        /// Called after the items panel has brought a jump target into view; the base does nothing.
        /// </summary>
        protected virtual void OnJumpEnded(object target)
        {
        }

        /// <summary>
        /// Unselects the thumbnails of every group and empties the selection.
        /// </summary>
        protected virtual void ClearSelectionAll()
        {
            Panel panel = this.ListBoxGroupViewerItemsPanel;
            if (panel != null)
            {
                foreach (UIElement child in panel.Children)
                {
                    CommonThumbnailListBox listBox = ElementTreeUtilities.FindVisualChild<CommonThumbnailListBox>(child);
                    if (listBox != null)
                    {
                        listBox.ClearSelection();
                    }
                }
            }
            if (this.selectedItems != null)
            {
                this.selectedItems.Clear();
            }
            this.SelectedItems = this.selectedItems;
            this.SelectedItem = null;
        }

        /// <summary>
        /// Scrolls just enough to show a thumbnail whole.
        /// </summary>
        protected void MoveScrollLine(CommonThumbnailListViewItem item)
        {
            ScrollViewer scrollViewer = this.ScrollViewer;
            ScrollContentPresenter presenter = this.ScrollContentPresenter;
            if (item == null || scrollViewer == null || presenter == null || !item.IsVisible)
            {
                return;
            }
            Point top = item.TranslatePoint(new Point(), presenter);
            double offset = scrollViewer.VerticalOffset;
            if (top.Y + item.ActualHeight > presenter.ActualHeight)
            {
                offset += top.Y + item.ActualHeight - presenter.ActualHeight;
            }
            if (top.Y < 0)
            {
                offset = scrollViewer.VerticalOffset + top.Y;
            }
            if (offset != scrollViewer.VerticalOffset)
            {
                scrollViewer.ScrollToVerticalOffset(offset);
            }
        }

        /// <summary>
        /// Keeps a list set by the controller as the viewer's own selection.
        /// </summary>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IList items = e.NewValue as IList;
            if (items != null && !items.IsReadOnly && !items.IsFixedSize)
            {
                ((CommonListBoxGroupViewer)d).selectedItems = items;
            }
        }

        /// <summary>
        /// Scrolls to the offset the controller asks for, and again after the next layout update.
        /// </summary>
        private static void OnVerticalScrollPositionChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommonListBoxGroupViewer viewer = (CommonListBoxGroupViewer)d;
            viewer.pendingVerticalOffset = (double)e.NewValue;
            ScrollViewer scrollViewer = viewer.ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
            }
        }

        /// <summary>
        /// Hands a new jump target to the items panel.
        /// </summary>
        private static void OnJumpTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommonListBoxGroupViewer viewer = (CommonListBoxGroupViewer)d;
            CommonListBoxGroupViewPanel panel = viewer.ListBoxGroupViewerItemsPanel as CommonListBoxGroupViewPanel;
            if (panel != null && e.NewValue != null)
            {
                panel.JumpTo(e.NewValue);
            }
        }

        /// <summary>
        /// Measures every panel again and brings the layout up to date.
        /// </summary>
        private void RefreshPanels()
        {
            Panel panel = this.ListBoxGroupViewerItemsPanel;
            if (panel == null)
            {
                return;
            }
            panel.InvalidateMeasure();
            foreach (UIElement child in panel.Children)
            {
                CommonThumbnailListBox listBox = ElementTreeUtilities.FindVisualChild<CommonThumbnailListBox>(child);
                if (listBox != null)
                {
                    listBox.InvalidateMeasure();
                    if (listBox.CommonPanel != null)
                    {
                        listBox.CommonPanel.InvalidateMeasure();
                    }
                }
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// Lays the groups out again, then applies an offset the controller asked for meanwhile.
        /// </summary>
        private void RefreshLayout()
        {
            this.RefreshPanels();
            ScrollViewer scrollViewer = this.ScrollViewer;
            if (this.pendingVerticalOffset.HasValue && scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(this.pendingVerticalOffset.Value);
            }
            this.pendingVerticalOffset = null;
        }
    }
}
