/*
 * Defines the entries an ARM code stream is built from. Each entry reports its size, writes its
 * bytes, disassembles itself, and takes part in the label, relocation and breakpoint passes.
 * InstructionEntry holds one 32-bit word, MultipleInstructionEntry groups several, and
 * BranchInstructionEntry patches its 24-bit offset once the target distance is known. JumpTable
 * stores one 4-byte offset per case value, filled in by label name. ConstantTable is a pool of
 * constants that are deduplicated, ordered reals first, and resolved against the instructions that
 * reference them. When the back end asks for Motorola byte order, the writers swap each value
 * before writing it.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{ 
    /// <summary>
    /// One 4-byte ARM instruction; subclasses may rewrite the word when a label resolves.
    /// </summary>
    public class InstructionEntry : IRiscCompiledCodeEntry
    {
        protected uint m_uiInstruction;
        protected IBreakpoint m_Breakpoint;
        protected uint m_uiInstructionAddress;


        public InstructionEntry()
        {
        }

        public InstructionEntry(uint uiInstruction, uint uiInstructionAddress)
        {
            m_uiInstruction = uiInstruction;
            m_uiInstructionAddress = uiInstructionAddress;
        }

        #region Implementation of IRiscCompiledCodeEntry


        public uint CodeSize
        {
            get
            {
                return 4;
            }
        }
		
        /// <summary>
        /// The word is byte-swapped for Motorola (big-endian) output and written unchanged
        /// otherwise.
        /// </summary>
        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            if (BackEnd.Options.MotorolaByteOrder)
                bw.Write(BitHelper.Swap(m_uiInstruction));
            else
                bw.Write(m_uiInstruction);
        }

        public bool IsInstruction()
        {
            return true;
        }

        public IBreakpoint Breakpoint
        {
            get
            {
                return m_Breakpoint;
            }
            set
            {
                m_Breakpoint = value;
            }
        }

        /// <summary>
        /// A plain instruction refers to no label, so it reports the label as not resolved.
        /// </summary>
        public virtual bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            return false;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        /// <summary>
        /// Execution falls through, so the only successor is the next instruction, CodeSize bytes
        /// further on. A breakpoint must already be set.
        /// </summary>
        public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
            Breakpoint.AddAssemblySuccessor(nCurrentOffset+(int)CodeSize);
        }

        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            string stBreakpointPosition = "  ";
            if (Breakpoint != null)
            {
                stBreakpointPosition = "BP";
            }
            // Each line shows the address, a BP marker when a breakpoint sits here, and the raw
            // word, followed by the decoded text.
            sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiStartAddress, stBreakpointPosition, m_uiInstruction);
            return ARMDisassembler.DisassembleInstruction(m_uiInstruction, uiStartAddress, sb);
        }

        public string ErrorMessage
        {
            get
            {
                return null;
            }
        }


        public uint Instruction
        {
            get
            {
                return m_uiInstruction;
            }
            set
            {
                m_uiInstruction = value;
            }
        }

        public uint InstructionAddress
        {
            get
            {
                return m_uiInstructionAddress;
            }
        }

        public bool UpToDate
        {
            get
            {
                return true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Several instructions emitted as one entry; the group's breakpoint is the breakpoint of its
    /// first instruction.
    /// </summary>
    public class MultipleInstructionEntry : IRiscCompiledCodeEntry
    {
        protected IBreakpoint m_Breakpoint;
        ArrayList m_alInstructions = new ArrayList();

        public MultipleInstructionEntry()
        {
        }

        #region Implementation of IRiscCompiledCodeEntry

        /// <summary>
        /// Sum of the member sizes, so three instructions give 12 bytes.
        /// </summary>
        public uint CodeSize
        {
            get
            {
                uint length = 0;
                foreach (IRiscCompiledCodeEntry rcce in m_alInstructions)
                    length = length + rcce.CodeSize;
                return length;
            }
        }

        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            foreach (IRiscCompiledCodeEntry rcce in m_alInstructions)
                rcce.WriteCode(bw, BackEnd);
        }

        public bool IsInstruction()
        {
            return true;
        }

        public IBreakpoint Breakpoint
        {
            get
            {
                if (m_alInstructions.Count > 0)
                {
                    IRiscCompiledCodeEntry rcce = m_alInstructions[0] as IRiscCompiledCodeEntry;
                    return rcce.Breakpoint;
                }
                return null;
            }
            // Needs at least one instruction, since an empty group has no element 0.
            set
            {
                IRiscCompiledCodeEntry rcce = m_alInstructions[0] as IRiscCompiledCodeEntry;
                rcce.Breakpoint = value;
            }
        }

        public virtual bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            return false;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        /// <summary>
        /// Delegates to the first instruction with the group's offset, so the successor recorded is
        /// the group offset plus 4.
        /// </summary>
        public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            IRiscCompiledCodeEntry rcce = m_alInstructions[0] as IRiscCompiledCodeEntry;
            rcce.AddBreakpointSuccessors(nCurrentOffset, rcc);
        }

        /// <summary>
        /// Each member goes on its own line at its own address, and the walk stops at the first
        /// member that fails to disassemble.
        /// </summary>
        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            foreach (IRiscCompiledCodeEntry rcce in m_alInstructions)
            {
                if (!rcce.Disassemble(uiStartAddress, sb, BackEnd))
                    return false;
                sb.Append("\r\n");
                uiStartAddress += rcce.CodeSize;
            }
            return true;
        }

        public string ErrorMessage
        {
            get
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Members are built from the word alone, so their InstructionAddress stays 0.
        /// </summary>
        public void AddInstruction(uint uiInstruction)
        {
            InstructionEntry ie = new InstructionEntry();
            ie.Instruction = uiInstruction;
            m_alInstructions.Add(ie);
        }
		
        public void Remove(int iIndex)
        {
            m_alInstructions.RemoveAt(iIndex);
        }

        public object this[int iIndex]
        {
            get
            {
                return m_alInstructions[iIndex];
            }
        }
    }

    /// <summary>
    /// A branch whose 24-bit offset field is filled in when its target label resolves; a
    /// conditional branch can also fall through.
    /// </summary>
    public class BranchInstructionEntry : InstructionEntry
    {
        private int m_nDistance;
        private bool m_bConditional;

        public BranchInstructionEntry(uint uiInstruction, uint uiInstructionAddress, bool bConditional) 
        {
            m_uiInstruction = uiInstruction;
            m_uiInstructionAddress = uiInstructionAddress;
            m_bConditional = bConditional;
        }

        #region Implementation of IRiscCompiledCodeEntry

        /// <summary>
        /// nDistance is the byte distance from the end of this instruction to the label. The top 8
        /// bits are kept and the low 24 bits are replaced by (nDistance - 4) / 4 words, which makes
        /// the offset relative to the ARM PC at 8 bytes past the instruction. For example, 20
        /// becomes 16, then 4 words, giving field 0x000004. For -8: -12, then -3, and the shift
        /// left then unsigned shift right by 8 truncates it to 0x00FFFFFD.
        /// </summary>
        public override bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            if (nDistance > 0xffffff || nDistance < -0xffffff)
                return false;
            m_nDistance = nDistance;
            //Remove last 24 bits
            m_uiInstruction = (m_uiInstruction >> 24) << 24;
            nDistance -= 4;
            nDistance = nDistance >> 2;
            nDistance = nDistance << 8;
            nDistance = (int)((uint)nDistance >> 8);
            m_uiInstruction |= (uint)nDistance;
            return true;
        }

        /// <summary>
        /// A conditional branch may fall through to the next instruction. Every branch also reaches
        /// its target at offset + distance + 4, the same base ResolveLabel works from.
        /// </summary>
        public override void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
            if (m_bConditional)
                Breakpoint.AddAssemblySuccessor(nCurrentOffset+(int)CodeSize);
            Breakpoint.AddAssemblySuccessor(nCurrentOffset+m_nDistance+4);
        }

        #endregion
    }

    /// <summary>
    /// Table of 4-byte offsets indexed by case value minus Start, covering Start through End
    /// inclusive.
    /// </summary>
    public class JumpTable : IRiscCompiledCodeEntry, IRiscJumpTable
    {
        private long m_lStart = 0;
        private long m_lEnd = 0;
        string[] m_arLabels = null;
        int[] m_arOffsets = null;
        TypeClass m_tc;


        /// <summary>
        /// Both arrays get End - Start + 1 slots, so a range of 10 to 12 gives 3.
        /// </summary>
        public JumpTable(TypeClass tc, long lStart, long lEnd)
        {
            m_tc = tc;
            m_lStart = lStart;
            m_lEnd = lEnd;

            m_arLabels = new string[m_lEnd - m_lStart + 1];
            m_arOffsets = new int[m_lEnd - m_lStart + 1];
        }

        public bool IsInstruction()
        {
            return false;
        }		

        static MemoryStream ms_ms = new MemoryStream();
        static BinaryWriter ms_bw = new BinaryWriter(ms_ms);

        /// <summary>
        /// Offsets are written in slot order; a slot whose label never resolves stays 0.
        /// </summary>
        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            for (int i = 0; i < m_arOffsets.Length; i++)
            {
                if (BackEnd.MotorolaByteOrder)
                    bw.Write(BitHelper.Swap(m_arOffsets[i]));
                else
                    bw.Write(m_arOffsets[i]);
            }
        }

        public uint CodeSize
        {
            get
            {
                return (uint)(((uint)Length) * 4);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return null;
            }
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }
		
        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
        }

        public IBreakpoint Breakpoint
        {
            get
            {
                return null;
            }
            set
            {
                Debug.Assert(false);
            }
        }

        /// <summary>
        /// Returns true if any slot holds the label. For example, a 3-slot table is 12 bytes, so
        /// with nDistance 8 each matching slot gets 20.
        /// </summary>
        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            uint uiSize = CodeSize;
            bool bFound = false;
            for (int i = 0; i < m_arLabels.Length; i++)
            {
                if (m_arLabels[i] == stLabel)
                {
                    // nDistance is measured from the end of the table, so the table size is added
                    // to make the offset relative to its start. Every slot holding this label is
                    // filled, as several case values may share it.
                    m_arOffsets[i] = (int)(uiSize+nDistance);
                    bFound = true;
                }
            }
            return bFound;
        }

        /// <summary>
        /// Maps a case value to its slot, so Start 10 and value 12 give slot 2. A later label for
        /// the same value replaces the earlier one.
        /// </summary>
        public void AddLabel(string stLabel, long lValue)
        {
            Debug.Assert(lValue >= m_lStart && lValue <= m_lEnd);
            int iIndex = (int)(lValue - m_lStart);
            m_arLabels[iIndex] = stLabel;
        }

        public long Start
        {
            get
            {
                return m_lStart;
            }
        }

        public long End
        {
            get
            {
                return m_lEnd;
            }
        }

        public TypeClass TypeClass
        {
            get
            {
                return m_tc;
            }
        }

        /// <summary>
        /// Each line shows the slot address, the stored offset, and in parentheses the target:
        /// table start plus offset.
        /// </summary>
        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            string str = String.Format(";Begin jumptable: {0} - {1}", this.Start, this.End);
            sb.Append(str + Environment.NewLine);
            uint uiCurrentAddress = uiStartAddress;
            for (int i = 0; i < CodeSize/4; i++)
            {
                sb.AppendFormat("{0:X8}	{1:X8}	(@{2:X8})\r\n", uiCurrentAddress, m_arOffsets[i], uiStartAddress+m_arOffsets[i]);
                uiCurrentAddress += 4;
            }
            sb.Append(";End jumptable" + Environment.NewLine);
            return true;
        }

        /// <summary>
        /// Marks every slot's label as used, including slots never given one, which pass null.
        /// </summary>
        public void UseLabels(IRiscCompiledCode cc)
        {
            for (int i = 0; i < m_arLabels.Length; i++)
            {
                cc.UseLabel(m_arLabels[i]);
            }
        }

        #region Implementation of IRiscJumpTable

        public long Length
        {
            get
            {
                return m_lEnd - m_lStart + 1;
            }
        }
        #endregion
    }

    /// <summary>
    /// Pool of constants that instructions load from. StartAddress begins at the maximum passed in
    /// and is lowered by each new entry's size. The entry list is created by the first
    /// InsertConstantReference call, and CodeSize, WriteCode, AddRelocations, Disassemble and
    /// ResolveReferences walk it, so that call has to come first.
    /// </summary>
    public class ConstantTable : IRiscCompiledCodeEntry
    {
        private uint m_uiStartAddress = 0;
        private ARM m_arm = null;
        private ArrayList m_alConstantTableEntries = null;
        private ConstantTablePrologEntry m_ctpe = null;
        private bool m_bContainsReal = false;
        private int m_iIndexAfterReal = 0;

        public ConstantTable(ARM arm, uint uiMaxSize)
        {
            this.m_arm = arm;
            this.m_uiStartAddress = uiMaxSize;
        }

        #region Implementation of IRiscCompiledCodeEntry

        /// <summary>
        /// Prolog size plus the size of each entry.
        /// </summary>
        public uint CodeSize
        {

            get
            {
                uint size = 0;
                if (Prolog != null)
                    size += Prolog.CodeSize;
                foreach (ConstantTableEntry cte in m_alConstantTableEntries)
                {
                    size += cte.Size;
                }
                return size;
            }
        }

        /// <summary>
        /// Scratch union through which a constant's 64 bits are read as ulong, m_uint0, float or
        /// double; WriteCode and Disassemble both use it.
        /// </summary>
        Int64Union ms_union;
        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            if (Prolog != null)
            {
                Prolog.WriteCode(bw, BackEnd);
            }
            // An LREAL entry writes all 64 bits, while DWORD and REAL entries write only m_uint0.
            foreach (ConstantTableEntry cte in m_alConstantTableEntries)
            {
                ms_union.m_ulong = cte.ConstValue;
                if (cte.GetTypeClass() == TypeClass.c_lreal)
                {
                    if (BackEnd.Options.MotorolaByteOrder)
                        bw.Write(BitHelper.Swap(ms_union.m_ulong));
                    else
                        bw.Write(ms_union.m_ulong);
                }
                else
                {
                    if (BackEnd.Options.MotorolaByteOrder)
                        bw.Write(BitHelper.Swap(ms_union.m_uint0));
                    else
                        bw.Write(ms_union.m_uint0);
                }
            }
        }

        public bool IsInstruction()
        {
            return false;
        }

        public IBreakpoint Breakpoint
        {
            get
            {
                return null;
            }
            set
            {
                Debug.Assert(false, "No breakpoint position");
            }
        }

        /// <summary>
        /// The pool holds no labels, so every label counts as resolved.
        /// </summary>
        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            return true;
        }

        /// <summary>
        /// Offsets start after the prolog and advance by each entry's size, so each relocation
        /// points at its entry's bytes. A relocated entry targets either a data area or a call
        /// signature, as the asserts require.
        /// </summary>
        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
            if (Prolog != null)
                nCurrentOffset += (int)Prolog.CodeSize;
            for (int i = 0; i < m_alConstantTableEntries.Count; i++)
            {
                ConstantTableEntry cte = m_alConstantTableEntries[i] as ConstantTableEntry;
                if (cte.Relocate)
                {
                    if (cte.Area >= 0)
                    {
                        Debug.Assert(cte.SignatureIdReloc == -1, "Relocation area?");
                        rl.AddRelocation(cte.Area, nCurrentOffset);
                    }
                    if (cte.SignatureIdReloc >= 0)
                    {
                        Debug.Assert(cte.Area == -1, "Relocation signature?");
                        Debug.Assert(rl is IRiscRelocationList2);
                        (rl as IRiscRelocationList2).AddCallRelocation(nCurrentOffset, cte.SignatureIdReloc);
                    }
                }
                nCurrentOffset += (int)cte.Size;
            }
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
        }

        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            sb.Append(";Begin constant table:\r\n");
            if (Prolog != null)
            {
                Prolog.Disassemble(uiStartAddress, sb, BackEnd);
                uiStartAddress += Prolog.CodeSize;
            }
            foreach (ConstantTableEntry cte in m_alConstantTableEntries)
            {
                ms_union.m_ulong = cte.ConstValue;

                TypeClass typeClass = cte.GetTypeClass();
				// The value is swapped in the union before printing, so the hex shows the bytes as
				// they are written for big-endian output.
				if (BackEnd.Options.MotorolaByteOrder)
				{
                    if (typeClass == TypeClass.c_lreal)
                    {
                        BitHelper.Swap(ref ms_union.m_ulong);
                    }
                    else
                    {
                        BitHelper.Swap(ref ms_union.m_uint0);
                    }
				}

                if (typeClass == TypeClass.c_lreal)
                {
                    sb.AppendFormat("{0:X8}    {1:X16}:   {2}\r\n", uiStartAddress, ms_union.m_ulong, ms_union.m_double.ToString());
                }
                else if (typeClass == TypeClass.c_real)
                {
                    sb.AppendFormat("{0:X8}    {1:X8}:   {2}\r\n", uiStartAddress, ms_union.m_uint0, ms_union.m_float.ToString());
                }
                else
                {
                    sb.AppendFormat("{0:X8}    {1:X8}:   {2}\r\n", uiStartAddress, ms_union.m_uint0, ms_union.m_uint0.ToString());
                }
                uiStartAddress += cte.Size;
            }
            sb.Append(";End constant table");
            return true;
        }

        public string ErrorMessage
        {
            get
            {
                return null;
            }
        }
        #endregion

        public ConstantTablePrologEntry Prolog
        {
            get
            {
                return this.m_ctpe;
            }
            set
            {
                this.m_ctpe = value;
            }
        }

        public uint StartAddress
        {
            get
            {
                return m_uiStartAddress;
            }
            set
            {
                m_uiStartAddress = value;
            }
        }

        /// <summary>
        /// Adds a reference from ie to a constant. An existing entry that matches in type, value,
        /// relocation flag, area and signature is reused, so each such constant is stored once. New
        /// REAL and LREAL entries go to the front and the rest go directly after the reals. For
        /// example, inserting dword A, real R, then dword B yields R, B, A.
        /// </summary>
        public void InsertConstantReference(InstructionEntry ie, TypeClass tc, ulong ulConstValue, bool bRelocate, int iArea, int nSignatureIdReloc)
        {
            m_arm.Assert(tc == TypeClass.c_dword || tc == TypeClass.c_real || tc == TypeClass.c_lreal, "Invalid constant reference");
            
            // A relocated constant names exactly one target: an area (>= 0) when no signature is
            // given, otherwise a signature with area -1.
            if (bRelocate)
            {
                if (nSignatureIdReloc < 0)
                {
                    m_arm.Assert(iArea >= 0, "Unknown area"); 
                }
                else
                {
                    m_arm.Assert(iArea == -1, "Unknown area"); 
                }
            }

            if (m_alConstantTableEntries == null)
            {
                m_alConstantTableEntries = new ArrayList();
            }
            foreach (ConstantTableEntry cte in m_alConstantTableEntries)
            {
                if (cte.GetTypeClass() == tc && cte.ConstValue == ulConstValue && cte.Relocate == bRelocate &&
                    cte.Area == iArea && cte.SignatureIdReloc == nSignatureIdReloc)
                {
                    cte.AddReference(ie);
                    return;
                }
            }
            ConstantTableEntry ctenew = new ConstantTableEntry(ie, tc, ulConstValue, bRelocate, iArea, nSignatureIdReloc);
            // Each new entry lowers StartAddress by its size (4 or 8 bytes).
            this.m_uiStartAddress -= ctenew.Size;
            m_arm.Assert(m_uiStartAddress >= 0, "Unable to resolve constant references");

            if (tc == TypeClass.c_real || tc == TypeClass.c_lreal)
            {
                this.m_bContainsReal = true;
                this.m_iIndexAfterReal++;
                m_alConstantTableEntries.Insert(0, ctenew);
                return;
            }
            m_alConstantTableEntries.Insert(m_iIndexAfterReal, ctenew);
        }

        public bool bContainsReal
        {
            get
            {
                return m_bContainsReal;
            }
        }

        /// <summary>
        /// Walks the entries starting from the address after the prolog, letting each one resolve
        /// its referencing instructions against its own address. Returns false at the first entry
        /// that cannot.
        /// </summary>
        public bool ResolveReferences(uint uiCurrentAddress)
        {
            if (Prolog != null)
                uiCurrentAddress += Prolog.CodeSize;
            foreach (ConstantTableEntry cte in m_alConstantTableEntries)
            {
                if (!cte.ResolveReferences(m_arm, uiCurrentAddress))
                    return false;
                uiCurrentAddress += cte.Size;
            }
            return true;
        }
    }
}
