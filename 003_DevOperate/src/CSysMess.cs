/*
 * Holds the process-wide device-operation state as static members: the current device message,
 * relation and GUID, GUID-keyed lookup tables, module and parameter maps, and settings that are
 * mirrored into SystemSet whenever one is assigned. Most setting properties read from SystemSet
 * when it exists and fall back to a private field otherwise, while their setters write to both.
 * Assigning CurMess updates CurGUID and the preset-lock limit, assigning CurDevRel raises
 * CurDeviceChanged, and a changed SysLang raises CurLanguageChanged. Model-number predicates and
 * channel checks (bridge, parallel, stereo, lock) read CurMess, CurInterface and the current
 * preset-format function, so those must be set before the checks give meaningful answers.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;
using AppControl;
using AppHelper;

namespace DevOperate
{
	public partial class CSysMess
	{
		/// <summary>
		/// Public static flags with no guarding; the Connected getter reads IsTestRunTime.
		/// </summary>
		public static bool IsTestRunTime = false;

		public static bool isTesting = false;

		public static bool sleepTest = false;

		public static string companyName = "";

		public static ArrayList HostIPs = new ArrayList();

		public static ArrayList MACs = new ArrayList();

		/// <summary>
		/// Starts as LinkMode.None until something assigns a connection mode.
		/// </summary>
		public static LinkMode LinkMode = LinkMode.None;

		/// <summary>
		/// A fixed zh-CN culture, kept separate from nowCultureInfo, which captures the thread's
		/// culture when the class is first initialised.
		/// </summary>
		public static CultureInfo dbCultureInfo = new CultureInfo("zh-CN");

		public static CultureInfo nowCultureInfo = CultureInfo.CurrentCulture;

		/// <summary>
		/// The thread-safe collections below are keyed by device GUID string and are exposed
		/// through public properties that can replace the whole instance.
		/// </summary>
		private static ConcurrentBag<DevLinkGroup> _groupList = new ConcurrentBag<DevLinkGroup>();

		private static ConcurrentDictionary<string, DevRelatedInfo> _guidAndDevRel = new ConcurrentDictionary<string, DevRelatedInfo>();

		private static ConcurrentDictionary<string, DevMess> _guidAndMess = new ConcurrentDictionary<string, DevMess>();

		private static ConcurrentDictionary<string, string> _guidAndIP = new ConcurrentDictionary<string, string>();

		public static ArrayList GUIDForDevRelDict = new ArrayList();

		public static ArrayList PortTypeForGUID = new ArrayList();

		/// <summary>
		/// Untyped list; IsSetBridge casts every element to Addr_V0, so any other element type
		/// makes that cast throw.
		/// </summary>
		public static ArrayList AddrForGUID = new ArrayList();

		public static ArrayList IPForGUID = new ArrayList();

		public static ArrayList CPUIDForGUID = new ArrayList();

		private static Dictionary<uint, Dictionary<uint, string>> _moduleNameDt = new Dictionary<uint, Dictionary<uint, string>>();

		private static Dictionary<uint, Dictionary<uint, string>> _moduleChannelDt = new Dictionary<uint, Dictionary<uint, string>>();

		private static Dictionary<uint, List<ModIndex>> _moduleDt = new Dictionary<uint, List<ModIndex>>();

		private static DevMess _curMess;

		/// <summary>
		/// Stays null until assigned; unlike the other maps, it has no empty default.
		/// </summary>
		private static Dictionary<uint, List<Param>> _paramsDefMap;

		private static List<DevList> _devListDt = new List<DevList>();

		private static List<ControlTypeAndParam> _controlDt = new List<ControlTypeAndParam>();

		private static List<CentralControl> _controlCDt = new List<CentralControl>();

		private static List<GPIOType> _gpioType = new List<GPIOType>();

		private static List<GPIOTypeAndParam> _gpioDt = new List<GPIOTypeAndParam>();

		private static List<PresentImportDev> _presentImportDt = new List<PresentImportDev>();

		private static Dictionary<uint, DevInterface> _proInterface = new Dictionary<uint, DevInterface>();

		private static List<DevMess> _devMessList = new List<DevMess>();

		/// <summary>
		/// Current relation and GUID; CurGUID is normally set as a side effect of assigning
		/// CurMess.
		/// </summary>
		private static DevRelatedInfo _curDevRel = null;

		private static string _curGUID = "";

		private static string _ver;

		private static int _proMode;

		private static PresetLockStatu _presetLockStatus = new PresetLockStatu();

		private static int _baudRate;

		private static bool _saved;

		private static bool _isAddNew;

		private static bool _isEditAddr;

		private static bool _connected;

		private static bool _isConnecting;

		private static string _savePath;

		private static string _port;

		private static string _verDate;

		private static string sysLang = "";

		private static SystemSet _systemSet;

		private static DataTable _netGroupDt;

		private static List<SysLang> _textDt;

		private static List<LangType> _langDt;

		private static List<DevCFun> _devCFunDt;

		private static bool _isAdmin;

		private static string _dbConnecting;

		private static DbOleCtrl _db;

		private static SqliteCtrl _sqliteDB;

		/// <summary>
		/// Default of 40 presets, returned by EqPresetCount until a new value is set.
		/// </summary>
		private static int _eqPresetCount = 40;

		/// <summary>
		/// Holds 26 entries, some of them repeated; the values are plain strings and are not
		/// checked against any type here.
		/// </summary>
		public static List<string> Inlist = new List<string>
		{
			"LNTYPE.PORT_V12.DAC_L_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_R_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_L_HEADPHONE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_R_HEADPHONE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_HEADPHONE_PLUGIN_V",
			"LNTYPE.PORT_V12.DAC_HEADPHONE_AMP_ON",
			"LNTYPE.PORT_V14.DAC_LINE_OUT2_LEVEL_V",
			"LNTYPE.PORT_V14.DAC_LINE_OUT3_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_L_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_R_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_L_HEADPHONE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_R_HEADPHONE_LEVEL_V",
			"LNTYPE.PORT_V12.ADC_CH1_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.ADC_CH2_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.ADC_CH1_MICRO_LEVEL_V",
			"LNTYPE.PORT_V12.ADC_CH2_MICRO_LEVEL_V",
			"LNTYPE.PORT_V12.ADC_CH1_MICROPHONE_POWER_V",
			"LNTYPE.PORT_V12.ADC_CH1_LINEIN_MUTE",
			"LNTYPE.PORT_V12.ADC_CH2_MICROPHONE_POWER_V",
			"LNTYPE.PORT_V12.ADC_CH2_LINEIN_MUTE",
			"LNTYPE.PORT_V14.ADC_CH1_BIAS_LEVEL_V",
			"LNTYPE.PORT_V14.ADC_CH2_BIAS_LEVEL_V",
			"LNTYPE.PORT_V14.ADC_CH3_BIAS_LEVEL_V",
			"LNTYPE.PORT_V14.ADC_CH4_BIAS_LEVEL_V",
			"LNTYPE.PORT_V14.ADC_CH3_LINE_LEVEL_V",
			"LNTYPE.PORT_V14.ADC_CH4_LINE_LEVEL_V"
		};

		/// <summary>
		/// Also holds 26 entries, mixing full line-type names with short prefixes such as
		/// "ADC_CH1".
		/// </summary>
		public static List<string> Outlist = new List<string>
		{
			"DAC",
			"LNTYPE.PORT_V12.DAC_L_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_R_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_L_HEADPHONE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_R_HEADPHONE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_HEADPHONE_PLUGIN_V",
			"LNTYPE.PORT_V12.DAC_HEADPHONE_AMP_ON",
			"LNTYPE.PORT_V14.DAC_LINE_OUT2_LEVEL_V",
			"LNTYPE.PORT_V14.DAC_LINE_OUT2_LEVEL_V",
			"LNTYPE.PORT_V14.DAC_LINE_OUT3_LEVEL_V",
			"LNTYPE.PORT_V14.DAC_LINE_OUT3_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_L_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_R_LINE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_L_HEADPHONE_LEVEL_V",
			"LNTYPE.PORT_V12.DAC_R_HEADPHONE_LEVEL_V",
			"ADC_CH1",
			"ADC_CH2",
			"ADC_CH1",
			"ADC_CH2",
			"LNTYPE.PORT_V12.ADC_CH1_MICROPHONE_POWER_V",
			"ADC_CH1",
			"LNTYPE.PORT_V12.ADC_CH2_MICROPHONE_POWER_V",
			"ADC_CH2",
			"ADC_CH1",
			"ADC_CH2",
			"ADC_CH3"
		};

		private static string _ipAddress;

		private static int _ipPortNo;

		private static bool _offline;

		/// <summary>
		/// Raised by the CurDevRel setter and by CurMessChange, with a GUID or a device name as the
		/// first argument depending on the caller.
		/// </summary>
		public static event Action<string, DevRelatedInfo, DevMess> CurDeviceChanged;

		public static event Action<string, DevRelatedInfo, DevMess> CurDMChanged;

		/// <summary>
		/// Raised only by the SysLang setter, and only when SystemSet is non-null and the value
		/// actually changes.
		/// </summary>
		public static event Action CurLanguageChanged;

		/// <summary>
		/// A constant true; the getter has no other logic.
		/// </summary>
		public static bool IsNetEdition
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return true; }
		}

		public static ConcurrentBag<DevLinkGroup> GroupList
		{
			get { return CSysMess._groupList; }
			set { CSysMess._groupList = value; }
		}

		public static ConcurrentDictionary<string, DevRelatedInfo> GuidAndDevRel
		{
			get { return CSysMess._guidAndDevRel; }
			set { CSysMess._guidAndDevRel = value; }
		}

		public static ConcurrentDictionary<string, DevMess> GuidAndMess
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._guidAndMess; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._guidAndMess = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DevMess GetMessForGUID(string guid)
		{
			DevMess result;
			bool flag = CSysMess.GuidAndMess.TryGetValue(guid, out result);
			if (flag)
			{
				bool flag2 = result.GUID != guid;
				if (flag2)
				{
					result = null;
				}
			}
			return result;
		}

		public static ConcurrentDictionary<string, string> GuidAndIP
		{
			get { return CSysMess._guidAndIP; }
			set { CSysMess._guidAndIP = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddGuidAndIP(string guid, string ip)
		{
			string existingIP;
			bool flag = !CSysMess.GuidAndIP.TryGetValue(guid, out existingIP);
			if (flag)
			{
				CSysMess.GuidAndIP.TryAdd(guid, ip);
			}
		}

		public static Dictionary<uint, Dictionary<uint, string>> ModuleNameDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._moduleNameDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._moduleNameDt = value; }
		}

		public static Dictionary<uint, Dictionary<uint, string>> ModuleChannelDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._moduleChannelDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._moduleChannelDt = value; }
		}

		public static Dictionary<uint, List<ModIndex>> ModuleDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._moduleDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._moduleDt = value; }
		}

		/// <summary>
		/// Assigning null only clears the field and leaves CurGUID as it was. A non-null value
		/// copies its GUID into CurGUID, which also pushes it into SystemSet, and copies
		/// PresetLockMax into SystemSet when one exists.
		/// </summary>
		public static DevMess CurMess
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._curMess; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				CSysMess._curMess = value;
				bool flag = CSysMess.CurMess != null;
				if (flag)
				{
					CSysMess.CurGUID = CSysMess.CurMess.GUID;
					bool flag2 = CSysMess.SystemSet != null;
					if (flag2)
					{
						CSysMess.SystemSet.PresetLockMax = CSysMess.CurMess.PresetLockMax;
					}
				}
			}
		}

		public static Dictionary<uint, List<Param>> ParamsDefMap
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._paramsDefMap; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._paramsDefMap = value; }
		}

		public static List<DevList> DevListDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._devListDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._devListDt = value; }
		}

		public static List<ControlTypeAndParam> ControlDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._controlDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._controlDt = value; }
		}

		public static List<CentralControl> ControlCDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._controlCDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._controlCDt = value; }
		}

		public static List<GPIOType> GPIOType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._gpioType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._gpioType = value; }
		}

		public static List<GPIOTypeAndParam> GPIODt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._gpioDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._gpioDt = value; }
		}

		public static List<PresentImportDev> PresentImportDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._presentImportDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._presentImportDt = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsBridge(string channel)
		{
			try
			{
				bool flag = channel.Length >= 2;
				if (flag)
				{
					string text = channel.Substring(0, 2);
					string text2 = channel.Substring(channel.Length - 1, 1);
					bool flag2 = text == "CH";
					if (flag2)
					{
						bool flag3 = CSysMess.FormatPresetPacketFun == null;
						if (flag3)
						{
							return false;
						}
						bool flag4 = !(CSysMess.FormatPresetPacketFun.Name == "FormatPresetPacketFun_V0");
						if (flag4)
						{
							bool flag5 = text2 == "" + CSysMess.CurInterface.BridgePortMarkA;
							if (flag5)
							{
								return false;
							}
							bool flag6 = CSysMess.CurInterface.ReleaseA2PortFlag == 1 && (text2 == "PortA2" || text2 == "PortB2");
							if (flag6)
							{
								return false;
							}
							bool flag7 = text2 == "" + CSysMess.CurInterface.BridgePortMarkB;
							if (flag7)
							{
								return false;
							}
							bool flag8 = CSysMess.CurInterface.ReleaseB2PortFlag == 1 && (text2 == "PortC2" || text2 == "PortD2");
							if (flag8)
							{
								return false;
							}
						}
						else
						{
							bool flag9 = text2 == "PortB1" || text2 == "PortB2";
							if (flag9)
							{
								return true;
							}
							bool flag10 = CSysMess.IsSetBridge(channel);
							if (flag10)
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// These model predicates dereference CurMess, so they throw NullReferenceException when no
		/// current message is set.
		/// </summary>
		public static bool IsGPA
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess.CurMess.ModelNo == 78 || CSysMess.CurMess.ModelNo == 56 || CSysMess.CurMess.ModelNo == 38 || CSysMess.CurMess.ModelNo == 66; }
		}

		public static bool IsNPA
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess.CurMess.ModelNo == 29 || CSysMess.CurMess.ModelNo == 30 || CSysMess.CurMess.ModelNo == 31 || CSysMess.CurMess.ModelNo == 91 || CSysMess.CurMess.ModelNo == 89 || CSysMess.CurMess.ModelNo == 93 || CSysMess.CurMess.ModelNo == 95; }
		}

		public static bool IsDAP
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess.CurMess.ModelNo == 11 || CSysMess.CurMess.ModelNo == 2275 || CSysMess.CurMess.ModelNo == 2274 || CSysMess.CurMess.ModelNo == 13; }
		}

		/// <summary>
		/// True for every model number not covered by the GPA, NPA or DAP lists.
		/// </summary>
		public static bool IsPA
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return !CSysMess.IsGPA && !CSysMess.IsNPA && !CSysMess.IsDAP; }
		}

		/// <summary>
		/// Model 249 appears both here and in IsAMPDevice, so a device with that number satisfies
		/// both predicates.
		/// </summary>
		public static bool IsObsolete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CSysMess.CurMess.ModelNo == 249 || CSysMess.CurMess.ModelNo == 251 || CSysMess.CurMess.ModelNo == 252 || CSysMess.CurMess.ModelNo == 253 || CSysMess.CurMess.ModelNo == 254 || CSysMess.CurMess.ModelNo == 255;
			}
		}

		public static bool IsAMPDevice
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CSysMess.CurMess.ModelNo == 249 || CSysMess.CurMess.ModelNo == 250 || CSysMess.CurMess.ModelNo == 246 || CSysMess.CurMess.ModelNo == 247 || CSysMess.CurMess.ModelNo == 248;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BridgeOtherChan(string channel)
		{
			string text = "";
			bool flag = CSysMess.IsBridge(channel);
			if (flag)
			{
				string a;
				uint num;
				bool flag2 = !CSysMess.CurInterface.ChannelDecode(channel, out a, out num);
				if (flag2)
				{
					text = "";
				}
				else
				{
					bool flag3 = CSysMess.SystemSet != null && a != "";
					if (flag3)
					{
						string text2 = CSysMess.CurInterface.BridgePortMarkA.ToString();
						string text3 = CSysMess.CurInterface.BridgePortMarkB.ToString();
						bool flag4 = CSysMess.CurInterface.ReleaseA2PortFlag == 1;
						if (flag4)
						{
							string text4 = text2;
							text2 = text4 + "," + ((char)(CSysMess.CurInterface.BridgePortMarkA + 1)).ToString();
						}
						bool flag5 = CSysMess.CurInterface.ReleaseB2PortFlag == 1;
						if (flag5)
						{
							string text4 = text3;
							text3 = text4 + "," + ((char)(CSysMess.CurInterface.BridgePortMarkB + 1)).ToString();
						}
						return string.Format("{0}{1}", a, (text2.IndexOf(a) != -1 || a == "CH1") ? text3 : text2);
					}
				}
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsSetBridge(string channel)
		{
			bool flag = CSysMess.AddrForGUID.Count == 0;
			if (flag)
			{
				CSysMess.AddrForGUID = CSysMess.GetHostAddress("");
			}
			for (int num = 0; num < CSysMess.AddrForGUID.Count; num++)
			{
				bool flag2 = channel == ((Addr_V0)CSysMess.AddrForGUID[num]).Match;
				if (flag2)
				{
					return ((Addr_V0)CSysMess.AddrForGUID[num]).ChelPair;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPrallel(string channel)
		{
			try
			{
				bool flag = channel.Length >= 2;
				if (flag)
				{
					string text = channel.Substring(0, 2);
					string text2 = channel.Substring(channel.Length - 1, 1);
					bool flag2 = text == "CH";
					if (flag2)
					{
						bool flag3 = CSysMess.FormatPresetPacketFun == null;
						if (flag3)
						{
							return false;
						}
						bool flag4 = CSysMess.FormatPresetPacketFun.Name == "FormatPresetPacketFun_V0" && (text2 == "PortB1" || text2 == "PortB2" || text2 == "PortD1" || text2 == "PortD2");
						if (flag4)
						{
							return true;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsStereo(string channel)
		{
			bool flag = CSysMess.FormatPresetPacketFun == null;
			if (flag)
			{
				CSysMess.IPAddress = ConfigurationManager.AppSettings["IP"];
				string text = ConfigurationManager.AppSettings["UDPServerPort"];
				string text2 = ConfigurationManager.AppSettings["SerialPortServerPort"];
				CSysMess.IPPortNo = 34100;
				bool flag2 = CSysMess.IPAddress == "COM" || CSysMess.IPAddress == "COM";
				if (flag2)
				{
					CSysMess.IPPortNo = int.Parse(text2);
				}
				else
				{
					CSysMess.IPPortNo = int.Parse(text);
				}
				// List.Find returns null when no entry has that name; the later dereference inside
				// the try then throws and is caught, giving true.
				CSysMess.FormatPresetPacketFun = SubUpper.FormatPresetPacketFunList.Find((FormatPresetPacketFun p) => p.Name == "FormatPresetPacketFun_V0");
			}
			try
			{
				bool flag3 = channel.Length >= 2;
				if (flag3)
				{
					string text3 = channel.Substring(0, 2);
					string text4 = channel.Substring(channel.Length - 1, 1);
					bool flag4 = text3 == "CH";
					if (flag4)
					{
						bool flag5 = CSysMess.FormatPresetPacketFun.Name == "FormatPresetPacketFun_V0" && (text4 == "PortB1" || text4 == "PortB2" || text4 == "PortD1" || text4 == "PortD2");
						if (flag5)
						{
							return false;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			// Every channel counts as stereo unless the V0 port test above matched.
			return true;
		}

		/// <summary>
		/// Null while DevMessList is empty. Otherwise it is resolved from CurDevRel.ModelID on
		/// every read, so a null CurDevRel throws here.
		/// </summary>
		public static DevInterfaceInfo CurInterface
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (CSysMess._devMessList.Count != 0)
				{
					return CSysMess.GetDevInterface(CSysMess.CurDevRel.ModelID);
				}
				return null;
			}
		}

		public static Dictionary<uint, DevInterface> ProInterface
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._proInterface; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._proInterface = value; }
		}

		public static List<DevMess> DevMessList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._devMessList; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._devMessList = value; }
		}

		public static DevRelatedInfo CurDevRel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._curDevRel; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The field is written before the event, but value is dereferenced for its GUID,
				// so assigning null stores null and then throws.
				CSysMess._curDevRel = value;
				if (CSysMess.CurMess != null) CSysMess.CurMess.Operate = APDefine.DEVOPType.MESS_INFO;
				// Passes the relation's Guid as the first argument, whereas CurMessChange passes
				// its DeviceName.
				CSysMess.CurDeviceChanged?.Invoke(value.Guid, value, CSysMess.CurMess);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CurMessChange()
		{
			if (CSysMess.CurMess != null) CSysMess.CurMess.Operate = APDefine.DEVOPType.MESS_INFO;
			CSysMess.CurDeviceChanged?.Invoke(CSysMess.CurDevRel.DeviceName, CSysMess.CurDevRel, CSysMess.CurMess);
		}

		public static string CurGUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._curGUID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				CSysMess._curGUID = value;
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.CurGUID = value;
				}
			}
		}

		public static string Port
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ((CSysMess.SystemSet == null) ? CSysMess._port : CSysMess.SystemSet.LastCom) ?? ""; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.LastCom = value;
				}
				CSysMess._port = value;
			}
		}

		public static int BaudRate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (CSysMess.SystemSet == null) ? CSysMess._baudRate : CSysMess.SystemSet.LastComBaud; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.LastComBaud = value;
				}
				CSysMess._baudRate = value;
			}
		}

		public static bool Connected
		{
			// Has no setter. The test-runtime flag forces true only while SystemSet is null; once
			// SystemSet exists, only its IsConnected counts.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ((CSysMess.SystemSet == null) ? CSysMess._connected : CSysMess.SystemSet.IsConnected) || (CSysMess.SystemSet == null && CSysMess.IsTestRunTime); }
		}

		public static PresetLockStatu PresetLockStatus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._presetLockStatus; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._presetLockStatus = value; }
		}

		public static int ProMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._proMode; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._proMode = value; }
		}

		public static bool Saved
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (CSysMess.SystemSet == null) ? CSysMess._saved : CSysMess.SystemSet.IsSaved; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.IsSaved = value;
				}
				CSysMess._saved = value;
			}
		}

		public static bool IsAddNew
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (CSysMess.SystemSet == null) ? CSysMess._isAddNew : CSysMess.SystemSet.IsAddNew; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.IsAddNew = value;
				}
				CSysMess._isAddNew = value;
			}
		}

		public static bool IsEditAddr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (CSysMess.SystemSet == null) ? CSysMess._isEditAddr : CSysMess.SystemSet.IsEditAddress; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.IsEditAddress = value;
				}
				CSysMess._isEditAddr = value;
			}
		}

		public static bool IsConnecting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (CSysMess.SystemSet == null) ? CSysMess._isConnecting : CSysMess.SystemSet.IsConnecting; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.IsConnecting = value;
				}
				CSysMess._isConnecting = value;
			}
		}

		/// <summary>
		/// Uses the same private field and SystemSet.IsEditAddress as IsEditAddr, so writing either
		/// property changes what both return.
		/// </summary>
		public static bool IsReadVu
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (CSysMess.SystemSet == null) ? CSysMess._isEditAddr : CSysMess.SystemSet.IsEditAddress; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.IsEditAddress = value;
				}
				CSysMess._isEditAddr = value;
			}
		}

		public static string SavePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ((CSysMess.SystemSet == null) ? CSysMess._savePath : CSysMess.SystemSet.ReadPath) ?? ""; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.ReadPath = value;
				}
				CSysMess._savePath = value;
			}
		}

		public static string Ver
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._ver; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._ver = value; }
		}

		public static string VerDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._verDate; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._verDate = value; }
		}

		/// <summary>
		/// Returns the private field even when SystemSet exists, unlike the mirrored flags, which
		/// read from SystemSet.
		/// </summary>
		public static string SysLang
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess.sysLang; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				// The old value is captured before anything is written so that a change can be
				// detected; handlers read the new language. No event fires while SystemSet is null.
				string sysLang = CSysMess.sysLang;
				CSysMess.sysLang = value;
				if (flag)
				{
					CSysMess.SystemSet.Language = value;
					bool flag2 = value != sysLang;
					if (flag2)
					{
						CSysMess.CurLanguageChanged?.Invoke();
					}
				}
			}
		}

		public static SystemSet SystemSet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._systemSet; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._systemSet = value; }
		}

		public static DataTable NetGroupDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._netGroupDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._netGroupDt = value; }
		}

		public static List<SysLang> TextDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._textDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._textDt = value; }
		}

		public static List<LangType> LangDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._langDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._langDt = value; }
		}

		public static List<DevCFun> DevCFunDt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._devCFunDt; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._devCFunDt = value; }
		}

		public static bool IsAdmin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (CSysMess.SystemSet == null) ? CSysMess._isAdmin : CSysMess.SystemSet.IsAdmin; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.IsAdmin = value;
				}
				CSysMess._isAdmin = value;
			}
		}

		public static string DBConnecting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._dbConnecting; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._dbConnecting = value; }
		}

		public static DbOleCtrl DB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._db; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._db = value; }
		}

		public static SqliteCtrl SQLiteDB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._sqliteDB; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._sqliteDB = value; }
		}

		public static Dictionary<uint, string> Err
		{
			// Always returns null; no error table is stored.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return null; }
		}

		/// <summary>
		/// The getter reads only the private field, so a different EqPresetCount inside a newly
		/// assigned SystemSet is not picked up until this setter runs again.
		/// </summary>
		public static int EqPresetCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._eqPresetCount; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				CSysMess._eqPresetCount = value;
				bool flag = CSysMess.SystemSet != null;
				if (flag)
				{
					CSysMess.SystemSet.EqPresetCount = value;
				}
			}
		}

		public static string IPAddress
		{
			// A null or empty stored address falls back to the "IP" app setting, and a missing
			// setting yields the literal "IP". Assigning "" therefore restores the configured
			// value.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (((CSysMess._ipAddress == null || CSysMess._ipAddress == "") ? ConfigurationManager.AppSettings["IP"] : CSysMess._ipAddress) ?? "IP") ?? ""; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._ipAddress = value; }
		}

		public static int IPPortNo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._ipPortNo; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._ipPortNo = value; }
		}

		public static bool Offline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess._offline; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { CSysMess._offline = value; }
		}

		public static bool IsGPAMatrixMixer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess.IsGPA || CSysMess.IsMatrixMixer; }
		}

		public static bool IsSS15
		{
			// Throws when CurInterface is null, that is, while DevMessList is empty.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CSysMess.CurInterface.WorkVersion == 1; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetChannelIsLock(string chan)
		{
			try
			{
				bool flag = CSysMess.CurMess.ModelNo == 38 || CSysMess.CurMess.ModelNo == 56 || CSysMess.CurMess.ModelNo == 66 || CSysMess.CurMess.ModelNo == 78;
				if (flag)
				{
					chan = chan.Replace("CH1", "ND_L_PORT_A_B");
					chan = chan.Replace("CH2", "ND_R_PORT_C_D");
				}
				bool flag2 = chan.Length >= 2;
				if (flag2)
				{
					string text = chan.Substring(0, 2);
					string text2 = "";
					bool flag3 = text == "CH";
					if (flag3)
					{
						string name = CSysMess.IsStereo(chan) ? "FormatPresetPacketFun_V0" : "FormatPresetPacketFun_V1";
						string name2 = CSysMess.FormatPresetPacketFun.Name;
						bool flag4 = name == name2;
						if (flag4)
						{
							text2 = CSysMess.CurInterface.BridgeIndexWhenStereo.ToString();
						}
						else
						{
							text2 = CSysMess.CurInterface.BridgeIndexNotStereo.ToString();
						}
					}
					bool flag5 = text2.Length >= 1 && text2[0] == '1';
					if (flag5)
					{
						return true;
					}
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
	}
}
