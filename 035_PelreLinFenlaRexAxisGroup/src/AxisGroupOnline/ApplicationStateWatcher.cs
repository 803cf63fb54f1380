/*
 * Tracks whether one application object is online and raises AfterLogin when it becomes logged in
 * and BeforeLogout when it is about to go offline. Going offline is detected either from the
 * application's own logout or from the logout of a device found among its ancestors in the project
 * tree. The constructor subscribes to three platform events and seeds the online flag from the
 * online manager. The handlers share that flag so the two events alternate, and Dispose removes
 * the subscriptions.
 */
using System;
using System.Linq; // Contains on the login event's guid array (added for this build)
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.AxisGroup.Itf;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// 提供物件切換線上或離線狀態事件
    /// </summary>
    public class ApplicationStateWatcher : IDisposable
    {
        #region Fields

        /// <summary>
        /// Guid of the single application being watched; it is fixed for the watcher's life.
        /// </summary>
        private readonly Guid _appGuid;
        /// <summary>
        /// Last state reported to subscribers; it gates both events, and it changes only when the
        /// matching event has a subscriber.
        /// </summary>
        private bool _isOnline;
        private ILoginService _loginService;

        private bool _isDisposed;

        #endregion

        #region Ctor

        /// <summary>
        /// Seeds _isOnline from the current state, so a watcher created for an already logged-in
        /// application raises no AfterLogin until a logout has been seen.
        /// </summary>
        public ApplicationStateWatcher(Guid appGuid)
        {
            _appGuid = appGuid;
            LoginService.CompoundLoginFinished += OnLoginFinished;
            OnlineMgr.BeforeApplicationLogout += OnLogout;
            OnlineMgr.AfterDeviceLogout += OnDeviceLogout;
            _isOnline = IsAppLoggedIn();
        }

        #endregion

        #region Events

        /// <summary>
        /// 物件已上線時觸發
        /// </summary>
        public event EventHandler AfterLogin;

        /// <summary>
        /// 物件即將下線時觸發
        /// </summary>
        public event EventHandler BeforeLogout;

        #endregion

        #region Public Methods

        /// <summary>
        /// 檢查物件是否已上線
        /// </summary>
        /// <returns>若物件已上線回傳 true，否則回傳 false</returns>
        public bool IsAppLoggedIn()
        {
            var application = OnlineMgr.GetApplication(_appGuid);
            return (application != null && application.IsLoggedIn);
        }

        #endregion

        #region Helper Methods

        private void OnLoginFinished(object sender, LoginServiceEventArgs e)
        {
            // A compound login can cover several applications, so the event's guid list must
            // contain this one and the online manager must also report it as logged in.
            if (!_isOnline && AfterLogin != null && e.ApplicationObjectGuids.Contains(_appGuid) && IsAppLoggedIn())
            {
                _isOnline = true;
                AfterLogin(this, EventArgs.Empty);
            }
        }

        private void OnDeviceLogout(object sender, OnlineEventArgs e)
        {
            // A device logout carries the device guid, so the watched application counts as
            // affected when that guid appears among the ancestors of its stub in the primary
            // project; the existence check runs first because the stub lookup needs the object.
            if (_isOnline && BeforeLogout != null
                && APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, _appGuid)
                && Fun.Exists(ObjectHelper.EnumAncestors(ObjectHelper.GetStub(ProjectHandle, _appGuid)), mos_ => mos_.ObjectGuid == e.GuidObject))
            {
                _isOnline = false;
                BeforeLogout(this, EventArgs.Empty);
            }
        }

        private void OnLogout(object sender, OnlineCancelEventArgs e)
        {
            if (_isOnline && e.ObjectGuid == _appGuid && BeforeLogout != null)
            {
                _isOnline = false;
                BeforeLogout(this, EventArgs.Empty);
            }
        }

        private IDiaObjectHelperProvider ObjectHelper => APEnvironment.AxisGroupObjectHelper;

        private IOnlineManager13 OnlineMgr => PELTELOR.ElreVia.Core.SystemInstances.OnlineMgr as IOnlineManager13;

        /// <summary>
        /// Created once and cached, so Dispose unsubscribes from the same login service instance
        /// the constructor subscribed to.
        /// </summary>
        private ILoginService LoginService => _loginService ?? (_loginService = APEnvironment.CreateLoginService());

        private int ProjectHandle => APEnvironment.Engine.Projects.PrimaryProject.Handle;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path removes the handlers and marks the object disposed; a call with
        /// false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;//Dispose多次
            }

            if (disposing)
            {
                LoginService.CompoundLoginFinished -= OnLoginFinished;
                OnlineMgr.BeforeApplicationLogout -= OnLogout;
                OnlineMgr.AfterDeviceLogout -= OnDeviceLogout;
                _isDisposed = true;
            }
        }

        #endregion
    }
}
