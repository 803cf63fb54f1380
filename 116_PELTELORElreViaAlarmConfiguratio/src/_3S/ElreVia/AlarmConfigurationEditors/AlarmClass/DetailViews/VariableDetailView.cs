/*
 * Edits an assignment as two single-line IEC editors, a left-hand and a right-hand value,
 * separated by an operator label, with a caption label to their left. A private layout engine
 * splits the width left over by fixed, scaled columns equally between the two editors.
 * InitializeIntellisense gives each editor its own input-assistant categories and attaches the
 * handlers that report user edits to the IAlarmClassObjectEditorViewListener. LValueChanged and
 * RValueChanged write controller values back under the shared _bFromController flag so they are
 * not echoed.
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
	public class VariableDetailView : UserControl
	{
		private IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
		private bool                                _bFromController;

		private ToolTip     _toolTip;
		private Label       _lbVariable;
		private Label       _lbAssignOp;
		private SingleLineIECTextEditorControl _LValueControl;
		private SingleLineIECTextEditorControl _RValueControl;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Created lazily by the LayoutEngine property and reused, so
		/// ScalingMeasuringForm.ScalingFactors is read once per view.
		/// </summary>
		private VariableDetailViewLayoutEngine _layoutEngine;

		#region Constructor
		public VariableDetailView()
		{
			InitializeComponent();

		}

		#endregion

		#region Properties
				
		internal SingleLineIECTextEditorControl TextBoxLValue { 
			get { 
				return _LValueControl; 
			}
		}

		internal SingleLineIECTextEditorControl TextBoxRValue { 
			get { 
				return _RValueControl; 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableDetailView));
			this.components = new System.ComponentModel.Container();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._lbVariable = new System.Windows.Forms.Label();
			this._lbAssignOp = new System.Windows.Forms.Label();
			this._LValueControl = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
			this._RValueControl = new PELTELOR.ElreVia.AlarmConfigurationEditors.Common.SingleLineIECTextEditorControl();
			this.SuspendLayout();
			// 
			// _lbVariable
			// 
			resources.ApplyResources(this._lbVariable, "_lbVariable");
			this._lbVariable.Name = "_lbVariable";
			// 
			// _lbAssignOp
			// 
			resources.ApplyResources(this._lbAssignOp, "_lbAssignOp");
			this._lbAssignOp.Name = "_lbAssignOp";
			// 
			// _LValueControl
			// 
			resources.ApplyResources(this._LValueControl, "_LValueControl");
			this._LValueControl.Name = "_LValueControl";
			// 
			// _RValueControl
			// 
			resources.ApplyResources(this._RValueControl, "_RValueControl");
			this._RValueControl.Name = "_RValueControl";
			// 
			// VariableDetailView
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._RValueControl);
			this.Controls.Add(this._LValueControl);
			this.Controls.Add(this._lbAssignOp);
			this.Controls.Add(this._lbVariable);
			this.Name = "VariableDetailView";
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		/// <summary>
		/// Both editors share the project, application object and intellisense categories but take
		/// separate input-assistant category lists; the handlers are attached only after both
		/// editors are initialized.
		/// </summary>
		internal void InitializeIntellisense(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategoriesLValue, IInputAssistantCategory[] inputAssistantCategoriesRValue, IInputAssistantCategory[] intellisenseCategories, IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
		{
			_LValueControl.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategoriesLValue, intellisenseCategories, alarmObjectEditorModelListener);
			_RValueControl.InitializeIntellisense(iProjectHandle, applObjectGuid, inputAssistantCategoriesRValue, intellisenseCategories, alarmObjectEditorModelListener);
			_LValueControl.AttachEventHandler(new EventHandler(_tbLValue_TextChanged));
			_RValueControl.AttachEventHandler(new EventHandler(_tbRValue_TextChanged));
		}

		private void _tbLValue_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
				_alarmClassObjectEditorViewListener.LValueChanged(_LValueControl.Text);
		}

		private void _tbRValue_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
				_alarmClassObjectEditorViewListener.RValueChanged(_RValueControl.Text);
		}


		internal void LValueChanged(string stLValue)
		{
			// Raise the flag before assigning so a change notification fired by the assignment is
			// not forwarded; finally lowers it even if the setter throws.
			_bFromController = true;
			try
			{
				_LValueControl.Text = stLValue;
			}
			finally
			{
				_bFromController = false;
			}
		}

		internal void RValueChanged(string stRValue)
		{
			_bFromController = true;
			try
			{
				_RValueControl.Text = stRValue;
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
			// Replaces the default anchor-and-dock layout of the children with the engine below,
			// which places the editors and the operator label.
			get
			{
				if (_layoutEngine == null)
				{
					_layoutEngine = new VariableDetailViewLayoutEngine();
				}
				return _layoutEngine;
			}
		}
		#endregion

		#region Klasse VariableDetailViewLayoutEngine
		/// <summary>
		/// LayoutEngine zum Steuern des custom layouts des VariableDetailView 
		/// </summary>
		private class VariableDetailViewLayoutEngine : LayoutEngine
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
            internal VariableDetailViewLayoutEngine()
            {
                // The factors are captured once here; a later change of
                // ScalingMeasuringForm.ScalingFactors does not reach an existing engine.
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
				// The cast truncates, e.g. 60 at 1.25 gives exactly 75 but 5 gives 6.25 and
				// becomes 6.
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
				VariableDetailView view = (VariableDetailView) container;
				// The left 60 px column is reserved for _lbVariable, which this engine never moves
				// or resizes, so it keeps its bounds from resources.
				int iVarNameColumnWidth = ScaleHorizontally(60); 
				int iGapBetweenColumns = ScaleHorizontally(5);
				int iControlMarginRight = ScaleHorizontally(5);
				int iAssignOpWidth = ScaleHorizontally(20);
				// At scale 1.0 the subtracted gap term is 2 * 5 = 10, so a 400 px view gives (400
				// - 60 - 5 - 20 - 10) / 2 = 152 px per editor after integer division drops the
				// half pixel.
				int iSingleLineWidth = (view.Width - iVarNameColumnWidth - iControlMarginRight - iAssignOpWidth - ScaleHorizontally(2) * iGapBetweenColumns)/2;
				int iXPosition = iVarNameColumnWidth;
				// Each rectangle starts from the control's current bounds, so Y positions come
				// from resources; only X, width and, for the editors, height are set.
				Rectangle layoutRectangle = view._LValueControl.Bounds;
				layoutRectangle.Width = iSingleLineWidth;
				layoutRectangle.X = iXPosition;
				layoutRectangle.Height = ScaleVertically(25);
                view._LValueControl.SetBounds(layoutRectangle);

				// Continuing the 400 px example: the operator label goes at X = 60 + 152 + 5 = 217
				// with width 20.
				iXPosition = iXPosition + iSingleLineWidth + iGapBetweenColumns;
				layoutRectangle = view._lbAssignOp.Bounds;
				layoutRectangle.Width = iAssignOpWidth;
				layoutRectangle.X = iXPosition;
				view._lbAssignOp.Bounds = layoutRectangle;

				// The right-hand editor then starts at 217 + 20 + 5 = 242 and ends at 394, leaving
				// the 5 px margin plus the pixel lost to rounding.
				iXPosition = iXPosition + iAssignOpWidth + iGapBetweenColumns;
				layoutRectangle = view._RValueControl.Bounds;
				layoutRectangle.Width = iSingleLineWidth;
				layoutRectangle.X = iXPosition;
				layoutRectangle.Height = ScaleVertically(25);
                view._RValueControl.SetBounds(layoutRectangle);

                // False means the parent is not asked to redo its own layout.
                return false;
			}
			#endregion
		}
		#endregion
	}
}
