using System;

namespace DevOperate
{
    /// <summary>A channel of a product as the pages poll it: its name, its input ("in1") or output ("out1"), and when it was last read.</summary>
    public class ChanelInfo
    {
        public string Name;
        public string In1;
        public string Out1;
        public DateTime UpdateTime;
    }
}
