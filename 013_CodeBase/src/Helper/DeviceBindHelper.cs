using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Helper
{
    /// <summary>Helper to bind <see cref="IMetaObject"/> with device settings.</summary>
    public static class DeviceBindHelper
    {
        /// <summary>Gets the connector from the provided meta object.</summary>
        /// <param name="metaObject">the meta object.</param>
        /// <param name="predicate">Further connector selection control.</param>
        /// <returns>The connector matching the provided predicate or null.</returns>
        public static IConnector GetConnector(IMetaObject metaObject, System.Func<IConnector, bool> predicate)
        {
            // An explicit connector is returned as is and the predicate is not applied to it.
            switch (metaObject.Object)
            {
                case IExplicitConnector connector:
                    return connector;
                case IDeviceObject deviceObject:
                    // For a device, the first connector matching the predicate is returned, or
                    // null if none match.
                    return deviceObject.Connectors.Cast<IConnector>()
                                       .Where(predicate)
                                       .FirstOrDefault();
            }

            // Any other object type, including a null object, gives null.
            return null;
        }

        /// <summary>Gets the device object from the provided meta object.</summary>
        /// <param name="metaObject">the meta object.</param>
        /// <returns>The device object.</returns>
        public static IDeviceObject GetDeviceObject(IMetaObject metaObject)
        {
            // A null meta object is tolerated here and leads to the null result below.
            switch (metaObject?.Object)
            {
                case IExplicitConnector connector:
                    return connector.GetDeviceObject();
                case IDeviceObject deviceObject:
                    return deviceObject;
            }

            return null;
        }
    }
}
