/*
 * Turns a list of parsed G-code words into path objects for an Elrevia CNC queue. Each
 * CyclicAction call finds the next block, which runs from a '*' or 'N' word to the next one. It
 * reads the block's words from last to first and updates modal state held in fields: positions,
 * zero offsets, feeds, the working plane, marks and switch slots. It then appends either one
 * administrative object or one or more movement objects (line, arc pieces, spline, polar move,
 * corner) to the shared queue via SMC_NewObject and AddToQueue, and adjusts neighbouring spline
 * tangents. The caller constructs the decoder once and calls CyclicAction until it returns true;
 * ErrorNumber then tells whether decoding ended normally or with an error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor {
    /// <summary>G-Code <see cref="IDecoder"/> for Elrevia CNC (version 3.5.7.0)</summary>
    public class Decoder_357x : IDecoder {
        #region "Defines"

        /// <summary>[CNC] Kontur Arbeitsraumschutz aus (siehe CNC_WRParam, PathMark)</summary>
        public static readonly ushort CNCGO_WR_OFF = 0x0001;

        /// <summary>[CNC] Kontur Arbeitsraumschutz links/aussen (siehe CNC_WRParam, PathMark)</summary>
        public static readonly ushort CNCGO_WR_LEFT = 0x0002;

        /// <summary>[CNC] Kontur Arbeitsraumschutz rechts/innen (siehe CNC_WRParam, PathMark)</summary>
        public static readonly ushort CNCGO_WR_RIGHT = 0x0004;

        /// <summary>[CNC] Arbeitsebenen/Raumschutz aus (siehe PathMark)</summary>
        public static readonly ushort CNCGO_SRP_OFF = 0x0008;

        /// <summary>[CNC] Arbeitsebene ein (siehe PathMark)</summary>
        public static readonly ushort CNCGO_SP_ON = 0x0010;

        /// <summary>[CNC] Restebene ein (siehe PathMark)</summary>
        public static readonly ushort CNCGO_RP_ON = 0x0020;

        /// <summary>[CNC] Geschwindigkeitsbegrenzung aus (siehe PathMark)</summary>
        public static readonly ushort CNCGO_AVL_OFF = 0x0040;

        /// <summary>[CNC] Geschwindigkeitsbegrenzung ein (siehe PathMark)</summary>
        public static readonly ushort CNCGO_AVL_ON = 0x0080;

        /// <summary>[CNC] Faktor für Krümmungsmittelpunktslinien. Parameter: Faktor</summary>
        public static readonly double KARD_SPL_LAMBDA = 1.0;

        /// <summary>[CNC] Epsilon für die Verzögerung</summary>
        public static readonly double g_fSMC_CNC_EPS_RELUCTANT = 1.0E-04;
        /// <summary>[CNC] Epsilon (Vergleichsgenauigkeit)</summary>
        public static readonly double g_fSMC_CNC_EPS = 1.0E-06;

        /// <summary>[CNC] Beschleunigung oder Verzögerung zu klein</summary>
        public static readonly ushort SMC_DEC_ACC_TOO_LITTLE = 1200;

        /// <summary>[CNC] Verzögerung zu klein</summary>
        public static readonly ushort SMC_DEC_RET_TOO_LITTLE = 1201;

        /// <summary>[CNC] Outputqueue beim Generieren leergelaufen</summary>
        public static readonly ushort SMC_DEC_OUTQUEUE_RAN_EMPTY = 1202;

        /// <summary>[CNC] Sprung zu nicht vorhandener Zeilennummer</summary>
        public static readonly ushort SMC_DEC_JUMP_TO_UNKNOWN_LINE = 1203;

        /// <summary>[CNC] 3D Modus, Objekt nicht unterstützt</summary>
        public static readonly ushort SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED = 1205;

        /// <summary>[CNC] Negative Periodenangabe bei Modulo-Kreis</summary>
        public static readonly ushort SMC_DEC_NEGATIVE_PERIOD = 1206;

        /// <summary>[CNC] Periodenangabe für eine Dimension übertragen und AU = {0}, BV = {1} oder CW = {2} empfangen</summary>
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_AU = 1207;

        /// <summary>[CNC] Periodenangabe für eine Dimension übertragen und AU = {0}, BV = {1} oder CW = {2} empfangen</summary>
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_BV = 1208;

        /// <summary>[CNC] Periodenangabe für eine Dimension übertragen und AU = {0}, BV = {1} oder CW = {2} empfangen</summary>
        public static readonly ushort SMC_DEC_DIMENSIONS_EXCLUSIVE_CW = 1209;

        /// <summary>[CNC] Beschleunigung, Verzögerung oder Geschwindigkeit nicht positiv</summary>
        public static readonly ushort SMC_CV_ACC_DEC_VEL_NONPOSITIVE = 1100;

        /// <summary>Number of path dependent switch points per object</summary>
        private static readonly int MAX_IPOSWITCHES = 3;

        // used axes (PosInfo.AUXDATA)
        private const ushort aux_used_x = 0x0001;
        /// <summary>
        /// Each axis owns one bit; the bits are combined in wAuxData and written into the AUXDATA
        /// of both positions of every object, and CyclicAction keeps the A/U, B/V and C/W pairs
        /// mutually exclusive.
        /// </summary>
        private const ushort aux_used_y = 0x0002;
        private const ushort aux_used_z = 0x0004;
        private const ushort aux_used_a = 0x0008;
        private const ushort aux_used_b = 0x0010;
        private const ushort aux_used_c = 0x0020;
        private const ushort aux_used_p = 0x0040;
        private const ushort aux_used_q = 0x0080;
        private const ushort aux_used_u = 0x0100;
        private const ushort aux_used_v = 0x0200;
        private const ushort aux_used_w = 0x0400;

        // movement types (MOVTYP)
        private const short MC_LINEAR_ABS = 1;
        /// <summary>
        /// Values written to MOVTYP. Spline types 5 and 10 equal the G numbers G5 and G10, which
        /// lets the spline code compare iG with MOVTYP directly; the polar moves store the G number
        /// 8 or 9 itself as MOVTYP.
        /// </summary>
        private const short MC_CIRC_CLW = 2;
        private const short MC_CIRC_CCLW = 3;
        private const short MC_SPLINE = 5;
        private const short MC_SPLINE_3D = 10;
        private const short MC_PTP_ABS = 100;
        private const short MC_LINEAR_Z = 101;
        private const short MC_M_JOGGING = 102;
        private const short MC_M_IGNORE = 120;

        /// <summary>
        /// Arc sense passed to CreateCircle: G2 maps to CLW and G3 to CCLW, and CreateCircle turns
        /// it into a sign of -1 or +1 for angle arithmetic.
        /// </summary>
        private enum ArcDir {
            CLW = 0,
            CCLW = 1,
        }
        #endregion

        #region "Private fields"

        // last CNC Sentence number which was current (not parking postion)
        private int iSentenceNumber;
        private int i;
        /// <summary>current decoder line</summary>
        private int iL;
        /// <summary>next decoder line</summary>
        private int iLn;

        // CNC parameters
        private double dX, dY, dZ; // axis in absolute terms [mm] or [rad]
        private double dA, dB, dC; // positions in degrees [°]
        private double dI, dJ;
        private double dR;
        private double dP, dQ, dU, dV, dW; // additional axes
        private double dF; // velocity [mm/s] or [rad/s]
        private double dD; // radius compensation
        private double dAcc, dDec; // acceleration and deceleration
        /// <summary>
        /// Values at the start of the current block. CyclicAction copies the current values here at
        /// the beginning of each call, except after an administrative block, so every object starts
        /// where the previous movement ended.
        /// </summary>
        private double dXa, dYa, dZa; // last position
        /// <summary>
        /// Position one block further back than dXa; the cubic spline code forms the tangent at the
        /// previous point from the direction dXaa to dX.
        /// </summary>
        private double dXaa, dYaa, dZaa;
        private double dAa, dBa, dCa; // last position in degrees (360°-limited)
        private double dUa, dVa, dWa; // last position additional axes
        private double dPa, dQa, dDa; // last position
        /// <summary>
        /// Zero-point offsets that absolute coordinates (G90) add to the programmed value; G53
        /// clears them, G54 to G56 set them, and AddToQueue records them in each object's
        /// attribute.
        /// </summary>
        private double dXO, dYO, dZO;
        private double dAO, dBO, dCO; // position offset in degrees [°]
        private double dPO, dQO, dUO, dVO, dWO; // additional axes offset
        private double dK, dT;

        private int iG;
        private int iSt;   // status 0: first obj, 1: spline, -1: last obj was not a spline
        private int iSpl;   // queue entries in current spline
        private int iM;
        /// <summary>
        /// 0 means absolute and 1 incremental. The value is used as a multiplier, e.g. dX = dX*iAR
        /// + word + dXO*(1-iAR): with 1 the word is added to the previous value, with 0 the offset
        /// is added instead.
        /// </summary>
        private int iAR, iIJAR;

        private ushort wAuxData;   // used axes of additional axes
        private ushort wSProfile;  // sprofile
        /// <summary>
        /// Bit set of CNCGO_* flags for the active G41/G42, G51/G52 and G61 modes; SMC_NewObject
        /// copies it into INTERN_MARK and most movement cases reset it to 0 after queueing.
        /// </summary>
        private int iMark;
        /// <summary>
        /// Bit image changed by G70/G71: an L value from 4 to 12 selects bit L-4, e.g. L6 is bit 2;
        /// SMC_NewObject copies it into INTERN_MARK2.
        /// </summary>
        ushort wMark2;

        /// <summary>
        /// Per-axis velocity, acceleration and deceleration; index 0 comes from the constructor
        /// arguments, the others from the special address letters, and SMC_NewObject copies all
        /// eight entries into every object.
        /// </summary>
        private double[] adF = new double[8];
        private double[] adAcc = new double[8];
        private double[] adDec = new double[8];

        /// <summary>
        /// Up to MAX_IPOSWITCHES switch points per block: iH holds H values, dOo O distances and dL
        /// L values. iHM is the slot being filled, and bit n of dwOorL tells whether slot n uses
        /// its L value instead of its O value.
        /// </summary>
        private double[] dOo = new double[MAX_IPOSWITCHES];
        private double[] dL = new double[MAX_IPOSWITCHES];
        private int[] iH = new int[MAX_IPOSWITCHES];
        private int iHM;
        private ulong dwOorL;

        /// <summary>
        /// Period per additive axis. Indexes 0 to 2 (A, B, C) and 5 to 7 (U, V, W) exclude each
        /// other pairwise. A positive period used in absolute mode makes SMC_CalcSetPosAddAxis take
        /// the shorter way to the target.
        /// </summary>
        private double[] adPeriodAddAx = new double[8];

        /// <summary>
        /// vT is the end tangent of the last non-administrative queued object and becomes the start
        /// tangent of a following spline; vD is scratch for a spline's end tangent.
        /// </summary>
        private Vector3 vD;
        private Vector3 vT;
        private Vector2 v, v2D;

        /// <summary>
        /// gi is the template object that SMC_NewObject fills and the movement code completes;
        /// AddToQueue stores clones, so gi can be reused for the next object. gi2 points at objects
        /// already in the queue, which are edited in place.
        /// </summary>
        private IGeoInfo gi;
        private IGeoInfo gi2;

        /// <summary>
        /// Set when the block holds a word that leads to an object (axis, I/J/K, R, T, H or a
        /// motion G code) and cleared by an M word or a setup G code. Words are read backwards, so
        /// the leftmost of these words decides.
        /// </summary>
        private bool bKeepGCode;
        /// <summary>true if a G2/G3 arc is executed as a line</summary>
        private bool bCircLine;
        /// <summary>Angle between circle center and line start point</summary>
        private double dPhi1;
        /// <summary>Angle between circle center and line end point</summary>
        private double dPhi2;
        /// <summary>
        /// Scale factor computed by the polar-coordinate case.
        /// </summary>
        private double dist;
        private int iObjNo;

        /// <summary>
        /// Flags for the axes written in the current block. They are reset every cycle and read by
        /// G54 to G56 and by the U/V/W and A/B/C cases to handle a shared axis pair.
        /// </summary>
        private bool bA, bB, bC;
        /// <summary>
        /// True when K was given in the current block; it selects the K angle for 2D arcs and the K
        /// test of the G20 jump.
        /// </summary>
        private bool bK;
        private bool bT;
        private bool bX, bY_, bZ;
        private bool bU, bV, bW;
        private bool bP, bQ;

        private bool b;
        private bool bFirstObject;
        private bool bObjectFound;
        private bool bMLine;
        private int j, k;
        private double d;
        /// <summary>
        /// Block number sought after a G20 jump, or -1 when no jump is pending.
        /// </summary>
        private int iJumptoLine;
        /// <summary>
        /// Value set by G36 and increased by G37 from the rounded D value; G20 tests it when no K
        /// is given.
        /// </summary>
        private short iImplVar;
        /// <summary>
        /// Number of objects AddToQueue appended during the current block. It is used to find the
        /// first of them and to spread switch points over all of them.
        /// </summary>
        private int iAddedObjects;
        /// <summary>
        /// Sum of the lengths of the arc pieces queued for a K/T arc; 0 for all other objects.
        /// </summary>
        private double dCompleteLength;
        private bool bOverwriteVel, bOverwriteAcc, bOverwriteDec;
        private double dFactor;
        private bool b3DMode;
        private double dCircleAngle;
        /// <summary>
        /// When set, a block whose opening word has a negative value is skipped.
        /// </summary>
        private bool bStepSuppress;
        /// <summary>
        /// True after an administrative block, so the next call does not shift current values into
        /// the last position.
        /// </summary>
        private bool bLastObjectWasAdministrative;

        /// <summary>current word</summary>
        private GWord GetWord;

        /// <summary>error number of the decoder</summary>
        private ushort wErrorID;

        /// <summary>
        /// Shared list owned by the caller. The decoder appends to it and also changes the last
        /// entries: end velocity, INTERN_MARK, spline tangents and switch data.
        /// </summary>
        private readonly List<IGeoInfo> _queue;
        /// <summary>
        /// Parsed words and other elements of the whole program; blocks are the ranges between end
        /// markers.
        /// </summary>
        private readonly List<GElem> _words;
        /// <summary>
        /// Grows in step with _queue, one attribute per queued object, so the same index refers to
        /// the same object in both lists.
        /// </summary>
        private readonly List<GAttribute> _attribs;
        /// <summary>
        /// v3DX and v3DY span the working plane and v3DN is its normal; G15 to G19 set them and
        /// SMC_NewObject copies them into each object.
        /// </summary>
        private Vector3 v3DX;
        private Vector3 v3DY;
        private Vector3 v3DN;
        private Vector3 v3D;
        private Vector3 v2;
        /// <summary>
        /// Values for variable words; LookupVar upper-cases the name before the lookup, so keys are
        /// expected in upper case.
        /// </summary>
        private readonly Dictionary<string, double> _offlineVars;

        /// <summary>
        /// Builds a PosInfo with the sixth additional axis set to 0; used for the offset records,
        /// where A, B and C are passed as 0.
        /// </summary>
        private static PosInfo NewPosInfo(double x, double y, double z, double a,
    double b, double c, double a1, double a2, double a3, double a4, double a5,
    ushort usAuxData)
        {
            return new PosInfo(x, y, z, a, b, c, a1, a2, a3, a4, a5, 0, usAuxData);
        }

        #endregion

        /// <summary>Constructor</summary>
        public Decoder_357x(List<IGeoInfo> queue, List<GAttribute> attribs, List<GElem> words,
            DecoderArgs args, bool bStepSuppression, Dictionary<string, double> offlineVars) {
            // The lists are kept as given and are filled by CyclicAction. args.StartPos becomes
            // the current position, and since CyclicAction copies current into last position at
            // its start, the first object starts at args.StartPos.
            _queue = queue;
            _words = words;
            _attribs = attribs;
            v3DX = new Vector3(1, 0, 0);
            v3DY = new Vector3(0, 1, 0);
            v3DN = new Vector3(0, 0, 1);
            v3D = new Vector3(0, 0, 0);
            v2 = new Vector3(0, 0, 0);

            iSentenceNumber = 0;
            iL = 0;
            iLn = 0;
            dF = args.DefaultVel;
            dD = 0;
            dAcc = args.DefaultAcc;
            dDec = args.DefaultDec;

            // Only index 0 of the per-axis arrays takes the default values; indexes 1 to 7 stay 0
            // until an address letter sets them.
            adF[0] = args.DefaultVelFF;
            adAcc[0] = args.DefaultAccFF;
            adDec[0] = args.DefaultDecFF;

            b3DMode = args.Use3DMode;

            adPeriodAddAx[0] = 0;

            // This loop and the one below use the shared field i as counter.
            for (i = 1; i < 8; i++) {
                adF[i] = 0;
                adAcc[i] = 0;
                adDec[i] = 0;
                adPeriodAddAx[i] = 0;
            }

            dXa = dYa = dZa = dXaa = dYaa = 0;
            dAa = dBa = dCa = 0;
            dUa = dVa = dWa = dPa = dQa = dDa = 0;

            for (i = 0; i < MAX_IPOSWITCHES; i++) {
                dOo[i] = 0;
                dL[i] = 0;
                iH[i] = 0;
            }

            // No motion G code yet, so blocks with coordinates but without any G word match no
            // movement case and queue nothing.
            iG = -1;
            iSt = 0;
            iSpl = 0;
            iM = 0;
            iAR = 0;
            // Coordinates start absolute (iAR 0) while arc centres start incremental (iIJAR 1).
            iIJAR = 1;
            wAuxData = 0;
            wSProfile = 0;
            vT = new Vector3(0, 0, 0);
            vD = new Vector3(0, 0, 0);
            v2D = new Vector2(0, 0);
            v = new Vector2(0, 0);
            bKeepGCode = false;
            bCircLine = false;
            dPhi1 = 0;
            dPhi2 = 0;
            dist = 0;
            iObjNo = 0;
            bK = true;
            dwOorL = 0;
            iHM = -1;
            wMark2 = 0;
            b = false;
            bFirstObject = bObjectFound = bMLine = false;

            j = k = 0;
            d = 0;
            iJumptoLine = -1;
            iImplVar = -1;
            iAddedObjects = 0;
            dCompleteLength = 0;
            bOverwriteVel = bOverwriteAcc = bOverwriteDec = false;
            dFactor = 0;
            // A fresh template; SMC_NewObject overwrites its fields for each object.
            gi = new GeoInfo();
            gi2 = null;
            GetWord = null;
            wErrorID = 0;

            // The start position is the current position, not the last one, so the first block's
            // shift makes it the start of the first object.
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

            // Only the flag is stored; CyclicAction tests it against the opening word of each
            // block.
            bStepSuppress = bStepSuppression;
            bLastObjectWasAdministrative = false;

            _offlineVars = offlineVars;
        }

        #region Decoder implementation (error, cycle, create circle, add to queue, null start, get decoder status, vector factory)

        /// <inheritdoc />
        public ushort ErrorNumber { get { return wErrorID; } }

        /// <inheritdoc />
        public int CurrentLine { get { return GetWord == null ? -1 : GetWord._iSourceLine; } }

        /// <inheritdoc />
        public int CurrentColumn { get { return GetWord == null ? 0 : GetWord._iColumnNumber; } }

        /// <inheritdoc />
        public int CurrentWordLen { get { return GetWord == null ? 0 : GetWord._iLength; } }

        /// <summary>
        /// Builds the G2/G3 arc from start point vA and chord vD in plane coordinates, with dP4 and
        /// dP5 the start and the change of the coordinate out of the plane. It finds the centre
        /// from R or from I/J, stores centre, radius and start angle in gi, queues one piece per
        /// full 360° of a K/T angle, then queues the remaining part. At the end gi is reloaded from
        /// the first piece queued for this block.
        /// </summary>
        private void CreateCircle(Vector2 vA, Vector2 vD, double dP4, double dP5, ArcDir dir) {
            // dDir = -1 clock-wise (CLW), +1 counter-clock-wise (CCLW), for operations on angles
            double dDir = dir == ArcDir.CLW ? -1 : 1;
            double s;
            double dLastStartAng;
            double dLastDestAng;

            // Chord length between start and end point; the R branch divides by it.
            s = vD.Length();

            Vector2 vCenter = new Vector2(0, 0);
            // R branch: the arc is the shorter one through both points, as the centre offset below
            // shows.
            if (dR > 0) { // CR is configured...
                // r = sqrt(x² + y²)/(2 sin(phi/2))
                //		 = e/(2 sqrt(1-cos²(phi/2)))
                //     with e = sqrt(x² + y²)
                dPhi1 = Math.Acos(Math.Min(1, s / (2.0 * dR)));
                // The centre lies on the chord's perpendicular bisector at distance
                // R·sin(acos(s/2R)), which is sqrt(R²-(s/2)²); dDir puts it left of the chord for
                // CCLW and right for CLW. Example: vA (0,0), vD (2,0), R 2, CCLW gives centre (1,
                // 1.732). Math.Min clamps a chord longer than the diameter to the midpoint.
                vCenter.x = vA.x + vD.x / 2.0 - dDir * vD.y * Math.Sin(dPhi1) * dR / s;
                vCenter.y = vA.y + vD.y / 2.0 + dDir * vD.x * Math.Sin(dPhi1) * dR / s;
            } else {
                // we have CT; finding the center given I,J, and
                // the endpoints is not possible if P0, P1 and (I,J)
                // are collinear (or nearly, as a human might type it).
                // In this case, we consider the center (I,J) to be the
                // "center of extension" of vector P0-P1, i.e. the radius
                // is the distance of (I,J) to the midpoint of P0-P1.
                Vector2 vI = new Vector2(dI, dJ);
                // (dI, dJ) is already absolute here, as CyclicAction added the last position or
                // the offset. m is the chord midpoint and ab the unit chord direction.
                Vector2 m = vA + .5 * vD;
                Vector2 ab = vD.Normalized();
                // Moves (I,J) along the chord direction onto the perpendicular bisector, so both
                // end points are equally far from the centre. Example: vA (0,0), vD (2,0), I/J
                // (0.9, 1) gives centre (1, 1).
                vCenter = vI + ab.ScalProd(m - vI) * ab;
            }

            // calculate (internal) radius...
            dPhi1 = MathU.fmod((Math.Atan2(vA.y - vCenter.y, vA.x - vCenter.x)) / Math.PI * (180), 360);
            // The radius is measured from the centre found above, so it replaces the programmed R.
            // The start angle computed just before is in degrees.
            dR = Math.Sqrt(Math.Pow(vA.y - vCenter.y, 2) + Math.Pow(vA.x - vCenter.x, 2));

            ((IGeoData)gi).MOVTYP = (short)(dir == ArcDir.CLW ? MC_CIRC_CLW : MC_CIRC_CCLW);
            // P1/P2 hold the centre, P3 the radius, P4 the start of the out-of-plane coordinate
            // and P5 its change over the arc.
            gi.P1 = vCenter.x;
            gi.P2 = vCenter.y;
            gi.P3 = dR;
            gi.P4 = dP4;
            gi.P5 = dP5;
            ((IGeoData)gi).T1 = dPhi1;

            // offset of the remaining axes per full revolution
            PosInfo circMove = null;
            // For a K/T angle, circMove is the displacement of one full revolution: the whole
            // displacement scaled by 360/angle, with X and Y zeroed because a full turn returns to
            // the same plane point. Example: 720° and a Z change of 10 give 5 per turn.
            if (dCircleAngle > 0) {
                circMove = (gi.DEST_POS - gi.START_POS) * (360 / dCircleAngle);
                circMove.X = circMove.Y = 0;
            }

            // build circle
            PosInfo SP = new PosInfo(gi.START_POS);
            PosInfo EP = gi.DEST_POS;
            // Arc length over the whole programmed angle, R·angle·π/180; e.g. R 10 and 720° give
            // about 125.66.
            double dCLength = dR * dCircleAngle / 180 * Math.PI; // complete circle length
            // The total out-of-plane change is kept here, because gi.P5 is rewritten per piece.
            d = gi.P5;
            // Whole revolutions, truncated: 900° gives two full pieces plus a 180° remainder. For
            // an R or I/J arc dCircleAngle is 0, so no piece is made here.
            int iCycles = (int)Math.Truncate(dCircleAngle / 360);
            for (i = 1; i <= iCycles; i++) {
                // Each full piece gets its share of the total change; e.g. a change of 10 over
                // 900° gives 4 per revolution.
                gi.P5 = d * 360 / dCircleAngle;
                ((IGeoData)gi).T2 = dDir * 360; // internal angle

                // build circular path
                gi.DEST_POS = gi.START_POS + circMove;
                gi.CalcLength();
                gi.CalcDestPoint();

                // interpolate orientation axes
                if (((SP.AUXDATA | EP.AUXDATA) & aux_used_a) != 0) {
                    // For each of A, B and C in use, the matching slot (A3, A4 or A5) is
                    // interpolated with GeoHelpers.GetOrientationAxisVel at the fractions
                    // (i-1)·360/angle and i·360/angle of the whole arc. The values are scaled up
                    // by the full arc length before the call and back down after.
                    dLastStartAng = (i - 1) * 360 / dCircleAngle; // [-] alter Winkel
                    dLastDestAng = i * 360 / dCircleAngle; // [-] neuer Winkel
                    gi.START_POS.A3 = GeoHelpers.GetOrientationAxisVel(dLastStartAng, SP.AA, EP.AA, SP.A3 * dCLength, EP.A3 * dCLength) / dCLength;
                    gi.DEST_POS.A3 = GeoHelpers.GetOrientationAxisVel(dLastDestAng, SP.AA, EP.AA, SP.A3 * dCLength, EP.A3 * dCLength) / dCLength;
                }
                if (((SP.AUXDATA | EP.AUXDATA) & aux_used_b) != 0) {
                    dLastStartAng = (i - 1) * 360 / dCircleAngle; // [-] alter Winkel
                    dLastDestAng = i * 360 / dCircleAngle; // [-] neuer Winkel
                    gi.START_POS.A4 = GeoHelpers.GetOrientationAxisVel(dLastStartAng, SP.BB, EP.BB, SP.A4 * dCLength, EP.A4 * dCLength) / dCLength;
                    gi.DEST_POS.A4 = GeoHelpers.GetOrientationAxisVel(dLastDestAng, SP.BB, EP.BB, SP.A4 * dCLength, EP.A4 * dCLength) / dCLength;
                }
                if (((SP.AUXDATA | EP.AUXDATA) & aux_used_c) != 0) {
                    dLastStartAng = (i - 1) * 360 / dCircleAngle; // [-] alter Winkel
                    dLastDestAng = i * 360 / dCircleAngle; // [-] neuer Winkel
                    gi.START_POS.A5 = GeoHelpers.GetOrientationAxisVel(dLastStartAng, SP.CC, EP.CC, SP.A5 * dCLength, EP.A5 * dCLength) / dCLength;
                    gi.DEST_POS.A5 = GeoHelpers.GetOrientationAxisVel(dLastDestAng, SP.CC, EP.CC, SP.A5 * dCLength, EP.A5 * dCLength) / dCLength;
                }

                // add circle to queue, increment total length
                AddToQueue(gi);
                dCompleteLength += ((IGeoData)gi).LENGTH;

                // prepare next splice
                gi.P4 += gi.P5;
                gi.START_POS = gi.DEST_POS;
            }

            // Absolute end point of the arc in plane coordinates.
            Vector2 vB = new Vector2(vA.x, vA.y);
            vB.Add(vD);

            // K/T remainder: the destination takes the programmed Z and additional axes, the sweep
            // is the angle left after the full turns, and P5 gets its share. Example: 900° and a
            // change of 10 give a 180° remainder with P5 = 10·180/900 = 2, so 4 + 4 + 2 add up to
            // 10.
            if (dCircleAngle > 0) {
                gi.DEST_POS = new PosInfo(gi.DEST_POS.X, gi.DEST_POS.Y, dZ, dA, dB, dC, dP, dQ, dU, dV, dW, gi.DEST_POS.A6, gi.DEST_POS.AUXDATA);
                dPhi2 = dDir * MathU.fmod(dCircleAngle, 360);
                gi.P5 = d * dDir * dPhi2 / dCircleAngle;
            } else {
                // dPhi2 is the arc angle for the remaining part of the circle from vB
                dPhi2 = MathU.fmod((Math.Atan2(vB.y - vCenter.y, vB.x - vCenter.x)) / Math.PI * (180) - (dPhi1), 360);
                if (dir == ArcDir.CLW) dPhi2 = dPhi2 - 360;  // reverse calculated angle

                // Start and end at the same angle means a full circle in the direction of travel.
                if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                    dPhi2 = dDir * 360;
            }
            ((IGeoData)gi).T2 = dPhi2;
            // A zero sweep queues no remainder; e.g. exactly 720° leaves fmod 0, so only the two
            // full pieces are queued. Only the K/T path adds to dCompleteLength; for an R or I/J
            // arc it stays 0 and CyclicAction uses the queued piece's own length instead.
            if (dPhi2 != 0) {
                // build circular path
                gi.CalcLength();
                if (dCircleAngle > 0) {
                    gi.CalcDestPoint();
                    dCompleteLength += ((IGeoData)gi).LENGTH;
                }
                AddToQueue(gi);
            }

            // Last position is here so that Z-modification remains in past.
            if (dCircleAngle > 0) {
                dX = gi.DEST_POS.X;
                dY = gi.DEST_POS.Y;
                dZ = gi.DEST_POS.Z;
            }

            // continue with a copy of the first queued circle segment
            gi = (IGeoInfo)_queue[_queue.Count - iAddedObjects].Clone();
        }

        /// <summary>
        /// Appends a clone of gi to the queue and a matching GAttribute built from the block's
        /// words, the current absolute/incremental modes and the zero-point offsets, so _queue and
        /// _attribs stay index-aligned. Each call counts in iAddedObjects.
        /// </summary>
        private void AddToQueue(IGeoInfo gi) {
            _queue.Add(gi.Clone());
            var def = new List<GElem>();
            // Collects the words from the block's opening marker up to the next marker
            // (exclusive); all pieces of one block get the same words.
            for (int i = iL; i != iLn; i++) {
                def.Add(_words[i]);
            }
            var attrib = new GAttribute(((IGeoData)gi).SOURCELINE_NR, (GMode)iAR, (GMode)iIJAR, NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, (ushort)(aux_used_x | aux_used_y | aux_used_z)), def);
            _attribs.Add(attrib);
            iAddedObjects++;
        }

        /// <summary>
        /// A block starts at a '*' word or an 'N' word; comments and other non-word elements never
        /// end a block.
        /// </summary>
        private static bool IsEndMarker(GElem gc) {
            GWord gw = gc as GWord;
            return gw != null &&
                (gw.Address == '*' || // new NC-block
                gw.Address == 'N'); // block-number
        }

        /// <summary>Calculate an additive axis</summary>
        /// <param name="dLastValue">old value</param>
        /// <param name="dOffset">additive value</param>
        /// <param name="dModulo">Modulo, otherwise 0</param>
        private double SMC_CalcSetPosAddAxis(double dLastValue, double dOffset, double dModulo) {
            // With iAR 1 the word is added to the last value; with iAR 0 the target is the word
            // plus the offset.
            double dValue = dLastValue * iAR + GetDValue() + dOffset * (1 - iAR);
            if (dModulo > 0 && iAR == 0) { // if add axis with modulo
                // Modulo axis in absolute mode: a difference of more than half a period is turned
                // the other way. Example: last 10, word 350, period 360: the difference 340
                // becomes -20 and the result is -10, not 350.
                double dDiff = MathU.fmod(dValue - dLastValue, dModulo);

                // take the shorter way to the target position
                if (dDiff > dModulo / 2) dDiff -= dModulo;

                return dDiff + dLastValue;
            }
            return dValue;
        }

        /// <inheritdoc />
        public bool CyclicAction() {
            // The shift is skipped after an administrative block, so dXaa keeps the position from
            // before the last movement block, which the spline tangent needs.
            if (!bLastObjectWasAdministrative) {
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
            // I, J, R, K and T are not modal and start at 0 in every block.
            dI = dJ = dR = dK = dT = 0;
            // Switch slots are filled from slot 0 in each block.
            iHM = 0;
            dwOorL = 0;
            dCompleteLength = 0;

            bA = bB = bC = false;
            bK = false;
            bT = false;
            bX = bY_ = bZ = false;
            bP = bQ = false;
            bU = bV = bW = false;

            for (i = 0; i < MAX_IPOSWITCHES; i++) {
                iH[i] = 0;
            }

            iAddedObjects = 0;
            bKeepGCode = false;
            bMLine = false;

            // Scanning continues right after the previous block, or from the first word when a
            // jump reset iLn to 0.
            iL = iLn;

            string vStr = null; // variable string
            bool bMWordInBlock = false;
            GetWord = null;

            // jump to IdentifyNewObject:
            while (iL != _words.Count && !IsEndMarker(_words[iL]))
                iL++;

            // Words before the first marker are skipped. GetWord becomes the marker word that
            // opens the block; for an 'N' block that is the number word.
            if (iL != _words.Count)
                GetWord = _words[iL] as GWord;

            // End of input or a '*' marker ends decoding with true: with
            // SMC_DEC_JUMP_TO_UNKNOWN_LINE if a G20 target was never found, otherwise after
            // setting the last queued object's end velocity to 0 so the path stops there.
            if (iL == _words.Count || GetWord.Address == '*') {
                if (iJumptoLine >= 0) {
                    wErrorID = SMC_DEC_JUMP_TO_UNKNOWN_LINE;
                    return true;
                }

                if (_queue.Count > 0) {
                    gi2 = _queue[_queue.Count - 1];
                    ((IGeoData)gi2).VEL_END = 0;
                }

                return true;
            }

            // Finds the block end and notes whether the block holds an M word, which changes how O
            // is read.
            iLn = iL + 1;
            while (iLn != _words.Count && !IsEndMarker(_words[iLn])) {
                var gWord = _words[iLn] as GWord;
                if (gWord != null && gWord.Address == 'M')
                    bMWordInBlock = true;
                iLn++;
            }

            // jumping to line in words
            if (iJumptoLine >= 0) {
                if (GHelpers.ReadSentenceNumber(GetWord) != iJumptoLine)
                    return false;
                iJumptoLine = -1;
            }

            // Reads the value of the block's opening word; a negative value with step suppression
            // on skips the whole block.
            if (GetIValue() < 0 && bStepSuppress)
                return false;

            bool bIsReg = false;
            // Words are read from last to first. For repeated settings the leftmost word is
            // applied last and wins, and a mode word such as G91 or G16 affects only the words to
            // its left, since the words to its right were read before it.
            for (i = iLn - 1; i >= iL; --i) {
                GetWord = _words[i] as GWord;
                if (GetWord == null) continue; // ignore comments/control chars
                switch (GetWord.Address) {
                    case 'A': {
                            // A and U exclude each other in wAuxData; B/V and C/W below follow the
                            // same pattern.
                            wAuxData |= aux_used_a; // allow additive axis movement in movement queue
                            wAuxData &= unchecked((ushort)~aux_used_u);
                            // The period at index 0 belongs to A; U uses index 5.
                            dA = SMC_CalcSetPosAddAxis(dA, dAO, adPeriodAddAx[0]);

                            bA = true;
                            bKeepGCode = true;

                            // Cancel additive movement of other real axes
                            if (bU) dU = dU - dUa * iAR - dUO * (1 - iAR);
                            break;
                        }
                    case 'B': {
                            wAuxData |= aux_used_b;  // allow additive axis movement in movement queue
                            wAuxData &= unchecked((ushort)~aux_used_v);
                            dB = SMC_CalcSetPosAddAxis(dB, dBO, adPeriodAddAx[1]);

                            bB = true;
                            bKeepGCode = true;

                            // Cancel additive movement of other real axes
                            if (bV) dV = dV - dVa * iAR - dVO * (1 - iAR);
                            break;
                        }
                    case 'C': {
                            wAuxData |= aux_used_c;  // allow additive axis movement in movement queue
                            wAuxData &= unchecked((ushort)~aux_used_w);
                            dC = SMC_CalcSetPosAddAxis(dC, dCO, adPeriodAddAx[2]);

                            bC = true;
                            bKeepGCode = true;

                            // Cancel additive movement of other real axes
                            if (bW) dW = dW - dWa * iAR - dWO * (1 - iAR);
                            break;
                        }
                    case 'D': {
                            // A string D marks a register, which makes a later G36/G37 in this
                            // block do nothing; a numeric D sets the radius compensation.
                            if (GetWord.Type == GVType.STRING) {
                                bIsReg = true;
                            } else {
                                bIsReg = false;
                                dD = GetDValue();
                            }
                            break;
                        }
                    case 'E': {
                            // Positive E sets the acceleration and negative E the deceleration; a
                            // magnitude below 1e-4 stops decoding with an error. E0 takes the else
                            // branch, gives a deceleration of 0 and fails with
                            // SMC_DEC_RET_TOO_LITTLE.
                            if (GetDValue() > 0) {
                                dAcc = GetDValue();
                                if (dAcc < g_fSMC_CNC_EPS_RELUCTANT) {
                                    wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                    return true;
                                }
                            } else {
                                dDec = -GetDValue();
                                if (dDec < g_fSMC_CNC_EPS_RELUCTANT) {
                                    wErrorID = SMC_DEC_RET_TOO_LITTLE;
                                    return true;
                                }
                            }
                            break;
                        }
                    case 'F': {
                            dF = GetDValue();
                            break;
                        }
                    case 'G': {
                            switch (GetIValue()) {
                                // These G codes mark the block as producing an object; the other
                                // cases only change modal state or marks.
                                case 0: case 1: case 2: case 3:
                                case 5: case 6: case 8: case 9: case 10:
                                case 75:
                                case 92: {
                                        bKeepGCode = true;
                                        break;
                                    }
                                case 15: { // 2D-Programmierung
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
                                    }
                                // The normal comes from I, J and K read before (to the right of
                                // G16), normalised; MathU.ArbitraryAxis builds the two in-plane
                                // axes from it.
                                case 16: { // 3D-Programmierung
                                        b3DMode = true;
                                        v3DN.x = dI;
                                        v3DN.y = dJ;
                                        v3DN.z = dK;
                                        v3DN = MathU.NormalizedA(v3DN);
                                        Matrix3 mat = MathU.ArbitraryAxis(v3DN);
                                        v3DX = MathU.Col(mat, 0);
                                        v3DY = MathU.Col(mat, 1);
                                        bKeepGCode = false;
                                        break;
                                    }
                                case 17: { // 3D-Transformation in XY-Ebene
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
                                    }
                                case 18: { // 3D-Transformation in XZ-Ebene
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
                                    }
                                case 19: { // 3D-Transformation in YZ-Ebene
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
                                    }
                                case 20: {
                                        // Jumps only when no H has been read yet, slot 0 holds an
                                        // L value, and K is non-zero (or, without K, iImplVar is
                                        // non-zero). Example: G20 L100 K1 reads K, then L into
                                        // slot 0, then G20, and jumps to block 100.
                                        if ((iHM == 0) && ((dwOorL & 1) == 1)) {
                                            if ((bK && dK != 0) || (!bK && iImplVar != 0)) {
                                                // Resetting iLn at the end of the cycle makes the
                                                // next CyclicAction scan from the first word,
                                                // looking for block number iJumptoLine.
                                                iJumptoLine = (int)dL[iHM];
                                            }
                                        }
                                        bKeepGCode = false;
                                        break;
                                    }
                                case 36: case 37: {
                                        // With a D register in the block, G36/G37 is ignored.
                                        if (bIsReg)
                                            break;

                                        // G36 sets and G37 adds the rounded D value; e.g. iImplVar
                                        // 3 with G37 D2 gives 5. D must stand to the right of the
                                        // G word so it has already been read.
                                        bool bAdd = GetIValue() != 36;
                                        if (vStr != null) {
                                            throw new Exception(Strings.Dec_InvalidVariableG367);
                                        } else {
                                            Int16 temp = (Int16)Math.Round(dD);
                                            iImplVar = (Int16)(bAdd ? (iImplVar + temp) : temp);
                                        }

                                        // The D word here is a count, so the radius compensation
                                        // goes back to its value from the previous block.
                                        dD = dDa;
                                        break;
                                    }
                                case 40: {
                                        // Switching off contour protection marks the last queued
                                        // object with CNCGO_WR_OFF and removes left and right from
                                        // the mark.
                                        if (_queue.Count > 0) {
                                            gi2 = _queue[_queue.Count - 1];
                                            ((IGeoData)gi2).INTERN_MARK |= CNCGO_WR_OFF;
                                        }
                                        iMark &= ~CNCGO_WR_LEFT;
                                        iMark &= ~CNCGO_WR_RIGHT;
                                        break;
                                    }
                                case 41: {
                                        iMark |= CNCGO_WR_LEFT;
                                        iMark &= ~CNCGO_WR_RIGHT;
                                        break;
                                    }
                                case 42: {
                                        iMark |= CNCGO_WR_RIGHT;
                                        iMark &= ~CNCGO_WR_LEFT;
                                        break;
                                    }
                                case 50: {
                                        // Switching off the working and remaining planes marks the
                                        // last queued object with CNCGO_SRP_OFF.
                                        if (_queue.Count > 0) {
                                            gi2 = _queue[_queue.Count - 1];
                                            ((IGeoData)gi2).INTERN_MARK |= CNCGO_SRP_OFF;
                                        }
                                        iMark &= ~CNCGO_SP_ON;
                                        iMark &= ~CNCGO_RP_ON;
                                        break;
                                    }
                                case 51: {
                                        iMark |= CNCGO_SP_ON;
                                        break;
                                    }
                                case 52: { // Arbeitsebene 2
                                        iMark |= CNCGO_RP_ON;
                                        break;
                                    }
                                case 53: { // Programmierte Position wird als Referenzpunkt interpretiert.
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
                                    }
                                case 54: {  // Referenzpunkt als effektive Koordinaten speichern
                                        // In both modes the new offset equals the bare programmed
                                        // word, and the axis goes back to its last position, so no
                                        // motion results. Example: absolute X5 with old offset 2
                                        // gives dX 7, then dXO = 7 - 2 = 5.
                                        if (bX) {
                                            dXO = dX + (dXO - dXa) * iAR - dXO;
                                            dX = dXa;
                                        }
                                        if (bY_) {
                                            dYO = dY + (dYO - dYa) * iAR - dYO;
                                            dY = dYa;
                                        }
                                        if (bZ) {
                                            dZO = dZ + (dZO - dZa) * iAR - dZO;
                                            dZ = dZa;
                                        }
                                        if (bA) {
                                            dAO = dA + (dAO - dAa) * iAR - dAO;
                                            dA = dAa;
                                        }
                                        if (bB) {
                                            dBO = dB + (dBO - dBa) * iAR - dBO;
                                            dB = dBa;
                                        }
                                        if (bC) {
                                            dCO = dC + (dCO - dCa) * iAR - dCO;
                                            dC = dCa;
                                        }
                                        if (bP) {
                                            dPO = dP + (dPO - dPa) * iAR - dPO;
                                            dP = dPa;
                                        }
                                        if (bQ) {
                                            dQO = dQ + (dQO - dQa) * iAR - dQO;
                                            dQ = dQa;
                                        }
                                        if (bU) {
                                            dUO = dU + (dUO - dUa) * iAR - dUO;
                                            dU = dUa;
                                        }
                                        if (bV) {
                                            dVO = dV + (dVO - dVa) * iAR - dVO;
                                            dV = dVa;
                                        }
                                        if (bW) {
                                            dWO = dW + (dWO - dWa) * iAR - dWO;
                                            dW = dWa;
                                        }
                                        bKeepGCode = false;
                                        break;
                                    }
                                case 55: { // Wegenderung beim 2. Verfahren (erst Werkzeugkorrektur dann Nullpunktverschiebung).
                                        // In both modes the offset grows by the programmed word;
                                        // e.g. offset 2 and X5 give 7, and the axis stays at its
                                        // last position.
                                        if (bX) {
                                            dXO = dX + (dXO - dXa) * iAR;
                                            dX = dXa;
                                        }
                                        if (bY_) {
                                            dYO = dY + (dYO - dYa) * iAR;
                                            dY = dYa;
                                        }
                                        if (bZ) {
                                            dZO = dZ + (dZO - dZa) * iAR;
                                            dZ = dZa;
                                        }
                                        if (bA) {
                                            dAO = dA + (dAO - dAa) * iAR;
                                            dA = dAa;
                                        }
                                        if (bB) {
                                            dBO = dB + (dBO - dBa) * iAR;
                                            dB = dBa;
                                        }
                                        if (bC) {
                                            dCO = dC + (dCO - dCa) * iAR;
                                            dC = dCa;
                                        }
                                        if (bP) {
                                            dPO = dP + (dPO - dPa) * iAR;
                                            dP = dPa;
                                        }
                                        if (bQ) {
                                            dQO = dQ + (dQO - dQa) * iAR;
                                            dQ = dQa;
                                        }
                                        if (bU) {
                                            dUO = dU + (dUO - dUa) * iAR;
                                            dU = dUa;
                                        }
                                        if (bV) {
                                            dVO = dV + (dVO - dVa) * iAR;
                                            dV = dVa;
                                        }
                                        if (bW) {
                                            dWO = dW + (dWO - dWa) * iAR;
                                            dW = dWa;
                                        }
                                        bKeepGCode = false;
                                        break;
                                    }
                                case 56: { // Wegenderung beim 2. Verfahren (erst Nullpunktverschiebung dann Werkzeugkorrektur).
                                        // In both modes the new offset is the last position minus
                                        // the word. Example: last X 20 and X5 give offset 15, so
                                        // the current point then has the absolute coordinate 5.
                                        if (bX) {
                                            dXO = dXa * (1 + iAR) - dX + dXO * (1 - iAR);
                                            dX = dXa;
                                        }
                                        if (bY_) {
                                            dYO = dYa * (1 + iAR) - dY + dYO * (1 - iAR);
                                            dY = dYa;
                                        }
                                        if (bZ) {
                                            dZO = dZa * (1 + iAR) - dZ + dZO * (1 - iAR);
                                            dZ = dZa;
                                        }
                                        if (bA) {
                                            dAO = dAa * (1 + iAR) - dA + dAO * (1 - iAR);
                                            dA = dAa;
                                        }
                                        if (bB) {
                                            dBO = dBa * (1 + iAR) - dB + dBO * (1 - iAR);
                                            dB = dBa;
                                        }
                                        if (bC) {
                                            dCO = dCa * (1 + iAR) - dC + dCO * (1 - iAR);
                                            dC = dCa;
                                        }
                                        if (bP) {
                                            dPO = dPa * (1 + iAR) - dP + dPO * (1 - iAR);
                                            dP = dPa;
                                        }
                                        if (bQ) {
                                            dQO = dQa * (1 + iAR) - dQ + dQO * (1 - iAR);
                                            dQ = dQa;
                                        }
                                        if (bU) {
                                            dUO = dUa * (1 + iAR) - dU + dUO * (1 - iAR);
                                            dU = dUa;
                                        }
                                        if (bV) {
                                            dVO = dVa * (1 + iAR) - dV + dVO * (1 - iAR);
                                            dV = dVa;
                                        }
                                        if (bW) {
                                            dWO = dWa * (1 + iAR) - dW + dWO * (1 - iAR);
                                            dW = dWa;
                                        }
                                        bKeepGCode = false;
                                        break;
                                    }
                                case 60: { // AVL (Geschwindigkeit)-Begrenzung ausschalten
                                        // Switching off the speed limit marks the last queued
                                        // object with CNCGO_AVL_OFF.
                                        if (_queue.Count > 0) {
                                            gi2 = _queue[_queue.Count - 1];
                                            ((IGeoData)gi2).INTERN_MARK |= CNCGO_AVL_OFF;
                                        }
                                        iMark &= ~CNCGO_AVL_ON;
                                        break;
                                    }
                                case 61: {// AVL (Geschwindigkeit)-Begrenzung einschalten
                                        iMark |= CNCGO_AVL_ON;
                                        break;
                                    }
                                case 70: { // Bit auf 0 -> nicht zu Sensor 10 hinzufügen
                                        // Uses the L value of the current slot, which must stand
                                        // to the right of the G word; L values outside 4 to 12 are
                                        // ignored.
                                        if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12) {
                                            wMark2 &= (ushort)~(1 << ((int)dL[iHM] - 4));
                                        }
                                        break;
                                    }
                                case 71: { // Bit auf 1 -> zu Sensor 10 hinzufügen
                                        if (iHM < MAX_IPOSWITCHES && dL[iHM] >= 4 && dL[iHM] <= 12) {
                                            wMark2 |= (ushort)(1 << ((int)dL[iHM] - 4));
                                        }
                                        break;
                                    }
                                case 90: { // absolute coordinates
                                        iAR = 0;
                                        break;
                                    }
                                case 91: { // incremental coordinates
                                        iAR = 1;
                                        break;
                                    }
                                case 98: { // absolute circle center
                                        iIJAR = 0;
                                        break;
                                    }
                                case 99: { // incremental circle center
                                        iIJAR = 1;
                                        break;
                                    }
                            }
                            // iG takes every G number, modal or not, so the block's leftmost G
                            // word decides which movement case runs below.
                            iG = GetIValue();
                            break;
                        }
                    case 'H': {
                            // Stores H and moves to the next slot. Since words are read backwards,
                            // an O or L to the right of H lands in the same slot; H words beyond
                            // three slots are ignored.
                            if (iHM < MAX_IPOSWITCHES) { // Nockenwert intern speichern
                                iH[iHM] = GetIValue();
                                iHM++;
                                bKeepGCode = true;
                            }
                            break;
                        }
                    case 'I': {
                            dI = GetDValue();
                            bKeepGCode = true;
                            break;
                        }
                    case 'J': {
                            dJ = GetDValue();
                            bKeepGCode = true;
                            break;
                        }
                    case 'K': {
                            dK = GetDValue();
                            bKeepGCode = true;
                            bK = true;  // used to evaluate if K-parameter has been used
                            break;
                        }
                    case 'L': {
                            if (iHM < MAX_IPOSWITCHES) { // wenn direkt auf einen Nocken geschaltet werden soll [Bit-Image]
                                dL[iHM] = GetDValue();
                                // Bit n of dwOorL makes slot n use this absolute path distance
                                // instead of an O value.
                                dwOorL |= (uint)(1 << iHM);
                            }
                            break;
                        }
                    case 'M': {
                            // bMLine takes precedence in the branch below, so the block becomes
                            // administrative even if it also holds motion words.
                            iM = GetIValue();
                            bMLine = true;
                            bKeepGCode = false;
                            break;
                        }
                    case 'N': {
                            // Kept for every following object until another N word appears; the
                            // opening N word is read last in the block.
                            iSentenceNumber = GHelpers.ReadSentenceNumber(GetWord);
                            break;
                        }
                    case 'O': {
                            // O used for switches (Indication concerning next segment)
                            if (GetWord.Type == GVType.VAREXP) {
                                vStr = GetWord.VarExp;
                            }
                            // In a block with an M word, O sets no switch distance, but a variable
                            // O word is still kept in vStr.
                            if (bMWordInBlock == false) {
                                if (iHM < MAX_IPOSWITCHES) {  // Schaltweg intern speichern
                                    dOo[iHM] = GetDValue();
                                    // Clearing the bit makes the slot use its O distance.
                                    dwOorL &= ~(ulong)(1 << iHM);  // Bit vom Nockenwert auf 0 -> nimm Nockenwert!
                                }
                            }
                            break;
                        }
                    case 'P': {
                            wAuxData |= aux_used_p;  // allow additive axis movement in movement queue
                            // P uses period index 3 and Q uses index 4; both have no exclusive
                            // partner axis.
                            dP = SMC_CalcSetPosAddAxis(dP, dPO, adPeriodAddAx[3]);

                            bP = true;
                            bKeepGCode = true;
                            break;
                        }
                    case 'Q': {
                            wAuxData |= aux_used_q;  // allow additive axis movement in movement queue
                            dQ = SMC_CalcSetPosAddAxis(dQ, dQO, adPeriodAddAx[4]);
                            bQ = true;
                            bKeepGCode = true;
                            break;
                        }
                    case 'R': {
                            dR = GetDValue();
                            bKeepGCode = true;
                            break;
                        }
                    case 'S': {
                            // S n > 0 sets bit n-1, S -n clears bit n-1 and S0 clears all.
                            // Example: S3 sets 0x0004 and S-3 clears it again.
                            int iSProfile = GetIValue();
                            if (iSProfile < 0) {
                                wSProfile &= unchecked((ushort)~(1 << (-iSProfile - 1)));
                            } else if (iSProfile > 0) {
                                wSProfile |= (ushort)(1 << (iSProfile - 1));
                            } else {
                                wSProfile = 0;
                            }
                            break;
                        }
                    case 'T': {
                            dT = GetDValue();
                            bT = true;
                            bKeepGCode = true;
                            break;
                        }
                    case 'U': {
                            // If A was read before, U takes its bare word value and its bits are
                            // not changed; the same holds for V with B and W with C.
                            if (!bA) {
                                wAuxData |= aux_used_u;   // allow additive axis movement in movement queue
                                wAuxData &= unchecked((ushort)~aux_used_a);
                                dU = SMC_CalcSetPosAddAxis(dU, dUO, adPeriodAddAx[5]);
                            } else {
                                dU = GetDValue();
                            }

                            bU = true;
                            bKeepGCode = true;
                            break;
                        }
                    case 'V': {
                            if (!bB) {
                                wAuxData |= aux_used_v;  // allow additive axis movement in movement queue
                                wAuxData &= unchecked((ushort)~aux_used_b);
                                dV = SMC_CalcSetPosAddAxis(dV, dVO, adPeriodAddAx[6]);
                            } else {
                                dV = GetDValue();
                            }

                            bV = true;
                            bKeepGCode = true;
                            break;
                        }
                    case 'W': {
                            if (!bC) {
                                wAuxData |= aux_used_w;  // allow additive axis movement in movement queue
                                wAuxData &= unchecked((ushort)~aux_used_c);
                                dW = SMC_CalcSetPosAddAxis(dW, dWO, adPeriodAddAx[7]);
                            } else {
                                dW = GetDValue();
                            }

                            bW = true;
                            bKeepGCode = true;
                            break;
                        }
                    case 'X': {
                            wAuxData |= aux_used_x; // allow additive axis movement in movement queue
                            // Example: absolute X10 with offset 2 gives 12; incremental X10 after
                            // 12 gives 22.
                            dX = dX * iAR + GetDValue() + dXO * (1 - iAR);
                            bX = true;
                            bKeepGCode = true;
                            break;
                        }
                    case 'Y': {
                            wAuxData |= aux_used_y; // allow additive axis movement in movement queue
                            dY = dY * iAR + GetDValue() + dYO * (1 - iAR);
                            bY_ = true;
                            bKeepGCode = true;
                            break;
                        }
                    case 'Z': {
                            wAuxData |= aux_used_z; // allow additive axis movement in movement queue
                            dZ = dZ * iAR + GetDValue() + dZO * (1 - iAR);
                            bZ = true;
                            bKeepGCode = true;
                            break;
                        }

                    // Additive axis periodic
                    case '²': {
                            // Sets the period of A (index 0) used by SMC_CalcSetPosAddAxis; if U
                            // already has a period (index 5) this is an error, and the 'Æ' case
                            // checks the reverse. '³' and '´' pair B with V and C with W in the
                            // same way.
                            if (adPeriodAddAx[5] != 0) {
                                wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                                return true;
                            }
                            adPeriodAddAx[0] = GetDValue();
                            break;
                        }

                    case '³': {
                            if (adPeriodAddAx[6] != 0) {
                                wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                                return true;
                            }
                            adPeriodAddAx[1] = GetDValue();
                            break;
                        }

                    case '´': {
                            if (adPeriodAddAx[7] != 0) {
                                wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                                return true;
                            }
                            adPeriodAddAx[2] = GetDValue();
                            break;
                        }

                    case 'Á': {
                            // Periods of P (index 3) and Q (index 4, below) have no exclusive
                            // partner.
                            adPeriodAddAx[3] = GetDValue();
                            break;
                        }

                    case 'Â': {
                            adPeriodAddAx[4] = GetDValue();
                            break;
                        }

                    // Additive axis modular
                    case 'Æ': {
                            if (adPeriodAddAx[0] != 0) {
                                wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_AU;
                                return true;
                            }
                            adPeriodAddAx[5] = GetDValue();
                            break;
                        }

                    case 'Ç': {
                            if (adPeriodAddAx[1] != 0) {
                                wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_BV;
                                return true;
                            }
                            adPeriodAddAx[6] = GetDValue();
                            break;
                        }

                    case 'È': {
                            if (adPeriodAddAx[2] != 0) {
                                wErrorID = SMC_DEC_DIMENSIONS_EXCLUSIVE_CW;
                                return true;
                            }
                            adPeriodAddAx[7] = GetDValue();
                            break;
                        }

                    // Additive axis acceleration / deceleration
                    case 'Ì': {
                            // Positive values set acceleration, negative ones deceleration, and
                            // zero clears both for the given index. Some letters share an index:
                            // 'Ì' and 'à' write index 4, 'Í' and 'á' index 5, 'Î' and 'â' index 6.
                            // A rejected magnitude reports SMC_DEC_ACC_TOO_LITTLE even for a
                            // deceleration.
                            if (!SMC_SetAddAxAccDecValue(4, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'Í': {
                            if (!SMC_SetAddAxAccDecValue(5, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'Î': {
                            if (!SMC_SetAddAxAccDecValue(6, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'Ñ': {
                            if (!SMC_SetAddAxAccDecValue(0, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'Û': {
                            if (!SMC_SetAddAxAccDecValue(2, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'Ü': {
                            if (!SMC_SetAddAxAccDecValue(3, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'à': {
                            if (!SMC_SetAddAxAccDecValue(4, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'á': {
                            if (!SMC_SetAddAxAccDecValue(5, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'â': {
                            if (!SMC_SetAddAxAccDecValue(6, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }
                    case 'å': {
                            if (!SMC_SetAddAxAccDecValue(1, GetDValue())) {
                                wErrorID = SMC_DEC_ACC_TOO_LITTLE;
                                return true;
                            }
                            break;
                        }

                    // Additive axis velocity
                    case 'æ': {
                            // Per-axis velocities; 'æ' and 'ú' both write index 4, 'ç' and 'û'
                            // index 5, 'è' and 'ü' index 6. Index 0 ('ë') is the one that G0
                            // applies as its own feed.
                            adF[4] = GetDValue();
                            break;
                        }
                    case 'ç': {
                            adF[5] = GetDValue();
                            break;
                        }
                    case 'è': {
                            adF[6] = GetDValue();
                            break;
                        }
                    case 'ë': {
                            adF[0] = GetDValue();
                            break;
                        }
                    case 'õ': {
                            adF[2] = GetDValue();
                            break;
                        }
                    case 'ö': {
                            adF[3] = GetDValue();
                            break;
                        }
                    case 'ú': {
                            adF[4] = GetDValue();
                            break;
                        }
                    case 'û': {
                            adF[5] = GetDValue();
                            break;
                        }
                    case 'ü': {
                            adF[6] = GetDValue();
                            break;
                        }
                    case 'ÿ': {
                            adF[1] = GetDValue();
                            break;
                        }
                }
            }


            if (bKeepGCode) {
                if (bK || bT) {
                    // G4 with K or T becomes an administrative dwell object; a given T wins over
                    // K, because it is copied into dK.
                    if (iG == 4) {
                        bMLine = true;
                        iM = -1; //internes M-Word (Teilen der Rampe bei G4)
                        if (bT) dK = dT;
                    }
                }

                if (bKeepGCode && iG == 75) { // Anti-jump line (G75)
                    bMLine = true;
                    iM = -2;
                }
            }

            bLastObjectWasAdministrative = false;
            // Administrative object: MC_M_IGNORE with the M number in HELPID[0], K in T1 and the
            // first L in T2. It skips switch-point spreading and tangent handling, and the flag
            // keeps the start position unchanged for the next block.
            if (bMLine) { // ADMIN element

                SMC_NewObject();

                ((IGeoData)gi).MOVTYP = (short)MC_M_IGNORE;
                ((IGeoData)gi).HELPID[0] = (short)iM;
                ((IGeoData)gi).T1 = dK;
                ((IGeoData)gi).T2 = dL[0];
                AddToQueue(gi);

                bLastObjectWasAdministrative = true;
            }
            else if (bKeepGCode) { // Movement element
                // Decides whether the arc can be built or falls back to a line.
                if (((iG == 2) || (iG == 3))) {  // G2, G3-segment
                    // set path based on the global (XYZ) axes if in 3D-mode
                    if (b3DMode) {
                        wAuxData |= (ushort)(aux_used_x | aux_used_y | aux_used_z); // allow usage of XYZ axis
                    } else {
                        wAuxData |= (ushort)(aux_used_x | aux_used_y); // allow usage of X, Y axis
                    }

                    bCircLine = false;

                    // R arc: the chord is measured in the working plane; in 3D mode the offset is
                    // projected onto v3DX and v3DY.
                    if (dR > 0) {
                        // project in the XY plane if possible and calculate the length of the arc in the plane
                        if (b3DMode) {
                            v3D.x = dX - dXa;
                            v3D.y = dY - dYa;
                            v3D.z = dZ - dZa;
                            v.x = v3DX.ScalProd(v3D);
                            v.y = v3DY.ScalProd(v3D);
                        } else {
                            v.x = dX - dXa;
                            v.y = dY - dYa;
                        }
                        d = v.Length();

                        // An R arc sweeps less than a full turn: zeroing dCircleAngle and dT makes
                        // CreateCircle use the end-point path.
                        dCircleAngle = 0;
                        dT = 0;

                        // chord longer than the diameter or zero
                        if (d > 2.0 * dR + g_fSMC_CNC_EPS || d < g_fSMC_CNC_EPS) {
                            // A chord longer than the diameter (e.g. R 5 and chord 10.1) or near
                            // zero cannot define an arc, so a line is used.
                            bCircLine = true;
                        }
                    } else {
                        // circle center relative to last position or to the offset
                        if (iIJAR == 1) {
                            // The centre becomes absolute; e.g. last point (10, 0) with
                            // incremental I -10 J 0 gives (0, 0).
                            dI += dXa;
                            dJ += dYa;
                            if (b3DMode) {
                                dK += dZa;  // is also necessary if K was not specified since it has been init with 0 at the beginning
                            }
                        } else {
                            dI += dXO;
                            dJ += dYO;
                            if (b3DMode) {
                                dK += dZO;  // is also necessary if K wasn't given since it has been init with 0 at the beginning
                            }
                        }

                        // In 2D, K (or in any mode T) is a sweep angle in degrees; in 3D mode K is
                        // the centre's third coordinate and only T gives an angle.
                        if ((bK && !b3DMode) || bT) {
                            // if we have K-Parameter or T-Parameter
                            // we use the T-Parameter ( rotation angle at the circle segenment ) to draw the circle
                            if (bT) {
                                dCircleAngle = dT;
                            } else {
                                dCircleAngle = dK;
                            }
                            // angle too small or more than 3 revolutions
                            if (dCircleAngle < g_fSMC_CNC_EPS_RELUCTANT || dCircleAngle > 1080.0) {
                                // Angles below 1e-4 or above 1080° (three turns) make the block a
                                // line.
                                bCircLine = true;
                            }
                        } else {
                            // we have I and J parameters
                            // check for same radii concerning Start and End Point of circle
                            dCircleAngle = 0;
                            // dPhi1 and dPhi2 hold the radii to the start and end points here, not
                            // angles.
                            if (!b3DMode) {
                                // 2D-mode
                                v.x = dXa - dI;
                                v.y = dYa - dJ;
                                dPhi1 = v.Length();
                                v.x = dX - dI;
                                v.y = dY - dJ;
                                dPhi2 = v.Length();
                            } else {
                                // rotate points into circle plane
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

                            // radii differ by more than 10 percent
                            if (Math.Abs(dPhi1 - dPhi2) > 0.1 * Math.Max(dPhi1, dPhi2)) {
                                // Example: radii 10 and 11.5 differ by 1.5, more than 10% of 11.5,
                                // so a line is used.
                                bCircLine = true;
                            }
                        }

                        // rotate center in 3d space
                        if (b3DMode) {
                            // The centre is turned into plane coordinates with the transposed
                            // basis, matching the points CreateCircle receives.
                            v3D.x = dI;
                            v3D.y = dJ;
                            v3D.z = dK;
                            Matrix3 mat = new Matrix3(v3DX, v3DY, v3DN);
                            mat.Transpone();
                            v2 = mat.Times(v3D);
                            dI = v2.x;
                            dJ = v2.y;
                            dK = v2.z;
                        }
                    }

                    // iG itself changes, so a following block without a G word continues as G1.
                    if (bCircLine) { iG = 1; } // MC_LINEAR_ABS
                }

                /////////////////////////////////////////////////////////////////
                /////////////////////////// MC moves ////////////////////////////
                /////////////////////////////////////////////////////////////////

                SMC_NewObject();

                // MODE_3D comes from SMC_NewObject; splines G5/G6 and polar moves G8/G9 are
                // refused in 3D mode.
                if (((IGeoData)gi).MODE_3D) {
                    if (iG == 5 || iG == 6 || iG == 8 || iG == 9) {
                        wErrorID = SMC_DEC_3DMODE_OBJECT_NOT_SUPPORTED;
                        return true;
                    }
                }

                switch (iG) {
                    // A positive index-0 value from the per-axis arrays replaces the path feed,
                    // acceleration and deceleration of the rapid move.
                    case 0: { // rapid
                            ((IGeoData)gi).MOVTYP = (short)MC_PTP_ABS;
                            // Velocity on axis specified, overwrite vel with that
                            if (((IGeoData)gi).VELADDAX[0] > 0) {
                                ((IGeoData)gi).VEL = ((IGeoData)gi).VELADDAX[0];
                                ((IGeoData)gi).VEL_END = ((IGeoData)gi).VEL;
                            }
                            if (((IGeoData)gi).ACCADDAX[0] > 0) {
                                ((IGeoData)gi).ACCEL = ((IGeoData)gi).ACCADDAX[0];
                            }
                            if (((IGeoData)gi).DECADDAX[0] > 0) {
                                ((IGeoData)gi).DECEL = ((IGeoData)gi).DECADDAX[0];
                            }

                            gi.CalcLength();
                            gi.CalcDestPoint();
                            AddToQueue(gi);

                            // A rapid move ends any spline: the next cubic spline starts fresh
                            // with its chord as start tangent.
                            iSt = 0;
                            iSpl = 0;
                            iMark = 0;
                            break;
                        }
                    case 1: { // linear
                            ((IGeoData)gi).MOVTYP = (short)MC_LINEAR_ABS;
                            // No X/Y change: with no Z change either it becomes a jog of the other
                            // axes, and in 2D a Z-only move gets its own type.
                            if ((dXa == dX) && (dYa == dY)) { // possibly jogging movement
                                if (dZa == dZ) {
                                    ((IGeoData)gi).MOVTYP = (short)MC_M_JOGGING;
                                }
                                else if (!b3DMode){
                                    ((IGeoData)gi).MOVTYP = (short)MC_LINEAR_Z;
                                }
                            }

                            gi.CalcLength();
                            gi.CalcDestPoint();
                            AddToQueue(gi);

                            iSt = -1;
                            iMark = 0;
                            break;
                        }
                    // In 3D mode the transposed basis maps the start point and the displacement
                    // into plane coordinates; their z parts become the out-of-plane start and
                    // change.
                    case 2: case 3: { // arc (clockwise = 2-, counter-clockwise = 3-arc) (G2, G3)
                            ArcDir dir = (iG == 2) ? ArcDir.CLW : ArcDir.CCLW;
                            if (b3DMode) {
                                Matrix3 mat = new Matrix3(v3DX, v3DY, v3DN).Transpose();

                                Vector3 vA = mat.Times(dXa, dYa, dZa);
                                Vector3 vB = mat.Times(dX - dXa, dY - dYa, dZ - dZa);

                                CreateCircle(GeoHelpers.Proj2D(vA), GeoHelpers.Proj2D(vB), vA.z, vB.z, dir);
                            } else {
                                CreateCircle(new Vector2(dXa, dYa), new Vector2(dX - dXa, dY - dYa), dZa, dZ - dZa, dir);
                            }
                            iSt = -1;
                            iMark = 0;
                            break;
                        }
                    // The coefficients satisfy P2+P3+P4 = dX and P2/4+P3/2+P4 = dI (likewise for Y
                    // with P6 to P8). Taken as a polynomial in t with P4 as the constant term, the
                    // curve runs from the last point at t 0 through (I,J) at t 0.5 to the target
                    // at t 1.
                    case 6: { // spline (type D)
                            ((IGeoData)gi).MOVTYP = (short)MC_SPLINE;

                            gi.P1 = 0;
                            gi.P2 = 2 * dXa + 2 * dX - 4 * dI; // BC
                            gi.P3 = 4 * dI - 3 * dXa - dX;     // BD
                            gi.P4 = dXa;   // BA
                            gi.P5 = 0;
                            gi.P6 = 2 * dYa + 2 * dY - 4 * dJ; // EC
                            gi.P7 = 4 * dJ - 3 * dYa - dY;     // ED
                            gi.P8 = dYa;   // EA
                            ((IGeoData)gi).T1 = 0;
                            ((IGeoData)gi).T2 = 1;

                            gi.CalcLength();
                            gi.CalcDestPoint();
                            AddToQueue(gi);

                            iSt = -1;
                            iMark = 0;
                            break;
                        }
                    case 5: case 10: { // cubic spline (5) or 3D spline (10)
                            // A cubic spline without X/Y movement (or a 3D spline without any
                            // X/Y/Z movement) queues nothing and resets the spline state.
                            if ((dXa == dX) && (dYa == dY)) {
                                if (iG == 5 || dZa == dZ) { // no movement
                                    iSt = 0;
                                    iSpl = 0;
                                    break;
                                }
                            }

                            // Searches backwards for the last non-administrative object;
                            // bFirstObject stays true when the queue is empty or holds only
                            // administrative objects.
                            b = true;
                            bFirstObject = true;
                            i = 0;
                            ((IGeoData)gi).MOVTYP = (short)MC_SPLINE;
                            ((IGeoData)gi).T1 = 0;
                            ((IGeoData)gi).T2 = 1;

                            // initial values of all splines are the actual values, then we complete it
                            gi.P1 = dXa;
                            gi.P5 = dYa;
                            gi.P2 = dX;
                            gi.P6 = dY;
                            if (iG == 10) { // 3D spline
                                ((IGeoData)gi).MOVTYP = (short)MC_SPLINE_3D;
                                gi.P9 = dZa;
                                gi.P10 = dZ;
                                ((IGeoData)gi).MODE_3D = true;
                            }

                            // get last non administrative geoinfo in the queue
                            IGeoInfo g = null;
                            while (b && i < _queue.Count) {
                                g = _queue[_queue.Count - 1 - i];
                                if (!g.IsAdministrative()) {
                                    bFirstObject = false;
                                    b = false;
                                }
                                i++;
                            }

                            Vector3 actTang;
                            Vector3 actPos;
                            // bFirstObject is tested before g is read, so a null g is never used.
                            // A new spline starts after a non-spline, at the start, or when the
                            // previous spline type differs from this one.
                            if (iSt <= 0 || bFirstObject || iG != ((IGeoData)g).MOVTYP) {
                                // first object of a spline
                                iSpl = 0;

                                // actPos is the unit chord direction; the first segment uses it as
                                // start tangent, a segment after another object uses that object's
                                // end tangent vT.
                                actPos = new Vector3(dX - dXa, dY - dYa, (iG == 10) ? dZ - dZa : 0);
                                actPos = actPos.Normalized();
                                if (iSt == 0) {
                                    actTang = actPos;
                                }
                                else {
                                    Vector3 lastPos = new Vector3(vT.x, vT.y, (iG == 10) ? vT.z : 0);
                                    actTang = lastPos.Normalized();
                                }
                                // A zero previous tangent falls back to the chord direction.
                                if (actTang.Length() == 0.0) {
                                    actTang = actPos;
                                }
                                iSt = 1;
                            }
                            else {
                                // calculate tangent in the middle of two points in actual movement and construction of zero-speed position
                                actTang = new Vector3(dX - dXaa, dY - dYaa, (iG == 10) ? dZ - dZaa : 0).Normalized();
                                actPos = new Vector3(dX - dXa, dY - dYa, (iG == 10) ? dZ - dZa : 0).Normalized();
                                g.TransfSplPH();

                                // keep radius of last zero-speed position
                                double dRadius = new Vector3(g.P4, g.P8, (iG == 10) ? g.P12 : 0).Length();

                                g.P4 = actTang.x * dRadius;
                                g.P8 = actTang.y * dRadius;
                                g.P12 = actTang.z * dRadius;
                                g.TransfSplHP();
                                g.CalcLength();
                                g.CalcDestPoint();
                            }

                            // calculate movement vector
                            var vMove = new Vector3(gi.P1 - gi.P2, gi.P5 - gi.P6, (iG == 10) ? gi.P9 - gi.P10 : 0);

                            // scale tangents with movement length
                            double dfLambdaMovementLength = vMove.Length() * KARD_SPL_LAMBDA / 3.0;

                            actTang = actTang * dfLambdaMovementLength;
                            actPos = actPos * dfLambdaMovementLength;

                            // P3/P7/P11 take the start tangent and P4/P8/P12 the end tangent; the
                            // end tangent is the chord direction until the next segment or a
                            // following non-spline changes it.
                            gi.P3 = actTang.x;
                            gi.P7 = actTang.y;
                            gi.P11 = actTang.z;
                            gi.P4 = actPos.x;
                            gi.P8 = actPos.y;
                            gi.P12 = actPos.z;
                            gi.TransfSplHP();

                            gi.CalcLength();
                            gi.CalcDestPoint();

                            AddToQueue(gi);
                            // Counts the segments of the current spline; a following non-spline
                            // uses it to know that a spline end tangent must be fixed.
                            iSpl++;
                            iMark = 0;
                            break;
                        }
                    case 8: case 9: { // polar coordinates: FG8 rotate, FG9 don't rotates the X-Y-plane
                            ((IGeoData)gi).T1 = 1; // don't use T-Param. at polar coordinates

                            // set path points
                            // G91: add cartesian values to temporary cartesian coordinates to acquire the polar coordinate position
                            if (iIJAR == 1) {
                                dI += dXa;
                                dJ += dYa;
                            } else {
                                dI += dXO;
                                dJ += dYO;
                            }

                            // center of the polar coordinate system
                            gi.P1 = dI;
                            gi.P2 = dJ;

                            // reference angle in degrees converted to radians
                            gi.P7 = (dK / 180) * Math.PI;  // Phi0 als Bogenmaß

                            gi.P3 = Math.Cos(gi.P7); // cx
                            gi.P4 = Math.Sin(gi.P7); // sx

                            // start point relative to the center
                            v.x = gi.START_POS.X - gi.P1;  // [-]
                            v.y = gi.START_POS.Y - gi.P2;  // [-]

                            // do the same for dest point
                            v2D.x = gi.DEST_POS.X - gi.P1; // [-]
                            v2D.y = gi.DEST_POS.Y - gi.P2; // [-]

                            // align both points with the reference angle
                            v.Rotate(-gi.P7);         // [-]
                            v2D.Rotate(-gi.P7);       // [-]

                            // Equal |y|: only with equal |x| too and 0 < R <= 1 is y divided by R,
                            // making both points equally far from the centre with axis ratio R in
                            // P8.
                            if (Math.Abs(Math.Abs(v.y) - Math.Abs(v2D.y)) < g_fSMC_CNC_EPS) {
                                // point is on a line
                                if ((Math.Pow(v.x, 2) + Math.Pow(v.y, 2)) > 0 && dR > 0.0 && dR <= 1.0 &&
                                    (Math.Abs(Math.Abs(v.x) - Math.Abs(v2D.x)) < g_fSMC_CNC_EPS)) {
                                    v.y = v.y / dR;
                                    v2D.y = v2D.y / dR;

                                    gi.P8 = dR;
                                    gi.P5 = v.Length();
                                    gi.P6 = (gi.P5) * (gi.P8);
                                    ((IGeoData)gi).T1 = 0;
                                }
                            } else {
                                // point is not on a line, therefore there's radius distance
                                dist = (Math.Pow(v2D.x, 2) - Math.Pow(v.x, 2)) / (Math.Pow(v.y, 2) - Math.Pow(v2D.y, 2));
                                if (dist >= 1.0) {
                                    dist = Math.Sqrt(dist);
                                    v.y = v.y * dist;
                                    v2D.y = v2D.y * dist;
                                    gi.P8 = 1.0 / dist;

                                    gi.P5 = v.Length();
                                    gi.P6 = (gi.P5) * (gi.P8);
                                    ((IGeoData)gi).T1 = 0;
                                }
                            }

                            // Start angle and sweep as in CreateCircle; G8 gives the negative
                            // sweep and a zero sweep a full turn.
                            if (((IGeoData)gi).T1 == 0) {
                                ((IGeoData)gi).T1 = MathU.fmod((Math.Atan2(v.y, v.x)) / Math.PI * (180), 360);
                                dPhi2 = MathU.fmod((Math.Atan2(v2D.y, v2D.x)) / Math.PI * (180) - ((IGeoData)gi).T1, 360);
                                if (iG == 8) dPhi2 = dPhi2 - 360;  // inverse sense of rotation if G8!
                                if (Math.Abs(dPhi2) < g_fSMC_CNC_EPS)
                                    dPhi2 = 360; // if dPhi2 = 0, complete circle
                                ((IGeoData)gi).T2 = dPhi2;   // direction and angle of the polar circular movement

                                ((IGeoData)gi).MOVTYP = (short)iG; // 8 or 9
                            } else {
                                ((IGeoData)gi).MOVTYP = (short)MC_LINEAR_ABS;  // create linear movement instead
                            }

                            gi.CalcLength();
                            AddToQueue(gi);

                            iSt = -1;
                            iMark = 0;
                            break;
                        }
                    // G4 and G7 queue nothing here; a G4 with K or T was already turned into an
                    // administrative object.
                    case 4: { break; }
                    case 7: { break; }
                    // Corner: a zero-length point move at the target with VEL 1, which also ends
                    // any spline.
                    case 92: { // corner
                            ((IGeoData)gi).MOVTYP = (short)MC_PTP_ABS;
                            gi.START_POS = new PosInfo(gi.DEST_POS);
                            ((IGeoData)gi).LENGTH = 0;
                            ((IGeoData)gi).VEL = 1;
                            AddToQueue(gi);

                            iSt = 0;
                            iSpl = 0;
                            iMark = 0;
                            break;
                        }
                }


                /////////////////////////////////////////////////////////////////
                ////////////////////// calculate the additive axis velocities if necessary
                /////////////////////////////////////////////////////////////////
                if (iAddedObjects > 0) {
                    // A jog has no X/Y path, so its feed, acceleration and deceleration come from
                    // the first additional axis with a value, divided by that axis's share of the
                    // length. Example: axis distance 10, LENGTH 20, axis velocity 5 give VEL 10.
                    if (_queue.Count > 0) {
                        gi2 = _queue[_queue.Count - 1];
                        if (((IGeoData)gi2).MOVTYP == MC_M_JOGGING) {
                            bOverwriteVel = bOverwriteAcc = bOverwriteDec = true;

                            // Index 1 stands for Z; in 3D mode Z is part of the path, so the loop
                            // starts at 2.
                            for (i = (b3DMode ? 2 : 1); i <= 7; ++i) {  // skip first entry (feed rate)
                                if (((IGeoData)gi2).VELADDAX[i] > 0 || ((IGeoData)gi2).ACCADDAX[i] > 0 || ((IGeoData)gi2).DECADDAX[i] > 0) {
                                    switch (i) {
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
                                            if ((gi2.DEST_POS.AUXDATA & aux_used_a) == 0)
                                                d = Math.Abs(gi2.DEST_POS.A3 - gi2.START_POS.A3);
                                            break;
                                        case 5:
                                            if ((gi2.DEST_POS.AUXDATA & aux_used_b) == 0)
                                                d = Math.Abs(gi2.DEST_POS.A4 - gi2.START_POS.A4);
                                            break;
                                        case 6:
                                            if ((gi2.DEST_POS.AUXDATA & aux_used_c) == 0)
                                                d = Math.Abs(gi2.DEST_POS.A5 - gi2.START_POS.A5);
                                            break;
                                        case 7:
                                            d = Math.Abs(gi2.DEST_POS.A6 - gi2.START_POS.A6);
                                            break;
                                    }

                                    if (d > g_fSMC_CNC_EPS) {
                                        dFactor = d / ((IGeoData)gi2).LENGTH;

                                        if (((IGeoData)gi2).VELADDAX[i] > 0 && bOverwriteVel) {
                                            ((IGeoData)gi2).VEL = ((IGeoData)gi2).VELADDAX[i] / dFactor;
                                            if (((IGeoData)gi2).VEL_END > 0) ((IGeoData)gi2).VEL_END = ((IGeoData)gi2).VEL;
                                            bOverwriteVel = false;
                                        }

                                        if (((IGeoData)gi2).ACCADDAX[i] > 0 && bOverwriteAcc) {
                                            ((IGeoData)gi2).ACCEL = ((IGeoData)gi2).ACCADDAX[i] / dFactor;
                                            bOverwriteAcc = false;
                                        }

                                        if (((IGeoData)gi2).DECADDAX[i] > 0 && bOverwriteDec) {
                                            ((IGeoData)gi2).DECEL = ((IGeoData)gi2).DECADDAX[i] / dFactor;
                                            bOverwriteDec = false;
                                        }
                                    }
                                }
                            }
                        }

                        /////////////////////////////////////////////////////////////////
                        ////////////////////// wegabhängige Schaltbits ///////////////////
                        /////////////////////////////////////////////////////////////////

                        dPhi1 = 1.0;
                        // Non-arc objects and R or I/J arcs leave dCompleteLength at 0, so the
                        // last queued object's length is used.
                        if (dCompleteLength == 0) {
                            dCompleteLength = ((IGeoData)gi2).LENGTH;
                        }

                        for (j = 0; j < iAddedObjects; ++j) {
                            gi2 = _queue[_queue.Count - 1 - j];

                            if (dCompleteLength > 0) {
                                dPhi2 = ((IGeoData)gi2).LENGTH / dCompleteLength;  // dPhi2 relativ
                            } else {
                                dPhi2 = 1.0;
                            }

                            dPhi1 -= dPhi2;  // dPhi1 absolut
                            // The first object of the block gets exactly 0, so rounding cannot
                            // shift it.
                            if (j == iAddedObjects - 1) dPhi1 = 0;

                            for (i = 0; i < MAX_IPOSWITCHES; i++) {
                                if (iH[i] == 0) {
                                    ((IGeoData)gi2).HELPID[i] = 0; // set to zero if there's no nockenwert in the queue
                                } else {
                                    ((IGeoData)gi2).HELPID[i] = (short)iH[i];

                                    // L is an absolute path distance, counted from the end when
                                    // negative; O is a fraction of the whole block. Example:
                                    // pieces of 30 and 10 and L 35 (or L -5) give HELPPOS 0.5 on
                                    // the second piece and 1.17 on the first; O 0.9 gives 0.6 and
                                    // 1.2.
                                    if ((dwOorL & ((ulong)1 << i)) > 0) {
                                        double fLength = (((IGeoData)gi2).LENGTH > 0) ? (1.0 / ((IGeoData)gi2).LENGTH) : 1.0;
                                        if (dL[i] >= 0) {
                                            ((IGeoData)gi2).HELPPOS[i] = (dL[i] - dPhi1 * dCompleteLength) * fLength; // conversion from absolute path to (unscaled) relative distances within the object
                                        } else {
                                            ((IGeoData)gi2).HELPPOS[i] = (dCompleteLength + dL[i] - dPhi1 * dCompleteLength) * fLength;
                                        }
                                    } else if (dPhi2 > 0) { // if there's no bit image and a non-zero length, O-distances are relativated
                                        ((IGeoData)gi2).HELPPOS[i] = (dOo[i] - dPhi1) / dPhi2;
                                    } else { // if there's no bit image and a zero length, O-distances are taken as they are
                                        ((IGeoData)gi2).HELPPOS[i] = dOo[i];
                                    }
                                }
                            }

                            // whole path area set correctly?
                            for (i = 0; i < MAX_IPOSWITCHES; i++) {
                                // Positions outside 0 to 1 belong to another piece: the entry is
                                // removed, later entries move down, and the same index is checked
                                // again.
                                if (((IGeoData)gi2).HELPID[i] != 0) {
                                    if (((IGeoData)gi2).HELPPOS[i] < 0 || ((IGeoData)gi2).HELPPOS[i] > 1.0) {
                                        ((IGeoData)gi2).HELPID[i] = 0;
                                        ((IGeoData)gi2).HELPPOS[i] = 0;

                                        // move all elements of array 1 position down
                                        // this will delete the current element given by i and all
                                        // possibly following elements with the correct index.
                                        for (k = i + 1; k < MAX_IPOSWITCHES; k++) {
                                            ((IGeoData)gi2).HELPPOS[k - 1] = ((IGeoData)gi2).HELPPOS[k];
                                            ((IGeoData)gi2).HELPID[k - 1] = ((IGeoData)gi2).HELPID[k];
                                        }

                                        ((IGeoData)gi2).HELPID[MAX_IPOSWITCHES - 1] = 0;
                                        ((IGeoData)gi2).HELPPOS[MAX_IPOSWITCHES - 1] = 0;

                                        i--; // check the moved entry again
                                    }
                                }
                            }
                        }
                    }

                    // Switch slots are cleared once distributed, so they do not carry over to the
                    // next block.
                    for (i = 0; i < MAX_IPOSWITCHES; i++) {
                        iH[i] = 0;
                    }
                    dwOorL = 0;
                    iHM = 0;
                }

                if (iG != 5 && iG != 10) // kard splines getrackt in Spl, ansonsten nicht
                {
                    // After a non-spline move that follows a spline, the last spline's end tangent
                    // is turned to this object's start direction, keeping its length, so the path
                    // has no kink; G0 and G92 reset iSt to 0 and skip this.
                    if (iSt == -1) {
                        if (iSpl > 0) {
                            i = 1;
                            vT = gi.GetTangent(0);
                            vT.Norm();

                            gi2 = null;
                            // The search starts one entry before the newest object and runs back
                            // until it meets a spline; finding none stops decoding with
                            // SMC_DEC_OUTQUEUE_RAN_EMPTY.
                            while ((i < _queue.Count) && (gi2 == null || (((IGeoData)gi2).MOVTYP != 5 && ((IGeoData)gi2).MOVTYP != 10))) {
                                gi2 = _queue[_queue.Count - 1 - i];
                                ++i;
                            }

                            if (gi2 == null || (((IGeoData)gi2).MOVTYP != 5 && ((IGeoData)gi2).MOVTYP != 10)) {
                                wErrorID = SMC_DEC_OUTQUEUE_RAN_EMPTY;
                                return true;
                            }

                            gi2.TransfSplPH();

                            vD.x = gi2.P4;
                            vD.y = gi2.P8;
                            if (((IGeoData)gi2).MOVTYP == 10) {
                                vD.z = gi2.P12;
                            } else {
                                vD.z = 0;
                            }

                            v3D = vT; // the 2D spline has no z component
                            if (((IGeoData)gi2).MOVTYP == 5) v3D.z = 0;

                            v3D.Norm();
                            gi2.P4 = v3D.x * vD.Length();
                            gi2.P8 = v3D.y * vD.Length();
                            if (((IGeoData)gi2).MOVTYP == 10) {
                                gi2.P12 = v3D.z * vD.Length();
                            }

                            gi2.TransfSplHP();
                            gi2.CalcLength();
                            gi2.CalcDestPoint();
                        }
                        iSpl = 0;
                    }
                }

                // Stores the end tangent of the last non-administrative object in vT, which
                // becomes the start tangent of a following spline.
                if (iSt != 0) {
                    b = true;
                    i = 0;
                    while (b && (_queue.Count > i)) {
                        gi2 = _queue[_queue.Count - 1 - i];
                        if (!gi2.IsAdministrative()) {
                            b = false;
                            vT = gi2.GetTangent(1.0);
                            vT.Norm();
                        }
                        ++i;
                    }
                }
            }

            // A pending G20 jump has reset the scan; returning false tells the caller that more
            // blocks remain.
            if (iJumptoLine >= 0) iLn = 0;
            return false;
        }

        /// <summary>
        /// Sets acceleration for a positive value or deceleration for a negative one at the given
        /// index, or clears both for zero. It returns false when the magnitude is below 1e-4, which
        /// the caller reports as SMC_DEC_ACC_TOO_LITTLE.
        /// </summary>
        private bool SMC_SetAddAxAccDecValue(uint byAddAxInArr, double fValue) {
            if (fValue > 0) {
                adAcc[byAddAxInArr] = fValue;
                if (fValue < g_fSMC_CNC_EPS_RELUCTANT) {
                    return false;
                }
            } else if (fValue < 0) {
                adDec[byAddAxInArr] = -fValue;
                if (-fValue < g_fSMC_CNC_EPS_RELUCTANT) {
                    return false;
                }
            } else {
                adAcc[byAddAxInArr] = 0;
                adDec[byAddAxInArr] = 0;
            }

            return true;
        }

        /// <summary>
        /// Fills the reused template gi from the current state: object number, source line, block
        /// number, marks, start from the last values and destination from the current values,
        /// feeds, plane basis and mode. The movement cases then set type, parameters and length.
        /// </summary>
        private void SMC_NewObject() {
            // Numbering starts with 1 and counts every object, administrative or not; arc pieces
            // of one block share a number.
            iObjNo++; // start with no. 1

            ((IGeoData)gi).OBJ_NR = iObjNo;

            ((IGeoData)gi).SOURCELINE_NR = GetWord._iSourceLine;
            ((IGeoData3)gi).SENTENCE_NR = iSentenceNumber;

            ((IGeoData)gi).INTERN_MARK = (ushort)iMark;
            ((IGeoData2)gi).INTERN_MARK2 = wMark2;

            // Start and destination take the last and current values of every axis; U, V and W go
            // into A3, A4 and A5.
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

            // Both positions carry the same set of used axes.
            gi.START_POS.AUXDATA = wAuxData;
            gi.DEST_POS.AUXDATA = wAuxData;

            gi.START_POS.SPROFILE = wSProfile;
            gi.DEST_POS.SPROFILE = wSProfile;

            ((IGeoData)gi).VEL_END = dF;  // this value is required for corners, otherwise it is ignored.
            ((IGeoData3)gi).VEL_END_SAFE = 0;
            ((IGeoData)gi).VEL = dF;
            ((IGeoData)gi).ACCEL = dAcc;
            ((IGeoData)gi).DECEL = dDec;
            // The values are copied into arrays gi already owns; each must hold at least eight
            // entries or CopyTo throws.
            adF.CopyTo(((IGeoData)gi).VELADDAX, 0); // copy array adF to geoinfo.VELADDAX
            adAcc.CopyTo(((IGeoData)gi).ACCADDAX, 0); // copy array adAcc to geoinfo.ACCADDAX
            adDec.CopyTo(((IGeoData)gi).DECADDAX, 0); // copy array adDec to geoinfo.DECADDAX

            ((IGeoData)gi).TOOLRADIUS = dD; // Only for visualisation

            ((IGeoData)gi).LENGTH = 0;

            // gi is reused, so clearing P keeps coefficients of the previous object out of the new
            // one.
            for (int i = 0; i != ((IGeoData)gi).P.Length; ++i) {
                ((IGeoData)gi).P[i] = 0;
            }

            ((IGeoData)gi).MODE_3D = b3DMode;
            ((IGeoData)gi).vN = v3DN;
            ((IGeoData)gi).vX = v3DX;
            ((IGeoData)gi).vY = v3DY;
        }

        /// <summary>
        /// Returns the current modes, offsets and plane basis, with the offsets built the same way
        /// as in each queued attribute.
        /// </summary>
        public DecoderState GetState() {
            return new DecoderState(
                b3DMode,
                iAR == 0 ? GMode.Absolute : GMode.Incremental,
                iIJAR == 0 ? GMode.Absolute : GMode.Incremental, NewPosInfo(dXO, dYO, dZO, 0, 0, 0, dPO, dQO, dUO, dVO, dWO, (ushort)(aux_used_x | aux_used_y | aux_used_z)),
                v3DX, v3DY, v3DN);
        }

        private static Vector3 V3(double x, double y, double z) {
            return new Vector3(x, y, z);
        }

        /// <summary>Return integer value of the current word.</summary>
        private int GetIValue() {
            // Variable words are looked up and rounded with ToInt; all other words are read by
            // GWord.GetIValue.
            if (GetWord.Type == GVType.VAREXP) {
                return ToInt(LookupVar(GetWord.VarExp));
            }
            return GWord.GetIValue(GetWord);
        }

        /// <summary>Return value of the current word.</summary>
        private double GetDValue() {
            // A string word returns its StringPos, which is how a D register yields a number.
            if (GetWord.Type == GVType.VAREXP) {
                return LookupVar(GetWord.VarExp);
            }

            if (GetWord.Type == GVType.STRING) {
                return GetWord.StringPos;

            }
            return GWord.GetDValue(GetWord);
        }

        /// <summary>
        /// The name is upper-cased before the lookup, so matching ignores case. A missing name
        /// throws, ending decoding by exception rather than through ErrorNumber.
        /// </summary>
        private double LookupVar(string stVarExp) {
            string st = stVarExp.ToUpperInvariant();
            if (!_offlineVars.ContainsKey(st)) {
                string msg = String.Format(Strings.Dec_VarNotFound_1, st);
                throw new Exception(msg);
            }

            double value = _offlineVars[st];
            return value;
        }

        private static int ToInt(double d) {
            // Math.Round rounds halves to even by default, so 2.5 gives 2 and 3.5 gives 4; the
            // range check comes first, since a cast of an out-of-range double does not give a
            // usable int.
            double t = Math.Round(d);
            if (t < int.MinValue || t > int.MaxValue) {
                throw new OverflowException(Strings.Dec_IntOverflow);
            }
            return (int)t;
        }

        #endregion
    }
}
