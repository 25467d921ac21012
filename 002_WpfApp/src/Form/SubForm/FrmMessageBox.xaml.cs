/*
 * Gives a WPF message box that takes the WinForms MessageBoxButtons and MessageBoxIcon values and
 * returns a WinForms DialogResult. The constructor sets the title and text, picks the icon
 * geometry and colour, shows the chosen buttons and focuses a default one. Show disables the main
 * window. It then shows the box either modelessly or modally over an FrmBackground placed in the
 * main window's frameBackground. Afterwards it re-enables the windows, restores focus and returns
 * DlgResult. The choice depends on state shared with MainWindow (IsSubFormShow and SubFormlist)
 * and on the static IsCaiDanKaiQi and large flags.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using WpfApp.Control;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// FrmMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class FrmMessageBox : FrmWinBase
    {
        /// <summary>
        /// 提示
        /// </summary>
        public static readonly DependencyProperty TipProperty = ControlExtend.RegisterProperty("Tip",
                                                                                                typeof(string),
                                                                                                typeof(FrmMessageBox),
                                                                                                "");
        /// <summary>
        /// 提示
        /// </summary>
        public string Tip
        {
            get
            {
                return (string)GetValue(TipProperty);
            }

            set
            {
                SetValue(TipProperty, value);
            }
        }

        /// <summary>
        /// Focused by frm_Loaded when the DiskData flags cai, ge or second is true. It stays null
        /// unless a caller assigns it.
        /// </summary>
        public SelectableButton focusBtn = null;

        /// <summary>
        /// Set once one of the two asking boxes was shown non-modally: the next box is modal.
        /// </summary>
        public static bool IsCaiDanKaiQi;
        /// <summary>A large box is always shown modally, with the main window dimmed.</summary>
        public static bool large;
        /// <summary>
        /// The last entry is the title of the topmost sub form. Show indexes it as Count - 1
        /// whenever IsSubFormShow is true, so the list must not be empty then.
        /// </summary>
        private static List<string> SubFormlist { get { return MainWindow.SubFormlist; } }

        #region 构造函数

        public FrmMessageBox(string title,
                             string content,
                             MessageBoxButtons buttons = MessageBoxButtons.OK,
                             MessageBoxIcon icons = MessageBoxIcon.None)
        {
            InitializeComponent();

            this.Title = title;
            this.Tip = content;

            // 图标
            switch (icons)
            {
                case MessageBoxIcon.None:
                    break;

                // Information keeps the icon's own fill and geometry and only makes the icon
                // visible. Margin 5,5,5,0 moves the text over to make room for it.
                case MessageBoxIcon.Information:
                    pathIcon.Visibility = Visibility.Visible;
                    txtTip.Margin = new Thickness(5, 5, 5, 0);
                    break;

                case MessageBoxIcon.Error:
                    pathIcon.Visibility = Visibility.Visible;
                    txtTip.Margin = new Thickness(5, 5, 5, 0);

                    pathIcon.Fill = (SolidColorBrush)App.Current.FindResource("themeRedBrush");
                    pathIcon.Data = (Geometry)App.Current.FindResource("fail");

                    break;

                // Question swaps only the geometry and keeps the default fill. Error and Warning
                // swap both the colour and the shape.
                case MessageBoxIcon.Question:
                    pathIcon.Visibility = Visibility.Visible;
                    txtTip.Margin = new Thickness(5, 5, 5, 0);

                    pathIcon.Data = (Geometry)App.Current.FindResource("information");

                    break;

                case MessageBoxIcon.Warning:
                    pathIcon.Visibility = Visibility.Visible;
                    txtTip.Margin = new Thickness(5, 5, 5, 0);

                    pathIcon.Fill = (SolidColorBrush)App.Current.FindResource("themeYellowBrush");
                    pathIcon.Data = (Geometry)App.Current.FindResource("warning");

                    break;
            }

            // 按钮
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    btnAbort.Visibility = Visibility.Visible;
                    btnRetry.Visibility = Visibility.Visible;
                    btnIgnore.Visibility = Visibility.Visible;
                    btnAbort.Focus();
                    break;

                case MessageBoxButtons.OK:
                    btnOK.Visibility = Visibility.Visible;
                    btnOK.Focus();
                    break;

                // With OKCancel the default focus goes to Cancel, so pressing Enter at once does
                // not confirm. Every other layout focuses its first button.
                case MessageBoxButtons.OKCancel:
                    btnOK.Visibility = Visibility.Visible;
                    btnCancel.Visibility = Visibility.Visible;
                    btnCancel.Focus();
                    break;

                case MessageBoxButtons.RetryCancel:
                    btnRetry.Visibility = Visibility.Visible;
                    btnCancel.Visibility = Visibility.Visible;
                    btnRetry.Focus();
                    break;

                case MessageBoxButtons.YesNo:
                    btnYes.Visibility = Visibility.Visible;
                    btnNo.Visibility = Visibility.Visible;
                    btnYes.Focus();
                    break;

                case MessageBoxButtons.YesNoCancel:
                    btnYes.Visibility = Visibility.Visible;
                    btnNo.Visibility = Visibility.Visible;
                    btnCancel.Visibility = Visibility.Visible;
                    btnYes.Focus();
                    break;
            }
        }
        #endregion

        #region 对话框返回结果
        /// <summary>
        /// Starts as None and changes only when a button handler runs, so a box closed any other
        /// way reports None.
        /// </summary>
        private DialogResult dlgResult = System.Windows.Forms.DialogResult.None;
        public DialogResult DlgResult
        {
            get
            {
                return dlgResult;
            }

            set
            {
                dlgResult = value;
            }
        }
        #endregion

        /// <summary>
        /// 系统对话框
        /// </summary>
        /// <param name="content">显示内容</param>
        /// <param name="title">标题</param>
        /// <param name="buttons">按钮个数和类型</param>
        /// <param name="icons">图标</param>
        /// <returns></returns>
        public static DialogResult Show(string content,
                                        string title = "",
                                        MessageBoxButtons buttons = MessageBoxButtons.OK,
                                        MessageBoxIcon icons = MessageBoxIcon.None)
        {
            // The box is built before the Invoke. Invoke is synchronous, so the return statement
            // below reads DlgResult only after the delegate has finished.
            FrmMessageBox frmDlg = new FrmMessageBox(title, content, buttons, icons);
            MainWindow win = System.Windows.Application.Current.MainWindow as MainWindow;
            win.Dispatcher.Invoke(new Action(() =>
            {
                frmDlg.Owner = win;
                frmDlg.ShowInTaskbar = false;
                // Records the focused element only when none is stored yet. A box opened from
                // another box therefore keeps the first focus target, and focus goes back there
                // afterwards.
                if (null == win.CurrentlyFocusObj)
                {
                    win.CurrentlyFocusObj = MainWindow.GetFocousWindow();
                }

                win.IsEnabled = false;

                // 非阻塞
                if (true == MainWindow.IsSubFormShow && FrmMessageBox.IsCaiDanKaiQi == false)
                {
                    // WPF does not allow AllowsTransparency to change once a window has been
                    // shown, so it is set before Show.
                    frmDlg.AllowsTransparency = false;
                    frmDlg.Show();
                    frmDlg.Activate();
                    MainWindow.NotifyMsg(frmDlg);

                    // The text is compared with the localized strings, so the flag is set only for
                    // these two messages. After that, the next box takes the modal path.
                    if (content == MultiLanguage.Find("MsgBox", "UsbAndNetConfilctASK")
                        || content == MultiLanguage.Find("MsgBox", "SecondOperateYES"))
                    {
                        IsCaiDanKaiQi = true;
                    }
                }
                else
                {
                    FrmBackground frmBackground = new FrmBackground();
                    frmBackground.Owner = win;
                    frmBackground.ShowInTaskbar = false;
                    win.frameBackground.Content = frmBackground;

                    // Disables the topmost sub form while the box is up and records it as
                    // DeliverMsgWin. The tail of the delegate re-enables it.
                    if (MainWindow.IsSubFormShow)
                    {
                        MainWindow.GetWindowByTitle(SubFormlist[SubFormlist.Count - 1]).IsEnabled = false;
                        frmDlg.DeliverMsgWin = MainWindow.GetWindowByTitle(SubFormlist[SubFormlist.Count - 1]);
                    }
                    else
                    {
                        frmDlg.DeliverMsgWin = null;
                    }

                    // Trace: large with a sub form hides frameBackground, and large without one
                    // leaves it visible. Not large without a sub form hides it, and not large with
                    // a sub form leaves it. Every modal case closes frmBackground after ShowDialog
                    // returns.
                    if (large)
                    {
                        if (true == MainWindow.IsSubFormShow)
                        {
                            win.frameBackground.Visibility = Visibility.Hidden;
                            frmDlg.ShowDialog();
                            frmBackground.Close();
                            win.frameBackground.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            frmDlg.ShowDialog();
                            frmBackground.Close();
                        }
                    }
                    // 阻塞
                    else if (false == MainWindow.IsSubFormShow)
                    {
                        win.frameBackground.Visibility = Visibility.Hidden;
                        frmDlg.ShowDialog();
                        frmBackground.Close();
                        win.frameBackground.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        frmDlg.ShowDialog();
                        frmBackground.Close();
                    }
                }

                // Runs after ShowDialog returns in the modal cases. In the modeless case it runs
                // at once, while the box is still open.
                win.IsEnabled = true;
                if (null != win.CurrentlyFocusObj)
                {
                    win.CurrentlyFocusObj.Focus();
                }
                else
                {
                    // If no focused element was recorded, focus falls back to the main window
                    // element named btnFunHex, when one exists.
                    UIElement btnFunHex = win.FindName("btnFunHex") as UIElement;
                    if (null != btnFunHex)
                    {
                        btnFunHex.Focus();
                    }
                }

                if (MainWindow.IsSubFormShow)
                {
                    MainWindow.GetWindowByTitle(SubFormlist[SubFormlist.Count - 1]).IsEnabled = true;
                }
            }));

            return frmDlg.DlgResult;
        }

        #region 按钮事件

        // 按钮事件
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.OK;
        }

        // 按钮事件
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Yes;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.No;
        }

        private void btnRetry_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Retry;
        }

        private void btnIgnore_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Ignore;
        }

        private void btnAbort_Click(object sender, RoutedEventArgs e)
        {
            DlgResult = System.Windows.Forms.DialogResult.Abort;
        }
        #endregion

        private void frm_Loaded(object sender, RoutedEventArgs e)
        {
            // Each of the three DiskData entries must parse as a bool, or bool.Parse throws
            // FormatException. The checks short-circuit, so later entries are parsed only while
            // the earlier ones are false.
            if (bool.Parse(MainWindow.DiskData["cai"])
                || bool.Parse(MainWindow.DiskData["ge"])
                || bool.Parse(MainWindow.DiskData["second"]))
            {
                this.Activate();
                if (null != focusBtn)
                {
                    focusBtn.Focus();
                }
            }
        }
    }
}
