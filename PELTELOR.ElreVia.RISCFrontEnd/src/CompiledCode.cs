// Written for this build: 186's compiled code, the object its back ends write a POU's instructions into (not shipped with the part).
namespace PELTELOR.ElreVia.RISCFrontEnd
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// The code of one POU as a RISC back end builds it: the entries one after the other (instructions, constant
    /// and jump tables, listing lines), the labels defined between them and the entries that use them, and the
    /// breakpoint positions. Generate lays the entries out, hands each label user the distance to its label,
    /// writes the machine code and collects the relocations.
    /// </summary>
    class CompiledCode : IRiscCompiledCode5, IRiscRelocationList2
    {
        readonly IRiscBackEnd m_backend;
        readonly List<IRiscCompiledCodeEntry> m_entries = new List<IRiscCompiledCodeEntry>();
        readonly Dictionary<string, IRiscLabel> m_labels = new Dictionary<string, IRiscLabel>();
        readonly List<BreakpointPosition> m_breakpoints = new List<BreakpointPosition>();
        readonly List<KeyValuePair<int, int>> m_relocations = new List<KeyValuePair<int, int>>();
        readonly List<KeyValuePair<int, int>> m_callRelocations = new List<KeyValuePair<int, int>>();
        readonly List<string> m_errors = new List<string>();
        BreakpointPosition m_pendingBreakpoint;
        uint m_uiCurrentOffset;
        byte[] m_code = new byte[0];
        bool m_bListKept = true;

        /// <summary>The code adapter is the one of the generation (the errors go to it through the back end).</summary>
        public CompiledCode(IRiscBackEnd backend, ICodeAdapter2 adapter)
        {
            m_backend = backend;
        }

        #region Building

        public int AppendEntry(IRiscCompiledCodeEntry entry)
        {
            // A pending breakpoint position starts at the next instruction that has code (a group of
            // instructions may be appended empty and filled later).
            if (m_pendingBreakpoint != null && entry.IsInstruction() && entry.CodeSize > 0)
            {
                entry.Breakpoint = m_pendingBreakpoint;
                m_breakpoints.Add(m_pendingBreakpoint);
                m_pendingBreakpoint = null;
            }
            m_entries.Add(entry);
            m_uiCurrentOffset += entry.CodeSize;
            return m_entries.Count - 1;
        }

        /// <summary>
        /// The sum of the entries' sizes as they were appended. A back end that later changes the size of an
        /// entry (e.g. fills or shortens its prolog) shifts everything after it alike, so offsets it took from
        /// here stay right relative to each other; GetOffset gives the layout with the current sizes.
        /// </summary>
        public uint CurrentOffset
        {
            get { return m_uiCurrentOffset; }
        }

        public string DefineLabel(string stLabel)
        {
            Label label = GetLabel(stLabel);
            m_backend.Assert(label.InstructionIndex < 0, "Label defined twice: " + stLabel);
            label.InstructionIndex = m_entries.Count;
            return stLabel;
        }

        public void UseLabel(string stLabel)
        {
            m_backend.Assert(m_entries.Count > 0, "Label used before any entry: " + stLabel);
            GetLabel(stLabel).AddUsage(m_entries.Count - 1);
        }

        Label GetLabel(string stLabel)
        {
            IRiscLabel label;
            if (!m_labels.TryGetValue(stLabel, out label))
            {
                label = new Label(stLabel);
                m_labels.Add(stLabel, label);
            }
            return (Label)label;
        }

        public void DefineBreakpoint(IExprement expr)
        {
            m_pendingBreakpoint = new BreakpointPosition(expr);
        }

        public void DefineBeforeCallBreakpoint(ICallExpression call)
        {
            DefineBreakpoint(call);
        }

        public IBreakpoint PendingBreakpoint
        {
            get { return m_pendingBreakpoint; }
        }

        public IList<IRiscCompiledCodeEntry> InstructionList
        {
            get { return m_entries; }
        }

        public IDictionary<string, IRiscLabel> LabelTable
        {
            get { return m_labels; }
        }

        public int GetOffset(int nIndex)
        {
            int nOffset = 0;
            for (int i = 0; i < nIndex && i < m_entries.Count; i++)
                nOffset += (int)m_entries[i].CodeSize;
            return nOffset;
        }

        public int GetDistance(int nLabelIndex, int nUsageIndex)
        {
            return GetOffset(nLabelIndex) - GetOffset(nUsageIndex + 1);
        }

        #endregion

        #region Generation

        public void Generate(ICompiledPOU cpou)
        {
            foreach (Label label in m_labels.Values)
            {
                if (label.InstructionIndex < 0)
                {
                    m_backend.Assert(false, "Label not defined: " + label.Name);
                    continue;
                }
                foreach (int nUsage in label.Usages)
                {
                    if (!m_entries[nUsage].ResolveLabel(GetDistance(label.InstructionIndex, nUsage), label.Name, m_backend))
                        m_backend.Assert(false, "Label out of reach: " + label.Name);
                }
            }

            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);
                foreach (IRiscCompiledCodeEntry entry in m_entries)
                    entry.WriteCode(writer, m_backend);
                writer.Flush();
                m_code = stream.ToArray();
            }

            m_relocations.Clear();
            m_callRelocations.Clear();
            m_errors.Clear();
            int nOffset = 0;
            foreach (IRiscCompiledCodeEntry entry in m_entries)
            {
                entry.AddRelocations(this, nOffset);
                if (entry.Breakpoint is BreakpointPosition bp)
                {
                    bp.CodeOffset = nOffset;
                    entry.AddBreakpointSuccessors(nOffset, this);
                }
                if (entry.ErrorMessage != null)
                    m_errors.Add(entry.ErrorMessage);
                nOffset += (int)entry.CodeSize;
            }
            m_backend.Assert(nOffset == m_code.Length, "Code size differs from the entries' sizes");
        }

        public void AddRelocation(int nArea, int nCodeOffset)
        {
            m_relocations.Add(new KeyValuePair<int, int>(nArea, nCodeOffset));
        }

        public void AddCallRelocation(int nCodeOffset, int nSignatureId)
        {
            m_callRelocations.Add(new KeyValuePair<int, int>(nSignatureId, nCodeOffset));
        }

        /// <summary>The code addresses the generated code holds: signature id and code offset of each 32-bit address.</summary>
        public IList<KeyValuePair<int, int>> CallRelocations
        {
            get { return m_callRelocations.AsReadOnly(); }
        }

        /// <summary>The relocations of the generated code: data area and code offset of each 32-bit address.</summary>
        public IList<KeyValuePair<int, int>> Relocations
        {
            get { return m_relocations.AsReadOnly(); }
        }

        /// <summary>The errors the back end wrote into the code (where the code adapter took none), in order.</summary>
        public IList<string> ErrorMessages
        {
            get { return m_errors.AsReadOnly(); }
        }

        /// <summary>The breakpoint positions of the generated code, in order.</summary>
        public IList<IBreakpoint> Breakpoints
        {
            get { return m_breakpoints.Cast<IBreakpoint>().ToList(); }
        }

        #endregion

        #region ICompiledCode

        /// <summary>Not placed in memory (the compiler places the code after the generation).</summary>
        public IDataLocation Location
        {
            get { return null; }
        }

        public int CodeSize
        {
            get { return m_code.Length; }
        }

        public Stream GetCode()
        {
            return new MemoryStream(m_code, false);
        }

        /// <summary>The listing, entry by entry with its offset; false once the entries were dropped.</summary>
        public bool GenerateDisassembly(TextWriter textwriter)
        {
            if (!m_bListKept)
                return false;
            bool bSuccess = true;
            int nOffset = 0;
            foreach (IRiscCompiledCodeEntry entry in m_entries)
            {
                var sb = new StringBuilder();
                if (!entry.Disassemble((uint)nOffset, sb, m_backend))
                    bSuccess = false;
                if (sb.Length > 0)
                    textwriter.WriteLine(sb.ToString().TrimEnd('\r', '\n'));
                nOffset += (int)entry.CodeSize;
            }
            return bSuccess;
        }

        public void ClearListEntries()
        {
            m_entries.Clear();
            m_labels.Clear();
            m_bListKept = false;
        }

        #endregion

        /// <summary>A label: the entry it stands before (-1 until defined) and the entries that use it.</summary>
        class Label : IRiscLabel
        {
            readonly List<int> m_usages = new List<int>();

            public Label(string stName)
            {
                Name = stName;
                InstructionIndex = -1;
            }

            public string Name { get; }

            public int InstructionIndex { get; set; }

            public int[] Usages
            {
                get { return m_usages.ToArray(); }
            }

            public void AddUsage(int nIndex)
            {
                m_usages.Add(nIndex);
            }
        }

        /// <summary>A breakpoint position: the node it stands at, where its code starts and which offsets follow it.</summary>
        class BreakpointPosition : IBreakpoint2
        {
            readonly IExprement m_expr;
            readonly List<int> m_successors = new List<int>();

            public BreakpointPosition(IExprement expr)
            {
                m_expr = expr;
                AreaGPRegister = -1;
                CodeOffset = -1;
            }

            public ISourcePosition Position
            {
                get { return m_expr == null ? null : m_expr.Position; }
            }

            public int AreaGPRegister { get; set; }

            public int OffsetGPRegister { get; set; }

            public int CodeOffset { get; set; }

            public void AddAssemblySuccessor(int nCodeOffset)
            {
                if (!m_successors.Contains(nCodeOffset))
                    m_successors.Add(nCodeOffset);
            }

            public override string ToString()
            {
                return string.Format("{0:X8}: {1}", CodeOffset, m_expr);
            }
        }
    }
}
