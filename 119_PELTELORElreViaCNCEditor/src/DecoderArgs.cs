using System.Diagnostics;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	///  Input arguments to the NC - Compiler/decoder. Describes the G0-G3 decoding state before start of decoding.
	/// </summary>
	public class DecoderArgs
	{
		/// <summary>
		/// The FF values are the alternative dynamics used when a contour curve is active; the
		/// other three values serve plain G0 to G3 moves.
		/// </summary>
		public DecoderArgs(PosInfo piStart, double dDefVel, double dDefAcc, double dDefDec, double dDefVelFF,
												double dDefAccFF, double dDefDecFF, bool b3DMode)
		{
			// Trace.Assert only reports a failure and then continues, so invalid values can still
			// get through and be stored.
			Trace.Assert(piStart != null);

			Trace.Assert(dDefVel >= 0.0);
			// Acceleration and deceleration must be strictly positive, whereas speeds and the FF
			// values may be zero.
			Trace.Assert(dDefAcc > 0.0 && dDefDec > 0.0);
			Trace.Assert(dDefVelFF >= 0.0 && dDefAccFF >= 0.0 && dDefDecFF >= 0.0);

			// The start position is copied so that later changes to the caller's object cannot
			// move the decoder's start point.
			m_piStart = new PosInfo(piStart);
			m_dDefVel = dDefVel;
			m_dDefAcc = dDefAcc;
			m_dDefDec = dDefDec;
			m_dDefVelFF = dDefVelFF;
			m_dDefAccFF = dDefAccFF;
			m_dDefDecFF = dDefDecFF;

			m_b3DMode = b3DMode;
		}

		/// <summary>
		/// Returns the lastest given position coordinate. Used for linear/circle compilits.
		/// </summary>
		public PosInfo StartPos
		{
			get { return m_piStart; }
		}
		/// <summary>
		/// Default velocity for G0,G1,G2,G3 operations.
		/// </summary>
		public double DefaultVel
		{
			get { return m_dDefVel; }
		}
		/// <summary>
		/// Default target acceleration for G0,G1,G2,G3 operations.
		/// </summary>
		public double DefaultAcc
		{
			get { return m_dDefAcc; }
		}
		/// <summary>
		/// Default target decceleration for G0,G1,G2,G3 operations.
		/// </summary>
		public double DefaultDec
		{
			get { return m_dDefDec; }
		}
		/// <summary>
		/// Default target velocity for G0,G1,G2,G3 operations.
		/// The velocity dynamic is only used if a contour curve is activated by modal or in place using the instruction "G381F1".
		/// </summary>
		public double DefaultVelFF
		{
			get { return m_dDefVelFF; }
		}
		/// <summary>
		/// Default target acceleration for G0,G1,G2,G3 operations.
		/// The acceleration dynamic is only used if a contour curve is activated by modal or in place using the instruction "G381F1".
		/// </summary>
		public double DefaultAccFF
		{
			get { return m_dDefAccFF; }
		}
		/// <summary>
		/// Default target decceleration for G0,G1,G2,G3 operations.
		/// The decceleration dynamic is only used if a contour curve is activated by modal or in place using the instruction "G381F1".
		/// </summary>
		public double DefaultDecFF
		{
			get { return m_dDefDecFF; }
		}
		/// <summary>
		/// Returns 3D(TRAO) or planar(TRAFacing) decoding mode: true=3D
		/// </summary>
		public bool Use3DMode
		{
			get { return m_b3DMode; }
		}

		#region // private 
		private PosInfo m_piStart;
		private double m_dDefVel;
		private double m_dDefAcc;
		private double m_dDefDec;

		private double m_dDefVelFF;
		private double m_dDefAccFF;
		private double m_dDefDecFF;

		private bool m_b3DMode;
		#endregion
	}
}
