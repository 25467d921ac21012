/*
 * Draws and edits one channel of the equalizer, the one named by CurChannel, which keys _peqList,
 * _hLpList, _eqItems and _hlpItems. ComputeCurve turns that channel's Peq and Hlp bands into
 * magnitude and phase arrays spanning 20 Hz to 20 kHz. The coordinate helpers map frequency, gain
 * and phase into the plot area. A left-button move drags the handle that was pressed, and the
 * wheel steps the Q of an Eq handle.
 */
using System;
using System.Windows.Forms;

namespace AppControl
{
    public partial class MyEqualizer
    {
        /// <summary>由 Peq 计算 Q 值</summary>
        public delegate float ComputeFunction(Peq peq);

        /// <summary>由高/低通的频率与斜率计算 -3dB 点</summary>
        public delegate void ComputeHlpFunction(ushort fc, byte slope, out int f3db);

        /// <summary>相位图上的高低通控点</summary>
        private readonly HlpItemCollection PhaseHlpItems = new HlpItemCollection((Control)null) { new HlpItem(), new HlpItem() };

        /// <summary>
        /// 由当前通道的 Peq 与 Hlp 重新计算幅度与相位曲线 (坐标区每像素一点, _pixl + 1 个点,
        /// 20Hz..20kHz)。Peq 的增益以 0.01dB 存放 (绘图时除以 100), 算法用 dB。
        /// 控点的 RefreshFilter 调用它。
        /// </summary>
        internal void ComputeCurve()
        {
            // Without a current channel, or without its bands, the previous curve arrays stay as
            // they are.
            if (CurChannel == null || !_peqList.ContainsKey(CurChannel) || !_hLpList.ContainsKey(CurChannel))
                return;
            // Width is held at one or more so the arrays are never empty.
            _pixl = Math.Max(1, (int)TableWidth);
            // The arrays are reallocated only when the plot width changes, so repeated recomputes
            // reuse them.
            if (_yOutList == null || _yOutList.Length != _pixl + 1)
            {
                _yOutList = new float[_pixl + 1];
                _yPhaseOutList = new float[_pixl + 1];
            }
            // Stored gains are hundredths of a dB, so a stored 350 is passed on as 3.5 dB.
            Peq[] peq = Array.ConvertAll(_peqList[CurChannel], p => { p.Gain /= 100f; return p; });
            Hlp[] hlp = _hLpList[CurChannel];
            FilterY(peq, peq.Length, hlp, hlp.Length, ref _yOutList[0], _pixl, 20f, 20000f);
            FilterPhaseY(peq, peq.Length, hlp, hlp.Length, ref _yPhaseOutList[0], _pixl, 20f, 20000f);
        }

        /// <summary>通知宿主 Eq 控点已改变</summary>
        private void BitmapCall(EqItem item)
        {
            EqItemChanged?.Invoke(item);
        }

        /// <summary>频率 (Hz) 在坐标区中的横向位置 (相对 TableLeft, 20Hz..20kHz 对数刻度)</summary>
        public float GetPixlXbyFc(float fc)
        {
            fc = Math.Max(20f, Math.Min(20000f, fc));
            // 1000 is the 20 kHz to 20 Hz ratio, so the log spans three decades; 632 Hz (20·√1000)
            // lands at half of TableWidth.
            return (float)(Math.Log(fc / 20.0) / Math.Log(1000.0) * TableWidth);
        }

        /// <summary>count 个曲线点中第 i 个的横坐标: 首点在 TableLeft, 末点在坐标区右边</summary>
        private int CurveX(int i, int count)
        {
            // A single point sits at the left edge, which also avoids dividing by zero.
            return (int)(_tableLeft + (count > 1 ? i * TableWidth / (count - 1) : 0));
        }

        /// <summary>增益在坐标区中的纵坐标: MaxTickGain 在顶, MinTickGain 在底</summary>
        public int GetPointFromData(bool isItem, float gain)
        {
            float span = _maxTickGain - _minTickGain;
            // An empty or inverted gain span returns the vertical middle instead of dividing by
            // zero.
            if (span <= 0) return (int)(_tableTop + TableHeight / 2);
            // Example: with ticks from 12 to -12, a gain of 0 lands at half of TableHeight below
            // the top.
            return (int)(_tableTop + (_maxTickGain - gain) / span * TableHeight);
        }

        /// <summary>相位 (度, -180..180) 的纵坐标, 180 在顶</summary>
        public int GetPhasePointFromData(float phase)
        {
            // 0 degrees lands at the middle and -180 at the bottom.
            return (int)(_tableTop + (180f - phase) / 360f * TableHeight);
        }

        /// <summary>0..30 的相位格值对应的纵坐标</summary>
        public float GetPixlYInt(float value)
        {
            return _tableTop + value / 30f * TableHeight;
        }

        /// <summary>第 a 条横线相对最小增益的偏移 (以 100 为单位)</summary>
        public float OffsetForGainTable(int a)
        {
            return a * _steptGain / 100f;
        }

        /// <summary>(x, y) 处的控点: 先找 Eq 控点, 再找高低通控点</summary>
        public IItem HitTestItem(int x, int y)
        {
            var p = new System.Drawing.Point(x, y);
            IItem item = null;
            // Eq handles are tested first, so where an Eq handle and a pass handle overlap, the Eq
            // handle wins.
            if (CurChannel != null && _eqItems.ContainsKey(CurChannel))
                item = _eqItems[CurChannel].GetObjectAtPoint(p);
            if (item == null && CurChannel != null && _hlpItems.ContainsKey(CurChannel))
                item = _hlpItems[CurChannel].GetObjectAtPoint(p);
            return item;
        }

        /// <summary>鼠标位置改变: 左键按在控点上时拖动该控点 (Eq 控点同时成为当前控点)</summary>
        protected void OnLocationChange(MouseEventArgs e)
        {
            // Moves without the left button, or with no handle pressed, change nothing.
            if (lastMouseButtons != MouseButtons.Left || lastMouseDownItem == null)
                return;
            var eq = lastMouseDownItem as EqItem;
            if (eq != null)
            {
                CurrEqIndex = EqItems.IndexOf(eq);
                MoveEqItem(eq, e);
            }
            else
            {
                MoveHlpItem((HlpItem)lastMouseDownItem, e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            OnLocationChange(e);
        }

        /// <summary>
        /// 滚轮调 Q: 鼠标下的 Eq 控点 (不在控点上时为当前控点) 的 Q 每格增减 QStep (MinQ..MaxQ),
        /// 写回 Peq、重算曲线, 并像拖动一样成为当前控点、触发 PeqMoved
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            var item = HitTestItem(e.X, e.Y) as EqItem ?? CurrEqItem;
            // Only Custom-mode handles take Q steps, and a zero delta is ignored.
            if (item == null || item.Mode != EqNodeMode.Custom || e.Delta == 0)
                return;
            CurrEqIndex = EqItems.IndexOf(item);
            if (e.Delta > 0) item.QUp(); else item.QDw();
            // The curve is recomputed before Invalidate so the repaint already shows the new Q.
            item.RefreshFilter(this, _yOutList);
            Invalidate();
            PeqMoved?.Invoke(item, e);
        }
    }
}
