/*
 * Column descriptors for kinematic and geometric properties of CNC path elements: velocity,
 * acceleration, deceleration and tool radius, plus center, tangent, orientation, radius, apex,
 * normal, pitch and ratio for arcs and ellipses. Reads format numbers or vectors as strings.
 * Changes parse the cell text through Parse, reject bad or out-of-range values with null, and
 * otherwise return an edited clone of the element. Several arc columns recompute the center from
 * the start and destination positions held in the IGeoInfo. They work in a local frame built from
 * the arc normal, whose transpose serves as its inverse, so both endpoints stay fixed while the
 * edited property changes.
 */
using System;

using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    // Strings.Table_Col_Vel
    internal class CDVel : ColDescGeoBase, IColDesc
    {
        public CDVel() : base(Strings.Table_Col_Vel, true) { }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return StrH.StrFromDouble(7, ge.Params.Velocity); }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            // The text is parsed independently of culture; zero is allowed here, while
            // acceleration and deceleration below require a strictly positive value.
            double? od = Parse.IECDouble((string)v);
            if (od != null && od.Value >= 0)
            {
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                ge2.Params.Velocity = od.Value;
                return ge2;
            }
            return null;
        }
    }

    // Strings.Table_Col_Acc
    internal class CDAcc : ColDescGeoBase, IColDesc
    {
        public CDAcc() : base(Strings.Table_Col_Acc, true) { }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return StrH.StrFromDouble(7, ge.Params.Acceleration); }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            double? od = Parse.IECDouble((string)v);
            // Zero, negative, non-numeric and non-finite input all return null.
            if (od != null && 0 < od.Value)
            {
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                ge2.Params.Acceleration = od.Value;
                return ge2;
            }
            return null;
        }
    }

    // Strings.Table_Col_Dec
    internal class CDDec : ColDescGeoBase, IColDesc
    {
        public CDDec() : base(Strings.Table_Col_Dec, true) { }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return StrH.StrFromDouble(7, ge.Params.Deceleration); }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            double? od = Parse.IECDouble((string)v);
            if (od != null && 0 < od.Value)
            {
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                ge2.Params.Deceleration = od.Value;
                return ge2;
            }
            return null;
        }
    }

    // Strings.Table_Col_ToolRadius
    internal class CDToolRad : ColDescGeoBase, IColDesc
    {
        public CDToolRad() : base(Strings.Table_Col_ToolRadius, true) { }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return StrH.StrFromDouble(7, ge.Params.ToolRadius); }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            // A zero radius is accepted; negative or non-numeric input returns null.
            double? od = Parse.IECDouble((string)v);
            if (od != null && od.Value >= 0)
            {
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                ge2.Params.ToolRadius = od.Value;
                return ge2;
            }
            else
                return null;
        }
    }

    // Strings.Table_Col_Center
    internal class CDCenter : ColDescGeoBase, IColDesc
    {
        public CDCenter() : base(Strings.Table_Col_Center) { }
        /// <summary>
        /// Only arcs and ellipses have a center; writability reuses the same test.
        /// </summary>
        protected override bool DoIsApplicable(IGeoElem ge)
        { return ge is GeoElemArc || ge is GeoElemEllipse; }
        protected override bool DoIsWritable(IGeoElem ge, IGeoInfo gi)
        { return IsApplicable(ge); }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        {
            // Any applicable element that is not an arc is treated as an ellipse.
            Vector3 c = ge is GeoElemArc ? ((GeoElemArc)ge).Center : ((GeoElemEllipse)ge).Center;
            return StrH.StrFromVec(5, c);
        }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            Vector3? ov = Parse.Vec((string)v);
            if (ov != null)
            {
                // Only the center is replaced; the start and destination positions are not
                // adjusted to the new center.
                IGeoElem ge2 = (IGeoElem)ge.Clone();
                if (ge2 is GeoElemArc) ((GeoElemArc)ge2).Center = ov.Value;
                else ((GeoElemEllipse)ge2).Center = ov.Value;
                return ge2;
            }
            return null;
        }
    }

    /// <summary>
    /// Reads and writes the tangent at a fixed curve parameter m_t given to the constructor, so one
    /// class can serve several columns, for example t = 0 for the start and t = 1 for the end.
    /// </summary>
    internal class CDTangent : ColDescGeoBase, IColDesc
    {
        /// <summary>
        /// Tolerance used both to treat m_t as exactly 0 or 1 and to reject near-zero vectors.
        /// </summary>
        const double EPS = 1e-7;
        private double m_t;
        public CDTangent(string stName, double t) : base(stName)
        {
            // The parameter must lie in [0, 1].
            System.Diagnostics.Trace.Assert(0.0 <= t && t <= 1.0);
            m_t = t;
        }
        /// <summary>
        /// Only the endpoints of an arc can be edited; an interior parameter such as 0.5 leaves the
        /// column read-only.
        /// </summary>
        protected override bool DoIsWritable(IGeoElem ge, IGeoInfo gi)
        { return ge is GeoElemArc && (Math.Abs(m_t) < EPS || Math.Abs(1.0 - m_t) < EPS); }
        /// <summary>
        /// Takes the tangent from the geo info rather than the element, scaled to unit length.
        /// </summary>
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return StrH.StrFromVec(5, gi.GetTangent(m_t).Normalized()); }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            Vector3? ov = Parse.Vec((string)v);
            // Unparseable text and vectors shorter than EPS return null, so the normalization
            // below never divides by a near-zero length.
            if (ov == null || ov.Value.Length() < EPS)
                return null;
            Vector3 rpuT = ov.Value.Normalized();

            GeoElemArc ca = ge as GeoElemArc;

            // Stays false for move types other than 2 and 3 and for interior parameters, which
            // makes the method return null.
            bool bUsFin = false;
            if (gi.MOVTYP == 2 || gi.MOVTYP == 3)
            {
                // arc
                if (Math.Abs(m_t) < EPS)
                {
                    // start point
                    bUsFin = gi.ModifyTangentStart(rpuT);
                }
                else if (Math.Abs(1.0 - m_t) < EPS)
                {
                    // end point
                    bUsFin = gi.ModifyTangentDest(rpuT);
                }
            }

            if (bUsFin)
            {
                // The clone keeps everything else from the original arc. Only Center and Dest come
                // from an arc rebuilt from gi after the modify call, and that rebuilt arc is given
                // the clone's PreProc flags.
                GeoElemArc ge2 = (GeoElemArc)ca.Clone();
                GeoElemArc ge2PreC = new GeoElemArc(gi, ge2.Params.PreProc);
                ge2.Center = ge2PreC.Center;
                ge2.Params.Dest = ge2PreC.Params.Dest;
                return ge2;
            }

            return null;
        }
    }

    // Table_Col_Orientation
    internal class CDOrientation : ColDescGeoBase, IColDesc
    {
        public CDOrientation() : base(Strings.Table_Col_Orientation) { }
        protected override bool DoIsApplicable(IGeoElem ge)
        { return ge is GeoElemArc || ge is GeoElemEllipse; }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        {
            GeoElemArc gec = ge as GeoElemArc;
            GeoElemEllipse gee = ge as GeoElemEllipse;
            // The ellipse is the fallback when the element is not an arc; the enum is returned as
            // an int so it can index s_elems.
            Orientation o = gec != null ? gec.Orient : gee.Orient;
            return (int)o;
        }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            // Unlike most columns, this change never returns null; even re-selecting the current
            // orientation yields a clone.
            IGeoElem ge2 = (IGeoElem)ge.Clone();
            GeoElemArc gec = ge2 as GeoElemArc;
            GeoElemEllipse gee = ge2 as GeoElemEllipse;
            Orientation o = (Orientation)(int)v;
            if (gec != null) gec.Orient = o; else gee.Orient = o;
            return ge2;
        }
        public override ITreeTableViewRenderer GetRenderer()
        { return new ElemFixedChoiceRenderer(s_elems); }
        public override ITreeTableViewEditor GetEditor()
        { return new FixedChoiceTreeTableViewEditor(s_elems); }
        /// <summary>
        /// Entry i is the label for the Orientation whose int value is i, because DoRead and
        /// DoChange cast through int.
        /// </summary>
        static readonly string[] s_elems =
            new string[] {
				Strings.Table_Col_Orientation_CLW,
				Strings.Table_Col_Orientation_CCLW
			};
    }

    // Strings.Table_Col_Radius
    internal class CDRadius : ColDescGeoBase, IColDesc
    {
        public CDRadius() : base(Strings.Table_Col_Radius) { }
        protected override bool DoIsApplicable(IGeoElem ge)
        { return ge is GeoElemArc; }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        {
            GeoElemArc gec = (GeoElemArc)ge;
            // Rotates into a frame where the arc normal is an axis, so the projection to 2D keeps
            // the in-plane geometry.
            Matrix3 m = MathU.ArbitraryAxis(gec.Normal).Transpose(); // inverse, but orthogonal
            // The radius is the in-plane distance from the center to the destination point; any
            // offset along the normal is dropped by the projection.
            double r = (MathU.Pr2(m * GeoHelpers.PI2Vec(gi.DEST_POS)) - MathU.Pr2(m * gec.Center)).Length();
            return StrH.StrFromDouble(7, r);
        }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            double? od = Parse.IECDouble((string)v);
            if (od != null && od.Value > 0)
            {
                GeoElemArc ge2 = (GeoElemArc)ge.Clone();
                Matrix3 m = MathU.ArbitraryAxis(ge2.Normal);
                Matrix3 im = m.Transpose(); // inverse, but orthogonal
                Vector2 c = MathU.Pr2(im * ge2.Center);
                Vector2 s = MathU.Pr2(im * GeoHelpers.PI2Vec(gi.START_POS));
                Vector2 e = MathU.Pr2(im * GeoHelpers.PI2Vec(gi.DEST_POS));

                // hl is half the chord from start to destination; a radius shorter than that
                // cannot reach both points, so it is raised to hl.
                double hl = (e - s).Length() / 2;
                double r = Math.Max(od.Value, hl);
                // This is the distance from the chord midpoint to the center. For a chord from
                // (0,0) to (4,0), hl = 2: a requested radius of 2.5 gives dist = sqrt(6.25 - 4) =
                // 1.5, while a requested 1 is clamped to 2 and gives dist = 0.
                double dist = Math.Sqrt(r * r - hl * hl);
                // The center stays on its side of the chord by moving along the direction from the
                // midpoint toward the old center.
                Vector2 dir = c - (s + e) / 2;
                // When the old center sits on the chord midpoint there is no direction to follow,
                // so a perpendicular to the chord is used, with its sign chosen by the arc
                // orientation.
                if (dir.Length() < 1e-7)
                {
                    int sgn = (int)ge2.Orient == (int)Orientation.CLW ? 1 : -1;
                    dir = sgn * MathU.Orth(e - s);
                }
                Vector2 c2 = (s + e) / 2 + dist * dir.Normalized();
                // The new center is placed in the plane at the start point's height and mapped back
                // to 3D with the frame m.
                ge2.Center = m * MathU.V3(c2.x, c2.y, (im * GeoHelpers.PI2Vec(gi.START_POS)).z);

                return ge2;
            }
            else
                return null;
        }
    }

    // Strings.Table_Col_Apex
    internal class CDApex : ColDescGeoBase, IColDesc
    {
        public CDApex() : base(Strings.Table_Col_Apex) { }
        protected override bool DoIsApplicable(IGeoElem ge)
        { return ge is GeoElemArc || ge is GeoElemEllipse; }
        protected override bool DoIsWritable(IGeoElem ge, IGeoInfo gi)
        { return IsApplicable(ge); }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        {
            // Only move types 2, 3, 8 and 9 carry an apex angle in T2; other move types show an
            // empty cell.
            if (!(gi.MOVTYP == 2 || gi.MOVTYP == 3
                  || gi.MOVTYP == 8 || gi.MOVTYP == 9))
            {
                return "";
            }
            // Shown as a magnitude; on change, the sign of T2 is restored from the move type.
            return StrH.StrFromDouble(7, Math.Abs(gi.T2));
        }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            double? od = Parse.IECDouble((string)v);
            // The accepted range is (0, 360]; zero, negative and larger values return null.
            if (od != null && od.Value > 0.0 && od.Value <= 360.0)
            {
                if (gi.MOVTYP == 2 || gi.MOVTYP == 3
                    || gi.MOVTYP == 8 || gi.MOVTYP == 9)
                {
                    IGeoElem ge2 = (IGeoElem)ge.Clone();
                    // Works on a separate GeoInfo built from gi, so the destination can be
                    // recomputed from the new angle.
                    GeoInfo gi2 = new GeoInfo(gi);
                    // Even move types get a negative angle and odd ones a positive one: move type
                    // 3 with input 90 stores 90, while move type 8 stores -90.
                    int sgn = ((int)gi.MOVTYP & 1) == 0 ? -1 : 1;
                    gi2.T2 = sgn * od.Value;
                    // Recomputes the destination from the new angle; only Dest is copied back, so
                    // the element's center is unchanged.
                    gi2.CalcDestPoint();

                    PosInfo pi = gi2.DEST_POS;
                    ge2.Params.Dest = GeoHelpers.ToCNCPos(pi);
                    return ge2;
                }
            }
            return null;
        }
    }

    // Table_Col_Normal
    internal class CDNormal : ColDescGeoBase, IColDesc
    {
        public CDNormal() : base(Strings.Table_Col_Normal) { }
        protected override bool DoIsApplicable(IGeoElem ge)
        { return ge is GeoElemArc; }
        /// <summary>
        /// Editable only in 3D mode; otherwise the normal is shown but cannot be changed.
        /// </summary>
        protected override bool DoIsWritable(IGeoElem ge, IGeoInfo gi)
        { return ge is GeoElemArc && ge.Params.Mode3D; }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return StrH.StrFromVec(5, ((GeoElemArc)ge).Normal); }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            Vector3? ov = Parse.Vec((string)v);
            // Rejects unparseable text and near-zero vectors before normalizing.
            if (ov != null && ov.Value.Length() > 1e-7)
            {
                GeoElemArc ge2 = (GeoElemArc)ge.Clone();
                ge2.Normal = ov.Value.Normalized();

                // recompute center, given other 2 pos info and new normal
                Matrix3 m = MathU.ArbitraryAxis(ge2.Normal);
                Matrix3 im = m.Transpose(); // inverse, but orthogonal
                Vector3 s = im * GeoHelpers.PI2Vec(gi.START_POS);
                Vector3 e = im * GeoHelpers.PI2Vec(gi.DEST_POS);
                Vector3 c = im * ge2.Center;
                // Orientation code passed to ComputeCircleParams: 2 for clockwise, 3 otherwise.
                int sgn = (int)ge2.Orient == (int)Orientation.CLW ? 2 : 3;

                // Set only for move types 2 and 3 whose absolute T2 exceeds 180; every other case
                // passes false.
                bool isBigAngle = (gi.MOVTYP == 2
                                   || gi.MOVTYP == 3)
                    ? Math.Abs(gi.T2) > 180.0 : false;

                Vector2 dl = MathU.Pr2(e - s);
                // Here hl is the old radius, measured from the start to the old center in the new
                // frame. The radius is then raised to at least half the chord, so a circle through
                // both points exists.
                double hl = (s - c).Length();

                double r = Math.Max(dl.Length() / 2.0, hl);

                double upt, lot, c1x, c1y, r2;
                GeoHelpers.ComputeCircleParams(MathU.Pr2(s), dl,
                                               r, isBigAngle, sgn,
                                               out upt, out lot, out c1x, out c1y, out r2);

                // Of the computed outputs, only the planar center is used; it is placed at the
                // start point's height in the new frame and rotated back with m.
                ge2.Center = m * MathU.V3(c1x, c1y, s.z);
                return ge2;
            }
            else
                return null;
        }
    }

    // Table_Col_Pitch
    internal class CDPitch : ColDescGeoBase, IColDesc
    {
        public CDPitch() : base(Strings.Table_Col_Pitch) { }
        protected override bool DoIsApplicable(IGeoElem ge)
        { return ge is GeoElemEllipse; }
        protected override bool DoIsWritable(IGeoElem ge, IGeoInfo gi)
        { return IsApplicable(ge); }
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        {
            double p = ((GeoElemEllipse)ge).Pitch;
            // Stored in radians and shown in degrees.
            return StrH.StrFromDouble(7, p * 180.0 / Math.PI);
        }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            double? od = Parse.IECDouble((string)v);
            if (od != null)
            {
                GeoElemEllipse ge2 = (GeoElemEllipse)ge.Clone();
                // Any parsed number is accepted, converted to radians and reduced by fmod with 2π;
                // for example, 450 degrees is 7.854 rad, which reduces to about 1.571 rad and
                // reads back as 90.
                ge2.Pitch = MathU.fmod(od.Value * Math.PI / 180.0, 2.0 * Math.PI);
                return ge2;
            }
            else
                return null;
        }
    }

    // Table_Col_Ratio
    internal class CDRatio : ColDescGeoBase, IColDesc
    {
        public CDRatio() : base(Strings.Table_Col_Ratio) { }
        protected override bool DoIsApplicable(IGeoElem ge)
        { return ge is GeoElemEllipse; }
        /// <summary>
        /// Writable only while the start and destination positions do not already fix the ratio.
        /// </summary>
        protected override bool DoIsWritable(IGeoElem ge, IGeoInfo gi)
        { return DoIsApplicable(ge) && !IsDefinite(ge, gi); }
        /// <summary>
        /// The displayed value comes from the geo info's P8, not from the element's Ratio field.
        /// </summary>
        protected override object DoRead(IGeoElem ge, IGeoInfo gi)
        { return StrH.StrFromDouble(7, gi.P8); }
        protected override IGeoElem DoChange(IGeoElem ge, IGeoInfo gi, object v)
        {
            double? od = Parse.IECDouble((string)v);
            // The ratio must lie in (0, 1], and the definite check is repeated here, so a write is
            // refused even when IsWritable was bypassed.
            if (od != null && 0.0 < od.Value && od.Value <= 1.0 && !IsDefinite(ge, gi))
            {
                GeoElemEllipse ge2 = (GeoElemEllipse)ge.Clone();
                ge2.Ratio = od.Value;
                return ge2;
            }
            else
                return null;
        }
        /// <summary>
        /// Rotates start and destination, taken relative to the ellipse center, about the z axis by
        /// minus the pitch. The ratio is reported as definite when their projected y coordinates
        /// differ by more than 1e-7; equal y leaves the ratio free.
        /// </summary>
        private static bool IsDefinite(IGeoElem ge, IGeoInfo gi)
        {
            GeoElemEllipse gee = ge as GeoElemEllipse;
            if (gee == null)
                return false;
            Vector3 s = new Vector3(gi.START_POS);
            Vector3 e = new Vector3(gi.DEST_POS);
            Matrix3 R = MathU.Rotation(MathU.V3(0, 0, 1), -gee.Pitch);
            Vector2 ls = MathU.Pr2(R * (s - gee.Center));
            Vector2 le = MathU.Pr2(R * (e - gee.Center));
            return Math.Abs(ls.y - le.y) > 1e-7;
        }
    }
}
