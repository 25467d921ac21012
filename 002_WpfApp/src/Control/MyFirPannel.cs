/*
 * Puts an AppControl FIR panel drawer on screen in WPF. The drawer draws its filters with
 * System.Drawing into an off-screen bitmap, and Redraw copies that bitmap's bytes into a
 * WriteableBitmap, which OnRender shows. Both bitmaps and the drawer's size follow every render
 * size change. With Channel set, only that channel's entry in the drawer's Hlpf dictionary is
 * drawn; with Channel null, every entry is. Dragging with the left button and leaving the element
 * only repaint, and no mouse input reaches the drawer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using DevOperate;
using AppHelper;

namespace WpfApp.Control
{
    public class MyFIRPannel : FrameworkElement
    {
        /// <summary>
        /// Drawer whose Hlpf dictionary holds the filters per channel. It is built while width and
        /// height are still zero and gets its real size in BuildGraphics.
        /// </summary>
        private AppControl.MyFIRPannel firPannel;

        public AppControl.MyFIRPannel FirPan
        {
            get
            {
                return firPannel;
            }
        }
        private int width;
        private int height;
        public string Channel { get; internal set; }

        public bool ShowPhase { get; set; }

        public MyFIRPannel()
        {
            firPannel = new AppControl.MyFIRPannel(width, height);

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
                // The bitmap covers the margins too: a render height of 200 with top and bottom
                // margins of 4 gives 208 pixels.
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

        public Dictionary<string, bool> ModifyList
        {
            get
            {
                return firPannel.ModifyList;
            }
        }
        public Dictionary<string, bool> VisibleList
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
                // Clearing first means channels filtered out by Channel leave no pixels from an
                // earlier frame.
                gra.Clear(System.Drawing.SystemColors.Control);

                // A null Channel draws every filter; otherwise only the one keyed by Channel, if
                // present.
                foreach (var hlf in from d in firPannel.Hlpf
                                    where this.Channel == null || d.Key == this.Channel
                                    select d)
                {
                    hlf.Value.Draw(gra);    /* 绘制滤波器 */
                }

                using (var stream = bmp.BitmapToStream())
                {
                    // Writes go to the back buffer only while it is locked. The full-size dirty
                    // rectangle before Unlock tells WPF to refresh all of it.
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
        /// Runs from Loaded and from every size change, but returns while the actual size is not
        /// positive. The previous GDI bitmap is disposed before it is replaced.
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
            // Called after Size is assigned and before Redraw, so the drawer draws at the new
            // size.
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
            // Moves without the left button pressed cause no repaint.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Redraw();
            InvalidateVisual();
        }
    }
}
