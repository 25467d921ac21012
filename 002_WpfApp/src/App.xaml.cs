using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows;
using WpfApp.Properties;
using SysDebugger = System.Diagnostics.Debugger;
using SysDebug = System.Diagnostics.Debug;
using System.Windows.Threading;
using System.Resources;
using System.Collections.Generic;
using Microsoft.Win32;
using AppHelper;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp
{
    public class App : Application
    {
        public static string StartupPath
        {
            get
            {
                Uri uri = new Uri(Assembly.GetEntryAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.AbsolutePath);
                int iLen = path.LastIndexOf("/");
                return path.Substring(0, iLen);

            }

        }

        public static bool BeforeXP { get; private set; }

        /// <summary>The program's texts (the same lookup as MainWindow.GetText).</summary>
        public static Language CommonLanguage { get { return Language.Instance(); } }

        /// <summary>The virtual devices' test-signal state (the same as DataOperate.MacManage).</summary>
        public static MacInfo macInfo { get { return DataOperate.MacManage; } }

        /// <summary>Several channels may be picked at once (the product's ChannelMultiSelect).</summary>
        public static bool MultipleSelect { get { return AppCfg.CurrentAppConfig != null && AppCfg.CurrentAppConfig.ChannelMultiSelect; } }

        /// <summary>The consumer edition (App.config Consumption = 1): the lock dialog shows no password box.</summary>
        public static bool IsConsumption { get { return System.Configuration.ConfigurationManager.AppSettings["Consumption"] == "1"; } }

        /// <summary>Debug log of the program (Log writes to it too).</summary>
        public static System.IO.TextWriter LogApp = new DebugWriter();

        private class DebugWriter : System.IO.StringWriter
        {
            public override void WriteLine(string value) { Log(value); }
        }

        public App()
        {
        }

        private void OnMouseDown(object sender, RoutedEventArgs e)
        {
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs ex)
        {
            #region dotnet 异常  先cover 
            try
            {
                Log(ex.Exception.InnerException.Message);
            }
            catch (Exception expNet)
            {
                MessageBox.Show(Language.Instance().GetText("pleaseRestartTheSoftware") + " , " + $"Error at: {Environment.NewLine} " + expNet.Message + $"{Environment.NewLine}");
                Shutdown();
            }

            #endregion
        }

        public static void Log(params string[] str)
        {
            try
            {
                var precise = Assembly.GetExecutingAssembly();
                var fileInfo = FileVersionInfo.GetVersionInfo(precise.Location);
                for (int i = 0; i < str.Length; i++)
                    SysDebug.WriteLine($"{fileInfo.ProductName}: {fileInfo.FileVersion} {str[i]}");

            }
            catch (Exception) { }
        }

        internal List<string> GetVersionFromRegistry()
        {
            List<string> installedVersions = new List<string>();
            string registryKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";
            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(registryKey))
            {

                foreach (string versionKeyName in ndpKey.GetSubKeyNames())
                {
                    if (versionKeyName.StartsWith("v"))
                    {
                        RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);
                        string name = (string)versionKey.GetValue("Version", "");
                        string sp = versionKey.GetValue("SP", "").ToString();
                        string install = versionKey.GetValue("Install", "").ToString();
                        if (!string.IsNullOrEmpty(install))
                        {
                            if (!string.IsNullOrEmpty(sp) && install == "1")
                            {
                                installedVersions.Add(versionKeyName + " " + name + " SP" + sp);
                            }
                            else if (install == "1")
                            {
                                installedVersions.Add(versionKeyName + " " + name);
                            }
                        }
                        if (!string.IsNullOrEmpty(name))
                        {
                            continue;
                        }
                        foreach (string subKeyName in versionKey.GetSubKeyNames())
                        {
                            RegistryKey subKey = versionKey.OpenSubKey(subKeyName);
                            name = (string)subKey.GetValue("Version", "");
                            sp = subKey.GetValue("SP", "").ToString();
                            install = subKey.GetValue("Install", "").ToString();
                            if (!string.IsNullOrEmpty(install))
                            {
                                if (!string.IsNullOrEmpty(sp) && install == "1")
                                {
                                    installedVersions.Add(versionKeyName + " " + name + " SP" + sp);
                                }
                                else if (install == "1")
                                {
                                    installedVersions.Add(versionKeyName + " " + name);
                                }
                            }
                        }
                    }
                }
            }
            return installedVersions;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            #region System.Runtime.Versioning.TargetFrameworkAttribute
            string netV = Assembly.GetExecutingAssembly().GetCustomAttributes(
                typeof(System.Runtime.Versioning.TargetFrameworkAttribute), false)
                .Cast<System.Runtime.Versioning.TargetFrameworkAttribute>()
                .FirstOrDefault().FrameworkDisplayName;
            if (string.IsNullOrEmpty(netV))
            {
                MessageBox.Show("Please install .Net Framework 4.5.2");
                Environment.Exit(-1);
            }
            else
            {
                List<string> Versions = GetVersionFromRegistry();
                
                if (Versions.Find(c => !c.Contains("SP") && c.Contains("v4.5.2")) != null)
                {
                    Task.Factory.StartNew(() =>
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Current.Dispatcher.Invoke(new Action(() =>
                            {
                                MessageBox.Show("Please install SP 2 for .Net Framework 4.5.2.\n" +
                                                  "Failure to install SP 2 may cause the device display to fail when the image size is not adjusted correctly.");

                            }), null);
                        }
                        Environment.Exit(-1);
                    });
                    
                }
                else if (!FrameworkVersion.IsNet452OrLater(Versions))
                {
                    MessageBox.Show("Please install .Net Framework 4.5.2 or above .Net Framework.");
                    Environment.Exit(-1);
                }
            }

            #endregion

            // icons the dialogs look up by key (information, fail, warning)
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/WpfApp;component/src/Themes/Icons.xaml", UriKind.Relative) });
            base.OnStartup(e);
            if (!string.IsNullOrEmpty(WpfApp.Properties.Resources.Themes))
                AppThemes.CurrentTheme = AppThemes.GetTheme("Precise");
            // the product of this program (App.config ProName) among the Config resource's products
            AppCfg.CurrentAppConfig = AppCfg.GetAppConfig(AppCommon.ProName);

            if (!RunningInstance())
            {
                Environment.Exit(-1);
                return;
            }

            // the product data beside the program and the system settings, before the main window builds its menus
            AppCommon.InitiSystemSet(AppDomain.CurrentDomain.BaseDirectory);
            MainWindow mainWindow = new MainWindow();

            mainWindow.Show();
        }

        public static bool RunningInstance()
        {
            Process[] processes = Process.GetProcessesByName(
            Process.GetCurrentProcess().ProcessName);

            //Loop through the running processes in with the same name
            foreach (Process process in processes)
            {
                //Ignore the current process
                if (process.Id != Process.GetCurrentProcess().Id)
                {
                    //Make sure that the process is running from the exe file.
                    if (Assembly.GetExecutingAssembly().Location.Replace(
                      "/", @"\") == process.MainModule.FileName)
                    {
                        //Another instance is running.
                        return false;
                    }
                }
            }
            //No other instance was found.
            return true;
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.STAThreadAttribute()]
        public static void Main()
        {
            WpfApp.App app = new WpfApp.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
