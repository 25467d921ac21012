namespace WpfApp.Control
{
    /// <summary>
    /// The fader of the matrix and channel strips; the same fader as NewSlider.
    /// </summary>
    public class NewStyleSlider : NewSlider
    {
    }
}
