// Stand-in of the host (IDE core) type IPermissionChecker: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>The permissions of a plug-in and their states per user group.</summary>
    public interface IPermissionChecker
    {
        IPermission[] GetAllPermissions();

        /// <summary>The permission with the id; null when the checker has none.</summary>
        IPermission GetPermission(Guid permissionId);

        /// <summary>The group's state of the permission; with <paramref name="resolveDefault"/> the default state.</summary>
        PermissionState GetPermissionState(Guid groupId, Guid permissionId, bool resolveDefault);

        void SetPermissionState(Guid[] groupIds, Guid[] permissionIds, PermissionState permissionState);

        void SetPermissionState(Guid groupId, Guid permissionId, PermissionState permissionState);
    }
}
