/*
 * Holds the motion parameters of one CNC path element and its auxiliary functions in serializable
 * objects derived from GenericObject2, with each stored field tagged with a serialization name and
 * a duplication method. GeoElemParams can be filled directly with a check against negative
 * dynamics, or rebuilt from an IGeoInfo; in the latter case the leading non-zero HELPID entries
 * become relative HFun objects. Eq compares two parameter sets with a relative tolerance and
 * delegates each pair of auxiliary functions to HFun.Eq. HFun asserts that a relative position
 * stays within 0 to 1.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CNCEditor
{
	[StorageVersion("3.4.0.0")]
	[TypeGuid("{19BC682E-F640-42ca-B6C7-21EB45BCC8C2}")]
	internal class GeoElemParams : GenericObject2
	{
		#region Constructors

		/// <summary>
		/// Leaves every numeric field zero and the auxiliary function list empty.
		/// </summary>
		public GeoElemParams()
		{
			m_dest = new CNCPosition();
			m_hFuns = new ArrayList();
		}

		public GeoElemParams(bool b3D, CNCPosition dest, double dVel, double dAcc, double dDec, double dToolRadius,
			ushort usProfile, IEnumerable<HFun> hFuns, PreProcState preProc)
		{
			// Zero is accepted for velocity, acceleration, deceleration and tool radius; only
			// negative values throw.
			if (dVel < 0.0 || dAcc < 0.0 || dDec < 0.0 || dToolRadius < 0.0)
				throw new ArgumentException("GenObjParams");

			m_b3D = b3D;
			m_dest = dest;
			m_dVel = dVel;
			m_dAcc = dAcc;
			m_dDec = dDec;
			m_usProfile = usProfile;
			m_dToolRadius = dToolRadius;
			m_hFuns = new ArrayList();
			// The functions are collected into a new ArrayList owned by this object, in the order
			// the sequence yields them.
			foreach (HFun h in hFuns)
			{
				m_hFuns.Add(h);
			}
			m_uiPreProc = (uint)preProc;
		}

		/// <summary>
		/// Takes the profile from the geo info's start position, and takes the auxiliary functions
		/// from its HELPID and HELPPOS arrays, each in relative mode.
		/// </summary>
		public GeoElemParams(IGeoInfo gi, PreProcState pps)
			: this(gi.MODE_3D, GeoHelpers.ToCNCPos(gi.DEST_POS),
				gi.VEL, gi.ACCEL, gi.DECEL, gi.TOOLRADIUS, gi.START_POS.SPROFILE, HFunsFromGI(gi), pps)
		{ }

		#endregion

		#region Properties

		public bool Mode3D
		{
			get { return m_b3D; }
			set { m_b3D = value; }
		}

		public CNCPosition Dest
		{
			get { return m_dest; }
			set { m_dest = value; }
		}

		public double Velocity
		{
			get { return m_dVel; }
			set { m_dVel = value; }
		}

		public double Acceleration
		{
			get { return m_dAcc; }
			set { m_dAcc = value; }
		}

		public double Deceleration
		{
			get { return m_dDec; }
			set { m_dDec = value; }
		}

		public double ToolRadius
		{
			get { return m_dToolRadius; }
			set { m_dToolRadius = value; }
		}

		public ushort SProfile
		{
			get { return m_usProfile; }
			set { m_usProfile = value; }
		}

		public IList<HFun> HFuns
		{
			get { return new ListAdaptor<HFun>(m_hFuns); }
			// Replaces the stored contents with the elements of value, keeping their order.
			set
			{
				m_hFuns.Clear();
				m_hFuns.AddRange(new List<HFun>(value));
			}
		}

		public PreProcState PreProc
		{
			get { return (PreProcState)m_uiPreProc; }
			set { m_uiPreProc = (uint)value; }
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Mode3D and SProfile must match exactly; the destination, the dynamics and each auxiliary
		/// function are compared relatively, and the two auxiliary function sequences must agree
		/// pair by pair. PreProc is not part of the comparison.
		/// </summary>
		public bool Eq(GeoElemParams rhs, double dEpsRel)
		{
			return Mode3D == rhs.Mode3D && RelClose(Dest, rhs.Dest, dEpsRel) &&
				MathU.RelClose(Velocity, rhs.Velocity, dEpsRel) &&
				MathU.RelClose(Acceleration, rhs.Acceleration, dEpsRel) &&
				MathU.RelClose(Deceleration, rhs.Deceleration, dEpsRel) &&
				MathU.RelClose(ToolRadius, rhs.ToolRadius, dEpsRel) && SProfile == rhs.SProfile &&
				Fun.SeqEq((HFun hf1, HFun hf2) => { return hf1.Eq(hf2, dEpsRel); }, HFuns, rhs.HFuns);
		}
		#endregion

		#region Private Methods

		private static IEnumerable<HFun> HFunsFromGI(IGeoInfo gi)
		{
			List<HFun> hfs = new List<HFun>();
			// Stops at the end of HELPID or at the first zero id, whichever comes first. HELPID
			// {5, 7, 0, 9} yields two HFuns: 5 with HELPPOS[0] and 7 with HELPPOS[1]. The 9 after
			// the zero is ignored.
			for (int i = 0; i != gi.HELPID.Length && gi.HELPID[i] != 0; ++i)
				hfs.Add(new HFun(HFun.HMode.Relative, gi.HELPID[i], gi.HELPPOS[i]));
			return hfs;
		}

		/// <summary>
		/// The tolerance scales with the larger position norm: a difference norm of 0.5 against a
		/// larger norm of 100.5 with dEpsRel 0.01 gives 0.5 &lt;= 1.005, so the positions count as
		/// close. Two zero positions count as close only when their difference is exactly zero.
		/// </summary>
		private static bool RelClose(CNCPosition lhs, CNCPosition rhs, double dEpsRel)
		{
			double dDiff = CNCPosition.Norm(lhs - rhs);
			return dDiff <= dEpsRel * Math.Max(CNCPosition.Norm(lhs), CNCPosition.Norm(rhs));
		}
		#endregion

		#region Members

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("3D")]
		[DefaultDuplication(DuplicationMethod.None)]
		private bool m_b3D;

		/// <summary>
		/// Dest and m_hFuns are marked for Copy duplication, while the plain value fields are
		/// marked None.
		/// </summary>
		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("Dest")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private CNCPosition m_dest;

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("F")]
		[DefaultDuplication(DuplicationMethod.None)]
		private double m_dVel;

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("E+")]
		[DefaultDuplication(DuplicationMethod.None)]
		private double m_dAcc;

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("E-")]
		[DefaultDuplication(DuplicationMethod.None)]
		private double m_dDec;

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("D")]
		[DefaultDuplication(DuplicationMethod.None)]
		private double m_dToolRadius;

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("SProfile")]
		[DefaultDuplication(DuplicationMethod.None)]
		private ushort m_usProfile;

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("HFuns")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private ArrayList m_hFuns;

		/// <summary>
		/// The preprocessor state is stored as its unsigned integer value and converted back by the
		/// PreProc property.
		/// </summary>
		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("PreProc")]
		[DefaultDuplication(DuplicationMethod.None)]
		private uint m_uiPreProc;
		#endregion
	}

	[StorageVersion("3.4.0.0")]
	[TypeGuid("{3D7A788D-85E9-4b26-993D-3ACFBA6C397A}")]
	internal class HFun : GenericObject2
	{
		public enum HMode
		{
			Relative, // HELPPOS reprensents fractions.
			Absolute  // HELPPOS reprensents millimeters.
		}

		public HFun()
		{ }

		public HFun(HMode m, short sVal, double dPos)
		{
			// The range check applies only in relative mode, where the position must lie between 0
			// and 1; absolute positions are not range-checked.
			Trace.Assert(m != HMode.Relative || (0.0 <= dPos && dPos <= 1.0));
			m_sMode = (short)m;
			m_sVal = sVal;
			m_dPos = dPos;
		}

		/// <summary>
		/// Copies through the main constructor, so the relative-mode range assertion runs again.
		/// </summary>
		public HFun(HFun hf) : this(hf.Mode, hf.Value, hf.Pos)
		{ }

		public HMode Mode
		{
			get { return (HMode)m_sMode; }
			set { m_sMode = (short)value; }
		}

		public short Value
		{
			get { return m_sVal; }
			set { m_sVal = value; }
		}

		public double Pos
		{
			get { return m_dPos; }
			// The check uses the current Mode, so when switching an HFun to relative mode, assign
			// Mode before assigning Pos.
			set { Trace.Assert(Mode != HMode.Relative || (0.0 <= value && value <= 1.0));
				m_dPos = value; }
		}

		/// <summary>
		/// Mode and value must match exactly; only the position is compared with the relative
		/// tolerance.
		/// </summary>
		public bool Eq(HFun rhs, double dEpsRel)
		{
			return m_sMode == rhs.m_sMode && m_sVal == rhs.m_sVal &&
				MathU.RelClose(m_dPos, rhs.m_dPos, dEpsRel);
		}

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("Mode")]
		[DefaultDuplication(DuplicationMethod.None)]
		private short m_sMode;

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("Val")]
		[DefaultDuplication(DuplicationMethod.None)]
		private short m_sVal;

		[StorageVersion("3.4.0.0")]
		[DefaultSerialization("Pos")]
		[DefaultDuplication(DuplicationMethod.None)]
		private double m_dPos;
	}
}
