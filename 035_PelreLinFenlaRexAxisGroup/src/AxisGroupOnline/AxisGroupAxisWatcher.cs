using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.Sdk.Online;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// Axis watcher
    /// </summary>
    internal class AxisGroupAxisWatcher : IDisposable
    {
        #region "private member"
        /// <summary>
        /// Watches one axis of an axis group. After login it resolves the axis name from the
        /// group's kinematic parameters and keeps fActPosition and nAxisState in the view model. On
        /// logout it clears them.
        /// </summary>
        private readonly Guid _appGuid;
        private readonly Guid _objectGuid;
        
        private readonly string _axisType;
        private readonly AxisGroupAxisVM _axisGroupAxisVM;
        private ApplicationStateWatcher _appWatcher;
        private bool _isDisposed;

        /// <summary>
        /// The online variable reference list
        /// </summary>
        private readonly List<IOnlineVarRef> _onlineVars = new List<IOnlineVarRef>();
        #endregion

        #region "Constructor"
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appGuid"></param>
        /// <param name="objectGuid"></param>
        /// <param name="axisType"></param>
        public AxisGroupAxisWatcher(Guid appGuid, Guid objectGuid, string axisType, AxisGroupAxisVM axisGroupAxisVM)
        {
            this._appGuid = appGuid;
            this._objectGuid = objectGuid;
            this._axisType = axisType;
            this._axisGroupAxisVM = axisGroupAxisVM;
            // Init may call OnAfterLogin at once, so every field must be assigned before this
            // call.
            this.Init(appGuid);
        }

        /// <summary>
        /// Initialize the application state watcher
        /// </summary>
        /// <param name="appGuid"></param>
        private void Init(Guid appGuid)
        {
            _appWatcher = new ApplicationStateWatcher(appGuid);
            _appWatcher.AfterLogin += this.OnAfterLogin;
            _appWatcher.BeforeLogout += this.OnBeforeLogout;

            //Init the monitor status
            if (_appWatcher.IsAppLoggedIn())
            {
                // When the watcher is created after login, the AfterLogin event has already
                // passed, so the handler runs directly to start monitoring.
                OnAfterLogin(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Login and logout
        /// <summary>
        ///  Event handler when login success
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnAfterLogin(object sender, EventArgs e)
        {
            // Drop earlier watches first so a repeated login does not add duplicates to
            // _onlineVars.
            ReleaseWatches();

            var axisGroupObjMeta = GetObjectToRead(ProjectHandle, _objectGuid);

            // If the object is missing or is not an axis group, return before IsOnline is set.
            if (axisGroupObjMeta == null || !(axisGroupObjMeta.Object is IDiaAxisGroupObject))
            {
                return;
            }

            var axisGroupObject = axisGroupObjMeta.Object as IDiaAxisGroupObject;

            // get actually axisname by axis type of Subtree Items.
            var axisName = GetAxisName(axisGroupObject, _axisType);

            // Assigned even when empty, replacing a name from an earlier login. IsOnline is still
            // set when no name was found.
            _axisGroupAxisVM.AxisName = axisName;
            if (!string.IsNullOrEmpty(_axisGroupAxisVM.AxisName))
            {
                CreateWatches();
            }

            IsOnline = true;
        }

        /// <summary>
        /// Event handler when logout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnBeforeLogout(object sender, EventArgs e)
        {
            // Every logout clears the displayed values and releases the watches, so no reading
            // from the last session remains.
            IsOnline = false;
            ClearData();
            ReleaseWatches();
        }
        #endregion

        #region Online watch
        /// <summary>
        /// Create online watches for monitored variables
        /// </summary>
        private void CreateWatches()
        {
            var handlerAndVarNames = new List<Tuple<string, OnlineVarRefEventHandler>>();
            handlerAndVarNames.Add(Tuple.Create("fActPosition", new OnlineVarRefEventHandler(OnActPositionChanged)));
            handlerAndVarNames.Add(Tuple.Create("nAxisState", new OnlineVarRefEventHandler(OnAxisStateChanged)));

            // Both variables are watched under the axis name, each with its own handler.
            _onlineVars.AddRange(OnlineVarWatcher.CreateWatches(handlerAndVarNames, _appGuid, _axisGroupAxisVM.AxisName));
        }

        /// <summary>
        /// Release online watches
        /// </summary>
        private void ReleaseWatches()
        {
            if (_onlineVars.Any())
            {
                OnlineVarWatcher.ReleaseWatches(_onlineVars);
                _onlineVars.Clear();
            }
        }

        /// <summary>
        /// Clear the online values
        /// </summary>
        private void ClearData()
        {
            _axisGroupAxisVM.ActPosition = string.Empty;

            _axisGroupAxisVM.AxisState = string.Empty;
        }

        /// <summary>
        /// Update the actPosition value
        /// </summary>
        /// <param name="varRef"></param>
        private void OnActPositionChanged(IOnlineVarRef varRef)
        {
            // Any non-VALID state blanks the display instead of keeping the last value.
            if (varRef.State == VarRefState.VALID)
            {
                _axisGroupAxisVM.ActPosition = OnlineVarWatcher.VarRefValToStr(varRef);
            }
            else
            {
                _axisGroupAxisVM.ActPosition = string.Empty;
            }
        }

        /// <summary>
        /// Update the axisState value
        /// </summary>
        /// <param name="varRef"></param>
        private void OnAxisStateChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.VALID)
            {
                _axisGroupAxisVM.AxisState = OnlineVarWatcher.VarRefValToStr(varRef);
            }
            else
            {
                _axisGroupAxisVM.AxisState = string.Empty;
            }
        }
        #endregion

        /// <summary>
        ///  Indicate whether the app is login.
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Get the axis name by axis type
        /// </summary>
        /// <param name="axisGroupObject"></param>
        /// <param name="axisType"></param>
        /// <returns></returns>
        private string GetAxisName(IDiaAxisGroupObject axisGroupObject, string axisType)
        {
            if (axisGroupObject == null || axisGroupObject.Kinematic == null || axisGroupObject.Kinematic.Params == null)
            {
                return string.Empty;
            }
           
            var axisNameArray = axisGroupObject.Kinematic.Params;
            // An empty parameter list counts as no mapping and returns an empty name.
            if (axisNameArray.Count == 0)
            {
                return string.Empty;
            }

            // The parameter-name match ignores case and uses the raw axis type, so "AxisX" also
            // matches "axisx". The first match wins.
            var target = axisNameArray.Find(param => param.Name.Equals(axisType, StringComparison.OrdinalIgnoreCase));
            if (target == null)
            {
                return string.Empty;
            }

            return target.Value;
        }
        
        #region Get object helper
        /// <summary>
        /// Get the <see cref="IMetaObject"/> for reading from the specified project.
        /// </summary>
        /// <param name="projectHandle">The project's handle.</param>
        /// <param name="objectGuid">Identifies the <see cref="IMetaObject"/> for reading.</param>
        /// <returns>The <see cref="IMetaObject"/> or null.</returns>
        public IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid)
        {
            return APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
        }        

        /// <summary>
        /// Gets the active project's handle.
        /// </summary>
        protected int ProjectHandle { get => APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        #endregion

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            // Dispose runs once, and the flag is only set on the disposing path.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                ReleaseWatches();
                if (_appWatcher != null)
                {
                    // Unsubscribe before disposing the state watcher so no login or logout reaches
                    // a disposed instance.
                    _appWatcher.AfterLogin -= this.OnAfterLogin;
                    _appWatcher.BeforeLogout -= this.OnBeforeLogout;
                    _appWatcher.Dispose();
                    _appWatcher = null;
                }
                _isDisposed = true;
            }
        }
        #endregion
    }
}
