using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.TMBase
{
	/// <summary>
	/// This TestRunner provides a standard set of often used TestCommands
	/// </summary>
	/// <since>3.4.0.0</since>
	[TypeGuid("{D02E343E-6002-4527-A5DA-8A52F8E83E06}")]
	partial class BaseTestRunner : ITestRunner2
	{
		#region Defs
		#region Verbs
		/// <summary>
		/// Name of this test runner
		/// </summary>
		/// <since>3.4.0.0</since>
		public const string RUNNER_NAME = "ElreVia.Base";

		#region V1
        /// <summary>
        /// Command of the CommandState
        /// </summary>
        /// <since>3.5.2.40</since>
        private const string VERB_COMMAND_STATE = "CommandState";
        
        /// <summary>
		/// Verb to execute a command of ElreVia
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_EXECUTECOMMAND = "ExecuteCommand";
		
		private const string VERB_EXECUTE_EXTERNAL_COMMAND = "ExecuteExternalCommand";

		/// <summary>
		/// Verb to load a project
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_LOADPROJECT = "LoadProject";

		/// <summary>
		/// Verb to save a project
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_SAVEPROJECT = "SaveProject";

		/// <summary>
		/// Verb to close a project
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_CLOSEPROJECT = "CloseProject";

        /// <summary>
        /// Verb to prompt the user
        /// </summary>
        /// <since>3.5.2.40</since>
        private const string VERB_PROMPTUSER = "PromptUser";

		/// <summary>
		/// Verb to edit the content of a POU
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_CHANGEPOU = "ChangePou";

		/// <summary>
		/// Verb to edit the content of a GVL, POU or Methode
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_CHANGEVARIABLES = "ChangeVariables";

		/// <summary>
		/// Verb to edit the content of Tasks
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_CHANGETASK = "ChangeTask";

		/// <summary>
		/// Verb to log into a PLC
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_LOGIN = "Login";

		/// <summary>
		/// Verb to call cleanall
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_CLEANALL = "CleanAll";

		/// <summary>
		/// Verb to call clean on active application
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_CLEANACTIVEAPPLICATION = "CleanActiveApplication";

		/// <summary>
		/// Verb to call Device Update function to replace a device
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_UPDATEDEVICE = "UpdateDevice";

		/// <summary>
		/// Verb to set the application as active
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_SETACTIVEAPP = "SetActiveApplication";

        /// <summary>
        /// Verb to execute a delay
        /// </summary>
        /// <since>3.4.0.0</since>
        private const string VERB_DELAY = "Delay";

		/// <summary>
		/// Verb to start all the programms of the active application
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_STARTACTIVEAPPLICATION = "StartActiveApplication";

		/// <summary>
		/// Verb to create an offline boot project on disk.
		/// </summary>
		private const string VERB_CREATEOFFLINEBOOTPROJECT = "CreateOfflineBootproject";

		/// <summary>
		/// Verb to download an offline trace
		/// </summary>
		/// <since>3.4.0.0</since>
		private const string VERB_DOWNLOADTRACE = "DownloadTrace";

        /// <summary>
        /// Verb to wait for messages
        /// </summary>
        /// <since>3.5.0.10</since>
        private const string VERB_WAITFORMESSAGE = "WaitForMessage";

		/// <summary>
		/// Verb to install message handler
		/// </summary>
		/// <since>3.5.0.10</since>
		private const string VERB_INSTALLMESSAGEHANDLER = "InstallMessageHandler";

		/// <summary>
		/// Verb to uninstall message handler
		/// </summary>
		/// <since>3.5.0.10</since>
		private const string VERB_UNINSTALLMESSAGEHANDLER = "UninstallAndCheckMessageHandler";

		/// <summary>
		///  Verb to some synchronization
		/// </summary>
		/// <since>3.5.1.10</since>
		private const string VERB_SYNCHRONIZE = "Synchronize";
		#endregion
		
		/// <summary>
		/// Verb to remove all applications from the device
		/// </summary>
		/// <since>3.4.3.0</since>
		private const string VERB_REMOVEAPPS = "RemoveAppsOnDevice";
		
		/// <summary>
		/// Verb to find out if defined window title is active
		/// </summary>
		/// <since>3.4.3.0</since>
		private const string VERB_FINDACTIVEWINDOW = "FindActiveWindow";

        /// <summary>
        /// Verb to extract a project archive
        /// </summary>
        /// <since>3.5.1.0</since>
        /// <remarks>Uses interfaces from ElreVia Basis</remarks>
		private const string VERB_EXTRACTPROJECTARCHVIE = "ExtractProjectArchive";

        /// <summary>
        /// Verb to online change the project under test
        /// </summary>
        /// <since>3.5.1.0</since>
        /// <remarks>Uses interfaces from ElreVia Basis</remarks>
        private const string VERB_ONLINECHANGE = "OnlineChange";

        /// <summary>
        /// Verb to perform regular expression based filtering
        /// </summary>
        /// <since>3.5.4.30</since>
        /// <remarks>Uses interfaces from ElreVia Basis</remarks>
        private const string VERB_FILTER_REGEX = "FilterRegularExpression";

		/// <summary>
		/// All Verbs supported by this test runner
		/// </summary>
		/// <since>3.4.0.0</since>
		private readonly string[] LIST_OF_VERBS = new string[]{
															  VERB_LOADPROJECT,
															  VERB_SAVEPROJECT,
															  VERB_CLOSEPROJECT,
															  VERB_PROMPTUSER,
															  VERB_CHANGEPOU,
															  VERB_CHANGEVARIABLES,
															  VERB_CHANGETASK,
															  VERB_SETACTIVEAPP,
															  VERB_LOGIN,
															  VERB_CLEANALL,
															  VERB_CLEANACTIVEAPPLICATION,
															  VERB_EXECUTECOMMAND,
															  VERB_EXECUTE_EXTERNAL_COMMAND,
															  VERB_UPDATEDEVICE,
															  VERB_DELAY,
                                                              VERB_STARTACTIVEAPPLICATION,
			VERB_REMOVEAPPS,
			VERB_FINDACTIVEWINDOW,
			VERB_EXTRACTPROJECTARCHVIE,
			VERB_CREATEOFFLINEBOOTPROJECT,
			VERB_DOWNLOADTRACE,
			VERB_WAITFORMESSAGE,
			VERB_INSTALLMESSAGEHANDLER,
			VERB_UNINSTALLMESSAGEHANDLER,
			VERB_COMMAND_STATE,
			VERB_SYNCHRONIZE,
			VERB_ONLINECHANGE,
			VERB_FILTER_REGEX
		};
		#endregion

		#region Configs
		#region V4
        /// <summary>
        /// Config for synchronization communication type (type is: Set or Wait)
        /// </summary>
        /// <since>3.5.1.0</since>
        public const string CFG_SYNCTYPE = "SyncType";

        /// <summary>
        /// Config for synchronization unique name
        /// </summary>
        /// <since>3.5.1.0</since>
        public const string CFG_SYNCNAME = "SyncName";

        /// <summary>
        /// Config for synchronization TCP syncronization IP address
        /// </summary>
        /// <since>3.5.1.0</since>
        public const string CFG_SYNCADR = "SyncAddress";

        /// <summary>
        /// Config for synchronization TCP listening port
        /// </summary>
        /// <since>3.5.1.0</since>
        public const string CFG_SYNCPORT = "SyncPort";

        /// <summary>
        /// Config for synchronization timeout time (in ms)
        /// </summary>
        /// <since>3.5.1.0</since>
        public const string CFG_SYNCTIMEOUT = "SyncTimeout";

        /// <summary>
        /// Config for asynchronicity flag for the Set function
        /// </summary>
        /// <since>3.5.1.0</since>
        public const string CFG_SYNCASYNC = "SyncAsync";

        /// <summary>
        /// Config entry for prompt message
        /// </summary>
        /// <since>3.5.1.0</since>
        public const string CFG_PROMPTMESSAGE = "PromptMessage";
        #endregion

		/// <summary>
		/// Config for the PouName
		/// </summary>
		/// <since>3.4.0.0</since>
		public const string CFG_POUNAME = "POUName";

		/// <summary>
		/// Config for the pou content
		/// </summary>
		/// <since>3.4.0.0</since>
		public const string CFG_STCODE = "ST-Code";

		/// <summary>
		/// Config for the MenuCategory
		/// </summary>
		/// <since>3.4.0.0</since>
		public const string CFG_MENUCATEGORY = "MenuCategory";

		/// <summary>
		/// Config for the MenuItem
		/// </summary>
		/// <since>3.4.0.0</since>
		public const string CFG_MENUITEM = "MenuItem";

		/// <summary>
		/// First command argument
		/// </summary>
		/// <since>3.4.0.0</since>
		public const string CFG_ARGUMENT1 = "Argument1";

		/// <summary>
		/// Second command argument
		/// </summary>
		/// <since>3.4.0.0</since>
		public const string CFG_ARGUMENT2 = "Argument2";

        /// <summary>
        /// Config entry for execute command flag
        /// </summary>
        /// <since>3.4.2.4</since>
        public const string CFG_RUN_ASYNCHRON = "RunAsynchron";

        /// <summary>
        /// Config that is used for the command state command.
        /// </summary>
        /// <since>3.5.2.40</since>
        public const string CFG_COMMAND_ENABLED = "CommandEnabled";

        /// <summary>
        /// Config that is used for the command state command.
        /// </summary>
        /// <since>3.5.2.40</since>
        public const string CFG_COMMAND_HIDDEN = "CommandHidden";

        /// <summary>
        /// Config that is used for ExecuteCommand to switch between .NET and CommandManager implementation.
        /// </summary>
        /// <since>3.5.3.0</since>
        public const string CFG_COMMAND_USE_COMMANDMANAGER = "UseCommandManager";

        /// <summary>
        /// Config entry for flexible command arguments.
        /// </summary>
        /// <since>3.5.4.30</since>
        public const string CFG_COMMAND_FLEXIBLE_ARGUMENTS = "FlexibleArgumentList";

		/// <summary>
		/// Old device name
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_OLDDEVICE = "OldDevice";

		/// <summary>
		/// New device type
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_NEWDEVICETYPE = "NewDeviceType";

		/// <summary>
		/// New device ID
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_NEWDEVICEID = "NewDeviceID";

		/// <summary>
		/// New device version
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_NEWDEVICEVERSION = "NewDeviceVersion";

		/// <summary>
		/// Device name
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_APPDEVICE_NAME = "DeviceName";

		/// <summary>
		/// Application name
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_APPLICATION_NAME = "AppName";

        /// <summary>
        /// Full application name with project path. The application has to be set as active application.
        /// </summary>
        public const string CFG_FULL_APP_NAME = "FullAppName";

		/// <summary>
		/// Trace name
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_TRACE_NAME = "TraceName";

		/// <summary>
		/// Project file name
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_FILE_NAME = "FileName";

		/// <summary>
		/// Value for config option "Login", when user expects an unexpected prompt message
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFGVAL_QUERY_UNEXPECTED = "Unexpected";

		/// <summary>
		/// Options for login prompts
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFGVAL_QUERY_OK      = "Ok";
		public const string CFGVAL_QUERY_YES     = "Yes";
		public const string CFGVAL_QUERY_NO      = "No";
		public const string CFGVAL_QUERY_CANCEL  = "Cancel";
		public const string CFGVAL_QUERY_ALL     = "All";
		public const string CFGVAL_QUERY_NONE    = "None";
		public const string CFGVAL_QUERY_IGNORE  = "Ignore";

		/// <summary>
		/// Name for option time of config option "Delay"
		/// </summary>
		/// <since>3.4.3.0</since>
		public const string CFG_DELAY_TIME = "DelayTime";

		/// <summary>
		/// Name for option application start timeout of config option "StartActiveApplication"
		/// </summary>
		/// <since>3.4.4.0</since>
		public const string CFG_APPSTART_TIMEOUT = "ApplicationStartTimeout";

		/// <summary>
		/// Name for option Title of config option "FindActiveWindow"
		/// </summary>
		/// <since>3.4.4.0</since>
		public const string CFG_WINDOW_TITLE = "Title";

		public const string CFG_EXTERNAL_COMMAND = "Command";
		
		public const string CFG_EXTERNAL_COMMAND_ARGS = "Arguments";
		
		public const string CFG_WAIT_FOR_EXIT = "WaitForExit";
		
		public const string CFG_EXIT_CODE = "ExitCode";
		
		public const string CFG_STDOUT_VARIABLE = "StdOutVar";
		
		public const string CFG_STDOUT_RESULT = "StdOut";

		public const string CFG_CHECK_MODE_CONTAINS = "CheckModeContains";

		public const string CFG_IGNORE_EXIT_TIMEOUT = "IgnoreExitTimeout";

		public const string CFG_CHECK_STDOUT_RESULT = "CheckStdOut";

		/// <summary>
		/// Working directory for external command
		/// </summary>
		public const string CFG_WORKING_DIRECTORY = "WorkingDirectory";

		/// <summary>
		/// Output variable containing process to be used
		/// </summary>
		public const string CFG_PROCESS_OUT_VARIABLE = "ProcessOutVariable";

		/// <summary>
		/// Flag if previous process should be checked or new process should be created
		/// </summary>
		public const string CFG_CHECK_PREVIOUS = "CheckPrevious";

		/// <summary>
		/// Variable of input process to check
		/// </summary>
		public const string CFG_PROCESS_IN_VARIABLE = "ProcessInVariable";

		public const string CFG_CLOSE_PROJECT_FAIL_NO_PROJECT = "FailNoProject";
		#endregion
		#endregion

        #region Win32Api
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);
        #endregion Win32Api

        /// <summary>
        /// Message service handling the version compatibility and storage format prompts of a loaded project
        /// </summary>
        private GenericMessageService _versionCompatibilityMsgService;

        static readonly string[] SEPARATORS = { "\r\n" };

        #region Implementations
		/// <summary>
		/// Constructor
		/// </summary>
		/// <since>3.4.0.0</since>
		public BaseTestRunner()
		{
			// The verb list is sorted in place once, so Verbs returns the names in alphabetical
			// order. This is an instance array, so every runner sorts its own copy.
			Array.Sort(LIST_OF_VERBS);
		}

		/// <since>3.4.0.0</since>
		public string Name { get { return RUNNER_NAME; } }
							/// <since>3.4.0.0</since>
		public string Description { get { return "Provides a standard set of often used testcase commands"; } }
		
		/// <since>3.4.0.0</since>
		public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
            // Without an active test driver activator, no configuration pages are offered, and
            // Execute refuses to run.
            if (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
            {
                switch (action.Command.Verb)
                {
                    case VERB_EXECUTECOMMAND:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.ExecuteCommand(action)
                    };
                    case VERB_LOADPROJECT:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.SelectProjectToLoad(action)
                    };
                    case VERB_PROMPTUSER:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.EditPromptMessage(action)
                    };
                    case VERB_CHANGEPOU:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.EditPou(action)
                    };
                    case VERB_CHANGEVARIABLES:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.EditVariables(action)
                    };
                    case VERB_CHANGETASK:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.EditTask(action)
                    };
                    case VERB_SAVEPROJECT:
                        // Verbs without settings return an empty page array. Only an unknown verb
                        // returns null.
                        return new ITestCaseConfiguratorPage[0];
                    case VERB_CLOSEPROJECT:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.CloseProject(action)
                    };
                    case VERB_SETACTIVEAPP:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.SetActiveApplication(action) 
                    };
                    case VERB_LOGIN:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.Login(action) 
                    };
                    case VERB_CLEANALL:
                        return new ITestCaseConfiguratorPage[0];
                    case VERB_CLEANACTIVEAPPLICATION:
                        return new ITestCaseConfiguratorPage[0];
                    case VERB_UPDATEDEVICE:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.UpdateDevice(action) 
                    };
                    case VERB_DELAY:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.Delay(action) 
                    };
                    case VERB_STARTACTIVEAPPLICATION:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.StartApplication(action) 
                    };
                    case VERB_REMOVEAPPS:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.RemoveApps(action) 
                    };
                    case VERB_FINDACTIVEWINDOW:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.FindActiveWindow(action) 
                    };
                    case VERB_EXECUTE_EXTERNAL_COMMAND:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.ExecuteExternalCommand(action)
                    };
                    case VERB_DOWNLOADTRACE:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.DownloadTrace(action)
                    };
                    case VERB_CREATEOFFLINEBOOTPROJECT:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.CreateOfflineBootproject(action)
                    };
                    case VERB_EXTRACTPROJECTARCHVIE:
                        return new ITestCaseConfiguratorPage[] 
                    {
                        new ConfigPages.SelectProjectArchive(action)
                    };
                    
                    case VERB_WAITFORMESSAGE:
                        return new ITestCaseConfiguratorPage[]
				    {
						new ConfigPages.WaitForMessage(action)
				    };
				    case VERB_INSTALLMESSAGEHANDLER:
						return new ITestCaseConfiguratorPage[]
				    {
						new ConfigPages.InstallMessageHandler(action)
					};
				    case VERB_UNINSTALLMESSAGEHANDLER:
						return new ITestCaseConfiguratorPage[]
				    {
						new ConfigPages.UninstallMessageHandler(action)
					};
				    case VERB_COMMAND_STATE:
						return new ITestCaseConfiguratorPage[]
				    {
						new ConfigPages.CommandState(action)
					};
				    case VERB_SYNCHRONIZE:
						return new ITestCaseConfiguratorPage[]
					{
						new ConfigPages.Synchronize(action)
					};
				    case VERB_ONLINECHANGE:
						return new ITestCaseConfiguratorPage[]
				    {
						new ConfigPages.OnlineChange(action)
					};
				    case VERB_FILTER_REGEX:
						return new ITestCaseConfiguratorPage[]
				    {
						new ConfigPages.FilterRegexPage(action)
					};
				    default:
                        return null;
                }
            }
            else
            {
                return new ITestCaseConfiguratorPage[0];
            }
        }
        /// <since>3.4.0.0</since>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            // The overload without a context passes null. Verbs that use the context, for example
            // ExecuteExternalCommand, LoadProject or WaitForMessage, need the four-argument
            // overload.
            Execute(action, inputArgs, outputArgs, null);
        }
		
		/// <since>3.4.0.0</since>
		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
            if (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
            {
                switch (action.Command.Verb)
                {
                    case VERB_EXECUTECOMMAND:
                        ExecuteCommand(action, inputArgs, context);
                        break;
                    case VERB_LOADPROJECT:
                        LoadProject(action, inputArgs, context);
                        break;
                    case VERB_SAVEPROJECT:
                        SaveProject(action);
                        break;
                    case VERB_CLOSEPROJECT:
                        CloseProject(action);
                        break;
                    case VERB_SETACTIVEAPP:
                        SetActiveApplication(action, inputArgs);
                        break;
                    case VERB_LOGIN:
                        Login(action, context);
                        break;
                    case VERB_CLEANALL:
                        CleanAll(action);
                        break;
                    case VERB_CLEANACTIVEAPPLICATION:
                        CleanActiveApplication(action);
                        break;
                    case VERB_UPDATEDEVICE:
                        UpdateDevice(action);
                        break;
                    case VERB_PROMPTUSER:
                        PromptUser(action, inputArgs);
                        break;
                    case VERB_CHANGEPOU:
                        ChangePou(action, inputArgs);
                        break;
                    case VERB_CHANGEVARIABLES:
                        ChangeVariables(action, inputArgs);
                        break;
                    case VERB_CHANGETASK:
                        ChangeTask(action, inputArgs);
                        break;
                    case VERB_DELAY:
                        Delay(action, inputArgs);
                        break;
                    case VERB_STARTACTIVEAPPLICATION:
                        StartActiveApplication(action);
                        break;
                    case VERB_REMOVEAPPS:
                        RemoveAppsFromDevice(action, inputArgs);
                        break;
                    case VERB_FINDACTIVEWINDOW:
                        FindActiveWindow(action);
                        break;
                    case VERB_EXECUTE_EXTERNAL_COMMAND:
                        ExecuteExternalCommand(action, inputArgs, outputArgs, context);
                        break;
                    case VERB_DOWNLOADTRACE:
                        DownloadTrace(action);
                        break;
                    case VERB_CREATEOFFLINEBOOTPROJECT:
                        CreateOfflineBootproject(action, context);
                        break;
                    case VERB_EXTRACTPROJECTARCHVIE:
                        ExtractProjectArchive(action, inputArgs, context);
                        break;
                    case VERB_WAITFORMESSAGE:
                        WaitForMessage(action, context);
                        break;
                    case VERB_INSTALLMESSAGEHANDLER:
                        InstallMessageHandler(action, context);
                        break;
                    case VERB_UNINSTALLMESSAGEHANDLER:
                        UninstallMessageHandler(action, context);
                        break;
                    case VERB_COMMAND_STATE:
                        CommandState(action);
                        break;
                    case VERB_SYNCHRONIZE:
                        Synchronize(action);
                        break;
                    case VERB_ONLINECHANGE:
                        OnlineChange(action, context);
                        break;
                    case VERB_FILTER_REGEX:
                        FilterRegex(action, inputArgs, outputArgs);
                        break;
                    default:
                        // Adding a verb needs a case here, a case in CreateConfigPages and an
                        // entry in LIST_OF_VERBS.
                        throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
                }
            }
            else
            {
                throw new TestPreconditionsException("TestDriver is not enabled.");
            }
		}
        #region Verb Synchronize
        /// <summary>
        /// Synchronize (barrier)
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <remarks>Uses interfaces from ElreVia Basis</remarks>
        private void Synchronize(ITestAction action)
        {
            // Checks every sync setting before any network work, so a bad configuration fails fast
            // instead of after a timeout.
            ITestDataAccess configDataAccess = TMBaseHelper.CreateDataWrapper(action);
            
            //Synchronization type: Set or Wait
            string stConfigValueSyncType = configDataAccess.ReadString(CFG_SYNCTYPE, null);
            if (string.IsNullOrEmpty(stConfigValueSyncType))
            {
                throw new MissingTestActionConfigurationEntryException("Missing configuration synchronization type!", action.Title, CFG_SYNCTYPE, Name);
            }

            //Synchronization unique ID
            string stConfigValueSyncName = configDataAccess.ReadString(CFG_SYNCNAME, null);
            if (string.IsNullOrEmpty(stConfigValueSyncName))
            {
                throw new MissingTestActionConfigurationEntryException("Missing configuration synchronization name!", action.Title, CFG_SYNCNAME, Name);
            }
            // The Validate* helpers return true for an invalid value, which is the inverse of the
            // usual convention.
            if (ValidateNameValue(stConfigValueSyncName))
            {
                throw new TestActionConfigurationEntryException("Invalid configuration synchronization name!", CFG_SYNCNAME);
            }

            //Synchronization address inf type is Set
            string stConfigValueSyncAddress = configDataAccess.ReadString(CFG_SYNCADR, null);
            // Only Set needs an address. Wait listens on all local interfaces, so its address
            // entry is ignored.
            if (stConfigValueSyncType == "Set")
            {
                if (string.IsNullOrEmpty(stConfigValueSyncAddress))
                {
                    throw new MissingTestActionConfigurationEntryException("Missing configuration synchronization address!", action.Title, CFG_SYNCADR, Name);
                }
                if (ValidateAddressValue(stConfigValueSyncAddress))
                {
                    throw new TestActionConfigurationEntryException("Invalid configuration synchronization address!", CFG_SYNCADR);
                }
            }

            //Synchronization port
            int iConfigValueSyncPort; 
            string stConfigValueSyncPort = configDataAccess.ReadString(CFG_SYNCPORT, null);
            if (string.IsNullOrEmpty(stConfigValueSyncPort))
            {
                throw new MissingTestActionConfigurationEntryException("Missing configuration synchronization port number!", action.Title, CFG_SYNCPORT, Name);
            }
            if (ValidatePortValue(stConfigValueSyncPort))
            {
                throw new TestActionConfigurationEntryException("Invalid configuration synchronization port number!", CFG_SYNCPORT);
            }
            iConfigValueSyncPort = Convert.ToInt32(stConfigValueSyncPort);

            //Synchronization timeout
            int iConfigValueSyncTimeout;
            string stConfigValueSyncTimeout = configDataAccess.ReadString(CFG_SYNCTIMEOUT, null);
            if (string.IsNullOrEmpty(stConfigValueSyncTimeout))
            {
                throw new MissingTestActionConfigurationEntryException("Missing configuration synchronization timeout time!", action.Title, CFG_SYNCTIMEOUT, Name);
            }
            if (ValidateTimeoutValue(stConfigValueSyncTimeout))
            {
                throw new TestActionConfigurationEntryException("Invalid configuration synchronization timeout time!", CFG_SYNCTIMEOUT);
            }
            iConfigValueSyncTimeout = Convert.ToInt32(stConfigValueSyncTimeout);

            //Synchronization asynchronous flag
            bool bConfigValueSyncAsync = configDataAccess.ReadBool(CFG_SYNCASYNC, false);
            
            //Create config struct
            SynchronizerParameters val;
            val.stSyncType = stConfigValueSyncType;
            val.stSyncName = stConfigValueSyncName;
            val.stSyncAddress = stConfigValueSyncAddress;
            val.iSyncPort = iConfigValueSyncPort;
            val.iSyncTimeout = iConfigValueSyncTimeout;

            //Execute communication function (asynchronously if configured)
            if (bConfigValueSyncAsync && stConfigValueSyncType == "Set")
            {
                // The config is passed as a boxed struct copy, so the thread owns its own values.
                Thread nt = new Thread(new ParameterizedThreadStart(Synchronizer));
                nt.Name = "AsyncSetThread";
                nt.IsBackground = true;
                nt.Start(val);
            }
            else
            {
                Synchronizer(val);
            }
        }

        /// <summary>
        /// Validate given synchronization name.
        /// </summary>
        /// <param name="stName">The synchronization name.</param>
        /// <returns>True if invalid, false if ok.</returns>
        public static bool ValidateNameValue(string stName)
        {
            // Names of 1 to 50 characters are valid. Empty names are already rejected by the
            // caller.
            if (stName.Length < 1 || stName.Length > 50)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether the given synchronization address is an IP address
        /// </summary>
        /// <param name="stIP">The synchronization IP address</param>
        /// <returns>True if it is an IP address, false otherwise.</returns>
        private static bool IsIP(string stIP)
        {
            return Regex.IsMatch(stIP, @"^\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b");
        }

        /// <summary>
        /// Validate the given synchronization port
        /// </summary>
        /// <param name="stPort">The syncronization port</param>
        /// <returns>True if invalid, false if ok.</returns>
        public static bool ValidatePortValue(string stPort)
        {
            int iPort;
            try
            {
                // Convert.ToInt32 throws on non-numeric or out-of-range text. Any such exception
                // means the value is invalid.
                iPort = Convert.ToInt32(stPort);
            }
            catch (Exception)
            {
                return true;
            }
            // A valid TCP port is 1 to 65535. Port 0, which lets the operating system choose, is
            // rejected because both partners must agree on the port.
            if (iPort < 1 || iPort > 65535)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validate the given synchronization timeout
        /// </summary>
        /// <param name="stTimeout">The syncronization timeout</param>
        /// <returns>True if invalid, false if ok.</returns>
        public static bool ValidateTimeoutValue(string stTimeout)
        {
            int iTimeout;
            try
            {
                iTimeout = Convert.ToInt32(stTimeout);
            }
            catch (Exception)
            {
                return true;
            }
            // The accepted range is 200 ms, which is one polling interval, up to 86,400,000 ms,
            // which is 24 hours.
            if (iTimeout < 200 || iTimeout > 86400000)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check for number
        /// </summary>
        /// <param name="stText">given test that should be checked</param>
        /// <returns>if text is number or not</returns>
        protected static bool IsNumber(string stText)
        {
            // An empty string counts as a number here, because the loop has no character to
            // reject.
            string stValue = stText;
            foreach (char ch in stValue)
            {
                if (!char.IsDigit(ch))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validate the given synchronization address
        /// </summary>
        /// <param name="stAddress">The syncronization address</param>
        /// <returns>True if invalid, false if ok.</returns>
        public static bool ValidateAddressValue(string stAddress)
        {
            // An empty address is rejected before Substring(0, 1) is reached, so that call never
            // sees an empty string.
            if (stAddress.Length == 0)
            {
                return true;
            }  
            if (stAddress.Contains("."))
            {
                if (!IsIP(stAddress))
                {
                    return true;
                }
            }
            else
            {
                if (IsNumber(stAddress) || IsNumber(stAddress.Substring(0, 1)))                
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Execution function for Synchronize
        /// </summary>
        /// <param name="odata">Config data, submitted to asynchronous function as custom <see cref="SynchronizerParameters"/> object</param>
        private void Synchronizer(object odata)
        {
            SynchronizerParameters config = (SynchronizerParameters)odata;
            string stConfigType = config.stSyncType;
            string stConfigName = config.stSyncName;
            string stConfigAddress = config.stSyncAddress;
            int     iConfigPort = config.iSyncPort;
            int     iConfigTimeout = config.iSyncTimeout;
            byte[] Buf = new byte[80];
            // Both the listen phase and the receive phase of Wait, and every connect retry of Set,
            // measure against this one start time. The configured timeout therefore covers the
            // whole exchange, not each phase.
            DateTime CurTime = DateTime.Now;
            // The timeout is in milliseconds and a TimeSpan tick is 100 ns, so one millisecond is
            // 10000 ticks. For example, 5000 ms becomes 50,000,000 ticks, which is 5 seconds. The
            // product is computed as a long, so the whole range accepted by ValidateTimeoutValue
            // (200 to 86,400,000 ms) converts without overflow.
            TimeSpan DifTime = new TimeSpan((long)iConfigTimeout * 10000);

            //Wait case
            if (stConfigType == "Wait")
            {
                try
                {
                    //Start tcp listener and accept the connection (with timeout) on given port
                    TcpClient Conn;
                    // The listener binds to all local interfaces on the configured port. Only the
                    // first pending connection is accepted, and listening stops right after, so a
                    // second Set to the same port while no Wait is active is refused.
                    TcpListener Lst = new TcpListener(IPAddress.Any, iConfigPort);
                    try
                    {
                        Lst.Start();

                        //Wait for connection or timeout
                        while (!Lst.Pending())
                        {
                            if (DateTime.Now >= CurTime.Add(DifTime))
                            {
                                throw new TimeoutException();
                            }
                            Thread.Sleep(200);
                        }
                        //Connection pending, building connection
                        Conn = Lst.AcceptTcpClient();
                    }
                    finally
                    {
                        //Stop listening
                        Lst.Stop();
                    }
                    NetworkStream Stream = Conn.GetStream();

                    try
                    {
                        //Receive until timeout
                        while (true)
                        {
                            // Read blocks until data arrives or the peer closes. A closed peer
                            // returns 0, and then only the timeout check ends the loop.
                            int readlen = Stream.Read(Buf, 0, Buf.Length);
                            if (readlen > 0)
                            {
                                string rcv = Encoding.UTF8.GetString(Buf, 0, readlen);
                                //Check for match
                                if (rcv.Contains("\0" + stConfigName + "\0"))
                                {
                                    return;
                                }
                            }
                            //Check for timeout
                            if (DateTime.Now >= CurTime.Add(DifTime))
                            {
                                throw new TimeoutException();
                            }
                            Thread.Sleep(200);
                        }
                    }
                    finally
                    {
                        //Close connection
                        Stream.Close();
                        Conn.Close();
                    }
                }
                catch (TimeoutException)
                {
                    throw new TestFailedException("Synchronization event not received in specified time.");
                }
                catch (SecurityException ex)
                {

                    throw new Exception("Synchronization testdriver security error (e.g. firewall protection).", ex);
                }
                catch (System.Exception ex)
                {
                    throw new TestFailedException("Synchronization testdriver internal error: " + ex.Message);
                }
            }
            if (stConfigType == "Set")
            {
                // The asynchronous Set runs on a thread that Synchronize names "AsyncSetThread".
                // That name is how this method knows it has no caller to report to. In that mode
                // every failure below is swallowed, because an exception on a background thread
                // would otherwise end the process.
                bool bAsynchronExecutionMode = Thread.CurrentThread.Name == "AsyncSetThread";

                try
                {
                    IPAddress targetIP = null;
                    // One TcpClient is reused for every retry.
                    TcpClient Cln = new TcpClient();

                    // Set sends NUL + name + NUL as UTF-8, which is the frame the Wait side
                    // searches for.
                    Buf = Encoding.UTF8.GetBytes("\0" + stConfigName + "\0");
                    Exception extemp = new Exception();
                    NetworkStream Stream = null;

                    //Repeat with timeout until client could connect and data has been sent
                    while (true)
                    {
                        //Try connecting to address
                        try
                        {
                            // The address is first tried as a literal IP address. If it does not
                            // parse, it is used as a host name and resolved by TcpClient.Connect.
                            try
                            {
                                //Parse raw IP address
                                targetIP = IPAddress.Parse(stConfigAddress);
                            }
                            catch (FormatException)
                            {
                                //not a valid IP adress, treat as hostname, not via targetIP
                                Cln.Connect(stConfigAddress, iConfigPort);
                            }

                            if (targetIP != null)
                                Cln.Connect(targetIP, iConfigPort);
                        }
                        catch (Exception ex)
                        {
                            extemp = ex;
                        }

                        //Sent data if connection established
                        if (Cln.Connected)
                        {
                            Stream = Cln.GetStream();
                            Stream.Write(Buf, 0, Buf.Length);
                            Stream.Close();
                            Cln.Close();
                            return;
                        }

                        //Check for timeout
                        if (DateTime.Now >= CurTime.Add(DifTime))
                        {
                            //If any exception received, throw it now
                            if (Stream != null)
                            {
                                Stream.Close();
                            }
                            Cln.Close();
                            if (extemp.Message != "")
                            {
                                throw extemp;
                            }
                            throw new TimeoutException();
                        }
                        Thread.Sleep(200);
                    }

                }
                catch (TimeoutException)
                {
                    if (!bAsynchronExecutionMode)
                    {
                        throw new TestFailedException("Synchronization event not transmitted in specified time.");
                    }
                }
                catch (SecurityException ex)
                {
                    if (!bAsynchronExecutionMode)
                    {
                        throw new Exception("Synchronization testdriver security error (e.g. firewall protection).", ex);
                    }
                }
                catch (Exception ex)
                {
                    if (!bAsynchronExecutionMode)
                    {
                        throw new TestFailedException("Synchronization testdriver internal error: " + ex.Message);
                    }
                }
            }
        }

        #endregion
        #region Verb CommandState
        /// <summary>
        /// Verb to see if the command is enabled or hidden
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <since>3.5.2.40</since>
        private void CommandState(ITestAction action)
        {
            // Data Access. Necessary for reading out the Config data.
            ITestActionConfigurationEntry cmdCatEntryDA = action.Configuration[CFG_MENUCATEGORY];
            if (cmdCatEntryDA == null)
            {
                throw new MissingTestActionConfigurationEntryException("Config entry for Menu category was not found.", action.Title, CFG_MENUCATEGORY, Name);
            }

            // DataAccess -> string.
            string stCommandCategory = cmdCatEntryDA.Value;
            ITestActionConfigurationEntry cmdItemEntryDA = action.Configuration[CFG_MENUITEM];
            if (cmdItemEntryDA == null)
            {
                throw new MissingTestActionConfigurationEntryException("Config entry for Menu Item was not found.", action.Title, CFG_MENUITEM, Name);
            }

            // DataAccess -> string.
            string stCommandItem = cmdItemEntryDA.Value;

            // Command Enabled config value.
            int enabledConfigValue = -1;
            // Command Hidden config value.
            int visibleConfigValue = -1;
            try
            {
                ITestActionConfigurationEntry commandEnabledDA = action.Configuration[CFG_COMMAND_ENABLED];
                if (commandEnabledDA == null)
                {
                    throw new MissingTestActionConfigurationEntryException("Config entry for Command enabled was not found.", action.Title, CFG_COMMAND_ENABLED, Name);
                }

                enabledConfigValue = Convert.ToInt32(commandEnabledDA.Value);
            }
            catch (FormatException)
            {
                throw new MissingTestActionConfigurationEntryException("Config entry is not valid.", action.Title, CFG_COMMAND_ENABLED, Name);
            }

            try
            {
                ITestActionConfigurationEntry commandHiddenDA = action.Configuration[CFG_COMMAND_HIDDEN];
                if (commandHiddenDA == null)
                {
                    throw new MissingTestActionConfigurationEntryException("Config entry for Command enabled was not found.", action.Title, CFG_COMMAND_HIDDEN, Name);
                }

                visibleConfigValue = Convert.ToInt32(commandHiddenDA.Value);
            }
            catch (FormatException)
            {
                throw new MissingTestActionConfigurationEntryException("Config entry is not valid.", action.Title, CFG_COMMAND_HIDDEN, Name);
            }

            // get the command which to check.
            ICommand command = APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { stCommandCategory, stCommandItem });
            if (command == null)
            {
                throw new TestFailedException("Specified command was not found, " +
                    "MenuCategory: " + stCommandCategory + ", Menu Item: " + stCommandItem);
            }

            StringBuilder testFailedBuilder = new StringBuilder();

            // Check if the Command should be enabled (1) or disabled (2) and check it.
            if (enabledConfigValue == 1)
            {
                if (!command.Enabled)
                {
                    testFailedBuilder.Append("Command should be enabled but it is disabled. ");
                }
            }
            else if (enabledConfigValue == 2)
            {
                if (command.Enabled)
                {
                    testFailedBuilder.Append("Command should be disabled but it is enabled. ");
                }
            }

            // Check if the Command should be visible (1) or invisible (2), and check it.
            if (visibleConfigValue == 1)
            {
                if (!command.IsVisible(false))
                {
                    testFailedBuilder.Append("Command should be visible but is is invisible.");
                }
            }
            else if (visibleConfigValue == 2)
            {
                if (command.IsVisible(false))
                {
                    testFailedBuilder.Append("Command should be invisible but is is visible.");
                }
            }

            if (testFailedBuilder.Length > 0)
            {
                throw new TestFailedException(testFailedBuilder.ToString());
            }
        }
        #endregion Verb CommandState
        #region Verb InstallMessageHandler
        /// <summary>
        /// This handler installs a new messagehandler on the environment's message service.
        /// All following messages are pushed through the new installed service until an message handler
        /// is unistalled with <see cref="UninstallMessageHandler"/>.
        /// <para>
        /// The installed handler can also be checked for unhandled prompts with <see cref="UninstallMessageHandler"/>.
        /// </para>
        /// </summary>
        private void InstallMessageHandler(ITestAction action, IExecutionContext context)
        {
			// Each install is pushed on a static stack, so it is shared by all runner instances.
			// Uninstall must then happen in reverse order.
			var model = new InstallMessageHandlerModel();
			model.Load(TMBaseHelper.CreateDataWrapper(action));

			var helper = new InstallMessageHandlerHelper(model, APEnvironment.Engine);
			helper.Install(context);

			_installedMessageHandlers.Push(helper);
        }

        /// <summary>
        /// This handler uninstall messagehandler previously installed with <see cref="InstallMessageHandler"/>.
        /// If the (optionall defined) timeout is non zero, the handler waits until all expected messages are ocured
        /// or the timeout is reached.
        /// <para>
        /// If any expected (mandatory) message was not processed the uninstaller fails
        /// </para>
        /// </summary>
        private void UninstallMessageHandler(ITestAction action, IExecutionContext context)
        {
			var model = new UninstallMessageHandlerModel();
			model.Load(TMBaseHelper.CreateDataWrapper(action));

	        if (_installedMessageHandlers.Count == 0)
		        throw new TestFailedException("No message handler installed.");

	        // Only the most recently installed handler can be uninstalled. Its identifier must
	        // match the one in the uninstall step, which catches steps that are nested in the
	        // wrong order.
	        if (_installedMessageHandlers.Peek().Identifier != model.Identifier)
		        throw new TestFailedException("Unmatched identifier of installed messagehandler.");

	        // Pop happens before the check. A failing check still removes the handler from the
	        // stack.
	        _installedMessageHandlers.Pop().CheckAndUninstall(model.TimeoutMs, (IExecutionContext3)context);
        }
		#endregion

		#region Verb WaitForMessage
		/// <summary>
		/// Verb to wait for given messages
		/// </summary>
		/// <param name="action">The action object containing the configuration.</param>
		/// <param name="context">The context where target execution took place.</param>
		/// <since>3.5.0.10</since>
		private void WaitForMessage(ITestAction action, IExecutionContext context)
		{
			var executionContext4 = context as IExecutionContext4;
			System.Diagnostics.Debug.Assert(executionContext4 != null, "Error in the application: IExecutionContext4 needed.");

			var model = new WaitForMessageModel();
			model.Load(TMBaseHelper.CreateDataWrapper(action));

			bool serviceFinished = false;

	      var messageService = GenericMessageService.Create(APEnvironment.Engine);
			messageService.AddExpectedMessages(model.ExpectedMessages);
			messageService.TimeoutMs = model.TimeoutMs;
			messageService.UnknownMessageHandling = model.UnknownMessageHandling;

			// According to timeout set finish behaviour. In case the timeout is zero, the wait is finished only
			// with all expected messages has been processed
			messageService.FinishOnError = (model.TimeoutMs == 0);
			messageService.Finished += (s,e) => serviceFinished = true;

			// A service that is already finished before installation has only optional messages.
			// Without a timeout, nothing would ever end the wait.
			if(messageService.IsFinished && model.TimeoutMs <= 0)
				throw new TestFailedException("Timeout is not set, and only optional messages are defined - this would block forever!");


			messageService.Install(context, false);
			try
			{
				// A timeout of 0 means wait without limit, which WaitForCondition receives as -1.
				int timeoutMs = model.TimeoutMs == 0 ? -1 : model.TimeoutMs;

				// wait until all expected messages are ocured or timeout was reached
				APEnvironment.TestExecutionHelper.WaitForCondition(timeoutMs, new Func<bool>(() => serviceFinished), executionContext4);
				// Check runs after the wait, whether it ended by finishing or by timeout, so
				// missing mandatory messages are reported as a failure.
				messageService.Check();
			}
			finally
			{
				// Uninstall always runs, so a failed wait does not leave the service intercepting
				// later prompts.
				messageService.Uninstall();		
			}
		}
      #endregion

		#region Verb DownloadTrace
		/// <summary>
		/// Verb to download a trace
		/// </summary>
		/// <param name="action">The action object containing the configuration.</param>
		/// <remarks>Uses interfaces from ElreVia</remarks>
		/// <since>3.4.0.0</since>
		private void DownloadTrace(ITestAction action)
		{
			Guid downloadTraceCommandGuid = new Guid("{1781907e-cf91-424e-a5b3-8a5b34a10194}");
			string stTraceName = TMBaseHelper.CreateDataWrapper(action).ReadString(CFG_TRACE_NAME, "");
			if (string.IsNullOrEmpty(stTraceName))
			{
				throw new MissingTestActionConfigurationEntryException("Missing name of the trace object", action.Title, CFG_TRACE_NAME, action.Command.TestRunner);
			}
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
			{
				throw new TestPreconditionsException("No project loaded");
			}
			// The trace must resolve to exactly one trace object. Duplicates and no match are both
			// precondition errors.
			Guid[] traceGuids = TMBaseHelper.GetObjectsByNamePath(primaryProject.Handle, stTraceName, typeof(ITraceObject));
			if (traceGuids.Length > 1)
			{
				throw new TestPreconditionsException("Ambiguous trace");
			}
			if (traceGuids.Length == 0)
			{
				throw new TestPreconditionsException("Trace not found");
			}
			IMessageService systemMessageService = APEnvironment.Engine.MessageService;
			try
			{
				// for some strange reason the download trace command needs an active document view
				TMBaseHelper.OpenEditor(primaryProject.Handle, traceGuids[0]);
				ICommand cmd = APEnvironment.Engine.CommandManager.GetCommand(downloadTraceCommandGuid);
				if (!cmd.Enabled)
				{
					throw new TestFailedException("Download Trace Command not enabled");
				}
				((IEngine2)APEnvironment.Engine).SetMessageService(DownloadTraceMessageService.Create(APEnvironment.Engine));
				cmd.ExecuteBatch(new string[0]);
			}
			catch (TestFailedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new TestFailedException(e.Message);
			}
			finally
			{
				((IEngine2)APEnvironment.Engine).SetMessageService(systemMessageService);
			}
		}
		#endregion

		#region Verb RemoveAppsFromDevice
		/// <summary>
		/// Verb to remove all applications from a device
		/// </summary>
		/// <param name="testAction">The action object containing the configuration.</param>
		/// <param name="inputArgs">The arguments for the test action.</param>
		/// <since>3.4.3.0</since>
		private void RemoveAppsFromDevice(ITestAction testAction, ITestCaseInputArguments inputArgs)
		{
			// Getting necessary parameters from testaction configuration
			string stAppDeviceName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(testAction.Configuration[CFG_APPDEVICE_NAME].Value, inputArgs, CFG_APPDEVICE_NAME);
			if (string.IsNullOrEmpty(stAppDeviceName))
			{
				throw new MissingTestActionConfigurationEntryException("Required configuration entry missing", testAction.Title, CFG_APPDEVICE_NAME, Name);
			}
			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			if (prj == null)
			{
				throw new TestPreconditionsException("No project loaded");
			}
			// Several objects can share the name. The top-level device is the first one that is a
			// device object and has no parent.
			Guid[] devices = APEnvironment.ObjectMgr.GetAllObjects(prj.Handle, stAppDeviceName);
			Guid devHandleTop = Guid.Empty;
			
			// Get the device which is defined in the configuration
			foreach (Guid devHandle in devices)
			{
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, devHandle);
				if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType)
					&& Guid.Empty == metaObject.ParentObjectGuid)
				{
					devHandleTop = devHandle;
					break;
				}
			}
			if (Guid.Empty == devHandleTop)
			{
				throw new TestPreconditionsException("Device not found");
			}
			IOnlineDevice3 dev = APEnvironment.OnlineManager.GetOnlineDevice(devHandleTop) as IOnlineDevice3;
			if (dev == null)
			{
				throw new TestPreconditionsException("Not an IOnlineDevice3");
			}
			// The same token object is passed to connect and disconnect so that the shared
			// connection is released by its owner.
			object uiRef = new object();
			try
			{
				dev.SharedConnect(uiRef);
				IEnumerable<string> applications = dev.ReadApplicationList();
				// Every application on the device is deleted. An online error stops the loop and
				// reports the failure, and the disconnect still runs.
				foreach (string app in applications)
				{
					dev.DeleteApplication(app);
				}
			}
			catch (OnlineManagerException e)
			{
				throw new TestFailedException("Could not remove all applications: " + e.Message, e);
			}
			finally
			{
				dev.SharedDisconnect(uiRef);
			}
		}
		#endregion
		#region Verb FindActiveWindow
		/// <summary>
		/// This verb will fail if the title of the active window does not match the configuration.
		/// This can be used to detect open dialogs.
		/// </summary>
		/// <since>3.4.4.0</since>
		private void FindActiveWindow(ITestAction action)
		{
			// getting necessary configuration values
			ITestActionConfigurationEntry expectedTitleConfig = action.Configuration[CFG_WINDOW_TITLE];
			if (expectedTitleConfig == null)
			{
				throw new MissingTestActionConfigurationEntryException("Required configuration entry missing", action.Title, CFG_WINDOW_TITLE, Name);
			}
            // The window text is read into a buffer of 256 characters, so longer titles are cut
            // off and cannot equal a longer expected title.
            const int capacity = 256;
            StringBuilder stringBuilder = new StringBuilder(capacity);
            GetWindowText(GetForegroundWindow(), stringBuilder, capacity);
			string expectedTitle = expectedTitleConfig.Value;
            string actualTitle = stringBuilder.ToString();
			//comparing window title from config with title of the active window. An error will be thrown of no match is detected.
			if (!actualTitle.Equals(expectedTitle))
			{
				throw new TestFailedException(string.Format("Current window title is <{0}>, expected window title is <{1}>", 
					actualTitle, expectedTitle));
			}
		}
		#endregion
		#region Verb ExecuteExternalCommand
		/// <summary>
		/// Runs a program or checks a process started by an earlier step. The settings choose
		/// between waiting for exit and checking the exit code and stdout, or leaving the process
		/// running and handing it over through an output variable.
		/// </summary>
		private void ExecuteExternalCommand(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			Process process;
			String curDir = "";
            bool checkPrevious = TMBaseHelper.GetBoolWithDefault(action, CFG_CHECK_PREVIOUS, false);
            bool ignoreExitTimeout = TMBaseHelper.GetBoolWithDefault(action, CFG_IGNORE_EXIT_TIMEOUT, false);
			String processOutVar = TMBaseHelper.GetStringWithDefault(action, CFG_PROCESS_OUT_VARIABLE, "").Trim();
			OutputReceiver outputReceiver = null;
			int waitTime = TMBaseHelper.GetInt(action, CFG_WAIT_FOR_EXIT, Name);
			bool checkStdOut = TMBaseHelper.GetBoolWithDefault(action, CFG_CHECK_STDOUT_RESULT, false);
			bool checkModeContains = TMBaseHelper.GetBoolWithDefault(action, CFG_CHECK_MODE_CONTAINS, false);
			string stdOutResult = TMBaseHelper.GetString(action, CFG_STDOUT_RESULT, Name);
			string exitCode = TMBaseHelper.GetString(action, CFG_EXIT_CODE, Name);
			String stdOutOutVar = TMBaseHelper.GetStringWithDefault(action, CFG_STDOUT_VARIABLE, "").Trim();

			//Only create a new process if checkprevious is not activated
			if (checkPrevious)
			{
				// With CheckPrevious, no new process starts. The process and its output receiver
				// come from the ProcessWrapper stored in the input variable.
				process = GetPreviousProcess(action, inputArgs, out outputReceiver);
			}
			else
			{
				// The current directory is saved because CreateProcessFromArgs changes it to the
				// configured working directory. It is restored on both the timeout path and the
				// normal path.
				curDir = System.IO.Directory.GetCurrentDirectory();
				try
				{
					process = CreateProcessFromArgs(action, inputArgs, out outputReceiver, context);
				}
				catch
				{
					TMBaseHelper.SetCurrentWorkDir(curDir);
					throw;
				}

				ExecuteExternalCommandScopeObject scopeObject = 
					new ExecuteExternalCommandScopeObject(process, outputReceiver);
				// The scope object is registered with the Target scope, so the process stays tied
				// to the target run beyond this step.
				context.ScopeObjects.Add(scopeObject.Identifier, scopeObject, Scope.Target);
			}
			// If the process is not used any more, store it in the out argument to be checked later
			if (ignoreExitTimeout && processOutVar.Length > 0)
            {
				ITestCaseOutputArgument outVar = outputArgs[processOutVar];
				ProcessWrapper wrapper = new ProcessWrapper(process, outputReceiver);
				outVar.Value = wrapper;
			}
			bool exited = false;
			if (!ignoreExitTimeout)
			{
				// A wait time of 0 means wait without limit.
				if (waitTime == 0)
				{
					process.WaitForExit();
					exited = true;
				}
				else
				{
					exited = process.WaitForExit(waitTime);
				}
				// After exit, asynchronous output events can still be queued. The 100 ms pumped
				// wait lets them reach the receiver before reading is cancelled and the handler is
				// detached.
				if (outputReceiver != null)
				{
					Wait(100);
					process.CancelOutputRead();
					process.OutputDataReceived -= outputReceiver.DataReceivedEvent;
				}
			}

			// If process has not exited yet, kill and close it
			if (!exited && !ignoreExitTimeout)
            {
				try
				{
					process.Kill();
					process.WaitForExit();
				}
				catch
				{ }
				process.Close();
                TMBaseHelper.SetCurrentWorkDir(curDir);
				throw new TestFailedException("Timeout executing external command");
			}
			//Restore the current working directory
			TMBaseHelper.SetCurrentWorkDir(curDir);

			// If waiting for exit has been disabled, only check and wait if another option is configured
			if (ignoreExitTimeout)
			{
				//Close the process in case there is no process variable defined
				if (processOutVar.Length < 1)
                {
					process.Close();
				}
				//Wait the defined waittime if there is defined some
				if (waitTime > 0)
				{
					Wait(waitTime);
				}
			}
			else
			{
				int intExitCode = process.ExitCode;
				// An empty ExitCode entry skips the exit code check, so any code passes.
				if (!string.IsNullOrEmpty(exitCode))
				{
					int expectedExitCode = 0;
					try
					{
						expectedExitCode = Int32.Parse(exitCode);
					}
					catch (Exception)
					{
						throw new TestFailedException("The configuration entry for 'Exit code' is no valid integer");
					}
					if (intExitCode != expectedExitCode)
					{
						throw new TestFailedException(string.Format("Got exit code {0}, expected exit code is {1}", intExitCode, expectedExitCode));
					}
				}
				if (checkStdOut || stdOutOutVar.Length > 0)
				{
					// A receiver exists only if output was redirected. CreateProcessFromArgs does
					// that when CheckStdOut or a stdout variable is set, so both decisions must
					// keep using the same settings.
					System.Diagnostics.Trace.Assert(outputReceiver != null, "There is no output receiver for the process!");
					// The output is re-read as code page 850, the usual OEM console code page, so
					// umlauts written by console programs come out correctly. See
					// ConvertTextEncoding.
					string output = ConvertTextEncoding(outputReceiver.Output, Encoding.GetEncoding(850), Encoding.Default);
					string stdOutErrMsg = "";
					if (stdOutOutVar.Length > 0)
					{
						outputArgs[stdOutOutVar].Value = output;
					}
					if (checkStdOut)
					{
						// Contains mode passes if the expected text appears anywhere in the
						// output. Otherwise the whole output must equal it exactly, including line
						// breaks.
						if (checkModeContains && !output.Contains(stdOutResult))
						{
							stdOutErrMsg = string.Format("Stdout result \"{0}\" doesn't contain \"{1}\"", output, stdOutResult);
						}
						if (!checkModeContains && stdOutResult != output)
						{
							stdOutErrMsg = string.Format("Got stdout result \"{0}\", expected was \"{1}\"", output, stdOutResult);
						}
						if (!(string.IsNullOrEmpty(stdOutErrMsg)))
						{
							throw new TestFailedException(stdOutErrMsg);
						}
					}
				}
			}
		}

		private Process CreateProcessFromArgs(ITestAction action, ITestCaseInputArguments inputArgs, out OutputReceiver receiver, IExecutionContext context)
		{
			IArgumentsHelper argHelper = APEnvironment.ArgumentsHelper;

			string command = TMBaseHelper.GetString(action, CFG_EXTERNAL_COMMAND, Name);
			// sub place holders
			command = argHelper.SubstitutePlaceHolders(command, inputArgs, CFG_EXTERNAL_COMMAND);
			if (string.IsNullOrEmpty(command))
			{
				throw new TestFailedException("External command to execute must not be empty");
			}
			string args = TMBaseHelper.GetStringWithDefault(action, CFG_EXTERNAL_COMMAND_ARGS, "");
			args = argHelper.SubstitutePlaceHolders(args, inputArgs, CFG_EXTERNAL_COMMAND_ARGS);

			string workingDir = TMBaseHelper.GetStringWithDefault(action, CFG_WORKING_DIRECTORY, "");
			// The working directory is substituted using the arguments key as the name passed to
			// SubstitutePlaceHolders.
			workingDir = argHelper.SubstitutePlaceHolders(workingDir, inputArgs, CFG_EXTERNAL_COMMAND_ARGS);

			Process process = new Process();
			// Shell execute must be off for output redirection. The command is therefore started
			// directly, and %VAR% references are expanded here instead.
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.FileName = Environment.ExpandEnvironmentVariables(command);
			process.StartInfo.Arguments = Environment.ExpandEnvironmentVariables(args);

			bool checkStdOut = TMBaseHelper.GetBool(action, CFG_CHECK_STDOUT_RESULT, Name);
			bool ignoreExitTimeout = TMBaseHelper.GetBoolWithDefault(action, CFG_IGNORE_EXIT_TIMEOUT, false);
			string stdOutVar = TMBaseHelper.GetStringWithDefault(action, CFG_STDOUT_VARIABLE, "").Trim();
			string processOutVar = TMBaseHelper.GetStringWithDefault(action, CFG_PROCESS_OUT_VARIABLE, "").Trim();
			// Output is captured when stdout will be checked after waiting, when it is stored in a
			// variable, or when the process is handed on, so that a later CheckPrevious step has a
			// receiver.
			if ((checkStdOut && !ignoreExitTimeout) || stdOutVar.Length > 0 || processOutVar.Length > 0)
			{
				process.StartInfo.RedirectStandardOutput = true;
				receiver = new OutputReceiver();
				process.OutputDataReceived += receiver.DataReceivedEvent;
			}
			else
			{
				receiver = null;
			}

			if (!String.IsNullOrEmpty(workingDir))
			{
				workingDir = Environment.ExpandEnvironmentVariables(workingDir);
				// The process inherits the current directory at Start. That is why the working
				// directory is applied by changing this process's current directory, which the
				// caller restores later.
				System.IO.Directory.SetCurrentDirectory(workingDir);
			}
			else
			{
				workingDir = System.IO.Directory.GetCurrentDirectory();
			}
			// The report shows the command as configured, before environment variable expansion.
			context.ReportHelper.AddResultInformation(command + " " + args + " [" + workingDir + "]", Scope.TestAction);
			process.Start();

			if (receiver != null)
			{
				// Asynchronous reading must begin after Start, and only when output is redirected.
				// Otherwise BeginOutputReadLine throws.
				process.BeginOutputReadLine();
			}

			return process;
		}

		private Process GetPreviousProcess(ITestAction action, ITestCaseInputArguments inputArgs, out OutputReceiver receiver)
		{
			Process process;
			String inputvar = TMBaseHelper.GetString(action, CFG_PROCESS_IN_VARIABLE, Name).Trim();
			try {
				// A missing variable and a value of the wrong type are reported separately. Any
				// failed cast lands in the second case.
				ProcessWrapper proc = (ProcessWrapper) inputArgs[inputvar].Value;
				process = proc.Process;
				receiver = proc.Receiver;
			} catch (MissingTestExecutionInputArgumentException) {
				throw new TestExecutionInputArgumentException(String.Format("Variable '{0}' not found!", inputvar), inputvar);
			} catch (Exception) {
				throw new TestExecutionInputArgumentException(String.Format("Object in variable '{0}' is not a valid process!", inputvar), inputvar);
			}

			return process;
		}

		/// <summary>
		/// Converts between the encodings.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="src">The src.</param>
		/// <param name="trg">The TRG.</param>
		/// <returns>The converted text.</returns>
		public static string ConvertTextEncoding(string value, Encoding src, Encoding trg)
		{
			Decoder srcDcr = src.GetDecoder();
			byte[] buffer = trg.GetBytes(value);
			int charCount = srcDcr.GetCharCount(buffer, 0, buffer.Length);
			char[] ch = new char[charCount];
			srcDcr.GetChars(buffer, 0, buffer.Length, ch, 0);
			String endString = new String(ch);
			return endString;
		}
		#endregion
		#region Verb ExecuteCommand
        /// <summary>
        /// Verb to execute a command
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <param name="inputArgs">The arguments for the test action.</param>
        /// <param name="executionContext">The execution context to read the necessary parameters.</param>
        /// <since>3.4.0.0</since>
        private void ExecuteCommand(ITestAction action, ITestCaseInputArguments inputArgs, IExecutionContext executionContext)
        {
            try
            {
                IArgumentsHelper argHelper = APEnvironment.ArgumentsHelper;

                // get the command to execute
                ITestActionConfigurationEntry cfgMenuCategory = action.Configuration[CFG_MENUCATEGORY];
                if (cfgMenuCategory == null)
                {
                    throw new MissingTestActionConfigurationEntryException("Missing Menu Category", action.Title, CFG_MENUCATEGORY, Name);
                }
                string stCommandCategory = cfgMenuCategory.Value;

                ITestActionConfigurationEntry cfgMenuItem = action.Configuration[CFG_MENUITEM];
                if (cfgMenuItem == null)
                {
                    throw new MissingTestActionConfigurationEntryException("Missing Menu Item", action.Title, CFG_MENUITEM, Name);
                }
                string stCommandItem = cfgMenuItem.Value;

                // check to see if there is a flexible argument list
                ITestActionConfigurationEntry cfgFlexibleArg = action.Configuration[CFG_COMMAND_FLEXIBLE_ARGUMENTS];
                string[] args;
                if (cfgFlexibleArg == null)
                {
                    // handle the old arguments of the ExecuteCommand
                    
                    // get the argument from action configuration
                    ITestActionConfigurationEntry cfgArgument1 = action.Configuration[CFG_ARGUMENT1];
                    if (cfgArgument1 == null)
                    {
                        throw new MissingTestActionConfigurationEntryException("Missing Argument 1", action.Title, CFG_ARGUMENT1, Name);
                    }
                    string stArg1 = argHelper.SubstitutePlaceHolders(cfgArgument1.Value, inputArgs, CFG_ARGUMENT1);

                    ITestActionConfigurationEntry cfgArgument2 = action.Configuration[CFG_ARGUMENT2];
                    if (cfgArgument2 == null)
                    {
                        throw new MissingTestActionConfigurationEntryException("Missing Argument 2", action.Title, CFG_ARGUMENT2, Name);
                    }
                    string stArg2 = argHelper.SubstitutePlaceHolders(cfgArgument2.Value, inputArgs, CFG_ARGUMENT2);

                    // put all arguments together
                    if (String.IsNullOrEmpty(stArg1))
                    {
                        // Legacy arguments stop at the first empty one. An empty first argument
                        // drops the second as well.
                        args = new string[] { };
                    }
                    else if (string.IsNullOrEmpty(stArg2))
                    {
                        args = new string[] { stArg1 };
                    }
                    else
                    {
                        args = new string[] { stArg1, stArg2 };
                    }

                }
                else
                {
                    // handle the new list of arguments

                    if (cfgFlexibleArg.Value == null)
                    {
                        throw new MissingTestActionConfigurationEntryException("Missing flexible argument", action.Title, CFG_COMMAND_FLEXIBLE_ARGUMENTS, Name);
                    }

                    // Flexible arguments are one per line, split on CRLF. A trailing empty element
                    // from a final line break is dropped; for example, "a\r\nb\r\n" gives ["a",
                    // "b"]. Empty lines in the middle are kept as empty arguments.
                    string[] unsubstitutedArguments = cfgFlexibleArg.Value.Split(SEPARATORS, StringSplitOptions.None);

                    if (unsubstitutedArguments[unsubstitutedArguments.Length - 1] == "")
                    {
                        args = new string[unsubstitutedArguments.Length - 1];
                    }
                    else
                    {
                        args = new string[unsubstitutedArguments.Length];
                    }

                    for (int i = 0; i < args.Length; i++)
                    {
                        string definedArgument = unsubstitutedArguments[i];

                        // handle special separators for commands that save files (e.q.: project.convert accepts only a single line and uses {$CR})
                        definedArgument = definedArgument.Replace("{$CR}", "\r");
                        definedArgument = definedArgument.Replace("{$LF}", "\n");
                        definedArgument = definedArgument.Replace("{$CRLF}", "\r\n");

                        definedArgument = argHelper.SubstitutePlaceHolders(definedArgument, inputArgs, CFG_COMMAND_FLEXIBLE_ARGUMENTS);
                        args[i] = definedArgument;
                    }
                    
                }

                // check if the command should be executed within the primary thread
                ITestActionConfigurationEntry cfgRunAsynchronous = action.Configuration[CFG_RUN_ASYNCHRON];
                bool bRunAsynchronously = false;
                if (cfgRunAsynchronous != null)
                {
                    // Only the exact value "1" runs the command through the primary thread. Any
                    // other value runs it on the calling thread.
                    bRunAsynchronously = "1".Equals(cfgRunAsynchronous.Value);
                }

                ICommandManager commandManager = APEnvironment.Engine.CommandManager;
                ICommand commandToExecute;

                ITestActionConfigurationEntry cfgUseCommandManager = action.Configuration[CFG_COMMAND_USE_COMMANDMANAGER];
                // UseCommandManager accepts "True" in any case. A missing entry keeps the direct
                // ICommand path.
                bool bUseCommandManager = cfgUseCommandManager != null && 
                    StringComparer.OrdinalIgnoreCase.Equals(cfgUseCommandManager.Value, bool.TrueString);

                #region Workaround re QueryLocationChangedFullDownload
                GenericMessageService onlinechangeMessageService = GenericMessageService.Create(APEnvironment.Engine);
                onlinechangeMessageService.UnknownMessageHandling =
                    TestManager.MessageService.UnknownMessageHandling.ForwardToPreviousService;

                bool bOnlinechangeMessageServiceInstalled = false;
                #endregion

                try
                {
                    // An online change of the active application can ask about a full download.
                    // That prompt is answered Yes for at most 5 s, and unknown messages are
                    // forwarded to the previous service, so other prompts behave as before.
                    if (stCommandCategory.Equals("online") && stCommandItem.Equals("onlinechangeactiveapp"))
                    {
                        // Handle QueryLocationChangedFullDownload
                        onlinechangeMessageService.TimeoutMs = 5000;

                        var pattern = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
                        pattern.MessageKey = "QueryLocationChangedFullDownload";
                        pattern.Result = PromptResult.Yes;
                        onlinechangeMessageService.ExpectedMessages.Add(pattern);
                        onlinechangeMessageService.Install(executionContext, true);
                        bOnlinechangeMessageServiceInstalled = true;
                    }

                    // get the absolute paths of the command which to execute
                    commandToExecute = commandManager.GetBatchCommand(new string[] { stCommandCategory, stCommandItem });
                    if (commandToExecute == null)
                    {
                        throw new TestPreconditionsException("command does not exist: " + stCommandCategory + ", " + stCommandItem);
                    }

                    // execute command
                    if (bUseCommandManager)
                    {
						// The command manager path requires ICommandManager12. The command is
						// found by name but run through its type GUID.
						var cmdMgr11 = commandManager as ICommandManager12;
                        Guid commandGuid = TypeGuidAttribute.FromObject(commandToExecute).Guid;
                        if (cmdMgr11.GetCommandEnabled(commandGuid))
                        {
                            if (bRunAsynchronously)
                            {
                                Action theAction = () => cmdMgr11.ExecuteCommand(commandGuid, args);

                                // The final true argument of InvokeInPrimaryThread is passed as
                                // shown. Its meaning is defined by the engine.
                                APEnvironment.Engine.InvokeInPrimaryThread(theAction, new object[] { }, true);

                            }
                            else
                            {
                                cmdMgr11.ExecuteCommand(commandGuid, args);
                            }

                        }
                        else
                        {
                            throw new TestPreconditionsException("Command not enabled.");
                        }
                    }
                    else //just for backward Compatibility
                    {
                        if (commandToExecute.Enabled)
                        {
                            if (bRunAsynchronously)
                            {
                                Action theAction = () => commandToExecute.ExecuteBatch(args);
                                
                                APEnvironment.Engine.InvokeInPrimaryThread(theAction, new object[] { }, true);
                            }
                            else
                            {
                                commandToExecute.ExecuteBatch(args);
                            }
                        }
                        else
                        {
                            throw new TestPreconditionsException("Command not enabled.");
                        }
                    }
                }
                finally
                {
                    // The temporary prompt handler is always removed, even if the command throws.
                    if (bOnlinechangeMessageServiceInstalled)
                    {
                        onlinechangeMessageService.Uninstall();
                        bOnlinechangeMessageServiceInstalled = false;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new TestFailedException("Could not execute the command: " + ex.Message, ex);
            }
        }
		#endregion
		#region Verb CloseProject
		private void CloseProject(ITestAction action)
		{
			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			if(prj == null)
			{
			    var cdDataAccess = TMBaseHelper.CreateDataWrapper(action);

			    // FailNoProject defaults to true, so closing with nothing open fails unless the
			    // setting turns that off.
			    if (cdDataAccess.ReadBool(CFG_CLOSE_PROJECT_FAIL_NO_PROJECT, true))
			        throw new TestPreconditionsException("No project loaded.");

			    return;
			}

		    try
			{
				// The bool result of Close is not checked here, unlike in DoLoadProject.
				prj.Close();
			}
			catch (Exception x)
			{
				throw new TestFailedException("Could not close the project: " + x.Message, x);
			}
		}
        #endregion

		#region Verb LoadProject
		private void LoadProject(ITestAction action, ITestCaseInputArguments inputArgs, IExecutionContext context)
		{
			var currentPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject;

			var loadAction = new LoadProjectModel();

		    bool useProjectInspectionDisabler = APEnvironment.TestConfigurationHelper
		        .GetOptionalBoolParameterValue(action, "DisableProjectInspection", inputArgs);

		    if (useProjectInspectionDisabler)
		    {
		        // The inspection disabler is registered in the TestAction scope so it is released
		        // when this step ends.
		        var cd = new TestManager.TestDriverProjectsShared.ProjectInspectionDisabler();
                context.ScopeObjects.Add("TM_ProjectInspectionDisabler", cd, Scope.TestAction);
		        cd.DisableInspection();
		    }

			string projectPath = "";
			try
			{
				loadAction.Load(TMBaseHelper.CreateDataWrapper(action));
				projectPath = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(loadAction.ProjectPath, inputArgs, "PathToProject");
				if (string.IsNullOrEmpty(projectPath))
				{
					throw new MissingTestActionConfigurationEntryException(
						"Missing Project Path", action.Title, "PathToProject", Name);
				}

			    DoLoadProject(projectPath, loadAction, context);
			}
			catch (TestManagerException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// Test manager exceptions pass through. Anything else is wrapped with the resolved
				// project path.
				throw new TestFailedException(
					string.Format("Could not open the project '{0}': {1}", projectPath, ex.Message), ex);
			}
		}

		private void DoLoadProject(string stProjectFile, LoadProjectModelBase model, IExecutionContext context)
        {
            bool bPerformLanguageModelUpdate = false;
            // Close the current primary project before a new one is opened
            if (APEnvironment.Engine.Projects.PrimaryProject != null && !APEnvironment.Engine.Projects.PrimaryProject.Close())
            {
                throw new TestFailedException("The projectarchive couldn't be extracted because the primary project can not be closed.");
            }
            // Set the HandlingOfVersionCompatibility
            if(model.VersionCompatibility != LoadProjectModelBase.HandlingOfVersionCompatibility.ShowDialog)
            {
                var versionCompatMgr = APEnvironment.VersionCompatibilityManagerOrNull;
				// Without a version compatibility manager, the mode cannot be set, and no language
				// model refresh is requested.
				if (versionCompatMgr != null)
				{
                switch (model.VersionCompatibility)
                {    
                        case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateNothing:
						versionCompatMgr.SetVersionSelectionMode(VersionSelectionMode.NoUpdate);
                        break;
                        case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateAll:
						versionCompatMgr.SetVersionSelectionMode(VersionSelectionMode.UpdateAll);
                        bPerformLanguageModelUpdate = true;
                        break;
                        case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateCompiler:
						versionCompatMgr.SetVersionSelectionMode(VersionSelectionMode.UpdateCompilerOnly);
                        bPerformLanguageModelUpdate = true;
                        break;
                        case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateLibraries:
						versionCompatMgr.SetVersionSelectionMode(VersionSelectionMode.UpdateLibrariesOnly);
                        bPerformLanguageModelUpdate = true;
                        break;
                        case LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateVisualisation:
						versionCompatMgr.SetVersionSelectionMode(VersionSelectionMode.UpdateVisOnly);
                        bPerformLanguageModelUpdate = true;
                        break;
                        default:
						versionCompatMgr.SetVersionSelectionMode(VersionSelectionMode.NoUpdate);
                        break;
				}           
			}
            }
            #region Check Storage format warnings.
            var expectedMessages = APEnvironment.TestMessageHandlingFactory.CreateMessagePatterns();
            // A message service is only installed when some prompt needs special handling. With
            // default settings and no expected messages, the engine's prompts are left unchanged.
            if (model.UseNewestStorageVersion || !model.ShowStorageFormatWarning || model.ExpectedMessages.Count > 0 ||
                model.UnknownMessageHandling != TestManager.MessageService.UnknownMessageHandling.ForwardToPreviousService)
            {
                _versionCompatibilityMsgService = GenericMessageService.Create(APEnvironment.Engine);

                _versionCompatibilityMsgService.UnknownMessageHandling = TestManager.MessageService.UnknownMessageHandling.ForwardToPreviousService;

                // handle LossOfDataDuringDeserialisation if UseNewestStorageVersion is selected.
                if (model.UseNewestStorageVersion)
                {
                    // as UseNewestStorageVersion is checked the prompt has to be accepted.
                    IMessagePattern msgPattern = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
                    msgPattern.MessageKey = "LossOfDataWarning";
                    msgPattern.Result = PromptResult.Yes;
                    msgPattern.IsOptional = true;
                    expectedMessages.Add(msgPattern);

                    IMessagePattern msgPattern2 = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
                    msgPattern2.MessageKey = "LossOfDataWarning2";
                    msgPattern2.Result = PromptResult.Yes;
                    msgPattern2.IsOptional = true;
                    expectedMessages.Add(msgPattern2);
                }

                if (!model.ShowStorageFormatWarning)
                {
                    // if show stoarge format warning is not checked
                    // then confirm this error message with the ok button.
                    IMessagePattern msgPattern = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
                    msgPattern.MessageKey = "UnserializableDataError";
                    msgPattern.Result = PromptResult.Ok;
                    msgPattern.IsOptional = true;
                    expectedMessages.Add(msgPattern);

                    IMessagePattern msgPattern2 = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
                    msgPattern2.MessageKey = "UnserializableDataError2";
                    msgPattern2.Result = PromptResult.Ok;
                    msgPattern2.IsOptional = true;
                    expectedMessages.Add(msgPattern2);                    
                }

                // add expected messages of the testcase
                _versionCompatibilityMsgService.AddExpectedMessages(expectedMessages);
                _versionCompatibilityMsgService.AddExpectedMessages(model.ExpectedMessages);
                // This replaces the forwarding default set above with the test case's own choice
                // for unknown messages.
                _versionCompatibilityMsgService.UnknownMessageHandling = model.UnknownMessageHandling;                

                _versionCompatibilityMsgService.Install(context, false);
                               
            }
			#endregion

			// try opening the project
            // When the project is explicitly loaded, by calling engine.Projects.OpenProject, we will set
            // the Primary project and the attribute ProjectAttributes.ProvidesLanguageModel.
			try
			{
                // The project is opened as primary and as the provider of the language model.
                APEnvironment.Engine.Projects.OpenProject(stProjectFile, new Guid[] {ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel});
			}
			catch (Exception x)
			{
				// handling open project failed
                // remove the hook even if an exceoption was thrown
                // otherwhise the hook remains active in the testrun and failer occure during further projects opening
                if (_versionCompatibilityMsgService != null)
                {
                    _versionCompatibilityMsgService.Uninstall();               
                    _versionCompatibilityMsgService = null;                      
                }
				
				throw new TestFailedException(x.Message, x);
			}

            // if project openend successfully then register a new project switch hock to remove the message service
            // if and only if the primary project has switched.
            // loading a library projects after the primary project has been loaded can cause that the primary project is unloaded
            // e.g. do online change
            if (_versionCompatibilityMsgService != null)
            {
                APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            }

            // IsUpToDate is called to start the update. Its output overwrites the flag, which is
            // not read again.
            if (bPerformLanguageModelUpdate)
				// Initiate language model update
				APEnvironment.LanguageModelManager.IsUpToDate(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, 
					out bPerformLanguageModelUpdate);

			#region Check the occured messages
			if (_versionCompatibilityMsgService != null)
			{
                bool bExceptionOccured = false;
				try
				{
					// assert the occured messages
					_versionCompatibilityMsgService.Check();
				}
				catch (TestManagerException)
				{
					throw;
				}
				catch (Exception)
				{
                    bExceptionOccured = true;
                    throw;
				}
                finally
                {					
                    // After a successful check, the service is reinstalled with only the built-in
                    // storage patterns and forwarding for everything else. It then keeps answering
                    // storage prompts on later project switches until OnPrimaryProjectSwitched
                    // removes it. The test case's own patterns are not reinstalled.
                    _versionCompatibilityMsgService.Uninstall();                        
                    // The handler is removed before it is added again, so one load never
                    // subscribes it twice.
                    APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;

                    // if no exception occurec then protect the service for project switch tasks.
                    if (!bExceptionOccured)
                    {
                        // reinstall the service selectively for project switch actions
                        _versionCompatibilityMsgService.UnknownMessageHandling = TestManager.MessageService.UnknownMessageHandling.ForwardToPreviousService;
                        _versionCompatibilityMsgService.AddExpectedMessages(expectedMessages);
                        _versionCompatibilityMsgService.Install(context, false);
                        APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
                    }
                }
			}
			#endregion
		}
		#endregion
		#region Verb SaveProject
		private void SaveProject(ITestAction action)
		{	
			IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
			if (prj == null)
			{
				throw new TestPreconditionsException("No project loaded");
			}
			try
			{
				prj.Save();
			}
			catch (Exception x)
			{
				throw new TestFailedException("Could not save the project: " + x.Message, x);
			}
		}
        #endregion
        #region Verb Login
        #region Private methods
        /// <summary>
        /// Event for testaction TestCase to reset its Message Service on Project switch
        /// </summary>
        /// <param name="oldProject"> old project that was open/primary</param>
        /// <param name="newProject">new project that will be open started</param>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (_versionCompatibilityMsgService != null)
            {
                _versionCompatibilityMsgService.Uninstall();
                _versionCompatibilityMsgService = null;
                APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            }
        }
        /// <summary>
        /// Turns the login prompt settings into expected message patterns. "Unexpected" for a
        /// setting adds no pattern, so that prompt is left to unknown message handling.
        /// </summary>
        private void PrepareLoginMessageService(LoginModel model, GenericMessageService messageService)
        {
            // Check QueryDownload
            if (!model.QueryDownload.Equals(CFGVAL_QUERY_UNEXPECTED))
            {
                string[] messageKeys =
                {
                    "QueryCreateApplication",
                    "QueryDownload",
                    "QueryNoOnlChange",
                    "QueryProgramChanged"
                };

                // One answer covers all four download and create prompts. Only the first matching
                // prompt is answered with it.
                var expectedPromptResult = model.ParsePromptResult(model.QueryDownload, "QueryDownload");
                LoginMessagePattern.AddMessages(messageService.ExpectedMessages,
                    TestManager.MessageService.MessageType.Query,
                    messageKeys,
                    expectedPromptResult,
                    TestManager.MessageService.PromptSelection.First,
                    false);
            }

            // Check QueryInitPersistentGvl
            if (!model.QueryInitPersistentGvl.Equals(CFGVAL_QUERY_UNEXPECTED))
            {
                var expectedPromptResult = model.ParsePromptResult(model.QueryInitPersistentGvl, "QueryInitPersGvl");
                LoginMessagePattern.AddMessage(messageService.ExpectedMessages,
                    TestManager.MessageService.MessageType.Query,
                    "PersistenVariablesChanged",
                    expectedPromptResult,
                    TestManager.MessageService.PromptSelection.First,
                    false);
            }

            // Check QueryLocationChanged
            if (!model.QueryLocationChanged.Equals(CFGVAL_QUERY_UNEXPECTED))
            {
                var expectedPromptResult = model.ParsePromptResult(model.QueryLocationChanged, "QueryLocationChanged");
                bool performFulldownload = false;
                // Ignore for the location prompt means answer Yes and also perform a full
                // download.
                if (expectedPromptResult == PromptResult.Ignore)
                {
                    expectedPromptResult = PromptResult.Yes;
                    performFulldownload = true;
                }
                LoginMessagePattern.AddMessage(messageService.ExpectedMessages,
                    TestManager.MessageService.MessageType.Query,
                    "QueryLocationChangedFullDownload",
                    expectedPromptResult,
                    TestManager.MessageService.PromptSelection.First,
                    performFulldownload);
            }

            // Check QueryOnlineChange.
            // "Online change" and "Download" can both accept QueryOnlChange or QueryOnlChange2.
            if (!model.QueryOnlineChange.Equals(CFGVAL_QUERY_UNEXPECTED))
            {
                var expectedPromptResult = PromptResult.Ok;

                // With the custom online change dialog, the mode radio button and the boot
                // application checkbox are filled in. Otherwise the plain prompt is answered with
                // a selected index: 0 for online change, 1 for download, 2 for login without
                // change, and -1 for none.
                if (model.IsUpdateBootAppNecessary 
                    && model.UpdateBootApp != null && !model.UpdateBootApp.Equals(CFGVAL_QUERY_UNEXPECTED))
                {
                    // The checkbox value is the upper-case text of a bool, "TRUE" or "FALSE".
                    // Anything other than "Yes" gives "FALSE".
                    string updateBootApp = model.UpdateBootApp.Equals(CFGVAL_QUERY_YES) ? bool.TrueString.ToUpper() : bool.FalseString.ToUpper();
                    string onlineChangeMode = VERB_ONLINECHANGE;
                    switch (model.QueryOnlineChange.ToLower())
                    {
                        case "online change": 
                            onlineChangeMode = VERB_ONLINECHANGE;
                            break;
                        case "download":
                            onlineChangeMode = "FullDownload";
                            break;
                        case "login without change":
                            onlineChangeMode = "LoginWithoutChange";
                            break;
                        default:
                            {
                                // try to parse to PromptResult => yields online change is expected
                                expectedPromptResult = model.ParsePromptResult(model.QueryOnlineChange, "QueryOnlineChange");
                                if (expectedPromptResult == PromptResult.Ok ||
                                    expectedPromptResult == PromptResult.Yes)
                                {
                                    onlineChangeMode = VERB_ONLINECHANGE;
                                }
                                else
                                {
                                    expectedPromptResult = PromptResult.Cancel;
                                }
                            }
                            break;
                    }

                    IMessagePattern logigMsgPattern = APEnvironment.TestMessageHandlingFactory.CreateMessagePattern();
                    logigMsgPattern.Type = TestManager.MessageService.MessageType.CustomPrompt;
                    logigMsgPattern.MessageKey = "QueryOnlChange2_WithCustomControl";
                    logigMsgPattern.Result = expectedPromptResult;
                    logigMsgPattern.MultipleChoiceResult = -1;
                    logigMsgPattern.IsOptional = false;
                    logigMsgPattern.Forward = false;
                    // This pattern may match more than once during one login.
                    logigMsgPattern.AllowMoreThenOnce = true;
                    logigMsgPattern.SubControls.Add("Radiobuttons_OnlineChangeMode", onlineChangeMode);
                    logigMsgPattern.SubControls.Add("Checkbox_UpdateBootApp", updateBootApp);
                    messageService.ExpectedMessages.Add(logigMsgPattern);
                }
                else
                {
                    // Here, case for online-change* and download* are the same
                    // because we don't need to distinguish between download or online change
                    int sSelectedIndex = 0;
                    switch (model.QueryOnlineChange.ToLower())
                    {
                        case "online change":
                            sSelectedIndex = 0;
                            break;
                        case "download":
                            sSelectedIndex = 1;
                            break;
                        case "login without change":
                            sSelectedIndex = 2;
                            break;
                        default:
                            {
                                expectedPromptResult =
                                    model.ParsePromptResult(model.QueryOnlineChange, "QueryOnlineChange");
                                if (expectedPromptResult == PromptResult.Ok ||
                                    expectedPromptResult == PromptResult.Yes)
                                {
                                    sSelectedIndex = 0;
                                }
                                else
                                {
                                    sSelectedIndex = -1;
                                }
                            }
                            break;
                    }

                    string[] messageKeys =
                    {
                        "QueryOnlChange",
                        "QueryOnlChange2"
                    };
                    LoginMessagePattern.AddMessages(messageService.ExpectedMessages,
                        TestManager.MessageService.MessageType.Prompt, messageKeys, expectedPromptResult,
                        TestManager.MessageService.PromptSelection.First, false, sSelectedIndex);
                }
            }

            // Check QueryUnknownAppInRun
            if (!model.QueryUnknownAppInRun.Equals(CFGVAL_QUERY_UNEXPECTED))
            {
                var expectedPromptResult =
                    model.ParsePromptResult(model.QueryUnknownAppInRun, "QueryUnknownAppInRun");

                // Without a download answer, the program-changed prompt appears alone, so both
                // keys are expected. With one, "QueryProgramChanged" is already covered by the
                // download patterns above.
                if (model.QueryDownload.Equals(CFGVAL_QUERY_UNEXPECTED))
                {
                    // In this case we do not have a combined message with Download prompt
                    string[] messageKeys =
                    {
                        "QueryProgramChangedWithWarning",
                        "QueryProgramChanged"
                    };
                    LoginMessagePattern.AddMessages(messageService.ExpectedMessages,
                        TestManager.MessageService.MessageType.Query, messageKeys,
                        expectedPromptResult,
                        TestManager.MessageService.PromptSelection.First, false);
                }
                else
                {
                    // In this case we have a combined Prompt message "QueryProgramChanged"
                    LoginMessagePattern.AddMessage(messageService.ExpectedMessages,
                        TestManager.MessageService.MessageType.Query,
                        "QueryProgramChangedWithWarning",
                        expectedPromptResult,
                        TestManager.MessageService.PromptSelection.First, false);
                }
            }

            // Check UnknownApps
            if (!model.QueryUnknownApps.Equals(CFGVAL_QUERY_UNEXPECTED))
            {
                var expectedPromptResult =
                    model.ParsePromptResult(model.QueryUnknownApps, "UnknownApps");
                switch (expectedPromptResult)
                {
                    // No is sent as Cancel for the delete-applications prompts.
                    case PromptResult.No:
                        expectedPromptResult = PromptResult.Cancel;
                        break;
                }

                TestManager.MessageService.PromptSelection sSelect;
                // "All" answers every matching prompt. Any other value answers only the first one.
                if (model.QueryUnknownApps.Equals(CFGVAL_QUERY_ALL))
                {
                    sSelect = TestManager.MessageService.PromptSelection.All;
                }
                else
                {
                    sSelect = TestManager.MessageService.PromptSelection.First;
                }

                string[] messageKeys = {"PromptDeletePLCApplications", "PromptDeletePLCApplicationsCancelDownload"};
                LoginMessagePattern.AddMessages(messageService.ExpectedMessages,
                    TestManager.MessageService.MessageType.Query, messageKeys, expectedPromptResult, sSelect, false);
            }
            // The test case's own patterns come after the login patterns, and its unknown message
            // handling applies to the whole service.
            messageService.AddExpectedMessages(model.ExpectedMessages);
						messageService.UnknownMessageHandling = model.UnknownMessageHandling;
        }
        #endregion
        #endregion
        #region Verb CleanAll
        /// <summary>
        /// Verb to call cleanall
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <since>3.4.0.0</since>
        private void CleanAll(ITestAction action)
        {
            int cnt = 0;
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new TestPreconditionsException("No project loaded.");
            }
            //Menu 'Project' - 'Clean All'  - give cleanall max. 5 chances
            while (cnt < 5)
            {
                cnt++;
                try
                {
                    ICommand cmd = APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { "project", "cleanall" });
                    // "--force" is passed on every attempt.
                    cmd.ExecuteBatch(new string[] { "--force" });
                    break;
                }
                catch (IOException ex)
                {
                    if (cnt < 5)
                    {
                        Application.DoEvents();
                        Thread.Sleep(3000);
                    }
                    else
                    {
                        throw new TestFailedException("Could not clean all: " + ex.Message, ex);
                    }
                }
                catch (Exception ex)
                {
                    throw new TestFailedException("Could not clean all: " + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Verb to call cleanactiveapp
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <since>3.4.0.0</since>
        private void CleanActiveApplication(ITestAction action)
        {
            int cnt = 0;
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new TestPreconditionsException("No project loaded.");
            }
            // This uses the same 5-attempt retry on IOException as CleanAll.
            while (cnt < 5)
            {
                cnt++;
                try
                {
                    ICommand cmd = APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { "project", "cleanactiveapp" });
                    cmd.ExecuteBatch(new string[] { "--force" });
                    break;
                }
                catch (IOException ex)
                {
                    if (cnt < 5)
                    {
                        Application.DoEvents();
                        Thread.Sleep(3000);
                    }
                    else
                    {
                        throw new TestFailedException("Could not clean active application: " + ex.Message, ex);
                    }
                }
                catch (Exception ex)
                {
                    throw new TestFailedException("Could not clean active application: " + ex.Message, ex);
                }
            }
        }    
        #endregion
        #region Verb UpdateDevice
        /// <summary>
        /// Verb to update the device with the specified configuration
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <since>3.4.0.0</since>
        private void UpdateDevice(ITestAction action)
        {
            IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
            if (prj == null)
            {
                throw new TestPreconditionsException("No project loaded.");
            }
            try
            {
                ITestActionConfigurationEntry configEntryOldDevice = action.Configuration[CFG_OLDDEVICE];
                if (configEntryOldDevice == null)
                {
                    throw new MissingTestActionConfigurationEntryException("Old Device Name missing", action.Title, CFG_OLDDEVICE, Name);
                }

                // When several objects share the old device name, the first one found is replaced.
                Guid[] olddevice = APEnvironment.ObjectMgr.GetAllObjects(prj.Handle, configEntryOldDevice.Value);
                if (olddevice.Length == 0)
                {
                    throw new TestPreconditionsException("Old Device Name not found in project:" + configEntryOldDevice.Value);
                }

                ITestActionConfigurationEntry configEntryNewDeviceType = action.Configuration[CFG_NEWDEVICETYPE];
                ITestActionConfigurationEntry configEntryNewDeviceId = action.Configuration[CFG_NEWDEVICEID];
                ITestActionConfigurationEntry configEntryNewDeviceVersion = action.Configuration[CFG_NEWDEVICEVERSION];

                ICommand cmd = APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { "device", "replace" });
                // The replace command takes the project handle, the new type, the ID, the version
                // and the old device's GUID, in this order.
                cmd.ExecuteBatch(new string[] { prj.Handle.ToString(),
                    configEntryNewDeviceType.Value.ToString(),
                    configEntryNewDeviceId.Value.ToString(),
                    configEntryNewDeviceVersion.Value.ToString(),
                    olddevice[0].ToString() });
            }
            catch (Exception x)
            {
                throw new TestFailedException("Could not update device: " + x.Message, x);
            }
        }
        #endregion
		#region Verb PromptUser
		/// <summary>
		/// Verb to prompt the user
		/// </summary>
		/// <param name="action">The action object containing the configuration.</param>
		/// <param name="inputArgs">The arguments for the test action.</param>
		/// <since>3.4.3.0</since>
		private void PromptUser(ITestAction action, ITestCaseInputArguments inputArgs)
		{
			string sMessage = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_PROMPTMESSAGE].Value, inputArgs, CFG_PROMPTMESSAGE);

			if (string.IsNullOrEmpty(sMessage))
			{
				throw new MissingTestActionConfigurationEntryException(
					"Missing Prompt Message", action.Title, CFG_PROMPTMESSAGE, Name);
			}

			// The prompt defaults to Ok. Any answer other than Ok fails the test.
			var promptResult = APEnvironment.Engine.MessageService.Prompt(sMessage, PromptChoice.OkCancel,
															PromptResult.Ok);
			if (promptResult != PromptResult.Ok)
			{
				throw new TestFailedException("Canceled by tester");
			}
		}
		#endregion
        #region Verb ChangePou
        /// <summary>
        /// Verb to change the declaration of the pou with specified name in the primary project
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <param name="inputArgs">The arguments for the test action.</param>
        /// <since>3.4.0.0</since>
        private void ChangePou(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
            if (prj == null)
            {
                throw new TestPreconditionsException("No project loaded");
            }

            ITestActionConfigurationEntry configPouName = action.Configuration[CFG_POUNAME];
            if (configPouName == null)
            {
                throw new MissingTestActionConfigurationEntryException("Missing Pou Name", action.Title, CFG_POUNAME, Name);
            }

            ITestActionConfigurationEntry configCode = action.Configuration[CFG_STCODE];
            if (configCode == null)
            {
                throw new MissingTestActionConfigurationEntryException("Missing Code", action.Title, CFG_STCODE, Name);
            }

            IMetaObject pouObject = null;
            try
            {
                // Get the POU
                string stName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(configPouName.Value, inputArgs, CFG_POUNAME);
                // The last argument is passed as true. The object returned is then written back
                // with SetObject true on success, or false in finally on failure.
                pouObject = BaseTestHelper.GetPouOrMethodByName(prj.Handle, stName, true);
                if (pouObject == null)
                {
                    throw new TestPreconditionsException("Pou " + stName + " not found");
                }
				STObject.ISTImplementationObject stImplementationObject = null;
                // Get the STimplementationobject
				if (pouObject.Object is IPOUObject)
				{
					stImplementationObject =
						((IPOUObject)pouObject.Object).Implementation as STObject.ISTImplementationObject;
				}
				else if (pouObject.Object is MethodObject.IPOUMethodObject)
				{
					stImplementationObject =
						((MethodObject.IPOUMethodObject)pouObject.Object).Implementation as STObject.ISTImplementationObject;
				}
				else
				{
					throw new TestPreconditionsException(string.Format(Strings.PRECOND_OBJNOTPOU_METHOD, stName));
				}
                // Only structured text implementations can be replaced, because the new code is
                // set as plain text.
                if (stImplementationObject == null)
                {
                    throw new TestPreconditionsException("Implementation language of the POU is not ST");
                }

                // Change Pou Code
                string stCodeValue = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(configCode.Value, inputArgs, CFG_STCODE);
                stImplementationObject.TextDocument.Text = stCodeValue;

                // Set Pou Object
                APEnvironment.ObjectMgr.SetObject(pouObject, true, null);
				// Clearing the reference marks that the object was stored, so the finally block
				// does not release it a second time.
				pouObject = null;
			}
			catch (TestExecutionException)
			{
				throw;
			}
            catch (Exception ex)
            {
                throw new TestFailedException(ex.Message, ex);
            }
			finally
			{
				if (pouObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(pouObject, false, null);
				}
			}
		}
        #endregion
        #region Verb ChangeVariables
        /// <summary>
        /// Verb to change the variables of the GVL or POU with specified name in the primary project
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <param name="inputArgs">The arguments for the test action.</param>
        /// <since>3.4.0.0</since>
        private void ChangeVariables(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
            if (prj == null)
            {
                throw new TestPreconditionsException("No project loaded");
            }

            ITestActionConfigurationEntry configPouName = action.Configuration[CFG_POUNAME];
            if (configPouName == null)
            {
                throw new MissingTestActionConfigurationEntryException("Missing Pou Name", action.Title, CFG_POUNAME, Name);
            }

            ITestActionConfigurationEntry configCode = action.Configuration[CFG_STCODE];
            if (configCode == null)
            {
                throw new MissingTestActionConfigurationEntryException("Missing variable declarations", action.Title, CFG_STCODE, Name);
            }

            IMetaObject metaObject = null;

            try 
            {
                // Get the POU or GVL from the config value
                string stName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(configPouName.Value, inputArgs, CFG_POUNAME);
                metaObject = BaseTestHelper.GetMetaObjectByName(prj.Handle, stName, true, new Type[] {
                                                                            typeof(IPOUObject), 
                                                                            typeof(MethodObject.IPOUMethodObject), 
                                                                            typeof(GVLObject.IGVLObject) });
                if (metaObject == null)
                {
                    throw new TestPreconditionsException("Pou " + stName + " not found");
                }

                // Get the Variable declaration object
                ITextVarDeclObject textVar = null;
                IPOUObject pouObject = metaObject.Object as IPOUObject;
                MethodObject.IPOUMethodObject methodObject = metaObject.Object as MethodObject.IPOUMethodObject;
                GVLObject.IGVLObject gvlObject = metaObject.Object as GVLObject.IGVLObject;
                if (pouObject != null)
                {
                    textVar = pouObject.Interface as ITextVarDeclObject;
                }
                else if (gvlObject != null)
                {
                    textVar = gvlObject.Interface as ITextVarDeclObject;
                }
                else if (methodObject != null)
                {
                    textVar = methodObject.Interface as ITextVarDeclObject;
                }
                else
                {
                    throw new TestPreconditionsException("Object is neither POU nor GVL");
                }
                
                if (textVar == null)
                {
                    throw new TestPreconditionsException("Object has no textual variable declaration.");
                }

                // Change Variable Declaration
                string stDeclarationValue = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(configCode.Value, inputArgs, CFG_STCODE);
                textVar.TextDocument.Text = stDeclarationValue;

                // Set Pou Object
                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                metaObject = null;
            }
			catch (TestExecutionException)
			{
				throw;
			}
            catch (Exception ex)
            {
                throw new TestFailedException(ex.Message, ex);
            }
			finally
			{
				if (metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
				}
			}
		}
        #endregion
        #region Verb ChangeTask
        /// <summary>
        /// Verb to change the variables of the task with specified name in the primary project
        /// </summary>
        /// <param name="action">The action object containing the configuration.</param>
        /// <param name="inputArgs">The arguments for the test action.</param>
        /// <since>3.4.0.0</since>
        private void ChangeTask(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
            if (prj == null)
            {
                throw new TestPreconditionsException("No project loaded");
            }

            EditTasksModel edittask = new EditTasksModel();
            edittask.Load(TMBaseHelper.CreateDataWrapper(action), inputArgs);

            if (string.IsNullOrEmpty(edittask.Task))
            {
                throw new MissingTestActionConfigurationEntryException(
                    "Missing Task Name", action.Title, "Task", Name);
            }
            // The object is saved with changes only if at least one enabled edit was applied.
            // Otherwise it is released unchanged.
            bool changeable = false;
            IMetaObject metaObject = null;
            try
            {
                // Get the task
                metaObject = BaseTestHelper.GetTaskByName(prj.Handle, edittask.Task, true);
                if (metaObject == null)
                {
                    throw new TestPreconditionsException(string.Format("Task {0} not found", edittask.Task));
                }

                ITaskObject taskObject = metaObject.Object as ITaskObject;

                if (taskObject == null)
                {
                    throw new TestPreconditionsException(string.Format("Object {0} is {1} instead of task object", metaObject.Name, metaObject.Object.GetType()));
                }

                // Change priority if checkbox is checked
                if (edittask.PriorityEnabled)
                {
                    taskObject.Priority = edittask.Priority;
                    changeable = true;
                }
                // Change interval if checkbox is checked
                if (edittask.IntervalEnabled)
                {
                    // An interval can only be set on an interval task.
                    if (taskObject.KindOf != KindOfTask.Interval)
                    {
                        throw new TestPreconditionsException(string.Format("Can not set interval: task {0} is of type {1} instead of {2}.", metaObject.Name, taskObject.KindOf, KindOfTask.Interval));
                    }
                    taskObject.Interval = edittask.IntervalTime;
                    taskObject.IntervalUnit = edittask.IntervalUnit;
                    changeable = true;
                }
                // Set watchdog
                if (edittask.WatchdogEnabled)
                {
                    taskObject.Watchdog.Enabled = edittask.WatchdogEnableState; 
                    taskObject.Watchdog.Time = edittask.WatchdogTime; 
                    taskObject.Watchdog.TimeUnit = edittask.WatchdogUnit; 
                    taskObject.Watchdog.Sensitivity = edittask.WatchdogSensitivity; 
                    changeable = true;
                }
                // Add Pou to taskobjects list of called pous
                if (edittask.AddPouEnabled)
                {
                    // The POU is added by name. Whether that name exists is not checked here.
                    taskObject.POUs.Add(taskObject.CreatePOU(edittask.AddPouName));
                    changeable = true;
                }
                // Remove Pou from taskobjects list of called pous
                if (edittask.RemovePouEnabled)
                {
                    foreach (IPouObject pou in taskObject.POUs.Cast<IPouObject>().ToList())
                    {
                        if (pou.Name == edittask.RemovePouName)
                        {
                            taskObject.POUs.Remove(pou);
                            changeable = true;
                        }
                    }
                }

                // Set object
                APEnvironment.ObjectMgr.SetObject(metaObject, changeable, null);
                metaObject = null;
            }
			catch (TestExecutionException)
			{
				throw;
			}
            catch (Exception ex)
            {
                throw new TestFailedException(ex.Message, ex);
            }
			finally
			{
				if (metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
				}
			}
		}
        #endregion
        #region Verb Delay
        private void Delay(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            // The start time is taken before the configuration is read, so reading time counts
            // toward the delay.
            DateTime lFirstDateTime = DateTime.Now;

            // get delay time from configuration
            ITestActionConfigurationEntry cfgDelayTime =
                action.Configuration[CFG_DELAY_TIME];
            if (cfgDelayTime == null)
            {
                throw new MissingTestActionConfigurationEntryException(
                    "Missing configuration entry", action.Title, CFG_DELAY_TIME,
                    Name);
            }
            string strPlaceHolderResult = cfgDelayTime.Value;
            strPlaceHolderResult = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(strPlaceHolderResult, inputArgs, CFG_DELAY_TIME);
            // The delay is in milliseconds after placeholder substitution. Non-numeric text throws
            // FormatException to the caller.
            int iMilliseconds = Convert.ToInt32(strPlaceHolderResult);
            
            // execute delay
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, iMilliseconds);
            // Window messages are pumped every 1 ms, so the IDE keeps working during the delay.
            // For example, a value of 1500 loops until 1.5 s have passed since the start time.
            while (ts > new TimeSpan(DateTime.Now.Ticks - lFirstDateTime.Ticks))
            {
                Application.DoEvents();
                Thread.Sleep(1);
            }
            
        } 
        #endregion
        #region Verb StartActiveApplication
        private void StartActiveApplication(ITestAction action)
        {
            DateTime lFirstDateTime = DateTime.Now;

            // get application start timeout from configuration
            ITestActionConfigurationEntry cfgAppStartTimeout = action.Configuration[CFG_APPSTART_TIMEOUT];
            if (cfgAppStartTimeout == null)
            {
                throw new MissingTestActionConfigurationEntryException(
                    "Missing configuration entry", action.Title, CFG_APPSTART_TIMEOUT, Name);
            }
            int iAppStartTimeoutMillis = Convert.ToInt32(cfgAppStartTimeout.Value);
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, iAppStartTimeoutMillis);

            // start application when command is enabled (at most every 1 ms)
            ICommand commandActiveAppStart = APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { "online", "startactiveapp" });
            // The start command is polled for up to the timeout. It is run once, on the first
            // check where it is enabled.
            while (ts > new TimeSpan(DateTime.Now.Ticks - lFirstDateTime.Ticks))
            {
                if (commandActiveAppStart.Enabled)
                {
                    commandActiveAppStart.ExecuteBatch(new string[0]);
                    return;
                }
                else
                {
                    Application.DoEvents();
                    Thread.Sleep(1);
                }
            }
			throw new TestFailedException("The timeout for start the application occured before the command to start the application was enabled.");
		}
		#endregion

		#region Verb ExtractProjectArchive
		/// <summary>
		/// Verb to extract a project archive file
		/// </summary>
        /// <remarks>Uses interfaces from ElreVia Basis</remarks>
		private void ExtractProjectArchive(ITestAction action, ITestCaseInputArguments inputArgs, IExecutionContext context)
		{
		    var extractAction = new ExtractProjectArchiveModel();
			extractAction.Load(TMBaseHelper.CreateDataWrapper(action));

            IProjectArchiveService service = APEnvironment.CreateProjectArchiveService();

			FileStream archive = null;

		    bool useProjectInspectionDisabler = APEnvironment.TestConfigurationHelper
		        .GetOptionalBoolParameterValue(action, "DisableProjectInspection", inputArgs);

		    if (useProjectInspectionDisabler)
		    {
		        var cd = new TestManager.TestDriverProjectsShared.ProjectInspectionDisabler();
                context.ScopeObjects.Add("TM_ProjectInspectionDisabler", cd, Scope.TestAction);
		        cd.DisableInspection();
		    }


			try
			{
				String stArchiveFile = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(extractAction.ArchiveFile, inputArgs, "ProjectArchiveFile");

				String stArchiveDestination = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(extractAction.ArchiveDestination, inputArgs, "ProjectArchiveDestination");

				try
				{
					Directory.CreateDirectory(stArchiveDestination);
				}
				catch (Exception ex)
				{
					throw new TestExecutionArgumentException(string.Format("The archive destination folder '{0}' can not be accessed or created: {1}", stArchiveDestination, ex.Message), "ProjectArchiveDestination", ex);
				}

				// open the archive file
				archive = File.OpenRead(stArchiveFile);
				string stMainProjectName;
				// variables to collect content info from the archive file
				IEnumerable<IProjectArchiveItem> projectArchiveItems;
				IEnumerable<string> additionalFiles;
				string stProjectVersion;
				service.LoadArchiveFile(archive, out stMainProjectName, out projectArchiveItems, out additionalFiles, out stProjectVersion);
				archive.Close();
				archive = null;
				// calculate the path to extract the project
				string stProjectDestination = Path.Combine(stArchiveDestination, stMainProjectName);
				// create the output parameters from the read content info from the archive file
				IDictionary<string, string> additionalFileTranslations = new Dictionary<string, string>();
				if (extractAction.ExtractAdditionalFiles)
				{
					foreach (string stAdditionalFile in additionalFiles)
					{
						additionalFileTranslations.Add(stAdditionalFile, Path.Combine(stArchiveDestination, Path.GetFileName(stAdditionalFile)));
					}
				}
				// re-opend the file to open a new stream because info extraction and project extracion have different extraction job
				archive = File.OpenRead(stArchiveFile);
				// extract the archive file and handle the chancels of the nothify handler
				bool bSuccess = service.ExtractArchiveFile(archive, stProjectDestination, projectArchiveItems, additionalFileTranslations, new ExtractArchiveNotifyHandler(extractAction.OverwriteExistingItems));

				if (bSuccess && extractAction.ArchiveDestination != null && 
                    APEnvironment.Engine.CommandManager is ICommandManager2 &&
                    extractAction.LoadProject)
                {
                    DoLoadProject(stProjectDestination, extractAction, context);
				}
			}
			catch (Exception e)
			{
				throw new TestFailedException(e.ToString());
			}
			finally
			{
				if (archive != null)
				{
					archive.Close();
				}
			}
        }
        #endregion
        
        #region Verb FilterRegularExpression
        /// <summary>
        /// Verb to perform regular expression based filtering
        /// </summary>
        /// <since>3.5.4.30</since>
        private void FilterRegex(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            FilterRegexModel filterRegexModel = new FilterRegexModel();
            filterRegexModel.Load(TMBaseHelper.CreateDataWrapper(action), inputArgs);

            string inputString = filterRegexModel.Input;
            // The pattern is built without options, so matching is case-sensitive.
            Regex filterRegexp = new Regex(filterRegexModel.Regex);
            Match singleMatch = filterRegexp.Match(inputString);

            if (!singleMatch.Success)
            {
                // the regular expression does not match the input string.
                string msg = string.Format(Strings.REGEX_EXPR_NOT_FOUND, filterRegexModel.Regex, inputString);
                throw new TestFailedException(msg);
            }

            ITestCaseOutputArgument outputArgument = null;
            // Without an output variable, only check-match, which needs just the match, and
            // named-group mapping, which writes to every output argument, can run.
            if (!filterRegexModel.OutputVariable.Equals(string.Empty))
            {
                outputArgument = (ITestCaseOutputArgument)TMBaseHelper.GetArgument(outputArgs, filterRegexModel.OutputVariable);
            }
            else
            {
                // some processes don't require the outputarguments to be set.
                if (filterRegexModel.FilterOption.Equals(FilterRegexModel.FilterOptions.OPTION_CHECK_MATCH))
                {
                    return;
                }

                if (!filterRegexModel.FilterOption.Equals(FilterRegexModel.FilterOptions.OPTION_MAP_NAMED_GROUPS))
                {
                    throw new TestPreconditionsException(Strings.REGEX_OUTPUT_VAR_EMPTY);
                }
            }

            switch (filterRegexModel.FilterOption)
            {
                case FilterRegexModel.FilterOptions.OPTION_CHECK_MATCH:
                    //returns true instead of the matched string.
                    outputArgument.Value = true;
                    break;

                case FilterRegexModel.FilterOptions.OPTION_FIND_FIRST_MATCH:
                    //returns only the first matching string.
                    outputArgument.Value = singleMatch.Value;
                    break;

                case FilterRegexModel.FilterOptions.OPTION_FIND_ALL_MATCHES:
                    //builds string from all the matching results with a separator string and sets it into the string output arg.
                    StringBuilder fullMatch = new StringBuilder(singleMatch.Value);
                    singleMatch = singleMatch.NextMatch();
                    while (singleMatch.Success)
                    {
                        fullMatch.Append(filterRegexModel.Separator);
                        fullMatch.Append(singleMatch.Value);
                        singleMatch = singleMatch.NextMatch();
                    } 

                    outputArgument.Value = fullMatch.ToString();
                    break;

                case FilterRegexModel.FilterOptions.OPTION_MAP_NAMED_GROUPS:
                    //fills every output argument with a corresponding named group from the regexp matching.
                    foreach (ITestCaseOutputArgument arg in outputArgs)
                    {
                        Group namedGroup = singleMatch.Groups[arg.Name];
                        if (namedGroup != null && singleMatch.Groups[arg.Name].Success)
                        {
                            arg.Value = namedGroup.Value;
                        }
                        else
                        {
                            string msg = string.Format(Strings.REGEX_NAMED_GROUP_NOT_FOUND, arg.Name);
                            throw new TestFailedException(msg);
                        }
                    }
                    break;

                case FilterRegexModel.FilterOptions.OPTION_REPLACE_MATCHES:
                    //returns the string where all the matches has been replaced with the replacement string.
                    outputArgument.Value = filterRegexp.Replace(inputString, filterRegexModel.Replacement);
                    break;

                default:
                    throw new TestPreconditionsException(Strings.REGEX_NO_OPTION_SET);
            }
        }
        #endregion
        #region Verb of BaseTestRunner
        /// <since>3.4.0.0</since>
		public string[] Verbs
		{
			get 
            {
                // Without an active activator the runner offers no verbs. This matches the checks
                // in CreateConfigPages and Execute.
                return (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator()) ? LIST_OF_VERBS : new string[0]; 
            }
		}

        /// <since>3.4.0.0</since>
		public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
		{
			return new ITestConfigurationEntryDescription[0];
		}
        #endregion

		#endregion
		#region Helper
		/// <summary>
		/// Waits the given time while processing the window messages
		/// </summary>
		/// <param name="millisecs">The time to wait in milliseconds</param>
		private void Wait(int millisecs)
		{
			// WaitMessage blocks until a window message arrives. The timer's ticks provide such
			// messages, so the loop wakes at least once per interval and can see that the end time
			// has passed. The empty Tick handler only has to exist.
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				timer.Interval = millisecs;
				timer.Tick += (sender, e) => { };
				DateTime endTime = DateTime.Now + TimeSpan.FromMilliseconds(millisecs);
				Application.DoEvents();
				timer.Start();
				while (endTime > DateTime.Now)
				{
					User32.WaitMessage();
					Application.DoEvents();
				}
			}
		}

		#region Helper Objects
		/// <summary>
		/// Helper class to wrap user credentials 
		/// </summary>
		/// <since>3.4.3.0</since>
		private class TestLoginCredentialsContext : ITemporaryLoginCredentialsContext
		{
			private readonly UserPasswordCredentials _credentials;

			/// <since>3.4.3.0</since>
			/// <param name="userName">test-specified user name used during login</param>
			/// <param name="passWord">test-specified password to use during login</param>
			public TestLoginCredentialsContext(string userName, string passWord)
			{
				_credentials = new UserPasswordCredentials {Username = userName, Password = passWord};
			}

			/// <since>3.4.0.0</since>
			public bool QueryForCredentials(object sender, IProvideCredentialsArgs args)
			{
				args.Credentials = _credentials;
				return true;
			}

			/// <since>3.4.0.0</since>
			public CredentialSourceKind PermittedSourceKindsForFallback
			{
				// No other credential source is permitted as a fallback, so no login dialog
				// appears.
				get { return CredentialSourceKind.None; }
			}
		}

    /// <summary>
    /// Values passed to the synchronization worker. As a struct, each thread receives its own copy.
    /// </summary>
    private struct SynchronizerParameters
    {
      public string stSyncType;
      public string stSyncName;
      public string stSyncAddress;
      public int iSyncPort;
      public int iSyncTimeout;
    }
		#endregion
		#endregion

    /// <since>3.5.4.00</since>
    public static readonly Guid CompilerMessageCategory = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");

    #region private members
    /// <summary>
    /// To uninstall messageservices we used a stack to get a destinction between handling calls of a test driver
    /// without closing the handler installed by a testaction and closed handler installed by the testaction.  
    /// </summary>
    private readonly static Stack<InstallMessageHandlerHelper> _installedMessageHandlers = new Stack<InstallMessageHandlerHelper>();
		#endregion
	}
}
