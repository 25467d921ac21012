/*
 * Modal text prompt: callers set Tip, MaxLength and Text, show the window, and read Text back when
 * ShowDialog returns true. All three are dependency properties, so the XAML can bind to them.
 * While the user types, the window switches between two font resources depending on whether the
 * text consists entirely of CJK ideographs.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form.SubForm {
    /// <summary>
    /// FrmInputText.xaml 的交互逻辑
    /// </summary>
    public partial class FrmInputText : FrmWinBase {
        /// <summary>
        /// 提示文本的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TipProperty = ControlExtend.RegisterProperty("Tip", typeof(string), typeof(FrmInputText), AppCommon.GetText("InputText"));
        /// <summary>
        /// 输入文本的依赖属性。
        /// </summary>
        public static readonly DependencyProperty TextProperty = ControlExtend.RegisterProperty("Text", typeof(string), typeof(FrmInputText), null);
        /// <summary>
        /// 输入文本的最大长度
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = ControlExtend.RegisterProperty("MaxLength", typeof(int), typeof(FrmInputText), 0);

        /// <summary>
        /// 提示文本。
        /// </summary>
        public string Tip
        {
            get { return (string)GetValue(TipProperty); }
            set { SetValue(TipProperty, value); }
        }
        /// <summary>
        /// 输入文本。
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// 输入文本的最大长度。
        /// </summary>
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }


        /// <summary>
        /// 创建输入框。
        /// </summary>
        public FrmInputText() {
            InitializeComponent();
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
        /// <summary>
        /// OK sets DialogResult, so ShowDialog returns true; Cancel only closes, so ShowDialog
        /// returns false and callers should ignore Text.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
            this.Close();
        }

        private void txtInput_TextChanged(object sender, TextChangedEventArgs e) {
            var textBox = (TextBox)sender;
            // The pattern needs at least one character, and every character must lie in the U+4E00
            // to U+9FA5 ideograph range. Mixed text such as "EQ预设", or an empty box, takes the
            // else branch.
            if (Regex.IsMatch(textBox.Text, "^[\u4e00-\u9fa5]+$")) {
                // Comparing first means FontFamily is reassigned only when the resource would
                // actually change it.
                if (this.FontFamily != FindResource("HelveticaNeue-LightA") as FontFamily)
                    this.FontFamily = FindResource("HelveticaNeue-LightA") as FontFamily;
            }
            else {
                if (this.FontFamily != FindResource("HelveticaNeue-LightC") as FontFamily)
                    this.FontFamily = FindResource("HelveticaNeue-LightC") as FontFamily;
            }

        }
    }
}
