/*
 * Dispatches this driver's test actions by command verb to TestActionBase implementations kept in
 * a static dictionary. Each interface member looks the verb up and forwards the call to the
 * matching action, so execution, configuration descriptions, configuration pages and validation
 * all go through the same table. Adding a new action means registering it in Actions under its
 * VERB constant. Verbs missing from the table raise exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Test action runner implementation for the ELREVIA system test driver.
    /// </summary>
    [TypeGuid("{DD9A7C27-2BF5-462E-B4A7-BA2F705F204F}")]
    public class TestRunner :ITestRunner2, ITestCaseConfigurator, ITestActionConfigurationValidator
    {
        /// <summary>
        /// Test action driver (test runner) name.
        /// </summary>
        public const string DRIVER_NAME = "TestManager.System";

        /// <summary>
        /// Test action driver (test runner) singleton instance.
        /// </summary>
        public static TestRunner Instance = new TestRunner();

        //here the test actions that are supported by the driver must be added.
        private static IDictionary<string, TestActionBase> s_actions = null;

        // Dictionary with all actions supported by the driver.
        private static IDictionary<string, TestActionBase> Actions
        {
            get
            {
                // Built on first access and shared by Instance and any other TestRunner, because
                // the field is static.
                if (s_actions == null)
                {
                    s_actions = new Dictionary<string, TestActionBase>();
                    // Dictionary.Add throws on a duplicate key, so each action needs a distinct
                    // VERB. Lookups use the default string comparer and are therefore
                    // case-sensitive.
                    s_actions.Add(TestActionDelay.VERB, new TestActionDelay());
                    s_actions.Add(TestActionStartTimer.VERB, new TestActionStartTimer());
                    s_actions.Add(TestActionStopTimer.VERB, new TestActionStopTimer());
                    s_actions.Add(TestActionPromptUser.VERB, new TestActionPromptUser());
                    s_actions.Add(TestActionFindMessage.VERB, new TestActionFindMessage());
                    s_actions.Add(TestActionClearMessages.VERB, new TestActionClearMessages());
                    s_actions.Add(TestActionInstallMessageHandler.VERB, new TestActionInstallMessageHandler());
                    s_actions.Add(TestActionUninstallAndCheckMessageHandler.VERB, new TestActionUninstallAndCheckMessageHandler());
                    s_actions.Add(TestActionFilterRegularExpression.VERB, new TestActionFilterRegularExpression());
                    s_actions.Add(TestActionExecuteExternalCommand.VERB, new TestActionExecuteExternalCommand());
                }
                return s_actions;
            }
        }

        // ITestRunner2.Execute
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            TestActionBase actionRunner;
            // TryGetValue leaves actionRunner null for an unknown verb, which selects the
            // exception branch.
            Actions.TryGetValue(action.Command.Verb, out actionRunner);
            if(actionRunner != null)
            {
                // Exceptions from the action reach the caller unchanged.
                actionRunner.Execute(action, inputArgs, outputArgs, context);
            }
            else
            {
                //Unknown action
                throw new UnknownTestExecutorVerbException("Unknown command", action.Title,
                    action.Command.Verb, Name);
            }
        }

        // ITestRunner.Execute
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            // Forwards to the four-argument overload with a null context; TestActionFindMessage
            // reads context.ReportHelper, so it relies on being called through the other overload.
            Execute(action, inputArgs, outputArgs, null);
        }

        // ITestRunner.Name
        public string Name
        {
            get
            {
                // UnknownTestExecutorVerbException receives this value as the driver name.
                return DRIVER_NAME;
            }
        }

        // ITestRunner.Description
        public string Description
        {
            get
            {
                return Strings.Description_TestDriver;
            }
        }

        // ITestRunner.Verbs
        public string[] Verbs
        {
            get
            {
                // Returns a copy of the registered verbs, so changing the array does not affect
                // the dictionary.
                return Actions.Keys.ToArray<string>();
            }
        }

        // ITestRunner2.GetConfigEntries
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            TestActionBase actionRunner;
            Actions.TryGetValue(stVerb, out actionRunner);
            if (actionRunner != null)
            {
                 return actionRunner.ConfigurationEntryDescriptions;
            }
            
            // Unknown verbs raise NotImplementedException here and in CreateConfigPages. Execute
            // and ValidateConfiguration instead raise UnknownTestExecutorVerbException, naming the
            // title, the verb and the driver.
            throw new NotImplementedException("No descriptions");
        }

        // ITestCaseConfigurator.CreateConfigPages
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            TestActionBase actionRunner;
            Actions.TryGetValue(action.Command.Verb, out actionRunner);
            if (actionRunner != null)
            {
                // Each action supplies its own pages; FindMessage returns one page bound to the
                // action.
                return actionRunner.CreateConfigPages(action);
            }
            
            throw new NotImplementedException("No configuration pages implemented yet!");
        }

        // ITestActionConfigurationValidator.ValidateConfiguration
        public System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Messages.IMessage> ValidateConfiguration(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
        {
            TestActionBase actionRunner;
            Actions.TryGetValue(action.Command.Verb, out actionRunner);
            if (actionRunner != null)
            {
                // Delegates to the action's own checks; for example, TestActionFindMessage
                // validates the severity and check-for values.
                return actionRunner.ValidateConfiguration(action);
            }

            //Unknown action
            throw new UnknownTestExecutorVerbException("Unknown command", action.Title,
                  action.Command.Verb, Name);
        }
    }
}
