using System.Windows;
using System.Windows.Controls;
using DevOperate;

namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// Asks for the administrator's password before FrmDeviceLockUnLock shows a stored one. It answers true only for
    /// the administrator password the current device's factory file holds; with no factory file it always refuses.
    /// </summary>
    public class frmAdminPassword : Window
    {
        private readonly PasswordBox tbxPwd = new PasswordBox { Margin = new Thickness(10) };

        public frmAdminPassword()
        {
            Title = "Administrator";
            Width = 260;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var ok = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(10), Width = 80 };
            ok.Click += (s, e) => DialogResult = IsAdmin(tbxPwd.Password);
            var panel = new StackPanel();
            panel.Children.Add(tbxPwd);
            panel.Children.Add(ok);
            Content = panel;
        }

        private static bool IsAdmin(string typed)
        {
            DevFactory fac = Para.GetCurDevFac();
            string stored = fac?.playD5001.Count > 0 && fac.playD5001[0].parameters.Count > 0 ? fac.playD5001[0].parameters[0].password : null;
            return !string.IsNullOrEmpty(stored) && typed == stored;
        }
    }
}
