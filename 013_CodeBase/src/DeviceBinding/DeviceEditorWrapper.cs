using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CodeBase.Extensions;
using CodeBase.Helper;
using CodeBase.Objects;
using NetExtensions;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;


namespace CodeBase.DeviceBinding
{
	/// <summary>
	/// Provides 25.0 features for parameter access independent on setting type and with per parameter undo-support.
	/// </summary>
	public class DeviceEditorWrapper : IEditor
	{
		private readonly IEditor _editorWrapped;
		/// <summary>
		/// Initializes an new instance of the <see cref="DeviceEditorWrapper"/> class.
		/// </summary>
		public DeviceEditorWrapper(int projectHandle, Guid objectGuid)
			: this(SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid))
		{
		}


		/// <summary>
		/// Initializes an new instance of the <see cref="DeviceEditorWrapper"/> class.
		/// </summary>
		public DeviceEditorWrapper(IMetaObject deviceMetaObject)
			: this(new InnerEditor(deviceMetaObject))
		{
		}


		/// <summary>
		/// Initializes an new instance of the <see cref="DeviceEditorWrapper"/> class.
		/// </summary>
		public DeviceEditorWrapper(IEditor editorWrapped)
		{
			// A wrapped editor is required, because every member delegates to it.
			if (editorWrapped == null)
			{
				throw new ArgumentNullException("editorWrapped");
			}

			this._editorWrapped = editorWrapped;
		}


		/// <summary>
		/// Gets the project handle from device to edit.
		/// </summary>
		public int ProjectHandle
		{
			get { return _editorWrapped.ProjectHandle; }
		}


		/// <summary>
		/// Gets GUID of device to edit device.
		/// </summary>
		public Guid ObjectGuid
		{
			get { return _editorWrapped.ObjectGuid; }
		}


		/// <summary>
		/// Return true, if object in <see cref="IEditor.GetObjectToRead"/>  is to modify.
		/// </summary>
		public bool IsToModify
		{
			// Asks the current read object. Once GetObjectToModify has swapped in a writable
			// object, this reports true.
			get { return GetObjectToRead().IsToModify; }
		}


		/// <summary>
		/// Gets data element of parameter with option to specify a subelement.
		/// </summary>
		/// <param name="connector">Connector object containing parameter and data element.</param>
		/// <param name="parameterId">Id of parameter with specified data element.</param>
		/// <param name="subElement">Optional subelement or <c>null</c>.</param>
		/// <returns>
		/// Returns data element or <c>null</c> depending on parameters existence in <paramref name="connector"/>.
		/// Returns subelement <paramref name="subElement"/> from data element if defined and exists in data element or returns <c>null</c>.
		/// </returns>
		public static IDataElement GetDataElement(IConnector connector, long parameterId, string subElement = null)
		{
			// A missing parameter yields null rather than an exception.
			if (connector.HostParameterSet.Contains(parameterId))
			{
				return GetDataElement(connector.HostParameterSet.GetParameter(parameterId), subElement);
			}

			return null;
		}


		/// <summary>
		/// Gets data element of parameter with subelement.
		/// </summary>
		/// <param name="parameter">Parameter with specified data element.</param>
		/// <param name="subElement">Optional subelement or <c>null</c>.</param>
		/// <returns>
		/// Returns data element or <c>null</c> depending on existence in <paramref name="parameter"/>.
		/// Returns subelement <paramref name="subElement"/> from data element if defined and exists in data element or returns <c>null</c>.
		/// </returns>
		public static IDataElement GetDataElement(IParameter parameter, string subElement = null)
		{
			// The path is only followed for structured parameters with a non-blank path. Otherwise
			// the parameter itself is returned and the path is ignored. For example, "a/b" is
			// split into two names and each name descends one level.
			if (parameter != null && parameter.HasSubElements && !String.IsNullOrWhiteSpace(subElement))
			{
				var pathes = subElement.Split('/');

				IDataElement dataElement = parameter;
				foreach (var path in pathes)
				{
					// The indexer decides what happens for an unknown name. Null is not checked
					// between steps.
					dataElement = dataElement.SubElements[path];
				}

				return dataElement;
			}

			return parameter;
		}


		/// <summary>
		/// Returns the value of a device data element.
		/// </summary>
		/// <param name="paramRef">
		/// Parameter reference with numeric parameter ID and path to sub element (might be <c>null</c>).
		/// </param>
		/// <returns>
		/// null if data element doesn't exists, otherwise element value.
		/// </returns>
		public string GetDataElementValue(ParameterReference paramRef)
		{
			// Always reads through a read-only object, so reading never opens the device for
			// write.
			return GetDataElement(paramRef, false)?.Value;
		}


		/// <summary>
		/// Sets the value of a device data element.
		/// </summary>
		/// <param name="value">Value to set.</param>
		/// <param name="paramRef">Referenze to ParameterSet.</param>
		public void SetDataElementValue(string value, ParameterReference paramRef)
		{
			SetDataElementValue(value, paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath);
		}


		/// <summary>
		/// Sets the value of a device data element.
		/// </summary>
		/// <param name="value">Value to set.</param>
		public void SetDataElementValue(string value, int connectorId, long parameterId, string subElementPath = null)
		{
			// The value is compared ordinally against the read-only object. An unchanged value is
			// skipped unless the object is already writable, which avoids opening it for write and
			// creating an undo step. GetDataElement returning null would throw here.
			if (IsToModify || !StringComparer.Ordinal.Equals(GetDataElement(connectorId, parameterId, subElementPath, false).Value, value))
			{
				// Requests the element from a writable object. This opens the device for
				// modification on the first real change.
				GetDataElement(connectorId, parameterId, subElementPath, true).Value = value;
			}
		}


		/// <summary>
		/// Returns true, if the data element exists.
		/// </summary>
		public bool ContainsParameter(ParameterReference paramRef)
		{
			// Checks only the parameter itself and ignores SubElementPath, unlike
			// ContainsDataElement.
			return GetParameter(paramRef) != null;
		}


		/// <summary>
		/// Returns true, if the data element exists.
		/// </summary>
		public bool ContainsDataElement(ParameterReference paramRef)
		{
			return GetDataElement(paramRef, false) != null;
		}


		/// <summary>
		/// Returns device metaobject ready to edit.
		/// When is needed to change metaobject, this operation is automatical.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			var obj = _editorWrapped.GetObjectToRead();
			// Only switches to a writable object when the current one is read-only. This keeps any
			// pending edits on an already writable object.
			if (obj.IsToModify == false)
			{
				obj = _editorWrapped.GetObjectToModify();
			}

			return obj;
		}


		/// <summary>
		/// Returns device meta object in the project. The meta object is a device object. The meta object is opened for read. The editor decides when it is necessary to reload the metaobject.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			return _editorWrapped.GetObjectToRead();
		}


		/// <summary>
		/// Causes the editor to be reloaded after the original device object has been modified and saved in a different way.
		/// </summary>
		public void Reload()
		{
			_editorWrapped.Reload();
		}


		/// <summary>
		/// Saves the editor meta object to the project. It ends the operation which has been started by the constructor or SetObject.
		/// </summary>
		/// <param name="bCommit">
		/// True: The changes to the object are directly committed to the project.
		///       The undo history is destroyed and cannot be undone.
		/// False: The object is set with the changes to the original meta object.
		///        The undo history is maintained and can be undone.
		/// </param>
		public void Save(bool bCommit)
		{
			_editorWrapped.Save(bCommit);
		}


		/// <summary>
		/// Sets the related project and meta object, for this the reference to the object should be retrieved.
		/// Opens the project and object for write. Before any command is issued to this object, the method Save has to be called.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_editorWrapped.SetObject(nProjectHandle, objectGuid);
		}


		/// <summary>
		/// Returns a metaobject.
		/// </summary>
		/// <param name="isToModify">Set to true if object need to modify, otherwise metaobject is opened read-only.</param>
		/// <remarks>
		/// Normally metaobject returned from this method is device metaobject.
		/// Use <see cref="GetDeviceObject"/>, if device metaobject is needed.
		/// </remarks>
		public IMetaObject GetMetaObject(bool isToModify = false)
		{
			if (isToModify == false)
			{
				return GetObjectToRead();
			}
			else
			{
				return GetObjectToModify();
			}
		}


		/// <summary>
		/// Returns device object. The device object is a metaobject.
		/// </summary>
		/// <param name="isToModify">Set to true if object need to modify, otherwise metaobject is opened read-only.</param>
		public IDeviceObject GetDeviceObject(bool isToModify = false)
		{
			// Cast here is an extension from the imported namespaces, not Enumerable.Cast.
			return GetMetaObject(isToModify).Cast<IDeviceObject>();
		}


		/// <summary>
		/// Gets connector from device. The meta object is a device object. The meta object is opened for read. The editor decides when it is necessary to reload the metaobject.
		/// </summary>
		/// <param name="connectorId">Id of the connector to get.</param>
		/// <param name="isToModify">Set to true if connector shall be modifiable.</param>
		/// <returns>Returns connector object.</returns>
		public IConnector GetConnector(int connectorId, bool isToModify = false)
		{
			// Looks the connector up by its ID in the read or writable object. The helper decides
			// what is returned when no ID matches.
			return DeviceBindHelper.GetConnector(GetMetaObject(isToModify), c => c.ConnectorId == connectorId);
		}


		/// <summary>
		/// Returns data element from metaobject existing in object to edit.
		/// </summary>
		/// <param name="paramRef">Reference to parameter to get.</param>
		/// <param name="isToModify">Set to true if object need to modify, otherwise metaobject is opened read-only.</param>
		public IDataElement GetDataElement(ParameterReference paramRef, bool isToModify = false)
		{
			return GetDataElement(paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath, isToModify);
		}


		/// <summary>
		/// Returns basetype of data element from metaobject.
		/// </summary>
		/// <param name="paramRef">Reference to parameter to get.</param>
		/// <returns>Returns basetype or null if data element doesn't exists.</returns>
		/// <remarks>Some basetypes are not supported from <see cref="ParamValueType"/>, but this method supports all basetypes from device.</remarks>
		public string GetDataElementBaseType(ParameterReference paramRef)
		{
			IDataElement dataElement = GetDataElement(paramRef, false);

			if (dataElement == null)
			{
				return null;
			}

			return (dataElement as IDataElement2)?.BaseType;
		}


		/// <summary>
		/// Returns parameter type (like <see cref="DeviceParamTypes.IEC61131_3Type"/> or <see cref="DeviceParamTypes.ManufacturerSpecific"/>).
		/// </summary>
		public string GetParameterType(ParameterReference paramRef)
		{
			// Parameters that are not IParameter10 report no type, the same as missing ones.
			var parameter = GetParameter(paramRef) as IParameter10;
			if (parameter == null)
			{
				return null;
			}

			return parameter.ParamType;
		}


		private IParameter GetParameter(ParameterReference paramRef)
		{
			// Uses no sub-element path, so this always returns the top-level parameter.
			return GetDataElement(GetConnector(paramRef.ConnectorId, false), paramRef.ParameterId) as IParameter;
		}


		private IDataElement GetDataElement(int connectorId, long parameterId, string subElementPath, bool isToModify = false)
		{
			return GetDataElement(GetConnector(connectorId, isToModify), parameterId, subElementPath);
		}


		/// <summary>
		/// A minimal editor that caches one metaobject. Null means it must be fetched again on the
		/// next access.
		/// </summary>
		private class InnerEditor : IEditor
		{
			private IMetaObject _metaObject;
			/// <summary>
			/// Initializes an new instance of the <see cref="InnerEditor"/> class.
			/// </summary>
			public InnerEditor(IMetaObject metaObject)
			{
				ProjectHandle = metaObject.ProjectHandle;
				ObjectGuid = metaObject.ObjectGuid;

				_metaObject = metaObject;
			}


			public int ProjectHandle { get; private set; }


			public Guid ObjectGuid { get; private set; }


			/// <summary>
			/// Returns device meta object in the project.
			/// The meta object is a device object.
			/// The meta object is opened for read. The editor decides when it is necessary to reload the metaobject.
			/// </summary>
			public IMetaObject GetObjectToRead()
			{
				// The object is fetched again only after Reload or Save has cleared it.
				if (_metaObject == null)
				{
					_metaObject = SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
				}

				return _metaObject;
			}


			/// <summary>
			/// Returns device meta object in the project.
			/// The meta object is a device object.
			/// The meta object is opened for write.
			/// </summary>
			public IMetaObject GetObjectToModify()
			{
				// A read-only cached object is replaced by a writable one. This drops the
				// read-only instance.
				if (_metaObject == null || _metaObject.IsToModify == false)
				{
					_metaObject = SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
				}

				return _metaObject;
			}


			/// <summary>
			/// Causes the editor to be reloaded after the original device object has been modified and saved in a different way.
			/// </summary>
			public void Reload()
			{
				_metaObject = null;
			}


			/// <summary>
			/// Saves the editor meta object to the project. It ends the operation which has been started by the constructor or SetObject.
			/// </summary>
			/// <param name="commit">
			/// True: The changes to the object are directly committed to the project.
			///       The undo history is destroyed and cannot be undone.
			/// False: The object is set with the changes to the original meta object.
			///        The undo history is maintained and can be undone.
			/// </param>
			public void Save(bool commit)
			{
				// Does nothing unless a writable object is held. After Save the object is cleared,
				// so the next read fetches the saved state.
				if (_metaObject != null && _metaObject.IsToModify)
				{
					SystemInstances.ObjectMgr.SetObject(_metaObject, commit, this);
					_metaObject = null;
				}
			}


			/// <summary>
			/// Sets the related project and meta object, for this the reference to the object should be retrieved. Opens the project and object for write. Before any command is issued to this object, the method Save has to be called.
			/// </summary>
			public void SetObject(int projectHandle, Guid objectGuid)
			{
				// The identity changes here and the cached object is replaced by the new object,
				// opened for write.
				this.ProjectHandle = projectHandle;
				this.ObjectGuid = objectGuid;
				_metaObject = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
			}
		}
	}
}
