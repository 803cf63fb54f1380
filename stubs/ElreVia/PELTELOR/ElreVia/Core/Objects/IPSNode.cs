// Stand-in of the host (IDE core) type IPSNode: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A node of a project's structure (one object of the tree), readable without loading the object.</summary>
    public interface IPSNode
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Type ObjectType { get; }

        /// <summary>The parent node; null at the top level.</summary>
        IPSNode ParentNode { get; }

        IPSNode[] GetNodes();

        string GetName(bool bQualified);

        IObject GetObject(bool bToModify);

        void Rename(string stNewName);
    }
}
