// Stand-in of the host (IDE core) type IRiscLabel: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A label of a compiled code: the entry it stands before and the entries that use it.</summary>
    public interface IRiscLabel
    {
        string Name { get; }

        /// <summary>The index of the entry the label stands before (the count of entries when it was defined).</summary>
        int InstructionIndex { get; }

        /// <summary>The indexes of the entries that use the label.</summary>
        int[] Usages { get; }
    }
}
