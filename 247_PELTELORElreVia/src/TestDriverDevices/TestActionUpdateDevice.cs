/*
 * Changes an existing device to the identification given in the configuration. It does this by
 * running a standard command, looked up by a fixed GUID, in batch mode. DevicePath and the
 * identification are read first, then a primary project is required. The device is resolved from
 * its path, and its object guid is passed to the command as the last argument.
 * ValidateConfiguration checks the same two groups of entries that Execute reads.
 */
namespace PELTELOR.ElreVia.TestDriverDevices {
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.DeviceIdentification;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;

	internal static class TestActionUpdateDevice {
		public const string VERB = "UpdateDevice";

		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] {
			APEnvironment.TestConfigurationFactory.CreateDescription("DevicePath", Strings.Description_CFG_DEVICE_PATH),
			APEnvironment.TestConfigurationFactory.CreateDescription("DeviceID", Strings.Description_CFG_DEVICE_ID),
			APEnvironment.TestConfigurationFactory.CreateDescription("DeviceType", Strings.Description_CFG_DEVICE_TYPE),
			APEnvironment.TestConfigurationFactory.CreateDescription("Version", Strings.Description_CFG_DEVICE_VERSION),
			APEnvironment.TestConfigurationFactory.CreateDescription("NewestVersion", Strings.Description_CFG_DEVICE_VERSION_NEWEST),
			APEnvironment.TestConfigurationFactory.CreateDescription("ModuleID", Strings.Description_CFG_MODULE_ID)};

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {
			string devpath = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "DevicePath", true, inputArgs);

			string devid, vers, modid;
			int devtype;
			// Identification is read and checked before the project check, so configuration errors
			// are raised even when no project is open.
			TestActionBase.GetAndCheckDeviceIdentificationFromConfig(action, inputArgs, out devid, out devtype, out modid, out vers);
			
			// Check project
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (proj == null) {
				throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
			}

			// call 'Update module version'
			try {
				// A path that resolves to no device fails with DeviceNotExists instead of a null
				// reference on MetaObject.
				IDeviceObject2 devobj = TestActionBase.GetDeviceFromPath(devpath);
				if (devobj == null) {
					throw new TestFailedException(Strings.Error_DeviceNotExists, devpath);
				}
				IStandardCommand cmd = APEnvironment.Engine.CommandManager.GetCommand(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}")) as IStandardCommand;
				Guid devObjGuid = devobj.MetaObject.ObjectGuid;
				// The arguments are: project handle, type, id and version, then, only when a
				// module id is set, an option such as "-M=M1", and the device guid last.
				if (string.IsNullOrEmpty(modid)) {
					string[] args = { proj.Handle.ToString(), devtype.ToString(), devid, vers, devObjGuid.ToString() };
					cmd.ExecuteBatch(args);
				} else {
					string[] args = { proj.Handle.ToString(), devtype.ToString(), devid, vers, "-M=" + modid, devObjGuid.ToString() };
					cmd.ExecuteBatch(args);
				}
			} catch (TestExecutionException) {
				throw;
			} catch (Exception ex) {
				throw new TestFailedException(Strings.Error_FailedToUpdateDevice + ex.Message, ex);
			}
		}

		/// <summary>
		/// DevicePath is checked as a required string, and any messages from the shared
		/// identification check are added; an empty result means valid.
		/// </summary>
		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action) {
			ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
			List<IMessage> messages = new List<IMessage>();

			IConfigurationMessage msg;
			if (!helper.ValidateStringParameterValue(action, "DevicePath", true, out msg)) {
				messages.Add(msg);
			}
			ICollection<IMessage> msgs = TestActionBase.ValidateDeviceIdentificationFromConfig(action);
			if (msgs != null && msgs.Count > 0) {
				messages.AddRange(msgs);
			}

			return messages;
		}
	}
}
