/*
 * HlpItem is one high- or low-pass filter control point tied to one entry of a dictionary that
 * maps channel names to Hlp arrays. The constructor copies that entry's frequency, type, slope and
 * enable state into the item, and RefreshFilter writes frequency, slope and enable back into the
 * same array slot. Move runs the base drag logic and then RefreshFilter with no owner, so dragging
 * updates the stored Hlp without recomputing the curve. HlpItemCollection builds one item per Hlp
 * of the first channel it finds in the dictionary, and those items write into that dictionary's
 * arrays.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace AppControl
{
    //-------------------------------------
    public class HlpItem : IItem
    {
        /// <summary>
        /// IItem.Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 哪行数据
        /// </summary>
        public int HlpIndex { get; set; }

        /// <summary>
        /// 是否为选择生效
        /// </summary>
        public bool IsSelect { get; set; }

        /// <summary>
        /// 标记属性
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [DefaultValue("HlpItem")]
        public string Text { get; set; }

        /// <summary>
        /// 鼠标滑过的区域
        /// </summary>
        public RectangleF Rectangle { get; set; }

        /// <summary>
        /// 鼠标状态
        /// </summary>
        public ControlState MouseState { get; set; } = new ControlState();

        /// <summary>
        /// 频率，单位: Hz。
        /// </summary>
        public ushort FillWeight { get; set; }

        /// <summary>
        ///  斜率 表征度数/Hz。
        /// </summary>
        public byte Slope { get; set; }

        /// <summary>
        /// 高切或低切
        /// </summary>
        public byte Type { get; set; }

        /// <summary>
        /// 所有滤波器BYPASS
        /// </summary>
        public byte Bypass { get; set; }

        /// <summary>
        /// 可见性
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// 类型。 0 表示High切，1表示Low切
        /// </summary>
        public string HorL { get; set; }

        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// The parameterless constructor leaves _source null, so RefreshFilter skips the write-back
        /// for items built this way.
        /// </summary>
        public HlpItem() { }

        /// <summary>对应 source[channel][index] 的高低通控点</summary>
        public HlpItem(Dictionary<string, MyEqualizer.Hlp[]> source, string channel, int index)
        {
            _source = source;
            _channel = channel;
            this.index = index;
            // No check is made here: a missing channel key or an out-of-range index throws.
            var h = source[channel][index];
            Freq = h.Fc;
            Type = h.Type;
            Slope = h.Slope;
            // Any nonzero Enable byte counts as enabled.
            Enable = h.Enable != 0;
            slope = h.Slope.ToString();
            // Type 0 maps to "Hp", and every other value, including 1, maps to "Lp".
            HorL = Type == 0 ? "Hp" : "Lp";
        }

        /// <summary>
        /// Together with _channel and index, this locates the Hlp slot that RefreshFilter writes
        /// to; both fields are readonly, so an item stays bound to its original channel.
        /// </summary>
        private readonly Dictionary<string, MyEqualizer.Hlp[]> _source;
        private readonly string _channel;

        /// <summary>频率 (Hz), 即 Freq</summary>
        public ushort Fc { get { return (ushort)Freq; } set { Freq = value; } }

        /// <summary>在集合中的序号</summary>
        public int Index { get { return index; } set { index = value; } }

        /// <summary>低通 (Type 1) 控点</summary>
        public bool IsLowPass { get { return Type == 1; } }

        /// <summary>"Hp" 或 "Lp" (MyEqualizer 的 SetHlp 按它查找), 即 HorL</summary>
        public string HLType { get { return HorL; } set { HorL = value; } }

        /// <summary>绘制用的点集</summary>
        public PointF[] P { get; set; } = new PointF[3];

        public Color PColor { get; set; } = Color.SteelBlue;

        /// <summary>高低通在截止频率处的增益 (dB): 巴特沃斯为 -3.01dB, 与频率无关</summary>
        public static float StaticGain(float fc)
        {
            // The fc argument is ignored: 20·log10(√0.5) = 10·log10(0.5) ≈ -3.01 dB for every
            // input.
            return (float)(20.0 * Math.Log10(Math.Sqrt(0.5)));
        }

        /// <summary>把控点的频率、斜率与使能写回所对应的 Hlp</summary>
        public override void RefreshFilter(MyEqualizer owner, float[] yOut)
        {
            slope = Slope.ToString();
            // When the source is null or the channel key has since been removed, nothing is
            // written back, but the owner's curve is still recomputed.
            if (_source != null && _source.ContainsKey(_channel))
            {
                var h = _source[_channel];
                h[index].Fc = Fc;
                h[index].Slope = Slope;
                // Enable is stored back as 1 or 0, matching the nonzero test used in the
                // constructor.
                h[index].Enable = (byte)(Enable ? 1 : 0);
            }
            // When owner is null, as it is when called from Move, the curve is not recomputed.
            owner?.ComputeCurve();
        }

        /// <summary>拖动时把新频率写回所对应的 Hlp</summary>
        public override void Move(int x, int y, RectangleF area)
        {
            base.Move(x, y, area);
            // Passing null means only the data write-back happens on each drag step.
            RefreshFilter(null, null);
        }
    }
    //-------------------------------------
    [ListBindable(false)]
    public class HlpItemCollection : ItemCollection<HlpItem>
    {
        /// <summary>
        /// Only the owner constructor sets this; the dictionary constructor leaves it null and does
        /// not call Attach.
        /// </summary>
        private Control _owner;

        #region-----构造

        /// <summary>构造函数</summary>
        public HlpItemCollection(Control owner)
        {
            this._owner = owner;
            Attach(owner);
        }

        /// <summary>为 list 中 (唯一) 通道的每个 Hlp 建一个控点</summary>
        public HlpItemCollection(ref Dictionary<string, MyEqualizer.Hlp[]> list)
        {
            // The break after the first entry means only the first key the enumeration yields
            // becomes CurChannel, and any other channels get no items; an empty dictionary leaves
            // the collection empty.
            foreach (var kv in list)
            {
                CurChannel = kv.Key;
                // For example, a first channel with 2 Hlp entries produces items with index 0 and
                // 1, both writing back into that channel's array.
                for (int i = 0; i < kv.Value.Length; i++)
                    Add(new HlpItem(list, kv.Key, i));
                break;
            }
        }

        /// <summary>检查添加的结构在范围中是否存在</summary>
        public int GetIndexOfRange(HlpItem item)
        {
            return 1;
        }

        #endregion
    }
}
