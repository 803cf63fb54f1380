// Written for this build: 181's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.NavigatorControl
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Refactoring;

    /// <exclude/>
    static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static ILanguageModelManager21 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IMessageStorage2 MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        /// <summary>The refactoring service, or null where no loaded plug-in provides it.</summary>
        public static IRefactoringService RefactoringServiceOrNull
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        /// <summary>The extensions of the navigators that the loaded plug-ins provide.</summary>
        public static IEnumerable<INavigatorControlExtension> NavigatorControlExtensions
        {
            get { return s_bag.Value.NavigatorControlExtensionsProvider.Value; }
        }

        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

        /// <summary>The type of a type guid; null where no loaded plug-in has the type.</summary>
        public static Type TryGetType(Guid typeGuid)
        {
            return s_bag.Value.AnyTypeInformation.TryGetType(typeGuid);
        }

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
