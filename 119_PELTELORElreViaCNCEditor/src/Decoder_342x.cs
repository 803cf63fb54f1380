/*
 * Turns a list of parsed G-code words into a queue of geometric motion objects, one source line
 * per call to CyclicAction, which the caller repeats until it returns true. Each call finds the
 * next line between 'N' or '*' marker words and reads that line's words from right to left into
 * long-lived modal state: positions, offsets, feeds, plane vectors and marks. It then fills the
 * shared working object gi through SMC_NewObject and hands clones of it to AddToQueue, which also
 * appends a matching GAttribute holding the line's words. Later steps go back over objects already
 * queued to adjust spline tangents, overwrite speeds and place helper switch positions. Words
 * written as variable expressions are resolved against the offline variable table.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// This is a port of the decoder in the PLC. Where possible, it uses the same data
	/// types as the PLC uses. This way it is much easier to track changes in the PLC decoder.
	/// </summary>
	public class Decoder_342x : IDecoder
	{
		#region Object marks
		/// <summary>
		/// Bit flags OR-ed into iMark and copied into INTERN_MARK. Each is a distinct power of two,
		/// so setting or clearing one through G40-G42, G50-G52 or G60-G61 never touches another.
		/// </summary>
		public static readonly ushort CNCGO_WR_OFF = 0x0001;
		public static readonly ushort CNCGO_WR_LEFT = 0x0002;
		public static readonly ushort CNCGO_WR_RIGHT = 0x0004;
		public static readonly ushort CNCGO_SRP_OFF = 0x0008;
		public static readonly ushort CNCGO_SP_ON = 0x0010;
		public static readonly ushort CNCGO_RP_ON = 0x0020;
		public static readonly ushort CNCGO_AVL_OFF = 0x0040;
		public static readonly ushort CNCGO_AVL_ON = 0x0080;
		#endregion

		/// <summary>
		/// Scales spline tangent lengths: each tangent becomes chord length times this value over
		/// three, so a chord of 3 gives a tangent of length 1.
		/// </summary>
		public static readonly double KARD_SPL_LAMBDA = 1;
		/// <summary>
		/// Tolerance for user-given acceleration and deceleration, sweep angles and radius
		/// comparisons; smaller values are refused or turn an arc into a straight line.
		/// </summary>
		public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 1e-4;
		/// <summary>
		/// Tighter tolerance for geometric zero tests, such as a zero chord, a zero sweep or equal
		/// ellipse coordinates.
		/// </summary>
		public static readonly double g_fSMC_CNC_EPS = 1e-6;

		/// <summary>
		/// Error codes reported through ErrorNumber after CyclicAction returns true.
		/// </summary>
		public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;
		public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;
		public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;
		public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;
		public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;
		public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;

		/// <summary>
		/// Number of helper switch slots (H words with their L or O values) one line can carry.
		/// </summary>
		private static readonly int MAX_IPOSWITCHES = 3;

		private enum ArcDir { CLW, CCLW };

		/// <summary>
		/// Sentence number last read from an 'N' word.
		/// </summary>
		private int iLineNumberDecoded;
		private int i;
		/// <summary>
		/// Velocity, acceleration and deceleration for eight additional-axis slots. Slot 0 starts
		/// from the args defaults and the rest start at 0; every new object copies all three
		/// arrays.
		/// </summary>
		private double[] adF = new double[8];
		private double[] adAcc = new double[8];
		private double[] adDec = new double[8];
		/// <summary>
		/// Targets before the current line (suffix a) and, for X, Y and Z only, those from one line
		/// earlier still (suffix aa). CyclicAction shifts them at the start of each call.
		/// </summary>
		private double dXa, dYa, dZa, dXaa, dYaa, dZaa;
		private double dAa, dBa, dCa;
		private double dUa, dVa, dWa, dPa, dQa;
		private double dDa;
		/// <summary>
		/// Per helper slot: the O value, the L value and the H id read for that slot.
		/// </summary>
		private double[] dOo = new double[MAX_IPOSWITCHES];
		private double[] dL = new double[MAX_IPOSWITCHES];
		private int[] iH = new int[MAX_IPOSWITCHES];
		/// <summary>
		/// Word index range of the current line: iL is its marker word and iLn is the next marker
		/// or the end of the list.
		/// </summary>
		private int iL, iLn;

		/// <summary>
		/// Current modal targets built up from the words; they persist between lines except where
		/// CyclicAction resets them.
		/// </summary>
		private double dX, dY, dZ, dA, dB, dC, dI, dJ, dZz, dR, dP, dQ, dU, dV, dW, dF, dD, dAcc, dDec;
		/// <summary>
		/// Per-axis offsets, added to absolute coordinates and changed by G53-G56.
		/// </summary>
		private double dXO, dYO, dZO, dAO, dBO, dCO, dPO, dQO, dUO, dVO, dWO, dK, dT;
		private int iG, iSt, iSpl, iM, iAR, iIJAR;
		/// <summary>
		/// wAuxData collects bits of the axes programmed so far and is never reset after
		/// construction. wSProfile is a bit mask set by S words.
		/// </summary>
		private ushort wAuxData, wSProfile;
		/// <summary>
		/// Copied into the next object's INTERN_MARK. Every motion case clears it after queueing,
		/// so a flag set by G41, G51 or G61 reaches only the object created from that line.
		/// </summary>
		private int iMark;
		private ushort wMark2;

		private Vector3 vD = V3(0, 0, 0); /* defined here for efficiency (avoid GC) */
		private Vector3 vT = V3(0, 0, 0);
		private Vector2 v = new Vector2(0, 0);
		private Vector2 v2D = new Vector2(0, 0);

		/// <summary>
		/// True when the line holds words that should produce a motion object.
		/// </summary>
		private bool bKeepGCode = false;
		private bool bCircLine = false;
		private double dPhi1 = 0;
		private double dPhi2 = 0;
		private double dist = 0;
		private int iObjNo = 0;
		private bool bA = false, bB = false, bC = false, bK, bT = false, bX = false, bY = false, bZ = false,
			bU = false, bV = false, bW = false, bP = false, bQ = false;
		/// <summary>
		/// Bit i is set when helper slot i holds an L distance rather than an O fraction.
		/// </summary>
		private ulong dwOorL = 0;
		/// <summary>
		/// Number of H words read so far on this line; it indexes the slot that the next H, L or O
		/// word uses.
		/// </summary>
		private int iHM = -1;
		private ushort wErrorID = 0;
		private bool b = false;
		private bool bFirstObject = false, bObjectFound = false, bMLine = false;
		private int j, k;
		private double d = 0;
		/// <summary>
		/// Sentence number sought by a G20 jump; -1 while no jump is pending.
		/// </summary>
		private int iJumptoLine = -1;
		/// <summary>
		/// Loaded into dK at the start of each line; set by G36 and changed by G37.
		/// </summary>
		private short iImplVar = 1;
		/// <summary>
		/// Objects queued while decoding the current line; post-processing walks back over exactly
		/// this many queue entries.
		/// </summary>
		private int iAddedObjects = 0;
		/// <summary>
		/// Summed length of those objects, filled partly by CreateCircle and completed after the
		/// motion switch.
		/// </summary>
		private double dCompleteLength = 0;
		/// <summary>
		/// Guards that let each of velocity, acceleration and deceleration be overwritten at most
		/// once per line.
		/// </summary>
		private bool bOverwriteVel = false, bOverwriteAcc = false, bOverwriteDec = false;
		private double dFactor = 0;

		private bool b3DMode = false;

		/// <summary>
		/// Plane axes and normal of the active working plane; G15 and G17 restore the XY frame.
		/// </summary>
		Vector3 v3DX = V3(1, 0, 0);
		Vector3 v3DY = V3(0, 1, 0);
		Vector3 v3DN = V3(0, 0, 1);
		Vector3 v3D = V3(0, 0, 0);
		Vector3 v2 = V3(0, 0, 0);
		/// <summary>
		/// Total sweep requested by K or T; 0 means the sweep follows from the start and end
		/// points.
		/// </summary>
		private double dCircleAngle = 0;

		/// <summary>
		/// When set, lines whose marker word has a negative integer value are skipped.
		/// </summary>
		private bool bStepSuppress = false;

		/// <summary>
		/// Current instruction (or the last one)
		/// </summary>
		IGeoInfo gi = new GeoInfo();

		/// <summary>
		/// Reference to an object already in the queue; changes made through it alter that queued
		/// object.
		/// </summary>
		private IGeoInfo gi2 = null;

		/// <summary>
		/// the queue in which we put the decoded instructions
		/// </summary>
		List<IGeoInfo> _queue;

		/// <summary>
		/// containts the G code from which we take the current instruction
		/// </summary>
		List<GElem> _words;

		/// <summary>
		/// contains information about the current instruction
		/// </summary>
		List<GAttribute> _attribs;

		/// <summary>
		/// Contains the variables for offline simulation (CNC variables and system constants).
		/// </summary>
		Dictionary<string, double> _offlineVars; // maps upper-case variable names on their numeric values

		/// <summary>
		/// Word being read. CurrentLine, CurrentColumn and CurrentWordLen report its position, so
		/// after an error or an exception they point at the word that was being read.
		/// </summary>
		private GWord GetWord = null;
		/// <summary>
		/// Initializes an instance. queue is the queue in which code is put
		/// attribs contain the G code
		/// </summary>
		/// <param name="queue"></param>
		/// <param name="attribs"></param>
		/// <param name="words"></param>
		/// <param name="bStepSuppression"></param>
		public Decoder_342x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression,
			Dictionary<string, double> offlineVars)
		{
			// The lists are kept by reference: the decoder appends to queue and attribs and only
			// reads words.
			_queue = queue;
			_words = words;
			_attribs = attribs;

			#region Init

			// Resets every field from scratch and from args, starting in 2D mode with absolute
			// coordinates (iAR 0) and I/J relative to the start point (iIJAR 1).
			v3DX = V3(1, 0, 0);
			v3DY = V3(0, 1, 0);
			v3DN = V3(0, 0, 1);
			v3D = V3(0, 0, 0);
			v2 = V3(0, 0, 0);

			iLineNumberDecoded = 0;
			iL = iLn = 0;
			dF = args.DefaultVel;
			dD = 0;
			dAcc = args.DefaultAcc;
			dDec = args.DefaultDec;

			adF[0] = args.DefaultVelFF;
			adAcc[0] = args.DefaultAccFF;
			adDec[0] = args.DefaultDecFF;
			/* additional axes are assigned a default velocity (no acc/dec defaults available) */
			for (i = 1; i < 8; i++) {
				adF[i] = 0;
				adAcc[i] = 0;
				adDec[i] = 0;
			}
			dXa = dYa = dZa = dXaa = dYaa = 0;
			dAa = dBa = dCa = 0;
			dUa = dVa = dWa = dPa = dQa = dDa = 0;
			for (i = 0; i < MAX_IPOSWITCHES; i++) {
				dOo[i] = 0;
				dL[i] = 0;
				iH[i] = 0;
			}

			// -1 matches no motion case, so nothing is queued until a motion G word is given.
			iG = -1;
			iSt = 0;
			iSpl = 0;
			iM = 0;
			iAR = 0;
			iIJAR = 1;

			wAuxData = 0; wSProfile = 0;

			vT = V3(0, 0, 0); vD = V3(0, 0, 0);
			v2D = new Vector2(0, 0); v = new Vector2(0, 0);

			bKeepGCode = false;
			bCircLine = false;
			dPhi1 = 0; dPhi2 = 0;
			dist = 0;
			iObjNo = 0;
			bK = true;

			dwOorL = 0;
			iHM = (int)-1;
			wErrorID = 0;
			wMark2 = 0;
			b = false;
			bFirstObject = bObjectFound = bMLine = false;
			j = k = 0;
			d = 0;
			iJumptoLine = -1;
			iImplVar = 1;
			iAddedObjects = 0;
			dCompleteLength = 0;
			bOverwriteVel = bOverwriteAcc = bOverwriteDec = false;
			dFactor = 0;

			gi = new GeoInfo();
			gi2 = null;

			GetWord = null;

			v3DN.x = 0; v3DN.y = 0; v3DN.z = 1;
			b3DMode = false;

			// Start positions come from args; the offsets keep their default of 0.
			dX = args.StartPos.X;
			dY = args.StartPos.Y;
			dZ = args.StartPos.Z;

			dA = args.StartPos.AA;
			dB = args.StartPos.BB;
			dC = args.StartPos.CC;

			dI = 0;
			dJ = 0;
			dK = 0;
			dR = 0;

			dP = args.StartPos.A1;
			dQ = args.StartPos.A2;
			dU = args.StartPos.A3;
			dV = args.StartPos.A4;
			dW = args.StartPos.A5;

			this.bStepSuppress = bStepSuppression;
			this._offlineVars = offlineVars;
			#endregion
		}


		/// <summary>
		/// Return an instance of PosInfo
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <param name="c"></param>
		/// <param name="usAuxData"></param>
		/// <returns></returns>
		static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c,
			double a1, double a2, double a3, double a4, double a5, ushort usAuxData)
		{
			// The sixth extra axis is always set to 0.
			return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, /*a6 */ 0, usAuxData);
		}

		#region IDecoder
		/// <summary>
		/// Error could be because of an error in the GCode or an error in the code
		/// </summary>
		public ushort ErrorNumber
		{
			get { return wErrorID; }
		}

		public int CurrentLine
		{
			get
			{
				// Without a current word, the line is reported as -1 and the column and length as
				// 0.
				if (this.GetWord != null)
					return GetWord._iSourceLine;
				return -1;
			}
		}

		public int CurrentColumn
		{
			get
			{
				if (this.GetWord != null)
					return GetWord._iColumnNumber;
				return 0;
			}
		}

		public int CurrentWordLen
		{
			get
			{
				if (this.GetWord != null)
					return GetWord._iLength;
				return 0;
			}
		}

		#endregion IDecoder

		/// <summary>
		/// Fills gi as an arc or helix in plane coordinates from start vA and chord vD, with dP4 as
		/// the start height and dP5 as the height change. It queues one object per full turn and
		/// one for the remainder. The center comes from dR when positive, otherwise from dI and dJ
		/// as already set by the caller.
		/// </summary>
		private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
		{
			#region Initialization

			// -1 for clockwise, +1 for counter-clockwise; it signs both the center offset and the
			// sweep.
			double a = (dir == ArcDir.CLW ? -1 : 1);
			double c = vD.Length();

			#endregion

			if (dR > 0)
			{
				// dPhi1 briefly holds the half angle at the center. Example: start (0,0), chord
				// (2,0), R 2, counter-clockwise: c/2R is 0.5, so dPhi1 is 60 degrees, dI = 1 and
				// dJ = 2·sin60·2/2 ≈ 1.732, a center at distance 2 from both ends. Min(1, …) keeps
				// Acos defined when the chord equals the diameter up to rounding.
				dPhi1 = Math.Acos(Math.Min(1, c / (2 * dR)));
				dI = vA.x + vD.x / 2 - a * vD.y * Math.Sin(dPhi1) * dR / c;
				dJ = vA.y + vD.y / 2 + a * vD.x * Math.Sin(dPhi1) * dR / c;
			}
			dPhi1 = MathU.fmod(Math.Atan2(vA.y - dJ, vA.x - dI) * 180 / Math.PI, 360);
			dR = Math.Sqrt(Math.Pow(vA.y - dJ, 2) + Math.Pow(vA.x - dI, 2));

			gi.MOVTYP = (short)(dir == ArcDir.CLW ? 2 : 3);
			gi.P1 = dI;
			gi.P2 = dJ;
			gi.P3 = dR;

			gi.P4 = dP4;
			gi.P5 = dP5;
			gi.T1 = dPhi1;

			// d keeps the total height change, so each part gets a share proportional to its
			// angle.
			this.d = gi.P5;
			// One object per complete turn: 800 degrees gives two turns of ±360, each with a
			// height share of d·360/800, followed by an 80-degree remainder. Each turn raises P4
			// and the start Z for the next one.
			for (i = 1; i <= Math.Truncate(dCircleAngle / 360); i++) {
				gi.P5 = d * 360 / dCircleAngle;
				gi.T2 = a * 360;

				gi.CalcLength();
				gi.CalcDestPoint();
				AddToQueue(gi);

				dCompleteLength += gi.LENGTH;
				gi.P4 = dP4 + gi.P5 * i;
				gi.START_POS.Z = gi.P4;
			}
			Vector2 vDest = new Vector2(vA.x, vA.y);
			vDest.Add(vD);

			// With a requested angle, the remainder is that angle modulo 360 with the direction
			// sign. Otherwise the sweep is the angle from the start to the end point, with 360
			// subtracted for clockwise, and a sweep near zero becomes a full circle.
			if (dCircleAngle > 0) {
				dPhi2 = a * MathU.fmod(dCircleAngle, 360);
				gi.P5 = d * a * dPhi2 / dCircleAngle;
			} else {
				dPhi2 = MathU.fmod(Math.Atan2(vDest.y - dJ, vDest.x - dI) * 180 / Math.PI - dPhi1, 360);
				if (dir == ArcDir.CLW)
					dPhi2 -= 360;
				if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
					dPhi2 = a * 360;
			}
			gi.T2 = dPhi2;

			// A zero remainder (an angle that is an exact multiple of 360) adds no object.
			if (dPhi2 != 0) {
				gi.CalcLength();
				if (dCircleAngle > 0)
					gi.CalcDestPoint();
				AddToQueue(gi);
			}
			else
				// The last full turn is then the last queued object, whose length the caller adds.
				dCompleteLength -= gi.LENGTH;

			// Only with a requested angle does the object compute the end point, and the decoder's
			// position follows it.
			if (dCircleAngle > 0) {
				dX = gi.DEST_POS.X;
				dY = gi.DEST_POS.Y;
				dZ = gi.DEST_POS.Z;
			}
		}

		/// <summary>
		/// Queues a clone, so gi can be refilled for the next object. It also appends a GAttribute
		/// with the source line, coordinate and center modes, offsets and the current line's words,
		/// keeping one attribute per object queued here.
		/// </summary>
		void AddToQueue(IGeoInfo gi)
		{
			_queue.Add(gi.Clone());

			var words = new List<GElem>();
			for (var j = iL; j != iLn; j++)
				words.Add(_words[j]);

			var attrib = new GAttribute(gi.SOURCELINE_NR, (GMode)(iAR == 0 ? 0 : 1), (GMode)(iIJAR == 0 ? 0 : 1),
				NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, 7), words);
			_attribs.Add(attrib);

			iAddedObjects++;
		}

		/// <summary>
		/// Non-word elements such as file-position markers are never line boundaries.
		/// </summary>
		private static bool IsEndMarker(GElem gc)
		{
			var word = gc as GWord;
			return (word != null) && ((word.Address == '*') || (word.Address == 'N'));
		}

		/// <summary>
		/// Return true if the decoding is finished (end of the program or an error) and false if the
		/// end of a line is reached.
		/// </summary>
		public bool CyclicAction()
		{
			#region Initialization

			// Shifts the history: the previous line's targets become start points, and for X, Y
			// and Z the older start points move one step back, where spline tangents use them.
			dXaa = dXa; dYaa = dYa; dZaa = dZa;
			dXa = dX; dYa = dY; dZa = dZ;
			dPa = dP; dQa = dQ; dUa = dU; dVa = dV; dWa = dW; dDa = dD;
			dAa = dA; dBa = dB; dCa = dC;

			// I, J, R, K, T, the helper slots and the axis-seen flags are per line; positions,
			// feeds, offsets and modes carry over.
			dI = 0; dJ = 0;
			dR = 0;
			dK = 0; dT = 0;

			iHM = 0;
			dwOorL = 0;

			dCompleteLength = 0;

			bA = false; bB = false; bC = false; bK = false; bT = false; bX = false; bY = false; bZ = false;
			bP = false; bQ = false; bU = false; bV = false; bW = false;

			for (i = 0; i < MAX_IPOSWITCHES; i++)
			{
				iH[i] = 0;
			}

			iAddedObjects = 0;
			bKeepGCode = false;

			bMLine = false;

			// K defaults to the G36/G37 value, so G20 jumps unless that value is 0 or a K word
			// overrides it.
			dK = this.iImplVar; // (+1/-1 :-) )

			// Resumes at the previous line's end marker; after a G20, iLn is 0 and the scan
			// restarts at the first word.
			iL = iLn;

			#endregion

			string sVarExp = null;
			bool bSawMword = false;

			GetWord = null;
			// Skips forward to the next 'N' or '*' word; that word starts the line and stays in
			// GetWord.
			while ((iL != _words.Count) && !IsEndMarker(_words[iL]))
				iL++;
			if (iL != _words.Count)
				GetWord = _words[iL] as GWord;

			// last line?
			if (iL == _words.Count || GetWord.Address == '*')
			{
				// End of the program: a pending jump means its target was never found; otherwise
				// the last queued object gets an end velocity of 0.
				if (iJumptoLine >= 0)
				{
					wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
					return true;
				}
				// final speed must be zero:
				if (_queue.Count > 0)
				{
					gi2 = _queue[_queue.Count - 1];
					gi2.VEL_END = 0;
				}
				return true;
			}

			#region Initialize iLn

			// The line runs up to the next marker. An M word anywhere in it stops O words from
			// filling helper slots.
			iLn = iL + 1;
			while ((iLn != _words.Count) && !IsEndMarker(_words[iLn]))
			{
				var word = _words[iLn] as GWord;
				if (word != null && word.Address == 'M')
				{
					bSawMword = true;
				}
				iLn++;
			}
			#endregion

			// While a jump is pending, each call skips one line and returns false until the
			// marker's sentence number matches.
			if (iJumptoLine >= 0)
			{
				#region Initialize iL and GetWord

				if (GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine)
					return false;			// not the target line: continue search
				iJumptoLine = -1;			// the target line: stop the search

				#endregion
			}

			// GetWord is still the marker word here, so its integer value decides step
			// suppression.
			if (GetIValue() < 0 && bStepSuppress)
				return false;

			#region Process line contents

			// Words are read right to left, so a word can use values written to its right. G16,
			// G36, G54 and G70 use I, J, K, D, axis or L values that follow them, and an L or O
			// belongs to the nearest H on its left, whose slot it fills before that H advances
			// iHM.
			for (i = iLn - 1; i >= iL; i--)
			{
				GetWord = _words[i] as GWord;
				if (GetWord == null)
					continue;		// skip file-position markers

				switch ((char)GetWord.Address)
				{
					// Axis words all use old·iAR + value + offset·(1−iAR): with old 10, offset 5
					// and value 3, G90 gives 8 and G91 gives 13. The wAuxData bit records that the
					// axis was programmed.
					case 'P':   
						wAuxData |= 64;
						dP = (dP * iAR) + GetDValue() + (dPO * (1 - iAR));
						bP = true;
						bKeepGCode = true;
						break;
					case 'Q':
						wAuxData |= 128;
						dQ = (dQ * iAR) + GetDValue() + (dQO * (1 - iAR));
						bQ = true;
						bKeepGCode = true;
						break;

					case 'R':
						dR = GetDValue();
						bKeepGCode = true;
						break;

					// S n sets bit n−1 of the profile mask, S −n clears that bit and S0 clears
					// them all: S3 adds 4 and S-3 removes it again.
					case 'S':
						int sprofile = GetIValue();

						if (sprofile < 0)
							wSProfile &= (ushort)~(1 << (-sprofile - 1));
						else if (sprofile > 0)
							wSProfile |= (ushort)(1 << (sprofile - 1));
						else
							wSProfile = 0;
						break;

					case 'T':
						dT = GetDValue();
						bT = true;
						bKeepGCode = true;
						break;

					// U, V and W pair with A, B and C, and each side clears the other's bit in
					// wAuxData. If A was already read, U keeps the raw value; A in turn strips the
					// base it added from an already read U, so when both appear U always holds the
					// raw value.
					case 'U':
						if (!bA)
						{
							wAuxData |= 256;
                            wAuxData &= unchecked((ushort)~8);
							dU = (dU * iAR) + GetDValue() + (dUO * (1 - iAR));
						}
						else
							dU = GetDValue();
						bU = true;
						bKeepGCode = true;
						break;

					case 'V':
						if (!bB)
						{
							wAuxData |= 512;
                            wAuxData &= unchecked((ushort)~16);
							dV = (dV * iAR) + GetDValue() + (dVO * (1 - iAR));
						}
						else
							dV = GetDValue();
						bV = true;
						bKeepGCode = true;
						break;

					case 'W':
						if (!bC)
						{
							wAuxData |= 1024;
                            wAuxData &= unchecked((ushort)~32);
							dW = (dW * iAR) + GetDValue() + (dWO * (1 - iAR));
						}
						else
							dW = GetDValue();
						bW = true;
						bKeepGCode = true;
						break;

					case 'X':
						wAuxData |= 1;
						dX = (dX * iAR) + GetDValue() + (dXO * (1 - iAR));
						bX = true;
						bKeepGCode = true;
						break;

					case 'Y':
						wAuxData |= 2;
						dY = (dY * iAR) + GetDValue() + (dYO * (1 - iAR));
						bY = true;
						bKeepGCode = true;
						break;

					case 'Z':
						wAuxData |= 4;
						dZ = (dZ * iAR) + GetDValue() + (dZO * (1 - iAR));
						bZ = true;
						bKeepGCode = true;
						break;

					// Each of these words sets one additional-axis slot's acceleration (positive)
					// or deceleration (negative). It ends decoding with an error when a nonzero
					// magnitude is below the tolerance.
					case 'Ì':
						if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;

					case 'Í':
						if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;

					case 'Î':
						if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;


					case 'Ñ':
						if (!SMC_SetAddAxAccDecValue(0, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;

					case 'Û':
						if (!SMC_SetAddAxAccDecValue(2, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;

					case 'Ü':
						if (!SMC_SetAddAxAccDecValue(3, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;

					case 'à':
						if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;

					case 'á':
						if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;

					case 'â':
						if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;


					case 'å':
						if (!SMC_SetAddAxAccDecValue(1, GetDValue()))
						{
							wErrorID = SMC_DEC_ACC_TOO_LITTLE;
							return true;
						}
						break;

					// Each of these words sets the velocity of one additional-axis slot; no range
					// check is made.
					case 'æ':
						adF[4] = GetDValue();
						break;

					case 'ç':
						adF[5] = GetDValue();
						break;

					case 'è':
						adF[6] = GetDValue();
						break;

					case 'ë':
						adF[0] = GetDValue();
						break;

					case 'õ':
						adF[2] = GetDValue();
						break;

					case 'ö':
						adF[3] = GetDValue();
						break;

					case 'ú':
						adF[4] = GetDValue();
						break;

					case 'û':
						adF[5] = GetDValue();
						break;

					case 'ü':
						adF[6] = GetDValue();
						break;

					case 'ÿ':
						adF[1] = GetDValue();
						break;


					case 'A':
						wAuxData |= 8;
                        wAuxData &= unchecked((ushort)~256);
						dA = (dA * iAR) + GetDValue() + (dAO * (1 - iAR));
						bA = true;
						bKeepGCode = true;
						if (bU)
							dU -= (dUa * iAR) + (dUO * (1 - iAR));
						break;

					case 'B':
						wAuxData |= 16;
                        wAuxData &= unchecked((ushort)~512);
						dB = (dB * iAR) + GetDValue() + (dBO * (1 - iAR));
						bB = true;
						bKeepGCode = true;
						if (bV)
							dV -= (dVa * iAR) + (dVO * (1 - iAR));
						break;

					case 'C':
						wAuxData |= 32;
                        wAuxData &= unchecked((ushort)~1024);
						dC = (dC * iAR) + GetDValue() + (dCO * (1 - iAR));
						bC = true;
						bKeepGCode = true;
						if (bW)
							dW -= (dWa * iAR) + (dWO * (1 - iAR));
						break;

					case 'D':
						dD = GetDValue();
						break;

					// A positive E sets path acceleration, and a negative one sets deceleration
					// from its magnitude. E0 and magnitudes below 1e-4 stop decoding with an
					// error.
					case 'E':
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

					case 'F':
						dF = GetDValue();
						break;

					case 'G':
						// The first group of codes becomes the modal motion type in iG.
						int iGnumber = GetIValue();
						switch (iGnumber)
						{
							case 0:
							case 1:
							case 2:
							case 3:
							case 5:
							case 6:
							case 8:
							case 9:
							case 10:
							case 75:
							case 92:
								iG = GetIValue();
								bKeepGCode = true;
								break;

							case 15:
								this.b3DMode = false;
								v3DN.x = 0; v3DN.y = 0; v3DN.z = 1;
								v3DX.x = 1; v3DX.y = 0; v3DX.z = 0;
								v3DY.x = 0; v3DY.y = 1; v3DY.z = 0;
								bKeepGCode = false;
								break;

							// G16 uses I, J, K as the plane normal. With a normal along ±Z, the
							// plane X axis is (1,0,0) and Y is (0,±1,0). Otherwise Y is the normal
							// crossed with a helper in the XY plane and X is Y crossed with the
							// normal, giving a right-handed frame. Clearing bKeepGCode discards
							// motion from words to its right; words to its left are read later and
							// can set it again.
							case 16:
								this.b3DMode = true;
								#region Calculate Normalized Vector

								v3DN.x = dI;
								v3DN.y = dJ;
								v3DN.z = dK;
								v3DN.Norm();

								if (Math.Abs(v3DN.z) == 1)
								{
									v3DX.x = 1;
									v3DX.y = 0;
									v3DX.z = 0;
									v3DY.x = 0;
									v3DY.y = v3DN.z;
									v3DY.z = 0;
								}
								else
								{
									v2.x = v3DN.y; v2.y = v3DN.x; v2.z = 0.0;
									// A normal with z 0 and |x| = |y| is parallel to that helper; its
									// perpendicular is taken instead.
									if (v3DN.z == 0.0 && Math.Abs(v3DN.x) == Math.Abs(v3DN.y)) v2.x = -v3DN.y;

									v2.Norm();

									v3DY = v3DN.CrossProd(v2);
									v3DY.Norm();

									v3DX = v3DY.CrossProd(v3DN);
								}
								#endregion Calculate Normalized Vector
								bKeepGCode = false;
								break;

							case 17:
								b3DMode = true;
								#region Calculate Normalized Plane XY Vectors

								v3DN.x = 0;
								v3DN.y = 0;
								v3DN.z = 1;

								v3DX.x = 1;
								v3DX.y = 0;
								v3DX.z = 0;

								v3DY.x = 0;
								v3DY.y = 1;
								v3DY.z = 0;

								#endregion Calculate Normalized Plane XY Vectors
								bKeepGCode = false;
								break;

							case 18:
								b3DMode = true;
								#region Calculate Normalized Plane ZX Vectors

								v3DN.x = 0;
								v3DN.y = 1;
								v3DN.z = 0;

								v3DX.x = 0;
								v3DX.y = 0;
								v3DX.z = 1;

								v3DY.x = 1;
								v3DY.y = 0;
								v3DY.z = 0;

								#endregion Calculate Normalized Plane ZX Vectors
								bKeepGCode = false;
								break;

							case 19:
								b3DMode = true;
								#region Calculate Normalized Plane YZ Vectors

								v3DN.x = 1;
								v3DN.y = 0;
								v3DN.z = 0;

								v3DX.x = 0;
								v3DX.y = 1;
								v3DX.z = 0;

								v3DY.x = 0;
								v3DY.y = 0;
								v3DY.z = 1;

								#endregion Calculate Normalized Plane YZ Vectors
								bKeepGCode = false;
								break;

							// Jumps only when no H has been read yet, slot 0 holds an L value and
							// K is nonzero. The L value is the sentence number to find, and iLn 0
							// restarts the search at the first word.
							case 20:		// goto
								if ((iHM == 0) && ((dwOorL & 0x1) == 0x1) && dK != 0)
								{
									iJumptoLine = (int)dL[iHM];
									iLn = (int)(0);
								}
								bKeepGCode = false;
								break;

							// G36 sets iImplVar to D rounded, and G37 adds it. A variable
							// expression in an O word on the same line raises an exception.
							case 36:		// setvar
							case 37:
								{
									bool bSetvar = (GetIValue() == 36);
									if (sVarExp != null)
										throw new Exception(Strings.Dec_InvalidVariableG367);

									short imp = (short)Math.Round(dD);
									iImplVar = bSetvar ? imp : (short)(iImplVar + imp);
									// Special trick: set back D value so that the result in the intermediate results
									// display is correct
									dD = dDa;
									break;
								}

							// G40, G50 and G60 set the off flag on the last queued object and
							// clear the matching mode bits for later objects.
							case 40:
								if (_queue.Count > 0)
								{
									gi2 = _queue[_queue.Count - 1];
									gi2.INTERN_MARK |= CNCGO_WR_OFF;
								}
								iMark &= ~CNCGO_WR_LEFT;
								iMark &= ~CNCGO_WR_RIGHT;
								break;

							case 41:
								iMark |= CNCGO_WR_LEFT;
								iMark &= ~CNCGO_WR_RIGHT;
								break;

							case 42:
								iMark |= CNCGO_WR_RIGHT;
								iMark &= ~CNCGO_WR_LEFT;
								break;

							case 50:
								if (_queue.Count > 0)
								{
									gi2 = _queue[_queue.Count - 1];
									gi2.INTERN_MARK |= CNCGO_SRP_OFF;
								}
								iMark &= ~CNCGO_SP_ON;
								iMark &= ~CNCGO_RP_ON;
								break;

							case 51:
								iMark |= CNCGO_SP_ON;
								break;

							case 52:
								iMark |= CNCGO_RP_ON;
								break;

							// Clears every offset, so absolute coordinates become raw values.
							case 53:
								dXO = dYO = dZO = dAO = dBO = dCO = dPO = dQO = dUO = dVO = dWO = 0;
								bKeepGCode = false;
								iG = 53;
								break;

							// G54 sets each flagged offset to the word value and cancels the move.
							// With offset 5 and X3 in G90, dX was 8 and the new offset is 8 − 5 =
							// 3; in G91 dX is start+3 and the same formula again yields 3.
							case 54:
								if (bX)
								{
									dXO = dX + ((dXO - dXa) * iAR) - dXO;
									dX = dXa;
								}
								if (bY)
								{
									dYO = dY + ((dYO - dYa) * iAR) - dYO;
									dY = dYa;
								}
								if (bZ)
								{
									dZO = dZ + ((dZO - dZa) * iAR) - dZO;
									dZ = dZa;
								}

								if (bA)
								{
									dAO = dA + ((dAO - dAa) * iAR) - dAO;
									dA = dAa;
								}
								if (bB)
								{
									dBO = dB + ((dBO - dBa) * iAR) - dBO;
									dB = dBa;
								}
								if (bC)
								{
									dCO = dC + ((dCO - dCa) * iAR) - dCO;
									dC = dCa;
								}

								if (bP)
								{
									dPO = dP + ((dPO - dPa) * iAR) - dPO;
									dP = dPa;
								}
								if (bQ)
								{
									dQO = dQ + ((dQO - dQa) * iAR) - dQO;
									dQ = dQa;
								}

								if (bU)
								{
									dUO = dU + ((dUO - dUa) * iAR) - dUO;
									dU = dUa;
								}
								if (bV)
								{
									dVO = dV + ((dVO - dVa) * iAR) - dVO;
									dV = dVa;
								}
								if (bW)
								{
									dWO = dW + ((dWO - dWa) * iAR) - dWO;
									dW = dWa;
								}

								iG = 54;
								bKeepGCode = false;
								break;

							// G55 adds the word value to the offset: offset 5 and X3 give 8 in
							// either mode, and the position stays at the start.
							case 55:
								if (bX)
								{
									dXO = dX + ((dXO - dXa) * iAR);
									dX = dXa;
								}
								if (bY)
								{
									dYO = dY + ((dYO - dYa) * iAR);
									dY = dYa;
								}
								if (bZ)
								{
									dZO = dZ + ((dZO - dZa) * iAR);
									dZ = dZa;
								}

								if (bA)
								{
									dAO = dA + ((dAO - dAa) * iAR);
									dA = dAa;
								}
								if (bB)
								{
									dBO = dB + ((dBO - dBa) * iAR);
									dB = dBa;
								}
								if (bC)
								{
									dCO = dC + ((dCO - dCa) * iAR);
									dC = dCa;
								}
								if (bP)
								{
									dPO = dP + ((dPO - dPa) * iAR);
									dP = dPa;
								}
								if (bQ)
								{
									dQO = dQ + ((dQO - dQa) * iAR);
									dQ = dQa;
								}

								if (bU)
								{
									dUO = dU + ((dUO - dUa) * iAR);
									dU = dUa;
								}
								if (bV)
								{
									dVO = dV + ((dVO - dVa) * iAR);
									dV = dVa;
								}
								if (bW)
								{
									dWO = dW + ((dWO - dWa) * iAR);
									dW = dWa;
								}

								iG = 55;
								bKeepGCode = false;
								break;

							// G56 sets the offset to the start position minus the word value, so
							// the current position then reads as that value: start 10 and X4 give
							// an offset of 6 in either mode.
							case 56:
								if (bX)
								{
									dXO = (dXa * (1 + iAR)) - dX + (dXO * (1 - iAR));
									dX = dXa;
								}
								if (bY)
								{
									dYO = (dYa * (1 + iAR)) - dY + (dYO * (1 - iAR));
									dY = dYa;
								}
								if (bZ)
								{
									dZO = (dZa * (1 + iAR)) - dZ + (dZO * (1 - iAR));
									dZ = dZa;
								}

								if (bA)
								{
									dAO = (dAa * (1 + iAR)) - dA + (dAO * (1 - iAR));
									dA = dAa;
								}
								if (bB)
								{
									dBO = (dBa * (1 + iAR)) - dB + (dBO * (1 - iAR));
									dB = dBa;
								}
								if (bC)
								{
									dCO = (dCa * (1 + iAR)) - dC + (dCO * (1 - iAR));
									dC = dCa;
								}

								if (bP)
								{
									dPO = (dPa * (1 + iAR)) - dP + (dPO * (1 - iAR));
									dP = dPa;
								}
								if (bQ)
								{
									dQO = (dQa * (1 + iAR)) - dQ + (dQO * (1 - iAR));
									dQ = dQa;
								}

								if (bU)
								{
									dUO = (dUa * (1 + iAR)) - dU + (dUO * (1 - iAR));
									dU = dUa;
								}
								if (bV)
								{
									dVO = (dVa * (1 + iAR)) - dV + (dVO * (1 - iAR));
									dV = dVa;
								}
								if (bW)
								{
									dWO = (dWa * (1 + iAR)) - dW + (dWO * (1 - iAR));
									dW = dWa;
								}

								iG = 56;
								bKeepGCode = false;
								break;

							case 60:
								if (_queue.Count > 0)
								{
									gi2 = _queue[_queue.Count - 1];
									gi2.INTERN_MARK |= CNCGO_AVL_OFF;
								}
								iMark &= ~CNCGO_AVL_ON;
								break;

							case 61:
								iMark |= CNCGO_AVL_ON;
								break;

							// G70 clears and G71 sets bit L−4 of wMark2 for an L from 4 to 12 in
							// the current helper slot: L5 affects bit 1.
							case 70:
								if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 3 + 9)
									wMark2 &= (ushort)(~(1 << (int)dL[iHM] - 4));
								break;

							case 71:
								if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 3 + 9)
									wMark2 |= (ushort)(1 << (int)dL[iHM] - 4);
								break;

							case 90:
								iAR = 0;
								break;

							case 91:
								iAR = 1;
								break;

							case 98:
								iIJAR = 0;
								break;

							case 99:
								iIJAR = 1;
								break;

							default:
								iG = GetIValue();
								break;
						}
						break;

					// Each H takes the next helper slot; H words beyond the third are ignored.
					case 'H':
						if (iHM < MAX_IPOSWITCHES)
						{
							iH[iHM] = GetIValue();
							iHM++;
							bKeepGCode = true;
						}
						break;

					case 'I':
						dI = GetDValue();
						bKeepGCode = true;
						break;

					case 'J':
						dJ = GetDValue();
						bKeepGCode = true;
						break;

					// K also sets bK, which the G4 and circle handling below tests.
					case 'K':
						dK = GetDValue();
						bKeepGCode = true;
						bK = true;
						break;

					case 'L':
						if (iHM < MAX_IPOSWITCHES)
						{
							dL[iHM] = GetDValue();
							dwOorL |= (ulong)(1 << (int)iHM);
						}
						break;

					case 'M':
						iM = GetIValue();
						bMLine = true;
						bKeepGCode = false;
						break;

					case 'N':
						iLineNumberDecoded = GHelpers.ReadSentenceNumber(GetWord);
						break;

					// An O word fills the helper slot with a fraction and clears its L bit, unless
					// the line has an M word. A variable expression is remembered for the G36/G37
					// check.
					case 'O':
						if (GetWord.Type == GVType.VAREXP)
							sVarExp = GetWord.VarExp;

						if (!bSawMword && iHM < MAX_IPOSWITCHES)
						{
							dOo[iHM] = GetDValue();
							dwOorL &= ~(ulong)(1 << (int)iHM);
						}
						break;
				}
			}
			#endregion Process G Code

			#region Before creating G Code or Circle Info Object: Adapt some Values

			// A G4 with K or T, or a G75, turns the line into an M-type object with M number −1 or
			// −2. For G4, T takes precedence over K as its value.
			if (bKeepGCode)
			{
				if ((bK || bT) && (iG == 4))
				{
					bMLine = true;
					iM = -1;
					if (bT)
						dK = dT;
				}

				if (bKeepGCode && (iG == 75))
				{
					bMLine = true;
					iM = -2;
				}
			}

			// M-type objects carry the M number in HELPID[0], K in T1 and the first L value in T2,
			// and they bypass the motion switch and its post-processing.
			if (bMLine)
			{
				SMC_NewObject();

				gi.MOVTYP = (short)120;
				gi.HELPID[0] = (short)iM;
				gi.T1 = dK;
				gi.T2 = dL[0];

				AddToQueue(gi);
			}
			else if (bKeepGCode)
			{
				// Circles mark X and Y (and Z in 3D) as programmed. They are then checked and fall
				// back to a straight line (iG 1) when the geometry does not fit.
				if (iG == 2 || iG == 3)
				{
					if (b3DMode)
						wAuxData |= 7;
					else
						wAuxData |= 3;

					#region circline
					bCircLine = false;
					// With R, the chord is measured in plane coordinates; a chord longer than the
					// diameter or near zero cannot form an arc.
					if (dR > 0)
					{
						if (b3DMode)
						{
							#region vA, vD
							v3D.x = dX - dXa;
							v3D.y = dY - dYa;
							v3D.z = dZ - dZa;
							v.x = v3DX.ScalProd(v3D);
							v.y = v3DY.ScalProd(v3D);
							#endregion vA, vD
						}
						else
						{
							#region vA, vD
							v.x = dX - dXa;
							v.y = dY - dYa;
							#endregion vA, vD
						}
						d = v.Length();

						dCircleAngle = 0;
						dT = 0;
						if ((d > 2 * dR + g_fSMC_CNC_EPS) || (d < g_fSMC_CNC_EPS))
							bCircLine = true;
					}
					else
					{
						if (iIJAR == 1)
						{
							dI += dXa;
							dJ += dYa;
							if (b3DMode)
								dK += dZa;
						}
						else
						{
							dI += dXO;
							dJ += dYO;
							if (b3DMode)
								dK += dZO;
						}

						// K (outside 3D mode, where it is the center's third coordinate) or T
						// gives a sweep angle, which is accepted between 1e-4 and 1080 degrees.
						if ((bK && !b3DMode) || bT)
						{
							if (bT)
								dCircleAngle = dT;
							else
								dCircleAngle = dK;

							if ((dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT) || (dCircleAngle > 1080))
								bCircLine = true;
						}
						else
						{
							dCircleAngle = 0;

							// Without an angle, the start and end must lie at the same distance
							// from the center within 1e-4; dPhi1 and dPhi2 temporarily hold those
							// radii.
							if (!b3DMode)
							{
								#region vA, vD
								v.x = dXa - dI;
								v.y = dYa - dJ;
								dPhi1 = v.Length();

								v.x = dX - dI;
								v.y = dY - dJ;
								dPhi2 = v.Length();
								#endregion
							}
							else
							{
								#region vA, vD
								v3D.x = dXa - dI;
								v3D.y = dYa - dJ;
								v3D.z = dZa - dK;
								v.x = v3DX.ScalProd(v3D);
								v.y = v3DY.ScalProd(v3D);
								dPhi1 = v.Length();

								v3D.x = dX - dI;
								v3D.y = dY - dJ;
								v3D.z = dZ - dK;
								v.x = v3DX.ScalProd(v3D);
								v.y = v3DY.ScalProd(v3D);
								dPhi2 = v.Length();
								#endregion
							}


							if (Math.Abs(dPhi1 - dPhi2) > g_fSMC_CNC_EPS_RELUCTANT)
								bCircLine = true;
						}

						// In 3D the center is mapped into plane coordinates, matching the start
						// and chord that case 2/3 passes to CreateCircle.
						if (b3DMode)
						{
							v3D.x = dI;
							v3D.y = dJ;
							v3D.z = dK;

							Matrix3 m = new Matrix3(v3DX, v3DY, v3DN);
							m.Transpone();
							v2 = m.Times(v3D);

							dI = v2.x;
							dJ = v2.y;
							dK = v2.z;
						}
					}

					if (bCircLine)
						iG = 1;
					#endregion circline
				}

				// Fills gi even when iG matches no case below; then nothing is queued.
				SMC_NewObject();

				// gi.MODE_3D mirrors b3DMode; G5, G6, G8 and G9 are refused in 3D mode.
				if (gi.MODE_3D)
				{
					if (iG == 5 || iG == 6 || iG == 8 || iG == 9)
					{
						wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
						return true;
					}
				}

				switch (iG)
				{
					case 0:
						#region Case 0
						gi.MOVTYP = (short)100;
						// For rapid moves, positive first additional-axis values take the place of
						// the path velocity, acceleration and deceleration.
						if (gi.VELADDAX[0] > 0)
						{
							gi.VEL = gi.VELADDAX[0];
							gi.VEL_END = gi.VEL;
						}
						if (gi.ACCADDAX[0] > 0)
							gi.ACCEL = gi.ACCADDAX[0];
						if (gi.DECADDAX[0] > 0)
							gi.DECEL = gi.DECADDAX[0];
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSt = 0;
						iSpl = 0;
						iMark = 0;
						break;
						#endregion Case 0

					case 1:
						#region Case 1
						gi.MOVTYP = 1;

						// A linear move without XY change becomes type 102 when Z is unchanged
						// too, or type 101 when only Z moves outside 3D mode.
						if ((dXa == dX) && (dYa == dY))
						{
							if (dZa == dZ)
								gi.MOVTYP = 102;
							else if (!b3DMode)
								gi.MOVTYP = 101;
						}
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);
						iSt = -1;
						iMark = 0;
						break;
						#endregion Case 1

					case 2:
					case 3:
						#region Case 2, 3
						ArcDir dir;
						dir = (iG == 2 ? ArcDir.CLW : ArcDir.CCLW);

						// In 3D, the start and chord are expressed in the plane frame, and the
						// component along the normal serves as the helix height.
						if (b3DMode)
						{
							Matrix3 m = new Matrix3(v3DX, v3DY, v3DN).Transpose();
							Vector3 vA = m.Times(dXa, dYa, dZa);
							Vector3 vD = m.Times(dX - dXa, dY - dYa, dZ - dZa);
							CreateCircle(GeoHelpers.Proj2D(vA), GeoHelpers.Proj2D(vD), vA.z, vD.z, dir);
						}
						else
							CreateCircle(new Vector2(dXa, dYa), new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, dir);

						iSt = -1;
						iMark = 0;
						break;
						#endregion Case 2, 3

					case 6:
						#region Case 6
						// Each coordinate is a quadratic in t from 0 to 1: x(t) = P2·t² + P3·t +
						// P4. At t = 0 it gives the start, at t = 1 the end and at t = 0.5 exactly
						// I, J, so the curve passes through that point.
						gi.MOVTYP = 5;
						gi.P1 = 0;
						gi.P2 = 2 * dXa + 2 * dX - 4 * dI;

						//v1C = 4 * v3.x - 3 * v1.x - v2.x
						gi.P3 = 4 * dI - 3 * dXa - dX;

						//v1B = v1.x
						gi.P4 = dXa;
						gi.P5 = 0;

						gi.P6 = 2 * dYa + 2 * dY - 4 * dJ;
						gi.P7 = 4 * dJ - 3 * dYa - dY;
						gi.P8 = dYa;

						gi.T1 = 0;
						gi.T2 = 1;

						gi.CalcLength();
						gi.CalcDestPoint();

						AddToQueue(gi);

						iSt = -1;
						iMark = 0;
						break;
						#endregion Case 6

					case 5:
					case 10:
						#region Case 5, 10
						// A segment with no movement queues nothing and restarts the spline chain.
						if ((dXa == dX) && (dYa == dY) && ((iG == 5) || (dZa == dZ)))
						{
							iSt = 0;
							iSpl = 0;
							break;
						}
						else
						{
							b = true;

							bFirstObject = true;
							i = 0;

							#region Compute v1A .. v1D and Apply same Operations to Previous Instruction if Necessary
							gi.MOVTYP = 5;
							gi.T1 = 0;
							gi.T2 = 1;
							gi.P1 = dXa;
							gi.P5 = dYa;
							gi.P2 = dX;
							gi.P6 = dY;
							if (iG == 10)
							{
								gi.MOVTYP = 10;
								gi.P9 = dZa;
								gi.P10 = dZ;
								gi.MODE_3D = true;
							}
							IGeoInfo pgi = null;
							// Walks back past administrative objects to the last real one;
							// bFirstObject stays true if there is none.
							while (b && i < _queue.Count)
							{
								pgi = _queue[_queue.Count - 1 - i];
								if (!pgi.IsAdministrative())
								{
									bFirstObject = false;
									b = false;
								}
								i++;
							}

							#region Original Code
							{
								Vector3 vTE;
								Vector3 vTA = V3(0, 0, 0);

								// A new chain starts when the previous object was not a spline of
								// this type or there is none. Its start tangent is the previous
								// end tangent vT, or the chord direction when iSt is 0 or vT is
								// zero.
								if (iSt <= 0 || bFirstObject || iG != pgi.MOVTYP)
								{
									iSpl = 0;

									Vector3 vDir = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0);
									vTA = vDir.Normalized();

									if (iSt == 0)
										vTE = vTA;
									else
									{
										Vector3 v = V3(vT.x, vT.y, iG == 10 ? vT.z : 0);
										vTE = v.Normalized();
									}
									if (vTE.Length() == 0) vTE = vTA;
									iSt = 1;
								}
								else
								{
									// Continuing a chain: the tangent at the shared point points
									// from two points back to the new end. The previous spline's
									// end tangent is turned to it with its length kept, so both
									// segments meet with the same direction.
									Vector3 v = V3(dX - dXaa, dY - dYaa, iG == 10 ? dZ - dZaa : 0);
									vTE = v.Normalized();

									Vector3 v2 = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0);
									vTA = v2.Normalized();

									pgi.TransfSplPH();//OK
									double t = V3(pgi.P4, pgi.P8, iG == 10 ? pgi.P12 : 0).Length();
									pgi.P4 = (vTE.x) * t;
									pgi.P8 = (vTE.y) * t;
									pgi.P12 = (vTE.z) * t;
									pgi.TransfSplHP();//OK

									pgi.CalcLength();
									pgi.CalcDestPoint();
								}

								// Tangents are scaled to chord length times KARD_SPL_LAMBDA over
								// three; a chord of 6 gives tangent vectors of length 2.
								double l = V3(gi.P1 - gi.P2, gi.P5 - gi.P6, iG == 10 ? gi.P9 - gi.P10 : 0).Length();
								double f = l * KARD_SPL_LAMBDA / 3;
								vTE *= f;
								vTA *= f;

								gi.P3 = (vTE.x);
								gi.P7 = (vTE.y);
								gi.P11 = (vTE.z);

								gi.P4 = (vTA.x);
								gi.P8 = (vTA.y);
								gi.P12 = (vTA.z);
								gi.TransfSplHP();//OK
								gi.CalcLength();
								gi.CalcDestPoint();
							}

							#endregion
							#endregion
							AddToQueue(gi);
							// Counts chained segments, so a following line or arc can turn the
							// last one's end tangent.
							iSpl++;
							iMark = 0;
							break;
						}
					#endregion Case 5, 10

					case 8:
					case 9:
						#region Case 8, 9
						gi.T1 = 1;

						// The center is made absolute, as for circles.
						if (iIJAR == 1)
						{
							dI += dXa;
							dJ += dYa;
						}
						else
						{
							dI += dXO;
							dJ += dYO;
						}

						gi.P1 = dI;
						gi.P2 = dJ;
						// K is the axis rotation in degrees. The start and end offsets from the
						// center are rotated by minus that angle into the axis frame.
						gi.P7 = (dK / 180) * Math.PI;
						gi.P3 = Math.Cos(gi.P7);
						gi.P4 = Math.Sin(gi.P7);

						v.x = gi.START_POS.X - gi.P1; v.y = gi.START_POS.Y - gi.P2;
						v2D.x = gi.DEST_POS.X - gi.P1; v2D.y = gi.DEST_POS.Y - gi.P2;

						v.Rotate(-gi.P7);
						v2D.Rotate(-gi.P7);

						// When the |y| values are equal, R in (0,1] is used as the axis ratio, and
						// the |x| values must match too. Otherwise the ratio comes from both
						// points: start (2,0) and end (0,1) give dist (0−4)/(0−1) = 4, root 2, y
						// values 0 and 2, radius P5 2, P8 0.5 and P6 1. When no ratio fits, T1
						// stays 1 and a straight line is queued.
						if (Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS)
						{
							if ((Math.Pow(v.x, 2) + Math.Pow(v.y, 2) > 0) && dR > 0 && dR <= 1 && (Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS))
							{
								v.y = v.y / dR;
								v2D.y = v2D.y / dR;
								gi.P8 = dR;
								gi.P5 = v.Length();
								gi.P6 = gi.P5 * gi.P8;
								gi.T1 = 0;
							}
						}
						else
						{
							dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
							if (dist >= 1)
							{
								dist = Math.Sqrt(dist);
								v.y = v.y * dist;
								v2D.y = v2D.y * dist;

								gi.P8 = 1 / dist;
								gi.P5 = v.Length();
								gi.P6 = gi.P5 * gi.P8;
								gi.T1 = 0;
							}
						}

						if (gi.T1 == 0)
						{
							// Start angle and sweep are found as in CreateCircle; G8 subtracts
							// 360, and a near-zero sweep becomes a full turn.
							gi.T1 = MathU.fmod(Math.Atan2(v.y, v.x) * 180 / Math.PI, 360);

							dPhi2 = MathU.fmod(Math.Atan2(v2D.y, v2D.x) * 180 / Math.PI - gi.T1, 360);
							if (iG == 8) dPhi2 -= 360;
							if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
								dPhi2 = 360;

							gi.T2 = dPhi2;

							gi.MOVTYP = (short)iG;
						}
						else
							gi.MOVTYP = 1;

						gi.CalcLength();

						AddToQueue(gi);
						iSt = -1;
						iMark = 0;
						break;

						#endregion Case 8, 9

					case 92:
						#region Case 92

						// Queues a zero-length rapid object whose start equals its end, so the
						// position is changed without motion.
						gi.MOVTYP = 100; // G00
						gi.START_POS = new PosInfo(gi.DEST_POS); // this sets the same endpoint again
						gi.LENGTH = 0;
						gi.VEL = 1;
						AddToQueue(gi);

						iSt = 0;
						iSpl = 0;
						iMark = 0;
						break;
						#endregion Case 92
				}

				#region Correct Overwrite Velocity, Acceleration and Deceleration Values
				if (iAddedObjects > 0)
				{
					if (_queue.Count > 0)
					{
						gi2 = _queue[_queue.Count - 1];

						// For a type 102 move, path velocity, acceleration and deceleration come
						// from the first additional axis that has a positive value and actually
						// moves, divided by its share of the path. Length 10, axis travel 5 and
						// axis velocity 20 give a factor of 0.5 and a VEL of 40. Slot 1 is Z and
						// is skipped in 3D mode.
						if (gi2.MOVTYP == 102)
						{
							bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;
							for (i = b3DMode ? 2 : 1; i <= 7; i++)
							{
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
											if ((gi2.DEST_POS.AUXDATA & 8) > 0)
												d = Math.Abs(gi2.DEST_POS.AA - gi2.START_POS.AA);
											else
												d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
											break;
										case 5:
											if ((gi2.DEST_POS.AUXDATA & 16) > 0)
												d = Math.Abs(gi2.DEST_POS.BB - gi2.START_POS.BB);
											else
												d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
											break;
										case 6:
											if ((gi2.DEST_POS.AUXDATA & 32) > 0)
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

										if (gi2.VELADDAX[i] > 0 && bOverwriteVel)
										{
											gi2.VEL = gi2.VELADDAX[i] / dFactor;
											if (gi2.VEL_END > 0) gi2.VEL_END = gi2.VEL;
											bOverwriteVel = false;
										}

										if (gi2.ACCADDAX[i] > 0 && bOverwriteAcc)
										{
											gi2.ACCEL = gi2.ACCADDAX[i] / dFactor;
											bOverwriteAcc = false;
										}

										if (gi2.DECADDAX[i] > 0 && bOverwriteDec)
										{
											gi2.DECEL = gi2.DECADDAX[i] / dFactor;
											bOverwriteDec = false;
										}
									}
								}
							}
						}

						// The last object's length completes the total; CreateCircle has already
						// added any full turns.
						dCompleteLength += gi2.LENGTH;

						// Walks the line's objects from newest to oldest. After the subtraction,
						// dPhi1 is the share of total length lying before the current object and
						// dPhi2 is its own share.
						dPhi1 = 1.0;
						for (j = 0; j < iAddedObjects; j++)
						{
							gi2 = _queue[_queue.Count - 1 - j];
							if (dCompleteLength > 0)
							{
								dPhi2 = gi2.LENGTH / dCompleteLength;
							}
							else
							{
								dPhi2 = 1;
							}
							dPhi1 -= dPhi2;

							for (i = 0; i < MAX_IPOSWITCHES; i++)
							{
								if (iH[i] == 0)
								{
									gi2.HELPID[i] = 0;
								}
								else
								{
									gi2.HELPID[i] = (short)iH[i];
									// An L value is a distance along the line's path, counted from
									// the end when negative, converted into a fraction of this
									// object; zero-length objects keep the distance itself. An O
									// value is a fraction of the whole path: with objects of
									// length 6 then 4 and O 0.8, the 4 gets (0.8 − 0.6) / 0.4 =
									// 0.5 and the 6 gets 0.8 / 0.6 ≈ 1.33.
									if ((dwOorL & (ulong)(1 << i)) > 0)
									{
										if (gi2.LENGTH > 0)
										{
											if (dL[i] >= 0)
											{
												gi2.HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
											}
											else
											{
												gi2.HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
											}
										}
										else
										{
											if (dL[i] >= 0)
											{
												gi2.HELPPOS[i] = dL[i] - dPhi1 * dCompleteLength;
											}
											else
											{
												gi2.HELPPOS[i] = dCompleteLength + dL[i] - dPhi1 * dCompleteLength;
											}
										}
									}
									else
									{
										if (dPhi2 > 0)
										{
											gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
										}
										else
										{
											gi2.HELPPOS[i] = dOo[i];
										}
									}
								}
							}

							for (i = 0; i < MAX_IPOSWITCHES; i++)
							{
								if (gi2.HELPID[i] != 0)
								{
									// A position outside 0..1 lies on another object, so the entry
									// is dropped, later entries move down one slot and i is
									// decremented to recheck the moved entry. In the example, the
									// object of length 6 loses the switch.
									if (gi2.HELPPOS[i] < 0 || gi2.HELPPOS[i] > 1)
									{
										gi2.HELPID[i] = 0;
										gi2.HELPPOS[i] = 0;
										for (k = i + 1; k < MAX_IPOSWITCHES; k++)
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
						}
					}

					// Helper slots are cleared here only when objects were queued.
					for (i = 0; i < MAX_IPOSWITCHES; i++)
					{
						iH[i] = 0;
					}
					dwOorL = 0;
					iHM = 0;
				}
				#endregion

				// After a line or arc that follows a spline chain, the last spline's end tangent
				// is turned to the new object's start tangent, with its length kept.
				if (iG != 5 && iG != 10 && iSt == -1)
				{
					#region Compute New Tangent T2
					if (iSpl > 0)
					{
						i = 1;
						vT = gi.GetTangent(0);
						vT.Norm();

						gi2 = null;
						// The search skips the object just queued; if no spline remains in the
						// queue, decoding stops with an error.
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

						gi2.TransfSplPH();//OK
						vD.x = gi2.P4;
						vD.y = gi2.P8;
						if (gi2.MOVTYP == 10)
							vD.z = gi2.P12;
						else
							vD.z = 0;
						v3D = vT;

						if (gi2.MOVTYP == 5)
							v3D.z = 0;

						v3D.Norm();

						gi2.P4 = v3D.x * vD.Length();
						gi2.P8 = v3D.y * vD.Length();
						if (gi2.MOVTYP == 10)
							gi2.P12 = v3D.z * vD.Length();

						gi2.TransfSplHP();//OK

						gi2.CalcLength();
						gi2.CalcDestPoint();
					}
					iSpl = 0;

					#endregion Compute New Tangent T2
				}

				// Remembers the end tangent of the last real object as vT, the start tangent for a
				// spline that starts next.
				if (iSt != 0)
				{
					#region Compute New Tangent T1
					b = true;
					i = 0;

					while (b && _queue.Count > i)
					{
						gi2 = _queue[_queue.Count - 1 - i];

						if (!gi2.IsAdministrative())
						{
							b = false;
							vT = gi2.GetTangent(1);
							vT.Norm();
						}

						i++;
					}
					#endregion Compute New Tangent T1
				}
			}

			#endregion Before creating G Code or Circle Info Object: Adapt some Values

			return false;
		}

		/// <summary>
		/// Stores a positive value as the slot's acceleration and a negative one as its
		/// deceleration; 0 clears both. It returns false for a nonzero magnitude under 1e-4, though
		/// the value has already been stored.
		/// </summary>
		private bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue)
		{
			if (fValue > 0)
			{
				adAcc[byAddAxInArr] = fValue;
				if (fValue < g_fSMC_CNC_EPS_RELUCTANT)
					return false;
			}
			else if (fValue < 0)
			{
				adDec[byAddAxInArr] = -fValue;
				if (-fValue < g_fSMC_CNC_EPS_RELUCTANT)
					return false;
			}
			else
			{
				adAcc[byAddAxInArr] = 0;
				adDec[byAddAxInArr] = 0;
			}
			return true;
		}

		/// <summary>
		/// Fills gi from the decoder state: next object number, marks, start and end of every axis,
		/// aux bits, profile, feeds, tool radius from D and the plane frame. Length and all
		/// parameters are zeroed, so nothing from the previous object remains.
		/// </summary>
		private void SMC_NewObject()
		{
			#region Initialization
			iObjNo++;

			gi.OBJ_NR = iObjNo;
			// After the backward word loop, GetWord is the line's marker word, so objects get the
			// line's source line.
			gi.SOURCELINE_NR = GetWord._iSourceLine;
			gi.INTERN_MARK = (ushort)iMark;
			gi.INTERN_MARK2 = wMark2;

			gi.START_POS.X = dXa;
			gi.DEST_POS.X = dX;

			gi.START_POS.Y = dYa;
			gi.DEST_POS.Y = dY;

			gi.START_POS.Z = dZa;
			gi.DEST_POS.Z = dZ;

			gi.START_POS.AA = dAa;
			gi.DEST_POS.AA = dA;

			gi.START_POS.BB = dBa;
			gi.DEST_POS.BB = dB;

			gi.START_POS.CC = dCa;
			gi.DEST_POS.CC = dC;

			gi.START_POS.A1 = dPa;
			gi.DEST_POS.A1 = dP;

			gi.START_POS.A2 = dQa;
			gi.DEST_POS.A2 = dQ;

			gi.START_POS.A3 = dUa;
			gi.DEST_POS.A3 = dU;

			gi.START_POS.A4 = dVa;
			gi.DEST_POS.A4 = dV;

			gi.START_POS.A5 = dWa;
			gi.DEST_POS.A5 = dW;

			gi.START_POS.AUXDATA = wAuxData;
			gi.DEST_POS.AUXDATA = wAuxData;

			gi.START_POS.SPROFILE = wSProfile;
			gi.DEST_POS.SPROFILE = wSProfile;

			gi.VEL_END = dF;
			gi.VEL = dF;
			gi.ACCEL = dAcc;
			gi.DECEL = dDec;

			// CopyTo copies the values, so later changes to adF, adAcc and adDec do not reach
			// objects already filled.
			adF.CopyTo(gi.VELADDAX, 0);
			adAcc.CopyTo(gi.ACCADDAX, 0);
			adDec.CopyTo(gi.DECADDAX, 0);

			gi.TOOLRADIUS = dD;

			gi.LENGTH = 0.0;
			for (int ix = 0; ix != gi.P.Length; ++ix)
				gi.P[ix] = 0.0;

			gi.MODE_3D = b3DMode;
			gi.vN = v3DN;
			gi.vX = v3DX;
			gi.vY = v3DY;
			#endregion Initialization
		}

		#region IDecoder

		public DecoderState GetState()
		{
			// Reports modes, offsets and the plane frame, with the offsets built the same way as
			// in AddToQueue.
			return new DecoderState(this.b3DMode, (GMode)(iAR == 0 ? 0 : 1), (GMode)(iIJAR == 0 ? 0 : 1),
				NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, 7),
				this.v3DX, this.v3DY, this.v3DN);
		}

		private static Vector3 V3(double x, double y, double z)
		{
			return new Vector3(x, y, z);
		}

		private int GetIValue()
		{
			// Words written as variable expressions are resolved through the offline variable
			// table.
			if (GetWord.Type == GVType.VAREXP)
				return ToInt(LookupVar(GetWord.VarExp));
			else
				return GWord.GetIValue(GetWord);
		}

		private double GetDValue()
		{
			if (GetWord.Type == GVType.VAREXP)
				return LookupVar(GetWord.VarExp);
			else
				return GWord.GetDValue(GetWord);
		}

		private double LookupVar(string stVarExp)
		{
			// Names are matched case-insensitively by upper-casing, and a missing name raises an
			// exception that quotes it.
			string stVarUpper = stVarExp.ToUpperInvariant();
			if (!_offlineVars.ContainsKey(stVarUpper))
			{
				string msg = string.Format(Strings.Dec_VarNotFound_1, stVarUpper);
				throw new Exception(msg);
			}
			return _offlineVars[stVarUpper];
		}

		private static int ToInt(double d)
		{
			// Math.Round rounds to the nearest integer with halves to even. Only results within
			// int range are accepted, and the 0.1 margin lets the exact boundary values through.
			double rd = Math.Round(d);
			if ((rd < -2147483648.1) || (rd > 2147483647.1))
				throw new OverflowException(Strings.Dec_IntOverflow);
			return (int)rd;
		}
		#endregion IDecoder
	}
}
