/*
 * Hosts an AppControl equalizer drawer in WPF. The drawer paints with System.Drawing onto an
 * off-screen bitmap, and Redraw copies that bitmap's bytes into a WriteableBitmap, which OnRender
 * shows. Mouse presses, moves and releases go to the drawer in element coordinates, and each one
 * is followed by a repaint. When the drawer reports a moved filter point, the sender is pushed
 * onto updateStack. A 100 ms timer watches the drawer's UpdateCount; on a change it moves to the
 * UI thread, raises PeqChanged with the channel key of the last moved item, and repaints. SetHlpf
 * and SetEQ write device filter values into a channel's item.
 */
using DevOperate;
using AppHelper;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
namespace WpfApp.Control
{
    public class MyBigEqualizer : FrameworkElement
    {
        /// <summary>
        /// Drawer that holds the curves, the per-channel items and the mouse logic. It is created
        /// once and kept for the element's whole life, and it is exposed through Eq.
        /// </summary>
        private AppControl.MyBigEqualizer equalizer;

        public AppControl.MyBigEqualizer Eq
        {
            get
            {
                return equalizer;
            }
        }
        /// <summary>
        /// Pixel size of both bitmaps, set in OnRenderSizeChanged. Both are still zero when the
        /// constructor hands them to the drawer.
        /// </summary>
        private int width;
        private int height;
        public string Channel { get; internal set; }

        public MyBigEqualizer()
        {
            equalizer = new AppControl.MyBigEqualizer(width, height);

            equalizer.EqPForAll = new EqPoint(1000, 0, 1.0);
            equalizer.PeqMoved += Eq_PeqMoved;
            equalizer.HlpMoved += Eq_HlpMoved;

            // Bitmaps are built only once the element is loaded, since BuildGraphics needs a
            // positive actual size. Unloaded stops the timer and Loaded starts it again, so
            // updates pause while the element is out of the tree.
            Loaded += delegate
            {
                BuildGraphics();
                updateTimer.Start();
            };
            Unloaded += delegate
            {
                updateTimer.Stop();
            };
            updateStack = new Stack<object>();
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so UpdateTimer_Elapsed
            // hands its UI work to the Dispatcher.
            updateTimer = new Timer
            {
                Interval = 100,
            };
            updateTimer.Elapsed += UpdateTimer_Elapsed;
            updateTimer.Start();
        }

        public event Action RenderSizeChanged;
        /// <summary>
        /// UpdateCount value seen at the last tick; a different value means the drawer changed
        /// since then.
        /// </summary>
        int lastUpdateCount = 0;
        Timer updateTimer;
        /// <summary>
        /// Senders of PeqMoved and HlpMoved; RaisePeqChanged reads only the top one.
        /// </summary>
        Stack<object> updateStack;
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            {
                // The drawing area includes the margins. A render size of 400 by 300 with a margin
                // of 10 on each side gives a 420 by 320 bitmap.
                width = (int)(sizeInfo.NewSize.Width + Margin.Left + Margin.Right);
            }
            {
                height = (int)(sizeInfo.NewSize.Height + Margin.Top + Margin.Bottom);
            }

            BuildGraphics();
            if (RenderSizeChanged != null)
            {
                RenderSizeChanged();
            }
        }

        public void Redraw()
        {
            // Paints the drawer onto bmp, then copies bmp's bytes into wbmp's back buffer, so both
            // bitmaps must already exist from BuildGraphics. The strip from the top down to
            // equalizer.Matrix.Top is filled black before the drawer paints.
            using (gra = System.Drawing.Graphics.FromImage(bmp))
            {
                gra.FillRectangle(System.Drawing.Brushes.Black, 0, 0, width, equalizer.Matrix.Top);
                equalizer.Draw(gra);

                using (var stream = bmp.BitmapToStream())
                {
                    // The back buffer is written only while locked. AddDirtyRect over the whole
                    // bitmap, before Unlock, makes WPF show the new pixels.
                    wbmp.Lock();
                    var temp = new byte[stream.Length];

                    stream.Read(temp, 0, temp.Length);

                    System.Runtime.InteropServices.Marshal.Copy(
                        temp, 0, wbmp.BackBuffer, temp.Length);

                    wbmp.AddDirtyRect(
                        new Int32Rect(
                            0, 0, wbmp.PixelWidth, wbmp.PixelHeight));
                    wbmp.Unlock();
                }
            }
        }

        #region Draw
        /// <summary>
        /// Draws the last copied frame; the InvalidateVisual after each Redraw brings this call
        /// about.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            if (wbmp != null)
            {
                dc.DrawImage(
                    wbmp, new Rect(0, 0, width, height));
            }
        }

        System.Windows.Media.Imaging.WriteableBitmap wbmp;
        System.Drawing.Bitmap bmp;
        System.Drawing.Graphics gra;
        /// <summary>
        /// Recreates both bitmaps at the current width and height, disposing the old GDI bitmap,
        /// then repaints. It does nothing while the element has no positive actual size.
        /// </summary>
        private void BuildGraphics()
        {
            //图片
            if (ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }

            if (bmp != null)
            {
                bmp.Dispose();
            }
            bmp = new System.Drawing.Bitmap(width, height);

            wbmp = new System.Windows.Media.Imaging.WriteableBitmap(
                width, height, 96, 96, PixelFormats.Pbgra32, null);

            Redraw();
            InvalidateVisual();
        }
        #endregion

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Leaving the element ends a drag: capture is released and the drawer gets a mouse-up
            // with no point.
            Mouse.Capture(null);
            equalizer.SetMouseUp(null);
            Redraw();
            InvalidateVisual();
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            Mouse.Capture(null);

            var pt = e.GetPosition(this);
            equalizer.SetMouseUp(new Point2D(pt.X, pt.Y));
            Redraw();
            InvalidateVisual();
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Capturing the mouse keeps move and up events coming to this element while a drag
            // goes outside its bounds.
            Mouse.Capture(this);

            var pt = e.GetPosition(this);
            equalizer.SetMouseDown(new Point2D(pt.X, pt.Y));
            Redraw();
            InvalidateVisual();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves without the left button pressed are not passed on, so only drags change the
            // drawer.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var pt = e.GetPosition(this);
            equalizer.SetMouseMove(new Point2D(pt.X, pt.Y));
            Redraw();
            InvalidateVisual();
        }
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on the timer thread. The count is recorded right after the work is queued, so
            // one change queues one UI update.
            if (lastUpdateCount != equalizer.UpdateCount)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    RaisePeqChanged();
                    Redraw();
                    InvalidateVisual();
                }));
                lastUpdateCount = equalizer.UpdateCount;
            }
        }
        public event Action<object> PeqChanged;
        void Eq_HlpMoved(object sender, EventArgs e)
        {
            Log.d("MyBigEq.Eq_HlpMoved");
            // The sender is only recorded here; PeqChanged is raised later from a timer tick.
            updateStack.Push(sender);
        }
        void Eq_PeqMoved(object sender, EventArgs e)
        {
            Log.d("MyBigEq.Eq_PeqMoved");
            updateStack.Push(sender);
        }
        public void SetHlpf(string chan, string HorL, FirHlpf hlpf)
        {
            AppControl.MyBigEqualizer.Item itm;

            // A channel not in ItemDict is ignored.
            if (equalizer.ItemDict.TryGetValue(chan, out itm))
            {
                // Any HorL other than DevCtn.HorL_HP edits the low-pass point.
                var po = HorL == DevCtn.HorL_HP ? itm.Hlpf.Hp : itm.Hlpf.Lp;
                po.Angle = hlpf.Rank;
                // The curve type is the dictionary's value for the filter type plus one. A filter
                // type missing from the dictionary throws KeyNotFoundException.
                po.CurveType = DevCtn.HlpfTypeToParamDic[hlpf.Hlpf] + 1;
                po.ParamFreq = hlpf.ParamFreq;
                itm.Visible = (bool)hlpf.Enable;
            }
        }
        public void SetEQ(string chan, int idx, FirPeq peq)
        {
            AppControl.MyBigEqualizer.Item itm;

            if (equalizer.ItemDict.TryGetValue(chan, out itm))
            {
                // The point at idx is read, changed and written back with SetItem.
                var po = itm.Hlpf.Peq.GetItem(idx);
                po.EqDB = peq.OptGain;
                po.ParamFreq = peq.OptFreq;
                po.Q = peq.Q;
                itm.Hlpf.Peq.SetItem(idx, po);
            }
        }
        public void AddItem(int idx)
        {
            // Adds an item to the drawer under this control's Channel.
            equalizer.AddItem(this.Channel);
        }
        private void RaisePeqChanged()
        {
            if (updateStack.Count > 0)
            {
                // Keeps only the latest sender: the stack is cleared and that sender pushed back.
                // Later ticks with a changed count therefore raise PeqChanged for it again until
                // another item moves.
                var pol = updateStack.Pop();
                updateStack.Clear();
                updateStack.Push(pol);
                // The channel is the ItemDict key whose item is that sender; First throws when
                // none matches.
                var chan = equalizer.ItemDict.First(d => d.Value == pol).Key;
                if (PeqChanged != null)
                {
                    PeqChanged(chan);
                }
            }
        }
    }
}
