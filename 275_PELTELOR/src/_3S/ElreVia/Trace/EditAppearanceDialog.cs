/*
 * Shows a modal dialog for editing a trace's appearance: time and Y axis settings on two tabs, the
 * background and selection background colors, and a live preview plot. The preview's FixedScaler
 * gets delegates that read _tr.Appearance each time they are called, so they are not a snapshot.
 * InitDialog loads every control from the trace with _bInInit raised, so color events fired while
 * loading do not write back. Axis error events disable OK until neither axis reports an error.
 * Color edits are written straight into the trace and then redrawn.
 */
namespace PELTELOR.ElreVia.Trace {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.FPlot;
	using PELTELOR.ElreVia.TraceObject;

	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_dlg_trace_display_settings.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core.TraceEditor.Editor.chm::/trace_edit_appearance.htm")]
	public class EditAppearanceDialog : System.Windows.Forms.Form {
		private System.Windows.Forms.Label		_divider;
		private System.Windows.Forms.Button		OK;
		private System.Windows.Forms.Button		Cancel;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker	_backColorPicker;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker	_backSelectionColorPicker;
		private System.Windows.Forms.Label		_backColorLabel;
		private System.Windows.Forms.Label		_backSelectionColorLabel;
		private TraceRec _tr;
		/// <summary>
		/// True only while InitDialog runs; the color handlers check it and skip writing values
		/// that InitDialog is itself setting.
		/// </summary>
		private bool _bInInit;
		private FixedScaler _scaler;
		/// <summary>
		/// Time and Y errors are tracked apart so clearing one axis's error cannot re-enable OK
		/// while the other still has one.
		/// </summary>
		private bool m_bConfigErrorTime;
		private bool m_bConfigErrorY;
		private System.Windows.Forms.Button _buttonReset;
		private System.Windows.Forms.Button _btUseAsDefault;
		private System.Windows.Forms.TabPage _yAxisTabPage;
		private System.Windows.Forms.TabPage _xaxisTabPage;
		private System.Windows.Forms.TabControl _axisTabControl;
		private PELTELOR.ElreVia.FPlot.FPlotControl _fplotPreview;
		private System.Windows.Forms.Panel m_panelPreview;
		private AxisSettingsCtrl _avsT;
		private AxisSettingsCtrl _avsY;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public EditAppearanceDialog(TraceRec tr) {
			InitializeComponent();

			_tr = tr;
			_bInInit = false;
			// The scaler asks these four callbacks for intervals and spacing, so the preview
			// follows the current contents of _tr.Appearance.
			_scaler = new FixedScaler(GetTInterval, GetYInterval, GetTFixedSpacing, GetYFixedSpacing);
			_fplotPreview.ChangeScaler(_scaler);
			_fplotPreview.SetLeftBorder(45);
			m_bConfigErrorTime = false;
			m_bConfigErrorY = false;
			Text = Strings.EditAppearance;
		}
		
		/// <summary>
		/// Both modes scale the settings by 1000. With FixedScale, MinVal 2 and MaxVal 5 give
		/// [2000, 5000]; with MinVal 5 and MaxVal 3 the Max clamp gives [5000, 5000]. AutoOffset
		/// starts at 0, and a negative Range is clamped to zero length.
		/// </summary>
		private Interval GetTInterval(PlotAxis aT) {
			IAxisSettings ac = _tr.Appearance.TimeAxis;
			switch (ac.Mode) {
			case EAxisScaleMode.UserDefined:
			case EAxisScaleMode.FixedScale:
				return new Interval(ac.MinVal * 1000, Math.Max(ac.MinVal, ac.MaxVal) * 1000);
			case EAxisScaleMode.AutoOffset:
				return new Interval(0, Math.Max(0, ac.Range) * 1000);
			default:
				Debug.Fail("Internal error");
				return Interval.Identity();
			}
		}
		/// <summary>
		/// Y values are used unscaled, with the same clamp so the upper bound never falls below
		/// MinVal.
		/// </summary>
		private Interval GetYInterval(PlotAxis aY) {
			IAxisSettings ac = _tr.Appearance.YAxisCommon;
			return new Interval(ac.MinVal, Math.Max(ac.MinVal, ac.MaxVal));
		}
		private bool GetTFixedSpacing(PlotAxis aT) {
			return HasFixedSpacing((IAxisSettings2)_tr.Appearance.TimeAxis);
		}
		private bool GetYFixedSpacing(PlotAxis aT) {
			return HasFixedSpacing((IAxisSettings2)_tr.Appearance.YAxisCommon);
		}

		private static bool HasFixedSpacing(IAxisSettings2 ac) {
			return HasFixedSpacing(ac.Mode, ac.TickMarkFixedSpacing);
		}

		/// <summary>
		/// UserDefined never uses fixed spacing, while AutoOffset and FixedScale follow the flag.
		/// Any other mode asserts in debug builds and returns false.
		/// </summary>
		public static bool HasFixedSpacing(EAxisScaleMode eAxisScaleMode, bool bTickMarkFixedSpacing) {
			switch (eAxisScaleMode) {
				case EAxisScaleMode.UserDefined :
					return false;
				case EAxisScaleMode.AutoOffset :
				case EAxisScaleMode.FixedScale :
					return bTickMarkFixedSpacing;
				default :
					Debug.Fail("Internal error");
					return false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditAppearanceDialog));
			this._divider = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this._backColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._backSelectionColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
			this._backColorLabel = new System.Windows.Forms.Label();
			this._backSelectionColorLabel = new System.Windows.Forms.Label();
			this._buttonReset = new System.Windows.Forms.Button();
			this._btUseAsDefault = new System.Windows.Forms.Button();
			this._yAxisTabPage = new System.Windows.Forms.TabPage();
			this._avsY = new PELTELOR.ElreVia.Trace.AxisSettingsCtrl();
			this._xaxisTabPage = new System.Windows.Forms.TabPage();
			this._avsT = new PELTELOR.ElreVia.Trace.AxisSettingsCtrl();
			this._axisTabControl = new System.Windows.Forms.TabControl();
			this._fplotPreview = new PELTELOR.ElreVia.FPlot.FPlotControl();
			this.m_panelPreview = new System.Windows.Forms.Panel();
			this._yAxisTabPage.SuspendLayout();
			this._xaxisTabPage.SuspendLayout();
			this._axisTabControl.SuspendLayout();
			this.m_panelPreview.SuspendLayout();
			this.SuspendLayout();
			// 
			// _divider
			// 
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._divider, "_divider");
			this._divider.Name = "_divider";
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.OK, "OK");
			this.OK.Name = "OK";
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.Cancel, "Cancel");
			this.Cancel.Name = "Cancel";
			// 
			// _backColorPicker
			// 
			this._backColorPicker.Color = System.Drawing.Color.White;
			resources.ApplyResources(this._backColorPicker, "_backColorPicker");
			this._backColorPicker.Name = "_backColorPicker";
			this._backColorPicker.SelectedNamedColor = null;
			this._backColorPicker.SelectedColorChanged += new System.EventHandler(this._backColorPicker_SelectedColorChanged);
			// 
			// _backSelectionColorPicker
			// 
			this._backSelectionColorPicker.Color = System.Drawing.Color.Beige;
			resources.ApplyResources(this._backSelectionColorPicker, "_backSelectionColorPicker");
			this._backSelectionColorPicker.Name = "_backSelectionColorPicker";
			this._backSelectionColorPicker.SelectedNamedColor = null;
			this._backSelectionColorPicker.SelectedColorChanged += new System.EventHandler(this._backSelectionColorPicker_SelectedColorChanged);
			// 
			// _backColorLabel
			// 
			resources.ApplyResources(this._backColorLabel, "_backColorLabel");
			this._backColorLabel.Name = "_backColorLabel";
			// 
			// _backSelectionColorLabel
			// 
			resources.ApplyResources(this._backSelectionColorLabel, "_backSelectionColorLabel");
			this._backSelectionColorLabel.Name = "_backSelectionColorLabel";
			// 
			// _buttonReset
			// 
			resources.ApplyResources(this._buttonReset, "_buttonReset");
			this._buttonReset.Name = "_buttonReset";
			this._buttonReset.Click += new System.EventHandler(this._buttonReset_Click);
			// 
			// _btUseAsDefault
			// 
			resources.ApplyResources(this._btUseAsDefault, "_btUseAsDefault");
			this._btUseAsDefault.Name = "_btUseAsDefault";
			this._btUseAsDefault.Click += new System.EventHandler(this._btUseAsDefault_Click);
			// 
			// _yAxisTabPage
			// 
			this._yAxisTabPage.Controls.Add(this._avsY);
			resources.ApplyResources(this._yAxisTabPage, "_yAxisTabPage");
			this._yAxisTabPage.Name = "_yAxisTabPage";
			this._yAxisTabPage.UseVisualStyleBackColor = true;
			// 
			// _avsY
			// 
			resources.ApplyResources(this._avsY, "_avsY");
			this._avsY.IsTimeAxis = false;
			this._avsY.Name = "_avsY";
			this._avsY.ConfigChanged += new System.EventHandler(this.OnAxisConfigChanged);
			this._avsY.ErrorSet += new System.EventHandler(this.OnYAxisConfigErrorSet);
			this._avsY.ErrorCleared += new System.EventHandler(this.OnYAxisConfigErrorCleared);
			// 
			// _xaxisTabPage
			// 
			this._xaxisTabPage.Controls.Add(this._avsT);
			resources.ApplyResources(this._xaxisTabPage, "_xaxisTabPage");
			this._xaxisTabPage.Name = "_xaxisTabPage";
			this._xaxisTabPage.UseVisualStyleBackColor = true;
			// 
			// _avsT
			// 
			resources.ApplyResources(this._avsT, "_avsT");
			this._avsT.IsTimeAxis = true;
			this._avsT.Name = "_avsT";
			this._avsT.ConfigChanged += new System.EventHandler(this.OnAxisConfigChanged);
			this._avsT.ErrorSet += new System.EventHandler(this.OnTimeAxisConfigErrorSet);
			this._avsT.ErrorCleared += new System.EventHandler(this.OnTimeAxisConfigErrorCleared);
			// 
			// _axisTabControl
			// 
			this._axisTabControl.Controls.Add(this._xaxisTabPage);
			this._axisTabControl.Controls.Add(this._yAxisTabPage);
			resources.ApplyResources(this._axisTabControl, "_axisTabControl");
			this._axisTabControl.Name = "_axisTabControl";
			this._axisTabControl.SelectedIndex = 2;
			// 
			// _fplotPreview
			// 
			resources.ApplyResources(this._fplotPreview, "_fplotPreview");
			this._fplotPreview.MultiChannel = false;
			this._fplotPreview.Name = "_fplotPreview";
			this._fplotPreview.TabStop = false;
			// 
			// m_panelPreview
			// 
			this.m_panelPreview.Controls.Add(this._fplotPreview);
			resources.ApplyResources(this.m_panelPreview, "m_panelPreview");
			this.m_panelPreview.Name = "m_panelPreview";
			// 
			// EditAppearanceDialog
			// 
			this.AcceptButton = this.OK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.Cancel;
			this.Controls.Add(this.m_panelPreview);
			this.Controls.Add(this._btUseAsDefault);
			this.Controls.Add(this._backSelectionColorLabel);
			this.Controls.Add(this._backColorLabel);
			this.Controls.Add(this._backSelectionColorPicker);
			this.Controls.Add(this._backColorPicker);
			this.Controls.Add(this._axisTabControl);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._buttonReset);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditAppearanceDialog";
			this.ShowInTaskbar = false;
			this._yAxisTabPage.ResumeLayout(false);
			this._xaxisTabPage.ResumeLayout(false);
			this._axisTabControl.ResumeLayout(false);
			this.m_panelPreview.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// The tab control passes through these indexes and ends on the first tab before
			// InitDialog fills the controls.
			_axisTabControl.SelectedIndex = 2;
			_axisTabControl.SelectedIndex = 1;
			_axisTabControl.SelectedIndex = 0;
			InitDialog();
		}

		/// <summary>
		/// The record resets its appearance first, and InitDialog then reloads every control so the
		/// dialog shows the reset values.
		/// </summary>
		private void _buttonReset_Click(object sender, System.EventArgs e) {
			_tr.Record.ResetAppearance();
			InitDialog();
		}

		/// <summary>
		/// Stores the current appearance as the default and informs the user; the dialog's controls
		/// are left unchanged.
		/// </summary>
		private void _btUseAsDefault_Click(object sender, System.EventArgs e) {
			_tr.Record.UseAsDefaultAppearance();
			APEnvironment.Engine.MessageService.Information(Strings.AppearanceSavedAsDefault);
		}
		
		private void InitDialog() {
			_bInInit = true;
			// The finally block clears _bInInit even if an Init call throws; otherwise later color
			// edits would be silently ignored.
			try {
				_avsT.Init(Fun.Tuple(new IAxisSettings2[] { (IAxisSettings2)_tr.Appearance.TimeAxis }), _tr.Record.bMicroSeconds);
				_avsY.Init(Fun.Tuple(new IAxisSettings2[] { (IAxisSettings2)_tr.Appearance.YAxisCommon }), _tr.Record.bMicroSeconds);
				_backColorPicker.Color = _tr.Appearance.Diagram.BgColor;
				_backSelectionColorPicker.Color = _tr.Appearance.Diagram.BgColorSel;
				ConfigurePreview();
			} finally {
				_bInInit = false;
			}
		}

		private void OnAxisConfigChanged(object sender, System.EventArgs args) {
			ConfigurePreview();
		}

		private void OnTimeAxisConfigErrorSet(object sender, System.EventArgs args) {
			m_bConfigErrorTime = true;
			OK.Enabled = false;
		}

		private void OnTimeAxisConfigErrorCleared(object sender, System.EventArgs args) {
			m_bConfigErrorTime = false;
			// OK is re-enabled only if the Y axis is also free of errors.
			OK.Enabled = !m_bConfigErrorTime && !m_bConfigErrorY;
		}

		private void OnYAxisConfigErrorSet(object sender, System.EventArgs args) {
			m_bConfigErrorY = true;
			OK.Enabled = false;
		}

		private void OnYAxisConfigErrorCleared(object sender, System.EventArgs args) {
			m_bConfigErrorY = false;
			OK.Enabled = !m_bConfigErrorTime && !m_bConfigErrorY;
		}

		/// <summary>
		/// BeginUpdate and EndUpdate bracket the three config changes so the preview applies them
		/// together; each config is taken fresh from the trace.
		/// </summary>
		private void ConfigurePreview() {
			_fplotPreview.BeginUpdate();
			_fplotPreview.SetCommonDiagramConfig(_tr.DiagramConfig);
			_fplotPreview.SetCommonXAxisConfig(_tr.TAxisConfig);
			_fplotPreview.SetCommonYAxisConfig(_tr.YAxisCommonConfig);
			_fplotPreview.EndUpdate();
		}

		private void _backSelectionColorPicker_SelectedColorChanged(object sender, System.EventArgs e) {
			// Skipped during InitDialog, when the picker is only being loaded from the trace.
			if (!_bInInit) {
				_tr.Appearance.Diagram.BgColorSel = _backSelectionColorPicker.Color;
				ConfigurePreview();
			}
		}
		
		private void _backColorPicker_SelectedColorChanged(object sender, System.EventArgs e) {
			if (!_bInInit) {
				_tr.Appearance.Diagram.BgColor = _backColorPicker.Color;
				ConfigurePreview();
			}
		}

	}

}
