using System;
using System.Linq;
using System.Timers;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Forms;
using System.Threading.Tasks;

using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.UserManagement.Itf;

using PelreLin.FenlaRex.AddonManagement.Resources;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    /// <summary>
    ///     Management model to interact with UIs and external user management addon.
    ///     Making use of Microsoft MEF package to import external addon
    ///     from export lists.
    /// </summary>
    class UserManagementModel : IUserManagementModel,
                                IMEFModel
    {
        public IMEFModel GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Holds the account submenu: the email at index 0 and sign-out at index 1 while signed in,
        /// and empty otherwise. UserStatusCommand relies on these indexes.
        /// </summary>
        private readonly IList<string> MenuItemsList = new List<string>();

        #region MEF lookups
        /// <summary>
        ///     Import the authentication management module
        ///     allows external addon to be called.
        /// </summary>
        [Import(typeof(IUserManagement2))]
        private IUserManagement2 _logonAddon;

        /// <summary>
        ///     Event triggers upon logging successful or failed.
        ///     Subscribe it to handle the event by any models that depend 
        ///     on the latest user status.
        /// </summary>
        public EventHandler<LoginStateChangedEventArgs> LoginStateChanged
        {
            get; set;
        }
        #endregion

        #region Heartbeat detector
        /// <summary>
        /// AutoReset is false, so the timer fires only once after DetectorPeriod.
        /// </summary>
        private System.Timers.Timer DetectorTimer => new System.Timers.Timer
        {
            Interval = DetectorPeriod,    // Elapses once after 5s
            AutoReset = false,
            Enabled = true
        };

        /// <summary>
        /// Milliseconds: 5000 gives one server check 5 s after the events are wired.
        /// </summary>
        private const int DetectorPeriod = 5000;
        #endregion

        /// <summary>
        /// Events are wired before auto login, so a state change raised during AutoLogin reaches
        /// the handlers.
        /// </summary>
        public void Init()
        {
            InitEvents();

            AutoLogin();
        }

        public void InitEvents()
        {
            // Without the imported addon, login events stay unwired, but the UI and timer hooks
            // below are still set.
            if (_logonAddon != null)
            {
                _logonAddon.LoginStateChanged += OnLoginStateChanged;
                _logonAddon.LoginFailed += OnLoginFailed;
                _logonAddon.ServerConnectionChanged += OnServerConnectionChanged;
            }

            APEnvironment.Engine.UIReady += Engine_UIReady;

            // Handles the events triggered by timers expiration
            DetectorTimer.Elapsed += DetectorTimer_Elapsed;
            DetectorTimer.Start();
        }

        /// <summary>
        /// The main form is reachable only once the UI is ready. Unsubscribing here attaches the
        /// close hook only once.
        /// </summary>
        private void Engine_UIReady()
        {
            (Control.FromHandle(SystemInstances.FrameForm.Handle) as Form).FormClosed += Form_FormClosed;
            APEnvironment.Engine.UIReady -= Engine_UIReady;
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            PromptRateProduct();
        }

        #region Local properties
        /// <summary>
        ///     Singleton instance.
        /// </summary>
        public static UserManagementModel Instance { get; } = new UserManagementModel();


        /// <summary>
        ///     A control flag indicates whether user has logged in successfully.
        /// </summary>
        public bool IsLogin { get; set; } = false;

        /// <summary>
        ///     A control flag indicates whether user is on the login form.
        /// </summary>
        public bool IsLogining { get; set; } = false;

        /// <summary>
        /// Null when no addon was imported, like Login and Logout, which then do nothing.
        /// </summary>
        public SimpleUser CurrentUser => _logonAddon?.CurrentUser;
        #endregion

        #region MVVM bindings
        public string AccountStatusCommandName => Resource.ACCOUNT_STATUS_COMMAND_NAME;

        public ServerStatus ServerStatus { get; set; }

        public string[] AccountMenuItems => MenuItemsList.ToArray();

        public string AccountCommandToolTip { get; set; }

        #endregion

        #region Events handling
        /// <summary>
        /// Clears IsLogining on every outcome and rebuilds the menu. Subscribers are notified last,
        /// after the state is updated.
        /// </summary>
        private void OnLoginStateChanged(object sender, LoginStateChangedEventArgs e)
        {
            IsLogining = false;

            MenuItemsList.Clear();
            if (e.IsLogin)
            {
                IsLogin = true;

                MenuItemsList.Add(e.UserInfo.Email);
                MenuItemsList.Add(Resource.ACCOUNT_LOGOUT_MENU_ITEM);

                AccountCommandToolTip = string.Format(
                    CultureInfo.InvariantCulture,
                    Resource.ACCOUNT_STATUS_COMMAND_TOOLTIP,
                    e.UserInfo.FirstName
                );

                // The launch event follows a successful login. The auto-login path sends it only
                // when no login happened.
                _logonAddon?.SendLaunchEvent();
            }
            else
            {
                IsLogin = false;
            }

            LoginStateChanged?.Invoke(sender, e);   // Raise forwarding event
        }

        private void OnLoginFailed(object sender, LoginExceptionEventArgs e)
        {
            IsLogining = false;
            // A cancelled sign-in closes silently; every other error shows a dialog.
            if (e.ErrorCode != LoginErrorCode.AuthCanceledErrorCode)
            {
                MessageBox.Show(
                    Resource.LOGIN_FAILED_MESSAGE,
                    Resource.LOGIN_FAILED_DIALOG_CAPTION,
                    MessageBoxButtons.OK
                );
            }
        }

        private void OnServerConnectionChanged(object sender, ServerStatusChangedEventArgs e)
        {
            ServerStatus = e.Status;
        }

        /// <summary>
        /// Raised on a thread-pool thread, not the UI thread.
        /// </summary>
        private void DetectorTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Invokes backing function to check server status that will raise
            // processing event in turn.
            _logonAddon.CheckServerStatus();
        }
        #endregion

        #region Callbacks for UI events

        /// <summary>
        ///     Call for login, indicates user login action from command UI or menu UI.
        /// </summary>
        public void Login()
        {
            if (_logonAddon == null)
                return;

            // Set before the call so the sign-in command stays disabled while the form is open.
            // Either login handler clears it.
            IsLogining = true;
            _logonAddon.Login();
        }
        
        /// <summary>
        ///     Call for login-out, indicates user logout action from command UI or menu UI.
        /// </summary>
        public void Logout()
        {
            if (_logonAddon == null)
                return;

            _logonAddon.Logout();
        }

        /// <summary>
        ///     For new version of logon service on auto login would check the unattended identity.
        ///     For persistent user no auto login would be invoked.
        /// </summary>
        public void AutoLogin()
        {
            if (_logonAddon== null)             // Addon does not exist.
                return;

            // A false result means no auto login took place, and the launch event is still sent.
            if (_logonAddon.AutoLogin() == false)
                _logonAddon.SendLaunchEvent();  // For the legacy user (not authenticated versioned user).
        }

        /// <summary>
        ///     Trigger for rating action command, which will open DIA rating dialog.
        /// </summary>
        public async Task RateProductAsync()
        {
            // An error box appears only when the addon reports that rating failed.
            if (!(await _logonAddon.RateProductAsync()))
                MessageBox.Show(Resource.RATE_FAILED, Resource.DIADESIGNER_AX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        ///     Trigger for rating before exit product application if conditions not met.
        /// </summary>
        public void PromptRateProduct()
        {
            // Rating is offered on close only when the addon asks for a prompt. It runs
            // synchronously while the frame closes.
            if (_logonAddon != null && _logonAddon.PromptRateProduct())
            {
                if (!_logonAddon.RateProduct())
                    MessageBox.Show(Resource.RATE_FAILED, Resource.DIADESIGNER_AX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
    }
}
