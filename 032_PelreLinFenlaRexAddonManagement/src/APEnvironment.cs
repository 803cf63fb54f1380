using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PelreLin.FenlaRex.AddonManagement
{
    /// <summary>
    /// Static access point to engine services. Every property goes through one lazily built bag, so
    /// nothing is injected until a property is first read.
    /// </summary>
    internal static class APEnvironment
    {
        #region Public fields
        /// <summary>
        ///     ElreVia engine backing <see cref="Engine"/>.
        /// </summary>
        public static IEngine11 Engine
        {
            get
            {
                return s_bag.Value.ElreViaEngineProvider.Value;
            }
        }

        /// <summary>
        ///     ElreVia Object manager backing <see cref="ObjectMgr"/>.
        /// </summary>
        public static IObjectManager20 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        ///     A log wrapper instance to log what ever a log invoker wants to log.
        /// </summary>
        public static FenlaRex.Core.Interface.Services.ILogWrapper LogWrapper
        {
            get
            {
                // Each read creates a new log wrapper from the shared factory. Keep the result
                // when logging several times in a row.
                return s_bag.Value.LogWrapperFactory.Value.Create();
            }
        }
        #endregion

        /// <summary>
        /// Calling this does not build the bag; only the first property read does.
        /// </summary>
        public static void Initialize()
        {
            // s_bag will be instanced at the accessing of the first property.
        }

        #region private methods

        /// <summary>
        ///     The bag to wrap up all the dependent properties that have initialized.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(
            () => new DependencyBag()
        );

        #endregion private methods
    }

    /// <summary>
    ///     A private defined class to wrapping up the dependent injection properties that
    ///     won't be assigned until the actual using of an external service initiator.
    /// </summary>
    internal class DependencyBag: IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so the providers are filled before the Lazy hands
        /// the bag to any caller.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(
                this,
                GetType()
            );
        }
        
        #region IDependencyInjectable

        /// <summary>
        ///     Callback for an implement of service provider interface ILogWrapperFactory.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory
        {
            get; private set;
        } = null;

        /// <summary>
        ///     Callback for dependent property <see cref="APEnvironment.Engine"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine11> ElreViaEngineProvider
        {
            get; private set;
        } = null;

        /// <summary>
        ///     Callback for dependent property of object manager.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider
        {
            get; private set;
        } = null;


        public void InjectionComplete()
        {
        }
        #endregion
    }
}
