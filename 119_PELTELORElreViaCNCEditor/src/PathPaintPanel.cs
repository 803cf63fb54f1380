/*
 * A Windows Forms panel that draws a 3D CNC path through an IProjection and routes user input
 * through interchangeable interaction states. Init wires the editor and projection, opens the tool
 * box view, builds the tool box item list and installs the select state. Mouse and key handlers
 * pass each event to the current IInteractionState, and the state it returns becomes current
 * through NewState. Choosing a tool box item also swaps the state. OnPaint draws the focus bar,
 * the grid and axes, then either a message about variables or the path queues, selection markers
 * and optional interpolation ticks.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using System.Collections;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Compiler;
	using PELTELOR.ElreVia.CNCFBInstance;
	using PELTELOR.ElreVia.Utilities;

	using PELTELOR.ElreVia.ToolBox;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core; // this build: the frame's OpenView

	/// <summary>
	/// Must be given Init before it receives input or paints with an editor, because the handlers
	/// use m_state and the pens without null checks.
	/// </summary>
	public class PathPaintPanel : System.Windows.Forms.Panel, PELTELOR.ElreVia.ToolBox.IHasToolBoxItems
	{
		/// <summary>
		/// Identifier handed to the frame's OpenView to obtain the tool box view.
		/// </summary>
		static readonly Guid GUID_TOOLBOXVIEWFACTORY = new Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}");

		const float MFUN_THICKNESS_PIXELS = 2.0f;
		const float SEL_GI_THICKNESS_PIXELS = 5.0f;
		const float SEL_POINT_THICKNESS_PIXELS = 3.0f;
		const float BORDER_WIDTH = 3.0f;

		static readonly Pen PEN_SELECTED_GI = new Pen(Color.FromArgb(255, 255, 50, 50), SEL_GI_THICKNESS_PIXELS);
		static readonly Pen PEN_SELECTED_POINT = new Pen(Color.FromArgb(255, 255, 50, 50), SEL_POINT_THICKNESS_PIXELS);

		static readonly Pen PEN_INACTIVE_MFUN = new Pen(Color.Gray, MFUN_THICKNESS_PIXELS);
		static readonly Pen PEN_ACTIVE_MFUN = new Pen(Color.Red, MFUN_THICKNESS_PIXELS);

		/// <summary>
		/// Shared by every panel and replaced only when UpdateToolBoxItems builds a list that
		/// differs by reference; it stays null until a panel with a tool box view runs that update.
		/// </summary>
		private static IToolBoxItem[] s_toolBoxItems = null;
		public static IToolBoxItem s_pointerTBI = new CNCPointerToolBoxItem();
		/// <summary>
		/// The "_I" set is offered while the editor has a selection and the "_A" set while it has
		/// none. Both items of a pair map to the same add mode; the suffix only picks the Name
		/// string.
		/// </summary>
		public static IToolBoxItem s_lineTBI_i = new CNCLineToolBoxItem("_I");
		public static IToolBoxItem s_circleCTBI_i = new CNCCircleCToolBoxItem("_I");
		public static IToolBoxItem s_circleCCTBI_i = new CNCCircleCCToolBoxItem("_I");
		public static IToolBoxItem s_splineTBI_i = new CNCSplineToolBoxItem("_I");
		public static IToolBoxItem s_lineTBI_a = new CNCLineToolBoxItem("_A");
		public static IToolBoxItem s_circleCTBI_a = new CNCCircleCToolBoxItem("_A");
		public static IToolBoxItem s_circleCCTBI_a = new CNCCircleCCToolBoxItem("_A");
		public static IToolBoxItem s_splineTBI_a = new CNCSplineToolBoxItem("_A");

		private PELTELOR.ElreVia.ToolBox.IToolBoxView _toolBoxView = null;
		private ICNCEditorI _editor = null;
		private IProjection _proj = null;
		/// <summary>
		/// Never null once Init has run, because NewState ignores null.
		/// </summary>
		private IInteractionState m_state = null;
		/// <summary>
		/// PaintPath and PaintIpo draw nothing until EnablePathPainting sets this.
		/// </summary>
		private bool m_bEnablePathPainting = false;
		/// <summary>
		/// Parent focus as last seen by OnIdle, so the focus bar is redrawn only on a change.
		/// </summary>
		private bool m_bContainsFocus = false;
		private Pen m_penFocus = null, m_penNoFocus = null;
		private ToolTip m_tt = null;

		internal PathPaintPanel()
		{
		}

		internal void Init(ICNCEditorI editor, IProjection proj)
		{
			_editor = editor;
			_proj = proj;
			// Avoids flicker, since OnPaint fills the whole client area white before drawing.
			DoubleBuffered = true;

			IFrame fr = APEnvironment.Engine.Frame;
			_toolBoxView = (IToolBoxView)fr.OpenView(GUID_TOOLBOXVIEWFACTORY);
			if(_toolBoxView != null)
				_toolBoxView.SelectedItemChanged += new EventHandler(ToolBoxView_OnSelectedItemChanged);
			// Must follow the assignment of _editor, because UpdateToolBoxItems reads
			// Editor.Selection.
			UpdateToolBoxItems();

            //set default state
            m_state = null;
            NewState(new InteractionStateSelect(this));
			m_bEnablePathPainting = false;
			m_bContainsFocus = false;
			m_penFocus = new Pen(Color.Blue, BORDER_WIDTH);
			m_penNoFocus = new Pen(Color.White, BORDER_WIDTH);
			m_tt = new ToolTip();
			Application.Idle += new EventHandler(OnIdle);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// A new delegate for the same instance and method equals the one added in Init, so
				// this removes it.
				Application.Idle -= new EventHandler(OnIdle);
				m_tt.Dispose();
				m_penNoFocus.Dispose();
				m_penFocus.Dispose();
				if(_toolBoxView != null)
					_toolBoxView.SelectedItemChanged -= new EventHandler(ToolBoxView_OnSelectedItemChanged);
			}
			base.Dispose (disposing);
		}

		internal void EnablePathPainting()
		{
			m_bEnablePathPainting = true;
		}

		internal ICNCEditorI Editor { get { return _editor; } }
		internal IProjection Projection { get { return _proj; } }

		internal void SetToolTip(string st)
		{
			m_tt.SetToolTip(this, st);
		}

		#region IHasToolBoxItems Members

		public IToolBoxItem[] ToolBoxItems
		{
			get
			{
				return s_toolBoxItems;
			}
		}

		/// <summary>
		/// Compares items by reference and position. Two null arrays count as equal, and a single
		/// null does not.
		/// </summary>
		private static bool ArrayEqual(IToolBoxItem[] a1, IToolBoxItem[] a2)
		{
			if(a1 == null && a2 == null)
				return true;
			if(a1 == null || a2 == null)
				return false;
			if(a1.GetLength(0) != a2.GetLength(0))
				return false;
			for(int i = 0; i != a1.GetLength(0); ++i)
			{
				if(a1[i] != a2[i])
					return false;
			}
			return true;
		}

		/// <summary>
		/// Always places the pointer first, then the four drawing tools. With no selection, the
		/// list is pointer, line_a, circleC_a, circleCC_a, spline_a.
		/// </summary>
		public void UpdateToolBoxItems()
		{
			List<IToolBoxItem> newList = new List<IToolBoxItem>();
			newList.Add(s_pointerTBI);
			if(Editor.Selection == null)
			{
				newList.Add(s_lineTBI_a);
				newList.Add(s_circleCTBI_a);
				newList.Add(s_circleCCTBI_a);
				newList.Add(s_splineTBI_a);
			}
			else
			{
				newList.Add(s_lineTBI_i);
				newList.Add(s_circleCTBI_i);
				newList.Add(s_circleCCTBI_i);
				newList.Add(s_splineTBI_i);
			}
			IToolBoxItem[] a = new IToolBoxItem[newList.Count];
			newList.CopyTo(a);
			// Without a tool box view, the static list is never assigned, so ToolBoxItems keeps
			// returning its old value or null.
			if(!ArrayEqual(a, s_toolBoxItems) && _toolBoxView != null)
			{
				s_toolBoxItems = a;
				_toolBoxView.InvalidateItems(this);
			}
		}
		#endregion

		/// <summary>
		/// Changes m_state only if the view raises SelectedItemChanged, which
		/// ToolBoxView_OnSelectedItemChanged handles.
		/// </summary>
		internal void ToolBoxSelectMode()
		{
			if(_toolBoxView != null)
				_toolBoxView.SelectedItem = s_pointerTBI;
		}

		//Toolbox state
		private void ToolBoxView_OnSelectedItemChanged(object sender, EventArgs e)
		{
			Trace.Assert(_toolBoxView != null);
			IToolBoxItem newItem = _toolBoxView.SelectedItem;
			if(newItem == s_pointerTBI)	// --> ToolBoxPointerState
			{
				NewState(new InteractionStateSelect(this));
				return;
			}
			// A null item, or one matching no known tool, leaves the current state in place.
			if(newItem != null)
			{
				InteractionStateAdd.EMode? oEMode = null;
				if(newItem == s_lineTBI_i || newItem == s_lineTBI_a)
					oEMode = InteractionStateAdd.EMode.ADD_LINE;
				else if(newItem == s_circleCTBI_i || newItem == s_circleCTBI_a)
					oEMode = InteractionStateAdd.EMode.ADD_CIRCLE_C;
				else if(newItem == s_circleCCTBI_i || newItem == s_circleCCTBI_a)
					oEMode = InteractionStateAdd.EMode.ADD_CIRCLE_CC;
				else if(newItem == s_splineTBI_i || newItem == s_splineTBI_a)
					oEMode = InteractionStateAdd.EMode.ADD_SPLINE;
				if(oEMode != null)
					NewState(new InteractionStateAdd(this, (InteractionStateAdd.EMode)oEMode));
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if((ModifierKeys & Keys.Control) == Keys.Control)
			{
				// Integer division: a delta of 120 zooms by 1 and -120 by -1, while any delta of
				// magnitude below 100 gives 0.
				_proj.Zoom(e.Delta / 100);
				Editor.UpdateView();
            }

			base.OnMouseWheel(e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
            // A handler returns the next state. Returning null or the current state keeps the
            // state as it is.
            NewState(m_state.OnMouseMove(e));
			base.OnMouseMove(e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
            NewState(m_state.OnMouseUp(e));
			base.OnMouseUp(e);
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			NewState(m_state.OnMouseDown(e));
			// Takes focus so that later key presses reach OnKeyDown and the current state.
			Focus();
			base.OnMouseDown(e);
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
            NewState(m_state.OnKeyDown(e));
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Activates a state only when its reference changes, so OnActivate never runs twice in a
		/// row for the same object.
		/// </summary>
		private void NewState(IInteractionState newState)
		{
			if(newState != null && m_state != newState)
			{
				m_state = newState;
				m_state.OnActivate();
			}
		}

		/// <summary>
		/// Polls focus on every idle cycle and draws straight onto the control, so the bar updates
		/// without a full repaint.
		/// </summary>
		private void OnIdle(object sender, EventArgs e)
		{
			bool bOldContainsFocus = m_bContainsFocus;
			bool bCurrContainsFocus = Parent.ContainsFocus;
			if(bCurrContainsFocus != bOldContainsFocus)
			{
				m_bContainsFocus = bCurrContainsFocus;
				using(System.Drawing.Graphics g = CreateGraphics())
					PaintFocusMark(g);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle clRect = ClientRectangle;
            // Keeps a 20-pixel margin. When the client width or height is 40 pixels or less, vUL
            // is not strictly left of and above vLR, and only the base paint runs.
            Vector2 vUL = new Vector2(clRect.Left + 20, ClientRectangle.Top + 20);
            Rectangle clRect2 = ClientRectangle;
            Vector2 vLR = new Vector2(clRect2.Right - 20, ClientRectangle.Bottom - 20);
            if (Editor != null && vUL.x < vLR.x && vUL.y < vLR.y)
            {
                System.Drawing.Graphics gr = e.Graphics;
                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                gr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                gr.FillRectangle(Brushes.White, ClientRectangle);

                // Order matters: the white fill clears everything, then the focus bar, the grid
                // and axes, and the path are drawn on top.
                PaintFocusMark(gr);

                PaintCoordinateSystem(gr, vUL, vLR);

                ICNCObjectI cncO = Editor.GetCNCProgram(false);
                ICNCProgramSource cnc = cncO != null ? cncO.SourceObject : null;

                // When Common.AreIECVarsSet is false for the master object, a centered text
                // replaces the path.
                if (cnc != null && !Common.AreIECVarsSet(cnc.MasterObject))
                {
                    using (Font fontArial = new Font("Arial", 10))
                    {
                        StringFormat format = new StringFormat();
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;
                        gr.DrawString(Strings.PathView_Variables, fontArial, Brushes.Black, ClientRectangle, format);
                    }
                }
                else if (cnc != null)
                {
                    double dMaxVel;
                    // dMaxVel stays negative infinity when PaintPath draws nothing. PaintIpo uses
                    // it to scale its tick lengths.
                    PaintPath(gr, vUL, vLR, out dMaxVel);
                    if (Editor.ShowIpo)
                        PaintIpo(gr, dMaxVel);
				}					
            }
            base.OnPaint(e);
        }

		/// <summary>
		/// A NaN gives false, because every comparison with NaN is false.
		/// </summary>
		private static bool DoubleOverflowsInt(double d)
		{
			return d < Int32.MinValue || Int32.MaxValue < d;
		}

		/// <summary>
		/// Checks the box after rounding outward, with the minimum floored and the maximum
		/// ceilinged, for each axis.
		/// </summary>
		private static bool BoxOverflowsInt(BBox bb)
		{
			return DoubleOverflowsInt(Math.Floor(bb.Min.x)) ||
				DoubleOverflowsInt(Math.Floor(bb.Min.y)) ||
				DoubleOverflowsInt(Math.Floor(bb.Min.z)) ||
				DoubleOverflowsInt(Math.Ceiling(bb.Max.x)) ||
				DoubleOverflowsInt(Math.Ceiling(bb.Max.y)) ||
				DoubleOverflowsInt(Math.Ceiling(bb.Max.z));
		}
        

		private void PaintCoordinateSystem(Graphics gr, Vector2 vUL, Vector2 vLR)
		{
			if (Editor.PaintGrid)
			{
				BBox dims = Editor.DimensionXYZ();
				double gridDist = Helpers.ComputeGridDist(dims, _proj);

				// Returning here also skips the axes below.
				if (BoxOverflowsInt(dims))
					return;

				// These defaults apply only to a box with zero extent. For gridDist 10, each axis
				// then spans indices 0 to 10.
				int kxMin = 0, kxMax = (int)(100.0 / gridDist);
				int kyMin = 0, kyMax = (int)(100.0 / gridDist);
				int kzMin = 0, kzMax = (int)(100.0 / gridDist);
				if((dims.Min - (IVector3)dims.Max).Length() > 0.0)
				{
					kxMin = (int)Math.Floor(dims.Min.x / gridDist);
					kxMax = (int)Math.Ceiling(dims.Max.x / gridDist);
					kyMin = (int)Math.Floor(dims.Min.y / gridDist);
					kyMax = (int)Math.Ceiling(dims.Max.y / gridDist);
					kzMin = (int)Math.Floor(dims.Min.z / gridDist);
					kzMax = (int)Math.Ceiling(dims.Max.z / gridDist);
				}
				// Doubles the spacing until every axis has at most 100 steps. Subtracting 1 before
				// halving rounds the minimum down under C# truncation: -3 gives -2, not -1. For kx
				// from -250 to 250, three passes give -125..125, -63..62 and -32..31.
				while(kxMax - kxMin > 100 || kyMax - kyMin > 100 || kzMax - kzMin > 100)
				{
					gridDist *= 2.0;
					kxMin = (kxMin - 1) / 2;
					kxMax /= 2;
					kyMin = (kyMin - 1) / 2;
					kyMax /= 2;
					kzMin = (kzMin - 1) / 2;
					kzMax /= 2;
				}

				// xy
				Helpers.PaintGrid(gr, Pens.LightGray, _proj, new Vector3(1.0, 0.0, 0.0), kxMin, kxMax, new Vector3(0.0, 1.0, 0.0), kyMin, kyMax, gridDist);
				// zy
				Helpers.PaintGrid(gr, Pens.LightGray, _proj, new Vector3(0.0, 0.0, 1.0), kzMin, kzMax, new Vector3(0.0, 1.0, 0.0), kyMin, kyMax, gridDist);
				// xz
				Helpers.PaintGrid(gr, Pens.LightGray, _proj, new Vector3(1.0, 0.0, 0.0), kxMin, kxMax, new Vector3(0.0, 0.0, 1.0), kzMin, kzMax, gridDist);
			}
			// Axis
			using (Font fontArial = new Font("Arial", 10))
			{
				Helpers.PaintAxis(gr, fontArial, _proj, vUL, vLR, new Vector3(1.0, 0.0, 0.0), Color.Red, "x");
				Helpers.PaintAxis(gr, fontArial, _proj, vUL, vLR, new Vector3(0.0, 1.0, 0.0), Color.Green, "y");
				Helpers.PaintAxis(gr, fontArial, _proj, vUL, vLR, new Vector3(0.0, 0.0, 1.0), Color.Blue, "z");
			}
		}

		/// <summary>
		/// Draws the path only when a program and an original queue exist and painting is enabled.
		/// dMaxVel is the maximum velocity reported by the last PaintQueue call.
		/// </summary>
		private void PaintPath(Graphics gr, Vector2 vUL, Vector2 vLR, out double dMaxVel)
		{
			dMaxVel = double.NegativeInfinity;
			ICNCEditorSelection sel = Editor.Selection;	// might be null
			ICNCObjectI cncO = Editor.GetCNCProgram(false);	// might be null
			List<IGeoInfo> queueO = Editor.GetOrigQueue();	// might be null

			if(cncO != null && queueO != null && m_bEnablePathPainting)
			{
				ICNCProgramSource cnc = cncO.SourceObject;
				// Holds indexes into queueO for the selected line. It is empty without a
				// selection, so PaintSpecialPoints then draws nothing.
				List<int> selObjs = sel != null ? cnc.GetObjectsOfLine(sel.LineNumber) : new List<int>();

				//paint selected gi for important feedback
				if(sel != null && sel.Type == SelType.OBJECT)
				{
					foreach(int i in selObjs)
					{
						IGeoInfo gi = queueO[i];
						Helpers.PaintGI(gr, PEN_SELECTED_GI, _proj, gi);
					}
				}

				if(Editor.ShowPreprocessedPath)
				{
					// The original queue is drawn in grey first. The second call overwrites
					// dMaxVel, so the ticks scale to the preprocessed queue.
					Helpers.PaintQueue(gr, Pens.Gray, Pens.Gray, Pens.DarkGray, Pens.Gray, PEN_INACTIVE_MFUN, _proj, cnc, queueO, false, Editor.PaintPoints, out dMaxVel);

					Helpers.PaintQueue(gr, Pens.Black, Pens.Green, Pens.LightBlue, Pens.LightBlue, PEN_ACTIVE_MFUN, _proj, cnc, Editor.GetPreprocessedQueue(), true, Editor.PaintPoints, out dMaxVel);
				}
				else
					Helpers.PaintQueue(gr, Pens.Black, Pens.Green, Pens.Black, Pens.Gray, PEN_ACTIVE_MFUN, _proj, cnc, queueO, true, Editor.PaintPoints, out dMaxVel);
                

				// Drawn last so the markers sit on top of the path.
				PaintSpecialPoints(gr, sel, vUL, vLR, queueO, selObjs, _proj);
			}
		}


        //selected points must be already scaled and transformed to MM
		private static void PaintSpecialPoints(Graphics gr, ICNCEditorSelection sel, Vector2 vUL, Vector2 vLR, List<IGeoInfo> queueO, List<int> selObjs, IProjection proj)
		{
			if(selObjs.Count > 0)
			{
				IGeoInfo gi = queueO[selObjs[0]];

				// DEST_POS
				if(sel.Type == SelType.DESTPOS)
					Helpers.PaintCircle(gr, PEN_SELECTED_POINT, proj, GeoHelpers.PI2Vec(gi.DEST_POS), SEL_POINT_THICKNESS_PIXELS);

				// MIDPOINT
				if(gi.IsMidPointMutable() && selObjs.Count == 1)
				{
					Pen penBigGreen = sel.Type == SelType.MIDPOINT ? PEN_SELECTED_POINT : Pens.DarkGray;
					Helpers.PaintCircle(gr, penBigGreen, proj, gi.GetPnt(0.5), 3.99);
				}
				// HPoint
				if(sel.Type == SelType.HPOINT && gi.HELPID[sel.HPointIndex] != 0)
				{
					double dTime = gi.GetTimeParameter(gi.HELPPOS[sel.HPointIndex]);
					Helpers.PaintCircle(gr, PEN_SELECTED_POINT, proj, gi.GetPnt(dTime), MFUN_THICKNESS_PIXELS + 2);
				}

				// Start Tangent
				Pen penT1 = sel.Type == SelType.TANGENTSTART ? PEN_SELECTED_POINT : Pens.Gray;
				Helpers.PaintTangent(gr, penT1, proj, vUL, vLR, gi, 0.0);

				// End Tangent
				IGeoInfo giLast = queueO[selObjs[selObjs.Count - 1]];
				Pen penT2 = sel.Type == SelType.TANGENTDEST ? PEN_SELECTED_POINT : Pens.DarkGray;
				Helpers.PaintTangent(gr, penT2, proj, vUL, vLR, giLast, 1.0);

				// always: current position
				Helpers.FillCircle(gr, Brushes.Blue, proj, GeoHelpers.PI2Vec(gi.START_POS), SEL_POINT_THICKNESS_PIXELS);
			}
		}

		/// <summary>
		/// Insets the line by half the pen width, 1.5 pixels for a 3-pixel pen, so the whole stroke
		/// lies inside the panel. The white pen paints over the blue bar when focus leaves.
		/// </summary>
		private void PaintFocusMark(Graphics gr)
		{
			Pen p = m_bContainsFocus ? m_penFocus : m_penNoFocus;
			float x = p.Width / 2;
			gr.DrawLine(p, x, 0, x, Height);
		}

		/// <summary>
		/// Runs the interpolator over the displayed queue. Each output step gets a short stroke
		/// across the path, colored by its status. A function block error is reported, and ShowIpo
		/// is switched off so later repaints skip this.
		/// </summary>
		private void PaintIpo(Graphics gr, double dMaxVel)
		{
			if(m_bEnablePathPainting)
			{
				IEnumerable<IGeoInfo> queueO = Editor.ShowPreprocessedPath ? Editor.GetPreprocessedQueue() : Editor.GetOrigQueue();
				IEnumerable<IGeoData> gis = Fun.Cast<IGeoData>(queueO);
				ICNCProperty cncProp = CNCProperty.GetCNCPropertyToRead(Editor.GetObjectToRead());
				int queueSize = cncProp.QueueSize;
				try
				{
					ICNCSettings settings = Editor.Settings;
					IFBAccess fbAccess = settings.Access;
					fbAccess.CreateSource(gis, queueSize);
					List<IFBConfigData> preprocessors = new List<IFBConfigData>();
					if(!Editor.ShowPreprocessedPath)
					{
						// When the original queue is shown, only the last configured preprocessor
						// is used, and the assert expects it to be the velocity check.
						preprocessors.Add(Fun.Last(settings.PathPreprocessors));	// velocity checking
						Trace.Assert(preprocessors[0].GetName() == "SMC_CheckVelocities");
					}
					foreach(IpoOut ipoOut in IpoUtils.Enu(fbAccess, queueO, preprocessors, queueSize, settings.IPOTimeMikros, settings.IPOVelMode, settings.IPOJerkMax))
					{
						IPosData posData = ipoOut.setPos;
						Pen penStatus = null;
						switch(ipoOut.status)
						{
							case IpoStatus.CONSTVEL:	penStatus = Pens.Green;	 		break;	// this gi is processed
							case IpoStatus.UNREACHABLE:	penStatus = Pens.Red;			break;	// this gi is unreachable
							case IpoStatus.ACCELERATE:	penStatus = Pens.LightGreen;	break;	// not PE mode
							case IpoStatus.DECELERATE:	penStatus = Pens.OliveDrab;		break;	// not PE mode
							case IpoStatus.VELOCTY_TOO_HIGH:	penStatus = Pens.Orange;		break;	// actual axis velocity exceeding maximum
							case IpoStatus.FB_DID_NOT_FINISH:	penStatus = Pens.DarkRed;		break;	// this shouldn't happen
							default:	penStatus = Pens.Gray; break;
						}
						Vector2 screenPos = _proj.Apply(posData);
						// Half-length in pixels is 2 + 5·(velocity/dMaxVel). At full velocity it
						// is 7 pixels on each side, and at zero it is 2.
						double l = MFUN_THICKNESS_PIXELS + SEL_GI_THICKNESS_PIXELS * (ipoOut.velocity / dMaxVel);
						// Subtracting the projected origin turns the projected tangent into a
						// screen direction rather than a point. It is then rotated by 90° to draw
						// across the path.
						Vector2 tang = l * (_proj.Apply(ipoOut.tangent) - _proj.Apply(0, 0, 0)).Normalized();
						Vector2 tang90 = new Vector2(tang.y, -tang.x);
						Helpers.DrawLine(gr, penStatus, screenPos - tang90, screenPos + tang90);
					}
				}
				catch(FBException e)
				{
					string st = Strings.CNCED_TitleErrorIpo + " : " + e.Message;
					APEnvironment.Engine.MessageService.Error(st);
					Editor.ShowIpo = false;
				}
			}
		}

		/// <summary>
		/// Rounds to three decimals: 1.23456 becomes 1234.56, rounds to 1235, and yields 1.235.
		/// </summary>
		public static double BlargDouble(double x)
		{
			return Math.Round(1000.0 * x) / 1000.0;
		}
		public static Vector3 BlargVector(Vector3 u)
		{
			return new Vector3(BlargDouble(u.x), BlargDouble(u.y), BlargDouble(u.z));
		}

		/// <summary>
		/// Zooms to the bounding box of the line's objects only when part of it is off screen.
		/// Taking the minimum keeps the smaller of the old and new projection factors.
		/// </summary>
		internal void ScrollTo(int iLineNumber)
		{
			ICNCProgramSource cnc = Editor.GetCNCProgram(false).SourceObject;
			List<int> iOrigIndexes = cnc.GetObjectsOfLine(iLineNumber);
			// Folds every object's box into a default BBox. If the result still IsIdentity, as
			// when the line has no objects, no zoom happens.
			BBox bb = Fun.Foldl(iOrigIndexes, delegate(BBox b, int i)
			{
				IGeoInfo gi = cnc.Queue[i];
				return b + gi.GetDimensionXYZ();
			}, new BBox());
			if(!bb.IsIdentity() && !IsVisible(_proj, bb))
			{
				double dOldFactor = _proj.ProjectionFactor;
				_proj.ZoomToBox(bb);
				_proj.ProjectionFactor = Math.Min(_proj.ProjectionFactor, dOldFactor);
				Editor.UpdateView();
			}
		}

		/// <summary>
		/// True only if all eight corners project inside the screen.
		/// </summary>
		private static bool IsVisible(IProjection proj, BBox bb)
		{
			Trace.Assert(! bb.IsIdentity());

			return Fun.ForAll(CubeCorners(bb), s => IsVisibleV(proj, s));
		}

		private static bool IsVisibleV(IProjection proj, Vector3 v_world)	// in [mm]
		{
			Vector2 v = proj.Apply(v_world);
			double w = proj.ScreenSize.Width;
			double h = proj.ScreenSize.Height;
			// Bounds are inclusive, so a point exactly on the screen edge counts as visible.
			return 0.0 <= v.x && v.x <= w && 0.0 <= v.y && v.y <= h;
		}

		/// <summary>
		/// Yields the eight min/max combinations, with min first and max last.
		/// </summary>
		private static IEnumerator<Vector3> CubeCornersE(BBox bb)
		{
			Trace.Assert(!bb.IsIdentity());

			Vector3 min = bb.Min, max = bb.Max;
			yield return min;
			yield return V3(min.x, min.y, max.z);
			yield return V3(min.x, max.y, min.z);
			yield return V3(min.x, max.y, max.z);
			yield return V3(max.x, min.y, min.z);
			yield return V3(max.x, min.y, max.z);
			yield return V3(max.x, max.y, min.z);
			yield return max;
		}

		private static IEnumerable<Vector3> CubeCorners(BBox bb)
		{
			return ListLH.FromEnum<Vector3>(CubeCornersE(bb));
		}

		private static Vector3 V3(double x, double y, double z)
		{
			return new Vector3(x, y, z);
		}
	}
}
