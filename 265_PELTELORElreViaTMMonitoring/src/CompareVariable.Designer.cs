namespace PELTELOR.ElreVia.TMMonitoring
{
    partial class CompareVariable
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._valueLabel = new System.Windows.Forms.Label();
            this._variableTextBox = new System.Windows.Forms.TextBox();
            this._varibaleLabel = new System.Windows.Forms.Label();
            this._delayTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._valueTextBox = new System.Windows.Forms.TextBox();
            this._compareTypeLabel = new System.Windows.Forms.Label();
            this._compareComboBox = new System.Windows.Forms.ComboBox();
            this._exampleTextBox = new System.Windows.Forms.TextBox();
            this._endRangeTextBox = new System.Windows.Forms.TextBox();
            this._endRangeLabel = new System.Windows.Forms.Label();
            this._startRangeLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _valueLabel
            // 
            this._valueLabel.AutoSize = true;
            this._valueLabel.Location = new System.Drawing.Point(3, 85);
            this._valueLabel.Name = "_valueLabel";
            this._valueLabel.Size = new System.Drawing.Size(78, 13);
            this._valueLabel.TabIndex = 7;
            this._valueLabel.Text = "Compare value";
            // 
            // _variableTextBox
            // 
            this._variableTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._variableTextBox.Location = new System.Drawing.Point(94, 3);
            this._variableTextBox.Name = "_variableTextBox";
            this._variableTextBox.Size = new System.Drawing.Size(184, 20);
            this._variableTextBox.TabIndex = 1;
            // 
            // _varibaleLabel
            // 
            this._varibaleLabel.AutoSize = true;
            this._varibaleLabel.Location = new System.Drawing.Point(3, 6);
            this._varibaleLabel.Name = "_varibaleLabel";
            this._varibaleLabel.Size = new System.Drawing.Size(45, 13);
            this._varibaleLabel.TabIndex = 0;
            this._varibaleLabel.Text = "Variable";
            // 
            // _delayTextBox
            // 
            this._delayTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._delayTextBox.Location = new System.Drawing.Point(94, 29);
            this._delayTextBox.Name = "_delayTextBox";
            this._delayTextBox.Size = new System.Drawing.Size(184, 20);
            this._delayTextBox.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Delay (ms)";
            // 
            // _valueTextBox
            // 
            this._valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._valueTextBox.Location = new System.Drawing.Point(94, 82);
            this._valueTextBox.Name = "_valueTextBox";
            this._valueTextBox.Size = new System.Drawing.Size(184, 20);
            this._valueTextBox.TabIndex = 8;
            // 
            // _compareTypeLabel
            // 
            this._compareTypeLabel.AutoSize = true;
            this._compareTypeLabel.Location = new System.Drawing.Point(3, 58);
            this._compareTypeLabel.Name = "_compareTypeLabel";
            this._compareTypeLabel.Size = new System.Drawing.Size(75, 13);
            this._compareTypeLabel.TabIndex = 4;
            this._compareTypeLabel.Text = "Compare type:";
            // 
            // _compareComboBox
            // 
            this._compareComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._compareComboBox.FormattingEnabled = true;
            this._compareComboBox.Items.AddRange(new object[] {
            "=",
            "<",
            ">",
            "<>",
            "<=",
            ">=",
            "Range"});
            this._compareComboBox.Location = new System.Drawing.Point(94, 55);
            this._compareComboBox.Name = "_compareComboBox";
            this._compareComboBox.Size = new System.Drawing.Size(184, 21);
            this._compareComboBox.TabIndex = 5;
            this._compareComboBox.SelectedIndexChanged += new System.EventHandler(this._compareComboBox_SelectedIndexChanged);
            // 
            // _exampleTextBox
            // 
            this._exampleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._exampleTextBox.Location = new System.Drawing.Point(6, 137);
            this._exampleTextBox.Multiline = true;
            this._exampleTextBox.Name = "_exampleTextBox";
            this._exampleTextBox.ReadOnly = true;
            this._exampleTextBox.Size = new System.Drawing.Size(272, 33);
            this._exampleTextBox.TabIndex = 11;
            this._exampleTextBox.TabStop = false;
            this._exampleTextBox.Text = "Example for the comparison:\r\nCurrent value > Compare value";
            // 
            // _endRangeTextBox
            // 
            this._endRangeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._endRangeTextBox.Location = new System.Drawing.Point(94, 108);
            this._endRangeTextBox.Name = "_endRangeTextBox";
            this._endRangeTextBox.Size = new System.Drawing.Size(184, 20);
            this._endRangeTextBox.TabIndex = 10;
            // 
            // _endRangeLabel
            // 
            this._endRangeLabel.AutoSize = true;
            this._endRangeLabel.Location = new System.Drawing.Point(3, 111);
            this._endRangeLabel.Name = "_endRangeLabel";
            this._endRangeLabel.Size = new System.Drawing.Size(56, 13);
            this._endRangeLabel.TabIndex = 9;
            this._endRangeLabel.Text = "End range";
            this._endRangeLabel.Visible = false;
            // 
            // _startRangeLabel
            // 
            this._startRangeLabel.AutoSize = true;
            this._startRangeLabel.Location = new System.Drawing.Point(3, 85);
            this._startRangeLabel.Name = "_startRangeLabel";
            this._startRangeLabel.Size = new System.Drawing.Size(62, 13);
            this._startRangeLabel.TabIndex = 6;
            this._startRangeLabel.Text = "Start range:";
            this._startRangeLabel.Visible = false;
            // 
            // CompareVariable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._startRangeLabel);
            this.Controls.Add(this._endRangeTextBox);
            this.Controls.Add(this._endRangeLabel);
            this.Controls.Add(this._exampleTextBox);
            this.Controls.Add(this._compareComboBox);
            this.Controls.Add(this._compareTypeLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._delayTextBox);
            this.Controls.Add(this._valueTextBox);
            this.Controls.Add(this._valueLabel);
            this.Controls.Add(this._variableTextBox);
            this.Controls.Add(this._varibaleLabel);
            this.Name = "CompareVariable";
            this.Size = new System.Drawing.Size(281, 179);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _valueLabel;
        private System.Windows.Forms.TextBox _variableTextBox;
        private System.Windows.Forms.Label _varibaleLabel;
        private System.Windows.Forms.TextBox _delayTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _valueTextBox;
        private System.Windows.Forms.Label _compareTypeLabel;
        private System.Windows.Forms.ComboBox _compareComboBox;
        private System.Windows.Forms.TextBox _exampleTextBox;
        private System.Windows.Forms.TextBox _endRangeTextBox;
        private System.Windows.Forms.Label _endRangeLabel;
        private System.Windows.Forms.Label _startRangeLabel;
    }
}
