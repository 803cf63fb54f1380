/*
 * Inserts a new line, circle or spline into the CNC program where the user left-clicks in the path
 * view; a right-click hands over to a tilt state together with this state, and Escape switches the
 * toolbox back to select mode. DoAdd first picks the queue index, then builds a creator delegate
 * for the sub-editor's InsertObject. That delegate turns the screen click into a 3D point only
 * when it runs, by intersecting the click ray with a plane through vS perpendicular to the line of
 * sight.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class InteractionStateAdd : InteractionStateBase
	{
		public enum EMode
		{
			ADD_LINE,
			ADD_CIRCLE_C,
			ADD_CIRCLE_CC,
			ADD_SPLINE,
		}

		private EMode m_mode;

		public InteractionStateAdd(PathPaintPanel panel, EMode mode) : base(panel, Cursors.Cross)
		{
			m_mode = mode;
		}

		public override IInteractionState OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				DoAdd(new System.Drawing.Point(e.X, e.Y), Editor.Selection);
				return null;
			}
			else if (e.Button == MouseButtons.Right)
			{
				return new InteractionStateTilt(m_panel, new System.Drawing.Point(e.X, e.Y), this);
			}

			return null;
		}

		public override IInteractionState OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				m_panel.ToolBoxSelectMode();
			}
			return null;
		}

		private void DoAdd(System.Drawing.Point p, ICNCEditorSelection sel)
		{
			ICNCObjectI cncProg = Editor.GetCNCProgram(false);
			List<IGeoInfo> origQueue = Editor.GetOrigQueue();

			// default: at the end
			if (cncProg == null)
				return;
			// Without a selection the new object is appended after the last queue entry. With one,
			// it goes at the index of the selected line's object, but only when that line maps to
			// exactly one object containing no IEC variables; otherwise nothing is inserted.
			int queueIndexAt = origQueue.Count;

			if (sel != null)
			{
				List<int> indices = cncProg.SourceObject.GetObjectsOfLine(sel.LineNumber);
				if (indices.Count == 1 && !Helpers.ContainsIECVars(indices[0], cncProg.SourceObject))
					queueIndexAt = indices[0];
				else
					return;
			}

			// Both values are captured by the delegates below and used whenever they run.
			Vector3 normal = Projection.LineOfSight;
			Line3 clickLine = Projection.Inverse(p.X, p.Y);

			GeoInfoCreator creator = null;

			if (m_mode == EMode.ADD_LINE)
			{
				creator = delegate(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode)
				{
					Plane plane = new Plane(vS, normal);
					Vector3? sectionPoint = plane.IntersectionWithLine(clickLine);
					if (sectionPoint == null)
						return null;
					var cp = PathPaintPanel.BlargVector(sectionPoint.Value);
					return GeoHelpers.CreateLine(vS, cp, iObjNr, bIs3DMode);
				};
			}
			else if (m_mode == EMode.ADD_CIRCLE_C || m_mode == EMode.ADD_CIRCLE_CC)
			{
				bool bCLW = (m_mode == EMode.ADD_CIRCLE_C);
				creator = delegate(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode)
				{
					Plane plane = new Plane(vS, normal);
					Vector3? sectionPoint = plane.IntersectionWithLine(clickLine);
					if (sectionPoint == null)
						return null;
					var cp = PathPaintPanel.BlargVector(sectionPoint.Value);
					return GeoHelpers.CreateCircle(vS, cp, vX, vY, vN, bCLW, iObjNr, bIs3DMode);
				};
			}
			else if (m_mode == EMode.ADD_SPLINE)
			{
				creator = delegate(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode)
				{
					Plane plane = new Plane(vS, normal);
					Vector3? sectionPoint = plane.IntersectionWithLine(clickLine);
					if (sectionPoint == null)
						return null;
					var cp = PathPaintPanel.BlargVector(sectionPoint.Value);
					// A tangent vT no longer than 1e-5 counts as absent, and the spline then heads
					// toward the clicked point: for vT = (0,0,0), vS at the origin and cp =
					// (3,4,0), dir is (3,4,0).
					var dir = (vT.Length() > 0.00001) ? vT : (cp - (IVector3)vS);
					return GeoHelpers.CreateSpline(vS, cp, dir, iObjNr, bIs3DMode);
				};
			}

			if (creator != null)
				Editor.SubEditor.InsertObject(queueIndexAt, creator);
		}
	}
}
