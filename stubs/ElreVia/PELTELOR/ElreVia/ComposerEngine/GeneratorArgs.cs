// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type GeneratorArgs: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>What a generation run hands a generator.</summary>
    public class GeneratorArgs : IGeneratorArgs
    {
        public GeneratorArgs(int nProjectHandle, ILogger logger, IGeneratorSettings settings)
        {
            ProjectHandle = nProjectHandle;
            Logger = logger;
            Settings = settings;
        }

        public int ProjectHandle { get; }

        public ILogger Logger { get; }

        public IGeneratorSettings Settings { get; }

        /// <summary>The project's undo manager; null when no undo manager is loaded.</summary>
        public IUndoManager UndoManager
        {
            get
            {
                try
                {
                    return SystemInstances.ObjectMgr.GetUndoManager(ProjectHandle);
                }
                catch (System.InvalidOperationException)
                {
                    return null;
                }
            }
        }
    }
}
