using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// Base window of the dialogs (SubForm). DeliverMsgWin is the window that opened the dialog
    /// and gets its answer; frameBackground is a frame over the whole window (template in
    /// Themes/Generic.xaml) that holds a FrmBackground to dim the dialog.
    /// </summary>
    public class FrmWinBase : Window
    {
        static FrmWinBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FrmWinBase), new FrameworkPropertyMetadata(typeof(FrmWinBase)));
        }

        public Window DeliverMsgWin { get; set; }

        public Frame frameBackground
        {
            get { return GetTemplateChild("frameBackground") as Frame; }
        }

        /// <summary>
        /// Shows a list's options (SysLang) by Name, with their Value as SelectedValue; gives the
        /// options for the list's DataContext.
        /// </summary>
        protected object GetBind(System.Windows.Controls.Primitives.Selector com)
        {
            com.DisplayMemberPath = "Name";
            com.SelectedValuePath = "Value";
            return com.Items;
        }
    }
}
