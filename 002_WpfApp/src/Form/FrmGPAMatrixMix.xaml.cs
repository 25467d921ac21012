/*
 * Fans window-level events out to three matrix mix panels so they stay in step with device,
 * scheme, language and reset actions. Each handler or internal method loops over Panels and calls
 * the matching method on every panel in order. Device and scheme change handlers call the FrmBase
 * version first, then notify the panels. When the window loads, the mixers are reset from CurMess.
 */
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
                return _grd;
            }
        }
        private MatrixMixControl ctrlMatrix1
        {
            get
            {
                return _ctrlMatrix1;
            }
        }
        private MatrixMixControl ctrlMatrix2
        {
            get
            {
                return _ctrlMatrix2;
            }
        }
        private MatrixMixControl ctrlMatrix3
        {
            get
            {
                return _ctrlMatrix3;
            }
        }
        public FrmGPAMatrixMix()
        {
            InitializeComponent();
        }

        //2017 07 25 获取矩阵输入锁定状态
        private static bool GetIsInLock()
        {
            return true;
        }

        private static bool GetIsOutLock()
        {
            return true;
        }

        //*--------------继承自FrmBase(2),切换设备响应-------------*//
        protected override void OnDeviceChanged(String guid, DevRelatedInfo rel, DevMess mess)
        {
            base.OnDeviceChanged(guid, rel, mess);
            // Panels are notified only after the base handler returns, in order ctrlMatrix1 to
            // ctrlMatrix3.
            foreach (MatrixMixControl ctrl in Panels) ctrl.CurDeviceChanged(guid, rel, mess);
        }

        //*--------------继承自FrmBase(3),切换调配方案响应-------------*//
        protected override void OnDMChanged(String guid, DevRelatedInfo rel, DevMess mess)
        {
            base.OnDMChanged(guid, rel, mess);
            foreach (MatrixMixControl ctrl in Panels) ctrl.CurDMChanged(guid, rel, mess);
        }

        private void FrmGPAMatrixMix_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses the inherited CurMess as the current device message for every panel.
            ResetMixer(CurMess);
        }

        /// <summary>
        /// Built anew on each access from the three private properties, so every loop sees the
        /// current controls in a fixed order.
        /// </summary>
        private MatrixMixControl[] Panels { get { return new[] { ctrlMatrix1, ctrlMatrix2, ctrlMatrix3 }; } }

        //语言设置
        public override void SetLanguage()
        {
            base.SetLanguage();
            foreach (MatrixMixControl ctrl in Panels) ctrl.SetLanguage();
        }
        //恢复默认设置,点击"清除方案按钮"执行
        internal void ResetButton()
        {
            foreach (MatrixMixControl ctrl in Panels) ctrl.ResetButton();
        }

        internal void ResetWorkMode(string workModeKey, uint oldmode)
        {
            // The work-mode key and previous mode are passed through unchanged to each panel.
            foreach (MatrixMixControl ctrl in Panels) ctrl.ResetWorkMode(workModeKey, oldmode);
        }

        internal void ResetMixer(DevMess mess)
        {
            foreach (MatrixMixControl ctrl in Panels) ctrl.ResetMixer(mess);
        }
    }
}
