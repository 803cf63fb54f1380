using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDevices
{
    /// <summary>
    /// Functions for checking the type and properties of device objects and any other objects.
    /// </summary>
    internal static class ObjectValidators
    {
        /// <summary>
        /// Checks if the given object is an <see cref="IDeviceObject">device object</see>.
        /// </summary>
        /// <param name="projectHandle">Project from which the object is to be read.</param>
        /// <param name="objGuid">GUID of the object to be read.</param>
        /// <returns>True if the given object is a device object, otherwise false.</returns>
        internal static bool IsDeviceObject(int projectHandle, Guid objGuid)
        {
            // Counts explicit connectors as device objects too, through the overload below.
            return IsDeviceObject(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid));
        }

        /// <summary>
        /// Checks if the given object is an <see cref="IDeviceObject">device object</see> which allows direct communication over it.
        /// </summary>
        /// <param name="projectHandle">Project from which the object is to be read.</param>
        /// <param name="objGuid">GUID of the object to be read.</param>
        /// <returns>True if the given object is a device object which allows direct communication over it, otherwise false.</returns>
        internal static bool IsDeviceObjectWithDirectComm(int projectHandle, Guid objGuid)
        {
            var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
            // The second condition is evaluated only when the type check passes, so the cast to
            // IDeviceObject holds; explicit connectors are not accepted here.
            return typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType) && ((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, metaObj.ObjectGuid).Object).AllowsDirectCommunication;
        }

        /// <summary>
        /// Checks if the given object is an <see cref="IDeviceObject">device object</see>.
        /// </summary>
        /// <param name="metaObj">Object which is to be checked.</param>
        /// <returns>True if the given object is a device object, otherwise false.</returns>
        internal static bool IsDeviceObject(IMetaObjectStub metaObj)
        {
            // Explicit connectors are treated as devices here, unlike in
            // IsDeviceObjectWithDirectComm.
            if (typeof(IDeviceObject).IsAssignableFrom(metaObj.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(metaObj.ObjectType))
            {
                return true;
            }            
            return false;    
        }
    }
}
