// Stand-in for the host's view model of the drag ghost (the image that follows the mouse while thumbnails are dragged).
using System.Windows;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses
{
    /// <summary>
    /// The data context of the drag ghost window: where on the screen it is shown.
    /// </summary>
    public class DragGhostViewModel : ViewModelBase
    {
        /// <summary>
        /// Backs GhostShowScreenPosition.
        /// </summary>
        private Point ghostShowScreenPosition;

        /// <summary>
        /// The mouse position on the screen (device-independent pixels) the ghost is shown at; the
        /// drag code sets it on every move.
        /// </summary>
        public Point GhostShowScreenPosition
        {
            get { return this.ghostShowScreenPosition; }
            set
            {
                if (this.ghostShowScreenPosition != value)
                {
                    this.ghostShowScreenPosition = value;
                    this.OnPropertyChanged("GhostShowScreenPosition");
                }
            }
        }
    }
}
