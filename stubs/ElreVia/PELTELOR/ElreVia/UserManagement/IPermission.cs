// Stand-in of the host (IDE core) type IPermission: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>A permission (an action on a target) that user groups can be granted.</summary>
    public interface IPermission
    {
        Guid Id { get; }

        string ActionName { get; }

        string TargetName { get; }

        /// <summary>Whether the user may change the permission's state.</summary>
        bool Editable { get; }
    }
}
