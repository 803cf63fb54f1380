// Stand-in of the host (IDE core) type RegisterType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The kind of a register of a RISC code generator.</summary>
    public enum RegisterType
    {
        /// <summary>No register (e.g. a value that is only a memory location).</summary>
        None,
        /// <summary>A general purpose (integer) register.</summary>
        GP,
        /// <summary>A floating point register.</summary>
        FPU,
        /// <summary>An address register.</summary>
        Address,
        /// <summary>A constant held by the register descriptor itself.</summary>
        Immediate,
        /// <summary>A value in memory used as an operand.</summary>
        Memory,
        // Other names of the kinds above. Keep them last: a member added after them would take an existing value.
        General = GP,
        GPR = GP,
        GPRegister = GP,
        Integer = GP,
        R = GP,
        RT_GP = GP,
        RT_GPR = GP,
        RTI_REGISTER = GP,
        eRegister_GP = GP,
        FP = FPU,
        FPRegister = FPU,
        Float = FPU,
        FloatingPoint = FPU,
        C = FPU,
        RT_FPU = FPU,
        RT_FPR = FPU,
        RTI_FPU = FPU,
        eRegister_FPU = FPU
    }
}
