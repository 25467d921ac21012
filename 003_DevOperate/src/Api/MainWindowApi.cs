using System.Collections.Concurrent;

namespace DevOperate
{
    public partial class DataReceive
    {
        /// <summary>The work mode each device last answered (PL_FUN_OPERATION_MODE_GET), by device key.</summary>
        public static readonly ConcurrentDictionary<string, byte> WorkModes = new ConcurrentDictionary<string, byte>();
    }

    /// <summary>What the main window asks of the system state for its device list.</summary>
    public partial class CSysMess
    {
        /// <summary>The model image of a product: Resources/ImageRes/&lt;device name&gt;.png beside the program.</summary>
        public static string GetModeImg(uint proid)
        {
            DevList row = DevListDt.Find(d => d.proId == proid);
            return "Resources/ImageRes/" + (row == null ? proid.ToString() : row.devname) + ".png";
        }
    }
}
