/*
 * Keeps the online panels of one axis group in step with the login state of its parent
 * application. The constructor subscribes to the online access's login and logout events and, if
 * the application is already logged in, binds at once through Create. Create and Release are the
 * paired bind and unbind steps: they set or clear the DataContext of the general and state-machine
 * panels and report true or false to the caller's handler. Apart from login, each of the six axis
 * controls gets its own view model and a watcher. Dispose unbinds, disposes the watchers and
 * removes the event subscriptions.
 */
using PelreLin.FenlaRex.AxisGroup.AXKinematics;
using PelreLin.FenlaRex.AxisGroup.Itf;
using System;
using System.Linq; // Contains on the login event's guid array (added for this build)
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.OnlineCommands;
using PelreLin.FenlaRex.ControlLib;
using Constants = PelreLin.FenlaRex.AxisGroup.AXKinematics.Constants; // 042 also has a public Constants class

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// Must be disposed so that the event handlers added in the constructor are removed again.
    /// </summary>
    internal class AxisGroupOnlineVM : ValidatableViewModelBase, IDisposable
    {
        #region Constructors

        public AxisGroupOnlineVM(Action<bool> onlineStateChangedHandler, AxisGroupOnlineUserControl axisGroupOnlineUserControl, IDiaAxisGroupObject axisGroupObject)
        {
            _axisGroupOnlineUserControl = axisGroupOnlineUserControl;
            _onlineStateChangedHandler = onlineStateChangedHandler;
            // The parent guid identifies the application that login and logout events are matched
            // against, while the object's own guid selects its var-ref entry.
            _appGuid = axisGroupObject.MetaObject.ParentObjectGuid;
            _objectGuid = axisGroupObject.MetaObject.ObjectGuid;

            // Subscribing before the logged-in check means a later login still reaches Create.
            AxisGroupOnlineAccess.AfterLogin += OnAfterLogin;
            AxisGroupOnlineAccess.BeforeLogout += OnBeforeLogout;
            AxisGroupOnlineAccess.AfterLogout += OnAfterLogout;
            // Binds immediately when the application is already online, rather than waiting for
            // the next AfterLogin.
            if (Utility.IsAppLoggedIn(_appGuid, OnlineMgr))
            {
                Create();
            }

            // Pairs each axis control with its axis name; this order fixes the order of the
            // watchers created below.
            _axisTable.Add(new Tuple<AxisGroupAxisUserControl, string>(axisGroupOnlineUserControl.AxisGroupAxisUserControlX, Constants.AXIS_X));
            _axisTable.Add(new Tuple<AxisGroupAxisUserControl, string>(axisGroupOnlineUserControl.AxisGroupAxisUserControlY, Constants.AXIS_Y));
            _axisTable.Add(new Tuple<AxisGroupAxisUserControl, string>(axisGroupOnlineUserControl.AxisGroupAxisUserControlZ, Constants.AXIS_Z));
            _axisTable.Add(new Tuple<AxisGroupAxisUserControl, string>(axisGroupOnlineUserControl.AxisGroupAxisUserControlA, Constants.AXIS_A));
            _axisTable.Add(new Tuple<AxisGroupAxisUserControl, string>(axisGroupOnlineUserControl.AxisGroupAxisUserControlB, Constants.AXIS_B));
            _axisTable.Add(new Tuple<AxisGroupAxisUserControl, string>(axisGroupOnlineUserControl.AxisGroupAxisUserControlC, Constants.AXIS_C));

            foreach (var tuple in _axisTable)
            {
                var axisGroupAxisVM = BindingAxisGroupAxisVM(tuple.Item1, _appGuid, tuple.Item2);

                // A watcher is built for every axis whether or not the application is online, and
                // is kept so Dispose can release it.
                var watcher = new AxisGroupAxisWatcher(_appGuid, _objectGuid, tuple.Item2, axisGroupAxisVM);

                _axisGroupAxisWatchers.Add(watcher);
            }
        }

        protected void Create()
        {
            // Returns without binding when there is no collection for the application or no entry
            // for this object, so the panels stay unbound and the handler is not called.
            var axisGroupOnlineVarRefCollection = AxisGroupOnlineAccess.GetAxisGroupOnlineVarRefCollection(_appGuid);
            if (axisGroupOnlineVarRefCollection == null)
                return;

            AxisGroupOnlineVarRef varRef = axisGroupOnlineVarRefCollection.GetAxisGroupOnlineVarRef(_objectGuid);
            if (varRef != null)
            {
                _axisGroupOnlineUserControl.AxisGroupGeneralUserControl.DataContext = varRef.AxisGroupGeneralVM;
                _axisGroupOnlineUserControl.AxisGroupStateMachineUserControl.DataContext = varRef.AxisGroupStateMachineVM;
                _onlineStateChangedHandler?.Invoke(true);
            }
        }

        protected void OnAfterLogin(object sender, EventArgs e)
        {
            // A login event can list several applications, so this reacts only when this
            // application's guid is among them.
            if ((e as LoginServiceEventArgs).ApplicationObjectGuids.Contains(_appGuid))
            {
                Create();
            }
        }

        protected void Release()
        {
            // Reached from BeforeLogout, AfterLogout and Dispose, so it can run more than once for
            // one logout; the handler receives false each time.
            _onlineStateChangedHandler?.Invoke(false);

            _axisGroupOnlineUserControl.AxisGroupGeneralUserControl.DataContext = null;
            _axisGroupOnlineUserControl.AxisGroupStateMachineUserControl.DataContext = null;
        }

        protected void OnBeforeLogout(object sender, EventArgs e)
        {
            // BeforeLogout and AfterLogout carry the application guid in differently named
            // properties.
            if ((e as OnlineCancelEventArgs).ObjectGuid == _appGuid)
            {
                Release();
            }
        }

        protected void OnAfterLogout(object sender, EventArgs e)
        {
            if ((e as OnlineEventArgs).GuidObject.Equals(_appGuid))
            {
                Release();
            }
        }

        private AxisGroupAxisVM BindingAxisGroupAxisVM(AxisGroupAxisUserControl axisGroupAxisUserControl, Guid appGuid, string axisType)
        {
            // Each axis view model gets only the application guid and axis name; the object guid
            // goes to its watcher instead.
            var axisGroupAxisVM = new AxisGroupAxisVM(appGuid, axisType);
            axisGroupAxisUserControl.DataContext = axisGroupAxisVM;

            return axisGroupAxisVM;
        }
        #endregion

        #region properties
        private readonly Guid _appGuid;
        private readonly Guid _objectGuid;
        /// <summary>
        /// Read from the environment on each use rather than stored in a field.
        /// </summary>
        private IAxisGroupOnlineAccess AxisGroupOnlineAccess => APEnvironment.AxisGroupOnlineAccess;
        private IOnlineManager13 OnlineMgr => SystemInstances.OnlineMgr as IOnlineManager13;
        private readonly AxisGroupOnlineUserControl _axisGroupOnlineUserControl;
        private readonly Action<bool> _onlineStateChangedHandler;
        private readonly List<AxisGroupAxisWatcher> _axisGroupAxisWatchers = new List<AxisGroupAxisWatcher>();
        private readonly List<Tuple<AxisGroupAxisUserControl, string>> _axisTable = new List<Tuple<AxisGroupAxisUserControl, string>>();
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set only at the end of a disposing call, so later calls return at once.
        /// </summary>
        private bool _isDisposed;
        protected void Dispose(bool disposing)
        {
            if (_isDisposed) return;
            // 釋放 managed resources.
            if (disposing)
            {
                // Unbinds first, so the handler hears false before the watchers are disposed and
                // the events unsubscribed.
                Release();
                foreach (var AxisGroupAxisWatcher in _axisGroupAxisWatchers)
                {
                    AxisGroupAxisWatcher?.Dispose();
                }

                AxisGroupOnlineAccess.AfterLogin -= OnAfterLogin;
                AxisGroupOnlineAccess.BeforeLogout -= OnBeforeLogout;
                AxisGroupOnlineAccess.AfterLogout -= OnAfterLogout;

                _isDisposed = true;
            }
        }
        #endregion
    }
}
