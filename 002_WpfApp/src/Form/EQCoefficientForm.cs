/*
 * Declares two option sets: an EQ change alters either Magnitude or Phase, and an EQ type is EQ,
 * Hpf or Lpf.
 */
using System.Windows;
using System.Windows.Controls;
using AppHelper;
using WpfApp.Control;
using WpfApp.Operation;

namespace WpfApp.Form
{
    public enum EQChangeType
    {
        Magnitude,
        Phase
    }
    public enum EQType
    {
        EQ,
        Hpf,
        Lpf
    }
}
