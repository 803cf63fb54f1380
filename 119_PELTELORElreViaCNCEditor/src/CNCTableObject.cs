/*
 * Holds a CNC program as an editable list of table elements and derives from it the geometry queue
 * used for G-code output. BuildFromQueue fills the list from an existing queue and inserts
 * positioning rows where the path jumps. RebuildQueue goes the other way: it converts each
 * element, then patches auxiliary-axis data, spline tangents and absolute help-function positions.
 * The queue is a cache that is cleared whenever the elements are replaced and is rebuilt lazily by
 * the Queue getter when found empty. Both directions read the CNC properties of MasterObject,
 * which must therefore be set first.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	[TypeGuid("{72CC7B88-3281-4239-9B8C-F3DC87A8FCFC}")]
	[StorageVersion("3.4.0.0")]
	internal class CNCTableObject : GenericObject2, ICNCTableObject
	{
		#region FromQueueEnumeration
		/// <summary>
		/// The enumeration is lazy: each call to GetEnumerator starts again from the start position
		/// with its own local state, so the sequence can be walked more than once.
		/// </summary>
		private class FromQueueEnum : IEnumerable<ITableElem>
		{
			private IEnumerable<IGeoInfo> m_queue;
			private ICNCProperty m_prop;

			public FromQueueEnum(IEnumerable<IGeoInfo> queue, ICNCProperty prop)
			{
				m_queue = queue;
				m_prop = prop;
			}

			public IEnumerator<ITableElem> GetEnumerator()
			{
				PosInfo pos = new PosInfo(m_prop.StartPosition);
				PreProcState pps = PreProcState.NONE;
				// ps holds the parameters of the last geometry element produced, so inserted
				// positioning rows inherit its velocity and other settings. Before the first such
				// element, the defaults come from the properties.
				GeoElemParams ps = new GeoElemParams(false, m_prop.StartPosition,
					m_prop.DefaultVelocity, m_prop.DefaultAcceleration, m_prop.DefaultDeceleration,
					0, 0, new List<HFun>(), PreProcState.NONE);

				foreach (IGeoInfo gi in m_queue) {
					// A gap larger than 1e-5 between the last destination and this entry's start
					// gets a positioning row to the start, unless the entry has MOVTYP 100 and
					// zero length.
					if (PosInfo.Norm(pos - gi.START_POS) > 1e-5
						&& (gi.MOVTYP != 100 || gi.LENGTH != 0))
					{
						ps.Dest = GeoHelpers.ToCNCPos(gi.START_POS);
						yield return new GeoElemPos(ps);
					}
					pos = gi.DEST_POS;

					// preproc state update
					if ((gi.INTERN_MARK & Decoder.CNCGO_WR_LEFT) != 0) {
						pps |= PreProcState.TOOLCORR_LEFT;
						pps &= ~PreProcState.TOOLCORR_RIGHT;
					}
					if ((gi.INTERN_MARK & Decoder.CNCGO_WR_RIGHT) != 0) {
						pps &= ~PreProcState.TOOLCORR_LEFT;
						pps |= PreProcState.TOOLCORR_RIGHT;
					}
					if ((gi.INTERN_MARK & Decoder.CNCGO_SP_ON) != 0)
						pps |= PreProcState.SMOOTHPATH;
					if ((gi.INTERN_MARK & Decoder.CNCGO_RP_ON) != 0)
						pps |= PreProcState.ROUNDPATH;
					if ((gi.INTERN_MARK & Decoder.CNCGO_AVL_ON) != 0)
						pps |= PreProcState.AVOIDLOOP;

					ITableElem te = TableElemFactory.Create(gi, pps);
					yield return te;

					// The parameters are cloned rather than shared with the yielded element,
					// because ps.Dest is overwritten for the next positioning row.
					if (te is IGeoElem)
						ps = (GeoElemParams)((IGeoElem)te).Params.Clone();

					// Switch-off marks are applied after the element is yielded, so the element
					// carrying the off mark still holds the state and only the following ones lose
					// it.
					if ((gi.INTERN_MARK & Decoder.CNCGO_WR_OFF) != 0) {
						pps &= ~PreProcState.TOOLCORR_LEFT;
						pps &= ~PreProcState.TOOLCORR_RIGHT;
					}
					if ((gi.INTERN_MARK & Decoder.CNCGO_SRP_OFF) != 0) {
						pps &= ~PreProcState.SMOOTHPATH;
						pps &= ~PreProcState.ROUNDPATH;
					}
					if ((gi.INTERN_MARK & Decoder.CNCGO_AVL_OFF) != 0)
						pps &= ~PreProcState.AVOIDLOOP;
				}
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		#endregion

		private ICNCObjectI m_cnc;
		/// <summary>
		/// Cached geometry queue with one entry per element, in the same order; an empty list means
		/// it has not been built.
		/// </summary>
		private List<IGeoInfo> m_queue;

		/// <summary>
		/// Element list persisted under Objects and deep-copied on duplication. It is stored
		/// untyped and exposed through Elements.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("Objects")]
		[StorageVersion("3.4.0.0")]
		private System.Collections.ArrayList m_elems;

		public CNCTableObject()
		{
			m_cnc = null;
			m_elems = new System.Collections.ArrayList();
			m_queue = new List<IGeoInfo>();
		}

		public IList<ITableElem> Elements { get { return new ListAdaptor<ITableElem>(m_elems); } }

		public void ReplaceElements(IEnumerable<ITableElem> elems)
		{
			m_elems.Clear();
			foreach (ITableElem te in elems)
				m_elems.Add(te);
			// Clearing the queue makes the next Queue access rebuild it from the new elements.
			InvalidateQueue();
		}

		public ICNCObjectI MasterObject
		{
			get { return m_cnc; }
			set { m_cnc = value; }
		}

		public void BuildFromQueue(List<IGeoInfo> queue)
		{
			// MasterObject must be set, because its MetaObject supplies the start position and the
			// default motion values.
			m_elems.Clear();

			IMetaObject gocm = MasterObject.MetaObject;
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(gocm);
			foreach (ITableElem te in BuildFromQueue(queue, prop))
				m_elems.Add(te);

			InvalidateQueue();
		}

		public static IEnumerable<ITableElem> BuildFromQueue(IEnumerable<IGeoInfo> queue, ICNCProperty prop)
		{
			return new FromQueueEnum(queue, prop);
		}

		public ICNCProgramSourceType SourceType { get { return CNCTableType.Singleton; } }

		public List<IGeoInfo> Queue
		{
			get
			{
				// An empty table leaves the queue empty, so the queue is rebuilt on every access.
				if (m_queue.Count == 0)
					RebuildQueue();
				return m_queue;
			}
		}

		public IList<GVarRef> UsedIECVariables { get { return new GVarRef[0]; } }

		public long CreateSubPosition(long nPosOrig, short nOffset)
		{
			return -1;
		}

		public IType GetIECVarType(string stVarExp, out string stErrorMsg)
		{
			stErrorMsg = "Not supported";
			return null;
		}

		public void RenameIECVarOrSigRef(ISourcePosition pos, string stOldName, string stNewName)
		{
			throw new NotImplementedException("Rename of variables not implemented for CNC tables");
		}

		public void InvalidateQueue()
		{
			m_queue.Clear();
		}

		public IEnumerable<ICNCMessage> RebuildQueue()
		{
			IMetaObject gocm = MasterObject.MetaObject;
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(gocm);

			// variables
			ToGeoInfoVisitor toGeoInfo = new ToGeoInfoVisitor(prop.StartPosition);
			// Bits 0 to 2 start set. AuxDiff adds bits 3 to 11 for each additional axis whose
			// value changes within some entry.
			ushort wAuxData = (ushort)((1 << 0) | (1 << 1) | (1 << 2));
			m_queue.Clear();
			foreach (ITableElem te in Elements) {
				IGeoInfo gi = toGeoInfo.Convert(te);
				m_queue.Add(gi);

				// compute added diff
				wAuxData |= AuxDiff(gi.START_POS, gi.DEST_POS);
			}

			const int THRESHOLD_AUX = 3;
			// Because + binds tighter than <<, for i = 0 to 2 a set bit i+3 clears bit i+8; for
			// example, a set bit 4 clears bit 9.
			for (int i = 0; i != 3; i++)
				if ((wAuxData & (1 << i + THRESHOLD_AUX)) != 0)
					wAuxData &= (ushort)~(1 << i + THRESHOLD_AUX + 5);

			// splines: pass 1 - tangents; aux data
			ProcessSplineTangentsAndAuxData(m_queue, wAuxData);

			// hfuns: interpret absolute registration positions
			ProcessHFunctions(Elements, m_queue);

			// No messages are produced, so callers receive an empty list.
			return new List<ICNCMessage>();
		}

		private static ushort AuxDiff(PosInfo p1, PosInfo p2)
		{
			ushort wAuxData = 0;
			// Only indices 3 to 11 are compared, that is AA through A6; X, Y and Z are not. For
			// example, a change in A1 sets bit 6.
			for (int i = 3; i != 12; i++)
				if (GetAddAxis(p1, i) != GetAddAxis(p2, i))
					wAuxData |= (ushort)(1 << i);
			return wAuxData;
		}

		private static double GetAddAxis(PosInfo pi, int idx)
		{
			switch (idx) {
				case 0: return pi.X;
				case 1: return pi.Y;
				case 2: return pi.Z;
				case 3: return pi.AA;
				case 4: return pi.BB;
				case 5: return pi.CC;
				case 6: return pi.A1;
				case 7: return pi.A2;
				case 8: return pi.A3;
				case 9: return pi.A4;
				case 10: return pi.A5;
				case 11: return pi.A6;
				// Any index outside 0 to 11 throws.
				default: throw new ArgumentException("GetAddAxis");
			}
		}

		/// <summary>
		/// Stamps the combined AUXDATA onto every start and end position, and joins tangents where
		/// splines meet each other or other moves.
		/// </summary>
		private static void ProcessSplineTangentsAndAuxData(List<IGeoInfo> q, ushort wAuxData)
		{
			int iModePrev = 0;
			IGeoInfo giPrev = null;
			Vector3? vDestTgPrev_ = null;
			foreach (IGeoInfo gi in q) {
				gi.START_POS.AUXDATA = wAuxData;
				gi.DEST_POS.AUXDATA = wAuxData;

				bool bIsSpl2D = gi.MOVTYP == (short)MOVTYP.SPLINE_2D;
				bool bIsSpl3D = gi.MOVTYP == (short)MOVTYP.SPLINE_3D;
				if (bIsSpl2D || bIsSpl3D) {
					// A spline that follows a different move type takes that move's end tangent as
					// its start tangent.
					if (iModePrev != gi.MOVTYP) {
						if (vDestTgPrev_ != null) // previous other type
							SetSplineTangent(gi, TangentId.Start, (Vector3)vDestTgPrev_);
					} else {
						// Two splines of the same kind in a row share a tangent at their joint:
						// the direction from the previous spline's start to this one's end, set on
						// both sides. For example, a previous start of (0,0,0) and this end at
						// (2,2,0) give (0.707,0.707,0).
						Vector3 vD = GeoHelpers.PI2Vec(gi.DEST_POS) - GeoHelpers.PI2Vec(giPrev.START_POS);
						Vector3 vDir = vD.Normalized();
						SetSplineTangent(giPrev, TangentId.Dest, vDir);
						SetSplineTangent(gi, TangentId.Start, vDir);
					}
					iModePrev = gi.MOVTYP;
				} else {
					// A move that follows a spline hands its own start tangent back to that
					// spline's end.
					if (iModePrev != MOVTYP.NONE) {
						Vector3? vTgt = GetTangent(gi, TangentId.Start);
						if (vTgt != null)
							SetSplineTangent(giPrev, TangentId.Dest, (Vector3)vTgt);
					}
					iModePrev = MOVTYP.NONE;
				}

				// Read after any adjustment above, so the next entry sees the updated end tangent.
				vDestTgPrev_ = GetTangent(gi, TangentId.Dest);
				giPrev = gi;
			}
		}

		private static void ProcessHFunctions(IList<ITableElem> elems, IList<IGeoInfo> q)
		{
			// Relies on q[i] being built from elems[i], as RebuildQueue does; HELPPOS[j] pairs
			// with HFuns[j].
			for (int i = 0; i != elems.Count; i++) {
				IGeoElem ge = elems[i] as IGeoElem;
				for (int j = 0; ge != null && j != ge.Params.HFuns.Count; j++) {
					HFun hf = ge.Params.HFuns[j];
					if (hf.Mode == HFun.HMode.Absolute) {
						IGeoInfo gi = q[i];
						if (gi.LENGTH > 0) {
							// Non-negative positions count from the start and negative ones from
							// the end; the result becomes a fraction of the length clamped to
							// 0..1. With LENGTH 10, Pos -2 gives 0.8 and Pos 15 gives 1.
							// Zero-length entries are skipped, which avoids a division by zero.
							double dPos = hf.Pos >= 0 ? hf.Pos : gi.LENGTH + hf.Pos;
							gi.HELPPOS[j] = Math.Max(0.0, Math.Min(1.0, dPos / gi.LENGTH));
						}
					}
				}
			}
		}

		enum TangentId { Start = 0, Dest = 1 };

		private static void SetSplineTangent(IGeoInfo gi, TangentId tid, Vector3 vT_)
		{
			// Converts to the P parameter form, writes the unit tangent scaled by GetSplineLambda
			// into the start slots (P3, P7, P11) or the end slots (P4, P8, P12), converts back,
			// then recomputes the destination and length. For 2D splines the Z component is
			// dropped first.
			gi.TransfSplPH();
			Vector3 vT = gi.MOVTYP == (short)MOVTYP.SPLINE_3D ? vT_ : new Vector3(vT_.x, vT_.y, 0.0);
			double lambda = GeoHelpers.GetSplineLambda(
				GeoHelpers.PI2Vec(gi.START_POS), GeoHelpers.PI2Vec(gi.DEST_POS),
				gi.MOVTYP == (short)MOVTYP.SPLINE_3D);
			Vector3 vPhl = vT.Normalized() * lambda;
			switch (tid) {
				case TangentId.Start:
					gi.P3 = vPhl.x;
					gi.P7 = vPhl.y;
					gi.P11 = vPhl.z;
					break;
				case TangentId.Dest:
					gi.P4 = vPhl.x;
					gi.P8 = vPhl.y;
					gi.P12 = vPhl.z;
					break;
			}
			gi.TransfSplHP();
			gi.CalcDestPoint();
			gi.CalcLength();
		}

		private static Vector3? GetTangent(IGeoInfo gi, TangentId tid)
		{
			// Non-motion types and tangents shorter than 1e-14 give null, so callers leave the
			// neighbouring entry untouched.
			switch (gi.MOVTYP) {
				case MOVTYP.NONE:
				case MOVTYP.DWELLTIME:
				case MOVTYP.ORIENTATION:
					return null;

				default:
					{
						Vector3 vTgt = gi.GetTangent(tid == TangentId.Start ? 0 : 1);
						if (vTgt.Length() < 1e-14)
							return null;
						return vTgt.Normalized();
					}
			}
		}

		public List<int> GetObjectsOfLine(int iLine)
		{
			return new List<int>() { iLine };
		}

		public bool ContainsIECVars(int iLine)
		{
			return false;
		}

		public ICNCSubEditor CreateSubEditor(ICNCEditorI editor)
		{
			return new CNCTableEditor(editor);
		}

		public IEnumerable<ICNCMessage> ConvertToGCode(out string stGCode)
		{
			return ConvertToGCode(true, out stGCode);
		}

		public IEnumerable<ICNCMessage> ConvertToGCode(bool bOmitRedundantGWords, out string stGCode)
		{
			// The queue is rebuilt explicitly so the output follows the current elements whatever
			// state the cache is in.
			IEnumerable<ICNCMessage> msgs = RebuildQueue();
			IMetaObject gocm = MasterObject.MetaObject;
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(gocm);
			var sb = new System.Text.StringBuilder();
			CNCDin66025Object.GCodeFromQueue(sb, Queue, prop, bOmitRedundantGWords);
			stGCode = sb.ToString();
			return msgs;
		}

		public int NumberOfLines { get { return m_elems.Count; } }

		#region implement IObject

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			return new SearchableTextBlock[] { };
		}

		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			return new SearchableTextBlock[] { };
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string ASCIIRepresentation
		{
			get { throw new InvalidOperationException("Table"); }
			set { throw new InvalidOperationException("Table"); }
		}

		public IMetaObject MetaObject
		{
			get { return null; }
			set { }
		}

		public Guid Namespace { get { return Guid.Empty; } }

		public bool CheckName(string stName)
		{
			return false;
		}

		public bool CanRename { get { return true; } }

		public void HandleRenamed() { }

		public string GetPositionText(long nPosition)
		{
			// -1 means no position. Otherwise the row is taken from the packed position and shown
			// 1-based.
			if (nPosition == -1)
				return null;
			long iRow;
			short iCol;
			PositionHelper.SplitPosition(nPosition, out iRow, out iCol);
			return string.Format(Strings.PositionText_1, iRow + 1);
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return "";
		}

		public IEmbeddedObject[] EmbeddedObjects { get { return null; } }

		public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }

		public bool AcceptsParentObject(IObject parentObject)
		{
			return false;
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return -1;
		}

		#endregion implement IObject
	}
}
