using System.Collections.Generic;
using System.Windows.Forms;
using System.Configuration;
using System.Xml.Serialization;
using DevOperate;
using AppControl;
using AppHelper;

namespace WpfApp.Operation
{
    class AppCommon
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
        public static void CopyFilter(string Ex, DevRelatedInfo devRel, string chn)
        {
        }
        /// <summary>
        /// Returns true for every input, so callers cannot tell a failed paste from a successful
        /// one.
        /// </summary>
        public static bool PrasteFilter(string Ex, DevRelatedInfo devRel, string chn)
        {
            return true;
        }

        /// <summary>
        /// 均衡器的初始化
        /// </summary>
        public static void InilitiEqForm(string guid)
        {
 
        }



        #region ---------------写入XML文件和读取初始化-------------------
        public static void InitiSystemSet(string path)
        {


        }


        #endregion

        #region ---------建立设备信息参数文本内容------------
        /// <summary>
        /// Returns null, so callers must check for null before using the archive.
        /// </summary>
        public static DevArchive BuildArchive(string guid)
        {
            return null;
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
            return null;
        }

        /// <summary>
        /// Returns default(T) whatever the json is: null for reference types and zero values for
        /// value types.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return default(T);
        }

        public static string Encrypt(string str, string key = "changeme")
        {

            return null;
        }

        public static string Decrypt(string str, string key = "changeme")
        {
            return null;
        }
        #endregion
        #region ---解析更新系统默认预置文件-------
        /// <summary>
        /// Always reports success, regardless of the path.
        /// </summary>
        public static bool PcSave(string path)
        {
            return true;
        }

        #endregion


        #region ---输出通道预置文件-----
        public static void SaveChannelPreset(ChannelPreset cp, string filename)
        {
         

        }
        /// <summary>
        /// 加载通道配置文件
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static ChannelPreset LoadChannelPreset(string filename)
        {
            // Returns null for any filename, including a file that exists.
            return null;
        }
        #endregion


        #region ---刷新SysPreset-----
        public static void ResolvePcSave(SysPreset pcset)
        {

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


        }
        #endregion
        #region ----------从设备获取参数并进行界面刷新--------

        public static void TbCurrPreset(DevMess dm, DevArchive arc)
        {




        }

        public static void TbcurrAMPPata(DevMess dm, DevAMPPara dap)
        {

        }


        #endregion
        #region ----------获取通讯数据帧的集合------

        /// <summary>
        /// Each call builds a new, empty queue, so frames added by one caller never reach another.
        /// </summary>
        public static Queue<DataFrame> GetDevParam(DevRelatedInfo related, CFunIndex funIndex, byte presetIndex, bool getPresetNames)
        {
            Queue<DataFrame> dataFrameList = new Queue<DataFrame>();

            return dataFrameList;
        }



        public static void GetAMFrame(DevRelatedInfo related, CFunIndex funIndex, Queue<DataFrame> dataFrameList)
        {

        }
        /// <summary>
        /// 功能码的数据帧
        /// </summary>
        /// <param name="funIndex">功能码Enum</param>
        /// <returns></returns>
        /// 
        public static void GetDeviceFrame(DevRelatedInfo related, CFunIndex funIndex, byte presetIndex, Queue<DataFrame> dataFrameList, bool getPresetNames)
        {
        }

        public static void GetDevParamBeforLoad(DevRelatedInfo rel, Queue<DataFrame> dataFrameList)
        {
        }
        /// <summary>
        /// 控制通道参数
        /// 
        /// </summary>
        /// <param name="key"></param>
        public static Queue<DataFrame> SetChannelParam(DevRelatedInfo related, string key)
        {
            // Returns a new, empty queue for any key; sending it transmits no frames.
            Queue<DataFrame> dataFrameList = new Queue<DataFrame>();
            return dataFrameList;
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
        /// Reports true for any array and path, including an empty or null array.
        /// </summary>
        public static bool EncryptAndSave2File(float[] floatArray, string path)
        {
            return true;
        }

        /// <summary>
        /// 将float数组转换为字符串
        /// </summary>
        /// <param name="floatArray"></param>
        /// <returns></returns>
        private static string JoinWithCulture(float[] floatArray, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        

        /// <summary>
        /// Returns 0 whether or not findString is present, so 0 cannot be told apart from a match
        /// at the first item.
        /// </summary>
        public static int GetIndexForStringList(List<string> items, string findString)
        {
            return 0;
        }

        public static void GetPresetLocks(string key)
        {

        }
    }
}
