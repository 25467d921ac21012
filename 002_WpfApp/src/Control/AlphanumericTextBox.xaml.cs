/*
 * Disables the box when its Text is bound to a property that is not a string or cannot be
 * resolved; otherwise, once initialised, it takes the current culture as its language.
 */
using System.Windows.Controls;
using System.Windows;
using System.Globalization;
using System.Windows.Markup;

namespace WpfApp.Control
{
    /// <summary>
    /// AlphanumericTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class AlphanumericTextBox : TextBox
    {
        // 构造函数
        public AlphanumericTextBox()
        {
            InitializeComponent();
        }
        // 输入法初始化
        private void TextBoxMenu_Initialized(object sender, System.EventArgs e)
        {
            try
            {
                var bindingExpression = GetBindingExpression(TextProperty);
                if (bindingExpression != null)
                {
                    // A null data item, a nested path or an unknown property throws here and lands
                    // in the catch.
                    var sourcePropertyType =
                        bindingExpression.DataItem.GetType().GetProperty(bindingExpression.ParentBinding.Path.Path).PropertyType;
                    if (sourcePropertyType != typeof(string))
                    {
                        IsEnabled = false;
                        return;
                    }
                }
            }
            catch
            {
                IsEnabled = false;
                return;
            }
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name);
        }
    }
}
