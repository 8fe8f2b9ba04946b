// Stand-in for the host's thumbnail list: the item view model and the list control.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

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
        /// Backing fields.
        /// </summary>
        private bool isEditing, isDragging;

        /// <summary>
        /// Backing fields of the file and key, used while no data model is set.
        /// </summary>
        private string fullPath, fileName, uniqueKey;

        /// <summary>
        /// Backs ThumbnailVisibility without a WPF-typed field: the numeric value of
        /// System.Windows.Visibility (0 Visible, 1 Hidden, 2 Collapsed).
        /// </summary>
        private int thumbnailVisibility;

        /// <summary>
        /// Backs ThumbnailDataModel.
        /// </summary>
        private ThumbnailViewItemDataModel thumbnailDataModel;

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
        /// The image file: the data model's file when a data model is set, otherwise the value set
        /// here.
        /// </summary>
        public string FullPath
        {
            get { return this.thumbnailDataModel != null ? this.thumbnailDataModel.FullPath : this.fullPath; }
            set
            {
                if (this.thumbnailDataModel != null)
                {
                    this.thumbnailDataModel.FullPath = value;
                }
                else
                {
                    this.fullPath = value;
                }
                this.OnPropertyChanged("FullPath");
            }
        }

        /// <summary>
        /// The name shown under the thumbnail: the data model's name when a data model is set,
        /// otherwise the value set here.
        /// </summary>
        public string FileName
        {
            get { return this.thumbnailDataModel != null ? this.thumbnailDataModel.FileName : this.fileName; }
            set
            {
                if (this.thumbnailDataModel != null)
                {
                    this.thumbnailDataModel.FileName = value;
                }
                else
                {
                    this.fileName = value;
                }
                this.OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// A key that tells the items of a list apart; the item's own, not the data model's.
        /// </summary>
        public string UniqueKey
        {
            get { return this.uniqueKey; }
            set
            {
                if (this.uniqueKey != value)
                {
                    this.uniqueKey = value;
                    this.OnPropertyChanged("UniqueKey");
                }
            }
        }

        /// <summary>
        /// Whether the thumbnail is shown.
        /// </summary>
        public Visibility ThumbnailVisibility
        {
            get { return (Visibility)this.thumbnailVisibility; }
            set
            {
                if (this.thumbnailVisibility != (int)value)
                {
                    this.thumbnailVisibility = (int)value;
                    this.OnPropertyChanged("ThumbnailVisibility");
                }
            }
        }

        /// <summary>
        /// The data (file, name, key) the thumbnail shows; FullPath and FileName follow it.
        /// </summary>
        public ThumbnailViewItemDataModel ThumbnailDataModel
        {
            get { return this.thumbnailDataModel; }
            set
            {
                if (this.thumbnailDataModel != value)
                {
                    this.thumbnailDataModel = value;
                    this.OnThumbnailDataModelChanged();
                }
            }
        }

        /// <summary>
        /// Whether the item's name is being edited.
        /// </summary>
        public virtual bool IsEditing
        {
            get { return this.isEditing; }
            set
            {
                if (this.isEditing != value)
                {
                    this.isEditing = value;
                    this.OnPropertyChanged("IsEditing");
                }
            }
        }

        /// <summary>
        /// Whether the item is being dragged.
        /// </summary>
        public bool IsDragging
        {
            get { return this.isDragging; }
            set
            {
                if (this.isDragging != value)
                {
                    this.isDragging = value;
                    this.OnPropertyChanged("IsDragging");
                }
            }
        }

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

        /// <summary>
        /// Shows another data model, or the same one again (the thumbnail is drawn anew even when
        /// the object is unchanged, e.g. after its face region changed).
        /// </summary>
        public void UpdateThumbnailItemDataModel(ThumbnailViewItemDataModel dataModel)
        {
            this.thumbnailDataModel = dataModel;
            this.OnThumbnailDataModelChanged();
        }

        /// <summary>
        /// Announces ThumbnailDataModel and the properties that follow it.
        /// </summary>
        private void OnThumbnailDataModelChanged()
        {
            this.OnPropertyChanged("ThumbnailDataModel");
            this.OnPropertyChanged("FullPath");
            this.OnPropertyChanged("FileName");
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
        /// Backs SelectedItemChangedCommand.
        /// </summary>
        public static readonly DependencyProperty SelectedItemChangedCommandProperty =
            DependencyProperty.Register("SelectedItemChangedCommand", typeof(ICommand), typeof(CommonThumbnailListViewViewer));

        /// <summary>
        /// Sets up the wrapping panel, the selection binding and select-all.
        /// </summary>
        public CommonThumbnailListViewViewer()
        {
            this.SelectionMode = SelectionMode.Extended;
            this.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
            Style style = new Style(typeof(ListBoxItem));
            style.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            this.ItemContainerStyle = style;
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, (sender, e) =>
            {
                this.SelectAllItem();
                e.Handled = true;
            }));
        }

        /// <summary>
        /// Run after each selection change with the selected items and the current item (the
        /// item with the keyboard focus, else the last one added; null when there is none).
        /// </summary>
        public ICommand SelectedItemChangedCommand
        {
            get { return (ICommand)this.GetValue(SelectedItemChangedCommandProperty); }
            set { this.SetValue(SelectedItemChangedCommandProperty, value); }
        }

        /// <summary>
        /// The panel that holds the thumbnails; null before the template is applied.
        /// </summary>
        public System.Windows.Controls.Panel CommonPanel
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
        /// Ctrl+A (ApplicationCommands.SelectAll): selects every thumbnail.
        /// </summary>
        protected virtual void SelectAllItem()
        {
            this.SelectAll();
        }

        /// <summary>
        /// Marks the current item as the focused one and runs SelectedItemChangedCommand.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            object current = null;
            DependencyObject focused = Keyboard.FocusedElement as DependencyObject;
            DependencyObject container = focused == null ? null : ItemsControl.ContainerFromElement(this, focused);
            if (container != null)
            {
                current = this.ItemContainerGenerator.ItemFromContainer(container);
            }
            if (!this.SelectedItems.Contains(current))
            {
                current = e.AddedItems.Count > 0 ? e.AddedItems[e.AddedItems.Count - 1] : null;
            }

            ThumbnailViewItemViewModel currentItem = current as ThumbnailViewItemViewModel;
            if (currentItem != null && !currentItem.IsFocused)
            {
                foreach (object item in this.Items)
                {
                    ThumbnailViewItemViewModel thumbnail = item as ThumbnailViewItemViewModel;
                    if (thumbnail != null && thumbnail.IsFocused)
                    {
                        thumbnail.IsFocused = false;
                    }
                }
                currentItem.IsFocused = true;
            }

            Tuple<IList, object> parameter = Tuple.Create((IList)new ArrayList(this.SelectedItems), current);
            ICommand command = this.SelectedItemChangedCommand;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        /// <summary>
        /// The thumbnails are CommonThumbnailListViewItems.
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

        /// <summary>
        /// Finds the items host panel below an element.
        /// </summary>
        private static System.Windows.Controls.Panel FindItemsHost(DependencyObject parent)
        {
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, index);
                System.Windows.Controls.Panel panel = child as System.Windows.Controls.Panel;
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

    /// <summary>
    /// The container of one thumbnail.
    /// </summary>
    public class CommonThumbnailListViewItem : ListViewItem
    {
    }
}
