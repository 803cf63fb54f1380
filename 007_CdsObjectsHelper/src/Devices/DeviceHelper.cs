/*
 * Switches a device's disable flag and creates device and module objects through the object
 * manager's device factory. The ObjectRef overload of SetDisable opens an editor through the
 * editor helper. That helper saves and commits once the callback returns normally. The editor
 * overload changes the object only when the flag differs.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Guids;
using CodeObject;
using CommunityToolkit.Diagnostics;
using CdsObjectsHelper.Editors;


namespace CdsObjectsHelper.Devices
{
	[TypeGuid("{48401a05-14de-4252-b504-acfaaa435643}")]
	public class DeviceHelper : IDeviceHelper
	{
		public void SetDisable(ObjectRef objectRef, bool disable)
		{
			// A missing object is skipped silently instead of opening an editor for it.
			if (!objectRef.Exists())
				return;
			AP.EditorHelper.TryModifyAndSaveDevice(
				objectRef: objectRef,
				execute: editor =>
				{
					SetDisable(editor, disable);
				});
		}

		public void SetDisable(IEditorDevice editor, bool disable)
		{
			Guard.IsNotNull(editor, nameof(editor));
			// Reads through the read-only object first, so an unchanged flag never requests the
			// object for modification, and the later Save then has nothing to write.
			if (editor.GetObject(modifiable: false).Disable != disable)
				editor.GetObject(modifiable: true).Disable = disable;
		}

		public IDeviceObject CreateDevice(IDeviceIdentification deviceIdentification)
			=> CreateDevice(deviceType: deviceIdentification.Type, deviceId: deviceIdentification.Id, deviceVersion: deviceIdentification.Version);

		public IDeviceObject CreateDevice(int deviceType, string deviceId, string deviceVersion)
		{
			Guard.IsNotNull(deviceType, nameof(deviceType));
			Guard.IsNotNull(deviceId, nameof(deviceId));
			Guard.IsNotNull(deviceVersion, nameof(deviceVersion));
			// The factory receives the arguments as strings in the order type, id, version. The
			// type is formatted with invariant culture, so 4096 becomes "4096" with no group
			// separators. The as cast yields null when the created object is not a device object.
			return AP.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.DeviceObjectFactoryGuid).Create(new string[] { deviceType.ToString(CultureInfo.InvariantCulture), deviceId, deviceVersion }) as IDeviceObject;
		}

		public IDeviceObject CreateModule(int deviceType, string deviceId, string deviceVersion, string moduleId)
		{
			Guard.IsNotNull(deviceType, nameof(deviceType));
			Guard.IsNotNull(deviceId, nameof(deviceId));
			Guard.IsNotNull(deviceVersion, nameof(deviceVersion));
			Guard.IsNotNull(moduleId, nameof(moduleId));
			// Same factory call, with the module id added as a fourth string.
			return AP.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.DeviceObjectFactoryGuid).Create(new string[] { deviceType.ToString(CultureInfo.InvariantCulture), deviceId, deviceVersion, moduleId }) as IDeviceObject;
		}
	}
}
