/*
 * Groups custom equalizer cache data as arrays of Hlp and Peq entries.
 */
using AppControl;
using DevOperate;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form
{
    public class Equalizers
    {
        public MyBigEqualizer.Hlp[] Hlps { get; set; }  //自定义均衡缓存
        public MyBigEqualizer.Peq[] Peqlist { get; set; }
    }
}
