using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
    /// <summary>
    /// Relationship between a <see cref="DeviceConstraints">device(1.x) and it's includes</see>
    /// </summary>
    public class DeviceConstraints : IDeviceConstraints
    {
        #region Declaration

        /// <summary>
        /// Criteria the PLC identification must meet; every verification fails when it does not
        /// match.
        /// </summary>
        private readonly MatchDeviceCriteria _plcMatch;
        private readonly IDeviceRelationship[] _deviceRelationships;
        private readonly IConnectorRelationship[] _connectorRelationships;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConstraints"/> class.
        /// </summary>
        /// <param name="matchPlc">Matching criteria of an outer device.</param>
        /// <param name="deviceRelationships">Device relationships to be used in this context</param>
        /// <param name="libraryRelationship">Library relationship to be used in this context</param>
        /// <param name="objectRelationship">Object relationship to be used in this context</param>
        /// <exception cref="ArgumentNullException">matchDevice parameter is null</exception>
        public DeviceConstraints(
            MatchDeviceCriteria matchPlc,
            IEnumerable<IDeviceRelationship> deviceRelationships = null,
            ILibraryRelationship libraryRelationship = null,
            IObjectRelationship objectRelationship = null)
        {
            if (matchPlc == null)
                throw new ArgumentNullException(nameof(matchPlc));

            _plcMatch = matchPlc;
            // A null sequence becomes an empty array, so lookups return null instead of throwing.
            // The sequence is copied once, so later changes to the caller's collection are not
            // seen.
            _deviceRelationships = deviceRelationships?.ToArray() ?? Array.Empty<IDeviceRelationship>();
            // This overload has no connector relationships, so GetConnectorRelationship always
            // returns null for constraints built here.
            _connectorRelationships = Array.Empty<IConnectorRelationship>();

            // A missing library or object relationship defaults to one accepting any library or
            // any object. Constraints without explicit rules therefore restrict nothing in those
            // areas.
            LibraryRelationship = libraryRelationship ?? AP.LibraryConstraintsFactory.CreateRelationship(AP.LibraryConstraintsFactory.DefaultFilterAnyLibrary);
            ObjectRelationship = objectRelationship ?? AP.ObjectConstraintsFactory.CreateRelationship(AP.ObjectConstraintsFactory.DefaultFilterAnyObject);
        }

        /// <summary>
        /// Same as the overload above, but it also takes connector relationships, which are copied
        /// to an array or treated as empty when null.
        /// </summary>
        public DeviceConstraints(
            MatchDeviceCriteria matchPlc,
            IEnumerable<IDeviceRelationship> deviceRelationships = null,
            IEnumerable<IConnectorRelationship> connectorRelationships = null,
            ILibraryRelationship libraryRelationship = null,
            IObjectRelationship objectRelationship = null)
        {
            if (matchPlc == null)
                throw new ArgumentNullException(nameof(matchPlc));

            _plcMatch = matchPlc;
            _deviceRelationships = deviceRelationships?.ToArray() ?? Array.Empty<IDeviceRelationship>();
            _connectorRelationships = connectorRelationships?.ToArray() ?? Array.Empty<IConnectorRelationship>();

            LibraryRelationship = libraryRelationship ?? AP.LibraryConstraintsFactory.CreateRelationship(AP.LibraryConstraintsFactory.DefaultFilterAnyLibrary);
            ObjectRelationship = objectRelationship ?? AP.ObjectConstraintsFactory.CreateRelationship(AP.ObjectConstraintsFactory.DefaultFilterAnyObject);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Library relationship to be used in this context
        /// </summary>
        public ILibraryRelationship LibraryRelationship { get; private set; }

        /// <summary>
        /// Object relationship to be used in this context
        /// </summary>
        public IObjectRelationship ObjectRelationship { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Checks if the PLC identification matches.
        /// </summary>
        /// <param name="plcIdentification">PLC identification</param>
        /// <returns></returns>
        public Boolean MatchPlc(IDeviceIdentification plcIdentification)
        {
            return _plcMatch(plcIdentification);
        }

        /// <summary>
        /// Get device relationship for a specified device (parent)
        /// </summary>
        /// <param name="deviceIdentification">Device identification</param>
        /// <returns><see cref="IDeviceRelationship"/> instance</returns>
        public IDeviceRelationship GetDeviceRelationship(IDeviceIdentification deviceIdentification)
        {
            // Relationships are checked in the order they were given, and only the first match
            // counts. An earlier, broader relationship hides any later, more specific one for the
            // same parent.
            return _deviceRelationships
                .Where(r => r.MatchDevice(deviceIdentification))
                .FirstOrDefault();
        }

        /// <summary>
        /// Get connector relationship for the specified connector
        /// </summary>
        /// <param name="explicitConnector">Explicit connector to check</param>
        /// <returns><see cref="IConnectorRelationship"/> instance</returns>
        public IConnectorRelationship GetConnectorRelationship(IExplicitConnector explicitConnector)
        {
            // First match wins here too; with no connector relationships the result is always
            // null.
            return _connectorRelationships
                .Where(r => r.MatchConnector(explicitConnector))
                .FirstOrDefault();
        }

        /// <summary>
        /// Verifies the parent child relationship for PLC.
        /// </summary>
        /// <param name="plcIdentification">The PLC identification.</param>
        /// <param name="parentIdentification">The parent identification.</param>
        /// <param name="childIdentification">The child identification.</param>
        /// <param name="parentChildAcceptable">if set to <c>true</c> [parent child acceptable].</param>
        /// <returns>returns true if the relationship could be verified it also sets the acceptable variable</returns>
        public Boolean VerifyParentChildRelationshipForPlc(IDeviceIdentification plcIdentification, IDeviceIdentification parentIdentification,
            IDeviceIdentification childIdentification, out Boolean parentChildAcceptable)
        {
            // Any null identification yields an unverified result with the pair marked not
            // acceptable.
            if (plcIdentification == default(IDeviceIdentification) || parentIdentification == default(IDeviceIdentification) || childIdentification == default(IDeviceIdentification))
            {
                parentChildAcceptable = false;
                return false;
            }
            // For a PLC these constraints do not cover, the return value is false, meaning the
            // check does not apply here. It does not mean the pair is rejected.
            if (!_plcMatch(plcIdentification))
            {
                parentChildAcceptable = false;
                return false;
            }

            var deviceRelationship = this.GetDeviceRelationship(parentIdentification);

            // A parent with no relationship is likewise unverified rather than rejected, so
            // callers must read the return value before parentChildAcceptable.
            if (deviceRelationship == null)
            {
                parentChildAcceptable = false;
                return false;
            }

            var deviceInclude = deviceRelationship.Filter.GetInclude(childIdentification);

            // Once verified, the pair is acceptable exactly when the parent's filter yields an
            // include for the child.
            parentChildAcceptable = deviceInclude != null;
            return true;
        }

        #endregion
    }
}
