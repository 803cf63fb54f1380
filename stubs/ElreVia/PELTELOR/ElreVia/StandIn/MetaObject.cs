// Stand-in of the host (IDE core) type MetaObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An object of the stand-in object manager with its place in the project.</summary>
    internal class MetaObject : IMetaObject2, IMetaObjectStub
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

        public IObject Object { get; private set; }

        /// <summary>Puts another object in place of the object (of an object got to be modified).</summary>
        public void ReplaceObject(IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            Object = obj;
            obj.MetaObject = this;
        }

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

        /// <summary>A device has its device property; then the properties added to the object.</summary>
        public IObjectProperty[] Properties
        {
            get
            {
                var properties = new List<IObjectProperty>();
                var device = Object as DeviceObject.IDeviceObject;
                if (device != null)
                    properties.Add(new DeviceProperty(device.DeviceIdentification));
                lock (_properties)
                    properties.AddRange(_properties);
                return properties.ToArray();
            }
        }

        readonly List<IObjectProperty> _properties = new List<IObjectProperty>();

        /// <summary>Adds the property in place of one of the same type guid (the ObjectPropertyModifying handlers may cancel).</summary>
        internal void AddProperty(IObjectProperty property)
        {
            if (property == null)
                throw new ArgumentNullException("property");
            Guid propertyGuid = PropertyGuid(property);
            _manager.RaisePropertyModifying(ProjectHandle, ObjectGuid, propertyGuid);
            lock (_properties)
            {
                _properties.RemoveAll(p => PropertyGuid(p) == propertyGuid);
                _properties.Add(property);
            }
        }

        /// <summary>Gives the object the properties it was saved with (no ObjectPropertyModifying: a load modifies nothing).</summary>
        internal void LoadProperties(IEnumerable<IObjectProperty> properties)
        {
            lock (_properties)
                _properties.AddRange(properties);
        }

        /// <summary>Removes the property of the type guid, if the object has one (the ObjectPropertyModifying handlers may cancel).</summary>
        internal void RemoveProperty(Guid propertyGuid)
        {
            _manager.RaisePropertyModifying(ProjectHandle, ObjectGuid, propertyGuid);
            lock (_properties)
                _properties.RemoveAll(p => PropertyGuid(p) == propertyGuid);
        }

        static Guid PropertyGuid(IObjectProperty property)
        {
            var typeGuid = Core.Components.TypeGuidAttribute.FromObject(property);
            return typeGuid == null ? Guid.Empty : typeGuid.Guid;
        }

        /// <summary>Devices are named in the devices' namespace, POUs in the POUs' namespace; other objects in none.</summary>
        public Guid Namespace
        {
            get { return Object is DeviceObject.IDeviceObject ? ObjectManager.DeviceNamespaceGuid : Object is PELTELOR.ElreVia.POUObject.IPOUObject ? ObjectManager.PouNamespaceGuid : Guid.Empty; }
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
