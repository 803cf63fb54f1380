using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDevices
{
    /// <summary>
    /// Defines the TEST action LogoutFromDevice.
    /// </summary>
    internal static class TestActionLogoutFromDevice
    {        
        /// <summary>
        /// Verb of the test action.
        /// </summary>
        public const string VERB = "LogoutFromDevice";

        /// <summary>
        /// Configuration entries of the test action.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription("DevicePath", Strings.Description_CFG_DEVICE_PATH),            
        };

        /// <summary>
        /// Executes the TEST action.
        /// </summary>
        /// <param name="action">Test action given by the user.</param>
        /// <param name="inputArgs">Set of input arguments.</param>
        /// <param name="outputArgs">Set of output arguments.</param>
        /// <param name="context">Current execution context.</param>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // Fails before any device lookup when no project is open, so the path below is always
            // resolved against a loaded project.
            TestActionBase.CheckProjectLoaded();

            // DevicePath is read as mandatory; ValidateConfiguration checks the same key, so
            // renaming it means changing both places.
            var sDevicePath = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "DevicePath", true, inputArgs);

            try
            {
                // Get meta object
                var metaObj = TestActionBase.GetMetaStubFromPath(sDevicePath);

                // A path that resolves to nothing is reported as a missing device rather than
                // surfacing as a null dereference further down.
                if (metaObj == null)
                {
                    throw new TestFailedException(string.Format(Strings.Error_DeviceNotExists, sDevicePath));
                }

                var onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(metaObj.ObjectGuid);

                if (onlineDevice == null)
                {
                    throw new TestFailedException(Strings.Error_CouldNotGetIOnlineDeviceFor0, sDevicePath);
                }

                // The online device is fetched again and cast to the extended interface, because
                // only that interface offers a forced disconnect.
                var onlineDevice11 = APEnvironment.OnlineMgr.GetOnlineDevice(metaObj.ObjectGuid) as IOnlineDevice11;

                if (onlineDevice11 != null)
                {
                     // The forced disconnect runs before the logged-on user is reset, so a failure
                     // in the reset step below still leaves the connection closed.
                     onlineDevice11.ForceDisconnect();
                }
                else
                {
                    throw new TestFailedException(Strings.Error_OnlineDeviceDoesNotSupportForcedDisconnect); 
                }

                // The user reset is reached by name through the generic extension mechanism, and
                // only when the device reports that function as available.
                if (onlineDevice is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)onlineDevice).IsFunctionAvailable("ResetLoggedOnUser"))
                {
                    // The call takes an XML document whose root element is "Input"; here the root
                    // has no child elements, so no arguments are passed.
                    var document = new XmlDocument();
                    document.AppendChild(document.CreateElement("Input"));
                    ((IGenericInterfaceExtensionProvider)onlineDevice).CallFunction("ResetLoggedOnUser", document);
                }
                else
                {
                    throw new TestFailedException(Strings.Error_OnlineDeviceDoesNotSupportUserReset);
                }

                
            }           
            catch (TestFailedException)
            {
                // Failures already phrased for the test run are passed on unchanged, so they are
                // not wrapped a second time by the handler below.
                throw;
            }            
            catch (Exception exc)
            {
                // Any other exception becomes a test failure that carries the device path and
                // keeps the original exception as the inner one.
                throw new TestFailedException(string.Format(Strings.Error_FailedToResetDevice0ToOrigin1, sDevicePath, exc), exc);
            }            
        }

        /// <summary>
        /// Verifies the configuration of the given test action.
        /// </summary>
        /// <param name="action">Test action which configuration has to be verified.</param>
        /// <returns>List of messages describing incorrect configuration items. Empty list if configuration is valid.</returns>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            var helper = APEnvironment.TestConfigurationHelper;
            var listMessages = new List<IMessage>();

            IConfigurationMessage configMessage;

            // Only the mandatory DevicePath is checked; an empty returned list means the
            // configuration is valid.
            if (!helper.ValidateStringParameterValue(action, "DevicePath", true, out configMessage))
            {
                listMessages.Add(configMessage);
            }

            return listMessages;
        }
    }
}
