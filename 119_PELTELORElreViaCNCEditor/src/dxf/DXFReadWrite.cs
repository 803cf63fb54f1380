/*
 * Converts a parsed DXF document into a flat list of GElement objects, each holding one or more
 * IGeoInfo geometry items and a layer name. Translate starts at the ENTITIES section with a
 * default transform. TranslateBlock walks each entity, and TranslateEntity dispatches on the first
 * record's type. INSERT entities recurse into named blocks with a composed transform and a growing
 * insert path that stops cycles and deep nesting. The ref counter iObjNr is threaded through every
 * call, so each geometry item created gets the next number across the whole document. Unsupported
 * or degenerate entities are logged as warnings and dropped, while malformed data raises
 * DXFException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    /// <summary>
    /// Groups the geometry produced from one DXF entity: lines, arcs, circles and ellipses yield
    /// one item, while polylines and splines yield one item per segment.
    /// </summary>
    public class GElement
    {
        private List<IGeoInfo> m_gis;
        private string m_stLayerName;

        /// <summary>
        /// Wraps a single item in a new list; gi must not be null.
        /// </summary>
        public GElement(IGeoInfo gi, string stLayerName)
        {
            Trace.Assert(gi!=null);

            m_gis = new List<IGeoInfo>();
            m_gis.Add(gi);
            m_stLayerName = stLayerName;
        }

        /// <summary>
        /// Stores the given list itself, not a copy, so later changes by the caller show through;
        /// it must hold at least one item.
        /// </summary>
        public GElement(List<IGeoInfo> gis, string stLayerName)
        {
            Trace.Assert(gis != null && gis.Count>0);

            m_gis = gis;
            m_stLayerName = stLayerName;
        }

        public List<IGeoInfo> GeoInfos
        {
            get { return m_gis; }
        }

        public string LayerName
        {
            get { return m_stLayerName; }
        }
    }

    public static class DXFTranslator
    {
        /// <summary>
        /// Asserts that the ENTITIES block is set, then translates it with an empty insert path and
        /// a default-constructed transform. Object numbering starts at 0, so the first item created
        /// gets number 0.
        /// </summary>
        public static List<GElement> Translate(DXFDocument doc, Logger log, IProgressCallback cb)
        {
            log.Invoke(LogEntry.INFO, -1, "Translating to elements ...");
            cb.NextTask(Strings.DXFTranslateTask, 1, Strings.DXFTranslateUnits);

            Trace.Assert(doc.Entities != null);

            cb.TaskProgress("Document");
            int iObjNr = 0;
            List<GElement> gs = TranslateBlock(doc.Entities, doc.Blocks, new List<string>(), new CSTransform(), log, ref iObjNr);

            log.Invoke(LogEntry.INFO, -1, "Translation done: " + gs.Count + " element(s)");
            return gs;
        }

        /// <summary>
        /// Reads the start point (10/20/30) and the end point (11/21/31) and maps both through the
        /// block-to-world transform. The line is numbered with the current iObjNr, which is then
        /// incremented.
        /// </summary>
        private static GElement TranslateLine(
            DXFRecord r, 
            CSTransform tBCS2WCS, 
            ref int iObjNr)
        {
            Vector3 vStart = tBCS2WCS.Apply(TransH.ReadVec(r, 10, 20, 30));
            Vector3 vDest = tBCS2WCS.Apply(TransH.ReadVec(r, 11, 21, 31));

            GeoInfo gi = new GeoInfo(1 /* MT_LINE */, vStart, vDest, r.Pos, iObjNr++, 0);
            gi.CalcLength();

            return new GElement(gi, TransH.ReadLayerName(r));
        }

        /// <summary>
        /// Builds the arc GeoInfo from angles in degrees; the asserts require a start in [0, full
        /// turn) and a sweep between 0 and a full turn. When cs is given, the end points are
        /// computed in the arc's own plane and then mapped by cs. The centre stored in P1/P2/P4
        /// stays in that plane, and the mapped unit axes go into vX/vY/vN. When cs is null, the
        /// inputs are already in world space.
        /// </summary>
        private static GElement TranslateArcH(Vector3 vC, double r,
            double startAngle, double endAngle, string stLayerName, Matrix3 cs, int iSourceLine, ref int iObjNr)
        {
            Trace.Assert(endAngle >= startAngle);
            Trace.Assert(0 <= startAngle && startAngle < COM.C_2PI_GRAD);
            Trace.Assert(startAngle <= endAngle && endAngle <= startAngle + COM.C_2PI_GRAD);

            double D_ANG_START = startAngle * COM.GRAD_2_RAD;
            double D_ANG_END = endAngle * COM.GRAD_2_RAD;

            // Example: centre (0,0,0), r 2, start 0 and end 90 give a start point (2,0,0) and an
            // end point (0,2,0).
            Vector3 vStart = vC + r * new Vector3(Math.Cos(D_ANG_START), Math.Sin(D_ANG_START), 0);
            Vector3 vDest = vC + r * new Vector3(Math.Cos(D_ANG_END), Math.Sin(D_ANG_END), 0);
            if (cs != null)
            {
                vStart = cs.Times(vStart);
                vDest = cs.Times(vDest);
            }

            GeoInfo gi = new GeoInfo(3 /* MT_CIRCLE */, vStart, vDest, iSourceLine, iObjNr++, 0);
            gi.MODE_3D = (cs!=null);
            gi.T1 = startAngle;
            // T2 holds the sweep, not the end angle: an arc from 30 to 390 stores T1 30 and T2
            // 360.
            gi.T2 = endAngle - startAngle;
            gi.P1 = vC.x; gi.P2 = vC.y; gi.P4 = vC.z; gi.P5 = 0;
            gi.P3 = r;
            if (cs != null)
            {
                gi.vX = (PELTELOR.ElreVia.CNCFBInstance.IVector3)cs.Times(new Vector3(1, 0, 0)).Normalized();
                gi.vY = (PELTELOR.ElreVia.CNCFBInstance.IVector3)cs.Times(new Vector3(0, 1, 0)).Normalized();
                gi.vN = (PELTELOR.ElreVia.CNCFBInstance.IVector3)cs.Times(new Vector3(0, 0, 1)).Normalized();
            }
            gi.CalcDestPoint();
            gi.CalcLength();

            return new GElement(gi, stLayerName);
        }

        /// <summary>
        /// Only uniform scaling keeps an arc circular, so any other transform drops the arc with a
        /// warning; for the same reason, the radius is scaled by the x factor alone.
        /// </summary>
        private static GElement TranslateArc(DXFRecord r,
            CSTransform tBCS2WCS, Logger log, ref int iObjNr)
        {
            if (!tBCS2WCS.UniformScale)
            {
                log.Invoke(LogEntry.WARNING, r.Pos, "ARC: non-uniform scale");
                return null;
            }

            Vector3 vNormal = TransH.ReadExtrusion(r);
            Vector3 vCenter = TransH.ReadVec(r, 10, 20, 30);
            double dR, dStartAngle, dEndAngle;
            TransH.ReadArcParams(r, out dR, out dStartAngle, out dEndAngle);
            dR *= tBCS2WCS.Scale.x;

            // Builds the transform from the arc's object coordinate system, defined by its
            // extrusion, through the block transform to world space.
            CSTransform tOCS2WCS = TransH.OCS2WCS(0, vNormal, tBCS2WCS);
            int iSourceLine = r.Pos;

            bool bN3D = false;
            var vZ = tOCS2WCS.ZAxis;
            Vector3 vN = vZ.Normalized();
            // If the transformed normal is still +Z within 1e-7, the arc is flattened into world
            // XY: the centre is mapped and both angles are shifted by the direction of the mapped
            // X axis. Otherwise, centre and angles stay in OCS and the matrix is handed to
            // TranslateArcH.
            if ((vN - new Vector3(0, 0, 1)).Length() > 1e-7)
            {
                bN3D = true;
                dStartAngle = MathU.fmod(dStartAngle, COM.C_2PI_GRAD);
                dEndAngle = MathU.fmod(dEndAngle, COM.C_2PI_GRAD);
            }
            else
            {
                vCenter = tOCS2WCS.Apply(vCenter);
                Vector3 vX = tOCS2WCS.XAxis.Normalized();
                // Example: an OCS X axis that maps to world +Y gives 90 degrees, so an arc from 0
                // to 90 becomes 90 to 180.
                double dAngle = Math.Atan2(vX.y, vX.x) * COM.RAD_2_GRAD;
                dStartAngle = MathU.fmod(dStartAngle + dAngle, COM.C_2PI_GRAD);
                dEndAngle = MathU.fmod(dEndAngle + dAngle, COM.C_2PI_GRAD);
            }

            // Restores a positive sweep after wrapping, as TranslateArcH requires end >= start:
            // start 270 and end 45 become end 405, a 135 degree arc.
            if (dEndAngle < dStartAngle)
                dEndAngle += COM.C_2PI_GRAD;

            return TranslateArcH(vCenter, dR, dStartAngle, dEndAngle,
                TransH.ReadLayerName(r), (bN3D ? tOCS2WCS.Matrix : null), iSourceLine, ref iObjNr);
        }

        /// <summary>
        /// Works like TranslateArc but with a full 0 to full-turn sweep, so the flat case needs no
        /// angle shift; group 40 is the radius.
        /// </summary>
        private static GElement TranslateCircle(DXFRecord r,
            CSTransform tBCS2WCS, Logger log, ref int iObjNr)
        {
            if (!tBCS2WCS.UniformScale)
            {
                log.Invoke(LogEntry.WARNING, r.Pos, "CIRCLE: non-uniform scale");
                return null;
            }

            double r1 = TransH.ReadParamFloat(r, 40) * tBCS2WCS.Scale.x;
            Vector3 vNormal = TransH.ReadExtrusion(r);
            Vector3 vCenter = TransH.ReadVec(r, 10, 20, 30);

            CSTransform tOCS2WCS = TransH.OCS2WCS(0, vNormal, tBCS2WCS);

            int iSourceLine = r.Pos;

            bool bN3D = true;
            Vector3 vN = tOCS2WCS.ZAxis.Normalized();
            if ((vN - new Vector3(0, 0, 1)).Length() <= 1e-7)
            {
                bN3D = false;
                vCenter = tOCS2WCS.Apply(vCenter);
            }

            return TranslateArcH(vCenter, r1, 0, COM.C_2PI_GRAD,
                TransH.ReadLayerName(r), (bN3D ? tOCS2WCS.Matrix : null), iSourceLine, ref iObjNr);
        }

        /// <summary>
        /// Accepts only ellipses whose transformed major axis lies in the XY plane and whose
        /// minor-to-major ratio (group 40) is in (0, 1]. Axes out of plane are dropped with a
        /// warning, and a bad ratio throws.
        /// </summary>
        private static GElement TranslateEllipse(DXFRecord r,
            CSTransform tBCS2WCS, Logger log,  ref int iObjNr)
        {
            Vector3 vCenter = tBCS2WCS.Apply(TransH.ReadVec(r, 10, 20, 30));
            // Subtracting the mapped origin removes the translation part and leaves only the
            // rotated and scaled axis vector.
            Vector3 vMajorAxis = tBCS2WCS.Apply(TransH.ReadVec(r, 11, 21, 31)) - tBCS2WCS.Apply(0, 0, 0);
            if (Math.Abs(vMajorAxis.z) > 1e-7)
            {
                log.Invoke(LogEntry.WARNING, r.Pos, "ELLIPSE: only ellipses in x/y plane are supported");
                return null;
            }
            double dRatio = TransH.ReadParamFloat(r, 40);
            if (dRatio <= 0.0 || dRatio > 1.0)
                throw new DXFException(Strings.DXFEllipseInvalidRatio, r.Pos);

            double dTStart = MathU.fmod(TransH.ReadParamFloat(r, 41), 2.0 * Math.PI);
            double dTEnd = MathU.fmod(TransH.ReadParamFloat(r, 42), 2.0 * Math.PI);
            // Equal start and end parameters, such as 0 and 0, become a full ellipse from 0 to 2
            // pi.
            if (dTEnd <= dTStart)
                dTEnd += 2.0 * Math.PI;

            double dAlpha = Math.Atan2(vMajorAxis.y, vMajorAxis.x);
            // Maps parameter a to a point on the axis-aligned ellipse with radii |major| and
            // |major|*ratio, rotates it about Z by the major axis angle and moves it to the
            // centre. Example: major axis (0,4,0) and a = 0 give centre + (0,4,0).
            PELTELOR.ElreVia.Utilities.Fun1<double, Vector3> fnT = (double a) => {
                Matrix3 rC = MathU.Rotation(new Vector3(0, 0, 1), dAlpha);
                double dR1 = vMajorAxis.Length();
                double dR2 = dR1 * dRatio;
                return vCenter + rC.Times(dR1 * Math.Cos(a), dR2 * Math.Sin(a), 0);
            };
            Vector3 vStart = fnT(dTStart);
            Vector3 vDest = fnT(dTEnd);

            GeoInfo gi = new GeoInfo(9 /* MT_ELLIPSE */, vStart, vDest, r.Pos, iObjNr++, 0);
            gi.MODE_3D = false;

            gi.P1 = vCenter.x; gi.P2 = vCenter.y;
            // P3/P4 hold the cosine and sine of the major axis angle, P5/P6 the two radii, P7 the
            // angle itself and P8 the ratio.
            gi.P3 = Math.Cos(dAlpha); gi.P4 = Math.Sin(dAlpha);
            gi.P5 = vMajorAxis.Length(); gi.P6 = gi.P5 * dRatio;
            gi.P7 = dAlpha;
            gi.P8 = dRatio;
            // Parameters are stored in degrees like the arc angles, with T2 as the sweep.
            gi.T1 = dTStart * COM.RAD_2_GRAD; gi.T2 = (dTEnd - dTStart) * COM.RAD_2_GRAD;
            gi.CalcDestPoint();

            // Checks that the end point which CalcDestPoint derives from the stored parameters
            // matches the one computed here.
            Trace.Assert(MathU.RelClose(GeoHelpers.PI2Vec(gi.DEST_POS), vDest, 1e-7));

            gi.CalcLength();

            return new GElement(gi, TransH.ReadLayerName(r));
        }

        /// <summary>
        /// A polyline vertex in world coordinates, together with the bulge of the segment that
        /// starts at it.
        /// </summary>
        private struct PolyVertex
        {
            public PolyVertex(Vector3 p, double blg) { pos = p; bulge = blg; }
            public Vector3 pos;
            public double bulge;
        }

        /// <summary>
        /// Turns a bulged segment into a circular arc; vN must be unit length and bulge non-zero.
        /// The bulge magnitude b gives the radius from the chord length d as r = d/4 * (b*b + 1) /
        /// b; for example, a chord of 2 with bulge 1 gives r 1, a half circle. b &gt; 1 is passed
        /// as the flag for an arc larger than half a circle, and the sign of the bulge sets the
        /// direction flag.
        /// </summary>
        private static IGeoInfo CreatePolyArc(
            Vector3 vStart, Vector3 vDest, double bulge, Vector3 vN, int iPos,
            Logger log, ref int iObjNr)
        {
            Trace.Assert(Math.Abs(1.0 - vN.Length()) < 1E-10);
            Trace.Assert(bulge != 0);

            double b = Math.Abs(bulge);
            double d = (vDest - vStart).Length();
            double r = d / 4.0 * (b * b + 1.0) / b;

            // Rejects zero-length chords, which would make r zero, and radii shorter than half the
            // chord, for which no arc through both points exists.
            if (d < 1E-9 || r < d / 2.0)
            {
                log.Invoke(LogEntry.WARNING, iPos, "(LW)POLYLINE: secant or radius of arc segment too small");
                return null;
            }

            // A normal whose z is not 1 builds the arc axes with MathU.ArbitraryAxis; otherwise
            // the world axes are used.
            bool b3D = Math.Abs(vN.z - 1.0) > 1e-7;
            Matrix3 mOCS2WCS = (b3D ? MathU.ArbitraryAxis(vN) : Matrix3.Identity());

            IGeoInfo gi = GeoHelpers.CreateCircle(vStart, vDest, r, (b > 1.0), mOCS2WCS.Times(new Vector3(1, 0, 0)), mOCS2WCS.Times(new Vector3(0, 1, 0)), mOCS2WCS.Times(new Vector3(0, 0, 1)), (bulge < 0.0), iObjNr++, b3D);
            gi.SOURCELINE_NR = iPos;

            return gi;
        }

        private delegate void AddVecF(int iPos);

        /// <summary>
        /// Turns world-space vertices into one item per segment: a bulge above 1e-5 in magnitude
        /// makes an arc, anything else a line. A closed polyline repeats its first vertex, so the
        /// last segment returns to the start. Degenerate arcs are skipped and the rest of the chain
        /// is kept, but a bulged segment under non-uniform scaling drops the whole polyline.
        /// </summary>
        private static GElement CreatePolyLineH(
            List<PolyVertex> vs, Vector3 vNormal, bool bClosed, 
            bool bUniformScale, int iPos, string stLayerName,
            Logger log, ref int iObjNr)
        {
            if (bClosed && vs.Count > 1)
            {
                // add an additional segment
                vs.Add(vs[0]);
            }

            if (vs.Count < 2)
            {
                log.Invoke(LogEntry.WARNING, iPos, "(LW)POLYLINE with less than 2 vertices");
                return null;
            }

            List<IGeoInfo> gis = new List<IGeoInfo>(); 
            // Each segment uses the bulge of its start vertex, so the bulge of the final list
            // entry is never read. When closed, the original last vertex's bulge shapes the
            // closing segment.
            for (int i = 0; i + 1 < vs.Count; i++)
            {
                double blg = vs[i].bulge;
                IGeoInfo gi = null;

                if (Math.Abs(blg) > 1e-5)
                {
                    if (!bUniformScale)
                    {
                        log.Invoke(LogEntry.WARNING, iPos, "(LW)POLYLINE: bulge != 0 and non-uniform scaling");
                        return null;
                    }

                    gi = CreatePolyArc(vs[i].pos, vs[i + 1].pos, blg, vNormal, iPos, log, ref iObjNr);
                }
                else
                {
                    gi = new GeoInfo(1 /* MT_LINE */, vs[i].pos, vs[i + 1].pos, iPos, iObjNr++, 0);
                    gi.CalcLength();
                }
                if (gi != null)
                    gis.Add(gi);
            }

            return new GElement(gis, stLayerName);
        }

        /// <summary>
        /// rs[0] is the POLYLINE record and each following record is one vertex, so fewer than
        /// three records means fewer than two vertices.
        /// </summary>
        private static GElement TranslatePolyLine(List<DXFRecord> rs,
            CSTransform tBCS2WCS, Logger log, ref int iObjNr)
        {
            Trace.Assert(rs.Count > 0);
            if (rs.Count < 3)
            {
                log.Invoke(LogEntry.WARNING, rs[0].Pos, "POLYLINE with less than 2 vertices");
                return null;
            }

            // Only the z value of the 10/20/30 point is used, as the elevation of the OCS plane.
            double dElevation = TransH.ReadVecDef(rs[0], new Vector3(0, 0, 0), 10, 20, 30).z;
            Vector3 vNormal = TransH.ReadExtrusion(rs[0]);

            bool bClosed = false;
            bool b3Dp = false;
            foreach (DXFGroup g in rs[0].Groups)
            {
                const int FITCURVE = 1;
                const int POLYLINE3D = 8;
                const int POLYFACE = 64;
                const int POLYGON = 16;

                switch (g.GroupCode)
                {
                // Group 70 holds bit flags. Bit 8 marks a 3D polyline, and bits 16 or 64 drop the
                // whole polyline with a warning.
                case 70:
                    int i = TransH.GetInt(g.Value);
                    if ((i & FITCURVE) == FITCURVE)
                        bClosed = true; // "Curve-fit vertices have been added"
                    if ((i & POLYLINE3D) == POLYLINE3D)
                        b3Dp = true;
                    // NOTE: LibreCAD exporter fails to export ON/OFF Flag. No closed shape can be exported. Work-around: Set Bit ON for curve-fit vertices.
                    if ((i & POLYGON) == POLYGON ||
                        (i & POLYFACE) == POLYFACE)
                    {
                        log.Invoke(LogEntry.WARNING, rs[0].Pos, "POLYLINE is a 3D polygon or polyface mesh");
                        return null;
                    }
                    break;
                case 75:
                    // common NURBS surface
                    // others ignored
                    break;
                }
            }

            // 3D polylines carry block coordinates, so only the block transform applies; 2D ones
            // go through the OCS built from the extrusion and the elevation.
            CSTransform tOCS2WCS = (b3Dp ? tBCS2WCS : TransH.OCS2WCS(dElevation, vNormal, tBCS2WCS));

            List<PolyVertex> vs = new List<PolyVertex>();
            // Vertex records start at index 1; a missing bulge (group 42) counts as a straight
            // segment.
            for (int i = 1; i != rs.Count; ++i)
            {
                Vector3 pos = tOCS2WCS.Apply(TransH.ReadVec(rs[i], 10, 20, 30));
                double bulge = TransH.ReadParamFloatDef(rs[i], 42, 0.0);
                vs.Add(new PolyVertex(pos, bulge));
            }

            return CreatePolyLineH(vs, vNormal, bClosed, 
                tOCS2WCS.UniformScale, rs[0].Pos, TransH.ReadLayerName(rs[0]), log, ref iObjNr);
        }

        /// <summary>
        /// Reads the packed vertex list of one record in group order: a 10 starts a vertex and
        /// flushes the previous one, 20 sets its y and 42 its bulge. Bit 1 of group 70 marks the
        /// polyline closed. Vertices are mapped through the OCS at the group-38 elevation.
        /// </summary>
        private static GElement TranslateLWPolyLine(DXFRecord r,
            CSTransform tBCS2WCS, Logger log, ref int iObjNr)
        {
            List<PolyVertex> vs = new List<PolyVertex>();
            bool bInVec = false;

            double vx = double.NaN, vy = double.NaN, bulge = 0;
            bool bClosed = false;

            Vector3 vNormal = TransH.ReadExtrusion(r);
            double dElevation = TransH.ReadParamFloatDef(r, 38, 0.0);
            CSTransform tOCS2WCS = TransH.OCS2WCS(dElevation, vNormal, tBCS2WCS);

            // Appends the pending vertex and resets the state; a vertex without both x and y
            // throws, and the bulge falls back to 0 for the next vertex. Example: groups 10=0,
            // 20=0, 42=1, 10=2, 20=0 yield vertex (0,0) with bulge 1 and vertex (2,0) with bulge
            // 0.
            AddVecF fnAddVector = (int iPos) =>
            {
                if (double.IsNaN(vx) || double.IsNaN(vy))
                {
                    String stMsg = String.Format(Strings.DXG_GC_Missing_2, 10, 20);
                    throw new DXFException(stMsg, iPos);
                }

                vs.Add(new PolyVertex(tOCS2WCS.Apply(vx, vy, 0), bulge));

                vx = double.NaN;
                vy = double.NaN;
                bulge = 0;
                bInVec = false;
            };

            foreach (DXFGroup g in r.Groups)
            {
                if (g.GroupCode == 10)
                {
                    // we have found a new vertex, but we still have to add the last one

                    if (bInVec)
                        fnAddVector(g.Pos);

                    vx = TransH.GetFloat(g.Value);
                    bInVec = true;
                }
                else if (g.GroupCode == 20)
                {
                    // y coordinate of vertex

                    if (!bInVec)
                    {
                        String stMsg = String.Format(Strings.DXG_GC_Missing_1, 10);
                        throw new DXFException(stMsg, g.Pos);
                    }
                    vy = TransH.GetFloat(g.Value);
                }
                else if (g.GroupCode == 42)
                {
                    // bulge of vertex
                    bulge = TransH.GetFloat(g.Value);
                }
                else if (g.GroupCode == 70)
                {
                    int i = TransH.GetInt(g.Value);
                    const int CLOSED = 1;

                    if ((i & CLOSED) == CLOSED)
                    {
                        bClosed = true;
                    }
                }
            }

            // Flushes the final vertex, which no later group 10 would add.
            if (bInVec)
            {
                fnAddVector(r.Pos);
            }

            return CreatePolyLineH(vs, vNormal, bClosed, 
                tOCS2WCS.UniformScale, r.Pos, TransH.ReadLayerName(r), log, ref iObjNr);
        }

        /// <summary>
        /// Builds one curve for each pair of consecutive points, with tangents chosen so neighbours
        /// join smoothly. The start tangent is the chord for the first segment and the previous
        /// curve's end tangent after that. The end tangent is the chord from this point to the one
        /// after next, or the segment's own chord on the last segment. Example: points (0,0),
        /// (1,0), (2,1) give the first segment the end tangent (2,1).
        /// </summary>
        private static GElement CreateSplineH(
            List<Vector3> vs, bool bClosed,
            int iPos, string stLayerName,
            Logger log, ref int iObjNr)
        {
            if (vs.Count < 2)
            {
                log.Invoke(LogEntry.WARNING, iPos, "SPLINE with less than 2 control points");
                return null;
            }

            if (bClosed && vs.Count > 1)
                vs.Add(vs[0]);  // 'closed' is not yet possible in ELREVIA, so we need to make '3 point splines'

            List<IGeoInfo> gis = new List<IGeoInfo>();

            for (int i = 0; i + 1 < vs.Count; i++)
            {
                Vector3 t0 = vs[i + 1] - vs[i];
                // gis[i - 1] is always the previous segment, because every iteration appends
                // exactly one curve.
                if (i > 0)
                    t0 = gis[i - 1].GetTangent(1);

                Vector3 t1 = vs[i + 1] - vs[i];
                if (i + 2 < vs.Count)
                    t1 = vs[i + 2] - vs[i];

                IGeoInfo gi = GeoHelpers.CreateSpline(vs[i], vs[i + 1], t0, t1, iObjNr++, true);

                gi.SOURCELINE_NR = iPos;

                gis.Add(gi);
            }

            return new GElement(gis, stLayerName);
        }

        /// <summary>
        /// Collects control points from 10/20/30 triples, which must come complete and in that
        /// order; each point is mapped through the block transform. A 10 before the previous triple
        /// is finished, a 20 without a 10, or a 30 without both throws. All other groups, apart
        /// from bit 1 of 70 for closed, are ignored.
        /// </summary>
        private static GElement TranslateSpline(DXFRecord r,
            CSTransform tBCS2WCS, Logger log, ref int iObjNr)
        {
            List<Vector3> vs = new List<Vector3>();
            bool begin = false;
            double dX = double.NaN;
            double dY = double.NaN;
            double dZ = double.NaN;
            bool bClosed = false;

            foreach (DXFGroup g in r.Groups)
            {
                if (g.GroupCode == 10)
                {
                    if (begin)
                    {
                        String stMsg = String.Format(Strings.DXG_GC_Missing_1, 20);
                        throw new DXFException(stMsg, g.Pos);
                    }

                    dX = TransH.GetFloat(g.Value);
                    begin = true;
                }
                else if (g.GroupCode == 20)
                {
                    if (double.IsNaN(dX))
                    {
                        String stMsg = String.Format(Strings.DXG_GC_Missing_1, 10);
                        throw new DXFException(stMsg, g.Pos);
                    }

                    dY = TransH.GetFloat(g.Value);
                }
                else if (g.GroupCode == 30)
                {
                    if (double.IsNaN(dX) || double.IsNaN(dY))
                    {
                        String stMsg = String.Format(Strings.DXG_GC_Missing_2, 10, 20);
                        throw new DXFException(stMsg, g.Pos);
                    }          
          
                    dZ = TransH.GetFloat(g.Value);
                    // A point is committed only when its z arrives; the state is then cleared for
                    // the next triple.
                    Vector3 v = tBCS2WCS.Apply(new Vector3(dX, dY, dZ));
                    vs.Add(v);

                    begin = false;
                    dX = double.NaN;
                    dY = double.NaN;
                    dZ = double.NaN;
                }
                else if (g.GroupCode == 70)
                {
                    int i = TransH.GetInt(g.Value);
                    // NOTE: LibreCAD exporter fails to export ON/OFF Flag. No closed shape can be exported. Work-around: Set Bit ON for Closed shapes.

                    if ((i & 1) == 1)
                    {
                        bClosed = true;
                    }
                }
            }

            return CreateSplineH(vs, bClosed, r.Pos, TransH.ReadLayerName(r), log, ref iObjNr);
        }

        /// <summary>
        /// Expands an INSERT into the geometry of the block named in group 2, once per array cell.
        /// A name already on the insert path, or a path that already holds 10 names, throws instead
        /// of recursing.
        /// </summary>
        private static List<GElement> TranslateInsert(DXFRecord r,
            List<DXFBlock> blocks, List<string> insertPath,
            CSTransform tBCS2WCS,
            Logger log, ref int iObjNr)
        {
            List<GElement> gs = new List<GElement>();

            string stName = TransH.ReadParamText(r, 2);

            foreach (string stInsPath in insertPath)
            {
                if (stInsPath == stName)
                    throw new DXFException(Strings.DXFInsertRecursive, r.Pos);
            }
            if (insertPath.Count >= 10)
                throw new DXFException(Strings.DXFInsertMaxNesting, r.Pos);

            DXFBlock block = null;
            // Takes the first block whose start record carries the name; the ENTITIES block has no
            // start record and never matches.
            foreach (DXFBlock b in blocks)
            {
                if (b.StartRecord != null)
                {
                    string stBlockName = TransH.ReadParamText(b.StartRecord, 2);
                    if (stBlockName == stName)
                    {
                        block = b;
                        break;
                    }
                }
            }

            if (block == null)
                throw new DXFException(String.Format(Strings.DXFInsertInvalidBlockName, stName), r.Pos);

            // The block itself contains an base point/offset (by using 10/20/30 group pair)

            // However, if the block contains more than one INSERT entity,
            // this "base point" is applied multiple times, which results in a wrong position calculation.
            // We have to remove this base point to fix this.

            Vector3 vInsertPoint = TransH.ReadVec(r, 10, 20, 30);

            // Scaling is allowed by using 41/42/43 group pair

            Vector3 vScale = TransH.ReadVecDef(r, new Vector3(1, 1, 1), 41, 42, 43);
            // The product is non-positive when any factor is zero or an odd number of factors are
            // negative; such inserts return an empty list.
            if (vScale.x * vScale.y * vScale.z <= 0)
            {
                // scaling in one direction to 0 destroys the whole insert
                // negative scaling is ignored (CAD doesn't support that anyway)
                log.Invoke(LogEntry.WARNING, r.Pos, Strings.DXFInsertNonPositiveScale);
                return gs;
            }

            // Rotation is allowed by using 50 group pair

            Vector3 vNormal = TransH.ReadExtrusion(r);

            double dAngleDeg = TransH.ReadParamFloatDef(r, 50, 0.0);
            double dAngle = dAngleDeg * COM.GRAD_2_RAD;

            // Array alignment is allowed by using 70/71 and 44/45 group pair.

            int numRows = TransH.ReadParamIntDef(r, 71, 1);
            int numCols = TransH.ReadParamIntDef(r, 70, 1);
            double dRowSpacing = TransH.ReadParamFloatDef(r, 45, 0);
            double dColumnSpacing = TransH.ReadParamFloatDef(r, 44, 0);
            // Rows (71) and columns (70) default to 1, and more than one row or column needs a
            // non-zero spacing; otherwise the data is rejected.
            if (numRows < 1 || (numRows > 1 && dRowSpacing == 0.0) ||
                numCols < 1 || (numCols > 1 && dColumnSpacing == 0.0))
            {
                throw new DXFException(Strings.DXFInsertInvalidRowsCols, r.Pos);
            }

            // Each count is checked before the product, so the product stays at most 1,000,000 and
            // cannot overflow; more than 1000 cells are skipped with a warning.
            if (numRows > 1000 || numCols > 1000 || numCols * numRows > 1000)
            {
                log.Invoke(LogEntry.WARNING, r.Pos, "INSERT: number of rows and/or columns too large");
                return gs;
            }

            // OK. Translate this block start...

            List<string> nextInsertPath = new List<string>(insertPath);
            // Extends a copy rather than insertPath itself, so sibling inserts at this level still
            // see the unchanged path.
            nextInsertPath.Add(stName);

            // Places the block by composing the extrusion, the insert point, a rotation about Z by
            // group 50 (degrees) and the 41/42/43 scale.
            CSTransform tTransformMatrix =
                TransH.OCS2BCS(0, vNormal) *
                vInsertPoint *
                MathU.Rotation(new Vector3(0, 0, 1), dAngle) *
                MathU.Scale(vScale);

           
            // Each cell multiplies its offset (column times column spacing, row times row spacing)
            // onto the insert transform; for example, 2 columns at spacing 10 give x offsets 0 and
            // 10.
            for (int uCol = 0; uCol != numCols; ++uCol)
            {
                for (int uRow = 0; uRow != numRows; ++uRow)
                {
                    Vector3 vArray = new Vector3(uCol * dColumnSpacing, uRow * dRowSpacing, 0);
                    CSTransform tArray = tTransformMatrix * vArray;

                    // tArray handles the placement of the block
                    // tBCS2WCS is the transform of the parent element
                    CSTransform tTotal = tBCS2WCS* tArray;

                    gs.AddRange(TranslateBlock(block, blocks, nextInsertPath, tTotal, log, ref iObjNr));
                }
            }

            return gs;
        }

        /// <summary>
        /// Dispatches on the type of the entity's first record; POLYLINE gets all records, because
        /// its vertices follow as separate records. A null result adds nothing, and unknown types
        /// are logged as errors and skipped so translation continues.
        /// </summary>
        private static List<GElement> TranslateEntity(DXFEntity e,
            List<DXFBlock> blocks, List<string> insertPath,
            CSTransform tBCS2WCS,
            Logger log, ref int iObjNr)
        {
            var rs = e.Records;
            Trace.Assert(rs.Count > 0);

            DXFRecord r = rs[0];
            List<GElement> gs = new List<GElement>();
            GElement g = null;
            if (r.Type == "LINE")
            {
                g = TranslateLine(r, tBCS2WCS, ref iObjNr);
            }
            else if (r.Type == "ARC")
            {
                g = TranslateArc(r, tBCS2WCS, log, ref iObjNr);
            }
            else if (r.Type == "ELLIPSE")
            {
                g = TranslateEllipse(r, tBCS2WCS, log, ref iObjNr);
            }
            else if (r.Type == "CIRCLE")
            {
                g = TranslateCircle(r, tBCS2WCS, log, ref iObjNr);
            }
            else if (r.Type == "POLYLINE")
            {
                g = TranslatePolyLine(rs, tBCS2WCS, log, ref iObjNr);
            }
            else if (r.Type == "LWPOLYLINE")
            {
                g = TranslateLWPolyLine(r, tBCS2WCS, log, ref iObjNr);
            }
            else if (r.Type == "SPLINE")
            {
                g = TranslateSpline(r, tBCS2WCS, log, ref iObjNr);
            }
            else if (r.Type == "INSERT")
            {
                gs.AddRange(TranslateInsert(r, blocks, insertPath, tBCS2WCS, log, ref iObjNr));
            }
            else
            {
                log.Invoke(LogEntry.ERROR, r.Pos, "Unexpected entity type: '" + r.Type + "'");
            }

            if (g != null)
                gs.Add(g);

            return gs;
        }

        /// <summary>
        /// Translates every entity of a block with one shared transform. A block with a start
        /// record is dropped if its group-70 flags contain bit 4, 8 or 16; otherwise its negated
        /// base point is appended to the transform. The ENTITIES section has no start record and
        /// keeps the transform unchanged.
        /// </summary>
        private static List<GElement> TranslateBlock(DXFBlock block, List<DXFBlock> blocks, 
            List<string> insertPath, CSTransform tBCS2WCS,
            Logger log, ref int iObjNr)
        {
            List<GElement> gs = new List<GElement>();
            CSTransform tBlockBCS2WCS = tBCS2WCS;
            if (block.StartRecord != null)
            {
                // ignore externally dependent blocks
                int iFlags = TransH.ReadParamIntDef(block.StartRecord, 70, 0);
                const int X_INDEPENDENT = 4;
                const int XREF = 8;
                const int XREF_OVERLAY = 16;    // THIS SHOULD NEVER HAPPEN ANYWAY! (see DXF Reference 5.2 DXFGEN180)
                if ((iFlags & (X_INDEPENDENT | XREF | XREF_OVERLAY)) != 0)
                {
                    // block is externally dependent
                    log.Invoke(LogEntry.WARNING, block.StartRecord.Pos, "Ignoring an externally dependent block");
                    return gs;
                }

                // we can have an offset by a BLOCK statement

                Vector3 vOffsetBegin = -TransH.ReadVec(block.StartRecord, 10, 20, 30);

                // This "base point" is already applied by the INSERT of the parent block.
                // If we apply this again, it will result in a wrong position calculation for blocks
                // with more than one INSERT entity.


                // So we apply the INSERT and remove its base point by negating it
                tBlockBCS2WCS *= vOffsetBegin;
            }

            foreach (DXFEntity e in block.Entities)
            {
                gs.AddRange(TranslateEntity(e, blocks, insertPath, tBlockBCS2WCS, log, ref iObjNr));
            }

            return gs;
        }      
    }
}
