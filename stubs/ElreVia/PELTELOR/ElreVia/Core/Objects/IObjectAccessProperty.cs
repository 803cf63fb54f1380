// Stand-in of the host (IDE core) type IObjectAccessProperty: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The property that holds the access rights of the user groups to an object.</summary>
    public interface IObjectAccessProperty : IObjectProperty
    {
        /// <summary>The id of the permission the verb ("View", "Modify", ...) stands for.</summary>
        Guid GetPermissionId(string stVerb);

        /// <summary>The group's permission is set (granted or denied) on the object, not inherited.</summary>
        bool IsPermissionSpecified(Guid groupId, Guid permissionId);

        bool IsPermissionGranted(Guid groupId, Guid permissionId);
    }
}
