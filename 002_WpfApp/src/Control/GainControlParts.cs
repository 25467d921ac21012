using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// The colours of a channel strip for an input type ("#AARRGGBB" texts, as AppConfig.json holds them under the
    /// strip's name: input type -> style). A colour left empty keeps the strip's own.
    /// </summary>
    public class InputTypeStyle
    {
        public string MainColor;
        public string SelectedMainColor;
        public string ShadowColor;
    }

    /// <summary>The strip style of a device's input type: the one AppConfig.json holds under "InputTypeStyle", else the plain one.</summary>
    public class InputTypeConsult
    {
        private static readonly InputTypeConsult inst = new InputTypeConsult();
        public static InputTypeConsult getInstance(DevOperate.DevMess dev) => inst;

        public InputTypeStyle GetTypeStyle(string type)
        {
            var map = Newtonsoft.Json.Linq.JToken.FromObject(AppConfigHelper.GetValue(nameof(InputTypeStyle)) ?? new object());
            return (type != null ? map[type]?.ToObject<InputTypeStyle>() : null) ?? new InputTypeStyle { MainColor = "#FF2D8CF0", SelectedMainColor = "#FF57A3F3", ShadowColor = "#FF000000" };
        }
    }

    /// <summary>The scale of the whole window (1 = as designed).</summary>
    public static class Scale
    {
        public static double GlobalScaleValue = 1;
    }

    public static class WriteableBitmapExtensions
    {
        /// <summary>Fills the whole bitmap (Pbgra32) with one colour.</summary>
        public static unsafe void Clear(this WriteableBitmap bmp, Color c)
        {
            uint px = (uint)c.A << 24 | (uint)c.R << 16 | (uint)c.G << 8 | c.B;
            bmp.Lock();
            uint* p = (uint*)bmp.BackBuffer;
            for (int y = 0; y < bmp.PixelHeight; y++)
                for (int x = 0; x < bmp.PixelWidth; x++)
                    p[y * bmp.BackBufferStride / 4 + x] = px;
            bmp.AddDirtyRect(new Int32Rect(0, 0, bmp.PixelWidth, bmp.PixelHeight));
            bmp.Unlock();
        }
    }
}
