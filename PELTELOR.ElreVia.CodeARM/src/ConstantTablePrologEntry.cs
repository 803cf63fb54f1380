// Written for this build: 174's prolog of a constant table (not shipped with the part): the instructions in front of a literal pool.
namespace PELTELOR.ElreVia.CodeARM
{
    using System.IO;
    using System.Text;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// The instructions placed in front of a constant table that stands inside the code: the branch that jumps
    /// over the table and, for older compiler versions, a padding NOP after it.
    /// </summary>
    public class ConstantTablePrologEntry
    {
        readonly InstructionEntry m_branch;
        readonly InstructionEntry m_padding;

        /// <param name="branch">The branch over the table.</param>
        /// <param name="padding">The padding instruction after the branch, or null.</param>
        public ConstantTablePrologEntry(InstructionEntry branch, InstructionEntry padding)
        {
            m_branch = branch;
            m_padding = padding;
        }

        public uint CodeSize
        {
            get { return m_branch.CodeSize + (m_padding == null ? 0u : m_padding.CodeSize); }
        }

        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            m_branch.WriteCode(bw, BackEnd);
            if (m_padding != null)
                m_padding.WriteCode(bw, BackEnd);
        }

        /// <summary>Lists the instructions, one line each, the first at the start address.</summary>
        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            bool bSuccess = m_branch.Disassemble(uiStartAddress, sb, BackEnd);
            sb.Append("\r\n");
            if (m_padding != null)
            {
                bSuccess &= m_padding.Disassemble(uiStartAddress + m_branch.CodeSize, sb, BackEnd);
                sb.Append("\r\n");
            }
            return bSuccess;
        }
    }
}
