using DevOperate;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Homepage
{
    /// <summary>
    /// NPAControl.xaml 的交互逻辑
    /// </summary>
    public partial class NPAControl : UserControl
    {
        public NPAControl()
        {
            InitializeComponent();
            // The input page fills its control maps in SetLanguage, which may run once only.
            frmInputSetting.SetLanguage();
            // The stage shows its mode (mixing until a work mode is set), which opens the pages.
            ResetMode();
        }

        /// <summary>A click on the stage opens the amplifier pages (device info, settings, inputs) while the current device is an amplifier (NPA).</summary>
        private void txtMode_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            popPages.IsOpen = CSysMess.CurMess != null && CSysMess.IsNPA;
        }

        /// <summary>
        /// Set WorkMode before calling ResetMode; the label changes only when ResetMode runs.
        /// </summary>
        public ProWorkMode WorkMode { get; set; }

        public string chan { get; set; }

        /// <summary>
        /// Any mode other than merge, including the default enum value, shows the mixing label.
        /// </summary>
        public void ResetMode()
        {
            switch (WorkMode)
            {
                case ProWorkMode.merge:
                    txtMode.Text = "合并前级";
                    break;
                default:
                    txtMode.Text = "混音前级";
                    break;
            }
        }
    }
}
