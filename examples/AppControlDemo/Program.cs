/*
 * Builds one Windows Forms window, places a set of AppControl controls on it at fixed bounds and
 * feeds each a few sample values. Main then either runs the window normally or, with a file
 * argument after --shot, renders it once it is shown. Draw walks the control tree from the form
 * down, paints each visible control into its own bitmap and copies that onto one Graphics at the
 * control's absolute offset, clipped to its ancestors. The form's Controls list is the only shared
 * state, and the screenshot path needs the form to be shown before Draw runs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using AppControl;

namespace AppControlDemo
{
    /// <summary>
    /// One form hosting the AppControl controls, fed with a few bands and values.
    /// `AppControlDemo.exe --shot out.png` shows the form, saves a picture of it and exits.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var form = new Form { Text = "AppControl demo", ClientSize = new Size(1200, 980), BackColor = Color.FromArgb(60, 60, 66) };

            var eq = new MyEqualizer { Dock = DockStyle.None, Bounds = new Rectangle(10, 10, 580, 300), CurChannel = "CH1", MinTickGain = -20, MaxTickGain = 20, SteptGain = 2,
                VisibleList = new System.Collections.Generic.Dictionary<string, bool> { { "CH1", true } } };
            form.Controls.Add(eq);
            eq.InlitDrawParameters();
            eq.InitiPeq(5, 5);
            eq.InitiHlp();
            eq.SetEq(1, 0, 100, 600, 1.4f, 0);      // +6 dB bell at 100 Hz (gain in 0.01 dB)
            eq.SetEq(3, 0, 3000, -900, 2f, 0);      // -9 dB bell at 3 kHz
            eq.SetHlp("CH1", "Hp", 40, 1, 0);       // 12 dB/oct high pass at 40 Hz

            var icon = new MyEqIcon { Bounds = new Rectangle(600, 10, 580, 230) };
            icon.InitiPeq(4);
            icon.PeqBtnColorList = new[] { Color.Red, Color.Lime, Color.Yellow, Color.Cyan }.ToList();
            form.Controls.Add(icon);
            icon.InlitDrawParameters();
            icon.SetEq(0, 0, 200, 8, 1.0f, 0);
            icon.SetEq(1, 2, 6000, -6, 0.7f, 0);
            icon.SetHlp("L", 12000, 3, 0);

            var comp = new MyCompRatio { Bounds = new Rectangle(10, 320, 280, 280), Bypass = false };
            form.Controls.Add(comp);
            comp.drawCurve(null, 60, 4);            // threshold 60 of 0..100, ratio 4:1
            var drc = new MyDrcControl { Bounds = new Rectangle(300, 320, 440, 280) };
            form.Controls.Add(drc);
            drc.ThrdValue = -12;
            drc.RatioValue = 3;
            drc.AttackValue = 20;
            drc.ReleaseValue = 200;

            var bar = new MyTextBar { Bounds = new Rectangle(10, 760, 1170, 70), MinValue = -60, MaxValue = 12, Value = -6 };
            form.Controls.Add(bar);
            var nice = new MyNiceTextBar { Bounds = new Rectangle(850, 250, 90, 350) };
            form.Controls.Add(nice);
            var hlp = new MyHighLowTextBar { Bounds = new Rectangle(950, 250, 230, 60) };
            form.Controls.Add(hlp);
            var hor = new MyHorizontalTextBar { Bounds = new Rectangle(950, 320, 230, 60) };
            form.Controls.Add(hor);
            var noise = new MyNoiseControl { Bounds = new Rectangle(950, 390, 230, 210), GainMinValue = -40, GainMaxValue = 0, GainValue = -12 };
            form.Controls.Add(noise);
            var sine = new MySineNoise { Bounds = new Rectangle(10, 610, 380, 140) };
            form.Controls.Add(sine);
            var eqc = new MyEqControl { Bounds = new Rectangle(400, 610, 380, 140) };
            form.Controls.Add(eqc);
            var list = new AppControl.基本控件.MyListBox { Bounds = new Rectangle(790, 610, 180, 140) };
            list.Items.AddRange(new object[] { "Input 1", "Input 2", "Output 1" });
            form.Controls.Add(list);
            form.Controls.Add(new MyLine { Bounds = new Rectangle(980, 610, 200, 4) });

            // An 8-tap moving average at 48 kHz: notches at 6, 12 and 18 kHz.
            var fir = new MyBigFIRPannel { Bounds = new Rectangle(10, 840, 1170, 130), FS = 48000, desgnFir = Enumerable.Repeat(0.125f, 8).ToArray() };
            form.Controls.Add(fir);

            // The picture is taken only when a path follows the flag: with args
            // {"--shot","out.png"} shot is 0 and 0+1 < 2, so args[1] is the file; with "--shot" as
            // the last argument nothing is saved and the window stays open.
            int shot = Array.IndexOf(args, "--shot");
            if (shot >= 0 && shot + 1 < args.Length)
            {
                form.Shown += (s, e) =>
                {
                    // Runs the queued window messages so pending layout and painting are handled
                    // before the controls are copied.
                    Application.DoEvents();
                    using (var bmp = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
                    using (var g = Graphics.FromImage(bmp))
                    {
                        // Draw paints only child controls, so the form's own surface is filled
                        // with its background colour here.
                        g.Clear(form.BackColor);
                        // Starts at the form's origin with the whole client area as the clip, so
                        // top-level controls are placed by their plain Location.
                        Draw(form, g, Point.Empty, new Rectangle(Point.Empty, form.ClientSize));
                        bmp.Save(args[shot + 1], ImageFormat.Png);
                    }
                    // Closing the only form ends Application.Run below, so the program exits after
                    // saving.
                    form.Close();
                };
            }
            Application.Run(form);
        }

        // Draws the children of parent and theirs, back to front, each inside its parent. Mono's
        // DrawToBitmap paints one control without its children and clips to its Bounds, so each
        // is drawn at 0,0 alone.
        static void Draw(Control parent, Graphics g, Point at, Rectangle clip)
        {
            // In WinForms, index 0 is the top of the z-order, so walking from the last index
            // paints the bottom controls first and lets later ones cover them.
            for (int i = parent.Controls.Count - 1; i >= 0; i--)
            {
                Control c = parent.Controls[i];
                // A zero-sized control is skipped because a Bitmap with a zero width or height
                // cannot be created.
                if (!c.Visible || c.Width <= 0 || c.Height <= 0)
                    continue;
                var loc = c.Location;
                var to = new Point(at.X + loc.X, at.Y + loc.Y);
                // The visible part is the child's area limited by every ancestor: with clip
                // (0,0,1200,980), a 40x20 child at (1180,10) gives (1180,10,20,20).
                var inside = Rectangle.Intersect(clip, new Rectangle(to, c.Size));
                using (var part = new Bitmap(c.Width, c.Height))
                {
                    c.Location = Point.Empty;
                    c.DrawToBitmap(part, new Rectangle(Point.Empty, c.Size));
                    // The location is restored so the window on screen keeps its layout; the
                    // recursion below uses the computed offset, not Location.
                    c.Location = loc;
                    // SetClip replaces the previous clip, so each sibling gets only its own
                    // region.
                    g.SetClip(inside);
                    g.DrawImage(part, to);
                }
                // Grandchildren are offset from this child's absolute position and clipped to the
                // same narrowed region.
                Draw(c, g, to, inside);
            }
        }
    }
}
