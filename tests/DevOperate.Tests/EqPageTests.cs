using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using AppControl;
using DevOperate;
using DevOperate.MessageClass;
using Xunit;

namespace DevOperate.Tests
{
    /// <summary>The EQ page's device side (DevEQ) through the core to the stand-in.</summary>
    public class EqPageTests : StandInTest
    {
        [Fact]
        public void BandAndPassEditsReachTheDeviceAndReadBack()
        {
            DevRelatedInfo rel = Connected(29);
            Assert.True(DevEQ.SetBand(rel.Mess, "IN2", 1, 2500, -6.5f, 2.5f, 1, 0));
            Assert.True(DevEQ.SetPass(rel.Mess, "LPF", "OUT1", 8000, 1, 3, 1));
            // IN2 has two bands; a third does not exist and sends nothing.
            Assert.False(DevEQ.SetBand(rel.Mess, "IN2", 2, 100, 0, 1, 0, 0));
            lock (dev.Blocks)
            {
                byte[] band = dev.Blocks[(Md(29, "PEQ", "IN2", 1), 5)];
                Assert.Equal(2500u, BitConverter.ToUInt32(band, 0));
                Assert.Equal(-6.5f, BitConverter.ToSingle(band, 4));
                Assert.False(dev.Blocks.ContainsKey((Md(29, "PEQ", "IN2", 0), 5)));
            }

            // A fresh model of the device reads the channel's EQ back.
            DevRelatedInfo fresh = Fresh(rel);
            // OUT1 has a high- and a low-pass, IN2 two bands.
            Assert.Equal(2, DevEQ.Read(fresh.Mess, "OUT1"));
            Assert.Equal(2, DevEQ.Read(fresh.Mess, "IN2"));
            ProPeq read = DevEQ.Bands(fresh.Mess, "IN2")[1];
            WaitFor(() => read.Fc == 2500);
            Assert.Equal(2500u, read.Fc);
            Assert.Equal(2.5f, read.Q);
            Assert.Equal(1, read.Type);
            ProHlpf lpf = DevEQ.Pass(fresh.Mess, "LPF", "OUT1");
            WaitFor(() => lpf.Fc == 8000);
            Assert.Equal(3, lpf.Slope);
            Assert.Equal(1, lpf.Enable);
        }

        private class Chart : MyEqualizer
        {
            public void Drag(PointF from, int x, int y)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, (int)from.X, (int)from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }

            /// <summary>A right click on a point, then the entry of its menu (MyContextMenuStrip) that pick chooses.</summary>
            public void Menu(PointF at, Func<MyContextMenuStrip, ToolStripItem> pick)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, (int)at.X, (int)at.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Right, 1, (int)at.X, (int)at.Y, 0));
                pick((MyContextMenuStrip)ContextMenuStrip).PerformClick();
            }

            /// <summary>The curve's magnitude (dB) at fc: one point a table pixel, 20 Hz..20 kHz log.</summary>
            public float CurveAt(float fc)
            {
                var y = (float[])typeof(MyEqualizer).GetField("_yOutList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
                return y[(int)Math.Round(Math.Log(fc / 20.0) / Math.Log(1000.0) * _pixl)];
            }

            /// <summary>The y of a gain on the chart's axis: MaxTickGain at the table's top, MinTickGain at its bottom.</summary>
            public float YOf(float gain) => TableTop + (MaxTickGain - gain) / (MaxTickGain - MinTickGain) * TableHeight;
        }

        /// <summary>
        /// The EQ page's chart (MyEqualizer with FrmEQ.xaml's gain axis) shows a channel's bands from the model as ResetEQ does
        /// (DevEQ.ShowBands), and a band dragged on it goes to the device as UpdateEQ sends it (DevEQ.SetBand): both in dB;
        /// so does a band changed from the chart's menu.
        /// </summary>
        [Fact]
        public void TheEqPagesChartShowsAndSendsBandsInDb()
        {
            DevRelatedInfo rel = Connected(29);
            Assert.True(DevEQ.SetBand(rel.Mess, "IN2", 1, 1000, 6f, 1f, 0, 0));
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "DspConfig.sln")))
                dir = Path.GetDirectoryName(dir);
            var host = XDocument.Load(Path.Combine(dir, "002_WpfApp/src/Form/FrmEQ.xaml")).Descendants().Single(e => e.Name.LocalName == "MyEqualizer");
            using (var form = new Form())
            {
                var eq = new Chart { Dock = DockStyle.None, Bounds = new Rectangle(0, 0, 560, 300) };
                foreach (var a in host.Attributes().Where(a => a.Name.LocalName.EndsWith("Gain")))
                    typeof(MyEqualizer).GetProperty(a.Name.LocalName).SetValue(eq, int.Parse(a.Value));
                form.Controls.Add(eq);
                eq.CurChannel = "IN2";
                eq.VisibleList["IN2"] = true;
                eq.InitiPeq(2, 2);
                eq.InitiHlp();
                DevEQ.ShowBands(rel.Mess, "IN2", eq);
                eq.DrawToBitmap(new Bitmap(560, 300), new Rectangle(0, 0, 560, 300));
                Assert.Equal(6f, eq.CurveAt(1000), 1);
                RectangleF point = eq.EqItems[1].Rect;
                Assert.InRange(point.Y + point.Height / 2, eq.YOf(6) - 2, eq.YOf(6) + 2);

                eq.Drag(new PointF(point.X + point.Width / 2, point.Y + point.Height / 2), (int)(point.X + point.Width / 2), (int)eq.YOf(-6));
                Assert.True(DevEQ.SetBand(rel.Mess, "IN2", 1, eq.PeqList["IN2"][1]));
                byte[] band = Held(Md(29, "PEQ", "IN2", 1), CFunIndex.PL_FUN_AM_SET, b => BitConverter.ToSingle(b, 4) < 0);
                Assert.InRange(BitConverter.ToUInt32(band, 0), 980u, 1020u);
                Assert.InRange(BitConverter.ToSingle(band, 4), -6.2f, -5.8f);

                // the band's menu: each entry goes to the device as FrmEQ.Eq_EqItemChanged sends it (UpdateEQ of the current band)
                eq.EqItemChanged += item => DevEQ.SetBand(rel.Mess, "IN2", eq.CurrEqIndex, eq.PeqList["IN2"][eq.CurrEqIndex]);
                point = eq.EqItems[1].Rect;
                var at = new PointF(point.X + point.Width / 2, point.Y + point.Height / 2);
                eq.Menu(at, m => m.item4);                                     // High Pass
                Held(Md(29, "PEQ", "IN2", 1), CFunIndex.PL_FUN_AM_SET, b => b[12] == 11);
                eq.Menu(at, m => m.item2_gain);                                // +0.5 dB
                Held(Md(29, "PEQ", "IN2", 1), CFunIndex.PL_FUN_AM_SET, b => Math.Abs(BitConverter.ToSingle(b, 4) - (BitConverter.ToSingle(band, 4) + 0.5f)) < 0.01f);
                eq.Menu(at, m => m.item9);                                     // bypass
                Held(Md(29, "PEQ", "IN2", 1), CFunIndex.PL_FUN_AM_SET, b => b[13] == 1);
            }
        }

        [Fact]
        public void BypassReachesEveryBandOfTheChannelOnly()
        {
            DevRelatedInfo rel = Connected(29);
            // the input page lists the inputs with bands, the output page the outputs with pass filters
            Assert.Equal(new[] { "IN1", "IN2" }, DevEQ.Channels(rel.Mess, true));
            Assert.Equal(new[] { "OUT1", "OUT2" }, DevEQ.Channels(rel.Mess, false));
            Assert.True(DevEQ.SetBypass(rel.Mess, "IN1", 1));
            lock (dev.Blocks)
            {
                // ProPeq: Fc, Gain, Q (4 bytes each), Type, then Bypass at byte 13.
                Assert.Equal(1, dev.Blocks[(Md(29, "PEQ", "IN1", 0), 5)][13]);
                Assert.Equal(1, dev.Blocks[(Md(29, "PEQ", "IN1", 1), 5)][13]);
                Assert.False(dev.Blocks.ContainsKey((Md(29, "PEQ", "IN2", 0), 5)));
            }
        }
    }
}
