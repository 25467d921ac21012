using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Windows Forms under Mono keeps one X connection: controls are made and painted from one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppControl.Tests
{
    public class ControlsShowTests
    {
        /// <summary>Every public control of AppControl can be created, shown, painted and closed.</summary>
        [Fact]
        public void EveryPublicControlIsCreatedAndShown()
        {
            var types = typeof(MyLine).Assembly.GetTypes()
                .Where(t => t.IsPublic && !t.IsAbstract && typeof(Control).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.FullName).ToList();
            Assert.True(types.Count >= 25, string.Join(",", types.Select(t => t.Name)));
            var failures = types.Select(t => Show(t)).Where(f => f != null).ToList();
            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }

        private static string Show(Type t)
        {
            try
            {
                using (var form = new Form { Size = new Size(400, 300) })
                {
                    var c = (Control)Activator.CreateInstance(t);
                    // Equalizer: "must be called" before painting (its pens).
                    (c as Equalizer)?.InlitDrawParameters();
                    var icon = c as MyEqIcon;
                    if (icon != null)
                    {
                        // MyEqIcon's documented order: InitiPeq, then InlitDrawParameters after sizing.
                        icon.InitiPeq(31);
                        icon.PeqBtnColorList = Enumerable.Repeat(Color.Red, 31).ToList();
                        icon.Size = new Size(300, 200);
                        icon.InlitDrawParameters();
                    }
                    if (!(c is ContextMenuStrip))
                    {
                        c.Size = new Size(300, 200);
                        form.Controls.Add(c);
                    }
                    form.Show();
                    c.Refresh();
                    using (var bmp = new Bitmap(300, 200))
                        c.DrawToBitmap(bmp, new Rectangle(0, 0, 300, 200));
                    Application.DoEvents();
                    form.Close();
                }
                return null;
            }
            catch (Exception ex)
            {
                return t.Name + ": " + (ex.InnerException ?? ex);
            }
        }
    }
}
