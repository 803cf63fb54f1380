/*
 * Starts the application either as a windowed program with a splash screen or, when the no-UI
 * command-line switch is present, as a console host. Main hooks an assembly resolver and sets DPI,
 * product identity and a version remapper, then Run picks RunUI or RunNoUI. Both paths build a
 * ComponentManager5 in InitializeComponentManager, set the active profile, create the system
 * instances, initialize the engine and attach the frame, and shut the engine down in a finally
 * block. The _componentManager field is shared by these steps, so InitializeComponentManager must
 * finish before any of them reads it; the UI path waits on its worker thread for this.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using CodeBase;
using CodeBase.Customization;
using CodeBase.Helper;
using CodeBase.ThreeS.Utilities;
using Key;
using MasterTool.ElreviaLicensing;
using MasterTool.Properties;
using Microsoft.Win32.SafeHandles;
using NetExtensions;
using PELTELOR.ElreVia.PInvoke;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Utility;
using Waa.Resources;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.UserManagement;
using Waa.Utilities;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace MasterTool
{
  public class Program
  {
    /// <summary>
    /// Created in RunUI with the product name as its name and initially owned, and disposed when
    /// the using block around the message loop exits.
    /// </summary>
    private static Mutex appMutex;
    /// <summary>
    /// Standard handles read in InitializeConsoleHandles, used only by the no-UI path.
    /// </summary>
    private static SafeFileHandle _stdErr;
    private static SafeFileHandle _stdIn;
    private static SafeFileHandle _stdOut;

    /// <summary>
    /// Type GUID of the frame that both run paths ask the component manager to create and assign to
    /// the engine.
    /// </summary>
    private static readonly Guid EngineFrameGuid = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
    /// <summary>
    /// Text-severity messages whose category carries this type GUID go to standard output in
    /// OnMessageAdded; all other messages go to standard error.
    /// </summary>
    private static readonly Guid GuidScriptMessageCategory = new Guid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}");

    /// <summary>
    /// Assigned by InitializeComponentManager, which in the UI path runs on a separate thread; read
    /// afterward by the culture, profile and system-instance steps.
    /// </summary>
    private ComponentManager5 _componentManager;

    /// <summary>
    /// Only Main creates an instance, so Run and its handlers can use the instance field.
    /// </summary>
    private Program()
    {
    }

    /// <summary>
    /// The resolver is hooked before any other call so later types can load from the shared
    /// binaries folder, and product setup and version remapping happen before Run touches options.
    /// Any exception that escapes is saved to a crash file, breaking into an attached debugger
    /// first; Environment.Exit(0) is reached only when Run returns normally.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "Only general exceptions are needed here")]
    public static void Main(string productCode)
    {
      try
      {
        AssemblyResolver resolver = new AssemblyResolver();
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler((s, e) =>
            { return resolver.TryResolve(e.Name); });

        string installedExecutablePath = Assembly.GetEntryAssembly().Location;
        InstallHelper.SetDpi(installedExecutablePath);
        PositionHelperWrapper.SetPositionHelper(new PositionHelper());
        SetupProduct(productCode);
        RemapVersions();
        Program myProgram = new Program();
        myProgram.Run();
        Environment.Exit(0);
      }
      catch (Exception exception)
      {
        if (Debugger.IsAttached)
        {
          Debugger.Break();
        }
        Crash.CrashReport.AutoSaveExceptionFile(exception);
      }
    }

    /// <summary>
    /// The Conditional attribute keeps calls to this only in DEBUG builds; a null or blank name is
    /// rejected by the contract check before OEMFileName changes.
    /// </summary>
    [Conditional("DEBUG")]
    public static void SetOemFile(string oemFileName)
    {
      Contracts.RequireArgNotNullOrWhiteSpace(oemFileName, "oemFileName");

      Oem.OEMFileName = oemFileName;
    }

    /// <summary>
    /// Fixed splash layout: each Point places a text item or the progress bar on the background
    /// image, and fore colors not set here keep the white defaults from SplashOptions.
    /// </summary>
    public static void SetUserInterfaceForMT8500()
    {
      SplashOptions options = new SplashOptions
      {
        CurrentJobLocation = new Point(49, 303),
        LicenseInfoLocation = new Point(470, 217),
        ModelLocation = new Point(367, 161),
        ProgressBarLocation = new Point(49, 320),
        VersionLocation = new Point(368, 178),
        BackgroundImage = Resources.SplashScreen_2013_revb,
        FormTextName = MasterToolOEMCustomization.Options.ProductName,
        ProgressBarColor = Color.FromArgb(192, 192, 192),
        FormIcon = Icons.MasterToolIECXE
      };

      CommonSplashFactory splashFactory = new CommonSplashFactory(options);

      SetUserInterface(options.FormIcon, splashFactory);
    }

    /// <summary>
    /// Same layout scheme as the other product but with black text for all four labels and a
    /// different background, progress color and icon.
    /// </summary>
    public static void SetUserInterfaceForBcsTools()
    {
      SplashOptions options = new SplashOptions
      {
        CurrentJobLocation = new Point(49, 275),
        ProgressBarLocation = new Point(49, 292),
        ModelLocation = new Point(376, 111),
        LicenseInfoLocation = new Point(479, 167),
        VersionLocation = new Point(377, 128),
        ModelForeColor = Color.Black,
        VersionForeColor = Color.Black,
        LicenseInfoForeColor = Color.Black,
        CurrentJobForeColor = Color.Black,
        ProgressBarColor = Color.FromArgb(0, 167, 147),
        BackgroundImage = Resources.SplashScreenWeldera,
        FormTextName = MasterToolOEMCustomization.Options.ProductName,
        FormIcon = Icons.BCSTools
      };

      CommonSplashFactory splashFactory = new CommonSplashFactory(options);

      SetUserInterface(options.FormIcon, splashFactory);
    }

    /// <summary>
    /// The one icon is used for the product icon, the form icon and the splash; the title comes
    /// from the OEM product name, so ConfigureCustomization must already have run.
    /// </summary>
    public static void SetUserInterface(Icon icon, ISplashFactory splashFactory)
    {
      ProductOEMCustomization.Icon = icon;
      ProductOEMCustomization.FormIcon = icon;

      Splasher.SplashSetup = new SplashSetup
      {
        Factory = splashFactory,
        Icon = icon,
        Title = MasterToolOEMCustomization.Options.ProductName
      };
    }

    /// <summary>
    /// SoftwareInformation and the OEM customization are set up before ProductDef because the
    /// company and product names passed to ProductDef are read from that customization. The
    /// language passed is always empty.
    /// </summary>
    private static void SetupProduct(string productCode)
    {
      string language = string.Empty;
      string productPath = AssemblyHelper.GetFilePath(Assembly.GetEntryAssembly());
      SoftwareInformation.Setup(productPath);
      MasterToolOEMCustomization.ConfigureCustomization();
      string companyName = ProductOEMCustomization.IsVeltebex ? "Veltebex" : "Weldera Electronics";
      string productName = ProductOEMCustomization.Name;
      ProductDef.Setup(productCode, productName, companyName, productPath, language);
    }

    /// <summary>
    /// DEBUG-only: when the dev config has a ParallelInstall entry, the caller's string is replaced
    /// by that value prefixed with one space, so a value X gives " X"; otherwise the string is left
    /// as passed.
    /// </summary>
    [Conditional("DEBUG")]
    private static void ReloadParallelInstall(ref string parallelInstall)
    {
      string parallelInstallOption = DevSetup.ReadConfig("ParallelInstall");

      if (parallelInstallOption != null)
      {
        parallelInstall = " " + parallelInstallOption;
      }
    }

    private static void RemapVersions()
    {
      //Fix for 3.30.0.0 applications reading general option, due to
      //wrong version number was obtained from assembly in
      //installation packaging
      Version fix330WrongVersion = new Version("3.30.301.0");
      Version fix330RightVersion = new Version("3.30.300.0");
      // The remapper returns the replacement only on an exact version match and null for any other
      // version.
      VersionRemappers.AddVersionRempapper((Version version) => version == fix330WrongVersion ? fix330RightVersion : null);
    }

    /// <summary>
    /// Used only by the no-UI path. The handles are read before AttachConsole(-1), which attaches
    /// to the parent process's console, and each valid one is then set back as the standard handle;
    /// invalid handles are skipped.
    /// </summary>
    private static void InitializeConsoleHandles()
    {
      _stdIn = Kernel32.GetStdHandle(StdHandleType.StdInputHandle);
      _stdOut = Kernel32.GetStdHandle(StdHandleType.StdOutputHandle);
      _stdErr = Kernel32.GetStdHandle(StdHandleType.StdErrorHandle);

      Kernel32.AttachConsole(-1);
      if (!_stdIn.IsInvalid)
      {
        Kernel32.SetStdHandle(StdHandleType.StdInputHandle, _stdIn);
      }
      if (!_stdOut.IsInvalid)
      {
        Kernel32.SetStdHandle(StdHandleType.StdOutputHandle, _stdOut);
      }
      if (!_stdErr.IsInvalid)
      {
        Kernel32.SetStdHandle(StdHandleType.StdErrorHandle, _stdErr);
      }
    }

    /// <summary>
    /// Routes each engine message to the console: Text-severity messages from the script category
    /// print their text alone on standard output, and everything else goes to standard error as
    /// "category: severity: text".
    /// </summary>
    private static void OnMessageAdded(IMessageCategory category, IMessage message)
    {
      if (message.Severity == Severity.Text)
      {
        // A category with no TypeGuid attribute gives null and falls through to the error stream.
        TypeGuidAttribute attr = TypeGuidAttribute.FromObject(category);
        if (attr != null && GuidScriptMessageCategory.Equals(attr.Guid))
        {
          Console.WriteLine(message.Text);
          return;
        }
      }
      Console.Error.WriteLine("{0}: {1}: {2}", category.Text, message.Severity, message.Text);
    }

    /// <summary>
    /// Best-effort delete: a missing file is skipped and access or I/O failures are swallowed, so
    /// callers never fail on this cleanup.
    /// </summary>
    private static void TryDeleteFile(string filePath)
    {
      if (File.Exists(filePath))
      {
        try
        {
          File.Delete(filePath);
        }
        catch (UnauthorizedAccessException) { }
        catch (IOException) { }
      }
    }

    /// <summary>
    /// Each *.import.opt file in the common application folder is streamed into option storage and
    /// then deleted, so it is imported once. A failure opening or importing a file is not caught
    /// here and stops the loop, leaving that file and any later ones in place.
    /// </summary>
    private static void ImportOptions()
    {
      IOptionStorage4 optionStorage = (IOptionStorage4)SystemInstances.OptionStorage;
      // Mended for this build: no common application folder (nothing installed it) means nothing to import.
      if (!Directory.Exists(ProductDef.CommonApplicationFolder)) return;
      foreach (var file in Directory.GetFiles(ProductDef.CommonApplicationFolder, "*.import.opt"))
      {
        using (FileStream fs = File.OpenRead(file))
        {
          optionStorage.Import(fs);
        }
        TryDeleteFile(file);
      }
    }

    /// <summary>
    /// Writes the default projects folder under the user option root key only when the named value
    /// is missing: for ArrayList it becomes a one-item list, for string it is stored directly, and
    /// any other type stores nothing. A null key also stores nothing.
    /// </summary>
    private static void InsertDefaultPathInSubKey(string rootKeyGuid, string subKeyName, Type subKeyType)
    {
      var key = AP.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(rootKeyGuid);
      if (key == null || key.HasValue(subKeyName, subKeyType))
      {
        return; // do nothing if sub key exists to save a unnecessary cpu time
      }

      // Reached only when the value is missing, which matters because this call creates the folder
      // as a side effect.
      var projdefaultPath = GetProjDefaultPath();
      if (subKeyType == typeof(ArrayList))
      {
        key[subKeyName] = new ArrayList { projdefaultPath };
        return;
      }

      if (subKeyType == typeof(string))
      {
        key[subKeyName] = projdefaultPath;
      }
    }

    /// <summary>
    /// Resolves to a Projects folder under the user's Documents folder, creating it when absent.
    /// </summary>
    private static string GetProjDefaultPath()
    {
      string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Projects");
      if (!Directory.Exists(path))
      {
        Directory.CreateDirectory(path);
      }
      return path;
    }

    /// <summary>
    /// Starts a new process of this executable with the same arguments, skipping index 0, which
    /// holds the executable path; the rest are joined with single spaces.
    /// </summary>
    private static void ReloadApplication()
    {
      var arguments = Environment.GetCommandLineArgs().Skip(1).ToArray();
      if (arguments.Length > 0)
      {
        Process.Start(Application.ExecutablePath, string.Join(" ", arguments));
      }
      else
      {
        Process.Start(Application.ExecutablePath);
      }
    }

    private void CatchUnhandleException()
    {
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
    }

    /// <summary>
    /// Chooses the console path when the no-UI switch is on the command line, else the windowed
    /// path.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    private void Run()
    {
      if (ProductCommandLine.ContainsSwitchNoUI)
      {
        RunNoUI();
      }
      else
      {
        RunUI();
      }
    }

    /// <summary>
    /// Console path: console handles and the exit-on-unhandled-exception handler come first, then
    /// the component manager is built on this thread. The UI culture comes from the culture option
    /// when given, exiting with code 1 on an unknown name, otherwise from the manager's startup
    /// culture when it differs from the OS. A missing profile option or a profile the manager
    /// rejects also exits with code 1.
    /// </summary>
    private void RunNoUI()
    {
      InitializeConsoleHandles();

      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledExceptionNoUI);

      InitializeComponentManager();

      string optionCulture = ProductCommandLine.OptionCulture;
      if (optionCulture != null)
      {
        try
        {
          Thread.CurrentThread.CurrentUICulture = new CultureInfo(optionCulture);
        }
        catch (Exception exception)
        {
          Console.Error.WriteLine(exception.Message);
          Environment.Exit(1);
          throw;
        }
      }
      else
      {
        if (!_componentManager.SameStartupCultureAsOS)
        {
          Thread.CurrentThread.CurrentUICulture = _componentManager.SpecificStartupCulture;
        }
      }

      string optionProfileName = ProductCommandLine.OptionProfileName;
      if (optionProfileName == null)
      {
        Console.Error.WriteLine("Please specify a profile!");
        Environment.Exit(1);
      }

      try
      {
        _componentManager.ActiveProfileName = ProductDef.ProfileName;
      }
      catch
      {
        string errMsg = string.Format(CultureInfo.InvariantCulture, "Invalid profile: {0}.", optionProfileName);
        Console.Error.WriteLine(errMsg);
        Environment.Exit(1);
        throw;
      }

      // Creates the engine and other system instances; the callback only reports progress to the
      // splash status.
      _componentManager.CreateSystemInstances(OnCreateSystemInstances);

      try
      {
        // The message service and MessageAdded handler are attached before Initialize and before
        // the frame is created, so messages raised by those steps pass through OnMessageAdded.
        IEngine2 engine2 = (IEngine2)SystemInstances.Engine;
        engine2.SetMessageService(new MessageService());
        SystemInstances.MessageStorage.MessageAdded += OnMessageAdded;
        SystemInstances.Engine.Initialize();
        SystemInstances.Engine.Frame = _componentManager.CreateInstance<IFrame>(EngineFrameGuid);
        IEngine7 engine7 = (IEngine7)SystemInstances.Engine;
        // Signals the engine that the console host is ready, once the frame exists.
        engine7.ReportConsoleReady();
      }
      catch (Exception exception)
      {
        string errMsg = "Frame instantiation failed: {0}";
        Console.Error.WriteLine(string.Format(CultureInfo.InvariantCulture, errMsg, exception.Message));
        SystemInstances.Engine.Shutdown();
        throw;
      }
      finally
      {
        // The engine is shut down whether setup succeeded or failed.
        SystemInstances.Engine.Shutdown();
      }
    }

    /// <summary>
    /// Windowed path: crash handling and the splash come first, the component manager is built on a
    /// worker thread while this thread pumps messages, then culture, profile, system instances,
    /// crash options and the engine follow in that order. A false result from SetActiveProfile ends
    /// startup before any system instance exists.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "Only general exceptions are needed here")]
    private void RunUI()
    {
      // en-US is used for the splash and as this thread's formatting culture, while the UI culture
      // comes from the component manager.
      CultureInfo originalCultureEn = CultureInfo.GetCultureInfo("en-US");
      // The worker running InitializeComponentManager updates the splash created on this thread,
      // so the cross-thread check is turned off.
      Control.CheckForIllegalCrossThreadCalls = false;

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Crash.CrashReport.ExceptionPath = ProductDef.ProductPathComponent + " " + ProductDef.CompanyName;
      // Crash messages go to the engine's message service, and the crash report gets the primary
      // project path, or null when no project is open.
      Crash.HandleExceptions.SetCallbacks(
          m => AP.Engine.MessageService.Error(m),
          () => AP.PrimaryProject?.Path);
      Crash.HandleExceptions.BindUnhandleExceptionsEvents();

      Splasher.Show(originalCultureEn);
      // _componentManager is null until this thread assigns it, so nothing below may read it
      // before the wait loop ends.
      Thread initComponentManager = new Thread(InitializeComponentManager);
      initComponentManager.Start();

      // Wait until InitializeComponentManager is finished.
      while (initComponentManager.IsAlive)
      {
        // DoEvents keeps the splash painting; the loop polls IsAlive rather than blocking on Join.
        Application.DoEvents();
      }

      // DIAG-3101: Allow installer to set new default startup culture
      string cachedDefaultCultureFilePath = Path.Combine(ProductDef.CommonApplicationFolder, "DefaultStartupCulture.txt");
      string installerCachedCultureFilePath = Path.Combine(ProductDef.CommonApplicationFolder, "CultureInfo.txt");

      // The first line must be an integer LCID, for example 1033 for en-US. It becomes the startup
      // culture and is saved to DefaultStartupCulture.txt. The file is deleted whether it parsed
      // or not, so it is read once. An LCID with no culture is ignored.
      if (File.Exists(installerCachedCultureFilePath))
      {
        try
        {
          string[] lines = File.ReadAllLines(installerCachedCultureFilePath);
          int cultureInfoLcid;
          // For example, a first line of "1031" parses to 1031 and becomes the specific startup
          // culture; a non-integer first line or an empty file changes nothing, though the file is
          // still deleted.
          if (lines.Length > 0 && int.TryParse(lines[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out cultureInfoLcid))
          {
            CultureInfo startupCulture = CultureInfo.GetCultureInfo(cultureInfoLcid);
            _componentManager.SameStartupCultureAsOS = false;
            _componentManager.SpecificStartupCulture = startupCulture;
            using (StreamWriter writer = File.CreateText(cachedDefaultCultureFilePath))
              writer.WriteLine(cultureInfoLcid.ToString(CultureInfo.InvariantCulture));
          }
        }
        catch (ArgumentException)
        {
          // An LCID with no culture leaves the startup culture unchanged.
        }
        finally
        {
          TryDeleteFile(installerCachedCultureFilePath);
        }
      }

      // Applies whatever startup culture the manager holds, including one just taken from the
      // installer file.
      Thread.CurrentThread.CurrentUICulture = _componentManager.SpecificStartupCulture;
      Thread.CurrentThread.CurrentCulture = originalCultureEn;

      if (SetActiveProfile() == false)
      {
        return;
      }

      // Runs only after the profile has been set successfully.
      _componentManager.CreateSystemInstances(OnCreateSystemInstances);

      // Crash options read the OEM file path and form icon, both set up earlier during product
      // setup and SetUserInterface.
      SetCrashOptions();

      using (appMutex = new Mutex(true, ProductOEMCustomization.Name))
      {
        try
        {
          Form frameForm = null;
          try
          {
            Splasher.SetStatusInfo(Strings.Program_Starting, 1, 1);
            // The engine is initialized before its frame is created, and the frame must exist
            // before its window can own message boxes or be found as a Form.
            SystemInstances.Engine.Initialize();
            SystemInstances.Engine.Frame = _componentManager.CreateInstance<IFrame>(EngineFrameGuid);
            Utility.VeltebexMessageBox.WindowOwner = (IWin32Window)SystemInstances.FrameForm;
            PackageManagerHelper.SuppressProductRatingWindow();
            // UIReady later opens any command-line file and closes the splash.
            SystemInstances.Engine.UIReady += Engine_UIReady;

            // Options are imported and default paths inserted after the frame exists and before
            // the message loop starts.
            ImportOptions();
            InsertDefaultPathInSubKey("{A45C4DEC-304A-491c-BB07-0413896AA152}", "NewProjectLocations", typeof(ArrayList));
            InsertDefaultPathInSubKey("{E93963DB-3847-4430-AD38-685BBD450300}", "ExtractProjectLocation", typeof(string));
            // store reference to frame form before starting message loop
            frameForm = Control.FromHandle(((IWin32Window)SystemInstances.FrameForm).Handle) as Form;
            frameForm.Shown += Form_Shown;
          }
          catch (Exception exception)
          {
            // On a setup failure the splash is closed and the error rethrown to the outer handler,
            // which shows the crash dialog.
            Splasher.Close();
            Console.WriteLine("Unable to instantiate frame: {0}", exception.Message);
            throw;
          }

          // run the message loop until application quit is requested
          if (frameForm != null)
          {
            Application.Run(frameForm);
          }
        }
        catch (Exception exception)
        {
          // Any exception from setup or from the message loop ends in the crash report dialog
          // instead of leaving RunUI.
          Crash.HandleExceptions.ShowCrashReportDialog(exception);
        }
        finally
        {
          SystemInstances.Engine.Shutdown();
        }
      }
    }

    /// <summary>
    /// Fills the crash reporter's product name, logo, support contact, extra files and assembly
    /// from the OEM customization, and registers six exception types with
    /// AddShowExceptionAsMessage.
    /// </summary>
    private static void SetCrashOptions()
    {
      var customization = new OEMCustomization(CodeBase.Customization.Oem.OemFilePath);
      Crash.CrashCustom.ProductName = ProductOEMCustomization.Name;
      Crash.CrashCustom.ProductLogo = ProductOEMCustomization.FormIcon.ToBitmap();
      Crash.CrashCustom.SupportContact = customization.ContactSupportUrl;
      Crash.CrashCustom.CrashExtraFiles = new MasterToolExtraFiles();
      Crash.CrashCustom.ProductAssembly = Assembly.GetEntryAssembly();
      Crash.CrashCustom.AddShowExceptionAsMessage(typeof(UnauthorizedAccessException));
      Crash.CrashCustom.AddShowExceptionAsMessage(typeof(DeviceNotConnectedException));
      Crash.CrashCustom.AddShowExceptionAsMessage(typeof(ExternalException));
      Crash.CrashCustom.AddShowExceptionAsMessage(typeof(CancelledByUserException));
      Crash.CrashCustom.AddShowExceptionAsMessage(typeof(GWNotConnectedException));
      Crash.CrashCustom.AddShowExceptionAsMessage(typeof(PermissionNotGrantedException));
    }

    /// <summary>
    /// Brings the main form to the foreground when it is first displayed.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
      (sender as Form).Activate();
    }

    /// <summary>
    /// The splash is closed only after the optional command-line file has been opened, so it stays
    /// up during that load.
    /// </summary>
    private void Engine_UIReady()
    {
      // Open startup file, given from command line
      if (ProductCommandLine.OptionFilePath != null)
      {
        AP.CommandMgr.ExecuteCommand(CodeBase.Guids.CommandGuids.OpenCommandGuid, new string[] { ProductCommandLine.OptionFilePath });
      }
      Splasher.Close();
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
      Justification = "Only general exceptions are needed here")]
    private bool SetActiveProfile()
    {
      string profileName = ProductDef.ProfileName;
      try
      {
        _componentManager.ActiveProfileName = profileName;
      }
      catch
      {
        Splasher.Close();
        Waa.Utilities.VeltebexMessageBox.ShowError(string.Format(CultureInfo.InvariantCulture, Strings.Program_ProfileError, profileName));
        return false;
      }
      return true;
    }

    /// <summary>
    /// Builds the manager and its plug-in cache, reporting progress to the splash. When the cache
    /// setup reports an upgrade, a new instance is started with the same arguments and this process
    /// exits with code 0; in the UI path this happens on the worker thread.
    /// </summary>
    private void InitializeComponentManager()
    {
      Splasher.SetStatusInfo(Strings.Program_InitializingComponentManager, 0, 1);

      _componentManager = new ComponentManager5();
      bool isUpgrade = false;

      _componentManager.InitializePlugInCache(new InitializePlugInCacheCallback(OnInitializePluginCache), new LicensingInitializationReporter(), ref isUpgrade);

      if (isUpgrade)
      {
        ReloadApplication();
        Environment.Exit(0);
      }
    }

    /// <summary>
    /// Shows the current plug-in index against the total on the splash progress.
    /// </summary>
    private void OnInitializePluginCache(string fileName, int currentPlugin, int totalPlugins)
    {
      Splasher.SetStatusInfo(Strings.Program_InitPluginCache, currentPlugin, totalPlugins);
    }

    /// <summary>
    /// A null plug-in name shows an empty title in the loading text.
    /// </summary>
    private void OnCreateSystemInstances(PlugInName name, Guid typeGuid, int currentType, int totalTypes)
    {
      string plugInTitle = string.Empty;

      if (name != null)
      {
        plugInTitle = _componentManager.PlugInCache.GetPlugInInformation(name).Title;
      }

      Splasher.SetStatusInfo(string.Format(CultureInfo.InvariantCulture, Strings.Program_Loading, plugInTitle), currentType, totalTypes);
    }

    private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      ComponentManager.Singleton.NotifyUnhandledException(e);
    }

    /// <summary>
    /// Console path: after notifying the manager, the process exits with code 1.
    /// </summary>
    private void OnUnhandledExceptionNoUI(object sender, UnhandledExceptionEventArgs e)
    {
      ComponentManager.Singleton.NotifyUnhandledException(e);
      Environment.Exit(1);
    }

    /// <summary>
    /// Loads assemblies that normal probing fails to find, from architecture subfolders of the
    /// shared binaries folder laid out as Name\Version__Token\Name.dll.
    /// </summary>
    private class AssemblyResolver
    {
      private const string LacBinArchtectMsilSubFolder = "GAC_MSIL";
      private const string LacBinArchtect32SubFolder = "GAC_32";
      private const string LacBinArchtect64SubFolder = "GAC_64";

      public static string LacBinariesFolder => ProductDef.LacBinaries;

      /// <summary>
      /// Built on first use. An unspecified architecture searches the MSIL folder and then the one
      /// matching this process's bitness; MSIL, X86 and Amd64 each search one folder, and any other
      /// architecture is not in the map and is not resolved.
      /// </summary>
      private static readonly Lazy<Dictionary<ProcessorArchitecture, string[]>> LazyArchitectSubFoldersByProcessor
          = new Lazy<Dictionary<ProcessorArchitecture, string[]>>(() =>
          {
            string archSubfolderNoProc = Environment.Is64BitProcess ? LacBinArchtect64SubFolder : LacBinArchtect32SubFolder;

            Dictionary<ProcessorArchitecture, string[]> archFoldersByProc = new Dictionary<ProcessorArchitecture, string[]>();
            Add(ProcessorArchitecture.None, new string[] { LacBinArchtectMsilSubFolder, archSubfolderNoProc });
            Add(ProcessorArchitecture.MSIL, new string[] { LacBinArchtectMsilSubFolder });
            Add(ProcessorArchitecture.X86, new string[] { LacBinArchtect32SubFolder });
            Add(ProcessorArchitecture.Amd64, new string[] { LacBinArchtect64SubFolder });

            return archFoldersByProc;

            void Add(ProcessorArchitecture proc, string[] folders)
            {
              archFoldersByProc[proc] = folders;
            }
          });

      /// <summary>
      /// Only the simple name plus .dll forms the file name; version, culture and token come from
      /// the parsed name.
      /// </summary>
      public Assembly TryResolve(string fullName)
      {
        AssemblyName assemblyName = new AssemblyName(fullName);
        string assemblyFileName = assemblyName.Name + ".dll";

        return TryResolveLacBinaries(assemblyName, assemblyFileName);
      }

      /// <summary>
      /// Returns null for a missing file; a file that exists but cannot be loaded throws from
      /// LoadFile.
      /// </summary>
      private static Assembly TryLoadAssembly(string assemblyFilePath)
      {
        if (!File.Exists(assemblyFilePath))
          return null;

        return Assembly.LoadFile(assemblyFilePath);
      }

      private static Assembly TryResolveLacBinaries(AssemblyName assemblyName, string assemblyFileName)
      {
        // Resolution is tried only while no component manager exists, only for names with no
        // culture, only when a public key token is present and only for a mapped architecture;
        // otherwise null is returned.
        bool isAnyCmponentManagerAlreadyCreated = ComponentManager.Singleton != null;

        bool assemblyNotControlledByLacBinariesFolder = string.IsNullOrWhiteSpace(assemblyName.CultureName);
        string publicKeyToken;
        if (isAnyCmponentManagerAlreadyCreated || !assemblyNotControlledByLacBinariesFolder || string.IsNullOrWhiteSpace(publicKeyToken = getPublicKeyToken()) || !tryGetArchSubfolderForProcessor(out string[] archSubFolders))
          return null;

        string relativeFilePath = Path.Combine(assemblyName.Name, $"{assemblyName.Version}__{publicKeyToken}", assemblyFileName);

        string getPublicKeyToken()
        {
          byte[] bytes = assemblyName.GetPublicKeyToken();
          if (bytes == null)
            return null;
          // Formats the token bytes as uppercase hex with the dashes removed.
          return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        bool tryGetArchSubfolderForProcessor(out string[] folders) =>
            LazyArchitectSubFoldersByProcessor.Value.TryGetValue(assemblyName.ProcessorArchitecture, out folders);

        // Tries each subfolder in map order and returns the first assembly that loads, or null
        // when none exists; the query is lazy, so it stops at the first hit.
        return archSubFolders.Select(archSubFolder => (archSubFolder, assemblyFilePath: Path.Combine(LacBinariesFolder, archSubFolder, relativeFilePath)))
                             .Select(args => (args, assemblyFile: TryLoadAssembly(args.assemblyFilePath)))
                             .Where(t => t.assemblyFile != null)
                             .Select(t => t.assemblyFile)
                             .FirstOrDefault();
      }
    }
  }
}
