/*
 * Gives the extension's code one static place to reach platform services. The first property read
 * builds a single DependencyBag through s_bag, and the bag's injected providers then supply each
 * service. Most properties return the provider's Value. LogWrapper, OriginalNWLTypeProvider,
 * OriginalToolTipService and StandardTypesInputAssistantCategory instead call Create() on every
 * read and do not keep the result.
 */
using System;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.InputAssistant;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor;

namespace PelreLin.FenlaRex.NWLEditorExtension
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Has an empty body and does not touch s_bag, so calling it does not build the bag; that
        /// happens only when a property first reads s_bag.Value.
        /// </summary>
        public static void Initialize() { }

        /// <summary>
        /// Lazy in its default mode runs the DependencyBag constructor, and so the injection, at
        /// most once, even when threads race on first access. If that constructor throws, the same
        /// exception is rethrown on every later read of Value.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        //
        // Properties on the APEnvironment
        //

        public static ILanguageModelManager LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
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
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }        

        public static ILogWrapper LogWrapper
        {
            get
            {
                // Calls Create() on the shared factory on every access, so callers should keep the
                // wrapper they get rather than read this property again for each message.
                return s_bag.Value.LogWrapperFactory.Value.Create();
            }
        }

        public static INWLTypeProvider OriginalNWLTypeProvider
        {
            get
            {
                // Unlike the shared providers above, this non-shared provider is asked to Create()
                // on each read instead of handing back a stored Value.
                return s_bag.Value.OriginalNWLTypeProvider.Create();
            }
        }

        public static IToolTipService OriginalToolTipService
        {
            get
            {
                return s_bag.Value.OriginalToolTipServiceProvider.Create();
            }
        }

        public static IStandardTypesInputAssistantCategory StandardTypesInputAssistantCategory
        {
            get
            {
                return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
            }
        }

        public static ICommentService CommentService
        {
            get
            {
                return s_bag.Value.CommentServiceProvider.Value;
            }
        }

        public static IOnlineManager14 OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        public static ILibraryLoader13 LibraryLoader
        {
            get
            {
                return s_bag.Value.LibraryLoaderProvider.Value;
            }
        }

        public static IManagedLibraryManager ManagedLibraryMgr
        {
            get
            {
                return s_bag.Value.ManagedLibraryMgrProvider.Value;
            }
        }

        public static ILibraryUIServices LibraryUIServices
        {
            get
            {
                return s_bag.Value.LibraryUIServicesProvider.Value;
            }
        }

    }
}
