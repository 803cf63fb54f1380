/*
 * Gives static access to the utility allocator, the device type helper and the language model
 * manager, all resolved through one lazily built DependencyBag. The first read of any of these
 * properties creates the bag, whose constructor asks the component model to inject its providers,
 * and later reads reuse it.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatScanFactoryPatch
{
    internal static class APEnvironment
    {
        public static void Initialize()
        {
        }

        public static IUtilityAllocator UtilityAllocator
        {
            get
            {
                return s_bag.Value.UtilityAllocator.Value;
            }
        }

        public static IDeviceTypeHelper DeviceTypeHelper
        {
            get
            {
                // Looked up through the allocator on every read rather than cached.
                return UtilityAllocator.GetUtility<IDeviceTypeHelper>();
            }
        }
        public static ILanguageModelManager17 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }


        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the bag at most once, even when the first reads
        /// happen on several threads at the same time.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }


        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }


        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }
    }
}
