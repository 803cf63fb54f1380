// Written for this build: part of 101's own code that was not shipped (a reference from an alarm object to another object).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A reference to another object of the project: its guid and, to find it again after a copy, its name.</summary>
    [TypeGuid("{3F6D2B91-8C0A-4E57-A1B4-7D92E5C30F18}")]
    public class ObjectReference : GenericObject2
    {
        public ObjectReference()
        {
        }

        internal ObjectReference(IObject obj)
        {
            Set(obj);
        }

        [DefaultSerialization("ObjectGuid")]
        public Guid ObjectGuid { get; set; }

        [DefaultSerialization("Name")]
        public string Name { get; set; }

        internal bool IsSet
        {
            get { return ObjectGuid != Guid.Empty || !string.IsNullOrEmpty(Name); }
        }

        internal void Set(IObject obj)
        {
            ObjectGuid = obj == null || obj.MetaObject == null ? Guid.Empty : obj.MetaObject.ObjectGuid;
            Name = obj == null || obj.MetaObject == null ? null : obj.MetaObject.Name;
        }

        internal T Resolve<T>(int nProjectHandle) where T : class
        {
            return IsSet ? ProjectObjects.Find<T>(nProjectHandle, ObjectGuid, Name) : null;
        }
    }
}
