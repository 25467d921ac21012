using DevOperate;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WpfApp.Control;

namespace WpfApp.Form
{
    /// <summary>
    /// Interaction logic for FrmGPAMatrixMix.xaml
    /// </summary>
    public partial class FrmGPAMatrixMix : FrmBase
    {
        private Grid grd
        {
            get
            {
                return null;
            }
        }
        private MatrixMixControl ctrlMatrix1
        {
            get
            {
                return null;
            }
        }
        private MatrixMixControl ctrlMatrix2
        {
            get
            {
                return null;
            }
        }
        private MatrixMixControl ctrlMatrix3
        {
            get
            {
                return null;
            }
        }
        public FrmGPAMatrixMix()
        {
            // Builds the three matrix panels declared in the XAML.
            InitializeComponent();
        }

        //2017 07 25 获取矩阵输入锁定状态
        private static bool GetIsInLock()
        {
            // Always reports the matrix input as locked, whatever the device state.
            return true;
        }

        /// <summary>
        /// Always reports the matrix output as locked, whatever the device state.
        /// </summary>
        private static bool GetIsOutLock()
        {
            return true;
        }

        //*--------------继承自FrmBase(2),切换设备响应-------------*//
        protected override void OnDeviceChanged(String guid, DevRelatedInfo rel, DevMess mess)
        {
            // Keep the base call so FrmBase still handles the device switch.
            base.OnDeviceChanged(guid, rel, mess);
        }

        //*--------------继承自FrmBase(3),切换调配方案响应-------------*//
        protected override void OnDMChanged(String guid, DevRelatedInfo rel, DevMess mess)
        {
            // Keep the base call so FrmBase still handles the preset switch.
            base.OnDMChanged(guid, rel, mess);
        }

        /// <summary>
        /// Wired from the XAML Loaded attribute, so renaming or removing it breaks the build.
        /// </summary>
        private void FrmGPAMatrixMix_Loaded(object sender, RoutedEventArgs e)
        {
        }

        //语言设置
        public override void SetLanguage()
        {
        }
        //恢复默认设置,点击"清除方案按钮"执行
        internal void ResetButton()
        {

        }

        internal void ResetWorkMode(string workModeKey, uint oldmode)
        {

        }

        internal void ResetMixer(DevMess mess)
        {
        }
    }
}
