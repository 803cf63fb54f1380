// Written for this build: 173's own entry of the object list (an object a variable can be declared in, with its display name); equal by object.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public class ExistingAutoDeclareObject : IAutoDeclareObject
    {
        public ExistingAutoDeclareObject(Guid objectGuid, string stName)
        {
            ObjectGuid = objectGuid;
            Name = stName;
        }

        public Guid ObjectGuid { get; }

        public string Name { get; }

        public override bool Equals(object obj)
        {
            return obj is ExistingAutoDeclareObject other && other.ObjectGuid == ObjectGuid;
        }

        public override int GetHashCode()
        {
            return ObjectGuid.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
