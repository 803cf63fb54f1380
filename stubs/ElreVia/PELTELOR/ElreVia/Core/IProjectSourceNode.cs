// Stand-in of the host (IDE core) type IProjectSourceNode: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>An object of a project source (its child nodes are the objects below it).</summary>
    public interface IProjectSourceNode : Objects.IVirtualPSNode
    {
        /// <summary>The type of the object.</summary>
        Type ObjectType { get; }

        /// <summary>The object's guid in the project made from the source.</summary>
        Guid ObjectGuid { get; }

        /// <summary>The object's name.</summary>
        string Name { get; }

        /// <summary>The object itself (a copy the project may keep).</summary>
        Objects.IObject GetObject();
    }
}
