/*
 * Keeps two view models in step with four online variables of the axis group's function block
 * instance in the running application. The constructor creates the watches at once. Each
 * variable's handler converts the value to text when its state is OK and writes an empty string
 * otherwise. Group state changes also ask every open navigator view to refresh this object's node.
 * Dispose clears the view models, releases the watches and refreshes the node once more, and a
 * second Dispose returns early.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core; // the frame's open views (added for this build)
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.NavigatorControl;
    using PelreLin.FenlaRex.AxisGroup.Itf;
    using PelreLin.FenlaRex.Sdk.Online;

    internal class AxisGroupOnlineVarRef : IDisposable
    {
        private readonly Guid _appGuid;
        private readonly Guid _objectGuid;
        /// <summary>
        /// Both view models receive the group state; the previous state and the error fields go
        /// only to the general one.
        /// </summary>
        private readonly AxisGroupGeneralVM _axisGroupGeneralVM = new AxisGroupGeneralVM();
        private readonly AxisGroupStateMachineVM _axisGroupStateMachineVM = new AxisGroupStateMachineVM();
        /// <summary>
        /// Handles returned by OnlineVarWatcher.CreateWatches; ReleaseWatches hands them back and
        /// empties the list.
        /// </summary>
        private readonly List<IOnlineVarRef> _onlineVars = new List<IOnlineVarRef>();
        private bool _isDisposed;

        public AxisGroupOnlineVarRef(Guid appGuid, Guid objectGuid)
        {
            _appGuid = appGuid;
            _objectGuid = objectGuid;
            OnAfterLogin();
        }

        public AxisGroupGeneralVM AxisGroupGeneralVM
        {
            get
            {
                return _axisGroupGeneralVM;
            }
        }
        public AxisGroupStateMachineVM AxisGroupStateMachineVM
        {
            get
            {
                return _axisGroupStateMachineVM;
            }
        }

        protected void OnAfterLogin()
        {
            // Releasing first keeps a repeated call from holding two sets of watches for the same
            // variables.
            ReleaseWatches();
            CreateWatches();
        }

        protected void OnBeforeLogout()
        {
            ClearData();
            ReleaseWatches();
            UpdateNavigatorControlNodes(_objectGuid);
        }

        private void CreateWatches()
        {
            // The object is looked up in the primary project, not through a stored handle. A
            // missing object, or one that is not an axis group, leaves the instance without
            // watches.
            IMetaObject objectToRead = GetObjectToRead(ProjectHandle, _objectGuid);
            if (objectToRead == null || !(objectToRead.Object is IDiaAxisGroupObject))
            {
                return;
            }

            List<Tuple<string, OnlineVarRefEventHandler>> handlers = new List<Tuple<string, OnlineVarRefEventHandler>>();

            // Each name is paired with the handler that receives its updates. The names are
            // resolved under the application guid and the block instance name of the object.
            handlers.Add(Tuple.Create("GroupState", new OnlineVarRefEventHandler(OnGroupStateChanged)));
            handlers.Add(Tuple.Create("PrevGroupState", new OnlineVarRefEventHandler(OnPreviousGroupStateChanged)));
            handlers.Add(Tuple.Create("dwErrorId", new OnlineVarRefEventHandler(OnErrorIdChanged)));
            handlers.Add(Tuple.Create("strErrorDescription", new OnlineVarRefEventHandler(OnErrorDescriptionChanged)));

            _onlineVars.AddRange(
                OnlineVarWatcher.CreateWatches(
                    handlers,
                    _appGuid,
                    (objectToRead.Object as IDiaAxisGroupObject).FBInstanceName));
        }

        private void ReleaseWatches()
        {
            if (_onlineVars.Any())
            {
                OnlineVarWatcher.ReleaseWatches(_onlineVars);
                _onlineVars.Clear();
            }
        }

        private void ClearData()
        {
            _axisGroupGeneralVM.GroupState = string.Empty;
            _axisGroupStateMachineVM.GroupState = string.Empty;
            _axisGroupGeneralVM.PreGroupState = string.Empty;
            _axisGroupGeneralVM.GroupError = string.Empty;
            _axisGroupGeneralVM.ErrorDescription = string.Empty;
        }
        private void OnGroupStateChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.VAR_STATE_OK)
            {
                _axisGroupGeneralVM.GroupState = OnlineVarWatcher.VarRefValToStr(varRef);
                _axisGroupStateMachineVM.GroupState = OnlineVarWatcher.VarRefValToStr(varRef);
            }
            else
            {
                _axisGroupGeneralVM.GroupState = string.Empty;
                _axisGroupStateMachineVM.GroupState = string.Empty;
            }

            // Runs in both branches, so the navigator also refreshes when the state becomes
            // unreadable.
            UpdateNavigatorControlNodes(_objectGuid);
        }

        /// <summary>
        /// Does nothing while the engine has no frame. Otherwise, each open view that is a
        /// navigator control updates the nodes of the given guids.
        /// </summary>
        private void UpdateNavigatorControlNodes(params Guid[] gds)
        {
            if (APEnvironment.Engine.Frame != null)
            {
                foreach (var v in APEnvironment.Engine.Frame.GetViews())
                {
                    if (v is INavigatorControl inc)
                    {
                        inc.UpdateNodes(gds);
                    }
                }
            }
        }

        private void OnPreviousGroupStateChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.VAR_STATE_OK)
            {
                _axisGroupGeneralVM.PreGroupState = OnlineVarWatcher.VarRefValToStr(varRef);
            }
            else
            {
                _axisGroupGeneralVM.PreGroupState = string.Empty;
            }
        }

        private void OnErrorIdChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.VAR_STATE_OK)
            {
                _axisGroupGeneralVM.GroupError = OnlineVarWatcher.VarRefValToStr(varRef);
            }
            else
            {
                _axisGroupGeneralVM.GroupError = string.Empty;
            }
        }

        private void OnErrorDescriptionChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.VAR_STATE_OK)
            {
                _axisGroupGeneralVM.ErrorDescription = OnlineVarWatcher.VarRefValToStr(varRef);
            }
            else
            {
                _axisGroupGeneralVM.ErrorDescription = string.Empty;
            }
        }

        public IMetaObject GetObjectToRead(int projectHandle, Guid objectGuid)
        {
            return APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
        }

        protected int ProjectHandle
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag is set only after a disposing call completes, so Dispose(false) does nothing
        /// and a second Dispose(true) returns early.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.OnBeforeLogout();
                _isDisposed = true;
            }
        }
    }
}
