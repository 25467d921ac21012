using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace AppHelper
{
    /// <summary>Bitmap helpers of the WPF hosts, which copy a GDI+ drawing into a WriteableBitmap.</summary>
    public static class BitmapExtensions
    {
        /// <summary>The bitmap's pixels as premultiplied 32-bit BGRA rows, the layout of a Pbgra32 WriteableBitmap.</summary>
        public static Stream BitmapToStream(this Bitmap bmp)
        {
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
            try
            {
                byte[] buf = new byte[bmp.Width * 4 * bmp.Height];
                for (int y = 0; y < bmp.Height; y++)
                    System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, buf, y * bmp.Width * 4, bmp.Width * 4);
                return new MemoryStream(buf);
            }
            finally
            {
                bmp.UnlockBits(data);
            }
        }
    }
}
