/*
 * Builds the constraint graph in layers. Match delegates go into includes, includes into filters,
 * filters into device or connector relationships, and relationships into a constraints set keyed
 * by a PLC match. Default properties supply ready-made any-device and any-connector pieces, so
 * callers can skip building their own.
 */
using PELTELOR.ElreVia.Core.Device;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DeviceService
{
	public interface IDeviceConstraintsFactory
	{
		IDeviceConstraints CreateConstraints(MatchDeviceCriteria matchPlc,
			IEnumerable<IDeviceRelationship> deviceRelationships = null,
			ILibraryRelationship libraryRelationship = null,
			IObjectRelationship objectRelationship = null);

		/// <summary>
		/// Overload that also takes connector relationships. Pass library or object relationships
		/// by name or with care, since the third positional parameter differs between the two
		/// overloads.
		/// </summary>
		IDeviceConstraints CreateConstraints(MatchDeviceCriteria matchPlc,
			IEnumerable<IDeviceRelationship> deviceRelationships = null,
			IEnumerable<IConnectorRelationship> connectorRelationships = null,
			ILibraryRelationship libraryRelationship = null,
			IObjectRelationship objectRelationship = null);

		IDeviceRelationship CreateRelationship(MatchDeviceCriteria matchDevice, IDeviceFilter filter);

		IConnectorRelationship CreateConnectorRelationship(MatchConnectorCriteria matchDevice, IDeviceFilter filter);

		IDeviceFilter CreateFilter(IEnumerable<IDeviceInclude> includes, int? maxChildrenCount = null);

		IDeviceInclude CreateInclude(IEnumerable<XElement> includeElement, MatchDeviceCriteria matchDevice, int? maxCount = null);

		IDeviceInclude CreateInclude(MatchConnectorCriteria matchConnector);

		IDeviceFilter DefaultFilterAnyDevice { get; }

		IDeviceInclude DefaultIncludeAnyDevice { get; }

		IDeviceInclude DefaultIncludeAnyConnector { get; }
	}
}
