/*
 * Keeps one AxisGroupOnlineVarRefCollection for each logged-in application, keyed by application
 * guid, and forwards login and logout events to its own subscribers. A collection is created when
 * a compound login finishes. It is removed and disposed when its application logs out or when a
 * device above it logs out. OnAllSystemInstancesAvailable both subscribes the handlers and creates
 * the dictionary, so it must run before the handlers or GetAxisGroupOnlineVarRefCollection are
 * used. Dispose releases every remaining collection and unsubscribes.
 */
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.NotificationSending;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Log;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    [SystemInterface("PelreLin.FenlaRex.AxisGroup.AxisGroupOnline.IAxisGroupOnlineAccess")]
    [TypeGuid("{24104887-F579-474D-80F9-3C102FDE5697}")]
    internal class AxisGroupOnlineAccess : IAxisGroupOnlineAccess, ISystemInstanceRequiresInitialization, IDisposable
    {
        #region 欄位
        /// <summary>
        /// Maps each tracked application guid to its collection; it stays null until
        /// OnAllSystemInstancesAvailable runs.
        /// </summary>
        private Dictionary<Guid, AxisGroupOnlineVarRefCollection> _axisGroupOnlineVarRefCollectionDic;
        private ILoginService _loginService;
	    private bool _isDisposed;
        #endregion

        #region 事件
        public event EventHandler AfterLogin;
        public event EventHandler BeforeLogout;
        public event EventHandler AfterLogout;
        #endregion

        #region ISystemInstanceRequiresInitialization
	    public void OnAllSystemInstancesAvailable()
	    {
            LoginService.CompoundLoginFinished += OnAfterApplicationLoginFinished;
            OnlineMgr.BeforeApplicationLogout += OnBeforeApplicationLogout;
            OnlineMgr.AfterDeviceLogout += OnAfterDeviceLogout;
            _axisGroupOnlineVarRefCollectionDic = new Dictionary<Guid, AxisGroupOnlineVarRefCollection>();
            
        }

        private void OnAfterApplicationLoginFinished(object sender, LoginServiceEventArgs e)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;

            foreach (Guid app in e.ApplicationObjectGuids)
            {
                // Only applications that the online manager reports as logged in get a collection;
                // any others in the login list are skipped.
                if (Utility.IsAppLoggedIn(app, OnlineMgr))
                {
                    AxisGroupOnlineVarRefCollection axisGroupOnlineVarRefCollection = new AxisGroupOnlineVarRefCollection(project.Handle, app);
                    // Add throws if the guid is already a key, so an application is tracked once
                    // until a logout handler removes it.
                    _axisGroupOnlineVarRefCollectionDic.Add(app, axisGroupOnlineVarRefCollection);
                }
            }


            // AfterLogin is raised once per compound login with the original login arguments, even
            // when no collection was created.
            AfterLogin?.Invoke(this, e);
        }

	    private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
	    {
             AxisGroupOnlineVarRefCollection axisGroupOnlineVarRefCollection = null;
	        // The entry is removed before the collection is disposed, so lookups stop returning
	        // it. BeforeLogout is still raised for applications that had no collection.
	        if (_axisGroupOnlineVarRefCollectionDic.TryGetValue(e.ObjectGuid, out axisGroupOnlineVarRefCollection))
	        {
                _axisGroupOnlineVarRefCollectionDic.Remove(e.ObjectGuid);
                axisGroupOnlineVarRefCollection.Dispose();
	        }

	        BeforeLogout?.Invoke(this, e);
	    }

        private void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {

            try
            {
                // try find all application guid with the device
                var allApps = PSHelper.GetAllChildren<IApplicationObject>(-1, e.GuidObject);

                // No applications under the device means there is nothing to release and no
                // AfterLogout is raised.
                if (allApps == null || allApps.Count.Equals(0)) return;

                foreach (var app in allApps)
                {
                    AxisGroupOnlineVarRefCollection axisGroupOnlineVarRefCollection = null;
                    if (_axisGroupOnlineVarRefCollectionDic.TryGetValue(app.ObjectGuid, out axisGroupOnlineVarRefCollection))
                    {
                        _axisGroupOnlineVarRefCollectionDic.Remove(app.ObjectGuid);
                        axisGroupOnlineVarRefCollection.Dispose();

                        // AfterLogout fires once for each application that still had a collection
                        // and carries that application's guid, not the device guid. Applications
                        // already released by BeforeApplicationLogout raise nothing here.
                        OnlineEventArgs args = new OnlineEventArgs(app.ObjectGuid);
                        AfterLogout?.Invoke(this, args);
                    }
                }
                
            }
            catch (Exception)
            {
                // ignored
            }
        }
        #endregion

        #region 方法
        
        /// <summary>
        /// 取得AxisGroupOnlineVarRefCollection
        /// </summary>
        /// <param name="appGuid"></param>
        /// <returns></returns>
        public AxisGroupOnlineVarRefCollection GetAxisGroupOnlineVarRefCollection(Guid appGuid)
        {
            AxisGroupOnlineVarRefCollection axisGroupOnlineVarRefCollection = null;
            // Returns null for an application that is not logged in or has not appeared in a
            // finished login.
            if (_axisGroupOnlineVarRefCollectionDic.TryGetValue(appGuid, out axisGroupOnlineVarRefCollection))
            {
                return axisGroupOnlineVarRefCollection;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Property

        /// <summary>
        /// Null if the online manager does not implement IOnlineManager13.
        /// </summary>
        private IOnlineManager13 OnlineMgr => SystemInstances.OnlineMgr as IOnlineManager13;
        /// <summary>
        /// Cached, so Dispose removes handlers from the same login service that
        /// OnAllSystemInstancesAvailable subscribed to.
        /// </summary>
        private ILoginService LoginService => _loginService ?? (_loginService = APEnvironment.CreateLoginService());
        private IProjectStructureHelper PSHelper => APEnvironment.UtilityAllocator.GetUtility<IProjectStructureHelper>();


        #endregion

        #region IDisposable Members

	    public void Dispose()
	    {
	        Dispose(true);
	        GC.SuppressFinalize(this);
	    }

	    protected virtual void Dispose(bool disposing)
	    {
	        if (_isDisposed)
	        {
	            return;//Dispose多次
	        }
	        if (disposing)
	        {
                // Every remaining collection is disposed before the dictionary is cleared and the
                // handlers are removed; only the disposing path does this and sets _isDisposed.
                foreach (var varForwards in _axisGroupOnlineVarRefCollectionDic)
                {
                    varForwards.Value.Dispose();
                }
                _axisGroupOnlineVarRefCollectionDic.Clear();
                LoginService.CompoundLoginFinished -= OnAfterApplicationLoginFinished;
                OnlineMgr.BeforeApplicationLogout -= OnBeforeApplicationLogout;
                OnlineMgr.AfterDeviceLogout -= OnAfterDeviceLogout;

                _isDisposed = true;
            }
	    }

	    #endregion
    }
}
