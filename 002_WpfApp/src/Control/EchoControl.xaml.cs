/*
 * An echo block panel: passes "ECHO" and "ECHOBP" to BlockPanel and joins its bypass button and
 * three sliders.
 */
namespace WpfApp.Control
{
    /// <summary>
    /// EchoControl.xaml 的交互逻辑
    /// </summary>
    public partial class EchoControl : BlockPanel
    {
        public EchoControl() : base("ECHO", "ECHOBP")
        {
            InitializeComponent();
            Join(btnBypass, sldDelay, sldFeedback, sldLevel);
        }
    }
}
