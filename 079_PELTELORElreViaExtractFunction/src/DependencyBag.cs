/*
 * Gives the extract-function code one static access point to host services and object factories.
 * Every APEnvironment member reaches through a single DependencyBag held in a Lazy, so the first
 * access to any member builds the bag. The bag's constructor asks the component model to fill each
 * attributed provider property. Shared services are read through a provider's Value, while POU,
 * method, ST implementation, action and text editor objects come from calling the provider's
 * Create on each request.
 */
using System;
using System.Runtime.CompilerServices;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.StaticAnalysis;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.ExtractFunction {
    /// <summary>
    /// Each property and Create method dereferences s_bag.Value, so none of them works until
    /// injection of the bag succeeds. With the default Lazy mode, an exception thrown while
    /// building the bag is cached and rethrown on every later access.
    /// </summary>
    internal static class APEnvironment {
        public static IMessageServiceWithKeys MessageService
                                => s_bag.Value.MessageServiceProvider.Value;

        public static IObjectManager6 ObjectMgr
                                => s_bag.Value.ObjectMgrProvider.Value;

        public static IEngine3 Engine
                                => s_bag.Value.EngineProvider.Value;

        public static ILanguageModelManager29 LanguageModelMgr
                                => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ILanguageModelUtilities2 LanguageModelUtilities
                                => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        public static IDataFlowAnalysis StaticDataFlowAnalysis
                                => s_bag.Value.StaticDataFlowAnalysisProvider.Value;

        public static IPOUObject CreatePOUObject()
            => s_bag.Value.POUObjectProvider.Create();
        
        public static IPOUMethodObject CreatePOUMethodObject()
            => s_bag.Value.POUMethodObjectProvider.Create();
        
        public static ISTImplementationObject CreateSTImplementationObject()
            => s_bag.Value.STImplementationObjectProvider.Create();

        public static IActionObject2 CreateActionObject()
            => s_bag.Value.ActionObjectProvider.Create();

        public static IIECTextEditor7 CreateIECTextEditor()
            => s_bag.Value.IECTextEditorProvider.Create();

        /// <summary>
        /// Lazy in its default thread-safety mode builds the bag once even if several threads touch
        /// APEnvironment at the same time, and every later call reuses that instance.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    internal class DependencyBag : IDependencyInjectable {
        /// <summary>
        /// Injection happens inside the constructor, so a bag returned by new already has its
        /// providers set; the private setters leave writing them to the injection.
        /// </summary>
        public DependencyBag() {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; no follow-up work is done once injection has
        /// finished.
        /// </summary>
        public void InjectionComplete() {
        }        
        
        /// <summary>
        /// Shared = true marks these as shared single-instance providers, which APEnvironment reads
        /// through Value rather than Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager29> LanguageModelMgrProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider {get; private set;}

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider {get; private set;}

        /// <summary>
        /// These three providers are selected by a fixed type identifier rather than by interface
        /// alone, and APEnvironment calls Create on them for each new object.
        /// </summary>
        [InjectSpecificInstance("{6f9dac99-8de1-4efc-8465-68ac443b7d08}")]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider {get; private set;}

        [InjectSpecificInstance("{F8A58466-D7F6-439f-BBB8-D4600E41D099}")]
        public ISingleInstanceProvider<IPOUMethodObject> POUMethodObjectProvider {get; private set;}

        [InjectSpecificInstance("{3B83B776-FB25-43b8-99F2-3C507C9143FC}")]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider {get; private set;}

        /// <summary>
        /// Chosen by interface only, with no specific identifier and no Shared flag.
        /// </summary>
        [InjectSingleInstance()]
        public ISingleInstanceProvider<IActionObject2> ActionObjectProvider {get; private set;}

        [InjectSingleInstance()]
        public ISingleInstanceProvider<IIECTextEditor7> IECTextEditorProvider {get; private set;}

        /// <summary>
        /// Combines a specific identifier with Shared = true, so it is read through Value like the
        /// other shared services.
        /// </summary>
        [InjectSpecificInstance("{88E6575C-C43C-4429-BA5A-6DEDFD2F13CA}", Shared = true)]
        public ISharedSingleInstanceProvider<IDataFlowAnalysis> StaticDataFlowAnalysisProvider {get; private set;}
    }
}
