/*
 * Converts table elements into IGeoInfo motion records, one Convert call per element in path
 * order. Convert dispatches through Accept to the matching Visit overload, which starts the record
 * at the current position m_pos and numbers it with the running counter m_iNr. Afterwards, a
 * geometric element advances m_pos to its destination and compares its preprocessor state with the
 * previous one. That comparison sets switch-on and switch-off bits in INTERN_MARK of the new and
 * the previous record. Because of this shared state, elements must be converted in order, using
 * one visitor per sequence.
 */
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class ToGeoInfoVisitor : IElemVisitor
	{
		#region IElemVisitor Members

		/// <summary>
		/// The first element starts at startPos with number 0 and an empty preprocessor state;
		/// since there is no previous record yet, switch-off marks for the first element are
		/// skipped.
		/// </summary>
		public ToGeoInfoVisitor(CNCPosition startPos)
		{
			m_pos = new CNCPosition(startPos);
			m_iNr = 0;
			m_pps = default(PreProcState);
			m_giPrev = null;
		}

		public IGeoInfo Convert(ITableElem te)
		{
			// Visit runs before m_pos is advanced, so the record starts at the previous
			// destination.
			IGeoInfo gi = (IGeoInfo)te.Accept(this);

			if (te is IGeoElem)
			{
				m_pos = ((IGeoElem)te).Params.Dest;
				PreProcState pps = ((IGeoElem)te).Params.PreProc;
				SetInternMark(m_giPrev, gi, m_pps, pps);
				m_pps = pps;
			}
			// Every element, M-function elements included, consumes a number and becomes the
			// previous record. M-function elements leave m_pos and the preprocessor state
			// unchanged, so a later switch-off mark can land on an M-function record.
			m_iNr++;
			m_giPrev = gi;
			return gi;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Translates the change from ppsOld to ppsNew into INTERN_MARK bits. Switching a feature
		/// off sets the matching OFF bit on the previous record and clears the ON bit on the new
		/// one; switching it on sets the ON bit on the new record. For example, going from
		/// TOOLCORR_LEFT to no tool correction sets CNCGO_WR_OFF on giPrev and clears both
		/// CNCGO_WR_LEFT and CNCGO_WR_RIGHT on gi.
		/// </summary>
		private static void SetInternMark(IGeoInfo giPrev, IGeoInfo gi, PreProcState ppsOld, PreProcState ppsNew)
		{
			if ((IsSet(ppsOld, PreProcState.TOOLCORR_LEFT) || IsSet(ppsOld, PreProcState.TOOLCORR_RIGHT)) &&
				!IsSet(ppsNew, PreProcState.TOOLCORR_LEFT) && !IsSet(ppsNew, PreProcState.TOOLCORR_RIGHT))
			{
				if (giPrev != null)
					giPrev.INTERN_MARK |= Decoder.CNCGO_WR_OFF;
				gi.INTERN_MARK &= unchecked((ushort)~Decoder.CNCGO_WR_LEFT);
				gi.INTERN_MARK &= unchecked((ushort)~Decoder.CNCGO_WR_RIGHT);
			}
			// If both left and right correction are set, the right branch runs last and its bits
			// win.
			if (IsSet(ppsNew, PreProcState.TOOLCORR_LEFT))
			{
				gi.INTERN_MARK |= Decoder.CNCGO_WR_LEFT;
				gi.INTERN_MARK &= unchecked((ushort)~Decoder.CNCGO_WR_RIGHT);
			}
			if (IsSet(ppsNew, PreProcState.TOOLCORR_RIGHT))
			{
				gi.INTERN_MARK &= unchecked((ushort)~Decoder.CNCGO_WR_LEFT);
				gi.INTERN_MARK |= Decoder.CNCGO_WR_RIGHT;
			}
			// Leaving smooth path while round path is active hands over directly by setting
			// CNCGO_RP_ON on the new record; the round-path block below mirrors this.
			if (IsSet(ppsOld, PreProcState.SMOOTHPATH) && !IsSet(ppsNew, PreProcState.SMOOTHPATH))
			{
				if (giPrev != null)
					giPrev.INTERN_MARK |= Decoder.CNCGO_SRP_OFF;
				gi.INTERN_MARK &= unchecked((ushort)~Decoder.CNCGO_SP_ON);

				if (IsSet(ppsNew, PreProcState.ROUNDPATH))
					gi.INTERN_MARK |= Decoder.CNCGO_RP_ON;
			}
			if (IsSet(ppsOld, PreProcState.ROUNDPATH) && !IsSet(ppsNew, PreProcState.ROUNDPATH))
			{
				if (giPrev != null)
					giPrev.INTERN_MARK |= Decoder.CNCGO_SRP_OFF;
				gi.INTERN_MARK &= unchecked((ushort)~Decoder.CNCGO_RP_ON);

				if (IsSet(ppsNew, PreProcState.SMOOTHPATH))
					gi.INTERN_MARK |= Decoder.CNCGO_SP_ON;
			}
			// These plain switch-on checks also fire right after a handover from the other
			// smoothing mode, setting the same ON bit a second time.
			if (!IsSet(ppsOld, PreProcState.SMOOTHPATH) && IsSet(ppsNew, PreProcState.SMOOTHPATH))
				gi.INTERN_MARK |= Decoder.CNCGO_SP_ON;
			if (!IsSet(ppsOld, PreProcState.ROUNDPATH) && IsSet(ppsNew, PreProcState.ROUNDPATH))
				gi.INTERN_MARK |= Decoder.CNCGO_RP_ON;

			if (IsSet(ppsOld, PreProcState.AVOIDLOOP) && !IsSet(ppsNew, PreProcState.AVOIDLOOP))
			{
				if (giPrev != null)
					giPrev.INTERN_MARK |= Decoder.CNCGO_AVL_OFF;
				gi.INTERN_MARK &= unchecked((ushort)~Decoder.CNCGO_AVL_ON);
			}
			if (!IsSet(ppsOld, PreProcState.AVOIDLOOP) && IsSet(ppsNew, PreProcState.AVOIDLOOP))
				gi.INTERN_MARK |= Decoder.CNCGO_AVL_ON;
		}

		/// <summary>
		/// True only when every bit of mask is present in state.
		/// </summary>
		private static bool IsSet(PreProcState state, PreProcState mask)
		{
			return (state & mask) == mask;
		}
		#endregion

		#region IElemVisitor Members

		public object Visit(IMFunElem mfe)
		{
			// M-function records start and end at the current position, carry the function value
			// in HELPID[0] and its parameters in T1 and T2.
			GeoInfo gi = new GeoInfo();
			gi.MOVTYP = 120;
			gi.OBJ_NR = m_iNr;
			gi.SOURCELINE_NR = m_iNr;
			gi.HELPID[0] = mfe.Value;
			gi.T1 = mfe.Param1;
			gi.T2 = mfe.Param2;
			gi.START_POS = new PosInfo(m_pos);
			gi.DEST_POS = new PosInfo(m_pos);
			return gi;
		}

		public object Visit(GeoElemPos ge)
		{
			GeoInfo gi = new GeoInfo();
			gi.MOVTYP = 100;
			gi.SOURCELINE_NR = m_iNr;
			gi.OBJ_NR = m_iNr;
			gi.START_POS = new PosInfo(m_pos);
			ApplyParams(gi, ge.Params);
			// CalcLength comes after ApplyParams because the destination is only set there.
			gi.CalcLength();
			return gi;
		}

		public object Visit(GeoElemRapidPos ge)
		{
			GeoInfo gi = new GeoInfo();
			gi.MOVTYP = 100;
			gi.SOURCELINE_NR = m_iNr;
			gi.OBJ_NR = m_iNr;
			// Start and destination are both the target and the length is zero; VEL is overwritten
			// with 1.0 after ApplyParams, while VEL_END keeps the element's velocity.
			ApplyParams(gi, ge.Params);
			gi.START_POS = new PosInfo(ge.Params.Dest);
			gi.LENGTH = 0.0;
			gi.VEL = 1.0;
			return gi;
		}

		public object Visit(GeoElemLin ge)
		{
			GeoInfo gi = new GeoInfo();
			gi.MOVTYP = 1;

			// X and Y are compared exactly with the current position. Equal X, Y and Z give
			// movement type 102; equal X and Y with a changed Z outside 3D mode give 101;
			// everything else stays 1. Moving from (10,5,0) to (10,5,3) without Mode3D yields 101.
			if (ge.Params.Dest.X == m_pos.X && ge.Params.Dest.Y == m_pos.Y)
			{
				if (ge.Params.Dest.Z == m_pos.Z)
					gi.MOVTYP = 102;
				else if (!ge.Params.Mode3D)
					gi.MOVTYP = 101;
			}
			gi.SOURCELINE_NR = m_iNr;
			gi.OBJ_NR = m_iNr;
			gi.START_POS = new PosInfo(m_pos);
			ApplyParams(gi, ge.Params);
			gi.CalcLength();
			return gi;
		}

		public object Visit(GeoElemArc ge)
		{
			Vector3 startPos = Pos2Vec(m_pos);
			Vector3 destPos = Pos2Vec(ge.Params.Dest);

			IGeoInfo gi = GeoHelpers.CreateCircleC(startPos,
				destPos, ge.Center, ge.Normal,
				ge.Orient == Orientation.CLW, ge.Params.Mode3D, m_iNr);

			// When CreateCircleC returns null, the arc is replaced by a straight record of
			// movement type 1 from start to destination.
			if (gi == null)
			{
				gi = new GeoInfo(1, startPos, destPos);
				gi.OBJ_NR = m_iNr;
				gi.CalcLength();
			}
			gi.SOURCELINE_NR = m_iNr;
			gi.START_POS = new PosInfo(m_pos);
			ApplyParams(gi, ge.Params);
			return gi;
		}

		public object Visit(GeoElemEllipse ge)
		{
			IGeoInfo gi = GeoHelpers.CreateEllipse(Pos2Vec(m_pos),
				Pos2Vec(ge.Params.Dest), ge.Center,
				ge.Orient == Orientation.CLW,
				ge.Pitch, ge.Ratio, m_iNr);
			gi.SOURCELINE_NR = m_iNr;
			gi.START_POS = new PosInfo(m_pos);
			ApplyParams(gi, ge.Params);
			return gi;
		}

		public object Visit(GeoElemSpline3 ge)
		{
			Vector3 startPos = Pos2Vec(m_pos);
			Vector3 destPos = Pos2Vec(ge.Params.Dest);
			// Both spline tangents are the chord from start to destination.
			GeoInfo gi = GeoHelpers.CreateSpline(startPos, destPos, destPos - startPos, destPos - startPos, m_iNr, ge.Params.Mode3D);
			gi.SOURCELINE_NR = m_iNr;
			gi.START_POS = new PosInfo(m_pos);
			ApplyParams(gi, ge.Params);
			return gi;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Overwrites the destination, 3D mode, profile, dynamics, tool radius and auxiliary
		/// functions of gi, and sets VEL_END equal to VEL. Both position infos get AUXDATA 7
		/// together with the element's profile.
		/// </summary>
		static private void ApplyParams(IGeoInfo gi, GeoElemParams ps)
		{
			gi.MODE_3D = ps.Mode3D;
			gi.DEST_POS = new PosInfo(ps.Dest);

			// Need cnclib to run, so set profile..
			gi.START_POS.AUXDATA = 7;
			gi.START_POS.SPROFILE = ps.SProfile;
			gi.DEST_POS.AUXDATA = 7;
			gi.DEST_POS.SPROFILE = ps.SProfile;

			gi.VEL = ps.Velocity;
			gi.VEL_END = gi.VEL;
			gi.ACCEL = ps.Acceleration;
			gi.DECEL = ps.Deceleration;
			gi.TOOLRADIUS = ps.ToolRadius;

			int iHF = 0;
			// Auxiliary functions beyond the length of HELPID are dropped; absolute-mode functions
			// get HELPPOS 0.0 and relative ones their fraction.
			foreach (HFun hf in ps.HFuns)
			{
				if (iHF < gi.HELPID.Length)
				{
					gi.HELPID[iHF] = hf.Value;
					if (hf.Mode == HFun.HMode.Absolute)
					{
						gi.HELPPOS[iHF] = 0.0;
					}
					else
					{
						gi.HELPPOS[iHF] = hf.Pos;
					}
					iHF++;
				}
			}
		}

		/// <summary>
		/// Only X, Y and Z are carried into the vector.
		/// </summary>
		private static Vector3 Pos2Vec(CNCPosition pos)
		{
			return new Vector3(pos.X, pos.Y, pos.Z);
		}
		#endregion

		#region Members

		/// <summary>
		/// Destination of the last geometric element converted, which is the start of the next
		/// record.
		/// </summary>
		private CNCPosition m_pos;
		private int m_iNr; // Running number of next gi.
		/// <summary>
		/// Preprocessor state of the last geometric element; it is the old side of the next
		/// SetInternMark comparison.
		/// </summary>
		private PreProcState m_pps;
		/// <summary>
		/// Last record returned by Convert, of whatever element kind; switch-off marks are set on
		/// it.
		/// </summary>
		private IGeoInfo m_giPrev;
		#endregion
	}
}
