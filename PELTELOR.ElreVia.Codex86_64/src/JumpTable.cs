// Written for this build: part of 133's x86-64 back end (not shipped with the part's pieces).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    /// <summary>The case values Start..End of a CASE statement and the label each of them jumps to.</summary>
    internal class JumpTable
    {
        readonly Dictionary<long, string> m_labels = new Dictionary<long, string>();

        public JumpTable(TypeClass tc, long lStart, long lEnd)
        {
            TypeClass = tc;
            Start = lStart;
            End = lEnd;
        }

        /// <summary>The type of the switch value.</summary>
        public TypeClass TypeClass { get; }

        public long Start { get; }

        public long End { get; }

        public void AddLabel(string stLabel, long lValue)
        {
            m_labels[lValue] = stLabel;
        }

        /// <summary>The label of the value, or null when the value has none (it is tested after the table).</summary>
        public string GetLabel(long lValue)
        {
            string stLabel;
            return m_labels.TryGetValue(lValue, out stLabel) ? stLabel : null;
        }
    }
}
