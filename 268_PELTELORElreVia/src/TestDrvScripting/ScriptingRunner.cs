namespace PELTELOR.ElreVia.TestDrvScripting
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
    using PELTELOR.ElreVia.TestManager.Execution;
    using PELTELOR.ElreVia.TestManager.Storage;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.TestManager.Validation;
    using PELTELOR.ElreVia.TestManager.Editor;

    /// <summary>
    /// Registers the runner under a fixed type GUID; the test manager identifies it by this value,
    /// so it must stay unchanged for existing test actions to resolve.
    /// </summary>
    [TypeGuid("{AD0841DE-1F3D-4942-B8D7-E88EE288C60F}")]
    internal class ScriptingRunner : ITestRunner3, ITestCaseConfigurator, ITestActionConfigurationValidator
    {
        /// <summary>
        /// Stored in each test action as its command verb; renaming it orphans every saved action
        /// that uses the old text.
        /// </summary>
        public const string VERB_EXECUTE_IRON_PYTHON_SCRIPT = "ExecuteIronPythonScript";

        /// <summary>
        /// Executes the specified action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="inputArgs">The input args.</param>
        /// <param name="outputArgs">The output args.</param>
        /// <param name="context"></param>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // Execution, verbs and config pages all depend on an active activator; without one
            // this throws instead of running anything.
            if (APActivator.Singleton.CheckForActiveActivator())
            {
                if (action.Command.Verb == ScriptingRunner.VERB_EXECUTE_IRON_PYTHON_SCRIPT)
                {
                    ExecuteIronPythonScript(action, inputArgs, outputArgs, context);
                }
                else
                {
                    // Any verb other than the single known one is rejected here rather than
                    // ignored, so a misconfigured action fails visibly.
                    throw new UnknownTestExecutorVerbException(Strings.RUNNER_UNKNOWN_COMMAND, action.Title, action.Command.Verb, this.Name);
                }
            }
            else
                throw new TestPreconditionsException("TestDriver is not enabled.");
        }

        /// <summary>
        /// Returns whether execution on TM Main Thread is desired for a given ITestAction 
        /// invokation (i.e. depending on the Action's Command Verb and/or Parameter settings)
        /// </summary>
        /// <param name="action">An ITestAction obejct that might need execution on TM Main Thread for instance IAccess support</param>
        /// <returns>true/false</returns>
        public bool MustExecuteOnTestManagerThread(ITestAction action)
        {
            // Reads the stored option directly instead of loading the whole model; the key must
            // match IronPythonScriptTestModell.EXECUTE_IN_TM_THREAD, and a missing key means
            // false.
            var data = ScriptingHelper.CreateDataWrapper(action);
            return data.ReadBool("ExecuteInTMThread", false);
        }

        /// <summary>
        /// Gets the name of the driver.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return "ElreVia.Scripting"; }
        }

        /// <summary>
        /// Gets the description of a script driver.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return Strings.RUNNER_DESCRIPTION; }
        }

        /// <summary>
        /// Gets the verbs.
        /// </summary>
        /// <value>The verbs.</value>
        public string[] Verbs
        {
            get
            {
                // With no active activator the runner advertises no verbs, so no new script
                // actions can be created.
                if (APActivator.Singleton.CheckForActiveActivator())
                {
					return new string[] { 
                        ScriptingRunner.VERB_EXECUTE_IRON_PYTHON_SCRIPT
                    };
                }
                return new string[0];
            }
        }

        /// <summary>
        /// Gets the configuration entries.
        /// </summary>
        /// <param name="stVerb">The verb.</param>
        /// <returns></returns>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            return new ITestConfigurationEntryDescription[0]; // no configuration needed, default is always used
        }

        #region ITestCaseConfigurator Members

        /// <summary>
        /// Returns two pages for the script verb, null for any other verb while active, and an
        /// empty array when the activator is inactive; callers must handle all three.
        /// </summary>
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            if (APActivator.Singleton.CheckForActiveActivator())
            {
                if (action.Command.Verb == ScriptingRunner.VERB_EXECUTE_IRON_PYTHON_SCRIPT)
                {
                    return new ITestCaseConfiguratorPage[] {
                        new ConfigPages.ExecuteIronPythonScriptPage(action),
                        new ConfigPages.ConfigureIronPythonScriptPage(action)
                    };
                }
                return null;
            }
            return new ITestCaseConfiguratorPage[0];
        }

        #endregion

        private void ExecuteIronPythonScript(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            IronPythonExecutor executor = new IronPythonExecutor(action, inputArgs, outputArgs, context);
			executor.Execute();
        }

        #region ITestRunner Members

        /// <summary>
        /// Only the overload taking an execution context is supported; this older entry point
        /// always throws.
        /// </summary>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ITestActionConfigurationValidator Members

        /// <summary>
        /// Validation does not check the activator, so saved actions can still be validated while
        /// it is inactive.
        /// </summary>
        public ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            if (action == null)
            {
                throw new TestExecutionInternalException("Cannot validate non existing test action.");
            }
            if (action.Command.Verb == ScriptingRunner.VERB_EXECUTE_IRON_PYTHON_SCRIPT)
            {
                // Input, output and context are null because only configuration is checked here,
                // not a run.
                IronPythonExecutor executor = new IronPythonExecutor (action, null, null, null);
                return executor.ValidateConfiguration(action);
            }
            // Uses the literal "Unknown command" rather than the localized resource that Execute
            // uses.
            throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
        }
        #endregion
    }

}
