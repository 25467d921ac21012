using System.Windows.Controls;

namespace WpfApp.Control
{
    /// <summary>
    /// The main window's choice of home layout: btnInst0 the standard one (menu texts follow the
    /// language), btnInst3 the DIF440 layout. The window reads their IsSelected.
    /// </summary>
    public class FrmMore : StackPanel
    {
        public readonly SelectableButton btnInst0 = new SelectableButton { Content = "DSP", IsSelected = true };
        public readonly SelectableButton btnInst3 = new SelectableButton { Content = "DIF440" };

        public FrmMore()
        {
            Orientation = Orientation.Horizontal;
            btnInst0.Click += (s, e) => Select(btnInst0);
            btnInst3.Click += (s, e) => Select(btnInst3);
            Children.Add(btnInst0);
            Children.Add(btnInst3);
        }

        private void Select(SelectableButton btn)
        {
            btnInst0.IsSelected = btn == btnInst0;
            btnInst3.IsSelected = btn == btnInst3;
        }
    }
}
