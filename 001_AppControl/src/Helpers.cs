/*
 * Shared helpers for the equalizer and FIR views. DataSwitch converts between axis indexes,
 * frequencies and gains on a log scale. GraphicsUtils maps Hz and dB into a fixed plot area and
 * evaluates an FIR's frequency response. Other classes hold language text, colours, menu strings
 * and per-channel point lists. There are also small extensions for bitmaps, arrays and strings,
 * plus text helpers that parse "key>text" pairs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 均衡器坐标换算: 频率刻度为对数刻度, 序号每 10 为一个十倍频程, 序号 0 为 20Hz (30 为 20kHz)。
    /// </summary>
    public static class DataSwitch
    {
        /// <summary>多语言文本表中当前语言文本的键</summary>
        public const string IText_CURRENT_LANGUAGE = "CurrentLanguage";

        /// <summary>刻度序号对应的频率 (Hz)</summary>
        public static double GetByIndex(float index)
        {
            // Index 10 gives 200 Hz, 30 gives 20 kHz, and 15 gives about 632.5 Hz.
            return 20.0 * Math.Pow(10.0, index / 10.0);
        }

        /// <summary>刻度序号对应的频率, 保留两位小数 (标注用)</summary>
        public static decimal GetByIndexinverse(float index)
        {
            // For example, index 5 gives 63.2456 Hz, which rounds to 63.25.
            return Math.Round((decimal)GetByIndex(index), 2);
        }

        /// <summary>频率对应的刻度序号 (GetByIndex 的反函数)</summary>
        public static float GetIndexByFc(float fc)
        {
            // The 1e-6 floor avoids Log10(0). For example, 2000 Hz gives 10 * log10(100) = 20,
            // while zero or a negative fc gives about -73.
            return (float)(10.0 * Math.Log10(Math.Max(fc, 1e-6f) / 20.0));
        }

        /// <summary>纵坐标 y 对应的增益: 表格底 (top + height) 为 minGain, 向上每 1/16 表高加一个 step</summary>
        public static float GetFloat2ByIndexGain1(float minGain, float step, float top, float height, int y)
        {
            // With minGain -12, step 1.5, top 0, height 160 and y 80, the result is -12 + 0.5 * 16
            // * 1.5 = 0 dB. A y outside the table is not clamped, and a height of zero or less
            // returns minGain.
            return height <= 0 ? minGain : minGain + (top + height - y) / height * 16f * step;
        }

        /// <summary>CSV 字段转为文本: 去掉两端引号, 双引号还原为单个引号</summary>
        public static string CsvStringtoUtf8(string s)
        {
            if (s == null) return null;
            s = s.Trim();
            // Quotes are stripped only when both ends have one after trimming, so "\"a
            // \"\"b\"\"\"" becomes a "b" and a lone quote character is left as is.
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
                s = s.Substring(1, s.Length - 2).Replace("\"\"", "\"");
            return s;
        }
    }

    /// <summary>多语言: 记录要切换语言的控件与各窗体的文本项</summary>
    public static class AppMultiLanguage
    {
        /// <summary>
        /// Weak references keep this list from holding controls alive after their forms close.
        /// </summary>
        private static readonly List<WeakReference> Controls = new List<WeakReference>();
        /// <summary>窗体名.键 -> (属性名, 文本)</summary>
        public static readonly Dictionary<string, KeyValuePair<string, string>> Items = new Dictionary<string, KeyValuePair<string, string>>();

        public static void AddControl(Control c)
        {
            // Dead entries are pruned on every add, so the list does not grow with controls that
            // have been collected.
            Controls.RemoveAll(w => !w.IsAlive);
            Controls.Add(new WeakReference(c));
        }

        public static void AddItemInitializeText(Form form, string key, string property, string text)
        {
            // A null form gives the key ".key", and registering the same form and key again
            // replaces the earlier entry.
            Items[(form == null ? "" : form.Name) + "." + key] = new KeyValuePair<string, string>(property, text);
        }
    }

    /// <summary>菜单文本</summary>
    public static class AppStaticString
    {
        public const string SOLO = "Solo";
        public const string ALL_BYPASS = "All Bypass";
        public const string ALL_VISIBLE = "All Visible";
    }

    /// <summary>程序级服务: 语言文本与日志</summary>
    public static class MyApp
    {
        /// <summary>语言文本表; 没有的键返回键本身</summary>
        public class LanguageTable
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>
            {
                { "Degree", "°" }, { "Mag", "dB" }, { "Hz", "Hz" }, { "Phase", "Phase" }, { "BeiShu", "x" }
            };

            public string GetValue(string key)
            {
                string v;
                // An unknown key falls back to itself, and a null key returns null.
                return key != null && Values.TryGetValue(key, out v) ? v : key;
            }
        }

        public static readonly LanguageTable Language = new LanguageTable();

        public static void WriteLog(string message)
        {
            // The "s" format writes a sortable local timestamp in front of each message.
            Trace.WriteLine(DateTime.Now.ToString("s") + " " + message);
        }
    }

    public static class SafeQryConvert
    {
        /// <summary>限制到 0..255 后转为 byte (如 -1 为 0)</summary>
        public static byte ToByte(int value)
        {
            // For example, 300 becomes 255 and -1 becomes 0.
            return (byte)Math.Max(0, Math.Min(255, value));
        }
    }

    /// <summary>刻度文本格式化</summary>
    public class DrawText
    {
        /// <summary>数字去掉多余的小数位 (最多两位), 非数字原样返回</summary>
        public string GetFormattedDrawText(string text)
        {
            double d;
            // Parsing uses the current culture. "1.50" gives "1.5", "3.14159" gives "3.14", and
            // "abc" is returned unchanged.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d.ToString("0.##") : text;
        }
    }

    /// <summary>均衡器界面文本 (可按语言替换)</summary>
    public static class TextConvert
    {
        public static string NormalText = "Normal", FullText = "Full", SimpleText = "Simple", LockText = "Lock",
            UnlockText = "Unlock", RmText = "Remove", LockerText = "Locker", PeqText = "PEQ", PhaseText = "Phase",
            HpText = "HP", LpText = "LP";
    }

    /// <summary>界面颜色表</summary>
    public static class register
    {
        private static readonly Dictionary<string, Color> Colors = new Dictionary<string, Color>
        {
            { "tg", Color.FromArgb(147, 191, 24) }
        };

        /// <summary>按名称取颜色; 不在表中时按系统颜色名</summary>
        public static Color GetColorByName(string name)
        {
            Color c;
            return Colors.TryGetValue(name, out c) ? c : Color.FromName(name);
        }
    }

    /// <summary>EqualizerList 的配色与背景</summary>
    public static class russiaShaderColor
    {
        public static Color zzishiP = Color.FromArgb(147, 112, 219);
        public static Color zzishiB = Color.FromArgb(100, 149, 237);
        public static float editorH = 200f;
        /// <summary>背景纹理 (空白占位图)</summary>
        public static Image Eq_BG = new Bitmap(8, 8);
    }

    /// <summary>MyEqualizer 的图片资源</summary>
    public static class Resource1
    {
        /// <summary>高低通控点图 (空白占位图)</summary>
        public static Bitmap hp_lp { get { return new Bitmap(16, 16); } }
    }

    /// <summary>FIR 图的坐标换算: Area 内 20Hz..20kHz 对数横轴, MinDB..MaxDB 纵轴</summary>
    public static class GraphicsUtils
    {
        /// <summary>
        /// Both GetXByHz and GetYByDB map into this plot rectangle, so moving or resizing it moves
        /// the whole FIR plot.
        /// </summary>
        public static RectangleF Area = new RectangleF(40, 20, 560, 360);
        public static float MinDB = -30f, MaxDB = 30f;

        /// <summary>512 点对数频率表 (20Hz..20kHz)</summary>
        public static readonly float[] dF = Enumerable.Range(0, 512).Select(i => (float)(20.0 * Math.Pow(1000.0, i / 511.0))).ToArray();

        public static float GetXByHz(float hz)
        {
            hz = Math.Max(20f, Math.Min(20000f, hz));
            // Three decades span the width. For example, 2000 Hz gives 40 + (2 / 3) * 560 ≈ 413.3.
            return Area.Left + (float)(Math.Log10(hz / 20.0) / 3.0) * Area.Width;
        }

        /// <summary>FIR 系数 h 在采样率 fs (Hz) 下于 hz 处的幅度 (dB) 与相位 (度)</summary>
        public static void FirResponse(float[] h, double fs, double hz, out double db, out double deg)
        {
            // This evaluates the sum of h[n] * e^(-jwn). The imaginary part therefore accumulates
            // the negative sine terms.
            double w = 2 * Math.PI * hz / fs, re = 0, im = 0;
            for (int n = 0; n < h.Length; n++)
            {
                re += h[n] * Math.Cos(w * n);
                im -= h[n] * Math.Sin(w * n);
            }
            // The 1e-9 floor limits silence to -180 dB instead of negative infinity. A single tap
            // h = {1} gives 0 dB and 0°.
            db = 20 * Math.Log10(Math.Max(1e-9, Math.Sqrt(re * re + im * im)));
            // Atan2 keeps the phase wrapped to -180..180 degrees.
            deg = Math.Atan2(im, re) * 180 / Math.PI;
        }

        /// <summary>dB (phase 为真时为 -180..180 度) 对应的纵坐标</summary>
        public static float GetYByDB(float value, bool phase)
        {
            float min = phase ? -180f : MinDB, max = phase ? 180f : MaxDB;
            // The maximum maps to Area.Top and the minimum to the bottom. In phase mode 0° lands
            // at 20 + 180 = 200, and values outside the range are not clamped.
            return Area.Top + (max - value) / (max - min) * Area.Height;
        }

        /// <summary>以绘图区中心为圆心画半径 radius 的圆, 并从 startAngle 画一条半径</summary>
        public static void Circle(Graphics g, Color color, int radius, int startAngle)
        {
            RectangleF b = g.VisibleClipBounds;
            float cx = b.Left + b.Width / 2, cy = b.Top + b.Height / 2;
            using (var p = new Pen(color))
            {
                g.DrawEllipse(p, cx - radius, cy - radius, 2 * radius, 2 * radius);
                double a = startAngle * Math.PI / 180;
                // Screen y grows downward, so the angle turns clockwise and a startAngle of 90
                // points straight down.
                g.DrawLine(p, cx, cy, cx + (float)Math.Cos(a) * radius, cy + (float)Math.Sin(a) * radius);
            }
        }
    }

    /// <summary>FIR 图的 Peq 颜色</summary>
    public static class StringFactory
    {
        public static readonly Color COLOR_PEQ_0 = Color.FromArgb(255, 99, 71), COLOR_PEQ_1 = Color.FromArgb(255, 165, 0),
            COLOR_PEQ_2 = Color.FromArgb(255, 215, 0), COLOR_PEQ_3 = Color.FromArgb(154, 205, 50), COLOR_PEQ_4 = Color.FromArgb(60, 179, 113),
            COLOR_PEQ_5 = Color.FromArgb(32, 178, 170), COLOR_PEQ_6 = Color.FromArgb(30, 144, 255), COLOR_PEQ_7 = Color.FromArgb(106, 90, 205),
            COLOR_PEQ_8 = Color.FromArgb(186, 85, 211), COLOR_PEQ_9 = Color.FromArgb(255, 105, 180);
        public static readonly Color COLOR_FIR_CTRL_HEART_GRAY = Color.FromArgb(128, 128, 128);
        public static readonly Color COLOR_FIR_CHN_BACK = Color.FromArgb(35, 35, 35);
    }

    /// <summary>各通道的 Peq 控点集合, 由通道名索引</summary>
    public class GlobalWeakRef
    {
        public static readonly GlobalWeakRef GWeakRef = new GlobalWeakRef();
        /// <summary>
        /// Values are stored as object, so readers must cast them back to the type they expect for
        /// each channel name.
        /// </summary>
        public readonly Dictionary<string, object> PeqItemList = new Dictionary<string, object>();
    }

    /// <summary>一个通道的 Peq 控点</summary>
    public class PeqItemCollection : List<EqItem>
    {
        /// <summary>各控点增益绝对值的最大值 (dB)</summary>
        public float GetMaxDecibels()
        {
            // Gains of -8 and 5 give 8, and an empty list gives 0.
            return Count == 0 ? 0f : this.Max(i => Math.Abs(i.Gain));
        }
    }

    public static class Extensions
    {
        /// <summary>把 rect 内颜色为 from 的像素改为画刷颜色, 颜色为 to 的像素保持不变</summary>
        public static void ExchangeColors(this SolidBrush brush, Color from, Color to, Bitmap bmp, Rectangle rect)
        {
            // Clipping to the bitmap keeps GetPixel and SetPixel in range for a rect that
            // overhangs it.
            rect.Intersect(new Rectangle(0, 0, bmp.Width, bmp.Height));
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    int argb = bmp.GetPixel(x, y).ToArgb();
                    // When from and to are the same colour, no pixel changes.
                    if (argb == from.ToArgb() && argb != to.ToArgb()) bmp.SetPixel(x, y, brush.Color);
                }
        }

        /// <summary>每 factor 个取一个</summary>
        public static float[] Downsample(this float[] data, int factor)
        {
            // For example, factor 3 on 7 values keeps indexes 0, 3 and 6. A factor of 0 makes i %
            // factor throw DivideByZeroException.
            return data.Where((v, i) => i % factor == 0).ToArray();
        }

        /// <summary>取字符串开头的数字 (如 "12 dB/Octave" 为 12), 没有数字时为 0</summary>
        public static float ToSingle(this string s)
        {
            // Only a number at the start counts, so "-3.5 dB" gives -3.5, ".5" gives 0.5, and null
            // or "dB 12" gives 0. Parsing with the invariant culture fixes '.' as the decimal
            // point.
            var m = System.Text.RegularExpressions.Regex.Match(s ?? "", @"^\s*[-+]?\d*\.?\d+");
            return m.Success ? float.Parse(m.Value, CultureInfo.InvariantCulture) : 0f;
        }
    }
}

namespace AppHelper
{
    /// <summary>控件多语言文本</summary>
    public static class Utility
    {
        /// <summary>去掉空项与两端空白后的文本键</summary>
        public static string[] DynamicText(string[] keys)
        {
            // For example, {" HP ", "", null} becomes {"HP"}.
            return keys.Where(k => !string.IsNullOrWhiteSpace(k)).Select(k => k.Trim()).ToArray();
        }

        /// <summary>"名称|键>文本|键>文本" 中的每个 "键>文本" 写入 texts</summary>
        public static void SetText(string nameAndTexts, Dictionary<string, string> texts)
        {
            if (nameAndTexts == null) return;
            // The first segment is the name and is skipped. "Form1|OK>Yes|Cancel>No" sets OK to
            // Yes and Cancel to No.
            foreach (string part in nameAndTexts.Split('|').Skip(1))
            {
                int i = part.IndexOf('>');
                // A part with no '>' or starting with '>' is ignored, and text after the first '>'
                // is kept whole.
                if (i > 0) texts[part.Substring(0, i)] = part.Substring(i + 1);
            }
        }
    }
}
