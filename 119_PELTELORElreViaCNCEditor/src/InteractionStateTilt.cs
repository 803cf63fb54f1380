using System;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// State when the user tilts the view.
	/// </summary>
	internal class InteractionStateTilt : InteractionStateBase
	{
        private static readonly System.Windows.Forms.Cursor CUR_TILT = MiscHelpers.LoadCursor( "CursorTilt.cur" );

		/// <summary>
		/// Half a degree of rotation per pixel of mouse movement.
		/// </summary>
		private const double ROT_STEP_RAD = 0.5d * Math.PI / 180;

		private System.Drawing.Point m_lastLocation;

		private IInteractionState m_prevState;
		private Vector3 m_vCenter_W;

		public InteractionStateTilt( PathPaintPanel panel, System.Drawing.Point lastLocation, IInteractionState prevState )
			: base( panel, CUR_TILT )
		{
			m_lastLocation = lastLocation;
			m_prevState = prevState;
			// The center is fixed once when tilting starts, so the view turns about a stable point
			// during the drag.
			m_vCenter_W = DetermineCenterOfRotation( Editor.GetOrigQueue(), Projection );
		}


		/// <summary>
		/// The center lies on the line of sight through the screen center. Its parameter on that line is the mean of the projected parameters of the midpoints of all visible geo objects.
		/// </summary>
		public static Vector3 DetermineCenterOfRotation( IEnumerable<IGeoInfo> gis, IProjection pr )
		{
			Vector3 vP = pr.Position;
			Line3 l = pr.Inverse( pr.ScreenSize.Width / 2, pr.ScreenSize.Height / 2 );

			double time = 0;
			// determine the mean parameter of all visible midpoints along the line of sight
			int n = 0;
			foreach( IGeoInfo gi in gis )
            {
                // Start and destination are averaged, a chord midpoint rather than a point on the
                // curve.
                Vector3 p = 0.5 * ( GeoHelpers.PI2Vec( gi.START_POS ) + GeoHelpers.PI2Vec( gi.DEST_POS ) );
				if( pr.IsVisible( p ) )
				{
					Vector3 l_p = p - vP;
					double t = l_p.ScalProd( l.m );
					time += t;
					n++;
				}
			}
			// With no visible objects the center falls on the screen-center line at parameter 0.
			double param = n == 0 ? 0 : ( time / n );
			return l.p + param * l.m;
		}

        public override IInteractionState OnMouseMove( System.Windows.Forms.MouseEventArgs e )
		{
			System.Drawing.Point dp = e.Location - new System.Drawing.Size( m_lastLocation );
			// Horizontal mouse motion turns about the Y axis and vertical motion about the X axis.
			Projection.Turn( m_vCenter_W, new Vector3( 0, 1, 0 ), -dp.X * ROT_STEP_RAD );
			Projection.Turn( m_vCenter_W, new Vector3( 1, 0, 0 ), -dp.Y * ROT_STEP_RAD );
			m_lastLocation = e.Location;
			Editor.UpdateView();
			return null;
		}

		public override IInteractionState OnMouseUp( System.Windows.Forms.MouseEventArgs e )
		{
			return m_prevState;
		}
	}
}
