/*
 * Defines the value types that the declaration parser uses to read alarm entries: a set of
 * module-call flags, a filter-criteria choice, a bracketed priority range, and a bracketed list of
 * alarm class names. Each type exposes a shared Instance and a Parse(args, out val) method. Parse
 * returns true only when its syntax is matched and PH.ParseEOI confirms that no input is left. On
 * failure it sets val to a fallback (NONE or Newest) or to null. DTList supplies comma-separated
 * sequence parsing, which DTAlarmClassList specialises with an element parser that accepts
 * identifiers or string literals.
 */
#region Using directives

using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System;

#endregion

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>
    /// Parses module-call flag names into an EModuleAlarmCallFlags value.
    /// </summary>
    class DTCallFlags : IDefTypeFlag
    {
        public static DTCallFlags Instance { get { return s_inst; } }
        /// <summary>
        /// Created once in a static initialiser; the constructor is public, so further instances
        /// can still be made.
        /// </summary>
        private static readonly DTCallFlags s_inst = new DTCallFlags();

        /// <returns>map from flag name to flag value</returns>
        private IDictionary<String, ulong> m_flags;

        public DTCallFlags()
        {
            // Maps each accepted name to its bit value: NONE 0, THIS 1, PARENTS 2, ALL 4.
            // PH.ParseFlags reads names against this map.
            m_flags = new Dictionary<String, ulong>();
            m_flags.Add("NONE",    0);
            m_flags.Add(EModuleAlarmCallFlags.THIS   .ToString(),  1);
            m_flags.Add(EModuleAlarmCallFlags.PARENTS.ToString(),  2);
            m_flags.Add(EModuleAlarmCallFlags.ALL    .ToString(),  4);
        }

        public IEnumerable<String> Flags
        {
            get { return m_flags.Keys; }
        }

        public String DisplayName
        {
            get { return PELTELOR.ElreVia.ApplicationComposerAlarmGenerator.Strings.Flags_AlarmCall; }
        }

        public bool Parse(IParserArgs args, out Object val)
        {
            ulong nFlags;
            if (PH.ParseFlags(args, m_flags, out nFlags) && PH.ParseEOI(args)) {
                // The parsed number is cast straight to the enum, so these bit values must equal
                // the enum's own numeric values.
                val = (EModuleAlarmCallFlags)nFlags;
                return true;
            } else {
                // Unrecognised names or trailing tokens give NONE together with false.
                val = EModuleAlarmCallFlags.NONE;
                return false;
            }
        }
    }

    class DTFilterCriteriaType : IDefTypeValue
    {
        public static DTFilterCriteriaType Instance { get { return s_inst; } }
        private static readonly DTFilterCriteriaType s_inst = new DTFilterCriteriaType();

        /// <returns>map from flag name to flag value</returns>
        private IDictionary<String, uint> m_flags;

        public IEnumerable<String> Values
        {
            get { return m_flags.Keys; }
        }

        public String DisplayName
        {
            get { return PELTELOR.ElreVia.ApplicationComposerAlarmGenerator.Strings.MSpec_Type_FilterCriteria; }
        }

        public DTFilterCriteriaType()
        {
            // The parse result is cast back to EFilterCriteria, so MostImportant must be 0 and
            // Newest 1 in the enum as well.
            m_flags = new Dictionary<String, uint>();
            m_flags.Add(EFilterCriteria.MostImportant.ToString(), 0);
            m_flags.Add(EFilterCriteria.Newest.ToString(), 1);
        }

        public bool Parse(IParserArgs args, out Object val)
        {
            uint enumval;
            if (PH.ParseEnum(args, m_flags, out enumval) && PH.ParseEOI(args))
            {
                val = (EFilterCriteria)enumval;
                return true;
            }
            // Falls back to Newest, the same default the alarm reader uses when FilterCriteria is
            // missing.
            val = EFilterCriteria.Newest;
            return false;
        }
    }

    /// <summary>
    /// Parses a priority range written as [min..max] or [min..inf[ into a pair of ints.
    /// </summary>
    class DTRange : IDefType
    {
        public static DTRange Instance { get { return s_inst; } }
        private static readonly DTRange s_inst = new DTRange();

        public String DisplayName
        {
            get { return PELTELOR.ElreVia.ApplicationComposerAlarmGenerator.Strings.MSpec_Type_PrioCard; }
        }

        /// <summary>
        /// An unsigned literal is checked against an exclusive upper bound of lMax + 1, and a
        /// negative lMax gives an empty range. A signed literal is compared inclusively. For
        /// example, with lMin 1, unsigned 0 is rejected and 5 is accepted.
        /// </summary>
        static bool IsInRange(IMTokenIntLit t, long lMin, long lMax)
        {
            if (!t.IsSigned)
            {
                ulong lMinTmp = (ulong)Math.Max(0, lMin);
                ulong lMaxTmp = lMax < 0 ? 0 : (ulong)lMax + 1;
                return lMinTmp <= t.UnsignedValue && t.UnsignedValue < lMaxTmp;
            }
            else return lMin <= t.SignedValue && t.SignedValue <= lMax;
        }

        public bool Parse(IParserArgs args, out Object val)
        {
            IMTokenIntLit tmin;
            // The opening bracket, the minimum and ".." must come first; a failure here returns
            // null without reporting a range error.
            if (!PH.ParseOP(args, "[" ) || 
                !PH.ParseIntLit(args, out tmin) || 
                !PH.ParseOP(args, "..")
                )
            {
                val = null;
                return false;
            }

            // The minimum must lie between 0 and int.MaxValue, which also lets it be cast to int
            // below.
            if (!IsInRange(tmin, 0, int.MaxValue))
            {
                PH.Error(args, Strings.MSpec_Err_MinCardOutOfRange, tmin);
                val = null;
                return false;
            }
            int nMin = tmin.IsSigned ? (int)tmin.SignedValue : (int)tmin.UnsignedValue;
            // An integer after ".." selects the finite form; anything else must be the inf form.
            if (PH.PeekTokenByType(args, EMTokenType.IntLit))
            {
                IMTokenIntLit tmax;
                if (!PH.ParseIntLit(args, out tmax) ||
                    !PH.ParseOP(args, "]") ||
                    !PH.ParseEOI(args)
                    )
                {
                    val = null;
                    return false;
                }
                // The maximum must be at least the larger of min and 1, so [0..0] and [3..2] are
                // rejected while [0..1] and [3..3] are accepted.
                if (!IsInRange(tmax, Math.Max(nMin, 1), int.MaxValue))
                {
                    PH.Error(args, Strings.MSpec_Err_MaxCardOutOfRange, tmax);
                    val = null;
                    return false;
                }
                int nMax = tmax.IsSigned ? (int)tmax.SignedValue : (int)tmax.UnsignedValue;
                val = Fun.Pair(nMin, nMax);
                return true;
            }
            else
            {
                IMTokenId tinf;
                // "inf" is matched as an identifier in any letter case and must be followed by "["
                // and then end of input, as in "[2..inf[".
                if (PH.ParseToken(args, "inf", t =>
                     { return t.TokenType == EMTokenType.Id && GH.StrEqIC("inf", ((IMTokenId)t).Name); }, out tinf) &&
                    PH.ParseOP(args, "[") &&
                    PH.ParseEOI(args))
                {
                    // An open end is stored as 0. This cannot be mistaken for a finite range,
                    // because a finite maximum is always at least 1.
                    val = Fun.Pair(nMin, 0);
                    return true;
                }
                else
                {
                    val = null;
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Parses "[a, b, c]" using an element parser that returns null on failure; an empty "[]" is
    /// accepted.
    /// </summary>
    abstract class DTList<T> : IDefType where T : class
    {
        private String m_stDisplayName;
        Fun1<IParserArgs, T> m_parseElem;

        public DTList(String stDisplayName, Fun1<IParserArgs, T> parseElem)
        {
            m_stDisplayName = stDisplayName;
            m_parseElem = parseElem;
        }

        public String DisplayName
        {
            get { return m_stDisplayName; }
        }

        public bool Parse(IParserArgs args, out Object val)
        {
            List<T> elems;
            if (!PH.ParseOP(args, "[") ||
                !ParseSeq(args, PeekEnd, ParseSep, m_parseElem, out elems) ||
                !PH.ParseOP(args, "]") ||
                !PH.ParseEOI(args))
            {
                val = null;
                return false;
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

        /// <summary>
        /// Returns an empty list when the end is seen at once. Otherwise it reads the first element
        /// and then repeats separator plus element until the end is peeked. On failure elems is
        /// null.
        /// </summary>
        public static bool ParseSeq(IParserArgs args, Fun1<IParserArgs, bool> peekEnd,
                                                      Fun1<IParserArgs, bool> parseSep,
                                                      Fun1<IParserArgs, T> parseElem,
                                                      out List<T> elems)
        {
            if (peekEnd.Invoke(args))
            {
                elems = new List<T>();
                return true;
            }

            T elem = parseElem(args);
            if (elem == null)
            {
                elems = null;
                return false;
            }

            elems = new List<T>();
            elems.Add(elem);
            while (!peekEnd.Invoke(args))
            {
                // A trailing separator, as in "[a,]", fails here, because the element parser is
                // called at "]" and returns null.
                if (!parseSep.Invoke(args) || (elem = parseElem.Invoke(args)) == null)
                {
                    elems = null;
                    return false;
                }
                elems.Add(elem);
            }
            
            return true;
        }
    }

    /// <summary>
    /// Element parser for alarm class lists such as [Errors, "Warnings 2"].
    /// </summary>
    class DTAlarmClassList : DTList<String>
    {
        public static DTAlarmClassList Instance { get { return s_inst; } }
        private static readonly DTAlarmClassList s_inst = new DTAlarmClassList();

        public DTAlarmClassList()
            : base(Strings.MSpec_Type_AlarmClassList, ParseAlarmClassList)
        { }

        private static String ParseAlarmClassList(IParserArgs args)
        {
            bool bIsString = false;
            // The predicate only peeks and does not consume a token. It records whether the token
            // is a string literal, which selects the branch below.
            if (!PH.PeekToken(args, t_ =>
            {
                bIsString = PH.IsStringLit(t_);
                return (t_.TokenType == EMTokenType.Id) ||
                       (bIsString);
            }))
            {
                return null;
            }

            if (!bIsString)
            {
                String sName;
                // Identifiers are read as qualified identifiers, so dotted names come back as one
                // string.
                if (!PH.ParseQId(args, Strings.Parse_QId, out sName))
                {
                    return null;
                }
                return sName;
            }
            else
            {
                IMTokenLit nametok;
                if (!PH.ParseStringLit(args, out nametok))
                {
                    return null;
                }
                // String literals give their literal value.
                return (String)nametok.Value;
            }
        }
    }
}
