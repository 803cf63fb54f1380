/*
 * Starts the desktop application: Main prepares Windows Forms and hands control to Run, which
 * registers product and license data, shows a splash screen and builds the plugin cache on a
 * worker thread while the UI thread keeps pumping messages. Run then applies a one-time startup
 * culture file, selects the profile, creates the system instances, configures crash reporting and
 * runs the main frame form, shutting the engine down however that ends. Component manager
 * callbacks update the splash progress, and a nested reporter decides plugin licenses from their
 * protection data.
 */
using System;

using System.Collections.Generic;

using System.Globalization;

using System.Reflection;

using System.Text;

using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Crash;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using Key;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Security.Permissions;

using MasterToolSafety.Splash;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.CodeMeter;

using SafetyToolOem;


namespace MasterToolSafety {
    public class Program {
        private Program() {
        }

        [STAThread]
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void Main(string[] args) {
            Control.CheckForIllegalCrossThreadCalls = false;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
            // Run returns after the frame closes or when profile selection fails; Exit(0) then
            // ends the process even if other foreground threads are still alive.
            new Program().Run(args);
            Environment.Exit(0);
        }

        /// <summary>
        /// Returning null supplies no assembly, so the runtime's normal load failure stands.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Only general exceptions are needed here")]
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        private void Run(string[] args) {
            SoftwareInformation.ProductName = OemCustom.Instance.ProductName;
            SoftwareInformation.CompanyName = OemCustom.Instance.CompanyName;
            SoftwareVersion.SetKeysVersionsAllowed(new string[] { "1.00", "1.01" });

            // The Lite entry has an empty code and is set as the default product for license keys.
            ProductInformation liteProduct = new ProductInformation(string.Empty, SoftwareInformation.ProductName, "Lite");
            ProductInformation professionalProduct = new ProductInformation("6003-730.0", SoftwareInformation.ProductName, "Professional");
            ProductInformation professionalUpgradeProduct = new ProductInformation("6003-731.8", SoftwareInformation.ProductName, "Professional");
            ProductInformation.Produtos = new ProductInformation[] { liteProduct, professionalProduct, professionalUpgradeProduct };
            LicenseKey.SetDefaultProduct(liteProduct);

            string cultureFile = string.Format(CultureInfo.InstalledUICulture, "{0}\\{1}\\CultureInfo.txt",
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                OemCustom.Instance.ProductIdentification);

            Splasher.Show(CultureInfo.InvariantCulture, "255; 216; 0");

            // The cache is built on its own thread while this loop calls DoEvents so the splash
            // keeps repainting; Run continues only once that thread ends, and the process exits
            // inside it when a restart is needed.
            Thread initThread = new Thread(new ThreadStart(InitializeComponentManager));
            initThread.Start();
            while (initThread.IsAlive) {
                Application.DoEvents();
            }

            if (File.Exists(cultureFile)) {
                string[] lines = File.ReadAllLines(cultureFile);
                int cultureId;
                // Only the first line is read, as an invariant integer culture identifier; an
                // unknown identifier throws an ArgumentException, which leaves the culture
                // settings as they were.
                if (lines.Length != 0 && int.TryParse(lines[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out cultureId)) {
                    try {
                        CultureInfo startupCulture = CultureInfo.GetCultureInfo(cultureId);
                        ComponentManager.Singleton.SameStartupCultureAsOS = false;
                        ComponentManager.Singleton.SpecificStartupCulture = startupCulture;
                    } catch (ArgumentException) {
                    }
                }
                // The file is deleted whether or not it held a usable value, so it affects only
                // this one start.
                File.Delete(cultureFile);
            }

            if (!ComponentManager.Singleton.SameStartupCultureAsOS) {
                Thread.CurrentThread.CurrentUICulture = ComponentManager.Singleton.SpecificStartupCulture;
            }
            // The UI language may follow the chosen culture, but the formatting culture is always
            // en-US, so numbers and dates are parsed and printed the same way on every system.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");

            // On failure the error has already been shown, and Run returns before system instances
            // or crash handling exist.
            if (!SetActiveProfile(args)) {
                return;
            }

            ComponentManager.Singleton.CreateSystemInstances(new CreateSystemInstancesCallback(OnCreateSystemInstances));
            SetCrashOptions();

            using (new Mutex(true, OemCustom.Instance.ProductName)) {
                try {
                    Form frameForm = null;
                    try {
                        Guid frameGuid = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
                        Splasher.SetStatusInfo(Strings.Program_Starting, 1, 1);
                        SystemInstances.Engine.Initialize();
                        SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance(frameGuid) as IFrame;
                        SystemInstances.Engine.UIReady += new EngineStateHandler(Engine_UIReady);
                        // The frame's window handle is mapped back to its Form so Shown can be
                        // hooked and the form passed to Application.Run.
                        frameForm = Control.FromHandle(((IWin32Window)SystemInstances.FrameForm).Handle) as Form;
                        frameForm.Shown += new EventHandler(Form_Shown);
                    } catch (Exception) {
                        Splasher.Close();
                        throw;
                    }

                    if (frameForm != null) {
                        Application.Run(frameForm);
                    }
                } finally {
                    SystemInstances.Engine.Shutdown();
                }
            }
        }

        private void Form_Shown(object sender, EventArgs e) {
            (sender as Form).Activate();
        }

        private void Engine_UIReady() {
            Splasher.Close();
            // Once the UI is ready, the license command runs as a batch with no arguments, but
            // only when the license is invalid and configuring it has not been tried yet.
            if (!SoftwareInformation.Instance.License.IsValid && !new License.LicenseInfo().AlreadyTryConfigLicense) {
                SystemInstances.Engine.CommandManager.GetCommand(License.Constants.LicenseCommandGuid).ExecuteBatch(new string[0]);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Only general exceptions are needed here")]
        private bool SetActiveProfile(string[] args) {
            string profileName = OemCustom.Instance.ProductName;
            // Only the first argument is checked, case-insensitively; "--profile=Test" selects
            // Test, because the prefix is 10 characters long. Without it the product name is used.
            if (args != null && args.Length != 0 && args[0].StartsWith("--profile=", StringComparison.OrdinalIgnoreCase)) {
                profileName = args[0].Substring(10);
            }

            try {
                ComponentManager.Singleton.ActiveProfileName = profileName;
            } catch {
                Splasher.Close();
                VeltebexMessageBox.ShowError(string.Format(CultureInfo.InvariantCulture, Strings.Program_ProfileError, profileName));
                return false;
            }
            return true;
        }

        private void SetCrashOptions() {
            CrashCustom.ProductName = OemCustom.Instance.ProductName;
            CrashCustom.SupportContact = Strings.Program_ContactSupportUrl;
            CrashCustom.ProductLogo = OemCustom.Instance.ProductIcon.ToBitmap();
            // Unhandled exceptions go to the engine's message service through VeltebexMessageBox,
            // and crash reports take their attachments from MasterToolExtraFiles.
            HandleExceptions.BindUnhandleExceptionsEvents(new Action<string>(VeltebexMessageBox.ShowError));
            CrashCustom.CrashExtraFiles = new MasterToolExtraFiles();
            CrashCustom.ProductAssembly = Assembly.GetExecutingAssembly();
            CrashCustom.AddShowExceptionAsMessage(typeof(UnauthorizedAccessException));
            CrashCustom.AddShowExceptionAsMessage(typeof(DeviceNotConnectedException));
            CrashCustom.AddShowExceptionAsMessage(typeof(System.Runtime.InteropServices.ExternalException));
            CrashCustom.AddShowExceptionAsMessage(typeof(CancelledByUserException));
            CrashCustom.AddShowExceptionAsMessage(typeof(GWNotConnectedException));
        }

        private void InitializeComponentManager() {
            Splasher.SetStatusInfo(Strings.Program_InitializingComponentManager, 0, 1);
            ComponentManager componentManager = new ComponentManager5();
            bool restartRequired = false;
            componentManager.InitializePlugInCache(new InitializePlugInCacheCallback(OnInitializePluginCache), (ILicensingInitializationReporter)new LicensingInitializationReporter(), ref restartRequired);
            // The executable is launched again with the current arguments, minus the first, which
            // is the program path, each passed through QuoteArgument; this process then exits at
            // once.
            if (restartRequired) {
                List<string> arguments = new List<string>(Environment.GetCommandLineArgs());
                arguments.RemoveAt(0);
                if (arguments.Count == 0) {
                    Process.Start(Application.ExecutablePath);
                } else {
                    Process.Start(Application.ExecutablePath, string.Join(" ", arguments.ConvertAll<string>(QuoteArgument).ToArray()));
                }
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Quotes one argument for Windows command-line parsing. Non-empty text with no space, tab
        /// or quote is returned unchanged. Otherwise a run of backslashes is doubled plus one
        /// before a quote, kept as it is before other characters, and doubled at the end before the
        /// closing quote. E.g. C:\my dir\ becomes "C:\my dir\\", say "hi" becomes "say \"hi\"", and
        /// an empty string becomes "".
        /// </summary>
        private static string QuoteArgument(string argument) {
            if (argument.Length > 0 && argument.IndexOfAny(new char[] { ' ', '\t', '"' }) < 0) {
                return argument;
            }
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in argument) {
                if (c == '\\') {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                sb.Append(c);
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        private void OnInitializePluginCache(string fileName, int currentPlugin, int totalPlugins) {
            Splasher.SetStatusInfo(Strings.Program_InitPluginCache, currentPlugin, totalPlugins);
        }

        private void OnCreateSystemInstances(PlugInName name, Guid typeGuid, int currentType, int totalTypes) {
            // A null plugin name gives an empty title in the loading message.
            string title = string.Empty;
            if (name != null) {
                title = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(name).Title;
            }
            Splasher.SetStatusInfo(string.Format(CultureInfo.InvariantCulture, Strings.Program_Loading, title), currentType, totalTypes);
        }

        private static class VeltebexMessageBox {
            public static void ShowError(string errorMessage) {
                SystemInstances.Engine.MessageService.Error(errorMessage);
            }
        }

        private class LicensingInitializationReporter : ILicensingInitializationReporter2, ILicensingInitializationReporter {
            public ReporterUsage Usage { get; set; }

            /// <summary>
            /// Throws on a null plugin or null protection data. Otherwise it returns true only when
            /// the first entry is "CodeMeter" and the dongle lookup succeeds. Entries 1 and 2 are
            /// parsed as the two codes, entries 3 and 4 are not read, and entries from index 5 on
            /// are scanned for AllowNetwork.
            /// </summary>
            public bool CheckLicense(PlugInInformation plugInInfo) {
                if (plugInInfo == null) {
                    throw new ArgumentNullException("plugInInfo");
                }
                if (plugInInfo.LicenseProtectionData == null) {
                    throw new ArgumentNullException("plugInInfo.LicenseProtectionData");
                }

                if (plugInInfo.LicenseProtectionData.Length != 0 && plugInInfo.LicenseProtectionData[0] == "CodeMeter") {
                    try {
                        uint firmCode = uint.Parse(plugInInfo.LicenseProtectionData[1]);
                        uint productCode = uint.Parse(plugInInfo.LicenseProtectionData[2]);
                        bool allowNetwork = false;
                        for (int i = 5; i < plugInInfo.LicenseProtectionData.Length; i++) {
                            if (plugInInfo.LicenseProtectionData[i].Equals("AllowNetwork")) {
                                allowNetwork = true;
                            }
                        }
                        // The found object is disposed at once, since only the lookup's success
                        // matters; a parse error, a missing entry or a failed lookup throws and
                        // ends in false.
                        using (CodeMeterDongle.FindByProductCode(firmCode, productCode, allowNetwork, false)) {
                            return true;
                        }
                    } catch {
                    }
                }
                return false;
            }

            public bool ReportMissingLicenses(IEnumerable<PlugInInformation> plugInInfos) {
                return false;
            }
        }
    }
}
