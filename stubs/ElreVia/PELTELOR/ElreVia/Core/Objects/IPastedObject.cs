// Stand-in of the host (IDE core) type IPastedObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPastedObject
    {
        /// <summary>The guid of the object made by the paste.</summary>
        Guid ObjectGuid { get; }
        /// <summary>The guid of the object that was copied.</summary>
        Guid OldObjectGuid { get; }
        /// <summary>The guid of the structured-view node the object was pasted under.</summary>
        Guid ParentSVNodeGuid { get; }
        /// <summary>The guid of the node the copied object was under.</summary>
        Guid OldParentSVNodeGuid { get; }
        /// <summary>The name of the pasted object.</summary>
        string Name { get; }
        /// <summary>The object pasted (as it is added).</summary>
        IObject Object { get; }
    }
}
