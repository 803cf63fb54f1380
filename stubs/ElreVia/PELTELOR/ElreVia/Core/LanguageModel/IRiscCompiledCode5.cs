// Stand-in of the host (IDE core) type IRiscCompiledCode5: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled code whose layout a back end can inspect before it is generated (to size its branches).</summary>
    public interface IRiscCompiledCode5 : IRiscCompiledCode
    {
        /// <summary>The entries in order.</summary>
        IList<IRiscCompiledCodeEntry> InstructionList { get; }

        /// <summary>The labels by name.</summary>
        IDictionary<string, IRiscLabel> LabelTable { get; }

        /// <summary>The offset in bytes where the entry of the index starts (with the current sizes of the entries).</summary>
        int GetOffset(int nIndex);

        /// <summary>The distance from the end of the using entry to the label's entry: GetOffset(label) - GetOffset(usage + 1).</summary>
        int GetDistance(int nLabelIndex, int nUsageIndex);

        /// <summary>The breakpoint position that the next instruction will start, or null.</summary>
        IBreakpoint PendingBreakpoint { get; }

        /// <summary>The next instruction starts the breakpoint position before the call.</summary>
        void DefineBeforeCallBreakpoint(ICallExpression call);
    }
}
