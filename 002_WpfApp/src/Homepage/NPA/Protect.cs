using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using WpfApp.Control;

namespace WpfApp.Homepage.NPA
{
    /// <summary>The amplifier status page's protection lights and limit buttons: their keys and the protection mask.</summary>
    public static class Protect
    {
        /// <summary>The limit buttons (channels 0 ... 3) whose text follows the language.</summary>
        public static readonly string[] limitKeys = { "ROmg0", "ROmg1", "ROmg2", "ROmg3" };
        /// <summary>The lights of the isolated channels' faults (parts 0 ... 4 of the fault word).</summary>
        public static readonly string[] isolatedKeys = { "iso0", "iso1", "iso2", "iso3", "iso4" };
        /// <summary>The lights of the channels' power limits (channels 0 ... 3, then rt0 ... rt3).</summary>
        public static readonly string[] continueKeys = { "P0", "P1", "P2", "P3", "rt0", "rt1", "rt2", "rt3" };
        /// <summary>The protection bits the last limit button click or SetLimit chose.</summary>
        public static ulong BIT_MASK = 0x3FF;

        public static LightView IResolve(StatusLight light)
        {
            return new LightView(light);
        }

        public static SelectableButton IResolve(SelectableButton button)
        {
            return button;
        }
    }

    /// <summary>A protection light: normal (green) or in fault (red), its text as tooltip.</summary>
    public class LightView
    {
        private readonly StatusLight light;

        public LightView(StatusLight light)
        {
            this.light = light;
        }

        public string Tooltip
        {
            set { light.ToolTip = value; }
        }

        public void reSet(string text)
        {
            light.Background = Brushes.LimeGreen;
            light.ToolTip = text;
        }

        public void Error(string text, string code)
        {
            light.Background = Brushes.Red;
            light.ToolTip = text + " (" + code + ")";
        }
    }

    /// <summary>
    /// A limit button's views: each shows its text and leaves the state the next click starts from (ClickStatus):
    /// 1 on, 2 off, 3 on with ±6.6 %; the name tells the step ("Onetwo": 1 to 2).
    /// </summary>
    public class LimitView
    {
        private readonly SelectableButton button;

        public LimitView(SelectableButton button)
        {
            this.button = button;
        }

        public object Content
        {
            get { return button.Content; }
            set { button.Content = value; }
        }

        public object Tag
        {
            get { return button.Tag; }
            set { button.Tag = value; }
        }

        private void View(string text, int status)
        {
            button.Content = text;
            button.ClickStatus = status;
            button.IsChecked = status != 2;
        }

        public void OneyView(string text) { View(text, 1); }
        public void OnetwoView(string text) { View(text, 2); }
        public void twothreeView(string text) { View(text, 3); }
        public void threeoneView(string text) { View(text, 1); }
        public void OnefourView(string text) { View(text, 1); }
        public void OneReView(string text) { View(text, 1); }
        public void OneTwoReView(string text) { View(text, 2); }
        public void twothreeReView(string text) { View(text, 3); }
        public void threeoneReView(string text) { View(text, 1); }
        public void OnefourReView(string text) { View(text, 1); }
        public void OpenView(string text) { View(text, 1); }
        public void CloseView(string text) { View(text, 2); }
    }

    public static class LimitButtons
    {
        public static LimitView Resolve1(this Dictionary<string, SelectableButton> buttons, KeyValuePair<string, SelectableButton> button)
        {
            return new LimitView(button.Value);
        }

        /// <summary>The limit button of channel ch: "0" ... "3" or "G1" ... "G4".</summary>
        public static LimitView Resolve1(this Dictionary<string, SelectableButton> buttons, string ch)
        {
            int n = int.Parse(new string(ch.Where(char.IsDigit).ToArray()));
            return new LimitView(buttons["ROmg" + (ch.StartsWith("G") ? n - 1 : n)]);
        }
    }

    public static class LoadBox
    {
        /// <summary>Keeps the text of the load the device measured (or "-1": none) as the box's tooltip.</summary>
        public static void setBackup(this MyComboBox box, string text)
        {
            box.ToolTip = text;
        }
    }
}
