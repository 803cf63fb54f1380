/*
 * Gives the test table code static access to host services that are resolved through the component
 * model's dependency injection. Each static property reads a provider from one lazily built
 * DependencyBag, and the bag's constructor asks the component model to fill its attributed
 * provider properties. Most accessors return the provider's Value. InputAssistantService and
 * CreatePOUsInputAssistantCategory instead call Create on every access. Nothing is resolved until
 * the first property is read, so every injection happens on that first use.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using System;

namespace PELTELOR.ElreVia.TestTableObject
{
    #region APEnvironment

    /// <summary>Environment for the test table object</summary>
    static class APEnvironment
    {
        /// <summary>Get an instance of the <see cref="PELTELOR.ElreVia.Core.IEngine3"/> interface</summary>
        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        /// <summary>
        /// The bag, and so all injection, is built on first access to any property below.
        /// Lazy&lt;T&gt; with only a factory uses thread-safe execution-and-publication mode, so
        /// concurrent first reads still construct only one bag.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>Get an instance of the <see cref="ILanguageModelManager4"/> interface</summary>
        public static ILanguageModelManager4 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        /// <summary>Get an instance of the <see cref="IObjectManager"/> interface</summary>
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        /// <summary>Get an instance of the <see cref="ILibraryLoader6"/> interface</summary>
        public static ILibraryLoader6 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }

        /// <summary>Get an instance of the <see cref="IMessageServiceWithKeys"/> interface</summary>
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        /// <summary>Get an instance of the <see cref="ITableColumnService"/> interface</summary>
        public static ITableColumnService TableColumnService { get { return s_bag.Value.TableColumnServiceProvider.Value; } }

        /// <summary>Get an instance of the <see cref="IInputAssistantService"/> interface</summary>
        public static IInputAssistantService InputAssistantService { get { return s_bag.Value.InputAssistantServiceProvider.Create(); } }

        /// <summary>Get an instance of the <see cref="IPOUsInputAssistantCategory"/> interface</summary>
        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            // Unlike the shared providers read through Value, this goes through Create on each
            // call, so callers should not assume they get back the same object twice.
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Resolved like the other shared services, but through a provider bound to a specific
        /// instance id rather than by interface alone.
        /// </summary>
        public static ITestTableLMPosition LMPosition { get { return s_bag.Value.TestTableLMPosition.Value; } }

        /// <summary>Get an instance of the <see cref="ILanguageModelUtilities"/> interface</summary>
        public static ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
    }
    #endregion

    /// <summary>
    /// Holds one provider per host service. The setters are private, so these properties are meant
    /// to be filled only by the component model's injection in the constructor.
    /// </summary>
    internal class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
    {
        public DependencyBag()
        {
            // GetType() is passed so the injection attributes on this class's properties decide
            // what is resolved. Because this runs in the constructor, the providers are set before
            // the Lazy hands out the bag.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable. It is empty because the bag needs no setup after its
        /// properties are injected.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// The Shared flag pairs with the ISharedSingleInstanceProvider type, whose Value is what
        /// APEnvironment reads.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ILanguageModelManager4> LanguageModelMgrProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// InjectSpecificInstance selects the implementation by the given id string instead of by
        /// the interface type alone.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{210199D8-FC73-4EB9-B795-53012291635F}", Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ITableColumnService> TableColumnServiceProvider { get; private set; }

        /// <summary>
        /// There is no Shared flag and the provider type is non-shared, which matches the Create
        /// call in APEnvironment.InputAssistantService.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        /// <summary>
        /// This provider is also non-shared, so CreatePOUsInputAssistantCategory reaches it only
        /// through Create.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{D0D8273F-64B3-48E7-AB85-E0617F25DCD1}", Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ITestTableLMPosition> TestTableLMPosition { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
    }
}
