// Written for this build: 174's constant of a literal pool and the loads that read it (not shipped with the part).
namespace PELTELOR.ElreVia.CodeARM
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// A constant of a constant table (a 32-bit word, or a 64-bit LREAL) and the PC-relative loads that read it:
    /// LDR Rd, [PC, #offset] (12-bit byte offset) or a coprocessor (FPU) load from [PC, #offset] (8-bit word
    /// offset). Resolving writes into each load the distance from its PC (its address + 8) to the constant.
    /// </summary>
    class ConstantTableEntry
    {
        readonly List<InstructionEntry> m_references = new List<InstructionEntry>();
        readonly TypeClass m_tc;

        public ConstantTableEntry(InstructionEntry ie, TypeClass tc, ulong ulConstValue, bool bRelocate, int iArea, int nSignatureIdReloc)
        {
            m_references.Add(ie);
            m_tc = tc;
            ConstValue = ulConstValue;
            Relocate = bRelocate;
            Area = iArea;
            SignatureIdReloc = nSignatureIdReloc;
        }

        /// <summary>The constant's bits (a 32-bit constant in the low half).</summary>
        public ulong ConstValue { get; }

        /// <summary>True when the constant is an address that is patched when the code is placed.</summary>
        public bool Relocate { get; }

        /// <summary>The data area of a relocated address, or -1.</summary>
        public int Area { get; }

        /// <summary>The signature whose code address a relocated constant holds, or -1.</summary>
        public int SignatureIdReloc { get; }

        /// <summary>8 bytes for an LREAL, 4 for any other constant.</summary>
        public uint Size
        {
            get { return m_tc == TypeClass.c_lreal ? 8u : 4u; }
        }

        public TypeClass GetTypeClass()
        {
            return m_tc;
        }

        /// <summary>Another load reads the same constant.</summary>
        public void AddReference(InstructionEntry ie)
        {
            m_references.Add(ie);
        }

        /// <summary>
        /// Writes the offset of the constant at the address into each load; false when a load cannot reach it.
        /// </summary>
        public bool ResolveReferences(ARM arm, uint uiAddress)
        {
            foreach (InstructionEntry ie in m_references)
            {
                long lOffset = (long)uiAddress - ((long)ie.InstructionAddress + 8);
                uint uiMagnitude = (uint)(lOffset < 0 ? -lOffset : lOffset);
                uint uiInstruction = ie.Instruction & ~(1u << 23);
                if (lOffset >= 0)
                    uiInstruction |= 1u << 23; // U: add the offset
                if (((ie.Instruction >> 25) & 7) == 6)
                {
                    // coprocessor load: 8-bit offset in words
                    if (uiMagnitude % 4 != 0 || uiMagnitude / 4 > 0xFF)
                        return false;
                    uiInstruction = (uiInstruction & ~0xFFu) | (uiMagnitude / 4);
                }
                else
                {
                    // LDR (immediate): 12-bit offset in bytes
                    if (uiMagnitude > 0xFFF)
                        return false;
                    uiInstruction = (uiInstruction & ~0xFFFu) | uiMagnitude;
                }
                ie.Instruction = uiInstruction;
            }
            return true;
        }
    }
}
