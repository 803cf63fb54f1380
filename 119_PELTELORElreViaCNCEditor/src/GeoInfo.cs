/*
 * Models one CNC path segment and answers geometric questions about it by switching on the numeric
 * move type: straight moves (1, 100, 101, 102), arcs (2, 3), cubic splines (5, 10), a quintic
 * (11), the cos/sin curves 8 and 9, and the single point 120. The shape lives in START_POS,
 * DEST_POS, the parameter array P, T1, T2 and the plane basis vX, vY, vN. Evaluation methods take
 * a parameter t from 0 to 1. CalcLength caches LENGTH, which GetRelativeLength and
 * GetTimeParameter read to convert between t and the fraction of length. Edit methods move
 * positions, refit the parameters and recompute LENGTH.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.CNCFBInstance;
using TraceHelper = System.Diagnostics.Trace;
using Fun1 = PELTELOR.ElreVia.Utilities.Fun1<double,double>;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Besides the geometry, carries numbering (object, source line, sentence), velocity and
    /// acceleration settings, marks, feature flags and help positions. It implements the whole
    /// IGeoData family, so the copy constructor can take any of those interfaces and read whichever
    /// extra fields the source offers.
    /// </summary>
    [DebuggerDisplay("GeoInfo Typ={MOVTYP}, Start=({START_POS.X},{START_POS.Y},{START_POS.Z}), Dest=({DEST_POS.X},{DEST_POS.Y},{DEST_POS.Z})")]
    public class GeoInfo : IGeoInfo, IGeoData4, IGeoData3, IGeoData2, IGeoData
    {
        /// <summary>
        /// Sets the defaults every other constructor builds on: empty positions, T2 = 1, ACCEL and
        /// DECEL of 100, fixed-size arrays and the unit X, Y and Z axes as basis. Because the basis
        /// starts as unit axes, the basis matrix used in 3D mode leaves points unchanged until a
        /// real plane is set.
        /// </summary>
        public GeoInfo()
        {
            START_POS = new PosInfo();
            DEST_POS = new PosInfo();
            T2 = 1;
            ACCEL = 100;
            DECEL = 100;
            // P has 18 slots because the quintic type 11 uses all of them (six coefficients for
            // each of three axes); the cubic spline type 10 uses twelve and arcs use five.
            _P = new double[18];
            // Help positions and help ids have the same length, MAX_IPOSWITCHES, and ModifyHPoint
            // indexes both with one index.
            HELPPOS = new double[MAX_IPOSWITCHES];
            HELPID = new short[MAX_IPOSWITCHES];
            VELADDAX = new double[8];
            ACCADDAX = new double[8];
            DECADDAX = new double[8];
            aAdditionalParams = new double[Decoder.SMC_MAX_ADDITIONAL_PARAMS];

            // Plane basis: dot products with vX and vY give plane coordinates in the edit methods,
            // and the matrix of all three maps local arc results back in 3D mode.
            vX = V3(1, 0, 0);
            vY = V3(0, 1, 0);
            vN = V3(0, 0, 1);
        }

        /// <summary>
        /// Writes the two vectors into the PosInfo objects created by this() through AssignPos;
        /// LENGTH stays zero until CalcLength runs.
        /// </summary>
        public GeoInfo(short iMovType, Vector3 vStart, Vector3 vDest)
            : this()
        {
            MOVTYP = iMovType;
            GeoHelpers.AssignPos(START_POS, vStart);
            GeoHelpers.AssignPos(DEST_POS, vDest);
        }

        public GeoInfo(short iMovType, Vector3 vStart, Vector3 vDest, int iSourceLineNr, int iObjNr, int iSentenceNr)
            : this(iMovType, vStart, vDest)
        {
            SOURCELINE_NR = iSourceLineNr;
            OBJ_NR = iObjNr;
            SENTENCE_NR = iSentenceNr;
        }

        /// <summary>
        /// Copy constructor used by Clone and Reverse. Arrays are copied element by element into
        /// the arrays allocated by this(), so the new object holds its own arrays; Array.CopyTo
        /// throws if a source array is longer than its freshly sized target. Fields of the later
        /// interfaces are read only when gi implements them; otherwise they keep the this()
        /// defaults.
        /// </summary>
        public GeoInfo(IGeoData gi)
            : this()
        {
            gi.ACCADDAX.CopyTo(_ACCADDAX, 0);
            gi.DECADDAX.CopyTo(_DECADDAX, 0);
            gi.VELADDAX.CopyTo(_VELADDAX, 0);
            gi.HELPID.CopyTo(_HELPID, 0);
            gi.HELPPOS.CopyTo(_HELPPOS, 0);
            
            _ACCEL = gi.ACCEL;
            _DECEL = gi.DECEL;
            _DEST_POS = new PosInfo(gi.DEST_POS_);
            _INTERN_MARK = gi.INTERN_MARK;
            _LENGTH = gi.LENGTH;
            _MODE_3D = gi.MODE_3D;
            _MOVTYP = gi.MOVTYP;
            _OBJ_NR = gi.OBJ_NR;
            gi.P.CopyTo(_P, 0);
            _SOURCELINE_NR = gi.SOURCELINE_NR;
            _START_POS = new PosInfo(gi.START_POS_);
            _T1 = gi.T1;
            _T2 = gi.T2;
            _TOOLRADIUS = gi.TOOLRADIUS;
            _VEL = gi.VEL;
            _VEL_END = gi.VEL_END;
            _VEL_END_STORED = gi.VEL_END_STORED;
            _vN = new Vector3(gi.vN);
            _vX = new Vector3(gi.vX);
            _vY = new Vector3(gi.vY);

            if (gi is IGeoData2)
                _INTERN_MARK2 = ((IGeoData2)gi).INTERN_MARK2;
            if (gi is IGeoData3)
            {
                _VEL_END_SAFE = ((IGeoData3)gi).VEL_END_SAFE;
                _SENTENCE_NR = ((IGeoData3)gi).SENTENCE_NR;
            }
            if (gi is IGeoData4)
            {
                _FEATURE_FLAGS = ((IGeoData4)gi).FEATURE_FLAGS;
                ((IGeoData4)gi).aAdditionalParams.CopyTo(_aAdditionalParams, 0);
            }
        }

        /// <summary>
        /// Builds the copy through the copy constructor, so later writes to the clone's arrays
        /// leave this segment's arrays untouched.
        /// </summary>
        public IGeoInfo Clone()
        {
            return new GeoInfo(this);
        }

        public int OBJ_NR
        {
            get { return _OBJ_NR; }
            set { _OBJ_NR = value; }
        }

        public int SOURCELINE_NR
        {
            get { return _SOURCELINE_NR; }
            set { _SOURCELINE_NR = value; }
        }

        public int SENTENCE_NR
        {
            get { return _SENTENCE_NR; }
            set { _SENTENCE_NR = value; }
        }

        public short MOVTYP
        {
            get { return _MOVTYP; }
            set { _MOVTYP = value; }
        }

        /// <summary>
        /// This setter stores a new PosInfo built from the value, while the START_POS property
        /// below stores the caller's object itself, so later changes to that object show up in this
        /// segment.
        /// </summary>
        public IPosData START_POS_
        {
            get { return _START_POS; }
            set { _START_POS = new PosInfo(value); }
        }

        public IPosData DEST_POS_
        {
            get { return _DEST_POS; }
            set { _DEST_POS = new PosInfo(value); }
        }

        public PosInfo START_POS
        {
            get { return _START_POS; }
            set { _START_POS = value; }
        }

        public PosInfo DEST_POS
        {
            get { return _DEST_POS; }
            set { _DEST_POS = value; }
        }

        /// <summary>
        /// The array itself is exposed without a setter: P[i] and the properties P1..P18 address
        /// the same storage, with P1 being P[0] and P18 being P[17].
        /// </summary>
        public double[] P
        {
            get { return _P; }
        }

        public double P1
        {
            get { return _P[0]; }
            set { _P[0] = value; }
        }

        public double P2
        {
            get { return _P[1]; }
            set { _P[1] = value; }
        }

        public double P3
        {
            get { return _P[2]; }
            set { _P[2] = value; }
        }

        public double P4
        {
            get { return _P[3]; }
            set { _P[3] = value; }
        }

        public double P5
        {
            get { return _P[4]; }
            set { _P[4] = value; }
        }

        public double P6
        {
            get { return _P[5]; }
            set { _P[5] = value; }
        }

        public double P7
        {
            get { return _P[6]; }
            set { _P[6] = value; }
        }

        public double P8
        {
            get { return _P[7]; }
            set { _P[7] = value; }
        }

        public double P9
        {
            get { return _P[8]; }
            set { _P[8] = value; }
        }

        public double P10
        {
            get { return _P[9]; }
            set { _P[9] = value; }
        }

        public double P11
        {
            get { return _P[10]; }
            set { _P[10] = value; }
        }

        public double P12
        {
            get { return _P[11]; }
            set { _P[11] = value; }
        }

        public double P13
        {
            get { return _P[12]; }
            set { _P[12] = value; }
        }

        public double P14
        {
            get { return _P[13]; }
            set { _P[13] = value; }
        }

        public double P15
        {
            get { return _P[14]; }
            set { _P[14] = value; }
        }

        public double P16
        {
            get { return _P[15]; }
            set { _P[15] = value; }
        }

        public double P17
        {
            get { return _P[16]; }
            set { _P[16] = value; }
        }

        public double P18
        {
            get { return _P[17]; }
            set { _P[17] = value; }
        }

        /// <summary>
        /// The setters store a new Vector3 built from the interface value rather than the object
        /// passed in.
        /// </summary>
        public IVector3 vX
        {
            get { return _vX; }
            set { _vX = new Vector3(value); }
        }

        public IVector3 vY
        {
            get { return _vY; }
            set { _vY = new Vector3(value); }
        }

        public IVector3 vN
        {
            get { return _vN; }
            set { _vN = new Vector3(value); }
        }

        /// <summary>
        /// T1 and T2 mean different things per type: for arcs and types 8 and 9 they are the start
        /// angle and the signed sweep in degrees; for splines they are the start and end of the
        /// polynomial's parameter range.
        /// </summary>
        public double T1
        {
            get { return _T1; }
            set { _T1 = value; }
        }

        public double T2
        {
            get { return _T2; }
            set { _T2 = value; }
        }

        public double TOOLRADIUS
        {
            get { return _TOOLRADIUS; }
            set { _TOOLRADIUS = value; }
        }

        public double VEL
        {
            get { return _VEL; }
            set { _VEL = value; }
        }

        public double VEL_END
        {
            get { return _VEL_END; }
            set { _VEL_END = value; }
        }

        public double VEL_END_STORED
        {
            get { return _VEL_END_STORED; }
            set { _VEL_END_STORED = value; }
        }

        public double VEL_END_SAFE
        {
            get { return _VEL_END_SAFE; }
            set { _VEL_END_SAFE = value; }
        }

        public double ACCEL
        {
            get { return _ACCEL; }
            set { _ACCEL = value; }
        }

        public double DECEL
        {
            get { return _DECEL; }
            set { _DECEL = value; }
        }

        /// <summary>
        /// Cached by CalcLength. GetRelativeLength and GetTimeParameter read it and therefore need
        /// it to hold the full length of the current shape.
        /// </summary>
        public double LENGTH
        {
            get { return _LENGTH; }
            set { _LENGTH = value; }
        }

        public ushort INTERN_MARK
        {
            get { return _INTERN_MARK; }
            set { _INTERN_MARK = value; }
        }

        public ushort INTERN_MARK2
        {
            get { return _INTERN_MARK2; }
            set { _INTERN_MARK2 = value; }
        }

        public uint FEATURE_FLAGS
        {
            get { return _FEATURE_FLAGS; }
            set { _FEATURE_FLAGS = value; }
        }

        /// <summary>
        /// The array setters here and below store the caller's array itself, so the caller and this
        /// segment share it afterwards.
        /// </summary>
        public double[] aAdditionalParams
        {
            get { return _aAdditionalParams; }
            set { _aAdditionalParams = value; }
        }

        public bool MODE_3D
        {
            get { return _MODE_3D; }
            set { _MODE_3D = value; }
        }

        public double[] HELPPOS
        {
            get { return _HELPPOS; }
            set { _HELPPOS = value; }
        }

        public short[] HELPID
        {
            get { return _HELPID; }
            set { _HELPID = value; }
        }

        public double[] VELADDAX
        {
            get { return _VELADDAX; }
            set { _VELADDAX = value; }
        }

        public double[] ACCADDAX
        {
            get { return _ACCADDAX; }
            set { _ACCADDAX = value; }
        }

        public double[] DECADDAX
        {
            get { return _DECADDAX; }
            set { _DECADDAX = value; }
        }

        /// <summary>
        /// Returns the point at parameter t along the segment, where t runs over [0,1] and splines
        /// map it onto T1..T2. Unknown types raise a trace failure and return the origin.
        /// </summary>
        public Vector3 GetPnt(double t)
        {
            double cosa, sina;
            // default(Vector3) is a zero value that each case fills in.
            Vector3 vPoint = default(Vector3);
            vPoint.z = 0;
            switch (MOVTYP)
            {
                // Straight moves interpolate all three coordinates linearly: t = 0.25 from (0,0,0)
                // to (8,4,0) gives (2,1,0).
                case 1:
                case 100:
                case 101:
                case 102:
                    vPoint.x = (DEST_POS.X - START_POS.X) * t + START_POS.X;
                    vPoint.y = (DEST_POS.Y - START_POS.Y) * t + START_POS.Y;
                    vPoint.z = (DEST_POS.Z - START_POS.Z) * t + START_POS.Z;
                    break;

                // Arcs use center (P1,P2), radius P3 and angle T1 + t*T2 in degrees converted to
                // radians, with the height P4 rising linearly by P5. Example P1 = P2 = 0, P3 = 10,
                // T1 = 0, T2 = 90, t = 0.5: the angle is 45 and the point is (7.07, 7.07, P4 +
                // P5/2). In 3D mode the local point is then mapped by the basis matrix.
                case 2:
                case 3:
                    vPoint.x = P1 + P3 * Math.Cos((T1 + t * T2) / 180 * Math.PI);
                    vPoint.y = P2 + P3 * Math.Sin((T1 + t * T2) / 180 * Math.PI);
                    vPoint.z = P4 + t * P5;
                    if (MODE_3D)
                    {
                        Matrix3 m = new Matrix3(vX, vY, vN);
                        vPoint = m.Times(vPoint);
                    }
                    break;

                // Type 5 maps t onto the spline range T1..T2 for x and y. Its polynomial has no z
                // part, so z runs straight between the two positions.
                case 5:
                    vPoint = GetSplinePnt(T1 + (T2 - T1) * t);
                    vPoint.z = (DEST_POS.Z - START_POS.Z) * t + START_POS.Z;
                    break;

                case 10:
                    vPoint = GetSplinePnt(T1 + (T2 - T1) * t);
                    break;
                // Type 11 evaluates the quintic, z included, over the same mapped range.
                case 11:
                    vPoint = GetSpline5Pnt(T1 + (T2 - T1) * t);
                    break;

                // Types 8 and 9 combine the cosine and sine of the angle T1 + t*T2 (degrees) with
                // the weights P3..P6 around the center (P1,P2); z again runs straight between the
                // positions.
                case 9:
                case 8:
                    cosa = Math.Cos((T1 + t * T2) / 180 * Math.PI);
                    sina = Math.Sin((T1 + t * T2) / 180 * Math.PI);
                    vPoint.x = P1 + cosa * P3 * P5 - sina * P6 * P4;
                    vPoint.y = P2 + sina * P3 * P6 + cosa * P5 * P4;
                    vPoint.z = (DEST_POS.Z - START_POS.Z) * t + START_POS.Z;
                    break;

                // Type 120 is a single point, so every t gives DEST_POS.
                case 120:
                    vPoint.x = DEST_POS.X;
                    vPoint.y = DEST_POS.Y;
                    vPoint.z = DEST_POS.Z;
                    break;

                default:
                    TraceHelper.Fail("Not implemented");
                    return V3(0, 0, 0);
            }
            return vPoint;
        }

        /// <summary>
        /// Refits an arc so it still joins its start and end but passes through the picked point
        /// v_W, keeping the arc's turning sense. It returns false for other types, for a chord
        /// shorter than 1e-5, or for a point on the wrong side of the chord. Otherwise it rewrites
        /// T1, T2 and P1..P3 through ComputeCircleParams and updates LENGTH; P4 and P5 stay as they
        /// were.
        /// </summary>
        public bool ModifyMidPoint(Vector3 v_W)
        {
            switch (MOVTYP)
            {
                case 2:
                case 3:
                    // Type 2 uses -1 and type 3 uses +1, so the side test below rejects h <= 0 for
                    // type 2 and h >= 0 for type 3.
                    double fCWDir = MOVTYP == 2 ? -1 : 1;
                    // Arc, Center point, Points in World-Coordinates
                    Vector3 vCO = GeoHelpers.PI2Vec(START_POS);
                    Vector3 vCE = GeoHelpers.PI2Vec(DEST_POS);
                    Vector3 vCM = v_W;
                    // Points in Plane Coordinates
                    Vector2 vM = new Vector2(vCO.ScalProd(vX), vCO.ScalProd(vY));
                    Vector2 vE = new Vector2(vCE.ScalProd(vX), vCE.ScalProd(vY));
                    Vector2 vP = new Vector2(vCM.ScalProd(vX), vCM.ScalProd(vY));

                    Vector2 vME = vE - vM;
                    double d = vME.Length();
                    if (d < 1e-5)
                        return false; // degenerate!

                    // Normalized Orthogonal vector to MiddlePoint-Endpoint Vector
                    Vector2 vME_ = MathU.Orth(vE - vM) / d;

                    // Distance from current point to a MiddlePoint-Endpoint Segment Axis
                    double h = vME_.ScalProd(vP - vM);

                    // Check sense of rotation:
                    // Make this check only if we get a sensible distance (non-degenerate case)
                    if (h * fCWDir >= 0)
                        return false;

                    // r is derived from the two chord endpoints and the signed height h of the
                    // picked point above the chord.
                    double r = GeoHelpers.CircleBySegment(vM, vE, h);

                    // The large-arc flag is whether |h| exceeds r. For the circle through all
                    // three points, a height above the chord greater than the radius puts the
                    // point beyond the center, so the arc spans more than half the circle.
                    // Example: chord length 2 and h = 3 give a circle of radius 5/3, so the flag
                    // is set.
                    GeoHelpers.ComputeCircleParams(vM, vME, r, r < Math.Abs(h), MOVTYP, out _T1, out _T2, out _P[0], out _P[1], out _P[2]);
                    CalcLength();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Refits an arc so its tangent at the start (bStart) or at the end matches vT_W while both
        /// endpoints stay fixed. In plane coordinates vME is the half chord, d is its length and a
        /// is the cosine between the chord and the normal of the wanted tangent; the radius is then
        /// d / |a|. Example: a chord of 4 with a perpendicular tangent gives a = ±1 and radius 2, a
        /// half circle. A tangent at 45 degrees gives |a| ≈ 0.707 and radius ≈ 2.83.
        /// </summary>
        bool ModifyCircleTangent(bool bStart, Vector3 vT_W)
        {
            Vector3 vCO = GeoHelpers.PI2Vec(START_POS);
            Vector3 vCE = GeoHelpers.PI2Vec(DEST_POS);

            // Points in Plane Coordinates
            Vector2 vM = new Vector2(vCO.ScalProd(vX), vCO.ScalProd(vY));
            Vector2 vE = new Vector2(vCE.ScalProd(vX), vCE.ScalProd(vY));

            // Tangent-Vector in 2D-Rep
            Vector2 vT_2 = new Vector2(vT_W.ScalProd(vX), vT_W.ScalProd(vY));
            // vT_2 is normalized so that a below is a pure cosine.
            vT_2.Norm();

            Vector2 vME = (vE - vM) / 2;
            // d is read before vME is normalized, so 2 * d * vME below rebuilds the full chord
            // vector vE - vM.
            double d = vME.Length();
            vME.Norm();

            Vector2 vME_ = MathU.Orth(vT_2);

            double a = vME.ScalProd(vME_);

            // Expected sign of a: +1 for type 2 and -1 for type 3, flipped at the start. The
            // direction toward the center has a component along the chord at the start and against
            // it at the end.
            double fCWDir = MOVTYP == 2 ? 1 : -1;
            if (bStart)
                fCWDir = -fCWDir;

            // Sanity-Check sense of curvature
            if (fCWDir * a <= 0)
                return false;

            // The large-arc flag is set when the wanted tangent points against the chord
            // direction. At either end this means the arc turns away from the other endpoint
            // first, which happens only for sweeps over half a circle. A zero a was already
            // rejected above, which keeps d / a finite.
            GeoHelpers.ComputeCircleParams(vM, 2 * d * vME, Math.Abs(d / a), vT_2.ScalProd(vME) < 0, MOVTYP, out _T1, out _T2, out _P[0], out _P[1], out _P[2]);
            CalcLength();
            return true;
        }

        /// <summary>
        /// Only arcs accept tangent edits; other types return false and stay unchanged.
        /// </summary>
        public bool ModifyTangentStart(Vector3 vT_W)
        {
            switch (MOVTYP)
            {
                case 2:
                case 3:
                    return ModifyCircleTangent(true, vT_W);
            }
            return false;
        }

        public bool ModifyTangentDest(Vector3 vT_W)
        {
            switch (MOVTYP)
            {
                case 2:
                case 3:
                    return ModifyCircleTangent(false, vT_W);
            }
            return false;
        }

        /// <summary>
        /// Converts a curve parameter dT in [0,1] into the fraction of total length covered up to
        /// that point. Straight moves and arcs advance uniformly in t, so dT is returned unchanged.
        /// For splines and types 8 and 9 the method shortens T2 for a moment, lets CalcLength
        /// measure the partial curve, and then restores T2 and LENGTH. LENGTH must therefore hold
        /// the full length on entry.
        /// </summary>
        public double GetRelativeLength(double dT)
        {
            switch (MOVTYP)
            {
                case 10:
                case 5:
                case 11:
                    double l = LENGTH;
                    double t2 = T2;
                    // The spline range is cut at T1 + dT*(T2 - T1); for example T1 = 0, T2 = 2 and
                    // dT = 0.25 measure the parameter range 0..0.5.
                    T2 = T1 + dT * (T2 - T1);
                    CalcLength();
                    double r = LENGTH / l;
                    T2 = t2;
                    LENGTH = l;
                    return r;
                case 9:
                case 8:
                    double l2 = LENGTH;
                    double t3 = T2;
                    // For types 8 and 9, T2 is a sweep from T1, so scaling it gives the partial
                    // sweep: T2 = -60 with dT = 0.5 measures -30 degrees.
                    T2 = dT * T2;
                    CalcLength();
                    double r3 = LENGTH / l2;
                    T2 = t3;
                    LENGTH = l2;
                    return r3;
            }
            return dT;
        }


        /// <summary>
        /// Inverse of GetRelativeLength: finds the t in [0,1] whose partial length equals dRelLen *
        /// LENGTH. It brackets the root of u(t) by stepping 0.2 at a time away from the start guess
        /// and bisects up to 16 times until a Newton step looks safe. It then hands the best guess
        /// to MathU.Newton with the unused part of a 32-step budget. Other types are uniform in
        /// length and return dRelLen.
        /// </summary>
        public double GetTimeParameter(double dRelLen)
        {
            switch (MOVTYP)
            {
                case 5:
                case 9:
                case 8:
                case 10:
                case 11:
                     // Numerically solve u(t) = d for t
                    double d = dRelLen * LENGTH;
                    // Wanted relative length u(t) - u(0)
                    Fun1 u = delegate(double t)
                    {
                        return GetRelativeLength(t) * LENGTH - d;  
                    };
                    Fun1 du = delegate(double t)
                    {
                        // du is the speed |dC/dt|, the rate at which arc length grows with t;
                        // outside 3D mode the z part is dropped.
                        Vector3 vDeriv = GetTangent(t);
                        if (!MODE_3D)
                            vDeriv.z = 0;

                        return vDeriv.Length();
                    };

            // Solve with bracketing and bisection and newton-hybrid
            double dLeft = dRelLen;
            // Both ends start at dRelLen, which is already the right t for a uniform curve.
            // Because u grows with t, a negative value means the root lies to the right, and the
            // right end steps by 0.2 until u >= 0; a positive value moves the left end the same
            // way. Example: u(0.5) = -0.3 and u(0.7) = 0.1 leave the bracket [0.5, 0.7].
            double dRight = dRelLen;
            double vLeft = u(dLeft);
            // dMin holds u at the right end and vLeft holds u at the left end throughout the
            // search.
            double dMin = vLeft;
            // Within 1e-10 of zero no bracketing happens: both ends stay equal, the loop below is
            // skipped and Newton starts from dRelLen.
            if (vLeft < -1e-10)
            {
                while (u(dRight) < 0) // Bracket
                    dRight += 0.2;
                dMin = u(dRight);
            }
            else if (vLeft > 1e-10)
            {
                while (u(dLeft) > 0) // Bracket
                    dLeft -= 0.2;
                vLeft = u(dLeft);
            }

            // The starting guess is whichever bracket end has the smaller |u|.
            double dGuess = dLeft;
            double fGuess = vLeft;
            if (Math.Abs(dMin) < Math.Abs(vLeft))
            {
                dGuess = dRight;
                fGuess = dMin;
            }

            int cnt = 0; // total number of iterations
            bool isFirst = true;
            // At most 16 bisection steps are taken; cnt also reduces the Newton budget afterwards.
            while (Math.Abs(fGuess) > 1e-10 && cnt != 16)
            {
                // Each time the guess improves, tests whether Newton would converge from it. With
                // f = u, f' = |C'| and f'' = C'·C''/|C'|, the Newton condition |f·f''/f'^2| < 1
                // becomes |u·(C'·C'')| < |C'|^3, which is what dn is compared against.
                if (isFirst)
                {
                    Vector3 existDeriv = GetTangent(dGuess);
                    Vector3 existSecond = GetSecondDeriv(dGuess);
                    if (!MODE_3D)
                    {
                        existDeriv.z = 0;
                        existSecond.z = 0;
                    }
                    // Actually we should take here the tangent vector in the 3D space
                    // made by both derivNow and secondDeriv.
                    // Because of stopping criteria below is sufficient to take the projection
                    double dn = fGuess * existDeriv.ScalProd(existSecond);
                    if (Math.Abs(dn) < Math.Pow(existDeriv.Length(), 3))
                        break;  // may become a little bit faster but function became less stable
                    isFirst = false;
                }

                // Bisection step: the midpoint replaces the end whose u has the same sign, so the
                // root stays bracketed.
                double x = (dLeft + dRight) / 2;
                double y = u(x);
                if (y < 0.0)
                {
                    dLeft = x;
                    vLeft = y;
                }
                else
                {
                    dRight = x;
                    dMin = y;
                }

                // Only an improvement moves the guess and re-arms the Newton test.
                if (Math.Abs(y) <= Math.Abs(fGuess))
                {
                    dGuess = x;
                    fGuess = y;
                    isFirst = true;
                }
                cnt++;
            }

            // The iteration budget is 32 minus the bisections already spent, for example 20 after
            // 12 bisections.
            double tResult = MathU.Newton(u, du, dGuess, fGuess, 1e-10, 1e-7, 16 + 16 - cnt);

            // The result is clamped because the bracketing may step outside [0,1] and callers
            // expect a valid t.
            return Math.Min(1, Math.Max(0, tResult));
            }
            return dRelLen;
        }

        /// <summary>
        /// Returns the distance from v to the segment v1–v2 and, in lambda, the position of the
        /// nearest point on it as a fraction from v1.
        /// </summary>
        double DistToLineSegment(Vector3 v1, Vector3 v2, Vector3 v, out double lambda)
        {
            Vector3 v12 = v2 - v1;
            double d = v12.Length();
            // A zero-length segment returns distance 0 and lambda 0 regardless of v.
            if (d == 0)
            {
                lambda = 0;
                return 0;
            }

            // l is the projection of v onto the line in units of the segment length, clamped so
            // the nearest point stays on the segment. Example v1 = (0,0,0), v2 = (2,0,0), v =
            // (3,1,0): l = 6/4 = 1.5, lambda becomes 1 and the distance is sqrt(2).
            double l = v12.ScalProd(v - v1) / (d * d);
            lambda = Math.Min(1, Math.Max(0, l));
            return ((v1 + lambda * v12) - v).Length();
        }

        /// <summary>
        /// Returns the curve parameter t of the point on the segment nearest v_W, not a length
        /// fraction. Straight moves project exactly and type 120 returns 0. All other types are
        /// approximated by a polyline of 200 pieces through GetPnt samples.
        /// </summary>
        private double GetClosestPoint(Vector3 v_W)
        {
            int iDIVISIONS = 200;

            Vector3 vStart = GeoHelpers.PI2Vec(START_POS);
            Vector3 vDest = GeoHelpers.PI2Vec(DEST_POS);
            switch (MOVTYP)
            {
                case 1:
                case 100:
                case 101:
                case 102:
                    double l;
                    DistToLineSegment(vStart, vDest, v_W, out l);
                    return l;
                case 120:
                    return 0;
                default:
                    {
                        // The polyline starts at START_POS rather than at GetPnt(0); piece i ends
                        // at t = i/200.
                        Vector3 vPrev = vStart;
                        double mind = double.PositiveInfinity;
                        int imind = -1;
                        double lambdamin = double.NaN;
                        for (int i = 1; i <= iDIVISIONS; ++i)
                        {
                            Vector3 vCur = GetPnt((double)i / iDIVISIONS);
                            double lambda;
                            double d = DistToLineSegment(vPrev, vCur, v_W, out lambda);
                            if (d < mind)
                            {
                                mind = d;
                                imind = i;
                                lambdamin = lambda;
                            }
                            vPrev = vCur;
                        }

                        // The nearest piece i, at position lambda on that piece, maps back to t =
                        // (i - 1 + lambda) / 200; for example i = 50 and lambda = 0.4 give 0.247.
                        // If no sample distance is below infinity, imind stays -1 and lambdamin
                        // stays NaN, so the result is NaN.
                        double rel = ((imind - 1 + lambdamin) / iDIVISIONS);
                        return rel;
                    }
            }
        }

        /// <summary>
        /// Moves help position iHIndex to the point on the segment nearest v_W. A HELPID of zero
        /// marks an unused slot and is refused. The nearest t is converted to a length fraction and
        /// clamped to [0,1], so HELPPOS holds fractions of length rather than curve parameters.
        /// iHIndex must be a valid index of both arrays, or the access throws.
        /// </summary>
        public bool ModifyHPoint(int iHIndex, Vector3 v_W)
        {
            if (HELPID[iHIndex] == 0)
                return false;

            double rel = GetRelativeLength(GetClosestPoint(v_W));
            HELPPOS[iHIndex] = Math.Min(1, Math.Max(0, rel));
            return true;
        }

        /// <summary>
        /// Refits an arc after its start or end has moved. It keeps the old radius P3 where
        /// possible and the old choice between more and less than half a circle (|T2| &gt; 180).
        /// Here vE is the chord from start to end in plane coordinates and r is its length.
        /// </summary>
        private bool CirclePosModified()
        {
            Vector3 vCO = GeoHelpers.PI2Vec(START_POS);
            Vector3 vCE = GeoHelpers.PI2Vec(DEST_POS) - vCO;

            // Points in Plane Coordinates
            Vector2 vM = new Vector2( vCO.ScalProd(vX), vCO.ScalProd(vY) );
            Vector2 vE = new Vector2( vCE.ScalProd(vX), vCE.ScalProd(vY) );

            double r = vE.Length();
            if (r < 1e-5)
                return false; // degenerate!

            // No circle narrower than the chord can span it, so the radius is raised to half the
            // chord: a chord of 10 with an old radius of 4 becomes radius 5, a half circle.
            double fOldR = P3;
            if (fOldR < r / 2)
                fOldR = r / 2; 

            GeoHelpers.ComputeCircleParams(vM, vE, fOldR, Math.Abs(T2) > 180, MOVTYP, out _T1, out _T2, out _P[0], out _P[1], out _P[2]);
            // The height terms come from the basis normal: P4 is the start's height along vN and
            // P5 is the rise from start to end, matching the z = P4 + t*P5 that GetPnt uses.
            P4 = vCO.ScalProd(vN);
            P5 = vCE.ScalProd(vN);
            CalcLength();
            return true;
        }

        /// <summary>
        /// Moves the start to v_W and refits the shape according to the type, returning whether the
        /// type allowed it. Types 8 and 9 cannot be edited and return true only when v_W already
        /// equals the start within 1e-7. Type 120 moves both positions because it is a single
        /// point.
        /// </summary>
        public bool ModifyStartPoint(Vector3 v_W)
        {
            switch (MOVTYP)
            {
                case 1:
                case 100:
                case 101:
                case 102:
                    GeoHelpers.AssignPos(START_POS, v_W);
                    CalcLength();
                    return true;
                case 2:
                case 3:
                    GeoHelpers.AssignPos(START_POS, v_W);
                    return CirclePosModified();
                // Splines are edited in point/tangent form. After TransfSplPH, P1, P5 and P9 hold
                // the values at spline parameter 0, so they are overwritten and the polynomial is
                // rebuilt, keeping the tangents and the end values. Type 5 has no z polynomial, so
                // its z follows START_POS only.
                case 5:
                case 10:
                    GeoHelpers.AssignPos(START_POS, v_W);
                    TransfSplPH();
                    P1 = v_W.x;
                    P5 = v_W.y;
                    if (MOVTYP == 10)
                        P9 = v_W.z;
                    TransfSplHP();
                    CalcLength();
                    return true;
                case 9:
                case 8:
                    return (v_W - GeoHelpers.PI2Vec(START_POS)).Length() <= 1e-7;
                case 120:
                    GeoHelpers.AssignPos(START_POS, v_W);
                    GeoHelpers.AssignPos(DEST_POS, v_W);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the end to v_W and refits the shape like ModifyStartPoint does for the start.
        /// Spline edits overwrite P2, P6 and P10, the values at spline parameter 1. Types 8 and 9
        /// always refuse.
        /// </summary>
        public bool ModifyDestPoint(Vector3 v_W)
        {
            switch (MOVTYP)
            {
                case 1:
                case 100:
                case 101:
                case 102:
                    // A type-100 move of zero length is treated as a point: moving its end moves
                    // its start as well, so its length stays zero.
                    bool isEmptyLinear = (MOVTYP == 100 && LENGTH == 0);
                    GeoHelpers.AssignPos(DEST_POS, v_W);
                    if (isEmptyLinear)
                        GeoHelpers.AssignPos(START_POS, v_W);

                    CalcLength();
                    return true;
                case 2:
                case 3:
                    GeoHelpers.AssignPos(DEST_POS, v_W);
                    return CirclePosModified();
                case 5:
                case 10:
                    GeoHelpers.AssignPos(DEST_POS, v_W);
                    TransfSplPH();
                    P2 = v_W.x;
                    P6 = v_W.y;
                    if (MOVTYP == 10)
                        P10 = v_W.z;
                    TransfSplHP();
                    CalcLength();
                    return true;
                case 9:
                case 8:
                    return false;
                case 120:
                    GeoHelpers.AssignPos(START_POS, v_W);
                    GeoHelpers.AssignPos(DEST_POS, v_W);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the segment length in LENGTH for each known type and returns true; unknown types
        /// return false and leave LENGTH alone. Straight moves include z only in MODE_3D. Type 101
        /// counts only the z distance. Type 102 stores 1 if any coordinate or extra axis differs
        /// and 0 otherwise, so its LENGTH is only ever 0 or 1.
        /// </summary>
        public bool CalcLength()
        {
            switch (MOVTYP)
            {
                case 1:
                case 100:
                    if (MODE_3D)
                        LENGTH = Math.Sqrt(Math.Pow(DEST_POS.X - START_POS.X, 2) + Math.Pow(DEST_POS.Y - START_POS.Y, 2) + Math.Pow(DEST_POS.Z - START_POS.Z, 2));
                    else
                        LENGTH = Math.Sqrt(Math.Pow(DEST_POS.X - START_POS.X, 2) + Math.Pow(DEST_POS.Y - START_POS.Y, 2));
                    return true;
                case 101:
                    LENGTH = Math.Abs(DEST_POS.Z - START_POS.Z);
                    return true;
                case 102:
                    if (DEST_POS.X != START_POS.X || DEST_POS.Y != START_POS.Y || DEST_POS.Z != START_POS.Z
                        || DEST_POS.A1 != START_POS.A1 || DEST_POS.A2 != START_POS.A2 || DEST_POS.A3 != START_POS.A3
                        || DEST_POS.A4 != START_POS.A4 || DEST_POS.A5 != START_POS.A5 || DEST_POS.A6 != START_POS.A6
                        || DEST_POS.AA != START_POS.AA || DEST_POS.BB != START_POS.BB || DEST_POS.CC != START_POS.CC)
                        LENGTH = 1;
                    else
                        LENGTH = 0;
                    return true;

                case 2:
                case 3:
                    // Arc length is the radius times the sweep in radians, and in 3D the rise P5
                    // is added as for a helix. Example P3 = 10, T2 = 90 gives 15.71; with P5 = 5
                    // the result is sqrt(15.71^2 + 25) ≈ 16.48.
                    double fX = Math.Abs(P3 * T2 / 180 * Math.PI );
                    if(MODE_3D)
                        LENGTH = Math.Sqrt(Math.Pow(fX, 2) + Math.Pow(P5,2));
                    else
                        LENGTH = fX;
                    return true;
                case 9:
                case 8:
                    // L = INT sqrt(1 + (P8 * P8 - 1) * cos(beta)^2) d beta, scaled by P5
                    double dRootT = T1 / 180 * Math.PI;
                    double dRootT2 = dRootT + T2 / 180 * Math.PI;
                    // LENGTH holds P8^2 - 1 for a moment because the integrand below reads that
                    // field. It must not change until Simpson returns, after which the real length
                    // overwrites it.
                    LENGTH = P8 * P8 - 1;
                    // Type 8 sweeps with a negative T2 (InIntervalAngle asserts T2 <= 0 for it),
                    // so its integral is negative and the factor -1 makes the length positive.
                    double dSign = MOVTYP == 8 ? -1 : 1;
                    Fun1 f = 
                        delegate(double x) { return Math.Sqrt(1 + LENGTH * Math.Pow(Math.Cos(x), 2)); };

                    LENGTH = dSign * P5 * Integrate.Simpson(f, dRootT, dRootT2, 32);
                    return true;
                case 5:
                case 10:
                case 11:
                    Fun1 f2 = null;
                    if (MOVTYP == 11)
                    {
                        if (f2 == null)
                            f2 = delegate(double x) { return GetSpline5Tangent(x).Length(); };
                    }
                    else
                    {
                        if (f2 == null)
                            f2 = delegate(double x) { return GetSplineTangent(x).Length(); };
                    }
                    // Spline length is the integral of the tangent's magnitude over T1..T2 by
                    // Simpson's rule with 32 intervals; for type 5 the tangent has no z part here.
                    LENGTH = Integrate.Simpson(f2, T1, T2, 32);
                    return true;
                case 120:
                    LENGTH = 0;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// After changing the parameter arc end position will re-caculated.
        /// </summary>
        /// <returns></returns>
        public bool CalcDestPoint()
        {
            switch (MOVTYP)
            {
                case 2:
                case 3:
                    // The arc end sits at angle T1 + T2 and height P4 + P5 and is mapped by the
                    // basis in 3D mode, which matches GetPnt at t = 1.
                    Vector3 vCE = V3(P1 + Math.Cos((T1 + T2) / 180 * Math.PI) * P3, P2 + Math.Sin((T1 + T2) / 180 * Math.PI) * P3, P4 + P5);
                    if (MODE_3D)
                    {
                        Matrix3 m = new Matrix3(vX, vY, vN);
                        vCE = m.Times(vCE);
                    }
                    GeoHelpers.AssignPos(DEST_POS, vCE);
                    return true;
                // Types 5, 8 and 9 set only X and Y here, and their Z keeps its stored value;
                // types with no case return false.
                case 5:
                    Vector3 v = GetSplinePnt(T2);
                    DEST_POS.X = v.x;
                    DEST_POS.Y = v.y;
                    return true;
                case 9:
                case 8:
                    {
                        double a = Math.Cos((T1 + T2) / 180 * Math.PI);
                        double b = Math.Sin((T1 + T2) / 180 * Math.PI);
                        DEST_POS.X = P1 + a * P3 * P5 - b * P6 * P4;
                        DEST_POS.Y = P2 + b * P3 * P6 + a * P5 * P4;
                        return true;
                    }
                case 10:
                    GeoHelpers.AssignPos(DEST_POS, GetSplinePnt(T2));
                    return true;
                case 11:
                    GeoHelpers.AssignPos(DEST_POS, GetSpline5Pnt(T2));
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Cubic in Horner form with the highest power first: x uses P1..P4, y uses P5..P8, and z
        /// uses P9..P12 only for type 10. Example: P1..P4 = 1, 0, 0, 2 at t = 2 give x = 10.
        /// </summary>
        private Vector3 GetSplinePnt(double t)
        {
            Vector3 vPoint = V3(
                        ((P1 * t + P2) * t + P3) * t + P4,
                        ((P5 * t + P6) * t + P7) * t + P8,
                        MOVTYP == 10 ? ((P9 * t + P10) * t + P11) * t + P12 : 0
                        );
            return vPoint;
        }
        /// <summary>
        /// Derivative of the cubic with respect to the spline parameter, not to t in [0,1];
        /// GetTangent multiplies it by T2 - T1.
        /// </summary>
        private Vector3 GetSplineTangent(double t)
        {
            return V3(
                        (3 * P1 * t + 2 * P2) * t + P3,
                        (3 * P5 * t + 2 * P6) * t + P7,
                        MOVTYP == 10 ? (3 * P9 * t + 2 * P10) * t + P11 : 0
                        );
        }
        /// <summary>
        /// Second derivative with respect to the spline parameter; GetSecondDeriv scales it by (T2
        /// - T1)^2.
        /// </summary>
        private Vector3 GetSplineSecondDeriv(double t)
        {
            return V3(
                        6 * P1 * t + 2 * P2,
                        6 * P5 * t + 2 * P6,
                        MOVTYP == 10 ? 6 * P9 * t + 2 * P10 : 0
                        );
        }
        /// <summary>
        /// Quintic with six coefficients per axis, highest power first: x uses P1..P6, y uses
        /// P7..P12 and z uses P13..P18.
        /// </summary>
        private Vector3 GetSpline5Pnt(double t)
        {
            return V3(
                ((((P1 * t + P2) * t + P3) * t + P4) * t + P5) * t + P6,
                ((((P7 * t + P8) * t + P9) * t + P10) * t + P11) * t + P12,
                ((((P13 * t + P14) * t + P15) * t + P16) * t + P17) * t + P18
                );

        }
        private Vector3 GetSpline5Tangent(double t)
        {
            return V3(
                        (((5 * P1 * t + 4 * P2) * t + 3 * P3) * t + 2 * P4) * t + P5,
                        (((5 * P7 * t + 4 * P8) * t + 3 * P9) * t + 2 * P10) * t + P11,
                        (((5 * P13 * t + 4 * P14) * t + 3 * P15) * t + 2 * P16) * t + P17
                        );
        }
        private Vector3 GetSpline5SecondDeriv(double t)
        {
            return V3(
                        ((20 * P1 * t + 12 * P2) * t + 6 * P3) * t + 2 * P4,
                        ((20 * P7 * t + 12 * P8) * t + 6 * P9) * t + 2 * P10,
                        ((20 * P13 * t + 12 * P14) * t + 6 * P15) * t + 2 * P16
                        );
        }

        static Vector3 V3(double x, double y, double z)
        {
            return new Vector3(x,y,z);
        }

        /// <summary>
        /// Axis-aligned bounding box of the segment. Straight moves and type 11 use only their two
        /// positions. Arcs and types 8 and 9 add the extreme points at 0, 90, 180 and 270 degrees
        /// when the sweep reaches them. Splines 5 and 10 use Bezier control points. Types 4, 6, 7
        /// and any type without a case return a box with both corners at default(Vector3).
        /// </summary>
        public BBox GetDimensionXYZ()
        {
            Vector3 vMin = default(Vector3);
            Vector3 vMax = default(Vector3);
            switch (_MOVTYP)
            {
                case 1:
                case 100:
                case 101:
                    vMin.x = Math.Min(START_POS.X, DEST_POS.X);
                    vMax.x = Math.Max(START_POS.X, DEST_POS.X);
                    vMin.y = Math.Min(START_POS.Y, DEST_POS.Y);
                    vMax.y = Math.Max(START_POS.Y, DEST_POS.Y);
                    vMin.z = Math.Min(START_POS.Z, DEST_POS.Z);
                    vMax.z = Math.Max(START_POS.Z, DEST_POS.Z);
                    break;
                case 2:
                case 3:
                    double fRootT = T1 / 180 * Math.PI;
                    double fRootT1T2 = (T1 + T2) / 180 * Math.PI;
                    double dMax;
                    // For each axis an extreme reached inside the sweep gives the full radius;
                    // otherwise the better of the two end angles counts. Example type 3, T1 = 350,
                    // T2 = 30: angle 0 lies in the sweep, so the maximum x is P1 + P3.
                    if (InIntervalAngle(0))
                        dMax = 1;
                    else
                        dMax = Math.Max(Math.Cos(fRootT), Math.Cos(fRootT1T2));
                    vMax.x = P1 + dMax * P3;
                    if (InIntervalAngle(180))
                        dMax = -1;
                    else
                        dMax = Math.Min(Math.Cos(fRootT), Math.Cos(fRootT1T2));
                    vMin.x = P1 + dMax * P3;
                    if (InIntervalAngle(90))
                        dMax = 1;
                    else
                        dMax = Math.Max(Math.Sin(fRootT), Math.Sin(fRootT1T2));
                    vMax.y = P2 + dMax * P3;
                    if (InIntervalAngle(270))
                        dMax = -1;
                    else
                        dMax = Math.Min(Math.Sin(fRootT), Math.Sin(fRootT1T2));
                    vMin.y = P2 + dMax * P3;
                    vMin.z = Math.Min(P4, P4 + P5);
                    vMax.z = Math.Max(P4, P4 + P5);
                    // In 3D the eight corners of the box in plane coordinates are mapped by the
                    // basis, and their minimum and maximum enclose the rotated arc, though not
                    // tightly.
                    if (MODE_3D)
                    {
                        Matrix3 m = new Matrix3(vX, vY, vN);
                        List<Vector3> vV = new List<Vector3>();
                        vV.Add(m.Times(vMin.x, vMin.y, vMin.z));
                        vV.Add(m.Times(vMin.x, vMin.y, vMax.z));
                        vV.Add(m.Times(vMin.x, vMax.y, vMin.z));
                        vV.Add(m.Times(vMin.x, vMax.y, vMax.z));
                        vV.Add(m.Times(vMax.x, vMin.y, vMin.z));
                        vV.Add(m.Times(vMax.x, vMin.y, vMax.z));
                        vV.Add(m.Times(vMax.x, vMax.y, vMin.z));
                        vV.Add(m.Times(vMax.x, vMax.y, vMax.z));
                        vMin = GeoHelpers.MinS(vV);
                        vMax = GeoHelpers.MaxS(vV);
                    }
                    break;
                case 9:
                case 8:
                    // Types 8 and 9 bound themselves as a circle of radius P5 around (P1,P2), with
                    // the end angles shifted by P7 in radians.
                    double fRootT2 = T1 / 180 * Math.PI + P7;
                    double fRootT1T22 = (T1 + T2) / 180 * Math.PI + P7;
                    double dMax2;
                    if (InIntervalAngle(0))
                        dMax2 = 1;
                    else
                        dMax2 = Math.Max(Math.Cos(fRootT2), Math.Cos(fRootT1T22));
                    vMax.x = P1 + dMax2 * P5;
                    if (InIntervalAngle(180))
                        dMax2 = -1;
                    else
                        dMax2 = Math.Min(Math.Cos(fRootT2), Math.Cos(fRootT1T22));
                    vMin.x = P1 + dMax2 * P5;
                    if (InIntervalAngle(90))
                        dMax2 = 1;
                    else
                        dMax2 = Math.Max(Math.Sin(fRootT2), Math.Sin(fRootT1T22));
                    vMax.y = P2 + dMax2 * P5;
                    if (InIntervalAngle(270))
                        dMax2 = -1;
                    else
                        dMax2 = Math.Min(Math.Sin(fRootT2), Math.Sin(fRootT1T22));
                    vMin.y = P2 + dMax2 * P5;

                    vMin.z = Math.Min(START_POS.Z, DEST_POS.Z);
                    vMax.z = Math.Max(START_POS.Z, DEST_POS.Z);
                    break;

                case 5:
                case 10:
                    // In point/tangent form P1 and P2 are the end values, and P1 + P3 and P2 - P4
                    // are the inner Bezier control points of the cubic on [0,1]. The curve there
                    // stays within the range of these four values. TransfSplHP below restores the
                    // coefficients, so P is rewritten only for the duration of this case.
                    TransfSplPH();
                    vMin.y = Math.Min(Math.Min(P5, P6), Math.Min(P5 + P7, P6 - P8));
                    vMax.y = Math.Max(Math.Max(P5, P6), Math.Max(P5 + P7, P6 - P8));
                    vMin.x = Math.Min(Math.Min(P1, P2), Math.Min(P1 + P3, P2 - P4));
                    vMax.x = Math.Max(Math.Max(P1, P2), Math.Max(P1 + P3, P2 - P4));
                    if (MOVTYP == 5)
                    {
                        vMin.z = Math.Min(START_POS.Z, DEST_POS.Z);
                        vMax.z = Math.Max(START_POS.Z, DEST_POS.Z);
                    }
                    else if (MOVTYP == 10)
                    {
                        vMin.z = Math.Min(Math.Min(P9, P10), Math.Min(P9 + P11, P10 - P12));
                        vMax.z = Math.Max(Math.Max(P9, P10), Math.Max(P9 + P11, P10 - P12));
                    }
                    TransfSplHP();
                    break;
                case 11:
                    vMin.x = Math.Min(START_POS.X, DEST_POS.X);
                    vMax.x = Math.Max(START_POS.X, DEST_POS.X);
                    vMin.y = Math.Min(START_POS.Y, DEST_POS.Y);
                    vMax.y = Math.Max(START_POS.Y, DEST_POS.Y);
                    vMin.z = Math.Min(START_POS.Z, DEST_POS.Z);
                    vMax.z = Math.Max(START_POS.Z, DEST_POS.Z);
                    break;
                case 200:
                case 120:
                    vMin.x = DEST_POS.X;
                    vMin.y = DEST_POS.Y;
                    vMin.z = DEST_POS.Z;
                    vMax.x = DEST_POS.X;
                    vMax.y = DEST_POS.Y;
                    vMax.z = DEST_POS.Z;
                    break;

                case 4:
                    break;
                case 6:
                    break;
                case 7:
                    break;
            }
            return new BBox(vMin, vMax);
        }

        /// <summary>
        /// Check if the circle point at angle d (in degrees) lies in the arc interval [T1, T1+T2]
        /// </summary>
        /// <returns>True if d is in the interval</returns>
        bool InIntervalAngle(double d)
        {
            Trace.Assert(MOVTYP == 2 || MOVTYP == 3
                || MOVTYP == 8 || MOVTYP == 9);
            Trace.Assert(Math.Abs(T2) <= 360);
            Trace.Assert(0 <= d && d < 360);
            
            double dMin; double dMax;
            // Types 2 and 8 sweep negatively, so the reduced T1 is the upper end of the interval;
            // types 3 and 9 start there and go up. d is also tried shifted by ±360 to catch
            // wraparound. Example type 3, T1 = 350, T2 = 30: the interval is [350, 380], and d = 0
            // matches as 360.
            if (MOVTYP == 2 || MOVTYP == 8)
            {
                Trace.Assert(T2 <= 0);
                dMax = MathU.fmod(T1, 360); // interval 0, 360
                dMin = dMax + T2;
            }
            else
            {
                Trace.Assert(T2 >= 0);
                dMin = MathU.fmod(T1, 360); // interval 0, 360
                dMax = dMin + T2;
            }
            Trace.Assert(-360 <= dMin && dMin <= 360 && dMin <= dMax && dMax - dMin <= 360 + .00001);

            // Middle point d in [min, max]?
            return (dMin <= d) && (d <= dMax) || (dMin <= (d - 360)) && ((d - 360) <= dMax) || (dMin <= (d + 360)) && ((d + 360) <= dMax);
        }

        /// <summary>
        /// Type 120 carries no motion: its length is zero and GetPnt returns DEST_POS for every t.
        /// </summary>
        public bool IsAdministrative()
        {
            return MOVTYP == 120;
        }
        
        /// <summary>
        /// Types 8 and 9 refuse start and end edits, in line with ModifyStartPoint and
        /// ModifyDestPoint.
        /// </summary>
        public bool IsStartDestMutable()
        {
            switch (MOVTYP)
            {
                case 9:
                case 8:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only arcs support mid-point and tangent edits, matching the types handled by
        /// ModifyMidPoint and ModifyTangentStart/Dest.
        /// </summary>
        public bool IsMidPointMutable()
        {
            switch (MOVTYP)
            {
                case 2:
                case 3:
                    return true;
            }
            return false;
        }

        public bool IsTangentMutable()
        {
            switch (MOVTYP)
            {
                case 2:
                case 3:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Derivative of GetPnt with respect to t in [0,1]; its length is the speed that
        /// GetTimeParameter uses. Spline types scale the parameter derivative by T2 - T1 by the
        /// chain rule. Types 5, 8 and 9 take the z rate from their straight z line. Types 0 and 120
        /// and unknown types give the zero vector.
        /// </summary>
        public Vector3 GetTangent(double t)
        {
            switch (MOVTYP)
            {
                case 0:
                    return V3(0, 0, 0);
                case 1:
                case 100:
                case 101:
                case 102:
                    return V3(DEST_POS.X - START_POS.X, DEST_POS.Y - START_POS.Y, DEST_POS.Z - START_POS.Z);

                case 2:
                case 3:
                    // The speed in the plane is the radius times the angular rate T2 in radians:
                    // P3 = 10 and T2 = 90 give 15.71.
                    Vector3 vDeriv = V3(-Math.Sin((T1 + t * T2) / 180 * Math.PI) * P3 * T2 / 180 * Math.PI, Math.Cos((T1 + t * T2) / 180 * Math.PI) * P3 * T2 / 180 * Math.PI, P5);
                    if (MODE_3D)
                    {
                        Matrix3 m = new Matrix3(vX, vY, vN);
                        vDeriv = m.Times(vDeriv);
                    }
                    return vDeriv;

                case 5:
                    {
                        Vector3 v = GetSplineTangent(T1 + t * (T2 - T1));
                        return V3(v.x * (T2 - T1), v.y * (T2 - T1), DEST_POS.Z - START_POS.Z);
                    }
                case 9:
                case 8:
                    {
                        double a = (T1 + t * T2) / 180 * Math.PI;
                        double e0 = T2 / 180 * Math.PI;
                        double b = Math.Cos(a) * e0;
                        double c = Math.Sin(a) * e0;
                        return V3(-c * P3 * P5 - b * P6 * P4, b * P3 * P6 - c * P5 * P4, DEST_POS.Z - START_POS.Z);
                    }
                case 11:
                    return GetSpline5Tangent(T1 + t * (T2 - T1)) * (T2 - T1);
                case 10:
                    return GetSplineTangent(T1 + t * (T2 - T1)) * (T2 - T1);
                case 120:
                    return V3(0,0,0);
            }

            return V3(0, 0, 0);
        }


        /// <summary>
        /// Second derivative with respect to t; spline results are scaled by (T2 - T1)^2. The z
        /// part is zero for types 2, 3, 5, 8 and 9 because their z is linear in t.
        /// </summary>
        public Vector3 GetSecondDeriv(double t)
        {
            switch (MOVTYP)
            {
                case 0:
                case 1:
                case 100:
                case 101:
                case 102:
                    return V3(0, 0, 0);

                case 2:
                case 3:
                    double a = (T1 + t * T2) * (Math.PI / 180);
                    // Arc acceleration points toward the center: -P3 times the squared angular
                    // rate in radians, applied to the radial direction.
                    Vector3 vDeriv = V3(Math.Cos(a), Math.Sin(a), 0) * -P3 * MathU.Sq(T2 * (Math.PI / 180));
                    if (MODE_3D)
                    {
                        Matrix3 m = new Matrix3(vX, vY, vN);
                        vDeriv = m.Times(vDeriv);
                    }
                    return vDeriv;

                case 5:
                    {
                        Vector3 v = GetSplineSecondDeriv(T1 + t * (T2 - T1));
                        return V3(v.x * (T2 - T1) * (T2 - T1), v.y * (T2 - T1) * (T2 - T1), 0);
                    }
                case 9:
                case 8:
                    {
                        double a0 = (T1 + t * T2) / 180 * Math.PI;
                        double b0 = -MathU.Sq(T2 / 180 * Math.PI);
                        double c = Math.Cos(a0) * b0;
                        double d = Math.Sin(a0) * b0;
                        return V3(c * P3 * P5 - d * P4 * P6, c * P4 * P5 + d * P3 * P6, 0);
                    }

                case 11:
                    return GetSpline5SecondDeriv(T1 + t * (T2 - T1)) * (T2 - T1) * (T2 - T1);
                case 10:
                    return GetSplineSecondDeriv(T1 + t * (T2 - T1)) * (T2 - T1) * (T2 - T1);
                case 120:
                    return V3(0,0,0);
            }

            return V3(0, 0, 0);
        }

        /// <summary>
        /// Converts each axis from point/tangent form back to cubic coefficients. With start p0 =
        /// P1, end p1 = P2 and tangents m0 = 3*P3 and m1 = 3*P4, the coefficients are 2p0 - 2p1 +
        /// m0 + m1, -3p0 + 3p1 - 2m0 - m1, m0 and p0. It is the exact inverse of TransfSplPH for
        /// the cubic on [0,1]. Only types 5 and 10 are expected, and z is converted only for type
        /// 10.
        /// </summary>
        public bool TransfSplHP()
        {
            Trace.Assert(MOVTYP == 5 || MOVTYP == 10);
            double x = 2 * P1 - 2 * P2 + 3 * P3 + 3 * P4;
            double y = -3 * P1 + 3 * P2 - 6 * P3 - 3 * P4;
            double z = 3 * P3;
            double z0 = P1;
            P1 = x;
            P2 = y;
            P3 = z;
            P4 = z0;

            x = 2 * P5 - 2 * P6 + 3 * P7 + 3 * P8;
            y = -3 * P5 + 3 * P6 - 6 * P7 - 3 * P8;
            z = 3 * P7;
            z0 = P5;
            P5 = x;
            P6 = y;
            P7 = z;
            P8 = z0;
            if (MOVTYP == 10)
            {
                x = 2 * P9 - 2 * P10 + 3 * P11 + 3 * P12;
                y = -3 * P9 + 3 * P10 - 6 * P11 - 3 * P12;
                z = 3 * P11;
                z0 = P9;
                P9 = x;
                P10 = y;
                P11 = z;
                P12 = z0;
            }

            return true;
        }

        /// <summary>
        /// Converts cubic coefficients a, b, c, d into the value at 0 (d), the value at 1 (a + b +
        /// c + d), and one third of the derivatives at 0 (c) and at 1 (3a + 2b + c). Example a = 1,
        /// b = c = d = 0 gives 0, 1, 0, 1. The thirds make P1 + P3 and P2 - P4 Bezier control
        /// points. Every caller switches back with TransfSplHP afterwards.
        /// </summary>
        public bool TransfSplPH()
        {
            Trace.Assert(MOVTYP == 5 || MOVTYP == 10);
            double x = P4;
            double y = P1 + P2 + P3 + P4;
            double z = P3;
            double z0 = 3 * P1 + 2 * P2 + P3;
            P1 = x;
            P2 = y;
            P3 = z / 3;
            P4 = z0 / 3;

            x = P8;
            y = P5 + P6 + P7 + P8;
            z = P7;
            z0 = 3 * P5 + 2 * P6 + P7;
            P5 = x;
            P6 = y;
            P7 = z / 3;
            P8 = z0 / 3;

            if (MOVTYP == 10)
            {
                x = P12;
                y = P9 + P10 + P11 + P12;
                z = P11;
                z0 = 3 * P9 + 2 * P10 + P11;
                P9 = x;
                P10 = y;
                P11 = z / 3;
                P12 = z0 / 3;
            }

            return true;
        }

        /// <summary>
        /// Number of help position slots; sizes HELPPOS and HELPID in every new GeoInfo.
        /// </summary>
        public const int MAX_IPOSWITCHES = 3;

        private int _OBJ_NR;
        private int _SOURCELINE_NR;
        private int _SENTENCE_NR;
        private short _MOVTYP;
        private PosInfo _START_POS;
        private PosInfo _DEST_POS;
        /// <summary>
        /// Parameters whose meaning depends on MOVTYP. ComputeCircleParams writes directly into
        /// _P[0..2] through out arguments.
        /// </summary>
        private double[] _P;
        private Vector3 _vX;
        private Vector3 _vY;
        private Vector3 _vN;
        private double _T1;
        private double _T2;
        private double _TOOLRADIUS;
        private double _VEL;
        private double _VEL_END;
        private double _VEL_END_STORED;
        private double _VEL_END_SAFE;
        private double _ACCEL;
        private double _DECEL;
        private double _LENGTH;
        private ushort _INTERN_MARK;
        private ushort _INTERN_MARK2;
        private uint _FEATURE_FLAGS;
        private double[] _aAdditionalParams;
        private bool _MODE_3D;
        private double[] _HELPPOS;
        private short[] _HELPID;
        private double[] _VELADDAX;
        private double[] _ACCADDAX;
        private double[] _DECADDAX;

        public void GetInitializationCode(StringBuilder sb, string stIndent, Version verCNCLib)
        {
            sb.Append(stIndent);
            sb.Append("(iObjNo:=");
            sb.Append(OBJ_NR);
            sb.Append(", iSourceLine_No:=");
            sb.Append(SOURCELINE_NR);
            sb.Append(", iMoveType:=");
            sb.Append(MOVTYP);
            sb.Append(",\n" + stIndent);
            sb.Append(" piStartPos:=");
            START_POS.GetInitializationCode(sb);
            sb.Append(",\n" + stIndent);
            sb.Append(" piDestPos:=");
            DEST_POS.GetInitializationCode(sb);
            sb.Append(",\n" + stIndent);
            sb.Append(" " );
            GeoHelpers.SerializeI(sb, P1, "dP1");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P2, "dP2");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P3, "dP3");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P4, "dP4");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P5, "dP5");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P6, "dP6");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P7, "dP7");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P8, "dP8");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P9, "dP9");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P10, "dP10");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P11, "dP11");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P12, "dP12");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P13, "dP13");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P14, "dP14");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P15, "dP15");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P16, "dP16");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P17, "dP17");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, P18, "dP18");
            sb.Append(",\n" + stIndent);
            sb.Append(" ");
            GeoHelpers.SerializeI(sb, vX, "vX");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, vY, "vY");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, vN, "vN");
            sb.Append(",\n" + stIndent);
            sb.Append(" ");
            GeoHelpers.SerializeI(sb, T1, "dT1");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, T2, "dT2");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, TOOLRADIUS, "dToolRadius");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, VEL, "dVel");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, VEL_END, "dVelEnd");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, VEL_END_STORED, "dVelEndStored");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, ACCEL, "dAccel");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, DECEL, "dDecel");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, LENGTH, "dLength");
            sb.Append(", byInternMark:=");
            sb.Append(INTERN_MARK);
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, MODE_3D, "b3DMode");
            sb.Append(",\n" + stIndent);
            sb.Append(" ");
            GeoHelpers.SerializeI(sb, HELPPOS, "dHelpPos");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, HELPID, "iHelpID");
            sb.Append(",\n" + stIndent);
            sb.Append(" ");
            GeoHelpers.SerializeI(sb, VELADDAX, "adVelAddAx");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, ACCADDAX, "adAccAddAx");
            sb.Append(", ");
            GeoHelpers.SerializeI(sb, DECADDAX, "adDecAddAx");
            if (verCNCLib >= new Version(3, 4, 2, 0))
            {
                sb.Append(", wInternMark2:=");
                sb.Append(INTERN_MARK2);
            }
            if (verCNCLib >= new Version(3, 5, 8, 0))
            {
                sb.Append(", dwFeatureFlags:=");
                sb.Append(FEATURE_FLAGS);
                sb.Append(", ");
                GeoHelpers.SerializeI(sb, aAdditionalParams, "aAdditionalParams");
            }

            sb.Append(")");
        }

        /// <summary>
        /// Returns a copy that runs along the same path from end to start. Positions swap in every
        /// case, and straight moves need nothing else. Types without a case, including 11 and 120,
        /// raise a trace failure and return null.
        /// </summary>
        public IGeoInfo Reverse()
        {
            GeoInfo gi = new GeoInfo(this);
            // New PosInfo objects are built here, so the reversed copy does not hold the same
            // position objects as this segment.
            gi.START_POS = new PosInfo(DEST_POS);
            gi.DEST_POS = new PosInfo(START_POS);
            
            switch (MOVTYP)
            {
                case 3:
                case 2:
                    // An arc run backwards turns the other way, so types 2 and 3 swap. It starts
                    // at the old end angle T1 + T2 with the negated sweep, and its height starts
                    // at P4 + P5 and falls by P5. Example: T1 = 0, T2 = 90 becomes T1 = 90, T2 =
                    // -90.
                    if (MOVTYP == 3)
                        gi.MOVTYP = 2;
                    else
                        gi.MOVTYP = 3;
    
                    gi.T1 = T1 + T2;
                    gi.T2 = -T2;
                    gi.P4 = P4 + P5;
                    gi.P5 = -P5;
                    break;
                case 5:
                case 10:
                    // This segment is switched to point/tangent form only to read its values. gi
                    // was copied before the switch, so any slot not overwritten below still holds
                    // coefficients. Both objects are converted back at the end of this case.
                    TransfSplPH();
                    // In point/tangent form, start and end values swap and the two tangent slots
                    // swap with negated sign, which makes the copy run the same curve backwards.
                    gi.P1 = P2;
                    gi.P2 = P1;
                    gi.P3 = -P4;
                    gi.P4 = -P3;
                    gi.P5 = P6;
                    gi.P6 = P5;
                    gi.P7 = -P8;
                    gi.P8 = -P7;
                    if (MOVTYP == 10)
                    {
                        gi.P9 = P10;
                        gi.P10 = P9;
                        gi.P11 = -P12;
                        gi.P12 = -P11;
                    }
                    TransfSplHP();
                    gi.TransfSplHP();
                    break;
                case 8:
                case 9:
                    // Types 8 and 9 reverse like arcs: they swap type, start at T1 + T2 and sweep
                    // -T2, and their other parameters stay.
                    if (MOVTYP == 8)
                        gi.MOVTYP = 9;
                    else
                        gi.MOVTYP = 8;

                    gi.T1 = T1 + T2;
                    gi.T2 = -T2;
                    break;

                default:
                    TraceHelper.Fail("Not implemented");
                    return null;
                // Straight moves are fully described by their positions, which were already
                // swapped above.
                case 1:
                case 100:
                case 101:
                case 102:
                    break;
            }

            return gi;
        }
    }
}
