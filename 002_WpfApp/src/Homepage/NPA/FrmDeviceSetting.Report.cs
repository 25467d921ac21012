using DevOperate;

namespace WpfApp.Homepage.NPA
{
    /// <summary>The device settings page as the amplifier status page asks it for the report mode.</summary>
    public partial class FrmDeviceSetting
    {
        /// <summary>The settings page shown (set by its constructor).</summary>
        public static FrmDeviceSetting Instance { get; internal set; }

        /// <summary>All devices report readings in thousandths (mW, mA).</summary>
        public bool IsGlobalReportA()
        {
            return CSysMess.IsReportA;
        }
    }
}
