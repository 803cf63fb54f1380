/*
 * Edits an executable path and its parameter string in two text boxes wired in
 * InitializeComponent, each reporting user edits to the IAlarmClassObjectEditorViewListener. The
 * controller writes values back through ExecutableChanged and ParametersChanged, which raise the
 * shared _bFromController flag so the TextChanged events those writes cause are not echoed to the
 * listener. The browse button hands the view to the listener's SelectExecutable.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.InputAssistant;
using System.ComponentModel;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.DetailViews
{
	internal sealed class ExecuteDetailView : UserControl
	{
		private IAlarmClassObjectEditorViewListener _alarmClassObjectEditorViewListener;
		/// <summary>
		/// Raised only during a controller write; shared by both text boxes, so a write to either
		/// is never reported back.
		/// </summary>
		private bool                                _bFromController;

		private ToolTip     _toolTip;
		private Button      _btSelectExecutable;
		private Label       _lbExecutable;
		private TextBox     _tbExecutable;
		private Label       _lbParameter;
		private TextBox     _tbParameter;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;


		#region Constructor
		public ExecuteDetailView()
		{
			InitializeComponent();

		}

		#endregion

		#region Properties
				
		internal TextBox TextBoxExecutable { 
			get { 
				return _tbExecutable; 
			}
		}

		internal TextBox TextBoxParameter { 
			get { 
				return _tbParameter; 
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
		/// Must be set before the user types or clicks the button; the handlers call it without a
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteDetailView));
			this.components = new System.ComponentModel.Container();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._btSelectExecutable = new System.Windows.Forms.Button();
			this._lbExecutable = new System.Windows.Forms.Label();
			this._tbExecutable = new System.Windows.Forms.TextBox();
			this._lbParameter = new System.Windows.Forms.Label();
			this._tbParameter = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _btSelectExecutable
			// 
			resources.ApplyResources(this._btSelectExecutable, "_btSelectExecutable");
			this._btSelectExecutable.Name = "_btSelectExecutable";
			this._btSelectExecutable.UseVisualStyleBackColor = true;
			this._btSelectExecutable.Click += new System.EventHandler(this._btSelectExecutable_Click);
			// 
			// _lbExecutable
			// 
			resources.ApplyResources(this._lbExecutable, "_lbExecutable");
			this._lbExecutable.Name = "_lbExecutable";
			// 
			// _tbExecutable
			// 
			resources.ApplyResources(this._tbExecutable, "_tbExecutable");
			this._tbExecutable.Name = "_tbExecutable";
			this._tbExecutable.TextChanged += new System.EventHandler(this._tbExecutable_TextChanged);
			// 
			// _lbParameter
			// 
			resources.ApplyResources(this._lbParameter, "_lbParameter");
			this._lbParameter.Name = "_lbParameter";
			// 
			// _tbParameter
			// 
			resources.ApplyResources(this._tbParameter, "_tbParameter");
			this._tbParameter.Name = "_tbParameter";
			this._tbParameter.TextChanged += new System.EventHandler(this._tbParameter_TextChanged);
			// 
			// ExecuteDetailView
			// 
			this.Controls.Add(this._tbParameter);
			this.Controls.Add(this._lbParameter);
			this.Controls.Add(this._btSelectExecutable);
			this.Controls.Add(this._lbExecutable);
			this.Controls.Add(this._tbExecutable);
			resources.ApplyResources(this, "$this");
			this.Name = "ExecuteDetailView";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void _tbExecutable_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
				_alarmClassObjectEditorViewListener.ExecutableChanged(_tbExecutable.Text);
		}

		private void _tbParameter_TextChanged(object sender, System.EventArgs e)
		{
			if(!_bFromController)
				_alarmClassObjectEditorViewListener.ParametersChanged(_tbParameter.Text);
		}

		private void _btSelectExecutable_Click(object sender, System.EventArgs e)
		{
			// Changes no text itself; it only passes this view to the listener.
			_alarmClassObjectEditorViewListener.SelectExecutable(this);
		}

		internal void ExecutableChanged(string stExecutable)
		{
			// Setting TextBox.Text raises TextChanged when the value differs, so the flag must be
			// up first; finally clears it even if the assignment throws.
			_bFromController = true;
			try
			{
				_tbExecutable.Text = stExecutable;
			}
			finally
			{
				_bFromController = false;
			}
		}

		public void ParametersChanged(string stParameters)
		{
			_bFromController = true;
			try
			{
				_tbParameter.Text = stParameters;
			}
			finally
			{
				_bFromController = false;
			}
		}

		#endregion

	}
}
