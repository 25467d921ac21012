namespace WpfApp
{
    /// <summary>The pre-outs of the home page's bridge / parallel stages.</summary>
    public enum OutputType
    {
        Preout0,
        Preout1
    }
}
