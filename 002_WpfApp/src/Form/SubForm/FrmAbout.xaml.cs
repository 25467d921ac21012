/*
 * Shows the program's about box. When the window loads, every label takes its text colour from
 * MainWindow.GetTextBlockForeground, and the logo rectangle is filled with imgLogo. The OK button
 * moves a background's content into this window's frame and then closes the window. The homepage
 * hyperlink passes its address to the operating system to open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;
using WpfApp.Control;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmAbout.xaml 的交互逻辑
    /// </summary>
    public partial class FrmAbout : FrmWinBase
    {
        public FrmAbout()
        { 
            InitializeComponent();
        }

        #region 事件
        // 窗口加载
        private void FrmWinBase_Loaded(object sender, RoutedEventArgs e)
        {
            txtSoftwareStr.Foreground = MainWindow.GetTextBlockForeground(txtSoftwareStr);
            txtSoftware.Foreground = MainWindow.GetTextBlockForeground(txtSoftware);
            txtHardwareStr.Foreground = MainWindow.GetTextBlockForeground(txtHardwareStr);
            txtHardware.Foreground = MainWindow.GetTextBlockForeground(txtHardware);
            txtSoftwareDateStr.Foreground = MainWindow.GetTextBlockForeground(txtSoftwareDateStr);
            txtSoftwareDate.Foreground = MainWindow.GetTextBlockForeground(txtSoftwareDate);
            txtHardwareDateStr.Foreground = MainWindow.GetTextBlockForeground(txtHardwareDateStr);
            txtHardwareDate.Foreground = MainWindow.GetTextBlockForeground(txtHardwareDate);
            txtHardwareVerStr.Foreground = MainWindow.GetTextBlockForeground(txtHardwareVerStr);
            txtHardwareVer.Foreground = MainWindow.GetTextBlockForeground(txtHardwareVer);
            txtHomepageStr.Foreground = MainWindow.GetTextBlockForeground(txtHomepageStr);
            txtHomepage.Foreground = MainWindow.GetTextBlockForeground(txtHomepage);
            // The hyperlink takes the brush computed for txtHomepage, not one of its own, so it
            // always matches the homepage text around it.
            hyperlink.Foreground = MainWindow.GetTextBlockForeground(txtHomepage);
            txtCopyright.Foreground = MainWindow.GetTextBlockForeground(txtCopyright);

            recLogo.Fill = imgLogo;
        }

        // 保存
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The background's content is set as this window's frame content just before the window closes.
            FrmBackground frmBackground = new FrmBackground();
            frmBackground.Owner = this;
            frmBackground.ShowInTaskbar = false;
            object backgroundContent = frmBackground.Content;
            // A WPF element can have only one logical parent, so the content is detached from
            // frmBackground before frameBackground takes it.
            frmBackground.Content = null;
            frameBackground.Content = backgroundContent;

            this.Close();
        }

        // 超链接
        private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Process.Start hands the absolute URI to the system, which opens it in the default
            // handler. Marking the event handled stops the Hyperlink from also trying to navigate
            // inside the window.
            Process.Start(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
        #endregion
    }
}
