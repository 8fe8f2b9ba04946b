// Stand-in for the host's drag ghost: a small borderless window with the dragged thumbnail and the
// number of dragged items, kept at the position its view model gives.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Selnevel.VeinApp.Common.CommonControl;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

namespace Selnevel.VeinApp.Common.CommonControl
{
    /// <summary>
    /// The window that follows the mouse while thumbnails are dragged.
    /// </summary>
    public class DragGhost : Window
    {
        /// <summary>
        /// Creates the ghost; its DataContext is a DragGhostViewModel.
        /// </summary>
        public DragGhost()
        {
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.Background = Brushes.Transparent;
            this.ShowInTaskbar = false;
            this.ShowActivated = false;
            this.Topmost = true;
            this.IsHitTestVisible = false;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.SetBinding(LeftProperty, new Binding("GhostShowScreenPosition.X"));
            this.SetBinding(TopProperty, new Binding("GhostShowScreenPosition.Y"));
        }
    }
}

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses
{
    /// <summary>
    /// Creates the ghosts of drags.
    /// </summary>
    public static class CommonEventFoctory
    {
        /// <summary>
        /// A ghost at a screen position showing an item's image at a size, with the item count.
        /// </summary>
        public static DragGhost CreateDragGhost(Point? screenPosition, ThumbnailViewItemViewModel primaryItem, Size size, int count)
        {
            Grid content = new Grid { Opacity = 0.7 };
            content.Children.Add(new Image { Source = primaryItem == null || string.IsNullOrEmpty(primaryItem.FullPath) ? null : new System.Windows.Media.Imaging.BitmapImage(new System.Uri(primaryItem.FullPath)), Width = size.Width, Height = size.Height });
            content.Children.Add(new TextBlock { Text = count.ToString(System.Globalization.CultureInfo.CurrentCulture), Background = Brushes.White, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top });
            DragGhost ghost = new DragGhost { Content = content };
            ghost.DataContext = new DragGhostViewModel { GhostShowScreenPosition = screenPosition ?? new Point() };
            return ghost;
        }
    }
}
