// Written for this build: 173's own dependency bag (the plug-in's copy was not shipped): the host's services it uses, injected by the component model.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AutoDeclare
{
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;

        public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static ILanguageModelManager22 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        /// <summary>The refactoring service; null when the host has none.</summary>
        public static IRefactoringService RefactoringService => s_bag.Value.RefactoringServiceProvider.Value;

        public static IOnlineUIServices OnlineUIMgr => s_bag.Value.OnlineUIMgrProvider.Value;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        /// <summary>The instance name service of the type guid (an OEM's own); null when none is found.</summary>
        public static IAutoNameService TryCreateAutoNameService(Guid typeGuid)
        {
            return s_bag.Value.AnyAutoNameServiceProvider.TryCreate(typeGuid);
        }

        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = true)]
            public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

            [InjectSingleInstance(Shared = true, Optional = true)]
            public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

            [InjectAnyInstance]
            public IAnyInstanceProvider<IAutoNameService> AnyAutoNameServiceProvider { get; private set; }

            [InjectFrameForm]
            public IWinFormWrapperProxy FrameFormProxy { get; private set; }

            public void InjectionComplete()
            {
            }
        }
    }
}
