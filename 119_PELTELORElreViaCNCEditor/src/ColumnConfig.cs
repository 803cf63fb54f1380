/*
 * Supplies the shared base behaviour for table column descriptors, and the configuration that
 * picks which of the 36 descriptors are shown and in what order. Geometry columns go through
 * ColDescGeoBase, whose public methods first check that the row is a geometry element and then
 * call the overridable Do methods. ColumnConfig takes a signed index list, checks that it is a
 * permutation of all columns, and keeps only the positive entries as visible columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal abstract class ColDescBase
	{
		public virtual bool IsAlwaysVisible()  { return false; }
		public virtual bool SupportsApplyToAll()  { return false; }

		/// <summary>
		/// Cells render as plain text and edit in a text box unless a descriptor supplies its own
		/// renderer and editor.
		/// </summary>
		public virtual ITreeTableViewRenderer GetRenderer()  { return ElemTextRenderer.TextRenderer; }
		public virtual ITreeTableViewEditor GetEditor()  { return TextBoxTreeTableViewEditor.TextBox; }
	}

	internal abstract class ColDescGeoBase : ColDescBase
	{
		/// <summary>
		/// Precision arguments used when formatting vectors and single values in cells.
		/// </summary>
		public const int VEC_PREC = 5;
		public const int DBL_PREC = 7;

		private String m_stName;
		private bool m_bSupportsApplyToAll;

		public ColDescGeoBase(String stName)
		{
			m_stName = stName;
			m_bSupportsApplyToAll = false;
		}
		public ColDescGeoBase(String stName, bool bSupportsApplyToAll)
		{
			m_stName = stName;
			m_bSupportsApplyToAll = bSupportsApplyToAll;
		}

		public String Name { get { return m_stName; } }
		public override bool SupportsApplyToAll() { return m_bSupportsApplyToAll; }

		public bool IsApplicable(ITableElem te)
		{
			IGeoElem ge = te as IGeoElem;
			return ge != null && DoIsApplicable(ge);
		}

		public bool IsWritable(ITableElem te, IGeoInfo gi)
		{
			IGeoElem ge = te as IGeoElem;
			return ge != null && DoIsWritable(ge, gi);
		}

		public object Read(int iNr, ITableElem te, IGeoInfo gi)
		{
			// Non-geometry rows show an empty cell.
			return IsApplicable(te) ? DoRead((IGeoElem)te, gi) : "";
		}

		public ITableElem Change(ITableElem te, IGeoInfo gi, object v)
		{
			// Null means no change; a cell that is not writable never reaches DoChange.
			if (IsWritable(te, gi))
				return DoChange((IGeoElem)te, gi, v);
			else
				return null;
		}

		protected abstract object DoRead(IGeoElem te, IGeoInfo gi);
		protected virtual bool DoIsApplicable(IGeoElem ge) { return true; }
		protected virtual bool DoIsWritable(IGeoElem ge, IGeoInfo gi) { return true; }
		protected virtual IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
		{
			return null;
		}
	}

	internal class ColumnConfig : IColumnConfig, IEnumerable<IColDesc> // this build: IEnumerable, as its enumerators say
	{
		/// <summary>
		/// One signed, 1-based entry per descriptor in s_cols. The absolute value picks the column,
		/// the list order is the display order, and a negative sign hides the column.
		/// </summary>
		public readonly static int[] s_defColIndices = new int[] {
			1,  2,  3,  4,  5,  6,-7, -8, -9,-10,-11,-12,-13,-14, 15,
			-16,-17,-18, 19,-20,-21,-22,-23, 24, 25, 26,-27,-28,-29, 30,
			31, 32,-33,-34,-35,-36
		};

		private readonly static IColDesc[] s_cols = new IColDesc[] {
			new CDNr(),         new CDType(),       new CDMode(),   new CDDest('X'),    new CDDest('Y'),    new CDDest('Z'),
			new CDDest('A'),    new CDDest('B'),    new CDDest('C'),new CDDest('P'),    new CDDest('Q'),    new CDDest('U'),    
			new CDDest('V'),    new CDDest('W'),    new CDVel(),    new CDAcc(),        new CDDec(),

			new CDToolRad(),    new CDCenter(),     new CDTangent(Strings.Table_Col_StartTangent, 0),
			new CDTangent(Strings.Table_Col_DestTangent, 1),        new CDSProfile(),   new CDHFuns(),      new CDOrientation(),
			new CDRadius(),     new CDApex(),       new CDNormal(), new CDPitch(),      new CDRatio(),      new CDMValue(),

			new CDMP1(),        new CDMP2(),        new CDToolCorr(), new CDSmoothPath(), new CDRoundPath(),new CDAvoidLoop()
		};

		private List<int> m_visibleCols;

		public ColumnConfig(List<int> colIndices)
		{
			if (!AreValid(colIndices))
				throw new Exception("ColumnConfig");
			// Keeps the positive entries in their given order and makes them 0-based, so {2, -1,
			// 3, ...} shows CDType and then CDMode first.
			m_visibleCols = new List<int>(
				Fun.Map((int i) => i - 1, Fun.Filter((int i) => i > 0, colIndices)));
		}

		/// <summary>
		/// Returns a copy, so callers cannot replace entries in the shared static array.
		/// </summary>
		public static IColDesc[] AllDescs { get { return (IColDesc[])s_cols.Clone(); } }
		/// <summary>
		/// Indexes all descriptors 0-based, whether visible or not.
		/// </summary>
		public IColDesc GetDescription(int idx) { return s_cols[idx]; }

		public IColDesc GetVisibleDescription(int i)
		{
			System.Diagnostics.Trace.Assert(i >= 0 && i < m_visibleCols.Count);
			return s_cols[m_visibleCols[i]];
		}

		public IEnumerator<IColDesc> GetEnumerator()
		{
			foreach (int i in m_visibleCols)
				yield return s_cols[i];
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public static bool AreValid(List<int> colIndices)
		{
			// any list of col descs must use each index correctly once
			if (colIndices.Count != s_cols.Length)
				return false;
			// After sorting, the absolute values must run 1, 2, ..., 36 without a gap, so any
			// zero, duplicate or out-of-range value fails.
			var s1 = new List<int>(Fun.Map(Math.Abs, colIndices));
			s1.Sort();
			int n = -1;
			foreach (int i in s1) {
				int j = i - 1;
				if (j < 0 || j >= s_cols.Length)
					return false;
				if (n + 1 != j)
					return false;
				n = j;
			}
			// an always visible column description cannot be negated
			foreach (int i in colIndices) {
				// For example CDType reports itself always visible, so any list containing -2 is
				// rejected.
				if (i < 0 && s_cols[-i - 1].IsAlwaysVisible())
					return false;
			}
			return true;
		}
	}
}
