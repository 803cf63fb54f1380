using System;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator;

namespace PELTELOR.ElreVia.TestManager.APTestDriverActivator
{
    /// <summary>
    /// Accessor to various subsystems.
    /// </summary>
    /// <remarks>
    /// This class should be preferred env. when accessing via ObjectManager.Instance(Session?) and will grow with time.
    /// To allow separation of dependecies and to avoid going through Singleton it seems better to add this class.
    /// </remarks>
    static class SharedAPEnvironment
    {
        /// <summary>
        /// The bag is created on first access, so injection runs only when a subsystem is first
        /// requested.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

        /// <summary>
        /// May be null because the injection below is optional; callers must check before use.
        /// </summary>
        public static IAPTestDriverActivator APTestDriverActivatorOrNull
        {
            get { return s_bag.Value.APTestDriverActivatorProvider.Value; }
        }

        /// <summary>
        /// Swaps in a fresh lazy bag so the next access injects again; references already handed
        /// out keep their old provider.
        /// </summary>
        public static void Reset()
        {
            s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
        }
    }

    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Optional: if no component with this GUID is registered, the provider yields null rather
        /// than failing injection.
        /// </summary>
        [InjectSpecificInstance("{695AE2BB-85F5-4E72-91B3-05DC067C4139}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IAPTestDriverActivator> APTestDriverActivatorProvider { get; private set; }

        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }
    }
}
