// Written for this build: the report driver's runner (not shipped with 269; its executors, pages and activation check
// are). The test manager finds it by type guid; like the other optional drivers it offers nothing and refuses to run
// unless the host's test driver activator signs it (this build's host has no activator).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestDrvTestReport.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvTestReport
{
    [TypeGuid("{3CBE4F7D-2C00-4548-AB81-8A1C1E2CF0FD}")]
    public class TestRunner : ITestRunner2, ITestCaseConfigurator
    {
        public const string RUNNER_NAME = "ElreVia.TestReport";

        public const string VERB_ADD_VERSION = "AddVersionInformation";
        public const string VERB_ADD_ENGINEERING_TOOL_VERSION = "AddEngineeringToolVersionInformation";
        public const string VERB_ADD_DEVICE_VERSION = "AddDeviceVersionInformation";
        public const string VERB_ADD_LIBRARY_VERSION = "AddLibraryVersionInformation";

        static readonly string[] s_verbs = { VERB_ADD_VERSION, VERB_ADD_ENGINEERING_TOOL_VERSION, VERB_ADD_DEVICE_VERSION, VERB_ADD_LIBRARY_VERSION };

        public string Name => RUNNER_NAME;

        public string Description => Strings.RUNNER_DESCRIPTION;

        public string[] Verbs => APActivator.Singleton.CheckForActiveActivator() ? (string[])s_verbs.Clone() : new string[0];

        /// <summary>The actions' settings are described by their pages; no entry descriptions.</summary>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb) => new ITestConfigurationEntryDescription[0];

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
            => Execute(action, inputArgs, outputArgs, null);

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            if (!APActivator.Singleton.CheckForActiveActivator())
                throw new TestPreconditionsException(APActivator.ACTIVATOR_UNAVAILABLE);

            switch (action.Command.Verb)
            {
                case VERB_ADD_VERSION:
                    new AddVersionInformationExecutor(action, inputArgs, context).Execute();
                    break;
                case VERB_ADD_ENGINEERING_TOOL_VERSION:
                    new AddEngineeringToolVersionInformationExecutor(action, inputArgs, context).Execute();
                    break;
                case VERB_ADD_DEVICE_VERSION:
                    new AddDeviceVersionInformationExecutor(action, inputArgs, context).Execute();
                    break;
                case VERB_ADD_LIBRARY_VERSION:
                    new AddLibraryVersionInformationExecutor(action, inputArgs, context).Execute();
                    break;
                default:
                    throw new UnknownTestExecutorVerbException(Strings.RUNNER_UNKNOWN_COMMAND, action.Title, action.Command.Verb, Name);
            }
        }

        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            if (!APActivator.Singleton.CheckForActiveActivator())
                return new ITestCaseConfiguratorPage[0];

            switch (action.Command.Verb)
            {
                case VERB_ADD_VERSION:
                    return new ITestCaseConfiguratorPage[] { new AddVersionInformationPage(action) };
                case VERB_ADD_DEVICE_VERSION:
                    return new ITestCaseConfiguratorPage[] { new AddDeviceVersionInformationPage(action) };
                case VERB_ADD_LIBRARY_VERSION:
                    return new ITestCaseConfiguratorPage[] { new AddLibraryVersionInformationPage(action) };
                default:
                    return new ITestCaseConfiguratorPage[0];
            }
        }
    }
}
