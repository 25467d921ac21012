/*
 * A UserControl whose static constructor calls CcHZl53jD before any instance exists, and whose
 * instance constructor only runs InitializeComponent to build the markup-defined content of this
 * partial class.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace WpfApp.Control
{
    public partial class EQButton : System.Windows.Controls.UserControl
    {
        static EQButton()
        {
            btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.CcHZl53jD();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public EQButton()
        {
            InitializeComponent();
        }
    }
}
