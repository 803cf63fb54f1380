// Stand-in of the host's application composer (an IDE core plug-in) type IAnalyzerArgs: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The input of the checks of a declaration: the compile information and where messages go.</summary>
    public interface IAnalyzerArgs
    {
        IList<IMsg> Messages { get; }

        ICompileInfo CompileInfo { get; }
    }
}
