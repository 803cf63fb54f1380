/*
 * Columns for M-function rows. Each class implements IColDesc directly, applies only to MFunElem
 * entries, shows an empty string for other rows, and edits by cloning the element. The M value
 * column takes a boxed short, while the two parameter columns parse cell text independently of
 * culture. All three return null when no new element results.
 */
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    internal class CDMValue : ColDescBase, IColDesc
    {
        public CDMValue()
        {
        }

        public string Name
        { get { return Strings.Table_Col_MValue; } }
        public bool IsApplicable(ITableElem te)
        { return te is MFunElem; }
        public bool IsWritable(ITableElem te, IGeoInfo gi)
        { return IsApplicable(te); }
        /// <summary>
        /// iNr is not used; the value is returned as the raw number rather than formatted text.
        /// </summary>
        public object Read(int iNr, ITableElem te, IGeoInfo gi)
        {
            if (IsApplicable(te))
            {
                return ((MFunElem)te).Value;
            }
            return "";
        }
        public ITableElem Change(ITableElem te, IGeoInfo gi, object v)
        {
            // v must be a boxed short; zero or the unchanged value returns null, so an M value of
            // 0 can never be set through this column.
            short nV = (short)v;
            MFunElem newElem = (MFunElem)te.Clone();
            if (nV == 0 || nV == newElem.Value)
                return null;
            newElem.Value = nV;
            return newElem;
        }
    }

    internal class CDMP1 : ColDescBase, IColDesc
    {
        public CDMP1()
        {
        }

        public string Name
        { get { return Strings.Table_Col_MP1; } }
        public bool IsApplicable(ITableElem te)
        { return te is MFunElem; }
        public bool IsWritable(ITableElem te, IGeoInfo gi)
        { return IsApplicable(te); }
        public object Read(int iNr, ITableElem te, IGeoInfo gi)
        {
            if (IsApplicable(te))
            {
                return StrH.StrFromDouble(7, ((MFunElem)te).Param1);
            }
            return "";
        }
        public ITableElem Change(ITableElem te, IGeoInfo gi, object v)
        {
            // Any finite number is accepted, negatives included; non-numeric text returns null.
            double? od = Parse.IECDouble((string)v);
            if (od == null)
                return null;
            MFunElem newElem = (MFunElem)te.Clone();
            newElem.Param1 = od.Value;
            return newElem;
        }
    }

    internal class CDMP2 : ColDescBase, IColDesc
    {
        public CDMP2()
        {
        }

        public string Name
        { get { return Strings.Table_Col_MP2; } }
        public bool IsApplicable(ITableElem te)
        { return te is MFunElem; }
        public bool IsWritable(ITableElem te, IGeoInfo gi)
        { return IsApplicable(te); }
        public object Read(int iNr, ITableElem te, IGeoInfo gi)
        {
            if (IsApplicable(te))
            {
                return StrH.StrFromDouble(7, ((MFunElem)te).Param2);
            }
            return "";
        }
        /// <summary>
        /// Same as the first parameter column, but writing Param2.
        /// </summary>
        public ITableElem Change(ITableElem te, IGeoInfo gi, object v)
        {
            double? od = Parse.IECDouble((string)v);
            if (od == null)
                return null;
            MFunElem newElem = (MFunElem)te.Clone();
            newElem.Param2 = od.Value;
            return newElem;
        }
    }
}
