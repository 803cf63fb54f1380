/*
 * Hands outside callers the shared UserManagementModel instance through the
 * IUserManagementAccessor interface.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AddonManagement.UserManagerAddon;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    [TypeGuid("{51FAF3CE-3187-46F0-8B87-79515D3EA303}")]
    public class UserManagementAccessor : IUserManagementAccessor
    {
        public IUserManagementModel GetInstance()
        {
            return UserManagementModel.Instance;
        }
    }
}
