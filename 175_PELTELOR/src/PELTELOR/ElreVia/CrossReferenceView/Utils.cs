/*
 * Static shortcuts to host services, all resolved through one DependencyBag built the first time
 * any member is used. The bag's constructor has the component model inject its attributed provider
 * properties. Properties return a shared provider's Value, while each Create method asks a
 * single-instance provider to create an instance on every call. Filter exposes the set of
 * registered filter providers.
 */
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    // provides shortcuts to singleton services
    static class APEnvironment
    {
        public static Core.Objects.IObjectManager ObjectMgr
        {
            // Every member goes through s_bag.Value, so the first access to any of them pays the
            // cost of building and injecting the bag.
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static OnlineUI.IOnlineUIServices OnlineUIMgr
        {
            get { return s_bag.Value.OnlineUIMgrProvider.Value; }
        }

        public static Core.Messages.IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static LanguageModelUtilities.ICrossReferenceService3 CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        public static Core.Printing.IPrintEngine CreatePrintEngine()
        {
            // Uses Create instead of Value, so the view gets an engine from the provider for each
            // print.
            return s_bag.Value.PrintEngineProvider.Create();
        }

        public static Core.Options.IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static Core.LanguageModel.ILanguageModelManager24 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        #region display content

        public static InputAssistant.IInputAssistantService CreateInputAssistantService()
        {
            // Created on each symbol-selection click, together with the four category objects
            // below.
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        public static InputAssistant.IVariablesInputAssistantCategory2 CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }

        public static InputAssistant.IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        public static InputAssistant.IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
        }

        public static InputAssistant.IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
        {
            return s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
        }
        #endregion

        public static LanguageModelUtilities.IBrowserCommandHelper BrowserCommandHelper
        {
            get { return s_bag.Value.BrowserCommandHelperProvider.Value; }
        }

        public static LanguageModelUtilities.IPrecompileCrossReferenceService PrecompileCrossReferenceService
        {
            get { return s_bag.Value.PrecompileCrossReferenceServiceProvider.Value; }
        }

        public static IEnumerable<ICrossReferenceViewFilterProvider> Filter
        {
            // The injection is marked optional in DependencyBag, so callers should not assume that
            // any filter is registered.
            get { return s_bag.Value.FilterProvider.Value; }
        }

        /// <summary>
        /// Lazy with a factory uses the thread-safe ExecutionAndPublication mode, so the bag is
        /// built once even under concurrent first access; if the constructor throws, that exception
        /// is cached and thrown again on every later access.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }

    // helper class to provide with injected dependencies
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection fills the attributed properties on this instance, using its runtime type,
        /// before the constructor returns, so they are set before APEnvironment reads any of them.
        /// </summary>
        public DependencyBag()
        {
            // run the magic
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; no work is needed here after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #region provided interfaces

        /// <summary>
        /// Shared providers expose one common instance through Value; the private setters leave
        /// these properties to be filled only by InjectDependencies.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<OnlineUI.IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

        /// <summary>
        /// InjectSpecificInstance asks for the implementation registered under the given
        /// identifier, not just any implementation of the interface.
        /// </summary>
        [InjectSpecificInstance("{46b78f02-d871-41df-a993-382aff8fc20c}", Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<LanguageModelUtilities.ICrossReferenceService3> CrossReferenceServiceProvider { get; private set; }

        /// <summary>
        /// Not shared; the print engine is obtained through Create in
        /// APEnvironment.CreatePrintEngine.
        /// </summary>
        [InjectSpecificInstance("{6a26b555-f67e-4e21-b117-faba5bce1b79}")]
        public Core.ComponentModel.ISingleInstanceProvider<Core.Printing.IPrintEngine> PrintEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.LanguageModel.ILanguageModelManager24> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        #region provide shortcut methods for Input Assistant

        /// <summary>
        /// These input-assistant providers are not shared; each is asked to create an instance
        /// whenever the symbol selection opens.
        /// </summary>
        [InjectSpecificInstance("{d2f02edb-8505-46aa-a9fa-c12b12910f74}")]
        public Core.ComponentModel.ISingleInstanceProvider<InputAssistant.IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSpecificInstance("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}")]
        public Core.ComponentModel.ISingleInstanceProvider<InputAssistant.IVariablesInputAssistantCategory2> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{D21A3FC9-711A-4446-BC4F-AFDB13D4D084}")]
        public Core.ComponentModel.ISingleInstanceProvider<InputAssistant.IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}")]
        public Core.ComponentModel.ISingleInstanceProvider<InputAssistant.IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }
        
        [InjectSpecificInstance("{b06828cd-f400-4f26-ab61-ee945b3e0264}")]
        public Core.ComponentModel.ISingleInstanceProvider<InputAssistant.IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }
        #endregion

        /// <summary>
        /// Shared and chosen by identifier, like the cross-reference service above.
        /// </summary>
        [InjectSpecificInstance("{301CBE34-6A17-4DE8-B9A3-3E03E8C4CB9C}", Shared=true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<LanguageModelUtilities.IBrowserCommandHelper> BrowserCommandHelperProvider { get; private set; }

        [InjectSpecificInstance("{115C3A3D-D8E1-43F8-BD58-A107350FAB8F}", Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<LanguageModelUtilities.IPrecompileCrossReferenceService> PrecompileCrossReferenceServiceProvider { get; private set; }
        
        /// <summary>
        /// Collects all registered implementations of the filter interface; Optional marks that
        /// none need be registered.
        /// </summary>
        [InjectMultipleInstances(Optional=true, Shared=true)]
        public Core.ComponentModel.ISharedMultipleInstancesProvider<ICrossReferenceViewFilterProvider> FilterProvider { get; private set; }

        #endregion
    }
}
