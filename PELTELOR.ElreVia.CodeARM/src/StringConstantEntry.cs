// Written for this build: 174's string constant placed in the code (not shipped with the part).
namespace PELTELOR.ElreVia.CodeARM
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// The bytes of a string constant placed in the code (the generator branches over them): the characters and
    /// the terminating zero, padded with zeros to whole 32-bit words.
    /// </summary>
    class StringConstantEntry : IRiscCompiledCodeEntry
    {
        readonly string m_st;
        readonly byte[] m_bytes;

        /// <summary>The string encoded with the encoding (a zero character ends it).</summary>
        public StringConstantEntry(string st, Encoding encoding)
            : this(st, encoding.GetBytes(st + "\0"))
        {
        }

        /// <summary>The string as the compiler encoded it for the type class (STRING or WSTRING).</summary>
        public StringConstantEntry(string st, byte[] bytes, TypeClass tc)
            : this(st, bytes)
        {
        }

        StringConstantEntry(string st, byte[] bytes)
        {
            m_st = st;
            var padded = new List<byte>(bytes);
            while (padded.Count % 4 != 0)
                padded.Add(0);
            m_bytes = padded.ToArray();
        }

        public uint CodeSize
        {
            get { return (uint)m_bytes.Length; }
        }

        /// <summary>The bytes as they are (already in the target's order).</summary>
        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            bw.Write(m_bytes);
        }

        public bool IsInstruction()
        {
            return false;
        }

        public IBreakpoint Breakpoint
        {
            get { return null; }
            set { }
        }

        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            return false;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
        }

        /// <summary>The string and its words, one line each.</summary>
        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            sb.Append(";Begin string constant: '" + m_st + "'\r\n");
            for (int i = 0; i < m_bytes.Length; i += 4)
                sb.AppendFormat("{0:X8}    {1:X2}{2:X2}{3:X2}{4:X2}\r\n", uiStartAddress + i, m_bytes[i], m_bytes[i + 1], m_bytes[i + 2], m_bytes[i + 3]);
            sb.Append(";End string constant");
            return true;
        }

        public string ErrorMessage
        {
            get { return null; }
        }
    }
}
