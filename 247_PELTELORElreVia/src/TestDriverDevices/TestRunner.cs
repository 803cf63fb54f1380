/*
 * Routes device test actions: the test manager hands over a test action, and the driver picks a
 * static action class by the action's verb to run it, to describe its configuration entries, to
 * build its editor pages and to validate it. All four entry points switch on the same verb string,
 * so a verb must appear in each switch to work end to end; a verb missing from one falls to that
 * switch's default and throws. Name, Description and Verbs return fixed values, Verbs handing out
 * the stored array itself. A three-argument Execute forwards to the full form with a null
 * execution context.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestDriverDevices.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverDevices
{
    /// <summary>
    /// Defines the TEST driver for device handling.
    /// </summary>
    [TypeGuid("{3567D91E-5D67-4FCA-A7BA-5642FB1E29BE}")]
    public class TestRunner : ITestRunner2, 
                              ITestCaseConfigurator,
                              ITestActionConfigurationValidator
    {
        /// <summary>
        /// Name of the test driver.
        /// </summary>
        public const string DRIVER_NAME = "TestManager.Devices";

        /// <summary>
        /// List of verbs where this TEST driver can be used.
        /// </summary>
        private readonly string[] LIST_OF_VERBS =
                                                {
                                                    "ProvideLoginPassword",
                                                    "ClearLoginPassword",
                                                    "SetLoginFallbackOptions",
						    "LogoutFromDevice",
                                                    "AddDevice",
                                                    "UpdateDevice",
                                                    "SetCommunicationPath", 
                                                    "ConfigureGateway",
                                                    "DeleteGateway",
                                                    "CheckDeviceState",
                                                    "ResetOrigin",
                                                    "ExecuteShellCommand",
                                                    "UpdateOfflineDeviceParameter",
                                                    "UpdateOnlineDeviceParameter",
                                                    "CheckDeviceMessage",
                                                    "AcknowledgeDiagMessages"
                                                };

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="action">Action to execute.</param>
        /// <param name="inputArgs">Input arguments.</param>
        /// <param name="outputArgs">Output arguments.</param>
        /// <param name="context">Execution context.</param>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {            
            // A switch on a string uses ordinal, case-sensitive equality, so "logoutFromDevice"
            // does not match TestActionLogoutFromDevice.VERB and lands in the default case. Each
            // case passes all four arguments unchanged; the action class reads its own parameters.
            switch (action.Command.Verb)
            {
                // Case labels in one switch must be distinct constants, so two action classes
                // cannot share a VERB value here; the order of the cases has no effect on which
                // one matches.
                case TestActionAddDevice.VERB:
                    TestActionAddDevice.Execute(action, inputArgs, outputArgs, context);
                    break;

                case TestActionUpdateDevice.VERB:
                    TestActionUpdateDevice.Execute(action, inputArgs, outputArgs, context);
                    break;

			    // Execution, configuration entries and validation send this verb to the same
			    // class, and CreateConfigPages gives it its own page.
			    case TestActionAcknowledgeDiagMessages.VERB:
                    TestActionAcknowledgeDiagMessages.Execute(action, inputArgs, outputArgs, context);
                    break;
                    
                // Configuring and deleting a gateway are separate verbs with separate classes and
                // separate pages.
                case TestActionConfigureGateway.VERB:
                    TestActionConfigureGateway.Execute(action, inputArgs, outputArgs, context);
                    break;

                case TestActionDeleteGateway.VERB:
                    TestActionDeleteGateway.Execute(action, inputArgs, outputArgs, context);
                    break;

                case TestActionExecuteShellCommand.VERB:
                    TestActionExecuteShellCommand.Execute(action, inputArgs, outputArgs, context);
                    break;

                // Execute and GetConfigEntries handle both read verbs, and CreateConfigPages gives
                // them one shared page, but ValidateConfiguration throws for them.
                case TestActionReadOnlineDeviceParameter.VERB:
                    TestActionReadOnlineDeviceParameter.Execute(action, inputArgs, outputArgs, context);
                    break;

				case TestActionReadOfflineDeviceParameter.VERB:
                    TestActionReadOfflineDeviceParameter.Execute(action, inputArgs, outputArgs, context);
                    break;

                case TestActionSetCommunicationPath.VERB:
                    TestActionSetCommunicationPath.Execute(action, inputArgs, outputArgs, context);
                    break;

                // Offline and online updates run through separate classes here, although
                // CreateConfigPages gives both the same page class.
                case TestActionUpdateOfflineDeviceParameter.VERB:
                    TestActionUpdateOfflineDeviceParameter.Execute(action, inputArgs, outputArgs, context);
                    break;

                case TestActionUpdateOnlineDeviceParameter.VERB:
                    TestActionUpdateOnlineDeviceParameter.Execute(action, inputArgs, outputArgs, context);
                    break;
                    
                case TestActionCheckDeviceMessage.VERB:
                    TestActionCheckDeviceMessage.Execute(action, inputArgs, outputArgs, context);
                    break;               

                case TestActionCheckDeviceState.VERB:
                    TestActionCheckDeviceState.Execute(action, inputArgs, outputArgs, context);
                    break;

                case TestActionResetOrigin.VERB:
                    TestActionResetOrigin.Execute(action, inputArgs, outputArgs, context);
                    break;

                // The login verbs each have their own class in every switch;
                // SetLoginFallbackOptions is matched just like the others.
                case TestActionProvideLoginPassword.VERB:
                    TestActionProvideLoginPassword.Execute(action, inputArgs, outputArgs, context);
                    break;

                case TestActionClearLoginPassword.VERB:
                    TestActionClearLoginPassword.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionSetLoginFallbackOptions.VERB:
                    TestActionSetLoginFallbackOptions.Execute(action, inputArgs, outputArgs, context);
                    break;
                // The logout action forces a disconnect and then resets the logged-on user,
                // turning any failure, including a device without either capability, into a
                // TestFailedException.
                case TestActionLogoutFromDevice.VERB:
                    TestActionLogoutFromDevice.Execute(action, inputArgs, outputArgs, context);
                    break;
                default:
                    // Reports the action's title, the verb and this driver's Name so the failing
                    // action can be identified.
                    throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
            }
        }

        /// <summary>
        /// Executes the specified action.
        /// </summary>
        /// <param name="action">Action to execute.</param>
        /// <param name="inputArgs">The input arguments.</param>
        /// <param name="outputArgs">The output arguments.</param>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            // Passes null for the context; the verb dispatch is otherwise identical to the
            // four-argument form.
            Execute(action, inputArgs, outputArgs, null);
        }

        /// <summary>
        /// Gets the configuration entries.
        /// </summary>
        /// <param name="stVerb">The verb for which the configuration entries are requested.</param>
        /// <returns>Collection of configuration entry descriptions</returns>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            // Returns each class's static ConfigurationEntryDescriptions array directly, so
            // callers receive the shared instance rather than a copy.
            switch (stVerb)
            {
                case TestActionAddDevice.VERB:
                    return TestActionAddDevice.ConfigurationEntryDescriptions;

                case TestActionUpdateDevice.VERB:
                    return TestActionUpdateDevice.ConfigurationEntryDescriptions;

                case TestActionAcknowledgeDiagMessages.VERB:
                    return TestActionAcknowledgeDiagMessages.ConfigurationEntryDescriptions;

                case TestActionConfigureGateway.VERB:
                    return TestActionConfigureGateway.ConfigurationEntryDescriptions;

                case TestActionDeleteGateway.VERB:
                    return TestActionDeleteGateway.ConfigurationEntryDescriptions;

                case TestActionExecuteShellCommand.VERB:
                    return TestActionExecuteShellCommand.ConfigurationEntryDescriptions;

                case TestActionReadOnlineDeviceParameter.VERB:
                    return TestActionReadOnlineDeviceParameter.ConfigurationEntryDescriptions;

                case TestActionReadOfflineDeviceParameter.VERB:
                    return TestActionReadOfflineDeviceParameter.ConfigurationEntryDescriptions;

                case TestActionSetCommunicationPath.VERB:
                    return TestActionSetCommunicationPath.ConfigurationEntryDescriptions;

                case TestActionUpdateOfflineDeviceParameter.VERB:
                    return TestActionUpdateOfflineDeviceParameter.ConfigurationEntryDescriptions;

                case TestActionUpdateOnlineDeviceParameter.VERB:
                    return TestActionUpdateOnlineDeviceParameter.ConfigurationEntryDescriptions;

                case TestActionCheckDeviceMessage.VERB:
                    return TestActionCheckDeviceMessage.ConfigurationEntryDescriptions;

                case TestActionCheckDeviceState.VERB:
                    return TestActionCheckDeviceState.ConfigurationEntryDescriptions;

                case TestActionResetOrigin.VERB:
                    return TestActionResetOrigin.ConfigurationEntryDescriptions;

                case TestActionProvideLoginPassword.VERB:
                    return TestActionProvideLoginPassword.ConfigurationEntryDescriptions;

                case TestActionClearLoginPassword.VERB:
                    return TestActionClearLoginPassword.ConfigurationEntryDescriptions;
                case TestActionSetLoginFallbackOptions.VERB:
                    return TestActionSetLoginFallbackOptions.ConfigurationEntryDescriptions;
                // For this verb the array has one element, describing DevicePath, which its
                // Execute reads as a required string parameter.
                case TestActionLogoutFromDevice.VERB:
                    return TestActionLogoutFromDevice.ConfigurationEntryDescriptions;

                default:
                    // Unknown verbs throw NotImplementedException here, while Execute and
                    // ValidateConfiguration throw UnknownTestExecutorVerbException, so a caller
                    // catching one type will not catch the other.
                    throw new NotImplementedException("No descriptions");
            }

        }

        /// <summary>
        /// Creates additional configuration pages for the particular command.
        /// </summary>
        /// <param name="action">The description of the TestCase command for which the
        /// configuration pages should be created.</param>
        /// <returns>List with instances of the configuration pages.</returns>
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            //TestRunner retrieves the proper ConfigPage for the selected TestCase command
            switch (action.Command.Verb)
            {
                // Each call builds new page instances bound to the given action and returns a
                // fresh array; single-page verbs get a one-element array.
                case TestActionAddDevice.VERB:
                    return new ITestCaseConfiguratorPage[] { new AddDevicePage(action) };

                case TestActionUpdateDevice.VERB:
                    return new ITestCaseConfiguratorPage[] { new UpdateDevicePage(action) };

                case TestActionAcknowledgeDiagMessages.VERB:
                    return new ITestCaseConfiguratorPage[] { new AcknowledgeDiagMessagesPage(action) };

                case TestActionConfigureGateway.VERB:
                    return new ITestCaseConfiguratorPage[] { new ConfigureGatewayPage(action) };

                case TestActionDeleteGateway.VERB:
                    return new ITestCaseConfiguratorPage[] { new DeleteGatewayPage(action) };

                case TestActionExecuteShellCommand.VERB:
                    return new ITestCaseConfiguratorPage[] { new ExecuteShellCommandPage(action) };

                // Both read verbs fall through to one shared page class.
                case TestActionReadOnlineDeviceParameter.VERB:
                case TestActionReadOfflineDeviceParameter.VERB:
                    return new ITestCaseConfiguratorPage[] { new ReadDeviceParameterPage(action) };

                case TestActionSetCommunicationPath.VERB:
                    // Two pages: the communication path page followed by a credentials sub-page
                    // constructed with true.
                    return new ITestCaseConfiguratorPage[] { new SetCommunicationPathPage(action), new ProvideCredentialsSubPage(action, true) };

                case TestActionUpdateOfflineDeviceParameter.VERB:
                // Offline and online updates share one page class.
                case TestActionUpdateOnlineDeviceParameter.VERB:
                    return new ITestCaseConfiguratorPage[] { new UpdateDeviceParameterPage(action) };
               
                case TestActionCheckDeviceMessage.VERB:
                    // CheckDeviceMessage is split over a basic page and an extended page, returned
                    // in that array order.
                    return new ITestCaseConfiguratorPage[] { new CheckDeviceMessageBasicPage(action), new CheckDeviceMessageExtendedPage(action) };       
                    
                case TestActionCheckDeviceState.VERB:
                    return new ITestCaseConfiguratorPage[] { new CheckDeviceStatePage(action) };

                case TestActionResetOrigin.VERB:
                    return new ITestCaseConfiguratorPage[] { new ResetOriginPage(action) };

                case TestActionProvideLoginPassword.VERB:
                    return new ITestCaseConfiguratorPage[] { new ProvideLoginPasswordPage(action) };

                case TestActionClearLoginPassword.VERB:
                    return new ITestCaseConfiguratorPage[] { new ClearLoginPasswordPage(action) };
                    
                case TestActionSetLoginFallbackOptions.VERB:
                    return new ITestCaseConfiguratorPage[] { new SetLoginFallbackPolicyPage(action) };

                case TestActionLogoutFromDevice.VERB:
                    // The page class name differs in case from the verb; only the verb string is
                    // matched.
                    return new ITestCaseConfiguratorPage[] { new LogOutFromDevicePage(action) };
                default:
                    // Reached for any verb not listed above, including one that matches only in a
                    // different letter case.
                    throw new NotImplementedException("No configuration pages implemented yet!");
            }
        }

        /// <summary>
        /// Verifies the configuration of the given test action.
        /// </summary>
        /// <param name="action">Test action which configuration has to be verified.</param>
        /// <returns>List of messages describing incorrect configuration items. Empty list if configuration is valid.</returns>    
        public ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // Each validator returns a collection of messages that is empty when the configuration
            // is valid; for LogoutFromDevice it holds at most one message, about DevicePath.
            switch (action.Command.Verb)
            {
                case TestActionAddDevice.VERB:
                    return TestActionAddDevice.ValidateConfiguration(action);

                case TestActionUpdateDevice.VERB:
                    return TestActionUpdateDevice.ValidateConfiguration(action);
                
			    case TestActionAcknowledgeDiagMessages.VERB:
                    return TestActionAcknowledgeDiagMessages.ValidateConfiguration(action);
                    
                case TestActionConfigureGateway.VERB:
                    return TestActionConfigureGateway.ValidateConfiguration(action);

                case TestActionDeleteGateway.VERB:
                    return TestActionDeleteGateway.ValidateConfiguration(action);

                case TestActionExecuteShellCommand.VERB:
                    return TestActionExecuteShellCommand.ValidateConfiguration(action);

                case TestActionReadOnlineDeviceParameter.VERB:
                case TestActionReadOfflineDeviceParameter.VERB:
                    // Validating an action with either read verb throws instead of returning
                    // messages, even though Execute and GetConfigEntries accept these verbs.
                    throw new NotImplementedException("The validation for the test action is not implemented because this command is deactivated!");

                case TestActionSetCommunicationPath.VERB:
                    return TestActionSetCommunicationPath.ValidateConfiguration(action);

                case TestActionUpdateOfflineDeviceParameter.VERB:
                    return TestActionUpdateOfflineDeviceParameter.ValidateConfiguration(action);

                case TestActionUpdateOnlineDeviceParameter.VERB:
                    return TestActionUpdateOnlineDeviceParameter.ValidateConfiguration(action);

                case TestActionCheckDeviceState.VERB:
                    return TestActionCheckDeviceState.ValidateConfiguration(action);

                case TestActionResetOrigin.VERB: 
                    return TestActionResetOrigin.ValidateConfiguration(action);

                case TestActionProvideLoginPassword.VERB:
                    return TestActionProvideLoginPassword.ValidateConfiguration(action);

                case TestActionClearLoginPassword.VERB:
                    return TestActionClearLoginPassword.ValidateConfiguration(action);

                case TestActionSetLoginFallbackOptions.VERB:
                    return TestActionSetLoginFallbackOptions.ValidateConfiguration(action);

                case TestActionLogoutFromDevice.VERB:
                    return TestActionLogoutFromDevice.ValidateConfiguration(action);

                // Listed last here but earlier in the other switches; only the verb string decides
                // the match.
                case TestActionCheckDeviceMessage.VERB:
                    return TestActionCheckDeviceMessage.ValidateConfiguration(action);
                
                default:
                    // Same exception type and arguments as the default in Execute.
                    throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
            }
        }

        /// <summary>
        /// Gets a name of the test driver.
        /// </summary>
        /// <value>The name.</value>
        public string Name => DRIVER_NAME;

	/// <summary>
        /// Gets a description of the test driver.
        /// </summary>
        /// <value>The description.</value>
        public string Description => Strings.Description_TestDriver;

	/// <summary>
        /// Gets a list of verbs where this TEST driver can be used.
        /// </summary>
        /// <value>The list of verbs.</value>
        public string[] Verbs => LIST_OF_VERBS;
    }
}
