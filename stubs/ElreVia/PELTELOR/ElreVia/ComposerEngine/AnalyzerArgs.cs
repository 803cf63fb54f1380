// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type AnalyzerArgs: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The input of the checks of a module declaration.</summary>
    public class AnalyzerArgs : IAnalyzerArgs
    {
        public AnalyzerArgs(IList<IMsg> messages, ICompileInfo compileInfo)
        {
            Messages = messages;
            CompileInfo = compileInfo;
        }

        public IList<IMsg> Messages { get; }

        public ICompileInfo CompileInfo { get; }
    }
}
