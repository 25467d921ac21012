using DevOperate;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// ANCControl.xaml 的交互逻辑
    /// </summary>
    public partial class ANCControl : UserControl
    {
        public ANCControl()
        {
            InitializeComponent();
            SetLanguage();
        }
        #region 原始数据
        Dictionary<string, SelectableButton> inputBtnList = null;
        Dictionary<string, SelectableButton> outputBtnList = null;
        /// <summary>
        /// Ignores notifications for any device other than the one held in Tag, so several controls
        /// can share the same event.
        /// </summary>
        private void CSysMess_CurDeviceChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (this.DevRel.GUID == guid)
            {
                var ld = rel.LDevice;
                if (ld != null)
                {
                    // Only the parameter with type "4220" at address "1012" drives the noise level
                    // box; if none is found the box keeps its current selection.
                    var txbD = ld.Param.Find(p => p.Type == "4220" && p.Addr == "1012");
                    if (txbD != null)
                    {
                        NoiseLevel = txbD.Value;
                    }
                }
            }

        }
        private void CSysMess_CurDMChanged(string guid, DevRelatedInfo rel, DevMess dm)
        {
            if (this.DevRel.GUID == guid)
            {
                var ld = rel.LDevice;
                if (ld != null)
                {
                    var txbD = ld.Param.Find(p => p.Type == "4220" && p.Addr == "1012");
                    if (txbD != null)
                    {
                        NoiseLevel = txbD.Value;
                    }
                }
            }

        }
        #endregion

        public virtual void SetLanguage()
        {
        }

        /// <summary>
        /// 设备信息
        /// </summary>
        public DevMess CurMess { get { return this.DevRel as DevMess; } }
        public DevRelatedInfo DevRel { get { return this.Tag as DevRelatedInfo; } }
        public string InChannel
        {
            get;
            set;
        }
        public string OutChannel
        {
            get;
            set;
        }

        /// <summary>
        /// 噪声等级
        /// </summary>
        string NoiseLevel
        {
            // Combo index 2 stands for the value "5", so indexes 0 and 1 map to "0" and "1"
            // directly; a new item must be mapped here and in the setter.
            get
            {
                if (comNoiseLevel.SelectedIndex == 2)
                    return "5";
                else
                    return comNoiseLevel.SelectedIndex.ToString();
            }
            set
            {
                // A null or "undefined" value leaves the selection unchanged; any text other than
                // "5" must parse as an integer or int.Parse throws.
                if (value == null || value.Equals("undefined"))
                    return;
                if (value == "5")
                    comNoiseLevel.SelectedIndex = 2;
                else
                    comNoiseLevel.SelectedIndex = int.Parse(value);
            }
        }
        /// <summary>
        /// Defaults are input 1, output 1, AutoMix and both AI switches off, and both AI levels at
        /// index 1, the item "2".
        /// </summary>
        internal void ResetButton()
        {
            btnIn0.IsSelected = true;
            btnOut0.IsSelected = true;
            btnAutoMix.IsSelected = false;
            btnAIAFC.IsSelected = false;
            btnAIANS.IsSelected = false;
            comAIAFCLevel.SelectedIndex = 1;
            comAIANSLevel.SelectedIndex = 1;
        }

        private void OutputBtn_Click(object sender, RoutedEventArgs e)
        {
            // The permission check runs before any selection change, so a denied user leaves
            // outputs untouched.
            if (!XmlHelper.PermiCheck("OutputBtn_Click"))
            {
                return;
            }
        }

        private void InputBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnAutoMix_Click(object sender, RoutedEventArgs e)
        {
        }

        private void comNoiseLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnAIAFC_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnAIANS_Click(object sender, RoutedEventArgs e)
        {
        }

        private void comAIAFCLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void comAIANSLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
