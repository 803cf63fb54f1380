namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
	partial class CheckConstantPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckConstantPage));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._variableLabel = new System.Windows.Forms.Label();
			this._variableEditorPanel = new System.Windows.Forms.Panel();
			this._countLoopsLabel = new System.Windows.Forms.Label();
			this._countLoopNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._delayLabel = new System.Windows.Forms.Label();
			this._delayNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._helpLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._countLoopNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._delayNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._variableLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._variableEditorPanel, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._countLoopsLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._countLoopNumericUpDown, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this._delayLabel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this._delayNumericUpDown, 1, 2);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _variableLabel
			// 
			resources.ApplyResources(this._variableLabel, "_variableLabel");
			this._variableLabel.Name = "_variableLabel";
			// 
			// _variableEditorPanel
			// 
			resources.ApplyResources(this._variableEditorPanel, "_variableEditorPanel");
			this._variableEditorPanel.Name = "_variableEditorPanel";
			// 
			// _countLoopsLabel
			// 
			resources.ApplyResources(this._countLoopsLabel, "_countLoopsLabel");
			this._countLoopsLabel.Name = "_countLoopsLabel";
			// 
			// _countLoopNumericUpDown
			// 
			resources.ApplyResources(this._countLoopNumericUpDown, "_countLoopNumericUpDown");
			this._countLoopNumericUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this._countLoopNumericUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			this._countLoopNumericUpDown.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this._countLoopNumericUpDown.Name = "_countLoopNumericUpDown";
			this._countLoopNumericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this._countLoopNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _delayLabel
			// 
			resources.ApplyResources(this._delayLabel, "_delayLabel");
			this._delayLabel.Name = "_delayLabel";
			// 
			// _delayNumericUpDown
			// 
			resources.ApplyResources(this._delayNumericUpDown, "_delayNumericUpDown");
			this._delayNumericUpDown.Increment = new decimal(new int[] {
            200,
            0,
            0,
            0});
			this._delayNumericUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			this._delayNumericUpDown.Name = "_delayNumericUpDown";
			this._delayNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _helpLabel
			// 
			resources.ApplyResources(this._helpLabel, "_helpLabel");
			this._helpLabel.Name = "_helpLabel";
			// 
			// CheckConstantPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._helpLabel);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "CheckConstantPage";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._countLoopNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._delayNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	    private System.Windows.Forms.Label _variableLabel;
	    private System.Windows.Forms.Panel _variableEditorPanel;
	    private System.Windows.Forms.Label _countLoopsLabel;
	    private System.Windows.Forms.NumericUpDown _countLoopNumericUpDown;
	    private System.Windows.Forms.Label _delayLabel;
	    private System.Windows.Forms.NumericUpDown _delayNumericUpDown;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.Label _helpLabel;
	}
}
