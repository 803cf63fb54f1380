/*
 * Detail panel for a numeric observation with hysteresis: observed expression, hysteresis
 * expression, comparison operator and compare-with expression. It mirrors the digital panel,
 * except that the observation type sent with each change comes from the ObservationType setter
 * instead of being fixed, and a fourth box reports hysteresis changes. Controller-pushed values go
 * through setters that raise _bFromController so they are not echoed back.
 * InitializeIntellisenseNumericObservation attaches the text handlers, and the listener and
 * observation type should be set before any user edit.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews
{
	internal sealed class HysteresisDetailView : UserControl
	{
		private IAlarmGroupObjectEditorViewListener _alarmGroupObjectEditorViewListener;
		/// <summary>
		/// Raised only during controller-driven setters; each change handler skips reporting while
		/// it is true.
		/// </summary>
		private bool _bFromController;
		/// <summary>
		/// Sent with every change report; if never set it keeps the enum's default value.
		/// </summary>
		private ObservationType _observationType;
		private ToolTip _toolTip;
		private Common.SingleLineIECTextEditorControl _tbExpression;
		private Label _lbExpression;
		private Label _lbHysteresis;
		private ComboBox _cmbOperator;
		private Common.SingleLineIECTextEditorControl _tbCompareWith;
		private Common.SingleLineIECTextEditorControl _tbHysteresis;

		private System.ComponentModel.IContainer components = null;

		public HysteresisDetailView()
		{
			InitializeComponent();
		}

		internal ObservationType ObservationType
		{
			set { _observationType = value; }
		}

		internal Common.SingleLineIECTextEditorControl TextBoxExpression
		{
			get { return _tbExpression; }
		}

		internal Common.SingleLineIECTextEditorControl TextBoxExpressionToCompareWith
		{
			get { return _tbCompareWith; }
		}

		internal Control ComboBoxOperator
		{
			get { return _cmbOperator; }
		}

		internal Common.SingleLineIECTextEditorControl TextBoxHysteresis
		{
			get { return _tbHysteresis; }
		}


		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		internal IAlarmGroupObjectEditorViewListener AlarmGroupObjectEditorViewListener
		{
			set { _alarmGroupObjectEditorViewListener = value; }
		}

		/// <summary>
		/// Only the operator list's selection event is wired here; the three text boxes report
		/// edits through handlers attached in InitializeIntellisenseNumericObservation.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();

			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HysteresisDetailView));
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._tbExpression = new Common.SingleLineIECTextEditorControl();
			this._lbExpression = new System.Windows.Forms.Label();
			this._lbHysteresis = new System.Windows.Forms.Label();
			this._cmbOperator = new System.Windows.Forms.ComboBox();
			this._tbCompareWith = new Common.SingleLineIECTextEditorControl();
			this._tbHysteresis = new Common.SingleLineIECTextEditorControl();
			this.SuspendLayout();
			// 
			// _tbExpression
			// 
			resources.ApplyResources(this._tbExpression, "_tbExpression");
			this._tbExpression.Name = "_tbExpression";
			// 
			// _lbExpression
			// 
			resources.ApplyResources(this._lbExpression, "_lbExpression");
			this._lbExpression.Name = "_lbExpression";
			//
			// _lbHysteresis
			//
			resources.ApplyResources(this._lbHysteresis, "_lbHysteresis");
			this._lbHysteresis.Name = "_lbHysteresis";
			// 
			// _cmbOperator
			// 
			this._cmbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbOperator.FormattingEnabled = true;
			resources.ApplyResources(this._cmbOperator, "_cmbOperator");
			this._cmbOperator.Name = "_cmbOperator";
			this._cmbOperator.SelectedIndexChanged += new System.EventHandler(this._cmbOperator_SelectedIndexChanged);
			// 
			// _tbCompareWith
			// 
			resources.ApplyResources(this._tbCompareWith, "_tbCompareWith");
			this._tbCompareWith.Name = "_tbCompareWith";
			//
			// _tbHysteresis
			//
			resources.ApplyResources(this._tbHysteresis, "_tbHysteresis");
			this._tbHysteresis.Name = "_tbHysteresis";
			//
			// HysteresisDetailView
			//
			this.Controls.Add(this._tbHysteresis);
			this.Controls.Add(this._tbCompareWith);
			this.Controls.Add(this._cmbOperator);
			this.Controls.Add(this._lbHysteresis);
			this.Controls.Add(this._lbExpression);
			this.Controls.Add(this._tbExpression);
			resources.ApplyResources(this, "$this");
			this.Name = "HysteresisDetailView";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Custom code

		private void _tbExpression_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmGroupObjectEditorViewListener.ObservedExpressionChanged(_observationType, _tbExpression.Text);
			}
		}

		private void _cmbOperator_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				OperatorAdapter selOp = (OperatorAdapter)_cmbOperator.SelectedItem;
				_alarmGroupObjectEditorViewListener.CompareOperatorChanged(_observationType, selOp);
			}
		}

		private void _tbCompareWith_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmGroupObjectEditorViewListener.CompareExpressionChanged(_observationType, _tbCompareWith.Text);
			}
		}

		/// <summary>
		/// Reports the hysteresis text together with the observation type set on this panel.
		/// </summary>
		private void _tbHysteresis_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmGroupObjectEditorViewListener.HysteresisExpressionChanged(_observationType, _tbHysteresis.Text);
			}
		}

		/// <summary>
		/// All three boxes share one project, application, category and model-listener setup; their
		/// text change handlers are attached only after that.
		/// </summary>
		internal void InitializeIntellisenseNumericObservation(int iProjectHandle, Guid applObjectGuid, InputAssistant.IInputAssistantCategory[] inputAssistantCategories, InputAssistant.IInputAssistantCategory[] intellisenseCategories, Common.IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
		{
			_tbExpression.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
			_tbCompareWith.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
			_tbHysteresis.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
			_tbExpression.AttachEventHandler(new System.EventHandler(_tbExpression_TextChanged));
			_tbCompareWith.AttachEventHandler(new System.EventHandler(_tbCompareWith_TextChanged));
			_tbHysteresis.AttachEventHandler(new System.EventHandler(_tbHysteresis_TextChanged));
		}

		/// <summary>
		/// Clears and refills the operator list, leaving it empty for null; the flag masks
		/// selection changes caused by clearing and is reset in finally even if an add throws.
		/// </summary>
		internal void SetSupportedOperators(OperatorAdapter[] operatorAdapter)
		{
			_bFromController = true;
			try
			{
				_cmbOperator.Items.Clear();
				if (operatorAdapter != null)
				{
					for (int i = 0; i < operatorAdapter.Length; i++)
					{
						_cmbOperator.Items.Add(operatorAdapter[i]);
					}
				}
			}
			finally
			{
				_bFromController = false;
			}
		}

		internal void ObservedExpressionChanged(string stExpression)
		{
			_bFromController = true;
			try
			{
				_tbExpression.Text = stExpression;
			}
			finally
			{
				_bFromController = false;
			}
		}

		internal void SetOperator(OperatorAdapter operatorAdapter)
		{
			_bFromController = true;
			try
			{
				_cmbOperator.SelectedItem = operatorAdapter;
			}
			finally
			{
				_bFromController = false;
			}
		}

		internal void CompareExpressionChanged(string stExpression)
		{
			_bFromController = true;
			try
			{
				_tbCompareWith.Text = stExpression;
			}
			finally
			{
				_bFromController = false;
			}
		}

		/// <summary>
		/// Writes the hysteresis text pushed by the controller while the flag stops the box from
		/// reporting it back.
		/// </summary>
		internal void HysteresisExpressionChanged(string stExpression)
		{
			_bFromController = true;
			try
			{
				_tbHysteresis.Text = stExpression;
			}
			finally
			{
				_bFromController = false;
			}
		}


		#region Layout

		private HysteresisDetailViewLayoutEngine _layoutEngine;

		/// <summary>
		/// Lazily creates one engine per control and returns it on every request, replacing the
		/// default WinForms layout.
		/// </summary>
		public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
		{
			get
			{
				if (_layoutEngine == null)
				{
					_layoutEngine = new HysteresisDetailViewLayoutEngine();
				}
				return _layoutEngine;
			}
		}

		private class HysteresisDetailViewLayoutEngine : LayoutEngine
		{
			/// <summary>
			/// The hysteresis box gets the same X and width as the expression box, keeping its own
			/// designer Y, so the two stack in one column; the operator and compare box follow to
			/// the right. With LabelWidth 100, text width 150, filler 5 and combo width 80:
			/// expression and hysteresis at 100, operator at 255, compare box at 340. The width
			/// comes from the same digital text-box helper the digital panel uses.
			/// </summary>
			public override bool Layout(
			  object container,
			  LayoutEventArgs layoutEventArgs)
			{
				HysteresisDetailView detailView = (HysteresisDetailView)container;

				int iDetailViewAvailableWidth = DetailViewLayoutCommon.GetDigitalViewTextBoxWidth(DetailViewLayoutCommon.GetAvailableWidth(detailView.Width));
				int offsetX = DetailViewLayoutCommon.LabelWidth;

				// observed value
				Rectangle r = detailView._tbExpression.Bounds;
				r.Width = iDetailViewAvailableWidth;
				r.X = offsetX;
				r.Height = DetailViewLayoutCommon.TextboxHeight;

				detailView._tbExpression.SetBounds(r);

				// hysteresis
				r = detailView._tbHysteresis.Bounds;
				r.Width = iDetailViewAvailableWidth;
				r.X = offsetX;
				r.Height = DetailViewLayoutCommon.TextboxHeight;

				detailView._tbHysteresis.SetBounds(r);

				// Only one text-box width is added here, because the hysteresis box shares the
				// expression box's column.
				offsetX += iDetailViewAvailableWidth + DetailViewLayoutCommon.FillerWidth;

				// operator
				r = detailView._cmbOperator.Bounds;
				r.Width = DetailViewLayoutCommon.ComboboxWidth;
				r.X = offsetX;
				detailView._cmbOperator.Bounds = r;

				offsetX += DetailViewLayoutCommon.ComboboxWidth + DetailViewLayoutCommon.FillerWidth;

				// compare value
				r = detailView._tbCompareWith.Bounds;
				r.Width = iDetailViewAvailableWidth;
				r.X = offsetX;
				r.Height = DetailViewLayoutCommon.TextboxHeight;

				detailView._tbCompareWith.SetBounds(r);

				// Return True if the control's bounding rectangle is changed as a result of this layout.
				return false;
			}
		}

		#endregion
		#endregion
	}
}
