/*
 * Serves as the test driver that maps each monitoring verb to a static TestAction class.
 * Execution, configuration entries, configuration pages and validation are each a switch on the
 * verb string that forwards to the matching class or page, so a new verb must be added to
 * LIST_OF_VERBS and to every switch. Unknown verbs fail with UnknownTestExecutorVerbException
 * during execution and validation, but with NotImplementedException when entries or pages are
 * requested. The runner holds no state beyond the fixed verb array.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Helpers;
using PELTELOR.ElreVia.Core.Management;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarRefParser;
using System;
using System.Collections;
using System.Collections.Generic;
using Strings = PELTELOR.ElreVia.TestDriverMonitoring.Strings;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    #region Test Feature class
    
    /// <summary>
    /// TestRunnerStandardFunction - implements test tool features
    /// </summary>
    [TypeGuid("CF7C7FF0-0A01-45EA-8629-C223AE6AECE8")]
    public class TestRunner : ITestRunner2, ITestCaseConfigurator
    {
        #region Constructor
        /// <summary>
        /// Reported through Verbs. Every verb here has a case in each switch below, and a verb
        /// listed without a case would reach the default branch and throw.
        /// </summary>
        private readonly string[] LIST_OF_VERBS = new string[]
        {
            // monitoring commands
            TestActionCompareVariable.VERB,
            TestActionCompareVariableList.VERB,
            TestActionCheckConstant.VERB,
            TestActionCheckIncrement.VERB,

            TestActionEvaluateExpression.VERB,

            // Monitoring communication  (e.g. the "elevator controls")
            TestActionReadVariable.VERB,
            TestActionWriteVariable.VERB,
            TestActionForceVariable.VERB,
            TestActionUnforceActiveApplication.VERB,
        };
        #endregion

        #region DriverName
        /// <summary>
        /// Driver Name
        /// </summary>
        public const string DRIVER_NAME = "TestManager.Monitoring";
        #endregion

        #region Execution members
        
        /// <summary>
        /// Execute Test
        /// </summary>
        /// <param name="action">Test Action</param>
        /// <param name="inputArgs">Input arguments</param>
        /// <param name="outputArgs">Output arguments</param>
        /// <param name="context">Test Execution Context. This argument can be null</param>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs,
            IExecutionContext context)
        {
            // Matching is an exact, case-sensitive string comparison, so a stored verb of
            // "readvariable" would not reach ReadVariable and would fall to the default branch.
            switch (action.Command.Verb)
            {
                // Monitoring Commands
                case TestActionCompareVariable.VERB:
                    // The runner adds no handling of its own: exceptions thrown by the action,
                    // such as TestFailedException or TestPreconditionsException in the actions
                    // shown here, pass through to the caller unchanged.
                    TestActionCompareVariable.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionCompareVariableList.VERB:
                    TestActionCompareVariableList.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionCheckConstant.VERB:
                    TestActionCheckConstant.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionCheckIncrement.VERB:
                    TestActionCheckIncrement.Execute(action, inputArgs, outputArgs, context);
                    break;

                case TestActionEvaluateExpression.VERB:
                    TestActionEvaluateExpression.Execute(action, inputArgs, outputArgs, context);
                    break;


                // Monitoring Communication
                case TestActionWriteVariable.VERB:
                    // The shown communication actions each check for a primary project first and
                    // throw TestPreconditionsException if none is open.
                    TestActionWriteVariable.Execute(action, inputArgs, outputArgs, context);
                    break;
                // ForceVariable reads ForceValue only when ForceMode is force; unforce and
                // unforceandrestore send a prepared marker value instead.
                case TestActionForceVariable.VERB:
                    TestActionForceVariable.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionUnforceActiveApplication.VERB:
                    // Takes no parameters; inputArgs and outputArgs are passed on but not read by
                    // this action.
                    TestActionUnforceActiveApplication.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionReadVariable.VERB:
                    // ReadVariable requires its configured output argument to exist in outputArgs
                    // before it reads. It then stores the value there, widened to Int64 for
                    // smaller integer types and to Double for float and decimal.
                    TestActionReadVariable.Execute(action, inputArgs, outputArgs, context);
                    break;

                // Name is passed so the exception identifies this driver, TestManager.Monitoring,
                // alongside the action title and the unrecognised verb.
                default:
                    { 
                        // Can not find relevant command, throw exception:
                        throw new UnknownTestExecutorVerbException("Unknown command",
                        action.Title, action.Command.Verb, Name);
                    }
            }
        }

        /// <summary>
        /// Execute Test
        /// </summary>
        /// <param name="action">Test Action</param>
        /// <param name="inputArgs">Input arguments</param>
        /// <param name="outputArgs">Output arguments</param>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            // Code to ensure backwards compatibility      
            this.Execute(action, inputArgs, outputArgs, null);
        }
        #endregion

        #region ITestFeature2 members

        /// <summary>
        /// Name of the feature
        /// </summary>
        public string Name
        {
            get
            {
                // Also used in the unknown-verb exceptions thrown by Execute and
                // ValidateConfiguration.
                return DRIVER_NAME;
            }
        }

        #region Description, Command Verbs and configuration member
        /// <summary>
        /// Short description of device (no multi-line text for hovering in command selection dialog)
        /// </summary>
        public string Description
        {
            get
            {
                return Strings.Description_TestDriver;
            }
        }

        /// <summary>
        /// All verbs
        /// </summary>
        public string[] Verbs
        {
            get
            {
                // Returns the array field itself rather than a copy.
                return LIST_OF_VERBS;
            }
        }

        /// <summary>
        /// Get configuration entries for a specific verb
        /// </summary>
        /// <param name="stVerb">verb</param>
        /// <returns>configuration entries</returns>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            // Takes the verb string rather than an action and returns each class's static array,
            // so repeated calls get the same instance.
            switch (stVerb)
            {
                // Monitoring Commands
                case TestActionCompareVariable.VERB:
                    return TestActionCompareVariable.ConfigurationEntryDescriptions;
                case TestActionCompareVariableList.VERB:
                    return TestActionCompareVariableList.ConfigurationEntryDescriptions; 
                case TestActionCheckConstant.VERB:
                    return TestActionCheckConstant.ConfigurationEntryDescriptions;
                case TestActionCheckIncrement.VERB:
                    return TestActionCheckIncrement.ConfigurationEntryDescriptions;

                case TestActionEvaluateExpression.VERB:
                    return TestActionEvaluateExpression.ConfigurationEntryDescriptions;

                // Monitoring Communication
                case TestActionWriteVariable.VERB:
                    return TestActionWriteVariable.ConfigurationEntryDescriptions;
                // Returns all three ForceVariable entries, even though ForceValue is used only in
                // force mode.
                case TestActionForceVariable.VERB:
                    return TestActionForceVariable.ConfigurationEntryDescriptions;
                // Returns an empty array, not null, since this action defines no configuration
                // entries.
                case TestActionUnforceActiveApplication.VERB:
                    return TestActionUnforceActiveApplication.ConfigurationEntryDescriptions;
                // ReadVariable's entries use the literal key SReadVariable for the variable and
                // SReadOutput for the output name.
                case TestActionReadVariable.VERB:
                    return TestActionReadVariable.ConfigurationEntryDescriptions;

                default:
                    // Unlike Execute, an unknown verb here yields NotImplementedException rather
                    // than UnknownTestExecutorVerbException.
                    throw new NotImplementedException("No descriptions");
            }
        }

        /// <summary>
        /// Configuration pages for this test feature
        /// </summary>
        /// <param name="action">test action</param>
        /// <returns>configuration pages</returns>
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            // Builds new page objects on every call, one page per verb, each given the action it
            // edits.
            switch (action.Command.Verb)
            {
                // Monitoring Commands
                case TestActionCompareVariable.VERB:
                    return new ITestCaseConfiguratorPage[] { new CompareVariablePage(action) };
                case TestActionCompareVariableList.VERB:
                    return new ITestCaseConfiguratorPage[] {new CompareVariableListPage(action) };
                case TestActionCheckConstant.VERB:
                    return new ITestCaseConfiguratorPage[] { new CheckConstantPage(action) };
                case TestActionCheckIncrement.VERB:
                    return new ITestCaseConfiguratorPage[] { new CheckIncrementPage(action) };
                case TestActionEvaluateExpression.VERB:
                    return new ITestCaseConfiguratorPage[] { new EvaluateExpressionPage(action) };

                // Monitoring communication
                case TestActionWriteVariable.VERB:
                    return new ITestCaseConfiguratorPage[] { new WriteVariablePage(action) };
                case TestActionForceVariable.VERB:
                    return new ITestCaseConfiguratorPage[] { new ForceVariablePage(action) };
                case TestActionUnforceActiveApplication.VERB:
                    // Returns null rather than an empty array, so callers must handle a null page
                    // list for this verb.
                    return null;
                case TestActionReadVariable.VERB:
                    return new ITestCaseConfiguratorPage[] { new ReadVariablePage(action) };

                default:
                    throw new NotImplementedException("No configuration pages implemented yet!");
            }
        }

        #endregion

        #region Validation members
        /// <summary>
        /// Validate configuration of an action
        /// </summary>
        /// <param name="action">test action</param>
        /// <returns>Collection of configuration errors and warnings</returns>
        public ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // Delegates to each action's ValidateConfiguration; the shown ones collect messages
            // rather than throwing. For ForceVariable, ForceValue is checked only when ForceMode
            // is force.
            switch (action.Command.Verb)
            {
                // Monitoring Commands
                case TestActionCompareVariable.VERB:
                    return TestActionCompareVariable.ValidateConfiguration(action);
                case TestActionCompareVariableList.VERB:
                    return TestActionCompareVariableList.ValidateConfiguration(action);
                case TestActionCheckConstant.VERB:
                    return TestActionCheckConstant.ValidateConfiguration(action);
                case TestActionCheckIncrement.VERB:
                    return TestActionCheckIncrement.ValidateConfiguration(action);

                case TestActionEvaluateExpression.VERB:
                    return TestActionEvaluateExpression.ValidateConfiguration(action);

                // Monitoring Communication
                case TestActionWriteVariable.VERB:
                    return TestActionWriteVariable.ValidateConfiguration(action);
                case TestActionForceVariable.VERB:
                    return TestActionForceVariable.ValidateConfiguration(action);
                case TestActionUnforceActiveApplication.VERB:
                    // Returns null instead of an empty message collection, since this verb has
                    // nothing to validate.
                    return null;
                case TestActionReadVariable.VERB:
                    return TestActionReadVariable.ValidateConfiguration(action);

                default:
                    // Uses the same exception and arguments as the default branch in Execute.
                    throw new UnknownTestExecutorVerbException("Unknown command",
                        action.Title, action.Command.Verb, Name);
            }
        }

        #endregion
        #endregion
    }
    #endregion
}
