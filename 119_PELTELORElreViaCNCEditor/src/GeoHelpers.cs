/*
 * Static geometry helpers for CNC path elements. They cover component-wise bounds of points, the
 * 2D distance from a projected point to a path element, circle radius from a chord and height, and
 * copying positions. Factories build GeoInfo lines, ellipse arcs, circles and splines by setting
 * MOVTYP, object number, mode and start/destination, then the P/T parameters, and each calls
 * CalcLength last so the length is computed from the final parameters. SerializeI overloads write
 * values as "name:=value" text.
 */
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace PELTELOR.ElreVia.CNCEditor
{
    public class GeoHelpers
    {
        /// <summary>
        /// MinS and MaxS fold this and Max pairwise over a sequence, giving the lower and upper
        /// corners of an axis-aligned box around all the points.
        /// </summary>
        public static Vector3 Min(Vector3 vA, Vector3 vB)
        {
            return new Vector3(Math.Min(vA.x, vB.x), Math.Min(vA.y, vB.y), Math.Min(vA.z, vB.z));
        }
        public static Vector3 MinS(IEnumerable<Vector3> vs)
        {
            return Fun.Foldl1<Vector3>(vs, new Fun2<Vector3, Vector3, Vector3>(Min));
        }
        public static Vector3 Max(Vector3 vA, Vector3 vB)
        {
            return new Vector3(Math.Max(vA.x, vB.x), Math.Max(vA.y, vB.y), Math.Max(vA.z, vB.z));
        }
        public static Vector3 MaxS(IEnumerable<Vector3> vs)
        {
            return Fun.Foldl1<Vector3>(vs, new Fun2<Vector3, Vector3, Vector3>(Max));
        }

        /// <summary>
        /// Samples the element at parameters j/subdiv, projects each sample into 2D and keeps the
        /// smallest distance from v to the chords between consecutive samples. MOVTYP 1, 100, 101,
        /// 102 and 120 use one chord from t=0 to t=1; every other type uses 100 chords (t = 0,
        /// 0.01, …, 1), so curved elements get an approximate distance.
        /// </summary>
        public static double DistanceTo(IGeoInfo gi, Vector2 v, IProjection pr)
        {
            Vector2 vA = pr.Apply(gi.GetPnt(0.0));
            int subdiv = 100;
            if ((gi.MOVTYP == 1) || (gi.MOVTYP == 100) ||
                (gi.MOVTYP == 101) || (gi.MOVTYP == 102) ||
                (gi.MOVTYP == 120))
                subdiv = 1;
            // Acts as infinity; subdiv is at least 1, so at least one measured distance replaces
            // it.
            double r = 1e+10;
            for (int j = 1; j <= subdiv; j++)
            {
                Vector2 vB = pr.Apply(gi.GetPnt(1.0 * j / subdiv));
                double dist = -1.0;
                // A chord shorter than 0.001 after projection, such as a move along the view
                // direction, is measured as a point so that no degenerate Line2 is built.
                if (Vector2.Dist(vA, vB) > 0.001)
                {
                    Line2 l = new Line2(vA, vB, true, true);
                    dist = l.DistanceTo(v);
                }
                else
                    dist = Vector2.Dist(vA, v);
                if (dist < r)
                    r = dist;
                // Carries the end sample forward, so each chord starts where the previous one
                // ended and GetPnt runs once per sample.
                vA = vB;
            }
            return r;
        }
        public static double DistanceTo(Vector3 v3, Vector2 v, IProjection pr)
        {
            return Vector2.Dist(pr.Apply(v3), v);
        }
        /// <summary>
        /// Here chord is half the chord length and h is the arc height over the chord midpoint. The
        /// center lies (c²−h²)/(2h) from the midpoint. For example, (0,0) to (2,0) with h=1 gives
        /// c=1, offset 0, center (1,0) and r=1, a semicircle. A near-zero h or coincident points
        /// throw.
        /// </summary>
        public static double CircleBySegment(Vector2 vStart, Vector2 vEnd, double h)
        {
            double chord = Vector2.Dist(vStart, vEnd) / 2;
            if (Math.Abs(h) < 0.00001 || 2.0 * chord < 0.00001)
                throw new ArgumentException(Strings.Geo_Err_Secant);
            double dCenterDist = (chord * chord - h * h) / (2 * h);
            Vector2 vA = vStart;
            Vector2 vB = vEnd;
            Vector2 vCenter = (vA + vB) / 2.0 - dCenterDist / (2 * chord) * MathU.Orth(vB - vA);
            double r = Vector2.Dist(vCenter, vA);

            return r;
        }
        public static Vector2 Proj2D(Vector3 v) { return new Vector2(v.x, v.y); }
        public static Vector3 PI2Vec(IPosData pi) { return new Vector3(pi.X, pi.Y, pi.Z); }
        /// <summary>
        /// Copies the linear axes, the three rotary values and the first six entries of A, so A
        /// must hold at least six elements.
        /// </summary>
        public static CNCPosition ToCNCPos(IPosData pi)
        {
            return new CNCPosition(pi.X, pi.Y, pi.Z, pi.AA, pi.BB, pi.CC, 
                pi.A[0], pi.A[1], pi.A[2], pi.A[3], pi.A[4], pi.A[5]);
        }
        public static void AssignPos(IPosData pi, double x, double y, double z)
        {
            pi.X = x;
            pi.Y = y;
            pi.Z = z;
            // Every AssignPos call, including those in the factories below, sets these low bits on
            // the position and keeps the other AUXDATA bits.
            pi.AUXDATA |= 7;
        }
        public static void AssignPos(IPosData pi, Vector3 v)
        {
            AssignPos(pi, v.x, v.y, v.z);
        }

        public static GeoInfo CreateLine(Vector3 vStart, Vector3 vDest, int iObj, bool bIs3DMode)
        {
            GeoInfo g = new GeoInfo();
            g.MOVTYP = 1;
            g.OBJ_NR = (short)iObj;
            g.MODE_3D = bIs3DMode;
            AssignPos(g.START_POS, vStart);
            AssignPos(g.DEST_POS, vDest);
            g.CalcLength();
            return g;
        }
        /// <summary>
        /// Rotates start and destination about Z by −pitch around the center so the ellipse axes
        /// line up with x and y. It then seeks a ratio k = P8 (minor/major, 0&lt;k≤1) that puts
        /// both points on one ellipse. MOVTYP 8 is clockwise and 9 counterclockwise. When no valid
        /// arc exists, a straight MOVTYP 1 line is returned instead.
        /// </summary>
        public static GeoInfo CreateEllipse(Vector3 vStart, Vector3 vDest, Vector3 vCenter, bool bCLW,
            double dPitch_rad, double dRatio, int iObj)
        {
            Trace.Assert(0 < dRatio && dRatio <= 1);
            GeoInfo g = new GeoInfo((short)(bCLW ? 8 : 9), vStart, vDest);
            g.OBJ_NR = iObj;
            g.MODE_3D = false;
            g.P1 = vCenter.X;
            g.P2 = vCenter.Y;
            g.P3 = Math.Cos(dPitch_rad);
            g.P4 = Math.Sin(dPitch_rad);
            g.P7 = dPitch_rad;
            Matrix3 m = MathU.Rotation(MathU.V3(0, 0, 1), -dPitch_rad);
            Vector2 vRotS = MathU.Pr2(m * (vStart - vCenter));
            Vector2 vRotE = MathU.Pr2(m * (vDest - vCenter));

            // handle non-deformed case
            if (Math.Abs(Math.Abs(vRotS.y) - Math.Abs(vRotE.y)) <= 1e-7)
            {
                if (Math.Abs(Math.Abs(vRotS.x) - Math.Abs(vRotE.x)) > 1e-7)
                {
                    // not torted, convert it to straight line
                    GeoInfo resL = new GeoInfo((short)1, vStart, vDest);
                    resL.MODE_3D = false;
                    resL.OBJ_NR = iObj;
                    resL.CalcLength();
                    return resL;
                }
                g.P8 = dRatio; // use the given edge ratio
            }
            else
            {
                // the ratio could be adjusted to fit the rotated start and end pos
                double dCalcFactorA = (Sq(vRotS.x) - Sq(vRotE.x)) / (Sq(vRotE.y) - Sq(vRotS.y));
                if (dCalcFactorA < 1)
                {
                    // there is no suitable ratio for this ellipse arc, so we create a straight line
                    GeoInfo resL = new GeoInfo((short)1, vStart, vDest);
                    resL.MODE_3D = false;
                    resL.OBJ_NR = iObj;
                    resL.CalcLength();
                    return resL;
                }
                g.P8 = Math.Sqrt(1 / dCalcFactorA);
            }
            Trace.Assert(0 < g.P8 && g.P8 <= 1);
            // P5 is the semi-major axis from the start point; P6 is the semi-minor axis.
            g.P5 = Math.Sqrt(Sq(vRotS.x) + Sq(vRotS.y / g.P8));
            g.P6 = g.P5 * g.P8;
            // Parametric angles are taken on the circle obtained by stretching y by 1/k.
            double dT1_rad = Math.Atan2(vRotS.y / g.P8, vRotS.x);
            double dT2_rad = Math.Atan2(vRotE.y / g.P8, vRotE.x);
            g.T1 = dT1_rad * 180 / Math.PI;
            double dDltaT = MathU.fmod(dT2_rad - dT1_rad, 2 * Math.PI) * 180 / Math.PI;
            // Clockwise sweeps are made negative by subtracting 360. A sweep that still comes out
            // as zero becomes a full 360° turn.
            g.T2 = bCLW ? dDltaT - 360 : dDltaT;
            if (Math.Abs(g.T2) < 1e-07)
                g.T2 = 360.0;
            g.CalcLength();
            return g;
        }
        private static double Sq(double a) { return a * a; }

        /// <summary>
        /// Builds a circle from an explicit center and plane normal. It returns null for a zero
        /// normal, for a non-+Z normal in 2D mode, and for start and destination radii that differ
        /// or are near zero. The transpose of the ArbitraryAxis frame maps points into the circle
        /// plane, where angles and radii are measured.
        /// </summary>
        public static GeoInfo CreateCircleC(Vector3 vStart, Vector3 vDest, Vector3 vCenter, Vector3 vN, 
            bool bCLW, bool bIs3D, int iObj)
        {
            if (vN.Length() <= 1e-7 || !bIs3D && !MathU.RelClose(vN, MathU.V3(0, 0, 1), 1e-7))
                return null;
            Vector3 vNN = vN.Normalized();
            Matrix3 mR = MathU.ArbitraryAxis(vNN);
            Matrix3 mRT = mR.Transpose();
            Vector2 vC = MathU.Pr2(mRT * vCenter);
            Vector2 vA = MathU.Pr2(mRT * vStart) - vC;
            Vector2 vB = MathU.Pr2(mRT * vDest) - vC;
            double dR1 = vA.Length();
            double dR2 = vB.Length();
            if (!MathU.RelClose(dR1, dR2, 1e-7) || (dR1 <= 1e-7))
                return null; // length of start and dest to center must be equal
            GeoInfo g = new GeoInfo((short)(bCLW ? 2 : 3), vStart, vDest);
            g.OBJ_NR = iObj;
            g.MODE_3D = bIs3D;
            double dT1 = MathU.fmod(Math.Atan2(vA.y, vA.x), 2 * Math.PI);
            double dT2 = MathU.fmod(Math.Atan2(vB.y, vB.x), 2 * Math.PI);
            // Forces the sweep sign to the direction: clockwise is negative, counterclockwise
            // positive. For example, T1=0 and T2=90° clockwise gives −270°. Equal angles mean a
            // full circle.
            double dDltaT = dT2 - dT1;
            if (Math.Abs(dDltaT) <= 1e-7)
                dDltaT = bCLW ? -2 * Math.PI : 2 * Math.PI;
            else
            {
                if (bCLW && dDltaT > 0)
                    dDltaT = dDltaT - 2 * Math.PI;
                if (!bCLW && dDltaT < 0)
                    dDltaT = dDltaT + 2 * Math.PI;
            }
            // P3 averages the two nearly equal radii. P4 is the start height along the normal, and
            // P5 is the rise to the destination, which is nonzero for a helix.
            g.P1 = vC.x; g.P2 = vC.y; g.P3 = (dR1 + dR2) / 2;
            g.P4 = vStart.ScalProd(vNN);
            g.P5 = vDest.ScalProd(vNN) - g.P4;
            g.T1 = dT1 * 180 / Math.PI;
            g.T2 = dDltaT * 180 / Math.PI;
            g.vX = MathU.Col(mR, 0);
            g.vY = MathU.Col(mR, 1);
            g.vN = MathU.Col(mR, 2);
            g.CalcLength();
            return g;
        }

        // Helper to generate circle parameters.
        // Returns:
        //   T1, T2 - start and delta angle in degree
        //   P1, P2 - center position
        //   P3 - radius
        public static void ComputeCircleParams(Vector2 vA, Vector2 vSecant, double r, bool bLargeCircle,
            int movTyp, out double T1, out double T2, out double P1, out double P2, out double P3)
        {
            double dSecant = vSecant.Length();
            double sign = movTyp == 2 ? -1 : 1;
            /* T2 ist entweder der Innenwinkel oder der Außenwinkel */
            double dLamda = sign * (dSecant <= 1e-7 ? 2 * Math.PI : 2 * Math.Asin(dSecant / (2 * r)));
            if (bLargeCircle && dSecant > 1e-7)
                dLamda = sign * 2 * Math.PI - dLamda;

            Vector2 vC = vA + vSecant / 2;
            if (dSecant > 1e-7)
                vC += MathU.Orth(vSecant) * sign * Math.Cos(dLamda / 2) * r / dSecant; // compute center, see maple sheet

            // output values
            P1 = vC.x;
            P2 = vC.y;
            P3 = r;
            T1 = MathU.fmod(Math.Atan2(vA.y - P2, vA.x - P1), 2 * Math.PI) / Math.PI * 180;
            T2 = dLamda * 180 / Math.PI;
        }

        /// <summary>
        /// Expresses start and secant by their dot products with vX and vY and lets
        /// ComputeCircleParams find center, radius and angles in that plane. The components along
        /// vN become the start height and rise.
        /// </summary>
        public static GeoInfo CreateCircle(Vector3 vStart, Vector3 vDest, double r, bool bLargeCircle,
            Vector3 vX, Vector3 vY, Vector3 vN, bool bCLW, int iObj, bool bIs3DMode)
        {
            GeoInfo g = new GeoInfo();
            g.MOVTYP = (short)(bCLW ? 2 : 3);
            g.OBJ_NR = (short)iObj;
            g.MODE_3D = bIs3DMode;
            AssignPos(g.START_POS, vStart);
            AssignPos(g.DEST_POS, vDest);

            Vector3 vSecant = vDest - vStart;

            // project all vectors to 2D
            Vector2 vA = new Vector2(vStart.ScalProd(vX), vStart.ScalProd(vY));
            Vector2 vSec = new Vector2(vSecant.ScalProd(vX), vSecant.ScalProd(vY));

            double dT1, dT2, dP1, dP2, dP3;
            ComputeCircleParams(vA, vSec, r, bLargeCircle, g.MOVTYP, out dT1, out dT2, out dP1, out dP2, out dP3);

            g.P1 = dP1;
            g.P2 = dP2;
            g.P3 = dP3;
            g.T1 = dT1;
            g.T2 = dT2;
            g.P4 = vStart.ScalProd(vN);
            g.P5 = vSecant.ScalProd(vN);
            g.vX = vX;
            g.vY = vY;
            g.vN = vN;
            g.CalcLength();
            return g;
        }
        public static GeoInfo CreateCircle(Vector3 vStart, Vector3 vDest, Vector3 vX, Vector3 vY, Vector3 vN, 
            bool bCLW, int iObj, bool bIs3DMode)
        {
            Vector2 vA = new Vector2(vX.ScalProd(vStart), vY.ScalProd(vStart));
            Vector2 vB = new Vector2(vX.ScalProd(vDest), vY.ScalProd(vDest));
            // Half the chord would make asin's argument exactly 1, where rounding could push it
            // above 1. A radius marginally larger keeps it defined and yields a near-semicircle.
            double dRadius = 1.0000000001 * (vB - vA).Length() / 2; // slightly greater
            return CreateCircle(vStart, vDest, dRadius, false, vX, vY, vN, bCLW, iObj, bIs3DMode);
        }
        /// <summary>
        /// Tangent length is KARD_SPL_LAMBDA times a third of the chord; in 2D mode Z is dropped
        /// first, so height changes do not lengthen the tangents.
        /// </summary>
        public static double GetSplineLambda(Vector3 vStart, Vector3 vDest, bool bIsMode3D)
        {
            Vector3 vSecant = vDest - vStart;
            if (!bIsMode3D)
                vSecant.Z = 0;
            return Decoder.KARD_SPL_LAMBDA * vSecant.Length() / 3;
        }
        /// <summary>
        /// Stores cubic data per axis: P1–P4 hold x start, x end, start tangent x and end tangent
        /// x; P5–P8 hold the same for y; P9–P12 hold them for z in 3D only. Both tangents are
        /// rescaled to the lambda length, so only their directions matter. TransfSplHP runs before
        /// CalcLength.
        /// </summary>
        public static GeoInfo CreateSpline(
            Vector3 vStart, Vector3 vDest,
            Vector3 vTangentStart, Vector3 vTangentDest,
            int iObj, bool bIs3DMode)
        {
            GeoInfo g = new GeoInfo();
            g.MOVTYP = (short)(bIs3DMode ? 10 : 5);
            g.OBJ_NR = (short)iObj;
            g.MODE_3D = bIs3DMode;
            AssignPos(g.START_POS, vStart);
            AssignPos(g.DEST_POS, vDest);

            double dLambda = GeoHelpers.GetSplineLambda(vStart, vDest, bIs3DMode);
            Vector3 vP1 = vTangentStart.Normalized() * dLambda;
            Vector3 vP2 = vTangentDest.Normalized() * dLambda;

            g.P1 = vStart.x;
            g.P2 = vDest.x;
            g.P3 = vP1.x;
            g.P4 = vP2.x;
            g.P5 = vStart.y;
            g.P6 = vDest.y;
            g.P7 = vP1.y;
            g.P8 = vP2.y;
            if (bIs3DMode)
            {
                g.P9 = vStart.z;
                g.P10 = vDest.z;
                g.P11 = vP1.z;
                g.P12 = vP2.z;
            }
            
            g.TransfSplHP();
            g.CalcLength();
            return g;
        }
        /// <summary>
        /// The end tangent defaults to the chord direction.
        /// </summary>
        public static GeoInfo CreateSpline(Vector3 vStart, Vector3 vDest, Vector3 vTangentStart, 
            int iObj, bool bIs3DMode)
        {
            return CreateSpline(vStart, vDest, vTangentStart, vDest - vStart, iObj, bIs3DMode);
        }
        /// <summary>
        /// Each overload writes "name:=value" with no separator, so callers add delimiters between
        /// fields.
        /// </summary>
        public static void SerializeI(StringBuilder sb, int iv, string strName)
        {
            sb.Append(strName); sb.Append(":="); sb.Append(iv);
        }
        public static void SerializeI(StringBuilder sb, double dv, string strName)
        {
            // The "R" format with invariant info keeps a round-trippable value and a '.' decimal
            // regardless of the current culture.
            sb.Append(strName); sb.Append(":="); sb.Append(dv.ToString("R", NumberFormatInfo.InvariantInfo));
        }
        public static void SerializeI(StringBuilder sb, bool b, string strName)
        {
            sb.Append(strName); sb.Append(":="); sb.Append(b ? "TRUE" : "FALSE");
        }                
        /// <summary>
        /// Nests the components as "name:=(dX:=…,dY:=…,dZ:=…)".
        /// </summary>
        public static void SerializeI(StringBuilder sb, IVector3 v, string strName)
        {
            sb.Append(strName); sb.Append(":=");
            sb.Append("(");
            GeoHelpers.SerializeI(sb, v.X, @"dX"); sb.Append(",");
            GeoHelpers.SerializeI(sb, v.Y, @"dY"); sb.Append(",");
            GeoHelpers.SerializeI(sb, v.Z, @"dZ");
            sb.Append(")");
        }
        /// <summary>
        /// Writes "name:=[a,b,c]"; an empty array gives "name:=[]".
        /// </summary>
        public static void SerializeI(StringBuilder sb, double[] dvs, string strName)
        {
            sb.Append(strName); sb.Append(":=[");
            for (int i = 0; i != dvs.Length; i++)
            {
                sb.Append(dvs[i].ToString("R", NumberFormatInfo.InvariantInfo));
                if (i + 1 != dvs.Length)
                    sb.Append(",");
            }
            sb.Append("]");
        }
        public static void SerializeI(StringBuilder sb, short[] vs, string strName)
        {
            sb.Append(strName); sb.Append(":=[");
            for (int i = 0; i != vs.Length; i++)
            {
                sb.Append(vs[i]);
                if (i + 1 != vs.Length)
                    sb.Append(",");
            }
            sb.Append("]");
        }
        /// <summary>
        /// Returns the derivative of the cubic Hermite a·t³+b·t²+v0·t+x0 at relative position t. It
        /// equals v0 at t=0 and v1 at t=1. For example, x0=0, x1=1 and v0=v1=0 give a=−2, b=3 and a
        /// velocity of 1.5 at t=0.5.
        /// </summary>
        public static double GetOrientationAxisVel(double drelpos, double dX0, double dX1, double dV0, double dv1)
        {
            double da = 0;
            double db = 0;
            da = dV0 + dv1 + 2.0 * (dX0 - dX1);
            db = 3.0 * (dX1 - dX0) - 2.0 * dV0 - dv1;

            return ((3 * da * drelpos + 2 * db) * drelpos + dV0);
        }
    }
}
