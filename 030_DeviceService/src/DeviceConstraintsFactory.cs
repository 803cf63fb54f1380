using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
    /// <summary>
    /// See the device relationship intentions.
    /// </summary>
    [TypeGuid("{639ef6dd-0120-4343-a8aa-ff76b001bb0f}")]
    public class DeviceConstraintsFactory : IDeviceConstraintsFactory
    {
        #region Declaration

        /// <summary>
        /// The defaults are created lazily through AP rather than this, so they are built by the
        /// shared factory instance; the first access also needs the match factories to be injected.
        /// </summary>
        private static readonly Lazy<IDeviceInclude> LazyDefaultIncludeAnyDevice = new Lazy<IDeviceInclude>(() =>
        {
            var matchDevice = AP.MatchDeviceFactory.DefaultMatchAnyDevice;
            // An empty interface sequence gives the include no interface names.
            return AP.DeviceConstraintsFactory.CreateInclude(XElement.EmptySequence, matchDevice);
        });

        private static readonly Lazy<IDeviceInclude> LazyDefaultIncludeAnyConnector = new Lazy<IDeviceInclude>(() =>
        {
            var matchConnector = AP.MatchConnectorFactory.DefaultMatchAnyConnector;
            return AP.DeviceConstraintsFactory.CreateInclude(matchConnector);
        });

        /// <summary>
        /// This depends on the any-device include above, so first use of the filter also creates
        /// that include.
        /// </summary>
        private static readonly Lazy<IDeviceFilter> LazyDefaultFilterAnyDevice = new Lazy<IDeviceFilter>(() =>
        {
            var deviceInclude = AP.DeviceConstraintsFactory.DefaultIncludeAnyDevice;
            return AP.DeviceConstraintsFactory.CreateFilter(new[] { deviceInclude });
        });

        #endregion

        #region Properties

        /// <summary>
        /// Filter instance for any device.
        /// </summary>
        public IDeviceFilter DefaultFilterAnyDevice => LazyDefaultFilterAnyDevice.Value;

        /// <summary>
        /// Include instance for any device.
        /// </summary>
        public IDeviceInclude DefaultIncludeAnyDevice => LazyDefaultIncludeAnyDevice.Value;

        /// <summary>
        /// Include instance for any connector.
        /// </summary>
        public IDeviceInclude DefaultIncludeAnyConnector => LazyDefaultIncludeAnyConnector.Value;

        #endregion

        #region Methods

        /// <summary>
        /// Create a new device relationship used by checkers and iterators.
        /// </summary>
        /// <param name="matchPlc">Matching criteria of an outer device.</param>
        /// <param name="deviceRelationships">Device relationships to be used in this context</param>
        /// <param name="libraryRelationship">Library relationship to be used in this context</param>
        /// <param name="objectRelationship">Object relationship to be used in this context</param>
        /// <returns><see cref="IDeviceConstraints"/> instance</returns>
        public IDeviceConstraints CreateConstraints(
            MatchDeviceCriteria matchPlc,
            IEnumerable<IDeviceRelationship> deviceRelationships = null,
            ILibraryRelationship libraryRelationship = null,
            IObjectRelationship objectRelationship = null)
        {
            // The overload without connectors leaves connector lookups always empty.
            return new DeviceConstraints(matchPlc, deviceRelationships, libraryRelationship, objectRelationship);
        }

        public IDeviceConstraints CreateConstraints(
            MatchDeviceCriteria matchPlc,
            IEnumerable<IDeviceRelationship> deviceRelationships = null,
            IEnumerable<IConnectorRelationship> connectorRelationships = null,
            ILibraryRelationship libraryRelationship = null,
            IObjectRelationship objectRelationship = null)
        {
            return new DeviceConstraints(matchPlc, deviceRelationships, connectorRelationships, libraryRelationship, objectRelationship);
        }

        /// <summary>
        /// Create a new device relationship used by checkers and iterators.
        /// </summary>
        /// <param name="matchDevice">Matching criteria of an inner device.</param>
        /// <param name="filter">Include rules of inner devices with inner category.</param>
        /// <returns><see cref="IDeviceRelationship"/> instance</returns>
        public IDeviceRelationship CreateRelationship(MatchDeviceCriteria matchDevice, IDeviceFilter filter)
        {
            return new DeviceRelationship(matchDevice, filter);
        }

        /// <summary>
        /// Create a new connector relationship used by checkers and iterators.
        /// </summary>
        /// <param name="matchConnector">The match connector criteria.</param>
        /// <param name="filter">The device filter.</param>
        /// <returns><see cref="IConnectorRelationship"/> instance</returns>
        public IConnectorRelationship CreateConnectorRelationship(MatchConnectorCriteria matchConnector, IDeviceFilter filter)
        {
            return new ConnectorRelationship(matchConnector, filter);
        }

        /// <summary>
        /// Create a new filter containing include rules of inner devices with inner category.
        /// </summary>
        /// <param name="includes">Include rules of this filter.</param>
        /// <param name="maxChildrenCount">Max children count used with default include</param>
        /// <returns><see cref="IDeviceFilter"/> instance</returns>
        public IDeviceFilter CreateFilter(IEnumerable<IDeviceInclude> includes, Int32? maxChildrenCount = null)
        {
            // The maximum children count applies to the default include; null leaves it unset.
            return new DeviceFilter(includes, maxChildrenCount);
        }

        /// <summary>
        /// Create an include rule with specified device constraints.
        /// </summary>
        /// <param name="interfacesElements">Device interface file names</param>
        /// <param name="matchDevice">Matching criteria of a device.</param>
        /// <param name="maxCount">Max children count used on this include rule</param>
        /// <returns><see cref="IDeviceInclude"/> instance</returns>
        public IDeviceInclude CreateInclude(IEnumerable<XElement> interfacesElements, MatchDeviceCriteria matchDevice, Int32? maxCount = null)
        {
            var interfaces = new List<string>();

            // Comparing with EmptySequence only skips the shared empty instance, but an empty
            // enumeration from elsewhere gives the same empty result through the loops.
            if (interfacesElements != XElement.EmptySequence && interfacesElements != null)
            {
                foreach (var ie in interfacesElements)
                {
                    // Only direct Interface children of each element are read; deeper Interface
                    // elements are ignored.
                    foreach (var i in ie.XPathSelectElements("./Interface"))
                    {
                        // Every Interface element must carry a Name attribute, because a missing
                        // one makes Attribute return null and the Value access throw.
                        var nameAttribute = i.Attribute("Name");
                        interfaces.Add(nameAttribute.Value);
                    }
                }
            }

            // Names keep document order and duplicates are kept. For example, two elements holding
            // A,B and B give the array A, B, B.
            return new DeviceInclude(interfaces.ToArray(), matchDevice, maxCount);
        }

        /// <summary>
        /// Create an include rule with specified connector constraints.
        /// </summary>
        /// <param name="matchConnector">Matching criteria of a connector.</param>
        /// <returns><see cref="IDeviceInclude"/> instance</returns>
        public IDeviceInclude CreateInclude(MatchConnectorCriteria matchConnector)
        {
            // An include built here matches by connector and carries no interface names or count
            // limit of its own.
            return new DeviceInclude(matchConnector);
        }
        #endregion
    }
}
