/*
 * Provides the geometry helpers behind the path panel: picking what lies under the mouse and
 * drawing the CNC queue with GDI+. GetClosestElement runs several passes in a fixed order that
 * share one running best distance. It relies on IsDestSelectable, IsMultiPartObject and
 * ContainsIECVars to decide which points may be picked. The drawing methods project world points
 * through an IProjection and send every coordinate through CvtP, which clamps it before Graphics
 * sees it. PaintQueue combines PaintGI, PaintDiamond and the circle helpers for each queue entry
 * and reports the highest velocity it met.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Helper functions and -classes
	/// </summary>
	internal static class Helpers
	{
		/// <param name="a">should be positive</param>
		internal static double Log2( double a )
		{
			// Change of base: ln(a)/ln(2). By Math.Log, a of zero gives negative infinity and a
			// negative a gives NaN.
			return System.Math.Log(a) / System.Math.Log(2);
		}

        static readonly Brush BRUSH_HP = new SolidBrush( Color.GreenYellow );

        /// <summary>
        /// Marker radii are in screen pixels, so markers keep their size at any zoom.
        /// </summary>
        public const float POINT_RAD_PIXELS = 3; ///< @ingroup geometry
        public const float HPOINT_RAD_PIXELS = 4; ///< @ingroup geometry
        public const float MFUN_RAD_PIXELS = 5; ///< @ingroup geometry
        public const double DEFAULT_SIZE = 100.0; ///< @ingroup geometry

        /// <summary>
        /// Compute grid spacing as a power of two such that 25 pixels are roughly one grid step on screen.
        /// </summary>
        internal static double ComputeGridDist( BBox bb, IProjection proj )
        {
            // An identity box holds no geometry, so a fixed spacing of 8 is returned.
            if( bb.IsIdentity() )
                return 8;

            double dist_x = 0;
            double dist_y = 0;
            double dist_z = 0;

            // Only axes along which the box has extent are measured, each as the pixel length of
            // one world unit from the projected origin.
            Vector2 r0 = proj.Apply( 0, 0, 0 );
            if( bb.Min.x != bb.Max.x )
            {
                Vector2 r1 = proj.Apply( 1, 0, 0 ) - r0; // pixel difference
                dist_x = r1.Length();
            }
            if( bb.Min.y != bb.Max.y )
            {
                Vector2 r1 = proj.Apply( 0, 1, 0 ) - r0; // pixel difference
                dist_y = r1.Length();
            }
            if( bb.Min.z != bb.Max.z )
            {
                Vector2 r1 = proj.Apply( 0, 0, 1 ) - r0; // pixel difference
                dist_z = r1.Length();
            }
            // The largest pixel-per-unit value decides, so the grid stays coarse enough on the
            // most stretched axis.
            double dist = System.Math.Max( System.Math.Max( dist_x, dist_y ), dist_z );
            if( dist == 0 )
                return 8;
            // Rounding the exponent up keeps one step between 25 and 50 pixels. Example: 3 px per
            // unit gives 25/3 ≈ 8.33, log2 ≈ 3.06, ceiling 4, step 16 units ≈ 48 px. At 100 px per
            // unit the step is 0.25 units, exactly 25 px.
            return System.Math.Pow( 2, System.Math.Ceiling( Log2( 25 / dist ) ) );
        }
		
		/// <summary>
		/// Compute the pixel distance between a tangent and the mouse position.
		/// </summary>
		/// <param name="t"> the tangent end position in time space. </param>
		/// <param name="vMouse"> the coordinates of the mouse on screen. </param>
		/// <returns> The pixel distance between the tangent and the mouse position. </returns>
		private static double DistToTangent( IProjection pr, IGeoInfo gi, Vector2 vMouse, double t )
		{
			Vector3 vP = gi.GetPnt( t );
			Vector3 vTangent = gi.GetTangent( t );
			vTangent.Add( vP );
			Vector2 p1 = pr.Apply( vTangent );
			Vector2 p0 = pr.Apply( vP );

			// If the tangent collapses to under 1E-3 px on screen, no line can be formed, so the
			// distance to the point itself is used.
			if( Vector2.Dist( p0, p1 ) < 1E-3 )
			{
				return Vector2.Dist( vMouse, p0 );
			}
			else
			{
				Line2 straight = p0.LineTo( p1, true, false );

				return straight.DistanceTo( vMouse );
			}
		}

		/// <summary>
		/// Returns the CNC segment closes to the mouse position.
		/// </summary>
		public static ICNCEditorSelection GetClosestElement( Vector2 vMouse, bool bTestObjects, double dMaxDist_pixels, double dMaxMFunDist_pixels, ICNCProgramSource cnc, ICNCEditorSelection currentSel, IProjection proj )
		{
			// This running best distance is shared by all passes below; a later candidate wins
			// only if it is closer than everything found so far.
			double dist = double.PositiveInfinity;

			ICNCEditorSelection ret = null;

			for( int i = 0; i != cnc.Queue.Count; ++i )
			{
				IGeoInfo gi = cnc.Queue[i];
				// Help points are offered only for single-part, non-administrative objects without
				// IEC variables. The list ends at the first zero id or at the end of the array.
				for( int j = 0 ; !IsMultiPartObject( i, cnc )
                    && !gi.IsAdministrative()
                    && !ContainsIECVars( i, cnc )
                    && j != gi.HELPID.Length
                    && gi.HELPID[j] != 0; j++ )
				{
					// HELPPOS is converted to the curve parameter before the point is evaluated.
					double param = gi.GetTimeParameter( gi.HELPPOS[j] );
					double d = GeoHelpers.DistanceTo( gi.GetPnt( param ), vMouse, proj );
					if( d < dMaxDist_pixels && d < dist )
					{
						dist = d;
                        ret = new CNCEditorSelection( gi.SOURCELINE_NR, SelSource.GRAPHICAL_EDITOR, j );
					}
				}

				// Destinations of the same object compete in the same pass, so a nearer
				// destination can replace a help point.
				if( IsDestSelectable( i, cnc ) )
				{
					double d = GeoHelpers.DistanceTo( GeoHelpers.PI2Vec( gi.DEST_POS ), vMouse, proj );
					if( d < dMaxDist_pixels && d < dist )
					{
						dist = d;
						ret = new CNCEditorSelection( gi.SOURCELINE_NR, SelType.DESTPOS, SelSource.GRAPHICAL_EDITOR );
					}
				}
			}

			// With no current selection, objs is empty, so the midpoint and tangent passes never
			// dereference currentSel.
			List<int> objs = currentSel != null ? cnc.GetObjectsOfLine( currentSel.LineNumber ) : new List<int>();
			if( objs.Count == 1 && !ContainsIECVars( objs[0], cnc ) )
			{
				IGeoInfo gi = cnc.Queue[objs[0]];

                // The midpoint handle exists only for the currently selected object, evaluated at
                // parameter 0.5.
                if( gi.IsMidPointMutable() )
                {
                    double d = GeoHelpers.DistanceTo( gi.GetPnt( 0.5f ), vMouse, proj );
                    if( d < dMaxDist_pixels && d < dist )
                    {
                        dist = d;
                        ret = new CNCEditorSelection( currentSel.LineNumber, SelType.MIDPOINT, SelSource.GRAPHICAL_EDITOR );
                    }
                }
			}


			// The whole-object pass runs only when no point or handle was hit and the caller asked
			// for objects.
			if( ret == null && bTestObjects )
			{
				int line = 0;
				for( int i = 0; i < cnc.Queue.Count; i++ )
				{
                    IGeoInfo gi = cnc.Queue[i];
					double d = GeoHelpers.DistanceTo( gi, vMouse, proj );
                    if( d < dist )
                    {
                        dist = d;
                        line = gi.SOURCELINE_NR;
                    }
				}
				// If the closest object is still out of range, dist is reset so the tangent pass
				// below is not blocked by a miss.
				if( dist < dMaxDist_pixels )
				{
					ret = new CNCEditorSelection( line, SelType.OBJECT, SelSource.GRAPHICAL_EDITOR );
				}
				else
				{
					dist = double.PositiveInfinity;
				}
			}

			if( ret == null && objs.Count == 1 && !ContainsIECVars( objs[0], cnc ) )
			{
				IGeoInfo gi = cnc.Queue[objs[0]];

                // Tangent handles at parameter 0 (start) and 1 (destination) are tried only when
                // nothing else was hit. The destination tangent can override the start tangent if
                // it is closer.
                if( gi.IsTangentMutable() )
                {
                    double d = DistToTangent( proj, gi, vMouse, 0 );
                    if( d < dMaxDist_pixels && d < dist )
                    {
						dist = d;
						ret = new CNCEditorSelection( currentSel.LineNumber, SelType.TANGENTSTART, SelSource.GRAPHICAL_EDITOR );
					}

					d = DistToTangent( proj, gi, vMouse, 1 );
					if( d < dMaxDist_pixels && d < dist )
					{
						dist = d;
						ret = new CNCEditorSelection( currentSel.LineNumber, SelType.TANGENTDEST, SelSource.GRAPHICAL_EDITOR );
					}
				}
			}
			if( ret == null )
			{
				// Administrative entries are matched last, at their destination, and with their
				// own larger margin dMaxMFunDist_pixels.
				if( bTestObjects )
				{
					for( int i = 0; i != cnc.Queue.Count; ++i )
					{
						IGeoInfo gi = cnc.Queue[i];
						if( gi.IsAdministrative() )
						{
							double d = GeoHelpers.DistanceTo( GeoHelpers.PI2Vec( gi.DEST_POS ), vMouse, proj );
							if( d < dMaxMFunDist_pixels && d < dist )
							{
								dist = d;
								ret = new CNCEditorSelection( gi.SOURCELINE_NR, SelType.OBJECT, SelSource.GRAPHICAL_EDITOR );
							}
						}
					}
				}
			}

			return ret;
		}

		private static PointF CvtP( double x, double y )
		{
			// Both coordinates are clamped to ±5E8 before the cast to float.
			double fx = System.Math.Min( 5E8, System.Math.Max( -5E8, x ) );	// Restricting these coordinates is required
			double fy = System.Math.Min( 5E8, System.Math.Max( -5E8, y ) );	// to avoid overflows in graphics class.
			return new PointF( ( float ) fx, ( float ) fy );
		}

		private static PointF CvtP( Vector2 p )
		{
			return CvtP( p.x, p.y );
		}

		static internal void DrawLine( Graphics gr, Pen pen, Vector2 vA, Vector2 vB )
		{
			gr.DrawLine( pen, CvtP( vA ), CvtP( vB ) );
		}

		static internal void PaintGI( Graphics gr, Pen pen, IProjection pr, IGeoInfo gi )
		{
			Vector2 prev = new Vector2( 0, 0 );
            // About one segment for every 5 units of LENGTH × ProjectionFactor, truncated to an
            // int and clamped to 1..1000. Example: LENGTH 40 and factor 2 give 16 segments.
            int points = (int) System.Math.Min( System.Math.Max( 1, gi.LENGTH * pr.ProjectionFactor / 5 ), 1000 );
			// These movement types are drawn as one straight segment from parameter 0 to 1.
			if( gi.MOVTYP == 1 ||
				gi.MOVTYP == 100 ||
				gi.MOVTYP == 101 ||
				gi.MOVTYP == 102 ||
				gi.MOVTYP == 120
				)
			{
				points = 1;
			}

			// The bound is inclusive, so points+1 samples give points segments; the first sample
			// only seeds prev.
			for( int j = 0; j <= points; ++j )
			{
				Vector2 p = pr.Apply( gi.GetPnt( ( double ) j / points ) );

				if( j != 0 )
				{
					DrawLine( gr, pen, prev, p );
				}
				prev = p;
			}
		}

		static internal Vector2 Rotate( double ca, double sa, Vector2 v )
		{
			// Standard 2D rotation by the angle whose cosine is ca and sine is sa; passing -sa
			// rotates the other way.
			return new Vector2( ca * v.x - sa * v.y, sa * v.x + ca * v.y );
		}

		/// <summary>
		/// Draw an arrow between the given two points. The head of the arrow is based at vB.
		/// </summary>
		static internal void DrawArrow( Graphics gr, Pen pen, Vector2 va, Vector2 vb, double dLen, double dAlpha )
		{
			DrawLine( gr, pen, va, vb );
			Vector2 tau = ( vb - va ).Normalized();
			double ca = System.Math.Cos( dAlpha );
			double sa = System.Math.Sin( dAlpha );
			// vD has length dLen and points from vb back toward va; rotating it by ±dAlpha gives
			// the two strokes of the head.
			Vector2 vD = ( -dLen ) * tau; // this build: Vector2 has no unary minus
			DrawLine( gr, pen, vb + Rotate( ca, sa, vD ), vb );
			DrawLine( gr, pen, vb + Rotate( ca, -sa, vD ), vb );
		}

		static internal void PaintAxis( Graphics gr, Font font, IProjection proj, Vector2 vUL, Vector2 vLR, Vector3 dir, Color col, string strLabel )
		{
			using( Pen pen = new Pen( col ) )
			{
				Vector2 vO = proj.Apply( 0.0, 0.0, 0.0 );
				// The direction is stretched so its projection is long enough to be clipped to the
				// viewport rectangle.
				dir.Mult( 1000 );
				Vector2 vE = proj.Apply( dir );
				// Axes seen nearly end-on project to almost a point and are not drawn.
				if( Vector2.Dist( vO, vE ) > MathU.EPS * MathU.EPS )
				{
					Line2 l = vO.LineTo( vE, true, false );
					Vector2? pEnd = l.IntersectionWithRectangle( vUL, vLR );
					// If the ray does not meet the rectangle, the arrow ends at the projected far
					// point instead.
					if( pEnd == null )
						pEnd = vE;
					Vector2 pE = ( Vector2 ) pEnd;
					DrawArrow( gr, pen, vO, pE, 9, 0.436332312998582 );
					gr.DrawString( strLabel, font, Brushes.Black, CvtP( pE ) );
				}
			}
		}

		internal static void PaintDiamond( Graphics gr, Pen pen, IProjection pr, Vector3 vC_W, double a )
		{
			Vector2 vC = pr.Apply( vC_W );
			// a is the half-diagonal in pixels, added after projection, so the diamond's size does
			// not depend on zoom.
			gr.DrawPolygon( pen, new PointF[] { 
				CvtP( vC.x - a, vC.y ),
				CvtP( vC.x, vC.y - a ),
				CvtP( vC.x + a, vC.y ),
				CvtP( vC.x, vC.y + a ) } );
		}

		internal static void PaintCircle( Graphics gr, Pen pen, Vector2 vC, double r )
		{
			// r is in pixels; only the top-left corner goes through CvtP, the size is cast
			// directly.
			RectangleF circle = new RectangleF( CvtP( vC.x - r, vC.y - r ), new SizeF( ( float ) ( 2 * r ), ( float ) ( 2 * r ) ) );
			gr.DrawEllipse( pen, circle );
		}

		internal static void FillCircle( Graphics gr, Brush brush, Vector2 vC, double r )
		{
			RectangleF circle = new RectangleF( CvtP( vC.x - r, vC.y - r ), new SizeF( ( float ) ( 2 * r ), ( float ) ( 2 * r ) ) );
            
			gr.FillEllipse( brush, circle );
		}

		internal static void PaintCircle( Graphics gr, Pen pen, IProjection pr, Vector3 vC_W, double r )
		{
			PaintCircle( gr, pen, pr.Apply( vC_W ), r );
		}

		internal static void FillCircle( Graphics gr, Brush brush, IProjection pr, Vector3 vC_W, double r )
		{
			FillCircle( gr, brush, pr.Apply( vC_W ), r );
		}

		internal static void PaintGrid( Graphics gr, Pen pen, IProjection pr, Vector3 e1, int n11, int n12, Vector3 e2, int n21, int n22, double d )
		{
			Vector3 vE1 = d * e1;
			Vector3 vE2 = d * e2;

			// Draws lines for x = n11..n12 spanning n21..n22 along e2, then the crossing family.
			// Example: n11 = -2, n12 = 2 gives 5 lines. d scales both basis vectors.
			for( int x = n11; x <= n12; ++x )
			{
				Vector2 a = pr.Apply( x * vE1 + n21 * vE2 );
				Vector2 b = pr.Apply( x * vE1 + n22 * vE2 );

				DrawLine( gr, pen, a, b );
			}

			for( int y = n21; y <= n22; ++y )
			{
				Vector2 a = pr.Apply( y * vE2 + n11 * vE1 );
				Vector2 b = pr.Apply( y * vE2 + n12 * vE1 );

				DrawLine( gr, pen, a, b );
			}
		}

		internal static void PaintTangent( Graphics gr, Pen pen, IProjection pr, Vector2 vUL, Vector2 vLR, IGeoInfo gi, double t )
		{
			Vector3 vP = gi.GetPnt( t );
			Vector3 vTangent = gi.GetTangent( t );
			Vector2 p0 = pr.Apply( vP );
			vTangent.Add( vP );
			Vector2 p1 = pr.Apply( vTangent );

			// A tangent that collapses on screen has no direction, so nothing is drawn.
			if( Vector2.Dist( p0, p1 ) > 1E-3 )
			{
				Line2 straight = p0.LineTo( p1, true, false );
				Vector2? pEnd = straight.IntersectionWithRectangle( vUL, vLR );
				// The line is drawn only up to where it leaves the rectangle; without an
				// intersection it is skipped.
				if( pEnd != null )
				{
					DrawLine( gr, pen, p0, ( Vector2 ) pEnd );
				}
			}
		}

        internal static bool IsMultiPartObject( int iObj, ICNCProgramSource cnc )
        {
            // An object is multi-part when its source line yields more than one queue entry.
            int partID = cnc.Queue[iObj].SOURCELINE_NR;
            return cnc.GetObjectsOfLine( partID ).Count > 1;
        }

        internal static bool ContainsIECVars( int iObj, ICNCProgramSource cnc )
        {
            int partID = cnc.Queue[iObj].SOURCELINE_NR;
            return cnc.ContainsIECVars( partID );
        }

        internal static bool IsStartMutable( int iObj, ICNCProgramSource cnc )
        {
            // Index Count, one past the last entry, counts as mutable, so the last object's
            // destination is not blocked by a missing successor.
            return ( iObj == cnc.Queue.Count
                || ( cnc.Queue[iObj].IsStartDestMutable()
                    && !IsMultiPartObject( iObj, cnc )
                    && !ContainsIECVars( iObj, cnc ) ) );
        }

        internal static bool IsDestSelectable( int iObj, ICNCProgramSource cnc )
        {
            // Moving object i's destination also moves object i+1's start, so the successor must
            // allow that too.
            return cnc.Queue[iObj].IsStartDestMutable()
                && !( cnc.Queue[iObj].IsAdministrative() )
                && !IsMultiPartObject( iObj, cnc )
                && !ContainsIECVars( iObj, cnc )
                && IsStartMutable( iObj + 1, cnc );
        }

		internal static void PaintQueue( Graphics gr, Pen penObj, Pen penPosition, Pen penPointS, Pen penPoint, Pen penMFun, IProjection proj, ICNCProgramSource cnc, List<IGeoInfo> queue, bool bShowHPoints, bool bPaintPoints, out double dMaxVel )
		{
			// Stays negative infinity when the queue is null or holds only administrative entries.
			dMaxVel = double.NegativeInfinity;

            for( int i = 0; queue != null && i != queue.Count; ++i )
			{
                IGeoInfo gi = queue[i];
                if( gi.IsAdministrative() )
                {
                    PaintDiamond( gr, penMFun, proj, GeoHelpers.PI2Vec( gi.DEST_POS ), MFUN_RAD_PIXELS );
                }
                else
                {
                    Pen pen = gi.MOVTYP == 100 || gi.MOVTYP == 101 ? penPosition : penObj;

                    PaintGI( gr, pen, proj, gi );
                    if( bPaintPoints )
                    {
                        // Selectable points get penPointS only when drawing the program's own
                        // queue (reference equality), because the indices given to
                        // IsDestSelectable refer to cnc.Queue.
                        Pen pt = ( queue == cnc.Queue ) && IsDestSelectable( i, cnc )
                            ? penPointS
                            : penPoint;

                        PaintCircle( gr, pt, proj, GeoHelpers.PI2Vec( gi.DEST_POS ), POINT_RAD_PIXELS );
                    }

                    for( int j = 0; bShowHPoints
                        && j != gi.HELPID.Length
                        && gi.HELPID[j] != 0; ++j )
                    {
                        double param = gi.GetTimeParameter( gi.HELPPOS[j] );
                        // Help points are filled first and then outlined, so the outline stays
                        // visible.
                        FillCircle( gr, BRUSH_HP, proj, gi.GetPnt( param ), HPOINT_RAD_PIXELS );
                        PaintCircle( gr, System.Drawing.Pens.DarkGray, proj, gi.GetPnt( param ), HPOINT_RAD_PIXELS );
                    }

                    if( gi.VEL > dMaxVel ) dMaxVel = gi.VEL;
                }
			}
		}
	}
}
