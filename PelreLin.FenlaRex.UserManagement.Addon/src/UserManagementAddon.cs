// Missing code of part 070 (PelreLin.FenlaRex.UserManagement.Addon), written for this build and compiled into 070:
// the add-on class that 032's hub imports (MEF) from Common/AddOns, over the add-on's logon, server, rating and web services.
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using PelreLin.FenlaRex.UserManagement.Addon.Interface;
using PelreLin.FenlaRex.UserManagement.Addon.Services.ProductRating;
using PelreLin.FenlaRex.UserManagement.Itf;

namespace PelreLin.FenlaRex.UserManagement.Addon
{
    /// <summary>
    /// The user-management add-on: signs the user in and out, reports the sign-in service's status, sends the launch
    /// event and lets the signed-in user rate the product. Without a signed-in user there is nothing to rate.
    /// </summary>
    [Export(typeof(IUserManagement2))]
    public class UserManagementAddon : IUserManagement2
    {
        readonly ILogonService _logonService;
        readonly IServerService _serverService;
        readonly IRatingService _ratingService = new RatingService();
        readonly IDiaStudioWebService _webService = new DiaStudioWebService();

        public UserManagementAddon()
        {
            var logonService = new LogonService();
            _logonService = logonService;
            _serverService = logonService;
            _logonService.LoginStateChanged += OnLoginStateChanged;
            _logonService.LoginFailed += (sender, e) => LoginFailed?.Invoke(this, e);
            _serverService.ServerConnectionChanged += (sender, e) => ServerConnectionChanged?.Invoke(this, e);
        }

        public bool IsLogin => _logonService.IsLogin;

        public SimpleUser CurrentUser { get; private set; }

        public event EventHandler<LoginStateChangedEventArgs> LoginStateChanged;

        public event EventHandler<LoginExceptionEventArgs> LoginFailed;

        public event EventHandler<ServerStatusChangedEventArgs> ServerConnectionChanged;

        /// <summary>A refused sign-in is raised as <see cref="LoginFailed"/>.</summary>
        public void Login()
        {
            _ = _logonService.LoginAsync();
        }

        public void Logout()
        {
            _logonService.Logout();
        }

        public bool AutoLogin()
        {
            return _logonService.LoginByUserCache();
        }

        public void SendLaunchEvent()
        {
            _ = _webService.SendLaunchEventAsync();
        }

        public void CheckServerStatus()
        {
            _serverService.CheckServerStatus();
        }

        public Task<bool> RateProductAsync()
        {
            return Task.FromResult(RateProduct());
        }

        /// <summary>Asks the signed-in user whether to rate the product (on closing the program).</summary>
        public bool PromptRateProduct()
        {
            return IsLogin && _ratingService.PromptRatingDialog();
        }

        /// <summary>False when no user is signed in.</summary>
        public bool RateProduct()
        {
            if (!IsLogin)
                return false;
            _ratingService.ShowRatingDialog(_logonService.LoginUser);
            return true;
        }

        void OnLoginStateChanged(object sender, LoginStateChangedEventArgs e)
        {
            CurrentUser = e.IsLogin
                ? new SimpleUser { id = e.UserInfo.UserId, FirstName = e.UserInfo.FirstName, LastName = e.UserInfo.LastName, Email = e.UserInfo.Email }
                : null;
            LoginStateChanged?.Invoke(this, e);
        }
    }
}
