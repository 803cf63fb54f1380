namespace CodeBase.Extensions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Contains the extensions of <see cref="IConnectorCollection"/>.
    /// </summary>
    public static class ConnectorCollectionExtension
    {
        /// <summary>
        /// Gets the connector according to the interface name and connector role.
        /// </summary>
        /// <param name="cc">The connector collection.</param>
        /// <param name="interfaceName">The specified interface name.</param>
        /// <param name="connectorRole">The specified connector role.</param>
        /// <returns>The connector matches both interface name and connector role, or null if none was found.</returns>
        public static IConnector GetConnector(
            this IConnectorCollection cc,
            string interfaceName,
            ConnectorRole? connectorRole = null)
        {
            // Returns the first connector in collection order; later duplicates are never reached.
            foreach (IConnector connector in cc)
            {
                if (connectorRole.HasValue)
                {
                    // Interface names are compared with ==, so the match is case-sensitive.
                    if (connector.Interface == interfaceName
                        && connector.ConnectorRole == connectorRole)
                    {
                        return connector;
                    }
                }
                else
                {
                    // With no role given, only the interface decides the match, whatever the
                    // connector's role.
                    if (connector.Interface == interfaceName)
                    {
                        return connector;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the connector accurate to the module type.
        /// </summary>
        /// <param name="cc">The connector collection.</param>
        /// <param name="moduleType">The module type.</param>
        /// <param name="connectorRole">The specified connector role option.</param>
        /// <returns>The connector matches module type and connector role; or null  if none was found.</returns>
        public static IConnector GetConnector(
            this IConnectorCollection cc,
            int moduleType,
            ConnectorRole? connectorRole = null)
        {
            foreach (IConnector connector in cc)
            {
                if (connectorRole.HasValue)
                {
                    // Both module type and role must match; the first such connector in collection
                    // order wins.
                    if (connector.ModuleType == moduleType
                        && connector.ConnectorRole == connectorRole)
                    {
                        return connector;
                    }
                }
                else
                {
                    // With no role given, the first connector of the module type is returned.
                    if (connector.ModuleType == moduleType)
                    {
                        return connector;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the first connector.
        /// </summary>
        /// <param name="cc">The connector collection.</param>
        /// <returns>The first connector. If the given connector is empty, returns null</returns>
        public static IConnector GetFirstConnector(this IConnectorCollection cc)
        {
            // Gives null for an empty collection.
            return cc.Cast<IConnector>().FirstOrDefault();
        }

        /// <summary>
        /// Gets connector by id.
        /// </summary>
        /// <param name="cc">The connector collection.</param>
        /// <param name="connectorId">The connector id.</param>
        /// <returns>The connector by id.</returns>
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        public static IConnector GetById(this IConnectorCollection cc, int connectorId)
        {
            // Only collections implementing IConnectorCollection2 can look up by id; any other
            // kind throws ArgumentException.
            return cc is IConnectorCollection2 { } cc2
                ? cc2.GetById(connectorId)
                : throw new ArgumentException("Couldn't be able to cast cc to IConnectorCollection2.", nameof(cc));
        }
    }
}
