// Stand-in for the monitoring service the program reports its devices to (a server outside this
// program; not rebuilt). It keeps the last device list and each device's last state, and writes
// them to the debug log; it reaches no network.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DevOperate;

namespace WpfApp.Operation
{
    public enum MonitorState
    {
        Ok,
        Error,
    }

    public class MonitorHelper
    {
        public List<string> Devices { get; private set; } = new List<string>();
        public ConcurrentDictionary<string, string> States { get; } = new ConcurrentDictionary<string, string>();

        public void SendDevice(IEnumerable<DevRelatedInfo> devices)
        {
            Devices = devices.Select(d => d.Guid).ToList();
            Debug.WriteLine("monitor: devices " + string.Join(", ", Devices));
        }

        public void Notification(MonitorState state, string guid, string item, object value)
        {
            States[guid] = state + " " + item + " " + value;
            Debug.WriteLine("monitor: " + guid + " " + States[guid]);
        }
    }

    /// <summary>The monitor's window, when the program runs as its server (never here).</summary>
    public static class ServerWindow
    {
        public static MonitorHelper MonitorHelper;
    }
}
