/*
 * Static entry point that hands each scope request to a single scope factory. The component
 * manager creates that factory from a fixed GUID on first use, and it is then cached for later
 * calls.
 */
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.ParameterModel;
using System;

namespace ALDARIO.Combivis.Base.Scope
{
    public static class ScopeUtilities
    {
        /// <summary>
        /// Selects the scope factory component that ComponentManager.Singleton.CreateInstance
        /// builds.
        /// </summary>
        private static readonly Guid GUID_ScopeFactory = new Guid("{AE2A1041-5C0B-4E1E-AFE6-3137D6145888}");

        private static IScopeFactory _scopeFactory;
        public static IScopeFactory ScopeFactory
        {
            get
            {
                // Only a non-null factory is kept, so if creation returns null, the next access
                // tries again.
                if (_scopeFactory == null)
                {
                    _scopeFactory = ComponentManager.Singleton.CreateInstance<IScopeFactory>(GUID_ScopeFactory);
                }
                return _scopeFactory;
            }
        }

        /// <summary>
        /// Each helper reads ScopeFactory, so the first call to any of them creates the factory.
        /// </summary>
        public static IScopeObject GetOrCreateScopeObject(string name)
        {
            return ScopeFactory.GetOrCreateScopeObject(name);
        }
        public static IScopeChannel CreateScopeChannel(short channelId, IKEBDeviceParameter deviceParameter, double minValue, double maxValue)
        {
            return ScopeFactory.CreateScopeChannel(channelId, deviceParameter, minValue, maxValue);
        }
        public static IScopeObject GetRunningScope()
        {
            return ScopeFactory.GetRunningScope();
        }
    }
}
