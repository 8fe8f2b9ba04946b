// Stand-in for the host's thumbnail list box of one group: a list view without its own scroll viewer whose items panel lays the thumbnails out in rows.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.CommonControl;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    /// <summary>
    /// The thumbnails of one group. The enclosing CommonListBoxGroupViewer scrolls; the item
    /// containers are CommonThumbnailListViewItems whose selection follows the items' IsSelected.
    /// </summary>
    public class CommonThumbnailListBox : ListView
    {
        /// <summary>
        /// Creates the list box: an items presenter inside the padding over a CommonThumbnailPanel;
        /// each container is the thumbnail on a background that marks the selection.
        /// </summary>
        public CommonThumbnailListBox()
        {
            FrameworkElementFactory presenter = new FrameworkElementFactory(typeof(ItemsPresenter));
            presenter.SetValue(FrameworkElement.MarginProperty, new TemplateBindingExtension(Control.PaddingProperty));
            this.Template = new ControlTemplate(typeof(CommonThumbnailListBox)) { VisualTree = presenter };
            this.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(CommonThumbnailPanel)));
            this.SelectionMode = SelectionMode.Extended;
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border), "Bd");
            border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            border.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            ControlTemplate containerTemplate = new ControlTemplate(typeof(CommonThumbnailListViewItem)) { VisualTree = border };
            Trigger selected = new Trigger { Property = ListBoxItem.IsSelectedProperty, Value = true };
            selected.Setters.Add(new Setter(Border.BackgroundProperty, SystemColors.HighlightBrush, "Bd"));
            containerTemplate.Triggers.Add(selected);
            Style containerStyle = new Style(typeof(CommonThumbnailListViewItem));
            containerStyle.Setters.Add(new Setter(Control.TemplateProperty, containerTemplate));
            containerStyle.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            this.ItemContainerStyle = containerStyle;
        }

        /// <summary>
        /// The panel that holds the thumbnails; null before it is created.
        /// </summary>
        public CommonThumbnailPanel CommonPanel
        {
            get { return ElementTreeUtilities.FindVisualChild<CommonThumbnailPanel>(this); }
        }

        /// <summary>
        /// Records the bounds of each thumbnail in the viewer's content coordinates (position on the
        /// ScrollContentPresenter plus the scroll offset) in the viewer's ChildBoundsTable; the image
        /// area comes from the panel's GetChildRect. Bounds already recorded are kept.
        /// </summary>
        public virtual void UpdateChildBounds(CommonListBoxGroupViewer parent, Point currentScrollBarPosition)
        {
            CommonThumbnailPanel panel = this.CommonPanel;
            if (parent == null || parent.ScrollContentPresenter == null || panel == null || !panel.IsVisible)
            {
                return;
            }
            for (int index = 0; index < panel.Children.Count; index++)
            {
                FrameworkElement child = panel.Children[index] as FrameworkElement;
                ListBoxItemViewModel item = child == null ? null : child.DataContext as ListBoxItemViewModel;
                if (item == null || parent.ChildBoundsTable.ContainsKey(item))
                {
                    continue;
                }
                Rect rect = panel.GetChildRect(index);
                rect.Offset(0, currentScrollBarPosition.Y);
                Rect bounds = panel.TransformToAncestor(parent.ScrollContentPresenter).TransformBounds(rect);
                parent.ChildBoundsTable.Add(item, new ListViewItemRect(bounds, Rect.Empty, Rect.Empty));
            }
        }

        /// <summary>
        /// Unselects every thumbnail of the group.
        /// </summary>
        public void ClearSelection()
        {
            foreach (object item in this.Items)
            {
                ThumbnailViewItemViewModel viewModel = item as ThumbnailViewItemViewModel;
                if (viewModel != null)
                {
                    viewModel.IsSelected = false;
                }
            }
            this.UnselectAll();
        }

        /// <summary>
        /// Tells the group how much room it has, then measures.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            ListBoxViewModel group = this.DataContext as ListBoxViewModel;
            if (group != null)
            {
                group.AvailableSize = constraint;
            }
            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Thumbnails are shown in CommonThumbnailListViewItems.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CommonThumbnailListViewItem();
        }

        /// <summary>
        /// Whether an item is its own container.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is CommonThumbnailListViewItem;
        }
    }
}
