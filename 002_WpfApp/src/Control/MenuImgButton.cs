using System.Windows;
using System.Windows.Input;

namespace WpfApp.Control
{
    /// <summary>
    /// A button of the main window's title bar, menus and side bar: a text, the selected state of
    /// SelectableButton (whose public OnClick the window calls to open the button's page).
    /// </summary>
    public class MenuImgButton : SelectableButton
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MenuImgButton), new PropertyMetadata(null, (d, e) => ((MenuImgButton)d).Content = e.NewValue));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public event RoutedEventHandler BtnMouseDown;
        public event RoutedEventHandler BtnMouseUp;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            BtnMouseDown?.Invoke(this, e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            BtnMouseUp?.Invoke(this, e);
        }
    }
}
