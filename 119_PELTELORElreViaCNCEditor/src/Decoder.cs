using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CNCFBInstance;
namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// This class holds all methods and data needed to decode
    /// a G-Code line as it is parsed by the compiler.
    /// </summary>
    public class Decoder : IDecoder
    {
        /// <summary>The line number in the NC-source</summary>
        int iSentenceNumber = 0;
        /// <summary>
        /// A loop counter.
        /// The user of this class must not access i while decoding
        /// a G-code line!
        /// </summary>
        int i = 0;
        /// <summary>
        /// Index to the first element of a G-code line in our list
        /// of GElems (_Words, usually in CNCFBInstance.Instance.Words).
        /// The user of this class must not access iL while decoding
        /// a G-code line!
        /// </summary>
        int iL = 0;
        /// <summary>
        /// Index to the <b>last</b> element of a G-code line in our list
        /// of GElems (_Words, usually in CNCFBInstance.Instance.Words).
        /// The user of this class must not access iLn while decoding
        /// a G-code line!
        /// </summary>
        int iLn = 0;
        /// <summary>
        /// Target positions written by the words of the current block. At the start of each block
        /// they are copied into the matching "a" fields, so together the two sets give the move's
        /// end and start.
        /// </summary>
        double dX;			///<summary> Destination- X-Position</summary>
        double dY;			///<summary> Destination- Y-Position</summary>
        double dZ;			///<summary> Destination- Z-Position</summary>
        double dA;			///<summary> Destination- additional axis A Position</summary>
        double dB;			///<summary> Destination- additional axis B Position</summary>
        double dC;			///<summary> Destination- additional axis C Position</summary>
        double dI;			///<summary> X-Position of arc center</summary>
        double dJ;			///<summary> Y-Position of arc center</summary>
        double dR;			///<summary> arc radius</summary>
        double dP;					///<summary> Destination- additional axis A1 Position</summary>
        double dQ;					///<summary> Destination- additional axis A2 Position</summary>
        double dU;					///<summary> Destination- additional axis A3 Position</summary>
        double dV;					///<summary> Destination- additional axis A4 Position</summary>
        double dW;					///<summary> Destination- additional axis A5 Position</summary>
        /// <summary>
        /// Index 0 holds the path value and indices 1 to 7 hold the additional axes. A value of 0
        /// or less means "no limit", because every reader tests for &gt; 0.
        /// </summary>
        double[] adF = new double[8];	///<summary> feed rate</summary>
        double[] adAcc = new double[8];		///<summary> Accelleration (G1)</summary>
        double[] adDec = new double[8];		///<summary> Decelleration (G1)</summary>
        double dF;                          ///<summary> current feed rate</summary>
        double dAcc, dDec;                  ///<summary> current accelleration and decelleration</summary>
        /// <summary>
        /// dXaa, dYaa and dZaa keep the start of the previous move. The spline code uses them to
        /// point the tangent along the chord that spans two moves.
        /// </summary>
        double dXa, dYa, dZa, dXaa, dYaa, dZaa;			///<summary> Start- XYZ-position</summary>
        double dAa, dBa, dCa;		        ///<summary> Start- additional axis ABC-position</summary>
        double dUa, dVa, dWa;	        		///<summary> Start- additional axis U, V and W-position</summary>
        double dPa, dQa;        		///<summary> Start- additional axis P and Q-position</summary>
        double dDa;			                ///<summary> Start- tool radius</summary>
        /// <summary>
        /// Holds one entry per switching point, filled in the order the H, L and O words are read.
        /// Any beyond MAX_IPOSWITCHES are ignored.
        /// </summary>
        double[] dOo = new double[MAX_IPOSWITCHES];   			///<summary> custom parameter O</summary>
        double[] dL = new double[MAX_IPOSWITCHES];   			///<summary> custom parameter L</summary>
        int[] iH = new int[MAX_IPOSWITCHES];             ///<summary> custom parameter H</summary>
        /// <summary>
        /// Work offsets. In absolute mode (iAR 0) they are added to every programmed coordinate,
        /// and G53 to G56 change them.
        /// </summary>
        double dXO, dYO, dZO, dAO, dBO, dCO, dPO, dQO, dUO, dVO, dWO;		///<summary> X-, Y-, Z-, A-, B-, C- end offsets</summary>
        double dD;			        			///<summary> tool radius</summary>
        double dK, dT;			    			///<summary> Z-Vektor of arc, dwell time</summary>
        /// <summary>The G-code number of the last G word (-1 if there is no G word in the block)</summary>
        int iG;
        int iSt;					///<summary> CNC object-Type (1: %Line, 2: %Spline, 3: first %Spline-itm)</summary>
        int iSpl;					///<summary> Number of splines</summary>
        int iM;						///<summary> M-Code</summary>
        /// <summary>
        /// Used as a 0/1 factor in the position formulas, so it must stay exactly 0 or 1. With 0,
        /// "last*iAR + value + offset*(1-iAR)" gives value+offset. With 1 it gives last+value.
        /// </summary>
        int iAR;					///<summary> incremental (1) or absolute (0)</summary>
        int iIJAR;					///<summary> defines if I J K are relative to the startpoint (1) or absolute (0)</summary>
        /// <summary>
        /// Bits 0x1 to 0x4 are X/Y/Z, 0x8 to 0x20 are A/B/C, 0x40/0x80 are P/Q, and 0x100 to 0x400
        /// are U/V/W. A and U, B and V, and C and W each clear the other's bit, so only one of each
        /// pair is active.
        /// </summary>
        ushort wAuxData;			///<summary> use-bits for auxiliary axes</summary>
        ushort wSProfile;			///<summary> write-bits for 25 SProfile registers</summary>
        int iMark;					///<summary> On-OFF switching points</summary>
        ushort wMark2;				///<summary> hint for Drive (e.g. PLCopen output activation)</summary>
        uint dwFeatureFlags;		///<summary> state of drive options for processing a switching point</summary>
        Vector3 vD, vT;				///<summary> for splines</summary>
        /// <summary>dummy vector for arc computation</summary>
        Vector2 v = new Vector2(0.0, 0.0);
        Vector2 v2D = new Vector2(0.0, 0.0);
        bool bKeepGCode = false;	///<summary> keep G-Code of last step</summary>
        bool bCircLine = false;		///<summary> is circle as line</summary>
        double dPhi1, dPhi2;		///<summary> angles for a arc</summary>
        double dist;	            ///<summary> length</summary>
        int iObjNo = 0;				///<summary> Object Number</summary>
        bool bA, bB, bC, bI, bJ, bK, bO, bT, bX, bY_, bZ, bU,
            bV, bW, bP, bQ;				///<summary> is this G-Code used in the Block</summary>
        /// <summary>
        /// Bit n set means switching point n was given by L, as a path length. Bit n clear means O
        /// gave a fraction of the block.
        /// </summary>
        ulong dwOorL;				///<summary> defines the type of dOo[] (object distance or object time)</summary>
        /// <summary>
        /// The constructor starts it at -1, but each block resets it to 0 before any H, L or O word
        /// is read.
        /// </summary>
        int iHM;					///<summary> counter for iH[]</summary>
        bool b = false, bFirstObject = false, bObjectFound = false, bMLine;
        int j;
        int k;						///<summary> loop counter for setting switchpoints</summary>
        double d = 0.0;
        ///<summary> line number to which the decoder shall jump (or -1)</summary>
        int iJumptoLine = -1;
        short iImplVar = -1;        ///<summary> index of variable exp. to be assigned with the G7x-command</summary>
        int iAddedObjects = 0;		///<summary> number of objects added to the queue</summary>
        double dCompleteLength = 0.0;	///<summary> distance for CNC-time-switchpoint-overview</summary>
        bool bOverwriteVel, bOverwriteAcc, bOverwriteDec;	///<summary> limits of the additional axes not yet applied</summary>
        double dFactor;	            ///<summary> ratio of an additional axis distance to the path length</summary>
        /// <summary>
        /// Fills the value that goes between a5 and the aux bits with 0.0.
        /// </summary>
        static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c, double a1, double a2,
                                    double a3, double a4, double a5, ushort usAuxData)
        {
            return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0.0, usAuxData);
        }
        public static readonly ushort CNCGO_WR_OFF = 0x0001;///<summary>Select for resetting the switching variable (bOutput or Bit/Byte-Pos) for the G-code object:
        ///              The switching variable is either switched off (AWL) or set to 0 (ST)</summary>
        public static readonly ushort CNCGO_WR_LEFT = 0x0002;///<summary>Select for setting the switching variable (bOutput or Bit/Byte-Pos) for the G-code object:
        ///              The switching variable is either switched on (AWL) or set to 1 (ST)</summary>
        public static readonly ushort CNCGO_WR_RIGHT = 0x0004;
        public static readonly ushort CNCGO_SRP_OFF = 0x0008;
        public static readonly ushort CNCGO_SP_ON = 0x0010;///<summary>Select for setting a position-specific switching variable (Byte/Bit-Pos).
        ///              As this type of switching is calculated by means of interpolation, it is not described with switching variables.
        ///              There is a value variable for each of the four positions.
        ///              The position is identified by the lower number. </summary>
        public static readonly ushort CNCGO_RP_ON = 0x0020;///<summary>Select for activating distance monitoring for a position-related switching variable.
        ///              The corresponding switching variable must be set! If activated
        ///              the drive stops drive when the position has reached.</summary>
        public static readonly ushort CNCGO_AVL_OFF = 0x0040;
        public static readonly ushort CNCGO_AVL_ON = 0x0080;
        public static readonly double KARD_SPL_LAMBDA = 1.0;
        public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 0.0001;	///<summary> defines the minimum of acceleration</summary>
        public static readonly double g_fSMC_CNC_EPS = 0.000001;
        public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;
        public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;
        public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;
        public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;
        public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;
        public static readonly ushort SMC_DEC_NEGATIVE_PERIOD = 1206;
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_AU = 1207;
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_BV = 1208;
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_CW = 1209;
        public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;

        double[] adPeriodAddAx = new double[8];	///<summary> defines a modulo for the actual value of a additional axis</summary>
        /// <summary>
        /// Bounds iH, dL, dOo and the HELPID/HELPPOS slots. A word that would index past it is
        /// dropped.
        /// </summary>
        static readonly int MAX_IPOSWITCHES = 3;///<!---See also SMC_CNCMAX_IPOSWITCHES -->
        public static readonly int SMC_MAX_ADDITIONAL_PARAMS = 3;
        private enum ArcDir
        {
            CLW,///<summary>clockwise</summary>
            CCLW///<summary>anticlockwise</summary>
        };
        double[] aAdditionalParams = new double[SMC_MAX_ADDITIONAL_PARAMS];///<summary> additional params to be set for the switching objects</summary>
        Vector3 v3DX, v3DY, v3DN, v3D, v2;
        bool b3DMode;
        double dCircleAngle;
        /// <summary>
        /// If true create no G-code objects
        /// </summary>
        bool bStepSuppress;
        /// <summary>
        /// The last object added to the queue was created for administrative reasons and does not correspond
        /// to a single block of G-code.
        /// </summary>
        bool bLastObjectWasAdministrative;
        /// <summary>
        /// Our queue of GeoInfos
        /// </summary>
        List<IGeoInfo> _queue;
        /// <summary>
        /// This is the buffer of GElems that represents a single block of G-code.
        /// It's the only part of the data that the user of this class is allowed to modify.
        /// Whenever CyclicAction() returns a new block of G-code wil be in this buffer.
        /// </summary>
        List<GElem> _words;
        /// <summary>
        /// Our list of meta-data for GeoInfos
        /// </summary>
        List<GAttribute> _attribs;
        /// <summary>
        /// Stores the variables that were passed by the the Longterm-compiler.
        /// We use them to evaluate #varexp# and variables defined by the GDEF
        /// function block.
        /// The variable's names must be in upper case letters
        /// because the case insensitive operator[] is not defined in the
        /// .net V2.0 Generic Dictionary.
        /// </summary>
        Dictionary<string, double>  _offlineVars;
        IGeoInfo    gi, gi2;///<summary> "current" and "previous" object </summary>
        GWord GetWord;
        ushort wErrorID;	///<summary> error in G-Code, return value of process_G_Code()</summary>
        /// <summary>
        /// Construct a new instance and initialize the decoder state.
        /// </summary>
        /// <param name="queue">The queue of object that will beinitialized from the decoding</param>
        /// <param name="attribs">Our list of meta-data for GeoInfos</param>
        /// <param name="words">This is the buffer of GElems that represents a single block of G-code.</param>
        /// <param name="args">Initialization data</param>
        /// <param name="bStepSuppression">If the parameter to G0 or G1 is negative, we treat this as the "StepSuppression" flag.
        /// This flag enables a special mode where no G-code objects are generated at all, probably used
        /// to generate the CNC time switch positions.</param>
        /// <param name="offlineVars">Stores the variables that were passed by the the Longterm-compiler.
        /// We use them to evaluate #varexp# and variables defined by the GDEF
        /// function block.</param>
        public Decoder(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, Boolean bStepSuppression,
            Dictionary<string, double> offlineVars)
        {
            // The decoder keeps these lists and does not copy them. Objects and attributes are
            // appended in pairs, so _queue[n] always matches _attribs[n].
            _queue = queue;
            _words = words;
            _attribs = attribs;
            v3DX = V3(1, 0, 0);
            v3DY = V3(0, 1, 0);
            v3DN = V3(0, 0, 1);
            v3D = V3(0, 0, 0);
            v2 = V3(0, 0, 0);
            iSentenceNumber = 0; iL = iLn = 0;

            dF = args.DefaultVel;
            dD = 0;
            dAcc = args.DefaultAcc;
            dDec = args.DefaultDec;

            // Only index 0 of the velocity, acceleration and deceleration arrays gets a default.
            // The other axes start unlimited.
            adF[0] = args.DefaultVelFF;
            adAcc[0] = args.DefaultAccFF;
            adDec[0] = args.DefaultDecFF;
            b3DMode = args.Use3DMode;
            adPeriodAddAx[0] = 0.0;

            for (i = 1; i < 8; i++)
            {
                adF[i] = 0.0;
                adAcc[i] = 0.0;
                adDec[i] = 0.0;
                adPeriodAddAx[i] = 0.0;
            }
            dXa = dYa = dZa = dXaa = dYaa = 0.0;
            dAa = dBa = dCa = 0.0;
            dUa = dVa = dWa = dPa = dQa = dDa = 0.0;
            for (i = 0; i < MAX_IPOSWITCHES; i++)
            {
                dOo[i] = 0.0;
                dL[i] = 0.0;
                iH[i] = 0;
            }

            iG = -1;
            iSt = 0; iSpl = 0;
            // I/J/K start out relative to the start point until a G98 word switches them to
            // absolute.
            iM = 0; iAR = 0; iIJAR = 1;
            wAuxData = 0;
            wSProfile = 0;
            vT = V3(0, 0, 0);
            vD = V3(0, 0, 0);

            bKeepGCode = false;
            bCircLine = false;
            dPhi1 = dPhi2 = 0;
            dist = 0;
            iObjNo = 0;
            bI = false; bJ = false; bK = false; bO = false;
            dwOorL = 0;
            // Only a placeholder. CyclicAction sets iHM to 0 before any word can use it as an
            // index.
            iHM = -1;
            wMark2 = 0;
            dwFeatureFlags = 0;
            for (int a = 0; a < SMC_MAX_ADDITIONAL_PARAMS; a++)
                aAdditionalParams[a] = 0.0;

            b = false; bFirstObject = bObjectFound = bMLine = false;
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
    
            // The first block's start position is taken from this value, because CyclicAction
            // copies dX and the others into dXa before it reads any word.
            dX = args.StartPos.X;
            dY = args.StartPos.Y;
            dZ = args.StartPos.Z;
            dA = args.StartPos.AA;
            dB = args.StartPos.BB;
            dC = args.StartPos.CC;
            dI = 0.0; dJ = 0.0; dK = 0.0; dR = 0.0;
            dP = args.StartPos.A1;
            dQ = args.StartPos.A2;
            dU = args.StartPos.A3;
            dV = args.StartPos.A4;
            dW = args.StartPos.A5;

            bStepSuppress = bStepSuppression;
            bLastObjectWasAdministrative = false;
            _offlineVars = offlineVars;
        }
        /// <summary>
        /// Returns the error code that the last call to CyclicAction() returned.
        /// </summary>
        public ushort ErrorNumber
        {
            get
            {
                return wErrorID;
            }
        }
        /// <summary> Source line of the last G-code block</summary>
        public int CurrentLine
        {
            get
            {
                // Before the first block, and after the end of the words, GetWord is null, so -1
                // marks "no line".
                if (GetWord != null)
                    return GetWord._iSourceLine;
                else
                    return -1;
            }
        }
        /// <summary> Column of the next G-code word in the block</summary>
        public int CurrentColumn
        {
            get
            {
                if (GetWord != null)
                    return GetWord._iColumnNumber;
                else
                    return 0;
            }
        }
        /// <summary> Length of the next G-code word in the block</summary>
        public int CurrentWordLen
        {
            get
            {
                if (GetWord != null)
                    return GetWord._iLength;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Calculate a G2 or G3 arc or full circle
        /// </summary>
        /// <param name="vA">the start point</param>
        /// <param name="vD">the difference to the end point</param>
        /// <param name="dP4">the z coordinate of the start point</param>
        /// <param name="dP5">the difference to the z coordinate of the end point</param>
        /// <param name="dir">arc direction (G2 or G3)</param>
        private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
        {
            // A sign factor: -1 for clockwise and +1 for anticlockwise. It flips which side of the
            // chord the center lies on and the sign of full-turn sweeps.
            double a = ((dir == ArcDir.CLW) ? -1.0 : +1.0);
            double len = vD.Length();
            Vector2 diff = new Vector2(0.0, 0.0);

            if (dR > 0)
            {
                // This is half the opening angle at the center, found from chord/(2R). Math.Min
                // clamps the ratio to 1, so a chord longer than the diameter gives 0 and the
                // center lands on the chord's midpoint.
                dPhi1 = Math.Acos(Math.Min(1.0, len / (2.0 * dR)));

                // The center is the chord midpoint pushed sideways by R·sin(dPhi1). Example: start
                // (0,0), vD (10,0), R 10, anticlockwise. The ratio is 0.5, so dPhi1 is 60°, and
                // the center is (5, 8.66).
                diff.x = vA.x + vD.x / 2.0 - (a * vD.y * Math.Sin(dPhi1) * dR) / len;
                diff.y = vA.y + vD.y / 2.0 + (a * vD.x * Math.Sin(dPhi1) * dR) / len;
            }
            else
            {
                /// circle mid point
                Vector2 vCen = new Vector2(dI, dJ);
                /// mid point of the arc connecting vA and vA + vD
                Vector2 vM = vA + 0.5 * vD;
                /// normalized direction vector of the arc
                Vector2 vDir = vD.Normalized();

                // Projects the programmed center onto the perpendicular bisector of the chord, so
                // start and end lie exactly the same distance from it.
                diff = vCen + vDir.ScalProd(vM - vCen) * vDir;
            }
            // Start angle in degrees, measured at the center.
            dPhi1 = MathU.fmod(Math.Atan2((vA.y - diff.y), (vA.x - diff.x)) / Math.PI * 180.0, 360.0);

            /// compute the radius and decide G2/3 or G12/13 depending on the
            /// direction the caller specified
            dR = Math.Sqrt(Math.Pow((vA.y - diff.y), 2) + Math.Pow((vA.x - diff.x), 2));
            gi.MOVTYP = (short)((dir == ArcDir.CLW) ? SMC_MOVTYP.CircleCW : SMC_MOVTYP.CircleCCW);			// move type
            gi.P1 = diff.x; gi.P2 = diff.y; gi.P3 = dR; gi.P4 = dP4; gi.P5 = dP5;
            // if a circle
            gi.T1 = dPhi1;
            PosInfo dXYZStep = null;
            // A sweep angle was given with K or T, so the arc is split into full turns plus a
            // remainder. Only Z and the other non-plane axes advance per turn, by their total
            // change times 360/dCircleAngle.
            if (dCircleAngle > 0.0)
            {
                /// calculate a circle segment position step vor every circle segment
                dXYZStep = (gi.DEST_POS - gi.START_POS) * (360.0 / dCircleAngle);
                /// except the X and Y coordinate
                dXYZStep.X = 0.0;
                dXYZStep.Y = 0.0;
            }
            /// for (closed) splines: preserve start_ and dest_pos
            PosInfo   saved_startpos = new PosInfo(gi.START_POS), saved_destpos = gi.DEST_POS;
            // The arc length over the whole sweep. The orientation-axis profiles below are scaled
            // by it and then divided back out.
            double fArcLength = dR * dCircleAngle / 180.0 * Math.PI;
            d = gi.P5;
            /// how often a full circle must be read
            int iTimes = (int)Math.Truncate(dCircleAngle / 360.0);
            for (i = 1; i <= iTimes; i++)
            {
                // Height change per full turn. Example: a total P5 of 30 over 900° gives 12 per
                // turn.
                gi.P5 = d * 360.0 / dCircleAngle;
                gi.T2 = a * 360.0;
                gi.DEST_POS = gi.START_POS + dXYZStep;
                /// Calclate length for the current geo object
                /// with the current length and destination position
                gi.CalcLength();
                /// Adapt the destination position to the calculated length
                gi.CalcDestPoint();
                // Bits 8, 16 and 32 are the A, B and C bits of wAuxData. When one is set, A3, A4
                // or A5 is replaced by a profile value for the fraction of the sweep this turn
                // covers.
                if (((saved_startpos.AUXDATA | saved_destpos.AUXDATA) & 8) != 0)
                {
                    gi.START_POS.A3 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360.0 / dCircleAngle,
                        saved_startpos.AA, saved_destpos.AA,
                        saved_startpos.A3 * fArcLength, saved_destpos.A3 * fArcLength) / fArcLength;
                    gi.DEST_POS.A3 = GeoHelpers.GetOrientationAxisVel(i * 360.0 / dCircleAngle,
                        saved_startpos.AA, saved_destpos.AA,
                        saved_startpos.A3 * fArcLength, saved_destpos.A3 * fArcLength) / fArcLength;
                }
                if (((saved_startpos.AUXDATA | saved_destpos.AUXDATA) & 16) != 0)
                {
                    gi.START_POS.A4 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360.0 / dCircleAngle,
                        saved_startpos.BB, saved_destpos.BB,
                        saved_startpos.A4 * fArcLength, saved_destpos.A4 * fArcLength) / fArcLength;
                    gi.DEST_POS.A4 = GeoHelpers.GetOrientationAxisVel(i * 360.0 / dCircleAngle,
                        saved_startpos.BB, saved_destpos.BB,
                        saved_startpos.A4 * fArcLength, saved_destpos.A4 * fArcLength) / fArcLength;
                }
                if (((saved_startpos.AUXDATA | saved_destpos.AUXDATA) & 32) != 0)
                {
                    gi.START_POS.A5 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360.0 / dCircleAngle,
                        saved_startpos.CC, saved_destpos.CC,
                        saved_startpos.A5 * fArcLength, saved_destpos.A5 * fArcLength) / fArcLength;
                    gi.DEST_POS.A5 = GeoHelpers.GetOrientationAxisVel(i * 360.0 / dCircleAngle,
                        saved_startpos.CC, saved_destpos.CC,
                        saved_startpos.A5 * fArcLength, saved_destpos.A5 * fArcLength) / fArcLength;
                }
                // Each full turn is queued as its own object. Its end becomes the start of the
                // next turn, and P4 moves on by one turn's height.
                AddToQueue(gi);
                dCompleteLength += gi.LENGTH;
                gi.P4 += gi.P5;
                gi.START_POS = gi.DEST_POS;
            }
            Vector2 vTerm2 = new Vector2(vA.x, vA.y);
            vTerm2.Add(vD);
            if (dCircleAngle > 0)
            {
                /// last part of arc or line
                gi.DEST_POS = new PosInfo(gi.DEST_POS.X, gi.DEST_POS.Y, dZ, dA, dB, dC, dP, dQ, dU, dV, dW, gi.DEST_POS.A6, gi.DEST_POS.AUXDATA);
                // The remainder after the full turns. Example: 900° leaves 180°, with the sign
                // taken from the direction.
                dPhi2 = a * MathU.fmod(dCircleAngle, 360.0);
                gi.P5 = d * a * dPhi2 / dCircleAngle;
            }
            else
            {
                // compute end angle
                dPhi2 = MathU.fmod(Math.Atan2((vTerm2.y - diff.y), (vTerm2.x - diff.x)) / Math.PI * 180.0 - dPhi1, 360.0);
                if (dir == ArcDir.CLW)
                    dPhi2 -= 360.0;
                if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                    dPhi2 = a * 360.0;
            }
            gi.T2 = dPhi2;

            // A remainder of exactly 0 (for example, K720) adds no extra piece.
            if (dPhi2 != 0.0)	// angles
            {
                gi.CalcLength();	// check length
                if (dCircleAngle > 0.0)
                {
                    gi.CalcDestPoint();
                    dCompleteLength += gi.LENGTH;
                }

                AddToQueue(gi);	//	take CNCInfo in queue
            }
            // Only the sweep-angle path moves the end point. For it, the decoder's target is
            // replaced by the computed end so the next block starts from there.
            if (dCircleAngle > 0)
            {
                /// save last destination position
                dX = gi.DEST_POS.X;
                dY = gi.DEST_POS.Y;
                dZ = gi.DEST_POS.Z;
            }
            /// reinitialize G-code object
            gi = _queue[_queue.Count - iAddedObjects].Clone();
        }
        /// <summary>
        /// Add one or more GeoInfo objects to the queue.
        /// </summary>
        /// <param name="gi">The object to insert</param>
        private void AddToQueue(IGeoInfo gi)
        {
            // The object is cloned so that later changes to gi do not alter what was already
            // queued.
            _queue.Add(gi.Clone());
            List<GElem> liGElem = new List<GElem>();
            // Gives every object from this block the same G-code words: those from the block's
            // start marker up to, but not including, the next start marker.
            for (int i = iL; i != iLn; ++i)
            {
                liGElem.Add(_words[i]);
            }
            GAttribute attrib = new GAttribute(
                gi.SOURCELINE_NR,
                (iAR == 0) ? GMode.ABSOLUTE : GMode.INCREMENTAL,
                (iIJAR == 0) ? GMode.ABSOLUTE : GMode.INCREMENTAL,
                NewPosInfo(dXO, dYO, dZO, 0.0, 0.0, 0.0, dPO, dQO,
                dUO, dVO, dWO, 7),
                liGElem);
            _attribs.Add(attrib);
            iAddedObjects++;
        }
        /// <summary>
        /// Returns true if gc is marker for the beginning or the end of a block of G-code
        /// </summary>
        /// <param name="gc">The object to inspect</param>
        /// <returns></returns>
        private static bool IsEndMarker(GElem gc)
        {
            GWord w = gc as GWord;
            // Every block starts with an N word, and '*' marks the end of the program. Both also
            // end the previous block.
            return w != null && (w.Address == '*' || w.Address == 'N');
        }
        /// <summary>
        /// Calculate the new position for an additional axis,
        /// taking iAR (absolute/relative), dOffset and dModulo into account.
        /// </summary>
        /// <param name="dLastValue">The last position for this axis</param>
        /// <param name="dOffset">Fixed offset for this axis</param>
        /// <param name="dModulo">Fixed modulo for this axis</param>
        /// <returns></returns>
        double SMC_CalcSetPosAddAxis(double dLastValue, double dOffset, double dModulo)
        {
            // Example: with iAR 0 and offset 5, a word value of 10 gives 15. With iAR 1 and a last
            // value of 40, it gives 50.
            double dNewValue = dLastValue * iAR + GetDValue() + dOffset * (1 - iAR);
            // In absolute mode with a period, the axis takes the shorter way. A change of more
            // than half a period is taken backwards, so a delta of 270 with a period of 360
            // becomes -90.
            if (dModulo > 0 && iAR == 0)
            {
                // incremental modulo? increments bigger than one modulo are allowed
                double delta = MathU.fmod((dNewValue - dLastValue), dModulo);
                if (delta > dModulo / 2)
                    delta -= dModulo;
                return (delta + dLastValue);
            }
            return dNewValue;
        }
        /// <summary>
        /// This is the 'Decoder' that produces the 'raw' PLCOpenCNC information out of the G-code.
        /// The 'raw' Indradrive-conform information (including profiling) is built up in the Drive afterwards. 
        /// You get the next block of G-code in GetWord. While CyclicAction() returns false: the block of G-code is
		/// only a helping M-code or G-code, you shouldn't send it to the CNC-Drive.
        /// </summary>
        /// <returns>False: wait until CyclicAction() returns true</returns>
        public bool CyclicAction()
        {
            /// in order to be able to use incremental positions we have to remember the last
            /// (absolute) positions for all axes before we overwrite it.
            if (!bLastObjectWasAdministrative)
            {
                // Each block starts where the last real move ended. After an M-line or dwell, the
                // start is not shifted again, so dXaa still means "two moves back".
                dXaa = dXa; dYaa = dYa; dZaa = dZa;
                dXa = dX; dYa = dY; dZa = dZ;
                dPa = dP; dQa = dQ;
                dUa = dU; dVa = dV; dWa = dW;
                dDa = dD;
                dAa = dA; dBa = dB; dCa = dC;
            }

            /// clear all state variables used while interpreting one line of G-code
            dI = dJ = dR = dK = dT = 0.0;
            iHM = 0;
            dwOorL = 0;
            dCompleteLength = 0.0;
            bA = bB = bC = bI = bJ = bK = bO = bT = bX = bY_ = bZ = bP = bQ = bU = bV = bW = false;
            for (i = 0; i < MAX_IPOSWITCHES; i++)
                iH[i] = 0;
            iAddedObjects = 0;
            bKeepGCode = false;
            bMLine = false;

            /// look for the next block of G-code
            iL = iLn;
            String varExp = null;
            bool haveM = false;
            GetWord = null;
            while (iL != _words.Count && !IsEndMarker(_words[iL]))
                iL++;
            if (iL != _words.Count)
            {
                GetWord = _words[iL] as GWord;
            }
            // This is the end of the program (no marker left, or '*'). The final queued object
            // must stop at zero velocity. A jump target still pending at this point was never
            // found.
            if (iL == _words.Count || (GetWord.Address == '*'))
            {
                if (iJumptoLine >= 0)
                {
                    wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
                    return true;
                }
                /// if there are no more words _last G-code_ object to the queue
                /// because after it; the velocity must be zero.
                if (_queue.Count > 0)
                {
                    gi2 = _queue[_queue.Count - 1];
                    gi2.VEL_END = 0.0;
                }
                /// at the end of the G-code
                return true;
            }
            // Scans forward to the next marker to find where the block ends. It notes an M word on
            // the way so that O words in an M block are not taken as switching points.
            iLn = iL + 1;
            /// look for the end of the G-code block
            while (iLn != _words.Count && !IsEndMarker(_words[iLn]))
            {
                GWord tmp = _words[iLn] as GWord;
                if (tmp != null && tmp.Address == 'M')
                    haveM = true;
                iLn++;
            }

            /// jump to line <iJumptoLine> in this NC-program if iJumpToLine is defined:

            if (iJumptoLine >= 0)
            {
                // While a jump is pending, every block is skipped until the one with the target
                // sentence number comes up.
                if (GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine)
                    return false;

                iJumptoLine = -1;	// successful jump, deactivate jump-to as long as iJumpToLine isn't set
            }

            // GetWord is still the block's start word here. A negative value on it, in
            // step-suppress mode, skips the block but still moves past its words.
            if (GetIValue() < 0.0 && bStepSuppress)
                // for creation of switching data the program should not create PLCOpenCNC objects
                // (but we have to go on reading the words, so we may not just return)
                return false;

            /// the D word of this block holds a string instead of a tool radius
            bool bDIsString = false;
            /// look for first F- S- T- G- H- I- J- K- L- M- N- P- Q- R- X- Y- Z- parameters inside the block
            /// from the end of the block.
            /// as we need to process the relevant G codes (like M97 etc.) before the X Y Z addresses,
            /// we start at the end and put all information into variables until we have got all words of the block
            for (i = iLn; i > iL; )
            {
                --i;
                /// If the variable is of non-numeric type we skip it here -
                /// as we should only have G-Code constructs that force extended syntax (for
                /// local variables, indirect addressing and such) in this function block.
                /// If we've missed something the code will at least to use an evenly defined 
                /// data-object for all unhandled cases.
                GetWord = _words[i] as GWord;
                if (GetWord == null)
                    continue;
                switch (GetWord.Address)
                {
                    case 'A':
                        wAuxData |= 0x0008;
                        wAuxData &= 0xFEFF;
                        dA = SMC_CalcSetPosAddAxis(dA, dAO, adPeriodAddAx[0]);
                        bA = true;
                        bKeepGCode = true;
                        // U was written after A in this block, so it was already read as a plain
                        // value. It is now turned into a difference from U's own start (or
                        // offset).
                        if (bU)
                        {
                            dU -= dUa * iAR + dUO * (1 - iAR);
                        }
                        break;
                    case 'B':
                        wAuxData |= 0x0010;
                        wAuxData &= 0xFDFF;
                        dB = SMC_CalcSetPosAddAxis(dB, dBO, adPeriodAddAx[1]);
                        bB = true;
                        bKeepGCode = true;
                        if (bV)
                        {
                            dV -= dVa * iAR + dVO * (1 - iAR);
                        }
                        break;
                    case 'C':
                        wAuxData |= 0x0020;
                        wAuxData &= 0xFBFF;
                        dC = SMC_CalcSetPosAddAxis(dC, dCO, adPeriodAddAx[2]);
                        bC = true;
                        bKeepGCode = true;
                        if (bW)
                        {
                            dW -= dWa * iAR + dWO * (1 - iAR);
                        }
                        break;
                    case 'D'://ToolRadius
                        // For a string D, dD is left alone. The flag stops G36/G37 from using it.
                        if (GetWord.Type == GVType.STRING)
                        {
                            bDIsString = true;
                        }
                        else
                        {
                            bDIsString = false;
                            dD = GetDValue();
                        }
                        break;
                    case 'E'://Accelleration / Retardation (for handling single 'Bahns')
                        // A positive E sets acceleration and a negative E sets deceleration (as
                        // its absolute value). Both must reach g_fSMC_CNC_EPS_RELUCTANT, or the
                        // block ends with an error. E0 falls to the deceleration branch and fails
                        // there.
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
                    case 'F'://Velocity
                        dF = GetDValue();
                        break;
                    case 'G':
                        switch (GetIValue())
                        {
                            case 0://rapid positioning
                            case 1://positioning with velocity from Vel
                            case 2://is circle 
                            case 3://is circle
                            case 5://is Nurbs
                            case 6://is Nurbs not arc
                            case 8://is spline (tangent parallel)
                            case 9:// is spline (tangent parallel), stopping to pass point
                            case 10:// is Nurbs without determination of tangent
                            case 75:
                            case 92:
                                bKeepGCode = true;
                                break;
                            case 15://switch 3D off (WorkPlane)
                                b3DMode = false;
                                // G15 returns to the plain XY frame: normal Z, X axis (1,0,0), Y
                                // axis (0,1,0).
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
                            case 16: //switch 3D on
                                b3DMode = true;
                                // The plane normal comes from this block's I, J and K, which were
                                // read earlier because the loop runs backwards. The in-plane axes
                                // are the first two columns of a frame built around that normal.
                                v3DN.x = dI;
                                v3DN.y = dJ;
                                v3DN.z = dK;

                                v3DN = MathU.NormalizedA(v3DN);

                                Matrix3 mX = MathU.ArbitraryAxis(v3DN);

                                v3DX = MathU.Col(mX, 0);
                                v3DY = MathU.Col(mX, 1);

                                bKeepGCode = false;
                                break;
                            case 17: // plane XY
                                b3DMode = true;	// work in plane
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
                            case 18:// plane XZ
                                b3DMode = true;	// work in plane
                                // G18 uses Z as the first in-plane axis and X as the second.
                                v3DN.x = 0.0;
                                v3DN.y = 1.0;
                                v3DN.z = 0.0;

                                v3DX.x = 0.0;
                                v3DX.y = 0;
                                v3DX.z = 1.0;
                                v3DY.x = 1.0;
                                v3DY.y = 0.0;
                                v3DY.z = 0.0;
                                bKeepGCode = false;
                                break;
                            case 19:// plane YZ
                                b3DMode = true;	// work in plane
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
                            case 20://goto N
                                // Jumps only when the first switching point was given by L, which
                                // then holds the target sentence number. The condition is a
                                // nonzero K if K is present, or otherwise a nonzero implicit
                                // variable.
                                if (iHM == 0 && (dwOorL & 1) == 1)
                                {
                                    // check iConditionFlag.
                                    if ((bK && dK != 0.0) || (!bK && iImplVar != 0))
                                    {
                                        // At the end of the cycle iLn is set to 0, which makes
                                        // the next call search from the first word, so backward
                                        // jumps work too.
                                        iJumptoLine = (int)dL[iHM];
                                    }
                                }
                                bKeepGCode = false;
                                break;
                            case 36: // set the implicit variable
                            case 37: // add to the implicit variable
                                if (bDIsString)
                                    break;
                                // G36 sets the implicit variable to D rounded, and G37 adds D
                                // rounded to it. Example: G36 D4, then G37 D-1, gives 3.
                                bool bAccumulate = GetIValue() != 36;
                                if (varExp == null)
                                {
                                    short iTmpImplVar = (short)Math.Round(dD);
                                    iImplVar = bAccumulate ? ((short)(iImplVar + iTmpImplVar)) : iTmpImplVar;
                                }
                                else
                                {
                                    throw new Exception(Strings.Dec_InvalidVariableG367);
                                }
                                // D here was a value, not a tool radius, so the radius from the
                                // previous block is put back.
                                dD = dDa;
                                break;
                            case 38:		// set feature flag
                                // Only flag numbers 0 to 31 fit in the 32-bit mask. Values outside
                                // that range are ignored.
                                if (bO && iHM < MAX_IPOSWITCHES && (0 <= dOo[iHM] && dOo[iHM] <= 31))
                                {
                                    byte byFeatureFlagNo = (byte)dOo[iHM];
                                    dwFeatureFlags |= ((uint)(1 << byFeatureFlagNo));
                                }
                                if (bI)
                                {
                                    aAdditionalParams[0] = dI;
                                }
                                if (bJ)
                                {
                                    aAdditionalParams[1] = dJ;
                                }
                                if (bK)
                                {
                                    aAdditionalParams[2] = dK;
                                }
                                break;
                            case 39:		// reset feature flag
                                if (bO && iHM < MAX_IPOSWITCHES && (0 <= dOo[iHM] && dOo[iHM] <= 31))
                                {
                                    byte byFeatureFlagNo = (byte)dOo[iHM];
                                    dwFeatureFlags &= ~((uint)(1 << byFeatureFlagNo));
                                }
                                break;
                            case 40:	// aSMC_END
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    /// mark this last object as end of PITCH
                                    gi2.INTERN_MARK |= CNCGO_WR_OFF;
                                }
                                iMark &= ~CNCGO_WR_LEFT;
                                iMark &= ~CNCGO_WR_RIGHT;
                                break;
                            case 41:	// aSMC_L_BEG
                                iMark |= CNCGO_WR_LEFT;
                                iMark &= ~CNCGO_WR_RIGHT;
                                break;
                            case 42:	// aSMC_R_BEG
                                iMark |= CNCGO_WR_RIGHT;
                                iMark &= ~CNCGO_WR_LEFT;
                                break;
                            case 50://STOPHW 
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    /// mark this last object as end of INPOS-mode
                                    gi2.INTERN_MARK |= CNCGO_SRP_OFF;
                                }
                                iMark &= ~CNCGO_SP_ON;
                                iMark &= ~CNCGO_RP_ON;
                                break;
                            case 51:		// INPOS start
                                iMark |= CNCGO_SP_ON;
                                break;
                            case 52://InPosByIncrRmp start is marked 
                                iMark |= CNCGO_RP_ON;
                                break;
                            case 53:		// SD-Start 
                                dXO = .0;
                                dYO = .0;
                                dZO = .0;
                                dAO = .0;
                                dBO = .0;
                                dCO = .0;
                                dPO = .0;
                                dQO = .0;
                                dUO = .0;
                                dVO = .0;
                                dWO = .0;
                                bKeepGCode = false;
                                break;
                            case 54://toggle displacement by addax
                                // G54, G55 and G56 do not move anything. The axes named in the
                                // block change the offset, and the target is set back to the start
                                // position.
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
                                bKeepGCode = false;
                                break;
                            case 55:
                                if (bX) { dXO = dX + (dXO - dXa) * iAR; dX = dXa; }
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
                                bKeepGCode = false;
                                break;
                            case 56:		// DI-Start addax
                                if (bX) { dXO = dXa * (1 + iAR) - dX + dXO * (1 - iAR); dX = dXa; }
                                if (bY_) { dYO = dYa * (1 + iAR) - dY + dYO * (1 - iAR); dY = dYa; }
                                if (bZ) { dZO = dZa * (1 + iAR) - dZ + dZO * (1 - iAR); dZ = dZa; }
                                if (bA) { dAO = dAa * (1 + iAR) - dA + dAO * (1 - iAR); dA = dAa; }
                                if (bB) { dBO = dBa * (1 + iAR) - dB + dBO * (1 - iAR); dB = dBa; }
                                if (bC) { dCO = dCa * (1 + iAR) - dC + dCO * (1 - iAR); dC = dCa; }
                                if (bP) { dPO = dPa * (1 + iAR) - dP + dPO * (1 - iAR); dP = dPa; }
                                if (bQ) { dQO = dQa * (1 + iAR) - dQ + dQO * (1 - iAR); dQ = dQa; }
                                if (bU) { dUO = dUa * (1 + iAR) - dU + dUO * (1 - iAR); dU = dUa; }
                                if (bV) { dVO = dVa * (1 + iAR) - dV + dVO * (1 - iAR); dV = dVa; }
                                if (bW) { dWO = dWa * (1 + iAR) - dW + dWO * (1 - iAR); dW = dWa; }
                                bKeepGCode = false;
                                break;
                            case 60:		// Acc-Vel-Limit-Switchpoint-End
                                if (_queue.Count > 0)
                                {
                                    gi2 = _queue[_queue.Count - 1];
                                    /// mark this last object as end of  Acc-Vel-Limit-Switchpoint-End
                                    gi2.INTERN_MARK |= CNCGO_AVL_OFF;
                                }
                                iMark &= ~CNCGO_AVL_ON;
                                break;
                            case 61:		// Acc-Vel-Limit-Switchpoint-Beg
                                iMark |= CNCGO_AVL_ON;
                                break;
                            case 70:
                                // L values from 4 to 12 map to wMark2 bits 0 to 8. Example: G71 L6
                                // sets 0x0004. Values outside the range are ignored.
                                if (iHM < MAX_IPOSWITCHES && (4 <= dL[iHM] && dL[iHM] <= 12))
                                {
                                    wMark2 = (ushort)(wMark2 & ~(1 << (int)dL[iHM] - 4));
                                }
                                break;
                            case 71:
                                if (iHM < MAX_IPOSWITCHES && (4 <= dL[iHM] && dL[iHM] <= 12))
                                {
                                    wMark2 = (ushort)(wMark2 | (1 << (int)dL[iHM] - 4));
                                }
                                break;
                            case 90: // absolute positions
                                iAR = 0;
                                break;
                            case 91: // incremental positions
                                iAR = 1;
                                break;
                            case 98: // absolute arc center
                                iIJAR = 0;
                                break;
                            case 99: // arc center relative to the start point
                                iIJAR = 1;
                                break;
                            default:
                                break;
                        }
                        // Holds the last G word read. Because the loop runs backwards, that is the
                        // first G word written in the block.
                        iG = GetIValue();
                        break;
                    case 'H':
                        // Each H opens a new switching point. Words beyond MAX_IPOSWITCHES are
                        // skipped.
                        if (iHM < MAX_IPOSWITCHES)
                        {
                            iH[iHM] = GetIValue();
                            iHM++;//number of current switch point
                            bKeepGCode = true;
                        }
                        else
                            continue;
                        break;
                    case 'I'://X-Position of arc center or splinedefinition
                        dI = GetDValue();
                        bI = true;
                        bKeepGCode = true;
                        break;
                    case 'J'://Y-Position
                        dJ = GetDValue();
                        bJ = true;
                        bKeepGCode = true;
                        break;
                    case 'K'://Z-Position
                        dK = GetDValue();
                        bKeepGCode = true;
                        bK = true;
                        break;
                    case 'L'://EL- object time-switch point
                        if (iHM < MAX_IPOSWITCHES)
                        {
                            dL[iHM] = GetDValue();
                            // L sets the point's value and marks it as a path length. An O read
                            // after it (that is, written earlier) would clear that mark again.
                            dwOorL |= (uint)((1 << iHM));
                        }
                        break;
                    case 'M'://Machine-command
                        iM = GetIValue();
                        bMLine = true;
                        bKeepGCode = false;
                        break;
                    case 'N':
                        iSentenceNumber = GHelpers.ReadSentenceNumber(GetWord);
                        break;
                    case 'O'://EO - object distance-switch point: position / distance of the m-code
                        if (GetWord.Type == GVType.VAREXP)
                        {
                            varExp = GetWord.VarExp;
                        }
                        // In an M block, O does not give a switching position. It still sets bO,
                        // which G38 and G39 use as the flag number.
                        if (!haveM && iHM < MAX_IPOSWITCHES)
                        {
                            dOo[iHM] = GetDValue();
                            dwOorL &= ~(ulong)(1 << iHM);
                        }
                        bO = true;
                        break;
                    case 'P':
                        wAuxData |= 0x0040;
                        dP = SMC_CalcSetPosAddAxis(dP, dPO, adPeriodAddAx[3]);
                        bP = true;
                        bKeepGCode = true;
                        break;
                    case 'Q':
                        wAuxData |= 0x0080;
                        dQ = SMC_CalcSetPosAddAxis(dQ, dQO, adPeriodAddAx[4]);
                        bQ = true;
                        bKeepGCode = true;
                        break;
                    case 'R':
                        dR = GetDValue();
                        bKeepGCode = true;
                        break;
                    case 'S'://Profile-Nr. for CNC-profiles
                        int iSProfileNr = GetIValue();
                        if (iSProfileNr < 0)
                        {
                            // S±n changes bit n-1 of the mask, and S0 clears every bit. Example:
                            // S3 sets 0x0004 and S-3 clears it.
                            wSProfile &= (ushort)~(1 << (-iSProfileNr - 1));
                        }
                        else if (iSProfileNr > 0)
                        {
                            wSProfile |= (ushort)(1 << (iSProfileNr - 1));
                        }
                        else
                        {
                            wSProfile = 0;
                        }
                        break;
                    case 'T'://dwell-time, R0-Parameters
                        dT = GetDValue();
                        bT = true;
                        bKeepGCode = true;
                        break;
                    case 'U'://Rotx
                        // If A was already read (so A comes after U in the block), U is taken as a
                        // plain value and its aux bit is not set. Otherwise U becomes its own axis
                        // and clears A's bit.
                        if (!bA)
                        {
                            wAuxData |= 0x0100;
                            wAuxData &= 0xFFF7;
                            dU = SMC_CalcSetPosAddAxis(dU, dUO, adPeriodAddAx[5]);
                        }
                        else
                            dU = GetDValue();
                        bU = true;
                        bKeepGCode = true;
                        break;
                    case 'V'://Roty
                        if (!bB)
                        {
                            wAuxData |= 0x0200;
                            wAuxData &= 0xFFEF;
                            dV = SMC_CalcSetPosAddAxis(dV, dVO, adPeriodAddAx[6]);
                        }
                        else
                            dV = GetDValue();
                        bV = true;
                        bKeepGCode = true;
                        break;
                    case 'W'://Rotz
                        if (!bC)
                        {
                            wAuxData |= 0x0400;
                            wAuxData &= 0xFFDF;
                            dW = SMC_CalcSetPosAddAxis(dW, dWO, adPeriodAddAx[7]);
                        }
                        else
                            dW = GetDValue();
                        bW = true;
                        bKeepGCode = true;
                        break;
                    case 'X':
                        wAuxData |= 0x0001;
                        // Absolute mode gives value+offset, and incremental mode gives last+value.
                        // Example: with dXO 5 and X10 in G90, dX becomes 15.
                        dX = dX * iAR + GetDValue() + dXO * (1 - iAR);
                        bX = true;
                        bKeepGCode = true;
                        break;
                    case 'Y':
                        wAuxData |= 0x0002;
                        dY = dY * iAR + GetDValue() + dYO * (1 - iAR);
                        bY_ = true;
                        bKeepGCode = true;
                        break;
                    case 'Z':
                        wAuxData |= 0x0004;
                        dZ = dZ * iAR + GetDValue() + dZO * (1 - iAR);
                        bZ = true;
                        bKeepGCode = true;
                        break;
                    case '²':		// SD_odm_period1 Period distance of additional axis A if there is no rotary axis U 
                        // A period for A is refused while U has one, and the reverse also holds;
                        // each pair shares one period dimension.
                        if (adPeriodAddAx[/*dimU*/5] != 0.0)
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                            return true;
                        }
                        adPeriodAddAx[0] = GetDValue();
                        break;
                    case '³':		// SD_odm_period2 Period distance of additional axis B if there is no rotary axis V
                        if (adPeriodAddAx[/*dimV*/6] != 0.0)
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                            return true;
                        }
                        adPeriodAddAx[1] = GetDValue();
                        break;
                    case '´':		// SD_odm_period3 Period distance of additional axis C if there is no rotary axis W
                        if (adPeriodAddAx[/*dimW*/7] != 0.0)
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                            return true;
                        }
                        adPeriodAddAx[2] = GetDValue();
                        break;
                    case 'Á':		// SD_odm_period7  Period distance of additional axis P
                        adPeriodAddAx[/*dimP*/3] = GetDValue();
                        break;
                    case 'Â':		// SD_odm_period8 Period distance of additional axis Q
                        adPeriodAddAx[/*dimQ*/4] = GetDValue();
                        break;
                    case 'Æ':		// SD_odm_period4 Period distance of additional rotary axis U if there is no additional axis A
                        if (adPeriodAddAx[0] != 0.0)
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                            return true;
                        }
                        adPeriodAddAx[/*dimU*/5] = GetDValue();
                        break;
                    case 'Ç':		// SD_odm_period5 Period distance of additional rotary axis V if there is no additional axis B
                        if (adPeriodAddAx[1] != 0.0)
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                            return true;
                        }
                        adPeriodAddAx[/*dimV*/6] = GetDValue();
                        break;
                    case 'È':		// SD_odm_period6 Period distance of additional rotary axis W if there is no additional axis C
                        if (adPeriodAddAx[2] != 0.0)
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                            return true;
                        }
                        adPeriodAddAx[/*dimW*/7] = GetDValue();
                        break;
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
                }
            }

            if (bKeepGCode)
            {
                // G4 with K or T becomes a helper object with id -1, and the dwell time goes into
                // T1. T takes priority over K.
                if (bK || bT)
                {
                    switch (iG)
                    {
                        case 4:  // another sort of dwell-time
                            bMLine = true;
                            iM = -1;
                            if (bT)
                                dK = dT;
                            break;
                    }
                }
                if ((bKeepGCode && iG == 75))
                {
                    bMLine = true;
                    // G75 becomes a helper object with id -2.
                    iM = -2;
                }
            }
            // create mark that this last object was not caused by a move command
            bLastObjectWasAdministrative = false;
            if (bMLine)
            {
                SMC_NewObject();
                gi.MOVTYP = (short)SMC_MOVTYP.FunctionCall;
                gi.HELPID[0] = (short)iM;
                gi.T1 = dK;
                // Only the first L value goes with a helper object.
                gi.T2 = dL[0];
                AddToQueue(gi);
                bLastObjectWasAdministrative = true;
            }
            else if (bKeepGCode)	// recognized G-code should be kept
            {
                switch (iG)
                {
                    case 0://rapid positioning
                        break;
                    case 1://positioning with velocity from Vel
                        break;
                    case 2:// Arc CW (clock wise)
                    case 3:// Arc CCW (counter clock wise)
                        if (b3DMode)
                        {
                            wAuxData |= 0x0007;
                        }
                        else
                        {
                            wAuxData |= 0x0003;
                        }
                        bCircLine = false;
                        if (dR > 0.0)				// not transformed to center only if radius
                        {
                            if (b3DMode)
                            {
                                v3D.x = dX - dXa;
                                v3D.y = dY - dYa;
                                v3D.z = dZ - dZa;
                                v.x = v3DX.ScalProd(v3D);
                                v.y = v3DY.ScalProd(v3D);
                            }
                            else
                            {
                                v.x = dX - dXa;
                                v.y = dY - dYa;
                            }
                            d = v.Length();
                            dCircleAngle = 0.0;
                            dT = 0.0;
                            // An R arc is drawn as a line when start and end coincide, or when the
                            // chord is longer than the diameter. Example: R5 with a chord of 10.1
                            // becomes a line.
                            if (d > 2.0 * dR + g_fSMC_CNC_EPS || d < g_fSMC_CNC_EPS)
                            {
                                bCircLine = true;
                            }
                        }
                        else
                        {
                            // With relative I/J the center is start+I/J. With absolute I/J only
                            // the work offset is added.
                            if (iIJAR == 1)
                            {
                                dI += dXa;
                                dJ += dYa;
                                if (b3DMode)
                                    dK += dZa;
                            }
                            else {
                                dI += dXO;
                                dJ += dYO;
                                if (b3DMode)
                                    dK += dZO;
                            }

                            // A sweep angle (T, or K outside 3D mode) must be greater than
                            // g_fSMC_CNC_EPS_RELUCTANT and at most 1080°, which is three turns.
                            // Anything else is drawn as a line.
                            if ((bK && !b3DMode) || bT)
                            {
                                if (bT)
                                    dCircleAngle = dT;
                                else
                                    dCircleAngle = dK;
                                if ((dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT) || (dCircleAngle > 1080.0))
                                {
                                    bCircLine = true;
                                }
                            }
                            else
                            {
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
                                // The start and end radii must agree within 10% of the larger one.
                                // Example: radii of 10 and 12 differ by 2, which is more than 1.2,
                                // so the arc becomes a line.
                                if (Math.Abs(dPhi1 - dPhi2) > 0.1 * Math.Max(dPhi1, dPhi2))
                                {
                                    bCircLine = true;
                                }
                            }
                            // Turns the center into plane coordinates by multiplying with the
                            // transposed frame.
                            if (b3DMode)
                            {
                                v3D.x = dI;
                                v3D.y = dJ;
                                v3D.z = dK;
                                Matrix3 mX = new Matrix3(v3DX, v3DY, v3DN);
                                mX.Transpone();
                                v2 = mX.Times(v3D);
                                dI = v2.x;
                                dJ = v2.y;
                                dK = v2.z;
                            }
                        }
                        if (bCircLine)
                        {
                            iG = 1;
                        }
                        break;
                    case 4:  // another sort of dwell-time
                        break;
                    case 5:// Nurbs
                        if (b3DMode)
                        {
                            wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
                            return true;
                        }
                        wAuxData |= 0x0003;
                        break;
                    case 6:  // Nurbs not arc
                        if (b3DMode)
                        {
                            wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
                            return true;
                        }
                        wAuxData |= 0x0003;
                        break;
                    case 7:
                        break;
                    case 8:// spline (tangent parallel)
                    case 9:// spline, stopping to pass point
                        if (b3DMode)
                        {
                            wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
                            return true;
                        }
                        wAuxData |= 0x0003;
                        break;
                    case 10:
                        wAuxData |= 0x0007;
                        break;
                }

                SMC_NewObject();
                switch (iG)
                {
                    case 0:   // Rapid Positioning
                        gi.MOVTYP = (short)SMC_MOVTYP.RapidPositioning;
                        // For rapid moves, the path limits in index 0 replace the F, acceleration
                        // and deceleration values, and the end velocity follows VEL.
                        if (gi.VELADDAX[0] > .0)
                        {
                            gi.VEL = gi.VELADDAX[0];
                            gi.VEL_END = gi.VEL;
                        }
                        if (gi.ACCADDAX[0] > .0)
                        {
                            gi.ACCEL = gi.ACCADDAX[0];
                        }
                        if (gi.DECADDAX[0] > .0)
                        {
                            gi.DECEL = gi.DECADDAX[0];
                        }

                        gi.CalcLength();
                        gi.CalcDestPoint();

                        AddToQueue(gi);	// take CNCInfo in queue
                        iSt = 0; iSpl = 0;
                        iMark = 0;
                        break;
                    case 1:   // linear moving
                        gi.MOVTYP = (short)SMC_MOVTYP.LinearMovement;	// move on Line
                        // With no change in X and Y, a G1 becomes a standstill object, or an
                        // additional-axes-only object when Z moves outside 3D mode.
                        if (dXa == dX && dYa == dY)							// vertical
                        {
                            if (dZa == dZ)
                            {
                                gi.MOVTYP = (short)SMC_MOVTYP.CheckWaitInPosition;	// make no move
                            }
                            else if (!b3DMode)
                            {
                                gi.MOVTYP = (short)SMC_MOVTYP.OnlyAdditionalAxes;// make no move in x/y/z
                            }
                        }
                        gi.CalcLength();
                        gi.CalcDestPoint();

                        AddToQueue(gi);	//	put CNCInfo in queue
                        // -1 marks that a spline run has ended, so the next spline starts a new
                        // run.
                        iSt = -1;		// when next Point in Line: new CNCObject
                        iMark = 0;
                        break;
                    case 2:// Arc CW (clock wise)
                    case 3:// Arc CCW (counter clock wise)
                        ArcDir eDir = iG == 2 ? ArcDir.CLW : ArcDir.CCLW;
                        if (b3DMode)
                        {
                            /// calculate Xa und ea and Xe und ee
                            Matrix3 mXform = new Matrix3(v3DX, v3DY, v3DN).Transpose();
                            Vector3 vXa = mXform.Times(dXa, dYa, dZa);
                            Vector3 vDest = mXform.Times(dX - dXa, dY - dYa, dZ - dZa);
                            CreateCircle(GeoHelpers.Proj2D(vXa),
                                         GeoHelpers.Proj2D(vDest), ///< calculate start and end diff
                                         vXa.z, vDest.z,
                                         eDir);
                        }
                        else
                        {
                            CreateCircle(new Vector2(dXa, dYa), new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, eDir);
                        }
                        iSt = -1;
                        iMark = 0;
                        break;
                    case 4:  // revolve
                        break;
                    case 6:   // Spline over Hermite Polynon
                        gi.MOVTYP = (short)SMC_MOVTYP.Nurbs;
                        gi.P1 = .0;
                        // These coefficients put the curve through dXa at t=0, dX at t=1 and dI at
                        // t=0.5, evaluated as P2·t²+P3·t+P4 (the cubic term P1 is 0). Y works the
                        // same way with J.
                        gi.P2 = 2.0 * dXa + 2.0 * dX - 4.0 * dI;
                        gi.P3 = 4.0 * dI - 3.0 * dXa - dX;
                        gi.P4 = dXa;

                        gi.P5 = .0;
                        gi.P6 = 2.0 * dYa + 2.0 * dY - 4.0 * dJ;
                        gi.P7 = 4.0 * dJ - 3.0 * dYa - dY;
                        gi.P8 = dYa;
                        gi.T1 = .0;
                        gi.T2 = 1;
                        gi.CalcLength();
                        gi.CalcDestPoint();
                        AddToQueue(gi);	// puts CNCInfo in queue
                        iSt = -1;		// Starts a new object
                        iMark = 0;
                        break;
                    case 5:  // Nurbs
                    case 10:
                        // A G5 that does not move in X/Y, or a G10 that also does not move in Z,
                        // creates nothing and ends the spline run.
                        if (dXa == dX && dYa == dY && (iG == 5 || (dZa == dZ)))
                        {
                            iSt = 0; iSpl = 0;
                            break;
                        }
                        b = true; bFirstObject = true; i= 0;
                        gi.MOVTYP = (short)SMC_MOVTYP.Nurbs;
                        gi.T1 = 0.0; gi.T2 = 1.0;
                        gi.P1 = dXa;
                        gi.P5 = dYa;
                        gi.P2 = dX;
                        gi.P6 = dY;
                        if (iG == 10)
                        {
                            gi.MOVTYP = (short)SMC_MOVTYP.Nurbs_Explic;
                            gi.P9 = dZa;
                            gi.P10 = dZ;
                            gi.MODE_3D = true;
                        }
                        gi2 = null;
                        /// if this is not the first Nurbs-Bahn within this NC-program:
                        /// get next not hilfs-M-Bahn
                        while (b && (i < _queue.Count))
                        {
                            gi2 = _queue[_queue.Count - 1 - i];
                            if (!gi2.IsAdministrative())
                            {
                                bFirstObject = false;
                                b = false;
                            }
                            ++i;
                        }
                        Vector3 vTdest = V3(0.0, 0.0, 0.0);
                        Vector3 vTAnf = V3(0.0, 0.0, 0.0);
                        // A spline starts a new run after a non-spline, at the program's first
                        // move, or after a different spline type. Its end tangent is the exit
                        // direction of the previous move (vT), or its own chord if there is none.
                        if (iSt <= 0 || bFirstObject || iG != gi2.MOVTYP)
                        {
                            /// first spline in series
                            iSpl = 0;
                            Vector3 vTanf = V3(
                                dX - dXa,
                                dY - dYa,
                                (iG == 10) ? ( dZ - dZa) : 0.0);
                            vTAnf = vTanf.Normalized();
                            if (iSt == 0)
                            {
                                vTdest = vTAnf;
                            } else
                            {
                                Vector3 vDirStart = V3(vT.x, vT.y, (iG == 10) ? vT.z : 0.0);
                                vTdest = vDirStart.Normalized();
                            }
                            if (vTdest.Length() == 0.0)
                            {
                                vTdest = vTAnf;
                            }
                            iSt = 1;
                        }
                        else
                        {
                            // Inside a run, the previous spline's end tangent is set to the
                            // direction from two moves back to the new end, keeping its length.
                            // That makes the joint smooth.
                            Vector3 vTdestLast = V3(dX - dXaa, dY - dYaa, (iG == 10) ? (dZ - dZaa) : 0.0);
                            vTdest = vTdestLast.Normalized();
                            Vector3 vTAnfLast = V3(dX - dXa, dY - dYa, (iG == 10) ? (dZ - dZa) : 0.0);
                            vTAnf = vTAnfLast.Normalized();

                            gi2.TransfSplPH();
                            double fVecLen = V3(gi2.P4, gi2.P8, (iG == 10) ? gi2.P12 : 0.0).Length();
                            gi2.P4 = vTdest.x * fVecLen;
                            gi2.P8 = vTdest.y * fVecLen;
                            gi2.P12 = vTdest.z * fVecLen;
                            gi2.TransfSplHP();
                            gi2.CalcLength();
                            gi2.CalcDestPoint();
                        }
                        Vector3 vTSpl = V3(gi.P1 - gi.P2,
                            gi.P5 - gi.P6,
                            (iG == 10) ? (gi.P9 - gi.P10) : 0.0);
                        // Each tangent is a third of the chord. Example: a chord of 6 gives
                        // tangents of length 2.
                        double dTLength = vTSpl.Length() * KARD_SPL_LAMBDA / 3.0;
                        vTdest *= dTLength;
                        vTAnf *= dTLength;
                        /// save the result in the run-time information
                        gi.P3 = vTdest.x;
                        gi.P7 = vTdest.y;
                        gi.P11 = vTdest.z;

                        gi.P4 = vTAnf.x;
                        gi.P8 = vTAnf.y;
                        gi.P12 = vTAnf.z;

                        /// set spline- HP- moving vector.
                        gi.TransfSplHP();

                        /// calculate new path and end-points using the
                        /// parameters we have just defined.
                        gi.CalcLength();
                        gi.CalcDestPoint();

                        AddToQueue(gi);	// puts CNCInfo in queue

                        iSpl++;		// counter for splines in one object
                        iMark = 0;
                        break;
                    case 7:  // Dwell-time
                        break;
                    case 8:  // Tangential
                    case 9:  // Tangential
                        gi.T1 = 1.0;
                        if (iIJAR == 1)
                        {
                            dI += dXa;
                            dJ += dYa;
                        }
                        else {
                            dI += dXO;
                            dJ += dYO;
                        }
                        gi.P1 = dI;
                        gi.P2 = dJ;
                        // K gives the axis angle in degrees, and it is converted to radians here.
                        gi.P7 = dK / 180.0 * Math.PI;
                        gi.P3 = Math.Cos(gi.P7);
                        gi.P4 = Math.Sin(gi.P7);
                        v.x = gi.START_POS.X - gi.P1;
                        v.y = gi.START_POS.Y - gi.P2;
                        v2D.x = gi.DEST_POS.X - gi.P1;
                        v2D.y = gi.DEST_POS.Y - gi.P2;
                        /// rotate the vector so it goes to mrTan
                        v.Rotate(-gi.P7);
                        v2D.Rotate(-gi.P7);
                        /// if nT arc in direction of mrTan
                        if (Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS)
                        {
                            /// else check if elliptical interpolation in direction of mrTan is possible
                            if (Math.Pow(v.x, 2) + Math.Pow(v.y, 2) > 0.0 && dR > 0.0 && dR <= 1.0
                                && Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS)
                            {    						//YZ-values scale 
                                v.y = v.y / dR;
                                v2D.y = v2D.y / dR;
                                gi.P8 = dR;
                                //Y-length
                                gi.P5 = v.Length();
                                //Z-length
                                gi.P6 = gi.P5 * gi.P8;
                                gi.T1 = 0.0;
                            }
                        }
                        else {
                            // Otherwise the Y stretch is chosen so both points lie on one circle.
                            // A value below 1 cannot be used, and the object becomes a line.
                            dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
                            if (dist >= 1.0)
                            {
                                dist = Math.Sqrt(dist);            		//Y-value scale *Y-length
                                v.y = v.y * dist;
                                v2D.y = v2D.y * dist;
                                gi.P8 = 1 / dist;

                                //Y-length
                                gi.P5 = v.Length();
                                //Z-length
                                gi.P6 = gi.P5 * gi.P8;
                                gi.T1 = 0.0;
                            }
                        }
                        // T1 was set to 0 only when an ellipse was found.
                        if (gi.T1 == 0.0)
                        {
                            gi.T1 = MathU.fmod(Math.Atan2(v.y, v.x) / Math.PI * 180.0, 360.0);
                            dPhi2 = MathU.fmod((Math.Atan2(v2D.y, v2D.x) / Math.PI * 180.0) - gi.T1, 360.0);
                            if (iG == 8)
                            {
                                dPhi2 -= 360.0;
                            }
                            if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                            {
                                dPhi2 = 360.0;
                            }
                            gi.T2 = dPhi2;
                            gi.MOVTYP = (short)iG;	// move type
                        }
                        else
                        {
                            gi.MOVTYP = (short)SMC_MOVTYP.LinearMovement;
                        }
                        gi.CalcLength();	//check length
                        AddToQueue(gi);		//take CNCInfo in queue
                        iSt = -1;			//every object is single
                        iMark = 0;
                        break;
                    case 92:
                        gi.MOVTYP = (short)SMC_MOVTYP.RapidPositioning;
                        gi.START_POS = new PosInfo(gi.DEST_POS);
                        // The object has zero length: start is set to destination, so only the
                        // position is taken over, with no motion.
                        gi.LENGTH = 0.0;
                        gi.VEL = 1.0;
                        AddToQueue(gi);
                        iSt = 0; iSpl = 0;
                        iMark = 0;
                        break;
                }
                /// adjust velocity of previous increments
                if (iAddedObjects > 0)
                {
                    if (_queue.Count > 0)
                    {
                        gi2 = _queue[_queue.Count-1];
                        /// if current gi moves no X/Y/Z axis: apply the limits of the
                        /// additional axes, also to the end velocity
                        if (gi2.MOVTYP == (short)SMC_MOVTYP.CheckWaitInPosition)
                        {
                            bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;
                            // In 3D mode, Z belongs to the path and is skipped here.
                            for (i = b3DMode ? 2 : 1; i <= 7; ++i)
                            {
                                if (gi2.VELADDAX[i] > .0 || gi2.ACCADDAX[i] > .0 || gi2.DECADDAX[i] > .0)
                                {
                                    switch (i)
                                    {
                                        case 1:	//dimZ
                                            d = Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z);
                                            break;
                                        case 2:
                                            d = Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1);
                                            break;
                                        case 3:
                                            d = Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2);
                                            break;
                                        case 4:
                                            if ((gi2.DEST_POS.AUXDATA & 8) == 0)
                                                d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
                                            break;
                                        case 5:
                                            if ((gi2.DEST_POS.AUXDATA & 16) == 0)
                                                d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
                                            break;
                                        case 6:
                                            if ((gi2.DEST_POS.AUXDATA & 32) == 0)
                                                d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
                                            break;
                                        case 7:
                                            d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6);
                                            break;
                                    }
                                    if (d > g_fSMC_CNC_EPS)
                                    {
                                        dFactor = d / gi2.LENGTH;
                                        if (gi2.VELADDAX[i] > .0 && bOverwriteVel)
                                        {
                                            gi2.VEL = gi2.VELADDAX[i] / dFactor;
                                            if (gi2.VEL_END > .0)
                                            {
                                                /// apply velocity setting to velocity-end variable
                                                gi2.VEL_END = gi2.VEL;
                                            }
                                            bOverwriteVel = false;
                                        }
                                        if (gi2.ACCADDAX[i] > .0 && bOverwriteAcc)
                                        {
                                            gi2.ACCEL = gi2.ACCADDAX[i] / dFactor;
                                            bOverwriteAcc = false;
                                        }
                                        if (gi2.DECADDAX[i] > .0 && bOverwriteDec)
                                        {
                                            gi2.DECEL = gi2.DECADDAX[i] / dFactor;
                                            bOverwriteDec = false;
                                        }
                                    }
                                }
                            }
                        }

                        /// acquire the switching position for all newly created objects
                        /// if there is a suitable switching value defined in this program

                        /* e.g.: we have three new objects in the queue (where no other
                         * objects are inserted yet...) :
                         * O[0], O[1], O[2]
                         * iAddedObjects = 3, so we have only to consider position
                         * switchings for [2], [1], [0] with indexes 
                         * _queue.Count-1, _queue.Count-2, _queue.Count-3 !
                         * 
                         * (see AddToQueue)
                         */
                        dPhi1 = 1.0;
                        ///iAddedObjects is actually the number of single elements G word in the G-code block
                        if (dCompleteLength == 0)
                        {
                            dCompleteLength = gi2.LENGTH;
                        }
                        // Walks from the newest object back to the oldest. After each step, dPhi1
                        // is the fraction of the block covered by the objects before the current
                        // one.
                        for (j = 0; j < iAddedObjects; ++j)
                        {
                            /// select the position parameters for this object
                            gi2 = _queue[_queue.Count - 1 - j];
                            /// compute the contribution of this object
                            /// to the length of the complete block for each object
                            if (dCompleteLength > 0)
                                dPhi2 = gi2.LENGTH / dCompleteLength;
                            else
                                dPhi2 = 1.0;
                            /// dPhi1 is actually represents 1- the length of the preceding objects
                            dPhi1 -= dPhi2;

                            /// for the last object: remove all errors due to rounding
                            /// (may occur if all objects added are too small...)
                            if (j == iAddedObjects - 1)
                            {
                                // The oldest object always starts at 0, so rounding cannot move
                                // its start.
                                dPhi1 = 0.0;
                            }

                            for (i = 0; i < MAX_IPOSWITCHES; ++i)
                            {
                                /// wErrorID in SMC_DecodeHWords: process H...
                                /// iH(0,1,2) or 0 if the H-parameter is not set
                                if (iH[i] == 0)
                                {
                                    gi2.HELPID[i] = 0;
                                }
                                else
                                {
                                    gi2.HELPID[i] = (short)iH[i];
                                    /// OL-addresses: calculate the switching position
                                    /// for the current objeect
                                    if (((dwOorL & (1ul << i)) != 0))
                                    {
                                        double invLength = gi2.LENGTH > 0 ? 1 / gi2.LENGTH : 1.0;
                                        if (dL[i] >= 0)
                                        {
                                            gi2.HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) * invLength;
                                        }
                                        else {
                                            gi2.HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) * invLength;
                                        }
                                    }
                                    else if (dPhi2 > .0)
                                    {
                                        // An O value is a fraction of the block. Example: objects
                                        // of 30 then 10 with O0.8 give (0.8-0.75)/0.25 = 0.2 in
                                        // the second object, and 1.07 in the first, which is then
                                        // removed.
                                        gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
                                    }
                                    else
                                    {
                                        gi2.HELPPOS[i] = dOo[i];
                                    }
                                }
                            }
                            /// remove wrong switchpoint settings from current object
                            for (i = 0; i < MAX_IPOSWITCHES; ++i)
                            {
                                if (gi2.HELPID[i] != 0)
                                {
                                    /// switchpoint not within current object -> remove switchpoint data
                                    if (gi2.HELPPOS[i] < .0 || gi2.HELPPOS[i] > 1.0)
                                    {
                                        gi2.HELPID[i] = 0;
                                        gi2.HELPPOS[i] = .0;
                                        /// bitshift already defined switchpoints
                                        for (k = i + 1; k < MAX_IPOSWITCHES; ++k)
                                        {
                                            gi2.HELPPOS[k - 1] = gi2.HELPPOS[k];
                                            gi2.HELPID[k - 1] = gi2.HELPID[k];
                                        }
                                        gi2.HELPID[MAX_IPOSWITCHES - 1] = 0;
                                        gi2.HELPPOS[MAX_IPOSWITCHES - 1] = .0;
                                        --i; //((we must now check the same index again))
                                    }
                                }
                            }
                        } // for j
                    } // if queue.Count() > 0
                    /// reset switch point related data
                    for (i = 0; i < MAX_IPOSWITCHES; ++i)
                        iH[i] = 0;
                    dwOorL = 0;
                    iHM = 0;
                } // if iAddedObjects>0

                // When a spline run ends with a non-spline object, the last spline's end tangent
                // is turned to match the new object's start direction, keeping its length.
                if (iG != 5 && iG != 10 && iSt == -1)
                {
                    if (iSpl > 0)
                    {
                        // end of last Spline 
                        i = 1;
                        vT = gi.GetTangent(.0);
                        vT.Norm();

                        gi2 = null;
                        /// find the last NURB G-code object,
                        /// we need this to transform the vector.
                        while (i < _queue.Count && (gi2 == null || gi2.MOVTYP != (short)SMC_MOVTYP.Nurbs && gi2.MOVTYP != (short)SMC_MOVTYP.Nurbs_Explic))
                        {
                            gi2 = _queue[_queue.Count - 1 - i];
                            ++i;
                        }
                        // The spline run counter was positive, but the queue holds no spline.
                        if (gi2 == null || (gi2.MOVTYP != (short)SMC_MOVTYP.Nurbs && gi2.MOVTYP != (short)SMC_MOVTYP.Nurbs_Explic))
                        {	// must never occur, if occurs then begin of queue reached
                            wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
                            return true;
                        }
    					/// undo the splHP transformation
                        gi2.TransfSplPH();
                        vD.x = gi2.P4;
                        vD.y = gi2.P8;
                        if (gi2.MOVTYP == (short)SMC_MOVTYP.Nurbs_Explic)
                        {
                            vD.z = gi2.P12;
                        }
                        else
                        {
                            vD.z = 0.0;
                        }
                        v3D = vT;
                        // A plain Nurbs stays in the plane, so the tangent's z part is dropped.
                        if (gi2.MOVTYP == (short)SMC_MOVTYP.Nurbs)
                        {
                            v3D.z = 0.0;
                        }
                        v3D.Norm();
                        gi2.P4 = v3D.x * vD.Length();
                        gi2.P8 = v3D.y * vD.Length();
                        if (gi2.MOVTYP == (short)SMC_MOVTYP.Nurbs_Explic)
                        {
                            gi2.P12 = v3D.z * vD.Length();
                        }
                        /// redo the splHP transformation
                        gi2.TransfSplHP();
                        /// recalculate the G-code object
                        gi2.CalcLength();
                        gi2.CalcDestPoint();
                    }
                    iSpl = 0;
                }

                // Saves the exit direction of the last real move, so the next spline run can start
                // tangent to it.
                if (iSt != 0)
                {
                    b = true;
                    i = 0;
                    while (b && _queue.Count > i)
                    {
                        gi2 = _queue[_queue.Count - 1 - i];
                        if (!gi2.IsAdministrative())
                        {
                            b = false;
                            /// if the last gi isn't a M-object:
                            /// calculate new direction vector out of
                            /// actual parameters
                            vT = gi2.GetTangent(1.0);
                            vT.Norm();
                        } // else, try next...
                        ++i;
                    } // while (b==true) && ...
                }
            }
            if (iJumptoLine >= 0)
                iLn = 0;
            return false;
        }
        /// <summary>
        /// Sets A and D ramp for additional axis
        /// </summary>
        /// <param name="byAddAxInArr">Index of the additional axis in the array</param>
        /// <param name="fValue">the value</param>
        /// <returns>false on error (value is too small or too big)</returns>
        bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue)
        {
            // A positive value sets acceleration and a negative value sets deceleration. The value
            // is stored even when it is too small, and the caller then ends the block with an
            // error. Zero clears both limits for the axis.
            if (fValue > 0.0)
            {
                adAcc[byAddAxInArr] = fValue;
                if (fValue < g_fSMC_CNC_EPS_RELUCTANT)
                {
                    return false;
                }
            }
            else if (fValue < 0.0)
            {
                adDec[byAddAxInArr] = -fValue;
                if (-fValue < g_fSMC_CNC_EPS_RELUCTANT)
                {
                    return false;
                }
            }
            else
            {
                adAcc[byAddAxInArr] = .0;
                adDec[byAddAxInArr] = .0;
            }
            return true;
        }
        /// <summary>
        /// Define values of the new object item
        /// </summary>
        void SMC_NewObject()
        {
            iObjNo++;
            gi.OBJ_NR = iObjNo;			// Object Number
            // GetWord must not be null here, because the source line comes from the word being
            // read.
            gi.SOURCELINE_NR = GetWord._iSourceLine;	// Source Number
            gi.SENTENCE_NR = iSentenceNumber;	//Sentence Number
            gi.INTERN_MARK = (ushort)iMark;	// Switchpoints
            gi.INTERN_MARK2 = wMark2;	// Debug-Information
            gi.FEATURE_FLAGS = dwFeatureFlags;	// state of drive options
            // This passes the array reference, so later G38 changes reach the same array.
            gi.aAdditionalParams = aAdditionalParams;	// additional params to be set for the switching objects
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
            gi.VEL_END_SAFE = .0;
            gi.VEL = dF;		// speed
            gi.ACCEL = dAcc;		// Accelleration
            gi.DECEL = dDec;		// Decelleration
            // The per-axis limits are copied into the object's own arrays, so later changes to adF
            // and the others do not reach it.
            adF.CopyTo(gi.VELADDAX, 0);	// max axis velocities
            adAcc.CopyTo(gi.ACCADDAX, 0);// max axis accelerations
            adDec.CopyTo(gi.DECADDAX, 0);// max axis decelerations
            gi.TOOLRADIUS = dD; ;	// tool radius
            gi.LENGTH = 0;			// path length
            // P1 to P12 are cleared so no value from the previous object remains.
            Array.Clear(gi.P, 0, gi.P.Length); //clears all P1 - P12
            gi.MODE_3D = b3DMode;
            gi.vN = v3DN;
            gi.vX = v3DX;
            gi.vY = v3DY;
        }

        /// <summary>
        /// Get an object with the state that this instance currently holds
        /// </summary>
        /// <returns>current state</returns>
        public DecoderState GetState()
        {
            // Only the XYZ and P/Q/U/V/W offsets are reported. The A, B and C offsets are always
            // given as 0 here, the same as in AddToQueue.
            return new DecoderState(b3DMode, (iAR == 0) ? GMode.ABSOLUTE : GMode.INCREMENTAL,
                (iIJAR == 0) ? GMode.ABSOLUTE : GMode.INCREMENTAL,
                NewPosInfo(dXO, dYO, dZO, 0.0, 0.0, 0.0, dPO, dQO, dUO, dVO, dWO, 7),
                v3DX, v3DY, v3DN);
        }

        /// <summary>
        /// Helper function used to create Vector3's for out internal calculations.
        /// The (x,y,z) components are initialized with the supplied values.
        /// Creating such objects through 'new Vector3' is obvisely quite expensive. You'll probably
        /// be better off at it one once and reuse it later.
        /// </summary>
        /// <param name="x">x component</param>
        /// <param name="y">y component</param>
        /// <param name="z">z component</param>
        /// <returns></returns>
        static Vector3 V3(double x, double y, double z)
        {
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Some simple helper access functions to introduce variable expressions:
        /// Get the current value of GetWord as a number rounded to the nearest integer.
        /// If GetWord._iType is #varexp#, we'll look up the value in the
        /// _offlineVars - dictionary.
        /// Otherwise (if the element currently being processed is a real number)
        /// we call the default implementation in GWord.
        /// </summary>
        /// <returns>The word's (integer) value</returns>
        int GetIValue()
        {
            // Variable expressions are rounded by ToInt, which throws OverflowException outside
            // the int range.
            if (GetWord.Type == GVType.VAREXP)
            {
                return ToInt(LookupVar(GetWord.VarExp));
            }
            else
            {
                return GWord.GetIValue(GetWord);
            }
        }
        /// <summary>
        /// Get the current value of GetWord as a floating point number.
        /// If GetWord._iType is #varexp#, we'll look up the value in the
        /// _offlineVars - dictionary.
        /// Otherwise (if the element currently being processed is a real number)
        /// we call the default implementation in GWord.
        /// </summary>
        /// <returns>The word's value</returns>
        double GetDValue()
        {
            if (GetWord.Type == GVType.VAREXP)
            {
                return LookupVar(GetWord.VarExp);
            }
            else if (GetWord.Type == GVType.STRING)
            {
                // A string word gives its string position, not a number from the text.
                return (double)GetWord.StringPos;
            }
            else
            {
                return GWord.GetDValue(GetWord);
            }
        }
        /// <summary>
        /// Replacement for the old _offlineCompilerData implementation.
        /// If the passed string is defined in _offlineVars, we'll return the value
        /// of that variable.
        /// If not defined, we throw an exception.
        /// </summary>
        /// <param name="stVarExp">Name of the variable</param>
        /// <returns>Value of the variable</returns>
        double LookupVar(string stVarExp)
        {
            /// All G-codes/programs are assumed to use upper case variable names,
            /// so we could optimize out this ToUpper. But it's cheap enough...
            string stNormedVar = stVarExp.ToUpperInvariant();
            if (!_offlineVars.ContainsKey(stNormedVar))
            {
                String stErr = string.Format(Strings.Dec_VarNotFound_1, stNormedVar);
                throw new Exception(stErr);
            }
            return _offlineVars[stNormedVar];
        }
        /// <summary>
        /// Replacement for the old _offlineCompilerData implementation.
        /// Converts double to integer, throwing an exception if it's out of
        /// a (reasonable) range.
        /// </summary>
        /// <param name="d">Value to convert</param>
        /// <returns>The int value</returns>
        static int ToInt(double d)
        {
            double rnd = Math.Round(d);
            // The value is checked after rounding. Example: 2147483647.4 rounds to int.MaxValue
            // and is accepted.
            if (rnd < int.MinValue || rnd > int.MaxValue)
            {
                throw new OverflowException(Strings.Dec_IntOverflow);
            }
            return (int)rnd;
        }
    }
}
