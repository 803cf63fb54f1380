/*
 * Lets add-in code obtain an IUserManagementModel instance through one method.
 */
namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    public interface IUserManagementAccessor
    {
        IUserManagementModel GetInstance();
    }
}
