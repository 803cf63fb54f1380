// 283's own code that was not shipped, written for this build: the part's access to the host's services.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualStyles
{
    internal static class APEnvironment
    {
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static IArchiveWriter CreateBinaryArchiveWriter() => s_bag.Value.BinaryArchiveWriterProvider.Create();

        public static IArchiveReader CreateBinaryArchiveReader() => s_bag.Value.BinaryArchiveReaderProvider.Create();

        public static IUndoManager CreateUndoManager() => s_bag.Value.UndoManagerProvider.Create();
    }
}
