/*
 * Turns on verification of the boot application after creation for the application below a
 * controller's PLC logic. Process acts only on a root device. It finds the device's PLC logic
 * sub-object, then that object's application sub-object, and sets the flag through the object
 * manager. A missing object at any step ends processing without a change. Validate performs no
 * checks.
 */
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
	[TypeGuid("{C1563381-A983-4EAD-B698-EA07DE1B4145}")]
	internal class BootAppPropertiesHandler : IDeviceConfigHandler
	{
		public string OperationType { get { return "EnableVerifyBootAppAfterCreation"; } }

		public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
		{
			// apply the property on controller node only, not branch
			if (deviceObject.MetaObject.ParentObjectGuid != Guid.Empty)
			{
				return;
			}

			Guid plcLogicObjGuid = GetPLCLogicGuid(projectHandle, deviceObject.MetaObject.ObjectGuid);
			if (plcLogicObjGuid == Guid.Empty)
			{
				return;
			}

			Guid appObjGuid = GetApplicationObjectGuid(projectHandle, plcLogicObjGuid);
			if (appObjGuid == Guid.Empty)
			{
				return;
			}

			SetVerfyBootAppAfterCreationFlag(projectHandle, appObjGuid);
		}

		/// <summary>
		/// The application is fetched for modification and stored again with SetObject. The dirty
		/// flag is true only when the object exposes the settings interface and the flag was
		/// actually set.
		/// </summary>
		private void SetVerfyBootAppAfterCreationFlag(int projectHandle, Guid appObjGuid)
		{
			var dirty = false;
            IMetaObject appMetaObj = ObjectManager.GetObjectToModify(projectHandle, appObjGuid);
			var newApp = appMetaObj.Object as IOnlineApplicationObject5;
			if (newApp != null)
			{
				var newAppSetting = newApp.BootApplicationSettings as IBootApplicationSettings2;
				if (newAppSetting != null)
				{
					newAppSetting.VerifyBootApplicationAfterCreation = true;
					dirty = true;
				}
			}

			if (appMetaObj != null)
			{
				ObjectManager.SetObject(appMetaObj, dirty);
			}
		}

		protected IObjectManager20 ObjectManager { get { return APEnvironment.ObjectMgr; } }

		private Guid GetApplicationObjectGuid(int projectHandle, Guid plcLogicGuid)
		{
			return GetObjectGuid<IApplicationObject>(projectHandle, plcLogicGuid);
		}

		private Guid GetPLCLogicGuid(int projectHandle, Guid deviceObjGuid)
		{
			return GetObjectGuid<IPlcLogicObject>(projectHandle, deviceObjGuid);
		}

		/// <summary>
		/// Searches only the direct sub-objects of objectGuid, in SubObjectGuids order, and returns
		/// the first whose object type is assignable to T. Guid.Empty means nothing matched, which
		/// the callers treat as the signal to stop.
		/// </summary>
		private Guid GetObjectGuid<T>(int projectHandle, Guid objectGuid) where T : IObject
		{
			foreach (Guid subObjectGuid in ObjectManager.GetMetaObjectStub(projectHandle, objectGuid).SubObjectGuids)
            {
                IMetaObjectStub subObject = ObjectManager.GetMetaObjectStub(projectHandle, subObjectGuid);
				if (typeof(T).IsAssignableFrom(subObject.ObjectType))
				{
					return subObject.ObjectGuid;
				}
			}

			return Guid.Empty;
		}

		public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
		{
		}
	}
}
