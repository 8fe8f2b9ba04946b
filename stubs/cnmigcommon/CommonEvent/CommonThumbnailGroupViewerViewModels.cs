// Stand-in for the host's view models of grouped thumbnail lists: the item, the group, the edit contract, the view mode and the item bounds.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    /// <summary>
    /// What a thumbnail shows.
    /// </summary>
    public enum ThumbnailViewMode
    {
        /// <summary>
        /// The face cut out of the photo.
        /// </summary>
        Face,

        /// <summary>
        /// The whole photo.
        /// </summary>
        File,
    }

    /// <summary>
    /// A view model whose name can be edited in place, with a popup of candidate persons.
    /// </summary>
    public interface IVAEditViewModel
    {
        /// <summary>
        /// The candidates shown in the popup.
        /// </summary>
        ObservableCollection<object> CandidatePerson { get; }

        /// <summary>
        /// Whether the candidate popup is open.
        /// </summary>
        bool IsOpen { get; set; }

        /// <summary>
        /// Whether the name is being edited.
        /// </summary>
        bool IsEditing { get; set; }

        /// <summary>
        /// Whether the item is selected.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Run when an edit is confirmed.
        /// </summary>
        ICommand RenameEditCompleteCommand { get; }

        /// <summary>
        /// Run while typing, to fill CandidatePerson.
        /// </summary>
        ICommand CheckCandidatePersonCommand { get; }

        /// <summary>
        /// Run when a candidate is chosen.
        /// </summary>
        ICommand UpdateCandidatePersonCommand { get; }
    }

    /// <summary>
    /// Where a thumbnail lies in its list, in the list's coordinates.
    /// </summary>
    public class ListViewItemRect
    {
        /// <summary>
        /// The bounds of an item, of its image and of its name.
        /// </summary>
        public ListViewItemRect(Rect itemBounds, Rect imageBounds, Rect textBounds)
        {
            this.ItemBounds = itemBounds;
            this.ImageBounds = imageBounds;
            this.TextBounds = textBounds;
        }

        /// <summary>
        /// The bounds of the whole item (its container); used for hit tests and the layout grid.
        /// </summary>
        public Rect ItemBounds { get; private set; }

        /// <summary>
        /// The bounds of the item's image; Rect.Empty when unknown.
        /// </summary>
        public Rect ImageBounds { get; private set; }

        /// <summary>
        /// The bounds of the item's name; Rect.Empty when unknown.
        /// </summary>
        public Rect TextBounds { get; private set; }
    }

    /// <summary>
    /// One thumbnail of a grouped list: image size from a zoom rate, borders, a name box that can
    /// be edited in place, and what it shows (face or whole photo).
    /// </summary>
    public class ListBoxItemViewModel : ThumbnailViewItemViewModel, IVAEditViewModel
    {
        /// <summary>
        /// The image side (px); set directly by derived constructors, ThumbnailImageSize announces it.
        /// </summary>
        protected double _ThumbnailImageSize;

        /// <summary>
        /// The size of the name box; set directly by derived constructors.
        /// </summary>
        protected Size _TextBoxSize;

        /// <summary>
        /// Backs ThumbnailMargin without a WPF-typed field.
        /// </summary>
        private ThicknessSides thumbnailMargin;

        /// <summary>
        /// Backs ThumbnailSelectBorder without a WPF-typed field.
        /// </summary>
        private ThicknessSides thumbnailSelectBorder;

        /// <summary>
        /// Backs ThumbnailSelectInnerBorder without a WPF-typed field.
        /// </summary>
        private ThicknessSides thumbnailSelectInnerBorder;

        /// <summary>
        /// Backs ThumbnailBorder without a WPF-typed field.
        /// </summary>
        private ThicknessSides thumbnailBorder;

        /// <summary>
        /// Backs TextBoxMargin without a WPF-typed field.
        /// </summary>
        private ThicknessSides textBoxMargin;

        /// <summary>
        /// Backs TextBoxVisibility: the numeric value of System.Windows.Visibility.
        /// </summary>
        private int textBoxVisibility;

        /// <summary>
        /// Backing fields.
        /// </summary>
        private double thumbnailImageRate, thumbnailImageMinSize, thumbnailImageMaxSize;

        /// <summary>
        /// Backs ThumbnailOpacity.
        /// </summary>
        private double thumbnailOpacity = 1.0;

        /// <summary>
        /// Backs ThumbnailImageActualSize.
        /// </summary>
        private Size thumbnailImageActualSize;

        /// <summary>
        /// Backs ThumbnailViewMode.
        /// </summary>
        private ThumbnailViewMode thumbnailViewMode = ThumbnailViewMode.Face;

        /// <summary>
        /// Backing fields.
        /// </summary>
        private bool isDecoded, hasFocus, isOpen;

        /// <summary>
        /// Backing fields of the edit commands.
        /// </summary>
        private ICommand renameEditCompleteCommand, checkCandidatePersonCommand, updateCandidatePersonCommand;

        /// <summary>
        /// Backs CandidatePerson.
        /// </summary>
        private readonly ObservableCollection<object> candidatePerson = new ObservableCollection<object>();

        /// <summary>
        /// The image side (px); recomputed by UpdateThumbnailImageSize.
        /// </summary>
        public double ThumbnailImageSize
        {
            get { return this._ThumbnailImageSize; }
            set
            {
                if (this._ThumbnailImageSize != value)
                {
                    this._ThumbnailImageSize = value;
                    this.OnPropertyChanged("ThumbnailImageSize");
                    this.OnPropertyChanged("ThumbnailSize");
                }
            }
        }

        /// <summary>
        /// The zoom rate (the zoom slider position); changing it recomputes the image size.
        /// </summary>
        public double ThumbnailImageRate
        {
            get { return this.thumbnailImageRate; }
            set
            {
                if (this.thumbnailImageRate != value)
                {
                    this.thumbnailImageRate = value;
                    this.OnPropertyChanged("ThumbnailImageRate");
                    this.UpdateThumbnailImageSize();
                }
            }
        }

        /// <summary>
        /// The image side (px) at rate 0; changing it recomputes the image size.
        /// </summary>
        public double ThumbnailImageMinSize
        {
            get { return this.thumbnailImageMinSize; }
            set
            {
                if (this.thumbnailImageMinSize != value)
                {
                    this.thumbnailImageMinSize = value;
                    this.OnPropertyChanged("ThumbnailImageMinSize");
                    this.UpdateThumbnailImageSize();
                }
            }
        }

        /// <summary>
        /// The largest image side (px); 0 for no limit. Changing it recomputes the image size.
        /// </summary>
        public double ThumbnailImageMaxSize
        {
            get { return this.thumbnailImageMaxSize; }
            set
            {
                if (this.thumbnailImageMaxSize != value)
                {
                    this.thumbnailImageMaxSize = value;
                    this.OnPropertyChanged("ThumbnailImageMaxSize");
                    this.UpdateThumbnailImageSize();
                }
            }
        }

        /// <summary>
        /// The size the image was laid out at, reported by the view.
        /// </summary>
        public Size ThumbnailImageActualSize
        {
            get { return this.thumbnailImageActualSize; }
            set
            {
                if (this.thumbnailImageActualSize != value)
                {
                    this.thumbnailImageActualSize = value;
                    this.OnPropertyChanged("ThumbnailImageActualSize");
                }
            }
        }

        /// <summary>
        /// The whole thumbnail frame: the image, the select and inner borders, and the name box
        /// below the image.
        /// </summary>
        public virtual Size ThumbnailSize
        {
            get
            {
                Thickness select = this.ThumbnailSelectBorder;
                Thickness inner = this.ThumbnailSelectInnerBorder;
                double width = this.ThumbnailImageSize + select.Left + select.Right + inner.Left + inner.Right;
                double height = this.ThumbnailImageSize + select.Top + select.Bottom + inner.Top + inner.Bottom + this.TextBoxSize.Height;
                return new Size(Math.Max(0, width), Math.Max(0, height));
            }
        }

        /// <summary>
        /// The gap around the thumbnail frame.
        /// </summary>
        public virtual Thickness ThumbnailMargin
        {
            get { return this._ThumbnailMargin; }
        }

        /// <summary>
        /// The gap around the thumbnail frame, as stored; derived constructors set it. A property,
        /// not a field, so that no field has a WPF type.
        /// </summary>
        protected Thickness _ThumbnailMargin
        {
            get { return this.thumbnailMargin.ToThickness(); }
            set { this.thumbnailMargin = ThicknessSides.From(value); }
        }

        /// <summary>
        /// The border drawn when the thumbnail is selected.
        /// </summary>
        public Thickness ThumbnailSelectBorder
        {
            get { return this._ThumbnailSelectBorder; }
        }

        /// <summary>
        /// The select border, as stored; derived constructors set it. A property, not a field.
        /// </summary>
        protected Thickness _ThumbnailSelectBorder
        {
            get { return this.thumbnailSelectBorder.ToThickness(); }
            set { this.thumbnailSelectBorder = ThicknessSides.From(value); }
        }

        /// <summary>
        /// The border inside the select border.
        /// </summary>
        public Thickness ThumbnailSelectInnerBorder
        {
            get { return this._ThumbnailSelectInnerBorder; }
        }

        /// <summary>
        /// The inner select border, as stored; derived constructors set it. A property, not a field.
        /// </summary>
        protected Thickness _ThumbnailSelectInnerBorder
        {
            get { return this.thumbnailSelectInnerBorder.ToThickness(); }
            set { this.thumbnailSelectInnerBorder = ThicknessSides.From(value); }
        }

        /// <summary>
        /// The border around the image; ChangeThumbnailBorder sets it from the decode state.
        /// </summary>
        public Thickness ThumbnailBorder
        {
            get { return this.thumbnailBorder.ToThickness(); }
            set
            {
                this.thumbnailBorder = ThicknessSides.From(value);
                this.OnPropertyChanged("ThumbnailBorder");
            }
        }

        /// <summary>
        /// The size of the name box.
        /// </summary>
        public Size TextBoxSize
        {
            get { return this._TextBoxSize; }
        }

        /// <summary>
        /// The width of the name box.
        /// </summary>
        public double TextBoxWidth
        {
            get { return this._TextBoxSize.Width; }
        }

        /// <summary>
        /// The gap around the name box.
        /// </summary>
        public Thickness TextBoxMargin
        {
            get { return this._TextBoxMargin; }
        }

        /// <summary>
        /// The gap around the name box, as stored; derived constructors set it. A property, not a field.
        /// </summary>
        protected Thickness _TextBoxMargin
        {
            get { return this.textBoxMargin.ToThickness(); }
            set { this.textBoxMargin = ThicknessSides.From(value); }
        }

        /// <summary>
        /// Whether the name box is shown (Visible, Hidden or Collapsed).
        /// </summary>
        public Visibility TextBoxVisibility
        {
            get { return (Visibility)this.textBoxVisibility; }
            set
            {
                if (this.textBoxVisibility != (int)value)
                {
                    this.textBoxVisibility = (int)value;
                    this.OnPropertyChanged("TextBoxVisibility");
                }
            }
        }

        /// <summary>
        /// The opacity of the image (lowered while the item is dragged).
        /// </summary>
        public double ThumbnailOpacity
        {
            get { return this.thumbnailOpacity; }
            set
            {
                if (this.thumbnailOpacity != value)
                {
                    this.thumbnailOpacity = value;
                    this.OnPropertyChanged("ThumbnailOpacity");
                }
            }
        }

        /// <summary>
        /// What the thumbnail shows; announced as "ThumbnailViewMode" when it changes, the owner
        /// then sets ThumbnailDataModel.
        /// </summary>
        public ThumbnailViewMode ThumbnailViewMode
        {
            get { return this.thumbnailViewMode; }
            set
            {
                if (this.thumbnailViewMode != value)
                {
                    this.thumbnailViewMode = value;
                    this.OnPropertyChanged("ThumbnailViewMode");
                }
            }
        }

        /// <summary>
        /// Whether the image has been decoded; set by the image loader. A change redraws the border
        /// and recomputes the image size.
        /// </summary>
        public bool IsDecoded
        {
            get { return this.isDecoded; }
            set
            {
                if (this.isDecoded != value)
                {
                    this.isDecoded = value;
                    this.OnPropertyChanged("IsDecoded");
                    this.ChangeThumbnailBorder();
                    this.UpdateThumbnailImageSize();
                }
            }
        }

        /// <summary>
        /// Whether the name box has the keyboard focus.
        /// </summary>
        public bool HasFocus
        {
            get { return this.hasFocus; }
            set
            {
                if (this.hasFocus != value)
                {
                    this.hasFocus = value;
                    this.OnPropertyChanged("HasFocus");
                }
            }
        }

        /// <summary>
        /// Whether the candidate popup is open.
        /// </summary>
        public bool IsOpen
        {
            get { return this.isOpen; }
            set
            {
                if (this.isOpen != value)
                {
                    this.isOpen = value;
                    this.OnPropertyChanged("IsOpen");
                }
            }
        }

        /// <summary>
        /// The candidates shown in the popup; one collection for the item's life.
        /// </summary>
        public ObservableCollection<object> CandidatePerson
        {
            get { return this.candidatePerson; }
        }

        /// <summary>
        /// Run when an edit is confirmed.
        /// </summary>
        public ICommand RenameEditCompleteCommand
        {
            get { return this.renameEditCompleteCommand; }
            set
            {
                this.renameEditCompleteCommand = value;
                this.OnPropertyChanged("RenameEditCompleteCommand");
            }
        }

        /// <summary>
        /// Run while typing, to fill CandidatePerson.
        /// </summary>
        public ICommand CheckCandidatePersonCommand
        {
            get { return this.checkCandidatePersonCommand; }
            set
            {
                this.checkCandidatePersonCommand = value;
                this.OnPropertyChanged("CheckCandidatePersonCommand");
            }
        }

        /// <summary>
        /// Run when a candidate is chosen.
        /// </summary>
        public ICommand UpdateCandidatePersonCommand
        {
            get { return this.updateCandidatePersonCommand; }
            set
            {
                this.updateCandidatePersonCommand = value;
                this.OnPropertyChanged("UpdateCandidatePersonCommand");
            }
        }

        /// <summary>
        /// Sets the image border from the decode state: a decoded image has none, one being decoded
        /// has CommonEventDefine.DecodingThumbnailBorder.
        /// </summary>
        protected virtual void ChangeThumbnailBorder()
        {
            this.ThumbnailBorder = this.IsDecoded ? new Thickness(0) : CommonEventDefine.DecodingThumbnailBorder;
        }

        /// <summary>
        /// Sets ThumbnailImageSize from the rate: the min size doubled for every 50 of rate (the
        /// exponent rounded to one decimal), capped at the max size when one is set.
        /// </summary>
        protected virtual void UpdateThumbnailImageSize()
        {
            double value = this.ThumbnailImageMinSize * Math.Pow(2, Math.Round(this.ThumbnailImageRate / 50.0, 1));
            if (this.ThumbnailImageMaxSize > 0 && value > this.ThumbnailImageMaxSize)
            {
                value = this.ThumbnailImageMaxSize;
            }
            this.ThumbnailImageSize = value;
        }
    }

    /// <summary>
    /// A group of a grouped thumbnail list (e.g. one person and its faces): its items, the header
    /// and margins, the room it has, and a name that can be edited in place.
    /// </summary>
    public class ListBoxViewModel : ThumbnailViewViewModel<ListBoxItemViewModel>, IVAEditViewModel
    {
        /// <summary>
        /// The size of the name box in the header; set directly by derived constructors.
        /// </summary>
        protected Size _TextBoxSize;

        /// <summary>
        /// Backs PanelPadding without a WPF-typed field.
        /// </summary>
        private ThicknessSides panelPadding;

        /// <summary>
        /// Backs ThumbnailListBoxMargin without a WPF-typed field.
        /// </summary>
        private ThicknessSides thumbnailListBoxMargin;

        /// <summary>
        /// Backs ThumbnailPanelMargin without a WPF-typed field.
        /// </summary>
        private ThicknessSides thumbnailPanelMargin;

        /// <summary>
        /// Backs HeaderHeight.
        /// </summary>
        private double headerHeight;

        /// <summary>
        /// Backs AvailableSize.
        /// </summary>
        private Size availableSize;

        /// <summary>
        /// Backing fields.
        /// </summary>
        private bool isSelected, isEditing, isOpen;

        /// <summary>
        /// Backing fields of the commands.
        /// </summary>
        private ICommand renameEditCompleteCommand, checkCandidatePersonCommand, updateCandidatePersonCommand, selectAllThumbnailCommand;

        /// <summary>
        /// Backs CandidatePerson.
        /// </summary>
        private readonly ObservableCollection<object> candidatePerson = new ObservableCollection<object>();

        /// <summary>
        /// A group with an empty item collection, usable before Initialize.
        /// </summary>
        public ListBoxViewModel()
        {
            this.ThumbnailViewItemViewModels = new ObservableCollection<ListBoxItemViewModel>();
        }

        /// <summary>
        /// The height of the group header.
        /// </summary>
        public double HeaderHeight
        {
            get { return this.headerHeight; }
            set
            {
                if (this.headerHeight != value)
                {
                    this.headerHeight = value;
                    this.OnPropertyChanged("HeaderHeight");
                }
            }
        }

        /// <summary>
        /// The size of the name box in the header.
        /// </summary>
        public Size TextBoxSize
        {
            get { return this._TextBoxSize; }
        }

        /// <summary>
        /// The padding inside the items panel.
        /// </summary>
        public Thickness PanelPadding
        {
            get { return this.panelPadding.ToThickness(); }
            set
            {
                this.panelPadding = ThicknessSides.From(value);
                this.OnPropertyChanged("PanelPadding");
            }
        }

        /// <summary>
        /// The gap around the group's list box.
        /// </summary>
        public Thickness ThumbnailListBoxMargin
        {
            get { return this.thumbnailListBoxMargin.ToThickness(); }
            set
            {
                this.thumbnailListBoxMargin = ThicknessSides.From(value);
                this.OnPropertyChanged("ThumbnailListBoxMargin");
            }
        }

        /// <summary>
        /// The gap around the items panel.
        /// </summary>
        public Thickness ThumbnailPanelMargin
        {
            get { return this.thumbnailPanelMargin.ToThickness(); }
            set
            {
                this.thumbnailPanelMargin = ThicknessSides.From(value);
                this.OnPropertyChanged("ThumbnailPanelMargin");
            }
        }

        /// <summary>
        /// The room the group's items panel has; set by the panel when it is measured.
        /// </summary>
        public Size AvailableSize
        {
            get { return this.availableSize; }
            set
            {
                if (this.availableSize != value)
                {
                    this.availableSize = value;
                    this.OnPropertyChanged("AvailableSize");
                }
            }
        }

        /// <summary>
        /// Whether the group is selected.
        /// </summary>
        public virtual bool IsSelected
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
        /// Whether the group's name is being edited.
        /// </summary>
        public bool IsEditing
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
        /// Whether the candidate popup is open.
        /// </summary>
        public bool IsOpen
        {
            get { return this.isOpen; }
            set
            {
                if (this.isOpen != value)
                {
                    this.isOpen = value;
                    this.OnPropertyChanged("IsOpen");
                }
            }
        }

        /// <summary>
        /// The candidates shown in the popup; one collection for the group's life.
        /// </summary>
        public ObservableCollection<object> CandidatePerson
        {
            get { return this.candidatePerson; }
        }

        /// <summary>
        /// Run when an edit of the group's name is confirmed.
        /// </summary>
        public ICommand RenameEditCompleteCommand
        {
            get { return this.renameEditCompleteCommand; }
            set
            {
                this.renameEditCompleteCommand = value;
                this.OnPropertyChanged("RenameEditCompleteCommand");
            }
        }

        /// <summary>
        /// Run while typing, to fill CandidatePerson.
        /// </summary>
        public ICommand CheckCandidatePersonCommand
        {
            get { return this.checkCandidatePersonCommand; }
            set
            {
                this.checkCandidatePersonCommand = value;
                this.OnPropertyChanged("CheckCandidatePersonCommand");
            }
        }

        /// <summary>
        /// Run when a candidate is chosen.
        /// </summary>
        public ICommand UpdateCandidatePersonCommand
        {
            get { return this.updateCandidatePersonCommand; }
            set
            {
                this.updateCandidatePersonCommand = value;
                this.OnPropertyChanged("UpdateCandidatePersonCommand");
            }
        }

        /// <summary>
        /// Run to select every item of the group.
        /// </summary>
        public ICommand SelectAllThumbnailCommand
        {
            get { return this.selectAllThumbnailCommand; }
            set
            {
                this.selectAllThumbnailCommand = value;
                this.OnPropertyChanged("SelectAllThumbnailCommand");
            }
        }

        /// <summary>
        /// How many thumbnails fit in one row of the given room: the room less the panel margin and
        /// padding, divided by the first item's frame plus its margin; at least 1.
        /// </summary>
        public int CalculateChildrenPerRow(Size availableSize)
        {
            if (this.ThumbnailViewItemViewModels == null || this.ThumbnailViewItemViewModels.Count == 0)
            {
                return 1;
            }
            ListBoxItemViewModel item = this.ThumbnailViewItemViewModels[0];
            Thickness margin = item.ThumbnailMargin;
            double itemWidth = item.ThumbnailSize.Width + margin.Left + margin.Right;
            Thickness panelMargin = this.ThumbnailPanelMargin;
            Thickness padding = this.PanelPadding;
            double width = availableSize.Width - panelMargin.Left - panelMargin.Right - padding.Left - padding.Right;
            if (itemWidth <= 0 || double.IsNaN(width) || double.IsInfinity(width))
            {
                return Math.Max(1, this.ThumbnailViewItemViewModels.Count);
            }
            return Math.Max(1, (int)Math.Floor(width / itemWidth));
        }

        /// <summary>
        /// Selects or deselects every item of the group.
        /// </summary>
        public void ChangeAllSelection(bool isSelected)
        {
            if (this.ThumbnailViewItemViewModels == null)
            {
                return;
            }
            foreach (ListBoxItemViewModel item in this.ThumbnailViewItemViewModels)
            {
                item.IsSelected = isSelected;
            }
        }
    }

    /// <summary>
    /// The four sides of a border or gap, stored as doubles so that no field has the WPF type
    /// Thickness (the types stay loadable where PresentationFramework is missing).
    /// </summary>
    internal struct ThicknessSides
    {
        /// <summary>
        /// The left side.
        /// </summary>
        public double Left;

        /// <summary>
        /// The top side.
        /// </summary>
        public double Top;

        /// <summary>
        /// The right side.
        /// </summary>
        public double Right;

        /// <summary>
        /// The bottom side.
        /// </summary>
        public double Bottom;

        /// <summary>
        /// The sides of a Thickness.
        /// </summary>
        public static ThicknessSides From(Thickness value)
        {
            ThicknessSides sides = new ThicknessSides();
            sides.Left = value.Left;
            sides.Top = value.Top;
            sides.Right = value.Right;
            sides.Bottom = value.Bottom;
            return sides;
        }

        /// <summary>
        /// The Thickness of these sides.
        /// </summary>
        public Thickness ToThickness()
        {
            return new Thickness(this.Left, this.Top, this.Right, this.Bottom);
        }
    }
}
