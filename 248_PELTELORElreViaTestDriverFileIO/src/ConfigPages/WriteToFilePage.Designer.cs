namespace PELTELOR.ElreVia.TestDriverFileIO.ConfigPages
{
	partial class WriteToFilePage
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WriteToFilePage));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._fileLabel = new System.Windows.Forms.Label();
			this._ifFileExistsLabel = new System.Windows.Forms.Label();
			this._encodingLabel = new System.Windows.Forms.Label();
			this._lineBreakLabel = new System.Windows.Forms.Label();
			this._fileTextBox = new System.Windows.Forms.TextBox();
			this._fileButton = new System.Windows.Forms.Button();
			this._ifFileExistsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._ifFileExistsAppendRadioButton = new System.Windows.Forms.RadioButton();
			this._ifFileExistsOverwriteRadioButton = new System.Windows.Forms.RadioButton();
			this._encodingComboBox = new System.Windows.Forms.ComboBox();
			this._lineBreakComboBox = new System.Windows.Forms.ComboBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._textSynEdControl = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
			this.tableLayoutPanel1.SuspendLayout();
			this._ifFileExistsFlowLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._fileLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._ifFileExistsLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._encodingLabel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this._lineBreakLabel, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this._fileTextBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._fileButton, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this._ifFileExistsFlowLayoutPanel, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this._encodingComboBox, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this._lineBreakComboBox, 1, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _fileLabel
			// 
			resources.ApplyResources(this._fileLabel, "_fileLabel");
			this._fileLabel.Name = "_fileLabel";
			// 
			// _ifFileExistsLabel
			// 
			resources.ApplyResources(this._ifFileExistsLabel, "_ifFileExistsLabel");
			this._ifFileExistsLabel.Name = "_ifFileExistsLabel";
			// 
			// _encodingLabel
			// 
			resources.ApplyResources(this._encodingLabel, "_encodingLabel");
			this._encodingLabel.Name = "_encodingLabel";
			// 
			// _lineBreakLabel
			// 
			resources.ApplyResources(this._lineBreakLabel, "_lineBreakLabel");
			this._lineBreakLabel.Name = "_lineBreakLabel";
			// 
			// _fileTextBox
			// 
			resources.ApplyResources(this._fileTextBox, "_fileTextBox");
			this._fileTextBox.Name = "_fileTextBox";
			this._fileTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _fileButton
			// 
			resources.ApplyResources(this._fileButton, "_fileButton");
			this._fileButton.Name = "_fileButton";
			this._fileButton.UseVisualStyleBackColor = true;
			this._fileButton.Click += new System.EventHandler(this._fileButton_Click);
			// 
			// _ifFileExistsFlowLayoutPanel
			// 
			resources.ApplyResources(this._ifFileExistsFlowLayoutPanel, "_ifFileExistsFlowLayoutPanel");
			this.tableLayoutPanel1.SetColumnSpan(this._ifFileExistsFlowLayoutPanel, 2);
			this._ifFileExistsFlowLayoutPanel.Controls.Add(this._ifFileExistsAppendRadioButton);
			this._ifFileExistsFlowLayoutPanel.Controls.Add(this._ifFileExistsOverwriteRadioButton);
			this._ifFileExistsFlowLayoutPanel.Name = "_ifFileExistsFlowLayoutPanel";
			// 
			// _ifFileExistsAppendRadioButton
			// 
			resources.ApplyResources(this._ifFileExistsAppendRadioButton, "_ifFileExistsAppendRadioButton");
			this._ifFileExistsAppendRadioButton.Name = "_ifFileExistsAppendRadioButton";
			this._ifFileExistsAppendRadioButton.TabStop = true;
			this._ifFileExistsAppendRadioButton.UseVisualStyleBackColor = true;
			this._ifFileExistsAppendRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _ifFileExistsOverwriteRadioButton
			// 
			resources.ApplyResources(this._ifFileExistsOverwriteRadioButton, "_ifFileExistsOverwriteRadioButton");
			this._ifFileExistsOverwriteRadioButton.Name = "_ifFileExistsOverwriteRadioButton";
			this._ifFileExistsOverwriteRadioButton.TabStop = true;
			this._ifFileExistsOverwriteRadioButton.UseVisualStyleBackColor = true;
			this._ifFileExistsOverwriteRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _encodingComboBox
			// 
			resources.ApplyResources(this._encodingComboBox, "_encodingComboBox");
			this.tableLayoutPanel1.SetColumnSpan(this._encodingComboBox, 2);
			this._encodingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._encodingComboBox.FormattingEnabled = true;
			this._encodingComboBox.Name = "_encodingComboBox";
			this._encodingComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _lineBreakComboBox
			// 
			resources.ApplyResources(this._lineBreakComboBox, "_lineBreakComboBox");
			this.tableLayoutPanel1.SetColumnSpan(this._lineBreakComboBox, 2);
			this._lineBreakComboBox.FormattingEnabled = true;
			this._lineBreakComboBox.Name = "_lineBreakComboBox";
			this._lineBreakComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _textSynEdControl
			// 
			this._textSynEdControl.AcceptsEnter = true;
			this._textSynEdControl.AcceptsEscape = true;
			this._textSynEdControl.AcceptsTab = true;
			this._textSynEdControl.CaretPosition = 0;
			this._textSynEdControl.ControlReturnForNewline = false;
			resources.ApplyResources(this._textSynEdControl, "_textSynEdControl");
			this._textSynEdControl.FirstLine = 0;
			this._textSynEdControl.HorizontalOffset = 0;
			this._textSynEdControl.MultiSelect = false;
			this._textSynEdControl.Name = "_textSynEdControl";
			this._textSynEdControl.Overwrite = false;
			this._textSynEdControl.PaintReadOnlyState = true;
			this._textSynEdControl.SelectedText = null;
			this._textSynEdControl.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
			this._textSynEdControl.SingleLine = false;
			this._textSynEdControl.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// WriteToFilePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._textSynEdControl);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "WriteToFilePage";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this._ifFileExistsFlowLayoutPanel.ResumeLayout(false);
			this._ifFileExistsFlowLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label _fileLabel;
		private System.Windows.Forms.Label _ifFileExistsLabel;
		private System.Windows.Forms.Label _encodingLabel;
		private System.Windows.Forms.Label _lineBreakLabel;
		private System.Windows.Forms.TextBox _fileTextBox;
		private System.Windows.Forms.Button _fileButton;
		private System.Windows.Forms.FlowLayoutPanel _ifFileExistsFlowLayoutPanel;
		private System.Windows.Forms.RadioButton _ifFileExistsAppendRadioButton;
		private System.Windows.Forms.RadioButton _ifFileExistsOverwriteRadioButton;
		private System.Windows.Forms.ComboBox _encodingComboBox;
		private System.Windows.Forms.ComboBox _lineBreakComboBox;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.ToolTip _toolTip;
		private PELTELOR.ElreVia.Controls.Controls.SynEdControl _textSynEdControl;
	}
}
