/*
 * Decodes a list of parsed G-code words into a queue of geometric objects for the path
 * interpolators, one block per call. The objects are lines, arcs, splines, parabolas, helices,
 * rapid moves and administrative entries. A block is the run of words from one 'N' marker up to
 * the next 'N' or '*' word. The caller keeps calling CyclicAction until it returns true, then
 * reads ErrorNumber. All decoding state lives in fields and carries over between calls: commanded
 * and block-start positions, zero offsets, feeds and accelerations, the plane frame and spline
 * tangents. Each object is built in the shared gi by SMC_NewObject, and AddToQueue appends a clone
 * of it and a matching GAttribute, so _queue and _attribs grow in step.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.CNCFBInstance;
	using PELTELOR.ElreVia.Controls;

	public class Decoder_340x : IDecoder
	{
	/// <summary>
	/// Sentence number of the last N word handled, read through GHelpers.ReadSentenceNumber.
	/// </summary>
	private int iLineNumberDecoded;
	private int i;
	/// <summary>
	/// iL and iLn bound the current block in _words: iL is the index of its leading marker and iLn
	/// the index of the next marker or the list count. The next call starts its search at iLn.
	/// </summary>
	private int iL;
	private int iLn;
	/// <summary>
	/// Commanded values. Axis words update them in place, so an axis not named in a block keeps its
	/// last target.
	/// </summary>
	private double dX;
	private double dY;
	private double dZ;
	private double dA;
	private double dB;
	private double dC;
	private double dI;
	private double dJ;
	private double dR;
	private double dP;
	private double dQ;
	private double dU;
	private double dV;
	private double dW;
	private double dF;
	private double dD;
	/// <summary>
	/// Path acceleration and deceleration, both kept positive; the sign of an E word chooses which
	/// one it sets.
	/// </summary>
	private double dAcc;
	private double dDec;
	/// <summary>
	/// Per-axis feed, acceleration and deceleration in eight slots. Slot 0 serves rapid moves (G0),
	/// and all eight are copied into every new object.
	/// </summary>
	private double[] adF = new double[8];
	private double[] adAcc = new double[8];
	private double[] adDec = new double[8];
	/// <summary>
	/// Block start values. CyclicAction copies the commanded values here before parsing, so they
	/// are the end point of the previous block.
	/// </summary>
	private double dXa;
	private double dYa;
	private double dZa;
	/// <summary>
	/// Start point of the previous block, used for the tangent at a joint between two chained
	/// spline blocks.
	/// </summary>
	private double dXaa;
	private double dYaa;
	private double dZaa;
	private double dAa;
	private double dBa;
	private double dCa;
	private double dUa;
	private double dVa;
	private double dWa;
	private double dPa;
	private double dQa;
	private double dDa;
	/// <summary>
	/// Zero offsets per axis. An axis word in absolute mode adds its offset; G53 clears them and
	/// G54 to G56 set them.
	/// </summary>
	private double dXO;
	private double dYO;
	private double dZO;
	private double dAO;
	private double dBO;
	private double dCO;
	private double dPO;
	private double dQO;
	private double dUO;
	private double dVO;
	private double dWO;
	private double dK;
	private double dT;
	private int iG;
	private int iSt;
	private int iSpl;
	private int iM;
	private int iAR;
	private int iIJAR;
	private ushort wAuxData;
	private ushort wSProfile;
	/// <summary>
	/// Number of auxiliary switch slots. H words fill them in order, and each slot gets a position
	/// from an L or an O word.
	/// </summary>
	private static int MAX_IPOSWITCHES = 3;
	private double[] dOo = new double[MAX_IPOSWITCHES];
	private int iMark;
	private double[] dL = new double[MAX_IPOSWITCHES];
	private int[] iH = new int[MAX_IPOSWITCHES];
	/// <summary>
	/// vT holds the normalized end tangent of the last non-administrative object and seeds the
	/// start tangent of a new spline chain. vD is scratch space for rescaling a spline's end
	/// tangent.
	/// </summary>
	private Vector3 vD;
	private Vector3 vT;
	private Vector2 v;
	private Vector2 v2D;
	/// <summary>
	/// bKeepGCode marks a block that must produce an object. It is reset on each call and set by
	/// axis, I/J/K/R/T/H words and the motion G codes.
	/// </summary>
	private bool bKeepGCode;
	/// <summary>
	/// bCircLine is set when an arc block cannot form an arc; the block is then decoded as a line.
	/// </summary>
	private bool bCircLine;
	/// <summary>
	/// Wraps the PosInfo constructor and passes 0.0 for the value between the fifth additional axis
	/// and the aux data.
	/// </summary>
	private static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c, double a1, double a2, double a3, double a4, double a5, ushort usAuxData)
		{
		return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0.0, usAuxData);
		}
	enum ArcDir { CLW, CCLW };
	double dPhi1;
	double dPhi2;

	double dist;

	/// <summary>
	/// Running object number, incremented for every created object and never reset.
	/// </summary>
	int iObjNo;
	bool bA;
	bool bB;
	bool bC;
	bool bK;
	/// <summary>
	/// Set when the matching word appears in the current block and cleared at the start of each
	/// call. G54 to G56 use them to pick which offsets to change.
	/// </summary>
	bool bT;
	bool bX;
	bool bY_;
	bool bZ;
	bool bU;
	bool bV;
	bool bW;
	bool bP;
	bool bQ;
	/// <summary>
	/// Bit i set means switch slot i was positioned by an L word (a distance); cleared means by an
	/// O word (a fraction of the block).
	/// </summary>
	ulong dwOorL;
	/// <summary>
	/// Next free switch slot in the current block; an L or O word is stored into this slot.
	/// </summary>
	int iHM;
	bool b;

	int j;
	int k;
	double d;

	/// <summary>
	/// Sentence number a G20 jump is looking for, or -1 when no jump is pending.
	/// </summary>
	int iJumptoLine;

	/// <summary>
	/// Implicit variable, changed by G36/G37 and copied into K at the start of each block.
	/// </summary>
	short iImplVar;
	/// <summary>
	/// Number of objects queued in the current block; the embedding step walks back over this many
	/// queue entries.
	/// </summary>
	int iAddedObjects;
	/// <summary>
	/// Summed length of the objects queued for the current block, used to convert switch positions
	/// into per-object fractions.
	/// </summary>
	double dCompleteLength;
	/// <summary>
	/// Used while transferring additional-axis values to MOVTYP 102 objects, so that the first
	/// qualifying axis sets each of velocity, acceleration and deceleration.
	/// </summary>
	bool bOverwriteVel;
	bool bOverwriteAcc;
	bool bOverwriteDec;
	/// <summary>
	/// Bit flags combined in iMark and INTERN_MARK. The LEFT/RIGHT/_ON bits go on new objects; the
	/// _OFF bits are ORed onto the last queued object.
	/// </summary>
	public static readonly ushort CNCGO_WR_OFF = 1;

	public static readonly ushort CNCGO_WR_LEFT = 2;
	public static readonly ushort CNCGO_WR_RIGHT = 4;
	public static readonly ushort CNCGO_SRP_OFF = 8;
	public static readonly ushort CNCGO_SP_ON = 16;
	public static readonly ushort CNCGO_RP_ON = 32;
	public static readonly ushort CNCGO_AVL_OFF = 64;
	public static readonly ushort CNCGO_AVL_ON = 128;
	public static readonly double KARD_SPL_LAMBDA = 1.0;
	double dFactor;
	bool b3DMode;
	Vector3 v3DX;
	Vector3 v3DY;
	Vector3 v3DN;
	Vector3 v3D;
	Vector3 v2;
	/// <summary>
	/// Programmed sweep angle in degrees for K/T arcs, or 0 when the arc end is given by
	/// coordinates.
	/// </summary>
	double dCircleAngle;
	bool bStepSuppress;
	/// <summary>
	/// gi is reused for every object. AddToQueue stores clones, so refilling it does not change
	/// queued entries.
	/// </summary>
	IGeoInfo gi;
	IGeoInfo gi2;
	bool bFirstObject;
	bool bObjectFound;
	bool bMLine;

	/// <summary>
	/// Word currently being read. GetIValue and GetDValue read from it, and the position properties
	/// report it.
	/// </summary>
	GWord GetWord;
	/// <summary>
	/// EPS_RELUCTANT is the looser tolerance, used for minimum accelerations, arc angles and radius
	/// matching. EPS is used for chord-length and zero-angle tests.
	/// </summary>
	public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 0.0001;
	public static readonly double g_fSMC_CNC_EPS = 0.000001;
	public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;
	public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;
	public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;
	public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;
	public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;
	public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;
	ushort wErrorID;
		/// <summary>
		/// Shared with the caller. _words is the input, and _queue and _attribs receive one entry
		/// each per AddToQueue call.
		/// </summary>
		List<IGeoInfo> _queue;
		List<GElem> _words;
		List<GAttribute> _attribs;
		Dictionary<string, double> _offlineVars;

	

#region	(public constructors)

		
		/// <summary>
		/// Stores the shared lists by reference and sets the modal defaults. The start position
		/// from args seeds the commanded values, so the first block starts from there. Nothing is
		/// decoded until CyclicAction runs.
		/// </summary>
		public Decoder_340x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression, Dictionary<string, double> offlineVars)
		{
			_queue = queue;
			_words = words;
			_attribs = attribs;
			v3DX = V3(1.0, 0.0, 0.0);
			v3DY = V3(0.0, 1.0, 0.0);
			v3DN = V3(0.0, 0.0, 1.0);

			v3D = V3(0.0, 0.0, 0.0);
			v2 = V3(0.0, 0.0, 0.0);

			// Sollwerte (Wertespeicher)
			iLineNumberDecoded	= 0;
			iL	= 0;
			iLn	= 0;

			dF		= args.DefaultVel;
			dD		= 0.0;                      // adressiert noch nicht angekommen
			dAcc	= args.DefaultAcc;
			dDec	= args.DefaultDec;          // liegt immer in normierte Form: wenn -100 übergeben, dann hier als +100 speichern!
			// Only slot 0 of the per-axis arrays gets defaults; the loop below zeroes slots 1 to
			// 7.
			adF[0]	= args.DefaultVelFF;
			adAcc[0]= args.DefaultAccFF;
			adDec[0]= args.DefaultDecFF;
			for (i=1; i<8; i++)
			{
			adF[i]		= 0.0;					         
			adAcc[i]	= 0.0;
			adDec[i]	= 0.0;
			}
			// Istwerte (Arbeitsspeicher)
			dXa	= dYa = dZa		    = 0.0;   
			dXaa	= dYaa = dZaa	    = 0.0;
			dAa		= dBa = dCa		= 0.0;
			dUa		= dVa = dWa = dPa = dQa	= 0.0;
			dDa		= 0.0;
			// aktuelle (zu fahrende) Koordinaten
			for (i=0; i<MAX_IPOSWITCHES; ++i)
			{
			dOo[i]	= 0.0;
			dL[i]	= 0.0;
			iH[i]	= 0;
			}
			// iG stays -1 until a G word sets it, so coordinates before any motion G code match
			// none of the object cases and queue nothing.
			iG		= -1;
			iSt		= 0;
			iSpl	= 0;
			iM		= 0;
			iAR		= 0;							// absolute Mode per Default
			iIJAR	= 1;							// incremental Mode per Default
			wAuxData	= 0;
			wSProfile	= 0;
			vT = V3(0.0, 0.0, 0.0);
			vD = V3(0.0, 0.0, 0.0);
			v2D = new Vector2(0.0, 0.0);
			v = new Vector2(0.0, 0.0);
			bKeepGCode = false;
			bCircLine = false;
			dPhi1 = 0.0;
			dPhi2 = 0.0;
			dist = 0.0;
			iObjNo = 0; 
			// bK starts true, but CyclicAction clears it on every call.
			bK = true;
			dwOorL = 0;
			iHM = -1;
			b = false;
			bFirstObject = false;
			bObjectFound = false;
			bMLine = false;
			j = k = 0;
			d = 0.0;
			iJumptoLine = -1;
			iImplVar = 1;
			iAddedObjects = 0;
			dCompleteLength = 0.0;
			bOverwriteVel = false;
			bOverwriteAcc = false;
			bOverwriteDec = false;
			dFactor = 0.0;

			gi = new GeoInfo();
			gi2 = null;
			GetWord	= null;
			wErrorID= 0;

			v3DN.x = 0.0;
			v3DN.y = 0.0;
			v3DN.z = 1.0;

			b3DMode = false;

			// The start position becomes the commanded position, which the first block copies as
			// its start.
			dX	= args.StartPos.X;		         
			dY	= args.StartPos.Y;
			dZ	= args.StartPos.Z;
			dA	= args.StartPos.AA;
			dB	= args.StartPos.BB;
			dC	= args.StartPos.CC;

			dI = 0.0;
			dJ = 0.0;

			dK = 0.0;
			dR = 0.0;
			dP = args.StartPos.A1; // achse 1 ist virtual
			dQ = args.StartPos.A2;
			dU = args.StartPos.A3;
			dV = args.StartPos.A4;
			dW = args.StartPos.A5;

			bStepSuppress = bStepSuppression;
			_offlineVars = offlineVars;

			return;
		}

#endregion		// (public constructors)
	
	
#region	(public properties)
			
		public ushort ErrorNumber
		{
			get
			{
				return wErrorID;
			}
			
		}

		/// <summary>
		/// Position of the word being read, or -1/0 while no word is current. GetWord is set before
		/// each value is read, so after an exception from a variable lookup these point at the
		/// offending word.
		/// </summary>
		public int CurrentLine
		{
			get
			{
				if (GetWord != null)
					return GetWord._iSourceLine;
				return -1;
			}

		}
		public int CurrentColumn
		{
			get
			{
				if (GetWord != null)
					return GetWord._iColumnNumber;
				return 0;
			}
		}
		public int CurrentWordLen
		{
			get
			{
				if (GetWord != null)
					return GetWord._iLength;
				return 0;
			}
		}
	#endregion	//	(public properties)
	

	/// <summary>
	/// Builds arcs in plane coordinates from the start vA and the chord vD; dP4 and dP5 are the
	/// start and delta of the out-of-plane coordinate. When dR &gt; 0 the center comes from the
	/// radius; otherwise dI/dJ must already hold the absolute center. A programmed sweep
	/// (dCircleAngle &gt; 0) is split into full 360° turns plus a remainder, each queued
	/// separately, with the z delta shared in proportion to angle.
	/// </summary>
	void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
	{
	double dSign = (dir == ArcDir.CLW)? -1.0: +1.0;
	double dLength0 = vD.Length();
		if (dR > 0.0)	{		// Radiusprogrammierung
						        // Koordinaten der beiden Kreismittelpunkte
						        // 2 -> 1 Transformation + Hauptsatz
			dPhi1 = Math.Acos(Math.Min(1.0, dLength0 / (2.0 * dR)));
			dI = vA.x + vD.x/2.0 - dSign * vD.y * Math.Sin(dPhi1) * dR / dLength0;
			dJ = vA.y + vD.y/2.0 + dSign *  vD.x * Math.Sin(dPhi1) * dR / dLength0;
		}	
						// vA -> c1 : Winkel und Radius
		dPhi1 = MathU.fmod(Math.Atan2(vA.y - dJ, vA.x - dI) / Math.PI * 180.0, 360.0);
		dR = Math.Sqrt(Math.Pow(vA.y - dJ, 2.0) + Math.Pow(vA.x - dI, 2.0));
		// Zerlegung in Teilvektor-Längen
		gi.MOVTYP = (short)((dir == ArcDir.CLW)? 2 : 3);
		gi.P1 = dI;
		gi.P2 = dJ;
		gi.P3 = dR;
		gi.P4 = dP4;
		gi.P5 = dP5;
		
		gi.T1 = dPhi1;

		d = gi.P5;

		// Example: 900° with a z delta of 10 queues two full turns with P5 = 10·360/900 = 4 each,
		// then a 180° remainder with P5 = 10·180/900 = 2, for a total of 10.
		for (i=1; i<=Math.Truncate(dCircleAngle / 360.0); i++)
		{
			gi.P5 = d * 360.0 / dCircleAngle;		// z-Anteil entspr. vollem Winkel
			gi.T2 = dSign * 360.0;
			gi.CalcLength();
			gi.CalcDestPoint();
			
			AddToQueue(gi);
			dCompleteLength += gi.LENGTH;
			
						// für n-volle Kreise...
			gi.P4 = dP4 + gi.P5 * i;
			gi.START_POS.Z = gi.P4;
		}

		Vector2 v3 = new Vector2(vA.x, vA.y);
		v3.Add(vD);


		if (dCircleAngle > 0.0)
		{
			dPhi2 = dSign * MathU.fmod(dCircleAngle, 360.0);
			gi.P5 = d * dSign * dPhi2 / dCircleAngle;
		}
		else
		{
			// Without an angle, the sweep is the end angle minus the start angle; for clockwise
			// arcs 360 is subtracted. A sweep of zero (end equals start) becomes a full turn in
			// the arc direction.
			dPhi2 = MathU.fmod(Math.Atan2(v3.y - dJ, v3.x - dI) / Math.PI * 180.0 - dPhi1, 360.0);
			if (dir == ArcDir.CLW) 
			dPhi2 -= 360.0;
			if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS) 
				dPhi2 = dSign * 360.0;
		}

		gi.T2 = dPhi2;	 
		// dPhi2 is zero only when the angle is a whole multiple of 360. No remainder is queued
		// then, and the last full turn's length is taken back out because the embedding step adds
		// the queue tail's length again.
		if (dPhi2 != 0.0)
		{
			gi.CalcLength();
			if (dCircleAngle > 0.0)
			{
				// Only angle-programmed arcs compute their destination; otherwise DEST_POS keeps
				// the programmed end set by SMC_NewObject.
				gi.CalcDestPoint();
			}
			
			AddToQueue(gi);
		}
		else
		{
			dCompleteLength -= gi.LENGTH;
		}
		// With an angle the end point comes from the arc, so the commanded X/Y/Z are overwritten
		// with it for the next block.
		if (dCircleAngle > 0.0)
		{
			dX = gi.DEST_POS.X;
			dY = gi.DEST_POS.Y;
			dZ = gi.DEST_POS.Z;
		}
	}

	/// <summary>
	/// Appends a clone of gi and a GAttribute holding the block's words (indices iL up to iLn), the
	/// current G90/G91 and IJ modes, and the offsets. Each call adds exactly one entry to each list
	/// and counts it in iAddedObjects.
	/// </summary>
	void AddToQueue(IGeoInfo gi)
	{
	List<GElem> sub	= new List<PELTELOR.ElreVia.CNCEditor.GElem>();
		_queue.Add(gi.Clone());
		for (int n=iL; n!=iLn; n++)
			sub.Add(_words[n]);
		GAttribute ga = new GAttribute(gi.SOURCELINE_NR, (iAR == 0) ? GMode.Absolute : GMode.Incremental, (iIJAR == 0) ? GMode.Absolute : GMode.Incremental, NewPosInfo(dXO, dYO, dZO, 0.0, 0.0, 0.0, dPO, dQO, dUO, dVO, dWO, 7), sub);
		_attribs.Add(ga);

		iAddedObjects++;

	}

	/// <summary>
	/// A block boundary is a GWord with address '*' (end of program) or 'N' (next block); other
	/// GElem types never end a block.
	/// </summary>
	static bool IsEndMarker(GElem gc)
	{
		GWord gw = gc as GWord;
		return gw != null && (gw.Address == '*' || gw.Address == 'N');
	}
	
	/// <summary>
	/// Decodes the next block and queues its objects. Returns true when decoding is over, either at
	/// the end of the words or on an error stored in wErrorID. Returns false when the caller should
	/// call again, which includes skipped blocks. It can also throw for unknown variables, integer
	/// overflow, or a G36/G37 in a block with an O variable expression.
	/// </summary>
	public bool CyclicAction()
		{
			int iD;
			int iGNew;
			bool bIncrement;
			short iVal;
			Matrix3 mtx;
			Vector3 vO;
			ArcDir dir;
			Matrix3 mtx3;
			Vector3 vE3;
			IGeoInfo giPrev;
			Vector3 vTangStart;
			Vector3 vDirStart;
			double dTangLen;
			double dLambda;

			// Rolls the positions: the last commanded values become this block's start, and the
			// previous start moves to the dXaa trio.
			dXaa = dXa;
			dYaa = dYa;
			dZaa = dZa;
			dXa = dX;
			dYa = dY;
			dZa = dZ;
			dPa = dP;
			dQa = dQ;
			dUa = dU;
			dVa = dV;
			dWa = dW;
			dDa = dD;
			dAa = dA;
			dBa = dB;
			dCa = dC;
			dI = 0.0;
			dJ = 0.0;
			dR = 0.0;
			dK = 0.0;
		dT = 0.0;
			iHM = 0;
			dwOorL = 0L;
			dCompleteLength = 0.0;
			bA = false;
			bB = false;
			bC = false;
			bK = false;
			bT = false;
			bX = false;
			bY_ = false;
			bZ = false;
			bP = false;
			bQ = false;
			bU = false;
			bV = false;
			bW = false;
			i = 0;  
			while (i < MAX_IPOSWITCHES)
			{
				iH[i] = 0;
				i++;
			}
			iAddedObjects = 0;	
			bKeepGCode = false;
			bMLine = false;
			// K defaults to the implicit variable, so a G20 without a K word uses it as its
			// condition.
			dK = (double) iImplVar;
			iL = iLn;
			string sVarExp = null;
			bool bGoOverVar = false;
			GetWord = null;
			// Searches for the next block marker, starting where the last block ended.
			while ((iL != _words.Count) && !IsEndMarker(_words[iL]))
				++iL;
			if (iL != _words.Count)
				GetWord = _words[iL] as GWord;

			// The end of the words or a '*' word ends decoding. A pending jump then means its
			// target was never found; otherwise the last queued object gets an end velocity of 0.
			if ( (iL == _words.Count) || ((char)GetWord.Address == '*'))
			{
				if ( iJumptoLine >= 0 )
				{
					wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
					return true;
				}
				else if (_queue.Count > 0)
				{
					gi2 = _queue[_queue.Count - 1];
					gi2.VEL_END = 0.0;
				}
				return true;
			}

			// Finds the end of this block. An M word anywhere in it stops O words in the block
			// from being stored as switch positions.
			iLn = iL;
			++iLn;

			while ((iLn != _words.Count) && !IsEndMarker(_words[iLn]))
			{
				GWord gw = _words[iLn] as GWord;
				if (gw != null && gw.Address == 'M')
				{
					bGoOverVar = true;
				}
				++iLn;
			}

			// While a jump is pending, blocks are skipped until the one whose sentence number
			// matches; that block is then decoded normally.
			if ( iJumptoLine >= 0 )
			{
				if ( GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine )
					return false;
				iJumptoLine = -1;
			}

			// GetWord is still the leading marker here; a negative value on it skips the block
			// when step suppression is on.
			if ( (GetIValue() < 0) && bStepSuppress )
			{
				return false;
			}

			// Words are handled from the last one back to the marker, so each word sees the
			// effects of the words written after it. This is why G54 to G56 act only on axis words
			// after them, G16 and G20 use the I/J/K/L values after them, and each H pairs with the
			// L or O written after it.
			for ( i = iLn; i > iL; )
			{
				i--;
				GetWord = _words[i] as GWord;
				if (GetWord == null)
					continue;
				switch ((char)GetWord.Address)
				{
						// Programmwortanalyse
						// ====================
					case  'A':
						// A and U share a pair of aux bits and exclude each other: A sets its bit
						// and clears U's. If U was handled first (written after A), its base is
						// taken back out, so dU holds just its word value either way.
						wAuxData |= 8;
						wAuxData &= 65279;
						dA = dA * iAR + GetDValue() + dAO * (1 - iAR);
						bA = true;
						bKeepGCode = true;
						if (bU)
							dU = dU - (dUa * iAR + dUO * (1 - iAR));
						break;
					case  'B':
								wAuxData |= 16;
								wAuxData &= 65023;
								dB = dB * iAR + GetDValue() + dBO * (1 - iAR);
								bB = true;
						bKeepGCode = true; 
						if (bV)
							dV = dV - (dVa * iAR + dVO * (1 - iAR));
								break;
					case  'C':
								wAuxData |= 32;
								wAuxData &= 64511;
								dC = dC * iAR + GetDValue() + dCO * (1 - iAR);
								bC = true;
						bKeepGCode = true;
						if (bW)
							dW = dW - (dWa * iAR + dWO * (1 - iAR));
								break;

					case  'D':
								dD = GetDValue();
								break;

					// E sets the acceleration when positive and the deceleration (stored positive)
					// otherwise. A result below 0.0001, including E0, stops decoding with an
					// error.
					case  'E':
						if (GetDValue() > 0.0)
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

				case  'F':
					dF = GetDValue();
					break;

				case  'G':
					iGNew = GetIValue();
					switch (iGNew)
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
							iG = iGNew;
							bKeepGCode = true;
							break;
						case 15:				// 2D-Modus
							b3DMode = false;
							v3DN.x = 0.0;
							v3DN.y = 0.0;
							v3DN.z = 1.0;
							v3DX.x = 1.0;
							v3DX.y = 0.0;
							v3DX.z = 0.0;
							v3DY.x = 0.0;
							v3DY.y = 1.0;
							v3DY.z = 0.0;
							bKeepGCode = false;
							break;
						case 16:				// Ebene über Normale IJK
							b3DMode = true;
							v3DN.x = dI;
							v3DN.y = dJ;
							v3DN.z = dK;
							// With the normal along ±Z, X stays (1,0,0) and Y becomes (0, z, 0),
							// which flips for a downward normal. Otherwise Y is the normal crossed
							// with a helper vector and X is Y crossed with the normal, giving a
							// right-handed frame.
							v3DN.Norm();
							if (Math.Abs(v3DN.z) == 1.0)
							{
								v3DX.x = 1.0;
								v3DX.y = 0.0;
								v3DX.z = 0.0;
								v3DY.x = 0.0;
								v3DY.y = v3DN.z;
								v3DY.z = 0.0;
							}
							else
							{
								v2.x = v3DN.y;
								v2.y = v3DN.x;
								v2.z = 0.0;
								// A normal with z 0 and |x| = |y| is parallel to that helper; its
								// perpendicular is taken instead.
								if (v3DN.z == 0.0 && Math.Abs(v3DN.x) == Math.Abs(v3DN.y))
									v2.x = -v3DN.y;
								v2.Norm();
								v3DY = v3DN.CrossProd(v2);
								v3DY.Norm();
								v3DX = v3DY.CrossProd(v3DN);
							}
							bKeepGCode = false;
							break;
						case 17:				// XY-Ebene
							b3DMode = true;
							v3DN.x = 0.0;
							v3DN.y = 0.0;
							v3DN.z = 1.0;
							v3DX.x = 1.0;
							v3DX.y = 0.0;
							v3DX.z = 0.0;
							v3DY.x = 0.0;
							v3DY.y = 1.0;
							v3DY.z = 0.0;
							bKeepGCode = false;
							break;
						case 18:				// ZX-Ebene
							b3DMode = true;
							v3DN.x = 0.0;
							v3DN.y = 1.0;
							v3DN.z = 0.0;
							v3DX.x = 0.0;
							v3DX.y = 0.0;
							v3DX.z = 1.0;
							v3DY.x = 1.0;
							v3DY.y = 0.0;
							v3DY.z = 0.0;
							bKeepGCode = false;
							break;
						case 19:				// YZ-Ebene
							b3DMode = true;
							v3DN.x = 1.0;
							v3DN.y = 0.0;
							v3DN.z = 0.0;
							v3DX.x = 0.0;
							v3DX.y = 1.0;
							v3DX.z = 0.0;
							v3DY.x = 0.0;
							v3DY.y = 0.0;
							v3DY.z = 1.0;
							bKeepGCode = false;
							break;
						case 20:				// bedingter Sprung
							// The jump is taken only when the first switch slot holds an L word
							// and K (or the implicit variable) is nonzero. Setting iLn to 0 at
							// the end of the cycle restarts the word scan, and blocks are skipped
							// until the matching sentence number is found.
							if ((iHM == 0) && ((dwOorL & 1) == 1) && (dK != 0.0))
							{
								iJumptoLine = (int) dL[iHM];
							}
							bKeepGCode = false;
							break;
						case 36:
						case 37:
							// G36 sets the implicit variable to the rounded D value and G37 adds
							// it; D is then restored, so the tool radius is unchanged. Example:
							// implicit 1 and G37 D2 give 3.
							bIncrement = (iGNew != 36);
							if (sVarExp == null)
							{
								iVal = (short) Math.Round(dD);
								iImplVar = (short) (bIncrement ? iImplVar + iVal : iVal);
							}
							else
							{
								throw new Exception(Strings.Dec_InvalidVariableG367);
							}
							dD = dDa;
							break;
						case 40:
							// G40, G50 and G60 mark the last queued object with their OFF flag and
							// clear the matching bits.
							if (_queue.Count > 0)
							{
								gi2 = _queue[_queue.Count - 1];
								gi2.INTERN_MARK |= CNCGO_WR_OFF;
							}
							iMark &= ~CNCGO_WR_LEFT;
							iMark &= ~CNCGO_WR_RIGHT;
							break;
						// G41/G42 exclude each other. Bits set here go into the INTERN_MARK of the
						// next created object, and each path case below clears iMark after
						// queuing.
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
						case 53:				// Nullpunktverschiebung aufheben
							dXO = 0.0;
							dYO = 0.0;
							dZO = 0.0;
							dAO = 0.0;
							dBO = 0.0;
							dCO = 0.0;
							dPO = 0.0;
							dQO = 0.0;
							dUO = 0.0;
							dVO = 0.0;
							dWO = 0.0;
							bKeepGCode = false;
							break;
						// G54 sets each named axis offset to its word value. Either way the target
						// returns to the start, so no motion results. Example: G90 G54 X5 had dX =
						// 5 + old offset, so the new offset is 5.
						case 54:
							if (bX)
							{
								dXO = dX + (dXO - dXa) * iAR - dXO;
								dX = dXa;
							}
							if (bY_)
							{
								dYO = dY + (dYO - dYa) * iAR - dYO;
								dY = dYa;
							}
							if (bZ)
							{
								dZO = dZ + (dZO - dZa) * iAR - dZO;
								dZ = dZa;
							}
							if (bA)
							{
								dAO = dA + (dAO - dAa) * iAR - dAO;
								dA = dAa;
							}
							if (bB)
							{
								dBO = dB + (dBO - dBa) * iAR - dBO;
								dB = dBa;
							}
							if (bC)
							{
								dCO = dC + (dCO - dCa) * iAR - dCO;
								dC = dCa;
							}
							if (bP)
							{
								dPO = dP + (dPO - dPa) * iAR - dPO;
								dP = dPa;
							}
							if (bQ)
							{
								dQO = dQ + (dQO - dQa) * iAR - dQO;
								dQ = dQa;
							}
							if (bU)
							{
								dUO = dU + (dUO - dUa) * iAR - dUO;
								dU = dUa;
							}
							if (bV)
							{
								dVO = dV + (dVO - dVa) * iAR - dVO;
								dV = dVa;
							}
							if (bW)
							{
								dWO = dW + (dWO - dWa) * iAR - dWO;
								dW = dWa;
							}
							bKeepGCode = false;
							break;
						// G55 adds the word value to the offset in both modes: absolute gives
						// value + old offset, incremental gives old offset + value.
						case 55:
							if (bX)
							{
								dXO = dX + (dXO - dXa) * iAR;
								dX = dXa;
							}
							if (bY_)
							{
								dYO = dY + (dYO - dYa) * iAR;
								dY = dYa;
							}
							if (bZ)
							{
								dZO = dZ + (dZO - dZa) * iAR;
								dZ = dZa;
							}
							if (bA)
							{
								dAO = dA + (dAO - dAa) * iAR;
								dA = dAa;
							}
							if (bB)
							{
								dBO = dB + (dBO - dBa) * iAR;
								dB = dBa;
							}
							if (bC)
							{
								dCO = dC + (dCO - dCa) * iAR;
								dC = dCa;
							}
							if (bP)
							{
								dPO = dP + (dPO - dPa) * iAR;
								dP = dPa;
							}
							if (bQ)
							{
								dQO = dQ + (dQO - dQa) * iAR;
								dQ = dQa;
							}
							if (bU)
							{
								dUO = dU + (dUO - dUa) * iAR;
								dU = dUa;
							}
							if (bV)
							{
								dVO = dV + (dVO - dVa) * iAR;
								dV = dVa;
							}
							if (bW)
							{
								dWO = dW + (dWO - dWa) * iAR;
								dW = dWa;
							}
							bKeepGCode = false;
							break;
						// G56 sets offset = start − value, so the current position reads as the
						// value in program coordinates. Example: start 30 and X10 give offset 20.
						case 56:
							if (bX)
							{
								dXO = dXa * (1 + iAR) - dX + dXO * (1 - iAR);
								dX = dXa;
							}
							if (bY_)
							{
								dYO = dYa * (1 + iAR) - dY + dYO * (1 - iAR);
								dY = dYa;
							}
							if (bZ)
							{
								dZO = dZa * (1 + iAR) - dZ + dZO * (1 - iAR);
								dZ = dZa;
							}
							if (bA)
							{
								dAO = dAa * (1 + iAR) - dA + dAO * (1 - iAR);
								dA = dAa;
							}
							if (bB)
							{
								dBO = dBa * (1 + iAR) - dB + dBO * (1 - iAR);
								dB = dBa;
							}
							if (bC)
							{
								dCO = dCa * (1 + iAR) - dC + dCO * (1 - iAR);
								dC = dCa;
							}
							if (bP)
							{
								dPO = dPa * (1 + iAR) - dP + dPO * (1 - iAR);
								dP = dPa;
							}
							if (bQ)
							{
								dQO = dQa * (1 + iAR) - dQ + dQO * (1 - iAR);
								dQ = dQa;
							}
							if (bU)
							{
								dUO = dUa * (1 + iAR) - dU + dUO * (1 - iAR);
								dU = dUa;
							}
							if (bV)
							{
								dVO = dVa * (1 + iAR) - dV + dVO * (1 - iAR);
								dV = dVa;
							}
							if (bW)
							{
								dWO = dWa * (1 + iAR) - dW + dWO * (1 - iAR);
								dW = dWa;
							}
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
						case 90:
							iAR = 0;				// absoluten Mode
							break;
						case 91:
							iAR = 1;				// incremental Mode
							break;
						case 98:
							iIJAR = 0;				// IJ in absoluter Form
							break;
						case 99:
							iIJAR = 1;				// IJ in inkrementeller Form (default)
							break;
						// Any other G number, including G4 and G7, becomes the mode without
						// forcing an object. G4 is handled after the scan, and G7 yields nothing.
						default:
							iG = iGNew;
							break;
					}
					break;
			// H fills the next switch slot; H words beyond the third are ignored.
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

						case 'K':
								dK = GetDValue();

						bKeepGCode = true; 
						bK = true;
						break;

						// L gives slot iHM a distance along the block and marks it in dwOorL. The
						// H written before it has not yet advanced iHM, so each H pairs with the L
						// after it.
						case 'L':
							if (iHM < MAX_IPOSWITCHES)
							{
							dL[iHM] = GetDValue();
							dwOorL |= (ulong) (1 << iHM);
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

					// O gives the current slot a fraction of the block and clears its L bit. In
					// blocks with an M word it is not stored, though a variable expression is
					// still recorded for the G36/G37 check.
					case 'O':
							if ( GetWord.Type == GVType.VAREXP )
							{
								sVarExp = GetWord.VarExp;
							}
							
						if ((!bGoOverVar) && (iHM < MAX_IPOSWITCHES))
							{
							dOo[iHM] = GetDValue();
							dwOorL &= ~(ulong) (1 << iHM);
								}
						break;

						 case 'P':
								wAuxData	|= 64;
								dP = dP * iAR + GetDValue() + dPO * (1 - iAR);
								bP = true;
						bKeepGCode = true; 
						break;

						 case 'Q':
								wAuxData |= 128;
								dQ = dQ * iAR + GetDValue() + dQO * (1 - iAR);
								bQ = true;
						bKeepGCode = true; 
								break;

						case 'R':
								dR = GetDValue();
						bKeepGCode = true; 
						break;

						// S n sets bit n−1 of the profile word, S −n clears it and S0 clears all.
						// Example: S3 sets the bit worth 4, and S-3 clears it again.
						case 'S':
							if ((iD = GetIValue()) < 0)
							{
								wSProfile &= (ushort) ~(1 << (-iD-1));
							}
							else if (iD > 0)
							{
								wSProfile |= (ushort) (1 << (iD - 1));
							}
							else
							{
								wSProfile = 0;
							}
								break;

						case 'T':
								dT = GetDValue();
						bT = true;
						bKeepGCode = true; 
						break;

						case 'U':
								// With A in the block, U is a plain value without offset or
								// increment; otherwise it behaves like X.
								if (!bA)
								{
									wAuxData |= 256;
									wAuxData &= 65527;
									dU = dU * iAR + GetDValue() + dUO * (1 - iAR);
								}
							else
							{
								dU = GetDValue();
							}
							bU = true;
						bKeepGCode = true; 
						break;

						case 'V':
								if (!bB)
								{
									wAuxData |= 512;
									wAuxData &= 65519;
									dV = dV * iAR + GetDValue() + dVO * (1 - iAR);
								}
							else
							{
								dV = GetDValue();
							}
							bV = true;
						bKeepGCode = true; 
								break;

						case 'W':
								if (!bC)
								{
									wAuxData	|= 1024;
									wAuxData	&= 65503;
									dW = dW * iAR + GetDValue() + dWO * (1 - iAR);
								}
							else
							{
								dW = GetDValue();
							}
							bW = true;
						bKeepGCode = true; 
								break;

						case 'X':
								wAuxData |= 1;
								// In absolute mode (iAR 0) the axis becomes the value plus its
								// offset; in incremental mode (iAR 1) the value is added to the
								// current target. Example: offset 10 and X5 give 15 in G90; from
								// 15, X5 in G91 gives 20.
								dX = dX * iAR + GetDValue() + dXO * (1 - iAR);
								bX = true;
						bKeepGCode = true; 
								break;
						case 'Y':
								wAuxData |= 2;
								dY = dY * iAR + GetDValue() + dYO * (1 - iAR);
								bY_ = true;
						bKeepGCode = true; 
								break;
						case 'Z':
								wAuxData |= 4;
								dZ = dZ * iAR + GetDValue() + dZO * (1 - iAR);
								bZ = true;
						bKeepGCode = true; 
								break;

						case 'Ñ':		// geparste Zeichenketten als Programmwort
								// These single-character addresses carry per-axis values: this
								// group sets acceleration or deceleration slots, and the group
								// after it sets feed slots of adF.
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
				}

			}

			if (bKeepGCode)
			{
				// G4 with K or T becomes an administrative entry with M number −1, with T taken
				// into K; G75 becomes one with −2.
				if (bK | bT)
				{
					if (iG == 4)
					{
						bMLine = true;
						iM = -1;
						if (bT)
							dK = dT;
					}
				}
				if (bKeepGCode && (iG == 75))
				{

					bMLine = true;
					iM = -2;
				}

			}

			// M lines queue a MOVTYP 120 entry carrying the M number, K and the first L value.
			// Coordinates in such a block produce no motion object.
			if (bMLine)
			{
				SMC_NewObject();

				gi.MOVTYP = 120;
				gi.HELPID[0] = (short) iM;
				gi.T1 = (double) dK;
				gi.T2 = (double) dL[0];
				AddToQueue(gi);
			}
			else if (bKeepGCode)
			{
				// Arcs are checked before building; a block that cannot form an arc falls back to
				// a line through bCircLine.
				if ((iG == 2) || (iG == 3))
				{
					if (b3DMode)
						wAuxData |= 7;
					else
						wAuxData |= 3;

					bCircLine = false;
					// Radius mode: the chord, projected into the plane in 3D, must be between EPS
					// and 2R + EPS long.
					if (dR > 0.0)
					{
						if (b3DMode)
						{
							v3D.x = (dX - dXa);
							v3D.y = (dY - dYa);
							v3D.z = (dZ - dZa);
							v.x = v3DX.ScalProd(v3D);
							v.y = v3DY.ScalProd(v3D);
						}
						else
						{
							v.x = (dX - dXa);
							v.y = (dY - dYa);
						}
						d = v.Length();
						dCircleAngle = 0.0;
						dT = 0.0;
						// gar kein Kreis oder Kreis nicht erreichbar
						if ((d > (2.0 * dR + g_fSMC_CNC_EPS)) || (d < g_fSMC_CNC_EPS))
						{
							bCircLine = true;
						}
					}
					else
					{
						// I/J (and K in 3D) become absolute centers: relative to the start in
						// incremental mode, shifted by the offsets in absolute mode.
						if (iIJAR == 1)
						{
							dI += dXa;	// IJ inkrementell
							dJ += dYa;	
							if (b3DMode)
							{
								dK += dZa;
							}
						}
						else
						{
							dI += dXO;	// IJ absolut
							dJ += dYO;	
							if (b3DMode)
							{
								dK += dZO;
							}
						}
						// K in 2D, or T in either mode, gives the sweep angle, accepted from
						// 0.0001° to 1080° (three turns).
						if (bK && !b3DMode || bT)
						{
							if (bT)
								dCircleAngle = dT;
							else
								dCircleAngle = dK;
							if ((dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT) || (dCircleAngle > 1080.0))
								bCircLine = true;
						}
						else
						{
							// Without an angle, start and end must lie at the same distance from
							// the center within 0.0001, or the arc is decoded as a line.
							dCircleAngle = 0.0;
							if (!b3DMode)
							{
								v.x = dXa - dI;
								v.y = dYa - dJ;
								dPhi1 = v.Length();
								v.x = dX - dI;
								v.y = dY - dJ;
								dPhi2 = v.Length();
							}
							else
							{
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
							}
							if (Math.Abs(dPhi1 - dPhi2) > g_fSMC_CNC_EPS_RELUCTANT)
								bCircLine = true;
						}
						// In 3D the absolute center is transformed into plane coordinates with the
						// transposed frame matrix before CreateCircle uses it.
						if (b3DMode)
						{
							v3D.x = dI;
							v3D.y = dJ;
							v3D.z = dK;

							mtx = new Matrix3(v3DX, v3DY, v3DN);
							mtx.Transpone();
							v2 = mtx.Times(v3D);

							dI = v2.x;
							dJ = v2.y;
							dK = v2.z;
						}
					}
					if (bCircLine)
						iG = 1;		// beim Bahndecodieren wird CIRCLE als LINE gedeutet
				}
				// Programmierung geht zu Interpolatoren
				// =====================================
				// neue Objekte bilden
				SMC_NewObject();
				if (b3DMode)
				{
					if (iG == 5 || iG == 6 || iG == 8 || iG == 9)
					{
						wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
						return true;
					}
				}
				switch ((int) iG)
				{
					case 0: 	
						// Eilgang
						gi.MOVTYP = 100;
						// Rapid moves take feed and accelerations from slot 0 when set. iSt 0
						// makes a following spline start along its chord.
						if (gi.VELADDAX[0] > 0.0)
						{
							gi.VEL = gi.VELADDAX[0];
							gi.VEL_END = gi.VEL;
						}
						if (gi.ACCADDAX[0] > 0.0)
							gi.ACCEL = gi.ACCADDAX[0];
						if (gi.DECADDAX[0] > 0.0)
							gi.DECEL = gi.DECADDAX[0];

						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);

						// Normal-Mode übernehmen
						iSt = 0;
						iSpl = 0;
						iMark = 0;
						break;
					case 1:	// gerader Bahnsatz
						gi.MOVTYP = 1;
						// A line with no XY change becomes MOVTYP 102 if Z also stays, or 101 (Z
						// only) in 2D; in 3D a Z-only move stays a line.
						if ( (dXa == dX) && (dYa == dY) )
						{
							if ( dZa == dZ )
								gi.MOVTYP = 102;
							else if (!b3DMode)
								gi.MOVTYP = 101;
						}
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);

						iSt  = -1;
						iMark = 0;

						break;
					case 2: 	// CLW
					case 3: 	// CCLW
						dir = (iG == 2)? ArcDir.CLW: ArcDir.CCLW;
						if (b3DMode)
						{
							// Start and chord are rotated into the plane frame, and their third
							// components pass as the out-of-plane start and delta.
							mtx3 = new Matrix3(v3DX, v3DY, v3DN).Transpose();
							vO = mtx3.Times(dXa, dYa, dZa);
							vE3 = mtx3.Times(dX - dXa, dY - dYa, dZ - dZa);
							CreateCircle(GeoHelpers.Proj2D(vO), GeoHelpers.Proj2D(vE3), vO.z, vE3.z, dir);
						}
						else
							CreateCircle(new Vector2(dXa, dYa), new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, dir);

						iSt  = -1;
						iMark = 0;

						break;
					case 6:		// Parabel über Stützpunkt IJ
						gi.MOVTYP = 5;
						gi.P1 = 0.0;
						gi.P2 = 2.0 * dXa + 2.0 * dX - 4.0 * dI;
						gi.P3 = 4.0 * dI - 3.0 * dXa - dX;
						gi.P4 = dXa;
						gi.P5 = 0.0;
						gi.P6 = 2.0 * dYa + 2.0 * dY - 4.0 * dJ;
						gi.P7 = 4.0 * dJ - 3.0 * dYa - dY;
						gi.P8 = dYa;
						gi.T1 = 0.0;
						gi.T2 = 1.0;
						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);

						iSt  = -1;
						iMark = 0;
						break;
					case 5: 	// Spline
					case 10: 	// Spline 3D
						// A spline block without XY motion (for G10, without XYZ motion) resets
						// the chain and queues nothing.
						if ((dXa == dX) && (dYa == dY))
							if ((iG == 5) || (dZa == dZ))
							{
								iSt  = 0;
								iSpl = 0;
								break;
							}

						b = true;
						bFirstObject = true;
						i = 0;

						// Spline-Objekt bilden
						gi.MOVTYP = 5;
						gi.T1 = 0.0;
						gi.T2 = 1.0;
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

						// letztes nicht-administratives Objekt suchen
						giPrev = null;
						while (b && i < _queue.Count)
						{
							giPrev = _queue[_queue.Count - 1 - i];
							if (!giPrev.IsAdministrative())
							{
								bFirstObject = false;
								b = false;
							}
							i++;
						}

						// Spline-Übergangstangenten berechnen
						vTangStart = V3(0.0, 0.0, 0.0);
						vDirStart = V3(0.0, 0.0, 0.0);
						// A new chain starts when not in a chain, when there is no prior object,
						// or when the prior one is another spline type. Its start tangent is the
						// chord after rapid/G92 (iSt 0) or the stored end tangent vT (iSt −1),
						// falling back to the chord if that is zero.
						if ((iSt <= 0) || bFirstObject || (iG != giPrev.MOVTYP))
						{
							iSpl = 0;
							vDirStart = V3(dX - dXa, dY - dYa, (iG == 10) ? dZ - dZa : 0.0).Normalized();
							if (iSt == 0)
								vTangStart = vDirStart;
							else
								vTangStart = V3(vT.x, vT.y, (iG == 10) ? vT.z : 0.0).Normalized();
							if (vTangStart.Length() == 0.0)
								vTangStart = vDirStart;
							iSt = 1;
						}
						else
						{
							// Continuing a chain: the joint tangent runs from the previous block's
							// start to this block's end. The previous spline's end tangent is
							// turned to that direction with its length kept, then its length and
							// end are recomputed.
							vTangStart = V3(dX - dXaa, dY - dYaa, (iG == 10) ? dZ - dZaa : 0.0).Normalized();
							vDirStart = V3(dX - dXa, dY - dYa, (iG == 10) ? dZ - dZa : 0.0).Normalized();
							giPrev.TransfSplPH();
							dTangLen = V3(giPrev.P4, giPrev.P8, (iG == 10) ? giPrev.P12 : 0.0).Length();
							giPrev.P4 = vTangStart.x * dTangLen;
							giPrev.P8 = vTangStart.y * dTangLen;
							giPrev.P12 = vTangStart.z * dTangLen;
							giPrev.TransfSplHP();
							giPrev.CalcLength();
							giPrev.CalcDestPoint();
						}

						// Tangent magnitudes are a third of the chord length times
						// KARD_SPL_LAMBDA. Example: a chord of 9 gives tangents of length 3.
						dLambda = V3(gi.P1 - gi.P2, gi.P5 - gi.P6, (iG == 10) ? gi.P9 - gi.P10 : 0.0).Length() * KARD_SPL_LAMBDA / 3.0;
						vTangStart *= dLambda;
						vDirStart *= dLambda;
						gi.P3 = vTangStart.x;
						gi.P7 = vTangStart.y;
						gi.P11 = vTangStart.z;
						gi.P4 = vDirStart.x;
						gi.P8 = vDirStart.y;
						gi.P12 = vDirStart.z;
						gi.TransfSplHP();

						gi.CalcLength();
						gi.CalcDestPoint();
						AddToQueue(gi);

						iSpl ++;
						iMark = 0;
						break;
					case 8: 	// Helix rechts
					case 9: 	// Helix links
						gi.T1 = 1.0;		// Kegelhelix,  deshalb T1 = 1.0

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
						// K is a rotation in degrees. Start and end are taken relative to the
						// center and rotated back by it.
						gi.P7 = (double) dK / 180 * Math.PI;
						gi.P3 = Math.Cos(gi.P7);
						gi.P4 = Math.Sin(gi.P7);

						v.x = gi.START_POS.X - gi.P1;
						v.y = gi.START_POS.Y - gi.P2;

						v2D.x = gi.DEST_POS.X - gi.P1;
						v2D.y = gi.DEST_POS.Y - gi.P2;

						v.Rotate(- gi.P7);	
						v2D.Rotate(- gi.P7);	

						// Equal |y|: only if R is in (0, 1] and |x| is also equal is y divided by
						// R, so both points lie on one circle.
						if (Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS)
						{
							// für echte Zylinderhelix
							if ((Math.Pow(v.x, 2) + Math.Pow(v.y, 2) > 0.0) && (dR > 0.0) &&
								(dR <= 1.0) && (Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS))
							{
								v.y = v.y / dR;
								v2D.y = v2D.y / dR;
								gi.P8 = dR;
								gi.P5 = v.Length();
								gi.P6 = gi.P5 * gi.P8;
								gi.T1= 0.0;		// nun doch Zylinderhelix
							}
						}
						else 
						{
							// Otherwise the y scale s that puts both points on one circle solves
							// x1² + s²y1² = x2² + s²y2², so s² = (x2² − x1²)/(y1² − y2²). Only s²
							// ≥ 1 is accepted; P8 stores 1/s and P6 = P5·P8.
							dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
							if (dist >= 1.0)
							{
								dist = Math.Sqrt(dist);
								v.y = v.y * dist;
								v2D.y = v2D.y * dist;
								gi.P8 = 1.0 / dist;
								gi.P5 = v.Length();
								gi.P6 = gi.P5 * gi.P8;
								gi.T1= 0.0;		// nun doch Zylinderhelix
							}
						}

						// T1 still at 1.0 means no fitting scale was found, and the block becomes
						// a line. Otherwise T1/T2 hold the start angle and sweep as for arcs, and
						// the destination is not recomputed.
						if (gi.T1 == 0.0)	// dann alles ok
						{
							gi.T1 = MathU.fmod(Math.Atan2(v.y, v.x) / Math.PI * 180.0, 360.0);
							dPhi2 = MathU.fmod(Math.Atan2(v2D.y, v2D.x) / Math.PI * 180.0 - gi.T1, 360.0);
							if (iG == 8)
								dPhi2 -= 360.0;
							if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS) 
								dPhi2 = 360.0;
							gi.T2 = dPhi2;
							gi.MOVTYP = (short)iG;		// dabei alle nötigen IDs
						}
						else
							gi.MOVTYP = 1;

						gi.CalcLength();
						AddToQueue(gi);

						iSt  = -1;
						iMark = 0;

						break;
					case 92:
						// Queues a zero-length entry whose start equals its destination, so the
						// new position is taken without motion.
						gi.MOVTYP = 100;
						gi.START_POS = new PosInfo(gi.DEST_POS);
						gi.LENGTH = 0.0;
						gi.VEL = 1.0;
						AddToQueue(gi);

						// Normal-Mode übernehmen
						iSt = 0;
						iSpl = 0;
						iMark = 0;
						break;
					case 4:
					case 7:
						break;
				}


				// hier werden Objekte an HF-Daten angepasst (HF-Werte werden nicht mit neuen Objekten überschrieben!)

				// VelocityProfil einbetten
				// Velocity kommt im Gcode einmalig vor; Objekte werden dann nicht mehr erzeugt; da muss in die Queue geschaut werden!
				if (iAddedObjects > 0)
				{
					// Once the block has queued objects, its switch slots are distributed over
					// them.
					if (_queue.Count > 0)
					{
						gi2 = _queue[_queue.Count - 1];

						// Velocities übertragen, falls die nicht aus HF kommen + Überschreiben nach erstem Gebrauch der Multi Feedrates zählt
						if (gi2.MOVTYP == 102)
						{
							bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;
							for (i=b3DMode?2:1; i<=7; ++i)
							{
								if ((gi2.VELADDAX[i] > 0.0) || (gi2.ACCADDAX[i] > 0.0) || (gi2.DECADDAX[i] > 0.0))
								{
									switch(i)
									{
									case 1: d = Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z);
											break;
									case 2: d = Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1);
											break;
									case 3: d = Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2);
											break;
									case 4: d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
											break;
									case 5: d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
											break;
									case 6: d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
											break;
									case 7: d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6);
											break;
									}
									if (d > g_fSMC_CNC_EPS)
									{
										// Example: LENGTH 20 with the axis moving 10 gives factor
										// 0.5, so an axis feed of 100 becomes a path VEL of 200. A
										// zero end velocity is left unchanged.
										dFactor = d / gi2.LENGTH;

										if ((gi2.VELADDAX[i] > 0.0) && bOverwriteVel)
										{
											gi2.VEL =  gi2.VELADDAX[i] / dFactor;
											if (gi2.VEL_END > 0.0)
												gi2.VEL_END = gi2.VEL;
											bOverwriteVel = false;
										}
										if ((gi2.ACCADDAX[i] > 0.0) && bOverwriteAcc)
										{
											gi2.ACCEL = gi2.ACCADDAX[i] / dFactor;
											bOverwriteAcc = false;
										}
										if ((gi2.DECADDAX[i] > 0.0) && bOverwriteDec)
										{
											gi2.DECEL = gi2.DECADDAX[i] / dFactor;
											bOverwriteDec = false;
										}
									}
								}
							}
						}
						// dCompleteLength already holds the full arc turns from CreateCircle; the
						// last queued object's length is added here.
						dCompleteLength += gi2.LENGTH;

						// einbetten...
						dPhi1 = 1.0;
						// Walks back from the newest object. dPhi1 ends as the fraction of the
						// block before the current object. Example: objects of 30 and 10 (total
						// 40): the 10 gives dPhi1 0.75, so L35 maps to (35 − 30)/10 = 0.5; on the
						// 30 it maps to 35/30 and is removed.
						for (j=0; j<iAddedObjects; ++j)
						{
							gi2 = _queue[_queue.Count -1 - j];
							if (dCompleteLength > 0.0)
								dPhi2 = gi2.LENGTH / dCompleteLength;
							else
								dPhi2 = 1.0;
							dPhi1 -= dPhi2;
							for (i=0; i<MAX_IPOSWITCHES; ++i)
							{
								if (iH[i] == 0)						// wenn nicht belegt, dann ...
								{
									gi2.HELPID[i] = 0;
								}
								else 								// wenn belegt, dann ...
								{
									gi2.HELPID[i] = (short)iH[i];

									if((dwOorL & (ulong)(1 << i)) > 0)
									{
										if (gi2.LENGTH > 0.0)
										{
											// A non-negative L is measured from the block start, a
											// negative L from the block end. Zero-length objects
											// keep the raw offset.
											if (dL[i] >= 0)
												gi2.HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
											else
												gi2.HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
										}
										else
										{
											if (dL[i] >= 0)
												gi2.HELPPOS[i] = dL[i] - dPhi1 * dCompleteLength;
											else
												gi2.HELPPOS[i] = dCompleteLength + dL[i] - dPhi1 * dCompleteLength;
										}
									}
									else
									{
										// O is a fraction of the whole block, converted into a
										// fraction of this object.
										if (dPhi2 > 0) 
											gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
										else
											gi2.HELPPOS[i] = dOo[i];
									}
								}
							}

							// HILFSFUNKTIONEN UEBERPRUEFEN
							// ############################
							for (i=0; i<MAX_IPOSWITCHES; ++i)
							{
								// wenn gesetzt, dann ...
								if (gi2.HELPID[i] != 0)
								{
									if ((gi2.HELPPOS[i] < 0.0) || (gi2.HELPPOS[i] > 1.0 ))			// falls RELAIS oder subM außerhalb des Satzes
									{
										gi2.HELPID[i] = 0;			// Element rauslöschen
										gi2.HELPPOS[i] = 0.0;
										// Later slots shift forward, and i steps back so the moved
										// entry is checked too.
										for (k=i+1; k<MAX_IPOSWITCHES; k++)	// restliche Elemente vorziehen
										{
											gi2.HELPPOS[k-1] = gi2.HELPPOS[k];
											gi2.HELPID[k-1] = gi2.HELPID[k];
										}
										gi2.HELPID[MAX_IPOSWITCHES - 1] = 0;
										gi2.HELPPOS[MAX_IPOSWITCHES - 1] = 0.0;
										i--;
									}
								}
							}
						}
					}

					for (i=0; i<MAX_IPOSWITCHES; ++i)
					{
						iH[i] = 0;
					}
					dwOorL = 0;
					iHM = 0; // Hilfsfunktionen gehören damit abgearbeitet!
				}

				// When a path object follows a spline chain, the last spline's end tangent is
				// turned to this object's start tangent with its length kept. The search starts
				// one entry back to skip the new object, and fails with an error if no spline is
				// found.
				if ((iG != 5) && (iG != 10) && (iSt == -1))
				{
					// hinter NURBS-Block muss Tangenten-Umskalierung gemacht werden. Falls derBlock
					// aber nicht aus Wegstückchen bestand, muss das hier gemacht werden:

					if (iSpl > 0)
					{
						i = 1;
						vT = gi.GetTangent(0.0);
						vT.Norm();

						gi2 = null;

						while ((i < _queue.Count) && ((gi2 == null) || ((gi2.MOVTYP != 5)
							&& (gi2.MOVTYP != 10))))
						{
							gi2 = _queue[_queue.Count - 1 - i];
							++i;
						}
						if((gi2 == null) || ((gi2.MOVTYP != 5) && (gi2.MOVTYP != 10)))
						{
							wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
							return true;
						}

						gi2.TransfSplPH();

						vD = new Vector3(gi2.P4, gi2.P8, (gi2.MOVTYP == 10)? gi2.P12:0.0);
						v3D = vT;
						if (gi2.MOVTYP == 5)
							v3D.z = 0.0;	// für eben getragene Splines

						v3D.Norm();

						gi2.P4 = v3D.x * vD.Length();
						gi2.P8 = v3D.y * vD.Length();
						if(gi2.MOVTYP == 10)
							gi2.P12 = v3D.z * vD.Length();
						gi2.TransfSplHP();
						gi2.CalcLength();
						gi2.CalcDestPoint();
					}
					iSpl = 0;
				}

				// Outside normal mode, the end tangent of the last non-administrative object is
				// kept in vT for a following spline.
				if (iSt != 0)
				{
					b = true;
					// Tangente des letzten nicht-administrativen Objekts merken
					for (i=0; b && (_queue.Count > i); i++)
					{
						gi2 = _queue[_queue.Count - 1 - i];
						if (!gi2.IsAdministrative())
						{
							b = false;
							vT = gi2.GetTangent(1.0);
							vT.Norm();
						}
					}
				}
			}

		// A pending jump restarts the scan at the first word on the next call.
		if (iJumptoLine >= 0)
			iLn = 0;
		return false;
	}


		/// <summary>
		/// Positive values set the slot's acceleration, others its deceleration, stored positive.
		/// Returns false when the stored value is below 0.0001, so zero always fails. Slots 0 to 7
		/// exist.
		/// </summary>
		bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue)
		{
			if (fValue > 0.0)
			{						// ADDAXACC
				adAcc[byAddAxInArr] = fValue;
				if (adAcc[byAddAxInArr] < g_fSMC_CNC_EPS_RELUCTANT)
				{
					return false; 
				}
			}
			else
			{						// ADDAXDEC	(intern muss alles positiv sein!)
				adDec[byAddAxInArr] = -fValue;
				if (adDec[byAddAxInArr] < g_fSMC_CNC_EPS_RELUCTANT)
				{
					return false; 
				}
			}
			return true;
		}

		/// <summary>
		/// Refills the shared gi from the decoder state. It takes the start from the block-start
		/// fields, the destination from the commanded ones, and the current feeds, marks, tool
		/// radius and plane frame, and resets LENGTH to 0. GetWord must be set, since its source
		/// line is copied; in CyclicAction it is the block's leading marker by then.
		/// </summary>
		void SMC_NewObject()
		{
			iObjNo++;
			gi.OBJ_NR = iObjNo;
			gi.SOURCELINE_NR = GetWord._iSourceLine;
			gi.INTERN_MARK = (ushort)iMark;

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
			adF.CopyTo(gi.VELADDAX, 0);
			adAcc.CopyTo(gi.ACCADDAX, 0);
			adDec.CopyTo(gi.DECADDAX, 0);
			gi.TOOLRADIUS = dD;

			gi.LENGTH = 0.0;

			gi.MODE_3D = b3DMode;
			gi.vN = v3DN;
			gi.vX = v3DX;
			gi.vY = v3DY;
		}

		/// <summary>
		/// Reports the plane mode, the G90/G91 and IJ modes, the zero offsets and the plane frame
		/// for the caller.
		/// </summary>
		public DecoderState GetState()
		{
			return new DecoderState(b3DMode, iAR == 0 ? GMode.Absolute : GMode.Incremental, iIJAR == 0 ? GMode.Absolute : GMode.Incremental, NewPosInfo(dXO, dYO, dZO, 0.0, 0.0, 0.0, dPO, dQO, dUO, dVO, dWO, 7), v3DX, v3DY, v3DN);
		}

	static Vector3 V3(double x, double y, double z)
	{
		return new Vector3(x, y, z);
	}

	/// <summary>
	/// Reads the current word as an integer, either literal or as a variable value rounded by
	/// ToInt.
	/// </summary>
	private int GetIValue()
	{
		if ( GetWord.Type == GVType.VAREXP )
		{
			return ToInt(LookupVar(GetWord.VarExp));
		}
		else
		{
			return GWord.GetIValue(GetWord);
		}
	}

	private double GetDValue()
	{
		if ( GetWord.Type == GVType.VAREXP )
		{
			return LookupVar(GetWord.VarExp);
		}
		else
		{
			return GWord.GetDValue(GetWord);
		}
	}

	/// <summary>
	/// Names are matched upper-cased, so the dictionary keys must be upper-case; an unknown name
	/// throws.
	/// </summary>
	private double LookupVar(string stVarExp)
	{
		string stUVarExp = stVarExp.ToUpperInvariant();
		if ( ! _offlineVars.ContainsKey(stUVarExp) )
		{
			string sMsg = string.Format(Strings.Dec_VarNotFound_1, stUVarExp);
			throw new Exception(sMsg);
		}
		return _offlineVars[stUVarExp];
	}

	/// <summary>
	/// Math.Round rounds ties to even by default, so 2.5 gives 2; values outside the int range
	/// throw OverflowException.
	/// </summary>
	static int ToInt(double d)
	{
		double dr = Math.Round(d);
		if (dr < int.MinValue || dr > int.MaxValue) throw new OverflowException(Strings.Dec_IntOverflow);
		return (int)dr;
	}

	}
}
