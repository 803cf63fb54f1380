// Stand-in of the host (IDE core) type IMetaObjectStub: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>What the object manager knows of an object without loading it.</summary>
    public interface IMetaObjectStub
    {
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        string Name { get; }

        Guid ParentObjectGuid { get; }

        Guid[] SubObjectGuids { get; }

        /// <summary>The position of the object among its parent's children (-1 for an object at the top level).</summary>
        int Index { get; }

        /// <summary>The class of the object.</summary>
        Type ObjectType { get; }

        /// <summary>The properties readable without loading the object (e.g. a device's identification).</summary>
        IObjectProperty[] Properties { get; }

        /// <summary>The namespace in which the object's name is unique (e.g. the devices').</summary>
        Guid Namespace { get; }

        /// <summary>The types of the objects embedded in the object (e.g. its declaration and its implementation).</summary>
        Type[] EmbeddedObjectTypes { get; }
    }
}
