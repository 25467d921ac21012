/*
 * Control points for the equalizer. IItem holds position, state and text, and its Move centres the
 * point inside an area and reads frequency from a 20 Hz..20 kHz log axis. EqItem binds to one
 * entry of a channel's Peq array: RefreshFilter copies that entry in, with gain in hundredths of a
 * dB. Every later change to the point (gain and Q steps, type, mode and dragging) goes through
 * Store, which rebuilds the text and writes the values back. CpRItem only carries the button and
 * text data of a compressor-curve point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AppControl
{
    /// <summary>
    /// 均衡器控点的基类 (Peq 控点 EqItem, 高低通控点 HlpItem): 位置、大小、状态与显示文本。
    /// </summary>
    public abstract class IItem
    {
        /// <summary>
        /// These strings are in the same order as MenuTypes, and GetTypeFromString relies on
        /// matching by position.
        /// </summary>
        private static readonly string[] TypeStrings = { "Peak", "Low Shelf", "High Pass", "Low Pass" };
        /// <summary>菜单第 n 项所设的滤波器类型 (BiquadCoeffCalc.eEqType)</summary>
        protected static readonly byte[] MenuTypes = { (byte)BiquadCoeffCalc.eEqType.EQ_TYPE_PEQ, (byte)BiquadCoeffCalc.eEqType.EQ_TYPE_LSLV,
            (byte)BiquadCoeffCalc.eEqType.EQ_TYPE_2ORDER_HP, (byte)BiquadCoeffCalc.eEqType.EQ_TYPE_2ORDER_LP };
        private static readonly string[] BypassStrings = { "Gain", "Q" };

        /// <summary>类型菜单第 n 项的显示文本: 0 峰, 1 低搁板, 2 高通, 3 低通 (二阶)</summary>
        public static string GetTypeString(int type)
        {
            // An index outside the table shows as its number, so 7 gives "7".
            return type >= 0 && type < TypeStrings.Length ? TypeStrings[type] : type.ToString();
        }

        /// <summary>调节菜单的显示文本: 0 增益, 1 Q 值</summary>
        public static string GetBypassString(int index)
        {
            return index >= 0 && index < BypassStrings.Length ? BypassStrings[index] : index.ToString();
        }

        public Color ActiveItemColor { get; set; } = Color.OrangeRed;
        public Color ItemColor { get; set; } = Color.White;
        public Color BtnColor { get; set; } = Color.SteelBlue;
        public Color Color { get; set; } = Color.SteelBlue;
        public ItemState State { get; set; }
        /// <summary>
        /// Clearing Selected sets the state to Normal, so it also ends Hidden. Reading Selected is
        /// true only in the Selected state.
        /// </summary>
        public bool Selected { get { return State == ItemState.Selected; } set { State = value ? ItemState.Selected : ItemState.Normal; } }
        /// <summary>控点左上角</summary>
        public Point Location { get; set; }
        public Size Size { get; set; } = new Size(16, 16);
        /// <summary>控点的绘制区域</summary>
        public RectangleF Rect { get; set; }
        /// <summary>拖动前的区域, CancelMove 时恢复</summary>
        public RectangleF PreRect { get; set; }
        /// <summary>命中区域: 设置了 Rect 时为 Rect, 否则为 Location + Size</summary>
        public Rectangle Bounds
        {
            // Once Rect has a size it wins over Location and Size, and it is rounded to whole
            // pixels for hit testing.
            get { return Rect.IsEmpty ? new Rectangle(Location, Size) : Rectangle.Round(Rect); }
            // The setter writes all three so that Location, Size and Rect agree.
            set { Location = value.Location; Size = value.Size; Rect = value; }
        }
        public string DisplayText { get; set; }
        public bool Enable { get; set; } = true;
        public Font Font { get; set; }
        /// <summary>频率 (Hz)</summary>
        public float Freq { get; set; }
        public bool IsActive { get; set; }
        /// <summary>Q 值的显示文本</summary>
        public string LeDu { get; set; }
        public int TickStep { get; set; }
        public int index { get; set; }
        public string Tips { get; set; }
        public string slope { get; set; }
        public bool Visible { get; set; } = true;

        /// <summary>点是否落在控点上</summary>
        public bool HitTest(Point p)
        {
            // Invisible and hidden points never count as hits.
            return Visible && State != ItemState.Hidden && Bounds.Contains(p);
        }

        /// <summary>把控点中心移到 (x, y), 限制在 area 内, 并由位置算出频率 (20Hz..20kHz 对数刻度)</summary>
        public virtual void Move(int x, int y, RectangleF area)
        {
            float cx = Math.Max(area.Left, Math.Min(area.Right, x));
            float cy = Math.Max(area.Top, Math.Min(area.Bottom, y));
            // The current size is kept, taken from Rect when it has one and otherwise from Size.
            float w = Rect.IsEmpty ? Size.Width : Rect.Width, h = Rect.IsEmpty ? Size.Height : Rect.Height;
            Rect = new RectangleF(cx - w / 2f, cy - h / 2f, w, h);
            Location = Point.Round(Rect.Location);
            // The clamped centre sets the frequency: the left edge is 20 Hz, the middle about
            // 632.5 Hz and the right edge 20 kHz. An area with zero width leaves Freq unchanged.
            if (area.Width > 0)
                Freq = (float)(20.0 * Math.Pow(1000.0, (cx - area.Left) / area.Width));
        }

        /// <summary>由宿主当前的数据刷新控点的显示文本与位置</summary>
        public abstract void RefreshFilter(MyEqualizer owner, float[] yOut);
    }

    /// <summary>Peq 控点; 由 MyEqualizer 创建时对应某通道 Peq 数组中的一项</summary>
    public class EqItem : IItem
    {
        private readonly Dictionary<string, MyEqualizer.Peq[]> _source;
        private readonly string _channel;

        /// <summary>
        /// With no source, Store only rebuilds the text.
        /// </summary>
        public EqItem() { }

        /// <summary>对应 source[channel][index] 的控点</summary>
        public EqItem(Dictionary<string, MyEqualizer.Peq[]> source, string channel, int index)
        {
            _source = source;
            _channel = channel;
            this.index = index;
            // The constructor loads the Peq values right away; with a null owner, no curve is
            // recomputed.
            RefreshFilter(null, null);
        }

        public const float MinQ = 0.1f, MaxQ = 20f, QStep = 0.1f, GainStep = 0.5f, MinGainDb = -20f, MaxGainDb = 20f;

        public float Fc { get { return Freq; } set { Freq = value; } }
        /// <summary>增益 (dB)</summary>
        public float Gain { get; set; }
        public float Q { get; set; } = 1f;
        public byte Type { get; set; }
        public byte Bypass { get; set; }
        /// <summary>控点位置的纵坐标 (即 Location.Y)</summary>
        public int Y { get { return Location.Y; } set { Location = new Point(Location.X, value); } }
        public float Area { get; set; }
        public int MergeIndex { get; set; }
        /// <summary>序号, 即 index</summary>
        public int _id { get { return index; } set { index = value; } }
        public bool IsSelect { get; set; }
        private EqNodeMode _mode = EqNodeMode.Custom;
        /// <summary>菜单的 bypass / enable: 旁路 (Bypass 1) 或恢复 (Bypass 0), 写回 Peq</summary>
        public EqNodeMode Mode { get { return _mode; } set { _mode = value; Bypass = (byte)(value == EqNodeMode.ByPass ? 1 : 0); Store(); } }

        /// <summary>重新生成显示文本</summary>
        public void Invalidate()
        {
            LeDu = Q.ToString("0.00");
            // For example, index 0, 1000 Hz, 3 dB and Q 1.41 give "Eq1 : 1000Hz 3dB 1.41Q".
            Tips = "Eq" + (index + 1) + " : " + Fc + "Hz " + Gain + "dB " + LeDu + "Q";
        }

        /// <summary>增益加一步, 至多 maxGain (宿主刻度的上限, 默认 MaxGainDb)</summary>
        public void GainUp(float maxGain = MaxGainDb) { Gain = Math.Min(maxGain, Gain + GainStep); Store(); }

        /// <summary>增益减一步, 至少 minGain (宿主刻度的下限, 默认 MinGainDb)</summary>
        public void GainDowm(float minGain = MinGainDb) { Gain = Math.Max(minGain, Gain - GainStep); Store(); }

        public void QUp() { Q = Math.Min(MaxQ, Q + QStep); Store(); }

        /// <summary>
        /// A Q of 0.15 steps down to 0.1, because 0.05 is raised to MinQ.
        /// </summary>
        public void QDw() { Q = Math.Max(MinQ, Q - QStep); Store(); }

        /// <summary>由菜单项的文本 (IItem.GetTypeString 第 n 项) 取滤波器类型 MenuTypes[n]</summary>
        public void GetTypeFromString(object sender)
        {
            // A menu item supplies its Text, and any other sender is converted with
            // Convert.ToString.
            string text = sender is System.Windows.Forms.ToolStripItem ti ? ti.Text : Convert.ToString(sender);
            for (byte t = 0; t < 4; t++)
                if (GetTypeString(t) == text) { Type = MenuTypes[t]; Store(); return; }
        }

        /// <summary>拖动时频率与增益随位置变化: 增益取宿主的刻度范围, area 顶为 maxGain, 底为 minGain</summary>
        public void Move(int x, int y, RectangleF area, float minGain, float maxGain)
        {
            base.Move(x, y, area);
            if (area.Height > 0)
            {
                float cy = Rect.Top + Rect.Height / 2f;
                // The centre is already clamped by base.Move, so the gain stays within
                // minGain..maxGain. For a top of 0, a height of 200, -15..15 dB and a centre at y
                // 50, the gain is 15 - 0.25 * 30 = 7.5.
                Gain = maxGain - (cy - area.Top) / area.Height * (maxGain - minGain);
            }
            Store();
        }

        /// <summary>把控点的值写回所对应的 Peq (增益以 0.01dB 为单位), 并刷新文本</summary>
        public override void RefreshFilter(MyEqualizer owner, float[] yOut)
        {
            // If the channel is absent, the point keeps its current values and only its text is
            // rebuilt.
            if (_source != null && _source.ContainsKey(_channel))
            {
                var peq = _source[_channel][index];
                Fc = peq.Fc;
                // The Peq stores hundredths of a dB, so 350 reads as 3.5 dB.
                Gain = peq.Gain / 100f;
                Q = peq.Q;
                Type = peq.Type;
                Bypass = peq.Bypass;
            }
            Invalidate();
            // The curve is recomputed only when an owner is passed.
            owner?.ComputeCurve();
        }

        private void Store()
        {
            Invalidate();
            if (_source == null || !_source.ContainsKey(_channel)) return;
            var peq = _source[_channel];
            // A negative Fc is stored as 0, and any fraction is dropped.
            peq[index].Fc = (uint)Math.Max(0f, Fc);
            // This converts back to hundredths, so 3.5 dB is stored as 350.
            peq[index].Gain = Gain * 100f;
            peq[index].Q = Q;
            peq[index].Type = Type;
            peq[index].Bypass = (byte)(Mode == EqNodeMode.ByPass ? 1 : Bypass);
        }
    }

    /// <summary>压缩比曲线上的控点 (阈值、压缩比、拐点)</summary>
    public class CpRItem
    {
        public Color BtnColor { get; set; } = Color.SteelBlue;
        public Rectangle BtnRect { get; set; }
        public string Text { get; set; }
        public Point TextLocation { get; set; }
        public double Value { get; set; }
    }
}
