/*
 * Handles the default interaction state: hover feedback and dispatch of clicks. Mouse moves run
 * GetClosestElement without the object pass, changing the cursor and showing a help-point tooltip.
 * A left click stores the hit as the editor selection, null included. It then switches to dragging
 * for a handle, panning for an empty hit, or stays for a whole object. A right click starts
 * tilting and passes this state along so tilting can return to it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class InteractionStateSelect : InteractionStateBase
	{
        private const float CLICK_MARGIN_PIXELS = 5.0f;
        private const float CLICK_MARGIN_MFUN_PIXELS = CLICK_MARGIN_PIXELS * 2.5f; // m-funs are harder to click, measures in screen pixels

		public InteractionStateSelect( PathPaintPanel panel )
			: base( panel, System.Windows.Forms.Cursors.Default )
		{
		}

		public override IInteractionState OnMouseMove( System.Windows.Forms.MouseEventArgs e )
		{
			// determine whether the mouse is over a clickable item
			ICNCObjectI cnc = Editor.GetCNCProgram( false );
            ICNCEditorSelection found = null;
			if( cnc != null )
			{
                // Passing false skips whole objects and administrative entries, so hovering reacts
                // only to points and handles.
                found = Helpers.GetClosestElement( new Vector2( e.X, e.Y ), false, CLICK_MARGIN_PIXELS, CLICK_MARGIN_MFUN_PIXELS, cnc.SourceObject, Editor.Selection, Projection );
			}
            string hpTT = "";
			if( found != null )
			{
                Cursor = System.Windows.Forms.Cursors.Hand;
                if( found.Type == SelType.HPOINT )
                {
                    var src = cnc.SourceObject;
                    List<int> objs = src.GetObjectsOfLine( found.LineNumber );
                    if (objs.Count > 0)
                    {
                        IGeoInfo gi = src.Queue[objs[0]];
                        // The tooltip is "H" followed by the help id at the hit index; for any
                        // other hit or no hit, the empty string is passed.
                        hpTT = String.Format("H{0}", gi.HELPID[found.HPointIndex]);
                    }
                }
			}
			else
			{
				Cursor = System.Windows.Forms.Cursors.Default;
			}

            m_panel.SetToolTip( hpTT );

			return null;
		}

		public override IInteractionState OnMouseDown( System.Windows.Forms.MouseEventArgs e )
		{
			if( e.Button == System.Windows.Forms.MouseButtons.Left )
			{
				ICNCObjectI cnc = Editor.GetCNCProgram( false );
				if( cnc != null )
				{
                    // Here objects are included, so clicking on a path selects the whole object
                    // when no handle is nearer.
                    ICNCEditorSelection sel = Helpers.GetClosestElement( new Vector2( e.X, e.Y ), true, CLICK_MARGIN_PIXELS, CLICK_MARGIN_MFUN_PIXELS, cnc.SourceObject, Editor.Selection, Projection );

					Editor.Selection = sel;
					// An OBJECT hit only changes the selection and keeps this state.
					if( sel != null && sel.Type != SelType.OBJECT ) // mid-/turningpoint selected
					{
						return new InteractionStateDrag( m_panel, new System.Drawing.Point( e.X, e.Y ), sel );
					}
					else if( sel == null ) // nothing selected
					{
						return new InteractionStateMove( m_panel, new System.Drawing.Point( e.X, e.Y ) );
					}
				}
			}
			else if( e.Button == System.Windows.Forms.MouseButtons.Right )
			{
				return new InteractionStateTilt( m_panel, new System.Drawing.Point( e.X, e.Y ), this );
			}
			return null;
		}
	}
}
