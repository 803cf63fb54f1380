/*
 * Describes the table editor's first columns. Each descriptor says whether a column applies to a
 * row and whether the row may be edited there, reads the cell value from the table element, and
 * turns an edited value into a replacement element. Read receives the row index, the element and
 * its computed geometry info. Change returns a new element for the row, or null when nothing
 * should change. The type column swaps the element kind and seeds arc or ellipse geometry from the
 * row's start and end points, while the mode and destination columns clone the geometry element
 * and alter one parameter.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class CDNr : ColDescBase, IColDesc
	{
		public String Name { get { return Strings.Table_Col_Nr; } }
		public bool IsApplicable(ITableElem te) { return true; }
		public bool IsWritable(ITableElem te, IGeoInfo gi) { return false; }
		/// <summary>
		/// Rows are shown 1-based, so row index 0 reads as 1.
		/// </summary>
		public object Read(int iNr, ITableElem te, IGeoInfo gi) { return iNr + 1; }
		/// <summary>
		/// The column is never writable, so returning null leaves the row unchanged.
		/// </summary>
		public ITableElem Change(ITableElem te, IGeoInfo gi, object v) { return null; }
	}

	internal class CDType : ColDescBase, IColDesc
	{
		public String Name { get { return Strings.Table_Col_Type; } }
		public bool IsApplicable(ITableElem te) { return true; }
		public bool IsWritable(ITableElem te, IGeoInfo gi) { return true; }
		public override bool IsAlwaysVisible() { return true; }

		public object Read(int iNr, ITableElem te, IGeoInfo gi)
		{
			// The type is exposed as its integer value, and Change casts the edited value back the
			// same way.
			return (int)te.Type;
		}

		public ITableElem Change(ITableElem te, IGeoInfo gi, object v)
		{
			TableElemType type = (TableElemType)(int)v;
			// Picking the same type or EMPTY returns null, meaning the row is not changed.
			if (type != te.Type && type != TableElemType.EMPTY) {
				ITableElem deTe = TableElemFactory.Create(type);
				// When both the old and the new kind are geometry elements, the parameters,
				// including the destination, carry over.
				if (deTe is IGeoElem && te is IGeoElem)
					((IGeoElem)deTe).Params = ((IGeoElem)te).Params;
				if (deTe is GeoElemArc) {
					GeoElemArc arc = (GeoElemArc)deTe;
					// For the arc center, start and end are rotated into the frame given by the
					// arc normal, the end is put at the start's height in that frame, and the
					// midpoint is rotated back, so both points lie at equal distance from the
					// center.
					Matrix3 m = MathU.ArbitraryAxis(arc.Normal);
					Matrix3 mTr = m.Transpose();
					Vector3 vS = mTr * GeoHelpers.PI2Vec(gi.START_POS);
					Vector3 vD = mTr * GeoHelpers.PI2Vec(gi.DEST_POS);
					vD.z = vS.z;
					arc.Center = m * ((vS + vD) / 2);
				} else if (deTe is GeoElemEllipse) {
					GeoElemEllipse el = (GeoElemEllipse)deTe;
					el.Params.Mode3D = false;
					Vector3 vS = GeoHelpers.PI2Vec(gi.START_POS);
					Vector3 vD = GeoHelpers.PI2Vec(gi.DEST_POS);
					Vector3 vH = vD - vS;
					vH.Z = 0;
					// Ellipse from start (0,0,z) to end (2,2,z): pitch = atan2(2,2) = π/4, ratio
					// 1, center (1,1,z). When the points coincide in XY, these fields keep the
					// values the factory gave them.
					if (vH.Length() > 0) {
						el.Pitch = Math.Atan2(vH.Y, vH.X);
						el.Ratio = 1;
						Vector3 vC = (vS + vD) / 2;
						vC.Z = vS.Z;
						el.Center = vC;
						el.Orient = Orientation.CLW;
					}
				}
				return deTe;
			} else
				return null;
		}

		public static IEnumerable<string> ElemNames()
		{
			return Fun.Map(TableElemFactory.TypeName, TableElemFactory.GetAllTypes());
		}

		public override ITreeTableViewRenderer GetRenderer()
		{
			return new ElemFixedChoiceRenderer(ElemNames());
		}

		public override ITreeTableViewEditor GetEditor()
		{
			return new FixedChoiceTreeTableViewEditor(new List<string>(ElemNames()));
		}
	}

	internal class CDMode : ColDescGeoBase, IColDesc
	{
		public CDMode() : base(Strings.Table_Col_Mode, true) { }

		static readonly string[] s_elems = new string[] { "2D", "3D" };

		protected override bool DoIsApplicable(IGeoElem ge)
		{
			return true;
		}

		protected override bool DoIsWritable(IGeoElem te, IGeoInfo gi)
		{
			GeoElemArc arc = te as GeoElemArc;
			// Ellipses cannot change mode, and arcs may switch only while RelClose finds their
			// normal close to +Z within 1e-14.
			return !(te is GeoElemEllipse)
				&& (arc == null || MathU.RelClose(MathU.V3(0, 0, 1), arc.Normal, 1e-14));
		}

		protected override object DoRead(IGeoElem ge, IGeoInfo gi)
		{
			// The values 0 and 1 index s_elems, so the cell shows 2D or 3D.
			return ge.Params.Mode3D ? 1 : 0;
		}

		protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
		{
			int m = (int)v;
			// Any nonzero choice means 3D.
			bool b = (m == 0 ? false : true);
			if (b != ge.Params.Mode3D) {
				// The edit is made on a clone and the clone is returned; null is returned when the
				// mode is already the requested one.
				IGeoElem r = (IGeoElem)ge.Clone();
				r.Params.Mode3D = b;
				return r;
			}
			return null;
		}

		public override ITreeTableViewRenderer GetRenderer()
		{
			return new ElemFixedChoiceRenderer(s_elems);
		}

		public override ITreeTableViewEditor GetEditor()
		{
			return new FixedChoiceTreeTableViewEditor(s_elems);
		}
	}

	internal class CDDest : ColDescGeoBase, IColDesc
	{
		private char m_cAxis;
		public CDDest(char cAxis) : base(Strings.Table_Col_Dest + "." + cAxis) { m_cAxis = cAxis; }

		protected override object DoRead(IGeoElem ge, IGeoInfo gi)
		{
			CNCPosition cp = ge.Params.Dest;
			double d = 0.0;
			// Axis letters P, Q, U, V and W map onto the auxiliary coordinates A1 to A5; an
			// unknown letter shows ERROR.
			switch (m_cAxis) {
				case 'X': d = cp.X; break;
				case 'Y': d = cp.Y; break;
				case 'Z': d = cp.Z; break;
				case 'A': d = cp.A; break;
				case 'B': d = cp.B; break;
				case 'C': d = cp.C; break;
				case 'P': d = cp.A1; break;
				case 'Q': d = cp.A2; break;
				case 'U': d = cp.A3; break;
				case 'V': d = cp.A4; break;
				case 'W': d = cp.A5; break;
				default: return "ERROR";
			}
			// The value is formatted with DBL_PREC (7) as the precision argument.
			return StrH.StrFromDouble(DBL_PREC, d);
		}

		protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
		{
			double? v_ = Parse.IECDouble((string)v);
			// Text that Parse.IECDouble cannot parse returns null, so the cell keeps its old
			// value.
			if (v_ == null)
				return null;

			double val = (double)v_;

			IGeoElem ne = (IGeoElem)ge.Clone();
			CNCPosition cp = ne.Params.Dest;
			switch (m_cAxis) {
				case 'X': cp.X = val; break;
				case 'Y': cp.Y = val; break;
				case 'Z': cp.Z = val; break;
				case 'A': cp.A = val; break;
				case 'B': cp.B = val; break;
				case 'C': cp.C = val; break;
				case 'P': cp.A1 = val; break;
				case 'Q': cp.A2 = val; break;
				case 'U': cp.A3 = val; break;
				case 'V': cp.A4 = val; break;
				case 'W': cp.A5 = val; break;
				default: return null;
			}
			// For X, Y or Z on a circle move, the new destination is also pushed into the geometry
			// info, and when ModifyDestPoint reports success the arc center is recomputed from it.
			// The cast assumes that circle moves are GeoElemArc rows.
			if ("XYZ".IndexOf(m_cAxis) != -1) {
				if (gi.MOVTYP == (short)CNCFBInstance.MOVTYP.CIRCLE_1
					|| gi.MOVTYP == (short)CNCFBInstance.MOVTYP.CIRCLE_2) {
					if (gi.ModifyDestPoint(MathU.V3(cp.X, cp.Y, cp.Z)))
						((GeoElemArc)ne).Center = GeoElemArc.GetCenterWorld(gi);
				}
			}
			return ne;
		}
	}
}
