/*
 * Decodes a G-code word list into geometry objects, one line per CyclicAction call, and appends
 * them to a caller-owned queue. A parallel attribute list records each object's source words,
 * coordinate modes and offsets. Each call finds the next line marker and reads that line's words
 * from last to first into modal fields: positions, offsets, feeds, plane and switch slots. It then
 * fills the reused gi object and clones it into the queue through AddToQueue. The start positions
 * saved at the beginning of each call feed start points, relative arithmetic and spline tangents,
 * so calls must run in line order on one instance. A call returns true at the end of the words, at
 * a '*' marker or on an error in ErrorNumber, and false when the caller should call again;
 * variable words can throw.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// All decoding state lives in fields, so one instance decodes one program. The counters i, j,
    /// k and d are fields too, and both CreateCircle and CyclicAction overwrite i and d, so no
    /// value in them survives a call from one into the other.
    /// </summary>
    public class Decoder_350x : IDecoder
    {
        /// <summary>
        /// Bits kept in iMark and copied into each new object's INTERN_MARK by SMC_NewObject; the
        /// OFF bits are instead ORed into the last queued object by G40, G50 and G60.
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
        /// Scales spline tangents: each tangent's length is the chord length times this value
        /// divided by 3.
        /// </summary>
        public static readonly double KARD_SPL_LAMBDA = 1.0;

        /// <summary>
        /// Coarse tolerance: the minimum E and additional-axis acc/dec magnitude, the minimum K/T
        /// circle sweep, and the allowed difference between the start and end radius of an I/J
        /// circle.
        /// </summary>
        public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 0.0001;
        /// <summary>
        /// Fine tolerance for geometry: near-zero chords of R circles, zero-sweep detection for
        /// circles and ellipses, and the ellipse symmetry tests.
        /// </summary>
        public static readonly double g_fSMC_CNC_EPS = 0.000001;
        /// <summary>
        /// Error codes stored in wErrorID, which ErrorNumber exposes, when CyclicAction stops with
        /// true on a failure.
        /// </summary>
        public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = (1200);
        public static readonly ushort SMC_DEC_RET_TOO_LITTLE = (1201);
        public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = (1202);
        public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = (1203);
        public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = (1205);
        public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;

        /// <summary>
        /// Number of switch slots per line: H, L and O words fill iH, dL and dOo, and the
        /// post-processing fills this many HELPID/HELPPOS entries on each new object.
        /// </summary>
        private static readonly int MAX_IPOSWITCHES = 3;

        private enum ArcDir
        {
            CLW,
            CCLW
        }

        /// <summary>
        /// Sentence number of the most recently read N word.
        /// </summary>
        private int iLineNumberDecoded;
        private int i;
        /// <summary>
        /// iL points at the current line's leading marker in _words and iLn at the next marker, an
        /// exclusive end; the next call starts searching at iLn.
        /// </summary>
        private int iL;
        private int iLn;
        /// <summary>
        /// Current modal target of every axis; axis words update it and it carries into following
        /// lines.
        /// </summary>
        private double dX;
        private double dY;
        private double dZ;
        private double dA;
        private double dB;
        private double dC;
        /// <summary>
        /// I, J, K, R and T are reset at the start of every line, so unlike the axes they are not
        /// modal.
        /// </summary>
        private double dI;
        private double dJ;
        private double dR;
        private double dP;
        private double dQ;
        private double dU;
        private double dV;
        private double dW;
        /// <summary>
        /// Feed, tool radius from D, acceleration and deceleration; modal and copied into each new
        /// object.
        /// </summary>
        private double dF;
        private double dD;
        private double dAcc;
        private double dDec;
        /// <summary>
        /// Position at the start of the current line, saved before the words are read; it is each
        /// object's start point and the base of relative moves.
        /// </summary>
        private double dXa;
        private double dYa;
        private double dZa;
        /// <summary>
        /// X/Y/Z two lines back, so that a spline's start tangent can follow the chord from the
        /// point before the previous one to the new end.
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
        /// Per-axis offsets changed by G53-G56; in absolute mode they are added to each axis word.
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
        /// <summary>
        /// Modal motion code, -1 until the first motion G word; G53-G56 and any G number without
        /// its own case also land here.
        /// </summary>
        private int iG;
        /// <summary>
        /// Spline continuity state: 0 at start and after G0, G92 or a skipped spline, -1 after
        /// another motion, 1 after a spline; it picks where the next spline's start tangent comes
        /// from.
        /// </summary>
        private int iSt;
        /// <summary>
        /// Splines queued since the last reset; when above zero, a following non-spline motion
        /// turns the last spline's end tangent.
        /// </summary>
        private int iSpl;
        private int iM;
        /// <summary>
        /// 0 for absolute (G90), 1 for relative (G91); the axis and offset formulas multiply by it
        /// and rely on it being exactly 0 or 1.
        /// </summary>
        private int iAR;
        /// <summary>
        /// 0 (G98) adds the offsets to I/J/K, 1 (G99, default) adds the line's start position.
        /// </summary>
        private int iIJAR;
        /// <summary>
        /// One bit per axis word ever seen (X 0x0001 up to W 0x0400); A/U, B/V and C/W clear each
        /// other's bit, and nothing else clears them.
        /// </summary>
        private ushort wAuxData;
        /// <summary>
        /// Set of active S profiles, one bit per profile number.
        /// </summary>
        private ushort wSProfile;
        /// <summary>
        /// CNCGO_* bits set by G41/42/51/52/61 in the line, copied into the object by SMC_NewObject
        /// and cleared after each motion object, so they only mark objects of the line that sets
        /// them.
        /// </summary>
        private int iMark;
        /// <summary>
        /// Bits switched by G70/G71, copied into every object's INTERN_MARK2 and kept across lines.
        /// </summary>
        private ushort wMark2;
        private Vector3 vD;
        /// <summary>
        /// End tangent of the last movement object, used as the start tangent of a new spline
        /// chain; also briefly holds the new object's start tangent when a spline's end is
        /// realigned.
        /// </summary>
        private Vector3 vT;
        private Vector2 v;
        private Vector2 v2D;
        /// <summary>
        /// Set by words that build motion geometry and cleared by M, G15-G19 and G53-G56; since
        /// words are read backwards, the word nearest the line's start decides.
        /// </summary>
        private bool bKeepGCode;
        /// <summary>
        /// Set when the circle data can't form an arc, which turns the line into a straight G1
        /// move.
        /// </summary>
        private bool bCircLine;
        private double dPhi1;
        private double dPhi2;
        private double dist;
        private int iObjNo;
        /// <summary>
        /// Flags for axis, K and T words seen in the current line; all are reset at the start of
        /// each line.
        /// </summary>
        private bool bA;
        private bool bB;
        private bool bC;
        private bool bK;
        private bool bT;
        private bool bX;
        private bool bY_;
        private bool bZ;
        private bool bU;
        private bool bV;
        private bool bW;
        private bool bP;
        private bool bQ;
        /// <summary>
        /// One bit per switch slot: set when the slot's position came from L, a length, and cleared
        /// when it came from O, a fraction.
        /// </summary>
        private ulong dwOorL;
        /// <summary>
        /// Switch slots filled so far in this line: each H word advances it, and L and O words
        /// write to the slot it currently points at.
        /// </summary>
        private int iHM;
        private bool b;
        /// <summary>
        /// Stays true while no movement object has been found behind a new spline.
        /// </summary>
        private bool bFirstObject;
        private bool bObjectFound;
        /// <summary>
        /// Set by an M word, or by G4 with K/T or G75, to queue an administrative object instead of
        /// motion.
        /// </summary>
        private bool bMLine;
        private int j;
        private int k;
        private double d;
        /// <summary>
        /// Sentence number that G20 jumps to, or -1; while set, lines with any other number are
        /// skipped.
        /// </summary>
        private int iJumptoLine;
        /// <summary>
        /// Implicit variable set by G36/G37 and tested by G20 when the line has no K word.
        /// </summary>
        private short iImplVar;
        /// <summary>
        /// Objects queued by the current line; only these get the switch and speed post-processing.
        /// </summary>
        private int iAddedObjects;
        /// <summary>
        /// Total length of this line's objects, used to turn switch positions into per-object
        /// fractions.
        /// </summary>
        private double dCompleteLength;
        /// <summary>
        /// Each stays true until one additional axis has supplied a feed, acceleration or
        /// deceleration, so only the first qualifying axis in slot order is used.
        /// </summary>
        private bool bOverwriteVel;
        private bool bOverwriteAcc;
        private bool bOverwriteDec;
        private double dFactor;
        /// <summary>
        /// Plane mode: G16-G19 switch it on and set the normal v3DN and in-plane axes v3DX/v3DY,
        /// and G15 switches it off.
        /// </summary>
        private bool b3DMode;
        private Vector3 v3DX;
        private Vector3 v3DY;
        private Vector3 v3DN;
        private Vector3 v3D;
        private Vector3 v2;
        /// <summary>
        /// Circle sweep in degrees from K or T, or 0 when the end point decides; each full 360° of
        /// it queues its own object.
        /// </summary>
        private double dCircleAngle;
        private bool bStepSuppress;
        /// <summary>
        /// Set after an administrative object so that the next call leaves the saved start
        /// positions unchanged.
        /// </summary>
        private bool bLastObjectWasAdministrative;
        /// <summary>
        /// Scratch object refilled for every new object; AddToQueue stores clones, so later changes
        /// to gi don't reach queued objects.
        /// </summary>
        private IGeoInfo gi;
        /// <summary>
        /// Points at an object inside the queue, so changes through it edit that queued object
        /// directly.
        /// </summary>
        private IGeoInfo gi2;
        /// <summary>
        /// Word being processed; after the backward word loop it is the line's leading N word,
        /// whose source line SMC_NewObject records, and the Current* properties report from it.
        /// </summary>
        private GWord GetWord;
        private ushort wErrorID;
        /// <summary>
        /// Caller-owned lists that are appended to together, one attribute per queued object.
        /// </summary>
        private List<IGeoInfo> _queue;
        private List<GElem> _words;
        private List<GAttribute> _attribs;
        private Dictionary<string, double> _offlineVars;

        static PosInfo NewPosInfo(double x, double y, double z, double a, double b, double c, double a1, double a2, double a3, double a4, double a5, ushort usAuxData) {
          return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0.0, usAuxData);
        }

        /// <summary>
        /// Feed, acceleration and deceleration per additional-axis slot 0..7; slot 0 serves G0 and
        /// slots 1..7 the MOVTYP 102 override, and all are modal and copied into every object.
        /// </summary>
        private double[] adF = new double[8];
        private double[] adAcc = new double[8];
        private double[] adDec = new double[8];
        /// <summary>
        /// Per-line switch slots: O fraction, L length and H id.
        /// </summary>
        private double[] dOo = new double[MAX_IPOSWITCHES];
        private double[] dL = new double[MAX_IPOSWITCHES];
        private int[] iH = new int[MAX_IPOSWITCHES];
        /// <summary>
        /// Stores the lists and dictionary by reference and takes the start position from args; the
        /// offsets are left at their default of zero.
        /// </summary>
        public Decoder_350x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words, DecoderArgs args, bool bStepSuppression, Dictionary<string, double> offlineVars)
        {
            _queue = queue;
            _words = words;
            _attribs = attribs;

            v3DX = V3(1.0, 0.0, 0.0);
            v3DY = V3(0.0, 1.0, 0.0);
            v3DN = V3(0.0, 0.0, 1.0);
            v3D = V3(0.0, 0.0, 0.0);
            v2 = V3(0.0, 0.0, 0.0);
    
            iLineNumberDecoded = 0;
            iL = 0;
            iLn = 0;
            dF = args.DefaultVel;
            dD = 0.0;
            dAcc = args.DefaultAcc;
            dDec = args.DefaultDec;
            // Only slot 0 gets defaults; slots 1..7 start at 0, which keeps them out of the G0 and
            // MOVTYP 102 checks, since those require values above 0.
            adF[0] = args.DefaultVelFF;
            adAcc[0] = args.DefaultAccFF;
            adDec[0] = args.DefaultDecFF;
            for(i = 1; i < 8; i++) {
              adF[i] = 0.0;
              adAcc[i] = 0.0;
              adDec[i] = 0.0;
            }
            dXa = dYa = dZa = dXaa = dYaa = 0.0;
            dAa = dBa = dCa = 0.0;
            dUa = dVa = dWa = dPa = dQa = dDa = 0.0;
            for(i = 0; i < MAX_IPOSWITCHES; i++) {
              dOo[i] = 0.0;
              dL[i] = 0.0;
              iH[i] = 0;
            }
            // No motion mode yet: a line with axis words but no motion G word queues nothing,
            // because no motion case matches -1.
            iG = -1;
            iSt = 0;
            iSpl = 0;
            iM = 0;
            iAR = 0;
            // I/J/K start out relative to the line's start, as with G99.
            iIJAR = 1;
            wAuxData = 0;
            wSProfile = 0;
            vT = V3(0.0, 0.0, 0.0);
            vD = V3(0.0, 0.0, 0.0);
            v2D = new Vector2(0.0,0.0);
            v = new Vector2(0.0,0.0);
            bKeepGCode = false;
            bCircLine = false;
            dPhi1 = 0.0;
            dPhi2 = 0.0;
            dist = 0.0;
            iObjNo = 0;
            bK = true;
            dwOorL = 0;
            iHM = -1;
            wMark2 = 0;
            b = false;
            bFirstObject = bObjectFound = bMLine = false;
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
            v3DN.x = 0.0;
            v3DN.y = 0.0;
            v3DN.z = 1.0;
            b3DMode = false;
            dX = args.StartPos.X;
            dY = args.StartPos.Y;
            dZ = args.StartPos.Z;
            dA = args.StartPos.AA;
            dB = args.StartPos.BB;
            dC = args.StartPos.CC;
            dI = 0.0;
            dJ = 0.0;
            dK = 0.0;
            dR = 0.0;
            dP = args.StartPos.A1;
            dQ = args.StartPos.A2;
            dU = args.StartPos.A3;
            dV = args.StartPos.A4;
            dW = args.StartPos.A5;
            this.bStepSuppress = bStepSuppression;
            this.bLastObjectWasAdministrative = false;
            _offlineVars = offlineVars;
        }

        /// <summary>
        /// Zero until CyclicAction stops on an error; it is never reset, so a nonzero value stays.
        /// </summary>
        public ushort ErrorNumber
        {
            get
            {
                return wErrorID;
            }
        }

        /// <summary>
        /// Source line of GetWord, or -1 when no word is current, as after the end of the words has
        /// been reached.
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

        /// <summary>
        /// Column and length of GetWord, or 0 when no word is current.
        /// </summary>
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
        /// Queues one arc, or one per full turn plus a remainder, from the 2D start vA and chord
        /// vD, with dP4 as start height and dP5 as height change. The centre comes from dI/dJ or is
        /// computed when dR &gt; 0. With a given sweep the modal position moves to the computed end
        /// point.
        /// </summary>
        private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir)
        {
            // Local sign, -1 for clockwise and +1 for counter-clockwise; it hides the field of the
            // same name.
            double dFactor = (dir == ArcDir.CLW ? -1 : 1);
            double dInputStartDestLength = vD.Length();
            // With R the centre lies on the chord's perpendicular bisector, R·sin(phi1) = sqrt(R²
            // - (c/2)²) from its midpoint. Example: start (0,0), chord (10,0), R 7.071, CCW gives
            // phi1 45° and centre (5,5). Min(1) keeps Acos in range when the chord equals the
            // diameter.
            if(dR > 0.0) {
              dPhi1 = Math.Acos(Math.Min(1, dInputStartDestLength/(2.0 * dR)));
              dI = vA.x + vD.x / 2.0 - dFactor * vD.y * Math.Sin(dPhi1) * dR / dInputStartDestLength;
              dJ = vA.y + vD.y / 2.0 + dFactor * vD.x * Math.Sin(dPhi1) * dR / dInputStartDestLength;
            }
            // Start angle in degrees. The radius is then recomputed as the exact distance from
            // centre to start, so the small end-radius mismatch accepted for I/J circles is
            // absorbed.
            dPhi1 = MathU.fmod(Math.Atan2(vA.y - dJ, vA.x - dI) / Math.PI * 180.0, 360.0);
            dR = Math.Sqrt(Math.Pow(vA.y - dJ, 2.0) + Math.Pow(vA.x - dI, 2.0));
            gi.MOVTYP = (short)(dir == ArcDir.CLW ? 2 : 3);
            gi.P1 = dI;
            gi.P2 = dJ;
            gi.P3 = dR;
            gi.P4 = dP4;
            gi.P5 = dP5;
            gi.T1 = dPhi1;
            // d keeps the whole height change so that each turn and the remainder get their share.
            d = gi.P5;
            // One object per full turn. Example: K450 with height change 9 gives one turn with P5
            // = 9·360/450 = 7.2, then a 90° remainder with P5 = 1.8. Each turn raises the next
            // start height by its share.
            for(i = 1; i <= Math.Truncate(dCircleAngle/360.0); i++) {
              gi.P5 = d * 360.0/dCircleAngle;
              gi.T2 = dFactor * 360.0;
              gi.CalcLength();	
              gi.CalcDestPoint();
              AddToQueue(gi);
              dCompleteLength += gi.LENGTH;
              gi.P4 = dP4 + gi.P5 * i;
              gi.START_POS.Z = gi.P4;
            }
            
            // Absolute end point, used only when no sweep was given.
            Vector2 vDest = new Vector2(vA.x, vA.y);
            vDest.Add(vD);
            // With a sweep, the remainder is the sweep modulo 360, signed by direction; it is 0
            // for exact multiples such as K720, which then end on the last full turn.
            if(dCircleAngle > 0.0) {
              dPhi2 = dFactor * MathU.fmod(dCircleAngle, 360.0);
              gi.P5 = d * dFactor * dPhi2 / dCircleAngle;
            } else {
              // Without a sweep the end point decides: clockwise subtracts 360 so the sweep runs
              // negative, and a near-zero sweep, with start equal to end, becomes a full circle.
              dPhi2 = MathU.fmod(Math.Atan2(vDest.y - dJ, vDest.x - dI) / Math.PI * 180.0 - dPhi1, 360.0);
              if(dir == ArcDir.CLW)
                dPhi2 -= 360.0;
              if(Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                dPhi2 = dFactor * 360.0;
            }
            gi.T2 = dPhi2;
            
            // CalcDestPoint is needed only when the sweep, not the words, fixes the end point.
            if(dPhi2 != 0.0) {
              gi.CalcLength();
              if(dCircleAngle > 0.0)
                gi.CalcDestPoint();
              AddToQueue(gi);
            } else {
              // With no part-turn the last full turn is the last queued element, which the caller
              // adds to the line length itself.
              dCompleteLength -= gi.LENGTH;
            }
            // The modal position moves to the computed end so that the next line starts there.
            if(dCircleAngle > 0.0) {
              dX = gi.DEST_POS.X;
              dY = gi.DEST_POS.Y;
              dZ = gi.DEST_POS.Z;
            }
        }

        /// <summary>
        /// Appends a clone of gi and a matching attribute with the current line's words, coordinate
        /// modes and offsets (A, B and C passed as 0). It counts iAddedObjects, which the
        /// post-processing after the motion switch relies on.
        /// </summary>
        private void AddToQueue(IGeoInfo gi) {
          _queue.Add(gi.Clone());

          List<GElem> words = new List<GElem>();
          // Local j hides the field; the words run from the leading marker up to, but not
          // including, the next one.
          for (int j = iL; j != iLn; j++)
            words.Add(_words[j]);

          GAttribute attrib = new GAttribute(gi.SOURCELINE_NR, iAR == 0 ? GMode.Abs : GMode.Rel, iIJAR == 0 ? GMode.Abs : GMode.Rel, NewPosInfo(dXO, dYO, dZO, 0.0, 0.0, 0.0, dPO, dQO, dUO, dVO, dWO, 7), words);
          
          _attribs.Add(attrib);
          iAddedObjects++;
        }

        /// <summary>
        /// 'N' starts a line and '*' ends the program; every other element, including ones that
        /// aren't GWord, belongs to the current line.
        /// </summary>
        static bool IsEndMarker(GElem gc) {
           GWord w = gc as GWord;
           return w != null && (w.Address == '*' || w.Address == 'N');
        }
        /// <summary>
        /// Decodes one line per call. Returns true to stop, at the end of the words, at '*' or on
        /// an error in ErrorNumber, and false to be called again, including for skipped lines.
        /// </summary>
        public bool CyclicAction() {
            // After an administrative object the saved start and previous positions are left as
            // they were, so they keep referring to movement lines.
            if(!bLastObjectWasAdministrative)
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
            // Parameter words and per-line flags start fresh on every line; axis values, feeds and
            // modes carry over.
            dI = 0.0;
            dJ = 0.0;
            dR = 0.0;
            dK = 0.0;
            dT = 0.0;
            iHM = 0;
            dwOorL = 0;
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
            for(i = 0; i < MAX_IPOSWITCHES; i++) {
              iH[i] = 0;
            }
            iAddedObjects = 0;
            bKeepGCode = false;
            bMLine = false;
            // Continue after the previous line; after a G20 jump iLn is 0, so the search starts
            // over from the first word.
            iL = iLn;
            string stVarExp = null;
            bool bOIsNumeric = false;
            GetWord = null;
            while (iL != _words.Count && !IsEndMarker(_words[iL]))
              iL++;
            if(iL != _words.Count) {
              GetWord = _words[iL] as GWord;
            }
            // GetWord isn't null whenever iL is in range, because IsEndMarker only matches GWord
            // elements; the short-circuit guards the out-of-range case.
            if(iL == _words.Count || GetWord.Address == '*') {
              // Reaching the end while a jump is still pending means the target sentence number
              // was not found anywhere from the first word on.
              if(iJumptoLine >= 0) {
                wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
                return true;
              }

              // The last queued object gets end velocity 0.
              if(_queue.Count > 0) {
                gi2 = _queue[_queue.Count - 1];
                gi2.VEL_END = 0.0;
              }
              return true;
            }
            // iLn becomes the next marker's index. An M word anywhere in the line stops O words
            // from being stored as switch positions.
            iLn = iL + 1;
            while (iLn != _words.Count && !IsEndMarker(_words[iLn]))
            {
              GWord w2 = _words[iLn] as GWord;
              if (w2 != null && w2.Address == 'M')
                  bOIsNumeric = true;
              iLn++; 
            }
            // While a jump is pending, lines are skipped until the leading word's sentence number
            // equals the target.
            if(iJumptoLine >= 0) {
              if(GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine)
                return false;
              iJumptoLine = -1;
            }
            // With step suppression on, a line whose leading word has a negative integer value is
            // skipped.
            if(GetIValue() < 0 && bStepSuppress)
              return false;
            // Words are read from last to first, so a word can use values from words written after
            // it: G16 reads I/J/K, G54-G56 read the axis flags, G36/G37 read D, G20 and G70/G71
            // read L and K, and each L or O fills the slot of the H word written before it.
            i = iLn;
            while(i > iL) {
              i--;
              if(null == (GetWord = _words[i] as GWord))
                continue;
              switch(GetWord.Address) {
              case 'A' :
                // A wins the shared aux bit over U: it sets 0x0008 and clears U's 0x0100. If U was
                // read already, U's offset or relative term is taken back, so dU ends up holding
                // the plain U value, the same as the 'U' branch gives when A is read first.
                wAuxData |= 0x0008;
                wAuxData &= 0xFEFF;
                dA = dA * iAR + GetDValue() + dAO * (1-iAR);
                bA = true;
                bKeepGCode = true;
                if(bU) {
                  dU = dU - dUa * iAR - dUO * (1-iAR);
                }
                break;
              case 'B' :
                wAuxData |= 0x0010;
                wAuxData &= 0xFDFF;
                dB = dB * iAR + GetDValue() + dBO * (1-iAR);
                bB = true;
                bKeepGCode = true;
                if(bV) {
                  dV = dV - dVa * iAR - dVO * (1-iAR);
                }
                break;
              case 'C' :
                wAuxData |= 0x0020;
                wAuxData &= 0xFBFF;
                dC = dC * iAR + GetDValue() + dCO * (1-iAR);
                bC = true;
                bKeepGCode = true;
                if(bW) {
                  dW = dW - dWa * iAR - dWO * (1-iAR);
                }
                break;
              case 'D' :
                dD = GetDValue();
                break;
              // Positive E sets acceleration and negative E sets deceleration to its magnitude. E0
              // falls into the deceleration branch and fails with SMC_DEC_RET_TOO_LITTLE, as do
              // magnitudes below 0.0001.
              case 'E' :
                if(GetDValue() > 0.0) {
                  dAcc = GetDValue();
                  if(dAcc < g_fSMC_CNC_EPS_RELUCTANT) {
                    wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                    return true;
                  }
                }
                else {
                  dDec = -GetDValue();
                  if(dDec < g_fSMC_CNC_EPS_RELUCTANT) {
                    wErrorID = SMC_DEC_RET_TOO_LITTLE;
                    return true;
                  }
                }
                break;
              case 'F' :
                dF = GetDValue();
                break;
              // Motion codes only set the modal iG; the geometry is built after all words have
              // been read.
              case 'G' :
              switch(GetIValue()) {
                case 0 :
                case 1 :
                case 2 :
                case 3 :
                case 5 :
                case 6 :
                case 8 :
                case 9 :
                case 10 :
                case 75 :
                case 92 :
                  iG = GetIValue();
                  bKeepGCode = true;
                  break;
                case 15 :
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
                // G16 takes the plane normal from I/J/K written after it in the line and derives
                // two in-plane axes from it.
                case 16 :
                  b3DMode = true;
                  v3DN.x = dI;
                  v3DN.y = dJ;
                  v3DN.z = dK;
                  v3DN = MathU.NormalizedA(v3DN);
                  Matrix3 m16 = MathU.ArbitraryAxis(v3DN);
                  v3DX = MathU.Col(m16, 0);
                  v3DY = MathU.Col(m16, 1);
                  bKeepGCode = false;
                  break;
                // Fixed planes with 3D mode on: G17 has normal Z, G18 normal Y with axes Z and X,
                // and G19 normal X with axes Y and Z.
                case 17 :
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
                case 18 :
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
                case 19 :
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
                // Only slot 0 can trigger the jump, because iHM must still be 0; the L value is
                // truncated to an int sentence number.
                case 20 :
                  if(iHM == 0) {
                    if((dwOorL & 0x0001) == 0x0001) {
                      if((bK && dK != 0.0) || (!bK && iImplVar != 0)) {
                        // The jump happens only with an L and no H word in the line. The condition
                        // is a non-zero K when K is given, otherwise a non-zero implicit variable.
                        // Setting iLn to 0 at the end of the cycle makes the next cycle scan from
                        // the first word; lines are then skipped until the target sentence number
                        // is found.
                        iJumptoLine = (int) dL[iHM];
                      }
                    }
                  }
                  bKeepGCode = false;
                  break;
                // G36 sets, and G37 adds, the D value rounded to nearest with ties to even.
                // Example: with the variable at 3, G37 D2 gives 5. D is then restored, so it
                // doesn't change the tool radius, and an O word with a variable expression in the
                // line makes it throw.
                case 36 :
                case 37 :
                  bool bSetRel = GetIValue()== 36 ? false : true;
                  if (stVarExp == null) {
                    Int16 stValue = (Int16) Math.Round(dD);
                    iImplVar = bSetRel ? (Int16) (iImplVar + stValue) : stValue;
                  } else {
                    throw new Exception(Strings.Dec_InvalidVariableG367);
                  }
                  dD = dDa;
                  break;
                // G40, G50 and G60 put the OFF bit on the last queued object, then clear the
                // matching ON bits for new objects.
                case 40 :
                  if(_queue.Count > 0) {
                    gi2 = _queue[_queue.Count - 1];
                    gi2.INTERN_MARK |= CNCGO_WR_OFF;
                  }
                  iMark &= ~CNCGO_WR_LEFT;
                  iMark &= ~CNCGO_WR_RIGHT;
                  break;
                case 41 :
                  iMark |= CNCGO_WR_LEFT;
                  iMark &= ~CNCGO_WR_RIGHT;
                  break;
                case 42 :
                  iMark |= CNCGO_WR_RIGHT;
                  iMark &= ~CNCGO_WR_LEFT;
                  break;
                case 50 :
                  if(_queue.Count > 0) {
                    gi2 = _queue[_queue.Count - 1];
                    gi2.INTERN_MARK |= CNCGO_SRP_OFF;
                  }
                  iMark &= ~CNCGO_SP_ON;
                  iMark &= ~CNCGO_RP_ON;
                  break;
                case 51 :
                  iMark |= CNCGO_SP_ON;
                  break;
                case 52 :
                  iMark |= CNCGO_RP_ON;
                break;
                // G53 clears every offset, so absolute axis words are taken as given.
                case 53 :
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
                  iG = 53;
                  break;
                // G54 sets each given axis offset to the word value without moving. In absolute
                // mode dX is value plus old offset; in relative mode dX is start plus value, and
                // start and old offset cancel. Example: G54 X5 makes the X offset 5.
                case 54 :
                  if(bX) {
                    dXO = dX + (dXO - dXa) * iAR - dXO;
                    dX = dXa;
                  }
                  if(bY_) {
                    dYO = dY + (dYO - dYa) * iAR - dYO;
                    dY = dYa;
                  }
                  if(bZ) {
                    dZO = dZ + (dZO - dZa) * iAR - dZO;
                    dZ = dZa;
                  }
                  if(bA) {
                    dAO = dA + (dAO - dAa) * iAR - dAO;
                    dA = dAa;
                  }
                  if(bB) {
                    dBO = dB + (dBO - dBa) * iAR - dBO;
                    dB = dBa;
                  }
                  if(bC) {
                    dCO = dC + (dCO - dCa) * iAR - dCO;
                    dC = dCa;
                  }
                  if(bP) {
                    dPO = dP + (dPO - dPa) * iAR - dPO;
                    dP = dPa;
                  }
                  if(bQ) {
                    dQO = dQ + (dQO - dQa) * iAR - dQO;
                    dQ = dQa;
                  }
                  if(bU) {
                    dUO = dU + (dUO - dUa) * iAR - dUO;
                    dU = dUa;
                  }
                  if(bV) {
                    dVO = dV + (dVO - dVa) * iAR - dVO;
                    dV = dVa;
                  }
                  if(bW) {
                    dWO = dW + (dWO - dWa) * iAR - dWO;
                    dW = dWa;
                  }
                  iG = 54;
                  bKeepGCode = false;
                  break;
                // G55 adds the word value to each given offset without moving. Example: with
                // offset 10, G55 X5 gives 15 in either mode.
                case 55 :
                  if(bX) {
                    dXO = dX + (dXO - dXa) * iAR;
                    dX = dXa;
                  }
                  if(bY_) {
                    dYO = dY + (dYO - dYa) * iAR;
                    dY = dYa;
                  }
                  if(bZ) {
                    dZO = dZ + (dZO - dZa) * iAR;
                    dZ = dZa;
                  }
                  if(bA) {
                    dAO = dA + (dAO - dAa) * iAR;
                    dA = dAa;
                  }
                  if(bB) {
                    dBO = dB + (dBO - dBa) * iAR;
                    dB = dBa;
                  }
                  if(bC) {
                    dCO = dC + (dCO - dCa) * iAR;
                    dC = dCa;
                  }
                  if(bP) {
                    dPO = dP + (dPO - dPa) * iAR;
                    dP = dPa;
                  }
                  if(bQ) {
                    dQO = dQ + (dQO - dQa) * iAR;
                    dQ = dQa;
                  }
                  if(bU) {
                    dUO = dU + (dUO - dUa) * iAR;
                    dU = dUa;
                  }
                  if(bV) {
                    dVO = dV + (dVO - dVa) * iAR;
                    dV = dVa;
                  }
                  if(bW) {
                    dWO = dW + (dWO - dWa) * iAR;
                    dW = dWa;
                  }
                  iG = 55;
                  bKeepGCode = false;
                  break;
                // G56 sets each given offset to the start position minus the word value, so the
                // current position is addressed by that value afterwards. Example: at X 20, G56 X5
                // gives offset 15, and an absolute X5 then maps back to 20.
                case 56 :
                  if(bX) {
                    dXO = dXa*(1+iAR) - dX + dXO * (1-iAR);
                    dX = dXa;
                  }
                  if(bY_) {
                    dYO = dYa*(1+iAR) - dY + dYO * (1-iAR);
                    dY = dYa;
                  }
                  if(bZ) {
                    dZO = dZa*(1+iAR) - dZ + dZO * (1-iAR);
                    dZ = dZa;
                  }
                  if(bA) {
                    dAO = dAa*(1+iAR) - dA + dAO * (1-iAR);
                    dA = dAa;
                  }
                  if(bB) {
                    dBO = dBa*(1+iAR) - dB + dBO * (1-iAR);
                    dB = dBa;
                  }
                  if(bC) {
                    dCO = dCa*(1+iAR) - dC + dCO * (1-iAR);
                    dC = dCa;
                  }
                  if(bP) {
                    dPO = dPa*(1+iAR) - dP + dPO * (1-iAR);
                    dP = dPa;
                  }
                  if(bQ) {
                    dQO = dQa*(1+iAR) - dQ + dQO * (1-iAR);
                    dQ = dQa;
                  }
                  if(bU) {
                    dUO = dUa*(1+iAR) - dU + dUO * (1-iAR);
                    dU = dUa;
                  }
                  if(bV) {
                    dVO = dVa*(1+iAR) - dV + dVO * (1-iAR);
                    dV = dVa;
                  }
                  if(bW) {
                    dWO = dWa*(1+iAR) - dW + dWO * (1-iAR);
                    dW = dWa;
                  }
                  iG = 56;
                  bKeepGCode = false;
                  break;
                case 60 :
                  if(_queue.Count > 0) {
                    gi2 = _queue[_queue.Count - 1];
                    gi2.INTERN_MARK |= CNCGO_AVL_OFF;
                  }
                  iMark &= ~CNCGO_AVL_ON;
                  break;
                case 61 :
                  iMark |= CNCGO_AVL_ON;
                  break;
                // G70 clears and G71 sets bit L-4 of wMark2 for L from 4 to 12; '-' binds before
                // '<<', so L6 gives 1 << 2 = 0x0004.
                case 70 :
                  if(iHM < MAX_IPOSWITCHES && dL[iHM] >= 4.0 && dL[iHM] <= 12.0) {
                    wMark2 &= (ushort) (~(1 << (int)dL[iHM] - 4));
                  }
                  break;
                case 71 :
                  if(iHM < MAX_IPOSWITCHES && dL[iHM] >= 4.0 && dL[iHM] <= 12.0) {
                    wMark2 |= (ushort) (1 << (int)dL[iHM] - 4);
                  }
                  break;
                case 90 :
                  iAR = 0;
                  break;
                case 91 :
                  iAR = 1;
                  break;
                case 98 :
                  iIJAR = 0;
                  break;
                case 99 :
                  iIJAR = 1;
                  break;
                // Other G numbers, such as 4, become the modal code; G4 and G75 are turned into
                // administrative objects after the loop.
                default :
                  iG = GetIValue();
                  break;
                }
                break;
              // Up to three H words per line are taken; further ones are ignored.
              case 'H' :
                if(iHM < MAX_IPOSWITCHES) {
                  iH[iHM] = GetIValue();
                  iHM++;
                  bKeepGCode = true;
                }
                break;
              case 'I' :
                dI = GetDValue();
                bKeepGCode = true;
                break;
              case 'J' :
                dJ = GetDValue();
                bKeepGCode = true;
                break;
              case 'K' :
                dK = GetDValue();
                bKeepGCode = true;
                bK = true;
                break;
              // Example: 'H1 L5 H2 L7' read backwards puts L7 and H2 in slot 0, and L5 and H1 in
              // slot 1.
              case 'L' :
                if(iHM < MAX_IPOSWITCHES) {
                  dL[iHM] = GetDValue();
                  dwOorL |= (uint)(1 << iHM);
                }
                break;
              case 'M' :
                iM = GetIValue();
                bMLine = true;
                bKeepGCode = false;
                break;
              case 'N' :
                iLineNumberDecoded = GHelpers.ReadSentenceNumber(GetWord);
                break;
              // An O written as a variable expression is remembered for the G36/G37 check.
              case 'O' :
                if (GetWord.Type == GVType.VAREXP)
                    stVarExp = GetWord.VarExp;
                if(!bOIsNumeric) {
                  if(iHM < MAX_IPOSWITCHES) {
                    dOo[iHM] = GetDValue();
                    dwOorL &= ~(ulong) (1 << iHM);
                  }
                }
                break;
              case 'P' :
                wAuxData |= 0x0040;
                dP = dP * iAR + GetDValue() + dPO * (1-iAR);
                bP = true;
                bKeepGCode = true;
                break;
              case 'Q' :
                wAuxData |= 0x0080;
                dQ = dQ * iAR + GetDValue() + dQO * (1-iAR);
                bQ = true;
                bKeepGCode = true;
                break;
              case 'R' :
                dR = GetDValue();
                bKeepGCode = true;
                break;
              // Example: S3 sets 0x0004, S-3 clears it, and S0 clears all profiles.
              case 'S' :
                int iProfile = GetIValue();
                if(iProfile < 0) {
                  wSProfile &= (ushort) (~(1 << (-iProfile - 1)));
                }
                else if(iProfile > 0) {
                  wSProfile |= (ushort) (1 << (iProfile - 1));
                }
                else {
                  wSProfile = 0;
                }
                break;
              case 'T' :
                dT = GetDValue();
                bT = true;
                bKeepGCode = true;
                break;
              case 'U' :
                // When A was already read, U keeps its plain value and leaves the aux bits alone.
                if(!bA) {
                  wAuxData |= 0x0100;
                  wAuxData &= 0xFFF7;
                 dU = dU * iAR + GetDValue() + dUO * (1-iAR);
                }
                else
                  dU = GetDValue();
                bU = true;
                bKeepGCode = true;
                break;
              case 'V' :
                if(!bB) {
                  wAuxData |= 0x0200;
                  wAuxData &= 0xFFEF;
                  dV = dV * iAR + GetDValue() + dVO * (1-iAR);
                }
                else
                  dV = GetDValue();
                bV = true;
                bKeepGCode = true;
                break;
              case 'W' :
                if(!bC) {
                  wAuxData |= 0x0400;
                  wAuxData &= 0xFFDF;
                  dW = dW * iAR + GetDValue() + dWO * (1-iAR);
                }
                else
                  dW = GetDValue();
                bW = true;
                bKeepGCode = true;
                break;
              // Axis formula: absolute gives value plus offset, relative gives current plus value.
              // Example: offset 10 and X5 give 15 in absolute mode; from 3, X5 gives 8 in relative
              // mode.
              case 'X' :
                wAuxData |= 0x0001;
                dX = dX * iAR + GetDValue() + dXO * (1-iAR);
                bX = true;
                bKeepGCode = true;
                break;
              case 'Y' :
                wAuxData |= 0x0002;
                dY = dY * iAR + GetDValue() + dYO * (1-iAR);
                bY_ = true;
                bKeepGCode = true;
                break;
              case 'Z' :
                wAuxData |= 0x0004;
                dZ = dZ * iAR + GetDValue() + dZO * (1-iAR);
                bZ = true;
                bKeepGCode = true;
                break;
              // These address characters set additional-axis acceleration (positive) or
              // deceleration (negative) per slot, with two characters sharing each of slots 4 to
              // 6; none of them sets slot 7.
              case '\xCC' :
                if(!SMC_SetAddAxAccDecValue(4, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xCD' :
                if(!SMC_SetAddAxAccDecValue(5, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xCE' :
                if(!SMC_SetAddAxAccDecValue(6, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xD1' :
                if(!SMC_SetAddAxAccDecValue(0, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xDB' :
                if(!SMC_SetAddAxAccDecValue(2, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xDC' :
                if(!SMC_SetAddAxAccDecValue(3, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xE0' :
                if(!SMC_SetAddAxAccDecValue(4, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xE1' :
                if(!SMC_SetAddAxAccDecValue(5, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xE2' :
                if(!SMC_SetAddAxAccDecValue(6, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              case '\xE5' :
                if(!SMC_SetAddAxAccDecValue(1, GetDValue())) {
                  wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                  return true;
                }
                break;
              // These set additional-axis feeds; slots 4 to 6 again have two characters each, and
              // none sets slot 7.
              case '\xE6' :
                adF[4] = GetDValue();
                break;
              case '\xE7' :
                adF[5] = GetDValue();
                break;
              case '\xE8' :
                adF[6] = GetDValue();
                break;
              case '\xEB' :
                adF[0] = GetDValue();
                break;
              case '\xF5' :
                adF[2] = GetDValue();
                break;
              case '\xF6' :
                adF[3] = GetDValue();
                break;
              case '\xFA' :
                adF[4] = GetDValue();
                break;
              case '\xFB' :
                adF[5] = GetDValue();
                break;
              case '\xFC' :
                adF[6] = GetDValue();
                break;
              case '\xFF' :
                adF[1] = GetDValue();
                break;
              }
            }
            // G4 with K or T becomes an administrative object with id -1, its K taken from T when
            // T is given; G75 becomes one with id -2.
            if(bKeepGCode) {
              if(bK || bT) {
                if(iG == 4) {
                  bMLine = true;
                  iM = -1;
                  if(bT) {
                    dK = dT;
                  }
                }
              }
              if(bKeepGCode && iG == 75) {
                bMLine = true;
                iM = -2;
              }
            }
            bLastObjectWasAdministrative = false;
            // Administrative objects carry the M number (or -1/-2) in HELPID[0], K in T1 and slot
            // 0's L in T2, and they make the next call keep the saved start positions.
            if(bMLine) {
              SMC_NewObject();  
              gi.MOVTYP = (short) 120;
              gi.HELPID[0] = (short) iM;
              gi.T1 = dK;
              gi.T2 = dL[0];
       
              AddToQueue(gi);
              bLastObjectWasAdministrative = true;
            }
            else if(bKeepGCode){
              if(iG == 2 || iG == 3) {
                // Circles mark X and Y as used, and Z too in 3D mode.
                if(b3DMode)
                  wAuxData |= 0x0007;
                else
                  wAuxData |= 0x0003;
                bCircLine = false;
                // R form: the chord is projected into the plane, and no arc exists when it exceeds
                // the diameter or is almost zero. Example: R5 with a chord of 12 gives a straight
                // move.
                if(dR > 0.0) {
                  if(b3DMode) {
                    v3D.x = dX - dXa;
                    v3D.y = dY - dYa;
                    v3D.z = dZ - dZa;
                    v.x = v3DX.ScalProd(v3D);
                    v.y = v3DY.ScalProd(v3D);
                  }
                  else {
                    v.x = dX - dXa;
                    v.y = dY - dYa;
                  }

                  d = v.Length();
                  dCircleAngle = 0.0;
                  dT = 0.0;
                  if(d > 2.0 * dR + g_fSMC_CNC_EPS || d < g_fSMC_CNC_EPS)
                    bCircLine = true;
                }
                else {
                  // I/J (and K in 3D) become absolute, relative to the start with G99 or to the
                  // offsets with G98.
                  if(iIJAR == 1) {
                    dI += dXa;
                    dJ += dYa;
                    if(b3DMode)
                      dK += dZa;
                  }
                  else {
                    dI += dXO;
                    dJ += dYO;
                    if(b3DMode)
                      dK += dZO;
                  }
                  // An explicit sweep comes from T, or from K outside 3D mode, where K isn't a
                  // centre coordinate; it must lie between 0.0001 and 1080 degrees, otherwise the
                  // move becomes a line.
                  if((bK && !b3DMode) || bT) {
                    if(bT)
                      dCircleAngle = dT;
                    else
                      dCircleAngle = dK;
                    if(dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT || dCircleAngle > 1080.0)
                      bCircLine = true;
                  }
                  else {
                    // Without a sweep the end point decides, so start and end must be equally far
                    // from the centre; dPhi1 and dPhi2 hold those two radii here. Example: centre
                    // (0,0), start (5,0) and end (0,5.001) differ by 0.001 > 0.0001, giving a
                    // line.
                    dCircleAngle = 0.0;
                    if(!b3DMode) {
                      v.x = dXa - dI;
                      v.y = dYa - dJ;
                      dPhi1 = v.Length();

                      v.x = dX - dI;
                      v.y = dY - dJ;
                      dPhi2 = v.Length();
                    }
                    else {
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
                    if(Math.Abs(dPhi1 - dPhi2) > g_fSMC_CNC_EPS_RELUCTANT)
                      bCircLine = true;
                  }
                  // The centre is mapped through the transposed plane matrix, the same mapping
                  // applied to start and chord in the G2/G3 case below.
                  if(b3DMode) {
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
                if(bCircLine)
                  iG = 1;
              }
              // Fills gi from the modal state even when no case below queues anything. MOVTYP, T1
              // and T2 keep their old values until a case sets them.
              SMC_NewObject();  
  
              // Parabola, spline and ellipse codes G5, G6, G8 and G9 are refused in 3D mode; G10
              // is allowed.
              if(gi.MODE_3D) {
                if(iG == 5 || iG == 6 || iG == 8 || iG == 9) {
                  wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
                  return true;
                }
              }
            
              switch(iG) {
              // Slot 0 feed, acceleration and deceleration replace the path values when above 0;
              // iSt 0 makes a following spline start along its own chord.
              case 0 :
                gi.MOVTYP = (short) 100;
                if(gi.VELADDAX[0] > 0.0) {
                  gi.VEL = gi.VELADDAX[0];
                  gi.VEL_END = gi.VEL;
                }
                if(gi.ACCADDAX[0] > 0.0)
                  gi.ACCEL = gi.ACCADDAX[0];
                if(gi.DECADDAX[0] > 0.0)
                  gi.DECEL = gi.DECADDAX[0];
                gi.CalcLength();
                gi.CalcDestPoint();
                AddToQueue(gi);
                iSt = 0;
                iSpl = 0;
                iMark = 0;
                break;
              // MOVTYP 102 when X, Y and Z all stay put and only other axes move, 101 when only Z
              // moves outside 3D mode; 102 objects get their speeds from the additional axes
              // further down.
              case 1 :
                gi.MOVTYP = (short) 1;
      
                if(dXa == dX && dYa == dY) {
                  if(dZa == dZ)
                    gi.MOVTYP = (short) 102;
                  else if (!b3DMode)
                    gi.MOVTYP = (short) 101;
                }
                gi.CalcLength();
                gi.CalcDestPoint();
                AddToQueue(gi);
                iSt = -1;
                iMark = 0;
                break;
              case 2 :
              case 3 :
                // In 3D mode start and chord are mapped into plane coordinates, and their third
                // components become start height and height change.
                ArcDir dir = iG == 2 ? ArcDir.CLW : ArcDir.CCLW;
                if(b3DMode) {
                    Matrix3 m = new Matrix3(v3DX, v3DY, v3DN).Transpose();
                    Vector3 vStart3D = m.Times(dXa, dYa, dZa);
                    Vector3 vDest3D = m.Times(dX - dXa, dY - dYa, dZ - dZa);
                    CreateCircle(GeoHelpers.Proj2D(vStart3D), GeoHelpers.Proj2D(vDest3D), vStart3D.z, vDest3D.z, dir);
                } else {
                    CreateCircle(new Vector2(dXa, dYa), new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, dir);
                }
                iSt = -1;
                iMark = 0;
                break;
              case 6 :
                gi.MOVTYP = (short) 5;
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
                iSt = -1;
                iMark = 0;
                break;
              // G5 without XY movement, and G10 without XYZ movement, queue nothing and reset the
              // spline state.
              case 5 :
              case 10 :
              if(dXa == dX && dYa == dY) {
                if(iG == 5 || dZa == dZ) {
                  iSt = 0;
                  iSpl = 0;
                  break;
                }
              }
     
              // Search back past administrative objects for the last movement object; bFirstObject
              // stays true if there is none, and the && order below then keeps prev unused.
              b = true;
              bFirstObject = true;
              i = 0;
              // P1/P5/P9 hold the start, P2/P6/P10 the end, P3/P7/P11 the start tangent and
              // P4/P8/P12 the end tangent, all set before TransfSplHP is applied.
              gi.MOVTYP = (short) 5;
              gi.T1 = 0.0;
              gi.T2 = 1.0;
              gi.P1 = dXa;
              gi.P5 = dYa;
              gi.P2 = dX;
              gi.P6 = dY;
              if(iG == 10) {
                gi.MOVTYP = (short) 10;
                gi.P9 = dZa;
                gi.P10 = dZ;
                gi.MODE_3D = true;
              }
              IGeoInfo prev = null;
              while(b && i < _queue.Count) {
                prev = _queue[_queue.Count - 1 - i];
                if(!prev.IsAdministrative()) {
                  bFirstObject = false;
                  b = false;
                }
                i++;
              }
   
              Vector3 vStart = V3(0.0, 0.0, 0.0);
              Vector3 vDest = V3(0.0, 0.0, 0.0);
   
              // Continuing a chain of same-kind splines: the shared point's tangent runs parallel
              // to the chord from the point before the previous one to the new end. The previous
              // spline's end tangent is turned onto it with its length kept, edited between
              // TransfSplPH and TransfSplHP, and then its length and end point are recomputed.
              if(iSt > 0 && !bFirstObject && iG == prev.MOVTYP) {
                Vector3 a16 = V3(dX - dXaa, dY - dYaa, iG == 10 ? dZ - dZaa : 0.0);
                vStart = a16.Normalized();
                Vector3 a17 = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0.0);
                vDest = a17.Normalized();
                prev.TransfSplPH();
                double d16 = V3(prev.P4, prev.P8, iG == 10 ? prev.P12 : 0.0).Length();
                prev.P4 = vStart.x * d16;
                prev.P8 = vStart.y * d16;
                prev.P12 = vStart.z * d16;
                prev.TransfSplHP();
                prev.CalcLength();
                prev.CalcDestPoint();
              }
              else {
                // Starting a chain: after a start or G0 (iSt 0) the start tangent follows the
                // chord, otherwise the previous movement's end tangent; a zero tangent falls back
                // to the chord.
                iSpl = 0;
                Vector3 a18 = V3(dX - dXa, dY - dYa, iG == 10 ? dZ - dZa : 0.0);
                vDest = a18.Normalized();
                if(iSt == 0) {
                  vStart = vDest;
                }
                else {
                  Vector3 a19 = V3(vT.x, vT.y, iG == 10 ? vT.z : 0.0);
                  vStart = a19.Normalized();
                }
                if(vStart.Length() == 0.0) {
                  vStart = vDest;
                }
                iSt = 1;
              }
   
              // Tangent length is chord times lambda divided by 3. Example: a chord of 6 gives
              // tangents of length 2.
              Vector3 vHelp = V3(gi.P1 - gi.P2, gi.P5 - gi.P6, iG == 10 ? gi.P9 - gi.P10 : 0.0);
              double dHelp = vHelp.Length() * KARD_SPL_LAMBDA / 3.0;
              
              vStart *= dHelp;
              vDest *= dHelp;
              
              gi.P3 = vStart.x;
              gi.P7 = vStart.y;
              gi.P11 = vStart.z;
              gi.P4 = vDest.x;
              gi.P8 = vDest.y;
              gi.P12 = vDest.z;
              
              gi.TransfSplHP();
              gi.CalcLength();
              gi.CalcDestPoint();
              AddToQueue(gi);
              iSpl++;
              iMark = 0;
              break;
              case 8 :
              case 9 :
                // T1 = 1 flags an ellipse that is still unresolved; it stays 1, and the object
                // becomes a line, unless an axis ratio is found. K is the axis angle in degrees,
                // and start and end are rotated into the ellipse frame.
                gi.T1 = 1.0;
                if(iIJAR == 1) {
                  dI += dXa;
                  dJ += dYa;
                }
                else {
                  dI += dXO;
                  dJ += dYO;
                }
                gi.P1 = dI;
                gi.P2 = dJ;
                gi.P7 = dK / 180.0 * Math.PI;
                gi.P3 = Math.Cos(gi.P7);
                gi.P4 = Math.Sin(gi.P7);
                v.x = gi.START_POS.X - gi.P1;
                v.y = gi.START_POS.Y - gi.P2;
                v2D.x = gi.DEST_POS.X - gi.P1;
                v2D.y = gi.DEST_POS.Y - gi.P2;
                v.Rotate(- gi.P7);
                v2D.Rotate(- gi.P7);
                // Equal |y| at both points: the ratio must then come from R, with 0 < R ≤ 1, and
                // |x| must match too.
                if(Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS) {
                  if(Math.Pow(v.x, 2.0) + Math.Pow(v.y, 2.0) > 0.0
                      && dR > 0.0 && dR <= 1.0
                      && Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS) {
                    v.y = v.y / dR;
                    v2D.y = v2D.y / dR;
                    gi.P8 = dR;
                    gi.P5 = v.Length();
                    gi.P6 = gi.P5 * gi.P8;
                    gi.T1 = 0.0;
                  }
                }
                else {
                  // Otherwise the y scale s solves x1²+s²y1² = x2²+s²y2², and the denominator
                  // can't be zero after the test above. s must be at least 1. Example: start
                  // (0,2), end (4,0) gives s² = 16/4, s 2, ratio 0.5 and semi-axes 4 and 2.
                  dist = (Math.Pow(v2D.x, 2.0) - Math.Pow(v.x, 2.0)) / (Math.Pow(v.y, 2.0) - Math.Pow(v2D.y, 2.0));
                  if(dist >= 1.0) {
                    dist = Math.Sqrt(dist);
                    v.y = v.y * dist;
                    v2D.y = v2D.y * dist;
                    gi.P8 = 1.0/dist;
                    gi.P5 = v.Length();
                    gi.P6 = gi.P5 * gi.P8;
                    gi.T1 = 0.0;
                  }
                }
                // Start angle and sweep in the scaled frame; G8 sweeps negative like G2, and a
                // near-zero sweep becomes a full turn.
                if(gi.T1 == 0.0) {
                  gi.T1 = MathU.fmod(Math.Atan2(v.y, v.x) / Math.PI * 180.0, 360.0);
                  dPhi2 = MathU.fmod(Math.Atan2(v2D.y, v2D.x) / Math.PI * 180.0 - gi.T1, 360.0);
                  if(iG == 8) {
                    dPhi2 -= 360.0;
                  }
                  if(Math.Abs(dPhi2) < g_fSMC_CNC_EPS) {
                    dPhi2 = 360.0;
                  }
                  gi.T2 = dPhi2;
                  gi.MOVTYP = (short) iG;
                }
                else {
                  gi.MOVTYP = (short) 1;
                }
                gi.CalcLength();
                AddToQueue(gi);
                iSt = -1;
                iMark = 0;
                break;
              // G92 queues a zero-length object whose start equals its destination.
              case 92 :
                gi.MOVTYP = (short) 100;
                gi.START_POS = new PosInfo(gi.DEST_POS);
                gi.LENGTH = 0.0;
                gi.VEL = 1.0;
                AddToQueue(gi);
                iSt = 0;
                iSpl = 0;
                iMark = 0;
                break;
              }
              if(iAddedObjects > 0) {
                if(_queue.Count > 0) {
                  gi2 = _queue[_queue.Count - 1];
                  // Objects with no X/Y/Z travel take speeds from the first additional axis that
                  // moves and has a value, scaled by travel over length. Example: length 10 and
                  // travel 5 give 0.5, so a slot feed of 20 becomes VEL 40. Slots 4 to 6 measure
                  // A/B/C when that aux bit is set, otherwise U/V/W; slot 1 is skipped in 3D mode.
                  if(gi2.MOVTYP == 102) {
                    bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;
                    for(i = b3DMode ? 2 : 1; i <= 7; i++) {
                      if(gi2.VELADDAX[i] > 0.0 || gi2.ACCADDAX[i] > 0.0 || gi2.DECADDAX[i] > 0.0) {
                        switch(i) {
                        case 1 :
                          d = Math.Abs(gi2.DEST_POS.Z - gi2.START_POS.Z);
                          break;
                        case 2 :
                          d = Math.Abs(gi2.DEST_POS.A1 - gi2.START_POS.A1);
                          break;
                        case 3 :
                          d = Math.Abs(gi2.DEST_POS.A2 - gi2.START_POS.A2);
                          break;
                        case 4 :
                          if((gi2.DEST_POS.AUXDATA & 8) > 0)
                            d = Math.Abs(gi2.DEST_POS.AA - gi2.START_POS.AA);
                          else
                            d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
                          break;
                        case 5 :
                          if((gi2.DEST_POS.AUXDATA & 16) > 0)
                            d = Math.Abs(gi2.DEST_POS.BB - gi2.START_POS.BB);
                          else
                            d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
                          break;
                        case 6 :
                          if((gi2.DEST_POS.AUXDATA & 32) > 0)
                            d = Math.Abs(gi2.DEST_POS.CC - gi2.START_POS.CC);
                          else
                            d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
                          break;
                        case 7 :
                          d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6);
                          break;
                        }
                        if(d > g_fSMC_CNC_EPS) {
                          dFactor = d/gi2.LENGTH;
                          if(gi2.VELADDAX[i] > 0.0 && bOverwriteVel) {
                            gi2.VEL = gi2.VELADDAX[i] / dFactor;
                            if(gi2.VEL_END > 0.0) {
                              gi2.VEL_END = gi2.VEL;
                            }
                            bOverwriteVel = false;
                          }
                          if(gi2.ACCADDAX[i] > 0.0 && bOverwriteAcc) {
                            gi2.ACCEL = gi2.ACCADDAX[i] / dFactor;
                            bOverwriteAcc = false;
                          }
                          if(gi2.DECADDAX[i] > 0.0 && bOverwriteDec) {
                            gi2.DECEL = gi2.DECADDAX[i] / dFactor;
                            bOverwriteDec = false;
                          }
                        }
                      }
                    }
                  }
                  // CreateCircle already counted every object except the last, so adding the last
                  // length gives the line's full length.
                  dCompleteLength += gi2.LENGTH;
                  // Walking back from the newest object, dPhi2 is that object's share of the line
                  // length and dPhi1 the share lying before its start.
                  dPhi1 = 1.0;
                  for(j = 0; j < iAddedObjects; j++) {
                    gi2 = _queue[_queue.Count - 1 - j];
                    if(dCompleteLength > 0.0)
                      dPhi2 = gi2.LENGTH / dCompleteLength;
                    else
                      dPhi2 = 1.0;
                    dPhi1 -= dPhi2;
                    for(i = 0; i < MAX_IPOSWITCHES; i++) {
                      if(iH[i] == 0)
                        gi2.HELPID[i] = 0;
                      else {
                        gi2.HELPID[i] = (short) iH[i];
                        // L is a length along the line, and a negative L counts back from the end;
                        // O is a fraction of the line. Both become fractions of this object.
                        // Example: two objects of length 10 and L15: the newer gets (15-10)/10 =
                        // 0.5, the older 1.5, which is dropped below.
                        if((dwOorL & (uint) (1 << i)) > 0) {
                          if(gi2.LENGTH > 0.0) {
                            if(dL[i] >= 0)
                              gi2.HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
                            else
                              gi2.HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) / gi2.LENGTH;
                          }
                          else {
                            // A zero-length object gets the raw distance without dividing by its
                            // length.
                            if(dL[i] >= 0)
                              gi2.HELPPOS[i] = dL[i] - dPhi1 * dCompleteLength;
                            else
                              gi2.HELPPOS[i] = dCompleteLength + dL[i] - dPhi1 * dCompleteLength;
                          }
                        }
                        else {
                          if(dPhi2 > 0.0)
                            gi2.HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
                          else
                            gi2.HELPPOS[i] = dOo[i];
                        }
                      }
                    }
                    // Switches outside 0..1 are removed and later slots shift down, and i--
                    // rechecks the slot that moved in. A position exactly on a joint stays on both
                    // objects.
                    for(i = 0; i < MAX_IPOSWITCHES; i++) {
                      if(gi2.HELPID[i] != 0) {
                        if(gi2.HELPPOS[i] < 0.0 || gi2.HELPPOS[i] > 1.0) {
                          gi2.HELPID[i] = 0;
                          gi2.HELPPOS[i] = 0.0;
                          for(k = i + 1; k < MAX_IPOSWITCHES; k++) {
                            gi2.HELPPOS[k-1] = gi2.HELPPOS[k];
                            gi2.HELPID[k-1] = gi2.HELPID[k];
                          }
                          gi2.HELPID[MAX_IPOSWITCHES-1] = 0;
                          gi2.HELPPOS[MAX_IPOSWITCHES-1] = 0.0;
                          i--;
                        }
                      }
                    }
                  }
                } // _queue.Count > 0
                for(i = 0; i < MAX_IPOSWITCHES; i++) {
                  iH[i] = 0;
                }
                dwOorL = 0;
                iHM = 0;
              }
              // After spline objects, a following line, circle, G6 or ellipse turns the last
              // spline's end tangent to its own start tangent, keeping the length; a G5 spline's
              // tangent loses its z part.
              if(iG != 5 && iG != 10 && iSt == -1) {
                if(iSpl > 0) {
                  i = 1;
                  vT = gi.GetTangent(0.0);
                  vT.Norm();
                  gi2 = null;
                  // i starts at 1 to skip the newest object; finding no spline stops decoding with
                  // SMC_DEC_OUTQUEUE_RAN_EMPTY.
                  while(i < _queue.Count && (gi2 == null || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10))) {
                    gi2 = _queue[_queue.Count - 1 - i];
                    i++;
                  }
                  if(gi2 == null || (gi2.MOVTYP != 5 && gi2.MOVTYP != 10)) {
                    wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
                    return true;
                  }
                  gi2.TransfSplPH();
                  vD.x = gi2.P4;
                  vD.y = gi2.P8;
                  if(gi2.MOVTYP == 10)
                    vD.z = gi2.P12;
                  else
                    vD.z = 0.0;
                  v3D = vT;
                  if(gi2.MOVTYP == 5) {
                    v3D.z = 0.0;
                  }
                  v3D.Norm();
                  gi2.P4 = v3D.x * vD.Length();
                  gi2.P8 = v3D.y * vD.Length();
                  if(gi2.MOVTYP == 10) {
                    gi2.P12 = v3D.z * vD.Length();
                  }
                  gi2.TransfSplHP();
                  gi2.CalcLength();
                  gi2.CalcDestPoint();
                }
                iSpl = 0;
              }
              // Records the last movement object's end tangent as the start tangent for a
              // following spline; this is skipped after G0, G92 and skipped splines, which leave
              // iSt at 0.
              if(iSt != 0) {
                b = true;
                i = 0;
                while(b && _queue.Count > i) {
                  gi2 = _queue[_queue.Count - 1 - i];
                  if(!gi2.IsAdministrative()) {
                    b = false;
                    vT = gi2.GetTangent(1.0);
                    vT.Norm();
                  }
                  i++;
                }
              }
            }
            // A pending jump restarts the search from the first word on the next call.
            if(iJumptoLine >= 0)
              iLn = 0;
            return false;
        }

        /// <summary>
        /// Positive values set acceleration, negative values set deceleration to their magnitude,
        /// and zero clears both. Returns false when the magnitude is below 0.0001, after the value
        /// has already been stored.
        /// </summary>
        bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue) {
          if(fValue > 0.0) {
            adAcc[byAddAxInArr] = fValue;
            if(fValue < g_fSMC_CNC_EPS_RELUCTANT) {
              return false;
            }
          }
          else if(fValue < 0.0) {
            adDec[byAddAxInArr] = -fValue;
            if( -fValue < g_fSMC_CNC_EPS_RELUCTANT) {
              return false;
            }
          }
          else {
            adAcc[byAddAxInArr] = 0.0;
            adDec[byAddAxInArr] = 0.0;
          }
          return true;
        }

        /// <summary>
        /// Loads gi with the next object number, the leading word's source line, the marks, the
        /// saved start and current destination positions, aux bits, profiles, feeds and plane. The
        /// P parameters are zeroed and the length reset, so each motion case sets MOVTYP and its
        /// parameters afterwards.
        /// </summary>
        private void SMC_NewObject() {
          iObjNo++;
          gi.OBJ_NR = iObjNo;
          gi.SOURCELINE_NR = GetWord._iSourceLine;
          gi.INTERN_MARK = (ushort) iMark;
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
          adF.CopyTo(gi.VELADDAX, 0);
          adAcc.CopyTo(gi.ACCADDAX, 0);
          adDec.CopyTo(gi.DECADDAX, 0);
          gi.TOOLRADIUS = dD;
          gi.LENGTH = 0.0;
          for(int c = 0; c != gi.P.Length; c++) {
            gi.P[c] = 0.0;
          }
          gi.MODE_3D = b3DMode;
          gi.vN = v3DN;
          gi.vX = v3DX;
          gi.vY = v3DY;
        }

        /// <summary>
        /// Returns the plane mode, G90/G91, G98/G99, offsets (A, B and C as 0) and plane axes in
        /// the same form that AddToQueue records.
        /// </summary>
        public DecoderState GetState() {
          return new DecoderState(b3DMode, iAR == 0 ? GMode.Abs : GMode.Rel, iIJAR == 0 ? GMode.Abs : GMode.Rel, NewPosInfo(dXO, dYO, dZO, 0.0, 0.0, 0.0, dPO, dQO, dUO, dVO, dWO, 7), v3DX, v3DY, v3DN);
        }

         static Vector3 V3(double x, double y, double z) { return new Vector3(x, y, z); }

         /// <summary>
         /// Variable words are looked up and rounded through ToInt; other words give their own
         /// value.
         /// </summary>
         int GetIValue() {
           if (GetWord.Type == GVType.VAREXP) return ToInt(LookupVar(GetWord.VarExp));
           return GWord.GetIValue(GetWord);
         }

         double GetDValue() {
           if (GetWord.Type == GVType.VAREXP) return LookupVar(GetWord.VarExp);
           return GWord.GetDValue(GetWord);
         }

         /// <summary>
         /// The name is upper-cased before the lookup, so the dictionary needs upper-case keys
         /// unless its comparer ignores case; a missing name throws.
         /// </summary>
         double LookupVar(string stVarExp) {
           string stName = stVarExp.ToUpperInvariant();
           if (!_offlineVars.ContainsKey(stName)) {
             string msg = string.Format(Strings.Dec_VarNotFound_1, stName);
             throw new Exception(msg);
           }
           return _offlineVars[stName];
         }
         
         /// <summary>
         /// Rounds to nearest with ties to even (2.5 gives 2, 3.5 gives 4), then throws
         /// OverflowException outside the Int32 range instead of casting.
         /// </summary>
         static int ToInt(double d) {
          double truncated = Math.Round(d);
          if(truncated < Int32.MinValue || truncated > Int32.MaxValue)
            throw new OverflowException(Strings.Dec_IntOverflow);
          return (int)truncated;
         }

    }
}
