/*
 * Exposes the platform services and helpers this module uses as static properties, all resolved
 * through one lazily created DependencyBag whose providers are filled by component-model injection
 * when the bag is constructed. Most properties return the instance held by a shared provider.
 * EventMgr and LogWrapper instead call Create on a provider-held factory at every read. The helper
 * properties ask UtilityAllocator for a utility by interface type on every read. No call order is
 * required: the first property read builds the bag, and Initialize does nothing.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public static class APEnvironment
    {
        /// <summary>
        /// Lazy with a factory and no mode argument uses ExecutionAndPublication, so concurrent
        /// first reads build and inject only one bag, and every later read reuses it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        /// <summary>
        /// Empty body; the bag is created on the first property read, not here, so calling this is
        /// not required before using any property.
        /// </summary>
        public static void Initialize()
        {
        }
        public static IEditorPublisherFactory EditorPublisherFactory
        {
            get
            {
                return s_bag.Value.EditorPublisherFactoryProvider.Value;
            }
        }

        public static IDeviceRepository7 DeviceRepository
        {
            get
            {
                return s_bag.Value.DeviceRepositoryProvider.Value;
            }
        }

        public static IEventManager EventMgr
        {
            get
            {
                // Create is invoked on every read and its result is not cached here, so a caller
                // needing one event manager across several steps should keep the reference it got.
                return s_bag.Value.EventManagerFactoryProvider.Value.Create();
            }
        }

        public static IParameterSetMonitorFactory ParameterSetMonitorFactory
        {
            get
            {
                return s_bag.Value.ParameterSetMonitorFactoryProvider.Value;
            }
        }

        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.ElreViaEngineProvider.Value;
            }
        }

        public static IObjectManager20 ObjectMgr
        {
            get
            {
                // Repeated reads return the provider's Value, so unlike EventMgr this is not
                // re-created per read.
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IUtilityAllocator UtilityAllocator
        {
            get
            {
                return s_bag.Value.UtilityAllocator.Value;
            }
        }

        public static IProjectStructureHelper PSHelper
        {
            get
            {
                // This and the other helper properties below go through UtilityAllocator on every
                // read, so each access is a fresh lookup rather than a stored field.
                return UtilityAllocator.GetUtility<IProjectStructureHelper>();
            }
        }

        public static IDeviceTypeHelper DeviceTypeHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceTypeHelper>();
            }
        }

        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceObjectHelper>();
            }
        }
        public static IValidationHelper ValidationHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IValidationHelper>();
            }
        }

        public static IDataElementHelper DataElementHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDataElementHelper>();
            }
        }

        public static IDeviceNameHelper DeviceNameHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceNameHelper>();
            }
        }

        public static IDiaDeviceRepository2 DiaDeviceRepo
        {
            get
            {
                return s_bag.Value.DiaDeviceRepositoryProvider.Value;
            }
        }

        public static IConfigDataFactory ConfigDataFactory
        {
            get
            {
                return s_bag.Value.ConfigDataFactoryProvider.Value;
            }
        }

        public static IEditorHelper DeviceEditorHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IEditorHelper>();
            }
        }

        /// <summary>
        /// Same interface type as DeviceRepository but read from a separate injected provider; the
        /// shown code does not show whether the two resolve to the same object.
        /// </summary>
        public static IDeviceRepository7 ElreViaDeviceRepo
        {
            get
            {
                return s_bag.Value.ElreViaDevRepoProvider.Value;
            }
        }

        public static ILogWrapper LogWrapper
        {
            get
            {
                // Like EventMgr, this calls Create on the factory at each read instead of
                // returning a stored wrapper.
                return s_bag.Value.LogWrapperFactory.Value.Create();
            }
        }
        public static IDDFWrapperFactory DDFWrapperFactory
        {
            get
            {
                return s_bag.Value.DDFWrapperFactoryProvider.Value;
            }
        }
        public static IParameterValidatorCreator ParameterValidatorCreator
        {
            get
            {
                return s_bag.Value.ParameterValidatorCreatorProvider.Value;
            }
        }
        public static IValidationTargetCreator ValidationTargetCreator
        {
            get
            {
                return s_bag.Value.ValidationTargetCreatorProvider.Value;
            }
        }
        public static IDataBindingResolverFactory DataBindingResolverFactory
        {
            get
            {
                // Resolved through the utility allocator rather than the bag, unlike the validator
                // and DDF factories above it.
                return UtilityAllocator.GetUtility<IDataBindingResolverFactory>();
            }
        }

        public static IMemStreamHelper MemStreamHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IMemStreamHelper>();
            }
        }

        public static IAxDeviceConfigHelper AxDeviceConfigHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IAxDeviceConfigHelper>();
            }
        }

        public static ILanguageModelManager22 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }
    }
}
