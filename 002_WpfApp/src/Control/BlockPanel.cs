using System;
using System.Windows.Controls;
using APDefine.NP;
using DevOperate;
using WpfApp.Homepage;

namespace WpfApp.Control
{
    /// <summary>
    /// A panel of one device-wide block (channel "ALL") and its bypass block (EchoControl, ReverbControl): each slider
    /// joined sets the field its Tag names, the bypass button the bypass block's Bypass. ResetUIState shows the blocks of
    /// the group's device; a device whose product has no such module (none here has ECHO or REVERB rows) leaves it disabled.
    /// </summary>
    public class BlockPanel : UserControl
    {
        private readonly string module, bypassModule;
        private SelectableButton bypass;
        private Slider[] fields;
        private DevMess dm;
        private bool reseting;

        protected BlockPanel(string module, string bypassModule)
        {
            this.module = module;
            this.bypassModule = bypassModule;
        }

        protected void Join(SelectableButton bypass, params Slider[] fields)
        {
            this.bypass = bypass;
            this.fields = fields;
            bypass.Click += (s, e) => { if (Set(bypassModule, "Bypass", !bypass.IsSelected)) bypass.IsSelected = !bypass.IsSelected; };
            foreach (Slider sld in fields)
                sld.ValueChanged += (s, e) => Set(module, (string)sld.Tag, (float)sld.Value);
        }

        private bool Set(string mod, string field, object value)
        {
            return !reseting && DevCmd.SetValue(dm, mod, "ALL", field, value);
        }

        /// <summary>Shows the blocks of the group's first device, the one the panel then sends to.</summary>
        public void ResetUIState(DevGroupInfo dgInfo)
        {
            DevByChannel dbc = dgInfo.GetDevByChannel(0);
            dm = dbc == null ? null : CSysMess.GetMessForGUID(dbc.FullName);
            object block = HomeRules.Block<object>(dm, module, "ALL");
            IsEnabled = block != null;
            reseting = true;
            foreach (Slider sld in fields)
                if (block != null)
                    sld.Value = Convert.ToDouble(block.GetType().GetField((string)sld.Tag).GetValue(block));
            bypass.IsSelected = HomeRules.Block<ProBypass>(dm, bypassModule, "ALL")?.Bypass == 1;
            reseting = false;
        }
    }
}
