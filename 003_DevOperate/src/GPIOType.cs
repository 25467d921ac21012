using System;

namespace DevOperate
{
    /// <summary>
    /// Pairs a GPIO ID with its direction and allowed type values; all members are strings except
    /// the ID.
    /// </summary>
    public class GPIOType
    {
        public uint ID { get; set; }
        public String Side { get; set; }
        public String Values { get; set; }
    }
}
