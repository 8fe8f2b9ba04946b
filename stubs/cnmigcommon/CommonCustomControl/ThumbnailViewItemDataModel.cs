// Stand-in for the host's thumbnail data models.
using System.Windows;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.CommonCustomControl.DataModel
{
    /// <summary>
    /// The data of one thumbnail: its file and whether it is shown.
    /// </summary>
    public class ThumbnailViewItemDataModel : DataModelBase
    {
        /// <summary>
        /// Backing fields.
        /// </summary>
        private string fullPath, fileName, uniqueKey;

        /// <summary>
        /// Backs ThumbnailVisibility without a WPF-typed field.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// The image file.
        /// </summary>
        public string FullPath
        {
            get { return this.fullPath; }
            set
            {
                this.fullPath = value;
                this.OnPropertyChanged("FullPath");
            }
        }

        /// <summary>
        /// The name shown.
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
            set
            {
                this.fileName = value;
                this.OnPropertyChanged("FileName");
            }
        }

        /// <summary>
        /// A key that tells thumbnails apart.
        /// </summary>
        public string UniqueKey
        {
            get { return this.uniqueKey; }
            set
            {
                this.uniqueKey = value;
                this.OnPropertyChanged("UniqueKey");
            }
        }

        /// <summary>
        /// Whether the thumbnail is shown.
        /// </summary>
        public Visibility ThumbnailVisibility
        {
            get { return this.isVisible ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                this.isVisible = value == Visibility.Visible;
                this.OnPropertyChanged("ThumbnailVisibility");
            }
        }
    }
}

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    /// <summary>
    /// The data of one thumbnail of a grouped list.
    /// </summary>
    public class ListBoxItemDataModel : CommonCustomControl.DataModel.ThumbnailViewItemDataModel
    {
    }
}
