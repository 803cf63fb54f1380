using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// All decoder state lives in fields so that modal values (positions, offsets, G mode, feed)
	/// persist from one CyclicAction call to the next; loop counters and scratch values (i, j, k,
	/// d, b) are fields as well and are overwritten by helpers, for example CreateCircle reuses i
	/// and d.
	/// </summary>
	public class Decoder_354x : IDecoder
	{
		/// <summary>
		/// Bit flags for INTERN_MARK: WR_LEFT/RIGHT, SP_ON, RP_ON and AVL_ON are kept in iMark and
		/// stamped on each new object, while the *_OFF bits are ORed onto the last queued object
		/// when G40, G50 or G60 is read.
		/// </summary>
		public static readonly ushort CNCGO_WR_OFF = 0x0001;
		public static readonly ushort CNCGO_WR_LEFT = 0x0002;
		public static readonly ushort CNCGO_WR_RIGHT = 0x0004;
		public static readonly ushort CNCGO_SRP_OFF = 0x0008;
		public static readonly ushort CNCGO_SP_ON = 0x0010;
		public static readonly ushort CNCGO_RP_ON = 0x0020;
		public static readonly ushort CNCGO_AVL_OFF = 0x0040;
		public static readonly ushort CNCGO_AVL_ON = 0x0080;

		/// <summary>
		/// Scale for cardinal spline tangents: each tangent gets length chord × KARD_SPL_LAMBDA /
		/// 3, so with 1.0 a chord of 6 gives tangents of length 2.
		/// </summary>
		public static readonly double KARD_SPL_LAMBDA = 1.0;

		#region Private Fields
		/// <summary>
		/// Number of the current block, read from its 'N' word and stamped on every object as
		/// SENTENCE_NR.
		/// </summary>
		private int iSentenceNumber;
		private int i;
		/// <summary>
		/// iL..iLn is the half-open word range of the current block: iL points at its 'N' marker,
		/// iLn at the next marker or the end of _words; AddToQueue copies exactly this range into
		/// each attribute.
		/// </summary>
		private int iL;
		private int iLn;
		private double dX, dY, dZ, dA, dB, dC, dI, dJ, dR, dP, dQ, dU, dV, dW, dF, dD;
		private double dAcc, dDec;
		/// <summary>
		/// Positions at the start of the current block (…a) and of the previous block (…aa); they
		/// shift only after a non-administrative block, and the two-back XYZ point sets the joint
		/// tangent between spline segments.
		/// </summary>
		private double dXa, dYa, dZa, dXaa, dYaa, dZaa, dAa, dBa, dCa, dUa, dVa, dWa, dPa, dQa, dDa;
		/// <summary>
		/// Zero-point offsets per axis, added to absolute coordinates and changed by G53 to G56.
		/// </summary>
		private double dXO, dYO, dZO, dAO, dBO, dCO, dPO, dQO, dUO, dVO, dWO;
		private double dK, dT;
		/// <summary>
		/// iG is the modal motion G code (-1 until set). iSt is the spline chaining state: 0 after
		/// rapid, G92 or a skipped spline, -1 after a path element whose end tangent is in vT, 1
		/// inside a spline chain. iSpl counts consecutive spline segments. iAR and iIJAR are 0 for
		/// absolute and 1 for incremental coordinates and circle centres.
		/// </summary>
		private int iG, iSt, iSpl, iM, iAR, iIJAR;
		/// <summary>
		/// Bits telling which axes were programmed; not reset between blocks, and every new object
		/// copies them into START_POS and DEST_POS.
		/// </summary>
		private ushort wAuxData;
		private ushort wSProfile;
		/// <summary>
		/// Mode bits (compensation side, skip, reference return, auto speed) copied into
		/// INTERN_MARK of each new object; every queued motion object resets it to 0, so
		/// G41/G42/G51/G52/G61 only reach the next motion object.
		/// </summary>
		private int iMark;
		/// <summary>
		/// Bits set by G71 and cleared by G70, indexed by the L value minus 4 (L4..L12 give bits
		/// 0..8), copied into INTERN_MARK2.
		/// </summary>
		private ushort wMark2;
		/// <summary>
		/// Per-axis feed, acceleration and deceleration for additional axes; index 0 starts from
		/// the constructor defaults, the others at 0 meaning unset. They are copied into each
		/// object and used to rescale moves of pure additional axes.
		/// </summary>
		private double[] adF = new double[8];
		private double[] adAcc = new double[8];
		private double[] adDec = new double[8];
		/// <summary>
		/// vT is the normalised end tangent of the last path object, used as the start tangent of a
		/// following spline; vD is scratch.
		/// </summary>
		private Vector3 vD, vT;
		private Vector2 v, v2D;
		private bool bKeepGCode;
		private bool bCircLine;
		private double dPhi1, dPhi2, dist;
		private int iObjNo;
		/// <summary>
		/// Flags for axis, K and T words present in the current block; cleared at the start of each
		/// CyclicAction.
		/// </summary>
		private bool bA, bB, bC, bK, bT, bX, bY_, bZ, bU, bV, bW, bP, bQ;
		/// <summary>
		/// Switch-point slots, up to MAX_IPOSWITCHES per block: iH holds the H id, dL a path
		/// distance from 'L', dOo a path fraction from 'O'. Bit n of dwOorL marks slot n as L (set)
		/// or O (clear), and iHM is the slot currently being filled.
		/// </summary>
		private double[] dOo = new double[MAX_IPOSWITCHES];
		private double[] dL = new double[MAX_IPOSWITCHES];
		private int[] iH = new int[MAX_IPOSWITCHES];
		private ulong dwOorL;
		private int iHM;
		private bool b;
		private bool bFirstObject;
		private bool bObjectFound;
		private bool bMLine;
		private int j, k;
		private double d;
		/// <summary>
		/// Period of modulo additional axes, indexed A, B, C, P, Q, U, V, W (0..7); 0 disables
		/// wrapping. The pairs A/U, B/V and C/W may not both have a period.
		/// </summary>
		private double[] adPeriodAddAx = new double[8];
		/// <summary>
		/// Target block number of a pending G20 jump, -1 when none; while set, blocks are skipped
		/// until one whose N value matches.
		/// </summary>
		private int iJumptoLine = -1;
		/// <summary>
		/// Implicit variable set by G36 and incremented by G37; G20 without K jumps when it is
		/// non-zero.
		/// </summary>
		private short iImplVar = -1;
		/// <summary>
		/// Objects queued by the current block; post-processing walks back this many entries from
		/// the end of _queue.
		/// </summary>
		private int iAddedObjects;
		/// <summary>
		/// Total path length of the current block's objects, used to turn L and O switch values
		/// into per-object fractions.
		/// </summary>
		private double dCompleteLength;
		private bool bOverwriteVel;
		private bool bOverwriteAcc;
		private bool bOverwriteDec;
		private double dFactor;
		private bool b3DMode;
		private Vector3 v3DX, v3DY, v3DN, v3D, v2;
		private double dCircleAngle;
		/// <summary>
		/// When set, blocks whose N word has a negative value are skipped.
		/// </summary>
		private bool bStepSuppress;
		/// <summary>
		/// True when the previous block queued only an M/dwell object, so the start-position
		/// history is not shifted for the next block.
		/// </summary>
		private bool bLastObjectWasAdministrative;
		/// <summary>
		/// Working object refilled by SMC_NewObject for every new object; gi2 is scratch for
		/// reaching earlier queue entries.
		/// </summary>
		private IGeoInfo gi;
		private IGeoInfo gi2;
		/// <summary>
		/// Word currently being decoded; also reported through CurrentLine, CurrentColumn and
		/// CurrentWordLen for error display.
		/// </summary>
		private GWord GetWord;
		/// <summary>
		/// 0 or one of the SMC_DEC_* codes; set right before CyclicAction returns true on an error.
		/// </summary>
		private ushort wErrorID;
		private List<IGeoInfo> _queue;
		private List<GElem> _words;
		private List<GAttribute> _attribs;
		/// <summary>
		/// Values for variable-expression words, looked up by upper-cased name.
		/// </summary>
		private Dictionary<string, double> _offlineVars;
		#endregion


		private enum ArcDir
		{
			CLW = 0,
			CCLW = 1
		}
		public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;
		public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;
		public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;
		public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;

		/// <summary>
		/// The larger tolerance is the smallest accepted acceleration, deceleration and given
		/// circle angle; the smaller one judges zero lengths and sweeps.
		/// </summary>
		public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 0.0001;
		public static readonly double g_fSMC_CNC_EPS = 0.000001;

		public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;

		public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;

		public static readonly ushort SMC_DEC_NEGATIVE_PERIOD = 1206;

		public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_AU = 1207;
		public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_BV = 1208;
		public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_CW = 1209;


		/// <summary>
		/// Slots per block for switch points; bounds every loop over iH, dL, dOo, HELPID and
		/// HELPPOS.
		/// </summary>
		private static readonly int MAX_IPOSWITCHES = 3;

		/// <summary>
		/// Initialisation
		/// </summary>
		public Decoder_354x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression, Dictionary<string, double> offlineVars)
		{
			// The lists are the caller's own and are filled in place; _queue and _attribs each
			// grow by one entry per AddToQueue call.
			_queue = queue;
			_words = words;
			_attribs = attribs;

			v3DX = V3(1, 0, 0); v3DY = V3(0, 1, 0); v3DN = V3(0, 0, 1);
			v3D = V3(0, 0, 0); v2 = V3(0, 0, 0);

			iSentenceNumber = 0;
			iL = 0; iLn = 0;

			// Feed and ramps start from the args defaults; index 0 of the per-axis arrays gets the
			// FF defaults, all other indexes 0.
			dF = args.DefaultVel; dD = 0;
			dAcc = args.DefaultAcc;
			dDec = args.DefaultDec;

			adF[0] = args.DefaultVelFF;
			adAcc[0] = args.DefaultAccFF;
			adDec[0] = args.DefaultDecFF;
			adPeriodAddAx[0] = 0.0;

			for (i = 1; i < 8; i++)
			{
				adF[i] = 0.0;
				adAcc[i] = 0.0;
				adDec[i] = 0.0;
				adPeriodAddAx[i] = 0.0;
			}

			dXa = dYa = dZa = dXaa = dYaa = dZaa = 0.0;
			dAa = dBa = dCa = 0.0;
			dUa = dVa = dWa = dPa = dQa = dDa = 0.0;

			for (i = 0; i < MAX_IPOSWITCHES; i++)
			{
				dOo[i] = 0.0;
				dL[i] = 0.0;
				iH[i] = 0;
			}
			// No motion mode until a G word sets one; coordinates start absolute (iAR 0) and
			// circle centres incremental (iIJAR 1).
			iG = -1; iSt = 0; iSpl = 0; iM = 0; iAR = 0; iIJAR = 1;
			wAuxData = 0; wSProfile = 0;


			vT = V3(0, 0, 0); vD = V3(0, 0, 0);
			v2D = new Vector2(0, 0); v = new Vector2(0, 0);

			bKeepGCode = false;
			bCircLine = false;
			dPhi1 = dPhi2 = dist = 0.0;
			iObjNo = 0;
			bK = true;

			dwOorL = 0;
			iHM = -1;

			wMark2 = 0;

			b = bFirstObject = bObjectFound = bMLine = false;

			j = k = 0;
			d = 0.0;
			iJumptoLine = -1;
			iImplVar = -1;
			iAddedObjects = 0;
			dCompleteLength = 0.0;
			bOverwriteVel = false;
			bOverwriteAcc = false;
			bOverwriteDec = false;

			dFactor = 0.0;

			gi = new GeoInfo();
			gi2 = null;

			GetWord = null;

			wErrorID = 0;

			v3DN.x = 0; v3DN.y = 0; v3DN.z = 1;
			b3DMode = false;

			// Current positions start at args.StartPos; the start-of-block copies are set from
			// them on the first CyclicAction.
			dX = args.StartPos.X; dY = args.StartPos.Y; dZ = args.StartPos.Z;
			dA = args.StartPos.AA; dB = args.StartPos.BB; dC = args.StartPos.CC;
			dI = 0; dJ = 0; dK = 0; dR = 0;
			dP = args.StartPos.A1; dQ = args.StartPos.A2; dU = args.StartPos.A3;
			dV = args.StartPos.A4; dW = args.StartPos.A5;

			bStepSuppress = bStepSuppression;
			bLastObjectWasAdministrative = false;
			_offlineVars = offlineVars;
		}

		public ushort ErrorNumber { get { return wErrorID; } }
		/// <summary>
		/// Builds a PosInfo with A6 fixed to 0.
		/// </summary>
		private static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c, double a1, double a2, double a3, double a4, double a5, ushort usAuxData)
		{
			return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0, usAuxData);
		}
		public int CurrentLine
		{
			// -1 (0 for column and length) when no word is current, for example before the first
			// call or after the end was reached.
			get { return GetWord != null ? GetWord._iSourceLine : -1; }
		}

		public int CurrentColumn
		{
			get { return GetWord != null ? GetWord._iColumnNumber : 0; }
		}

		public int CurrentWordLen
		{
			get { return GetWord != null ? GetWord._iLength : 0; }
		}

		/// <summary>
		/// Queues an arc starting at vA with chord vD (both in plane coordinates), dP4 the start
		/// height and dP5 the height change. With a given sweep angle the arc is split into whole
		/// 360° turns plus a remainder; otherwise one arc runs to the chord end. gi must already be
		/// filled by SMC_NewObject; on return gi is reloaded from the block's first queued object.
		/// </summary>
		private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
		{
			// a is the turning sign: -1 clockwise, +1 counter-clockwise.
			double a = (dir == ArcDir.CLW) ? -1 : 1;
			double c = vD.Length();
			Vector2 e = new Vector2(0, 0);

			// Radius form: the centre lies on the chord's perpendicular bisector, R·sin(phi) =
			// sqrt(R² − (c/2)²) from the midpoint, on the side chosen by a. Example: chord
			// (0,0)→(2,0), R = √2, counter-clockwise: phi = 45°, offset 1, centre (1, 1);
			// clockwise gives (1, −1).
			if (dR > 0)
			{
				// Min(1, …) keeps Acos defined when the chord is slightly longer than the
				// diameter.
				dPhi1 = Math.Acos(Math.Min(1, c / (2 * dR)));
				e.x = vA.x + vD.x / 2 - a * vD.y * Math.Sin(dPhi1) * dR / c;
				e.y = vA.y + vD.y / 2 + a * vD.x * Math.Sin(dPhi1) * dR / c;
			}
			else
			{
				// Centre form: the given point (I, J) is moved along the chord direction onto the
				// perpendicular bisector, so the centre is equidistant from both ends even when
				// I/J are slightly off.
				Vector2 f = new Vector2(dI, dJ);
				Vector2 g = vA + 0.5 * vD;
				Vector2 h = vD.Normalized();
				e = f + h.ScalProd(g - f) * h;
			}

			// Start angle in degrees, and the radius recomputed from the chosen centre.
			dPhi1 = MathU.fmod(Math.Atan2(vA.y - e.y, vA.x - e.x) / Math.PI * 180, 360);
			dR = Math.Sqrt(Math.Pow(vA.y - e.y, 2) + Math.Pow(vA.x - e.x, 2));
			gi.MOVTYP = (short)((dir == ArcDir.CLW) ? 2 : 3);
			gi.P1 = e.x;
			gi.P2 = e.y;
			gi.P3 = dR;
			gi.P4 = dP4;
			gi.P5 = dP5;
			gi.T1 = dPhi1;
			PosInfo l = null;
			// With a given sweep, l is the change of every non-XY axis per full turn: the block's
			// total change scaled by 360/angle.
			if (dCircleAngle > 0)
			{
				l = (gi.DEST_POS - gi.START_POS) * (360 / dCircleAngle);
				l.X = l.Y = 0;
			}
			PosInfo m = new PosInfo(gi.START_POS);
			PosInfo n = gi.DEST_POS;

			// o is the arc length of the full sweep; d keeps the total height change for sharing
			// it out.
			double o = dR * dCircleAngle / 180 * Math.PI;
			d = gi.P5;

			// p whole turns are queued first, each starting at the same angle. Example: T900 with
			// height change 9 gives p = 2 turns with P5 = 3.6 each, then a 180° remainder with P5
			// = 1.8, 9 in total.
			int p = (int)System.Math.Truncate(dCircleAngle / 360);
			for (i = 1; i <= p; i++)
			{
				gi.P5 = d * 360 / dCircleAngle;
				gi.T2 = a * 360;
				gi.DEST_POS = gi.START_POS + l;
				gi.CalcLength();
				gi.CalcDestPoint();

				// When orientation bits 0x0008/0x0010/0x0020 are set, A3..A5 of each turn are
				// recomputed from the share of the sweep covered at its start and at its end.
				if (((m.AUXDATA | n.AUXDATA) & 0x0008) != 0)
				{
					gi.START_POS.A3 = GeoHelpers.GetOrientationAxisVel((i-1) * 360 / dCircleAngle , m.AA, n.AA, m.A3 * o, n.A3 * o) / o;
					gi.DEST_POS.A3 = GeoHelpers.GetOrientationAxisVel(i * 360 / dCircleAngle, m.AA, n.AA, m.A3 * o, n.A3 * o) / o;
				}
				if (((m.AUXDATA | n.AUXDATA) & 0x0010) != 0)
				{
					gi.START_POS.A4 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360 / dCircleAngle, m.BB, n.BB, m.A4 * o, n.A4 * o) / o;
					gi.DEST_POS.A4 = GeoHelpers.GetOrientationAxisVel(i * 360 / dCircleAngle, m.BB, n.BB, m.A4 * o, n.A4 * o) / o;
				}
				if (((m.AUXDATA | n.AUXDATA) & 0x0020) != 0)
				{
					gi.START_POS.A5 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360 / dCircleAngle, m.CC, n.CC, m.A5 * o, n.A5 * o)/o;
					gi.DEST_POS.A5 = GeoHelpers.GetOrientationAxisVel(i * 360 / dCircleAngle, m.CC, n.CC, m.A5 * o, n.A5 * o) / o;
				}

				AddToQueue(gi);
				dCompleteLength += gi.LENGTH;
				// The next turn starts where this one ended, at the advanced height.
				gi.P4 += gi.P5;
				gi.START_POS = gi.DEST_POS;
			}

			Vector2 q = new Vector2(vA.x, vA.y);
			q.Add(vD);

			// Remainder of a given sweep: the destination takes the block's programmed non-XY
			// axes, and the height share is proportional to the remaining angle.
			if (dCircleAngle > 0)
			{
				gi.DEST_POS = new PosInfo(gi.DEST_POS.X, gi.DEST_POS.Y, dZ, dA, dB, dC, dP, dQ, dU, dV, dW, gi.DEST_POS.A6, gi.DEST_POS.AUXDATA);
				dPhi2 = a * MathU.fmod(dCircleAngle, 360);
				gi.P5 = d * a * dPhi2 / dCircleAngle;
			}
			else
			{
				// Sweep from start to end angle, made negative for clockwise; a zero sweep means a
				// full circle of ±360°.
				dPhi2 = MathU.fmod(Math.Atan2(q.y - e.y, q.x - e.x) / Math.PI * 180 - dPhi1, 360);
				if (dir == ArcDir.CLW) dPhi2 -= 360;
				if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS) dPhi2 = a * 360;
			}
			gi.T2 = dPhi2;
			// A given sweep that is an exact multiple of 360 leaves no remainder arc.
			if (dPhi2 != 0)
			{
				gi.CalcLength();
				if (dCircleAngle > 0)
				{
					gi.CalcDestPoint();
					dCompleteLength += gi.LENGTH;
				}
				AddToQueue(gi);
			}

			// After a given sweep, the arc's computed end replaces the programmed X/Y/Z so the
			// next block starts there.
			if (dCircleAngle > 0)
			{
				dX = gi.DEST_POS.X;
				dY = gi.DEST_POS.Y;
				dZ = gi.DEST_POS.Z;
			}

			// gi was advanced turn by turn, so it is reset to the block's first queued object.
			gi = _queue[_queue.Count - iAddedObjects].Clone();
		}

		/// <summary>
		/// Queues gi.Clone() rather than gi, since gi keeps being reused as the working object, and
		/// adds one attribute holding the block's words, its absolute/incremental modes and the
		/// current zero offsets; iAddedObjects counts these for post-processing.
		/// </summary>
		private void AddToQueue(IGeoInfo gi)
		{
			_queue.Add(gi.Clone());
			List<GElem> a = new List<GElem>();
			int j;
			for (j = iL; j != iLn; j++)
				a.Add(_words[j]);
			GAttribute e = new GAttribute(gi.SOURCELINE_NR, (GMode)(iAR == 0 ? 0 : 1), (GMode)(iIJAR == 0 ? 0 : 1),
											NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, (ushort)0x0007),
											a);
			_attribs.Add(e);
			iAddedObjects++;
		}



		/// <summary>
		/// 'N' starts a block and '*' ends the program; either one ends the previous block's word
		/// range.
		/// </summary>
		private static bool IsEndMarker(GElem gc)
		{
			GWord w = gc as GWord;
			return w != null && (w.Address == '*' || w.Address == 'N');
		}

		/// <summary>
		/// New position of an additional axis: incremental adds the word value to the last value,
		/// absolute adds the axis offset. With a positive period in absolute mode the move takes
		/// the short way round. Example: last 10, target 350, period 360: the difference 340
		/// exceeds 180, so −20 is used and the result is −10.
		/// </summary>
		private double SMC_CalcSetPosAddAxis(double dLastValue, double dOffset, double dModulo)
		{
			double d = dLastValue * iAR + GetDValue() + dOffset * (1-iAR);

			if (dModulo > 0 && iAR == 0)
			{
				double res = MathU.fmod(d - dLastValue, dModulo);

				if (res > dModulo / 2)
					res -= dModulo;

				return res + dLastValue;
			}
			return d;
		}

		/// <summary>
		/// Main Action.
		/// </summary>
		public bool CyclicAction()
		{
			// The history shifts only after a motion block, so an M line between two moves keeps
			// the previous and two-back points intact.
			if (!bLastObjectWasAdministrative)
			{
				dXaa = dXa; dYaa = dYa ; dZaa = dZa;
				dXa = dX; dYa = dY; dZa = dZ;
				dPa = dP; dQa = dQ; dUa = dU; dVa = dV; dWa = dW;
				dDa = dD;
				dAa = dA; dBa = dB; dCa = dC;
			}

			// Centre, radius, K, T, switch data and block length start fresh each block, while
			// positions, feed and modes stay modal.
			dI = 0; dJ = 0; dR = 0; dK = 0; dT = 0;
			iHM = 0; dwOorL = 0;
			dCompleteLength = 0;

			bA = false; bB = false; bC = false; bK = false; bT = false;
			bX = false; bY_ = false; bZ = false;
			bP = false; bQ = false;
			bU = false; bV = false; bW = false;

			for (i = 0; i < MAX_IPOSWITCHES; i++) iH[i] = 0;
			iAddedObjects = 0;
			bKeepGCode = false;
			bMLine = false;

			// The new block starts where the previous one ended.
			iL = iLn;

			String stVarName = null;
			bool bOffsetValue = false;

			// Scan forward to the next 'N' or '*' marker.
			GetWord = null;
			while (iL != _words.Count && !IsEndMarker(_words[iL])) iL++;
			if (iL != _words.Count) GetWord = _words[iL] as GWord;
			// At the program end a pending jump means its target was never found; otherwise the
			// last queued object gets end velocity 0 so motion stops there.
			if (iL == _words.Count || GetWord.Address == '*')
			{
				if (iJumptoLine >= 0)
				{
					wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
					return true;
				}
				if (_queue.Count > 0)
				{
					gi2 = _queue[_queue.Count - 1];
					gi2.VEL_END = 0;
				}
				return true;
			}

			// Collect the block up to the next marker; an M word anywhere in it keeps 'O' words
			// from setting switch offsets.
			iLn = iL + 1;
			while (iLn != _words.Count && !IsEndMarker(_words[iLn]))
			{
				GWord next = _words[iLn] as GWord; if (next != null && next.Address == 'M') bOffsetValue = true;
				iLn++;
			}

			// While a G20 jump is pending, blocks are skipped (returning false so the caller
			// continues) until the N value equals the target.
			if (iJumptoLine >= 0)
			{
				if (GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine) return false;
				iJumptoLine = -1;
			}

			// GetWord is still the block's 'N' word here; under step suppression a negative value
			// skips the block.
			if (GetIValue() < 0 && bStepSuppress) return false;

			// Words are decoded from last to first, so a word sees values from words written after
			// it: G16 uses I/J/K, G54 to G56 use axis words, G36/G37 use D and G20 uses K and L
			// that follow it. For switches, 'H5 L10' stores L10 in slot 0 first, then H5 claims
			// slot 0 and advances to slot 1.
			for (i = iLn; i > iL; i--)
			{
				GetWord = _words[i - 1] as GWord;
				if (GetWord == null) continue;
				switch (GetWord.Address)
				{
					case 'A': //'A' A-AXIS POSITION OR INTERPOLATION KEY AS AN ADDITIONAL AXIS
						// dimensions are not exclusive for DIN-code word 'A'
						wAuxData |= 0x0008;
						wAuxData &= 0xfeff; // clear SB2-flag for call has occured without CWY
						// A takes over U's axis bit. If U was already read (it follows A), U's
						// offset or previous value is taken back out so dU keeps the bare word
						// value, the same value U gets when read after A.
						dA = SMC_CalcSetPosAddAxis(dA, dAO, adPeriodAddAx[0]);
						bA = true;
						bKeepGCode = true;
						if (bU) dU = dU - dUa * iAR - dUO * (1-iAR); // if U_AXIS exist and A_AXIS is incrmental 
						break;
					case 'B': //'B' B-AXIS POSITION OR INTERPOLATION KEY AS AN ADDITIONAL AXIS
						// dimensions are not exclusive for DIN-code word 'B'
						wAuxData |= 0x0010;
						wAuxData &= 0xfdff; // clear SB2-flag for call has occured without CWZ
						dB = SMC_CalcSetPosAddAxis(dB, dBO, adPeriodAddAx[1]);
						bB = true;
						bKeepGCode = true;
						if (bV) dV = dV - dVa * iAR - dVO * (1-iAR); // if V_AXIS exist and B_AXIS is incrmental 
						break;
					case 'C': //'C' C-AXIS POSITION OR INTERPOLATION KEY AS AN ADDITIONAL AXIS
						// dimensions are not exclusive for DIN-code word 'C'
						wAuxData |= 0x0020;
						wAuxData &= 0xfbff; // clear SB2-flag for call has occured without CWX
						dC = SMC_CalcSetPosAddAxis(dC, dCO, adPeriodAddAx[2]);
						bC = true;
						bKeepGCode = true;
						if (bW) dW = dW - dWa * iAR - dWO * (1-iAR); // if W_AXIS exist and C_AXIS is incrmental 
						break;
					case 'D': //'D' INPUT VARIABLE OF TOOL CORRECTION
						// Tool radius, passed on as TOOLRADIUS of each object.
						dD = GetDValue();
						break;
					case 'E': //'E' ACCELERATION/RETARDATION
						// A positive E sets acceleration, zero or negative sets deceleration to
						// its magnitude; values below 0.0001, E0 included, stop decoding with an
						// error.
						if (GetDValue() > 0)
						{
							dAcc = GetDValue();
							if (dAcc < g_fSMC_CNC_EPS_RELUCTANT)
							{
								wErrorID = SMC_DEC_ACC_TOO_LITTLE;
								return true;
							}
						}
						else
						{
							dDec = -GetDValue();
							if (dDec < g_fSMC_CNC_EPS_RELUCTANT)
							{
								wErrorID = SMC_DEC_RET_TOO_LITTLE;
								return true;
							}
						}
						break;
					case 'F': //'F' VELOCITY
						dF = GetDValue();
						break;
					case 'G': //'G' G-CODE
						switch (GetIValue())
						{
							case 0:  //'PLF,SP'  POSITIONING WITH RAPID TRAVERSE
							case 1:  //'PVF,LP'	LINEAR INTERPOLATION
							case 2:  //'G02' CIRCULAR INTERPOLATION WITHIN THE X-Y PLANE IN CLW DIRECTION
							case 3:  //'G03' CIRCULAR INTERPOLATION WITHIN THE X-Y PLANE IN CCLW DIRECTION
							case 5:  //'G05' INTERNAL SPLINE INTERPOLATION KEY
							case 6:  //'G06' CIRCULAR INTERPOLATION BY GIVING INTERMEDIATE POINT
							case 8:
							case 9:
							case 10: //'G10' INTERNAL SPLINE INTERPOLATION KEY WITH Z-AXIS
							case 75: //'G75' EXACT STOP CHECK FOR DCHK
							case 92: //'G92' SETTING OF TEMPORARY ZERO POINT WITHIN THE PART PROGRAM
								// Modal motion codes (G4 and other unlisted codes reach iG through
								// the default case); they apply to every later block with axis or
								// parameter words.
								iG = GetIValue();
								bKeepGCode = true;
								break;
							case 15: //'G15' POLAR CO-ORDINATE INTERPOLATION CANCEL
								// Back to 2D decoding in the XY plane.
								b3DMode = false;
								v3DN.x = 0; v3DN.y = 0; v3DN.z = 1;
								v3DX.x = 1; v3DX.y = 0; v3DX.z = 0;
								v3DY.x = 0; v3DY.y = 1; v3DY.z = 0;
								bKeepGCode = false;
								break;
							case 16: //'G16' TWO OR THREE DIMENTIONAL SURFACE COMMAND
								b3DMode = true;
								// Plane normal from the I, J, K written after G16; ArbitraryAxis
								// supplies the in-plane X and Y directions.
								v3DN.x = dI; v3DN.y = dJ; v3DN.z = dK;
								v3DN = MathU.NormalizedA(v3DN);
								Matrix3 a = MathU.ArbitraryAxis(v3DN);
								v3DX = MathU.Col(a, 0);
								v3DY = MathU.Col(a, 1);
								bKeepGCode = false;
								break;
							case 17: //'G17' XY COUNTOUR CONTROL
								// G17 to G19 select a fixed plane in 3D mode: N is the normal, X
								// and Y the plane axes.
								b3DMode = true;
								v3DN.x = 0; v3DN.y = 0; v3DN.z = 1;
								v3DX.x = 1; v3DX.y = 0; v3DX.z = 0;
								v3DY.x = 0; v3DY.y = 1; v3DY.z = 0;
								bKeepGCode = false;
								break;
							case 18: //'G18' ZX COUNTOUR CONTROL
								b3DMode = true;
								v3DN.x = 0; v3DN.y = 1; v3DN.z = 0;
								v3DX.x = 0; v3DX.y = 0; v3DX.z = 1;
								v3DY.x = 1; v3DY.y = 0; v3DY.z = 0;
								bKeepGCode = false;
								break;
							case 19: //'G19' YZ COUNTOUR CONTROL
								b3DMode = true;
								v3DN.x = 1; v3DN.y = 0; v3DN.z = 0;
								v3DX.x = 0; v3DX.y = 1; v3DX.z = 0;
								v3DY.x = 0; v3DY.y = 0; v3DY.z = 1;
								bKeepGCode = false;
								break;
							case 20: //'G20' DISCONTINUITY COMMAND
								// G20 jumps to the block number in slot 0's L when no H follows it
								// and slot 0 holds an L value, provided K is given and non-zero
								// or, without K, the implicit variable is non-zero.
								if (iHM == 0 && (dwOorL & 1) == 1)
								{
									if (bK == true && dK != 0 || bK == false && iImplVar != 0)
									{
										iJumptoLine = (int)dL[iHM];
									}
								}
								bKeepGCode = false;
								break;

							case 36: //'G36' AUXILIARY DIRECTION CONTROL    G36 ($IMPL-VARx, D)
							case 37: //'G37' AUXILIARY DIRECTION CONTROL    G37 ($IMPL-VARx, D)
								// G36 sets the implicit variable to D rounded (D2.5 gives 2,
								// halves go to even), G37 adds it; an 'O' variable expression in
								// the block is rejected. D is then restored so this D does not
								// become the tool radius.
								bool inc = (GetIValue() == 36 ? false : true);
								if (stVarName == null)
								{
									short s = (short)Math.Round(dD);
									iImplVar = (short)((inc) ? iImplVar + s : s);
								}
								else
								{
									throw new Exception(Strings.Dec_InvalidVariableG367);
								}
								dD = dDa;
								break;
							case 40: //'G40' CANCEL COMPENSATION
								// The cancel flag goes on the last queued object and the mode bits
								// are cleared for later objects; G50 and G60 follow the same
								// pattern.
								if (_queue.Count > 0)
								{
									gi2 = _queue[_queue.Count - 1];
									gi2.INTERN_MARK |= CNCGO_WR_OFF;
								}
								iMark &= ~CNCGO_WR_LEFT;
								iMark &= ~CNCGO_WR_RIGHT;
								break;
							case 41: //'G41' COMPENSATE ON LEFT SIDE
								iMark |= CNCGO_WR_LEFT;
								iMark &= ~CNCGO_WR_RIGHT;
								break;
							case 42: // 'G42' G-CODES (COMPENSATE OP RIGHT SIDE)
								iMark |= CNCGO_WR_RIGHT;
								iMark &= ~CNCGO_WR_LEFT;
								break;
							case 50: //'G50' CANCEL SKIP & REFERENCE POINT RETURN AFTER BLOCK
								if (_queue.Count > 0)
								{
									gi2 = _queue[_queue.Count - 1];
									gi2.INTERN_MARK |= CNCGO_SRP_OFF;
								}
								iMark &= ~CNCGO_SP_ON;
								iMark &= ~CNCGO_RP_ON;
								break;
							case 51: //'G51' SKIP AFTER BLOCK
								iMark |= CNCGO_SP_ON;
								break;
							case 52: //'G52' REFERENCE POINT RETURN AFTER BLOCK
								iMark |= CNCGO_RP_ON;
								break;
							case 53: //'G53' CANCEL ZERO POINT OFFSET (ZVo, Zro, Z.)
								// Clears every zero offset; later absolute words are taken as raw
								// coordinates.
								dXO = 0.0; dYO = 0; dZO = 0;
								dAO = 0; dBO = 0; dCO = 0;
								dPO = 0; dQO = 0;
								dUO = 0; dVO = 0; dWO = 0;
								bKeepGCode = false;
								iG = 53;
								break;
							case 54: //'G54' ADD TO ZERO POINT OFFSET (Zv, Zr, Z.)
								// Each axis word after G54 sets that axis offset to the word value
								// in either mode: absolute X5 gave dX = 5 + old offset, so the
								// offset becomes 5. The axis returns to its block-start value, so
								// no motion results.
								if (bX) { dXO = dX + (dXO - dXa) * iAR - dXO; dX = dXa; }
								if (bY_) { dYO = dY + (dYO - dYa) * iAR - dYO; dY = dYa; }
								if (bZ) { dZO = dZ + (dZO - dZa) * iAR - dZO; dZ = dZa; }
								if (bA) { dAO = dA + (dAO - dAa) * iAR - dAO; dA = dAa; }
								if (bB) { dBO = dB + (dBO - dBa) * iAR - dBO; dB = dBa; }
								if (bC) { dCO = dC + (dCO - dCa) * iAR - dCO; dC = dCa; }
								if (bP) { dPO = dP + (dPO - dPa) * iAR - dPO; dP = dPa; }
								if (bQ) { dQO = dQ + (dQO - dQa) * iAR - dQO; dQ = dQa; }
								if (bU) { dUO = dU + (dUO - dUa) * iAR - dUO; dU = dUa; }
								if (bV) { dVO = dV + (dVO - dVa) * iAR - dVO; dV = dVa; }
								if (bW) { dWO = dW + (dWO - dWa) * iAR - dWO; dW = dWa; }
								iG = 54;
								bKeepGCode = false;
								break;
							case 55: // 'G55' SET ZERO POINT TO CURRENT POSITION (ZVr, Z.)
								// Adds the word value to the offset: offset 10 with G55 X5 gives
								// 15; the axis again stays where it was.
								if (bX) { dXO = dX + (dXO - dXa) * iAR ; dX = dXa; }
								if (bY_) { dYO = dY + (dYO - dYa) * iAR; dY = dYa; }
								if (bZ) { dZO = dZ + (dZO - dZa) * iAR; dZ = dZa; }
								if (bA) { dAO = dA + (dAO - dAa) * iAR; dA = dAa; }
								if (bB) { dBO = dB + (dBO - dBa) * iAR; dB = dBa; }
								if (bC) { dCO = dC + (dCO - dCa) * iAR; dC = dCa; }
								if (bP) { dPO = dP + (dPO - dPa) * iAR; dP = dPa; }
								if (bQ) { dQO = dQ + (dQO - dQa) * iAR; dQ = dQa; }
								if (bU) { dUO = dU + (dUO - dUa) * iAR; dU = dUa; }
								if (bV) { dVO = dV + (dVO - dVa) * iAR; dV = dVa; }
								if (bW) { dWO = dW + (dWO - dWa) * iAR; dW = dWa; }
								iG = 55;
								bKeepGCode = false;
								break;
							case 56: // 'G56' ADD TO ZERO POINT OFFSET
								// Sets the offset to the block-start position minus the word
								// value, so the current point afterwards reads as that value: at
								// X20, G56 X5 gives offset 15.
								if (bX) { dXO = dXa * (1+iAR) - dX + dXO*(1-iAR); dX = dXa; }
								if (bY_) { dYO = dYa * (1+iAR) - dY + dYO * (1 - iAR); dY = dYa; }
								if (bZ) { dZO = dZa * (1+iAR) - dZ + dZO * (1 - iAR); dZ = dZa; }
								if (bA) { dAO = dAa * (1+iAR) - dA + dAO * (1 - iAR); dA = dAa; }
								if (bB) { dBO = dBa * (1+iAR) - dB + dBO * (1 - iAR); dB = dBa; }
								if (bC) { dCO = dCa * (1+iAR) - dC + dCO * (1 - iAR); dC = dCa; }
								if (bP) { dPO = dPa * (1+iAR) - dP + dPO * (1 - iAR); dP = dPa; }
								if (bQ) { dQO = dQa * (1+iAR) - dQ + dQO * (1 - iAR); dQ = dQa; }
								if (bU) { dUO = dUa * (1+iAR) - dU + dUO * (1 - iAR); dU = dUa; }
								if (bV) { dVO = dVa * (1+iAR) - dV + dVO * (1 - iAR); dV = dVa; }
								if (bW) { dWO = dWa * (1+iAR) - dW + dWO * (1 - iAR); dW = dWa; }
								iG = 56;
								bKeepGCode = false;
								break;
							case 60: //'G60' CANCEL AUTO SPEED VARIATION
								if (_queue.Count > 0)
								{
									gi2 = _queue[_queue.Count - 1];
									gi2.INTERN_MARK |= CNCGO_AVL_OFF;
								}
								iMark &= ~CNCGO_AVL_ON;
								break;
							case 61: //'G61' AUTO SPEED VARIATION 
								iMark |= CNCGO_AVL_ON;
								break;
							case 70: //'G70' XY COUNTOUR CONTROL, make LIMIT-BIT-0 true and do not evalute rest of XX/YY
								// Acts only when the current slot holds L4..L12, which map to bits
								// 0..8 of wMark2 (L6 gives bit 2); the L must follow G70/G71 with
								// no H between them.
								if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12)
									wMark2 &= (ushort)~(1U << ((int)dL[iHM] - 4));
								break;
							case 71: //'G71' ZX COUNTOUR CONTROL,  make LIMIT-BIT-0 true and do not evalute rest of XX/YY 
								if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12)
									wMark2 |= (ushort)(1U << ((int)dL[iHM] - 4));
								break;
							case 90: //'G90' ABSOLUTE DIMENSIONS
								iAR = 0;
								break;
							case 91: //'G91' INCREMENTAL DIMENSIONS
								iAR = 1;
								break;
							case 98: //'G98' ABSOLUTE INTERPOLATION PARAMETERS
								iIJAR = 0;
								break;
							case 99: //'G99' INCREMENTAL INTERPOLATION PARAMETERS
								iIJAR = 1;
								break;
							default:
								iG = GetIValue();
								break;
						}
						break;
					case 'H': //'H' TIME CONSTANT FOR POSITION CONTROL
						// Each H claims the current slot and advances; a fourth and later H in a
						// block are ignored.
						if (iHM < MAX_IPOSWITCHES)
						{
							iH[iHM] = GetIValue();
							iHM++;
							bKeepGCode = true;
						}
						break;
					case 'I': //'I' INTERPOLATION PARAMETER OR OFFSET AMOUNT
						dI = GetDValue();
						bKeepGCode = true;
						break;
					case 'J': //'J' INTERPOLATION PARAMETER OR OFFSET AMOUNT
						dJ = GetDValue();
						bKeepGCode = true;
						break;
					case 'K': //'K' INTERPOLATION PARAMETER OR OFFSET AMOUNT
						dK = GetDValue();
						// K also marks itself present, which G20, dwell and circle sweep checks
						// read.
						bK = bKeepGCode = true;
						break;
					case 'L': //'L' POSITIONAL INFORMATION
						if (iHM < MAX_IPOSWITCHES)
						{
							// Path distance for the current slot; the set bit marks the slot as L,
							// and a negative value is later counted back from the block end.
							dL[iHM] = GetDValue();
							dwOorL |= (ulong)(1 << iHM);
						}
						break;
					case 'M': //'M' PROGRAMMABLE MACHINE FUNCTION
						iM = GetIValue();
						bMLine = true;
						bKeepGCode = false;
						break;
					case 'N': //'N' Part program block number
						iSentenceNumber = GHelpers.ReadSentenceNumber(GetWord);
						break;
					case 'O': //'O' POSITIONAL INFORMATION
						// An O holding a variable expression is remembered for the G36/G37 check;
						// as a switch it gives a fraction of the block's path and clears the
						// slot's L bit.
						if (GetWord.Type == GVType.VAREXP) stVarName = GetWord.VarExp;
						if (!bOffsetValue && iHM < MAX_IPOSWITCHES)
						{
							dOo[iHM] = GetDValue();
							dwOorL &= ~(ulong)(1 << iHM);
						}
						break;
					case 'P': //'P' P-AXIS POSITION OR INTERPOLATOR KEY AS AN ADDITIONAL AXIS
						wAuxData |= 0x0040;
						dP = SMC_CalcSetPosAddAxis(dP, dPO, adPeriodAddAx[3]);
						bP = true;
						bKeepGCode = true;
						break;
					case 'Q': //'Q' Q-AXIS POSITION OR INTERPOLATOR KEY AS AN ADDITIONAL AXIS
						wAuxData |= 0x0080;
						dQ = SMC_CalcSetPosAddAxis(dQ, dQO, adPeriodAddAx[4]);
						bQ = true;
						bKeepGCode = true;
						break;
					case 'R': //'R' RADIUS OF CIRCULAR INTERPOLATION
						dR = GetDValue();
						bKeepGCode = true;
						break;
					case 'S': //'S' SLOPE PROFILE
						// S n sets bit n−1, S −n clears it and S0 clears all: S3 sets 0x0004.
						int profile = GetIValue();
						if (profile < 0) wSProfile &= (ushort)~(0x0001u << (-profile - 1));
						else if (profile > 0) wSProfile |= (ushort)(0x0001u << (profile - 1));
						else wSProfile = 0;
						break;
					case 'T': //'T' ANGLE SPECIFICATION CIRCULAR INTERPOLATION
						// Sweep angle for arcs, or dwell time with G4.
						dT = GetDValue();
						bT = true; bKeepGCode = true;
						break;
					case 'U': //'U' U-AXIS POSITION OR INTERPOLATION KEY AS A PARALLEL AXIS
						// U becomes its own axis only when no A was read; otherwise it keeps the
						// bare word value and A's axis bit stays.
						if (!bA)
						{
							wAuxData |= 0x0100;
							wAuxData &= 0xfff7; // clear SB2-flag for call has occured without CWA-command
							dU = SMC_CalcSetPosAddAxis(dU, dUO, adPeriodAddAx[5]);
						}
						else
						{
							dU = GetDValue();
						}
						bU = true; bKeepGCode = true;
						break;

					case 'V': //'V' V-AXIS POSITION OR INTERPOLATION KEY AS A PARALLEL AXIS
						if (!bB)
						{
							wAuxData |= 0x0200;
							wAuxData &= 0xffef;
							dV = SMC_CalcSetPosAddAxis(dV, dVO, adPeriodAddAx[6]);
						}
						else
						{
							dV = GetDValue();
						}
						bV = true; bKeepGCode = true;
						break;

					case 'W': //'W' W-AXIS POSITION OR INTERPOLATION KEY AS A PARALLEL AXIS
						if (!bC)
						{
							wAuxData |= 0x0400;
							wAuxData &= 0xffdf;

							dW = SMC_CalcSetPosAddAxis(dW, dWO, adPeriodAddAx[7]);
						}
						else
						{
							dW = GetDValue();
						}
						bW = true; bKeepGCode = true;
						break;

					case 'X': //'X' COMMAND VALUE FOR X-AXIS
						wAuxData |= 0x0001;
						// Absolute: word + offset; incremental: previous + word. With offset 10,
						// G90 X5 gives 15, then G91 X5 gives 20.
						dX = dX * iAR + GetDValue() + dXO * (1 - iAR);
						bX = true; bKeepGCode = true;
						break;
					case 'Y': //'Y' COMMAND VALUE FOR Y-AXIS
						wAuxData |= 0x0002;
						dY = dY * iAR + GetDValue() + dYO * (1 - iAR);
						bY_ = true; bKeepGCode = true;
						break;
					case 'Z': //'Z' COMMAND VALUE FOR Z-AXIS
						wAuxData |= 0x0004;
						dZ = dZ * iAR + GetDValue() + dZO * (1 - iAR);
						bZ = true; bKeepGCode = true;
						break;
 
					case '\u00B2': //G27 -> weitere Additionale Design-Dimensions 
						// Periods for A, B, C (slots 0..2) exclude periods for U, V, W (slots
						// 5..7) on the paired axis; setting one while its partner is non-zero is
						// an error.
						if (adPeriodAddAx[5] != 0)
						{
							wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
							return true;
						}
						adPeriodAddAx[0] = GetDValue();
						break;
					case '\u00B3': //G28 -> weitere Additionale Design-Dimensions 
						if (adPeriodAddAx[6] != 0)
						{
							wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
							return true;
						}
						adPeriodAddAx[1] = GetDValue();
						break;
					case '\u00B4': //G30 -> weitere Additionale Design-Dimensions 
						if (adPeriodAddAx[7] != 0)
						{
							wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
							return true;
						}
						adPeriodAddAx[2] = GetDValue();
						break;
					case '\u00C1': //G33 -> weitere Additionale Design-Dimensions 
						// Periods for P and Q have no exclusive partner.
						adPeriodAddAx[3] = GetDValue();
						break;
					case '\u00C2': //G34 -> weitere Additionale Design-Dimensions 
						adPeriodAddAx[4] = GetDValue();
						break;

					case '\u00C6': // G37 -> Design.Dimension A exklusiv
						if (adPeriodAddAx[0] != 0)
						{
							wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
							return true;
						}
						adPeriodAddAx[5] = GetDValue();
						break;
					case '\u00C7': // G38 -> Design.Dimension B exklusiv
						if (adPeriodAddAx[1] != 0)
						{
							wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
							return true;
						}
						adPeriodAddAx[6] = GetDValue();
						break;
					case '\u00C8': // G39 -> Design.Dimension C exklusiv
						if (adPeriodAddAx[2] != 0)
						{
							wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
							return true;
						}
						adPeriodAddAx[7] = GetDValue();
						break;
					case '\u00CC':
						// Per-axis acceleration for a positive value, deceleration for a negative
						// one; values below 0.0001 end decoding with an error.
						if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00CD':
						if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00CE':
						if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00D1':
						if (!SMC_SetAddAxAccDecValue(0, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00DB':
						if (!SMC_SetAddAxAccDecValue(2, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00DC':
						if (!SMC_SetAddAxAccDecValue(3, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00E0':
						if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00E1':
						if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00E2':
						if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00E5':
						if (!SMC_SetAddAxAccDecValue(1, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;
					case '\u00E6':
						// Per-axis feed rates for additional axes.
						adF[4] = GetDValue();
						break;
					case '\u00E7':
						adF[5] = GetDValue();
						break;
					case '\u00E8':
						adF[6] = GetDValue();
						break;
					case '\u00EB':
						adF[0] = GetDValue();
						break;
					case '\u00F5':
						adF[2] = GetDValue();
						break;
					case '\u00F6':
						adF[3] = GetDValue();
						break;
					case '\u00FA':
						adF[4] = GetDValue();
						break;
					case '\u00FB':
						adF[5] = GetDValue();
						break;
					case '\u00FC':
						adF[6] = GetDValue();
						break;
					case '\u00FF':
						adF[1] = GetDValue();
						break;
				}
			}
			// G4 with K or T becomes a dwell object with HELPID -1 and the time in T1, T taking
			// precedence over K. G75, and later blocks with axis or parameter words while it is
			// the motion mode, give an exact-stop object with HELPID -2.
			if (bKeepGCode)
			{
				if (bK || bT)
				{
					if (iG == 4)
					{
						bMLine = true;
						iM = -1;
						if (bT) dK = dT;
					}
				}
				if (bKeepGCode && iG == 75)
				{
					bMLine = true;
					iM = -2;
				}
			}

			bLastObjectWasAdministrative = false;

			// M, dwell and stop objects are queued as MOVTYP 120 with the code in HELPID[0], K in
			// T1 and slot 0's L in T2; they do not shift the position history.
			if (bMLine)
			{
				SMC_NewObject();
				gi.MOVTYP = 120;
				gi.HELPID[0] = (short)iM;
				gi.T1 = dK;
				gi.T2 = dL[0];
				AddToQueue(gi);
				bLastObjectWasAdministrative = true;
			}
			else if (bKeepGCode)
			{
				// Arcs are checked first and turned into a line (iG = 1, which stays modal) when
				// their data cannot describe an arc.
				if (iG == 2 || iG == 3)
				{

					if (b3DMode)
					{
						wAuxData |= 0x0007;
					}
					else
					{
						wAuxData |= 0x0003;
					}

					bCircLine = false;
					// Radius form: a chord longer than the diameter or of zero length cannot be an
					// arc; in 3D the chord is first projected onto the plane axes.
					if (dR > 0)
					{
						if (b3DMode)
						{
							v3D.x = dX - dXa; v3D.y = dY - dYa; v3D.z = dZ - dZa;
							v.x = v3DX.ScalProd(v3D);
							v.y = v3DY.ScalProd(v3D);
						}
						else
						{
							v.x = dX - dXa;
							v.y = dY - dYa;
						}
						d = v.Length();
						dCircleAngle = 0;
						dT = 0;
						if (d > 2 * dR + g_fSMC_CNC_EPS || d < g_fSMC_CNC_EPS) bCircLine = true;
					}
					else
					{
						// Centre made absolute: relative to the start point when incremental,
						// relative to the zero offset when absolute.
						if (iIJAR == 1)
						{
							dI += dXa;
							dJ += dYa;
							if (b3DMode) dK += dZa;
						}
						else
						{
							dI += dXO;
							dJ += dYO;
							if (b3DMode) dK += dZO;
						}

						// Sweep from T, or from K in 2D; outside 0.0001..1080 degrees the block
						// falls back to a line.
						if ((bK == true && !b3DMode) || bT == true)
						{
							if (bT)
							{
								dCircleAngle = dT;
							}
							else
							{
								dCircleAngle = dK;
							}
							if (dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT || dCircleAngle > 1080)
								bCircLine = true;
						}
						else
						{
							// Without a sweep, start and end radii must agree within 10% of the
							// larger: radii 10 and 11.5 differ by 1.5 > 1.15, so a line results.
							dCircleAngle = 0;
							if (!b3DMode)
							{
								v.x = dXa - dI; v.y = dYa - dJ; dPhi1 = v.Length();
								v.x = dX - dI; v.y = dY - dJ; dPhi2 = v.Length();
							}
							else
							{
								v3D.x = dXa - dI; v3D.y = dYa - dJ; v3D.z = dZa - dK;
								v.x = v3DX.ScalProd(v3D);
								v.y = v3DY.ScalProd(v3D);
								dPhi1 = v.Length();
								v3D.x = dX - dI; v3D.y = dY - dJ; v3D.z = dZ - dK;
								v.x = v3DX.ScalProd(v3D);
								v.y = v3DY.ScalProd(v3D);
								dPhi2 = v.Length();
							}
							if (Math.Abs(dPhi1 - dPhi2) > 0.1 * Math.Max(dPhi1, dPhi2))
								bCircLine = true;
						}
						// In 3D the centre is taken into plane coordinates by the transpose of the
						// X, Y, N basis.
						if (b3DMode)
						{
							v3D.x = dI; v3D.y = dJ; v3D.z = dK;
							Matrix3 b = new Matrix3(v3DX, v3DY, v3DN);
							b.Transpone();
							v2 = b.Times(v3D);
							dI = v2.x; dJ = v2.y; dK = v2.z;
						}
					}
					if (bCircLine)
						iG = 1;
				}
				SMC_NewObject();
				// Parabola, spline and ellipse have no 3D form here.
				if (gi.MODE_3D)
				{
					switch (iG)
					{
						case 5:
						case 6:
						case 8:
						case 9:
							wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
							return true;
					}
				}

				switch (iG)
				{
					case 0:
						// Rapid uses slot 0 feed and ramps when positive; iSt 0 makes a following
						// spline start from its own chord.
						gi.MOVTYP = 100;
						if (gi.VELADDAX[0] > 0.0)
						{
							gi.VEL = gi.VELADDAX[0];
							gi.VEL_END = gi.VEL;
						}
						if (gi.ACCADDAX[0] > 0.0)
						{
							gi.ACCEL = gi.ACCADDAX[0];
						}
						if (gi.DECADDAX[0] > 0.0)
						{
							gi.DECEL = gi.DECADDAX[0];
						}
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSt = 0; iSpl = 0; iMark = 0;
						break;
					case 1:
						// With no XY change: 102 when Z is unchanged too (only additional axes
						// move), else 101 in 2D.
						gi.MOVTYP = 1;
						if (dXa == dX && dYa == dY)
						{
							if (dZa == dZ) gi.MOVTYP = 102;
							else if (!b3DMode) gi.MOVTYP = 101;
						}
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSt = -1;
						iMark = 0;
						break;
					case 2:
					case 3:
						ArcDir dir = (iG == 2) ? ArcDir.CLW : ArcDir.CCLW;
						// In 3D, start and chord are rotated into plane coordinates and their z
						// parts become height and height change.
						if (b3DMode)
						{
							Matrix3 proj = new Matrix3(v3DX, v3DY, v3DN).Transpose();
							Vector3 startPH = proj.Times(dXa, dYa, dZa);
							Vector3 endPH = proj.Times((dX - dXa), (dY - dYa), (dZ - dZa));
							CreateCircle(GeoHelpers.Proj2D(startPH), GeoHelpers.Proj2D(endPH), startPH.z, endPH.z, dir);
						}
						else
						{
							CreateCircle(new Vector2(dXa, dYa), new Vector2((dX - dXa), (dY - dYa)), dZa, (dZ - dZa), dir);
						}
						iSt = -1;
						iMark = 0;
						break;
					case 6:
						gi.MOVTYP = 5;
						gi.P1 = 0;
						gi.P2 = 2 * dXa + 2 * dX - 4 * dI;
						gi.P3 = 4 * dI - 3 * dXa - dX;
						gi.P4 = dXa;
						gi.P5 = 0;
						gi.P6 = 2 * dYa + 2 * dY - 4 * dJ;
						gi.P7 = 4 * dJ - 3 * dYa - dY;
						gi.P8 = dYa;
						gi.T1 = 0; gi.T2 = 1;
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSt = -1;
						iMark = 0;
						break;
					case 5:
					case 10:
						// A spline block with no XY move (for G10, no XYZ move) queues nothing and
						// ends the spline chain.
						if (dXa == dX && dYa == dY)
						{
							if (iG == 5 || dZa == dZ)
							{
								iSt = 0; iSpl = 0;
								break;
							}
						}

						b = true;
						bFirstObject = true; i = 0;
						gi.MOVTYP = 5;

						gi.T1 = 0; gi.T2 = 1;

						gi.P1 = dXa; gi.P5 = dYa;
						gi.P2 = dX; gi.P6 = dY;
						if (iG == 10)
						{
							gi.MOVTYP = 10;
							gi.P9 = dZa;
							gi.P10 = dZ;
							gi.MODE_3D = true;
						}

						IGeoInfo lastNonAdminGI = null;
						// Find the last queued non-administrative object; if there is none, this
						// is the first object.
						while (b && i < _queue.Count)
						{
							lastNonAdminGI = _queue[_queue.Count - 1 - i];
							if (!lastNonAdminGI.IsAdministrative())
							{
								bFirstObject = false;
								b = false;
							}
							i++;
						}

						Vector3 nDestTangentMC = V3(0, 0, 0);
						Vector3 nSrcTangentMC = V3(0, 0, 0);
						// Chain start (after a stop, at the first object or after the other spline
						// type): end tangent along the chord; start tangent along the chord after
						// a stop, else the previous path's end tangent vT, or the chord again when
						// vT is zero.
						if (iSt <= 0 || bFirstObject || iG != lastNonAdminGI.MOVTYP)
						{
							iSpl = 0;
							nDestTangentMC = V3(dX - dXa, dY - dYa,
								(iG == 10) ? dZ - dZa : 0.0);
							Vector3 tmp = V3(nDestTangentMC.x, nDestTangentMC.y, nDestTangentMC.z);
							nDestTangentMC = tmp.Normalized();
							if (iSt == 0)
							{
								nSrcTangentMC = nDestTangentMC;
							}
							else
							{
								Vector3 tmp2 = V3(vT.x, vT.y, (iG == 10) ? vT.z : 0.0);
								nSrcTangentMC = tmp2.Normalized();
							}
							if (nSrcTangentMC.Length() == 0)
							{
								nSrcTangentMC = nDestTangentMC;
							}
							iSt = 1;
						}
						else
						{
							// Chain continues: the joint tangent points from the point two blocks
							// back to this end, and the previous segment's stored end tangent is
							// turned to it keeping its length, so both segments share the
							// direction at the joint.
							Vector3 nLastDestTangentMC = V3(dX - dXaa, dY - dYaa,
								(iG == 10) ? dZ - dZaa : 0.0);
							nSrcTangentMC = nLastDestTangentMC.Normalized();
							nDestTangentMC = V3(dX - dXa, dY - dYa,
								(iG == 10) ? dZ - dZa : 0.0);
							Vector3 tmp2 = V3(nDestTangentMC.x, nDestTangentMC.y, nDestTangentMC.z);
							nDestTangentMC = tmp2.Normalized();
							lastNonAdminGI.TransfSplPH();
							double dAbsLastSrcTangentPH = V3(lastNonAdminGI.P4, lastNonAdminGI.P8, (iG == 10) ?
								lastNonAdminGI.P12 : 0.0).Length();
							lastNonAdminGI.P4 = nSrcTangentMC.x * dAbsLastSrcTangentPH;
							lastNonAdminGI.P8 = nSrcTangentMC.y * dAbsLastSrcTangentPH;
							lastNonAdminGI.P12 = nSrcTangentMC.z * dAbsLastSrcTangentPH;
							lastNonAdminGI.TransfSplHP();
							lastNonAdminGI.CalcLength();
							lastNonAdminGI.CalcDestPoint();
						}
						Vector3 nChord = V3(gi.P1 - gi.P2, gi.P5 - gi.P6,
							(iG == 10) ? gi.P9 - gi.P10 : 0.0);
						// Both tangents get length chord × lambda / 3.
						double absTsrc = nChord.Length() * KARD_SPL_LAMBDA / 3.0;
						nSrcTangentMC *= absTsrc;
						nDestTangentMC *= absTsrc;
						gi.P3 = nSrcTangentMC.x;
						gi.P7 = nSrcTangentMC.y;
						gi.P11 = nSrcTangentMC.z;

						gi.P4 = nDestTangentMC.x;
						gi.P8 = nDestTangentMC.y;
						gi.P12 = nDestTangentMC.z;
						gi.TransfSplHP();
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSpl++;
						iMark = 0;
						break;
					case 8:
					case 9:
						// Ellipse: T1 = 1 marks no fit until one is found; the centre comes from
						// I/J as for arcs, K is the axis angle in degrees, and both end points are
						// rotated into the ellipse axes.
						gi.T1 = 1;
						if (iIJAR == 1) { dI += dXa; dJ += dYa; }
						else { dI += dXO; dJ += dYO; }
						gi.P1 = dI; gi.P2 = dJ; gi.P7 = dK / 180 * Math.PI;
						gi.P3 = Math.Cos(gi.P7);
						gi.P4 = Math.Sin(gi.P7);
						v.x = gi.START_POS.X - gi.P1;
						v.y = gi.START_POS.Y - gi.P2;
						v2D.x = gi.DEST_POS.X - gi.P1;
						v2D.y = gi.DEST_POS.Y - gi.P2;
						v.Rotate(-gi.P7);
						v2D.Rotate(-gi.P7);
						// Equal |y|: accepted only when R is in (0, 1] and |x| is equal too; R is
						// then the ratio of the y semi-axis to the x semi-axis.
						if (Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS)
						{
							if (Math.Pow(v.x, 2) + Math.Pow(v.y, 2) > 0 && dR > 0 && dR <= 1
								 && Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS)
							{
								v.y = v.y / dR; v2D.y = v2D.y / dR;
								gi.P8 = dR; gi.P5 = v.Length(); gi.P6 = gi.P5 * gi.P8; gi.T1 = 0;
							}
						}
						else
						{
							// Otherwise both points fix the squared axis ratio
							// (x2²−x1²)/(y1²−y2²), which must be at least 1. Example: (2, 0) and
							// (0, 1) give 4, so y is scaled by 2, P5 = 2, P8 = 0.5, P6 = 1.
							dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
							if (dist >= 1)
							{
								dist = Math.Sqrt(dist);
								v.y = v.y * dist; v2D.y = v2D.y * dist;
								gi.P8 = 1 / dist; gi.P5 = v.Length(); gi.P6 = gi.P5 * gi.P8; gi.T1 = 0;
							}
						}
						// Start angle of the scaled start point and sweep to the end, negative for
						// G8; without a fit a line is queued.
						if (gi.T1 == 0)
						{
							gi.T1 = MathU.fmod(Math.Atan2(v.y, v.x) / Math.PI * 180, 360);
							dPhi2 = MathU.fmod(Math.Atan2(v2D.y, v2D.x) / Math.PI * 180 - gi.T1, 360);
							if (iG == 8) dPhi2 -= 360;
							if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS) dPhi2 = 360;
							gi.T2 = dPhi2;
							gi.MOVTYP = (short)iG;
						}
						else gi.MOVTYP = 1;
						gi.CalcLength();
						AddToQueue(gi);
						iSt = -1;
						iMark = 0;
						break;
					case 92:
						// Zero-length object that moves the start onto the destination, with VEL
						// 1.
						gi.MOVTYP = 100;
						gi.START_POS = new PosInfo(gi.DEST_POS);
						gi.LENGTH = 0; gi.VEL = 1;
						AddToQueue(gi);
						iSt = 0; iSpl = 0; iMark = 0;
						break;
				}

				if (iAddedObjects > 0)
				{
					if (_queue.Count > 0)
					{
						gi2 = _queue[_queue.Count - 1];
						// For a pure additional-axis move, VEL, ACCEL and DECEL each come from the
						// first axis (from Z, or A1 in 3D) that has that limit set and moves more
						// than eps, divided by d/LENGTH. Example: LENGTH 10, axis moves 5, axis
						// feed 100 gives VEL 200.
						if (gi2.MOVTYP == 102)
						{
							bOverwriteVel = true; bOverwriteAcc = true; bOverwriteDec = true;
							for (i = (b3DMode? 2:1); i <= 7; i++)
								if (gi2.VELADDAX[i] > 0 || gi2.ACCADDAX[i] > 0 || gi2.DECADDAX[i] > 0)
								{
									switch (i)
									{
										case 1:
											d = Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z);
											break;
										case 2:
											d = Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1);
											break;
										case 3:
											d = Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2);
											break;
										case 4:
											if ((gi2.DEST_POS.AUXDATA & 0x0008) > 0)
												d = Math.Abs(gi2.DEST_POS.AA - gi2.START_POS.AA);
											else
												d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
											break;
										case 5:
											if ((gi2.DEST_POS.AUXDATA & 0x0010) > 0)
												d = Math.Abs(gi2.DEST_POS.BB - gi2.START_POS.BB);
											else
												d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
											break;
										case 6:
											if ((gi2.DEST_POS.AUXDATA & 0x0020) > 0)
												d = Math.Abs(gi2.DEST_POS.CC - gi2.START_POS.CC);
											else
												d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
											break;
										case 7:
											d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6);
											break;
									}
									if (d > g_fSMC_CNC_EPS)
									{
										dFactor = d / gi2.LENGTH;
										if (gi2.VELADDAX[i] > 0.0 && bOverwriteVel)
										{
											gi2.VEL = gi2.VELADDAX[i] / dFactor;
											if (gi2.VEL_END > 0)
												gi2.VEL_END = gi2.VEL;
											bOverwriteVel = false;
										}
										if (gi2.ACCADDAX[i] > 0.0 && bOverwriteAcc)
										{
											gi2.ACCEL = gi2.ACCADDAX[i] / dFactor;
											bOverwriteAcc = false;
										}
										if (gi2.DECADDAX[i] > 0.0 && bOverwriteDec)
										{
											gi2.DECEL = gi2.DECADDAX[i] / dFactor;
											bOverwriteDec = false;
										}
									}
								}
						}
						// Switch points: walking back from the last object, dPhi1 ends as the
						// share of the block before the object being handled. With lengths 3 then
						// 7, the 7-object starts at 0.3 and the 3-object at 0.
						if (dCompleteLength == 0)
							for (j = 0; j < iAddedObjects; j++)
								dCompleteLength += _queue[_queue.Count - 1 - j].LENGTH;
						dPhi1 = 1;
						for (j = 0; j < iAddedObjects; j++)
						{
							gi2 = _queue[_queue.Count - 1 - j];
							if (dCompleteLength > 0)
								dPhi2 = gi2.LENGTH / dCompleteLength;
							else dPhi2 = 1;
							dPhi1 -= dPhi2;
							for (i = 0; i < MAX_IPOSWITCHES; i++)
							{
								if (iH[i] == 0) gi2.HELPID[i] = 0;
								else
								{
									gi2.HELPID[i] = (short)iH[i];
									// L: distance into this object over its length, a negative L
									// counted from the block end; L4 gives (4−3)/7 ≈ 0.14 on the
									// second object and 1.33 on the first. O: the block share
									// mapped onto the object, O0.5 giving (0.5−0.3)/0.7 ≈ 0.29.
									// Zero-length objects keep plain distances.
									if ((dwOorL & (ulong)(1 << i)) > 0)
									{
										if (gi2.LENGTH > 0)
											if (dL[i] >= 0)
												gi2.HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
											else
												gi2.HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
										else
											if (dL[i] >= 0)
											gi2.HELPPOS[i] = dL[i] - dPhi1 * dCompleteLength;
										else
											gi2.HELPPOS[i] = dCompleteLength + dL[i] - dPhi1 * dCompleteLength;
									}
									else if (dPhi2 > 0)
										gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
									else
										gi2.HELPPOS[i] = dOo[i];
								}
							}
							// Positions outside 0..1 are dropped and later slots moved up; i--
							// rechecks the slot that moved in.
							for (i = 0; i < MAX_IPOSWITCHES; i++)
								if (gi2.HELPID[i] != 0)
									if (gi2.HELPPOS[i] < 0 || gi2.HELPPOS[i] > 1)
									{
										gi2.HELPID[i] = 0;
										gi2.HELPPOS[i] = 0;
										for (k = (i + 1); k < MAX_IPOSWITCHES; k++)
										{
											gi2.HELPPOS[k - 1] = gi2.HELPPOS[k];
											gi2.HELPID[k - 1] = gi2.HELPID[k];
										}
										gi2.HELPID[MAX_IPOSWITCHES - 1] = 0;
										gi2.HELPPOS[MAX_IPOSWITCHES - 1] = 0;
										i--;
									}
						}
					}
					// Switch data is consumed once objects were queued.
					for (i = 0; i < MAX_IPOSWITCHES; i++) iH[i] = 0;
					dwOorL = 0;
					iHM = 0;
				}

				// After a non-spline path element, the last spline segment's end tangent is turned
				// to this element's start tangent, keeping its length; the search starts one
				// before the newest entry and fails with an error when no spline is found.
				if (iG != 5 && iG != 10 && iSt == -1)
				{
					if (iSpl > 0)
					{
						i = 1; vT = gi.GetTangent(0.0); vT.Norm(); gi2 = null;
						while (i < _queue.Count && (gi2 == null || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10)))
						{
							gi2 = _queue[_queue.Count - 1 - i];
							i++;
						}
						if (gi2 == null || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10))
						{
							wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
							return true;
						}
						gi2.TransfSplPH();
						vD.x = gi2.P4; vD.y = gi2.P8;
						if (gi2.MOVTYP == 10) vD.z = gi2.P12; else vD.z = 0;
						v3D = vT; if (gi2.MOVTYP == 5) v3D.z = 0;
						v3D.Norm();
						gi2.P4 = v3D.x * vD.Length(); gi2.P8 = v3D.y * vD.Length();
						if (gi2.MOVTYP == 10) gi2.P12 = v3D.z * vD.Length();
						gi2.TransfSplHP();
						gi2.CalcLength();
						gi2.CalcDestPoint();
					}
					iSpl = 0;
				}
				// Record the end tangent of the last non-administrative object as start tangent
				// for a following spline.
				if (iSt != 0)
				{
					b = true; i = 0;
					while (b && _queue.Count > i)
					{
						gi2 = _queue[_queue.Count - 1 - i];
						if (!gi2.IsAdministrative())
						{
							b = false;
							vT = gi2.GetTangent(1.0);
							vT.Norm();
						}
						i++;
					}
				}
			}
			// A jump set in this block restarts the word scan at the beginning, so targets before
			// the current block are found too.
			if (iJumptoLine >= 0) iLn = 0;
			return false;
		}

		/// <summary>
		/// Positive values set acceleration and negative deceleration; both are stored even below
		/// 0.0001, which then returns false. Zero clears both.
		/// </summary>
		private bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue)
		{
			if (fValue > 0)
			{
				adAcc[byAddAxInArr] = fValue;
				if (fValue < g_fSMC_CNC_EPS_RELUCTANT) return false;
			}
			else if (fValue < 0)
			{
				adDec[byAddAxInArr] = -fValue;
				if ((-fValue) < g_fSMC_CNC_EPS_RELUCTANT) return false;
			}
			else
			{
				adAcc[byAddAxInArr] = 0.0;
				adDec[byAddAxInArr] = 0.0;
			}
			return true;
		}

		/// <summary>
		/// Fills gi from the modal state: start from the block-start positions, destination from
		/// the current ones, axis and profile bits, feed, ramps, tool radius and plane. The object
		/// number advances on every call, administrative objects included, and P is zeroed so no
		/// shape data carries over. GetWord is the block's 'N' word here, so SOURCELINE_NR is the
		/// block's line.
		/// </summary>
		private void SMC_NewObject()
		{
			iObjNo++;
			gi.OBJ_NR = iObjNo;
			gi.SOURCELINE_NR = GetWord._iSourceLine;
			gi.SENTENCE_NR = iSentenceNumber;
			gi.INTERN_MARK = (ushort)iMark;
			gi.INTERN_MARK2 = wMark2;

			gi.START_POS.X = dXa; gi.DEST_POS.X = dX;
			gi.START_POS.Y = dYa; gi.DEST_POS.Y = dY;
			gi.START_POS.Z = dZa; gi.DEST_POS.Z = dZ;
			gi.START_POS.AA = dAa; gi.DEST_POS.AA = dA;
			gi.START_POS.BB = dBa; gi.DEST_POS.BB = dB;
			gi.START_POS.CC = dCa; gi.DEST_POS.CC = dC;
			gi.START_POS.A1 = dPa; gi.DEST_POS.A1 = dP;
			gi.START_POS.A2 = dQa; gi.DEST_POS.A2 = dQ;
			gi.START_POS.A3 = dUa; gi.DEST_POS.A3 = dU;
			gi.START_POS.A4 = dVa; gi.DEST_POS.A4 = dV;
			gi.START_POS.A5 = dWa; gi.DEST_POS.A5 = dW;
			gi.START_POS.AUXDATA = wAuxData; gi.DEST_POS.AUXDATA = wAuxData;
			gi.START_POS.SPROFILE = wSProfile; gi.DEST_POS.SPROFILE = wSProfile;

			gi.VEL_END = dF; gi.VEL_END_SAFE = 0;
			gi.VEL = dF; gi.ACCEL = dAcc; gi.DECEL = dDec;
			// Per-axis arrays are copied element by element into the object's own arrays.
			adF.CopyTo(gi.VELADDAX, 0); adAcc.CopyTo(gi.ACCADDAX, 0); adDec.CopyTo(gi.DECADDAX, 0);
			gi.TOOLRADIUS = dD;
			gi.LENGTH = 0;

			for (int j = 0; j != gi.P.Length; j++) gi.P[j] = 0;

			gi.MODE_3D = b3DMode;
			gi.vN = v3DN;
			gi.vX = v3DX;
			gi.vY = v3DY;
		}

		public DecoderState GetState()
		{
			// Snapshot of plane, coordinate modes and zero offsets after decoding.
			return new DecoderState(b3DMode, (GMode)(iAR == 0 ? 0 : 1), (GMode)(iIJAR == 0 ? 0 : 1), NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, (ushort)7), v3DX, v3DY, v3DN);
		}

		static Vector3 V3(double x, double y, double z)
		{
			return new Vector3(x, y, z);
		}

		private int GetIValue()
		{
			// Variable expressions are looked up and rounded to int; plain words are parsed by
			// GWord.
			if (GetWord.Type == GVType.VAREXP)
				return Decoder_354x.ToInt(LookupVar(GetWord.VarExp));
			return GWord.GetIValue(GetWord);
		}

		private double GetDValue()
		{
			if (GetWord.Type == GVType.VAREXP)
				return LookupVar(GetWord.VarExp);
			return GWord.GetDValue(GetWord);
		}

		private double LookupVar(string stVarExp)
		{
			// Names are compared upper-cased; an unknown name throws, which aborts decoding.
			string key = stVarExp.ToUpperInvariant();
			if (!_offlineVars.ContainsKey(key))
			{
				string msg = string.Format(Strings.Dec_VarNotFound_1, key);
				throw new Exception(msg);
			}
			return _offlineVars[key];
		}

		private static int ToInt(double d)
		{
			// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4; values outside int
			// range throw instead of wrapping.
			double rounded = Math.Round(d);
			if (rounded < Int32.MinValue || rounded > Int32.MaxValue)
				throw new OverflowException(Strings.Dec_IntOverflow);
			return (int)rounded;
		}
	}
}
