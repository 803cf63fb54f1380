/*
 * A Windows Forms dialog that displays the dynamics of a queue of path elements in an embedded
 * analyzer control and lets the user change the axis, the cycle time in microseconds, the velocity
 * mode and the maximum jerk. Init must be called first: it seeds the analyzer and then the input
 * controls, and after that each control's change handler forwards its new value to the analyzer.
 * The visible time window is stored in the analyzer. Zooming, scrolling by button, key, mouse
 * wheel or scrollbar, and resetting the zoom each compute a new window from the current one and
 * PathDuration and write it back. Most of these then rebuild the scrollbar from that window, and
 * the getters let the caller read the final values after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Dialog to analyze the dynamics of a CNC path.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_analyze_dynamics.htm")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_analyze_dynamics.htm")]
	public class AnalyzeDynamicsDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
		public AnalyzeDynamicsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <sum>Sets all values of the dialog.</sum>
		/// <param name="settings">Settings object.</param>
		/// <param name="queue">Path queue.</param>
		/// <param name="iQueueCapacity">Path queue capacity.</param>
		/// <param name="iAxis">Axis number.</param>
		/// <param name="lIpoTimeMikros">Cycle time.</param>
		/// <param name="velMode">Curvature velocity mode.</param>
		/// <param name="dJerkMax">Maximum jerk.</param>
		/// <param name="displayedTime">Duration to be displayed.</param>
		public void Init(ICNCSettings settings, List<IGeoInfo> queue, int iQueueCapacity, int iAxis, long lIpoTimeMikros, IpoVelocityMode velMode, double dJerkMax, Range displayedTime)
		{
			// An empty queue is rejected before the analyzer or any control is touched.
			if (queue.Count == 0) {
				// This occurs with empty programs.
				throw new ArgumentException(Strings.AnalyzeDynamics_EmptyQueue);
			}
			// Setting the controls below can raise their change handlers, which call into the
			// analyzer, so the analyzer is initialized before them.
			m_analyzer.Init(settings.Access, queue, settings.PathPreprocessors, iQueueCapacity, iAxis, lIpoTimeMikros, velMode, dJerkMax, displayedTime);
			// NumericUpDown throws if the value lies outside its Minimum..Maximum, which the
			// designer sets to 100..1000000000 here.
			m_nuCycleTime.Value = lIpoTimeMikros;
			m_cbAxis.SelectedIndex = iAxis;
			// Combo index 0 is Maximum, 1 Minimum, 2 Average, 3 Centripetal and 4 Tangential;
			// GetVelocityMode uses the inverse mapping, so both switches must change together.
			switch (velMode) {
				case IpoVelocityMode.Minimum:  { m_cbVelMode.SelectedIndex = 1; break; }
				case IpoVelocityMode.Average:  { m_cbVelMode.SelectedIndex = 2; break; }
				case IpoVelocityMode.Centripetal: { m_cbVelMode.SelectedIndex = 3; break; }
				case IpoVelocityMode.Tangential:  { m_cbVelMode.SelectedIndex = 4; break; }
				default: { m_cbVelMode.SelectedIndex = 0; break; }
			}
			m_nuJerkMax.Value = (decimal)dJerkMax;
			// The scrollbar is derived from the analyzer's displayed window, so it is updated only
			// after the analyzer has been initialized.
			UpdateScrollbar();
		}

		/// <sum>Gets the duration to be displayed.</sum>
		/// <returns>Displayed duration.</returns>
		public Range GetDisplayedDuration()
		{
			return m_analyzer.GetDisplayedDuration();
		}

		/// <sum>Gets the axis number.</sum>
		/// <returns>Axis number.</returns>
		public int GetAxis()
		{
			return m_cbAxis.SelectedIndex;
		}

		/// <sum>Gets the curvature velocity mode.</sum>
		/// <returns>Curvature velocity mode.</returns>
		public IpoVelocityMode GetVelocityMode()
		{
			switch (m_cbVelMode.SelectedIndex) {
				case 1: { return IpoVelocityMode.Minimum; }
				case 2: { return IpoVelocityMode.Average; }
				case 3: { return IpoVelocityMode.Centripetal; }
				case 4: { return IpoVelocityMode.Tangential; }
				// Index 0, and any other index including -1 for no selection, maps to Maximum.
				default: { return IpoVelocityMode.Maximum; }
			}
		}

		/// <sum>Gets the cycle time in microseconds.</sum>
		/// <returns>Cycle time.</returns>
		public long GetIPOTimeMikros()
		{
			return (long)m_nuCycleTime.Value;
		}

		/// <sum>Gets the maximum jerk.</sum>
		/// <returns>Maximum jerk.</returns>
		public double GetJerkMax()
		{
			return (double)m_nuJerkMax.Value;
		}

		private void m_cbAxis_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_analyzer.SetAxis(GetAxis());
		}

		private void m_nuCycleTime_ValueChanged(object sender, System.EventArgs e)
		{
			m_analyzer.SetCycleTime(GetIPOTimeMikros());
		}

		private void m_cbVelMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_analyzer.SetVelocityMode(GetVelocityMode());
		}

		private void m_nuJerkMax_ValueChanged(object sender, System.EventArgs e)
		{
			m_analyzer.SetJerkMax(GetJerkMax());
		}

		private void m_btClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void m_btZoomIn_Click(object sender, System.EventArgs e)
		{
			ZoomIn();
		}

		private void m_btZoomOut_Click(object sender, System.EventArgs e)
		{
			ZoomOut();
		}

		private void ZoomIn()
		{
			// With ZOOMF = 0.1 the factor is 1/1.1 ≈ 0.909, so the window shrinks by about 9%;
			// ZoomOut's 1.1 undoes it exactly unless clipping occurred.
			Zoom(1 / (1 + ZOOMF));
		}

		private void ZoomOut()
		{
			Zoom(1 + ZOOMF);
		}

		private void Zoom(double dFactor)
		{
			Trace.Assert(dFactor > 0);	// ZoomOut > 0, ZoomIn > 0.
			double dPathDuration = m_analyzer.PathDuration;
			Range displayedDuration = GetDisplayedDuration();
			double dDurationLength = displayedDuration.Length;
			double dDurationMid = 0.5 * (displayedDuration.Start + displayedDuration.End);
			// This is the half-length of the new window around the unchanged midpoint. Example:
			// window 2..6 s with factor 1.1 gives mid 4 and half 2.2, so the new window is
			// 1.8..6.2. It is then clipped to 0..PathDuration, which can leave it off-centre and
			// shorter.
			double dNewDurationLength = dDurationLength * dFactor / 2;
			m_analyzer.SetDisplayedDuration(new Range(
				Math.Max(dDurationMid - dNewDurationLength, 0),
				Math.Min(dDurationMid + dNewDurationLength, dPathDuration)));	// Constrain time interval.

			UpdateScrollbar();
		}

		private void ScrollLeft()
		{
			double dPathDuration = m_analyzer.PathDuration;
			double dTimeResolution = GetScrollbarResolution(dPathDuration);

			// SmallChange is a tenth of the window in scrollbar units; dividing by the resolution
			// turns it back into seconds. For example, a 4 s window moves by 0.4 s.
			double dTimeIncrement = -m_scrollBar.SmallChange / dTimeResolution;
			ScrollTime(dTimeIncrement);
		}

		private void ScrollRight()
		{

			double dPathDuration = m_analyzer.PathDuration;
			double dTimeResolution = GetScrollbarResolution(dPathDuration);

			double dTimeIncrement = m_scrollBar.SmallChange / dTimeResolution;
			ScrollTime(dTimeIncrement);
		}

		private void ScrollTime(double d)
		{
			Range displayedDuration = GetDisplayedDuration();
			double dMaxInc = m_analyzer.PathDuration - displayedDuration.End;
			double dMinInc = 0 - displayedDuration.Start;
			// The step is clamped so the window stays inside 0..PathDuration. Example: window
			// 8..9.5 of a 10 s path with d = +1 gives dMaxInc 0.5, so the window ends at 8.5..10.
			m_analyzer.SetDisplayedDuration(displayedDuration + Math.Max(Math.Min(d, dMaxInc), dMinInc));
			UpdateScrollbar();
		}

		private void UpdateScrollbar()
		{
			Range displayedDuration = GetDisplayedDuration();
			// Taking at least ZOOMF keeps dMax positive for a zero-length path, which
			// GetScrollbarResolution asserts.
			double dMax = Math.Max(ZOOMF, m_analyzer.PathDuration);
			double dResolution = GetScrollbarResolution(dMax);
			m_scrollBar.Minimum = 0;
			// Because the resolution is Int32.MaxValue/(16*dMax), Maximum comes out near
			// Int32.MaxValue/16, which leaves headroom within the int range.
			m_scrollBar.Maximum = (int)Math.Round(dMax * dResolution);
			m_scrollBar.Value = (int)Math.Round(displayedDuration.Start * dResolution);
			m_scrollBar.LargeChange = (int)Math.Min(Math.Round(displayedDuration.Length * dResolution), Int32.MaxValue);
			// A small step is a tenth of the window, so ScrollLeft and ScrollRight move by a tenth
			// of the visible time.
			m_scrollBar.SmallChange = (int)Math.Round(displayedDuration.Length * dResolution / 10);
		}

		private double GetScrollbarResolution(double dMax)
		{
			Trace.Assert(dMax > 0);
			// Converts seconds to scrollbar units. Example: dMax = 10 s gives about 13421772.7
			// units per second.
			return Int32.MaxValue / (16 * dMax);
		}

		private void m_scrollBar_Scroll(object sender, ScrollEventArgs e)
		{
			double dScrollbarResolution = GetScrollbarResolution(m_analyzer.PathDuration);
			// The thumb position becomes the new start time and the window length is kept. The
			// scrollbar itself is already at the new position, so it is not rebuilt here.
			double dStartTime = e.NewValue / dScrollbarResolution;
			Range displayedTime = GetDisplayedDuration();
			m_analyzer.SetDisplayedDuration(new Range(dStartTime, dStartTime + displayedTime.Length));
		}

		private void m_btResetZoom_Click(object sender, System.EventArgs e)
		{
			m_analyzer.SetDisplayedDuration(new Range(0, m_analyzer.PathDuration));
			UpdateScrollbar();
		}

	
		#region Overrides
		/// <sum>Overrides the Control.OnMouseWheel method.</sum>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// The wheel zooms only while Ctrl is held; a positive Delta zooms in. The base handler
			// runs in every case.
			if ((Control.ModifierKeys & Keys.Control) == Keys.Control) {
				if (e.Delta > 0) {
					ZoomIn();
				} else {
					ZoomOut();
				}
			}
			base.OnMouseWheel(e);
		}

		/// <sum>Overrides the Control.OnKeyDown method.</sum>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// KeyPreview is set, so the form sees keys before its controls. Keys are ignored while
			// the cycle-time box has focus, so arrows and plus or minus still edit that number.
			if (!m_nuCycleTime.Focused) {
				switch (e.KeyCode) {
					case Keys.Left: {
						ScrollLeft();
						e.Handled = true;
						break;
					}
					case Keys.Right: {
						ScrollRight();
						e.Handled = true;
						break;
					}
					case Keys.Add:
					case Keys.Oemplus: {
						ZoomIn();
						e.Handled = true;
						break;
					}
					case Keys.Subtract:
					case Keys.OemMinus: {
						ZoomOut();
						e.Handled = true;
						break;
					}
				}
			}
			base.OnKeyDown(e);
		}
		#endregion

		#region Windows Designer
		/// <sum>See base class method.</sum>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalyzeDynamicsDialog));
			this.m_btClose = new System.Windows.Forms.Button();
			this.m_cbAxis = new System.Windows.Forms.ComboBox();
			this.m_nuCycleTime = new System.Windows.Forms.NumericUpDown();
			this.m_cbVelMode = new System.Windows.Forms.ComboBox();
			this._lbAxis = new System.Windows.Forms.Label();
			this.m_lbCycleTime = new System.Windows.Forms.Label();
			this.m_lbVelMode = new System.Windows.Forms.Label();
			this.m_panel = new System.Windows.Forms.Panel();
			this.m_analyzer = new PELTELOR.ElreVia.CNCEditor.AnalyzeDynamics();
			this.m_btZoomIn = new System.Windows.Forms.Button();
			this.m_btZoomOut = new System.Windows.Forms.Button();
			this.m_btResetZoom = new System.Windows.Forms.Button();
			this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.m_lbJerkMax = new System.Windows.Forms.Label();
			this.m_nuJerkMax = new System.Windows.Forms.NumericUpDown();
			this.m_scrollBar = new System.Windows.Forms.HScrollBar();
			((System.ComponentModel.ISupportInitialize)(this.m_nuCycleTime)).BeginInit();
			this.m_panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_nuJerkMax)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btClose
			// 
			resources.ApplyResources(this.m_btClose, "m_btClose");
			this.m_btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btClose.Name = "m_btClose";
			this.m_btClose.UseVisualStyleBackColor = true;
			this.m_btClose.Click += new System.EventHandler(this.m_btClose_Click);
			// 
			// m_cbAxis
			// 
			resources.ApplyResources(this.m_cbAxis, "m_cbAxis");
			this.m_cbAxis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbAxis.FormattingEnabled = true;
			this.m_cbAxis.Items.AddRange(new object[] {
            resources.GetString("m_cbAxis.Items"),
            resources.GetString("m_cbAxis.Items1"),
            resources.GetString("m_cbAxis.Items2"),
            resources.GetString("m_cbAxis.Items3"),
            resources.GetString("m_cbAxis.Items4"),
            resources.GetString("m_cbAxis.Items5"),
            resources.GetString("m_cbAxis.Items6"),
            resources.GetString("m_cbAxis.Items7"),
            resources.GetString("m_cbAxis.Items8"),
            resources.GetString("m_cbAxis.Items9"),
            resources.GetString("m_cbAxis.Items10"),
            resources.GetString("m_cbAxis.Items11"),
            resources.GetString("m_cbAxis.Items12")});
			this.m_cbAxis.Name = "m_cbAxis";
			this.m_toolTip.SetToolTip(this.m_cbAxis, resources.GetString("m_cbAxis.ToolTip"));
			this.m_cbAxis.SelectedIndexChanged += new System.EventHandler(this.m_cbAxis_SelectedIndexChanged);
			// 
			// m_nuCycleTime
			// 
			resources.ApplyResources(this.m_nuCycleTime, "m_nuCycleTime");
			this.m_nuCycleTime.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.m_nuCycleTime.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
			this.m_nuCycleTime.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.m_nuCycleTime.Name = "m_nuCycleTime";
			this.m_toolTip.SetToolTip(this.m_nuCycleTime, resources.GetString("m_nuCycleTime.ToolTip"));
			this.m_nuCycleTime.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.m_nuCycleTime.ValueChanged += new System.EventHandler(this.m_nuCycleTime_ValueChanged);
			// 
			// m_cbVelMode
			// 
			resources.ApplyResources(this.m_cbVelMode, "m_cbVelMode");
			this.m_cbVelMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbVelMode.FormattingEnabled = true;
			this.m_cbVelMode.Items.AddRange(new object[] {
            resources.GetString("m_cbVelMode.Items"),
            resources.GetString("m_cbVelMode.Items1"),
            resources.GetString("m_cbVelMode.Items2"),
            resources.GetString("m_cbVelMode.Items3"),
            resources.GetString("m_cbVelMode.Items4")});
			this.m_cbVelMode.Name = "m_cbVelMode";
			this.m_toolTip.SetToolTip(this.m_cbVelMode, resources.GetString("m_cbVelMode.ToolTip"));
			this.m_cbVelMode.SelectedIndexChanged += new System.EventHandler(this.m_cbVelMode_SelectedIndexChanged);
			// 
			// _lbAxis
			// 
			resources.ApplyResources(this._lbAxis, "_lbAxis");
			this._lbAxis.Name = "_lbAxis";
			this.m_toolTip.SetToolTip(this._lbAxis, resources.GetString("_lbAxis.ToolTip"));
			// 
			// m_lbCycleTime
			// 
			resources.ApplyResources(this.m_lbCycleTime, "m_lbCycleTime");
			this.m_lbCycleTime.Name = "m_lbCycleTime";
			this.m_toolTip.SetToolTip(this.m_lbCycleTime, resources.GetString("m_lbCycleTime.ToolTip"));
			// 
			// m_lbVelMode
			// 
			resources.ApplyResources(this.m_lbVelMode, "m_lbVelMode");
			this.m_lbVelMode.Name = "m_lbVelMode";
			this.m_toolTip.SetToolTip(this.m_lbVelMode, resources.GetString("m_lbVelMode.ToolTip"));
			// 
			// m_panel
			// 
			resources.ApplyResources(this.m_panel, "m_panel");
			this.m_panel.Controls.Add(this.m_analyzer);
			this.m_panel.Name = "m_panel";
			// 
			// m_analyzer
			// 
			resources.ApplyResources(this.m_analyzer, "m_analyzer");
			this.m_analyzer.Name = "m_analyzer";
			this.m_analyzer.TabStop = false;
			// 
			// m_btZoomIn
			// 
			resources.ApplyResources(this.m_btZoomIn, "m_btZoomIn");
			this.m_btZoomIn.Name = "m_btZoomIn";
			this.m_toolTip.SetToolTip(this.m_btZoomIn, resources.GetString("m_btZoomIn.ToolTip"));
			this.m_btZoomIn.UseVisualStyleBackColor = true;
			this.m_btZoomIn.Click += new System.EventHandler(this.m_btZoomIn_Click);
			// 
			// m_btZoomOut
			// 
			resources.ApplyResources(this.m_btZoomOut, "m_btZoomOut");
			this.m_btZoomOut.Name = "m_btZoomOut";
			this.m_toolTip.SetToolTip(this.m_btZoomOut, resources.GetString("m_btZoomOut.ToolTip"));
			this.m_btZoomOut.UseVisualStyleBackColor = true;
			this.m_btZoomOut.Click += new System.EventHandler(this.m_btZoomOut_Click);
			// 
			// m_btResetZoom
			// 
			resources.ApplyResources(this.m_btResetZoom, "m_btResetZoom");
			this.m_btResetZoom.Name = "m_btResetZoom";
			this.m_toolTip.SetToolTip(this.m_btResetZoom, resources.GetString("m_btResetZoom.ToolTip"));
			this.m_btResetZoom.UseVisualStyleBackColor = true;
			this.m_btResetZoom.Click += new System.EventHandler(this.m_btResetZoom_Click);
			// 
			// m_lbJerkMax
			// 
			resources.ApplyResources(this.m_lbJerkMax, "m_lbJerkMax");
			this.m_lbJerkMax.Name = "m_lbJerkMax";
			this.m_toolTip.SetToolTip(this.m_lbJerkMax, resources.GetString("m_lbJerkMax.ToolTip"));
			// 
			// m_nuJerkMax
			// 
			resources.ApplyResources(this.m_nuJerkMax, "m_nuJerkMax");
			this.m_nuJerkMax.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.m_nuJerkMax.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
			this.m_nuJerkMax.Name = "m_nuJerkMax";
			this.m_toolTip.SetToolTip(this.m_nuJerkMax, resources.GetString("m_nuJerkMax.ToolTip"));
			this.m_nuJerkMax.ValueChanged += new System.EventHandler(this.m_nuJerkMax_ValueChanged);
			// 
			// m_scrollBar
			// 
			resources.ApplyResources(this.m_scrollBar, "m_scrollBar");
			this.m_scrollBar.LargeChange = 8;
			this.m_scrollBar.Maximum = 10;
			this.m_scrollBar.Minimum = 1;
			this.m_scrollBar.Name = "m_scrollBar";
			this.m_scrollBar.Value = 2;
			this.m_scrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.m_scrollBar_Scroll);
			// 
			// AnalyzeDynamicsDialog
			// 
			this.AcceptButton = this.m_btClose;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btClose;
			this.Controls.Add(this.m_nuJerkMax);
			this.Controls.Add(this.m_lbJerkMax);
			this.Controls.Add(this.m_scrollBar);
			this.Controls.Add(this.m_btResetZoom);
			this.Controls.Add(this.m_btZoomOut);
			this.Controls.Add(this.m_btZoomIn);
			this.Controls.Add(this.m_cbVelMode);
			this.Controls.Add(this.m_nuCycleTime);
			this.Controls.Add(this.m_cbAxis);
			this.Controls.Add(this.m_panel);
			this.Controls.Add(this.m_lbVelMode);
			this.Controls.Add(this.m_lbCycleTime);
			this.Controls.Add(this._lbAxis);
			this.Controls.Add(this.m_btClose);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "AnalyzeDynamicsDialog";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_nuCycleTime)).EndInit();
			this.m_panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_nuJerkMax)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Besides setting the zoom step, ZOOMF serves as the smallest span the scrollbar is sized
		/// for.
		/// </summary>
		const double ZOOMF = 0.1;										// Zoom rate.

		private System.ComponentModel.IContainer components;

		private AnalyzeDynamics m_analyzer;
		private Button m_btClose;
		private ComboBox m_cbAxis;
		private NumericUpDown m_nuCycleTime;
		private ComboBox m_cbVelMode;
		private Label _lbAxis;
		private Label m_lbCycleTime;
		private Label m_lbVelMode;
		private Panel m_panel;
		private Button m_btZoomIn;
		private Button m_btZoomOut;
		private Button m_btResetZoom;
		#endregion
		private ToolTip m_toolTip;
		private HScrollBar m_scrollBar;
		private Label m_lbJerkMax;
		private NumericUpDown m_nuJerkMax;
	}
}
