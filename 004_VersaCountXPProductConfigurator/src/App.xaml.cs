/*
 * Starts the configurator. It refuses to run beside another process of the same name. It hands a
 * "/u=" argument to msiexec for uninstalling and then exits. It fills in a default configuration
 * folder when none is set, applies the configured culture and takes an optional .tprj path from
 * the first argument. It then shows a splash window while the Unity bootstrapper loads modules and
 * builds the shell, and closes the splash once Run returns. The helper checks log and swallow
 * their own errors, so a failure in them lets startup go on.
 */
using System;
using System.Windows;
using Infrastructure.Services;
using System.Threading;
using VersaCountXPProductConfigurator.Properties;
using System.Globalization;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Infrastructure;
using Microsoft.Win32;
using System.IO;
using Constants = Infrastructure.Constants;

namespace VersaCountXPProductConfigurator
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App:Application
    {
        /// <summary>
        /// The instance and uninstall checks run before base.OnStartup and before any window
        /// exists. SetResourceManager runs before the bad-argument message, so that message can use
        /// the chosen language.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                CheckApplicationInstance();
                CheckApplicationUninstall();
                base.OnStartup(e);
                // A blank or whitespace-only setting is replaced by "Configurations\" appended
                // directly to the base directory, and that folder is created first if it is
                // missing.
                if (string.IsNullOrEmpty(ApplicationSettings.DefaultConfigurationPath.Trim()))
                {
                    if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory +
                        "Configurations\\"))
                    {
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory +
                          "Configurations\\");
                    }
                    ApplicationSettings.DefaultConfigurationPath = AppDomain.CurrentDomain.BaseDirectory +
                          "Configurations\\";
                }
                SetResourceManager();
                if(e.Args.Length>0)
                {
                    string fileName = e.Args[0];
                    // Only the first argument is examined, and the extension test ignores case, so
                    // "Line1.TPRJ" is accepted. Any other argument shows an error and ends the
                    // process with exit code 0.
                    if(fileName.EndsWith(".tprj",StringComparison.OrdinalIgnoreCase))
                    {
                        Constants.MelvadexConstants.CurrentConfigurationPath = fileName;
                    }
                    else
                    {
                        MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_MSG5"),
                            LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                            MessageBoxButton.OK, MessageBoxImage.Error);
                        Environment.Exit(0);
                    }
                }
                // Explicit shutdown keeps the application alive when the splash closes before the
                // shell exists; Bootstrapper.CreateShell switches this to OnMainWindowClose.
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                SplashView splash = new SplashView();
                splash.WindowStyle = WindowStyle.None;
                splash.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                splash.Show();
                // WPF makes the first window created the main window. Clearing it here lets the
                // shell take that role, so closing the splash does not count as closing the main
                // window.
                Application.Current.MainWindow = null;
                Logging.ConfigureLogger();
                Bootstrapper bootstrapper = new Bootstrapper();
                bootstrapper.Run();
                // Run has already resolved and shown the shell at this point, so the application
                // is not left without a window.
                splash.Close();
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexExp)
            {
                // Startup failures are logged and end the application, which the explicit
                // shutdown mode would otherwise keep running behind the splash.
                Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
                Application.Current.Shutdown();
            }
        }
        void CheckApplicationUninstall()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                string[] args = Environment.GetCommandLineArgs();
                foreach (string s in args)
                {
                    string[] argumentParts = s.Split('=');
                    // An element such as "/U={ABC}" matches case-insensitively. A bare "/u" has no
                    // second part, so indexing it throws; the general catch logs that and startup
                    // goes on.
                    if ((argumentParts[0].ToLower(CultureInfo.InvariantCulture) == "/u"))
                    {
                        string productID = argumentParts[1];
                        string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
                        Process processUninstall = new Process();
                        processUninstall.StartInfo.FileName = systemDir + @"\msiexec.exe";
                        processUninstall.StartInfo.Arguments = @" /x " + "\"" + productID.Replace("\"", string.Empty) + "\"";
                        processUninstall.Start();
                        // msiexec is started from the system folder with /x and the quote-stripped
                        // product code, and the process exits without waiting for it.
                        Environment.Exit(0);
                    }
                }
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexExp)
            {
                Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
        /// <summary>
        /// Another instance is detected when more than one process shares this process's name.
        /// English text is passed as the message's second argument, and the process exits before
        /// the splash or any other window is created.
        /// </summary>
        void CheckApplicationInstance()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                if (Process.GetProcessesByName(currentProcess.ProcessName).Length > 1)
                {
                    MessageBox.Show(LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL118",
                        "Application is already running."),
                        LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL59"),
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    Environment.Exit(0);
                    return;
                }
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexExp)
            {
                Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
        void SetResourceManager()
        {
            Logging.StartMethod(this, MethodInfo.GetCurrentMethod().Name);
            try
            {
                LocalizedStrings.CreateLanguageManager();
                // Only the current thread's CurrentCulture is set, and the splash and shell are
                // later built on this thread. An unknown culture name makes the CultureInfo
                // constructor throw; the general catch logs it and startup continues.
                LocalizedStrings.CurrentLanguage = new CultureInfo(ApplicationSettings.Language);
                Thread.CurrentThread.CurrentCulture = LocalizedStrings.CurrentLanguage;
                Logging.EndMethod(this, MethodInfo.GetCurrentMethod().Name);
            }
            catch (MelvadexException melvadexExp)
            {
                Logging.LogMessages(this, melvadexExp.Melvadex772ErrorMessage, Logging.MelvadexMessageType.Error);
            }
            catch (Exception ex)
            {
                Logging.LogMessages(this, ex.Message, Logging.MelvadexMessageType.Error);
            }
        }
    }
}
