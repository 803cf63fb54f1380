// Stand-in of the host (IDE core) type IRegisterManager: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The registers a RISC code generator may allocate, one ordered list per kind (the order is the order of
    /// allocation). The front end creates it; the back end fills it with the processor's registers.
    /// </summary>
    public interface IRegisterManager
    {
        /// <summary>A new register descriptor (not yet in a list).</summary>
        IRegister CreateRegister(uint uiRegNum, RegisterType RegType);

        /// <summary>Adds the register at the end of the list of its kind.</summary>
        void AddRegister(IRegister Reg);

        /// <summary>Makes every register free and unused.</summary>
        void Reset();

        /// <summary>True when every register is free.</summary>
        bool CheckState();

        /// <summary>A register the next allocation should prefer, or null.</summary>
        IRegister NextRegister { get; set; }

        /// <summary>The first free register of the kind, now in use.</summary>
        IRegister AllocateRegister(RegisterType RegType);

        /// <summary>Two free general purpose registers with consecutive numbers (the first holds the second as its partner).</summary>
        IRegister AllocateRegisterPair(bool bAligned);

        /// <summary>Two free registers of the kind with consecutive numbers (the first holds the second as its partner).</summary>
        IRegister AllocateRegisterPair(RegisterType RegType, bool bAligned);

        /// <summary>Frees the register and its partner.</summary>
        void FreeRegister(IRegister Reg);

        /// <summary>The register of the kind with the number in the lists, or null.</summary>
        IRegister GetRegister(uint uiRegNum, RegisterType RegType);

        /// <summary>The list of the registers of the kind (of IRegister).</summary>
        ArrayList GetRegisterList(RegisterType RegType);
    }
}
