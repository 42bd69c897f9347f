/*
 * Starts the WPF client and checks the launch before any window opens. The constructor sets up
 * log4net and logs exceptions from both the UI dispatcher and the AppDomain. OnStartup then stops
 * if another process already has the same name. It next reads an XML update descriptor from the
 * UpdateUrl setting and compares its version to this assembly's. When they differ and NotUpgrade
 * is false, AppUpdater.exe from the program folder is started and this process is killed;
 * otherwise normal startup runs.
 */
using System;
using System.Windows;
using SkyTaskClient.Https;
using System.Xml.Linq;
using System.IO;
using System.Diagnostics;
using SkyTaskClient.Helper;
using System.Reflection;
using System.Net;
using System.Runtime.InteropServices;

namespace SkyTaskClient
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        [DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        /// <summary>
        /// 强制升级开关
        /// </summary>
        private bool mandateUpgrade = false;

        /// <summary>
        /// 强制不升级开关(调试)
        /// </summary>
        private bool NotUpgrade = false;

        /// <summary>
        /// Runs before OnStartup, so logging and both exception hooks are already in place for the
        /// single-instance and update checks.
        /// </summary>
        public App()
        {
            try
            {
                // The relative path resolves against the current working directory, and
                // ConfigureAndWatch reapplies the settings whenever that file changes.
                log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo("Log4net.config"));//配置log4net日志

                Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;

                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
                CustomMessageBox.ShowMessageBox(PromptButton.Yes, ex.Message);
            }
        }

        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Instance.Log(e.Exception);
            // Marking the exception handled keeps the UI thread and the application running
            // instead of letting WPF end the process.
            e.Handled = true;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // An AppDomain-level exception cannot be cancelled here, so only logging is possible;
            // ToString keeps the exception type and stack trace in the log.
            Logger.Instance.Log(e.ExceptionObject.ToString());
        }

        //检测软件是否启动
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                Process current = Process.GetCurrentProcess();
                // The returned list includes this process, so a count above one means another
                // process with the same name is already running.
                if (Process.GetProcessesByName(current.ProcessName).Length > 1)
                {
                    CustomMessageBox.ShowMessageBox(PromptButton.Yes, "程序已经启动，请在任务栏小图标处打开！");
                    Shutdown();
                    return;
                }
                string versionNo = string.Empty;
                if (CheckUpdate(out versionNo))
                {
                    if (!NotUpgrade)
                    {
                        StartUpdate();

                        Shutdown();
                    }
                }
                // From here on the application ends when its main window closes, not when the last
                // window closes, which is WPF's default.
                ShutdownMode = ShutdownMode.OnMainWindowClose;
                base.OnStartup(e);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
            }
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        private bool CheckUpdate(out string versionNo)
        {
            bool result = false;
            string newVersion = string.Empty;
            WebClient client = new WebClient();
            string xmlUrl = System.Configuration.ConfigurationManager.AppSettings["UpdateUrl"];
            Version localVersion = Assembly.GetExecutingAssembly().GetName().Version;
            try
            {
                using (Stream stream = client.OpenRead(xmlUrl))
                {
                    XDocument xdoc = XDocument.Load(stream);
                    XElement root = xdoc.Element("UpdateInfo");
                    string serVersion = root.Element("Version").Value;
                    // A missing UpdateInfo, Version or MandateUpgrade element makes .Value throw,
                    // which ends in the catch below; MandateUpgrade text that is not a boolean
                    // leaves mandateUpgrade false.
                    bool.TryParse(root.Element("MandateUpgrade").Value, out mandateUpgrade);
                    if (!string.IsNullOrEmpty(serVersion))
                    {
                        Version onlineVersion = Version.Parse(serVersion);
                        if (onlineVersion != localVersion)
                        {
                            result = true;
                            newVersion = onlineVersion.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
                CustomMessageBox.ShowMessageBox(PromptButton.Yes, "检查更新失败,请重新下载最新版本！");
                // After shutdown is requested the method still returns false, so OnStartup skips
                // the update path.
                Shutdown();
            }
            versionNo = newVersion;
            return result;
        }

        /// <summary>
        /// 启动程序更新(开启升级程序直接结束主程序)
        /// </summary>
        private void StartUpdate()
        {
            // ApplicationBase is the folder holding the executable, so the updater is expected to
            // sit beside it.
            string path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "AppUpdater.exe";
            if (File.Exists(path))
            {
                Process.Start(path);
                Process.GetCurrentProcess().Kill();//完全结束当前进程，强制关闭，否则主程序未关闭所有文件锁保持不动升级
            }
            else
            {
                CustomMessageBox.ShowMessageBox(PromptButton.Yes, "升级程序遗失,请重新下载最新版本！");
                Shutdown();
            }
        }
    }
}
