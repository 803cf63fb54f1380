/*
 * Runs a test action's IronPython script and maps the test case's input and output arguments to
 * and from script variables. Execute loads the script model and clears earlier script messages. It
 * then gets an executor from GetOrCreateEngine and fills the scope with the inputs, the execution
 * context, a report helper and UI Automation roots. Finally it runs the source and reads every
 * output argument back from the scope. Executors are cached in the context's test-scoped objects
 * under a key built from the model's settings, and ReplaceScriptScope and ResetSearchPath give
 * each reuse a fresh scope and search path. Failures leave as TestFailedException or
 * TestPreconditionsException, with syntax errors reformatted to show file, line and column.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Automation;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.TestDrvScripting.UI;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvScripting
{
    /// <summary>
    /// Each instance serves one run of one action. The engine cache lives in the context's
    /// test-scoped objects and the reflected fields are static, so both outlive the instance.
    /// </summary>
    internal class IronPythonExecutor
    {
        /// <summary>
        /// Type GUID of the script driver that DriverFilterExcludingMessageWiper leaves out when
        /// drivers are loaded.
        /// </summary>
        private static readonly Guid MESSAGE_CATEGORY_CLEARER = new Guid("{C80819CD-23F6-4629-BEA8-DD272CAC1940}");
        /// <summary>
        /// Type GUID used to find the script message category whose messages are cleared before
        /// each run; the found category is kept in _scriptMessageCategory.
        /// </summary>
        private static readonly Guid SCRIPT_MESSAGE_CATEGORY = new Guid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}");
        /// <summary>
        /// Engine options copied into the overrides when CheckDebugMode returns true. They turn off
        /// optimization and keep frames, exception detail and CLR exceptions visible. Because the
        /// debug flag is part of the cache key, debug and non-debug executors are never shared.
        /// </summary>
        private static readonly Dictionary<string, object> DEBUG_MODE_OVERRIDES = new Dictionary<string, object>
                                                                                      {
                                                                                          {"Optimize", false},
                                                                                          {"WarningFilters", new[]{"all"}},
                                                                                          {"ExceptionDetail", true},
                                                                                          {"ShowClrExceptions", true},
                                                                                          {"Debug", true}, // for the SyntaxErrorException
                                                                                          {"Frames", true},
                                                                                          {"FullFrames", true},
                                                                                      };

        /// <summary>
        /// Cache entry stored under one key in the test-scoped objects. It holds the executor and a
        /// snapshot of its scope's variables, plus the engine's default search path and a compiled
        /// script that rebuilds sys.path. All of these are captured once when the executor is
        /// created and replayed on each reuse.
        /// </summary>
        private class EngineCacheData : IDisposable
        {
            internal readonly IScriptExecutor2 Executor;
            /// <summary>
            /// Variables of the scope as it stood after drivers were loaded and the default path
            /// was read; GetOrCreateEngine copies them into each replaced scope so a reused
            /// executor starts like a new one.
            /// </summary>
            internal readonly KeyValuePair<string, object>[] ScopeObjects;
            /// <summary>
            /// Default sys.path entries (strings only): ResetSearchPath puts the first one before
            /// the import path and the rest after it.
            /// </summary>
            internal readonly string[] DefaultPath;
            /// <summary>
            /// Compiled form of RESET_PATH_SCRIPT, so the path reset needs no compilation on each
            /// reuse.
            /// </summary>
            internal readonly IScriptSource ResetPathScript;

            public EngineCacheData(IScriptExecutor2 executor, KeyValuePair<string, object>[] scopeObjects, string[] defaultPath, IScriptSource resetPathScript)
            {
                // All four parts are required; a null one throws before anything is stored.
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
            /// Clears the executor's sys.modules, so modules loaded through this cached executor
            /// are dropped when the entry is disposed.
            /// </summary>
            public void Dispose()
            {
                Executor.ExecuteSource(CLEAR_MODULES_SCRIPT);
                var scope = Executor.ScriptScope;
            }
        }

        /// <summary>
        /// Cache key format. Its five placeholders take driver loading, implicit import, debug
        /// mode, private binding and the import path's hash, so executors are shared only between
        /// actions that agree on all five. Example: drivers on, no implicit import, no debugger, no
        /// private binding and a blank import path end the key with
        /// "_Engine_True_False_False_False_0".
        /// </summary>
        private const string REUSE_ENGINE_KEY = "ScriptEngine_AD0841DE_1F3D_4942_B8D7_E88EE288C60F_Engine_{0}_{1}_{2}_{3}_{4}";
        private const string SEARCH_PATH_NAME = "SEARCH_PATH_AD0841DE_1F3D_4942_B8D7_E88EE288C60F";
        /// <summary>
        /// Empties sys.path in place and refills it from the variable named SEARCH_PATH_NAME;
        /// ResetSearchPath sets that variable just before running the script and removes it right
        /// after.
        /// </summary>
        private const string RESET_PATH_SCRIPT =
            "import sys\r\ndel sys.path[:]\r\nsys.path += SEARCH_PATH_AD0841DE_1F3D_4942_B8D7_E88EE288C60F";
        /// <summary>
        /// Binds sys.path into the scope under SEARCH_PATH_NAME so the engine's default path can be
        /// read from C#.
        /// </summary>
        private const string GET_PATH_SCRIPT = "from sys import path as SEARCH_PATH_AD0841DE_1F3D_4942_B8D7_E88EE288C60F";
        private const string CLEAR_MODULES_SCRIPT = "import sys;sys.modules.clear()";

        /// <summary>
        /// Looked up lazily and then kept for the process. While no category has the GUID, the
        /// lookup is repeated on each run and nothing is cleared.
        /// </summary>
        private static IMessageCategory _scriptMessageCategory;

        /// <summary>
        /// Names the script sees for the context, the Scope type and the report helper; an input
        /// argument with one of these names throws TestPreconditionsException.
        /// </summary>
        private const string CONTEXT_NAME = "executionContext";
        private const string SCOPE_NAME = "Scope";
        private const string REPORT_HELPER_NAME = "reportHelper";

        private readonly ITestAction _action;
        private readonly ITestCaseInputArguments _inputArgs;
        private readonly ITestCaseOutputArguments _outputArgs;
        private readonly global::PELTELOR.ElreVia.TestManager.Execution.IExecutionContext _context;

        internal IronPythonExecutor(ITestAction action,
                                    ITestCaseInputArguments inputArgs,
                                    ITestCaseOutputArguments outputArgs,
                                    global::PELTELOR.ElreVia.TestManager.Execution.IExecutionContext context)
        {
            _action = action;
            _inputArgs = inputArgs;
            _outputArgs = outputArgs;
            _context = context;
        }

        /// <summary>
        /// The scripting module check comes first, so a missing module fails the test before the
        /// model is loaded or any message is cleared.
        /// </summary>
        internal void Execute()
        {
            if (!IsScriptingModuleInstalled())
            {
                throw new TestFailedException(Strings.TestFailed_NoScriptingInstalled);
            }

            try
            {
                var model = new IronPythonScriptTestModell();
                model.Load(ScriptingHelper.CreateDataWrapper(_action), _inputArgs);

                Action cleanPrimaryThreadAction = () =>
                                                      {
                                                          if (_scriptMessageCategory == null)
                                                          {
                                                              _scriptMessageCategory = APEnvironment.MessageStorage.Categories.FirstOrDefault(c => TypeGuidAttribute.FromObject(c).Guid == SCRIPT_MESSAGE_CATEGORY);
                                                          }
                                                          if (_scriptMessageCategory != null)
                                                          {
                                                              APEnvironment.MessageStorage.ClearMessages(_scriptMessageCategory);
                                                          }
                                                      };
                // When ExecuteInTMThread is set, the message clearing is sent to the engine's
                // primary thread; otherwise it runs on the calling thread.
                if (model.ExecuteInTMThread)
                {
                    APEnvironment.Engine.InvokeInPrimaryThread(cleanPrimaryThreadAction, null, false);
                }
                else
                {
                    cleanPrimaryThreadAction();
                }

                // Debug mode is decided before the engine lookup because it is part of the cache
                // key and selects the override set.
                bool bDebugMode = CheckDebugMode();
                var executor = GetOrCreateEngine(model, _context, bDebugMode);
                var scope = executor.ScriptScope;
                // Set on every run, cached or not, because a cached executor keeps whatever filter
                // state the previous action left.
                executor.ImportFilterActive = !model.AllowClrModule;

                // Inputs are all written before the override check, so every clash is listed in
                // one message. A reserved name throws at once, though, and the inputs before it
                // stay set.
                var overridenVariables = new List<string>();
                foreach (ITestCaseInputArgument inputArg in _inputArgs)
                {
                    if (inputArg.Name == CONTEXT_NAME)
                    {
                        throw new TestPreconditionsException(string.Format(Strings.PYTHON_RESERVED_CONTEXT_NAME_USED, CONTEXT_NAME));
                    }
                    if (inputArg.Name == SCOPE_NAME)
                    {
                        throw new TestPreconditionsException(string.Format(Strings.PYTHON_RESERVED_SCOPE_NAME_USED, SCOPE_NAME));
                    }
                    if (inputArg.Name == REPORT_HELPER_NAME)
                    {
                        throw new TestPreconditionsException(string.Format(Strings.PYTHON_RESERVED_REPORT_HELPER_NAME_USED, REPORT_HELPER_NAME));
                    }
                    // A name already in the scope comes from the restored cache items; it is still
                    // overwritten, but the run fails right after the loop.
                    if (scope.ContainsVariable(inputArg.Name))
                    {
                        overridenVariables.Add(inputArg.Name);
                    }
                    scope.SetVariable(inputArg.Name, inputArg.Value);
                }

                if (overridenVariables.Count > 0)
                {
                    throw new TestFailedException("The following input parameter(s) tried to override existing objects: " + string.Join(", ", overridenVariables));
                }

                // The reserved variables are set after the input loop, so they never count as
                // overrides and cannot be replaced by inputs.
                scope.SetVariable(SCOPE_NAME, executor.Engine.PrepareType(typeof(Scope)));
                scope.SetVariable(CONTEXT_NAME, _context);
                var scriptingReportHelper = APEnvironment.CreateScriptingReportHelper();
                scriptingReportHelper.ExecutionContext = _context;
                scope.SetVariable(REPORT_HELPER_NAME, scriptingReportHelper);

                // Exposes the desktop root and the frame form's automation element as ui_root and
                // ui_frame. When ExecuteInTMThread is set, the form handle is read on the primary
                // thread.
                Action automationRootsAction = () =>
                                                   {
                                                       scope.SetVariable("ui_root", AutomationElement.RootElement);
                                                       scope.SetVariable("ui_frame", AutomationElement.FromHandle(APEnvironment.FrameForm.Handle));
                                                   };

                if (model.ExecuteInTMThread)
                {
                    APEnvironment.Engine.InvokeInPrimaryThread(automationRootsAction, new object[0], false);
                }
                else
                {
                    automationRootsAction();
                }

                // replace invalid FileName character to avoid vs2015 exception because traces from this script where bad filename is used
                string stFilename = (_action.Title ?? "").Trim();
                {
                    // Example: the title "Check: a/b??" becomes "Check_ a_b__", and collapsing the
                    // doubled underscores gives "Check_ a_b_". A title made only of invalid
                    // characters, such as "???", ends as "_" and so becomes an empty name.
                    foreach (var stInvalidChar in Path.GetInvalidFileNameChars())
                    {
                        stFilename = stFilename.Replace(stInvalidChar, '_');
                    }
                    while (stFilename.Contains("__"))
                        stFilename = stFilename.Replace("__", "_");
                    if (stFilename == "_")
                        stFilename = "";
                }

                // In debug mode stFilename is replaced by the full path of the written temp file,
                // so the executed source and the file match. Otherwise the cleaned title is passed
                // as it stands.
                if (bDebugMode)
                {
                    WriteSourceToTempFile(model.Command, ref stFilename); // will create a unmodified temp file and append the valid _action.Title + ".py"
                }
                executor.ExecuteSource(model.Command, stFilename);

                // Outputs are read only after the script returns normally; any exception skips
                // them.
                foreach (ITestCaseOutputArgument outputArg in _outputArgs)
                {
                    outputArg.Value = scope.GetVariable(outputArg.Name);
                }
            }
            catch (TestPreconditionsException)
            {
                // Precondition and failure exceptions pass through unchanged instead of being
                // wrapped by the general handler below.
                throw;
            }
            catch (TestFailedException)
            {
                throw;
            }
            catch (SyntaxErrorException e)
            {
                string stPath = e.File ?? "<unknown>";
                // The inner exception is matched by full type name and read through dynamic, so no
                // compile-time reference to that type is needed. Any failure reading SourcePath is
                // swallowed and the earlier path is kept.
                if (e.File == null &&
                    e.InnerException != null &&
                    e.InnerException.GetType().FullName == "Microsoft.Scripting.SyntaxErrorException")
                {
                    // At the moment (ELREVIA 3.4.0) IScriptExecutor2.Compile does not detect the file/module
                    // name for SyntaxErrorExceptions. These exceptions contain in the SourcePath property
                    // the correct file name, at least if you are running Python 2.7. Note this resource access
                    // isn't documented as supported to be accessed directly and might not be avaliable in
                    // future versions of the iron python library.
                    try
                    {
                        dynamic ie = e.InnerException;
                        string stSource = ie.SourcePath;
                        if (!String.IsNullOrWhiteSpace(stSource))
                        {
                            stPath = stSource;
                        }
                    }
                    catch
                    { }
                }
                TestFailedException newException = new TestFailedException(String.Format("{0} ({1},{2}): {3}", stPath, e.Line, e.Column, e.Message));
                // The engine's own formatted message, when present, is attached as well as the
                // file, line and column text.
                CheckAlternativeExceptionFormat(e, newException);
                throw newException;
            }
            catch (Exception e)
            {
                // Any other exception is wrapped with its message and kept as the inner exception.
                TestFailedException newException = new TestFailedException(e.Message, e);
                CheckAlternativeExceptionFormat(e, newException);
                throw newException;
            }
        }

        /// <summary>
        /// Returns one error message when the scripting module is missing and an empty list
        /// otherwise.
        /// </summary>
        public ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            var testCaseConfigurationMessages = new List<IMessage>();

            if (!IsScriptingModuleInstalled())
            {
                IMessage testCaseConfigurationMessage = APEnvironment.TestManagerMessageFactory.CreateTestManagerMessage(Severity.Error, Strings.Error_NoScriptingInstalled);
                testCaseConfigurationMessages.Add(testCaseConfigurationMessage);
            }
            return testCaseConfigurationMessages;
        }

        /// <summary>
        /// Any exception while reading APEnvironment.ScriptEngine counts as not installed, the same
        /// as a null engine.
        /// </summary>
        private bool IsScriptingModuleInstalled()
        {
            try
            {
                return APEnvironment.ScriptEngine != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an executor for the model's settings, reusing the one stored in the test scope
        /// when the key matches. On reuse it refreshes progress handling, swaps in an empty scope,
        /// rebuilds sys.path and restores the saved scope items. On creation it builds overrides,
        /// loads drivers, reads the default path, caches the entry and then sets the path.
        /// </summary>
        private static IScriptExecutor2 GetOrCreateEngine(IronPythonScriptTestModell model, global::PELTELOR.ElreVia.TestManager.Execution.IExecutionContext context, bool bDebugMode)
        {
            int iPathHash;
            // A blank or whitespace import path hashes to 0, so all blank paths share one key.
            if (String.IsNullOrWhiteSpace(model.ImportPath))
                iPathHash = 0;
            else
                iPathHash = model.ImportPath.GetHashCode();
            var key = String.Format(REUSE_ENGINE_KEY, model.LoadScriptDrivers, model.ImplicitImport, bDebugMode, model.PrivateBinding, iPathHash);
            if (context.ScopeObjects.Contains(key, Scope.Test))
            {
                var cacheData = (EngineCacheData)context.ScopeObjects.Get(key, Scope.Test);

                var executor = cacheData.Executor;

                // Progress handling is reapplied on reuse because AllowUserInput is not part of
                // the key.
                SetLengthyOperationHandling(executor, model.AllowUserInput);
                // Must come before ResetSearchPath and the restore loop, because both write into
                // executor.ScriptScope, which this call replaces.
                ReplaceScriptScope(executor);

                var scope = executor.ScriptScope;

                ResetSearchPath(model.ImportPath, executor, cacheData, scope);
                foreach (var keyValue in cacheData.ScopeObjects)
                {
                    scope.SetVariable(keyValue.Key, keyValue.Value);
                }
                return executor;
            }
            else
            {
                Dictionary<string, object> overrides;
                // A copy is taken so that adding PrivateBinding never changes the shared
                // DEBUG_MODE_OVERRIDES.
                if (bDebugMode)
                    overrides = new Dictionary<string, object>(DEBUG_MODE_OVERRIDES);
                else
                    overrides = new Dictionary<string, object>();
                if (model.PrivateBinding)
                {
                    overrides["PrivateBinding"] = true;
                }
                var executor = APEnvironment.ScriptEngine.CreateScriptExecutor(overrides);

                SetLengthyOperationHandling(executor, model.AllowUserInput);

                if (model.LoadScriptDrivers)
                {
                    executor.LoadDrivers(DriverFilterExcludingMessageWiper);
                }
                if (bDebugMode)
                    executor.TraceActive = false;
                executor.ImplicitImport = model.ImplicitImport;
                // The search path is set only through ResetSearchPath, so the script's own
                // directory is not added to it.
                executor.AddScriptDirectoryToPath = false;
                {
                    IScriptScope scope = executor.ScriptScope;

                    // The scope items are snapshotted after GET_PATH_SCRIPT has run, so the
                    // snapshot also holds the bound path variable.
                    IScriptSource resetPathSource = executor.CompileSource(RESET_PATH_SCRIPT, "", null);

                    executor.ExecuteSource(GET_PATH_SCRIPT);
                    var defaultSearchPath = scope.GetVariable<IEnumerable<object>>(SEARCH_PATH_NAME);
                    var cachedItems = scope.GetItems().ToArray();
                    // Only the string entries of sys.path are kept.
                    var defaultPathArray = defaultSearchPath.OfType<string>().ToArray();

                    var cacheData = new EngineCacheData(executor, cachedItems, defaultPathArray, resetPathSource);
                    // Cached before the first ResetSearchPath, so the entry keeps the engine's own
                    // default path rather than one that already includes the import path.
                    context.ScopeObjects.Add(key, cacheData, Scope.Test);

                    ResetSearchPath(model.ImportPath, executor, cacheData, scope);

                    return executor;
                }
            }
        }

        /// <summary>
        /// Lets every driver load except the one whose type GUID equals MESSAGE_CATEGORY_CLEARER.
        /// </summary>
        private static bool DriverFilterExcludingMessageWiper(IScriptDriver driver)
        {
            if (TypeGuidAttribute.FromObject(driver).Guid == MESSAGE_CATEGORY_CLEARER)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With AllowUserInput set, the executor gets the dummy progress callback factory; this
        /// needs IScriptExecutor4 and fails the test without it. Otherwise the default factory is
        /// put back when the interface exists, which undoes a dummy factory left by an earlier
        /// action, and nothing changes when it does not.
        /// </summary>
        private static void SetLengthyOperationHandling(IScriptExecutor2 executor, bool bAllowUserInput)
        {
            var executor4 = executor as IScriptExecutor4;
            if (bAllowUserInput)
            {
                if (executor4 != null)
                {
                    executor4.ProgressCallbackFactory = DummyProgressCallback.DummyFactory;
                }
                else
                {
                    throw new TestFailedException("Disabling the progress callback requires ELREVIA 3.5.5.0 or newer!");
                }
            }
            else
            {
                if (executor4 != null)
                {
                    executor4.ProgressCallbackFactory = executor4.DefaultProgressCallbackFactory;
                }
            }
        }

        /// <summary>
        /// Private fields of the executor, found by reflection on the first executor's type and
        /// reused on every later call.
        /// </summary>
        internal static FieldInfo s_ExecutorScopeMemberInfo = null;
        internal static FieldInfo s_ScriptEngineMemberInfo = null;

        /// <summary>
        /// Gives a reused executor an empty scope by creating one from its private engine field and
        /// storing it in its private scope field. When either field cannot be found, it falls back
        /// to removing every variable from the current scope.
        /// </summary>
        private static void ReplaceScriptScope(IScriptExecutor2 executor)
        {
            if (s_ExecutorScopeMemberInfo == null)
            {
                var members = executor.GetType().GetMember("_mainScope", MemberTypes.Field, BindingFlags.NonPublic | BindingFlags.Instance);
                // A lookup that finds no field, or more than one, leaves the field null, so the
                // next call looks again.
                if (members != null && members.Length == 1)
                {
                    s_ExecutorScopeMemberInfo = (FieldInfo)members[0];
                }
            }

            if (s_ScriptEngineMemberInfo == null)
            {
                var members = executor.GetType().GetMember("_engine", MemberTypes.Field, BindingFlags.NonPublic | BindingFlags.Instance);
                if (members != null && members.Length == 1)
                {
                    s_ScriptEngineMemberInfo = (FieldInfo)members[0];
                }
            }

            if (s_ExecutorScopeMemberInfo != null && s_ScriptEngineMemberInfo != null)
            {
                dynamic engine = s_ScriptEngineMemberInfo.GetValue(executor);
                dynamic newMainScope = engine.CreateScope();

                s_ExecutorScopeMemberInfo.SetValue(executor, newMainScope);
            }
            else
            {
                // If the optimization above failed, we can fallback to just removing unwanted entries.
                // Yes, this is, perform worse, because we need to remove every entry, instead of just one.
                var scope = executor.ScriptScope;
                // The names are copied to a list first, so removal does not change the sequence
                // being enumerated.
                foreach (var key in scope.GetVariableNames().ToList())
                {
                    scope.RemoveVariable(key);
                }
            }
        }

        /// <summary>
        /// Builds the path order as the first default entry, then the import path entries, then the
        /// remaining defaults, and writes it into sys.path through the cached reset script.
        /// Example: defaults [A, B, C] and the import path "X; Y" with ';' as separator give [A, X,
        /// Y, B, C]; with a blank import path the result is [A, B, C].
        /// </summary>
        private static void ResetSearchPath(string stImportPath, IScriptExecutor2 executor, EngineCacheData cacheData, IScriptScope scope)
        {
            var pathList = new List<string>();
            if (cacheData.DefaultPath.Length >= 1)
            {
                pathList.Add(cacheData.DefaultPath[0]);
            }
            string[] importPath = null;
            if (!String.IsNullOrWhiteSpace(stImportPath))
            {
                // Entries are split on the platform path separator, empty ones are dropped and the
                // rest trimmed; a whitespace-only entry survives as an empty string.
                importPath = stImportPath.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
                pathList.AddRange(importPath);

                // workaround? add all to search path, otherwise it saves the first and appends scriptannotations everytime
                executor.SearchPath.Clear();
                // executor.SearchPath is replaced only when an import path is given. It then holds
                // the first default plus the import entries, without the remaining defaults.
                foreach (var item in pathList)
                {
                    executor.SearchPath.Add(item);
                }
            }

            // Set default pathes as last ones, so local scripts have precedence
            if (cacheData.DefaultPath.Length > 1)
            {
                pathList.AddRange(cacheData.DefaultPath.Skip(1));
            }

            // workaround: because createing a scope copies the values of the import to hidden scope value...
            // it will always import the first script from the annotations importpath
            scope.SetVariable(SEARCH_PATH_NAME, pathList);
            // The list reaches the script through a temporary scope variable. That variable and
            // the sys name the script imports are then removed, so neither stays visible to the
            // user script.
            executor.Execute(cacheData.ResetPathScript, null);
            scope.RemoveVariable(SEARCH_PATH_NAME);
            scope.RemoveVariable("sys");
        }

        /// <summary>
        /// Writes the source into a fixed folder under the temp directory and, on success, replaces
        /// stScriptName with the written file's full path. Any error is traced and leaves
        /// stScriptName unchanged.
        /// </summary>
        private static void WriteSourceToTempFile(string stSource, ref string stScriptName)
        {
            try
            {
                string stDebugFolder = Path.Combine(Path.GetTempPath(), "1D246F4F_8C1C_4a0c_8659_A27927C79BCF");
                Directory.CreateDirectory(stDebugFolder);
                // An empty script name gives the file name ".py".
                string stFilename = Path.Combine(stDebugFolder, stScriptName + ".py");

                // Encoding order: an encoding marker in the source, else UTF-8 with a byte order
                // mark if any character is above 127, else ASCII.
                Encoding encoding = APEnvironment.ScriptEngine.ParseEncodingMarkers(stSource, null);
                if (encoding == null)
                {
                    if (stSource.Any(c => c > 127))
                    {
                        encoding = new UTF8Encoding(true);
                    }
                }
                if (encoding == null)
                {
                    encoding = Encoding.ASCII;
                }

                File.WriteAllText(stFilename, stSource, encoding);
                stScriptName = stFilename;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// Returns true only when a debugger is attached and the engine does not implement
        /// IScriptEngine3.
        /// </summary>
        private static bool CheckDebugMode()
        {
            if (APEnvironment.ScriptEngine as IScriptEngine3 != null) // third party is in debug mode
            {
                return false;
            }
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // DEBUGGER
                return true;
            }

            return false;
        }

        /// <summary>
        /// This checks if the given exception is one with a proper target filename, which might have a different format to
        /// the exception text reported by the scripting engine, and sets this target message to the
        /// TestExecutionExeption we give back to TestManager (which is reported in test results).
        /// 
        /// Note that this special handling might be completely removed in later versions of scripting module.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="newException"></param>
        private static void CheckAlternativeExceptionFormat(Exception e, TestFailedException newException)
        {
            // Nothing is set when the key is absent or its value is null, empty or whitespace.
            if (!e.Data.Contains("PELTELOR.ElreVia.ScriptEngine.Formatted"))
            {
                return;
            }
            string errMsg = e.Data["PELTELOR.ElreVia.ScriptEngine.Formatted"]?.ToString() ?? "";
            if (string.IsNullOrWhiteSpace(errMsg))
            {
                return;
            }

            // The "<module>" marker is escaped as HTML entities before the text is stored.
            newException.AlternativeFormattedMessage = errMsg.Replace("<module>", "&lt;module&gt;");
        }
    }
}
