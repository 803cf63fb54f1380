/*
 * Sets a device's diagnostic acknowledge parameter to true on the online device. DeviceName is
 * resolved to a device or a connector. The online device is found through the device itself, or
 * through the connector's host. The parameter is searched in the device's own parameter set, or in
 * the connector's HostParameterSet. A watch is created on the first parameter whose DiagType is
 * Acknowledge, and its prepared value is set to true. The matching prepared entry of the online
 * device is then written, and the watch is released afterwards.
 */
namespace PELTELOR.ElreVia.TestDriverDevices {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Helpers;
	using PELTELOR.ElreVia.TestManager.Storage;

	internal static class TestActionAcknowledgeDiagMessages {
		public const string VERB = "AcknowledgeDiagMessages";

		/// <summary>
		/// Lists the configuration entries this action reads; here only DeviceName.
		/// </summary>
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] {
			APEnvironment.TestConfigurationFactory.CreateDescription("DeviceName", Strings.Description_CFG_DEVICE_NAME)};

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {
			// The flag true marks DeviceName as mandatory, matching the check in
			// ValidateConfiguration.
			string devname = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "DeviceName", true, inputArgs);

			IObject devOrConnectorIObj = TestActionBase.GetDeviceOrConnectorFromPath(devname, false);
			if (devOrConnectorIObj == null) {
				throw new TestPreconditionsException(string.Format(Strings.Error_DeviceOrConnector0NotFound, devname));
			}

			// if the object is a connector, use its host device
			IDeviceObject deviceOrConnectorIDeviceObj;		// the device itself, or the host of the connector
			if (devOrConnectorIObj is IDeviceObject) {
				deviceOrConnectorIDeviceObj = devOrConnectorIObj as IDeviceObject;
			} else {
				IConnector3 connector = devOrConnectorIObj as IConnector3;
				// A non-device object must implement IConnector3, because only that interface
				// offers GetHost for reaching the online device.
				if (!(devOrConnectorIObj is IConnector3)) {
					throw new TestPreconditionsException(string.Format(Strings.Error_Connector0DoesNotImplementIConnector3, devname));
				}
				// GetHost can return null, which is reported as a precondition failure instead of
				// failing later on MetaObject.
				deviceOrConnectorIDeviceObj = connector.GetHost();
				if (deviceOrConnectorIDeviceObj == null) {
					throw new TestPreconditionsException(string.Format(Strings.Error_CouldNotGetHostDeviceObjectForConnectorAt0, devname));
				}
			}

			// get online device 
			if (deviceOrConnectorIDeviceObj.MetaObject == null) {
				throw new TestPreconditionsException(string.Format(Strings.Error_CouldNotGetMetaObjectForDeviceHostOf0, devname));
			}
			// The online device is looked up by the guid of the device found above (the host
			// device for a connector).
			IOnlineDevice2 online = APEnvironment.OnlineMgr.GetOnlineDevice(deviceOrConnectorIDeviceObj.MetaObject.ObjectGuid) as IOnlineDevice2;
			if (online == null) {
				throw new TestPreconditionsException(string.Format("Could not get IOnlineDevice2 for object '{0}'", devname));
			}

			// try to write Acknowledge to 'IEC#AcknowledgeDiagMessages'
			try {
				// find the param with diag type 'Acknowledge'
				//   (hint: searching by name would be possible, but the name is localized and may be renamed in every version)
				IParameterSet parSet = null;
				// The parameter set comes from the object that was named, not from the host. For a
				// connector, the search therefore runs over its HostParameterSet even though the
				// online device belongs to the host.
				if (devOrConnectorIObj is IDeviceObject) {
					parSet = (devOrConnectorIObj as IDeviceObject).DeviceParameterSet;
				} else if (devOrConnectorIObj is IConnector) {
					parSet = (devOrConnectorIObj as IConnector).HostParameterSet;
				} else {
					throw new TestPreconditionsException(string.Format(Strings.Error_CouldNotGetIOnlineDevice2ForObject0, devname));
				}
				if (parSet == null) {
					throw new TestPreconditionsException(string.Format(Strings.Error_ObjectAt0HasNoParameterSet, devname));
				}
				IParameter2 ack = null;
				// Only the first parameter with DiagType Acknowledge is used. Entries that are not
				// IParameter2 are skipped.
				foreach (IParameter param in parSet) {
					IParameter2 par2 = param as IParameter2;
					if (par2 != null && par2.DiagType == DiagType.Acknowledge) {
						ack = par2;
						break;
					}
				}
				if (ack == null) {
					throw new TestPreconditionsException(string.Format(Strings.Error_ObjectAt0HasNoParameterOfDiagTypeAcknowledge, devname));
				}


				IOnlineVarRef ackVar;
				// Only parameters that are IDataElement2 and report CanWatch can be written
				// online. Anything else stops the action as a precondition failure.
				if (ack is IDataElement2 && (ack as IDataElement2).CanWatch) {
					ackVar = (ack as IDataElement2).CreateWatch();
					if (ackVar == null) {
						throw new TestPreconditionsException(string.Format(Strings.Error_CouldNotCreateWatchForObjectAt0, devname));
					}
				} else {
					throw new TestPreconditionsException(string.Format(Strings.Error_AcknowledgeParameterFor0CannotBeWatched, devname));
				}

				// The finally block releases the watch even when writing throws, so no watch is
				// left behind by a failed run.
				try {
					// set new value
					ackVar.PreparedValue = true;

					// find the prepared write job of the variable and execute it
					foreach (IOnlineVarRef prep in online.PreparedVarRefs) {
						// Prepared entries are matched by comparing expressions, and only the
						// first match is written. If no entry matches, the loop ends without a
						// write and without an error.
						if (prep.Expression.Equals(ackVar.Expression)) {
							online.WriteVariables(new IOnlineVarRef[] { prep });
							break;
						}
					}
				} finally {
					ackVar.Release();
				}
			} catch (TestManagerException) {
				throw;
			} catch (Exception ex) {
				throw new TestFailedException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Returns one message per failed check, so an empty list means the configuration passed.
		/// Only DeviceName is checked, as a required string.
		/// </summary>
		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action) {
			ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
			List<IMessage> messages = new List<IMessage>();

			IConfigurationMessage msg;
			if (!helper.ValidateStringParameterValue(action, "DeviceName", true, out msg)) {
				messages.Add(msg);
			}

			return messages;
		}
	}
}
