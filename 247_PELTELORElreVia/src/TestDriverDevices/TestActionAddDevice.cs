/*
 * Creates a new device and places it in the primary project. The caller picks one of three modes:
 * append to a parent, insert before a named child, or plug into a numbered slot through a command
 * found by a fixed GUID. The parent's type decides whether the logical IO factory or the device
 * factory builds the object. The new name is checked before anything is inserted. All insertion
 * runs inside one compound undo action. ValidateConfiguration applies the same rules as Execute:
 * name and mode are required, the parent is optional, and the mode's extra entry and the device
 * identification are checked.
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
	using PELTELOR.ElreVia.TestManager.Helpers;

	internal static class TestActionAddDevice {
		public const string VERB = "AddDevice";

		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] {
			APEnvironment.TestConfigurationFactory.CreateDescription("DeviceName", Strings.Description_CFG_DEVICE_NAME),
			APEnvironment.TestConfigurationFactory.CreateDescription("DeviceParent", Strings.Description_CFG_PARENT),
			APEnvironment.TestConfigurationFactory.CreateDescription("InsertPos", Strings.Description_CFG_INSERT_POS),
			APEnvironment.TestConfigurationFactory.CreateDescription("PlugPos", Strings.Description_CFG_PLUG_POS),
			APEnvironment.TestConfigurationFactory.CreateDescription("AddDeviceMode", Strings.Description_CFG_MODE),
			APEnvironment.TestConfigurationFactory.CreateDescription("DeviceID", Strings.Description_CFG_DEVICE_ID),
			APEnvironment.TestConfigurationFactory.CreateDescription("DeviceType", Strings.Description_CFG_DEVICE_TYPE),
			APEnvironment.TestConfigurationFactory.CreateDescription("Version", Strings.Description_CFG_DEVICE_VERSION),
			APEnvironment.TestConfigurationFactory.CreateDescription("NewestVersion", Strings.Description_CFG_DEVICE_VERSION_NEWEST),
			APEnvironment.TestConfigurationFactory.CreateDescription("ModuleID", Strings.Description_CFG_MODULE_ID)};


		/// <summary>
		/// The configuration keys and mode values below are shared by Execute and
		/// ValidateConfiguration, so a change must be made to both.
		/// </summary>
		public const string CFG_PARENT = "DeviceParent";

		public const string CFG_INSERT_POS = "InsertPos";

		public const string CFG_PLUG_POS = "PlugPos";

		public const string CFG_MODE = "AddDeviceMode";

		public const string MODE_ADD = "add";
		public const string MODE_INSERT_AT = "insertAt";
		public const string MODE_PLUG_POS = "plugPos";

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {
			string devname = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "DeviceName", true, inputArgs);
			string parentPath = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionAddDevice.CFG_PARENT, false, inputArgs);

			string mode = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionAddDevice.CFG_MODE, true, inputArgs);
			string inspos = null;
			string plugpos = null;
			// insertAt and plugPos first read their own required position entry. They then jump to
			// the add case only to leave the switch. For example, mode "insertAt" reads InsertPos
			// and breaks, while "foo" raises a configuration error naming AddDeviceMode.
			switch (mode) {
				case TestActionAddDevice.MODE_INSERT_AT:
					inspos = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionAddDevice.CFG_INSERT_POS, true, inputArgs);
					goto case TestActionAddDevice.MODE_ADD;

				case TestActionAddDevice.MODE_PLUG_POS:
					plugpos = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionAddDevice.CFG_PLUG_POS, true, inputArgs);
					goto case TestActionAddDevice.MODE_ADD;

				case TestActionAddDevice.MODE_ADD:
					break;

				default:
					throw new TestActionConfigurationEntryException(Strings.Error_UnknownModeForThisAction, TestActionAddDevice.CFG_MODE);
			}

			string devid, version, moduleid;
			int devtype;
			// Fills the type, id, module id and version used both for the factory and for the plug
			// command. An empty module id means none.
			TestActionBase.GetAndCheckDeviceIdentificationFromConfig(action, inputArgs, out devid, out devtype, out moduleid, out version);

			bool logical = false;
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (proj == null) {
				throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
			}

			try {
				// get parent of new device if any
				Guid parentGuid = Guid.Empty;
				IMetaObjectStub parentstub = null;
				if (!string.IsNullOrEmpty(parentPath)) {
					// The parent path can match several objects; the first returned guid is taken
					// as the parent.
					Guid[] parents = APEnvironment.TestExecutionHelper.GetGuidOfObjectsByName(proj.Handle, parentPath);
					if (parents == null || parents.Length == 0) {
						throw new TestFailedException(Strings.Error_DeviceNotExists, parentPath);
					}
					parentGuid = parents[0];
					parentstub = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, parentGuid);
					// A logical object as parent switches to the logical IO factory. Otherwise the
					// parent must be a device or an explicit connector, or the action fails as if
					// the parent did not exist.
					if (typeof(ILogicalObject).IsAssignableFrom(parentstub.ObjectType)) {
						logical = true;
					} else if (!typeof(IDeviceObject).IsAssignableFrom(parentstub.ObjectType) && !typeof(IExplicitConnector).IsAssignableFrom(parentstub.ObjectType)) {
						throw new TestFailedException(Strings.Error_DeviceNotExists, parentPath);
					}
				} else {
					// Without a parent, parentGuid stays Guid.Empty and is passed as the parent to
					// AddObject in add mode.
					if (mode != TestActionAddDevice.MODE_ADD) {
						// DeviceParent is only optional for Add
						throw new TestFailedException(Strings.Error_NoDevicePathIsOnlyAllowedForAddingADevice);
					}
				}

				// Get device factory
				IObjectFactory factory = null;
				if (!logical) {
					factory = APEnvironment.DeviceObjectFactoryOrNull;
				} else {
					factory = APEnvironment.LogicalIODeviceFactoryOrNull;
				}
				if (factory == null) {
					throw new TestFailedException(Strings.Error_TheNecessaryFactoryForANewDeviceIsNotAvailable);
				}

				// Create device
				string[] createArgs = { devtype.ToString(), devid, version };
				IDeviceObject devobj = null;
				if (string.IsNullOrEmpty(moduleid)) {
					devobj = (IDeviceObject)factory.Create(createArgs);
				} else {
					Array.Resize(ref createArgs, 4);
					createArgs[3] = moduleid;
					devobj = (IDeviceObject)factory.Create(createArgs);
				}
				if (devobj == null) {
					throw new TestFailedException(Strings.Error_FactoryDidNotCreateANewDeviceObject);
				}
				// The name is checked on the created object before the undo action begins, so a
				// rejected name leaves the project untouched. In plugPos mode this object is used
				// only for that check, because the command receives the identification strings
				// instead.
				if (!((IObject)devobj).CheckName(devname)) {
					throw new TestFailedException(Strings.Error_TheName0IsNotAllowedForTheDevice, devname);
				}

				// Insert IDeviceObject
				IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(proj.Handle);
				// Grouping the insertion into one compound action makes it a single undo step.
				// EndCompoundAction sits in the finally block so the group is closed on every
				// path.
				undoMgr.BeginCompoundAction("TestDriverDevices_AddDevice");
				try {
					if (mode == TestActionAddDevice.MODE_ADD) {
						// Add at end of children
						int index = -1;
						Guid objGuid = APEnvironment.ObjectMgr.AddObject(proj.Handle, parentGuid, Guid.NewGuid(), ((IObject)devobj), devname, index);
						// The factory is told the guid assigned by AddObject once the object is in
						// the project.
						factory.ObjectCreated(proj.Handle, objGuid);
					} else if (mode == TestActionAddDevice.MODE_INSERT_AT && parentstub != null) {
						// Insert before another child
						int index = TestActionBase.GetChildIndex(parentstub, parentPath, inspos);
						// GetChildIndex returns a negative value when InsertPos names no child of
						// the parent. This is reported as a missing child device.
						if (index < 0) {
							throw new TestFailedException(Strings.Error_ChildDeviceNotFound, inspos);
						}
						Guid objGuid = APEnvironment.ObjectMgr.AddObject(proj.Handle, parentGuid, Guid.NewGuid(), ((IObject)devobj), devname, index);
						factory.ObjectCreated(proj.Handle, objGuid);
					} else if (mode == TestActionAddDevice.MODE_PLUG_POS && parentstub != null) {
						// Use the "Plug Device" command
						IStandardCommand cmd = APEnvironment.Engine.CommandManager.GetCommand(new Guid("{3c9bacd6-cc7d-4ae7-90a6-d35fe7685028}")) as IStandardCommand;
						Guid pluggedInGuid = Guid.Empty;
						Guid[] subChildren = parentstub.SubObjectGuids;
						int index = 0;
						// PlugPos must parse as a number inside the parent's sub-object range.
						// With three sub-objects, "2" selects the third one, while "3", "-1" or
						// non-numeric text fails with PlugPosNotExists.
						if (ConvertIEC.TryParseNumeric(plugpos, out index) && index < subChildren.Length && index >= 0) {
							pluggedInGuid = subChildren[index];
						} else {
							throw new TestFailedException(Strings.Error_PlugPosNotExists, plugpos);
						}
						if (string.IsNullOrEmpty(moduleid)) {
							// The command arguments are: project handle, slot guid, type, id,
							// version, an optional module id, and the name last.
							string[] args = { proj.Handle.ToString(), pluggedInGuid.ToString(), devtype.ToString(), devid, version, devname };
							cmd.ExecuteBatch(args);
						} else {
							string[] args = { proj.Handle.ToString(), pluggedInGuid.ToString(), devtype.ToString(), devid, version, moduleid, devname };
							cmd.ExecuteBatch(args);
						}
					}
				} finally {
					undoMgr.EndCompoundAction();
				}
			} catch (TestExecutionException) {
				throw;
			} catch (Exception ex) {
				throw new TestFailedException(Strings.Error_FailedToAddDevice + ex.Message, ex);
			}
		}

		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action) {
			ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
			List<IMessage> messages = new List<IMessage>();

			IConfigurationMessage msg;
			if (!helper.ValidateStringParameterValue(action, "DeviceName", true, out msg)) {
				messages.Add(msg);
			}
			if (!helper.ValidateStringParameterValue(action, TestActionAddDevice.CFG_PARENT, false, out msg)) {
				messages.Add(msg);
			}
			string mode;
			// The mode-specific checks run only when the mode itself is a valid string. Otherwise
			// its own message is added instead.
			if (helper.ValidateStringParameterValue(action, CFG_MODE, true, out mode, out msg)) {
				// A mode value containing any character from Utilities.BRACKETS skips the
				// comparison with the known modes, and so does its position entry.
				if (mode.IndexOfAny(Utilities.BRACKETS) == -1) {
					if (mode == TestActionAddDevice.MODE_INSERT_AT) {
						if (!helper.ValidateStringParameterValue(action, TestActionAddDevice.CFG_INSERT_POS, true, out msg)) {
							messages.Add(msg);
						}
					} else if (mode == TestActionAddDevice.MODE_PLUG_POS) {
						if (!helper.ValidateStringParameterValue(action, TestActionAddDevice.CFG_PLUG_POS, true, out msg)) {
							messages.Add(msg);
						}
					} else if (mode != TestActionAddDevice.MODE_ADD) {
						messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error,
						                                                                                Strings.Error_UnknownModeForThisAction,
						                                                                                TestActionAddDevice.CFG_MODE, mode));
					}
				}
			} else {
				messages.Add(msg);
			}

			// Device identification messages are appended after the name, parent and mode
			// messages.
			ICollection<IMessage> msgs = TestActionBase.ValidateDeviceIdentificationFromConfig(action);
			if (msgs != null && msgs.Count > 0) {
				messages.AddRange(msgs);
			}

			return messages;
		}
	}
}
