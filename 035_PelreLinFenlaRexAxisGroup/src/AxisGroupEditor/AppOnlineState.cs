/*
 * Tracks whether one application object is logged in, and turns the host's login and logout
 * notifications into two plain events for a single owner. The constructor subscribes to the login
 * service's compound-login-finished event and to the online manager's application-logout and
 * device-logout events, and Dispose removes the same three handlers. A cached flag, seeded from
 * IsLoggedIn at construction, lets AfterLogin fire only on an offline-to-online change.
 * BeforeLogout fires only on an online-to-offline change, through whichever of the two logout
 * paths arrives first. Each handler changes the flag only when its event has a subscriber.
 */
using System;
using System.Linq; // Contains on the login event's guid array (added for this build)
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using OnlineCommands = PELTELOR.ElreVia.OnlineCommands;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
    class AppOnlineState : IDiaAppOnlineState, IDisposable
    {
        /// <summary>
        /// The project handle is used only to find the application's stub and ancestors when a
        /// device logs out.
        /// </summary>
        private readonly int _nProj;
        /// <summary>
        /// Guid of the watched application object; the editor passes the axis group's parent here.
        /// </summary>
        private Guid _gdApp;
        private readonly IOnlineManager _om;
        /// <summary>
        /// Last known online state, which keeps AfterLogin or BeforeLogout from being raised twice
        /// in a row.
        /// </summary>
        private bool _bOnline;
        /// <summary>
        /// Filled lazily by LoginService, so subscribing and unsubscribing both reach the same
        /// instance.
        /// </summary>
        private OnlineCommands.ILoginService _loginService;

        public event EventHandler AfterLogin;
        public event EventHandler BeforeLogout;

        public AppOnlineState(
            int nProj,
            Guid gdApp,
            IOnlineManager om)
        {
            this._nProj = nProj;
            this._gdApp = gdApp;
            this._om = om;
            // Reading LoginService here creates the login service on first access.
            this.LoginService.CompoundLoginFinished += this.OnLoginFinished;
            this._om.BeforeApplicationLogout += this.OnLogout;
            this._om.AfterDeviceLogout += this.OnDeviceLogout;
            // Seeding from the current state means an owner created while already online gets no
            // AfterLogin for that session.
            this._bOnline = this.IsLoggedIn;
        }

        /// <summary>
        /// Detaches the three handlers attached in the constructor; until then the login service
        /// and online manager keep references to this instance.
        /// </summary>
        public void Dispose()
        {
            this.LoginService.CompoundLoginFinished -= this.OnLoginFinished;
            this._om.BeforeApplicationLogout -= this.OnLogout;
            this._om.AfterDeviceLogout -= this.OnDeviceLogout;
        }

        public bool IsLoggedIn
        {
            get
            {
                return Utility.IsAppLoggedIn(this._gdApp, this._om);
            }
        }

        /// <summary>
        /// A compound login can cover several applications, so this reacts only when the event
        /// lists this guid and a fresh IsLoggedIn check agrees. With no AfterLogin subscriber the
        /// flag stays false, so a later subscriber can still be told on the next login.
        /// </summary>
        private void OnLoginFinished(
            object sender,
            OnlineCommands.LoginServiceEventArgs e)
        {
            if (!this._bOnline && this.AfterLogin != null && (e.ApplicationObjectGuids.Contains(this._gdApp) && this.IsLoggedIn))
            {
                this._bOnline = true;
                this.AfterLogin((object)this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A device logout affects applications beneath that device. The handler fires when the
        /// application still exists and one of its ancestor stubs has the event's GuidObject.
        /// Because &amp;&amp; short-circuits, ExistsObject is checked before the stub is looked up.
        /// </summary>
        private void OnDeviceLogout(
            object sender,
            OnlineEventArgs e)
        {
            if (this._bOnline && this.BeforeLogout != null && APEnvironment.ObjectMgr.ExistsObject(this._nProj, this._gdApp) && Fun.Exists<IMetaObjectStub>((IEnumerable<IMetaObjectStub>)ObjectHelper.EnumAncestors(ObjectHelper.GetStub(this._nProj, this._gdApp)), (Fun1<IMetaObjectStub, bool>)(mos => mos.ObjectGuid == e.GuidObject)))
            {
                this._bOnline = false;
                this.BeforeLogout((object)this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The application-logout path matches only this exact guid; the cancel arguments are read
        /// but never used to cancel.
        /// </summary>
        private void OnLogout(object sender, OnlineCancelEventArgs e)
        {
            if (!this._bOnline || !(e.ObjectGuid == this._gdApp) || this.BeforeLogout == null)
                return;
            this._bOnline = false;
            this.BeforeLogout((object)this, EventArgs.Empty);
        }

        private OnlineCommands.ILoginService LoginService
        {
            get
            {
                return this._loginService ?? (this._loginService = APEnvironment.CreateLoginService());
            }
        }

        private Itf.IDiaObjectHelperProvider ObjectHelper
        {
            get
            {
                return APEnvironment.AxisGroupObjectHelper;
            }
        }
    }
}
