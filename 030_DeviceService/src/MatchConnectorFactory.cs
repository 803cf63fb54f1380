/*
 * Builds connector criteria, either one shared criterion that accepts any connector or one that
 * accepts only connectors of a given positive module type.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
    [TypeGuid("{d54e2c68-3096-43b8-8bef-b6f9b9d72b55}")]
    public class MatchConnectorFactory : IMatchConnectorFactory
    {
        private static readonly MatchConnectorCriteria MatchAnyConnector =
            new MatchConnectorCriteria(explicitConnector => true);

        public MatchConnectorCriteria DefaultMatchAnyConnector
        {
            get
            {
                return MatchAnyConnector;
            }
        }

        /// <summary>
        /// Zero and negative module types throw. The returned criterion captures the expected type.
        /// </summary>
        public MatchConnectorCriteria Create(int expectedModuleType)
        {
            if (expectedModuleType <= 0)
            {
                throw new ArgumentException("Argument must be greater than zero.", "expectedModuleType");
            }

            return new MatchConnectorCriteria(explicitConnector => MatchExpectedConnector(explicitConnector, expectedModuleType));
        }

        /// <summary>
        /// A null connector never matches. Otherwise the connector's ModuleType, read through
        /// IConnector, must equal the expected value exactly.
        /// </summary>
        private static bool MatchExpectedConnector(IExplicitConnector explicitConnector, int expectedModuleType)
        {
            if (explicitConnector == null)
            {
                return false;
            }

            if (((IConnector)explicitConnector).ModuleType != expectedModuleType)
            {
                return false;
            }

            return true;
        }
    }
}
