/*
 * Describes the login state, server status, current user and account-menu data an add-in reads,
 * plus login, logout, auto-login and rating actions.
 */
using PelreLin.FenlaRex.UserManagement.Itf;
using System;
using System.Threading.Tasks;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    public interface IUserManagementModel
    {
        /// <summary>
        /// A settable delegate property rather than an event, so assigning it replaces any handlers
        /// already attached.
        /// </summary>
        EventHandler<LoginStateChangedEventArgs> LoginStateChanged { get; set; }
        bool IsLogin { get; set; }
        bool IsLogining { get; set; }
        ServerStatus ServerStatus { get; set; }
        string AccountStatusCommandName { get; }
        SimpleUser CurrentUser { get; }
        string[] AccountMenuItems { get; }
        string AccountCommandToolTip { get; set; }

        void Login();
        void Logout();
        void AutoLogin();
        Task RateProductAsync();
    }
}
