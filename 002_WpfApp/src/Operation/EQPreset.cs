using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DevOperate;

namespace WpfApp.Operation
{
    /// <summary>Values the windows keep for each other under a key (the EQ presets' pending queue, the language, a title).</summary>
    public class DataCacheManager
    {
        public const string EQPresent = "EQPresent";
        public const string Language = "Language";
        public const string TitleName = "TitleName";

        private static readonly DataCacheManager inst = new DataCacheManager();
        private readonly Dictionary<string, object> cache = new Dictionary<string, object>();

        public static DataCacheManager GetInstance() { return inst; }

        /// <summary>The value kept under the key, default when none is or it is of another type.</summary>
        public T GetCache<T>(string key) { return cache.TryGetValue(key, out object v) && v is T t ? t : default(T); }

        public void SetCache(string key, object value) { cache[key] = value; }
    }

    /// <summary>The acknowledgements of preset jobs (key, error code) that windows listen to.</summary>
    public class DataFlowManager
    {
        private static readonly DataFlowManager inst = new DataFlowManager();

        public static DataFlowManager GetInstance() { return inst; }

        public event Action<string, uint> RecAckEvents;
    }

    /// <summary>The keys of the preset acknowledgements.</summary>
    public static class DataFormat
    {
        public const string EQPresentSaveAck = "EQPresentSaveAck";
        public const string EQPresentDeleteAck = "EQPresentDeleteAck";
        public const string EQPresentApplyAck = "EQPresentApplyAck";
        public const string EQPresentRenameAck = "EQPresentRenameAck";
    }

    public static class AppData
    {
        /// <summary>The folder of the preset files, beside the program (ends with a separator).</summary>
        public static string Preset_path { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Preset") + Path.DirectorySeparatorChar; } }
    }

    /// <summary>Objects kept as XML files.</summary>
    public static class PersistenceProxy
    {
        /// <summary>Reads the file; a missing file gives a new T when <paramref name="createIfMissing"/>, else FileNotFoundException.</summary>
        public static T Load<T>(string path, bool createIfMissing) where T : new()
        {
            if (createIfMissing && !File.Exists(path)) return new T();
            using (var s = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(s);
        }

        /// <summary>Writes the object to the file, making its folder.</summary>
        public static void Save<T>(string path, T obj)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var s = File.Create(path))
                new XmlSerializer(typeof(T)).Serialize(s, obj);
        }
    }

    /// <summary>An EQ preset file: its name and the bands of a channel.</summary>
    public class PresetXML
    {
        public string Name;
        public List<BandEQ> Bands = new List<BandEQ>();
    }

    /// <summary>One band of an EQ preset: the PEQ block of a band.</summary>
    public class BandEQ : ProPeq { }

    /// <summary>A band of an amplifier's (NPA) EQ, the type a preset's bands are kept as.</summary>
    public class NPADFilters : ProPeq { }

    /// <summary>A preset that is pending in the cache: name, bands, their type and its file.</summary>
    public class PresentInfo
    {
        public string Name { get; set; }
        public object Data { get; }
        public Type DataType { get; }
        public string Path { get; }

        public PresentInfo(string name, object data, Type type, string path)
        {
            Name = name; Data = data; DataType = type; Path = path;
        }
    }

    /// <summary>The bands of a preset between the file and a channel of the device (DevEQ).</summary>
    public static class EQPartManager<T> where T : BandEQ, new()
    {
        public static List<T> Convert(PresetXML px) { return px.Bands.Select(b => new T { Fc = b.Fc, Gain = b.Gain, Q = b.Q, Type = b.Type, Bypass = b.Bypass }).ToList(); }

        /// <summary>The channel's bands as the device model holds them, as a preset.</summary>
        public static PresetXML Read(DevMess dm, string channel, string name)
        {
            return new PresetXML { Name = name, Bands = DevEQ.Bands(dm, channel).Select(b => new BandEQ { Fc = b.Fc, Gain = b.Gain, Q = b.Q, Type = b.Type, Bypass = b.Bypass }).ToList() };
        }

        /// <summary>Sets the bands on the channel (band i of the list on band i); the count sent.</summary>
        public static int Apply(DevMess dm, string channel, List<T> bands)
        {
            return bands.Select((b, i) => DevEQ.SetBand(dm, channel, i, b.Fc, b.Gain, b.Q, b.Type, b.Bypass)).Count(sent => sent);
        }
    }
}
