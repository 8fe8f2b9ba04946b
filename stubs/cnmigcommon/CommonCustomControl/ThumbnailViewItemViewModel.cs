// Stand-in for the host's thumbnail list: the item view model and the list control.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.CommonCustomControl.ViewModel
{
    /// <summary>
    /// One thumbnail of a thumbnail list.
    /// </summary>
    public class ThumbnailViewItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields.
        /// </summary>
        private double width = 72, height = 72;

        /// <summary>
        /// Backing fields.
        /// </summary>
        private bool isSelected, isFocused;

        /// <summary>
        /// The side of the thumbnail area.
        /// </summary>
        public double Width
        {
            get { return this.width; }
            set
            {
                this.width = value;
                this.OnPropertyChanged("Width");
                this.OnPropertyChanged("RightMargin");
            }
        }

        /// <summary>
        /// The height of the thumbnail area.
        /// </summary>
        public virtual double Height
        {
            get { return this.height; }
            set
            {
                this.height = value;
                this.OnPropertyChanged("Height");
                this.OnPropertyChanged("BottomMargin");
            }
        }

        /// <summary>
        /// The gap right of the thumbnail.
        /// </summary>
        public virtual double RightMargin
        {
            get { return 0; }
        }

        /// <summary>
        /// The gap below the thumbnail.
        /// </summary>
        public virtual double BottomMargin
        {
            get { return 0; }
        }

        /// <summary>
        /// The image file.
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// The name shown under the thumbnail.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Whether the thumbnail is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Whether the thumbnail has the keyboard focus.
        /// </summary>
        public bool IsFocused
        {
            get { return this.isFocused; }
            set
            {
                if (this.isFocused != value)
                {
                    this.isFocused = value;
                    this.OnPropertyChanged("IsFocused");
                }
            }
        }
    }

    /// <summary>
    /// One row of a thumbnail's tooltip.
    /// </summary>
    public class ToolTipItemViewModel
    {
        /// <summary>
        /// A row.
        /// </summary>
        public ToolTipItemViewModel(string title, string value)
        {
            this.Title = title;
            this.Value = value;
        }

        /// <summary>
        /// The label.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// The value.
        /// </summary>
        public string Value { get; private set; }
    }
}

namespace Selnevel.VeinApp.CommonCustomControl.CommonControl
{
    /// <summary>
    /// A list of thumbnails that wraps; item selection follows the items' IsSelected.
    /// </summary>
    public class CommonThumbnailListViewViewer : ListBox
    {
        /// <summary>
        /// Sets up the wrapping panel and the selection binding.
        /// </summary>
        public CommonThumbnailListViewViewer()
        {
            this.SelectionMode = SelectionMode.Extended;
            this.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
            Style style = new Style(typeof(ListBoxItem));
            style.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            this.ItemContainerStyle = style;
        }

        /// <summary>
        /// The panel that holds the thumbnails; null before the template is applied.
        /// </summary>
        public Panel CommonPanel
        {
            get { return FindItemsHost(this); }
        }

        /// <summary>
        /// Brings the selected thumbnail into view when asked.
        /// </summary>
        public void UpdateScrollPosition(bool isBringIntoFocusItem)
        {
            if (isBringIntoFocusItem && this.SelectedItem != null)
            {
                this.ScrollIntoView(this.SelectedItem);
            }
        }

        /// <summary>
        /// Brings an item into view.
        /// </summary>
        public void ScrollToTarget(object target)
        {
            if (target != null)
            {
                this.ScrollIntoView(target);
            }
        }

        /// <summary>
        /// Finds the items host panel below an element.
        /// </summary>
        private static Panel FindItemsHost(DependencyObject parent)
        {
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, index);
                Panel panel = child as Panel;
                if (panel != null && panel.IsItemsHost)
                {
                    return panel;
                }
                panel = FindItemsHost(child);
                if (panel != null)
                {
                    return panel;
                }
            }
            return null;
        }
    }
}
