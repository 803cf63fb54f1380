/*
 * Acts as the SVN test driver by dispatching each test-manager request to one of eight action
 * objects, chosen by the verb of the action's command. Execution, config entries, config pages and
 * validation are all delegated to that object.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestDriverSvn.TestActions;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverSvn
{
    [TypeGuid("{bcd80f3d-3db0-405f-a1b8-d9179a99db8a}")]
    public class TestDriverSvn : ITestRunner2, ITestCaseConfigurator, ITestActionConfigurationValidator
    {
        // the name of the test work-flow action and driver
        public const string DRIVER_NAME = "TestManager.SVN";

        // all variants of actions that the driver can perform
        static readonly AbstractTestAction[] Actions = new AbstractTestAction[]
        {
            new CheckForLocalChanges(),
            new CheckForUpdates(),
            new Checkout(),
            new CommitAllChanges(),
            new Disconnect(),
            new ReportRevisionInformation(),
            new Switch(),
            new UpdateToHeadRevision(),
        };

        /// <summary>
        /// ToDictionary throws while initializing the type if two actions share a verb. Every
        /// lookup below throws KeyNotFoundException for a verb that is not in the array.
        /// </summary>
        static readonly Dictionary<string, AbstractTestAction> ActionsByName = Actions.ToDictionary(a => a.Verb);


        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            ActionsByName[action.Command.Verb].Execute(action, inputArgs, outputArgs, context);
        }

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            // This overload passes null as the execution context, so actions see a null context on
            // this path.
            ActionsByName[action.Command.Verb].Execute(action, inputArgs, outputArgs, null);
        }

        public string Description { get { return Properties.Resources.TestDriverDescription; } }

        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb) { return ActionsByName[stVerb].ConfigEntries; }

        public string Name { get { return DRIVER_NAME; } }

        /// <summary>
        /// Verbs come back in the order of the Actions array, and a new array is built on each
        /// read.
        /// </summary>
        public string[] Verbs { get { return Actions.Select(a => a.Verb).ToArray(); } }

        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return ActionsByName[action.Command.Verb].CreateConfigPages(action);
        }

        public ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            return ActionsByName[action.Command.Verb].ValidateConfiguration(action);
        }
    }
}
