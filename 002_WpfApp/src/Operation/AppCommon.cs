using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Configuration;
using System.Xml.Serialization;
using DevOperate;
using AppControl;
using AppHelper;
using Newtonsoft.Json;

namespace WpfApp.Operation
{
    public class AppCommon
    {

        /// <summary>
        /// Read once when the type initializes; it is null if ProName is absent from the app
        /// settings.
        /// </summary>
        public static string ProName = ConfigurationManager.AppSettings["ProName"];
        /// <summary>
        /// One shared dictionary for the whole process, with no locking, so every caller sees the
        /// same copied entries.
        /// </summary>
        public static Dictionary<string, object> CopyDic = new Dictionary<string, object>();

        /// <summary>The project in use: its channel names (saved with it).</summary>
        public static SysPreset Current { get { return ProjectFile.Current; } }

        /// <summary>Copies the blocks of module Ex (all modules when empty) of channel chn of the device.</summary>
        public static void CopyFilter(string Ex, DevRelatedInfo devRel, string chn)
        {
            CopyDic[Ex ?? ""] = ProjectFile.Presets(devRel.devMess, chn, Ex);
        }
        /// <summary>
        /// Pastes what CopyFilter copied under Ex into channel chn of the device and sends it; false when nothing was
        /// copied or nothing fits the channel.
        /// </summary>
        public static bool PrasteFilter(string Ex, DevRelatedInfo devRel, string chn)
        {
            return CopyDic.TryGetValue(Ex ?? "", out object copied) && ProjectFile.Paste(devRel.devMess, chn, (List<DevPreset>)copied) > 0;
        }

        /// <summary>
        /// 均衡器的初始化
        /// </summary>
        public static void InilitiEqForm(string guid)
        {
 
        }



        #region ---------------写入XML文件和读取初始化-------------------
        /// <summary>
        /// The system state the start sets up before the main window builds its menus: the product data
        /// (ProductData.json in the folder path) and the system settings, which a language change goes through.
        /// </summary>
        public static void InitiSystemSet(string path)
        {
            CSysMess.LoadProductData(Path.Combine(path, "ProductData.json"));
            CSysMess.SystemSet = new SystemSet();
        }


        #endregion

        #region ---------建立设备信息参数文本内容------------
        /// <summary>
        /// The device's blocks as saved to file; null for a device that is not known.
        /// </summary>
        public static DevArchive BuildArchive(string guid)
        {
            return CSysMess.GuidAndDevRel.TryGetValue(guid, out DevRelatedInfo rel) && rel.devMess != null ? ProjectFile.Build(rel) : null;
        }

        /// <summary>
        /// Returns null for any devRel; callers must handle the null.
        /// </summary>
        public static DevAMPPara BuildAMPPara(DevRelatedInfo devRel)
        {
            return null;
        }
        /// <summary>
        /// 将界面的参数赋值到设备文件对象
        /// </summary>
        /// <param name="devRel"></param>
        /// <returns></returns>
        public static DevPreset BuildDevSet(DevRelatedInfo devRel)
        {
            // Returns null, so no DevPreset is produced from the interface values.
            return null;
        }

        #endregion




        #region ---------序列化和反序列化--------
        public static string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>DES (CBC) with the 8 bytes of key as key and IV; Base64 text.</summary>
        public static string Encrypt(string str, string key = "changeme")
        {
            using (DES des = DES.Create())
            using (ICryptoTransform enc = des.CreateEncryptor(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key)))
            {
                byte[] data = Encoding.UTF8.GetBytes(str);
                return Convert.ToBase64String(enc.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string str, string key = "changeme")
        {
            using (DES des = DES.Create())
            using (ICryptoTransform dec = des.CreateDecryptor(Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key)))
            {
                byte[] data = Convert.FromBase64String(str);
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(data, 0, data.Length));
            }
        }
        #endregion
        #region ---解析更新系统默认预置文件-------
        /// <summary>
        /// Saves the project (every device's blocks and the channel names) to path (.plt, .pea); false when the file
        /// cannot be written.
        /// </summary>
        public static bool PcSave(string path)
        {
            try
            {
                ProjectFile.Save(path, ProjectFile.BuildProject(CSysMess.GuidAndDevRel.Values));
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a project or preset file into the devices' models and sends them to the connected devices; the devices
        /// others are paused meanwhile. False when the file cannot be read or no device of it is here.
        /// </summary>
        public static bool OpenProSave(string path, IEnumerable<string> others = null)
        {
            try
            {
                return ProjectFile.Open(path, others) > 0;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException || ex is JsonException)
            {
                return false;
            }
        }

        #endregion


        #region ---输出通道预置文件-----
        public static void SaveChannelPreset(ChannelPreset cp, string filename)
        {
            File.WriteAllText(filename, Serialize(cp));
        }
        /// <summary>
        /// 加载通道配置文件
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static ChannelPreset LoadChannelPreset(string filename)
        {
            return Deserialize<ChannelPreset>(File.ReadAllText(filename));
        }
        #endregion


        #region ---刷新SysPreset-----
        public static void ResolvePcSave(SysPreset pcset)
        {
            ProjectFile.Resolve(pcset);
        }


        public static DevRelatedInfo ResolveRow(DevPreset ps)
        {
            // Returns null, so a preset row never resolves to a DevRelatedInfo here.
            return null;
        }
        #endregion


        #region 界面提示和多语言
        /// <summary>
        /// 界面显示
        /// </summary>
        /// <param name="frm"></param>

        internal static void SetLanguage(object frm)
        {
          
            
        }

        /// <summary>
        /// The text of key in section type ("type:key" in the language file); the key itself where the file lacks it.
        /// </summary>
        public static string GetText(string type, string key)
        {
            return MultiLanguage.Find(type, key);
        }

        /// <summary>The text of key in the section of the form's class.</summary>
        public static string GetText(object frm, string key)
        {
            return GetText(frm.GetType().Name, key);
        }

        /// <summary>The program's text of key, with args put into its {0}, {1} ...</summary>
        public static string GetText(string key, params object[] args)
        {
            string text = Language.Instance().GetText(key);
            return args.Length == 0 ? text : string.Format(text, args);
        }

        /// <summary>
        /// Returns DialogResult.None, so a caller testing for OK or Yes takes its negative branch.
        /// </summary>
        public static DialogResult ShowTips(string key)
        {
            return DialogResult.None;
        }
        public static DialogResult ShowTips(string key, params string[] args)
        {
            return DialogResult.None;
        }

        /// <summary>
        /// Returns None rather than Yes or No, so callers treat it as neither answer.
        /// </summary>
        internal static DialogResult ShowYesNoQuestion(string key)
        {
            return DialogResult.None;
        }

        internal static DialogResult ShowYesNoCancelAndQuestion(string key)
        {
            return DialogResult.None;
        }
        #endregion
        #region----------工厂保存---------


        public static void SaveFac(DevFactory fac, string path)
        {
            File.WriteAllText(path, Serialize(fac));
        }
        #endregion
        #region ----------从设备获取参数并进行界面刷新--------

        public static void TbCurrPreset(DevMess dm, DevArchive arc)
        {
            ProjectFile.Apply(dm, arc.Presets);
        }

        public static void TbcurrAMPPata(DevMess dm, DevAMPPara dap)
        {

        }


        #endregion
        #region ----------获取通讯数据帧的集合------

        /// <summary>
        /// Each call builds a new queue: the frames of every block of the device (GetDeviceFrame).
        /// </summary>
        public static Queue<DataFrame> GetDevParam(DevRelatedInfo related, CFunIndex funIndex, byte presetIndex, bool getPresetNames)
        {
            Queue<DataFrame> dataFrameList = new Queue<DataFrame>();
            GetDeviceFrame(related, funIndex, presetIndex, dataFrameList, getPresetNames);
            return dataFrameList;
        }


        /// <summary>A frame per audio-module block of the device: a write with the block for PL_FUN_AM_SET, else a read.</summary>
        public static void GetAMFrame(DevRelatedInfo related, CFunIndex funIndex, Queue<DataFrame> dataFrameList)
        {
            foreach (DataFrame frame in ProjectFile.Frames(related.devMess, funIndex))
                dataFrameList.Enqueue(frame);
        }
        /// <summary>
        /// 功能码的数据帧
        /// </summary>
        /// <param name="funIndex">功能码Enum</param>
        /// <returns></returns>
        /// 
        public static void GetDeviceFrame(DevRelatedInfo related, CFunIndex funIndex, byte presetIndex, Queue<DataFrame> dataFrameList, bool getPresetNames)
        {
            if (getPresetNames)
                dataFrameList.Enqueue(new DataFrame(CFunIndex.PL_FUN_GET_PRESET_NAME, presetIndex));
            GetAMFrame(related, funIndex, dataFrameList);
        }

        /// <summary>Before a load: which presets of the device hold data.</summary>
        public static void GetDevParamBeforLoad(DevRelatedInfo rel, Queue<DataFrame> dataFrameList)
        {
            dataFrameList.Enqueue(new DataFrame(CFunIndex.PL_FUN_PRESET_INFO_GET, 0));
        }
        /// <summary>
        /// 控制通道参数
        /// 
        /// </summary>
        /// <param name="key"></param>
        public static Queue<DataFrame> SetChannelParam(DevRelatedInfo related, string key)
        {
            // The writes of every block of channel key, for ProjectFile.Send.
            return ProjectFile.Frames(related.devMess, CFunIndex.PL_FUN_AM_SET, key);
        }
        #endregion
        #region 模拟键盘按键
        /// <summary>
        /// 模拟键盘按键
        /// </summary>
        /// 
        public static void keyDown2NextElement()
        {

        }
        #endregion

        /// <summary>
        /// 导出FIR_EQ预置xml
        /// 当前FIR_EQ点击保存（点击酒香箭头可选择和自定义路径）
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="path"></param>

        public static void FirPreset(DevMess dm, FirEQArchive arc)
        {


        }

        public static FirEQArchive BuildFirArchive(DevMess dm)
        {
            // Returns null, so FirPreset and SaveFirEQ callers must guard against a null archive.
            return null;
        }

        public static void SaveFirEQ(FirEQArchive fac, string path)
        {

        }

        /// <summary>
        /// Writes the values, joined in the invariant culture and encrypted (Encrypt), to path; false when it cannot.
        /// </summary>
        public static bool EncryptAndSave2File(float[] floatArray, string path)
        {
            try
            {
                File.WriteAllText(path, Encrypt(JoinWithCulture(floatArray, System.Globalization.CultureInfo.InvariantCulture)));
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// 将float数组转换为字符串
        /// </summary>
        /// <param name="floatArray"></param>
        /// <returns></returns>
        private static string JoinWithCulture(float[] floatArray, System.Globalization.CultureInfo culture)
        {
            return string.Join(",", floatArray.Select(f => f.ToString(culture)));
        }
        

        /// <summary>
        /// Index of findString in items; -1 when it is not there.
        /// </summary>
        public static int GetIndexForStringList(List<string> items, string findString)
        {
            return items.IndexOf(findString);
        }

        public static void GetPresetLocks(string key)
        {

        }
    }
}
