using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonInput.ThumbnailViewer;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The list of captured frames of a mode, with its selection and the frame that has the
    /// keyboard focus.
    /// </summary>
    public partial class MovieCaptureThumbnailView : UserControl
    {
        /// <summary>
        /// True while the list selection is set from ListBoxSelectedItems.
        /// </summary>
        private bool isSyncing;

        /// <summary>
        /// Creates the list.
        /// </summary>
        public MovieCaptureThumbnailView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The frame that has the keyboard focus; null when none is selected.
        /// </summary>
        public CommonThumbnail NewKeyFocusItem { get; set; }

        /// <summary>
        /// The index of that frame.
        /// </summary>
        public int NewKeyFocusItemIndex { get; set; }

        /// <summary>
        /// The selected frames.
        /// </summary>
        public List<CommonThumbnail> ListBoxSelectedItems { get; } = new List<CommonThumbnail>();

        /// <summary>
        /// Selects in the list the frames of ListBoxSelectedItems, then updates the focus and the
        /// views that show the selection.
        /// </summary>
        public void MainViewListBox_SelectionChanged()
        {
            this.isSyncing = true;
            foreach (CommonThumbnail item in this.ListBoxSelectedItems.Where(item => !this.MainViewListBox.SelectedItems.Contains(item) && this.MainViewListBox.Items.Contains(item)).ToList())
            {
                this.MainViewListBox.SelectedItems.Add(item);
            }
            this.isSyncing = false;
            this.UpdateKeyFocus(null);
        }

        /// <summary>
        /// Takes a selection change of the list.
        /// </summary>
        private void MainViewListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.isSyncing)
            {
                return;
            }
            this.ListBoxSelectedItems.Clear();
            this.ListBoxSelectedItems.AddRange(this.MainViewListBox.SelectedItems.OfType<CommonThumbnail>());
            this.UpdateKeyFocus(e.AddedItems.OfType<CommonThumbnail>().LastOrDefault());
        }

        /// <summary>
        /// Gives the keyboard focus to the newly selected frame, or keeps it while it stays
        /// selected, and tells the controller.
        /// </summary>
        private void UpdateKeyFocus(CommonThumbnail added)
        {
            CommonThumbnail focus = added ?? (this.NewKeyFocusItem != null && this.NewKeyFocusItem.IsSelected ? this.NewKeyFocusItem : this.ListBoxSelectedItems.FirstOrDefault());
            foreach (MovieCaptureImage image in this.MainViewListBox.Items.OfType<MovieCaptureImage>())
            {
                image.IsKeyFocused = image == focus;
            }
            this.NewKeyFocusItem = focus;
            this.NewKeyFocusItemIndex = focus == null ? -1 : this.MainViewListBox.Items.IndexOf(focus);
            MovieCaptureController.Instance.OnSelectionChanged();
        }
    }
}
