/*
 * Reverb panel: hands its bypass button and its time, pre-delay and level sliders to Join.
 */
namespace WpfApp.Control
{
    /// <summary>
    /// ReverbControl.xaml 的交互逻辑
    /// </summary>
    public partial class ReverbControl : BlockPanel
    {
        public ReverbControl() : base("REVERB", "REVERBBP")
        {
            InitializeComponent();
            Join(btnBypass, sldTime, sldPreDelay, sldLevel);
        }
    }
}
