/*
 * Edits the name, group and factory name of one device. The constructor only localises the window
 * and hooks the shortcut. Loaded copies the three values into text boxes, and the update button
 * writes them back into the same object and saves through Para.SaveDeviceName. Close leaves the
 * object untouched. Ctrl plus a configurable key fills the boxes with presets or clears them.
 */
using AppHelper;
using DevOperate;
using System.Configuration;
using System.Linq;
using System.Windows.Input;
using AppControl;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmDeviceName.xaml 的交互逻辑
    /// </summary>
    public partial class FrmDeviceName : FrmWinBase
    {
        /// <summary>
        /// Read once per process from the ShowPassword setting, defaulting to F3; this dialog keeps
        /// its own copy rather than FrmDeviceLockUnLock.ShortKey.
        /// </summary>
        public static string ShortKey = ConfigurationManager.AppSettings["ShowPassword"] == null ? "F3" : ConfigurationManager.AppSettings["ShowPassword"].ToString();
        /// <summary>
        /// frm_PreviewKeyDown reacts to the shortcut only while this is false.
        /// </summary>
        private bool isCtrl = false;
        private bool isAlt = false;
        private bool isShift = false;
        /// <summary>The device whose name the dialog edits.</summary>
        private readonly DevRelatedInfo rel;
        public FrmDeviceName(DevRelatedInfo rel)
        {
            InitializeComponent();
            this.rel = rel;
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(frm_PreviewKeyDown);

            this.Title = App.CommonLanguage.GetMessage("FrmDeviceName_Title");
            lblDeviceName.Text = App.CommonLanguage.GetMessage("FrmDeviceName_DeviceName");
            lblDeviceGroup.Text = App.CommonLanguage.GetMessage("FrmDeviceName_DeviceGroup");
            lblFactoryName.Text = App.CommonLanguage.GetMessage("FrmDeviceName_FactoryName");
            btnClose.Content = App.CommonLanguage.GetMessage("MessageBox_Button_Close");

            btnUpdateName.Content = App.CommonLanguage.GetMessage("FrmDeviceName_btnUpdateName");

            btnUpdateName.ImageSource = "yes";
        }

        private void FrmWinBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The fields are filled on Loaded rather than in the constructor, from the device the
            // dialog was given.
            txtDeviceName.Text = rel.name;
            txtDeviceGroup.Text = rel.DeviceGroup;
            txtFactoryName.Text = rel.FactoryName;
        }

        private void btnUpdateName_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Writes straight into the device's rel, so the new values apply without any
            // further confirmation; the name goes to the device.
            rel.name = txtDeviceName.Text;
            rel.DeviceGroup = txtDeviceGroup.Text;
            rel.FactoryName = txtFactoryName.Text;
            Para.SaveDeviceName(rel);

            // Neither button sets DialogResult, so a save shows up to callers only as the changed
            // rel.
            this.Close();
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
        private void frm_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Ctrl plus ShortKey triggers. The test looks at the name box alone: if it is
            // empty all three boxes get presets, otherwise all three are cleared, even when only
            // the group or factory box had text.
            if ((!isCtrl) && (string.Compare(e.Key.ToString(), ShortKey, true) == 0 && Keyboard.Modifiers == ModifierKeys.Control))
            {
                if (this.txtDeviceName.Text == "")
                {
                    this.txtDeviceName.Text = "DAP-888";
                    this.txtDeviceGroup.Text = "示例500";
                    this.txtFactoryName.Text = "示例电子有限公司";
                }
                else
                {
                    this.txtDeviceName.Text = "";
                    this.txtDeviceGroup.Text = "";
                    this.txtFactoryName.Text = "";
                }
            }
        }
    }
}
