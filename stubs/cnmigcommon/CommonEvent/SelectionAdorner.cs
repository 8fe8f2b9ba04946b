// Stand-in for the host's rubber-band adorner: the rectangle drawn while thumbnails are selected by dragging.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer
{
    /// <summary>
    /// Draws the selection rectangle between two points of the adorned element while a selection runs.
    /// </summary>
    public class SelectionAdorner : Adorner
    {
        /// <summary>
        /// Fill of the rectangle.
        /// </summary>
        private static readonly Brush FillBrush = CreateBrush(Color.FromArgb(0x40, 0x33, 0x99, 0xFF));

        /// <summary>
        /// Outline of the rectangle.
        /// </summary>
        private static readonly Pen OutlinePen = CreatePen(Color.FromArgb(0xFF, 0x33, 0x99, 0xFF));

        /// <summary>
        /// Backing fields.
        /// </summary>
        private Point startPosition, endPosition;

        /// <summary>
        /// Backs IsSelecting.
        /// </summary>
        private bool isSelecting;

        /// <summary>
        /// An adorner over the element the selection runs in (the viewer's ScrollContentPresenter).
        /// </summary>
        public SelectionAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            this.IsHitTestVisible = false;
        }

        /// <summary>
        /// Where the selection started, in the adorned element's coordinates.
        /// </summary>
        public Point StartPosition
        {
            get { return this.startPosition; }
            set
            {
                this.startPosition = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Where the selection ends now, in the adorned element's coordinates.
        /// </summary>
        public Point EndPosition
        {
            get { return this.endPosition; }
            set
            {
                this.endPosition = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Whether the pointer has moved far enough for the selection to run; the rectangle is drawn only then.
        /// </summary>
        public bool IsSelecting
        {
            get { return this.isSelecting; }
            set
            {
                this.isSelecting = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Draws the rectangle while selecting.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.isSelecting)
            {
                drawingContext.DrawRectangle(FillBrush, OutlinePen, new Rect(this.startPosition, this.endPosition));
            }
        }

        /// <summary>
        /// A frozen brush of a colour.
        /// </summary>
        private static Brush CreateBrush(Color color)
        {
            SolidColorBrush brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// A frozen one-pixel pen of a colour.
        /// </summary>
        private static Pen CreatePen(Color color)
        {
            Pen pen = new Pen(CreateBrush(color), 1);
            pen.Freeze();
            return pen;
        }
    }
}
