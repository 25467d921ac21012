/*
 * Shows an AppControl FIR panel drawer in WPF. The drawer paints its filters with System.Drawing
 * onto an off-screen bitmap, and Redraw copies that bitmap's bytes into a WriteableBitmap, which
 * OnRender draws. Each render size change rebuilds both bitmaps and resizes the drawer to the same
 * pixel size. When Channel is set, only that channel's entry in the drawer's ListDic is painted;
 * otherwise all entries are. Dragging with the left button and leaving the element only repaint.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevOperate;
using AppHelper;

namespace WpfApp.Control
{
    public class MyBigFIRPannel : FrameworkElement
    {
        /// <summary>
        /// Drawer holding the filter entries keyed by channel. It is created while width and height
        /// are still zero and is resized in BuildGraphics.
        /// </summary>
        private AppControl.MyBigFIRPannel firPannel;

        public AppControl.MyBigFIRPannel FirPan
        {
            get
            {
                return firPannel;
            }
        }
        private int width;
        private int height;
        public string Channel { get; internal set; }

        public MyBigFIRPannel()
        {
            firPannel = new AppControl.MyBigFIRPannel(width, height);

            Loaded += delegate
            {
                BuildGraphics();
            };
        }

        public event Action RenderSizeChanged;
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            {
                // Margins are added: a render width of 300 with 5 on each side gives 310 pixels.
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

        public System.Collections.Generic.Dictionary<string, bool> ModifyList
        {
            get
            {
                return firPannel.ModifyList;
            }
        }
        public System.Collections.Generic.Dictionary<string, bool> VisibleList
        {
            get
            {
                return firPannel.VisibleList;
            }
        }
        public void Redraw()
        {
            using (gra = System.Drawing.Graphics.FromImage(bmp))
            {
                // Clears to the system control color, so entries left out by the Channel filter
                // leave nothing from an earlier frame.
                gra.Clear(System.Drawing.SystemColors.Control);

                // A null Channel selects every entry; otherwise only the entry keyed by Channel,
                // if there is one.
                foreach (var hlf in from d in firPannel.ListDic
                                    where this.Channel == null || d.Key == this.Channel
                                    select d)
                {
                    hlf.Value.Draw(gra);    /* 绘制滤波器 */
                }

                using (var stream = bmp.BitmapToStream())
                {
                    // The back buffer is written only between Lock and Unlock. The dirty rectangle
                    // over the whole bitmap makes WPF pick up the new pixels.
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
        /// Does nothing until the element has a positive actual size; both the Loaded handler and
        /// each size change call it. The old GDI bitmap is disposed before a new one is made.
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
            // The drawer lays itself out for the same size.
            firPannel.Size = new System.Drawing.Size(width, height);
            // Called after Size is set and before Redraw paints, so the drawer has the new size
            // when it draws.
            firPannel.CallSizeChanged();

            wbmp = new System.Windows.Media.Imaging.WriteableBitmap(
                width, height, 96, 96, PixelFormats.Pbgra32, null);

            Redraw();
            InvalidateVisual();
        }
        #endregion

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            Mouse.Capture(null);
            Redraw();
            InvalidateVisual();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only drags repaint; the drawer itself gets no mouse input from this element.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Redraw();
            InvalidateVisual();
        }
    }
}
