/*
 * Gives the composer's classes static access to platform services. The first read of any
 * APEnvironment property creates one DependencyBag, whose constructor has the component model fill
 * its provider properties from the attributes on them. Each property then returns the current
 * Value of one provider. Two providers are chosen by a specific instance id instead of by
 * interface alone, and the composer extensions are marked optional.
 */
namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.ScriptEngine;

    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; created with only a factory builds the bag once, thread-safely, on first
        /// use, so no injection runs until a service is first needed.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Every property reads its provider's Value on each call; the bag stores providers, not
        /// the services themselves.
        /// </summary>
        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IScriptDriverProjects ScriptDriverProjects => s_bag.Value.ScriptDriverProjectsProvider.Value;

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static IScriptEngine ScriptEngine => s_bag.Value.ScriptEngineProvider.Value;

        public static IComposerHelper ComposerHelper => s_bag.Value.ComposerHelperProvider.Value;

        /// <summary>
        /// Iterated by the object extenders, which ask each registered extension for extra
        /// extenders.
        /// </summary>
        public static IEnumerable<IComposerExtension3> ComposerExtensions => s_bag.Value.ComposerExtensionsProvider.Value;

        public static IObjectFactory ModuleDeclObjectObjectFactory => s_bag.Value.ModuleDeclObjectObjectFactoryProvider.Value;

        public static ILanguageModelUtilities LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static IMessageCategory MessageCatModuleTree => s_bag.Value.MessageCatModuleTreeProvider.Value;
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes this object and its runtime type so the component model can set the
            // attributed provider properties, whose setters are private; until this returns they
            // are null.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Left empty: the bag has no work to do once its providers are set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptDriverProjects> ScriptDriverProjectsProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IComposerHelper> ComposerHelperProvider { get; private set; }

        /// <summary>
        /// Optional = true marks these extensions as not required for injection.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IComposerExtension3> ComposerExtensionsProvider { get; private set; }

        /// <summary>
        /// Selects one factory by the given id instead of by its interface type.
        /// </summary>
        [InjectSpecificInstance("{E58C2B71-3D06-4F9A-A1E4-5B92C07D6F38}", Shared = true)]
        public ISharedSingleInstanceProvider<IObjectFactory> ModuleDeclObjectObjectFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSpecificInstance("{D5A03E8B-6F12-4C49-A7B1-93E2F40C8D66}", Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> MessageCatModuleTreeProvider { get; private set; }
    }
}
