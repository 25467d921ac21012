namespace WpfApp.Control
{
    /// <summary>The delay dialog of a virtual channel: the same dialog, kept as a second window by the main window.</summary>
    public class DelayDialog_Virtual : DelayDialog
    {
    }
}
