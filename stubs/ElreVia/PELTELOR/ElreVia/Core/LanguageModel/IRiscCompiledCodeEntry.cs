// Stand-in of the host (IDE core) type IRiscCompiledCodeEntry: a plain replacement so the parts compile and run; not the real host.
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// An entry of the code a RISC back end generates: an instruction, a group of instructions, a constant table,
    /// a jump table or a listing line. The compiled code lays the entries out one after the other.
    /// </summary>
    public interface IRiscCompiledCodeEntry
    {
        /// <summary>Its size in bytes (0 for a listing line).</summary>
        uint CodeSize { get; }

        /// <summary>Writes its bytes in the target's byte order.</summary>
        void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd);

        bool IsInstruction();

        /// <summary>The breakpoint position that starts at the entry, or null.</summary>
        IBreakpoint Breakpoint { get; set; }

        /// <summary>
        /// Puts the distance to a label it uses into its code: nDistance is the label's offset minus the offset
        /// of the end of this entry. False when the entry cannot reach the label (or uses no label).
        /// </summary>
        bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd);

        /// <summary>Adds the places of the entry that hold an absolute data address (the entry starts at nCurrentOffset).</summary>
        void AddRelocations(IRiscRelocationList rl, int nCurrentOffset);

        /// <summary>Tells its breakpoint which code offsets follow it.</summary>
        void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc);

        /// <summary>Appends its listing (the entry starts at uiStartAddress); false for a word it cannot read.</summary>
        bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd);

        /// <summary>The error the entry reports (an error line), or null.</summary>
        string ErrorMessage { get; }
    }
}
