/*
 * Holds the shared look-and-feel values for the controls and the table arithmetic used to edit
 * magnitude and phase responses. ControlMess keeps static style state that its static constructor
 * fills once and that any code can then read. Response data moves as DataTables with Frequency,
 * Magnitude and Phase columns from GetDataStructure. GetMoreData resamples such a table by linear
 * interpolation, and Sum2Data1 uses it to line a speaker table up with a target's frequencies
 * before adding one column inside the ON ranges held by MagOrPhaProperty rows. MagOrPhaProperty
 * raises PropertyChanged from each setter so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections.ObjectModel;
using System.Drawing.Drawing2D;

#region Replace
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
#endregion

namespace AppControl
{
    /// <summary>
    /// Static holder for app-wide appearance values; every field is set by the static constructor
    /// before any member is first used.
    /// </summary>
    public class ControlMess
    {
        #region field
        private static AppStyle _appStyle;


        /// <summary>
        /// Sixteen colours. The getter returns this array itself, so any change a caller makes to
        /// an entry is seen by all later readers.
        /// </summary>
        private static Color[] _colorList;

        /// <summary>
        /// Starts empty in the static constructor; keyed by int.
        /// </summary>
        private static Dictionary<int, Bitmap> _ColorLockImage;

        private static Color _appColor;

        private static Dictionary<int, Color> _GroupColor;
        #endregion

        #region property
        public static AppStyle AppStyle
        {
            get { return _appStyle; }
            set { _appStyle = value; }
        }

        public static Color[] ColorList
        {
            get { return _colorList; }
        }

        public static Dictionary<int, Bitmap> ColorLockImage
        {
            get { return _ColorLockImage; }
        }

        public static Color AppColor
        {
            get { return _appColor; }
            set { _appColor = value; }
        }

        /// <summary>
        /// Built fresh on each read from fixed RGB values and has no setter, unlike AppColor.
        /// </summary>
        public static Color TextColor
        {
            get { return Color.FromArgb(78, 78, 78); }
        }

        public static Color ActiveTextColor
        {
            get { return Color.FromArgb(223, 43, 49); }
        }

        public static Dictionary<int, Color> GroupColor
        {
            get { return _GroupColor; }
        }
        #endregion

        /// <summary>
        /// Runs once per application domain, before the first access to any static member, so
        /// AppStyle starts as SkyBlue until something assigns it.
        /// </summary>
        static ControlMess() { _appStyle = AppStyle.SkyBlue;

            #region colorList
            // Four groups of four entries; indexes 0 to 15 are valid.
            _colorList = new Color[]{
                Color.FromArgb(0x80, 0xd0, 0xff),
                Color.FromArgb(0x16, 0x9A, 0xDA),
                Color.FromArgb(0x28, 0x8A, 0xdd),
                Color.FromArgb(0x31, 0xa6, 0x6b),

                Color.FromArgb(218, 67, 78), 
                Color.FromArgb(229, 98, 129),
                Color.FromArgb(177, 99, 159),
                Color.FromArgb(107, 81, 192),

                Color.FromArgb(89, 92, 160),
                Color.FromArgb(0, 130, 154),
                Color.FromArgb(79, 176, 172),
                Color.FromArgb(122, 197, 196),

                Color.FromArgb(155, 183, 214),
                Color.FromArgb(128, 77,  77),
                Color.FromArgb(240, 188, 89),
                Color.FromArgb(207, 186, 170)
            };
            #endregion

            _ColorLockImage = new Dictionary<int, Bitmap>();


            _appColor = Color.FromArgb(46, 49, 145);

            _GroupColor = new Dictionary<int, Color>();
        }
    }
    public class EQProperty : INotifyPropertyChanged
    {
        #region 事件
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region 字段
        private bool _ON;

        private byte _Type;

        private uint _Hz;

        private float _Q;

        private float _dB;

        private float _angles;

        private string[] _TypeName;
        #endregion

        #region 属性
        public bool ON
        {
            set { }
            get { return true; }
        }

        public byte Type
        {
            set { }
            get { return 0; }
        }

        public uint Hz
        {
            set { }
            get { return 0; }
        }

        public float Q
        {
            set { }
            get { return 0; }
        }

        public float dB
        {
            set { }
            get { return 0; }
        }

        public float Angles
        {
            set { }
            get { return 0; }
        }

        public string[] TypeName
        {
            set { }
            get { return null; }
        }
        #endregion
    }
    public class FreMath
    {
        #region 方法
        public static double[] PartsForLog10(double minValue, double maxValue, int number)
        {
            return null;
        }

        public static double[] PartsForEqual(double minValue, double maxValue, int number)
        {
            return null;
        }
        #endregion
    }
    public static class GraphDSP
    {
        #region 字段
        static int Fmax = 20000;

        static double delta_f = 0;

        static double lin_f = 0;

        static short Num_toggle = 0;
        #endregion

        #region 方法
        public static void GetDSPArray(int LEN, double FS, float[] h, double[] gain, double[] phase, double[] freq, int type = 1)
        {
        }

        static int log_2(int n) { return 0; }

        static int bitrev(int inp, int numbits) { return 0; }

        static void out_rev(double[] x, double[] y, int n) { }

        static void compute_W(int n, double[] W_re, double[] W_im) { }

        static void fft(int n, double[] A_re, double[] A_im, double[] W_re, double[] W_im) { }
        #endregion

        static short M;
    }
    /// <summary>
    /// One editable frequency-range row in a grid: ON plus a MinFreq..MaxFreq band in Hz, used by
    /// Sum2Data1 to choose where a column is added.
    /// </summary>
    public class MagOrPhaProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// Plain fields that raise no event and act as the clamp limits for SetFreq. Both default
        /// to 0, and then every typed value becomes 0.
        /// </summary>
        public int MinValue;
        public int MaxValue;

        #region 事件
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion 事件

        #region 字段
        private bool _ON;

        private int _MinFreq;

        private int _MaxFreq;
        #endregion 字段

        #region 属性
        public bool ON
        {
            // Stores the value, then notifies, even when the value is unchanged.
            set { _ON = value; OnChanged(nameof(ON)); }
            get { return _ON; }
        }

        public int MinFreq
        {
            set { _MinFreq = value; OnChanged(nameof(MinFreq)); }
            get { return _MinFreq; }
        }


        public int MaxFreq
        {
            set { _MaxFreq = value; OnChanged(nameof(MaxFreq)); }
            get { return _MaxFreq; }
        }
        #endregion 属性

        /// <summary>
        /// A grid cell of the row ("MinFreq" or "MaxFreq") typed as text: kept within MinValue..MaxValue,
        /// the lower edge not above the upper one; false (row unchanged) when it is not a number.
        /// </summary>
        public bool SetFreq(string column, string text)
        {
            double v;
            // Invariant culture means the decimal separator is always '.', whatever the user's
            // locale. Text that fails to parse leaves both properties and events untouched.
            if (!double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
                return false;
            // The value is clamped to the limits and then rounded. With limits 20..20000, "25000"
            // gives 20000 and "99.6" gives 100. Math.Round rounds halves to even, so "20.5" gives
            // 20.
            int f = (int)Math.Round(Math.Max(MinValue, Math.Min(MaxValue, v)));
            // Only the exact string "MinFreq" edits the lower edge. Any other column name,
            // including null, edits MaxFreq.
            if (column == nameof(MinFreq))
                MinFreq = Math.Min(f, MaxFreq);
            else
                MaxFreq = Math.Max(f, MinFreq);
            return true;
        }

        private void OnChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
    public class MagPhaseToFir
    {
        #region 方法
        /// <summary>A response table: Frequency (Hz), Magnitude (dB), Phase (degrees), rising frequency.</summary>
        public static DataTable GetDataStructure()
        {
            // The column order matters because the other methods read columns by position: 0 is
            // frequency, 1 magnitude, 2 phase.
            DataTable dt = new DataTable();
            dt.Columns.Add("Frequency", typeof(double));
            dt.Columns.Add("Magnitude", typeof(double));
            dt.Columns.Add("Phase", typeof(double));
            return dt;
        }

        /// <summary>The source resampled at numbers evenly spaced frequencies from minValue to maxValue.</summary>
        public static DataTable GetMoreData(DataTable dtSource, double minValue, double maxValue, int numbers)
        {
            // A numbers value of 0 gives an empty table.
            double[] points = new double[numbers];
            for (int i = 0; i < numbers; i++)
                points[i] = minValue + (maxValue - minValue) * i / Math.Max(1, numbers - 1);
            return GetMoreData(dtSource, points);
        }

        /// <summary>
        /// The source at the given frequencies: magnitude and phase linear between its neighbouring rows,
        /// the first or last row's value outside its range.
        /// </summary>
        public static DataTable GetMoreData(DataTable dtSource, double[] points)
        {
            DataTable dt = GetDataStructure();
            // j carries over from one point to the next and only moves forward, so points are
            // expected in rising order and source rows in strictly rising frequency.
            int n = dtSource.Rows.Count, j = 0;
            Func<int, int, double> v = (r, c) => Convert.ToDouble(dtSource.Rows[r][c]);
            foreach (double f in points)
            {
                while (j < n - 2 && v(j + 1, 0) < f) j++;
                // t is the fraction of the way through the segment, clamped to 0..1, so
                // frequencies outside the source take the end values. With rows 100 Hz/0 dB and
                // 200 Hz/6 dB, 150 Hz gives t 0.5, so 3 dB, and 50 Hz gives t 0, so 0 dB.
                double t = n < 2 ? 0 : Math.Max(0, Math.Min(1, (f - v(j, 0)) / (v(j + 1, 0) - v(j, 0))));
                // k keeps a one-row source in range: with n 1, both j and k are 0 and every point
                // copies that row.
                int k = Math.Min(j + 1, n - 1);
                dt.Rows.Add(f, v(j, 1) + (v(k, 1) - v(j, 1)) * t, v(j, 2) + (v(k, 2) - v(j, 2)) * t);
            }
            return dt;
        }

        /// <summary>The table with its magnitude (or phase) column negated: the inverse of a response.</summary>
        public static DataTable MirrorMagnitude(DataTable dt, MagnitudeOrPhase magOrPha)
        {
            // The copy leaves the caller's table unchanged. Any value other than Magnitude selects
            // the phase column.
            DataTable res = dt.Copy();
            int col = magOrPha == MagnitudeOrPhase.Magnitude ? 1 : 2;
            foreach (DataRow r in res.Rows)
                r[col] = -Convert.ToDouble(r[col]);
            return res;
        }

        public static DataTable Sum2Data(DataTable dtTarget, DataTable dtSpeaker, double minMagFreq, double maxMagFreq, double minPhaFreq, double maxPhaFreq, MagnitudeOrPhase magOrPha)
        {
            return null;
        }

        /// <summary>
        /// dtTarget with dtSpeaker (taken at dtTarget's frequencies) added to its magnitude (magOrPha Magnitude)
        /// or phase column, at the frequencies inside an ON row of magOC (phaOC for the phase); a null list
        /// adds at every frequency.
        /// </summary>
        public static DataTable Sum2Data1(DataTable dtTarget, DataTable dtSpeaker, ObservableCollection<MagOrPhaProperty> magOC, ObservableCollection<MagOrPhaProperty> phaOC, MagnitudeOrPhase magOrPha)
        {
            DataTable res = dtTarget.Copy();
            int col = magOrPha == MagnitudeOrPhase.Magnitude ? 1 : 2;
            // The magnitude list applies to column 1 and the phase list to column 2, so the other
            // list is ignored.
            ObservableCollection<MagOrPhaProperty> ranges = col == 1 ? magOC : phaOC;
            double[] freqs = new double[res.Rows.Count];
            for (int i = 0; i < freqs.Length; i++)
                freqs[i] = Convert.ToDouble(res.Rows[i][0]);
            // The speaker is resampled at exactly the target's frequencies, so row i of sp matches
            // row i of res.
            DataTable sp = GetMoreData(dtSpeaker, freqs);
            for (int i = 0; i < freqs.Length; i++)
            {
                double f = freqs[i];
                // A null list counts every frequency as in range, while an empty list counts none.
                // Ranges include both ends and are OR-ed together, so a frequency inside two
                // overlapping ON rows is still added once; rows with ON false are skipped.
                bool inRange = ranges == null;
                if (ranges != null)
                    foreach (MagOrPhaProperty r in ranges)
                        inRange |= r.ON && f >= r.MinFreq && f <= r.MaxFreq;
                if (inRange)
                    res.Rows[i][col] = Convert.ToDouble(res.Rows[i][col]) + Convert.ToDouble(sp.Rows[i][col]);
            }
            return res;
        }

        public static DataTable Sum2Data(DataTable dtTarget, DataTable dtSpeaker, double minFreq, double maxFreq, MagnitudeOrPhase magOrPha)
        {
            return null;
        }

        public static DataTable Sum2Data(DataTable dtTarget, DataTable dtSpeaker, MagnitudeOrPhase magOrPha)
        {
            return null;
        }

        public static DataTable GetMoreData(DataTable dt, int parts, PartsType partsType)
        {
            return null;
        }

        public static DataTable GenerateEmpty(double minValue, double maxValue, int numbers)
        {
            return null;
        }

        public static DataTable GenerateEmptyForEQ(double minValue, double maxValue, int numbers)
        {
            return null;
        }

        public static DataTable GenerateEmpty(double minValue, double maxValue)
        {
            return null;
        }

        public static DataTable MagnitudeAddOffset(DataTable dt, double offset)
        {
            return null;
        }

        public static void ExportData(double[] data, MagnitudeOrPhase magOrPha) { }

        public static void ExportData(float[] data, MagnitudeOrPhase magOrPha) { }

        public static void ExportData(DataTable dt, MagnitudeOrPhase magOrPha) { }

        public static void ExportData2(DataTable dt, MagnitudeOrPhase magOrPha) { }
        #endregion
    }
    public class MyMessageBox
    {
        #region 方法
        public static DialogResult Show(string title, string text, MessageBoxButtons button, MessageBoxIcon icon)
        {
            return default(DialogResult);
        }
        #endregion
    }
    public static class RegionHelper
    {
        #region 方法
        public static void CreateRegion(System.Windows.Forms.Control control, Rectangle bounds)
        {
        }

        public static void CreateRegion(System.Windows.Forms.Control control, Rectangle bounds, int radius, RoundStyle roundStyle)
        {
        }
        #endregion
    }
    class SmoothingModeGraphics : IDisposable
    {
        #region 方法
        public SmoothingModeGraphics(Graphics graphics)
        {
        }

        public SmoothingModeGraphics(Graphics graphics, SmoothingMode newMode)
        {
        }

        public void Dispose()
        {
        }
        #endregion

        #region 字段
        private Graphics _graphics;
        private SmoothingMode _oldMode;
        #endregion 字段
    }
    public static class TextOpt
    {
        #region 方法
        public static int CalcBytesCount(string StrData)
        {
            return 0;
        }
        #endregion
    }
    public class DataGridViewUpDownTextColumn : DataGridViewColumn
    {
        #region 属性
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        #endregion
    }
}
