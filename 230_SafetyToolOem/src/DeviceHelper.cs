namespace SafetyToolOem
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Helper class for <see cref="IDeviceObject"/>
    /// </summary>
    internal static class DeviceHelper
    {
        /// <summary>
        /// Determines whether the specific object is a top level device in the project structure. 
        /// </summary>
        /// <param name="obj">The object to verify.</param>
        /// <returns>True if the specific object is not null, represents a device and has no parent.</returns>
        public static bool IsTopLevel(IObject obj)
        {
            if (obj == null)
            {
                return false;
            }

            // GetType() gives the runtime class of the object, not an interface. MetaObject is
            // dereferenced without a null check.
            return IsTopLevel(obj.MetaObject.ParentObjectGuid == Guid.Empty, obj.GetType());
        }

        /// <summary>
        /// Determines whether the specific object is a top level device in the project structure. 
        /// </summary>
        /// <param name="stub">The object to verify.</param>
        /// <returns>True if the specific object is not null, represents a device and has no parent.</returns>
        public static bool IsTopLevel(IMetaObjectStub stub)
        {
            if (stub == null)
            {
                return false;
            }

            return IsTopLevel(stub.ParentObjectGuid == Guid.Empty, stub.ObjectType);
        }

        /// <summary>
        /// Determines whether the specific object is a top level device in the project structure. 
        /// </summary>
        /// <param name="node">The object to verify.</param>
        /// <returns>True if the specific object is not null, represents a device and has no parent.</returns>
        public static bool IsTopLevel(IPSNode node)
        {
            // node is not null-checked, unlike the other overloads, so passing null throws. A null
            // ParentNode is what counts as top level here.
            return IsTopLevel(node.ParentNode == null, node.ObjectType);
        }

        /// <summary>
        /// Determines whether the specific object is a top level device in the project structure. 
        /// </summary>
        /// <param name="hasParent">Indicates if the specific object has no parent node.</param>
        /// <param name="objectType">The object type to verify.</param>
        /// <returns>True if the specific object represents a device and has no parent.</returns>
        public static bool IsTopLevel(bool hasParent, Type objectType)
        {
            // Despite its name, the bool argument must be true when the object has no parent; both
            // conditions are required.
            return typeof(IDeviceObject).IsAssignableFrom(objectType) && hasParent;
        }

        /// <summary>
        /// Returns the metaobject stubs of all device objects existing in the given project.
        /// </summary>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuids">The identifiers of the concerned objects</param>
        /// <param name="filter">Optional user filter, can be null</param>
        /// <returns>The list of device meta-object found, can be empty.</returns>
        public static IEnumerable<IMetaObjectStub> GetDevicesStubs(
            int projectHandle,
            Guid[] objectGuids = null,
            Predicate<IDeviceProperty> filter = null)
        {
            // A null array means every object in the project is searched, while an empty array
            // yields no results.
            objectGuids = objectGuids ?? AP.ObjectMgr.GetAllObjects(projectHandle);
            filter = filter ?? (p => true);
            // The query is deferred, so each time it is enumerated the object manager is asked
            // again for every stub.
            return
                from objectGuid in objectGuids
                select new { objectGuid, stub = AP.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid) } into e
                where IsDevice(e.stub.Properties, filter)
                select e.stub;
        }

        /// <summary>
        /// Returns the metaobject stubs of all device objects existing in the given project having the specific type.
        /// </summary>
        /// <param name="type">Device type.</param>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuids">The identifiers of the concerned objects</param>
        /// <returns>The list of device meta-object found, can be empty.</returns>
        public static IEnumerable<IMetaObjectStub> GetDevicesStubs(
            int type,
            int projectHandle,
            Guid[] objectGuids = null)
        {
            return GetDevicesStubs(projectHandle, objectGuids, p => p.DeviceIdentification.Type == type);
        }

        /// <summary>
        /// Returns the metaobject stubs of all device objects existing in the given project having the specific identifier.
        /// </summary>
        /// <param name="id">Device identifier</param>
        /// <param name="projectHandle">The handle of the project.</param>
        /// <param name="objectGuids">The identifiers of the concerned objects</param>
        /// <returns>The list of device meta-object found, can be empty.</returns>
        public static IEnumerable<IMetaObjectStub> GetDevicesStubs(
            string id,
            int projectHandle,
            Guid[] objectGuids = null)
        {
            return GetDevicesStubs(projectHandle, objectGuids, p => p.DeviceIdentification.Id == id);
        }

        /// <summary>
        /// Determines whether the object identified by the given GUID if a specific device type.
        /// </summary>
        /// <param name="projectHandle">The project</param>
        /// <param name="objectGuid">The object identifier</param>
        /// <param name="type">The device type.</param>
        /// <returns> true if the object identified by the given GUID if a specific device type; otherwise, false.</returns>
        public static bool IsDevice(int projectHandle, Guid objectGuid, int type)
        {
            // The existence check runs first so that an unknown GUID returns false and is never
            // passed to GetMetaObjectStub.
            if (!AP.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                return false;
            }

            var stub = AP.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            return IsDevice(stub, type);
        }

        /// <summary>
        /// Determines whether the node if a specific device type.
        /// </summary>
        /// <param name="node">The project node</param>
        /// <param name="type">The device type.</param>
        /// <returns>true if the node if a specific device type; otherwise, false.</returns>
        public static bool IsDevice(IPSNode node, int type)
        {
            if (node == null)
            {
                return false;
            }

            // node.ObjectGuid is assumed to exist in the project; no existence check is made
            // before fetching the stub.
            var stub = AP.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            return IsDevice(stub.Properties, type);
        }

        /// <summary>
        /// Determines whether the metaobject stub if a specific device type.
        /// </summary>
        /// <param name="deviceStub">The metaobject stub</param>
        /// <param name="type">The device type.</param>
        /// <returns>true if the metaobject stub if a specific device type; otherwise, false.</returns>
        public static bool IsDevice(IMetaObjectStub deviceStub, int type)
        {
            return IsDevice(deviceStub.Properties, type);
        }

        /// <summary>
        /// Determines whether the properties matches as a specific device type. 
        /// </summary>
        /// <param name="properties">The properties</param>
        /// <param name="type">The device type.</param>
        /// <returns>true if the properties matches as a specific device type; otherwise, false.</returns>
        public static bool IsDevice(IObjectProperty[] properties, int type)
        {
            return IsDevice(properties, p => p.DeviceIdentification.Type == type);
        }

        /// <summary>
        /// Determines whether the node if a specific device identifier.
        /// </summary>
        /// <param name="node">The project node</param>
        /// <param name="id">The device identifier.</param>
        /// <returns>true if the node is a specific device identifier; otherwise, false.</returns>
        public static bool IsDevice(IPSNode node, string id)
        {
            if (node == null)
            {
                return false;
            }

            var stub = AP.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            return IsDevice(stub.Properties, id);
        }

        /// <summary>
        /// Determines whether the metaobject stub matches have specific device identifier.
        /// </summary>
        /// <param name="deviceStub">The metaobject stub</param>
        /// <param name="id">The device identifier.</param>
        /// <returns>true if the metaobject stub matches have specific device identifier; otherwise, false.</returns>
        public static bool IsDevice(IMetaObjectStub deviceStub, string id)
        {
            return IsDevice(deviceStub.Properties, id);
        }

        /// <summary>
        /// Determines whether the properties matches have specific device identifier.
        /// </summary>
        /// <param name="properties">The properties</param>
        /// <param name="id">The device identifier.</param>
        /// <returns>true if the properties matches have specific device identifier; otherwise, false.</returns>
        public static bool IsDevice(IObjectProperty[] properties, string id)
        {
            return IsDevice(properties, p => p.DeviceIdentification.Id == id);
        }

        /// <summary>
        /// Determines whether the metaobject properties is an object device matching the specific filter. 
        /// </summary>
        /// <param name="properties">The properties to check.</param>
        /// <param name="filter">Optional specific filter. Can be null</param>
        /// <returns>true if the properties is an object device matching the specific filter; otherwise, false.</returns>
        public static bool IsDevice(IObjectProperty[] properties, Predicate<IDeviceProperty> filter = null)
        {
            filter = filter ?? (p => true);
            // OfType skips properties that are not device properties, so a stub with no
            // IDeviceProperty never matches, even with the accept-all filter.
            var debViceProperites = from deviceProperty in properties.OfType<IDeviceProperty>() where filter(deviceProperty) select deviceProperty;

            return debViceProperites.Any();
        }

        /// <summary>
        /// Determines whether a stub has parent in hierarchy with the specific device type.
        /// </summary>
        /// <param name="stub">The stub.</param>
        /// <param name="parentLevel">The parent level to search</param>
        /// <param name="parentExpectType">The expected type for the parent object.</param>
        /// <returns>true if the stub has parent in hierarchy with the specific device type; otherwise, false. </returns>
        public static bool IsParent(IMetaObjectStub stub, int parentLevel, int parentExpectType)
        {
            // With parentLevel 1 the walk ends at the direct parent, with 2 at the grandparent,
            // and with 0 or less the stub itself is tested.
            var level = parentLevel;
            var currentStub = stub;

            while (currentStub != null && level > 0)
            {
                // Reaching the root before the requested level sets the current stub to null, so
                // the result is false.
                if (currentStub.ParentObjectGuid != Guid.Empty)
                {
                    // The project handle always comes from the starting stub, so every ancestor
                    // must belong to that same project.
                    currentStub = AP.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, currentStub.ParentObjectGuid);
                    level--;
                }
                else
                {
                    currentStub = null;
                }
            }

            return currentStub != null && IsDevice(currentStub.Properties, parentExpectType);
        }

        /// <summary>
        /// Add a device on a parent.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="parentObjectGuid">The parent unique identifier.</param>
        /// <param name="devDesc">The <see cref="IDeviceDescription"/>.</param>
        /// <param name="setupDeviceCallBack">Callback to setup <see cref="IDeviceObject"/>.</param>
        /// <returns>The identifier of the created device, <see cref="Guid.Empty"/> if not succeeded.</returns>
        public static Guid AddDevice(int projectHandle, Guid parentObjectGuid, IDeviceDescription devDesc, Action<IDeviceObject> setupDeviceCallBack = null)
        {
            var factory = AP.Types.CreateDeviceFactory();
            var devIdent = devDesc.DeviceIdentification;
            var args = new List<string>();
            // The invariant culture keeps the type number's text the same on every locale. The
            // argument order is type, id, version, and then the module id for module
            // identifications only.
            args.Add(devIdent.Type.ToString(CultureInfo.InvariantCulture));
            args.Add(devIdent.Id);
            args.Add(devIdent.Version);
            
            var idCast = devIdent as IModuleIdentification;
            if (idCast != null)
            {
                args.Add(idCast.ModuleId);
            }

            // The out value GetUniqueName returns is not used afterwards.
            Guid parentObjectGuidPlaceholder;
            // A device placed at top level always gets the fixed name "Device" with no uniqueness
            // check; under a parent, the name is made unique from the description's name.
            var name = parentObjectGuid != Guid.Empty
                ? AP.ObjectMgr.GetUniqueName(projectHandle, parentObjectGuid, _deviceNamespaceGuid, devDesc.DeviceInfo.Name, out parentObjectGuidPlaceholder)
                : "Device";

            // The 'as' cast gives null if the factory creates something that is not an
            // IDeviceObject, and that null would then reach the callback and AddObject.
            var deviceToAdd = factory.Create(args.ToArray()) as IDeviceObject;

            if (setupDeviceCallBack != null)
            {
                // The callback runs before the object is added to the project, so its changes are
                // part of the object when it is added.
                setupDeviceCallBack(deviceToAdd);
            }

            var newObjGuid = Guid.NewGuid();

            // The object must be added before ObjectCreated is called, because the factory is told
            // the GUID of an object that already exists in the project.
            AP.ObjectMgr.AddObject(projectHandle, parentObjectGuid, newObjGuid, deviceToAdd, name);

            factory.ObjectCreated(projectHandle, newObjGuid);
            return newObjGuid;
        }

        /// <summary>
        /// Add a device on a parent.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="parentObjectGuid">The parent unique identifier.</param>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="setupDeviceCallBack">Callback to setup <see cref="IDeviceObject"/>.</param>
        /// <returns>The identifier of the created device, <see cref="Guid.Empty"/> if not succeeded.</returns>
        public static Guid AddDevice(int projectHandle, Guid parentObjectGuid, string deviceId, Action<IDeviceObject> setupDeviceCallBack = null)
        {
            var devDesc = GetDeviceDescription(deviceId);
            if (devDesc != null)
            {
                // The Guid.Empty return only covers a device ID that is not found; failures inside
                // AddDevice are not caught here.
                return AddDevice(projectHandle, parentObjectGuid, devDesc, setupDeviceCallBack);
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns the firstly found device description for the specific device identifier.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>The device description or null, if not found.</returns>
        public static IDeviceDescription GetDeviceDescription(string deviceId)
        {
            var repository = AP.DeviceRepository;
            // The typed range variable casts every repository entry, so an entry that is not an
            // IDeviceDescription throws.
            var devDesc = from IDeviceDescription dd
                          in repository.GetAllDevices()
                          where dd.DeviceIdentification.Id == deviceId
                          select dd;

            // When several descriptions share the ID, for example in different versions, the one
            // returned depends on the repository's enumeration order.
            return devDesc.FirstOrDefault();
        }

        /// <summary>
        /// Gets the top level nodes of the project.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The top level nodes of the project.</returns>
        public static IEnumerable<IPSNode> GetTopLevelDevices(int projectHandle)
        {
            var projStructure = AP.ObjectMgr.GetProjectStructure(projectHandle);
            // The query is deferred and keeps only device nodes with no parent node.
            var nodesFirstLevel = from node in projStructure.GetNodes()
                                  where IsTopLevel(node)
                                  select node;
            return nodesFirstLevel;
        }

        /// <summary>
        /// The namespace used by the object manager for uniqueness.
        /// </summary>
        private static readonly Guid _deviceNamespaceGuid = new Guid("{1ee21fdd-5562-44a0-a3ce-665d74916d50}");
    }
}
