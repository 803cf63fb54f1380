// The part's own access point (namespace Hadron), not shipped with 166: written for this build with only the members that
// its files in the build use. Compiled into 166_Hadron.
using System;
using CodeBase.CommonInterfaces;
using NextoSet;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

namespace Hadron
{
    /// <summary>The host's services and the controller family of this part, asked of the component manager on each access.</summary>
    internal static class AP
    {
        public static IEngine Engine => ComponentManager.Singleton.GetSystemInstance<IEngine>();

        public static IEventManager EventMgr => ComponentManager.Singleton.GetSystemInstance<IEventManager>();

        /// <summary>The main window of the host.</summary>
        public static IWinFormWrapper FrameForm => LazyBag.Value.FrameFormProxy.FrameForm;

        public static ILanguageModelManager LanguageModelMgr => ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();

        /// <summary>The Hadron (HX) controller family, as the set repository defines it.</summary>
        public static INextoSet NextoHX => ComponentManager.Singleton.GetSystemInstance<INextoSetRepository>().GetNextoSet<INextoHXTag>();

        /// <summary>The Vickie controller family (its I/O modules carry the Hadron modules' diagnostics), as the set repository defines it.</summary>
        public static INextoSet NextoVickie => ComponentManager.Singleton.GetSystemInstance<INextoSetRepository>().GetNextoSet<INextoVickieTag>();

        /// <summary>The family's object helpers (part 007's implementation).</summary>
        public static CdsObjectsHelper.IObjectHelper ObjectHelper => LazyBag.Value.ObjectHelperProvider.Value;

        /// <summary>The guard of protected objects (part 213).</summary>
        public static Protocols.PreventModification.IPreventObjectModification PreventObjectModification =>
            ComponentManager.Singleton.GetSystemInstance<Protocols.PreventModification.IPreventObjectModification>();

        public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public static IOnlineManager OnlineMgr => ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();

        public static IOptionStorage OptionStorage => ComponentManager.Singleton.GetSystemInstance<IOptionStorage>();

        public static IProject PrimaryProject => Engine.Projects.PrimaryProject;

        static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>(() =>
        {
            var bag = new DependencyBag();
            ComponentModel.Singleton.InjectDependencies(bag, typeof(DependencyBag));
            return bag;
        });

        class DependencyBag : IDependencyInjectable
        {
            [InjectFrameForm]
            public IWinFormWrapperProxy FrameFormProxy { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<CdsObjectsHelper.IObjectHelper> ObjectHelperProvider { get; private set; }

            public void InjectionComplete()
            {
            }
        }
    }
}
