/*
 * Implements a test action that deletes every application currently present on a device. Execute
 * resolves the configured device by name path in the primary project and requires its online
 * device to implement IOnlineDevice3. It then opens a shared connection, reads the device's
 * application list, deletes each entry by name and disconnects. ValidateConfiguration only checks
 * that the device name entry is a valid string.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverOnline.ConfigPages;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Utilities;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    class TestActionRemoveAppsOnDevice : TestActionBase
    {
        #region Constants
        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DEVICE_NAME, Strings.Description_CFG_DEVICE_NAME)
        };

        public const string VERB = "RemoveAppsOnDevice";
        public const string CFG_DEVICE_NAME = "DeviceName";
        #endregion

        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get
            {
                return _configDescriptions;
            }
        }

        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[] { new RemoveAppsOnDevicePage(action) };
        }

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string stDevice = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DEVICE_NAME, true, inputArgs);

            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);


            // When several devices match, the first one returned is used; no match is a
            // precondition failure, raised before any connection is opened.
            var devGuids = APEnvironment.TestExecutionHelper.GetObjectsByNamePath(primaryProject.Handle, stDevice, typeof(IDeviceObject));
            if (devGuids == null || devGuids.Length == 0)
                throw new TestPreconditionsException(String.Format(Strings.Error_Device0NotFound, stDevice));


            IOnlineDevice onlineDev = APEnvironment.OnlineMgr.GetOnlineDevice(devGuids[0]);

            if (onlineDev == null)
                throw new TestPreconditionsException(Strings.Error_CouldNotGetOnlineDevice);

            IOnlineDevice3 onlineDev3 = onlineDev as IOnlineDevice3;
            if(onlineDev3 == null)
                throw new TestPreconditionsException(Strings.Error_NotAnIOnlineDevice3);

            // A fresh object identifies this shared connection, and the same instance is passed to
            // SharedDisconnect to release it.
            Object sharedHandle = new Object();
            try
            {
                onlineDev3.SharedConnect(sharedHandle);

                var applications = onlineDev3.ReadApplicationList();
                // Deletes in the order the list was read. An exception from any delete stops the
                // loop, leaving the remaining applications on the device, and is reported as a
                // test failure with the original as inner exception.
                foreach (string app in applications)
                {
                    onlineDev3.DeleteApplication(app);
                }
            }
            catch(Exception e)
            {
                throw new TestFailedException(Strings.Error_FailedToRemoveAllApplications + e.Message, e);
            }
            finally
            {
                // Runs on success and on failure, including when SharedConnect itself threw.
                onlineDev3.SharedDisconnect(sharedHandle);
            }
        }

        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 tsHelper = APEnvironment.TestConfigurationHelper;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage msg;
            if (!tsHelper.ValidateStringParameterValue(action, CFG_DEVICE_NAME, true, out msg))
                messages.Add(msg);
            return messages;
        }
    }
}
