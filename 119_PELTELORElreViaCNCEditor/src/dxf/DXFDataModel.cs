/*
 * Holds the in-memory form of parsed DXF data, together with the table that assigns a value type
 * to each group code. DXFHelpers maps an integer group code to INT, FLOAT, TEXT or UNKNOWN through
 * inclusive ranges. The typed value classes wrap the converted value with that tag, and DXFGroup
 * pairs it with its code and source position. DXFRecord and DXFHeader collect groups into larger
 * units, and text comparisons go through DXFValueH, which checks the tag before casting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    internal static class DXFHelpers
    {
        /// <summary>
        /// Each Pair is an inclusive range from first to second, and a single code is a range of
        /// one. The three tables do not overlap, so the order in which GetGroupCodeType checks them
        /// does not change its answer.
        /// </summary>
        private static Pair<int, int>[] textRanges = {
            Rng(0, 9), Elm(100), Elm(102), Elm(105), Rng(300, 369), Rng(410, 419), Rng(999, 1009)
        };

        private static Pair<int, int>[] intRanges = {
            Rng(60, 79), Rng(90, 99), Rng(170, 179), Rng(270, 299), Rng(370, 389), Rng(400, 409), 
            Rng(1060, 1070), Elm(1071)
        };

        private static Pair<int, int>[] floatRanges = { 
            Rng(10, 59), Rng(110, 149), Rng(210, 239), Rng(1010, 1059)
        };

        /// <summary>
        /// Trace.Assert flags a reversed range; Contains would treat such a range as matching
        /// nothing.
        /// </summary>
        private static Pair<int, int> Rng(int i1, int i2)
        {
            Trace.Assert(i1 <= i2);
            return PairH.Create<int, int>(i1, i2);
        }

        private static Pair<int, int> Elm(int i)
        {
            return PairH.Create<int, int>(i, i);
        }

        /// <summary>
        /// Linear scan that returns true at the first range whose bounds enclose i.
        /// </summary>
        private static bool Contains(Pair<int, int>[] ranges, int i)
        {
            foreach (Pair<int, int> r in ranges)
            {
                if (r.first <= i && i <= r.second)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Examples: 62 lies in 60..79 and is INT, 1071 matches its single-code entry and is INT,
        /// and 200 is in no table, so it is UNKNOWN and its value is kept as raw text.
        /// </summary>
        public static DXFType GetGroupCodeType(int iGroupCode)
        {
            if (Contains(floatRanges, iGroupCode))
            {
                return DXFType.FLOAT;
            }
            else if (Contains(intRanges, iGroupCode))
            {
                return DXFType.INT;
            }
            else if (Contains(textRanges, iGroupCode))
            {
                return DXFType.TEXT;
            }
            else
            {
                return DXFType.UNKNOWN;
            }
        }
    }

    /// <summary>
    /// The tag is stored apart from T because text and unknown values both use string as T. Each
    /// subclass fixes the tag, so callers can switch on Type and then cast to the matching class.
    /// </summary>
    public class DXFValueBase<T> : IDXFValue
    {
        private T m_val;
        private DXFType m_type;

        public DXFValueBase(T val, DXFType t)
        {
            m_val = val;
            m_type = t;
        }

        #region Properties
        public T Value
        {
            get { return m_val; }
        }
        #endregion

        #region IDXFValue members
        public DXFType Type
        {
            get { return m_type; }
        }
        #endregion

        #region Object overrides
        public override string ToString()
        {
            return m_val.ToString();
        }
        #endregion
    }

    public class DXFValueInt : DXFValueBase<int>
    {
        public DXFValueInt(int val) : base(val, DXFType.INT) { }
    }

    public class DXFValueFloat : DXFValueBase<double>
    {
        public DXFValueFloat(double val) : base(val, DXFType.FLOAT) { }
    }

    public class DXFValueText : DXFValueBase<string>
    {
        public DXFValueText(string val) : base(val, DXFType.TEXT) { }
    }

    public class DXFValueUnknown : DXFValueBase<string>
    {
        public DXFValueUnknown(string val) : base(val, DXFType.UNKNOWN) { }
    }

    public static class DXFValueH
    {
        public static bool Eq(IDXFValue v, string st)
        {
            // The tag is checked first, so the cast is only attempted on values tagged TEXT; any
            // other tag yields false. The string comparison is by value.
            return v.Type == DXFType.TEXT && ((DXFValueText) v).Value == st;
        }
    }

    public class DXFGroup
    {
        private int m_iGroupCode;
        private IDXFValue m_val;
        /// <summary>
        /// Position of the group code line in the source stream, as counted by the reader.
        /// </summary>
        private int m_iPos;

        public DXFGroup(int iGroupCode, IDXFValue val, int iPos)
        {
            // Rejecting null here lets ToString and Eq use Value without their own null checks.
            if (val == null)
            {
                throw new ArgumentNullException("Value is null");
            }

            m_iGroupCode = iGroupCode;
            m_val = val;
            m_iPos = iPos;
        }

        #region Properties
        public int GroupCode
        {
            get { return m_iGroupCode; }
        }

        public IDXFValue Value
        {
            get { return m_val; }
        }

        public int Pos
        {
            get { return m_iPos; }
        }
        #endregion

        #region Object overrides
        public override string ToString()
        {
            // Example output: "(5:  10, 1.5)" for code 10 whose code line was at position 5.
            return string.Format("({0}:  {1}, {2})", this.Pos, this.GroupCode, this.Value);
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// True only when the code matches and the value is text equal to st, e.g. Eq(g, 0,
        /// "LINE").
        /// </summary>
        public static bool Eq(DXFGroup g, int iGroupCode, string st)
        {
            return iGroupCode == g.GroupCode && DXFValueH.Eq(g.Value, st);
        }
        #endregion
    }
    public class DXFRecord
    {
        private string m_stType;
        private int m_iPos;
        private List<DXFGroup> m_groups;

        /// <summary>
        /// Keeps the given list itself, not a copy, so later changes to it show through Groups.
        /// </summary>
        public DXFRecord(string stType, int iPos, List<DXFGroup> groups)
        {
            m_stType = stType;
            m_iPos = iPos;
            m_groups = groups;
        }

        #region Properties
        public string Type
        {
            get { return m_stType; }
        }

        public int Pos
        {
            get { return m_iPos; }
        }

        public List<DXFGroup> Groups
        {
            get { return m_groups; }
        }
        #endregion
    }

    public class DXFHeader
    {
        List<DXFRecord> m_vars;

        public DXFHeader(List<DXFRecord> vars)
        {
            this.m_vars = vars;
        }

        public List<DXFRecord> Vars
        {
            get { return m_vars; }
        }
    }
}
