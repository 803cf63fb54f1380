// Missing code of part 070 (PelreLin.FenlaRex.UserManagement.Addon), written for this build and compiled into 070:
// the logon and server services of the add-on, over the outside sign-in service (a stand-in in stubs/SignInService).
using System;
using System.Threading.Tasks;
using DIAStudio.Web.Common;
using PelreLin.FenlaRex.UserManagement.Itf;
using SignInService;

namespace PelreLin.FenlaRex.UserManagement.Addon
{
    /// <summary>Signs the user in and out through the sign-in service and tells whether that service answers.</summary>
    public class LogonService : ILogonService, IServerService
    {
        readonly SignInServer _server = new SignInServer();

        public User LoginUser { get; private set; }

        public bool IsLogin => LoginUser != null;

        public event EventHandler<LoginStateChangedEventArgs> LoginStateChanged;

        public event EventHandler<LoginExceptionEventArgs> LoginFailed;

        public event EventHandler<ServerStatusChangedEventArgs> ServerConnectionChanged;

        /// <summary>Asks the user to sign in; a refusal is raised as <see cref="LoginFailed"/> with the service's error code.</summary>
        public async Task<bool> LoginAsync()
        {
            SignInReply reply = await _server.SignInAsync(true);
            if (reply.ErrorCode != null)
            {
                LoginFailed?.Invoke(this, new LoginExceptionEventArgs(reply.ErrorCode));
                return false;
            }
            SignedIn(reply);
            return true;
        }

        /// <summary>Signs in from the session the service keeps, without asking; false (and no event) when there is none.</summary>
        public bool LoginByUserCache()
        {
            SignInReply reply = _server.SignInAsync(false).GetAwaiter().GetResult();
            if (reply.ErrorCode != null)
                return false;
            SignedIn(reply);
            return true;
        }

        public void Logout()
        {
            if (!IsLogin)
                return;
            LoginUser = null;
            LoginStateChanged?.Invoke(this, new LoginStateChangedEventArgs(false, null));
        }

        public void CheckServerStatus()
        {
            ServerConnectionChanged?.Invoke(this, new ServerStatusChangedEventArgs(_server.IsReachable ? ServerStatus.Connected : ServerStatus.ConnectionLost));
        }

        void SignedIn(SignInReply reply)
        {
            LoginUser = new User { UserId = reply.UserId.ToString() };
            LoginStateChanged?.Invoke(this, new LoginStateChangedEventArgs(true,
                new LORLERIAUserInfo { UserId = reply.UserId, FirstName = reply.FirstName, LastName = reply.LastName, Email = reply.Email }));
        }
    }
}
