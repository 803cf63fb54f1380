namespace CodeBase.Extensions
{
    using CodeBase.DeviceBinding;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.Helper;
    using System.Linq;
    using PELTELOR.ElreVia.DeviceObject;
    using System;

    /// <summary>
    /// Contains the extensions of <see cref="IDeviceMatch"/>.
    /// </summary>
    public static class DeviceMatchExtension
    {
        /// <summary>
        /// Identifies if a device specified by its <see cref="IMetaObjectStub"/> is matched to an current <see cref="IDeviceMatch"/>.
        /// </summary>
        /// <param name="deviceMatch">The current device match.</param>
        /// <param name="mos">The meta object stub.</param>
        /// <returns><c>True</c> if the device is matched; otherwise <c>false</c>.</returns>
        public static bool IsMatch(this IDeviceMatch deviceMatch, IMetaObjectStub mos)
        {
            // Only stubs whose object type is a device object are matched; a null stub or any
            // other type gives false.
            if (mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                // The first device property of the stub is used.
                var property = mos.Properties.OfType<IDeviceProperty>().FirstOrDefault();
                return deviceMatch.IsMatch(property.DeviceIdentification);
            }

            return false;
        }

        /// <summary>
        /// Identifies if a device specified by its <see cref="IMetaObject"/> is matched to an current <see cref="IDeviceMatch"/>.
        /// </summary>
        /// <param name="deviceMatch">The current device match.</param>
        /// <param name="meta">The meta object.</param>
        /// <returns><c>True</c> if the device is matched; otherwise <c>false</c>.</returns>
        public static bool IsMatch(this IDeviceMatch deviceMatch, IMetaObject meta)
        {
            // The device object is looked up from the meta object; a null meta object gives false
            // without a lookup.
            return meta != null && IsMatch(deviceMatch, DeviceBindHelper.GetDeviceObject(meta));
        }

        /// <summary>
        /// Identifies if a device specified by its <see cref="IDeviceObject"/> is matched to an current <see cref="IDeviceMatch"/>.
        /// </summary>
        /// <param name="deviceMatch">The current device match.</param>
        /// <param name="deviceObject">The device object.</param>
        /// <returns><c>True</c> if the device is matched; otherwise <c>false</c>.</returns>
        public static bool IsMatch(this IDeviceMatch deviceMatch, IDeviceObject deviceObject)
        {
            return deviceObject != null && deviceMatch.IsMatch(deviceObject.DeviceIdentification);
        }

        /// <summary>
        /// Finds the connector by specified <see cref="IMetaObject"/>.
        /// </summary>
        /// <param name="deviceMatch">The device match.</param>
        /// <param name="metaObject">The meta object.</param>
        /// <returns>Found connector or <c>null</c>.</returns>
        public static IConnector FindConnector(this IDeviceMatch deviceMatch, IMetaObject metaObject)
        {
            // A meta object that is not a matching device gives null before any connector is
            // inspected.
            if (!IsMatch(deviceMatch, metaObject))
            {
                return null;
            }

            var explicitConnector = metaObject.Object as IExplicitConnector;
            if (explicitConnector != null)
            {
                // An explicit connector is returned only if the match also implements
                // IDeviceMatch2 and accepts it; otherwise the result is null.
                return (deviceMatch as IDeviceMatch2) is { } deviceMatch2 && deviceMatch2.IsValidConnector(explicitConnector) ? explicitConnector : default;
            }

            // Searches the connectors of the device object; Cast throws if the object is not a
            // device object.
            var connector = deviceMatch.FindConnector(metaObject.Cast<IDeviceObject>().Connectors);
            // Explicit connectors found this way are rejected; those are handled only through the
            // branch above.
            return connector == null || connector.IsExplicit ? null : connector;
        }
    }
}
