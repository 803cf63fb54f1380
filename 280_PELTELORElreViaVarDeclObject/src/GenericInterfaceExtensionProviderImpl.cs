/*
 * Hands out shared platform services through static accessors backed by one lazily built
 * DependencyBag. The bag's constructor asks the component model to fill its attributed provider
 * properties. APEnvironment then reads those providers: properties return a provider's Value, and
 * the Create methods call the provider's Create each time they run. Nothing is resolved until the
 * first accessor is touched, and after that every accessor uses the same bag.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Controls;

using PELTELOR.ElreVia.ApplicationObject;
using System.IO.Compression;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>
    /// Static entry point for the rest of this assembly. Each member goes through s_bag.Value, so
    /// whichever member is used first triggers construction and injection of the bag.
    /// </summary>
    internal static class APEnvironment
    {
        #region services
        /// <summary>
        /// Each property reads Value from a provider declared as ISharedSingleInstanceProvider.
        /// This differs from the Create-based methods further down.
        /// </summary>
        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager LanguageModelMgr
        {
             get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ElreVia.Core.IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
        
        public static ElreVia.Refactoring.IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        /// <summary>
        /// Calls Create on the provider each time instead of reading a stored Value. Its provider
        /// is injected without Shared, which matches this.
        /// </summary>
        public static TextDocument.ITextDocument3 CreateTextDocument()
        {
            return s_bag.Value.TextDocumentProvider.Create();
        }

        /// <summary>
        /// Its provider is injected with Optional = true. The method passes on whatever that
        /// provider's Create returns.
        /// </summary>
        public static PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        public static STSnippetProvider.ISTSnippetProvider CreateSTSnippetProvider()
        {
            return s_bag.Value.STSnippetProviderProvider.Create();
        }

        public static ProjectCompare.IIECTextComparer IECTextComparer
        {
            get { return s_bag.Value.IECTextComparerProvider.Value; }
        }        

        public static ProjectCompare.IString3WayMerger LineBasedText3WayMerger
        {
            get { return s_bag.Value.LineBasedText3WayMergerProvider.Value; }
        }        

        /// <summary>
        /// Its provider is injected with both Shared and Optional set.
        /// </summary>
        public static ProjectLocalization.ILocalizationManager LocalizationManagerOrNull
        {
            get { return s_bag.Value.LocalizationManagerProvider.Value; }
        }
      
        public static IObjectManager6 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static LanguageModelUtilities.ICrossReferenceService2 CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }
        #endregion

        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory uses thread-safe ExecutionAndPublication mode.
        /// The bag, and the injection pass in its constructor, therefore run once even when several
        /// threads reach the accessors together.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
    }

    /// <summary>
    /// Target of attribute-driven injection. Each public property carries InjectSingleInstance, and
    /// the component model assigns it through the private setter.
    /// </summary>
    internal class DependencyBag : Core.ComponentModel.IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes both the instance and its runtime type, so the component model can find the
            // attributed properties to fill. The providers are read only after this constructor
            // returns.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable Members
        /// <summary>
        /// Part of IDependencyInjectable; the bag needs no extra work once its providers are
        /// assigned.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion

        /// <summary>
        /// Properties marked Shared = true are typed as ISharedSingleInstanceProvider and read
        /// through Value. Those without Shared are plain ISingleInstanceProvider and used through
        /// Create.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider
        { get; private set; }

        [Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<ElreVia.Core.IEngine> EngineProvider
        { get; private set; }

        [Core.ComponentModel.InjectSingleInstance(Shared = true)] 
        public Core.ComponentModel.ISharedSingleInstanceProvider<ElreVia.Refactoring.IRefactoringService> RefactoringServiceProvider
        { get; private set; }

        [Core.ComponentModel.InjectSingleInstance()]
        public Core.ComponentModel.ISingleInstanceProvider<TextDocument.ITextDocument3> TextDocumentProvider
        { get; private set; }

        /// <summary>
        /// Optional = true tells the component model this provider may have no implementation to
        /// inject.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstance(Optional = true)]
        public Core.ComponentModel.ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider
        { get; private set; }

        [Core.ComponentModel.InjectSingleInstance()] 
        public Core.ComponentModel.ISingleInstanceProvider<STSnippetProvider.ISTSnippetProvider> STSnippetProviderProvider
        { get; private set; }

        [Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<ProjectCompare.IIECTextComparer> IECTextComparerProvider
        { get; private set; }

        [Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<ProjectCompare.IString3WayMerger> LineBasedText3WayMergerProvider
        { get; private set; }

        /// <summary>
        /// Combines Shared and Optional; its accessor is LocalizationManagerOrNull.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<ProjectLocalization.ILocalizationManager> LocalizationManagerProvider
        { get; private set; }

        [Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider
        { get; private set; }

        [Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<LanguageModelUtilities.ICrossReferenceService2> CrossReferenceServiceProvider
        { get; private set; }
    }
}
