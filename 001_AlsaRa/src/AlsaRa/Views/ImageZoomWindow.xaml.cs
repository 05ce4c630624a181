/*
 * Zooms an image with the mouse. The wheel changes the scale in steps of 0.1, while a left-button
 * drag scales it relative to the zoom at the press. With no button held, moving the pointer shifts
 * the transform origin under it so zooming centres there. ChangeZoom is where _zoomFactor reaches
 * zoomTransform and is clamped at 1.0; when capture ends while zoomed in, the screen cursor
 * returns to where the drag began.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SymeBex.SubCUI.Controls;
using System.Windows.Data;
using System.Windows.Controls;

namespace Views
{
    /// <summary>
    /// Interaction logic for ImageZoomWindow.xaml
    /// </summary>
    public sealed partial class ImageZoomWindow : SoldeNiaWindow
    {
        private string _cursorPosition;

        /// <summary>
        /// Plain property without change notification; nothing in this class writes it.
        /// </summary>
        public string CursorPositionPercentage
        {
            get { return _cursorPosition; }
            set { _cursorPosition = value; }
        }

        private double _zoomFactor = 1.0;
        private double _prevZoomFactor = 1.0;
        private Point _mousePos = new Point();
        /// <summary>
        /// Screen coordinates of the cursor at the press, restored when mouse capture ends.
        /// </summary>
        private System.Drawing.Point _cursorPoint = new System.Drawing.Point();
        public ImageZoomWindow()
        {
            InitializeComponent();
        }

        private void cameraImage_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // E.g. three notches up from 1.0 give 1.3; scrolling down from 1.0 gives 0.9, which
            // ChangeZoom clamps back to 1.0.
            _zoomFactor += e.Delta > 0 ? .1 : -.1;
            ChangeZoom();
        }
        private void cameraImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _cursorPoint.X = System.Windows.Forms.Cursor.Position.X;
            _cursorPoint.Y = System.Windows.Forms.Cursor.Position.Y;
            _mousePos = e.GetPosition(viewportBorder);
            _prevZoomFactor = _zoomFactor;
            zoomImage.CaptureMouse();
        }
        private void cameraImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (zoomImage.IsMouseCaptured)
            {
                // v is press position minus current position, so moving right makes -v.X positive
                // and increases the zoom.
                Vector v = _mousePos - e.GetPosition(viewportBorder);
                double dZoomFactor;
                // While zooming in, movement is divided by a third of the distance from the press
                // to the right edge: press at X=100 in a 400-wide border and move right 50 gives
                // 50/((400-100+1)/3), about 0.5. Otherwise the distance to the left edge is used;
                // a press outside the border uses the raw pixel difference.
                if (_zoomFactor > _prevZoomFactor)
                {
                    if (viewportBorder.ActualWidth < _mousePos.X)
                        dZoomFactor = -v.X;
                    else
                        dZoomFactor = -v.X / ((viewportBorder.ActualWidth - _mousePos.X + 1) / 3f);
                }
                else
                {
                    if (_mousePos.X < 0)
                        dZoomFactor = -v.X;
                    else
                        dZoomFactor = -v.X / ((_mousePos.X + 1) / 3f);
                }
                // Always relative to the zoom at the press, so moving back to the press point
                // returns to that zoom unless clamping intervened.
                _zoomFactor = _prevZoomFactor + dZoomFactor;
                ChangeZoom();
            }
            else
            {
                Point p = e.GetPosition(zoomImage);
                // The origin is relative, 0 to 1: pointer at (50,25) on a 200x100 image gives
                // (0.25,0.25).
                zoomImage.RenderTransformOrigin = new Point(p.X / zoomImage.ActualWidth, p.Y / zoomImage.ActualHeight);
            }
        }
        private void cameraImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            zoomImage.ReleaseMouseCapture();
        }
        private void ChangeZoom()
        {
            // Keeps the image from ever being drawn smaller than its layout size.
            if (_zoomFactor < 1.0) _zoomFactor = 1.0;
            zoomTransform.ScaleX = _zoomFactor;
            zoomTransform.ScaleY = _zoomFactor;
        }
        private void onIsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!zoomImage.IsMouseCaptured)
            {
                if (_zoomFactor > 1.0)
                {
                    // Restores the cursor only when zoomed in above 1.0.
                    System.Windows.Forms.Cursor.Position = _cursorPoint;
                }
            }
        }
        private void OnCameraImageSourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Each new image source resets the zoom to 1.0.
            _zoomFactor = 1.0;
            ChangeZoom();
        }
    }
}
