#region multi-usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;

#endregion

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Handler for a changed geometry queue.
	/// </summary>
	public delegate void NewQueue(List<IGeoInfo> queue);

	/// <summary>
	/// The CNC table sub editor.
	/// </summary>
	[AssociatedOnlineHelpTopic("core.CNCEditor.Editor.chm::/cnc_table_editor.htm")] // ElreVia 2 online help
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_table_editor.htm")]       // ElreVia 3 online help
	public class CNCTableEditor : UserControl, ICNCSubEditor
	{
		/// <summary>
		/// Contains the parent editor.
		/// </summary>
		ICNCEditorI m_cnceditor;

		/// <summary>
		/// Designer components.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// The table control.
		/// </summary>
		private CNCTable m_table;

		/// <summary>
		/// Event called when the queue is changed.
		/// </summary>
		public event NewQueue QueueChanged;

		#region Constructor/Destructor

		/// <summary>
		/// Initializes a new instance of the CNCTableEditor class.
		/// </summary>
		/// <param name="cnceditor">The parent CNC editor.</param>
		public CNCTableEditor(ICNCEditorI cnceditor)
		{
			Trace.Assert(cnceditor != null);
			InitializeComponent();
			m_cnceditor = cnceditor;
			RebuildModel();
			m_table.ElemModified += new EventT<ElemArgs>(TableElemModified);
			m_table.ElemInserted += new EventT<ElemArgs>(TableElemInserted);
			m_table.ElemRemoved += new EventT<ElemArgs>(TableElemRemoved);
			m_table.AllElemsReplaced += new EventT<ElemArgs>(TableAllReplaced);
			m_table.SelectionChanged += new EventT<ElemArgs>(TableSelChanged);
			m_table.InsertionRequested += new EventT<ElemArgs>(TableInsertionRequested);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">Signals, whether managed resources should be released.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The constructor subscribed to the global object manager; this unsubscribes so
				// that it no longer holds the disposed editor.
				APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion


		#region ICNCSubEditor members

		/// <summary>
		/// Update the sub editor after some changes where made in the queue
		/// </summary>
		public void ReloadContent()
		{
			ICNCTableObject to = GetCNCTableObject(false);
			// The table is reloaded and its undo history cleared only when it is uninitialized or
			// its rows differ from the object's elements (tolerance 1e-07), so a reload caused by
			// the table's own edits keeps the undo history.
			if (!m_table.Initialized || !Fun.SeqEq(TableElemEq, m_table.Elements, to.Elements))
			{
				m_table.Reload(GetCNCTableObject);
				m_table.UndoManager.Clear();
			}
		}

		/// <summary>
		/// Return the source type of the cnc sub editor
		/// </summary>
		public ICNCProgramSourceType SourceType
		{
			get { return CNCTableType.Singleton; }
		}

		private static bool TableElemEq(ITableElem te1, ITableElem te2)
		{
			Trace.Assert(te1 != null && te2 != null);
			return te1.Eq(te2, 1e-07);
		}

		/// <summary>
		/// The cnc editor has changed the selection, update the cnce sub editor selection
		/// </summary>
		public void SelectionChanged(ICNCEditorSelection sel)
		{
			if (sel != null && sel.Source == SelSource.SUBEDITOR)
			{
				m_table.SelectRow(sel.LineNumber);     // for notification of editor framework
			}
		}

		/// <summary>
		/// Return the control, that implements the editor
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		public void Sync()
		{
		}

		/// <summary>
		/// Select some text in the sub editor
		/// </summary>
		/// <param name="nPosition">text position for the selectiopn start</param>
		/// <param name="nLength">text position for the selectiopn start</param>
		public void Select(long nPosition, int nLength)
		{
			long nTableIndex;
			short nColumnIndex;

			PositionHelper.SplitPosition(nPosition, out nTableIndex, out nColumnIndex);
			if (0 <= nTableIndex && nTableIndex < m_table.NumElems)
				m_table.SelectRow((int) nTableIndex);
		}

		/// <summary>
		/// Return the current selection of the sub editor
		/// </summary>
		/// <param name="nPosition">out text position of the current selection start</param>
		/// <param name="nLength">out text position of the current selection end</param>
		public void GetSelection(out long nPosition, out int nLength)
		{
			int idx = m_table.SelectedRow;
			nPosition = idx != -1 ? PositionHelper.CombinePosition(idx, 0) : -1;
			nLength = 0;
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			if (nPosition1 == -1 || nPosition2 == -1)
			{
				// -1 means no position and orders after every valid position; two -1 values are
				// equal.
				return (nPosition1 == nPosition2) ? 0 : ((nPosition1 != -1) ? -1 : 1);
			}
			long nLine1, nLine2;
			short nColumn;
			PositionHelper.SplitPosition(nPosition1, out nLine1, out nColumn);
			PositionHelper.SplitPosition(nPosition2, out nLine2, out nColumn);
			// Only the row part is compared; the result is -1 when the first position lies before
			// the second.
			return (nLine1 < nLine2) ? -1 : (nLine1 == nLine2 ? 0 : 1);
		}
		#endregion


		/// <summary>
		/// Modifies the start point of the given element (if queue does not match, rebuild from queue) 
		/// Called from the NCM, when the start point was modified via graphical user interface.
		/// </summary>
		/// <param name="n">Row</param>
		/// <param name="v_W">New start point</param>
		/// <returns>false, if does not work on this table</returns>
		private bool ModifyStartPoint(int n, Vector3 v_W)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null)
				return false;
			IGeoInfo gi_modified = to.Queue[n];
			if (!to.Queue[n].ModifyStartPoint(v_W))
				return false;
			ITableElem te = m_table.GetElem(n);
			// Rows built from the queue do not carry the preprocessing state, so it is taken from
			// the existing table row and passed to the factory; non-geometry rows use None.
			PreProcState st = te is IGeoElem ? ((IGeoElem) te).Params.PreProc : PreProcState.NONE;
			m_table.ModifyElem(n, TableElemFactory.Create(to.Queue[n], st));
			return true;
		}

		/// <summary>
		/// Modifies the destination point of the given element 
		/// (if queue does not match, rebuild from queue) 
		/// (and also modify the start point of the following element, if exists,
		/// if queue does not match, rebuild from queue) 
		/// </summary>
		/// <param name="n">Row</param>
		/// <param name="v_W">New destination point</param>
		/// <returns>false, if does not work on this table</returns>
		public bool ModifyDestPoint(int n, Vector3 v_W)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null)
				return false;
			IGeoInfo gi_modified = to.Queue[n];
			if (!to.Queue[n].ModifyDestPoint(v_W))
				return false;
			// The follower's start point is tried on a copy first, so a refusal returns false
			// before the table is touched and the table does not end up half updated.
			IGeoInfo gi_next = null;
			if (n + 1 != to.Queue.Count)
			{
				gi_next = new GeoInfo(to.Queue[n + 1]);
				ITableElem te_next = m_table.GetElem(n + 1);
				// A POS92 follower keeps its own start; for every other type the new start must be
				// accepted or the whole edit is rejected.
				if (te_next.Type != TableElemType.POS92 && !gi_next.ModifyStartPoint(v_W))
					return false;
			}
			ITableElem te = m_table.GetElem(n);
			PreProcState st = te is IGeoElem ? ((IGeoElem) te).Params.PreProc : PreProcState.NONE;
			m_table.ModifyElem(n, TableElemFactory.Create(to.Queue[n], st));
			// Modifying row n fires ElemModified, which rebuilds the queue, so the follower's
			// element is built from the copy made before that rebuild.
			if (n + 1 != to.Queue.Count)
			{
				Trace.Assert(gi_next != null);
				ITableElem te_next = m_table.GetElem(n + 1);
				PreProcState st_next = te_next is IGeoElem ? ((IGeoElem) te_next).Params.PreProc : PreProcState.NONE;
				ITableElem teNext = TableElemFactory.Create(gi_next, st_next);
				// Row n + 1 is only replaced when its regenerated element actually differs
				// (tolerance 1e-07), which avoids an extra undo step and queue rebuild.
				if (!to.Elements[n + 1].Eq(teNext, 1e-07))
					m_table.ModifyElem(n + 1, teNext);
			}
			return true;
		}
		/// <summary>
		/// Modifies the mid point of the given element (if queue does not match, rebuild from queue) 
		/// Called from the NCM, when the mid point was modified via graphical user interface.
		/// </summary>
		/// <param name="n">Row</param>
		/// <param name="v_W">New mid point</param>
		/// <returns>false, if does not work on this table or the element is not a circle</returns>
		public bool ModifyMidPoint(int n, Vector3 v_W)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null)
				return false;
			IGeoInfo gi = to.Queue[n];
			if (gi.MOVTYP == (short) CircleMove.CENTER ||
			    gi.MOVTYP == (short) CircleMove.RADIUS)
			{
				if (!to.Queue[n].ModifyMidPoint(v_W))
					return false;
				ITableElem te = m_table.GetElem(n);
				PreProcState st = te is IGeoElem ? ((IGeoElem) te).Params.PreProc : PreProcState.NONE;
				m_table.ModifyElem(n, TableElemFactory.Create(to.Queue[n], st));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Modifies the start tangent of the given element (if queue does not match, rebuild from queue) 
		/// </summary>
		/// <param name="n">Row</param>
		/// <param name="vT_W">New tangent</param>
		/// <returns>false, if does not work on this table or the element is not a circle</returns>
		public bool ModifyTangentStart(int n, Vector3 vT_W)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null)
				return false;

			IGeoInfo gi = to.Queue[n];
			if (gi.MOVTYP == (short) CircleMove.CENTER ||
			    gi.MOVTYP == (short) CircleMove.RADIUS)
			{
				if (!to.Queue[n].ModifyTangentStart(vT_W))
					return false;
				ITableElem te = m_table.GetElem(n);
				PreProcState st = te is IGeoElem ? ((IGeoElem) te).Params.PreProc : PreProcState.NONE;
				m_table.ModifyElem(n, TableElemFactory.Create(to.Queue[n], st));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Modifies the end tangent of the given element (if queue does not match, rebuild from queue) 
		/// </summary>
		/// <param name="n">Row</param>
		/// <param name="vT_W">New tangent</param>
		/// <returns>false, if does not work on this table or the element is not a circle</returns>
		public bool ModifyTangentDest(int n, Vector3 vT_W)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null)
				return false;

			IGeoInfo gi = to.Queue[n];
			if (gi.MOVTYP == (short) CircleMove.CENTER ||
			    gi.MOVTYP == (short) CircleMove.RADIUS)
			{
				if (!to.Queue[n].ModifyTangentDest(vT_W))
					return false;
				ITableElem te = m_table.GetElem(n);
				PreProcState st = te is IGeoElem ? ((IGeoElem) te).Params.PreProc : PreProcState.NONE;
				m_table.ModifyElem(n, TableElemFactory.Create(to.Queue[n], st));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Modifies the position of h-function iHIndex of the given element 
		/// </summary>
		/// <param name="n">Row</param>
		/// <param name="iHIndex">Index of h-function</param>
		/// <param name="v_W">New position</param>
		/// <returns>false, if does not work on this table</returns>
		public bool ModifyHPoint(int n, int iHIndex, Vector3 v_W)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null)
				return false;
			ITableElem te = to.Elements[n];
			IGeoInfo gi = to.Queue[n];
			if (te is IGeoElem)
			{
				if (!gi.ModifyHPoint(iHIndex, v_W))
					return false;
				IGeoElem ge = (IGeoElem) te.Clone();
				// HELPPOS holds the position as a fraction of the element; absolute mode stores
				// length units, e.g. 0.25 of a 40.0 long element gives 10.0.
				double pos = gi.HELPPOS[iHIndex];
				HFun hf = ge.Params.HFuns[iHIndex];
				if (hf.Mode == HFun.HMode.Absolute)
					hf.Pos = pos * gi.LENGTH;
				else
					hf.Pos = pos;
				m_table.ModifyElem(n, ge);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Check if the body in this table can be moved
		/// </summary>
		/// <param name="stError">contains the error message</param>
		public bool CanBeMoved(out string stError)
		{
			ICNCTableObject to = GetCNCTableObject(false);
			// Bits 3 to 5 (mask 56) of the first destination's auxiliary data block move, rotate,
			// scale and reverse with the same error message.
			if (to.Queue.Count > 0 && (to.Queue[0].DEST_POS.AUXDATA & 56) != 0)
			{
				stError = Strings.ErrorAxesABC;
				return false;
			}
			else
			{
				stError = "";
				return true;
			}
		}

		/// <summary>
		/// Move the body (modify destination of every element)
		/// The start position of the effective property is still unchanged) 
		/// </summary>
		/// <param name="pos">position delta to move</param>
		public void MoveProgram(PosInfo pos)
		{
			CNCPosition posDelta = GeoHelpers.ToCNCPos(pos);   // position delta to move

			List<ITableElem> elems = new List<ITableElem>();

			// When the table does not already start with a positioning row, a positioning move to
			// the shifted start position is prepended, because the program start property itself
			// is not moved.
			if (m_table.NumElems > 0 && !IsPositionElem(m_table.GetElem(0)))
			{

				// mov start elem (if (m_table.NumElems == 0), it was already a position element)
				IMetaObject metaObject = GetCNCMetaObject();
				ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(metaObject);
				// Parameters come from the first geometry row when there is one, otherwise from
				// the property defaults, so the prepended positioning matches the existing motion
				// settings.
				GeoElemParams gop = GetInitialParams(m_table.Elements, prop);
				gop.Dest = prop.StartPosition + posDelta;
				elems.Add(new GeoElemPos(gop));
			}

			foreach (ITableElem te in m_table.Elements)
			{
				if (te is IGeoElem)
				{
					IGeoElem ge = (IGeoElem)te.Clone();
					ge.Params.Dest += posDelta;
					if (ge is GeoElemArc)
					{
						GeoElemArc ga = (GeoElemArc) ge;
						// Arc and ellipse centers are absolute points and must be shifted with the
						// destination; only X/Y/Z apply since the centers are three dimensional.
						ga.Center += MathU.V3(posDelta.X, posDelta.Y, posDelta.Z);
					}
					else if (ge is GeoElemEllipse)
					{
						GeoElemEllipse ge1 = (GeoElemEllipse) ge;
						ge1.Center += MathU.V3(posDelta.X, posDelta.Y, posDelta.Z);
					}
					elems.Add(ge);
				}
				else
					elems.Add(te);
			}
			m_table.ReplaceAllElems(elems);
		}

		private static GeoElemParams GetInitialParams(IEnumerable<ITableElem> elems, ICNCProperty prop)
		{		
            GeoElemParams gop = ParamsFromProps(prop);
			// determine velocity, accel, decel, blendparam, preproc from first element in queue
			foreach (ITableElem te in elems)
			{
				if (te is IGeoElem)
				{
					IGeoElem ge = (IGeoElem)te;
					gop = (GeoElemParams)((GenericObject)ge.Params).Clone();
					break;
				}
			}
			return gop;
		}

		private static GeoElemParams ParamsFromProps(ICNCProperty prop)
		{
			return new GeoElemParams(false, new CNCPosition(), prop.DefaultVelocity, prop.DefaultAcceleration, prop.DefaultDeceleration, 0.0, 0, new List<HFun>(), PreProcState.NONE);
		}

		private static bool IsPositionElem(ITableElem te)
		{
			return te is GeoElemPos || te is GeoElemRapidPos;
		}

		/// <summary>
		/// Check if the body in this table can be rotated
		/// </summary>
		/// <param name="stError">contains the error message</param>
		/// <param name="bContains2DElems">true, if the table contains 2D elements, which can be
		/// rotated only around the normal vector of the 2D plane</param>
		public bool CanBeRotated(out string stError, out bool bContains2DElems)
		{
			ICNCTableObject to = GetCNCTableObject(false);
			if (to.Queue.Count > 0 && (to.Queue[0].DEST_POS.AUXDATA & 56) != 0)
			{
				stError = Strings.ErrorAxesABC;
				bContains2DElems = false;
				return false;
			}
			bContains2DElems = false;
			foreach (ITableElem te in m_table.Elements)
			{
				IGeoElem ge = te as IGeoElem;
				if (ge != null && !ge.Params.Mode3D)
				{
					// only circle/ellipse/splines are 2D/3D elements
					if (ge is GeoElemArc || ge is GeoElemEllipse || ge is GeoElemSpline3)
					{
						bContains2DElems = true;
						break;
					}
				}
			}
			stError = "";
			return true;
		}

		/// <summary>
		/// Rotate the table
		/// </summary>
		/// <param name="dAngleDeg">angle by which the program shall be rotated</param>
		/// <param name="vAxis">axis around which the program shall be rotated</param>
		public void RotateProgram(double dAngleDeg, Vector3 vAxis)
		{
			// Requires a unit axis, with a tolerance of 1e-14 on its length.
			Trace.Assert(Math.Abs(vAxis.Length() - 1) < 1e-14);
			// The angle is converted to radians and reduced modulo 2π, e.g. 450 degrees becomes
			// π/2.
			double dAngle = MathU.fmod(dAngleDeg * Math.PI / 180, 2.0 * Math.PI);
			Matrix3 rot = MathU.Rotation(vAxis, dAngle);

			List<ITableElem> elems = new List<ITableElem>();

			IMetaObject metaObject = GetCNCMetaObject();
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(metaObject);
			Vector3 start = MathU.V3(prop.StartPosition.X, prop.StartPosition.Y, prop.StartPosition.Z);
			Vector3 start_rot = rot * start;
			// A start positioning is only prepended when the rotation actually moves the start
			// point by more than 1e-07, e.g. a start point lying on the axis needs none.
			if ((start_rot - start).Length() > 1e-07 && m_table.NumElems > 0 && !IsPositionElem(m_table.GetElem(0)))
			{
				// mov start elem (if (m_table.NumElems == 0), it was already a position element)
				GeoElemParams gop = GetInitialParams(m_table.Elements, prop);
				// Copies the full start position so the auxiliary axes are kept, and overwrites
				// only X/Y/Z with the rotated point.
				gop.Dest = new CNCPosition(prop.StartPosition);
				gop.Dest.X = start_rot.X;
				gop.Dest.Y = start_rot.Y;
				gop.Dest.Z = start_rot.Z;
				elems.Add(new GeoElemPos(gop));
			}

			foreach (ITableElem te in m_table.Elements)
			{
				if (te is IGeoElem)
				{
					IGeoElem ge = (IGeoElem)te.Clone();
					Vector3 dest = rot * MathU.V3(ge.Params.Dest.X, ge.Params.Dest.Y, ge.Params.Dest.Z);
					ge.Params.Dest.X = dest.X;
					ge.Params.Dest.Y = dest.Y;
					ge.Params.Dest.Z = dest.Z;
					if (ge is GeoElemArc)
					{
						GeoElemArc ga = (GeoElemArc) ge;
						ga.Center = rot * ga.Center;
						// The arc normal is rotated with the center so the arc plane follows the
						// rotation; the ellipse instead stores its orientation as the angle Pitch,
						// which is advanced by the same angle.
						ga.Normal = rot * ga.Normal;
					}
					else if (ge is GeoElemEllipse)
					{
						GeoElemEllipse ge1 = (GeoElemEllipse) ge;
						ge1.Center = rot * ge1.Center;
					    ge1.Pitch = MathU.fmod(ge1.Pitch + dAngle, 2.0 * Math.PI);
					}
					elems.Add(ge);
				}
				else
					elems.Add(te);
			}
			m_table.ReplaceAllElems(elems);
		}

		/// <summary>
		/// Check if the queue can be scaled
		/// </summary>
		/// <param name="stError">contains the error message</param>
		public bool CanBeScaled(out string stError)
		{
			ICNCTableObject to = GetCNCTableObject(false);
			if (to.Queue.Count > 0 && (to.Queue[0].DEST_POS.AUXDATA & 56) != 0)
			{
				stError = Strings.ErrorAxesABC;
				return false;
			}
			else
			{
				stError = "";
				return true;
			}
		}

		/// <summary>
		/// Scale the queue
		/// </summary>
		/// <param name="dScale">scale factor</param>
		/// <param name="axes">mask of the axes to be scaled</param>
		public void ScaleProgram(double dScale, uint axes)
		{
			// Earlier transformation warnings are cleared so the message list shows only this
			// run's warnings.
			Logging.ClearMessages(MessageCatTrafo.Inst);
			List<ITableElem> teList = new List<ITableElem>();
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null) return;
			List<IGeoInfo> queue = to.Queue;
			int idx = 0;
			foreach (ITableElem te in m_table.Elements)
			{
				if (te is IGeoElem)
				{
					IGeoElem ge = (IGeoElem)te.Clone();
					ge.Params.Dest = ScalePos(ge.Params.Dest, dScale, axes);
					if ((axes & (int)MaskAux.AXIS_TOOLRADIUS) != 0)
						ge.Params.ToolRadius *= dScale;
					foreach (HFun hf in ge.Params.HFuns)
					{
						// Absolute helper positions are lengths along the element, so they scale
						// only when the plane axes are scaled; if only some of those axes are, the
						// length no longer scales exactly and a warning is logged for that row.
						uint axesmask = (uint)(ge.Params.Mode3D ? MaskAux.AXIS_XYZ : MaskAux.AXIS_XY);
						uint maskedAxes = (axes & axesmask);
						if (hf.Mode == HFun.HMode.Absolute && 
							maskedAxes != 0)
						{
							if(maskedAxes != axesmask)
								LogTrafoWarning(Strings.ScaleLWarning, idx);
							hf.Pos *= dScale;
						}
					}
					if (ge is GeoElemArc)
					{
						GeoElemArc ga = (GeoElemArc)ge;
						ga.Center = ScaleVec(ga.Center, dScale, axes);
						uint axesmask = (uint)(ge.Params.Mode3D ? MaskAux.AXIS_XYZ : MaskAux.AXIS_XY);
						uint maskedAxes = (axes & axesmask);
						// Scaling only part of the arc's plane axes distorts the circle, so a
						// warning is logged; the center is scaled either way.
						if(maskedAxes != 0 && 
							maskedAxes != axesmask)
							LogTrafoWarning(Strings.ScaleCircleWarning, idx);
					}
					else if (ge is GeoElemEllipse)
					{
						GeoElemEllipse ge1 = (GeoElemEllipse)ge;
						ge1.Center = ScaleVec(ge1.Center, dScale, axes);
					}
					teList.Add(ge);
				}
				else
					teList.Add(te);
				idx++;
			}
			m_table.ReplaceAllElems(teList);
		}

		private void LogTrafoWarning(string stMsg, int iRow)
		{
			long nPos = -1;
			if(iRow>=0)
				nPos = PositionHelper.CombinePosition(iRow, 0);
			short sSeverity = 0;
			Logging.Write(stMsg, m_cnceditor.ObjectGuid, m_cnceditor.ProjectHandle, nPos, sSeverity, Severity.Warning, MessageCatTrafo.Inst);
		}

		private static CNCPosition ScalePos(CNCPosition p, double dScale, uint axes)
		{
			CNCPosition pRet = new CNCPosition(p);
			if ((axes & (uint) MaskAux.AXIS_X) != 0)
				pRet.X *= dScale;
			if ((axes & (uint) MaskAux.AXIS_Y) != 0)
				pRet.Y *= dScale;
			if ((axes & (uint) MaskAux.AXIS_Z) != 0)
				pRet.Z *= dScale;
			if ((axes & (uint) MaskAux.AXIS_A1) != 0)
				pRet.A1 *= dScale;
			if ((axes & (uint) MaskAux.AXIS_A2) != 0)
				pRet.A2 *= dScale;
			if ((axes & (uint) MaskAux.AXIS_A3) != 0)
				pRet.A3 *= dScale;
			if ((axes & (uint) MaskAux.AXIS_A4) != 0)
				pRet.A4 *= dScale;
			if ((axes & (uint) MaskAux.AXIS_A5) != 0)
				pRet.A5 *= dScale;
			if ((axes & (uint) MaskAux.AXIS_A6) != 0)
				pRet.A6 *= dScale;
			return pRet;
		}

		private static Vector3 ScaleVec(Vector3 v, double dScale, uint axes)
		{
			Vector3 vRet = new Vector3(v);
			if ((axes & (uint) MaskAux.AXIS_X) != 0)
				vRet.X *= dScale;
			if ((axes & (uint) MaskAux.AXIS_Y) != 0)
				vRet.Y *= dScale;
			if ((axes & (uint) MaskAux.AXIS_Z) != 0)
				vRet.Z *= dScale;
			return vRet;
		}

		/// <summary>
		/// Check if the queue can be reversed
		/// </summary>
		public bool CanBeReversed(out string stError)
		{
			ICNCTableObject to =  GetCNCTableObject(false);
			if (to.Queue.Count > 0 && (to.Queue[0].DEST_POS.AUXDATA & 56) != 0)
			{
				stError = Strings.ErrorAxesABC;
				return false;
			}
			else
			{
				stError = "";
				return true;
			}
		}

		/// <summary>
		/// Reverse the direction of the queue
		/// </summary>
		public void ReverseDirection()
		{
			IMetaObject metaObject = GetCNCMetaObject();
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(metaObject);
			CNCPosition posCur = prop.StartPosition;
			GeoElemParams gop = ParamsFromProps(prop);
			List<ITableElem> teList = new List<ITableElem>();
			// Each element is given the previous element's destination (initially the program
			// start) as its new destination, so after reversal every element runs back to where it
			// began.
			foreach (ITableElem te in m_table.Elements)
			{
				teList.Add(ReverseElem(te, posCur));
				if (te is IGeoElem)
				{
					IGeoElem ge = (IGeoElem)te;
					posCur = ge.Params.Dest;
					gop = (GeoElemParams)((GenericObject)ge.Params).Clone();
				}
			}
			// If the path does not end at the start position, a positioning to the old end point
			// is appended; after reversal it becomes the first row and moves there before the
			// reversed path.
			if (CNCPosition.Norm(posCur - prop.StartPosition) > 1e-07)
			{
				gop.Dest = new CNCPosition(posCur);
				teList.Add(new GeoElemPos(gop));
			}
			// A leading positioning row would, after reversal, become a trailing move to the start
			// point, so it is dropped before reversing.
			if(teList.Count > 0 && IsPositionElem(teList[0]))
				teList.RemoveAt(0);
			teList.Reverse();
			m_table.ReplaceAllElems(teList);
		}

		/// <summary>
		/// Reverse one table element.
		/// </summary>
		/// <param name="te">Table element to be reversed.</param>
		/// <param name="dest">Destination position.</param>
		/// <returns>The reversed table element.</returns>
		private ITableElem ReverseElem(ITableElem te, CNCPosition dest)
		{
			if (te is IGeoElem)
			{
				IGeoElem ge = (IGeoElem)te.Clone();
				ge.Params.Dest = new CNCPosition(dest);
				foreach (HFun hf in ge.Params.HFuns)
				{
					// Absolute helper positions change sign; relative ones are mirrored as
					// 1 - pos.
					if (hf.Mode == HFun.HMode.Absolute)
						hf.Pos = -hf.Pos;
					else
						hf.Pos = 1.0 - hf.Pos;
				}
				if (ge is GeoElemArc)
				{
					GeoElemArc ga = (GeoElemArc)ge;
					// Swapping the orientation makes the arc or ellipse run the opposite way
					// between its swapped end points.
					ga.Orient = ga.Orient == Orientation.CLW ? Orientation.CCLW : Orientation.CLW;
				}
				else if (ge is GeoElemEllipse)
				{
					GeoElemEllipse ge1 = (GeoElemEllipse)ge;
					ge1.Orient = ge1.Orient == Orientation.CLW ? Orientation.CCLW : Orientation.CLW;
				}
				return ge;
			}
			else
				return te;
		}

		/// <summary>
		/// Check if the queue can be renumbered
		/// </summary>
		public bool CanBeRenumbered(out string stError)
		{
			stError = "";
			return true;
		}

		/// <summary>
		/// Renumber the queue
		/// </summary>
		public void Renumber()
		{

		}

		/// <summary>
		/// Insert an object in the queue
		/// </summary>
		/// <param name="n">queue position to insert the object</param>
		/// <param name="create">function to create the object</param>
		public void InsertObject(int n, GeoInfoCreator create)
		{
			InsertObject(n, create, TableElemType.EMPTY);
		}

		private void InsertObject(int n, GeoInfoCreator create, TableElemType type)
		{
			ICNCEditorSelection sel =  m_cnceditor.Selection;
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null) return;

			// get position of element before insertion
			IMetaObject metaObject = to.MasterObject.MetaObject;
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(metaObject);
			CNCPosition pos = prop.StartPosition;
			Vector3 vTang = new Vector3(0,0,0);
			Vector3 vX    = new Vector3(1,0,0);
			Vector3 vY    = new Vector3(0,1,0);
			Vector3 vN    = new Vector3(0,0,1);
			bool    bIs3D = false;
			double  vel = prop.DefaultVelocity, accel = prop.DefaultAcceleration, decel = prop.DefaultDeceleration;
			double  dToolRadius = 0.0;
			ushort aux_sprofile = 0;
			PreProcState pre = 0;
			// For n == 0 the start is the program start position with an XY plane and zero
			// tangent; otherwise everything is inherited from the end of element n - 1.
			if (n != 0)
			{
				IGeoInfo gi = to.Queue[n - 1];
				pos = GeoHelpers.ToCNCPos(gi.DEST_POS);
				vTang = gi.GetTangent(1.0);
				vX    = new Vector3(gi.vX);
				vY    = new Vector3(gi.vY);
				vN    = new Vector3(gi.vN);
				bIs3D = gi.MODE_3D;
				vel = gi.VEL;
				accel = gi.ACCEL;
				decel = gi.DECEL;
				aux_sprofile = gi.DEST_POS.SPROFILE;
				dToolRadius = gi.TOOLRADIUS;
			}
			IList<ITableElem> elems = to.Elements;
			// Scans backwards for the nearest geometry row, skipping non-geometry rows, so the new
			// element gets that row's preprocessing state; with no such row it stays at zero.
			for (int i = n - 1; i >= 0; i--)
			{
				if (elems[i] is IGeoElem)
				{
					pre = ((IGeoElem) elems[i]).Params.PreProc;
					break;
				}
			}

			// create object and insert into queue
			IGeoInfo gi_new = create(MathU.V3(pos.X, pos.Y, pos.Z), /* start point */
				vTang,  /* start tangent */
				vX, vY, vN, n, /* plane */
				bIs3D); /* 3D mode */
			// The creator returns a geometry built only from X/Y/Z; start and destination are
			// rebuilt from the full previous position so that the auxiliary axes and other
			// position fields are carried over, and only X/Y/Z of the destination are taken from
			// the created object.
			gi_new.START_POS = new PosInfo(pos);
			Vector3 v_dest = GeoHelpers.PI2Vec(gi_new.DEST_POS);
			gi_new.DEST_POS = new PosInfo(pos);
			GeoHelpers.AssignPos(gi_new.DEST_POS, v_dest);
			gi_new.START_POS.SPROFILE = aux_sprofile;
			gi_new.DEST_POS.SPROFILE = aux_sprofile;
			// A rapid positioning inserted as the first row has no predecessor, so it uses the
			// rapid defaults rather than the program defaults; any other insert inherits velocity
			// and ramps from the element before it.
			if (gi_new.MOVTYP == (short) CircleMove.RAPID_POS && n == 0)
			{	// if pos92 was inserted at position 0, the velocity and acceleration is not needed
				gi_new.VEL   = prop.DefaultVelocityFF;
				gi_new.ACCEL = prop.DefaultAccelerationFF;
				gi_new.DECEL = prop.DefaultDecelerationFF;
			}
			else
			{
				gi_new.VEL   = vel;
				gi_new.ACCEL = accel;
				gi_new.DECEL = decel;
			}
			gi_new.TOOLRADIUS = dToolRadius;
			ITableElem nteNew = TableElemFactory.Create(gi_new, pre, type);

			BeginCompoundAction();
			try
			{
				if (nteNew is IGeoElem)
				{
					CNCPosition dest = ((IGeoElem) nteNew).Params.Dest;
					Vector3 vDest = MathU.V3(dest.X, dest.Y, dest.Z);
					// When inserting before an existing row, the following element's start point
					// is first moved to the new element's destination; the insert only happens if
					// that succeeds. At the end of the queue (n == Count) there is no follower to
					// adjust.
					if (n == to.Queue.Count || ModifyStartPoint(n, vDest))	// refresh of following element required in all cases, were a new element is inserted between circle center and circle end point
						m_table.InsertElem(n, nteNew, gi_new);	// table is updated in ModifyStartPoint()
				}
				else
					m_table.InsertElem(n, nteNew, gi_new);  // no update of succeeding pos necessary
				// Selects the row after the inserted one unless that is the end row, so a
				// following "paste before" lands after the new element and not in front of it.
				if (n + 1 != m_table.NumElems && sel != null)
					m_table.SelectRow(n + 1);	    // Requirement for the "Copy&Paste before" feature
			}
			finally
			{
				EndCompoundAction();
			}
		}

		/// <summary>
		/// Delete this line in the table
		/// </summary>
		/// <param name="iLine">row to delete</param>
		public void DeleteLine(int iLine)
		{
			m_table.RemoveElem(iLine);
		}

		/// <summary>
		/// Check, if CNCWizard is supported for this editor
		/// </summary>
		public bool HasASCIIRepresentation()
		{
			return false;
		}

		/// <summary>
		/// Get ASCII representation for this program
		/// (only valid, when HasASCIIReoresentation: true)
		/// </summary>
		public string ASCIIRepresentation
		{
			get
			{
				throw new InvalidOperationException("Table");
			}
			set
			{
				throw new InvalidOperationException("Table");
			}
		}

		/// <summary>
		/// Get optional Extension( for example external format), for this sub editor
		/// </summary>
		public string ASCIINameExtension
		{
			get { return ""; }
		}

		/// <summary>
		/// Get optional descriptional text, for Extension types
		/// </summary>
		public string ASCIINameExtensionDesc
		{
			get { return ""; }
		}

		#region Implementation of IEditor

		/// <summary>
		/// Determines, wether this editor may execute the given standard command.
		/// </summary>
		/// <param name="commandGuid">Identifies the command, for which the editors capability shall be determined. Must be a guid from the group <see cref="Guids.AllGuids"/>.</param>
		/// <returns>True, if the editor may execute the standard command, false otherwise.</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == Guids.EditUndo)
			{
				return m_table.UndoManager.CanUndo;
			}
			else if (commandGuid == Guids.EditRedo)
			{
				return m_table.UndoManager.CanRedo;
			}
			else
				return (commandGuid == Guids.EditDelete) && (m_table.SelectedRow != -1) && (m_table.SelectedRow != m_table.NumElems);
		}

		/// <summary>
		/// Execute a standard command. The editor must support this standard command, otherwise an Exception will be thrown. 
		/// This method is called after the command is triggered and <see cref="CanExecuteStandardCommand"/> was called to
		/// check capability of the editor.
		/// </summary>
		/// <param name="commandGuid">Identifies the standard command to execute. Must be a guid from the group <see cref="Guids.AllGuids"/>.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
            if (commandGuid == Guids.EditUndo)
            {
                m_table.UndoManager.Undo();
            }
            else if (commandGuid == Guids.EditRedo)
            {
                m_table.UndoManager.Redo();
            }
            else if (commandGuid == Guids.EditDelete)
            {
                m_table.RemoveElem(m_table.SelectedRow);
            }
		}
		#endregion

		#region Implementation of ICNCSubEditor
		/// <summary>
		/// Start several several actions, interpreted as one action for undo etc.
		/// </summary>
		public void BeginCompoundAction()
		{
			m_table.UndoManager.BeginCompoundAction();
		}

		/// <summary>
		/// End the sevaral actions.
		/// </summary>
		public void EndCompoundAction()
		{
			m_table.UndoManager.EndCompoundAction();
		}
		#endregion

		#region Implementation of IEditor
		/// <summary>
		/// Returns whether this editor is empty.
		/// </summary>
		public bool Empty
		{
			get { return m_table.Empty; }
		}

		/// <summary>
		///  Performs a replacement if it is possible in an undoable way.
		/// In this case the replacement must be undoable by an <see cref="IEditor.Undo()"/>.
		/// </summary>
		/// <param name="nPosition">Start position of the text to replace.</param>
		/// <param name="nLength">Length of the text to replace.</param>
		/// <param name="stReplacement">New text that will replace the old one.</param>
		/// <returns>True, if the replacement was done using an undoable replacement, false otherwise</returns>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			return false;
		}
		#endregion

		public void UpdateFromQueue(List<IGeoInfo> queue)
		{
			m_cnceditor.Selection = null;
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null) return;
			IMetaObject metaObject = to.MasterObject.MetaObject;
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(metaObject);
			IEnumerable<ITableElem> newElems = CNCTableObject.BuildFromQueue(queue, prop);
			m_table.ReplaceAllElems(newElems);
		}

		#region Events from CNCTable

		private void TableElemModified(object sender, ElemArgs e)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null) return;
			// Every table event updates the element list first and then rebuilds the queue from
			// it, so the queue always follows the table.
			to.Elements[e.Nr] = e.Elem;
			DoUpdateQueue(to);
		}

		private void TableElemInserted(object sender, ElemArgs e)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null) return;
			to.Elements.Insert(e.Nr, e.Elem);
			DoUpdateQueue(to);

		}

		private void TableElemRemoved(object sender, ElemArgs e)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null) return;
			IList<ITableElem> elems = to.Elements;
			ICNCEditorSelection sel = m_cnceditor.Selection;
			if(sel != null)
			{
				// Selection is cleared before the row is removed when it points at the removed row
				// or at the last remaining row, so it never refers to a row that no longer exists
				// after RemoveAt shifts the indices.
				if(sel.LineNumber >= elems.Count -1 || sel.LineNumber == e.Nr)
					m_cnceditor.Selection = null;
			}
			elems.RemoveAt(e.Nr);            
			DoUpdateQueue(to);
		}

		private void TableAllReplaced(object sender, ElemArgs e)
		{
			ICNCTableObject to = GetCNCTableObject(true);
			if (to == null) return;
			to.ReplaceElements(m_table.Elements);
			DoUpdateQueue(to);
			// Selection is cleared after a full replace because the row indices no longer match.
			m_cnceditor.Selection = null;
		}

		private void TableSelChanged(object sender, ElemArgs e)
		{
			if (e.Nr >= 0 && e.Nr < m_table.NumElems)
			{
				// The editor is only notified when the row differs from its current selection, so
				// selection changes from the editor do not bounce back.
				if(m_cnceditor.Selection == null || m_cnceditor.Selection.LineNumber != e.Nr)
					m_cnceditor.SelectObject(e.Nr);
			}
		}

		private void TableInsertionRequested(object sender, ElemArgs e)
		{
			GeoInfoCreator create = null;
			switch (e.Type)
			{
			case TableElemType.MFUN:
				create = delegate(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode)
					{
						IGeoInfo gi = new GeoInfo(120, vS, vS);
						// An auxiliary function is a zero-length element at the start point with
						// its helper position at the end (1.0).
						gi.HELPPOS[0] = 1.0;
						gi.T1 = 0.0;
						gi.T2 = 0.0;
						return gi;
					};
				break;
			case TableElemType.POS0:
			case TableElemType.LIN:
			case TableElemType.POS92:
				short sMovTyp = 1;
				if(e.Type == TableElemType.POS0 || e.Type == TableElemType.POS92)
						sMovTyp = (short)CircleMove.RAPID_POS;
				create = delegate(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode)
					{
						IGeoInfo gi = GeoHelpers.CreateLine(vS, vS, iObjNr, bIs3DMode);
						gi.MOVTYP = sMovTyp;
						return gi;
					};
				break;
			case TableElemType.ARC:
				create = delegate(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode)
					{
						IGeoInfo gi = GeoHelpers.CreateCircle(vS, vS, vX, vY, vN, true, iObjNr, bIs3DMode);
						return gi;
					};
				break;
			case TableElemType.ELLIPSE:
				create = delegate(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode)
					{
						IGeoInfo gi = GeoHelpers.CreateEllipse(vS, vS, vS, true, 0, 1.0, iObjNr);
						return gi;
					};
				break;
			case TableElemType.SPLINE3:
				create = delegate(Vector3 vS, Vector3 vT, Vector3 vX, Vector3 vY, Vector3 vN, int iObjNr, bool bIs3DMode)
					{
						IGeoInfo gi = GeoHelpers.CreateSpline(vS, vS, vT, iObjNr, bIs3DMode);
						return gi;
					};
				break;
			}
			if (create != null)
				InsertObject(e.Nr, create, e.Type);
		}

		#endregion

		private void DoUpdateQueue(ICNCTableObject to)
		{
			to.RebuildQueue();
			if (QueueChanged != null)
				QueueChanged(to.Queue);
		}

		private ICNCTableObject GetCNCTableObject(bool bToModify)
		{
			Trace.Assert(m_cnceditor != null);
			ICNCObjectI program = m_cnceditor.GetCNCProgram(bToModify);
			return program != null ? (ICNCTableObject) program.SourceObject : null;
		}

		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IObjectManager mgr = (IObjectManager) sender;
			IMetaObjectStub mos = mgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			// Only settings objects under the same parent as this program cause a rebuild of the
			// column model.
			if (typeof (ICNCSettings).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid == GetCNCMetaObject().ParentObjectGuid)
			{
				RebuildModel();
			}
		}

		private void RebuildModel()
		{
			ICNCObjectI program = m_cnceditor.GetCNCProgram(false);
			m_table.BuildModel(program.Settings.TableColumns);
		}

		private IMetaObject GetCNCMetaObject()
		{
			return m_cnceditor.GetCNCProgram(false).MetaObject;
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CNCTableEditor));
			m_table = new CNCTable();
			SuspendLayout();
			resources.ApplyResources(m_table, "m_table");
			m_table.Name = "m_table";
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(m_table);
			Name = "CNCTableEditor";
			ResumeLayout(false);
		}
	}
}
