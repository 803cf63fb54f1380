/*
 * Runs a command-line tool that manages visual element repositories, visualization style
 * repositories and HTML5 elements, exports and imports profile localization, round-trips element
 * text lists through a CSV file and computes a reduced library list. RunRepTool prints a banner
 * and requires a --profile option. It then initializes the plug-in cache, activates that profile,
 * creates the system instances and initializes the engine before any command runs, and it shuts
 * the engine down in its finally block. DetermineAction turns the switches into at most one
 * Action, and ExecuteAction hands it to an ExecuteAction* method that checks the number of
 * positional subjects and parses them. That method calls a worker that returns the process exit
 * code. Workers find repositories and profiles by name through the Find* helpers and bracket
 * repository changes with BeginUpdate and EndUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using static PELTELOR.ElreVia.Core.SystemInstances;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository.Localization;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.RepToolVisu
{
	partial class RepToolVisu
	{
		/// <summary>
		/// Component identifier passed to CreateInstance when ManagedLibraryMgr first builds the
		/// managed library manager.
		/// </summary>
		static private readonly Guid GUID_MANAGEDLIBRARYMANAGER				= new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
		static private readonly Guid GUID_PROJECTINFOOBJECTTYPE				= new Guid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}");
		/// <summary>
		/// Key of the source control version constraint that RunRepTool clears from the stored
		/// profile for compileLibsRecurs and writes back in its finally block.
		/// </summary>
		static private readonly Guid GUID_SOURCECONTROL						= new Guid("{51F0CA45-BDB5-40bf-B598-E54EE8410AAB}");

		static private readonly Guid GUID_LIBMANOBJECT						= new Guid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}");

		/// <summary>
		/// Component identifiers for the text list exporter used by
		/// ExportLocalizationFromVisuProfile and the localization importer used by
		/// ImportLocalizationIntoVisuProfile.
		/// </summary>
		static private readonly Guid GUID_TEXTLISTEXPORTER					= new Guid("{60D653EB-4AA4-42C6-9BCC-36D9CB315F0C}");
		static private readonly Guid GUID_LOCALIZATIONIMPORTER				= new Guid("{5DEB3601-0B1C-4873-8AAA-18F78B6AE3D8}");

		/// <summary>
		/// Option subkey under the user option root, and the value name inside it, where
		/// SetCSharpCompilerForIecCodeConverter stores the compiler directory.
		/// </summary>
		static private readonly string GUID_OPTION_SUBKEY_IECCODECONVERTER	= "{7B70CF16-5BEF-456d-8AE5-C441C9304B96}";
		static private readonly string KEY_CSHARP_COMPILER_DIR				= "CSharpCompilerDir";

		/// <summary>
		/// Component identifiers for the installation context objects that InstallVisuElements and
		/// InstallVisuElementsToExtension create, fill and pass to the repository for each element.
		/// </summary>
		static private readonly Guid GUID_VISUAL_PROFILE_INSTALLATIONCONTEXT	= new Guid("{E29FF299-EF19-4F65-8DF6-0A1B89032383}");
		static private readonly Guid GUID_VISUAL_EXTENSION_INSTALLATIONCONTEXT	= new Guid("{0A68FAA0-5530-4DEF-BA1F-7691ADBF5751}");


		/// <summary>
		/// Backing field for ManagedLibraryMgr. It stays null until creation succeeds, so a failed
		/// creation is tried again on the next access.
		/// </summary>
		static private IManagedLibraryManager	s_managedLibraryMgr = null; 


		/// <summary> Determines whether one of the specified switches triggers a licenced plugin</summary>
		/// <param name="stSwitches">Collection containing the switches to test.</param>
		/// <returns>true if one of the switches triggers a requests of a licenced plugin.</returns>
		static private bool UsesLicencedPlugin( string[] stSwitches )
		{

			// Only switch names are tested, so positional subjects never count. The method returns
			// true at the first switch found in s_LicencedPluginRequieringCommands and false for
			// an empty array. The result is handed to ConsoleLicensingInitializationReporter in
			// RunRepTool.
			foreach( string stSwitch in stSwitches )
				if( s_LicencedPluginRequieringCommands.ContainsKey( stSwitch ) ) 
					return true;

			return false;

		}

		/// <summary>
		/// Used as a set of switch names: only the keys are read, and every value is null. The
		/// static constructor fills it before any static member is used, so UsesLicencedPlugin
		/// always sees the full set.
		/// </summary>
		static private Dictionary<string, object> s_LicencedPluginRequieringCommands = new Dictionary<string, object>();

		/// <summary>
		/// Registers six commands as needing a licensed plug-in: element install and uninstall in
		/// profiles and in extensions, plus creating and checking element interfaces.
		/// Dictionary.Add throws on a duplicate key, so these command constants must stay distinct
		/// or the type cannot be initialized.
		/// </summary>
		static RepToolVisu()
		{
			s_LicencedPluginRequieringCommands.Add( COMMAND_INSTALL_VISU_ELEMENTS, null );
			s_LicencedPluginRequieringCommands.Add( COMMAND_UNINSTALL_VISU_ELEMENTS, null );
			s_LicencedPluginRequieringCommands.Add( COMMAND_INSTALL_VISU_ELEMENTS_TO_EXTENSION, null );
			s_LicencedPluginRequieringCommands.Add( COMMAND_UNINSTALL_VISU_ELEMENTS_FROM_EXTENSION, null );
			s_LicencedPluginRequieringCommands.Add( COMMAND_CREATE_VISUAL_ELEMENT_INTERFACE, null );
			s_LicencedPluginRequieringCommands.Add( COMMAND_CHECK_VISUAL_ELEMENT_INTERFACE, null );
		}
					   

		/// <summary>
		/// Returns the process exit code. The order is fixed: plug-in cache, optional profile edit,
		/// active profile, system instances, engine initialization, then the action. Every worker
		/// fetches its repositories from ComponentManager.Singleton, so none of them can run before
		/// this setup. The finally block restores the source control constraint, shuts down the
		/// engine and waits for a key when prompt was given.
		/// </summary>
		internal static int RunRepTool()
		{
			// These locals are declared outside the try so that the finally block can restore the
			// profile and honour the prompt switch.
			bool bPrompt = false;
			bool bRemoveSrcCtrl = false;

			VersionConstraint vcSrcCtrl = null;
			Profile profile = null;


			Console.WriteLine( (Attribute.GetCustomAttribute( Assembly.GetExecutingAssembly(), typeof( AssemblyDescriptionAttribute ), false ) as AssemblyDescriptionAttribute).Description );
			Console.WriteLine( (Attribute.GetCustomAttribute( Assembly.GetExecutingAssembly(), typeof( AssemblyCopyrightAttribute ), false ) as AssemblyCopyrightAttribute).Copyright );
			Console.WriteLine();

			string stCommandLine = CommandLine.CommandLineWithoutExeName;
			Console.WriteLine( "Arguments: " + stCommandLine );
			Console.WriteLine();

			// CommandLine parses the process command line itself. A parse error prints the message
			// and the usage text and returns ERROR_INVALID_OPTION (1) before any component is
			// loaded.
			CommandLine cmdLine = new CommandLine();			
			Action action = Action.None;
			if( cmdLine.HasError )
			{
				Error( cmdLine.Error );
				return ERROR_INVALID_OPTION;
			}

			// --profile=<name> is required for every command because it becomes the active profile
			// below, even for commands that never read it again.
			string stProfile = cmdLine.GetOptionValue( "profile" );
			if( stProfile == null )
			{
				Error( "No profile name specified." );
				return ERROR_INVALID_OPTION;
			}

			try
			{
				// The licensing reporter is told whether any switch needs a licensed plug-in, as
				// decided by UsesLicencedPlugin against the static command set.
				ComponentManager manager = new ComponentManager4();
				bool bIsFirstRun = false;
				manager.InitializePlugInCache( null, new ConsoleLicensingInitializationReporter(UsesLicencedPlugin(cmdLine.Switches)), ref bIsFirstRun );

				// For processing command "compileLibsRecurs" we have to remove the source control visu plugin
				// If the source repository has not been opened then the source control props have not been deserialized
				// Therefore SetVersionConstraint() will throw an exception and the visu plugin initialization will fail subsequently  
				bRemoveSrcCtrl = HasToRemoveSrcCtrl(bRemoveSrcCtrl, cmdLine);
				// The constraint is removed from the stored profile and saved before the profile
				// is activated, so plug-in initialization reads it without source control. The old
				// value stays in vcSrcCtrl for the finally block.
				if( bRemoveSrcCtrl )
				{
						profile = manager.ProfileList.GetProfile( stProfile );
						vcSrcCtrl = profile.GetVersionConstraint( GUID_SOURCECONTROL );
						profile.SetVersionConstraint( GUID_SOURCECONTROL, null );		
						manager.ProfileList.SaveProfile( stProfile, profile );
				}

				// Activation comes after the profile edit and before CreateSystemInstances,
				// because the instances are built for the active profile.
				manager.ActiveProfileName = stProfile;

				manager.CreateSystemInstances( null );
				Engine.Initialize();
				// Optional engine features run only when the engine implements the newer
				// interface, so older engines still work.
				if( Engine is IEngine2 )
					(Engine as IEngine2).SetMessageService( new MessageService() );
				if( Engine is IEngine7 )
					(Engine as IEngine7).ReportConsoleReady();


				// DetermineAction can set bPrompt through ref before it fails, so the key prompt
				// in the finally block still appears after an invalid action.
				if( DetermineAction( ref bPrompt, cmdLine, ref action ) )
					return ExecuteAction( cmdLine, action );
				else
					return ERROR_INVALID_OPTION;
			}
			catch( Exception x )
			{
				// Any exception from initialization or from a worker without its own handler is
				// reported by message only and mapped to ERROR_UNKNOWN (255).
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
			finally
			{
				try
				{
					// Restoring needs all three values, so a failure before the profile was read
					// skips it and leaves the stored profile untouched.
					if( bRemoveSrcCtrl && profile != null && vcSrcCtrl != null )
					{
						profile.SetVersionConstraint( GUID_SOURCECONTROL, vcSrcCtrl );		
						ComponentManager.Singleton.ProfileList.SaveProfile( stProfile, profile );
					}
					// Errors during restore or shutdown are swallowed so they cannot replace the
					// exit code already chosen.
					if (Engine != null)
						Engine.Shutdown();
				}
				catch{}
				// ReadKey(true) intercepts the key, so it is not echoed before the process exits.
				if( bPrompt )
				{
					Console.WriteLine( "Press any key to exit..." );
					Console.ReadKey( true );
				}
			}
		}

		/// <summary>
		/// Returns true if any switch equals compileLibsRecurs and otherwise returns the value
		/// passed in. RunRepTool passes false, so the result is just that test. The comparison is
		/// exact and case-sensitive.
		/// </summary>
		private static bool HasToRemoveSrcCtrl(bool bRemoveSrcCtrl, CommandLine cmdLine)
		{
			foreach (string stSwitch in cmdLine.Switches)
			{
				if (stSwitch == COMMAND_COMPILE_LIBS_RECURS)
				{
					bRemoveSrcCtrl = true;
				}
			}
			return bRemoveSrcCtrl;
		}

		/// <summary>
		/// Walks every switch in order. "prompt" only sets bPrompt, and every other switch must map
		/// to an action. If only prompt or no switch was given, it returns true with action still
		/// None; ExecuteAction then prints "Unknown action 'None'" and returns 1.
		/// </summary>
		private static bool DetermineAction( ref bool bPrompt, CommandLine cmdLine, ref Action action )
		{
			foreach( string stSwitch in cmdLine.Switches )
			{
				if( stSwitch == COMMAND_PROMPT )
					bPrompt = true;
				else if( !DetermineActionFromSwitch( ref action, stSwitch ) )
					return false;
			}

			return true;
		}

		/// <summary>
		/// Allows a single action. With two action switches, the first call sets action and the
		/// second call finds it not None and fails. A C# string switch compares ordinally and
		/// case-sensitively, so "createvisuelemrepos" does not match createVisuElemRepos.
		/// </summary>
		private static bool DetermineActionFromSwitch( ref Action action, string stSwitch )
		{
			if( action != Action.None )
			{
				Error( "More than one action specified." );
				return false;
			}

			switch( stSwitch )
			{
				case COMMAND_CREATE_VISUELEM_REPOS:
					action = Action.CreateVisuElemRepos;
					break;
				case COMMAND_CLEAR_VISUELEM_REPOS:
					action = Action.ClearVisuElemRepos;
					break;
				case COMMAND_REMOVE_VISUELEM_REPOS:
					action = Action.RemoveVisuElemRepos;
					break;
				case COMMAND_INSTALL_VISU_ELEMENTS:
					action = Action.InstallVisuElements;
					break;
				case COMMAND_UNINSTALL_VISU_ELEMENTS:
					action = Action.UninstallVisuElements;
					break;
				case COMMAND_DESTROY_VISUELEM_REPOS:
					action = Action.DestroyVisuElemRepos;
					break;
				case COMMAND_MOVE_VISUELEM_REPOS:
					action = Action.MoveVisuElemRepos;
					break;
				case COMMAND_CHECK_VISUAL_ELEMENT_INTERFACE:
					action = Action.CheckVisualElementInterface;
					break;
				case COMMAND_CREATE_VISUAL_ELEMENT_INTERFACE:
					action = Action.CreateVisualElementInterface;
					break;
				case COMMAND_CHECK_VISUAL_ELEMENT_PROFILE:
					action = Action.CheckVisualElementProfile;
					break;
				case COMMAND_CREATE_VISUSTYLES_REPOS:
					action = Action.CreateVisuStylesRepos;
					break;	
				case COMMAND_REMOVE_VISUSTYLES_REPOS:
					action = Action.RemoveVisuStylesRepos;
					break;
				case COMMAND_DESTROY_VISUSTYLES_REPOS:
					action = Action.DestroyVisuStylesRepos;
					break;	
				case COMMAND_MOVE_VISUSTYLES_REPOS:
					action = Action.MoveVisuStylesRepos;
					break;
				case COMMAND_INSTALL_VISUSTYLE:
					action = Action.InstallVisuStyle;
					break;
				case COMMAND_UNINSTALL_VISUSTYLE :
					action = Action.UninstallVisuStyle;
					break;
				case COMMAND_EXPORT_IMPORT_ELEMENT_TEXT_LISTS:
					action = Action.ExportImportElementTextLists;
					break;
				case COMMAND_INSTALL_VISU_ELEMENTS_TO_EXTENSION:
					action = Action.InstallVisuElementsToExtension;
					break;
				case COMMAND_UNINSTALL_VISU_ELEMENTS_FROM_EXTENSION:
					action = Action.UninstallVisuElementsFromExtension;
					break;
				case COMMAND_EXPORT_VISU_PROFILE_LOCALIZATION:
					action = Action.ExportVisuProfileLocalization;
					break;
				case COMMAND_EXPORT_VISU_EXTENSION_LOCALIZATION:
					action = Action.ExportVisuExtensionLocalization;
					break;
				case COMMAND_IMPORT_VISU_PROFILE_LOCALIZATION:
					action = Action.ImportVisuProfileLocalization;
					break;
				case COMMAND_IMPORT_VISU_EXTENSION_LOCALIZATION:
					action = Action.ImportVisuExtensionLocalization;
					break;
				case COMMAND_INSTALL_HTML5_ELEMENT:
					action = Action.InstallHtml5Element;
					break;
				case COMMAND_UNINSTALL_HTML5_ELEMENT:
					action = Action.UninstallHtml5Element;
					break;
				case COMMAND_CALCULATE_REDUCED_LIST_OF_VISU_LIBS:
					action = Action.CalculateReducedListOfVisuLibs;
					break;
				case COMMAND_SET_CSHARP_COMPILER_DIR:
					action = Action.SetCSharpCompilerDir;
					break;
				// An unrecognised switch prints the error and the usage text, and the caller
				// returns ERROR_INVALID_OPTION.
				default:
					Error( string.Format( "Unknown action '{0}' specified.", stSwitch ) );
					return false;
			}

			return true;
		}

		/// <summary>
		/// Maps each action to its handler. Each handler checks the subject count, and its parse
		/// failures return ERROR_INVALID_OPTION before any repository is touched.
		/// </summary>
		private static int ExecuteAction( CommandLine cmdLine, Action action )
		{
			switch( action )
			{
				case Action.CreateVisuElemRepos:
					return ExecuteActionCreateVisuElemRepos( cmdLine );
				case Action.ClearVisuElemRepos:
					return ExecuteActionClearVisuElemRepos( cmdLine );
				case Action.RemoveVisuElemRepos:
					return ExecuteActionRemoveVisuElemRepos( cmdLine );
				case Action.DestroyVisuElemRepos:
					return ExecuteActionDestroyVisuElemRepos( cmdLine );
				case Action.MoveVisuElemRepos:
					return ExecuteActionMoveVisuElemRepos( cmdLine );
				case Action.InstallVisuElements:
					return ExecuteActionInstallVisuElements( cmdLine );
				case Action.UninstallVisuElements:
					return ExecuteActionUninstallVisuElements( cmdLine );
				case Action.InstallHtml5Element:
					return ExecuteActionINstallHtml5Element( cmdLine );
				case Action.UninstallHtml5Element:
					return ExecuteActionUninstallHtml5Element( cmdLine );
				case Action.CheckVisualElementInterface:
					return ExecuteActionCheckVisualElementInterface( cmdLine );
				case Action.CreateVisualElementInterface:
					return ExecuteActionCreateVisualElementInterface( cmdLine );
				case Action.CheckVisualElementProfile:
					return ExecuteActionCheckVisualElementProfile( cmdLine );
				case Action.CreateVisuStylesRepos:
					return ExecuteActionCreateVisuStylesRepos( cmdLine );
				case Action.RemoveVisuStylesRepos:
					return ExecuteActionRemoveVisuStylesRepos( cmdLine );
				case Action.DestroyVisuStylesRepos:
					return ExecuteActionDestoryVisuStylesREpos( cmdLine );
				case Action.MoveVisuStylesRepos:
					return ExecuteActionMoveVisuStylesRepos( cmdLine );
				case Action.InstallVisuStyle:
					return ExecuteActionInstallVisuStyle(cmdLine);
				case Action.UninstallVisuStyle:
					return ExecuteActionUninstallVisuStyle(cmdLine);
				case Action.ExportImportElementTextLists:
					return ExecuteACtionExportImportElementTextLists(cmdLine);
				case Action.InstallVisuElementsToExtension:
					return ExecuteActionInstallVisuElementsToExtension(cmdLine);
				case Action.UninstallVisuElementsFromExtension:
					return ExecuteActionUninstallVisuElementsFromExtension(cmdLine);
				case Action.ExportVisuProfileLocalization:
					return ExecuteActionExportVisuProfileLocalization(cmdLine);
				case Action.ExportVisuExtensionLocalization:
					return ExecuteActionExportVisuExtensionLocalization(cmdLine);
				case Action.ImportVisuProfileLocalization:
					return ExecuteActionImportVisuProfileLocalization(cmdLine);
				case Action.ImportVisuExtensionLocalization:
					return ExecuteActionImportVisuExtensionLocalization(cmdLine);
				case Action.CalculateReducedListOfVisuLibs:
					return ExecuteActionCalculateReducedListOfVisuLibs(cmdLine);
				case Action.SetCSharpCompilerDir:
					return ExecuteActionSetCSharpCompilerDir(cmdLine);
				// Reached for Action.None, when no action switch was given.
				default:
					Error( string.Format( "Unknown action '{0}' specified.", action.ToString() ) );
					return ERROR_INVALID_OPTION;
			}
		}

		/// <summary>
		/// Takes exactly one subject, the compiler directory that is written into the user options.
		/// </summary>
		static private int ExecuteActionSetCSharpCompilerDir(CommandLine cmdLine)
		{
			if (cmdLine.Subjects.Length != 1)
			{
				Error("--setCSharpCompilerDir requires one parameter: <Path to CSharp compiler>");
				return ERROR_INVALID_OPTION;
			}
			return SetCSharpCompilerForIecCodeConverter(cmdLine.Subjects[0]);
		}

		/// <summary>
		/// Takes exactly four subjects, passed on in order: dependency log path (an empty string
		/// turns logging off), visual element repository folder, library repository path and output
		/// file.
		/// </summary>
		static private int ExecuteActionCalculateReducedListOfVisuLibs(CommandLine cmdLine)
		{
			if (cmdLine.Subjects.Length != 4)
			{
				Error("--calculateReducedListOfVisuLibs requires four parameters: <Dependencies log file> <Visu profile repository> <Repository name> <Visu lib file>");
				return ERROR_INVALID_OPTION;
			}
			return CalculateReducedListOfVisuLibraries(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], cmdLine.Subjects[3]);
		}

		/// <summary>
		/// Same three-subject form as the profile import, but with bVisuExtension true so the name
		/// is looked up among the extensions instead of the profiles.
		/// </summary>
		static private int ExecuteActionImportVisuExtensionLocalization(CommandLine cmdLine)
		{
			if (cmdLine.Subjects.Length != 3)
			{
				Error("--importVisuExtensionLocalization requires three parameters: <Repository name> <Name of visu profile> <import path>");
				return ERROR_INVALID_OPTION;
			}
			return ImportLocalizationIntoVisuProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], true, cmdLine.Subjects[2]);
		}

		static private int ExecuteActionImportVisuProfileLocalization(CommandLine cmdLine)
		{
			if (cmdLine.Subjects.Length != 3)
			{
				Error("--importVisuProfileLocalization requires three parameters: <Repository name> <Name of visu profile> <import path>");
				return ERROR_INVALID_OPTION;
			}
			return ImportLocalizationIntoVisuProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], false, cmdLine.Subjects[2]);
		}

		/// <summary>
		/// The fourth subject is only parsed by bool.Parse inside the worker. A non-boolean value
		/// there becomes an exception and exit code 255 rather than 1.
		/// </summary>
		static private int ExecuteActionExportVisuExtensionLocalization(CommandLine cmdLine)
		{
			if (cmdLine.Subjects.Length != 5)
			{
				Error("--exportVisuExtensionLocalization requires five parameters: <Repository name> <Name of visu profile extension> <export path> <flag: export localization> <Default language in external translation tool>");
				return ERROR_INVALID_OPTION;
			}
			return ExportLocalizationFromVisuProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], true, cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4]);
		}

		static private int ExecuteActionExportVisuProfileLocalization(CommandLine cmdLine)
		{
			if (cmdLine.Subjects.Length != 5)
			{
				Error("--exportVisuProfileLocalization requires five parameters: <Repository name> <Name of visu profile> <export path> <flag: export localization> <Default language in external translation tool>");
				return ERROR_INVALID_OPTION;
			}
			return ExportLocalizationFromVisuProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], false, cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4]);
		}

		/// <summary>
		/// Takes seven or eight subjects, the eighth being the optional library placeholder path.
		/// The whole array is passed on, and the worker unpacks it by position.
		/// </summary>
		static private int ExecuteActionUninstallVisuElementsFromExtension(CommandLine cmdLine)
		{
			if ((cmdLine.Subjects.Length < 7 || cmdLine.Subjects.Length > 8))
			{
				Error("--uninstallVisuElementsFromExtension requires seven parameters. It has one optional argument.");
				return ERROR_INVALID_OPTION;
			}
			return UninstallVisuElementsFromExtension(cmdLine.Subjects);
		}

		static private int ExecuteActionInstallVisuElementsToExtension(CommandLine cmdLine)
		{
			if (cmdLine.Subjects.Length < 7 || cmdLine.Subjects.Length > 8)
			{
				Error("--installVisuElementsToExtension requires seven parameters. It has one optional argument.");
				return ERROR_INVALID_OPTION;
			}
			return InstallVisuElementsToExtension(cmdLine.Subjects);
		}

		/// <summary>
		/// The second subject is compared case-sensitively with "export". Any other value,
		/// including "Export" or a typo, runs the import.
		/// </summary>
		static private int ExecuteACtionExportImportElementTextLists(CommandLine cmdLine)
		{
			if (cmdLine.Subjects.Length != 2)
			{
				Error("--exportImportElementTextLists requires two parameters.");
				return ERROR_INVALID_OPTION;
			}
			if (cmdLine.Subjects[1].Equals("export"))//export
				return VisualElementTextListExportImportUtilities.ExportElementTextLists(cmdLine.Subjects[0]);
			else//import
				return VisualElementTextListExportImportUtilities.ImportElementTextLists(cmdLine.Subjects[0]);
		}

		/// <summary>
		/// The style workers have no try/catch, so their exceptions reach RunRepTool and give exit
		/// code 255.
		/// </summary>
		static private int ExecuteActionUninstallVisuStyle(CommandLine cmdLine)
		{
			if(cmdLine.Subjects.Length != 2)
			{
				Error("--uninstallVisuStyle requires two parameters.");
				return ERROR_INVALID_OPTION;
			}
			else
				return UninstallVisuStyle(cmdLine.Subjects[0], cmdLine.Subjects[1]);
		}

		static private int ExecuteActionInstallVisuStyle(CommandLine cmdLine)
		{
			if(cmdLine.Subjects.Length != 2)
			{
				Error("--installVisuStyle requires two parameters.");
				return ERROR_INVALID_OPTION;
			}
			else
				return InstallVisuStyle( cmdLine.Subjects[0], cmdLine.Subjects[1] );
		}

		/// <summary>
		/// uint.Parse rejects negative and non-numeric text, and the checked cast then throws
		/// OverflowException for values above int.MaxValue. For example, "3000000000" parses as
		/// uint but fails the cast. Either failure returns 1.
		/// </summary>
		static private int ExecuteActionMoveVisuStylesRepos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 2 )
			{
				Error( "--moveVisuStylesRepos requires two parameters." );
				return ERROR_INVALID_OPTION;
			}

			int	index = -1;
			try{ index = checked( (int)uint.Parse( cmdLine.Subjects[1] ) ); }
			catch
			{ 
				Error( "--moveVisuStylesRepos requires a positive integer as <index> parameter" ); 
				return ERROR_INVALID_OPTION;
			}

			return MoveVisuStylesRepos( cmdLine.Subjects[0], index );
		}

		/// <summary>
		/// Destroy and remove share RemoveVisuStylesRepos and differ only in the bDestroy flag
		/// passed to RemoveRepositorySource.
		/// </summary>
		static private int ExecuteActionDestoryVisuStylesREpos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 1 )
			{
				Error( "--destroyVisuStylesRepos requires one parameter." );
				return ERROR_INVALID_OPTION;
			}

			return RemoveVisuStylesRepos( cmdLine.Subjects[0], true );
		}

		static private int ExecuteActionRemoveVisuStylesRepos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 1 )
			{
				Error( "--removeVisuStylesRepos requires one parameter." );
				return ERROR_INVALID_OPTION;
			}

			return RemoveVisuStylesRepos( cmdLine.Subjects[0], false );
		}

		/// <summary>
		/// Reads the optional --internal=&lt;bool&gt; option; when it is absent or empty the value
		/// is false. bool.Parse ignores case and surrounding whitespace, so "TRUE" is accepted,
		/// while other text throws and returns 1.
		/// </summary>
		static private int ExecuteActionCreateVisuStylesRepos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 2 )
			{
				Error( "--createVisuStylesRepos requires two parameters." );
				return ERROR_INVALID_OPTION;
			}

			bool bInternal = false;

			try
			{
				// parse internal value from switch (parameter, optional switch) internal
				string stInternal = cmdLine.GetOptionValue( VISUELEM_SWITCHPARAM_INTERNAL );
				if( stInternal != null && stInternal.Length > 0 )
					bInternal = bool.Parse( stInternal );
			}
			catch
			{
				Error( "--the parameter <internal> must be a boolean value (true/false)" );
				return ERROR_INVALID_OPTION;
			}

			return CreateVisuStylesRepos( cmdLine.Subjects[0], cmdLine.Subjects[1], bInternal );
		}

		/// <summary>
		/// The third subject must pass bool.TryParse. It decides whether warnings alone make the
		/// profile check fail with exit code 3.
		/// </summary>
		static private int ExecuteActionCheckVisualElementProfile( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 3 )
			{
				Error( "--checkVisualElementProfile requires three parameters" );
				return ERROR_INVALID_OPTION;
			}

			bool b = false;
			if( bool.TryParse( cmdLine.Subjects[2], out b ) == false )
			{
				Error( "--checkVisualElementProfile: The third argument must be a boolean value" );
				return ERROR_INVALID_OPTION;
			}

			return CheckVisualElementProfile( cmdLine.Subjects[0], cmdLine.Subjects[1], b );
		}

		/// <summary>
		/// Subjects in order: repository name, profile, previous profile.
		/// </summary>
		static private int ExecuteActionCreateVisualElementInterface( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 3 )
			{
				Error( "--createVisualElementInterface requires three parameters." );
				return ERROR_INVALID_OPTION;
			}

			return CreateVisualElementInterface( cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2] );
		}

		static private int ExecuteActionCheckVisualElementInterface( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 3 )
			{
				Error( "--checkVisualElementInterface requires three parameters." );
				return ERROR_INVALID_OPTION;
			}

			return CheckVisualElementInterface( cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2] );
		}

		/// <summary>
		/// Subjects in order: repository, company, element name, version. All of them are matched
		/// ignoring case by FindInstalledHtml5Control.
		/// </summary>
		static private int ExecuteActionUninstallHtml5Element( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 4 )
			{
				Error("--uninstallHtml5Element requires four parameters.");
				return ERROR_INVALID_OPTION;
			}
			else
				return UninstallHtml5Element(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], cmdLine.Subjects[3]);
		}

		static private int ExecuteActionINstallHtml5Element( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 2 )
			{
				Error("--installHtml5Element requires two parameters.");
				return ERROR_INVALID_OPTION;
			}
			else
				return InstallHtml5Element(cmdLine.Subjects[0], cmdLine.Subjects[1]);
		}

		/// <summary>
		/// Takes four or five subjects: repository, library, profile, comma-separated element list
		/// and an optional placeholder path. There is no main library subject here, unlike the
		/// install command.
		/// </summary>
		static private int ExecuteActionUninstallVisuElements( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length < 4 || cmdLine.Subjects.Length > 5)
			{
				Error( "--uninstallVisuElements requires four parameters. It has one optional argument." );
				return ERROR_INVALID_OPTION;
			}

			String[] stElements;
			SplitVisuElements(cmdLine.Subjects[3], out stElements);

			string stLibraryPlaceholderPath = null;
			if (cmdLine.Subjects.Length >= 5)
				stLibraryPlaceholderPath = cmdLine.Subjects[4];

			return UninstallVisuElements( cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], stElements, stLibraryPlaceholderPath );
		}

		/// <summary>
		/// Takes five or six subjects: repository, library, main library, profile, comma-separated
		/// element list and an optional placeholder path. A main library of "none", in any case,
		/// becomes null so libraries without placeholders can be installed.
		/// </summary>
		static private int ExecuteActionInstallVisuElements( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length < 5 || cmdLine.Subjects.Length > 6)
			{
				Error( "--installVisuElements requires five parameters. It has one optional argument." );
				return ERROR_INVALID_OPTION;
			}

			String[] stElements;
			SplitVisuElements(cmdLine.Subjects[4], out stElements);

			string stMainlib = cmdLine.Subjects[2];
			if ( stMainlib.Equals("none", StringComparison.OrdinalIgnoreCase) )
				stMainlib = null;

			string stLibraryPlaceholderPath = null;
			if (cmdLine.Subjects.Length >= 6)
				stLibraryPlaceholderPath = cmdLine.Subjects[5];

			return InstallVisuElements( cmdLine.Subjects[0], cmdLine.Subjects[1], stMainlib, cmdLine.Subjects[3], stElements, stLibraryPlaceholderPath );
		}

		/// <summary>
		/// int.Parse accepts any signed 32-bit number, and the value is passed on unchanged.
		/// Non-numeric or out-of-range text returns 1.
		/// </summary>
		static private int ExecuteActionMoveVisuElemRepos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 2 )
			{
				Error( "--moveVisuElemRepos requires two parameters." );
				return ERROR_INVALID_OPTION;
			}

			int	index = -1;
			try{ index = int.Parse( cmdLine.Subjects[1] ); }
			catch
			{ 
				Error( "--moveVisuElemRepos requires a positive integer as <index> parameter" ); 
				return ERROR_INVALID_OPTION;
			}

			return MoveVisuElemRepos( cmdLine.Subjects[0], index );
		}

		/// <summary>
		/// Destroy and remove both go through RemoveVisuElemRepos and differ only in the bDestroy
		/// flag.
		/// </summary>
		static private int ExecuteActionDestroyVisuElemRepos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 1 )
			{
				Error( "--destroyVisuElemRepos requires one parameter." );
				return ERROR_INVALID_OPTION;
			}

			return RemoveVisuElemRepos( cmdLine.Subjects[0], true );
		}

		static private int ExecuteActionRemoveVisuElemRepos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 1 )
			{
				Error( "--removeVisuElemRepos requires one parameter." );
				return ERROR_INVALID_OPTION;
			}

			return RemoveVisuElemRepos( cmdLine.Subjects[0], false );
		}

		static private int ExecuteActionClearVisuElemRepos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 2 )
			{
				Error( "--clearVisuElemRepos requires two parameters." );
				return ERROR_INVALID_OPTION;
			}

			return ClearVisuElemRepos( cmdLine.Subjects[0], cmdLine.Subjects[1] );
		}

		/// <summary>
		/// Uses the same --internal parsing as createVisuStylesRepos.
		/// </summary>
		static private int ExecuteActionCreateVisuElemRepos( CommandLine cmdLine )
		{
			if( cmdLine.Subjects.Length != 2 )
			{
				Error( "--createVisuElemRepos requires two parameters." );
				return ERROR_INVALID_OPTION;
			}

			bool bInternal = false;

			try
			{
				// parse internal value from switch (parameter, optional switch) internal
				string stInternal = cmdLine.GetOptionValue( VISUELEM_SWITCHPARAM_INTERNAL );
				if( stInternal != null && stInternal.Length > 0 )
					bInternal = bool.Parse( stInternal );
			}
			catch
			{
				Error( "--the parameter <internal> must be a boolean value (true/false)" );
				return ERROR_INVALID_OPTION;
			}


			return CreateVisuElemRepos( cmdLine.Subjects[0], cmdLine.Subjects[1], bInternal );
		}

		/// <summary>
		/// Returns 0 after the call, or 2 if no style source has that name. The repository decides
		/// what happens to an unknown style name.
		/// </summary>
		private static int UninstallVisuStyle(string stReposName, string stStyleDisplayName)
		{
			VisualStyles.IRepositorySource src = FindVisualStylesRepositorySource(stReposName);

			if( src != null )
			{
				VisualStylesRepository.UninstallVisualizationStyle( src, stStyleDisplayName );
				return ERROR_SUCCESS;
			}
			else
			{
				Console.WriteLine( "The specified repository has not been found" );
				return 2;
			}
		}

		/// <summary>
		/// Returns 0 after the call, or 2 when the style repository name is unknown.
		/// </summary>
		private static int InstallVisuStyle(string stReposName, string stFilePath)
		{
			VisualStyles.IRepositorySource src = FindVisualStylesRepositorySource(stReposName);

			if( src != null )
			{
				VisualStylesRepository.InstallVisualizationStyle( src, stFilePath );
				return ERROR_SUCCESS;
			}
			else
			{
				Console.WriteLine( "The specified repository has not been found" );
				return 2;
			}
		}

		/// <summary>
		/// Returns 2 when the name is unknown. The index is handed to MoveRepositorySource, which
		/// decides the new position.
		/// </summary>
		private static int MoveVisuStylesRepos(string stName, int nIndex)
		{
			VisualStyles.IRepositorySource src = FindVisualStylesRepositorySource(stName);

			if( src != null )
			{
				VisualStylesRepository.Sources.MoveRepositorySource( src, nIndex );
				return ERROR_SUCCESS;
			}
			else
			{
				Console.WriteLine( "The specified repository has not been found" );
				return 2;
			}
		}

		private static int RemoveVisuStylesRepos(string stName, bool bDestroy)
		{
			VisualStyles.IRepositorySource src = FindVisualStylesRepositorySource( stName );

			if( src != null )
			{
				VisualStylesRepository.Sources.RemoveRepositorySource( src, bDestroy );
				return ERROR_SUCCESS;
			}
			else
			{
				Console.WriteLine( "The specified repository has not been found" );
				return 2;
			}
		}

		/// <summary>
		/// Linear search by exact, case-sensitive Name. The first match wins, and null is returned
		/// when nothing matches.
		/// </summary>
		private static VisualStyles.IRepositorySource FindVisualStylesRepositorySource(string stName)
		{
			foreach( VisualStyles.IRepositorySource src in VisualStylesRepository.Sources )
			{
				if (src.Name == stName)
					return src;
			}
			return null;
		}

		/// <summary>
		/// Does not check whether the name exists. Any exception from AddRepositorySource goes up
		/// to RunRepTool.
		/// </summary>
		private static int CreateVisuStylesRepos(string stReposName, string stRootFolder, bool bInternal)
		{
			VisualStylesRepository.Sources.AddRepositorySource( stReposName, stRootFolder, bInternal );
			return ERROR_SUCCESS;
		}

		/// <summary>
		/// Printed after every validation error through Error, so each failure shows the full
		/// command list.
		/// </summary>
		private static void Usage()
		{
			Console.WriteLine( "Usage: RepToolVisu --profile=[profile] [action]" );
			Console.WriteLine();
			Console.WriteLine( "where [action] is one of:" );
			Console.WriteLine( "   --createVisuElemRepos <reposname> <rootfolder>" );
			Console.WriteLine( "                    Create a repository for visuelements at the specified rootfolder." );
			Console.WriteLine( "   --createVisuElemRepos --internal=<boolvalue> <reposname> <rootfolder>" );
			Console.WriteLine( "\t\t\t\t\t   Create a repository for visuelements at the specified rootfolder." );
			Console.WriteLine( "   --clearVisuElemRepos <reposname> <visuprofilename>" );
			Console.WriteLine( "                    Remove all installed elements from the specified profile in the specified repos" );
			Console.WriteLine( "   --removeVisuElemRepos <reposname>" );
			Console.WriteLine( "                    Remove a repository for visual elements" );
			Console.WriteLine( "   --destroyVisuElemRepos <reposname>" );
			Console.WriteLine( "                    Remove a repository for visual elements" );
			Console.WriteLine( "   --moveVisuElemRepos <reposname> <index>" );
			Console.WriteLine( "                    Move the specified visualelement repos to another index" );
			Console.WriteLine( "   --installVisuElements <reposname> <libname> <mainlibname> <visuprofilename> <element_1,...,element_n> [<libraryPlaceholderPath>]" );
			Console.WriteLine( "                    Install the specified elements (comma separated list) from the specified library to the specified profile (will be created if not yet existing) in the specified repository.");
			Console.WriteLine( "                    The <mainlibname> must be passed to be able to resolve the placeholders within the element libraries correctly. Normally, this is the library VisuElems in its according version.");
			Console.WriteLine( "                    If you want to install elements that do not use placeholders, you can pass \"none\" to omit this parameter");
			Console.WriteLine( "                    The libraries (<libname> <mainlibname>) must be specified with its displayname consisting of (Title, Vendor, Version).");
			Console.WriteLine( "                    The [<libraryPlaceholderPath>] can be passed to be specify the path to the library placeholders needed to generate the VisuCodeConverter device." );
			Console.WriteLine( "   --uninstallVisuElements <reposname> <libname> <visuprofilename> <element_1,...,element_n> [<libraryPlaceholderPath>]" );
			Console.WriteLine( "                    Uninstall the specified elements (comma separated list) from the specified library from the specified profile in the specified repository. The library must be specified with its displayname consisting of (Title, Vendor, Version)" );
			Console.WriteLine( "                    The [<libraryPlaceholderPath>] can be passed to be specify the path to the library placeholders needed to generate the VisuCodeConverter device." );
			Console.WriteLine( "   --createVisuStylesRepos <reposname> <rootfolder>" );
			Console.WriteLine( "                    Create a repository for visualization styles at the specified rootfolder." );
			Console.WriteLine( "   --createVisuStylesRepos --internal=<boolvalue> <reposname> <rootfolder>" );
			Console.WriteLine( "\t\t\t\t\t   Create an optionally internal repository for visualization styles at the specified rootfolder." );
			Console.WriteLine( "   --removeVisuStylesRepos <reposname>" );
			Console.WriteLine( "                    Remove a repository for visualization styles" );
			Console.WriteLine( "   --destroyVisuStylesRepos <reposname>" );
			Console.WriteLine( "                    Remove and destroy a repository for visualization styles" );
			Console.WriteLine( "   --moveVisuStylesRepos <reposname> <index>" );
			Console.WriteLine( "                    Move the specified repository for visualization styles to another index" );
			Console.WriteLine( "   --installVisuStyle <reposname> <stylepath>" );
			Console.WriteLine( "                    Install the style defintion from the specified file path to the specified repostory for visualization styles (will be created if not yet existing).");
			Console.WriteLine( "   --uninstallVisuStyle <reposname> <styledisplayname>" );
			Console.WriteLine( "                    Uninstall the specified visualization style identified by the specified displayname from the specified repository. The style must be specified with its displayname consisting of \"<Name>, <Version> (Vendor)\"" );
			Console.WriteLine( "   --exportImportElementTextLists <librarypath> <export|imort>" );
			Console.WriteLine( "                    Export or import all language specific element text of visual element libraries.");
			Console.WriteLine( "   --installVisuElementsToExtension <reposname> <libname> <profileToLink> <company> <version> <extensionName> <element_1,...,element_n> [<libraryPlaceholderPath>]" );
			Console.WriteLine( "                    Install the specified elements (comma separated list) from the specified library <libname> into the specified visualization extension (identified by <company> <version> <extensionName>);" );
			Console.WriteLine( "                    the extension will be created if it is not yet existing." );
			Console.WriteLine( "                    The visualization profile <profileToLink> is used as the base profile the resulting extension is linked against." );
			Console.WriteLine( "                    The library <libname> must be specified with its displayname consisting of (Title, Vendor, Version)." );
			Console.WriteLine( "                    The [<libraryPlaceholderPath>] can be passed to be specify the path to the library placeholders needed to generate the VisuCodeConverter device." );
			Console.WriteLine( "   --uninstallVisuElementsFromExtension <reposname> <libname> <profileToLink> <company> <version> <extensionName> <element_1,...,element_n> [<libraryPlaceholderPath>]" );
			Console.WriteLine( "                    Uninstall the specified elements (comma separated list) from the specified library from the specified visualization extenstion (identified by <company> <version> <extensionName>) in the specified repository." );
			Console.WriteLine( "                    The visualization profile <profileToLink> is used as the base profile the resulting extension is linked against." );
			Console.WriteLine( "                    The library must be specified with its displayname consisting of (Title, Vendor, Version)" );
			Console.WriteLine( "                    The [<libraryPlaceholderPath>] can be passed to be specify the path to the library placeholders needed to generate the VisuCodeConverter device." );
			Console.WriteLine( "   --installHtml5Element <reposname> <elementpath>" );
			Console.WriteLine( "                    Install the specified html5 element into the specified repository.");
			Console.WriteLine( "   --uninstallHtml5Element <reposname> <company> <elementname> <version>" );
			Console.WriteLine( "                    Uninstall the specified html5 element from the specified repository.");
		}

		/// <summary>
		/// Prints the message, a blank line and the usage text; callers then return
		/// ERROR_INVALID_OPTION.
		/// </summary>
		private static void Error( string stError )
		{
			Console.WriteLine( stError );
			Console.WriteLine();
			Usage();
		}

		/// <summary>
		/// Exceptions from AddRepositorySource are reported and mapped to 255.
		/// </summary>
		private static int CreateVisuElemRepos( string stName, string stRootfolder, bool bInternal )
		{
			try
			{
				VisualElementRepository.Sources.AddRepositorySource( stName, stRootfolder, bInternal );
				return ERROR_SUCCESS;
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Exit codes: 1 when the repository is missing, 2 when the profile is missing, 255 on an
		/// exception.
		/// </summary>
		private static int ClearVisuElemRepos( string stName, string stProfile  )
		{
			try
			{
				IRepositorySource2 src = FindVisualRepositorySource( stName );
				if( src != null )
				{
					IRepositoryProfile profile = FindRepositoryProfile( src, stProfile );
					if( profile != null )
					{
						// Every installed element of the profile is uninstalled inside one
						// BeginUpdate/EndUpdate batch. The Elements array is read once and then
						// indexed through that local reference.
						VisualElementRepository.BeginUpdate();
						IVisualElementIdentification[] elements = profile.Content.Elements;
						for( int i = 0; i < elements.Length; ++i )
						{
							IVisualElementIdentification element = elements[i];
							VisualElementRepository.UninstallElement( src, profile.Profile, element );
						}
						VisualElementRepository.EndUpdate();
						return ERROR_SUCCESS;
					}
					else
					{
						Console.WriteLine( "The specified repository profile has not been found" );
						return 2;
					}
				}
				else
				{
					Console.WriteLine( "The specified repository has not been found" );
					return 1;
				}
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}

		}

		/// <summary>
		/// Exit codes: 1 when the name is unknown, 255 on an exception. bDestroy is passed on to
		/// the repository unchanged.
		/// </summary>
		private static int RemoveVisuElemRepos( string stName, bool bDestroy )
		{
			try
			{
				IRepositorySource src = FindVisualRepositorySource( stName );
				if( src != null )
				{
					VisualElementRepository.Sources.RemoveRepositorySource( src, bDestroy );
					return ERROR_SUCCESS;
				}
				else
				{
					Console.WriteLine( "The specified repository has not been found" );
					return 1;
				}
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}
		/// <summary>
		/// Splits on commas and trims each entry, so "A, B ,C" becomes ["A","B","C"]. Empty entries
		/// are kept, so "A,,B" gives an empty middle name.
		/// </summary>
		private static void SplitVisuElements(string elementList, out string[] elements)
		{
			elements = elementList.Split(',');
			for (int i = 0; i < elements.Length; i++)
				elements[i] = elements[i].Trim();
		}
		/// <summary>
		/// Returns 1 when the repository is missing. One context is filled with profile, library,
		/// main library and placeholder path, then reused with only ElementPouName changed for each
		/// element, so all elements share those settings. An exception stops the loop and returns
		/// 255, and elements installed earlier are not undone here.
		/// </summary>
		private static int InstallVisuElements( string stReposName, string stLibrary, string stMainLibrary, string stProfile, string[] stElems, string stLibraryPlaceholderPath )
		{
			try
			{
				IRepositorySource src = FindVisualRepositorySource( stReposName );
				if( src != null )
				{
					((IVisualElementRepository)VisualElementRepository9).BeginUpdate();

					IVisualProfileInstallationContext ctx = ComponentManager.Singleton.CreateInstance<IVisualProfileInstallationContext>( GUID_VISUAL_PROFILE_INSTALLATIONCONTEXT );
					ctx.ProfileName = stProfile;
					ctx.Library = stLibrary;
					ctx.MainLibrary = stMainLibrary;
					ctx.LibraryPlaceholderPath = stLibraryPlaceholderPath;

					foreach( var stElem in stElems )
					{
						ctx.ElementPouName = stElem;
						VisualElementRepository9.InstallElement( src, ctx );
					}

					((IVisualElementRepository)VisualElementRepository9).EndUpdate();

					return ERROR_SUCCESS;
				}
				else
				{
					Console.WriteLine( "The specified repository has not been found" );
					return 1;
				}
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Exit codes: 1 for a missing repository, 3 for a missing profile, 2 for a missing
		/// element. All ids are resolved before BeginUpdate, so one unknown name aborts before any
		/// element is uninstalled.
		/// </summary>
		private static int UninstallVisuElements( string stReposName, string stLibrary, string stProfile, string[] stElems, string stLibraryPlaceholderPath )
		{
			try
			{
                IRepositorySource2 src = FindVisualRepositorySource( stReposName ); 
				if( src != null )
				{
					IRepositoryProfile profile = FindRepositoryProfile( src, stProfile );
					if( profile != null )
					{
						ArrayList allIds = new ArrayList();

						foreach( string stElem in stElems )
						{
							// An element matches when its type name equals the given name ignoring
							// case and its installation library equals the library string exactly.
							IVisualElementIdentification id = FindInstalledElement( profile, stLibrary, stElem );
							if( id == null )
							{
								Console.WriteLine( "An element that should be uninstalled has not been found" );
								return 2;
							}
							else
							{
								allIds.Add( id );
							}
						}

						((IVisualElementRepository)VisualElementRepository9).BeginUpdate();
						foreach( IVisualElementIdentification id in allIds )
						{
							VisualElementRepository9.UninstallElement( src, profile.Profile, id, stLibraryPlaceholderPath );
						}

						((IVisualElementRepository)VisualElementRepository9).EndUpdate();

						return ERROR_SUCCESS;
					}
					else
					{
						Console.WriteLine( "The specified repository profile has not been found" );
						return 3;
					}
				}
				else
				{
					Console.WriteLine( "The specified repository has not been found" );
					return 1;
				}
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Subjects by position: 0 repository, 1 library, 2 profile to link, 3 company, 4 version,
		/// 5 extension name, 6 comma list, 7 optional placeholder path. Exit codes: 2 for a missing
		/// repository, 3 for a missing profile, 255 on an exception. The finally block calls
		/// EndUpdate on every path, including the early returns.
		/// </summary>
		private static int InstallVisuElementsToExtension(string[] subjects)
		{
			string[] visuElements;
			SplitVisuElements(subjects[6], out visuElements);

			string libraryPlaceholderPath = null;
			if (subjects.Length >= 8)
				libraryPlaceholderPath = subjects[7];

			string stReposName = subjects[0];
			string libraryName = subjects[1];
			string stProfile = subjects[2];
			string company = subjects[3];
			string version = subjects[4];
			string extension = subjects[5];

			try
			{
				((IVisualElementRepository)VisualElementRepository9).BeginUpdate();

				IRepositorySource2 src = FindVisualRepositorySource( stReposName ); 
				if( src == null )
				{
					Console.WriteLine("The specified repository has not been found");
					return 2;
				}

				// The profile is only checked for existence here; the context receives its name,
				// not the object.
				IRepositoryProfile profile = FindRepositoryProfile(src, stProfile);
				if (profile == null)
				{
					Console.WriteLine( "The specified visualization profile has not been found" );
					return 3;
				}


				IVisualExtensionInstallationContext ctx = ComponentManager.Singleton.CreateInstance<IVisualExtensionInstallationContext>(GUID_VISUAL_EXTENSION_INSTALLATIONCONTEXT);
				ctx.ProfileName = stProfile;
				ctx.Company = company;
				ctx.Extension = extension;
				ctx.Version = version;
				ctx.Library = libraryName;
				ctx.LibraryPlaceholderPath = libraryPlaceholderPath;

				foreach (var visuElement in visuElements)
				{
					ctx.ElementPouName = visuElement;
					VisualElementRepository9.InstallElementInExtension( src, ctx );
				}

				return ERROR_SUCCESS;
			}
			catch (Exception x)
			{
				Console.WriteLine(x.Message);
				return ERROR_UNKNOWN;
			}
			finally
			{
				((IVisualElementRepository)VisualElementRepository).EndUpdate();
			}
		}

		/// <summary>
		/// Exit codes: 2 when the repository interface is missing, 3 when the source is missing or
		/// lacks IRepositorySource3, 4 when the extension is missing, 5 when the link profile is
		/// missing or not IVisualizationProfile3, and 6 for a missing element. BeginUpdate runs
		/// before every check, and the finally block ends the update on each return.
		/// </summary>
		private static int UninstallVisuElementsFromExtension(string[] subjects)
		{
			string[] visuElements;
			SplitVisuElements(subjects[6], out visuElements);

			string libraryPlaceholderPath = null;
			if (subjects.Length >= 8)
				libraryPlaceholderPath = subjects[7];

			string stReposName = subjects[0];
			string libraryName = subjects[1];
			string stProfile = subjects[2];
			string company = subjects[3];
			string version = subjects[4];
			string extension = subjects[5];

			try
			{
				((IVisualElementRepository)VisualElementRepository).BeginUpdate();

				IVisualElementRepository9 visuElementRepository = VisualElementRepository9;
				if( visuElementRepository == null )
				{
					Console.WriteLine( "Required interface IVisualElementRepository6 not implemented" );
					return 2;
				}

				IRepositorySource3 src = FindVisualRepositorySource( stReposName ) as IRepositorySource3; 
				if( src == null )
				{
					Console.WriteLine("The specified repository has not been found");
					return 3;
				}

				// The extension is found by its display name, which is built from name, version
				// and company.
				IVisualizationExtension extensionObj = FindVisuExtension(src, company, version, extension);
				if (extensionObj == null)
				{
					Console.WriteLine( "The specified visu extension has not been found" );
					return 4;
				}

				IRepositoryProfile profile = FindRepositoryProfile(src, stProfile);
				IVisualizationProfile3 linkEtxension = profile == null ? null : profile.Profile as IVisualizationProfile3;
				if (linkEtxension == null)
				{
					Console.WriteLine( "The specified visualization profile to link against has not been found" );
					return 5;
				}


				// Ids are resolved from the extension's own repository profile before any
				// uninstall, so an unknown element returns 6 with nothing removed.
				List<IVisualElementIdentification> ids = new List<IVisualElementIdentification>();
				foreach (var visuElement in visuElements)
				{
					IVisualElementIdentification id = FindInstalledElement( extensionObj.RepositoryProfile, libraryName, visuElement );
					if( id == null )
					{
						Console.WriteLine( "An element that should be uninstalled has not been found" );
						return 6;
					}

					ids.Add( id );
				}

				foreach( var id in ids )
				{
					visuElementRepository.UninstallElementFromExtension(src, linkEtxension, extensionObj, id, libraryPlaceholderPath);
				}

				return ERROR_SUCCESS;
			}
			catch (Exception x)
			{
				Console.WriteLine(x.Message);
				return ERROR_UNKNOWN;
			}
			finally
			{
				((IVisualElementRepository)VisualElementRepository).EndUpdate();
			}
		}

		/// <summary>
		/// Returns 1, with the same message, when the name is unknown or no
		/// IVisualElementRepository7 instance is available. Returns 2 when InstallHtml5Element
		/// reports failure.
		/// </summary>
		private static int InstallHtml5Element( string stReposName, string stElementPath )
		{
			try
			{
				IVisualElementRepository7 visuElemRepos = VisualElementRepository7;
				IRepositorySource src = FindVisualRepositorySource(stReposName);
				if (src != null && visuElemRepos != null)
				{
					if(visuElemRepos.InstallHtml5Element( src, stElementPath))
						return ERROR_SUCCESS;
					else
					{
						Console.WriteLine( "Errors occured during installation");
						return 2;
					}
				}
				else
				{
					Console.WriteLine("The specified repository has not been found");
					return 1;
				}
			}
			catch(Exception x)
			{
				Console.WriteLine(x.Message);
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Installed HTML5 controls are read from AvailableHtml5Controls, which only
		/// IRepositorySource4 offers. Exit codes: 1 for a missing repository, interface or
		/// instance; 3 when the content is null; 4 when the control is not found; 5 when the
		/// uninstall reports failure.
		/// </summary>
		private static int UninstallHtml5Element( string stReposName, string stCompany, string stElementName, string stVersion )
		{
			try
			{
				IVisualElementRepository7 visuElemRepos = VisualElementRepository7;
				IRepositorySource2 src = FindVisualRepositorySource(stReposName);
				if (src != null && src is IRepositorySource4 && visuElemRepos != null )
				{
					IRepositoryContent controlContent = (src as IRepositorySource4).AvailableHtml5Controls;

					if(controlContent != null)
					{
						IVisualElementIdentification html5Control = FindInstalledHtml5Control(controlContent, stCompany, stElementName, stVersion );
						if( html5Control != null)
						{
							if( visuElemRepos.UninstallHtml5Element( src, html5Control ))
								return ERROR_SUCCESS;
							else
							{
								Console.WriteLine( "Errors occured during uninstallation");
								return 5;
							}
						}
						else
						{
							Console.WriteLine("The specified html5 control has not been found");
							return 4;
						}
					}
					else
					{
						Console.WriteLine( "The specified repository profile has not been found" );
						return 3;
					}
				}
				else
				{
					Console.WriteLine("The specified repository has not been found");
					return 1;
				}
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Checks run in order with their own codes: repository interface (6), repository (5),
		/// profile (4). After that, every message from CheckProfile is printed before the result is
		/// decided.
		/// </summary>
		private static int CheckVisualElementProfile( string stReposName, string stProfile, bool bTreatWarningsAsError )
		{
			try
			{
				IVisualElementRepository5 visuRepo5 = VisualElementRepository as IVisualElementRepository5;
				if( visuRepo5 == null )
				{
					Console.WriteLine( "The interface IVisualElementRepository5 is not implemented" );
					return 6;
				}

				IRepositorySource2 src = FindVisualRepositorySource( stReposName ); 
				if( src == null )
				{
					Console.WriteLine( "The specified repository has not been found" );
					return 5;
				}

				IRepositoryProfile profile = FindRepositoryProfile( src, stProfile );
				if( profile == null )
				{
					Console.WriteLine( "The specified repository profile has not been found" );
					return 4;
				}

				IEnumerable<IMessage> messages;
				visuRepo5.CheckProfile( src, stProfile, out messages );

				bool bHasErrors = false;
				bool bHasWarnings = false;
				foreach( IMessage msg in messages )
				{
					// Relies on enum ordering: any severity at or below Severity.Error counts as
					// an error. Result: 2 if any error was found, otherwise 3 when warnings exist
					// and bTreatWarningsAsError is set, otherwise 0.
					if( msg.Severity <= Severity.Error )
						bHasErrors = true;
					else if( msg.Severity == Severity.Warning )
						bHasWarnings = true;

					Console.WriteLine( msg.Text );
				}

				if( bHasErrors )
					return 2;
				else if( bTreatWarningsAsError && bHasWarnings )
					return 3;

				return ERROR_SUCCESS;
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Maps the check result to exit codes: Ok 0, incompatible version info 1, outdated
		/// interface 2, incompatible interface 3. A missing repository gives 5.
		/// </summary>
		static private int CheckVisualElementInterface( string stReposName, string stProfile, string stPrevProfile )
		{
			try
			{
				IRepositorySource2 src = FindVisualRepositorySource( stReposName ); 
				if( src != null )
				{
					CheckPublicElementInterfaceResult result = VisualElementRepository.CheckPublicElementInterface( src, stProfile, stPrevProfile );
					if( result == CheckPublicElementInterfaceResult.Ok )
					{
						return ERROR_SUCCESS;
					}
					else if( result == CheckPublicElementInterfaceResult.IncompatibleVersionInfo )
					{
						Console.WriteLine( "Incompatible version info." );
						return 1;
					}
					else if( result == CheckPublicElementInterfaceResult.OutdatedInterface )
					{
						Console.WriteLine( "The element interface in the library is not up to date" );
						return 2;
					}
					else if( result == CheckPublicElementInterfaceResult.IncompatibleVisualElementInterface )
					{
						Console.WriteLine( "The new element interface in the specified repository profile does not contain the previous element interface." );
						return 3;
					}
				}

				Console.WriteLine( "The specified repository has not been found" );
				return 5;

			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// The generated interface text goes to the Windows Forms clipboard, not the console. An
		/// exception from generation or from the clipboard is mapped to 255.
		/// </summary>
		static private int CreateVisualElementInterface( string stReposName, string stProfile, string stPrevProfile )
		{
			try
			{
				IRepositorySource2 src = FindVisualRepositorySource( stReposName ); 
				if( src != null )
				{
					Clipboard.SetText( VisualElementRepository.CreatePublicElementInterface( src, stProfile, stPrevProfile ) );
					return ERROR_SUCCESS;
				}

				Console.WriteLine( "The specified repository has not been found" );
				return 1;
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Exit codes: 1 when the name is unknown, 255 on an exception. The index is forwarded
		/// unchanged.
		/// </summary>
		private static int MoveVisuElemRepos( string stName, int iIndex )
		{
			try
			{
				IRepositorySource src = FindVisualRepositorySource( stName );
				if( src != null )
				{
					VisualElementRepository.Sources.MoveRepositorySource( src, iIndex );
					return ERROR_SUCCESS;
				}
				else
				{
					Console.WriteLine( "The specified repository has not been found" );
					return 1;
				}
			}
			catch( Exception x )
			{
				Console.WriteLine( x.Message );
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Shared lookup for the localization commands. The source must implement
		/// IRepositorySource3, and the method searches AvailableExtensions or AvailableProfiles by
		/// bVisuExtension. It matches Profile.ToString() exactly and case-sensitively, unlike
		/// FindRepositoryProfile, and requires stPath to be an existing directory. It returns false
		/// after printing the reason; repos can still be set when it returns false.
		/// </summary>
		private static bool DetermineVisuProfile( string stRepositoryName, string stProfile, bool bVisuExtension, string stPath, out IVisualizationProfile profile, out IRepositorySource repos )
		{
			profile = null;
			repos = null;

			try
			{
				repos = FindVisualRepositorySource(stRepositoryName);
				if (repos != null)
				{
					IRepositorySource3 src = repos as IRepositorySource3;
					if (src == null)
					{
						Console.WriteLine("Implementation of interface IRepositorySource3 needed");
						return false;
					}

					IRepositoryProfile[] profiles = null;
					if (bVisuExtension)
					{
						profiles = src.AvailableExtensions;
					}
					else
					{
						profiles = src.AvailableProfiles;
					}
					// A null profile array returns false without printing a message.
					if (profiles != null)
					{
						bool bFound = false;
						int nIndex = 0;
						// Stops at the first match without advancing nIndex, so profile holds the
						// first equal entry.
						while (!bFound && nIndex < profiles.Length)
						{
							bFound = profiles[nIndex].Profile.ToString().Equals(stProfile);
							if (bFound)
							{
								profile = profiles[nIndex].Profile;
							}
							else
							{
								nIndex++;
							}
						}
						
						if (!bFound)
						{
							if (bVisuExtension)
							{
								Console.WriteLine("The specified visu profile extension '" + stProfile + "' has not been found");
							}
							else
							{
								Console.WriteLine("The specified visu profile '" + stProfile + "' has not been found");
							}
							return false;
						}

						if (!Directory.Exists(stPath))
						{
							Console.WriteLine("The specified path \"" + stPath + "\" does not exist");
							return false;
						}

						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					Console.WriteLine("The specified repository " + stRepositoryName + " has not been found");
					return false;
				}
			}
			catch (Exception x)
			{
				Console.WriteLine(x.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns 0 on success, and 1 when the lookup fails or the exporter reports failure. It
		/// returns 255 on any exception, including bool.Parse rejecting stExportLocalization.
		/// </summary>
		private static int ExportLocalizationFromVisuProfile(string stRepositoryName, string stProfile, bool bVisuExtension, string stPath, string stExportLocalization, string stDefaultLanguage)
		{
			try
			{
				IRepositorySource repos = null;
				IVisualizationProfile profile = null;
				if (DetermineVisuProfile(stRepositoryName, stProfile, bVisuExtension, stPath, out profile, out repos))
				{
					ITextlistExporter exporter = ComponentManager.Singleton.CreateInstance<ITextlistExporter>(GUID_TEXTLISTEXPORTER);
					bool bSuccess = exporter.Export( ConsoleWriterMessageConsumer.Singleton, profile, stPath, bool.Parse(stExportLocalization), stDefaultLanguage);
					if (bSuccess)
					{
						return ERROR_SUCCESS;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					return 1;
				}
			}
			catch(Exception x)
			{
				Console.WriteLine(x.Message);
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Same control flow as the export, except that the importer also receives the repository
		/// source found by DetermineVisuProfile.
		/// </summary>
		private static int ImportLocalizationIntoVisuProfile(string stRepositoryName, string stProfile, bool bVisuExtension, string stPath)
		{
			try
			{
				IRepositorySource repos = null;
				IVisualizationProfile profile = null;
				if (DetermineVisuProfile(stRepositoryName, stProfile, bVisuExtension, stPath, out profile, out repos))
				{
					ILocalizationImporter importer = ComponentManager.Singleton.CreateInstance<ILocalizationImporter>(GUID_LOCALIZATIONIMPORTER);
					bool bSuccess = importer.Import( ConsoleWriterMessageConsumer.Singleton, repos, profile, stPath);
					if (bSuccess)
					{
						return ERROR_SUCCESS;
					}
					else
					{
						return 1;
					}
				}
				else
				{
					return 1;
				}
			}
			catch (Exception x)
			{
				Console.WriteLine(x.Message);
				return ERROR_UNKNOWN;
			}
		}

		/// <summary>
		/// Matches Profile.Name with an ordinal, case-insensitive comparison and returns the first
		/// match, or null. The localization commands use DetermineVisuProfile instead, which
		/// matches exactly.
		/// </summary>
		static private IRepositoryProfile FindRepositoryProfile( IRepositorySource2 src, string stName )
		{
			foreach( IRepositoryProfile profile in src.AvailableProfiles )
			{
				if( profile.Profile.Name.Equals( stName, StringComparison.OrdinalIgnoreCase ) )
					return profile;
			}
			return null;
		}

		/// <summary>
		/// For example, name "Ext", version "1.0" and company "Vendor" give "Ext, 1.0 (Vendor)",
		/// which is compared ignoring case. Entries whose profile is not an IVisualizationExtension
		/// are skipped.
		/// </summary>
		static private IVisualizationExtension FindVisuExtension( IRepositorySource3 src, string company, string version, string name )
		{
			// displayname == name + ", " + version + " (" + company + ")"
			string disName = name + ", " + version + " (" + company + ")";

			foreach( IRepositoryProfile profile in src.AvailableExtensions )
			{
				var prof = profile.Profile as IVisualizationExtension;
				if( prof != null && prof.DisplayName.Equals( disName, StringComparison.OrdinalIgnoreCase ) )
					return prof;
			}
			return null;
		}

		/// <summary>
		/// Matches the name exactly and case-sensitively. It returns null both when no source has
		/// the name and when the matching source is not an IRepositorySource2, because "as" gives
		/// null.
		/// </summary>
		static private IRepositorySource2 FindVisualRepositorySource( string stName )
		{
			foreach( IRepositorySource src in VisualElementRepository.Sources )
			{
				if( src.Name == stName )
					return src as IRepositorySource2;
			}

			return null;
		}

		/// <summary>
		/// The profile must not be null. The type name is compared ignoring case, and the library
		/// with == (exact, ordinal).
		/// </summary>
		static private IVisualElementIdentification FindInstalledElement( IRepositoryProfile profile, String stLib, string stName )
		{
			foreach( IVisualElementIdentification id in profile.Content.Elements )
			{
				if( String.Compare( id.TypeName, stName, StringComparison.OrdinalIgnoreCase ) == 0 && stLib == id.InstallationLibrary )
					return id;
			}

			return null;
		}

		/// <summary>
		/// Ids that are not HTML5 identifications are skipped. Company, name and version must all
		/// match, each ignoring case.
		/// </summary>
		static private IVisualElementIdentification FindInstalledHtml5Control( IRepositoryContent repositoryContent, string stCompany, string stElementName, string stVersion )
		{
			foreach (IVisualElementIdentification id in repositoryContent.Elements)
			{
				if( id is IHtml5VisualElementIdentification )
				{
					IHtml5VisualElementIdentification hId = id as IHtml5VisualElementIdentification;
					if (String.Compare(hId.Company, stCompany, StringComparison.OrdinalIgnoreCase) == 0 && String.Compare(id.Name, stElementName, StringComparison.OrdinalIgnoreCase) == 0 && String.Compare(hId.Version, stVersion, StringComparison.OrdinalIgnoreCase) == 0)
						return id;
				}
			}

			return null;
		}



		/// <summary>
		/// These properties ask ComponentManager.Singleton on every access instead of caching.
		/// RunRepTool creates the system instances before any worker reads them.
		/// </summary>
		private static IVisualElementRepository4 VisualElementRepository
		{
			get{ return ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository4>(); }
		}

		private static IVisualElementRepository7 VisualElementRepository7
		{
			get{ return ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository7>(); }
		}

		private static IVisualElementRepository9 VisualElementRepository9
		{
			get{ return ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository9>(); }
		}

		private static VisualStyles.IVisualizationStylesRepository VisualStylesRepository
		{
			get{ return ComponentManager.Singleton.GetSystemInstance<VisualStyles.IVisualizationStylesRepository>(); }
		}

		/// <summary>
		/// Created lazily on first access. On failure the message is printed and null returned, and
		/// the next access tries again.
		/// </summary>
		static private IManagedLibraryManager ManagedLibraryMgr
		{
			get
			{
				if( s_managedLibraryMgr == null )
					try{ s_managedLibraryMgr = ComponentManager.Singleton.CreateInstance< IManagedLibraryManager >( GUID_MANAGEDLIBRARYMANAGER );  }
					catch( Exception x ){ Console.WriteLine( x.Message ); }

				return s_managedLibraryMgr;
			}
		}


		//////////////////// CalculateReducedListOfVisuLibs ///////////////////////

		private static int CalculateReducedListOfVisuLibraries(string stDependenciesLog, string stVisuRepository, string stTempRepo, string stTempFile)
		{
			// nResult stays 0 unless bError is set. The empty-path check below returns 1 directly.
			int nResult = 0;
			bool bError = false;

			// Any empty dependency log path turns the dependency log off. The string must not be
			// null, because Equals is called on it.
			bool bLogDependencies = !stDependenciesLog.Equals(string.Empty);

			// An empty or null library repository path returns 1 before any file is created.
			if (string.IsNullOrEmpty(stTempRepo))
			{
				System.Console.WriteLine("Library Repository not found.");
				return 1;
			}
			string stAbsTempRepo = stTempRepo;

			IManagedLibraryRepository libRepo = null;
			StreamWriter libDependencies = null;
			if (bLogDependencies)
			{
				// Both output files are created, or truncated if they exist, before any work
				// starts, so they exist even when nothing is written. The finally block closes
				// them.
				libDependencies = File.CreateText(stDependenciesLog);
			}
			StreamWriter tempFile = null;
			tempFile = File.CreateText(stTempFile);

			try
			{
				// The library repository is inserted at index 0, and the lookups below pass
				// libRepo explicitly. OmitUpdateLibraryBrowserCache is set only when the
				// repository implements IManagedLibraryRepository5.
				libRepo = ManagedLibraryMgr.InsertRepository(0, stAbsTempRepo, "Temporary repository");
				if (libRepo is IManagedLibraryRepository5)
				{
					(libRepo as IManagedLibraryRepository5).OmitUpdateLibraryBrowserCache = true;
				}

				System.Console.WriteLine( String.Format("{0} Parse visu profiles", DateTime.Now));
				// An empty visual repository path skips the profile scan completely, giving exit
				// code 0 and an empty output file.
				if (!string.IsNullOrEmpty(stVisuRepository))
				{
					if (Directory.Exists(stVisuRepository))
					{
						// remove if Reptool_CreateReducedList is already there; must not happen, just a fallback
						for (int i = 0; i < VisualElementRepository.Sources.Count; i++)
							if (VisualElementRepository.Sources[i].Name.Equals("Reptool_CreateReducedList"))
							{
								VisualElementRepository.Sources.RemoveRepositorySource(VisualElementRepository.Sources[i], false);
								break;
							}
						 
						// A visual source named "Reptool_CreateReducedList" is registered so its
						// profiles can be enumerated, and it is removed again after the scan. A
						// leftover source of that name is removed first so AddRepositorySource
						// gets a free name.
						VisualElementRepository.Sources.AddRepositorySource("Reptool_CreateReducedList", stVisuRepository, false);
						IRepositorySource2 vizRepo = FindVisualRepositorySource("Reptool_CreateReducedList");
						// No profiles marks an error, and the loop below then writes nothing.
						if (vizRepo.AvailableProfiles.Length == 0)
						{
							System.Console.WriteLine("No visual elements were found in the repository, might be the format info file is missing in the repository.");
							bError = true;
						}
						foreach (IRepositoryProfile profile in vizRepo.AvailableProfiles)
						{
							foreach (IVisualizationLibrary library in profile.Profile.Libraries)
							{
								StringBuilder libName = new StringBuilder();
								libName.Append(library.Title);
								libName.Append(", ");
								libName.Append(library.Version);
								libName.Append(" (");
								libName.Append(library.Company);
								libName.Append(")");

								IManagedLibrary localLibrary = ManagedLibraryMgr.GetLibrary(libRepo, libName.ToString());

								if (localLibrary != null)
								{
									if (bLogDependencies)
									{
										libDependencies.WriteLine("The visu profile " + profile.Profile.Name + " requires the library " + localLibrary.DisplayName);
									}
									// One line is written per library reference found, so a
									// library used by several profiles appears once for each
									// profile.
									tempFile.WriteLine(localLibrary.DisplayName);
								}
								else
								{
									System.Console.WriteLine("The following library required by the visu profile " + profile.Profile.Name + " was not found : " + libName.ToString());
									bError = true;
								}
							}
						}
						VisualElementRepository.Sources.RemoveRepositorySource(vizRepo, false);
					}
					else
					{
						System.Console.WriteLine("The directory " + stVisuRepository + " for the visu element repository was not found.");
						bError = true;
					}
				}
			}
			finally
			{
				if (libDependencies != null)
					libDependencies.Close();
				if (tempFile != null)
					tempFile.Close();
			}


			// Returns 2 if any library, the folder or the profiles were missing, otherwise 0.
			// Exceptions reach RunRepTool (255) after the finally block has closed both files.
			if (bError)
				nResult = 2;

			System.Console.Write(string.Format("{0} Finished CalculateReducedListOfVisuLibs", DateTime.Now));
			return nResult;
		}

		/// <summary>
		/// Round-trips element text lists. Export merges the rows of every *.library file in a
		/// folder, keyed by text ID, into AllElementTextLists.csv. Import reads that file and
		/// writes changed texts back into the libraries listed in each row. The CSV stores full
		/// paths from Directory.GetFiles, and import matches them as exact strings, so import must
		/// be run with the same folder path string.
		/// </summary>
		public class VisualElementTextListExportImportUtilities
		{
			/// <summary>
			/// One CSV row: the ID, the default text, texts by language position, the libraries
			/// that contain the ID, and conflicts recorded during export as "first|other".
			/// </summary>
			private class TextListLibrariesItem
			{
				public bool _bConflicts = false;
				public string _stID = string.Empty;
				public string _stDefault = string.Empty;
				public List<string> _languageTexts = new List<string>();
				public List<string> _libraries = new List<string>();
				public List<string> _conflicts = new List<string>();

			}

			/// <summary>
			/// Returns 1 for an empty folder and 0 otherwise. A missing CSV or a duplicate ID
			/// throws out of this method, while exceptions for a single library are caught and the
			/// next file is processed.
			/// </summary>
			public static int ImportElementTextLists(string stLibraryDir)
			{
				List<string> allLanguages = new List<string>();
				SortedDictionary<string, TextListLibrariesItem> textListItems = new SortedDictionary<string, TextListLibrariesItem>();
				if (string.IsNullOrEmpty(stLibraryDir))
				{
					return 1;
				}

				//Read TextLists.csv
				FileStream tmpFileTextLists = new FileStream(stLibraryDir + "\\AllElementTextLists.csv", FileMode.Open, FileAccess.Read);
				// StreamReader detects the byte order mark, so the UTF-16 file written by export
				// is read correctly.
				StreamReader srTmpFileTextLists = new StreamReader(tmpFileTextLists);
				string stTextLists = srTmpFileTextLists.ReadToEnd();

				//Fill dictionary textlistItems and fill all languages
				FillTextListItemsImport(stTextLists, allLanguages, textListItems);

				//clean up
				srTmpFileTextLists.Close();
				tmpFileTextLists.Close();

				//Import updated textlists into libraries
				IUserManagement userManagement = ComponentManager.Singleton.GetSystemInstance<IUserManagement>();

				// Uses the same file set as export: top-level *.library files only, with
				// visudialogs.library skipped.
				string[] fileNames = Directory.GetFiles(stLibraryDir, "*.library", SearchOption.TopDirectoryOnly);
				foreach (string stFileName in fileNames)
				{
					IProject project = null;
					bool bStillReadOnlyAfterSave = false;
					bool bFileWasReadOnly = false;
					IMetaObject textListMetaObject = null;
					bool bTextListChanged = false;
					try
					{
						if (stFileName.ToLowerInvariant().EndsWith("visudialogs.library"))
						{
							continue;
						}

						// The read-only attribute is cleared so the project can be opened for
						// writing, and the finally block sets it again. bStillReadOnlyAfterSave
						// stays false, so the attribute is always put back when it was set before.
						bFileWasReadOnly = ((File.GetAttributes(stFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
						// remove readonly, so project will not be locked
						if (bFileWasReadOnly)
						{
							File.SetAttributes(stFileName, File.GetAttributes(stFileName) & ~FileAttributes.ReadOnly);
						}

						//Open library project
						project = Engine.Projects.OpenProject(stFileName, new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
						System.Diagnostics.Debug.Assert(project != null, "pro != null");

						//Get TextList object of project
						IMetaObjectStub realTextList = null;
						bTextListChanged = false;
						// Takes the first root-level object that is a text list but not a global
						// text list.
						foreach (Guid id in ObjectMgr.GetAllObjects(project.Handle))
						{
							IMetaObjectStub ms = ObjectMgr.GetMetaObjectStub(project.Handle, id);
							if (ms.ParentObjectGuid == Guid.Empty && typeof(ITextListObject).IsAssignableFrom(ms.ObjectType) && !typeof(IGlobalTextListObject).IsAssignableFrom(ms.ObjectType))
							{	//First object of this TextListObject found, not only global (convenies ITextLists)
								realTextList = ms;
								break;
							}
						}

						// If no such object exists, realTextList is null. The resulting exception
						// is caught, and that library is skipped.
						textListMetaObject = ObjectMgr.GetObjectToModify(project.Handle, realTextList.ObjectGuid);
						if (textListMetaObject != null)
						{
							int nInsertIndex = -1;
							ITextListObject theObject = (ITextListObject)textListMetaObject.Object;
							//update textlist object
							foreach (TextListLibrariesItem textListItem in textListItems.Values)
							{
								// Only rows whose library list contains exactly this path apply.
								// Missing languages are appended by position until the count
								// matches the CSV header. For example, an object with [de] and a
								// header [de,en,fr] gets en and fr, so the language order must
								// match.
								if (textListItem._libraries.Contains(stFileName))
								{
									//Add lanuage if not yet contained
									while (theObject.Languages.Count < allLanguages.Count)
										theObject.Languages.Add(allLanguages[theObject.Languages.Count]);

									//get correct index
									if (theObject.ContainsText(textListItem._stID, 0, out nInsertIndex))
									{
										//String already there.
										ITextListRow textRow = theObject.GetTextListRowAt(nInsertIndex);
										// Only existing rows are updated; IDs not found in the
										// object are not added. The default is also written to
										// LanguageTexts[0]. For i from 1, LanguageTexts[i] takes
										// _languageTexts[i], and it is appended when the row is
										// shorter.
										if (!textRow.Default.Equals(textListItem._stDefault))
										{
											textRow.Default = textListItem._stDefault;
											textRow.LanguageTexts[0] = textListItem._stDefault;
											bTextListChanged = true;
										}
										for (int i = 1; i < theObject.Languages.Count; i++)
										{
											if (textRow.LanguageTexts.Count > i)
											{
												if (!textRow.LanguageTexts[i].Equals(textListItem._languageTexts[i]))
												{
													textRow.LanguageTexts[i] = textListItem._languageTexts[i];
													bTextListChanged = true;
												}
											}
											else
											{
												textRow.LanguageTexts.Add(textListItem._languageTexts[i]);
												bTextListChanged = true;
											}
										}
									}
								}
							}
						}
					}
					catch (Exception x)
					{
						// The message is kept only in a local variable and the file is skipped.
						// The finally block still commits and saves changes made before the
						// exception.
						string stError = x.Message;
						continue;
					}
					finally
					{
						// The modified object is committed and the project saved only when
						// something changed. The project is closed in every case.
						if (textListMetaObject != null && bTextListChanged)
							ObjectMgr.SetObject(textListMetaObject, true, null);

						if (project != null)
						{
							//Saves textlists in library
							if (bTextListChanged)
							{
								project.Save();
							}

							//closes library
							project.Close();
						}
						if (bFileWasReadOnly && !bStillReadOnlyAfterSave)
						{
							File.SetAttributes(stFileName, File.GetAttributes(stFileName) | FileAttributes.ReadOnly);
						}
					}
				}


				return 0;
			}

			/// <summary>
			/// Public export entry point. It starts with empty collections and always writes the
			/// CSV, unless an alarm manager library is present.
			/// </summary>
			public static int ExportElementTextLists( string stLibraryDir )
			{
				List<string> allLanguages = new List<string>();
				SortedDictionary<string, TextListLibrariesItem> textListItems = new SortedDictionary<string, TextListLibrariesItem>();
				//Get textlistitems
				return ExportElementTextLists(stLibraryDir, allLanguages, textListItems, false);
			}

			/// <summary>
			/// Counts the trailing '$' marks of tokens[nIndex]. An odd count means the split cut a
			/// value at a masked separator. For example, "a$" has 1 mark and is masked; "a$$" has 2
			/// marks and is not.
			/// </summary>
			private static bool IsMaskedSeparator(string[] tokens, ref int nIndex)
			{
				// If a language text contains the separator, the text before the separator
				// ends with an odd number of mask characters; then the separator belongs to the text value.
				string text = tokens[nIndex];
				int count = text.Length;
				int marks = 0;
				while (count > 0 && text[count - 1] == '$')
				{
					count--;
					marks++;
				}

				if (marks % 2 == 1)
					return true;

				return false;
			}

			/// <summary>
			/// Returns tokens[nIndex] and moves nIndex past it. With bWithSeparator, while the
			/// current token ends in an odd number of '$', it appends the separator and the next
			/// token. For example, ["x$","y","z"] at 0 gives "x$\ty" and leaves nIndex at 2. Empty
			/// tokens are never joined, and nIndex must start within the array.
			/// </summary>
			private static string GetNextToken(string[] tokens, ref int nIndex, bool bWithSeparator, char cSeparator)
			{
				string resultText = tokens[nIndex];
				if (bWithSeparator && resultText.Length > 0)//"" == column, first column is of interest 
				{
					while ( tokens.Length > nIndex && IsMaskedSeparator(tokens, ref nIndex) )
					{
						if (tokens.Length <= nIndex+1 )
							break;

						nIndex = nIndex + 1;
						resultText += cSeparator;
						resultText += tokens[nIndex];
					}
				}

				nIndex++;
				return resultText;
			}

			/// <summary>
			/// True only for quoted strings longer than two characters, so "\"\"" is left
			/// unchanged.
			/// </summary>
			static private bool ExcelUtilitiesIsMasked(string st)
			{
				return st != null && st.Length > 2 && st.StartsWith("\"") && st.EndsWith("\"");
			}

			/// <summary>
			/// Removes the first and last character and collapses doubled quotes, so "\"a
			/// \"\"b\"\"\"" becomes a "b".
			/// </summary>
			static private string ExcelUtilitiesUnMask(string st)
			{
				System.Diagnostics.Debug.Assert(st != null);
				st = st.Remove(0, 1);
				st = st.Remove(st.Length - 1, 1);
				st = st.Replace("\"\"", "\"");
				return st;

			}

			static private string ExcelUtilitiesUnMaskIfNecessary(string st)
			{
				if (string.IsNullOrEmpty(st))
					return st;

				if (!ExcelUtilitiesIsMasked(st))
					return st;

				return ExcelUtilitiesUnMask(st);
			}

			/// <summary>
			/// Parses only text that starts with "Id" or "ID"; other text leaves the collections
			/// empty and returns 0. The separator is the third character, for example the tab after
			/// "Id". Splitting on \r and \n separately turns CRLF into empty lines, which fail the
			/// row test and are skipped. In the header, columns from index 2 up to "Libraries" are
			/// languages.
			/// </summary>
			private static int FillTextListItemsImport(string stText, List<string> allLanguages, SortedDictionary<string, TextListLibrariesItem> textListItems)
			{
				if (stText.StartsWith("Id") || stText.StartsWith("ID"))
				{
					String[] strarr2 = stText.Split(new[] { '\r', '\n' });
					char cSeparator = stText[2];
					char[] ca = new char[] { cSeparator };
					for (int i = 0; i < strarr2.Length; i++)
					{
						String[] strarrTmp = strarr2[i].Split(ca);
						if (i == 0)
						{
							//Header line

							//Add all languages
							if (strarrTmp.Length > 2)
							{
								for (int j = 2; j < strarrTmp.Length; j++)
								{
									if (strarrTmp[j] == "Libraries")//Last header
										break;
									allLanguages.Add(strarrTmp[j]);
								}
							}
						}
						else if (strarrTmp.Length > 1 && strarrTmp[0].Length > 0)
						{
							//TextList
							//for text column with leading empty space to previous column
							// english test 1: "english test 1" -> csv ;"english text 1";
							TextListLibrariesItem textListItem = new TextListLibrariesItem();
							// For example, the row "T1\tHi\tHallo\tHi\t\tC:\\L\\a.library|" gives
							// ID T1, default Hi, one text per header language, then the empty
							// column, then libraries ["C:\\L\\a.library"].
							textListItem._stID = strarrTmp[0];
							int nIndex = 1;

							// Quotes are removed before masked separators are joined, so a quoted
							// cell is rejoined without its quotes.
							for (int j = nIndex; j < strarrTmp.Length; j++)
							{
								strarrTmp[j] = ExcelUtilitiesUnMaskIfNecessary(strarrTmp[j]);
							}

							textListItem._stDefault = GetNextToken( strarrTmp, ref nIndex, true, cSeparator );

							for (int j = 0; j < allLanguages.Count; j++)
							{
								textListItem._languageTexts.Add( GetNextToken( strarrTmp, ref nIndex, true, cSeparator ) );
							}

							//ignore empty column
							GetNextToken(strarrTmp, ref nIndex, true, cSeparator);

							string stLibs = GetNextToken( strarrTmp, ref nIndex, true, cSeparator );
							textListItem._libraries = new List<string>();
							string[] strLibTmp = stLibs.Split('|');
							foreach (string stLib in strLibTmp)
							{
								if (!string.IsNullOrEmpty(stLib))
									textListItem._libraries.Add(stLib);
							}
							// Add throws on a duplicate ID. That exception leaves
							// ImportElementTextLists before any library is opened.
							textListItems.Add(textListItem._stID, textListItem);
						}
					}
				}

				return ERROR_SUCCESS;
			}

			/// <summary>
			/// Collects every library's rows into textListItems and allLanguages, then writes the
			/// CSV unless bOnlyFillDictionary is set. Returns ERROR_INVALID_OPTION for an empty
			/// folder. There is no catch, so an exception stops the export after the finally block
			/// has closed the current project.
			/// </summary>
			private static int ExportElementTextLists(string stLibraryDir, List<string> allLanguages, SortedDictionary<string, TextListLibrariesItem> textListItems, bool bOnlyFillDictionary)
			{
				if (string.IsNullOrEmpty(stLibraryDir))
				{
					return ERROR_INVALID_OPTION;
				}

				string[] fileNames = Directory.GetFiles(stLibraryDir, "*.library", SearchOption.TopDirectoryOnly);
				// Set when alarmmanager.library is present. Rows are still collected, but the CSV
				// is then not written.
				bool bAlarmManager = false;

				int nConflicts = 0;

				foreach ( string stFileName in fileNames)
				{
					IProject project = null;
					bool bStillReadOnlyAfterSave = false;
					bool bFileWasReadOnly = false;
					try
					{
						if (stFileName.ToLowerInvariant().EndsWith("visudialogs.library"))
						{
							continue;
						}

						if (stFileName.ToLowerInvariant().EndsWith("alarmmanager.library"))
						{
							bAlarmManager = true;
						}

						bFileWasReadOnly = ((File.GetAttributes(stFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
						// remove readonly, so project will not be locked
						if (bFileWasReadOnly)
						{
							File.SetAttributes(stFileName, File.GetAttributes(stFileName) & ~FileAttributes.ReadOnly);
						}

						//Open library project
						project = Engine.Projects.OpenProject(stFileName, new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
						System.Diagnostics.Debug.Assert(project != null, "pro != null");

						//Get TextList object of project
						IMetaObjectStub realTextList = null;
						foreach (Guid id in ObjectMgr.GetAllObjects(project.Handle))
						{
							IMetaObjectStub ms = ObjectMgr.GetMetaObjectStub(project.Handle, id);
							if (ms.ParentObjectGuid == Guid.Empty && typeof(ITextListObject).IsAssignableFrom(ms.ObjectType) && !typeof(IGlobalTextListObject).IsAssignableFrom(ms.ObjectType))
							{	//First object of this TextListObject found, not only global (convenies ITextLists)
								realTextList = ms;
								break;
							}
						}

						if (realTextList != null)
						{
							ITextListObject theObject = (ITextListObject)ObjectMgr.GetObjectToRead(project.Handle, realTextList.ObjectGuid).Object;
							foreach (string tempLanguage in theObject.Languages)
							{
								if (!allLanguages.Contains(tempLanguage))
								{
									allLanguages.Add(tempLanguage);
								}
							}

							//create textlistobject for current text list
							for (int i = 0; i < theObject.Count; i++)
							{
								ITextListRow tokenRow = theObject.GetTextListRowAt(i);
								// For an ID that is already known, the library is added and the
								// texts are compared pairwise up to the shorter count. Each
								// difference increments nConflicts and is recorded, while the
								// texts from the first library read stay in the row.
								if (textListItems.ContainsKey(tokenRow.ID))
								{
									TextListLibrariesItem tokenItem = textListItems[tokenRow.ID];
									tokenItem._libraries.Add(stFileName);
									for (int j = 0; j < tokenRow.LanguageTexts.Count && j < tokenItem._languageTexts.Count; j++)
									{
										if (!tokenItem._languageTexts[j].Equals((string)tokenRow.LanguageTexts[j]))
										{
											tokenItem._bConflicts = true;
											nConflicts++;
											tokenItem._conflicts.Add(tokenItem._languageTexts[j] + "|" + (string)tokenRow.LanguageTexts[j]);
										}
									}
								}
								else
								{
									// For a new ID, the default and every language text are
									// copied.
									TextListLibrariesItem tokenItem = new TextListLibrariesItem();
									tokenItem._stID = tokenRow.ID;
									tokenItem._stDefault = tokenRow.Default;
									for (int j = 0; j < tokenRow.LanguageTexts.Count; j++)
									{
										tokenItem._languageTexts.Add((string)tokenRow.LanguageTexts[j]);
									}
									tokenItem._libraries.Add(stFileName);
									textListItems.Add(tokenItem._stID, tokenItem);
								}
							}
						}
					}
					finally
					{
						//Close project
						if (project != null)
						{
							project.Close();
						}
						// Restores the read-only attribute even when an exception is leaving the
						// loop.
						if (bFileWasReadOnly && !bStillReadOnlyAfterSave)
						{
							File.SetAttributes(stFileName, File.GetAttributes(stFileName) | FileAttributes.ReadOnly);
						}
					}
				}
				// With bconflictColumns false, neither the header nor the rows get the Conflict
				// and Conflicts columns.
				bool bconflictColumns = false;

				if (bOnlyFillDictionary)
					return ERROR_SUCCESS;

				if (bAlarmManager)
					return ERROR_SUCCESS;

				//write all textlists to textlist.csv
				FileStream tmpFileTextLists = new FileStream(stLibraryDir + "\\AllElementTextLists.csv", FileMode.Create);
				StreamWriter srTmpFileTextLists = null;
				if (tmpFileTextLists != null)
				{
					// Writes UTF-16 (Encoding.Unicode). FileMode.Create overwrites any existing
					// AllElementTextLists.csv.
					srTmpFileTextLists = new StreamWriter(tmpFileTextLists, Encoding.Unicode);
				}

				//Write all known languages
				string stTmp;
				// The header is "Id\tDefault\t", then "lang\t" per language, then "Libraries\r\n".
				// Rows add an extra tab before the libraries, so they have one more column than
				// the header, and import skips it as the empty column.
				stTmp = "Id" + "\t" + "Default" + "\t";
				srTmpFileTextLists.Write(stTmp);
				for (int i = 0; i < allLanguages.Count; i++)
				{
					string simpleLanguage = allLanguages[i];
					stTmp = String.Format("{0}\t", simpleLanguage);
					srTmpFileTextLists.Write(stTmp);
				}
				if (bconflictColumns)
					stTmp = "Conflict" + "\t" + "Conflicts" + "\t" + "Libraries" + "\r\n";
				else
					stTmp = "Libraries" + "\r\n";
				srTmpFileTextLists.Write(stTmp);

				//Write all Textlists into TextLists.csv
				foreach (TextListLibrariesItem textListItem in textListItems.Values)
				{
					//skip empty ids
					if (textListItem._stID.Length == 0)
						continue;

					stTmp = String.Format("{0}\t", textListItem._stID);
					srTmpFileTextLists.Write(stTmp);
					stTmp = String.Format("{0}\t", textListItem._stDefault);
					srTmpFileTextLists.Write(stTmp);
					foreach (String languageText in textListItem._languageTexts)
					{
						stTmp = String.Format("{0}\t", languageText);
						srTmpFileTextLists.Write(stTmp);
					}
					if (bconflictColumns)
					{
						stTmp = String.Format("{0}\t", textListItem._bConflicts ? "true" : "");
						srTmpFileTextLists.Write(stTmp);
						foreach (string conflictTxt in textListItem._conflicts)
						{
							stTmp = String.Format("{0}|", conflictTxt);
							srTmpFileTextLists.Write(stTmp);
						}
					}
					// This extra tab produces the empty column that FillTextListItemsImport skips,
					// and each library is then written followed by "|".
					srTmpFileTextLists.Write("\t");
					foreach (string library in textListItem._libraries)
					{
						stTmp = String.Format("{0}|", library);
						srTmpFileTextLists.Write(stTmp);
					}
					srTmpFileTextLists.Write("\r\n");
				}

				srTmpFileTextLists.Flush();
				tmpFileTextLists.Flush();
				srTmpFileTextLists.Close();
				tmpFileTextLists.Close();

				return ERROR_SUCCESS;
			}
		}

		/// <summary>
		/// Writes the path under the user option root, creating the subkey as needed. Any exception
		/// returns 1 without a message.
		/// </summary>
		private static int SetCSharpCompilerForIecCodeConverter(string newCSharpCompilerPath)
		{
			try
			{
				IRootKey root = OptionStorage.GetRootKey(OptionRoot.User);
				ISubKey subKey = root.CreateSubKey(GUID_OPTION_SUBKEY_IECCODECONVERTER);
				subKey[KEY_CSHARP_COMPILER_DIR] = newCSharpCompilerPath;
			}
			catch (Exception)
			{
				return 1;
			}
			return ERROR_SUCCESS;
		}

		#region Error constants
		// command executed... no errors
		public const int ERROR_SUCCESS = 0;

		// invalid command line
		public const int ERROR_INVALID_OPTION = 1;

		// unexpected exception
		public const int ERROR_UNKNOWN = 255;
		#endregion

		#region Command constants
		/// <summary>
		/// Switch names compared ordinally and case-sensitively. "prompt" is handled by
		/// DetermineAction and "compileLibsRecurs" by HasToRemoveSrcCtrl, and every other name maps
		/// to one Action in DetermineActionFromSwitch.
		/// </summary>
		private const string COMMAND_PROMPT								= "prompt";
		private const string COMMAND_COMPILE_LIBS_RECURS				= "compileLibsRecurs";
		private const string COMMAND_CHECK_VISUAL_ELEMENT_INTERFACE		= "checkVisualElementInterface";
		private const string COMMAND_CREATE_VISUAL_ELEMENT_INTERFACE	= "createVisualElementInterface";
		private const string COMMAND_CHECK_VISUAL_ELEMENT_PROFILE		= "checkVisualElementProfile";

		private const string COMMAND_CREATE_VISUELEM_REPOS				= "createVisuElemRepos";
		private const string COMMAND_MOVE_VISUELEM_REPOS				= "moveVisuElemRepos";
		private const string COMMAND_CLEAR_VISUELEM_REPOS				= "clearVisuElemRepos";
		private const string COMMAND_REMOVE_VISUELEM_REPOS				= "removeVisuElemRepos";
		private const string COMMAND_DESTROY_VISUELEM_REPOS				= "destroyVisuElemRepos";

		private const string COMMAND_INSTALL_VISU_ELEMENTS				= "installVisuElements";
		private const string COMMAND_UNINSTALL_VISU_ELEMENTS			= "uninstallVisuElements";

		private const string COMMAND_INSTALL_VISU_ELEMENTS_TO_EXTENSION	= "installVisuElementsToExtension";
		private const string COMMAND_UNINSTALL_VISU_ELEMENTS_FROM_EXTENSION = "uninstallVisuElementsFromExtension";

        private const string COMMAND_CREATE_VISUSTYLES_REPOS			= "createVisuStylesRepos";
        private const string COMMAND_MOVE_VISUSTYLES_REPOS				= "moveVisuStylesRepos";
        private const string COMMAND_REMOVE_VISUSTYLES_REPOS			= "removeVisuStylesRepos";
        private const string COMMAND_DESTROY_VISUSTYLES_REPOS			= "destroyVisuStylesRepos";

		private const string COMMAND_INSTALL_VISUSTYLE					= "installVisuStyle";
		private const string COMMAND_UNINSTALL_VISUSTYLE				= "uninstallVisuStyle";
		
		private const string COMMAND_EXPORT_IMPORT_ELEMENT_TEXT_LISTS   = "exportImportElementTextLists";
		private const string COMMAND_EXPORT_VISU_PROFILE_LOCALIZATION   = "exportVisuProfileLocalization";
		private const string COMMAND_EXPORT_VISU_EXTENSION_LOCALIZATION	= "exportVisuExtensionLocalization";
		private const string COMMAND_IMPORT_VISU_PROFILE_LOCALIZATION	= "importVisuProfileLocalization";
		private const string COMMAND_IMPORT_VISU_EXTENSION_LOCALIZATION	= "importVisuExtensionLocalization";

		private const string COMMAND_INSTALL_HTML5_ELEMENT				= "installHtml5Element";
		private const string COMMAND_UNINSTALL_HTML5_ELEMENT			= "uninstallHtml5Element";

		private const string COMMAND_CALCULATE_REDUCED_LIST_OF_VISU_LIBS	= "calculateReducedListOfVisuLibs";
		private const string COMMAND_SET_CSHARP_COMPILER_DIR				= "setCSharpCompilerDir";
		#endregion

		#region Switch constants
		// general switches
		private const string VISUELEM_SWITCHPARAM_INTERNAL			= "internal";
		#endregion
	}
}
