/*
 * Moves one handle of a selected path element while the mouse is dragged. The constructor opens a
 * compound action on the sub-editor, and mouse-up closes it before returning to the select state,
 * so every change made by the mouse moves lies between those two calls. DragTo projects each mouse
 * position onto a plane through the handle and forwards the resulting point to the matching Modify
 * call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class InteractionStateDrag : InteractionStateBase
	{
		private ICNCEditorSelection m_sel;
		public InteractionStateDrag(PathPaintPanel panel, Point startLocation, ICNCEditorSelection sel)
			: base(panel, Cursors.Hand)
		{
			// Only handle selections are accepted here, not whole objects.
			Trace.Assert(sel == null || sel.Type != SelType.OBJECT);
			m_sel = sel;
			Editor.SubEditor.BeginCompoundAction();
		}

		public override IInteractionState OnMouseMove(MouseEventArgs e)
		{
			DragTo(Projection, new Point(e.X, e.Y), Editor, m_sel);
			return null;
		}

		public override IInteractionState OnMouseUp(MouseEventArgs e)
		{
			Editor.SubEditor.EndCompoundAction();
			return new InteractionStateSelect(m_panel);
		}

		public static void DragTo(IProjection proj, Point dest, ICNCEditorI editor, ICNCEditorSelection sel)
		{
			Line3 clickLine = proj.Inverse(dest.X, dest.Y);

			ICNCObjectI cncProg = editor.GetCNCProgram(false);
			ICNCSubEditor subEditor = editor.SubEditor;
			List<IGeoInfo> origQueue = editor.GetOrigQueue();

			if (cncProg != null && subEditor != null)
			{
				System.Collections.Generic.List<int> indices = cncProg.SourceObject.GetObjectsOfLine(sel.LineNumber);
				IGeoInfo geoInfo = origQueue[indices[0]];
				Vector3 normal = proj.LineOfSight;
				Vector3 origin = new Vector3(0.0, 0, 0);
				// The plane passes through the handle's current position. Its normal is the line
				// of sight, except for tangent handles, which use the element's vN instead.
				switch (sel.Type)
				{
					case SelType.DESTPOS:
						origin = GeoHelpers.PI2Vec(geoInfo.DEST_POS);
						break;
					case SelType.TANGENTDEST:
						origin = GeoHelpers.PI2Vec(geoInfo.DEST_POS);
						normal = new Vector3(geoInfo.vN);
						break;
					case SelType.TANGENTSTART:
						origin = GeoHelpers.PI2Vec(geoInfo.START_POS);
						normal = new Vector3(geoInfo.vN);
						break;
					case SelType.MIDPOINT:
						origin = geoInfo.GetPnt(0.5);
						break;
					case SelType.HPOINT:
					{
						double time = geoInfo.GetTimeParameter(geoInfo.HELPPOS[sel.HPointIndex]);
						origin = geoInfo.GetPnt(time);
						break;
					}
				}
				
				Plane plane = new Plane(origin, normal);
				Vector3? sectionPoint = plane.IntersectionWithLine(clickLine);
				// A click ray parallel to the plane has no intersection, and this drag step then
				// changes nothing.
				if (sectionPoint == null)
					return;
				Vector3 cp = PathPaintPanel.BlargVector(sectionPoint.Value);
				
				switch (sel.Type)
				{
					case SelType.DESTPOS:
						subEditor.ModifyDestPoint(indices[0], cp);
						break;
					case SelType.MIDPOINT:
						subEditor.ModifyMidPoint(indices[0], cp);
						break;
					case SelType.TANGENTSTART:
						// Tangent handles are passed on as an offset from the start or destination
						// point rather than as an absolute position.
						cp.Sub(GeoHelpers.PI2Vec(geoInfo.START_POS));
						subEditor.ModifyTangentStart(indices[0], cp);
						break;
					case SelType.TANGENTDEST:
						cp.Sub(GeoHelpers.PI2Vec(geoInfo.DEST_POS));
						subEditor.ModifyTangentDest(indices[0], cp);
						break;
					case SelType.HPOINT:
						subEditor.ModifyHPoint(indices[0], sel.HPointIndex, cp);
						break;
				}
			}
		}
	}
}
