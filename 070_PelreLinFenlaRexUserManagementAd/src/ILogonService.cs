/*
 * Declares the login contract: the current user and login state, asynchronous login, logout, login
 * from a user cache, and events for state changes and failed logins.
 */
using System;
using System.Threading.Tasks;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.UserManagement.Itf;
using DIAStudio.Web.Common;

namespace PelreLin.FenlaRex.UserManagement.Addon
{
    public interface ILogonService
    {
        User LoginUser { get; }
        bool IsLogin { get; }
        Task<bool> LoginAsync();
        void Logout();
        bool LoginByUserCache();
        event EventHandler<LoginStateChangedEventArgs> LoginStateChanged;
        event EventHandler<LoginExceptionEventArgs> LoginFailed;
    }
}
