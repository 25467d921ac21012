namespace WpfApp.Control
{
    /// <summary>
    /// The fader of the matrix and channel strips; the same fader as NewSlider.
    /// </summary>
    public class NewStyleSlider : NewSlider
    {
        /// <summary>The fader's look (the amplifier input page's master gain).</summary>
        public NewStyleSlider ChangeImage2 { get { return this; } }

        /// <summary>The muted look: the fader is dimmed.</summary>
        public bool IsShowNew
        {
            get { return Opacity < 1; }
            set { Opacity = value ? 0.5 : 1; }
        }
    }
}
