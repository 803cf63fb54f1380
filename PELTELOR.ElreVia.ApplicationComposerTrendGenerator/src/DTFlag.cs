// Written for this build: 005's own definition types, the flag values of its trend declarations (LimitType, GraphType, LineStyle) (not shipped), with the members its code calls.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>A definition whose value is one of a set of names (ignoring case), read as the value of that name.</summary>
    public abstract class DTFlag<T> : IDefTypeFlag
    {
        readonly IDictionary<string, T> m_Flags;

        protected DTFlag(IDictionary<string, T> flags)
        {
            m_Flags = new Dictionary<string, T>(flags, StringComparer.OrdinalIgnoreCase);
        }

        public abstract string DisplayName { get; }

        public IEnumerable<string> Flags
        {
            get { return m_Flags.Keys; }
        }

        /// <summary>One name, then the end of the input.</summary>
        public bool Parse(IParserArgs args, out object val)
        {
            T flag;
            if (PH.ParseFlag<T>(args, m_Flags, out flag) && PH.ParseEOI(args))
            {
                val = flag;
                return true;
            }
            val = null;
            return false;
        }
    }
}
