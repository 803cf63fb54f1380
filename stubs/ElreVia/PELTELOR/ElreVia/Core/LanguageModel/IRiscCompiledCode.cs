// Stand-in of the host (IDE core) type IRiscCompiledCode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The code of a POU as a RISC back end builds it: a list of entries, the labels defined between them and
    /// the label uses of the entries, breakpoint positions. Generate lays it out, resolves the labels and makes
    /// the machine code.
    /// </summary>
    public interface IRiscCompiledCode : ICompiledCode3
    {
        /// <summary>Appends the entry; returns its index.</summary>
        int AppendEntry(IRiscCompiledCodeEntry entry);

        /// <summary>The offset in bytes where the next entry will start.</summary>
        uint CurrentOffset { get; }

        /// <summary>Defines the label before the next entry; returns its name.</summary>
        string DefineLabel(string stLabel);

        /// <summary>The last entry appended uses the label.</summary>
        void UseLabel(string stLabel);

        /// <summary>The next instruction appended starts the breakpoint position of the node.</summary>
        void DefineBreakpoint(IExprement expr);

        /// <summary>Lays out the entries, resolves the labels and makes the code of the POU.</summary>
        void Generate(ICompiledPOU cpou);
    }
}
