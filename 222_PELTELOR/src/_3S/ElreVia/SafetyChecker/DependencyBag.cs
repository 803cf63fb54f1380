/*
 * Holds the services APEnvironment hands out, filled in by the component model's dependency
 * injection when the bag is constructed. Four providers are injected as shared instances, while
 * the CRC calculator provider has no Shared flag and is used through Create.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyChecker
{
    internal class DependencyBag : IDependencyInjectable
    {
        #region constructor / destructor ........................................
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the provider properties are meant to be
            // read only after construction, which APEnvironment's Lazy factory ensures.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        #endregion

        #region IDependencyInjectable Members
        public void InjectionComplete()
        {
        }
        #endregion

        #region injected dependencies ...........................................
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            // No code here assigns these private setters; the injection call in the constructor
            // sets them.
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Selects a specific instance by GUID through InjectSpecificInstance instead of
        /// InjectSingleInstance.
        /// </summary>
        [InjectSpecificInstance("{97F48D64-A2A3-4856-B640-75C046E37EA9}", Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> BuildCategoryProvider
        {
            get;
            private set;
        }

        [InjectSpecificInstance("{20A6DD3D-FC94-471f-829D-DC1210906ACB}")]
        public ISingleInstanceProvider<ISafetyCrcCalculator> CrcCalculatorProvider
        {
            get;
            private set;
        }
        #endregion
    }
}
