/*
 * Draws a dark panel inset by one pixel and, once a WriteableBitmap exists, draws that bitmap over
 * it at its own pixel size. The picture is prepared with GDI+ in a 32bpp premultiplied ARGB bitmap
 * of width by height. PaintToGraphics clears that bitmap to dark grey only when the lock state
 * turns on, and it records the new state. BuildGraphics copies the GDI+ pixels into the WPF bitmap
 * that OnRender shows. Redraw repaints a new GDI+ bitmap and then asks WPF to render again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfApp.Control
{
    public class EQBorder : UserControl
    {
        private WriteableBitmap wbmp;
        private System.Drawing.Bitmap bmp;
        private System.Drawing.Graphics gra;
        private int width, height;

        /// <summary>
        /// The lock state from the previous paint. It lets PaintToGraphics clear only on a change
        /// from unlocked to locked. Two calls with true clear on the first call only.
        /// </summary>
        private bool IsLock = false;

        static EQBorder()
        {
            // Default style lookup uses EQBorder's own type, not UserControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EQBorder), new FrameworkPropertyMetadata(typeof(EQBorder)));
        }

        public EQBorder()
        {

        }

        /// <summary>
        /// Each call creates a new GDI+ bitmap and Graphics sized width by height. InvalidateVisual
        /// makes WPF call OnRender again, which draws whatever wbmp holds.
        /// </summary>
        public void Redraw(bool islock)
        {
            this.bmp = new System.Drawing.Bitmap(this.width, this.height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            this.gra = System.Drawing.Graphics.FromImage(this.bmp);
            this.gra.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.gra.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            PaintToGraphics(this.gra, islock);

            InvalidateVisual();
        }

        private void PaintToGraphics(System.Drawing.Graphics gra, bool islock)
        {
            if (islock && !this.IsLock)
            {
                gra.Clear(System.Drawing.Color.FromArgb(255, 30, 30, 30));
            }
            this.IsLock = islock;
        }

        private System.Drawing.Point[] GetEQPointList()
        {
            return null;
        }

        protected override void OnRender(DrawingContext dc)
        {
            // The rectangle is inset one pixel on every side, so a 100x40 render size gives a
            // 98x38 rectangle at (1,1).
            dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(255, 17, 19, 24)), null, new Rect(1, 1, RenderSize.Width - 2, RenderSize.Height - 2));

            if (this.wbmp != null)
            {
                // The bitmap is drawn at its pixel size and is not stretched to RenderSize.
                dc.DrawImage(this.wbmp, new Rect(1, 1, this.wbmp.PixelWidth, this.wbmp.PixelHeight));
            }
        }

        private void BuildGraphics(bool islock)
        {
            // At 96 DPI, one bitmap pixel maps to one WPF device-independent unit.
            this.wbmp = new WriteableBitmap(this.width, this.height, 96.0, 96.0, PixelFormats.Bgr32, null);
            this.bmp = new System.Drawing.Bitmap(this.width, this.height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            this.gra = System.Drawing.Graphics.FromImage(this.bmp);
            this.gra.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.gra.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            PaintToGraphics(this.gra, islock);

            // Only the area two pixels short in each dimension is locked. A 100x40 bitmap gives
            // 98x38 locked pixels, and that locked size also sizes the WritePixels rectangle.
            System.Drawing.Imaging.BitmapData data = this.bmp.LockBits(new System.Drawing.Rectangle(0, 0, this.bmp.Width - 2, this.bmp.Height - 2), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            this.wbmp.Lock();
            // Copies Stride times Height bytes from the locked GDI+ memory, with 4 bytes per pixel
            // in both formats.
            wbmp.WritePixels(new Int32Rect(0, 0, data.Width, data.Height), data.Scan0, data.Stride * data.Height, data.Stride);
            this.wbmp.Unlock();

            // The GDI+ bits are unlocked before the bitmap and its Graphics are disposed.
            bmp.UnlockBits(data);
            this.bmp.Dispose();
            this.gra.Dispose();
        }
    }
}
