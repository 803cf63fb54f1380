/*
 * Pans the view while the mouse button is held. Each move shifts the projection by the pixel delta
 * since the previous event and redraws. Releasing the button switches back to a new selection
 * state.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
	/// State when the user moves the image
    /// </summary>
	internal class InteractionStateMove : InteractionStateBase
	{
        static readonly System.Windows.Forms.Cursor CUR_GRAP_HAND = MiscHelpers.LoadCursor( "GrapHand.cur" );

		System.Drawing.Point m_lastLocation;

		public InteractionStateMove( PathPaintPanel panel, System.Drawing.Point lastLocation )
			: base( panel, CUR_GRAP_HAND )
		{
			m_lastLocation = lastLocation;
		}

		public override IInteractionState OnMouseMove( System.Windows.Forms.MouseEventArgs e )
		{
			// m_lastLocation is updated after each move, so only the increment is applied.
			// Example: (100,50) to (104,47) gives dp (4,-3) and Move(-4,-3,0).
			System.Drawing.Point dp = e.Location - new System.Drawing.Size( m_lastLocation );
			Projection.Move( new Vector3( -dp.X, dp.Y, 0 ) );
			m_lastLocation = e.Location;
			Editor.UpdateView();
			return null;
		}

		public override IInteractionState OnMouseUp( System.Windows.Forms.MouseEventArgs e )
		{
			return new InteractionStateSelect( m_panel );
		}
	}
}
