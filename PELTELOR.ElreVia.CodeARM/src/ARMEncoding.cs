// Written for this build: the field values of the ARM (A32) instruction encoding that 174's disassembler decodes by (not shipped with the part).
namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary>The instruction class: bits 25..27 of an A32 instruction.</summary>
    static class ARMOpcodeCategory
    {
        /// <summary>000: data processing with a shifted register, PSR transfer, multiply, extra loads and stores.</summary>
        public const byte DataProcessing_PSRTransfer_Multiply_ExtraLoadStore = 0;
        /// <summary>001: data processing with an immediate, move immediate to a status register.</summary>
        public const byte DataProcessing_PSRTransfer = 1;
        /// <summary>010: load and store with an immediate offset.</summary>
        public const byte LoadStore_Immediate_Offset = 2;
        /// <summary>011: load and store with a register offset.</summary>
        public const byte Load_Store__Register_Offset = 3;
        /// <summary>100: load and store multiple.</summary>
        public const byte Load_Store_Multiple = 4;
        /// <summary>101: branch, branch with link.</summary>
        public const byte Branch_BranchWithLink = 5;
        /// <summary>110: coprocessor load and store.</summary>
        public const byte Coprocessor_Load_Store = 6;
        /// <summary>111: coprocessor data processing and register transfer, software interrupt.</summary>
        public const byte Coprocessor_Misc = 7;
    }

    /// <summary>The condition field: bits 28..31 of an A32 instruction.</summary>
    static class ARMCondition
    {
        public const byte EQ = 0;
        public const byte NE = 1;
        public const byte CS = 2;
        public const byte CC = 3;
        public const byte MI = 4;
        public const byte PL = 5;
        public const byte VS = 6;
        public const byte VC = 7;
        public const byte HI = 8;
        public const byte LS = 9;
        public const byte GE = 10;
        public const byte LT = 11;
        public const byte GT = 12;
        public const byte LE = 13;
        public const byte AL = 14;
        public const byte NV = 15;
    }

    /// <summary>The opcode of a data processing instruction: bits 21..24.</summary>
    static class ARMOpcode
    {
        public const byte AND = 0;
        public const byte EOR = 1;
        public const byte SUB = 2;
        public const byte RSB = 3;
        public const byte ADD = 4;
        public const byte ADC = 5;
        public const byte SBC = 6;
        public const byte RSC = 7;
        public const byte TST = 8;
        public const byte TEQ = 9;
        public const byte CMP = 10;
        public const byte CMN = 11;
        public const byte ORR = 12;
        public const byte MOV = 13;
        public const byte BIC = 14;
        public const byte MVN = 15;
    }

    /// <summary>The shift type of a shifter operand: bits 5..6.</summary>
    static class ARMShift
    {
        public const byte LSL = 0;
        public const byte LSR = 1;
        public const byte ASR = 2;
        public const byte ROR = 3;
    }

    /// <summary>The kind of a long multiply: bit 22 (signed) and bit 21 (accumulate), read as bits 21..22.</summary>
    static class ARMMulLongOpcode
    {
        public const byte UMULL = 0;
        public const byte UMLAL = 1;
        public const byte SMULL = 2;
        public const byte SMLAL = 3;
    }
}
