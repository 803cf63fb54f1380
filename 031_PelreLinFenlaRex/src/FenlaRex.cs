using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PelreLin.FenlaRex.Properties;
using Microsoft.Win32.SafeHandles;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.MessageBoxes;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex
{
	class FenlaRex
	{
		#region Fields

		static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
		static readonly Guid GUID_SCRIPTMESSAGECATEGORY = new Guid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}");  // category ID of TraceCategoryScript

		private const string SCRIPT_ENGINE_ITF = "PELTELOR.ElreVia.ScriptEngine.IScriptEngine";
		static bool _bUseShadowCopy = true;
		private bool _autoSaveCrashReport;
		private string _stAdditionalFolder = null;

		internal const string CMDLINE_OPTION_PROFILE = "profile";
		internal const string CMDLINE_OPTION_CULTURE = "culture";
		internal const string CMDLINE_OPTION_NOUI = "noUI";
		internal const string CMDLINE_OPTION_SKIPUNLICENSEDPLUGINS = "skipunlicensedplugins";
		internal const string CMDLINE_OPTION_TEXTPROMPTS = "textPrompts";
		internal const string CMDLINE_OPTION_NOSHADOWCOPY = "noShadowCopy";
		internal const string CMDLINE_OPTION_AUTOSAVECRASHREPORT = "autoSaveCrashReport";
		internal const string CMDLINE_OPTION_ADDITIONALFOLDER = "additionalfolder";

		internal const string CULTURE_SETTINGS_FILE_NAME = "Dia_APStartupCulture.xml";

		#endregion

		#region Methods

		private void Run()
		{
			var additionalFolder = CommandLineWithoutExeName;

			_autoSaveCrashReport = ContainsSwitch(additionalFolder, CMDLINE_OPTION_AUTOSAVECRASHREPORT);
			_stAdditionalFolder = GetOptionValue(additionalFolder, CMDLINE_OPTION_ADDITIONALFOLDER);
			bool noUI = ContainsSwitch(additionalFolder, CMDLINE_OPTION_NOUI);
			bool isCorrupted = false;
			// A "Corrupted" marker file beside the executable, or in the additional folder, aborts
			// startup before any plug-in is loaded. "<Essentials>" is a reserved value, not a
			// folder, so it is never probed on disk.
			if (File.Exists(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "Corrupted"))
				|| !String.IsNullOrEmpty(_stAdditionalFolder)
					&& _stAdditionalFolder != "<Essentials>"
					&& File.Exists(Path.Combine(_stAdditionalFolder, "Corrupted"))
				)
			{
				isCorrupted = true;
			}
			if (isCorrupted)
			{
				if (noUI)
				{
					Console.WriteLine(Resources.InstallationCorruptedMessage);
				}
				else
				{
					MessageBox.Show(Resources.InstallationCorruptedMessage,
						Resources.InstallationCorruptedCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return;
			}

			bool checkPendingDeferredInstallations = true;
			// A strange issue occurred on one of our test machines  and this is the most likely cause on why it occurred:
			// The IPMCLI process could not finish installing something, because DIA was still running [maybe because multiple startups were detected under the hood before].
			// As a result the whole DIA startup process was hung and the IPMCLI process needed to be killed using the task manager
			// To prevent this, deferred installations are only completed if no other DIA process is already running.
			bool processesRunning = CheckForRunningProcesses();
			// Deferred installations are completed only when no other process from this
			// installation folder is running, so IPMCLI never waits on files held by a sibling
			// instance.
			if (!processesRunning)
			{
				// The returned flag decides whether pending installations are reported later; for
				// non-administrators it comes back true so the user is still told about them.
				checkPendingDeferredInstallations = MaybeCompleteDeferredInstallations(noUI);
			}

			System.Action action = new Action(() => { Run2(noUI, checkPendingDeferredInstallations, processesRunning); });
			action.Invoke();
		}

		private void Run2(bool noUI, bool checkPendingDeferredInstallations, bool processesRunning)
		{
			var cmdLine = new CommandLine();
			if (noUI)
			{
				RunNoUI(cmdLine, checkPendingDeferredInstallations, processesRunning);
			}
			else
			{
				RunUI(cmdLine, checkPendingDeferredInstallations, processesRunning);
			}
		}

		/// <summary>
		/// Returns true as soon as any other process runs an executable from the same folder as
		/// this one; processes whose main module cannot be read are skipped, so such instances go
		/// unnoticed.
		/// </summary>
		private static bool CheckForRunningProcesses()
		{
			string folder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
			string[] executableNames = Directory.GetFiles(folder, "*.exe");
			foreach (Process process in Process.GetProcesses())
			{
				try
				{
					foreach (string executableName in executableNames)
					{
						var mainModuleFileName = process.MainModule.FileName;
						// Exact, case-sensitive path comparison; the same file reached through a
						// differently cased path is not matched.
						if (mainModuleFileName == executableName &&
							process.Id != Process.GetCurrentProcess().Id)
						{
							return true;
						}
					}
				}
				catch (Win32Exception)
				{
					// Win32Exception is thrown when the process is not accessable, for example
					//  - if you don't have the permission to acces it
					//  - if you try to access the MainModule of a 32bit process from a 64bit process.
				}
				catch (InvalidOperationException)
				{
					// The process does not exist anymore
				}
			}
			return false;
		}

		private bool ContainsSwitch(string args, string stSwitch)
		{
			// Plain substring search: any argument containing the switch text, even as part of a
			// longer word or value, counts as present, and matching is case-sensitive.
			var contains = args.Contains("--" + stSwitch) || args.Contains("-" + stSwitch) || args.Contains("/" + stSwitch);
			return contains;
		}

		private string GetOptionValue(string args, String stOption)
		{
			string stDash;
			if (args.Contains("--" + stOption))
			{
				stDash = "--" + stOption;
			}
			else if (args.Contains("-" + stOption))
			{
				stDash = "-" + stOption;
			}
			else if (args.Contains("/" + stOption))
			{
				stDash = "/" + stOption;
			}
			else
			{
				return null;
			}
			if (!String.IsNullOrEmpty(args))
			{
				// IndexOf finds the first occurrence, so a shorter prefix earlier in the command
				// line (e.g. "-" matching inside "--") is resolved by checking "--" first above.
				int nPos = args.IndexOf(stDash) + stDash.Length;
				char[] terminators;
				string str;
				// The character right after the option name is skipped as a separator (e.g. '=' in
				// "--additionalfolder=C:\x"); a quote there means the value runs to the next
				// quote, otherwise to the next space. ElementAt throws if the option name ends the
				// command line with nothing after it.
				if (args.ElementAt(nPos + 1) == '"')
				{
					str = args.Substring(nPos+2);
					terminators = new char[] { '"' };
				}
				else
				{
					str = args.Substring(nPos+1);
					terminators = new char[] { ' ' };
				}

				// An empty remainder leaves the loop without returning and yields null.
				for (int nCurrentPos = 0; nCurrentPos < str.Length; nCurrentPos++)
				{
					if (terminators.Contains(str.ElementAt(nCurrentPos)))
					{
						return str.Substring(0, nCurrentPos);  // is terminated by a space or by a quotation mark but isn't the last char of the command line
					}
					// An unterminated quoted value is returned whole up to the end of the command
					// line, quote-less.
					if (nCurrentPos == str.Length - 1)
					{
						return str;  // is last char of the command line and thus doesn't need to be terminated
					}
				}
			}
			return null;
		}

		private static string CommandLineWithoutExeName
		{
			get
			{
				// Environment.CommandLine still carries the executable path; it is stripped here
				// by skipping to the closing quote (quoted path) or the first space (unquoted
				// path).
				string command = Environment.CommandLine;
				if (String.IsNullOrEmpty(command))
				{
					return String.Empty;
				}
				int pos = -1;
				switch (command[0])
				{
					case '"':
						pos = command.IndexOf('"', 1);
						break;
					case '\'':
						pos = command.IndexOf('\'', 1);
						break;
					default:
						pos = command.IndexOf(' ', 1);
						break;
				}

				// A command line consisting only of the executable name has no terminator, so no
				// arguments are reported.
				if (pos < 0 || pos >= command.Length)
				{
					return string.Empty;
				}
				else
				{
					// For a quoted exe path this keeps the character after the closing quote,
					// normally the separating space, which the substring checks above tolerate.
					return command.Substring(pos + 1);
				}
			}
		}

		void RunUI(CommandLine cmdLine, bool checkPendingDeferredInstallations, bool processesRunning)
		{
			// first of all check the position of the handle-url
			string urlError = CmdLineHelper.CheckPositionOfHandleUrl(cmdLine);
			if (!string.IsNullOrEmpty(urlError))
			{
				DisplayMessage.Error(urlError);
				return;
			}

			// Handlers are hooked before any plug-in loading so crashes during initialisation
			// still produce a bug report.
			AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
			Application.ThreadException += OnAppThreadException;

			// Plug-in cache initialisation needs the command line and may restart the process, so
			// it runs before culture and profile are applied.
			InitializeComponentManagerUI(cmdLine);
			if (checkPendingDeferredInstallations)
			{
				ReportPendingDeferredInstallations(false, processesRunning);
			}
			// A false result means an invalid culture was already reported; startup stops here.
			if (!SetStartupCultureUI(cmdLine)) { return; }
			string profile = SetProfileUI(cmdLine);
			// Null means no --profile option and the selection dialog was cancelled.
			if (profile == null)
			{
				return;
			}

			// The splash screen is shown first and its handlers are hooked before the profile is
			// set, since setting it starts the licence check that reports progress.
			Splasher.Show();
			Splasher.FormCreated += OnSplasherFormCreated;
			ComponentManager.Singleton.PlugInCache.LicenseCheckProgressChanged += OnPlugInCacheLicenseCheckProgressChanged;
			try
			{
				ComponentManager.Singleton.ActiveProfileName = profile;
			}
			catch
			{
				string stMessage = string.Format(Resources.InvalidProfile, profile);
				DisplayMessage.Error(stMessage);
				return;
			}

			ReportScritingEnvironment(false);
			// May restart the process in compatibility mode and exit, so it must run after the
			// active profile is known, which is passed to the new instance.
			SetupHighDpiAppCompat();
			ComponentManager.Singleton.CreateSystemInstances(OnCreateSystemInstances);
			try
			{
				Form form = null;
				try
				{
					IEngine9 engine = InitializeEngine();

					SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
					string stErrors = "";
					if (engine != null)
					{
						List<string> ErrorList = engine.CommandLineManager.CreateCommandLineInfoCache();
						if (ErrorList != null)
							foreach (string ErrorString in ErrorList)
								stErrors = stErrors + ErrorString + "\n";

					}

					// Command line errors are queued onto the primary thread because the message
					// service only becomes usable once the frame exists.
					if (!string.IsNullOrEmpty(stErrors))
						SystemInstances.Engine.InvokeInPrimaryThread(new ReportErrorDelegate(ReportError), new object[] { stErrors }, true);

					Splasher.FormCreated -= OnSplasherFormCreated;
					Splasher.Close();
					ComponentManager.Singleton.PlugInCache.LicenseCheckProgressChanged -= OnPlugInCacheLicenseCheckProgressChanged;

					form = SystemInstances.Engine.Frame.Form;
					form.Activate();
					form.Focus();
					form.BringToFront();
				}
				catch (Exception exc)
				{
					// Inform user that the instantiation has failed. It is not possible to display any message, because messageservice isn't instantiated yet.
					string msg = Resources.FrameInstantiationFailed;
					DisplayMessage.Error(string.Format(msg, exc.Message));
					// Shutdown is also called in the finally block, so on this path it runs twice.
					SystemInstances.Engine.Shutdown();
					return;
				}

				if (form != null)
				{
					Application.Run(form);
				}
			}
			finally
			{
				SystemInstances.Engine.Shutdown();
			}
		}

		private void InitializeComponentManagerUI(CommandLine cmdLine)
		{
			PleaseWaitForm pleaseWait = null;
			try
			{
				pleaseWait = new PleaseWaitForm();
				pleaseWait.Show();
				// Plug-in loading runs on a worker thread while this thread keeps pumping
				// messages, so the wait form stays responsive. WaitMessage blocks until a message
				// arrives, so the loop only notices the thread ending on the next message.
				Thread initComponentsThread = new Thread(() => InitializeComponentManager(cmdLine));
				initComponentsThread.Name = "Initialize Component Manager";
                initComponentsThread.Start();
				while (initComponentsThread.IsAlive)
				{
					User32.WaitMessage();
					Application.DoEvents();
				}
			}
			finally
			{
				if (pleaseWait != null)
				{
					pleaseWait.Close();
				}
			}
		}

		private bool SetStartupCultureUI(CommandLine cmdLine)
		{
			// Determine the culture to use
			if (Array.IndexOf(cmdLine.Options, CMDLINE_OPTION_CULTURE) > -1)
			{
				string value = cmdLine.GetOptionValue(CMDLINE_OPTION_CULTURE);
				if (value != null)
				{
					try
					{
						Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
						CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
						ComponentManager.Singleton.CultureOverride = Thread.CurrentThread.CurrentUICulture;
					}
					catch (Exception ex)
					{
						DisplayMessage.Error(ex.Message);
						return false;
					}
				}
			}
			else
			{
				// Set the thread current culture to the startup culture from the registry. We need to do this, since even if the ui culture
				// is the same the non-ui culture may be different. We must not set any startup culture saved by the AcfConfigurator.exe!
				if (!ComponentManager.Singleton.SameStartupCultureAsOS)
				{
					Thread.CurrentThread.CurrentUICulture = ComponentManager.Singleton.SpecificStartupCulture;
					CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
				}
				else
				{
					Console.Error.WriteLine("Error when initializing Culture! Using default instead.");
				}
			}
			// In previous implementations it has been handled as follows:
			// 1.) It was possible that code looked for resource DLLs in the current thread culture:
			//     In that case resource DLLs for specific languages have had to be hindered to be outsourced="2", outsourced relative to the deployment project, because only English resource DLLs were
			//     packaged in setups by default
			// 2.) It was also possible that code looked for resource DLLs in the current UI thread culture, in case CultureInfo.CurrentUICulture was not explicitly set:
			//     In that case it has not been necessary that resource DLLs for specific languages had been hindered to be outsourced="2", because any embedded resource DLLs in assemblies
			//     had taken precedence.
			// 3.) It was possible that code set a specific culture, looked for resource DLLs in the current thread culture and then set the thread to a fallback culture:
			//     Working with the concept of the neutral culture (which is an inherited culture + a subculture), deriving from the specific culture, might trigger this behavior.
			//     In that case it has not been necessary that resource DLLs for specific languages had been hindered to be outsourced="2", because any embedded resource DLLs in assemblies
			//     had taken precendence.
			// Until now, in case the thread current UI culture has not been set (like in point 1.) and 2.) above), it looked for resource DLLs in the current thread culture. This has caused a problem for cultures like fr-FR, which will look for resource DLLs in a culture fr-CH, because of the concept of a neutral culture. 
			// Therefore CultureInfo.CurrentCulture (the non-ui-culture) will be set to en-US.
			// The CurrentCulture also has impacts to .NET formatting (like in String.Format with arguments of type Double).
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture;
			return true;
		}

		private string SetProfileUI(CommandLine cmdLine)
		{
			string profile = cmdLine.GetOptionValue(CMDLINE_OPTION_PROFILE);

			// If profile was not set via command line parameter, ask the user.
			SelectProfileDialog dlg = null;
			bool result;
			// The dialog is shown only when no profile option was given; a cancelled dialog yields
			// null.
			if (profile == null)
			{
				dlg = new SelectProfileDialog();
				result = dlg.ShowDialog() == DialogResult.OK;
				if (result)
				{
					profile = dlg.Profile;
				}
			}
			return profile;
		}

		private void ReportScritingEnvironment(bool noUI)
		{
			var cmdLine = new CommandLine();
			// Only for runscript is a missing script engine reported; startup continues either
			// way.
			bool isScriptMode = cmdLine.Options.Any(o => string.Equals(o, "runscript", StringComparison.OrdinalIgnoreCase));
			if (isScriptMode)
			{
				// in script mode: report if no scripting environment available
				if (!ComponentManager.Singleton.PlugInCache.GetTypes(SCRIPT_ENGINE_ITF).Any())
				{
					string content = Resources.NoScriptEngine;
					if (noUI)
					{
						Console.Error.WriteLine(content);
					}
					else
					{
						DisplayMessage.Error(content);  // show a message box
					}
				}
			}
		}

		void SetupHighDpiAppCompat()
		{
			bool highDpiAwareAdded;
			HighDpiAppCompatHelper.SetupAppCompat(out highDpiAwareAdded);
			if (highDpiAwareAdded)
			{
				// restart in compatibility mode
				var cmdLine = new CommandLine();
				bool noUi = cmdLine.Switches.Any(s => string.Equals(s, CMDLINE_OPTION_NOUI, StringComparison.OrdinalIgnoreCase));
				bool runScripts = cmdLine.Options.Any(o => string.Equals(o, "runscript", StringComparison.OrdinalIgnoreCase));
				bool cmdExec = cmdLine.Options.Any(o => string.Equals(o, "executecommand", StringComparison.OrdinalIgnoreCase));
				// A restart is skipped for console and scripted runs so callers waiting on this
				// process are not left with a detached child. The restart keeps only the profile;
				// all other arguments are dropped.
				if (!noUi && !runScripts && !cmdExec)  // if this is a process started w/o user interface by some util script, we avoid the restart.
				{
					try
					{
						string exeLocation = Assembly.GetExecutingAssembly().Location;
						var restartInfo = new ProcessStartInfo(exeLocation);
						restartInfo.Arguments = string.Format("--profile=\"{0}\"", ComponentManager.Singleton.ActiveProfileName);
						restartInfo.WindowStyle = ProcessWindowStyle.Normal;
						Process.Start(restartInfo);
						Environment.Exit(0);
					}
					catch
					{
					}
				}
			}
		}

		void OnSplasherFormCreated(object sender, EventArgs e)
		{
			Splasher.SetStatusInfo(Resources.Initialize, 0, 1);
		}

		void OnPlugInCacheLicenseCheckProgressChanged(object sender, LicenseProgressEventArgs e)
		{
			Splasher.SetStatusInfo(e.ComponentName, e.CompletedJobs, e.TotalJobs);
		}

		private bool MaybeCompleteDeferredInstallations(bool noUI)
		{
			bool processesRunning = false;
			using (var identity = WindowsIdentity.GetCurrent())
			{
				var principal = new WindowsPrincipal(identity);
				// Completing deferred installations needs administrator rights; without them
				// nothing is started and the caller is told to report the pending state instead.
				if (principal.IsInRole(WindowsBuiltInRole.Administrator))
				{
					var iPmExe = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "IPMCLI.exe");
					string arguments;
					if (!string.IsNullOrEmpty(_stAdditionalFolder))
					{

						// Quotes are stripped from the folder so it cannot close the quoted --af
						// argument early.
						arguments = string.Format("--af=\"{0}\" --cdi --callingProcessId=\"{1}\"", _stAdditionalFolder.Replace("\"", string.Empty), Process.GetCurrentProcess().Id);
					}
					else
					{
						arguments = string.Format("--cdi --callingProcessId=\"{0}\"", Process.GetCurrentProcess().Id);
					}
					var psiIpm = new ProcessStartInfo(iPmExe, arguments);
					psiIpm.UseShellExecute = false;
					psiIpm.CreateNoWindow = true;
					psiIpm.RedirectStandardOutput = true;
					psiIpm.RedirectStandardError = true;

					PleaseWaitForm form = null;
					try
					{
						var oldLabelText = "";
						if (!noUI)
						{
							form = new PleaseWaitForm(true);
							form.Show();
							oldLabelText = form._labelDI.Text;
							form._labelDI.Text = form._label1.Text;
						}
						var ipmProcess = Process.Start(psiIpm);
						var psOut = ipmProcess.StandardOutput;
						var outStream = "";
						var outStreamLine = "";
						var progressPrefix = "Processing deferred installations ";
						// Standard output is read to the end, which keeps the child from blocking on
						// a full pipe; the end of its output does not mean the child has exited, so
						// it is waited for before ExitCode is read. Standard error is redirected but
						// never read, so heavy error output could stall the child.
						while (!psOut.EndOfStream)
						{
							outStreamLine = psOut.ReadLine();
							if (!noUI)
							{
								// update progress UI
								if (outStreamLine.StartsWith(progressPrefix))
								{
									form._labelDI.Text = oldLabelText + Environment.NewLine + outStreamLine.Substring(progressPrefix.Length);
								}
								else
								{
									outStream = outStream + outStreamLine + Environment.NewLine;
								}
								Application.DoEvents();
							}
						}
						ipmProcess.WaitForExit();
						if (ipmProcess.ExitCode != 0)
						{
							string stError = Resources.CompleteDeferredInstallFailed;
							if (noUI)
							{
								Console.Error.WriteLine(stError + Environment.NewLine + outStream);
							}
							else
							{
								DialogResult dialogResult = MessageBox.Show(stError + Environment.NewLine + outStream + Environment.NewLine + Resources.ClearDeferred, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
								if (dialogResult == DialogResult.Yes)
								{
									// Only the clearing argument is passed here; the additional
									// folder and process id from the first run are not repeated.
									psiIpm.Arguments = "-cldi=\"true\"";
									Process.Start(psiIpm).WaitForExit();
								}
							}
						}
					}
					finally
					{
						if (form != null)
						{
							form.Close();
						}
					}
				}
				else
				{
					processesRunning = true;
				}
			}
			return processesRunning;
		}

		private void ReportPendingDeferredInstallations(bool noUI, bool processesRunning)
		{
			// Verify if there are any pending deferred installations, but only if there is something to install indeed
			string folder = ComponentManager.Singleton.DeferredInstallFolder;
			// Pending means a non-empty deferred folder holding either plug-in DLLs or "prepare_"
			// marker text files; subfolders alone do not count.
			bool thereAreDeferredInstallations = Directory.Exists(folder) && Directory.GetDirectories(folder).Length > 0 &&
											(Directory.GetFiles(folder, "*.plugin.dll", SearchOption.AllDirectories).Length > 0 ||  // because we support leaving DLLs there after the installation
											Directory.GetFiles(folder, "prepare_*.plugin.dll.txt", SearchOption.AllDirectories).Length > 0);  // because CoCreateInstance() and Assembly.LoadFrom() may fail if the feature is disabled
			if (thereAreDeferredInstallations)
			{
				if (noUI)
				{
					if (processesRunning)
					{
						Console.WriteLine(Resources.PendingDeferredInstallationsFoundWithProcessesRunning);
					}
					else
					{
						Console.WriteLine(Resources.PendingDeferredInstallationsFound);
					}
				}
				else
				{
					if (processesRunning)
					{
						DisplayMessage.Information(Resources.PendingDeferredInstallationsFoundWithProcessesRunning);
					}
					else
					{
						DisplayMessage.Information(Resources.PendingDeferredInstallationsFound);
					}
				}
			}
		}

		private static IEngine9 InitializeEngine()
		{
			// Engines that implement IEngine9 get the launcher's own switch and option
			// descriptions; older engines use the plain Initialize and the method returns null.
			IEngine9 engine = SystemInstances.Engine as IEngine9;
			if (engine != null)
			{
				var switches = new List<ICommandLineSwitchDescription>() { new ElreViaSwitchNoUI(),
				new ElreViaSwitchSkipUnlicensedPlugins() };
				var options = new List<ICommandLineOptionDescription> { new ElreViaOptionCulture(),
				new ElreViaOptionProfile()  };
				engine.Initialize(switches, options, null);
			}
			else
			{
				SystemInstances.Engine.Initialize();
			}

			return engine;
		}

		void RunNoUI(CommandLine cmdLine, bool checkPendingDeferredInstallations, bool processesRunning)
		{
			// Console handles are set up first so the URL error below is visible when started from
			// a GUI shell.
			InitializeConsoleHandles();

			string urlError = CmdLineHelper.CheckPositionOfHandleUrl(cmdLine);
			if (!string.IsNullOrEmpty(urlError))
			{
				Console.Error.WriteLine(string.Format(Resources.Error, urlError));
				Environment.Exit(1);
			}

			AppDomain.CurrentDomain.UnhandledException += OnUnhandledExceptionNoUI;
			InitializeComponentManager(cmdLine, true);
			if (checkPendingDeferredInstallations)
			{
				ReportPendingDeferredInstallations(true, processesRunning);
			}

			// Mirrors SetStartupCultureUI, but failures end the process with exit code 1, and the
			// en-US non-UI culture is not applied here.
			if (Array.IndexOf(cmdLine.Options, CMDLINE_OPTION_CULTURE) > -1)
			{
				var value = cmdLine.GetOptionValue(CMDLINE_OPTION_CULTURE);
				if (value != null)
				{
					try
					{
						Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
						CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
						ComponentManager.Singleton.CultureOverride = Thread.CurrentThread.CurrentUICulture;
					}
					catch (Exception exc)
					{
						Console.Error.WriteLine(exc.Message);
						Environment.Exit(1);
					}
				}
			}
			else
			{
				// Set the thread current culture to the startup culture from the registry. We need to do this, since even if the ui culture
				// is the same the non-ui culture may be different. We must not set any startup culture saved by the AcfConfigurator.exe!
				if (!ComponentManager.Singleton.SameStartupCultureAsOS)
				{
					Thread.CurrentThread.CurrentUICulture = ComponentManager.Singleton.SpecificStartupCulture;
					CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
				}
				else
				{
					Console.Error.WriteLine("Error when initializing Culture! Using default instead.");
				}
			}

			var profile = cmdLine.GetOptionValue(CMDLINE_OPTION_PROFILE);
			// Without a UI there is no dialog to ask for a profile, so the option is mandatory.
			if (profile == null)
			{
				Console.Error.WriteLine(Resources.PleaseSpecifyAProfile);
				Environment.Exit(1);
			}
			try
			{
				ComponentManager.Singleton.ActiveProfileName = profile;
			}
			catch
			{
				string stMessage = string.Format(Resources.InvalidProfile, profile);
				Console.Error.WriteLine(stMessage);
				Environment.Exit(1);
				// Unreachable after Environment.Exit; it only satisfies flow analysis.
				return;
			}

			ReportScritingEnvironment(true);
			ComponentManager.Singleton.CreateSystemInstances(null);
			try
			{
				try
				{
					((IEngine2)SystemInstances.Engine).SetMessageService(new ConsoleMessageService(!cmdLine.ContainsSwitch(CMDLINE_OPTION_TEXTPROMPTS)));

					// Displays all messages in the system console or the default console application
					SystemInstances.MessageStorage.MessageAdded += OnMessageAdded;

					var engine = InitializeEngine();

					Console.CancelKeyPress += Console_CancelKeyPress;
					try
					{
						Console.TreatControlCAsInput = false;
					}
					catch
					{
					}

					((IEngine7)SystemInstances.Engine).ReportConsoleReady();
				}
				catch (Exception exc)
				{
					// Inform user that the instantiation has failed. It is not possible to display any message, because messageservice isn't instantiated yet.
					string msg = Resources.FrameInstantiationFailed;
					Console.Error.WriteLine(string.Format(msg, exc.Message));
					SystemInstances.Engine.Shutdown();
					Environment.Exit(1);
				}
			}
			finally
			{
				SystemInstances.Engine.Shutdown();
			}
		}

		delegate void ReportErrorDelegate(string stError);
		void ReportError(string stErrorMessage)
		{
			SystemInstances.MessageService.Error(stErrorMessage, "ElreViaReportError");
		}

		/// <summary>
		/// Throwing from the Ctrl+C handler turns cancellation into an unhandled exception, which
		/// OnUnhandledExceptionNoUI reports before exiting with code 1.
		/// </summary>
		void Console_CancelKeyPress(object sender, ConsoleCancelEventArgs e)
		{
			Console.Error.WriteLine("User pressed CTRC-C, shutting down...");
			throw new Exception("User pressed CTRC-C");
		}

		static SafeFileHandle _stdIn, _stdOut, _stdErr;
		static void InitializeConsoleHandles()
		{
			// First of all, we need to save off StdHandles, so that we can restore them later
			_stdIn = Kernel32.GetStdHandle(StdHandleType.STD_INPUT_HANDLE);
			_stdOut = Kernel32.GetStdHandle(StdHandleType.STD_OUTPUT_HANDLE);
			_stdErr = Kernel32.GetStdHandle(StdHandleType.STD_ERROR_HANDLE);

			// We also need to do some specialized console allocation so that we end up with a visible console
			if (!Kernel32.AttachConsole(-1))
			{
				Kernel32.AllocConsole();
			}

			// Finally, restore the previously saved StdHandles
			// See http://support.microsoft.com/default.aspx/kb/105305
			if (!_stdIn.IsInvalid)
			{
				Kernel32.SetStdHandle(StdHandleType.STD_INPUT_HANDLE, _stdIn);
			}
			if (!_stdOut.IsInvalid)
			{
				Kernel32.SetStdHandle(StdHandleType.STD_OUTPUT_HANDLE, _stdOut);
			}
			if (!_stdErr.IsInvalid)
			{
				Kernel32.SetStdHandle(StdHandleType.STD_ERROR_HANDLE, _stdErr);
			}
		}

		void InitializeComponentManager(CommandLine cmdLine, bool bNoUi = false)
		{
			// Shadow copying must be set before the component manager singleton first loads
			// plug-ins.
			ComponentManager.SetSetShadowCopyFiles(_bUseShadowCopy);

			bool pluginEntryRemoved = default;
			if (!string.IsNullOrEmpty(_stAdditionalFolder))
			{
				ComponentManager.SetAdditionalRootFolder(_stAdditionalFolder);

			}

			// Touch ComponentManager5 so that NetUtilities.dll is loaded before the messageservice is instantiated (otherwise it is a problem for Vista)
			new ComponentManager5();

			ILicensingInitializationReporter licensingInitializationReporter;
			if (cmdLine.ContainsSwitch(CMDLINE_OPTION_SKIPUNLICENSEDPLUGINS))
			{
				licensingInitializationReporter = new SkipUnlicensedPluginsLicensingInitializationReporter();
			}
			else if (bNoUi)
			{
				licensingInitializationReporter = new NoUiLicensingInitializationReporter();
			}
			else
			{
				licensingInitializationReporter = new LicensingInitializationReporter();
			}
			ComponentManager.SetAllUsersStartupCultureSettingsFileName(CULTURE_SETTINGS_FILE_NAME);
			ComponentManager.SetUserStartupCultureSettingsFileName(CULTURE_SETTINGS_FILE_NAME);
			ComponentManager.Singleton.InitializePlugInCache(null, licensingInitializationReporter, ref pluginEntryRemoved);
			// When the cache dropped a plug-in entry, the process restarts with the same options,
			// switches and subjects, all re-emitted in "--" form. An error while rebuilding them
			// is ignored and the restart uses whatever was collected.
			if (pluginEntryRemoved)
			{
				var arguments = new StringBuilder();
				try
				{
					if (cmdLine.Options != null)
					{
						foreach (var option in cmdLine.Options)
						{
							arguments.AppendFormat(" --{0}=\"{1}\"", option, cmdLine.GetOptionValue(option));
						}
					}
					if (cmdLine.Switches != null)
					{
						foreach (var option in cmdLine.Switches)
						{
							arguments.AppendFormat(" --{0}", option);
						}
					}
					if (cmdLine.Subjects != null)
					{
						foreach (var subject in cmdLine.Subjects)
						{
							arguments.AppendFormat(" \"{0}\"", subject);
						}
					}
				}
				catch
				{
				}
				Process.Start(Application.ExecutablePath, arguments.ToString());
				Environment.Exit(0);
			}
		}

		void OnCreateSystemInstances(PlugInName name, Guid typeGuid, int nCurrentType, int nTotalTypes)
		{
			string stTitle = string.Empty;
			if (name != null)
			{
				var pi = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(name);
				stTitle = pi.Title;
				Trace.WriteLine("Create System Instance: Title=" + pi.Title + ", pluginKey=" + pi.PlugInKey + ", typeGuid=" + typeGuid.ToString());
			}
			Splasher.SetStatusInfo(stTitle, nCurrentType, nTotalTypes);
		}

		/// <summary>
		/// Console variant: either saves a crash report silently or hands the exception to the
		/// environment, and always exits with code 1.
		/// </summary>
		void OnUnhandledExceptionNoUI(object sender, UnhandledExceptionEventArgs e)
		//------------------------------------------------------------------
		// Handle all unhandled exceptions
		//------------------------------------------------------------------
		{
			if (_autoSaveCrashReport)
			{
				Exception exc = (Exception)e.ExceptionObject;
				using (BugReport bug = new BugReport(exc, ComponentManager.Singleton))
				{
					bug.SetOptions(string.Empty, false, true);
					bug.Process(_autoSaveCrashReport);
				}
			}
			else
			{
				// Report the exception to the environment
				ComponentManager.Singleton.NotifyUnhandledException(e);
			}
			Environment.Exit(1);
		}

		// Used if an unhandled exception is thrown in wndows forms (PInvoked messages)
		void OnAppThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// IsTerminating is false because the Windows Forms thread exception did not end the
			// process by itself.
			var uea = new UnhandledExceptionEventArgs(e.Exception, false);
			if (SystemInformation.UserInteractive)
			{
				// Create the dialog instance
				var td = new ThreadExceptionDialog(e.Exception);

				// Show the dialog
				var dialogResult = DialogResult.OK;
				try
				{
					dialogResult = td.ShowDialog();
				}
				finally
				{
					td.Dispose();
				}
				// Exit the application if Abort is selected
				if (dialogResult == DialogResult.Abort)
				{
					OnUnhandledException(sender, uea);
				}
			}
			else
			{
				OnUnhandledException(sender, uea);
			}
		}

		/// <summary>
		/// The environment is notified first, then a bug report is either saved silently or offered
		/// in the crash dialog; the process always ends with code 1, optionally after starting a
		/// fresh instance without the original arguments.
		/// </summary>
		void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		//------------------------------------------------------------------
		// Handle all unhandled exceptions
		//------------------------------------------------------------------
		{
			// Report the exception to the environment
			ComponentManager.Singleton.NotifyUnhandledException(e);

			if (Debugger.IsAttached)
				Debugger.Break();

			// Make a bug report
			Exception exc = (Exception)e.ExceptionObject;
			using (BugReport bug = new BugReport(exc, ComponentManager.Singleton))
			{
				if (_autoSaveCrashReport)
				{
					bug.SetOptions(String.Empty, false, true);
					bug.Process(_autoSaveCrashReport);
				}
				else
				{
					CrashDialog dlgCrash = new CrashDialog();
					dlgCrash.SetBugReport(bug);
					if (dlgCrash.ShowDialog() == DialogResult.OK)
					{
						try
						{
							bug.Process(false);
						}
						catch
						{
							MessageBox.Show(Resources.BUGREPORT_POPUP_FAILED, Resources.BugReport_MsgBox_Cap_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
					if (dlgCrash.Restart)
					{
						try
						{
							//  Restart the process
							string exeLocation = Assembly.GetExecutingAssembly().Location;
							var restartInfo = new ProcessStartInfo(exeLocation);
							restartInfo.WindowStyle = ProcessWindowStyle.Normal;
							Process.Start(restartInfo);
						}
						catch
						{
							MessageBox.Show(Resources.START_PROCESS_FAILED, Resources.BugReport_MsgBox_Cap_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
			Environment.Exit(1);
		}

		static void OnMessageAdded(IMessageCategory category, IMessage message)
		{
			string stText = message.Text;
			IMessage4 message4 = message as IMessage4;
			// Prefix and number are combined only when at least one is present; a missing number
			// prints as 0.
			if (message4 != null && (message4.Prefix != null || message4.Number.HasValue))
			{
				stText = string.Format("{0}{1}: {2}", message4.Prefix ?? "", message4.Number ?? 0, stText);
			}
			// Script messages of the script category go to standard output as plain text so
			// scripts can capture them; every other message goes to standard error with category
			// and severity.
			if (message.Severity == Severity.Script && TypeGuidAttribute.FromObject(category) is TypeGuidAttribute)
			{
				if (GUID_SCRIPTMESSAGECATEGORY.Equals(TypeGuidAttribute.FromObject(category).Guid))
				{
					Console.WriteLine(stText);
				}
				else
				{
					Console.Error.WriteLine("{0}: {1}: {2}", category.Text, message.Severity, stText);
				}
			}
			else
			{
				Console.Error.WriteLine("{0}: {1}: {2}", category.Text, message.Severity, stText);
			}
		}

		#endregion

		#region Main entry point

		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			// Exit is forced after Run so threads left by plug-ins cannot keep the process alive.
			Application.DoEvents();
			FenlaRex dia = new FenlaRex();
			dia.Run();
			Environment.Exit(0);
		}
		#endregion		
	}
}
