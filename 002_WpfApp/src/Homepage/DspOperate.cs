using DevOperate;

namespace WpfApp.Homepage
{
    /// <summary>The home page's device operations on the selected device, through the one core (DevCmd).</summary>
    public class DspOperate
    {
        private static readonly DspOperate instance = new DspOperate();

        public static DspOperate GetInstance()
        {
            return instance;
        }

        /// <summary>Sends the channel's auto-mix block as the model holds it.</summary>
        public bool SetAutoMix(string chan)
        {
            DevMess dm = CSysMess.CurDm;
            ProAutoMix pro;
            return dm != null && dm.ProAutoMixMap.TryGetValue(chan, out pro) && DevCmd.SendBlock(dm, pro.MdIndex, pro.Block);
        }

        /// <summary>The bypass flag of the channel's FIR block (false where the device has none).</summary>
        public bool GetBypassNewFIR(string chan)
        {
            ProBypass block = HomeRules.Block<ProBypass>(CSysMess.CurDm, "FIR", chan);
            return block != null && block.Bypass != 0;
        }
    }
}
