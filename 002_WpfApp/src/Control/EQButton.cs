namespace WpfApp.Control
{
    public partial class EQButton : System.Windows.Controls.UserControl
    {
        static EQButton()
        {
            btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.CcHZl53jD();
        }

        public EQButton()
        {
            InitializeComponent();
        }
    }
}
