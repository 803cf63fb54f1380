/*
 * Answers constraint queries, each taking a PLC identification first. Parent-child checks come in
 * three overloads, with the parent given as a device identification, an explicit connector or a
 * meta object stub. Each returns a bool and sets a separate acceptability flag through out, so
 * callers read both values. Relationship getters and the library and object checks follow the same
 * PLC-first pattern.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace DeviceService
{
	public interface IDeviceConstraintsService
	{
		bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification,
			IDeviceIdentification parentIdentification,
			IDeviceIdentification childIdentification,
			out bool parentChildAcceptable);

		bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification,
			IExplicitConnector explicitConnector,
			IDeviceIdentification childIdentification,
			out bool parentChildAcceptable);

		bool VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification,
			IMetaObjectStub parentStub,
			IDeviceIdentification childIdentification,
			out bool parentChildAcceptable);

		IDeviceRelationship GetDeviceRelationship(IDeviceIdentification plcIdentification, IDeviceIdentification parentIdentification);
		
		IConnectorRelationship GetConnectorRelationship(IDeviceIdentification plcIdentification, IExplicitConnector explicitConnector);

        /// <summary>
        /// The library check takes only a display name string, the same kind of input a
        /// MatchLibraryCriteria delegate receives.
        /// </summary>
        bool VerifyLibraryIsAvailableToPlc(IDeviceIdentification plcIdentification,
			string displayName);

		/// <summary>
		/// Object check keyed by a runtime type; like the parent-child checks, it returns a bool
		/// and sets a separate out flag.
		/// </summary>
		bool VerifyObjectRelationshipForPlc(IDeviceIdentification plcIdentification, 
			System.Type objectType,
			out bool objectAcceptable);

		ILibraryRelationship GetLibraryRelationship(IDeviceIdentification plcIdentification);
		
		IObjectRelationship GetObjectRelationship(IDeviceIdentification plcIdentification);
	}
}
