// Stand-in of the host (IDE core) type MetaObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An object of the stand-in object manager with its place in the project.</summary>
    internal class MetaObject : IMetaObject, IMetaObjectStub
    {
        readonly ObjectManager _manager;

        public MetaObject(ObjectManager manager, int nProjectHandle, Guid objectGuid, Guid parentObjectGuid, string stName, IObject obj)
        {
            _manager = manager;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            ParentObjectGuid = parentObjectGuid;
            Name = stName;
            Object = obj;
        }

        public Guid ObjectGuid { get; }

        public int ProjectHandle { get; }

        public IObject Object { get; }

        /// <summary>Set while the object is handed out to be changed, until it is given back (SetObject).</summary>
        public bool IsToModify { get; internal set; }

        public string Name { get; internal set; }

        public Guid ParentObjectGuid { get; internal set; }

        public Guid[] SubObjectGuids
        {
            get { return _manager.GetSubObjectGuids(ProjectHandle, ObjectGuid); }
        }

        public int Index
        {
            get { return _manager.GetIndex(ProjectHandle, ObjectGuid, ParentObjectGuid); }
        }

        public Type ObjectType
        {
            get { return Object.GetType(); }
        }

        /// <summary>A device has its device property; other objects have none.</summary>
        public IObjectProperty[] Properties
        {
            get
            {
                var device = Object as DeviceObject.IDeviceObject;
                return device == null ? new IObjectProperty[0] : new IObjectProperty[] { new DeviceProperty(device.DeviceIdentification) };
            }
        }

        /// <summary>Devices are named in the devices' namespace; other objects in none.</summary>
        public Guid Namespace
        {
            get { return Object is DeviceObject.IDeviceObject ? ObjectManager.DeviceNamespaceGuid : Guid.Empty; }
        }

        /// <summary>The types of the objects the object lists as embedded (its EmbeddedObjects array, when it has one).</summary>
        public Type[] EmbeddedObjectTypes
        {
            get
            {
                var embedded = Object.GetType().GetProperty("EmbeddedObjects")?.GetValue(Object, null) as System.Collections.IEnumerable;
                var types = new List<Type>();
                if (embedded != null)
                    foreach (object item in embedded)
                        if (item != null)
                            types.Add(item.GetType());
                return types.ToArray();
            }
        }

        /// <summary>The guids of the children in their order (guarded by the manager).</summary>
        internal List<Guid> Children { get; } = new List<Guid>();
    }
}
