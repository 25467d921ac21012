/*
 * Part of the EqualizerList control that ties its control points to the axes and to the main
 * curve's Peq entries. StoreMovedItem and PlaceItem are inverse mappings that share TickHz.minHz
 * and maxHz, TickGain.maxGain, the control's Width and Height, and _ratio (dB per pixel).
 * StoreMovedItem turns a dragged point's centre into frequency and gain and writes them into
 * _mainPeqList. PlaceItem puts the point back on screen from those values before drawing. The
 * wheel handler steps Q in the same Peq array, then invalidates and raises PeqMoved so the curve
 * is recomputed on the next paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AppControl
{
    public partial class EqualizerList
    {
        /// <summary>频率刻度: 31 段 1/3 倍频程中心频率</summary>
        public class HzTick
        {
            /// <summary>
            /// These two ends of the logarithmic frequency axis are used by both StoreMovedItem and
            /// PlaceItem, so changing them moves every point.
            /// </summary>
            public float minHz = 20f, maxHz = 20000f;
            public float[] Hz = { 20, 25, 31.5f, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630, 800,
                1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000 };
        }

        /// <summary>增益刻度: ±maxGain dB</summary>
        public class GainTick
        {
            /// <summary>
            /// StoreMovedItem clamps a dragged gain to plus or minus this value.
            /// </summary>
            public float maxGain = 15f;
        }

        private HzTick TickHz = new HzTick();
        private GainTick TickGain = new GainTick();
        /// <summary>绘制前的原始坐标变换</summary>
        private Matrix OriTransform = new Matrix();
        private EqItem _tempActive;
        private EqItem TempActive { get { return _tempActive; } }
        private bool update_text_sign;

        public EqualizerList()
        {
            // Double buffering keeps the repeated Invalidate calls made while dragging and
            // scrolling from flickering.
            DoubleBuffered = true;
            m_font = new Font("宋体", 8);
            // Both collections receive this control as their owner.
            _eqItems = new EqItemCollection(this);
            _hlpItems = new HlpItemCollection(this);
        }

        /// <summary>文本改变后重画文字</summary>
        private void UpdateEditText()
        {
            // The flag is raised before Invalidate so the repaint it queues also redraws the text.
            _isDrawText = true;
            Invalidate();
        }

        public void Invalidate(int x, int y, int width, int height)
        {
            Invalidate(new Rectangle(x, y, width, height));
        }

        /// <summary>
        /// 拖动后的控点中心在坐标轴上的频率 (TickHz.minHz..maxHz 对数刻度, 同纵向网格) 与增益
        /// (中线 0dB, 每像素 _ratio dB, ±TickGain.maxGain) 写入控点与主曲线的 Peq; 重画时曲线随之重算
        /// </summary>
        private void StoreMovedItem(EqItem item)
        {
            float cx = item.Rect.X + item.Rect.Width / 2f, cy = item.Rect.Y + item.Rect.Height / 2f;
            // The centre's share of the width is clamped to 0..1, so a point dragged past either
            // edge stays within 20 Hz..20 kHz. For example, cx at Width / 2 gives 20 * 1000^0.5 ≈
            // 632.5 Hz.
            item.Freq = (float)(TickHz.minHz * Math.Pow(TickHz.maxHz / TickHz.minHz, Math.Max(0f, Math.Min(1f, cx / Width))));
            // Above the centre line the gain is positive. With Height 300, cy 100 and _ratio 0.1,
            // the gain is (150 - 100) * 0.1 = 5 dB, and the result is then held to ±maxGain.
            item.Gain = Math.Max(-TickGain.maxGain, Math.Min(TickGain.maxGain, (Height / 2f - cy) * _ratio));
            // Without a main list, or with an index past its end, only the point's own values
            // change.
            if (_mainPeqList == null || item.index >= _mainPeqList.Length)
                return;
            // The uint cast drops the fraction, so 632.46 Hz is stored as 632.
            _mainPeqList[item.index].Fc = (uint)item.Freq;
            _mainPeqList[item.index].Gain = item.Gain;
        }

        /// <summary>控点中心放到其频率与增益在坐标轴上的位置 (StoreMovedItem 的逆运算), 绘制前调用</summary>
        private void PlaceItem(EqItem item)
        {
            // Frequencies below minHz are raised to it so the logarithm is never negative, and
            // 632.5 Hz maps back to Width / 2. There is no upper clamp, so a frequency above maxHz
            // lands right of the control.
            float cx = (float)(Math.Log(Math.Max(item.Freq, TickHz.minHz) / TickHz.minHz) / Math.Log(TickHz.maxHz / TickHz.minHz) * Width);
            float cy = Height / 2f - item.Gain / _ratio;
            // The rectangle is centred on (cx, cy) using the point's Size.
            item.Rect = new RectangleF(cx - item.Size.Width / 2f, cy - item.Size.Height / 2f, item.Size.Width, item.Size.Height);
            item.Location = Point.Round(item.Rect.Location);
        }

        /// <summary>拖动开始时控点的频率、增益与其主曲线 Peq; 右键取消拖动时放回</summary>
        private float _preMoveFreq, _preMoveGain;
        private Peq _preMovePeq;

        /// <summary>
        /// 滚轮调 Q: 悬停选中的 Eq 控点 (锁定时不调) 在主曲线 Peq 中的 Q 每格增减 QStep (MinQ..MaxQ),
        /// 重画时曲线随之重算; 像拖动一样记下当前控点并触发 PeqMoved
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The base handler runs first so MouseWheel subscribers still see the event even when
            // no point is stepped.
            base.OnMouseWheel(e);
            EqItem item = _eqItems.SelectedItem;
            if (item == null || _eqItems.LockControlPoint || _mainPeqList == null || item.index >= _mainPeqList.Length || e.Delta == 0)
                return;
            // The point is recorded as the current one, the same as for a drag.
            CurrEqIndex = item.index;
            // Q is reloaded from the Peq before stepping, so the step starts from the value the
            // curve actually uses.
            item.Q = _mainPeqList[item.index].Q;
            // Each event moves exactly one QStep whatever its size, so a Delta of 240 still
            // changes Q by 0.1, within MinQ..MaxQ.
            if (e.Delta > 0) item.QUp(); else item.QDw();
            _mainPeqList[item.index].Q = item.Q;
            Invalidate();
            if (PeqMoved != null)
                PeqMoved(this, EventArgs.Empty);
        }
    }
}
