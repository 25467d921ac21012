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

        /// <summary>The captions of the button's on/off switch (the remote control button); the tooltip shows them.</summary>
        public SwitchCaptions switchBtn { get; }

        public MenuImgButton()
        {
            switchBtn = new SwitchCaptions(this);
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

    /// <summary>The on and off captions of a menu button's switch.</summary>
    public class SwitchCaptions
    {
        private readonly MenuImgButton owner;
        private string on;
        private string off;

        public SwitchCaptions(MenuImgButton owner)
        {
            this.owner = owner;
        }

        public string OnSwitcBtnToScri
        {
            get { return on; }
            set { on = value; Show(); }
        }

        public string OffSwitcBtnToScri
        {
            get { return off; }
            set { off = value; Show(); }
        }

        private void Show()
        {
            owner.ToolTip = off + " / " + on;
        }
    }
}
