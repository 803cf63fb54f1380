/*
 * Detail panel for a digital alarm observation: an observed expression box, a comparison operator
 * list and a compare-with box in one row. User edits go to the view listener tagged as Digital,
 * while the controller pushes values back through the internal setters, which raise
 * _bFromController so those values are not echoed to the listener. Text edits are reported only
 * after InitializeIntellisenseDigitalObservation has attached the handlers, and the listener must
 * be set before any user edit because the handlers call it directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews
{
	internal sealed class DigitalDetailView : UserControl
	{
		private IAlarmGroupObjectEditorViewListener _alarmGroupObjectEditorViewListener;
		/// <summary>
		/// True only while a controller-driven setter runs; every change handler checks it so that
		/// programmatic updates are not reported as user edits.
		/// </summary>
		private bool _bFromController;
		private ToolTip _toolTip;
		private Common.SingleLineIECTextEditorControl _tbExpression;
		private Label _lbExpression;
		private ComboBox _cmbOperator;
		private Common.SingleLineIECTextEditorControl _tbCompareWith;
    private System.ComponentModel.IContainer components = null;

		public DigitalDetailView()
		{
			InitializeComponent();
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

		/// <summary>
		/// Receives the user's edits; must be assigned before any change handler can fire.
		/// </summary>
		internal IAlarmGroupObjectEditorViewListener AlarmGroupObjectEditorViewListener
		{
			set { _alarmGroupObjectEditorViewListener = value; }
		}

		/// <summary>
		/// Only the operator list's selection event is wired here; the two text boxes report
		/// changes through handlers attached later in InitializeIntellisenseDigitalObservation.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalDetailView));
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._lbExpression = new System.Windows.Forms.Label();
			this._cmbOperator = new System.Windows.Forms.ComboBox();
			this._tbCompareWith = new Common.SingleLineIECTextEditorControl();
			this._tbExpression = new Common.SingleLineIECTextEditorControl();
			this.SuspendLayout();
			// 
			// _lbExpression
			// 
			resources.ApplyResources(this._lbExpression, "_lbExpression");
			this._lbExpression.Name = "_lbExpression";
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
			// _tbExpression
			// 
			resources.ApplyResources(this._tbExpression, "_tbExpression");
			this._tbExpression.Name = "_tbExpression";
			this._tbExpression.Layout += new System.Windows.Forms.LayoutEventHandler(this._tbExpression_Layout);
			// 
			// DigitalDetailView
			// 
			this.Controls.Add(this._tbCompareWith);
			this.Controls.Add(this._cmbOperator);
			this.Controls.Add(this._lbExpression);
			this.Controls.Add(this._tbExpression);
			resources.ApplyResources(this, "$this");
			this.Name = "DigitalDetailView";
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.DigitalDetailView_Layout);
			this.Resize += new System.EventHandler(this.DigitalDetailView_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Custom code

		private void _tbExpression_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmGroupObjectEditorViewListener.ObservedExpressionChanged(ObservationType.Digital, _tbExpression.Text);
			}
		}

		private void _cmbOperator_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				OperatorAdapter selOp = (OperatorAdapter)_cmbOperator.SelectedItem;
				_alarmGroupObjectEditorViewListener.CompareOperatorChanged(ObservationType.Digital, selOp);
			}
		}

		private void _tbCompareWith_TextChanged(object sender, System.EventArgs e)
		{
			if (!_bFromController)
			{
				_alarmGroupObjectEditorViewListener.CompareExpressionChanged(ObservationType.Digital, _tbCompareWith.Text);
			}
		}

		/// <summary>
		/// Both text boxes share the same project handle, application guid, categories and model
		/// listener; only after that setup are their text change handlers attached.
		/// </summary>
		internal void InitializeIntellisenseDigitalObservation(int iProjectHandle, Guid applObjectGuid, InputAssistant.IInputAssistantCategory[] inputAssistantCategories, InputAssistant.IInputAssistantCategory[] intellisenseCategories, Common.IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
		{
			_tbExpression.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
			_tbCompareWith.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
			_tbExpression.AttachEventHandler(new System.EventHandler(_tbExpression_TextChanged));
			_tbCompareWith.AttachEventHandler(new System.EventHandler(_tbCompareWith_TextChanged));
		}

		/// <summary>
		/// Rebuilds the list from scratch, leaving it empty for null; the flag hides selection
		/// changes caused by clearing, and finally resets it even if adding throws.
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

		/// <summary>
		/// The flag stops the SelectedIndexChanged this assignment raises from going back to the
		/// listener.
		/// </summary>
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

		private void DigitalDetailView_Resize(object sender, System.EventArgs e)
		{
		}

		private void _tbExpression_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
		}

		private void DigitalDetailView_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
		}

		#region Layout

		private DigitalDetailViewLayoutEngine _layoutEngine;

		/// <summary>
		/// Created on first request and reused, so WinForms lays this control out with the engine
		/// below instead of the default one.
		/// </summary>
		public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
		{
			get
			{
				if (_layoutEngine == null)
				{
					_layoutEngine = new DigitalDetailViewLayoutEngine();
				}
				return _layoutEngine;
			}
		}


		private class DigitalDetailViewLayoutEngine : LayoutEngine
		{
			/// <summary>
			/// Places the three controls left to right from LabelWidth, keeping each one's designer
			/// Y; both text boxes get the same computed width and fixed height. With LabelWidth
			/// 100, text width 150, filler 5 and combo width 80, the expression box starts at 100,
			/// the operator at 255 and the compare box at 340. Returning false tells WinForms the
			/// container's own bounds did not change.
			/// </summary>
			public override bool Layout(
			  object container,
			  LayoutEventArgs layoutEventArgs)
			{
				DigitalDetailView detailView = (DigitalDetailView)container;

				int iDetailViewAvailableWidth = DetailViewLayoutCommon.GetDigitalViewTextBoxWidth(DetailViewLayoutCommon.GetAvailableWidth(detailView.Width));
				int offsetX = DetailViewLayoutCommon.LabelWidth;

				// observed value
				Rectangle r = detailView._tbExpression.Bounds;
				r.Width = iDetailViewAvailableWidth;
				r.X = offsetX;
				r.Height = DetailViewLayoutCommon.TextboxHeight;

				detailView._tbExpression.SetBounds(r);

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
