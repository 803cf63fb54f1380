// Stand-in of the host (IDE core) type IDeviceUserManagement2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A user management that changes single users on the controller.</summary>
    public interface IDeviceUserManagement2 : IDeviceUserManagement
    {
        void AddOnlineUser(string stUserName, string stPassword);

        void RemoveOnlineUser(string stUserName, string stPassword);

        void ChangePasswordOnlineUser(string stUserName, string stNewPassword, string stOldPassword);
    }
}
