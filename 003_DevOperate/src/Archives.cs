using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace DevOperate
{
    // The device files (factory file, presets, archives) that AppCommon builds, saves and loads (ProjectFile).
    // A file is the JSON of its object; a block is kept as the bytes a device frame carries (DataFrame.ObjectToBytes).

    /// <summary>A device's factory file: the blocks of its channels (One) and its system values by name (Two).</summary>
    public class DevFactory
    {
        public List<DevPreset> One = new List<DevPreset>();
        public Dictionary<string, byte[]> Two = new Dictionary<string, byte[]>();
        /// <summary>The device's passwords as the factory file holds them (FrmDeviceLockUnLock): the lock's and the administrator's.</summary>
        public List<FactoryPlay> playD5001 = new List<FactoryPlay>();

        public DevFactory() { }

        public DevFactory(string path)
        {
            JsonConvert.PopulateObject(File.ReadAllText(path), this);
        }
    }

    public class FactoryPlay
    {
        public List<FactoryPassword> parameters = new List<FactoryPassword>();
    }

    public class FactoryPassword
    {
        public string password;
        public string unLockpassword;
    }

    /// <summary>One block of a channel in a device file: channel, module, module index and the block's bytes.</summary>
    public class DevPreset
    {
        public string Chane;
        public string Module;
        public ushort MdIndex;
        public byte[] Value;
    }

    /// <summary>The presets of the whole system (PC file): the devices of the project and its channel names.</summary>
    public class SysPreset
    {
        public Dictionary<string, string> InCHNames = new Dictionary<string, string>();
        public Dictionary<string, string> OutCHNames = new Dictionary<string, string>();
        public List<DevArchive> Devices = new List<DevArchive>();
    }

    /// <summary>A device's parameters as saved to file.</summary>
    public class DevArchive
    {
        public string Guid;
        public string Name;
        public uint ModelNo;
        public List<DevPreset> Presets = new List<DevPreset>();
    }

    /// <summary>An amplifier's parameters as saved to file.</summary>
    public class DevAMPPara
    {
    }

    /// <summary>A FIR EQ preset file.</summary>
    public class FirEQArchive
    {
    }
}
