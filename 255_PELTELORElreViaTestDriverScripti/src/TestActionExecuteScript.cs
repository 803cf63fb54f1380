/*
 * Runs a configured script as a test action: it checks that a scripting engine is present, gets a
 * script executor cached in the test execution's scope objects, and puts the input arguments, the
 * execution context, the Scope type and a report helper into the script scope. It then executes
 * the source and copies the variables named by the output arguments back out. A reused executor
 * gets a new script scope, its saved initial scope objects back and a rebuilt module search path
 * before each run. Failures are rethrown as TestFailedException, keeping position details for
 * syntax errors and any preformatted message attached to the original exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDriverScripting.ConfigPages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestDriverScripting
{
	internal class TestActionExecuteScript: TestActionBase
	{
		#region Constants
		/// <summary>
		/// Key under which TestRunner registers this action in its verb table.
		/// </summary>
		public const string VERB = "ExecuteScript";
		public const string CFG_COMMAND = "Command";
		public const string CFG_SHOW_TABS = "ShowTabs";
		public const string CFG_IMPLICIT_IMPORT = "ImplicitImport";
		public const string CFG_IMPORT_PATH = "ImportPath";

		/// <summary>
		/// Type GUID of the script driver that DriverFilterExcludingMessageWiper leaves out when
		/// the executor loads its drivers.
		/// </summary>
		private static readonly Guid MESSAGE_CATEGORY_CLEARER = new Guid("{C80819CD-23F6-4629-BEA8-DD272CAC1940}");
		/// <summary>
		/// Type GUID used to find the message category whose messages are cleared at the start of
		/// every run.
		/// </summary>
		private static readonly Guid SCRIPT_MESSAGE_CATEGORY = new Guid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}");

		/// <summary>
		/// Cache key format whose slots take the implicit-import flag, the debug-mode flag and the
		/// import path's hash code. For example, "True", "False" and 0 give a different key than
		/// the same flags with a non-blank import path.
		/// </summary>
		private const string REUSE_ENGINE_KEY = "ScriptEngine_6EFD00F5_6153_40E9_8CD9_1BA42F230BB2_Engine_{0}_{1}_{2}";
		/// <summary>
		/// Temporary script variable that carries the search path between .NET and the script;
		/// ResetSearchPath removes it after use.
		/// </summary>
		private const string SEARCH_PATH_NAME = "SEARCH_PATH_6EFD00F5_6153_40E9_8CD9_1BA42F230BB2";
		private const string CONTEXT_NAME = "executionContext";
		private const string SCOPE_NAME = "Scope";

		/// <summary>
		/// Name of the report helper object in script execution scope.
		/// </summary>
		private const string REPORT_HELPER_NAME = "reportHelper";

		/// <summary>
		/// Empties sys.path in place and refills it from the list bound to SEARCH_PATH_NAME;
		/// compiled once per engine and kept in EngineCacheData.
		/// </summary>
		private const string RESET_PATH_SCRIPT = "import sys\r\ndel sys.path[:]\r\nsys.path += " + SEARCH_PATH_NAME;
		/// <summary>
		/// Binds sys.path itself to SEARCH_PATH_NAME so its default entries can be read right after
		/// the engine is created.
		/// </summary>
		private const string GET_PATH_SCRIPT = "from sys import path as "+SEARCH_PATH_NAME;
		/// <summary>
		/// Run by EngineCacheData.Dispose to drop all loaded modules.
		/// </summary>
		private const string CLEAR_MODULES_SCRIPT = "import sys;sys.modules.clear()";

		/// <summary>
		/// Exception Data key whose non-blank value becomes the alternative formatted message of
		/// the rethrown TestFailedException.
		/// </summary>
		private const string FORMATTED_MESSAGE_KEY = "PELTELOR.ElreVia.ScriptEngine.Formatted";
		private const string TEMP_FOLDER_NAME = "1D246F4F_8C1C_4a0c_8659_A27927C79BCF";

		/// <summary>
		/// Engine options used only in debug mode; GetOrCreateEngine passes a copy, never this
		/// shared dictionary.
		/// </summary>
		private static readonly Dictionary<string, object> DEBUG_MODE_OVERRIDES = new Dictionary<string, object>()
		{
			{"Optimize", false},
			{"WarningFilters", new string[] { "all" }},
			{"ExceptionDetail", true},
			{"ShowClrExceptions", true},
			{"Debug", true},
			{"Frames", true},
			{"FullFrames", true}
		};
		#endregion

		#region Fields
		/// <summary>
		/// Shared by all instances once found; while no category matches it stays null and the
		/// lookup repeats on every run.
		/// </summary>
		private static IMessageCategory _scriptMessageCategory;

		private ITestConfigurationEntryDescription[] _configDescriptions = 
		{
			Factories.ConfigEntry.CreateDescription(CFG_COMMAND, Strings.Description_CFG_COMMAND),
			Factories.ConfigEntry.CreateDescription(CFG_SHOW_TABS, Strings.Description_CFG_SHOW_TABS),
			Factories.ConfigEntry.CreateDescription(CFG_IMPLICIT_IMPORT, Strings.Description_CFG_IMPLICIT_IMPORT),
			Factories.ConfigEntry.CreateDescription(CFG_IMPORT_PATH, Strings.Description_CFG_IMPORT_PATH)
		};

		public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
		{
			get { return _configDescriptions; }
		}
		#endregion

		#region Public methods
		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[]
			{
				new ConfigPages.ExecuteScriptPage(action),
				new ConfigPages.ConfigureScriptPage(action),
			};
		}

		/// <summary>
		/// Every failing check adds its own message instead of stopping at the first one, so an
		/// empty result means the configuration passed.
		/// </summary>
		public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			ITestConfigurationHelper2 configHelper = Helpers.Configuration as ITestConfigurationHelper2;
			List<IMessage> messages = new List<IMessage>();
			IConfigurationMessage message;

			if (!IsScriptingModuleInstalled())
			{
				IMessage error = APEnvironment.TestManagerMessageFactory.CreateTestManagerMessage(Severity.Error, Strings.Error_NoScriptingInstalled);
				messages.Add(error);
			}
			if (!configHelper.ValidateStringParameterValue(action, CFG_COMMAND, true, out message))
			{
				messages.Add((IMessage)message);
			}
			if (!configHelper.ValidateBoolParameterValue(action, CFG_SHOW_TABS, out message))
			{
				messages.Add((IMessage)message);
			}
			if (!configHelper.ValidateBoolParameterValue(action, CFG_IMPLICIT_IMPORT, out message))
			{
				messages.Add((IMessage)message);
			}
			return messages;
		}
		#endregion

		#region Execution
		/// <summary>
		/// Fails before reading any configuration when no scripting engine is available.
		/// </summary>
		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			if (!IsScriptingModuleInstalled())
			{
				throw new TestFailedException(Strings.TestFailed_NoScriptingInstalled);
			}

			string command = Helpers.Configuration.GetStringParameterValue(action, CFG_COMMAND, true);
			bool bImplicitImport = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_IMPLICIT_IMPORT, inputArgs);
			string stImportPath = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_IMPORT_PATH, inputArgs);

			try
			{
				// The category is searched by its type GUID rather than by name.
				if (_scriptMessageCategory == null)
				{
					_scriptMessageCategory = SystemInstances.MessageStorage.Categories.FirstOrDefault(c =>
						PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(c).Guid == SCRIPT_MESSAGE_CATEGORY);
					
				}
				if (_scriptMessageCategory != null)
				{
					SystemInstances.MessageStorage.ClearMessages(_scriptMessageCategory);
				}

				// Create engine and internal scope
				var bDebugMode = CheckDebugMode();
				// Must run before any variable is set, because a reused executor gets a new, empty
				// scope inside GetOrCreateEngine.
				var executor = GetOrCreateEngine(bImplicitImport, context, stImportPath, bDebugMode);
			    var executorScope = executor.ScriptScope;
				var existingInputArgNames = new List<string>();

				// Set test case input parameters for direct access
				foreach(var arg in inputArgs)
				{
					// These names are set by the code further down, so an input argument using one
					// of them is a precondition failure; arguments handled earlier in the loop may
					// already be in the scope.
					if(arg.Name == CONTEXT_NAME)
				    {
				        throw new TestPreconditionsException(string.Format(Strings.PYTHON_RESERVED_CONTEXT_NAME_USED, CONTEXT_NAME));        
				    }
				    if (arg.Name == SCOPE_NAME)
				    {
				        throw new TestPreconditionsException(string.Format(Strings.PYTHON_RESERVED_SCOPE_NAME_USED, SCOPE_NAME));
				    }
				    if (arg.Name == REPORT_HELPER_NAME)
				    {						
						throw new TestPreconditionsException(string.Format(Strings.PYTHON_RESERVED_REPORT_HELPER_NAME_USED, REPORT_HELPER_NAME));
					}

					// Names already in the scope, such as restored driver objects, are collected
					// instead of overwritten and reported together after the loop.
					if (executorScope.ContainsVariable(arg.Name))
					{
                        existingInputArgNames.Add(arg.Name);
				    }
				    else
				    {
				        executorScope.SetVariable(arg.Name, arg.Value);   
    				}
    			}

				if (existingInputArgNames.Count > 0)
				{
                    throw new TestFailedException(Strings.Error_TheFollowingInputParametersTriedToOverrideExistingObjects + string.Join(", ", existingInputArgNames));
				}

		 		// Add Scope
				executorScope.SetVariable(SCOPE_NAME, executor.Engine.PrepareType(typeof(Scope)));

		 		// Add ExecutionContext
				executorScope.SetVariable(CONTEXT_NAME, context);

				// Add report helper
				var reportHelper = APEnvironment.CreateScriptingReportHelper();
				reportHelper.ExecutionContext = context;
				executorScope.SetVariable(REPORT_HELPER_NAME, reportHelper);

				// Escape invalid chars in script name and trim whitespace
				string sScriptName = (action.Title ?? "").Trim();
				// Each invalid file name character becomes '_' and runs of '_' are then collapsed.
				// For example, "a//b" becomes "a__b" and then "a_b"; a title of just "/" ends as
				// "_" and is cleared to an empty name.
				foreach (char c in Path.GetInvalidFileNameChars())
				{
					sScriptName = sScriptName.Replace(c, '_');
				}
				while (sScriptName.Contains("__"))
				{
					sScriptName = sScriptName.Replace("__", "_");
				}
				if (sScriptName == "_")
					sScriptName = "";

				// When the file is written, sScriptName is replaced by the temp file's full path.
				if (bDebugMode)
				{
					// Write to temp file to allow breakpoints in IronPython debugger
					WriteSourceToTempFile(command, ref sScriptName);
				}

				// Run script
				executor.ExecuteSource(command, sScriptName);

		 		// Read output arguments
				foreach(var arg in outputArgs)
				{
					// Output arguments are matched to script variables by name.
					arg.Value = executorScope.GetVariable(arg.Name);
				}
			}
			catch (TestPreconditionsException)
			{
				// Already an own exception
				throw;
			}
			catch (TestFailedException)
			{
				// Already an own exception
				throw;
			}			
			catch (SyntaxErrorException sex)
			{
				// Use inner exception to get script source path (the property "SourcePath" was replaced with property "File")
				string stFile = sex.File ?? "<unknown>";
				// When the exception carries no File, the inner exception of that exact type name
				// is read through dynamic for its SourcePath. Any failure there is ignored and
				// "<unknown>" is kept.
				if(sex.File == null && sex.InnerException != null && sex.InnerException.GetType().FullName == "Microsoft.Scripting.SyntaxErrorException")
				{
					try
					{
						dynamic pythonSyntaxException = sex.InnerException;
						string stPath = pythonSyntaxException.SourcePath;
						if (!string.IsNullOrWhiteSpace(stPath))
						{
							stFile = stPath;
						}
					}
					catch
					{
						// ignore
					}
				}
                // Show enhanced message without internal stack trace
                var ex = new TestFailedException(string.Format("{0} ({1},{2}): {3}", stFile, sex.Line, sex.Column, sex.Message));
                // set the exception data to the specific format expected by ELREVIA
                CheckAlternativeExceptionFormat(sex, ex);
				// The message reads e.g. "name.py (3,7): message", carrying the script's line and
				// column.
				throw ex;
			}
			catch (Exception ex)
			{
				// Any other exception keeps its message and becomes the inner exception, so its
				// stack trace is still reachable.
				TestFailedException ex2 = new TestFailedException(ex.Message, ex);
				CheckAlternativeExceptionFormat(ex, ex2);

				// Script exception itself or runtime error
				throw ex2;
			}
		}
        #endregion

        #region Private methods
        /// <summary>
        /// One executor exists per cache key within a test execution. A cache hit gets a new scope,
        /// a path reset and its saved objects restored. A miss creates, configures and caches the
        /// executor, then resets its path.
        /// </summary>
        private static IScriptExecutor2 GetOrCreateEngine(bool bImplicitImport, IExecutionContext context, string stImportPath, bool bDebugMode)
		{
            var nImportPathHashCode = string.IsNullOrWhiteSpace(stImportPath) ? 0 : stImportPath.GetHashCode();
            var key = string.Format(REUSE_ENGINE_KEY, bImplicitImport, bDebugMode, nImportPathHashCode);
		    IScriptExecutor2 executor;

			// Check if engine is cached in the scope objects
			if (context.ScopeObjects.Contains(key, Scope.TestExecution))
			{
				// Cache hit: the executor was created by an earlier action in the same test
				// execution with the same settings.
				var cachedData = (EngineCacheData)context.ScopeObjects.Get(key, Scope.TestExecution);
				executor = cachedData.Executor;

				// Reset main script scope
				ReplaceScriptScope(executor);

				var executorScope = executor.ScriptScope;

				//the executor object may be cached across test scripts while the IScriptSource object that resets the
				//search path is specific to a test script; thus, whenever we have read the cachedData object from the
				//ScopeObjects, we need to reset the search path before execution may start
				//restore the scope objects
				ResetSearchPath(stImportPath, executor, cachedData, executorScope);

				// Puts back every item the scope held when the engine was created, since the scope
				// was just replaced or emptied.
				foreach(var item in cachedData.ScopeObjects)
				{
					executorScope.SetVariable(item.Key, item.Value);
				}

				// and return
				return executor;
			}

			// Create engine
			var sourceCode = new Dictionary<string, object>();
			// Without a debugger the engine gets an empty options dictionary.
			if (bDebugMode)
			{
				// Force override options
				sourceCode = new Dictionary<string, object>(DEBUG_MODE_OVERRIDES);
			}

			executor = ScriptingHelper.Engine.CreateScriptExecutor(sourceCode);

			// Disable message wiper in tests
			executor.LoadDrivers(DriverFilterExcludingMessageWiper);

			// Enable import filter
			executor.ImportFilterActive = true;

			// Disable tracing in debug mode
			if (bDebugMode)
			{
				executor.TraceActive = false;
			}

			// Enable implicit imports
			executor.ImplicitImport = bImplicitImport;
			// The search path is instead set explicitly through ResetSearchPath.
			executor.AddScriptDirectoryToPath = false;



            var scope = executor.ScriptScope;
            // Compiled before GET_PATH_SCRIPT runs and reused for every later reset of this
            // executor.
            var resetPathScript = executor.CompileSource(RESET_PATH_SCRIPT, "", null);
            // Afterwards SEARCH_PATH_NAME in the scope refers to sys.path, so its default entries
            // can be read.
            executor.ExecuteSource(GET_PATH_SCRIPT);
			//get the search path and convert into a string array
			var defaultPath = scope.GetVariable<IEnumerable<object>>(SEARCH_PATH_NAME);
			//get all scope objects
            var allScopeObjects = scope.GetItems().ToArray();

            // The scope snapshot taken here is what later cache hits restore. Only string entries
            // of the default path are kept.
            var cacheData = new EngineCacheData(executor, allScopeObjects, defaultPath.OfType<string>().ToArray(), resetPathScript);
            // Cached for the whole test execution, so later actions with an equal key reuse this
            // executor.
            context.ScopeObjects.Add(key, cacheData, Scope.TestExecution);

            // A new engine gets the same path setup as a reused one before its first run.
            ResetSearchPath(stImportPath, executor, cacheData, scope);

			return executor;
		}
		
		/// <summary>
		/// Returns false only for the driver whose type GUID matches MESSAGE_CATEGORY_CLEARER, so
		/// every other driver is loaded.
		/// </summary>
		private static bool DriverFilterExcludingMessageWiper(IScriptDriver driver)
		{
			Guid g = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(driver).Guid;
			if (g == MESSAGE_CATEGORY_CLEARER)
				// skip
				return false;
			else
				// load
				return true;
		}
		
		/// <summary>
		/// Looks up the private fields _mainScope and _engine on the executor's concrete type once
		/// and keeps them in static fields. When both are found, a new scope from the engine's
		/// CreateScope replaces the main scope. Otherwise every variable of the current scope is
		/// removed.
		/// </summary>
		private static void ReplaceScriptScope(IScriptExecutor2 executor)
		{
			if (s_ExecutorScopeMemberInfo == null)
			{
				var m = executor.GetType().GetMember("_mainScope", MemberTypes.Field, BindingFlags.Instance | BindingFlags.NonPublic);
				if (m != null && m.Length == 1)
				{
					s_ExecutorScopeMemberInfo = (FieldInfo)m[0];
				}
			}

			if (s_ScriptEngineMemberInfo == null)
			{
				var m = executor.GetType().GetMember("_engine", MemberTypes.Field, BindingFlags.Instance | BindingFlags.NonPublic);
				if (m != null && m.Length == 1)
				{
					s_ScriptEngineMemberInfo = (FieldInfo)m[0];
				}
			}
			
			if (s_ExecutorScopeMemberInfo != null && s_ScriptEngineMemberInfo != null)
			{
				// Get create scope instance method
				var scriptEngine = s_ScriptEngineMemberInfo.GetValue(executor);
				// Called through dynamic because the engine field is only known as object here.
				dynamic scopeInstance = ((dynamic)scriptEngine).CreateScope();

				// Replace script scope instance
				s_ExecutorScopeMemberInfo.SetValue(executor, scopeInstance);
			}
			else // Remove all variables from the current scope
			{
				IScriptScope scope = executor.ScriptScope;
				// The names are copied first so that removing variables does not change the
				// sequence being enumerated.
				foreach (string varName in scope.GetVariableNames().ToList())
				{
					scope.RemoveVariable(varName);
				}
			}
		}

	    /// <summary>
	    /// Order is: first default entry, then import path entries, then the remaining defaults.
	    /// For example, defaults [A, B, C] and import path "X;Y" (with ';' as separator) give [A,
	    /// X, Y, B, C]. executor.SearchPath is replaced only when an import path is given.
	    /// </summary>
	    private static void ResetSearchPath(string stImportPath, IScriptExecutor2 executor, EngineCacheData cacheData, IScriptScope scope)
	    {
			List<string> searchPath = new List<string>();
			//store the reference to the default script location in Tests_$GUID at first place
			if (cacheData.DefaultPath.Length >= 1)
				searchPath.Add(cacheData.DefaultPath[0]);

			string[] importPathElements = null;
			if (!string.IsNullOrWhiteSpace(stImportPath))
			{
				// Entries are split on the platform path separator; empty pieces are dropped and
				// the rest trimmed.
				importPathElements = stImportPath
					.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries)
					.Select(p => p.Trim())
					.ToArray();
				searchPath.AddRange(importPathElements);
				executor.SearchPath.Clear();
				foreach (string p in searchPath)
					executor.SearchPath.Add(p);
			}
			//load python engine defaults
			if (cacheData.DefaultPath.Length > 1)
				searchPath.AddRange(cacheData.DefaultPath.Skip(1));
			scope.SetVariable(SEARCH_PATH_NAME, searchPath);
			// Runs the compiled RESET_PATH_SCRIPT, which rebuilds sys.path from the list just
			// bound.
			executor.Execute(cacheData.ResetPathScript, null);
			//remove search path from current scope
			scope.RemoveVariable(SEARCH_PATH_NAME);
			// The reset script's "import sys" binds sys in the main scope, so it is removed
			// together with the temporary list.
			scope.RemoveVariable("sys");
        }

		/// <summary>
		/// Leaves newException unchanged when the key is missing or its value is null or blank.
		/// </summary>
		private static void CheckAlternativeExceptionFormat(Exception e, TestFailedException newException)
		{
			if (!e.Data.Contains(FORMATTED_MESSAGE_KEY))
				return;

			string formatted = e.Data[FORMATTED_MESSAGE_KEY]?.ToString() ?? "";
			if (string.IsNullOrWhiteSpace(formatted))
				return;

			// Only the literal text "<module>" is escaped; other angle brackets pass through
			// unchanged.
			newException.AlternativeFormattedMessage = formatted.Replace("<module>", "&lt;module&gt;");
		}

		/// <summary>
		/// Writes into a fixed folder under the temp path and names the file after the script name
		/// plus ".py". On success the name becomes the file's full path; on any exception the error
		/// is traced and the name stays unchanged.
		/// </summary>
		private static void WriteSourceToTempFile(string stSource, ref string stScriptName)
		{
			try
			{
				string stFolder = Path.Combine(Path.GetTempPath(), TEMP_FOLDER_NAME);
				Directory.CreateDirectory(stFolder);
				string stFile = Path.Combine(stFolder, stScriptName + ".py");

				// Use encoding marker of the source if present, otherwise choose by content
				Encoding encoding = ScriptingHelper.Engine.ParseEncodingMarkers(stSource, null);
				// With no encoding marker, any character above 127 selects UTF-8 with a byte order
				// mark, e.g. a source containing "ä"; otherwise ASCII is used.
				if (encoding == null)
				{
					if (stSource.Any(c => c > 127))
						encoding = new UTF8Encoding(true);
					else
						encoding = Encoding.ASCII;
				}

				File.WriteAllText(stFile, stSource, encoding);
				stScriptName = stFile;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// Engines implementing IScriptEngine3 never run in debug mode; otherwise debug mode
		/// follows whether a debugger is attached.
		/// </summary>
		private static bool CheckDebugMode()
		{
			if (ScriptingHelper.Engine is IScriptEngine3)
				return false;

			return Debugger.IsAttached;
		}

		/// <summary>
		/// Any exception while reading the engine counts as not installed.
		/// </summary>
		private bool IsScriptingModuleInstalled()
		{
			try
			{
				return ScriptingHelper.Engine != null;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Holds one cached executor together with the scope items, string search path entries and
		/// compiled reset script captured when it was created. The constructor rejects null for any
		/// of them.
		/// </summary>
		private class EngineCacheData : IDisposable
		{
			internal readonly IScriptExecutor2 Executor;
			internal readonly KeyValuePair<string, object>[] ScopeObjects;
			internal readonly string[] DefaultPath;
		    internal readonly IScriptSource ResetPathScript;

			public EngineCacheData(IScriptExecutor2 executor, KeyValuePair<string, object>[] scopeObjects, string[] defaultPath, IScriptSource resetPathScript)
			{
				if (executor == null)
					throw new ArgumentNullException("executor");
				if (scopeObjects == null)
					throw new ArgumentNullException("scopeObjects");
				if (defaultPath == null)
					throw new ArgumentNullException("defaultPath");
				if (resetPathScript == null)
					throw new ArgumentNullException("resetPathScript");

				Executor = executor;
				ScopeObjects = scopeObjects;
				DefaultPath = defaultPath;
			    ResetPathScript = resetPathScript;

            }

			/// <summary>
			/// Runs CLEAR_MODULES_SCRIPT so the executor drops all loaded modules.
			/// </summary>
			public void Dispose()
			{
				Executor.ExecuteSource(CLEAR_MODULES_SCRIPT);
				var childScope = Executor.ScriptScope;
			}
		}

		/// <summary>
		/// Reflection results shared by all executors; they are resolved from the first executor
		/// type that ReplaceScriptScope sees.
		/// </summary>
		internal static FieldInfo s_ExecutorScopeMemberInfo = null;
		internal static FieldInfo s_ScriptEngineMemberInfo = null;
	}
}
