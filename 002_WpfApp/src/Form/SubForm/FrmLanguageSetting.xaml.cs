/*
 * Lets the user pick the front-end language from a combo box. The combo box index is cast straight
 * to MultiLanguage.FrontLanguageType, so the order of its items must match the order of the enum.
 * On load, the box shows the current language. OK saves the selection only if it changed. OK and
 * Cancel both close this window, and first close the message box named by DeliverMsgWin if that
 * box is still open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using DevOperate;
using Newtonsoft.Json;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmLanguageSetting.xaml 的交互逻辑
    /// </summary>
    public partial class FrmLanguageSetting : FrmWinBase
    {
        public FrmLanguageSetting()
        {
            InitializeComponent();
        }

        // 保存
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // 保存语言文件
            if (MultiLanguage.GetFrontLanguageType() != (MultiLanguage.FrontLanguageType)comLanguage.SelectedIndex)
            {
                // Runs only when the selection differs, so pressing OK without a change does not
                // rewrite the language setting.
                MultiLanguage.SetFrontLanguage((MultiLanguage.FrontLanguageType)comLanguage.SelectedIndex);
            }

            // Invoke on this window's own dispatcher runs the delegate synchronously, so the
            // windows are closed before the click handler returns.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (base.DeliverMsgWin is FrmMessageBox)
                {
                    // The open message box is looked up by title, because DeliverMsgWin may refer
                    // to a box that is already closed. When no window has that title, only this
                    // window closes.
                    FrmMessageBox frm = MainWindow.GetWindowByTitle(base.DeliverMsgWin.Title) as FrmMessageBox;
                    if (null != frm)
                    {
                        frm.Close();
                    }
                    this.Close();
                }
                else
                {
                    this.Close();
                }
            }));
        }

        // 取消
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (base.DeliverMsgWin is FrmMessageBox)
            {
                FrmMessageBox frm = MainWindow.GetWindowByTitle(base.DeliverMsgWin.Title) as FrmMessageBox;
                if (null != frm)
                {
                    frm.Close();
                }
                this.Close();
            }
            else
            {
                this.Close();
            }
        }

        #region 窗口加载
        // 窗口加载
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Index 0 is the enum's first value, so the combo box items and the enum must stay in
            // the same order.
            comLanguage.SelectedIndex = (int)MultiLanguage.GetFrontLanguageType();
        }
        #endregion
    }
}
