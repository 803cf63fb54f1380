/*
 * Base for managers that register object events once all system instances are available, plus a
 * helper that loads an object only when it is a device. WatchpointManager keeps online watches
 * paired with their change handlers. It fires each handler at once when a value is already
 * readable. It releases all watches together and reads typed values that fall back to defaults.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorASInterface;


namespace PELTELOR.ElreVia.DeviceEditor.Util {
	public abstract class DeviceObjectManager : ISystemInstanceRequiresInitialization {

		/// <summary>
		/// Calls RegisterObjectEvents at the point where every system instance exists.
		/// </summary>
		public void OnAllSystemInstancesAvailable() {
			RegisterObjectEvents();
		}
		#region register device events
		protected abstract void RegisterObjectEvents();
		#endregion

		#region utilities...
		/// <summary>
		/// Checks the stub's type first, so non-device objects are never loaded. Returns null when
		/// the object is not a device or cannot be read.
		/// </summary>
		public static IDeviceObject GetDevice(ObjectEventArgs e) {
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub (e.ProjectHandle, e.ObjectGuid);

			if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType)) {
			IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
				if (meta != null) {
					if (typeof(IDeviceObject).IsAssignableFrom(meta.Object.GetType ())) {
						return meta.Object as IDeviceObject;
					}
				}
			}
			return null;
		}
		#endregion

	}

	internal class WatchpointManager {
		/// <summary>
		/// Keeps the handler with each reference so RemoveWatchpoints can detach exactly what was
		/// attached.
		/// </summary>
		Dictionary<IOnlineVarRef, OnlineVarRefEventHandler> onlineRefs = new Dictionary<IOnlineVarRef, OnlineVarRefEventHandler>();
		
		#region watchpoints
		/// <summary>
		/// A null or unwatchable parameter creates nothing. Otherwise the handler is attached, and
		/// it runs at once when the reference is already Ok, so the caller gets the current value
		/// without waiting for a change.
		/// </summary>
		internal void CreateWatchpoint(IParameter param, OnlineVarRefEventHandler changeHandler) {
			IOnlineVarRef onlineRef;
			if ( null != (onlineRef = CreateOnlineRef(param)))   {
				onlineRef.Changed += changeHandler;
				onlineRefs[onlineRef] = changeHandler;
				if (onlineRef.State == VarRefState.Ok) {
					changeHandler(onlineRef);
				}
			}
		}
		/// <summary>
		/// Detaches, releases and forgets all watches; calling it twice is harmless because the
		/// dictionary is then empty.
		/// </summary>
		internal void RemoveWatchpoints() {
			foreach (IOnlineVarRef varRef in onlineRefs.Keys) {
				varRef.Changed -= onlineRefs[varRef];
				varRef.Release();
			}
			onlineRefs.Clear();
		}
		#endregion

		#region access to watch values
		/// <summary>
		/// Returns default(T) unless the reference is Ok and the value's runtime type is exactly T;
		/// an int value read as long gives 0.
		/// </summary>
		internal T GetValue<T>(IOnlineVarRef varRef) {
			if (varRef.State == VarRefState.Ok) {
				if (varRef.Value.GetType() == typeof(T)) {
					return (T) varRef.Value;
				}
			}
			return default(T);
		}
		/// <summary>
		/// When the reference is not Ok or its value is not an object array, length is still 0, so
		/// an empty array is returned. Otherwise each element is cast to T, which throws if an
		/// element is not a T.
		/// </summary>
		public T[] GetArray<T>(IOnlineVarRef varRef) {
			int length = 0;
			if (varRef.State == VarRefState.Ok) {
				if (varRef.Value is object[]) {
					object[] a = (object[]) varRef.Value;
					length = a.Length;
					return Array.ConvertAll(a, o => { return (T) o; });
				}
			}
			return new T[length];
		}
		#endregion

		#region create watch variables
		/// <summary>
		/// Returns null for a null parameter, one that is not an IDataElement2, or one that cannot
		/// be watched.
		/// </summary>
		IOnlineVarRef CreateOnlineRef(IParameter param) {
			if (param != null) {
				IDataElement2 de = param as IDataElement2;
				if (de != null && de.CanWatch) {
					return de.CreateWatch();
				}
			}
			return null;
		}
		#endregion
	}
}
