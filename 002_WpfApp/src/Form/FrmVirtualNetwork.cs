namespace WpfApp.Form
{
    /// <summary>The virtual network page: while it is the current page the main window keeps the online
    /// test's strategies (StrategyTools). It has no view of its own in the first commit.</summary>
    public class FrmVirtualNetwork : FrmBase
    {
    }
}
