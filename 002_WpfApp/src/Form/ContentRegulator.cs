using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WpfApp.Form
{
    /// <summary>
    /// The tabs of the input page's content that the main window switches between: gain, delay and the three FIR
    /// pages (input, GPA, output). The page hosts Tabs; MainWindow selects, enables, empties and hides its items.
    /// </summary>
    public class ContentRegulator
    {
        public readonly TabControl Tabs = new TabControl();
        private readonly TabItem gainTab = new TabItem { Header = "Gain" };
        private readonly TabItem delayTab = new TabItem { Header = "Delay" };
        /// <summary>Left edges of the main window's function tabs the gain and delay tabs line up with.</summary>
        public double externalRegGainWidth;
        public double externalRegDelayWidth;
        public readonly FirTabs FIR = new FirTabs();

        public ContentRegulator()
        {
            foreach (TabItem tab in new[] { gainTab, delayTab, FIR.tabItem_FirIn, FIR.tabItem_FirGPA, FIR.tabItem_FirOut })
                Tabs.Items.Add(tab);
        }

        public TabItem GetGainTabItem()
        {
            return gainTab;
        }

        public TabItem GetDelayTabItem()
        {
            return delayTab;
        }

        /// <summary>Selects the tab of a page: "Gain", "Delay", or "FIR" (the first FIR tab still shown).</summary>
        public void Select(string frm)
        {
            TabItem tab = frm == "Gain" ? gainTab : frm == "Delay" ? delayTab
                : frm == "FIR" ? new[] { FIR.tabItem_FirIn, FIR.tabItem_FirGPA, FIR.tabItem_FirOut }.FirstOrDefault(t => t.Visibility == Visibility.Visible) : null;
            if (tab != null)
                tab.IsSelected = true;
        }

        /// <summary>The FIR pages and their tabs.</summary>
        public class FirTabs
        {
            public readonly TabItem tabItem_FirIn = new TabItem();
            public readonly TabItem tabItem_FirGPA = new TabItem();
            public readonly TabItem tabItem_FirOut = new TabItem();
            public object Header_FrmInFIR;
            public object Header_FrmGPAFIR;
            public object Header_FrmOutFIR;
            public FrmBase FrmInFIR;
            public FrmBase FrmGPAFIR;
            public FrmBase FrmOutFIR;
        }
    }
}
