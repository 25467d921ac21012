using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace DevOperate
{
    /// <summary>Reads the main window starts in the background, and pausing the receive side of a device.</summary>
    public partial class DataReceive
    {
        /// <summary>Per device key: set while its received frames are dispatched, reset while paused.</summary>
        private static readonly ConcurrentDictionary<string, ManualResetEventSlim> pauses = new ConcurrentDictionary<string, ManualResetEventSlim>();

        /// <summary>Reads every block of the device into its DevMess.</summary>
        public static Task AsyncReadDevData(DevRelatedInfo rel)
        {
            return Task.Factory.StartNew(() => DevCmd.ReadAll(rel.Mess));
        }

        /// <summary>Reads which presets hold data and the name of preset 0.</summary>
        public static Task AsyncReadPre0CallName(string guid)
        {
            return Task.Factory.StartNew(() =>
            {
                DevCmd.Send(guid, CFunIndex.PL_FUN_PRESET_INFO_GET, 0);
                DevCmd.Send(guid, CFunIndex.PL_FUN_GET_PRESET_NAME, 0);
            });
        }

        /// <summary>Reads the gain block of channel chan of the device.</summary>
        public static Task AsyncReadOuptGain(string key, string chan)
        {
            return Task.Factory.StartNew(() =>
            {
                ModIndex row = DevCmd.Row(CSysMess.GetMessForGUID(key), "GAIN", chan);
                if (row != null) DevCmd.Send(key, CFunIndex.PL_FUN_AM_GET, row.mdindex);
            });
        }

        /// <summary>Reads the levels of the device (its VU module); the answer lands in its VU block (DspVuEvents).</summary>
        public static Task AsyncReadVu(string key)
        {
            return Task.Factory.StartNew(() =>
            {
                ModIndex row = DevCmd.Rows(CSysMess.GetMessForGUID(key)).Find(r => r.module == "VU");
                if (row != null) DevCmd.Send(key, CFunIndex.PL_FUN_AM_GET, row.mdindex);
            });
        }

        /// <summary>Holds the device's received frames until SetResume.</summary>
        public static void SetPause(string guid)
        {
            pauses.GetOrAdd(guid, k => new ManualResetEventSlim(true)).Reset();
        }

        public static void SetResume(string guid)
        {
            if (pauses.TryGetValue(guid, out var gate)) gate.Set();
        }

        /// <summary>The device's received frames are held.</summary>
        public static bool IsEnablePause(string guid)
        {
            return pauses.TryGetValue(guid, out var gate) && !gate.IsSet;
        }
    }
}
