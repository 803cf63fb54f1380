/*
 * Singleton that finds every plugin type implementing IBaseDisposableSubscriber, creates one
 * instance of each and keeps them in a static list for lookup. Initialize must run before the
 * lookups return anything. The lookups filter that list either by type or by whether a watcher
 * matches a given view.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;

namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher
{
    internal class EditorWatcherFactory : IEditorWatcherFactory
    {                
        public static IEditorWatcherFactory Instance => _instance ?? (_instance = new EditorWatcherFactory());

        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            // The flag is set before the loop, so a repeated call does nothing even if creating
            // some instances failed.
            _initialized = true;
            
            foreach (Guid guid in GetTypes(typeof(IBaseDisposableSubscriber).FullName))
            {
                try
                {
                    // An instance is added only after creation and OnAllSystemInstancesAvailable
                    // both succeed; an exception from either silently skips that type.
                    IBaseDisposableSubscriber instance = CreateInstance(guid);
                    instance.OnAllSystemInstancesAvailable();
                    _instanceList.Add(instance);
                }
                catch (Exception)
                {
                }
            }
        }
        
        public IList<IBaseDisposableSubscriber> GetEditorWatchers<T>() where T : IBaseDisposableSubscriber
        {
            // FindAll returns a new list, so callers cannot change the stored instances through
            // it.
            return _instanceList.FindAll(i => i is T);
        }

        public IList<IBaseDisposableSubscriber> GetEditorWatchers(IView view)
        {
            return _instanceList.FindAll(i => i.GetMatch(view));
        }

        private Guid[] GetTypes(string stItfType, VersionConstraint versionConstraint = null)
        {
            return ComponentManager.Singleton.PlugInCache.GetTypes(stItfType, versionConstraint);
        }

        private IBaseDisposableSubscriber CreateInstance(Guid guid)
        {
            return ComponentManager.Singleton.CreateInstance<IBaseDisposableSubscriber>(guid);
        }

        private bool _initialized;
        private static IEditorWatcherFactory _instance;
        private static readonly List<IBaseDisposableSubscriber> _instanceList = new List<IBaseDisposableSubscriber>();
    }
}
