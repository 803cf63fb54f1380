/*
 * Caches identifier information by access path while a compile or location is in progress. Entries
 * are stored only while the event manager reports that state, and the cache is emptied on each
 * change notification. The event manager is fetched only once all system instances have been
 * created.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using CodeBase.CommonInterfaces;

namespace Protocols
{
    [TypeGuid("{30db9d9c-b1cb-4204-9157-0f17a8de1e96}")]
    [SystemInterface("CodeBase.CommonInterfaces.IPerformanceBuffer")]
    public class PerformanceBuffer : IPerformanceBuffer
    {
        private Dictionary<string, IIdentifierInfo> _identifierInfoDict;
        private IEventManager _eventManager;

        public PerformanceBuffer()
        {
            this._identifierInfoDict = new Dictionary<string, IIdentifierInfo>();
            // Until the event below fires, _eventManager is null, so IsCompilingOrLocating reads
            // false and StoreIdentifierInfo stores nothing.
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        private bool IsCompilingOrLocating => (_eventManager != null) && _eventManager.IsCompilingOrLocating;

        public IIdentifierInfo GetStoredIdentifierInfo(string accessPath)
        {
            IIdentifierInfo info = null;
            // Returns null when the path has no entry.
            this._identifierInfoDict.TryGetValue(accessPath, out info);
            return info;
        }

        public void StoreIdentifierInfo(string accessPath, IIdentifierInfo identifierInfo)
        {
            // The first store for a path wins, and later calls with the same path keep the
            // existing value. Outside a compile or location, nothing is stored.
            if (IsCompilingOrLocating && !this._identifierInfoDict.ContainsKey(accessPath))
            {
                this._identifierInfoDict.Add(accessPath, identifierInfo);
            }
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            _eventManager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IEventManager>();
            _eventManager.IsCompilingOrLocatingChanged += OnCompilingOrLocatingChanged;
        }

        private void OnCompilingOrLocatingChanged(object sender, EventArgs e)
        {
            // The cache is cleared on every notification, including the forced one at
            // BeforeCompile. Entries collected during location are therefore dropped when
            // compiling starts, and again when it ends.
            this._identifierInfoDict.Clear();
        }
    }
}
