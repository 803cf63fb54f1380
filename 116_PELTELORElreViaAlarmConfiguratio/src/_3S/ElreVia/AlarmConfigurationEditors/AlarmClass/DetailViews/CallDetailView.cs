/*
 * Hosts a single-line IEC editor for a function block instance, a label sized to its text, and a
 * group box holding a parameter table, all placed by a private engine that scales fixed pixel
 * offsets. User edits reach the IAlarmClassObjectEditorViewListener through
 * _tbFbInstance_TextChanged. The controller pushes values back through
 * FunctionblockInstanceChanged, under the shared _bFromController flag so those pushes are not
 * reported back. InitializeIntellisense attaches the text handler, so edits are reported only
 * after it runs. Errors appear on the group box through an ErrorProvider.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.InputAssistant;
using System.ComponentModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews
{
	public class CallDetailView : UserControl
	{
		private IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
		/// <summary>
		/// True only while a controller-driven assignment is in progress; change notifications seen
		/// in that window are not forwarded to the listener.
		/// </summary>
		private bool                                _bFromController;

		private ToolTip     _toolTip;
		private Label       _lbFbInstance;
		private GroupBox    _gbAdditionalParameter;
		private ColumnWidthPreservingTreeTable _tblAdditionalParameter;
		private SingleLineIECTextEditorControl _fbInstanceControl;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ErrorProvider _errorProvider;

        /// <summary>
        /// Created lazily by the LayoutEngine property and then reused, so the scale factors are
        /// read once per view.
        /// </summary>
        private CallDetailViewLayoutEngine _layoutEngine;

		#region Constructor
		public CallDetailView()
		{
			InitializeComponent();

		}

		#endregion

		#region Properties

		internal SingleLineIECTextEditorControl TextBoxFBInstance { 
			get { 
				return _fbInstanceControl; 
			}
		}

		internal GroupBox GroupBox { 
			get { 
				return _gbAdditionalParameter; 
			}
		}

		internal ColumnWidthPreservingTreeTable TableAdditionalParameter { 
			get { 
				return _tblAdditionalParameter; 
			}
		}

		#endregion

		#region Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		#endregion

		#region overrides

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#endregion

		#region Accessible Properties

		/// <summary>
		/// Write-only; must be set before the user types, because the text handler calls it with no
		/// null check.
		/// </summary>
		internal IAlarmClassObjectEditorViewListener AlarmClassObjectEditorViewListener
		{
			set { _alarmClassObjectEditorViewListener = value; }
		}

		#endregion Accessible Properties

		#region Implementation

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallDetailView));
			this.components = new System.ComponentModel.Container();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._lbFbInstance = new System.Windows.Forms.Label();
			this._gbAdditionalParameter = new System.Windows.Forms.GroupBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._fbInstanceControl = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
			this._tblAdditionalParameter = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.ColumnWidthPreservingTreeTable();
			this._gbAdditionalParameter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _lbFbInstance
			// 
			resources.ApplyResources(this._lbFbInstance, "_lbFbInstance");
			this._lbFbInstance.Name = "_lbFbInstance";
			// 
			// _gbAdditionalParameter
			// 
			resources.ApplyResources(this._gbAdditionalParameter, "_gbAdditionalParameter");
			this._gbAdditionalParameter.Controls.Add(this._tblAdditionalParameter);
			this._errorProvider.SetIconAlignment(this._gbAdditionalParameter, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_gbAdditionalParameter.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._gbAdditionalParameter, ((int)(resources.GetObject("_gbAdditionalParameter.IconPadding"))));
			this._gbAdditionalParameter.Name = "_gbAdditionalParameter";
			this._gbAdditionalParameter.TabStop = false;
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _fbInstanceControl
			// 
			resources.ApplyResources(this._fbInstanceControl, "_fbInstanceControl");
			this._fbInstanceControl.Name = "_fbInstanceControl";
			// 
			// _tblAdditionalParameter
			// 
			resources.ApplyResources(this._tblAdditionalParameter, "_tblAdditionalParameter");
			this._tblAdditionalParameter.BackColor = System.Drawing.SystemColors.Window;
			this._tblAdditionalParameter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tblAdditionalParameter.DoNotShrinkColumnsAutomatically = false;
			this._tblAdditionalParameter.ForceFocusOnClick = false;
			this._tblAdditionalParameter.GridLines = true;
			this._tblAdditionalParameter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._tblAdditionalParameter.HideSelection = false;
			this._tblAdditionalParameter.ImmediateEdit = true;
			this._tblAdditionalParameter.Indent = 20;
			this._tblAdditionalParameter.KeepColumnWidthsAdjusted = true;
			this._tblAdditionalParameter.Model = null;
			this._tblAdditionalParameter.MultiSelect = true;
			this._tblAdditionalParameter.Name = "_tblAdditionalParameter";
			this._tblAdditionalParameter.OpenEditOnDblClk = true;
			this._tblAdditionalParameter.ReadOnly = false;
			this._tblAdditionalParameter.Scrollable = true;
			this._tblAdditionalParameter.ShowLines = false;
			this._tblAdditionalParameter.ShowPlusMinus = false;
			this._tblAdditionalParameter.ShowRootLines = false;
			// 
			// CallDetailView
			// 
			this.Controls.Add(this._fbInstanceControl);
			this.Controls.Add(this._gbAdditionalParameter);
			this.Controls.Add(this._lbFbInstance);
			resources.ApplyResources(this, "$this");
			this.Name = "CallDetailView";
			this._gbAdditionalParameter.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Forwards the project context and category lists to the editor, then attaches the change
		/// handler; until this runs, user edits in the instance field are not reported to the
		/// listener.
		/// </summary>
		internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intellisenseCategories, IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
		{
			_fbInstanceControl.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategories, intellisenseCategories, alarmObjectEditorModelListener);
			_fbInstanceControl.AttachEventHandler(new EventHandler(_tbFbInstance_TextChanged));
		}

		/// <summary>
		/// Shows stErrMsg as an error icon beside the parameter group box, placed by the alignment
		/// and padding read from resources; per ErrorProvider behaviour an empty string removes the
		/// icon.
		/// </summary>
		internal void InvalidPOUType(string stErrMsg)
		{
			_errorProvider.SetError(_gbAdditionalParameter, stErrMsg);
		}

		private void _tbFbInstance_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
				_alarmClassObjectEditorViewListener.FunctionblockInstanceChanged(_fbInstanceControl.Text);
		}

		internal void FunctionblockInstanceChanged(string stFunctionblockInstance)
		{
			// Raise the flag before assigning so that a change notification fired by the
			// assignment is ignored; finally lowers it even if the setter throws, so later user
			// edits are still reported.
			_bFromController = true;
			try
			{
				_fbInstanceControl.Text = stFunctionblockInstance;
			}
			finally
			{
				_bFromController = false;
			}
		}

		#endregion

		#region LayoutEngine für custom layouting
		/// <summary>
		/// Layout einleiten
		/// </summary>
		public override LayoutEngine LayoutEngine
		{
			// Replaces the default anchor-and-dock layout of this view's children with the custom
			// engine below.
			get
			{
				if (_layoutEngine == null)
				{
					_layoutEngine = new CallDetailViewLayoutEngine();
				}
				return _layoutEngine;
			}
		}
		#endregion

		#region Klasse CallDetailViewLayoutEngine
		/// <summary>
		/// LayoutEngine zum Steuern des custom layouts des CallDetailView 
		/// </summary>
		private class CallDetailViewLayoutEngine : LayoutEngine
		{
			#region Felder
			/// <summary>
			/// Horizontaler Skalierungsfaktor
			/// </summary>
			private float _fScaleFactorX;
			/// <summary>
			/// Veritaler Skalierungsfaktor
			/// </summary>
			private float _fScaleFactorY;
			#endregion

            #region Konstruktor

            /// <summary>
            /// Konstruktor
            /// </summary>
            internal CallDetailViewLayoutEngine()
            {
                SizeF scaleFactor = ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = scaleFactor.Width;
                _fScaleFactorY = scaleFactor.Height;
            }
            #endregion

            #region Übersteuerungsmethoden
            /// <summary>
			/// Skaliert Pixelangabe für Horizontale Skalierung
			/// </summary>
			/// <param name="iWidth">Pixelangabe</param>
			private int ScaleHorizontally(int iWidth)
			{
				// The cast truncates toward zero, e.g. 15 at a factor of 1.25 gives 18.75 and
				// becomes 18.
				return ((int)(iWidth * _fScaleFactorX));
			}
			/// <summary>
			/// Skaliert Pixelangabe für Veritkale Skalierung
			/// </summary>
			/// <param name="iHeight">Pixelangabe</param>
			private int ScaleVertically(int iHeight)
			{
				return ((int)(iHeight * _fScaleFactorY));
			}

			
			/// <summary>
			/// Wird aufgerufen wenn neu zu layoutende Komponenten hinzugefügt bzw. entfernt
			/// wurden oder bereits existierende Komponenten verschoben bzw. verkleinert /vergrößert
			/// werden.
			/// </summary>
			/// <param name="container">Control, welches als LayoutEngine gesetzt ist</param>
			/// <param name="layoutEventArgs">aktuelles layout Ereignis</param>
			public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
			{
				CallDetailView view = (CallDetailView) container;
				// The label width follows its measured text, so a longer caption pushes the editor
				// right and narrows it.
				int iFbInstanceLabelWidth = TextRenderer.MeasureText(view._lbFbInstance.Text, view._lbFbInstance.Font).Width;
				int iGapLabelToTextbox = ScaleHorizontally(15);
				int iLabelIndentLeft = 0;
				int iControlMarginRight = ScaleHorizontally(5);
				// Example at scale 1.0 with a 400 px wide view and an 80 px label: width = 400 - 0
				// - 5 - 80 - 15 = 300 and left = 95, so the editor ends 5 px short of the right
				// edge.
				int iFBInstanceControlWidth = view.Width - iLabelIndentLeft - iControlMarginRight - iFbInstanceLabelWidth - iGapLabelToTextbox;
				
				int iFBInstanceControlLeft = iLabelIndentLeft +  iFbInstanceLabelWidth + iGapLabelToTextbox;
				// Starting from the current bounds keeps the editor's Y position from resources;
				// only X, width and height are replaced.
				Rectangle layoutRectangle = view._fbInstanceControl.Bounds;
				layoutRectangle.Width = iFBInstanceControlWidth;
				layoutRectangle.X = iFBInstanceControlLeft;
				layoutRectangle.Height = ScaleVertically(25);
                view._fbInstanceControl.SetBounds(layoutRectangle);

				// The group box spans the full width minus the right margin and fills everything
				// below a scaled 40 px band, e.g. 395 x 260 px at Y 40 for a 400 x 300 view at
				// scale 1.0.
				layoutRectangle = view._gbAdditionalParameter.Bounds;
				layoutRectangle.Width = view.Width - iLabelIndentLeft - iControlMarginRight;
				layoutRectangle.X = iLabelIndentLeft;
				layoutRectangle.Y = ScaleVertically(40);
				layoutRectangle.Height = view.Height - ScaleVertically(40);
				view._gbAdditionalParameter.Bounds = layoutRectangle;

				layoutRectangle = view._lbFbInstance.Bounds;
				layoutRectangle.Width = iFbInstanceLabelWidth;
				view._lbFbInstance.Bounds = layoutRectangle;
				
				// Returning false tells the layout system the parent need not lay itself out
				// again.
				return false;
			}
			#endregion

		}
		#endregion


    }
}
