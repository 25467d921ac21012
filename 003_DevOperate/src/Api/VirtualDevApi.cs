using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// Virtual devices (Para.devLst): network audio devices known by MAC, each with channels that test-signal
    /// sources are bound to. No function code discovers or binds them, so nothing here fills Para.devLst.
    /// </summary>
    public class VirtualDevice
    {
        public string name;
        public string mac;
        public List<DevChannel> chans = new List<DevChannel>();
    }

    public class DevChannel
    {
        public int id;
        public string name;
        public string mac;
        /// <summary>0 = left output, else right.</summary>
        public int outputChannel;
        public bool isActive;
        /// <summary>The sources this channel can take (key "id:I0bind").</summary>
        public List<DevBind> bindChs = new List<DevBind>();
    }

    public class DevBind
    {
        public int id;
        public string name;
        public bool IsLightUp;
    }

    /// <summary>The source a virtual channel takes the test signal from.</summary>
    public class SignalGeneratorSourceChannelSwitch
    {
        public string ChannelName = "";
    }

    public class InputSourceChannel
    {
        public string InputSourceChannelName;
    }

    /// <summary>The virtual devices' test-signal state, by MAC and "channel id:I0bind id".</summary>
    public class MacInfo
    {
        public Dictionary<string, Dictionary<string, SignalGeneratorSourceChannelSwitch>> macLstSignal = new Dictionary<string, Dictionary<string, SignalGeneratorSourceChannelSwitch>>();
        public InputSourceChannel[] inputSourceChannelArray = new InputSourceChannel[0];
        /// <summary>The device the test-signal text commands go to: the current one.</summary>
        public string comSndSignalTest { get { return CSysMess.CurMess?.GUID; } }

        /// <summary>Binds each active channel of Para.devLst to its sources (macLstSignal); an inactive channel's bindings are dropped.</summary>
        public void BindVirtualDevice()
        {
            foreach (VirtualDevice dev in Para.devLst)
            {
                if (!macLstSignal.TryGetValue(dev.mac, out var sig)) macLstSignal[dev.mac] = sig = new Dictionary<string, SignalGeneratorSourceChannelSwitch>();
                foreach (DevChannel chan in dev.chans)
                    foreach (DevBind bind in chan.bindChs)
                    {
                        string key = chan.id + ":I0" + bind.id;
                        if (chan.isActive) sig[key] = new SignalGeneratorSourceChannelSwitch { ChannelName = bind.name };
                        else sig.Remove(key);
                    }
            }
        }
    }

    public static class DataOperate
    {
        public static MacInfo MacManage { get; } = new MacInfo();

        /// <summary>A text command to device com (NpaText's commands).</summary>
        public static bool WriteCmd(string com, string cmd)
        {
            return com != null && NpaText.Send(com, cmd);
        }
    }
}
