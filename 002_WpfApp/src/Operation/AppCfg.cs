using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Forms;

using DevOperate;
using AppHelper;
using System.Xml;

namespace WpfApp.Operation
{
    /// <summary>
    /// 配置定义
    /// </summary>
    public class AppCfg
    {
        #region member

        /// <summary>
        /// Product name, taken from the required Name attribute; it is also the key under which
        /// this object is stored in sAppConfigMap.
        /// </summary>
        private string m_Name;
        private string m_DevName;
        private uint m_ProID;
        private string m_VerDate;
        private string m_Ver;
        private string m_Copyright;
        private bool m_SetComPara;
        private bool m_AllowVirtual;
        private bool m_Showmainlogo;
        private bool m_Showlistlogo;
        private string m_Theme;
        private string m_Programname;
        private bool m_HidePanel;

        private string m_Company;
        /// <summary>
        /// 连接类型，SPI，UART，TCPClient，或者其组合
        /// </summary>
        private string m_Connecttype = "";
        private bool m_Networkedition = false;
        private string m_Homepage;
        private string m_AssemblyProduct;
        private string m_AssemblyCompany;
        private string m_AssemblyTitle;
        private bool m_MainIcoClickToSelect;
        private bool m_ChannelMultiSelect;
        private bool m_ShowTopLeftLogo;
        private bool m_HideCamera;
        private bool m_DisplayOutput;
        private string m_AssemblyVersion;
        private string m_AssemblyFileVersion;

        
        #endregion
        #region static member
        /// <summary>
        /// Empty unless the root element carries a MainVersion attribute, in which case the static
        /// constructor prefixes it with "V", so an attribute of 2.1 yields "V2.1"; it is also the
        /// fallback for products without their own Ver.
        /// </summary>
        public static string MainVersion = "";

        /// <summary>
        /// Hides the field from debugger variable windows; the value is still reachable through the
        /// CurrentAppConfig property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static AppCfg m_CurrentAppConfig;

        /// <summary>
        /// Holds every parsed product by name; it is filled only in the static constructor, and
        /// GetAppConfig reads it.
        /// </summary>
        private static Dictionary<string, AppCfg> sAppConfigMap;

        public string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                m_Name = value;
            }
        }

        public string DevName
        {
            get
            {
                return m_DevName;
            }

            set
            {
                m_DevName = value;
            }
        }

        /// <summary>
        /// Parsed from the product's proid attribute with Convert.ToUInt32, so that attribute must
        /// hold a non-negative decimal number that fits in 32 bits.
        /// </summary>
        public uint ProID
        {
            get
            {
                return m_ProID;
            }

            set
            {
                m_ProID = value;
            }
        }

        public string VerDate
        {
            get
            {
                return m_VerDate;
            }

            set
            {
                m_VerDate = value;
            }
        }

        /// <summary>
        /// Holds the composed version string built in the static constructor, not necessarily the
        /// raw Ver attribute.
        /// </summary>
        public string Ver
        {
            get
            {
                return m_Ver;
            }

            set
            {
                m_Ver = value;
            }
        }

        public string Theme
        {
            get
            {
                return m_Theme;
            }

            set
            {
                m_Theme = value;
            }
        }

        public bool HidePanel
        {
            get
            {
                return m_HidePanel;
            }

            set
            {
                m_HidePanel = value;
            }
        }

        public string Company
        {
            get
            {
                return m_Company;
            }

            set
            {
                m_Company = value;
            }
        }

        public string Programname
        {
            get
            {
                return m_Programname;
            }

            set
            {
                m_Programname = value;
            }
        }

        /// <summary>
        /// Raw text of the required Connecttype attribute; the empty initializer on the field only
        /// matters for objects not built by the static constructor.
        /// </summary>
        public string Connecttype
        {
            get
            {
                return m_Connecttype;
            }

            set
            {
                m_Connecttype = value;
            }
        }

        public bool Networkedition
        {
            get
            {
                return m_Networkedition;
            }

            set
            {
                m_Networkedition = value;
            }
        }

        public string Homepage
        {
            get
            {
                return m_Homepage;
            }

            set
            {
                m_Homepage = value;
            }
        }

        public string Copyright
        {
            get
            {
                return m_Copyright;
            }

            set
            {
                m_Copyright = value;
            }
        }

        public bool SetComPara
        {
            get
            {
                return m_SetComPara;
            }

            set
            {
                m_SetComPara = value;
            }
        }

        /// <summary>
        /// True when the product's VirtualName attribute is missing, empty or exactly "ON"; the
        /// comparison is case-sensitive, so "on" gives false.
        /// </summary>
        public bool AllowVirtual
        {
            get
            {
                return m_AllowVirtual;
            }

            set
            {
                m_AllowVirtual = value;
            }
        }

        public bool Showmainlogo
        {
            get
            {
                return m_Showmainlogo;
            }

            set
            {
                m_Showmainlogo = value;
            }
        }

        public bool Showlistlogo
        {
            get
            {
                return m_Showlistlogo;
            }

            set
            {
                m_Showlistlogo = value;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                return m_AssemblyProduct;
            }

            set
            {
                m_AssemblyProduct = value;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                return m_AssemblyCompany;
            }

            set
            {
                m_AssemblyCompany = value;
            }
        }

        public string AssemblyTitle
        {
            get
            {
                return m_AssemblyTitle;
            }

            set
            {
                m_AssemblyTitle = value;
            }
        }

        public bool MainIcoClickToSelect
        {
            get
            {
                return m_MainIcoClickToSelect;
            }

            set
            {
                m_MainIcoClickToSelect = value;
            }
        }

        public bool ChannelMultiSelect
        {
            get
            {
                return m_ChannelMultiSelect;
            }

            set
            {
                m_ChannelMultiSelect = value;
            }
        }

        public bool ShowTopLeftLogo
        {
            get
            {
                return m_ShowTopLeftLogo;
            }

            set
            {
                m_ShowTopLeftLogo = value;
            }
        }

        public bool HideCamera
        {
            get
            {
                return m_HideCamera;
            }

            set
            {
                m_HideCamera = value;
            }
        }

        public bool DisplayOutput
        {
            get
            {
                return m_DisplayOutput;
            }

            set
            {
                m_DisplayOutput = value;
            }
        }

        public string AssemblyVersion
        {
            get
            {
                return m_AssemblyVersion;
            }

            set
            {
                m_AssemblyVersion = value;
            }
        }

        public string AssemblyFileVersion
        {
            get
            {
                return m_AssemblyFileVersion;
            }

            set
            {
                m_AssemblyFileVersion = value;
            }
        }

        /// <summary>
        /// Nothing in this class assigns this property, so it stays null until some caller sets it,
        /// typically to a value from GetAppConfig.
        /// </summary>
        public static AppCfg CurrentAppConfig
        {
            get
            {
                return m_CurrentAppConfig;
            }

            set
            {
                m_CurrentAppConfig = value;
            }
        }

        #endregion

        #region static method
        /// <summary>
        /// Uses the dictionary indexer, so an unknown name throws KeyNotFoundException and a null
        /// name throws ArgumentNullException, rather than returning null.
        /// </summary>
        public static AppCfg GetAppConfig(string name)
        {
            return sAppConfigMap[name];
        }

        /// <summary>
        /// Any exception here surfaces as TypeInitializationException on first use of AppCfg, and
        /// later uses of the class keep failing for the rest of the process.
        /// </summary>
        static AppCfg()
        {
            MainVersion = "";
            sAppConfigMap = new Dictionary<string, AppCfg>();

            XmlDocument xmlDoc = new XmlDocument();
            // The whole resource is parsed up front; malformed XML throws XmlException.
            xmlDoc.LoadXml(WpfApp.Properties.Resources.Config);

            string defaultCopyright = "";
            string defaultAssemblyTitle = "";
            string defaultAssemblyProduct = "";
            string defaultAssemblyCompany = "";

            // The document element must be named Config; if it is not, root is null and the next
            // line throws NullReferenceException.
            XmlNode root = xmlDoc.SelectSingleNode("Config");
            // Only direct Product children of Config are selected; Product elements nested deeper
            // are ignored.
            XmlNodeList itemNodeList = root.SelectNodes("Product");
            // Attributes read from the root element serve as defaults for every product; each one
            // is optional.
            XmlAttribute mainVersion = root.Attributes["MainVersion"];
            XmlAttribute cogmaincopyright = root.Attributes["Copyright"];
            XmlAttribute cogassemblyproduct = root.Attributes["AssemblyProduct"];
            XmlAttribute cogassemblycompany = root.Attributes["AssemblyCompany"];
            XmlAttribute cogassemblytitle = root.Attributes["AssemblyTitle"];

            // The "V" prefix is added only here, so a product's own Ver attribute is used without
            // it.
            if (mainVersion != null)
            {   
                MainVersion ="V"+ mainVersion.Value;
            }

            if (cogmaincopyright != null)
            {
                defaultCopyright = cogmaincopyright.Value;
            }

            if(cogassemblytitle!=null)
            {
                defaultAssemblyTitle = cogassemblytitle.Value;
            }
            
            if(cogassemblycompany!=null)
            {
                defaultAssemblyCompany = cogassemblycompany.Value;
            }
            
            if(cogassemblyproduct!=null)
            {
                defaultAssemblyProduct = cogassemblyproduct.Value;
            }

            for (int i = 0; i < itemNodeList.Count; i++)
            {
                // items
                string name = itemNodeList[i].Attributes["Name"].Value;
                // These five attributes are required: reading Value on a missing one throws
                // NullReferenceException and aborts the static constructor.
                string developer = itemNodeList[i].Attributes["Developer"].Value;
                string proid = itemNodeList[i].Attributes["proid"].Value;
                string company = itemNodeList[i].Attributes["Company"].Value;
                string programname = itemNodeList[i].Attributes["Programname"].Value;

                // These locals start with the fallback values and are replaced only when the
                // matching optional attribute is present.
                string ver = "";
                string vername = "";
                string virtualname = "";
                string theme = "";
                string homepage = "";
                bool hidepanel = false;
                // The four text settings begin with the root-level defaults read before the loop.
                string copyright = defaultCopyright;
                string assemblytitle = defaultAssemblyTitle;
                string assemblycompany = defaultAssemblyCompany;
                string assemblyproduct = defaultAssemblyProduct;

                bool mainIcoClickToSelect = false;
                bool channelMultiSelect = false;
                bool showTopLeftLogo = false;
                bool hideCamera = false;
                bool displayOutput = false;

                // Optional per-product attributes; a null XmlAttribute means the element does not
                // declare it.
                XmlAttribute cogver = itemNodeList[i].Attributes["Ver"];
                XmlAttribute cogvername = itemNodeList[i].Attributes["VerName"];
                XmlAttribute coghidepanel = itemNodeList[i].Attributes["HidePanel"];
                XmlAttribute cogtheme = itemNodeList[i].Attributes["Theme"];
                XmlAttribute cogvirtualname = itemNodeList[i].Attributes["VirtualName"];
                XmlAttribute coghomepage = itemNodeList[i].Attributes["Homepage"];
                XmlAttribute cogcopyright = itemNodeList[i].Attributes["Copyright"];

                XmlAttribute cogmainicoclicktoselect = itemNodeList[i].Attributes["MainIcoClickToSelect"];
                XmlAttribute cogchannelmulitselect = itemNodeList[i].Attributes["ChannelMultiSelect"];
                XmlAttribute cogshowtopleftlogo = itemNodeList[i].Attributes["ShowTopLeftLogo"];
                XmlAttribute coghidecamera = itemNodeList[i].Attributes["HideCamera"];
                XmlAttribute cogdisplayoutput = itemNodeList[i].Attributes["DisplayOutput"];

                if (cogver != null) ver = cogver.Value;
                if (cogvername != null) vername = cogvername.Value;
                if (cogvirtualname != null) virtualname = cogvirtualname.Value;
                if (cogtheme != null) theme = cogtheme.Value;
                if (coghomepage != null) homepage = coghomepage.Value;
                // Optional flags go through DataOpr.ToBoolean, whereas the required flags further
                // down use Convert.ToBoolean.
                if (coghidepanel != null) hidepanel =  DataOpr.ToBoolean(coghidepanel.Value,false);
                if (cogcopyright != null) copyright = cogcopyright.Value;
           
                if (cogassemblyproduct != null) assemblyproduct = cogassemblyproduct.Value;
                
                if (cogassemblycompany != null) assemblycompany = cogassemblycompany.Value;
                
                if (cogassemblytitle != null) assemblytitle = cogassemblytitle.Value;

                if (cogmainicoclicktoselect != null) mainIcoClickToSelect = DataOpr.ToBoolean(cogmainicoclicktoselect.Value, false);
                if (cogchannelmulitselect != null) channelMultiSelect = DataOpr.ToBoolean(cogchannelmulitselect.Value, false);
                if (cogshowtopleftlogo != null) showTopLeftLogo = DataOpr.ToBoolean(cogshowtopleftlogo.Value, false);
                if (coghidecamera != null) hideCamera = DataOpr.ToBoolean(coghidecamera.Value, false);
                if (cogdisplayoutput != null) displayOutput = DataOpr.ToBoolean(cogdisplayoutput.Value, false);

                // An empty or missing VirtualName counts as "ON", so virtual devices are allowed
                // unless a product explicitly sets another value.
                if (virtualname == "") virtualname = "ON";
                // Version composition: with MainVersion "V2.1" and a product having no Ver but
                // VerName "beta", ver becomes "V2.1.beta". With Ver "3.0" and VerName "x" it
                // becomes "3.0.x". With neither MainVersion nor Ver it is empty, and VerName "x"
                // alone gives ".x".
                if (ver == "")
                {
                    ver = MainVersion;
                }
                if (vername != "")
                {
                    ver = ver + "." + vername;
                }

                // The remaining attributes are required. Convert.ToBoolean accepts only "True" or
                // "False" (case-insensitive, surrounding spaces ignored) and throws
                // FormatException on anything else, including "1" or "yes".
                string verdate = itemNodeList[i].Attributes["ReleaseDate"].Value;
                string connecttype = itemNodeList[i].Attributes["Connecttype"].Value;
                bool networkedition = Convert.ToBoolean(itemNodeList[i].Attributes["NetworkEdition"].Value);
                bool m_setcompara = Convert.ToBoolean(itemNodeList[i].Attributes["SetComPara"].Value);
                bool m_showmainlogo =  Convert.ToBoolean(itemNodeList[i].Attributes["Showmainlogo"].Value);
                bool m_showlistlogo = Convert.ToBoolean(itemNodeList[i].Attributes["Showlistlogo"].Value);
                // Properties are filled through their setters in an object initializer; ProID is
                // converted here, so a bad proid fails only after all other attributes of this
                // product were read.
                AppCfg item = new AppCfg
                {
                    Name = name,
                    DevName = developer,
                    ProID = Convert.ToUInt32(proid),
                    Ver = ver,
                    Company = company,
                    Theme = theme,
                    Programname = programname,
                    HidePanel = hidepanel,
                    VerDate = verdate,
                    Connecttype = connecttype,
                    Networkedition = networkedition,
                    AllowVirtual = virtualname == "ON" ? true : false,
                    SetComPara = m_setcompara,
                    Showmainlogo = m_showmainlogo,
                    Showlistlogo = m_showlistlogo,
                    Homepage = homepage,
                    Copyright = copyright,
                    AssemblyProduct = assemblyproduct,
                    AssemblyCompany = assemblycompany,
                    AssemblyTitle = assemblytitle,

                    MainIcoClickToSelect = mainIcoClickToSelect,
                    ChannelMultiSelect = channelMultiSelect,
                    ShowTopLeftLogo = showTopLeftLogo,
                    HideCamera = hideCamera,
                    DisplayOutput = displayOutput,

                    AssemblyVersion = assemblytitle,
                    AssemblyFileVersion = assemblytitle,
                };
                // Indexer assignment rather than Add, so a repeated Name replaces the earlier
                // product and the last Product element with that name wins.
                sAppConfigMap[name] = item;
            }
        }
        #endregion
    }
}
