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
    public class EQButton : UserControl, IComponentConnector
    {
        private SelectableButton _Btn;

        private TextBlock _Txt;

        private bool _contentLoaded;

        static EQButton()
        {
            btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.CcHZl53jD();
        }

        public SelectableButton Btn
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        public TextBlock Txt
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public EQButton()
        {
        }

        [DebuggerNonUserCode]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
        }
    }
}
