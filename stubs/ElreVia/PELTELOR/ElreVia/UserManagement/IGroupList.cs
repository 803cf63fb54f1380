// Stand-in of the host (IDE core) type IGroupList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>The user groups of a project, found by name, to which groups are added.</summary>
    public interface IGroupList : IEnumerable<IGroup>
    {
        /// <summary>The group of the name; null when there is none.</summary>
        IGroup this[string stName] { get; }

        /// <summary>Adds a group of the name (without members).</summary>
        IGroup Create(string stName);
    }
}
