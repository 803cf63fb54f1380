/*
 * Holds the service providers that the component model injects into its attributed properties, so
 * APEnvironment can reach them through one object. The constructor starts the injection.
 * Properties marked Shared = true are typed as shared single-instance providers, which
 * APEnvironment reads through Value. The three unmarked ones are plain single-instance providers,
 * on which APEnvironment calls Create(). Each property has a private setter and no initializer, so
 * it stays null until injection assigns it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NWLObject;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;

namespace PelreLin.FenlaRex.NWLEditorExtension
{
    /// <summary>
    /// Avoids importing services explicitly in the singleton. Provides syntax sugar to access the imports.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes both the instance and its runtime type, so the attributed properties of the
            // actual class are the ones filled. Any provider that is not assigned here stays null,
            // and the matching APEnvironment property then fails on first use.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Left empty, so the bag does no extra setup once injection finishes.
        /// </summary>
        public void InjectionComplete()
        {

        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        /// <summary>
        /// Has no Shared flag, which matches the non-shared ISingleInstanceProvider type;
        /// APEnvironment.OriginalNWLTypeProvider calls Create() on it for every read.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<INWLTypeProvider> OriginalNWLTypeProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IToolTipService> OriginalToolTipServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICommentService> CommentServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryUIServices> LibraryUIServicesProvider { get; private set; }
    }
}
