using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevOperate;

namespace WpfApp.Operation
{
    /// <summary>Puts a preset row of parameters into the model the pages show (DevDataOpr's factory load / save).</summary>
    public static class OperationUi
    {
        /// <summary>The detail panel's keys by name ("Curve": the key of the curve parameters in DevDetails._devKeys).</summary>
        public static Dictionary<string, string> Map = new Dictionary<string, string> { { "Curve", "Curve" } };

        /// <summary>Sets each parameter's value (module, field) into the current device's block of the row's channel.</summary>
        public static void FromParam(Param[] pa)
        {
            string chn = (pa[0] as StringParam)?.ChnName;
            DevMess dm = CSysMess.CurDm;
            if (dm == null || chn == null) return;
            foreach (Param pp in pa.Skip(1))
            {
                object block = WpfApp.Homepage.HomeRules.Block<object>(dm, pp.module, chn);
                if (block != null && pp.FromProperty.Value != null)
                    DevCmd.SetField(block, pp.parmname, pp.FromProperty.Value);
            }
        }
    }

    /// <summary>The device detail panel DevDataOpr resets after a FIR read (channel, curve and the tabs it shows).</summary>
    public class DevDetails
    {
        public bool IsInit;
        public ComboBox CbChannel = new ComboBox(), CbCulture = new ComboBox();
        public List<string> _devKeys = new List<string>();
        public ToggleButton tabFrequency = new ToggleButton();
        public UIElement BorderVideo = new Border(), TabChannelFIR = new Border(), TabChannelCulture = new Border();
    }
}
