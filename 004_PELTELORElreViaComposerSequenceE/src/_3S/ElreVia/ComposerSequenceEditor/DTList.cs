/*
 * Parses a bracketed, comma-separated list into a List<T> whose elements come from the element
 * parser given to the constructor. Parse chains the opening bracket, ParseSeq, the closing bracket
 * and an end-of-input check. ParseSeq is public and static so callers can pass their own end test
 * and separator.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>Definition type for an arbitrary list of values</summary>
    internal class DTList<T> : IDefType where T : class
    {
        string m_stDisplayName;
        /// <summary>
        /// Returning null signals a failed element, which is why T must be a reference type.
        /// </summary>
        Fun1<IParserArgs, T> m_parseElem;

        public DTList(string stDisplayName, Fun1<IParserArgs, T> parseElem)
        {
            this.m_stDisplayName = stDisplayName;
            this.m_parseElem = parseElem;
        }

        public string DisplayName
        {
            get { return this.m_stDisplayName; }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            List<T> elems;
            // The checks short-circuit, so the first failing step stops the rest and gives false
            // with a null value.
            if (!PH.ParseOP(args, "[") ||
                !DTList<T>.ParseSeq(args, DTList<T>.PeekEnd, DTList<T>.ParseSep, this.m_parseElem, out elems) ||
                !PH.ParseOP(args, "]") ||
                !PH.ParseEOI(args))
            {
                val = null; return false;
            }

            val = elems;
            return true;
        }

        private static bool PeekEnd(IParserArgs args)
        {
            return PH.PeekOP(args, "]");
        }

        private static bool ParseSep(IParserArgs args)
        {
            return PH.ParseOP(args, ",");
        }

        public static bool ParseSeq(
            IParserArgs args,
            Fun1<IParserArgs, bool> peekEnd,
            Fun1<IParserArgs, bool> parseSep,
            Fun1<IParserArgs, T> parseElem,
            out List<T> elems)
        {
            if (peekEnd(args))
            {
                elems = new List<T>();
                return true;
            }
            T elem;
            if ((elem = parseElem(args)) == null)
            {
                elems = null; return false;
            }

            elems = new List<T>();
            elems.Add(elem);

            // With two elements, the first is read, then one pass reads a separator and the second
            // element before the end is seen; a separator not followed by a valid element gives
            // false and null elems.
            while (!peekEnd(args))
            {
                if (!parseSep(args) ||
                    (elem = parseElem(args)) == null)
                {
                    elems = null; return false;
                }

                elems.Add(elem);
            }

            return true;
        }

    }
}
