// Stand-in of the host (IDE core) type IProjectModelNode: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A node of a project model: one object of the project. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IProjectModelNode
    {
        ISVNode SVNode { get; }

        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        /// <summary>Null at a root node.</summary>
        IProjectModelNode ParentNode { get; }

        IEnumerable<IProjectModelNode> GetChildNodes();

        string Name { get; }

        void Rename(string newName);
    }
}
