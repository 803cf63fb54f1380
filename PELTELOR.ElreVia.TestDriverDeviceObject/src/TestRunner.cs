// Written for this build: the device-object driver's runner (not shipped with 261; its executors, pages and activation check
// are). The test manager finds it by type guid; like the other optional drivers it offers nothing and refuses to run unless the
// host's test driver activator signs it (this build's host has no activator). The name 'ElreVia.DeviceObject' is this build's
// choice, after the part's namespace and the names of the other drivers of its generation.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    [TypeGuid("{B06D5F18-41DD-49CF-88FD-70C65FAA91C5}")]
    public class TestRunner : ITestRunner2, ITestCaseConfigurator
    {
        public const string RUNNER_NAME = "ElreVia.DeviceObject";

        public const string VERB_ADD_DEVICE = "AddDevice";
        public const string VERB_UPDATE_DEVICE = "UpdateDevice";
        public const string VERB_UPDATE_DEVICE_COMMUNICATION = "UpdateDeviceCommunication";
        public const string VERB_SCAN_NETWORK = "ScanNetwork";
        public const string VERB_CONFIGURE_GATEWAY = "ConfigureGateway";
        public const string VERB_DELETE_GATEWAY = "DeleteGateway";
        public const string VERB_EXECUTE_SHELL_COMMAND = "ExecuteShellCommand";
        public const string VERB_ACKNOWLEDGE_DIAG_MESSAGES = "AcknowledgeDiagMessages";
        public const string VERB_WRITE_ONLINE_PARAMETER = "WriteOnlineParameter";

        static readonly string[] s_verbs =
        {
            VERB_ADD_DEVICE, VERB_UPDATE_DEVICE, VERB_UPDATE_DEVICE_COMMUNICATION, VERB_SCAN_NETWORK, VERB_CONFIGURE_GATEWAY,
            VERB_DELETE_GATEWAY, VERB_EXECUTE_SHELL_COMMAND, VERB_ACKNOWLEDGE_DIAG_MESSAGES, VERB_WRITE_ONLINE_PARAMETER
        };

        public string Name => RUNNER_NAME;

        public string Description => "Test driver for device objects: adds and updates devices, sets their communication, scans networks, configures gateways, runs shell commands, acknowledges diagnosis messages and writes parameters online.";

        public string[] Verbs => APActivator.Singleton.CheckForActiveActivator() ? (string[])s_verbs.Clone() : new string[0];

        /// <summary>The steps' settings are described by their pages; no entry descriptions.</summary>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb) => new ITestConfigurationEntryDescription[0];

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
            => Execute(action, inputArgs, outputArgs, null);

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            if (!APActivator.Singleton.CheckForActiveActivator())
                throw new TestPreconditionsException(APActivator.ACTIVATOR_UNAVAILABLE);
            CreateExecutor(action).Execute(action, inputArgs, outputArgs, context);
        }

        /// <summary>The executor of the step's verb; an unknown verb is refused.</summary>
        internal AbstractTestCaseExecutor CreateExecutor(ITestAction action)
        {
            switch (action.Command.Verb)
            {
                case VERB_ADD_DEVICE: return new AddDeviceExecutor();
                case VERB_UPDATE_DEVICE: return new UpdateDeviceExecutor();
                case VERB_UPDATE_DEVICE_COMMUNICATION: return new UpdateDeviceCommunicationExecutor();
                case VERB_SCAN_NETWORK: return new ScanNetworkExecutor();
                case VERB_CONFIGURE_GATEWAY: return new ConfigureGatewayExecutor();
                case VERB_DELETE_GATEWAY: return new DeleteGatewayExecutor();
                case VERB_EXECUTE_SHELL_COMMAND: return new ExecuteShellCommandExecutor();
                case VERB_ACKNOWLEDGE_DIAG_MESSAGES: return new AcknowledgeDiagMessagesExecutor();
                case VERB_WRITE_ONLINE_PARAMETER: return new WriteOnlineParameter();
                default: throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
            }
        }

        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            if (!APActivator.Singleton.CheckForActiveActivator())
                return new ITestCaseConfiguratorPage[0];

            switch (action.Command.Verb)
            {
                case VERB_ADD_DEVICE:
                    return new ITestCaseConfiguratorPage[] { new AddDevicePage(action) };
                case VERB_UPDATE_DEVICE:
                    return new ITestCaseConfiguratorPage[] { new UpdateDevicePage(action) };
                case VERB_UPDATE_DEVICE_COMMUNICATION:
                    return new ITestCaseConfiguratorPage[] { new ProvideCredentialsSubPage(action, false) };
                case VERB_SCAN_NETWORK:
                    return new ITestCaseConfiguratorPage[] { new ScanNetworkPage(action) };
                case VERB_CONFIGURE_GATEWAY:
                    return new ITestCaseConfiguratorPage[] { new ConfigGatewayPage(action) };
                case VERB_DELETE_GATEWAY:
                    return new ITestCaseConfiguratorPage[] { new DeleteGatewayPage(action) };
                case VERB_ACKNOWLEDGE_DIAG_MESSAGES:
                    return new ITestCaseConfiguratorPage[] { new AcknowledgeDiagMessagePage(action) };
                case VERB_WRITE_ONLINE_PARAMETER:
                    return new ITestCaseConfiguratorPage[] { new UpdateParameterPage(action, UpdateParameterPage.ParameterAction.UpdateOnline) };
                default:
                    return new ITestCaseConfiguratorPage[0];
            }
        }
    }
}
