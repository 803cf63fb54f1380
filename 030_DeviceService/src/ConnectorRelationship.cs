using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
    /// <summary>
    /// The device connector relationships are defined using this class.
    /// This relationship defines target devices (children) allowed to be plugged to the defined connector.
    /// </summary>
    class ConnectorRelationship : IConnectorRelationship
    {
        #region Declaration

        /// <summary>
        /// Criteria used to match connector.
        /// </summary>
        private readonly MatchConnectorCriteria _matchConnector;

        /// <summary>
        /// Filter of devices allowed on this or these connector(s).
        /// </summary>
        private readonly IDeviceFilter _filter;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorRelationship"/> class.
        /// </summary>
        /// <param name="matchConnector">The match connector criteria.</param>
        /// <param name="filter">The device filter.</param>
        /// <exception cref="ArgumentNullException">matchConnector;matchConnector</exception>
        public ConnectorRelationship(MatchConnectorCriteria matchConnector, IDeviceFilter filter)
        {
            // The connector criteria is required because MatchConnector invokes it directly; there
            // is no default for it, unlike the filter.
            if (matchConnector == null) throw new ArgumentNullException(nameof(matchConnector));

            _matchConnector = matchConnector;
            // A null filter falls back to the shared any-device filter, so Filter is never null
            // and MatchChild needs no null check.
            _filter = filter ?? AP.DeviceConstraintsFactory.DefaultFilterAnyDevice;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the device filter.
        /// </summary>
        public IDeviceFilter Filter => _filter;

        #endregion

        #region Methods

        /// <summary>
        /// Checks if the connector matches.
        /// </summary>
        /// <param name="explicitConnector">The explicit connector.</param>
        public Boolean MatchConnector(IExplicitConnector explicitConnector)
        {
            // The criteria delegate decides alone; this class adds no extra condition on the
            // connector.
            return _matchConnector(explicitConnector);
        }

        /// <summary>
        /// Checks if the device matches.
        /// </summary>
        /// <param name="childIdentification">The child device identification.</param>
        public Boolean MatchChild(IDeviceIdentification childIdentification)
        {
            // A child is accepted when any include of the filter returns a rule for it; a null
            // include means the child is rejected.
            return (Filter.GetInclude(childIdentification) != null);
        }

        #endregion
    }
}
