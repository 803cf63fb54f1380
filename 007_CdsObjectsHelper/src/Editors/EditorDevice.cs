/*
 * Adds connector and parameter navigation to an editor for a device object. A lookup goes from
 * connector id to the connector's host parameter set, then to the parameter, then along an
 * optional slash-separated path of sub-elements. It returns null as soon as any step is missing.
 * Writes compare against the read-only object first and ask for the modifiable object only when
 * the value actually changes.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;


namespace CdsObjectsHelper.Editors
{
	[TypeGuid("{1c39e6b4-673e-478d-9974-5f8847493546}")]
	public class EditorDevice : EditorObject<IDeviceObject>, IEditorDevice
	{
		#region Constructor / (public instance properties)

		public EditorDevice(int projectHandle, Guid objectGuid) : base(projectHandle, objectGuid)
		{ }

		#endregion Constructor / (public instance properties)


		/// <summary>
		/// Returns the first connector with the given id, or null when none matches. The modifiable
		/// flag decides whether the read-only or the modifiable object is walked.
		/// </summary>
		public IConnector GetConnector(int connectorId, bool modifiable = false)
			=> GetObject(modifiable)
				.Connectors
				.Cast<IConnector>()
				.Where(c => c.ConnectorId == connectorId)
				.FirstOrDefault();

		public IDataElement GetDataElement(int connectorId, long parameterId, string subelementPath = null, bool modifiable = false)
		{
			IParameter parameter = GetParameter(connectorId, parameterId, modifiable);
			if (parameter == null)
				return null;
			if (string.IsNullOrWhiteSpace(subelementPath))
				return parameter;
			IDataElement dataElement = parameter;
			// Example: path "a/b" moves to sub-element "a", then to its sub-element "b". If "b" is
			// absent, the whole lookup returns null rather than the partial element.
			string[] subelements = subelementPath.Split('/');
			foreach (string subelement in subelements)
				if (dataElement.SubElements.Contains(subelement))
					dataElement = dataElement[subelement];
				else
					return null;
			return dataElement;
		}

		public IParameter GetParameter(int connectorId, long parameterId, bool modifiable = false)
		{
			IConnector connector = GetConnector(connectorId, modifiable);
			if (connector == null)
				return null;
			IParameterSet parameters = connector.HostParameterSet;
			if (!parameters.Contains(parameterId))
				return null;
			return parameters.GetParameter(parameterId);
		}

		public string GetValue(int connectorId, long parameterId, string subelementPath = null)
			=> GetDataElement(connectorId, parameterId, subelementPath)?.Value;

		public bool SetValue(string value, int connectorId, long parameterId, string subelementPath = null)
		{
			bool result = TrySetDataElementValue(
				value: value,
				connectorId: connectorId,
				parameterId: parameterId,
				subelementPath: subelementPath,
				hasDataElement: out var hasDataElement);
			// Unlike TrySetValue, a missing element is an error here. A false result only means
			// the value was already equal.
			if (!hasDataElement)
				throw new InvalidOperationException(string.Format("Not found data-element for: ConnectorId={0}, ParameterId={1}, Path='{2}'.", connectorId, parameterId, subelementPath));
			return result;
		}

		public bool TrySetValue(string value, int connectorId, long parameterId, string subelementPath = null)
			=> TrySetDataElementValue(
				value: value,
				connectorId: connectorId,
				parameterId: parameterId,
				subelementPath: subelementPath,
				hasDataElement: out var _);

		private bool TrySetDataElementValue(string value, int connectorId, long parameterId, string subelementPath, out bool hasDataElement)
		{
			IDataElement dataElement = GetDataElement(
				connectorId: connectorId,
				parameterId: parameterId,
				subelementPath: subelementPath,
				modifiable: false);
			hasDataElement = dataElement != null;
			if (!hasDataElement)
				return false;
			// An equal value returns false without requesting the object for modification.
			if (dataElement.Value == value)
				return false;
			// The element is looked up again through the modifiable object, so the write lands on
			// the meta object that EditorObject.Save later hands to the object manager.
			dataElement = GetDataElement(
				connectorId: connectorId,
				parameterId: parameterId,
				subelementPath: subelementPath,
				modifiable: true);
			dataElement.Value = value;
			return true;
		}
	}
}
