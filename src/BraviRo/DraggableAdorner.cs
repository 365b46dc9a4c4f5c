using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BraviRo
{
    /// <summary>
    /// Drag and drop of function entries onto the mouse buttons. While an entry is dragged, a
    /// picture of it follows the cursor in the adorner layer set by operatingLayer; the drag data
    /// is the dragged RadioButton, which MainWindow's Drag_Drop reads.
    /// </summary>
    public class DraggableAdorner : Adorner
    {
        private static FrameworkElement m_LayerElement = null;
        private static DraggableAdorner m_Adorner = null;

        private readonly Brush m_Picture;
        private readonly Size m_Size;
        private readonly Vector m_HotSpot;
        private Point m_Position;

        private DraggableAdorner(UIElement adornedElement, Visual dragged, Size size, Vector hotSpot)
            : base(adornedElement)
        {
            m_Picture = new VisualBrush(dragged)
            {
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Top,
                Opacity = 0.7
            };
            m_Size = size;
            m_HotSpot = hotSpot;
            // The picture must not hide the drop targets under the cursor.
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(m_Picture, null, new Rect(m_Position - m_HotSpot, m_Size));
        }

        /// <summary>
        /// Moves the picture to the cursor.
        /// </summary>
        private void Follow()
        {
            System.Drawing.Point pt = System.Windows.Forms.Control.MousePosition;
            m_Position = AdornedElement.PointFromScreen(new Point(pt.X, pt.Y));
            InvalidateVisual();
        }

        /// <summary>
        /// The drag picture is shown in the adorner layer of this element.
        /// </summary>
        public static void operatingLayer(FrameworkElement element)
        {
            m_LayerElement = element;
        }

        /// <summary>
        /// Starts dragging sender and returns when the drag ends. The picture shows sender at its
        /// own size, cut to nWidth x nHeight, with the centre of its nIconWidth x nIconHeight icon
        /// (top left) under the cursor, so the icon is what is aimed at a button.
        /// </summary>
        public static void Drag_MouseDown(object sender, MouseButtonEventArgs e, Window owner, int nWidth, int nHeight, int nIconWidth, int nIconHeight)
        {
            FrameworkElement source = sender as FrameworkElement;
            if (source == null)
                return;

            FrameworkElement layerElement = m_LayerElement ?? owner.Content as FrameworkElement;
            AdornerLayer layer = layerElement == null ? null : AdornerLayer.GetAdornerLayer(layerElement);
            if (layer != null)
            {
                m_Adorner = new DraggableAdorner(layerElement, source, new Size(nWidth, nHeight), new Vector(nIconWidth / 2.0, nIconHeight / 2.0));
                layer.Add(m_Adorner);
                m_Adorner.Follow();
            }

            DragDrop.DoDragDrop(source, new DataObject(source), DragDropEffects.Copy | DragDropEffects.Move);

            // A drag that ends without a drop still takes its picture away.
            removeAdorner();
        }

        public static void Drag_GiveFeedbackEvent(object sender, GiveFeedbackEventArgs e)
        {
            if (m_Adorner != null)
                m_Adorner.Follow();
        }

        public static void Drag_Drop(object sender, DragEventArgs e)
        {
            removeAdorner();
        }

        private static void removeAdorner()
        {
            if (m_Adorner == null)
                return;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(m_Adorner.AdornedElement);
            if (layer != null)
                layer.Remove(m_Adorner);
            m_Adorner = null;
        }
    }
}
