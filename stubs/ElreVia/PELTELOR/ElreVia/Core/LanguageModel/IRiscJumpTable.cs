// Stand-in of the host (IDE core) type IRiscJumpTable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A jump table of a CASE statement (an entry of the code): one target label for each value from Start to End.</summary>
    public interface IRiscJumpTable : IRiscCompiledCodeEntry
    {
        long Start { get; }

        long End { get; }

        /// <summary>The number of values (End - Start + 1).</summary>
        long Length { get; }

        /// <summary>The label the value jumps to.</summary>
        void AddLabel(string stLabel, long lValue);
    }
}
