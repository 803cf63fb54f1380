/*
 * Turns a list of parsed G-code words into motion objects, one sentence per call of CyclicAction.
 * Each call finds the words between one N marker and the next N or '*' marker. It reads them from
 * last to first, updating modal state held in fields, and then fills the reusable template gi with
 * one or more geometric objects. AddToQueue clones each object onto the shared queue and appends a
 * matching GAttribute that records the sentence's words, coordinate modes and offsets. Later
 * sentences may also reach back into the queue to adjust end tangents, velocities or marks of
 * objects already queued. CyclicAction returns true when the program ends or an error number is
 * stored, and false while more sentences remain, so it is called repeatedly until it returns true.
 */
using PELTELOR.ElreVia.CNCFBInstance;

using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// All decoding state lives in instance fields that persist between CyclicAction calls, so one
    /// instance walks one word list from start to end; scratch fields such as i, j, k, d, b, v,
    /// v3D, dPhi1 and dPhi2 are shared by several methods and are overwritten freely, so a method
    /// that uses i must not be called while another method's loop over i is still running.
    /// </summary>
    public class Decoder_410x : IDecoder
    {
        /// <summary>
        /// Number of switch slots per sentence: it sizes dOo, dL and iH, bounds iHM, and is also
        /// the number of HELPID and HELPPOS entries that are written on each queued object.
        /// </summary>
        private static readonly int MAX_IPOSWITCHES = 3;
        /// <summary>
        /// Length of aAdditionalParams; G38 fills its three entries from I, J and K.
        /// </summary>
        public static readonly int SMC_MAX_ADDITIONAL_PARAMS = 3;
        /// <summary>
        /// Bits of iMark, which SMC_NewObject copies into INTERN_MARK. The OFF bits never enter
        /// iMark: G40, G50 and G60 OR them into the object already at the end of the queue, while
        /// G41/G42, G51/G52 and G61 set the ON bits; every motion case clears iMark after queueing,
        /// so an ON bit reaches only the next motion object.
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
        /// Scales spline tangents: each tangent gets the chord length times this value divided by
        /// 3, so a chord of length 9 gives tangents of length 3.
        /// </summary>
        public static readonly double KARD_SPL_LAMBDA = 1.0;

        /// <summary>
        /// Lower limit for acceleration, deceleration and full-circle sweep angles; a smaller
        /// acceleration or deceleration stores an error, and a smaller sweep angle turns the arc
        /// into a straight line.
        /// </summary>
        public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 0.0001;
        /// <summary>
        /// Tolerance for geometric comparisons of chord lengths, coordinates and sweep angles.
        /// </summary>
        public static readonly double g_fSMC_CNC_EPS = 0.000001;

        /// <summary>
        /// Error numbers stored in wErrorID and read through ErrorNumber; CyclicAction returns true
        /// right after storing one, which ends decoding.
        /// </summary>
        public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;
        public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;
        public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;
        public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;
        public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;
        public static readonly ushort SMC_DEC_NEGATIVE_PERIOD = 1206;
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_AU = 1207;
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_BV = 1208;
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_CW = 1209;

        public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;	// ACCEL/DECEL/VEL has to be greather than zero !!!

        /// <summary>
        /// Fills the PosInfo slot after the five additional axes with 0; callers pass 7 as aux
        /// data, the X, Y and Z bits of wAuxData.
        /// </summary>
        private static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c, double a1, double a2, double a3, double a4, double a5, ushort usAuxData)
        {
            return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0, usAuxData);
        }

        /// <summary>
        /// Value of the current sentence's N word, stored as SENTENCE_NR on every object.
        /// </summary>
        private int iSentenceNumber;
        /// <summary>
        /// iL indexes the current sentence's N word in _words and iLn the next end marker or the
        /// list end; the next call starts its search at iLn. i is the shared loop counter.
        /// </summary>
        private int i, iL, iLn;
        /// <summary>
        /// Target of the current sentence in absolute coordinates, offsets included; at the start
        /// of the next non-administrative sentence it becomes the start position.
        /// </summary>
        private double dX, dY, dZ, dA, dB, dC;
        /// <summary>
        /// Arc or ellipse centre (dI, dJ, and dK in 3D mode), radius dR, and the positions of the
        /// additional axes P and Q. I, J and R are cleared for each sentence, while P and Q keep
        /// their values.
        /// </summary>
        private double dI, dJ, dR, dP, dQ;
        /// <summary>
        /// Positions of U, V and W, or the raw programmed value when the paired A, B or C word is
        /// in the same sentence.
        /// </summary>
        private double dU, dV, dW;
        /// <summary>
        /// Modal path velocity from F, copied into VEL and VEL_END of each object.
        /// </summary>
        private double dF;
        /// <summary>
        /// Value of D: the tool radius copied into TOOLRADIUS, or the count used by G36/G37.
        /// </summary>
        private double dD;
        /// <summary>
        /// Modal acceleration and deceleration from E.
        /// </summary>
        private double dAcc, dDec;
        /// <summary>
        /// Per-axis velocity, acceleration and deceleration, copied into VELADDAX, ACCADDAX and
        /// DECADDAX. Index 0 is used by rapids; indices 1 to 7 are used when an object moves only
        /// the additional axes (MOVTYP 102).
        /// </summary>
        private double[] adF = new double[8];
        private double[] adAcc = new double[8];
        private double[] adDec = new double[8];
        /// <summary>
        /// Start of the current object (…a) and start of the object before it (dXaa…); a continuing
        /// spline chain takes its in-tangent from dXaa towards the new target.
        /// </summary>
        private double dXa, dYa, dZa, dXaa, dYaa, dZaa, dAa, dBa, dCa;
        private double dUa, dVa, dWa, dPa, dQa;
        /// <summary>
        /// D value at the sentence start; G36/G37 restore dD from it because their D is not a
        /// radius.
        /// </summary>
        private double dDa;
        /// <summary>
        /// Per switch slot: the O value (a fraction of the sentence's path), the L value (a path
        /// length) and the H id. An O or L word fills the slot whose index equals the number of H
        /// words already read, so it belongs to the H word before it in the sentence.
        /// </summary>
        private double[] dOo = new double[MAX_IPOSWITCHES];
        private double[] dL = new double[MAX_IPOSWITCHES];
        private int[] iH = new int[MAX_IPOSWITCHES];
        /// <summary>
        /// Offsets added to absolute coordinates of each axis; set by G53 to G56.
        /// </summary>
        private double dXO, dYO, dZO, dAO, dBO, dCO;
        private double dPO, dQO;
        private double dUO, dVO, dWO;
        /// <summary>
        /// K word (centre Z, plane normal part for G16, ellipse angle, sweep angle or G4 value) and
        /// T word (sweep angle or G4 value), both cleared per sentence.
        /// </summary>
        private double dK, dT;
        /// <summary>
        /// iG is the modal G code and iSt the spline state: 0 at start and after a rapid or G92, -1
        /// after other motion, 1 inside a spline chain. iSpl counts consecutive spline segments.
        /// iAR and iIJAR are 0 for absolute and 1 for incremental positions and centres.
        /// </summary>
        private int iG, iSt, iSpl, iM, iAR, iIJAR;
        /// <summary>
        /// wAuxData bits mark programmed axes: 1 X, 2 Y, 4 Z, 8 A, 16 B, 32 C, 64 P, 128 Q, 256 U,
        /// 512 V, 1024 W. Bits build up over sentences, but A clears U and U clears A, and B/V and
        /// C/W behave the same way. wSProfile holds the S bits.
        /// </summary>
        private ushort wAuxData, wSProfile;
        /// <summary>
        /// Mark bits built from the CNCGO flags and wMark2 bits set by G70/G71; both are copied
        /// into every new object.
        /// </summary>
        private int iMark;
        private ushort wMark2;
        /// <summary>
        /// Bits switched by G38/G39 and copied into FEATURE_FLAGS.
        /// </summary>
        private uint dwFeatureFlags;
        /// <summary>
        /// vT is the end tangent of the last non-administrative object, used as the in-direction
        /// when a new spline chain starts after other motion; vD is scratch.
        /// </summary>
        private Vector3 vD;
        private Vector3 vT;
        private Vector2 v, v2D;
        /// <summary>
        /// bKeepGCode tells whether the sentence yields a motion object; bCircLine tells that an
        /// arc failed its checks and becomes a straight line.
        /// </summary>
        private bool bKeepGCode, bCircLine;
        /// <summary>
        /// Scratch values used as angles in degrees, as radii, or as path fractions, depending on
        /// the step; dist holds the ellipse axis ratio.
        /// </summary>
        private double dPhi1, dPhi2, dist;
        /// <summary>
        /// Running object number, increased for every object that SMC_NewObject prepares.
        /// </summary>
        private int iObjNo;
        /// <summary>
        /// Flags showing which addresses have been read so far in the current sentence; since words
        /// are read from last to first, a true flag means the word stands later in the sentence.
        /// </summary>
        private bool bA, bB, bC, bI, bJ, bK, bO, bT;
        private bool bX, bY_, bZ, bU, bV, bW, bP, bQ;
        /// <summary>
        /// Bit n is set when switch slot n is placed by an L length and cleared when it is placed
        /// by an O fraction.
        /// </summary>
        private ulong dwOorL;
        /// <summary>
        /// Modulo periods for the additional axes: indices 0 to 2 for A, B and C, 3 and 4 for P and
        /// Q, and 5 to 7 for U, V and W. A period of 0 means no modulo; periods persist across
        /// sentences.
        /// </summary>
        private double[] adPeriodAddAx = new double[8];
        /// <summary>
        /// Number of H words read in the current sentence, which is also the slot that the next O
        /// or L word fills.
        /// </summary>
        private int iHM;
        private bool b, bFirstObject, bObjectFound, bMLine;
        private int j, k;
        private double d;
        /// <summary>
        /// Sentence number being searched for after G20, or -1 when no jump is pending.
        /// </summary>
        private int iJumptoLine;
        /// <summary>
        /// Counter set and increased by G36/G37 and tested by G20 when the sentence has no K.
        /// </summary>
        private short iImplVar;
        /// <summary>
        /// Objects queued for the current sentence; CreateCircle uses it to find the first of them
        /// again.
        /// </summary>
        private int iAddedObjects;
        /// <summary>
        /// Total path length of the sentence's objects, used to turn L lengths and O fractions into
        /// positions on each object.
        /// </summary>
        private double dCompleteLength;
        /// <summary>
        /// Ensure that only the first qualifying axis sets VEL, ACCEL and DECEL of an object that
        /// moves only additional axes.
        /// </summary>
        private bool bOverwriteVel, bOverwriteAcc, bOverwriteDec;
        private double dFactor;
        /// <summary>
        /// 3D plane mode: arcs are computed in the plane spanned by v3DX and v3DY with normal v3DN.
        /// </summary>
        private bool b3DMode;
        private Vector3 v3DX, v3DY, v3DN;
        private Vector3 v3D, v2;
        /// <summary>
        /// Sweep in degrees for arcs given by angle (K in 2D, or T); 0 means the arc is given by
        /// its end point.
        /// </summary>
        private double dCircleAngle;
        /// <summary>
        /// When set, a sentence whose N value is negative is skipped.
        /// </summary>
        private bool bStepSuppress;
        /// <summary>
        /// Set after an M, G4 or G75 object, so that the next sentence keeps the previous start
        /// positions instead of shifting them.
        /// </summary>
        private bool bLastObjectWasAdministrative;
        /// <summary>
        /// gi is the template filled for each new object and cloned on queueing; gi2 points
        /// directly into the queue, so writes through it change objects already queued.
        /// </summary>
        private IGeoInfo gi, gi2;
        /// <summary>
        /// Word being processed; after the word loop it is the sentence's N word. The Current*
        /// properties read it, so after an error they point at the failing word.
        /// </summary>
        private GWord GetWord;
        /// <summary>
        /// Values that G38 takes from I, J and K; the array itself is handed to each new object.
        /// </summary>
        double[] aAdditionalParams = new double[SMC_MAX_ADDITIONAL_PARAMS];

        /// <summary>
        /// Last error number, 0 until one is stored.
        /// </summary>
        private ushort wErrorID;
        /// <summary>
        /// Output queue; every object is appended through AddToQueue, paired with one entry in
        /// _attribs.
        /// </summary>
        private List<IGeoInfo> _queue;

        /// <summary>
        /// Input words; '*' and N words act as sentence boundaries.
        /// </summary>
        private List<GElem> _words;
        private List<GAttribute> _attribs;

        // used for offline code generation
        private Dictionary<string, double> _offlineVars;

        /// <summary>
        /// Puts every modal value into its start state. The position comes from args.StartPos, and
        /// path velocity, acceleration and deceleration come from args, as do the index-0 per-axis
        /// values. All other per-axis values, periods and offsets start at zero. Positions start
        /// absolute (iAR 0), centres start incremental (iIJAR 1), and the plane is XY.
        /// </summary>
        public Decoder_410x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression, Dictionary<string, double> offlineVars)
        {
            _queue = queue;
            _words = words;
            _attribs = attribs;
            v3DX = V3(1, 0, 0);
            v3DY = V3(0, 1, 0);
            v3DN = V3(0, 0, 1);
            v3D = V3(0, 0, 0);
            v2 = V3(0, 0, 0);
            iSentenceNumber = 0;
            iL = 0;
            iLn = 0;
            dF = args.DefaultVel;
            dD = 0;
            dAcc = args.DefaultAcc;
            dDec = args.DefaultDec;
            adF[0] = args.DefaultVelFF;
            adAcc[0] = args.DefaultAccFF;
            adDec[0] = args.DefaultDecFF;
            b3DMode = args.Use3DMode;
            adPeriodAddAx[0] = 0;
            for (i = 1; i < 8; i++)
            {
                adF[i] = 0;
                adAcc[i] = 0;
                adDec[i] = 0;
                adPeriodAddAx[i] = 0;
            }
            dXa = dYa = dZa = dXaa = dYaa = 0;
            dAa = dBa = dCa = 0;
            dUa = dVa = dWa = dPa = dQa = dDa = 0;
            for (i = 0; i < MAX_IPOSWITCHES; i++)
            {
                dOo[i] = 0;
                dL[i] = 0;
                iH[i] = 0;
            }
            // With iG at -1, a sentence that carries only coordinates matches no motion case, so
            // nothing is queued until a G word has been read.
            iG = -1;
            iSt = 0;
            iSpl = 0;
            iM = 0;
            iAR = 0;
            iIJAR = 1;
            wAuxData = 0;
            wSProfile = 0;
            vT = V3(0, 0, 0);
            vD = V3(0, 0, 0);
            v2D = new Vector2(0, 0);
            v = new Vector2(0, 0);
            bKeepGCode = false;
            bCircLine = false;
            dPhi1 = 0;
            dPhi2 = 0;
            dist = 0;
            iObjNo = 0;
            bI = false;
            bJ = false;
            bK = false;
            bO = false;
            dwOorL = 0;
            // CyclicAction sets this back to 0 before each sentence.
            iHM = -1;
            wMark2 = 0;
            dwFeatureFlags = 0;
            for (int a = 0; a < SMC_MAX_ADDITIONAL_PARAMS; a++)
            {
                aAdditionalParams[a] = 0;
            }
            b = false;
            bFirstObject = bObjectFound = bMLine = false;
            j = k = 0;
            d = 0;
            // No jump is pending at start.
            iJumptoLine = -1;
            iImplVar = -1;
            iAddedObjects = 0;
            dCompleteLength = 0;
            bOverwriteVel = false;
            bOverwriteAcc = false;
            bOverwriteDec = false;
            dFactor = 0;
            // The template gi is reused for every object; AddToQueue stores clones, so later
            // changes to gi do not touch queued objects.
            gi = new GeoInfo();
            gi2 = null;
            GetWord = null;
            wErrorID = 0;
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
            bStepSuppress = bStepSuppression;
            bLastObjectWasAdministrative = false;
            _offlineVars = offlineVars;
        }

        /// <summary>
        /// Queues an arc from plane point vA along the chord vD, with start height dP4 and height
        /// change dP5. It first finds the centre, start angle and radius. With dCircleAngle set, it
        /// emits one object per full turn and then the remaining part; otherwise it emits a single
        /// arc up to the end point. It updates dPhi1, dPhi2, dR, d and dCompleteLength, and leaves
        /// gi as a copy of the first object queued for the sentence.
        /// </summary>
        private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
        {
            // The sign that turns left-hand geometry into right-hand geometry: -1 for clockwise,
            // +1 for counter-clockwise.
            double dDirection = dir == ArcDir.CLW ? -1 : 1;
            double l = vD.Length();
            Vector2 vM = new Vector2(0, 0);

            // Radius given: the centre lies on the perpendicular bisector of the chord at distance
            // R·sin(dPhi1) from its midpoint. For a start of (0,0), a chord of (8,0) and R 5, cos
            // dPhi1 is 0.8 and the offset is 3, so the centre is (4,3) counter-clockwise and
            // (4,-3) clockwise.
            if (dR > 0)
            {
                // Math.Min keeps the Acos argument at or below 1 when the chord is slightly longer
                // than the diameter; the offset then becomes 0.
                dPhi1 = Math.Acos(Math.Min(1, l / (2 * dR)));
                vM.x = vA.x + vD.x / 2
                    - dDirection * vD.y * Math.Sin(dPhi1) * dR / l;
                vM.y = vA.y + vD.y / 2
                    + dDirection * vD.x * Math.Sin(dPhi1) * dR / l;
            }
            else
            {
                // Centre given: the programmed centre is moved along the chord direction onto the
                // perpendicular bisector, so it is equally far from start and end. Start (0,0),
                // end (10,0) and centre (4,3) give the centre (5,3).
                Vector2 vS = new Vector2(dI, dJ);
                Vector2 vX = vA + 0.5 * vD;
                Vector2 vY = vD.Normalized();

                vM = vS + vY.ScalProd(vX - vS) * vY;
            }

            // Start angle in degrees, measured at the centre from the X axis of the plane to the
            // start point.
            dPhi1 = MathU.fmod(
                Math.Atan2(vA.y - vM.y, vA.x - vM.x) / Math.PI * 180.0, 360.0); // CW ctr->dest; +180° at (x,y)==(0,0)
            // The radius is recomputed from the final centre, so an R or I/J that did not match
            // exactly still produces an arc through the start point.
            dR = Math.Sqrt(Math.Pow(vA.y - vM.y, 2) + Math.Pow(vA.x - vM.x, 2));

            // 2 marks a clockwise arc and 3 a counter-clockwise arc; P4 and P5 carry the height
            // that changes along the arc.
            gi.MOVTYP = (short)(dir == ArcDir.CLW ? 2 : 3);

            gi.P1 = vM.x;
            gi.P2 = vM.y;
            gi.P3 = dR;
            gi.P4 = dP4;
            gi.P5 = dP5;
            gi.T1 = dPhi1;

            PosInfo pi = null;
            // Per full turn, the non-plane axes advance by their total change times 360/angle,
            // while X and Y return to the same point. With an angle of 720 and a Z change of 10,
            // each turn adds 5.
            if (dCircleAngle > 0) // absolute circle only
            {
                pi = (gi.DEST_POS - gi.START_POS) * (360.0 / dCircleAngle);
                pi.X = pi.Y = 0;
            }
            PosInfo vStart = new PosInfo(gi.START_POS);
            PosInfo vDest = gi.DEST_POS;
            // Arc length of the whole sweep. GetOrientationAxisVel works on values scaled by it,
            // and the result is divided by it again.
            double dAng = dR * dCircleAngle / 180.0 * Math.PI;

            // d keeps the total height change, because gi.P5 is overwritten for each turn.
            d = gi.P5;
            // Number of whole turns: 900 degrees gives 2 turns followed by a 180-degree remainder,
            // and 1080 gives 3 turns with no remainder.
            int iCircles = (int)Math.Truncate(dCircleAngle / 360.0);
            for (i = 1; i <= iCircles; i++)
            {
                // Height change of one turn; for 900 degrees and d = 10 this is 4.
                gi.P5 = d * 360.0 / dCircleAngle;
                gi.T2 = dDirection * 360.0;
                gi.DEST_POS = gi.START_POS + pi;

                gi.CalcLength();
                gi.CalcDestPoint();

                // When the A, B or C bit is set at start or end, U, V and W hold the raw value
                // paired with the orientation axis. Each turn gets start and end values evaluated
                // at its fraction of the sweep; with 900 degrees the first turn covers 0 to 0.4
                // and the second 0.4 to 0.8.
                if (((vStart.AUXDATA | vDest.AUXDATA) & 8) != 0)
                {
                    gi.START_POS.A3 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360.0 / dCircleAngle, vStart.AA, vDest.AA, vStart.A3 * dAng, vDest.A3 * dAng) / dAng;
                    gi.DEST_POS.A3 = GeoHelpers.GetOrientationAxisVel(i * 360.0 / dCircleAngle, vStart.AA, vDest.AA, vStart.A3 * dAng, vDest.A3 * dAng) / dAng;
                }
                if (((vStart.AUXDATA | vDest.AUXDATA) & 16) != 0)
                {
                    gi.START_POS.A4 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360.0 / dCircleAngle, vStart.BB, vDest.BB, vStart.A4 * dAng, vDest.A4 * dAng) / dAng;
                    gi.DEST_POS.A4 = GeoHelpers.GetOrientationAxisVel(i * 360.0 / dCircleAngle, vStart.BB, vDest.BB, vStart.A4 * dAng, vDest.A4 * dAng) / dAng;
                }
                if (((vStart.AUXDATA | vDest.AUXDATA) & 32) != 0)
                {
                    gi.START_POS.A5 = GeoHelpers.GetOrientationAxisVel((i - 1) * 360.0 / dCircleAngle, vStart.CC, vDest.CC, vStart.A5 * dAng, vDest.A5 * dAng) / dAng;
                    gi.DEST_POS.A5 = GeoHelpers.GetOrientationAxisVel(i * 360.0 / dCircleAngle, vStart.CC, vDest.CC, vStart.A5 * dAng, vDest.A5 * dAng) / dAng;
                }

                AddToQueue(gi);
                dCompleteLength += gi.LENGTH;
                // The next turn starts at the height where this one ended.
                gi.P4 += gi.P5;
                gi.START_POS = gi.DEST_POS;
            }

            Vector2 vX2 = new Vector2(vA.x, vA.y);
            vX2.Add(vD);

            // Angle mode: the end point is the last computed X/Y, and the other axes take the
            // sentence's targets.
            if (dCircleAngle > 0)
            {
                gi.DEST_POS = new PosInfo(gi.DEST_POS.X, gi.DEST_POS.Y, dZ, dA, dB, dC, dP, dQ, dU, dV, dW, gi.DEST_POS.A6, gi.DEST_POS.AUXDATA);
                // The remaining sweep carries the arc's sign; for 900 degrees counter-clockwise it
                // is 180, so P5 becomes d·180/900, one fifth of the total height change.
                dPhi2 = dDirection * MathU.fmod(dCircleAngle, 360.0);
                gi.P5 = d * dDirection * dPhi2 / dCircleAngle;
            }
            else
            {
                dPhi2 = MathU.fmod(Math.Atan2(vX2.y - vM.y, vX2.x - vM.x) / Math.PI * 180 - dPhi1, 360); // (x, y) -> (x, y) @ (0, 0)
                // The clockwise sweep is made negative: a start at 0 degrees and an end at 90
                // degrees give 90 counter-clockwise and -270 clockwise.
                if (dir == ArcDir.CLW)
                {
                    dPhi2 -= 360;
                }
                // Start equal to end means a full circle rather than an empty arc.
                if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                {
                    dPhi2 = dDirection * 360;
                }
            }
            gi.T2 = dPhi2;

            // A sweep of exactly 0 remains only in angle mode when the angle is a multiple of 360;
            // the full turns already cover it, so no remainder object is queued.
            if (dPhi2 != 0)
            {
                gi.CalcLength();
                // Only in angle mode does the end point follow from the sweep, so only there does
                // it need computing and adding to the total length; in end-point mode the single
                // arc's length is taken later from the last object.
                if (dCircleAngle > 0)
                {
                    gi.CalcDestPoint();
                    dCompleteLength += gi.LENGTH;
                }
                AddToQueue(gi);
            }

            // In angle mode the programmed X/Y is not the end point, so the decoder position moves
            // to where the arc really ends.
            if (dCircleAngle > 0)
            {
                dX = gi.DEST_POS.X;
                dY = gi.DEST_POS.Y;
                dZ = gi.DEST_POS.Z;
            }
            // gi becomes a copy of the sentence's first queued object, so the spline fix-up that
            // follows reads the start tangent of the whole arc, not of its last turn.
            gi = _queue[_queue.Count - iAddedObjects].Clone();
        }

        /// <summary>
        /// Appends a clone of gi to the queue, and appends an attribute holding the object's source
        /// line, both coordinate modes, the current offsets and the words of the current sentence
        /// (iL up to iLn). Each queued object therefore has an attribute at the same position in
        /// _attribs as long as objects are only added here. It also counts the object in
        /// iAddedObjects.
        /// </summary>
        void AddToQueue(IGeoInfo gi)
        {
            _queue.Add(gi.Clone());

            var words = new List<GElem>();
            for (int i = iL; i != iLn; ++i)
            {
                words.Add(_words[i]);
            }

            var attrib = new GAttribute(gi.SOURCELINE_NR,
                iAR == 0 ? GMode.ABSOLUTE : GMode.INCREMENTAL,
                iIJAR == 0 ? GMode.ABSOLUTE : GMode.INCREMENTAL,
                NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, 7),
                words);
            _attribs.Add(attrib);

            ++iAddedObjects;
        }

        /// <summary>
        /// A sentence ends at the next N word or at '*', which ends the program; non-word elements
        /// never end a sentence.
        /// </summary>
        private static bool IsEndMarker(GElem gc)
        {
            var w = gc as GWord;

            return w != null && (w.Address == '*' || w.Address == 'N');
        }

        /// <summary>
        /// Computes the new position of an additional axis from its last position, the word value
        /// and its offset. With iAR 0 the result is value plus offset; with iAR 1 it is last plus
        /// value. In absolute mode with a period, the travel is reduced to at most half a period.
        /// For example, last 10, value 350 and period 360 give a remainder of 340; since 340 is
        /// more than 180, it becomes -20 and the result is -10.
        /// </summary>
        private double SMC_CalcSetPosAddAxis(double dLastValue, double dOffset, double dModulo)
        {
            double dTemp = dLastValue * iAR + GetDValue() + dOffset * (1 - iAR);
            if (dModulo > 0 && iAR == 0) // accept given position if modulo is set to 0 (=otherweise decide shortest direction)
            {
                double dLengthToSet = MathU.fmod(dTemp - dLastValue, dModulo);
                if (dLengthToSet > dModulo / 2) // accept positions which are exactly 50% modulo off in given direction
                {
                    dLengthToSet -= dModulo;
                }

                return (dLengthToSet + dLastValue);
            }
            return dTemp;
        }

        /// <summary>
        /// Decodes one sentence and returns true when decoding is over (end of words, '*', or an
        /// error in wErrorID), or false when the caller should call again. The steps are: shift the
        /// start positions, clear the per-sentence values, find the sentence bounds, handle a
        /// pending jump and step suppression, read the words from last to first, and then queue an
        /// administrative or motion object. After that it places the switches on the new objects
        /// and adjusts spline tangents.
        /// </summary>
        public bool CyclicAction()
        {
            Char chAddress;
            short sByte;
            byte byBit;
            int iProfile;

            // After an administrative object the start positions are kept, so dXa and dXaa still
            // describe the last motion object.
            if (!bLastObjectWasAdministrative)
            {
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
            }

            // I, J, R, K and T apply only to the sentence that carries them.
            dI =
            dJ =
            dR =
            dK =
            dT = 0;
            iHM = 0;
            dwOorL = 0;

            dCompleteLength = 0;

            bA =
            bB =
            bC =
            bI =
            bJ =
            bK =
            bO =
            bT = false;
            bX =
            bY_ =
            bZ =
            bP =
            bQ =
            bU =
            bV =
            bW = false;
            // Switch data and the count of queued objects start empty for each sentence.
            for (i = 0; i < MAX_IPOSWITCHES; i++)
            {
                iH[i] = 0;
            }
            iAddedObjects = 0;
            bKeepGCode = false;
            bMLine = false;

            // The search starts where the previous sentence ended; iLn is 0 after a G20 jump, so
            // the search then restarts at the first word.
            iL = iLn;

            string sVarExp = null;
            var bStepWasSuppressed = false;

            GetWord = null;

            while ((iL != _words.Count) && !IsEndMarker(_words[iL]))
            {
                iL++;
            }
            if (iL != _words.Count)
            {
                GetWord = _words[iL] as GWord;
            }
            // End of words or '*': a pending jump whose sentence was never found is an error.
            // Otherwise the last queued object gets an end velocity of 0, so motion stops at the
            // program end.
            if ((iL == _words.Count) || (GetWord.Address == '*'))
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

            // Find the end of the sentence, and note whether it holds an M word, which stops O
            // words from filling switch slots.
            iLn = iL + 1;
            while ((iLn != _words.Count) && !IsEndMarker(_words[iLn]))
            {
                var w = _words[iLn] as GWord;
                if (w != null)
                {
                    if (w.Address == 'M')
                    {
                        bStepWasSuppressed = true;
                    }
                }
                iLn++;
            }

            // While a jump is pending, every sentence with a different number is skipped by
            // returning false. The matching sentence clears the jump and is decoded.
            if (iJumptoLine >= 0)
            {
                if (GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine) return false;
                else
                {
                    iJumptoLine = -1;
                }
            }

            // GetWord is still the N word here, so a negative sentence value marks the sentence as
            // skipped when step suppression is on.
            if (GetIValue() < 0 && bStepSuppress)
            {
                return false;
            }

            i = iLn;
            bool bGetDValueOfD = false;

            // Words are read from the sentence end back to its N word. A word therefore sees only
            // the words that follow it, and the leftmost value of a repeated address wins. For
            // example, G54 uses only axis words written after it, and G17 clears bKeepGCode set by
            // coordinates written after it.
            while ((i) > iL)
            {
                i--;
                GetWord = _words[i] as GWord;
                if (GetWord == null) continue;

                chAddress = GetWord.Address;
                switch (chAddress)
                {
                    case 'A':
                        // A takes bit 8 and drops bit 256 of U, so a sentence with A treats U as a
                        // raw paired value rather than a position.
                        wAuxData |= 8;
                        wAuxData &= 0xFEFF;
                        dA = SMC_CalcSetPosAddAxis(dA, dAO, adPeriodAddAx[0]);
                        bA = true;
                        bKeepGCode = true;
                        // U was read first as a position; subtracting the start value or offset
                        // added then turns it back into the raw programmed value, for example U15
                        // with offset 5 becomes 20 and then 15 again. This holds unless a U period
                        // changed the value.
                        if (bU)
                        {
                            dU = dU - dUa * iAR - dUO * (1 - iAR);
                        }
                        break;
                    case 'B':
                        wAuxData |= 16;
                        wAuxData &= 0xFDFF;
                        dB = SMC_CalcSetPosAddAxis(dB, dBO, adPeriodAddAx[1]);
                        bB = true;
                        bKeepGCode = true;
                        if (bV)
                        {
                            dV = dV - dVa * iAR - dVO * (1 - iAR);
                        }
                        break;
                    case 'C':
                        wAuxData |= 32;
                        wAuxData &= 0xFBFF;
                        dC = SMC_CalcSetPosAddAxis(dC, dCO, adPeriodAddAx[2]);
                        bC = true;
                        bKeepGCode = true;
                        if (bW)
                        {
                            dW = dW - dWa * iAR - dWO * (1 - iAR);
                        }
                        break;
                    case 'D':
                        // A string-valued D keeps dD unchanged and blocks G36/G37 in this
                        // sentence.
                        if (GetWord.Type == GVType.STRING)
                        {
                            bGetDValueOfD = true;
                        }
                        else
                        {
                            bGetDValueOfD = false;
                            dD = GetDValue();
                        }
                        break;
                    case 'E':
                        // A positive E sets acceleration and a zero or negative E sets
                        // deceleration. Values below 0.0001 are errors, so E0.00005 fails as too
                        // small an acceleration, and E0 fails as too small a deceleration.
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
                    case 'F':
                        dF = GetDValue();
                        break;
                    case 'G':
                        // Motion codes only mark the sentence as producing an object; which object
                        // is chosen later from iG.
                        int iCode = GetIValue();
                        switch (iCode)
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
                                bKeepGCode = true;
                                break;
                            case 15:
                                // G15 leaves 3D mode and restores the XY axes; G17, G18 and G19
                                // stay in 3D mode with the XY, ZX and YZ planes.
                                b3DMode = false;
                                v3DN.x = 0;
                                v3DN.y = 0;
                                v3DN.z = 1;
                                v3DX.x = 1;
                                v3DX.y = 0;
                                v3DX.z = 0;
                                v3DY.x = 0;
                                v3DY.y = 1;
                                v3DY.z = 0;
                                bKeepGCode = false;
                                break;
                            case 16:
                                b3DMode = true;
                                // The plane normal comes from I, J and K written after G16;
                                // ArbitraryAxis supplies the two in-plane axes, which are taken
                                // from its first two columns.
                                v3DN.x = dI;
                                v3DN.y = dJ;
                                v3DN.z = dK;
                                v3DN = MathU.NormalizedA(v3DN);
                                Matrix3 mA = MathU.ArbitraryAxis(v3DN);
                                v3DX = MathU.Col(mA, 0);
                                v3DY = MathU.Col(mA, 1);
                                bKeepGCode = false;
                                break;
                            case 17:
                                b3DMode = true;
                                v3DN.x = 0;
                                v3DN.y = 0;
                                v3DN.z = 1;
                                v3DX.x = 1;
                                v3DX.y = 0;
                                v3DX.z = 0;
                                v3DY.x = 0;
                                v3DY.y = 1;
                                v3DY.z = 0;
                                bKeepGCode = false;
                                break;
                            case 18:
                                b3DMode = true;
                                v3DN.x = 0;
                                v3DN.y = 1;
                                v3DN.z = 0;
                                v3DX.x = 0;
                                v3DX.y = 0;
                                v3DX.z = 1;
                                v3DY.x = 1;
                                v3DY.y = 0;
                                v3DY.z = 0;
                                bKeepGCode = false;
                                break;
                            case 19:
                                b3DMode = true;
                                v3DN.x = 1;
                                v3DN.y = 0;
                                v3DN.z = 0;
                                v3DX.x = 0;
                                v3DX.y = 1;
                                v3DX.z = 0;
                                v3DY.x = 0;
                                v3DY.y = 0;
                                v3DY.z = 1;
                                bKeepGCode = false;
                                break;
                            case 20:
                                // Only an L written after G20, with no H after G20, gives the
                                // target. The jump is taken when K after G20 is nonzero or,
                                // without K, when iImplVar is nonzero.
                                if (iHM == 0 && ((dwOorL & 0x1) == 0x1))
                                {
                                    if ((bK && dK != 0) || (!bK && iImplVar != 0))
                                    {
                                        // The next cycle starts scanning from the first word
                                        // (iLn is set to 0 at the end of this one). Sentences are
                                        // skipped until the sentence number matches iJumptoLine.
                                        iJumptoLine = (int)dL[iHM];
                                    }
                                }

                                bKeepGCode = false;
                                break;
                            case 36:
                            case 37:
                                if (bGetDValueOfD)
                                {
                                    break; // otherwise G36/37 has higher priority!
                                }
                                // G36 sets iImplVar to D rounded and G37 adds D rounded; iImplVar
                                // 2 followed by G37 D3 gives 5. Math.Round rounds halves to even,
                                // so D2.5 counts as 2. An O with a variable expression after
                                // G36/G37 is rejected.
                                bool bODIsINC = (GetIValue() == 36 ? false : true);
                                if (sVarExp == null)
                                {
                                    sByte = (short)(Math.Round(dD));
                                    iImplVar = (short)(bODIsINC ? iImplVar + sByte : sByte);
                                }
                                else
                                {
                                    throw new Exception(Strings.Dec_InvalidVariableG367);
                                }
                                // D served as a count here, so the tool radius goes back to its
                                // value at the sentence start.
                                dD = dDa;
                                break;
                            case 38:
                                // An O after G38 selects a bit from 0 to 31 of dwFeatureFlags, so
                                // O4 sets 0x10. I, J and K written after G38 are stored as
                                // additional parameters.
                                if (bO && iHM < MAX_IPOSWITCHES && (0 <= dOo[iHM]) && (dOo[iHM] <= 31))
                                {
                                    byBit = (byte)dOo[iHM];
                                    dwFeatureFlags |= (0x01U << byBit);
                                }
                                if (bI) { aAdditionalParams[0] = dI; }
                                if (bJ) { aAdditionalParams[1] = dJ; }
                                if (bK) { aAdditionalParams[2] = dK; }
                                break;
                            case 39:
                                if (bO && iHM < MAX_IPOSWITCHES && (0 <= dOo[iHM]) && (dOo[iHM] <= 31))
                                {
                                    byBit = (byte)dOo[iHM];
                                    dwFeatureFlags &= ~(0x01U << byBit);
                                }
                                break;
                            case 40:
                                // The OFF bit goes onto the object that is already queued, marking
                                // where compensation ends; the mode bits for later objects are
                                // cleared.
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
                            case 53:
                                // G53 clears all offsets without moving the axes.
                                dXO = 0;
                                dYO = 0;
                                dZO = 0;
                                dAO = 0;
                                dBO = 0;
                                dCO = 0;
                                dPO = 0;
                                dQO = 0;
                                dUO = 0;
                                dVO = 0;
                                dWO = 0;
                                bKeepGCode = false;
                                break;
                            case 54:
                                // G54 makes the programmed value the new offset in both modes and
                                // keeps the position: absolute X10 gives dX = 10 + old offset, so
                                // the new offset is 10. The target is reset to the start, so no
                                // motion follows from it.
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
                            case 55:
                                // G55 adds the programmed value to the offset: with offset 5, X10
                                // gives 15 in both modes, and the position stays at the start.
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
                            case 56:
                                // G56 sets the offset so that the current start reads as the
                                // programmed value: start 50 and X20 give offset 30, so a later
                                // absolute X20 reaches 50 again.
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
                                // As with G40: the last queued object gets the OFF bit, and later
                                // objects lose the ON bit.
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
                            case 70:
                                // L values 4 to 12 select bits 0 to 8 of wMark2: L6 with G71 sets
                                // 0x0004, and with G70 clears it.
                                if ((iHM < MAX_IPOSWITCHES) && (dL[iHM] >= 4) && (dL[iHM] <= 12))
                                {
                                    wMark2 &= (ushort)~(ushort)(0x0001 << (int)dL[iHM] - 4);
                                }
                                break;
                            case 71:
                                if ((iHM < MAX_IPOSWITCHES) && (dL[iHM] >= 4) && (dL[iHM] <= 12))
                                {
                                    wMark2 |= (ushort)(0x0001 << (int)dL[iHM] - 4);
                                }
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
                        }
                        // The leftmost G word of a sentence ends up in iG, and iG stays in force
                        // for later sentences without a G word.
                        iG = GetIValue();
                        break;
                    case 'H':
                        // Up to three H words are kept per sentence; further ones are ignored.
                        if (iHM < MAX_IPOSWITCHES)
                        {
                            iH[iHM] = GetIValue();
                            iHM++;
                            bKeepGCode = true;
                        }
                        break;
                    case 'I':
                        dI = GetDValue();
                        bI = true;
                        bKeepGCode = true;
                        break;
                    case 'J':
                        dJ = GetDValue();
                        bJ = true;
                        bKeepGCode = true;
                        break;
                    case 'K':
                        dK = GetDValue();
                        bK = true;
                        bKeepGCode = true;
                        break;
                    case 'L':
                        // The L fills the current slot and marks it as placed by path length.
                        if (iHM < MAX_IPOSWITCHES)
                        {
                            dL[iHM] = GetDValue();
                            dwOorL |= (ulong)(1 << iHM);
                        }
                        break;
                    case 'M':
                        // An M word turns the sentence into an administrative object, even if
                        // coordinates are present.
                        iM = GetIValue();
                        bMLine = true;
                        bKeepGCode = false;
                        break;
                    case 'N':
                        iSentenceNumber = GHelpers.ReadSentenceNumber(GetWord);
                        break;
                    case 'O':
                        if (GetWord.Type == GVType.VAREXP)
                        {
                            sVarExp = GetWord.VarExp;
                        }
                        // An O fills the current slot with a path fraction unless the sentence
                        // contains an M word. bO is set in either case for G38/G39.
                        if (!bStepWasSuppressed && iHM < MAX_IPOSWITCHES)
                        {
                            dOo[iHM] = GetDValue();
                            dwOorL &= ~(ulong)(1 << iHM);
                        }
                        bO = true;
                        break;
                    case 'P':
                        wAuxData |= 64;
                        dP = SMC_CalcSetPosAddAxis(dP, dPO, adPeriodAddAx[3]);
                        bP = true;
                        bKeepGCode = true;
                        break;
                    case 'Q':
                        wAuxData |= 128;
                        dQ = SMC_CalcSetPosAddAxis(dQ, dQO, adPeriodAddAx[4]);
                        bQ = true;
                        bKeepGCode = true;
                        break;
                    case 'R':
                        dR = GetDValue();
                        bKeepGCode = true;
                        break;
                    case 'S':
                        // S n sets bit n-1 of the profile mask, S -n clears it, and S0 clears all
                        // bits: S3 sets 0x0004.
                        iProfile = GetIValue();
                        if (iProfile < 0)
                        {
                            wSProfile &= (ushort)~(ushort)(0x0001 << (-iProfile - 1));
                        }
                        else if (iProfile > 0)
                        {
                            wSProfile |= (ushort)(0x0001 << (iProfile - 1));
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
                        // With A written later in the sentence, U is a plain value stored without
                        // offset or period; otherwise U is a position that takes bit 256 and drops
                        // the A bit 8.
                        if (!bA)
                        {
                            wAuxData |= 256;
                            wAuxData &= 0xFFF7;
                            dU = SMC_CalcSetPosAddAxis(dU, dUO, adPeriodAddAx[5]);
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
                            wAuxData &= 0xFFEF;
                            dV = SMC_CalcSetPosAddAxis(dV, dVO, adPeriodAddAx[6]);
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
                            wAuxData |= 1024;
                            wAuxData &= 0xFFDF;
                            dW = SMC_CalcSetPosAddAxis(dW, dWO, adPeriodAddAx[7]);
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
                        // Absolute mode adds the offset to the value, and incremental mode adds
                        // the value to the last target: with offset 5, G90 X10 gives 15, while G91
                        // X10 from 20 gives 30.
                        dX = (dX * iAR) + GetDValue() + dXO * (1 - iAR);
                        bX = true;
                        bKeepGCode = true;
                        break;
                    case 'Y':
                        wAuxData |= 2;
                        dY = (dY * iAR) + GetDValue() + dYO * (1 - iAR);
                        bY_ = true;
                        bKeepGCode = true;
                        break;
                    case 'Z':
                        wAuxData |= 4;
                        dZ = (dZ * iAR) + GetDValue() + dZO * (1 - iAR);
                        bZ = true;
                        bKeepGCode = true;
                        break;
                    case '²':	// super-script 2
                        // The A period and the U period exclude each other; since periods persist,
                        // the other one stays rejected until it is set back to 0.
                        if (adPeriodAddAx[5] != 0)	// U already defined?
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                            return true;
                        }
                        adPeriodAddAx[0] = GetDValue();
                        break;
                    case '³':	// super-script 3
                        if (adPeriodAddAx[6] != 0)	// V already defined?
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                            return true;
                        }
                        adPeriodAddAx[1] = GetDValue();
                        break;
                    case '´':	// super-script 4
                        if (adPeriodAddAx[7] != 0)	// W already defined?
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                            return true;
                        }
                        adPeriodAddAx[2] = GetDValue();
                        break;
                    // These extended addresses each store one value: P/Q periods here, per-axis
                    // acceleration or deceleration through SMC_SetAddAxAccDecValue, and per-axis
                    // velocities into adF. Several of them share an index, and the leftmost one in
                    // the sentence wins.
                    case 'Á':	// A-small (Mitsubishi)
                        adPeriodAddAx[3] = GetDValue();
                        break;
                    case 'Â':	// B-small (Mitsubishi)
                        adPeriodAddAx[4] = GetDValue();
                        break;
                    case 'Æ':	// AE (Mitsubishi)
                        if (adPeriodAddAx[0] != 0)	// A already defined?
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                            return true;
                        }
                        adPeriodAddAx[5] = GetDValue();
                        break;
                    case 'Ç':	// CE (Mitsubishi)
                        if (adPeriodAddAx[1] != 0)	// B already defined?
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                            return true;
                        }
                        adPeriodAddAx[6] = GetDValue();
                        break;
                    case 'È':	// EE (Mitsubishi)
                        if (adPeriodAddAx[2] != 0)	// C already defined?
                        {
                            wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                            return true;
                        }
                        adPeriodAddAx[7] = GetDValue();
                        break;
                    case 'Ì':	// LA (Mitsubishi)
                        // A false result means the value is below 0.0001; deceleration values are
                        // reported with the acceleration error number as well.
                        if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Í':	// LB (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Î':	// LC (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Ñ':	// LE (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(0, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Û':	// LG (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(2, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'Ü':	// LH (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(3, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'à':	// LP (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(4, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'á':	// LQ (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(5, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'â':	// LR (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(6, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'å':	// LU (Mitsubishi)
                        if (!SMC_SetAddAxAccDecValue(1, GetDValue()))
                        {
                            wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                            return true;
                        }
                        break;
                    case 'æ':	// PI (Mitsubishi)
                        adF[4] = GetDValue();
                        break;
                    case 'ç':	// PJ (Mitsubishi)
                        adF[5] = GetDValue();
                        break;
                    case 'è':	// PK (Mitsubishi)
                        adF[6] = GetDValue();
                        break;
                    case 'ë':	// PU (Mitsubishi)
                        adF[0] = GetDValue();
                        break;
                    case 'õ':	// PW (Mitsubishi)
                        adF[2] = GetDValue();
                        break;
                    case 'ö':	// PX (Mitsubishi)
                        adF[3] = GetDValue();
                        break;
                    case 'ú':	// VI (Mitsubishi)
                        adF[4] = GetDValue();
                        break;
                    case 'û':	// VJ (Mitsubishi)
                        adF[5] = GetDValue();
                        break;
                    case 'ü':	// VK (Mitsubishi)
                        adF[6] = GetDValue();
                        break;
                    case 'ÿ':	// VU (Mitsubishi)
                        adF[1] = GetDValue();
                        break;
                }
            }
            // A G4 sentence with K or T becomes an administrative object with M number -1,
            // carrying T in place of K; G75 becomes one with M number -2.
            if (bKeepGCode)
            {
                if ((bK || bT) && (iG == 4))
                {
                    bMLine = true;
                    iM = -1;
                    if (bT)
                    {
                        dK = dT;
                    }
                }
                if (bKeepGCode && (iG == 75))
                {
                    bMLine = true;
                    iM = -2;
                }
            }

            // From here the sentence yields at most one administrative object, or one motion
            // object (an arc may produce several).
            bLastObjectWasAdministrative = false;
            if (bMLine)
            {
                SMC_NewObject();
                // MOVTYP 120 carries the M number in HELPID[0], K or T in T1, and the first L in
                // T2.
                gi.MOVTYP = 120;
                gi.HELPID[0] = (short)iM;
                gi.T1 = dK;
                gi.T2 = dL[0];
                AddToQueue(gi);
                bLastObjectWasAdministrative = true;
            }
            else
            {
                if (bKeepGCode)
                {

                    // Arcs always mark X and Y, and also Z in 3D mode, as programmed.
                    if ((iG == 2) || (iG == 3))
                    {
                        if (b3DMode)
                        {
                            wAuxData |= 7;
                        }
                        else
                        {
                            wAuxData |= 3;
                        }
                        bCircLine = false;
                        // With R, the arc fails when the chord in the plane is longer than the
                        // diameter or nearly zero: a chord of 12 with R5 becomes a line.
                        if (dR > 0.0)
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
                            if ((d > (2 * dR + g_fSMC_CNC_EPS)) || (d < g_fSMC_CNC_EPS))
                            {
                                bCircLine = true;
                            }
                        }
                        else
                        {
                            // Centres are made absolute: added to the start in incremental mode,
                            // or to the offsets in absolute mode.
                            if (iIJAR == 1)
                            {
                                dI += dXa;
                                dJ += dYa;
                                if (b3DMode)
                                {
                                    dK += dZa;
                                }
                            }
                            else
                            {
                                dI += dXO;
                                dJ += dYO;
                                if (b3DMode)
                                {
                                    dK += dZO;
                                }
                            }
                            // K in 2D mode or T gives a sweep angle instead of an end point;
                            // angles below 0.0001 or above 1080 (three turns) become a line.
                            if ((bK && !b3DMode) || bT)
                            {
                                if (bT)
                                {
                                    dCircleAngle = dT;
                                }
                                else
                                {
                                    dCircleAngle = dK;
                                }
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
                                // Centre given: the arc fails when the start and end radii differ
                                // by more than 10 percent of the larger one. Radii 10 and 12
                                // differ by 2, which exceeds 1.2, so they fail.
                                if (Math.Abs(dPhi1 - dPhi2) > 0.1 * Math.Max(dPhi1, dPhi2))
                                {
                                    bCircLine = true;
                                }
                            }
                            // In 3D mode the absolute centre is rotated into plane coordinates
                            // with the transposed axis matrix.
                            if (b3DMode)
                            {
                                v3D.x = dI;
                                v3D.y = dJ;
                                v3D.z = dK;
                                Matrix3 nM = new Matrix3(v3DX, v3DY, v3DN);
                                nM.Transpone();
                                v2 = nM.Times(v3D);
                                dI = v2.x;
                                dJ = v2.y;
                                dK = v2.z;
                            }
                        }
                        // A failed arc becomes a straight line in this sentence; iG also stays 1
                        // for later sentences that have no G word.
                        if (bCircLine)
                        {
                            iG = 1;
                        } // Kreis validieren
                    }
                    // The template is filled from the current state before any case sets its
                    // motion type and parameters.
                    SMC_NewObject();
                    // Curves built from plain X/Y parameters (G5, G6, G8, G9) cannot be used in 3D
                    // mode.
                    if (gi.MODE_3D)
                    {
                        if ((iG == 5) || (iG == 6) || (iG == 8) || (iG == 9))
                        {
                            wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
                            return true;
                        }
                    }

                    switch (iG)
                    {
                        case 0:		//  Eilgang
                            gi.MOVTYP = 100;
                            // A rapid uses the index-0 per-axis velocity, acceleration and
                            // deceleration instead of the path values when they are positive.
                            if (gi.VELADDAX[0] > 0)
                            {
                                gi.VEL = gi.VELADDAX[0];
                                gi.VEL_END = gi.VEL;
                            }
                            if (gi.ACCADDAX[0] > 0)
                            {
                                gi.ACCEL = gi.ACCADDAX[0];
                            }
                            if (gi.DECADDAX[0] > 0)
                            {
                                gi.DECEL = gi.DECADDAX[0];
                            }
                            gi.CalcLength();
                            gi.CalcDestPoint();
                            AddToQueue(gi);
                            iSt = 0;
                            iSpl = 0;
                            iMark = 0;
                            break;
                        case 1:		//  Lineare Interpolation
                            gi.MOVTYP = 1;
                            // MOVTYP 102 moves none of X, Y or Z, and MOVTYP 101 moves only Z in
                            // 2D mode; in 3D mode a Z-only move stays type 1.
                            if ((dXa == dX) && (dYa == dY))
                            {
                                if (dZa == dZ)
                                {
                                    gi.MOVTYP = 102;
                                }
                                else if (!b3DMode)
                                {
                                    gi.MOVTYP = 101;
                                }
                            }
                            gi.CalcLength();
                            gi.CalcDestPoint();
                            AddToQueue(gi);
                            iSt = -1;
                            iMark = 0;
                            break;
                        case 2:
                        case 3:		//  Zirkuläre Interpolation
                            var dir = iG == 2 ? ArcDir.CLW : ArcDir.CCLW;
                            if (b3DMode)
                            {
                                // Start and chord are rotated into plane coordinates; their third
                                // components become the height start and height change of the arc.
                                Matrix3 r = new Matrix3(v3DX, v3DY, v3DN).Transpose();

                                Vector3 vStart = r.Times(dXa, dYa, dZa);
                                Vector3 vEnd = r.Times(dX - dXa, dY - dYa, dZ - dZa);
                                CreateCircle(GeoHelpers.Proj2D(vStart), GeoHelpers.Proj2D(vEnd), vStart.z, vEnd.z, dir);
                            }
                            else
                            {
                                CreateCircle(new Vector2(dXa, dYa),
                                    new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, dir);
                            }
                            iSt = -1;
                            iMark = 0;
                            break;
                        case 6:
                            // G6 passes through start, end and the point (I, J). If P1 to P4 are
                            // read as the cubic coefficients from t³ down to 1, t = 0 gives the
                            // start, t = 1 the end and t = 0.5 gives I. For start 0, end 10 and I
                            // 8, the coefficients are -12, 22 and 0, and at t = 0.5 the value is
                            // -3 + 11 = 8.
                            gi.MOVTYP = 5;
                            gi.P1 = 0;
                            gi.P2 = ((2 * dXa) + (2 * dX)) - (4 * dI);
                            gi.P3 = (4 * dI) - (3 * dXa) - dX;
                            gi.P4 = dXa;
                            gi.P5 = 0;
                            gi.P6 = ((2 * dYa) + (2 * dY)) - (4 * dJ);
                            gi.P7 = (4 * dJ) - (3 * dYa) - dY;
                            gi.P8 = dYa;
                            gi.T1 = 0;
                            gi.T2 = 1;
                            gi.CalcLength();
                            gi.CalcDestPoint();
                            AddToQueue(gi);
                            iSt = -1;
                            iMark = 0;
                            break;
                        case 5:		// Spline
                        case 10:
                            // A spline that does not move X and Y (and for G10 also not Z) adds
                            // nothing and ends the spline chain.
                            if (dXa == dX && dYa == dY)
                            {
                                if (iG == 5 || dZa == dZ)
                                {
                                    iSt = 0;
                                    iSpl = 0;
                                    break;
                                }
                            }
                            b = true;
                            bFirstObject = true;
                            i = 0;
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
                            IGeoInfo g = null;
                            // Searches backward for the last non-administrative object;
                            // bFirstObject stays true when there is none.
                            while (b && (i < _queue.Count))
                            {
                                g = _queue[_queue.Count - 1 - i];
                                if (!g.IsAdministrative())
                                {
                                    bFirstObject = false;
                                    b = false;
                                }
                                i++;
                            }
                            Vector3 vArbInDir = V3(0, 0, 0);
                            Vector3 vCommonDir = V3(0, 0, 0);

                            // A new chain starts after a rapid, a different motion type or an
                            // empty queue. Its in-direction is the chord after a rapid or at
                            // start, or otherwise the previous object's end tangent vT, and the
                            // chord when that tangent is zero.
                            if (iSt <= 0 || bFirstObject || iG != g.MOVTYP)
                            {
                                iSpl = 0;
                                Vector3 vD2 = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0);
                                vCommonDir = vD2.Normalized();
                                if (iSt == 0)
                                {
                                    vArbInDir = vCommonDir;
                                }
                                else
                                {
                                    Vector3 vT2 = V3(vT.x, vT.y, iG == 10 ? vT.z : 0);
                                    vArbInDir = vT2.Normalized();
                                }
                                if (vArbInDir.Length() == 0)
                                {
                                    vArbInDir = vCommonDir;
                                }
                                iSt = 1;
                            }
                            else
                            {
                                // Continuing chain: the in-direction runs from the previous start
                                // (dXaa) to the new target. The preceding spline's end tangent is
                                // turned to the same direction while keeping its length, so both
                                // segments join smoothly.
                                Vector3 vQ2 = V3(dX - dXaa, dY - dYaa, iG == 10 ? dZ - dZaa : 0);
                                vArbInDir = vQ2.Normalized();

                                Vector3 vQ3 = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0);
                                vCommonDir = vQ3.Normalized();
                                // Between TransfSplPH and TransfSplHP, P4, P8 and P12 are handled
                                // as the end tangent; the same pairing is used when the tangent is
                                // written below.
                                g.TransfSplPH();
                                double b1 = V3(g.P4, g.P8, iG == 10 ? g.P12 : 0).Length();
                                g.P4 = vArbInDir.x * b1;
                                g.P8 = vArbInDir.y * b1;
                                g.P12 = vArbInDir.z * b1;
                                g.TransfSplHP();
                                g.CalcLength();
                                g.CalcDestPoint();
                            }
                            Vector3 vD3 = V3(gi.P1 - gi.P2,
                                            gi.P5 - gi.P6,
                                            iG == 10 ? gi.P9 - gi.P10 : 0);

                            // Both tangents get the chord length times KARD_SPL_LAMBDA / 3. The
                            // end tangent still points along the chord and is adjusted when the
                            // next sentence continues or ends the chain.
                            double dArbOutLength = vD3.Length() * KARD_SPL_LAMBDA / 3;
                            vArbInDir *= dArbOutLength;
                            vCommonDir *= dArbOutLength;

                            gi.P3 = vArbInDir.x;
                            gi.P7 = vArbInDir.y;
                            gi.P11 = vArbInDir.z;

                            gi.P4 = vCommonDir.x;
                            gi.P8 = vCommonDir.y;
                            gi.P12 = vCommonDir.z;
                            gi.TransfSplHP();
                            gi.CalcLength();
                            gi.CalcDestPoint();
                            AddToQueue(gi);
                            iSpl++;
                            iMark = 0;
                            break;
                        case 8:
                        case 9:		//  Ellipse
                            gi.T1 = 1; // CCW
                            // Centre made absolute as for arcs; T1 = 1 stays as a flag while no
                            // ellipse fitting both points has been found.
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
                            // K is the rotation of the ellipse axes in degrees; the start and end
                            // points are rotated back by it into the ellipse frame.
                            gi.P7 = dK / 180 * Math.PI;
                            gi.P3 = Math.Cos(gi.P7);
                            gi.P4 = Math.Sin(gi.P7);
                            v.x = gi.START_POS.X - gi.P1;
                            v.y = gi.START_POS.Y - gi.P2;
                            v2D.x = gi.DEST_POS.X - gi.P1;
                            v2D.y = gi.DEST_POS.Y - gi.P2;
                            v.Rotate(-gi.P7);
                            v2D.Rotate(-gi.P7);
                            // Equal |y| at start and end: the ratio is taken from R (0 < R ≤ 1),
                            // which is accepted only if |x| also matches. Dividing y by R maps
                            // both points onto a circle of radius P5, and P6 = P5·R is the other
                            // semi-axis.
                            if (Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS)
                            {
                                if (((Math.Pow(v.x, 2) + Math.Pow(v.y, 2)) > 0.0)
                                    && (dR > 0.0) && (dR <= 1.0))
                                {
                                    if (Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS)
                                    {
                                        v.y /= dR;
                                        v2D.y /= dR;
                                        gi.P8 = dR;
                                        gi.P5 = v.Length();
                                        gi.P6 = gi.P5 * gi.P8;
                                        gi.T1 = 0;
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise the squared ratio is the one that lets x² + s·y² be
                                // equal at both points. Start (5,0) and end (3,2) give s =
                                // (9-25)/(0-4) = 4. Scaling y by 2 puts both on a circle of radius
                                // 5, so P5 is 5, P8 is 0.5 and P6 is 2.5. A ratio below 1 is
                                // rejected.
                                dist = ((Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2)));
                                if (dist >= 1)
                                {
                                    dist = Math.Sqrt(dist);
                                    v.y *= dist;
                                    v2D.y *= dist;
                                    gi.P8 = 1 / dist;
                                    gi.P5 = v.Length();
                                    gi.P6 = gi.P5 * gi.P8;
                                    gi.T1 = 0;
                                }
                            }
                            // The angles are measured on the scaled circle: G8 makes the sweep
                            // negative, and a sweep of about 0 becomes a full ellipse. Without a
                            // fit, the object becomes a straight line.
                            if (gi.T1 == 0)
                            {
                                gi.T1 = MathU.fmod(Math.Atan2(v.y, v.x) / Math.PI * 180, 360);
                                dPhi2 = MathU.fmod(
                                    Math.Atan2(v2D.y, v2D.x) / Math.PI * 180 - gi.T1, 360);
                                if (iG == 8)
                                {
                                    dPhi2 -= 360;
                                } // CW ? -360° : 0°
                                if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                                {
                                    dPhi2 = 360;
                                }
                                gi.T2 = dPhi2;
                                gi.MOVTYP = (short)iG;
                            }
                            else
                            {
                                gi.MOVTYP = 1;
                            }
                            gi.CalcLength();
                            AddToQueue(gi);
                            iSt = -1;
                            iMark = 0;
                            break;
                        case 92:
                            // G92 queues a zero-length object at the new position; the start is
                            // copied so that start and end coincide, and VEL 1 avoids a zero
                            // velocity.
                            gi.MOVTYP = 100;
                            gi.START_POS = new PosInfo(gi.DEST_POS);
                            gi.LENGTH = 0;
                            gi.VEL = 1;
                            AddToQueue(gi);
                            iSt = 0;
                            iSpl = 0;
                            iMark = 0;
                            break;
                    }

                    // Post-processing of the objects queued in this sentence: velocity limits for
                    // moves that use only the additional axes, and switch placement.
                    if (iAddedObjects > 0)
                    {
                        if (_queue.Count > 0)
                        {
                            gi2 = _queue[_queue.Count - 1];
                            // For a move that uses only the additional axes, the first axis with a
                            // positive per-axis limit and real travel sets VEL, ACCEL and DECEL.
                            // In 3D mode Z (index 1) is skipped; U, V and W are only measured when
                            // their A, B or C bit is clear.
                            if (gi2.MOVTYP == 102)
                            {
                                bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;
                                for (i = b3DMode ? 2 : 1; i <= 7; i++)
                                {
                                    if (gi2.VELADDAX[i] > 0
                                        || gi2.ACCADDAX[i] > 0 || gi2.DECADDAX[i] > 0)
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
                                                if (((gi2.DEST_POS.AUXDATA & 8) == 0))
                                                {
                                                    d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
                                                }
                                                break;
                                            case 5:
                                                if (((gi2.DEST_POS.AUXDATA & 16) == 0))
                                                {
                                                    d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
                                                }
                                                break;
                                            case 6:
                                                if (((gi2.DEST_POS.AUXDATA & 32) == 0))
                                                {
                                                    d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
                                                }
                                                break;
                                            case 7:
                                                d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6);
                                                break;
                                        }
                                        if (d > g_fSMC_CNC_EPS)
                                        {
                                            // The path value is the axis value divided by the axis
                                            // share of the length: with LENGTH 20 and axis travel
                                            // 10, dFactor is 0.5, so a per-axis velocity of 50
                                            // becomes VEL 100.
                                            dFactor = d / gi2.LENGTH;
                                            if (gi2.VELADDAX[i] > 0 && bOverwriteVel)
                                            {
                                                gi2.VEL = gi2.VELADDAX[i]
                                                    / dFactor;
                                                // VEL_END is only raised along with VEL when it is
                                                // not already 0, so a stop at the end stays a stop.
                                                if (gi2.VEL_END > 0)
                                                {
                                                    gi2.VEL_END = gi2.VEL;
                                                }
                                                bOverwriteVel = false;
                                            }
                                            if (gi2.ACCADDAX[i] > 0 && bOverwriteAcc)
                                            {
                                                gi2.ACCEL = gi2.ACCADDAX[i]
                                                    / dFactor;
                                                bOverwriteAcc = false;
                                            }
                                            if (gi2.DECADDAX[i] > 0 && bOverwriteDec)
                                            {
                                                gi2.DECEL = gi2.DECADDAX[i]
                                                    / dFactor;
                                                bOverwriteDec = false;
                                            }
                                        }
                                    }
                                }
                            }
                            // The objects are walked from last to first. dPhi2 is each object's
                            // share of the sentence's length, and dPhi1 is the share that lies
                            // before it.
                            dPhi1 = 1;
                            // Without summed full-turn lengths, the total is the length of the
                            // last object, as for a single line or arc.
                            if (dCompleteLength == 0) dCompleteLength = gi2.LENGTH;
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
                                if (j == (iAddedObjects - 1))
                                {
                                    // The first object starts at fraction 0 exactly, whatever
                                    // rounding the subtractions left.
                                    dPhi1 = 0;
                                }
                                for (i = 0; i < MAX_IPOSWITCHES; i++)
                                {
                                    {
                                        if (iH[i] == 0)
                                        {
                                            gi2.HELPID[i] = 0;
                                        }
                                        else
                                        {
                                            gi2.HELPID[i] = (short)iH[i];
                                            // L places the switch at a path length from the
                                            // sentence start, or from its end when negative. For
                                            // objects of 10 and 20, L15 lands at (15-10)/20 = 0.25
                                            // on the second object, L-5 lands at 0.75, and on the
                                            // first object L15 gives 1.5, which is dropped.
                                            if (((dwOorL & (ulong)(1ul << i)) > 0))
                                            {
                                                double dLRec = gi2.LENGTH > 0 ? 1 / gi2.LENGTH : 1;
                                                if (dL[i] >= 0)
                                                {
                                                    gi2.HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) * dLRec;
                                                }
                                                else
                                                {
                                                    gi2.HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) * dLRec;
                                                }
                                            }
                                            else if (dPhi2 > 0)
                                            {
                                                // O is a fraction of the whole sentence, turned into
                                                // a fraction of this object: O0.5 on the second
                                                // object (dPhi1 1/3, dPhi2 2/3) gives 0.25.
                                                gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
                                            }
                                            else
                                            {
                                                gi2.HELPPOS[i] = dOo[i];
                                            }
                                        }
                                    }
                                }
                                // Switches outside 0 to 1 do not belong to this object. They are
                                // removed and the later slots move down; i steps back so that the
                                // moved slot is checked too.
                                for (i = 0; i < MAX_IPOSWITCHES; i++)
                                {
                                    if (gi2.HELPID[i] != 0)
                                    {
                                        if ((gi2.HELPPOS[i] < 0) || (gi2.HELPPOS[i] > 1))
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
                            }
                        }
                        // Switch data applies only to the sentence it was read in.
                        for (i = 0; i < MAX_IPOSWITCHES; i++)
                        {
                            iH[i] = 0;
                        }
                        dwOorL = 0;
                        iHM = 0;
                    }
                    // Non-spline motion after a spline chain: the last spline's end tangent is
                    // turned to the start direction of the new object, keeping its length, so the
                    // chain joins it smoothly.
                    if ((iG != 5) && (iG != 10) && (iSt == -1))
                    {
                        if (iSpl > 0)
                        {
                            i = 1;
                            vT = gi.GetTangent(0);
                            vT.Norm();
                            gi2 = null;
                            // The search starts one below the end of the queue, skipping the
                            // object just added. If no spline is found, decoding stops with an
                            // error.
                            while (i < (_queue.Count) && ((gi2 == null)
                                || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10)))
                            {
                                gi2 = _queue[_queue.Count - 1 - i];
                                i++;
                            }
                            if ((gi2 == null) || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10))
                            {
                                wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
                                return true;
                            }
                            gi2.TransfSplPH();
                            vD.x = gi2.P4;
                            vD.y = gi2.P8;
                            if (gi2.MOVTYP == 10)
                            {
                                vD.z = gi2.P12;
                            }
                            else
                            {
                                vD.z = 0;
                            }
                            v3D = vT;
                            if (gi2.MOVTYP == 5)
                            {
                                // A 2D spline ignores the Z part of the tangent.
                                v3D.z = 0;
                            }
                            v3D.Norm();
                            gi2.P4 = v3D.x * vD.Length();
                            gi2.P8 = v3D.y * vD.Length();
                            if (gi2.MOVTYP == 10)
                            {
                                gi2.P12 = v3D.z * vD.Length();
                            }
                            gi2.TransfSplHP();
                            gi2.CalcLength();
                            gi2.CalcDestPoint();
                        }
                        iSpl = 0;
                    }
                    // After any object other than a rapid, G92, or a spline with no movement, the
                    // end tangent of the last real object is kept for the next spline start.
                    if (iSt != 0)
                    {
                        b = true;
                        i = 0;
                        while (b && (_queue.Count > i))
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
                    }
                }
            }
            // Returning false lets the caller continue, now searching from the first word for the
            // jump target.
            if (iJumptoLine >= 0) iLn = 0;
            return false;
        }

        /// <summary>
        /// Stores a value for one per-axis index: a positive value sets acceleration, a negative
        /// value sets deceleration (as its magnitude), and 0 clears both. The value is stored
        /// before the check, and false is returned when it is below 0.0001, so 0.00005 is kept but
        /// reported.
        /// </summary>
        private bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue)
        {
            if (fValue > 0)
            {
                adAcc[byAddAxInArr] = fValue;
                if (fValue < g_fSMC_CNC_EPS_RELUCTANT)
                {
                    return false; // ACC_TOO_LITTLE
                }
            }
            else if (fValue < 0)
            {
                adDec[byAddAxInArr] = -fValue;
                if (-fValue < g_fSMC_CNC_EPS_RELUCTANT)
                {
                    return false; // DEC_TOO_LITTLE
                }
            }
            else	// fValue == 0.0
            {
                adAcc[byAddAxInArr] = 0;
                adDec[byAddAxInArr] = 0;
            }
            return true;
        }

        /// <summary>
        /// Prepares gi for a new object from the decoder state. Start positions come from the …a
        /// fields and targets from the current ones. Marks, flags, profile, velocities, per-axis
        /// values, tool radius, 3D mode and plane axes are copied in, and length and all P
        /// parameters are reset. It must run after the word loop and before a case sets the motion
        /// type.
        /// </summary>
        private void SMC_NewObject()
        {
            iObjNo++;
            gi.OBJ_NR = iObjNo;
            // GetWord is the N word at this point, so every object of a sentence gets that word's
            // source line.
            gi.SOURCELINE_NR = GetWord._iSourceLine;
            gi.SENTENCE_NR = iSentenceNumber;
            gi.INTERN_MARK = (ushort)iMark;
            gi.INTERN_MARK2 = wMark2;
            gi.FEATURE_FLAGS = dwFeatureFlags;
            gi.aAdditionalParams = aAdditionalParams;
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
            // Start and end carry the same axis and profile masks.
            gi.START_POS.AUXDATA = wAuxData;
            gi.DEST_POS.AUXDATA = wAuxData;
            gi.START_POS.SPROFILE = wSProfile;
            gi.DEST_POS.SPROFILE = wSProfile;
            // The end velocity starts equal to the path velocity; the end-of-program handling or a
            // later velocity rewrite may change it.
            gi.VEL_END = dF;
            gi.VEL_END_SAFE = 0;
            gi.VEL = dF;
            gi.ACCEL = dAcc;
            gi.DECEL = dDec;

            // CopyTo needs the object's arrays to hold at least 8 entries.
            adF.CopyTo(gi.VELADDAX, 0);

            adAcc.CopyTo(gi.ACCADDAX, 0);

            adDec.CopyTo(gi.DECADDAX, 0);

            gi.TOOLRADIUS = dD;
            gi.LENGTH = 0;

            for (int a = 0; a != gi.P.Length; a++)
            {
                gi.P[a] = 0;
            }
            gi.MODE_3D = b3DMode;
            gi.vN = v3DN;
            gi.vX = v3DX;
            gi.vY = v3DY;
        }

        /// <summary>
        /// Snapshot of 3D mode, both coordinate modes, the current offsets and the plane axes, as
        /// they stand after the last decoded sentence.
        /// </summary>
        public DecoderState GetState()
        {
            return new DecoderState(b3DMode, iAR == 0 ? GMode.ABSOLUTE : GMode.INCREMENTAL, iIJAR == 0 ? GMode.ABSOLUTE : GMode.INCREMENTAL,
                NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, 7), v3DX, v3DY, v3DN);
        }

        static Vector3 V3(double x, double y, double z)
        {
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Last error number; it stays set once stored.
        /// </summary>
        public ushort ErrorNumber
        {
            get
            {
                return wErrorID;
            }
        }

        /// <summary>
        /// Source line of the word being processed, or -1 before any word has been read.
        /// </summary>
        public int CurrentLine
        {
            get
            {
                return GetWord != null ? GetWord._iSourceLine : -1;
            }
        }

        public int CurrentColumn
        {
            get
            {
                return GetWord != null ? GetWord._iColumnNumber : 0;
            }
        }

        public int CurrentWordLen
        {
            get
            {
                return GetWord != null ? GetWord._iLength : 0;
            }
        }

        /// <summary>
        /// Integer value of the current word; a variable expression is looked up and rounded with
        /// ToInt.
        /// </summary>
        private int GetIValue()
        {
            if (GetWord.Type == GVType.VAREXP)
            {
                return ToInt(LookupVar(GetWord.VarExp));
            }
            return GWord.GetIValue(GetWord);
        }

        /// <summary>
        /// Numeric value of the current word: a variable expression is looked up, and a string word
        /// yields its StringPos.
        /// </summary>
        private double GetDValue()
        {
            if (GetWord.Type == GVType.VAREXP)
            {
                return LookupVar(GetWord.VarExp);
            }
            else if (GetWord.Type == GVType.STRING)
            {
                return GetWord.StringPos;
            }
            return GWord.GetDValue(GetWord);
        }

        /// <summary>
        /// Variable names are looked up in upper case, so the dictionary keys must be stored in
        /// upper case; an unknown name throws with the name in the message.
        /// </summary>
        private double LookupVar(string stVarExp)
        {
            var stUpperVarExp = stVarExp.ToUpperInvariant();
            if (!_offlineVars.ContainsKey(stUpperVarExp))
            {
                string s = string.Format(Strings.Dec_VarNotFound_1, stUpperVarExp);
                throw new Exception(s);
            }
            return _offlineVars[stUpperVarExp];
        }

        /// <summary>
        /// Rounds half to even (2.5 gives 2, 3.5 gives 4) and throws when the result does not fit
        /// in an int, so it never wraps.
        /// </summary>
        private static int ToInt(double d)
        {
            double i = Math.Round(d);

            if ((i < Int32.MinValue) || (i > Int32.MaxValue))
            {
                throw new OverflowException(Strings.Dec_IntOverflow);
            }

            return (int)i;
        }

        /// <summary>
        /// Turning direction passed to CreateCircle; G2 and G3 map to CLW and CCLW.
        /// </summary>
        private enum ArcDir
        {
            CLW = 0, // clockwise
            CCLW = 1 // counter-clockwise
        }
    }
}
