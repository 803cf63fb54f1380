// Stand-in of the host (IDE core) type IRegister: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// A register of a RISC code generator as its register manager hands it out: its kind and number, and a use
    /// count (0: free). A 64-bit value on a 32-bit processor is held in a pair: the register and its partner.
    /// </summary>
    public interface IRegister
    {
        RegisterType Type { get; }

        /// <summary>The number of the register in the processor's encoding.</summary>
        uint Num { get; set; }

        /// <summary>Counts one use more.</summary>
        void Use();

        /// <summary>Counts one use less.</summary>
        void Free();

        /// <summary>How often the register is in use; 0 when it is free.</summary>
        int Usage { get; set; }

        /// <summary>True when the register was used since the last reset (the prolog saves such registers).</summary>
        bool EverUsed { get; set; }

        bool UpToDate { get; }

        /// <summary>The second register of a pair, or null.</summary>
        IRegister PartnerReg { get; set; }

        /// <summary>Makes the register free and unused, without a partner.</summary>
        void Reset();
    }
}
