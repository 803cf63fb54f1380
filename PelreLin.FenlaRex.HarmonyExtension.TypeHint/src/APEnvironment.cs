// Written for this build: 277's host access (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint
{
    internal static class APEnvironment
    {
        static readonly Guid GUID_STANDARD_TYPES_CATEGORY = new Guid("{6922267C-ED90-4ab7-B273-8DA493EA6541}");
        static readonly Guid GUID_STRUCTURED_TYPES_CATEGORY = new Guid("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}");

        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        /// <summary>The input assistant's category of the standard (elementary) types.</summary>
        public static IInputAssistantCategory CreateStandardTypesInputAssistantCategory()
        {
            return ComponentManager.Singleton.CreateInstance<IStandardTypesInputAssistantCategory>(GUID_STANDARD_TYPES_CATEGORY);
        }

        /// <summary>The input assistant's category of the structured (user-defined) types.</summary>
        public static IInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            return ComponentManager.Singleton.CreateInstance<IStructuredTypesInputAssistantCategory>(GUID_STRUCTURED_TYPES_CATEGORY);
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
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
        }
    }
}
