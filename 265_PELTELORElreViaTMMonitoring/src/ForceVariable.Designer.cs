namespace PELTELOR.ElreVia.TMMonitoring
{
    partial class ForceVariable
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
            this._valueTextBox = new System.Windows.Forms.TextBox();
            this._valueLabel = new System.Windows.Forms.Label();
            this._variableTextBox = new System.Windows.Forms.TextBox();
            this._varibaleLabel = new System.Windows.Forms.Label();
            this._operationGroupBox = new System.Windows.Forms.GroupBox();
            this._unforceAndRestoreRadioButton = new System.Windows.Forms.RadioButton();
            this._unforceRadioButton = new System.Windows.Forms.RadioButton();
            this._forceRadioButton = new System.Windows.Forms.RadioButton();
            this._operationGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _valueTextBox
            // 
            this._valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._valueTextBox.Location = new System.Drawing.Point(62, 38);
            this._valueTextBox.Name = "_valueTextBox";
            this._valueTextBox.Size = new System.Drawing.Size(382, 20);
            this._valueTextBox.TabIndex = 3;
            // 
            // _valueLabel
            // 
            this._valueLabel.AutoSize = true;
            this._valueLabel.Location = new System.Drawing.Point(15, 41);
            this._valueLabel.Name = "_valueLabel";
            this._valueLabel.Size = new System.Drawing.Size(34, 13);
            this._valueLabel.TabIndex = 2;
            this._valueLabel.Text = "Value";
            // 
            // _variableTextBox
            // 
            this._variableTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._variableTextBox.Location = new System.Drawing.Point(62, 12);
            this._variableTextBox.Name = "_variableTextBox";
            this._variableTextBox.Size = new System.Drawing.Size(382, 20);
            this._variableTextBox.TabIndex = 1;
            // 
            // _varibaleLabel
            // 
            this._varibaleLabel.AutoSize = true;
            this._varibaleLabel.Location = new System.Drawing.Point(15, 15);
            this._varibaleLabel.Name = "_varibaleLabel";
            this._varibaleLabel.Size = new System.Drawing.Size(45, 13);
            this._varibaleLabel.TabIndex = 0;
            this._varibaleLabel.Text = "Variable";
            // 
            // _operationGroupBox
            // 
            this._operationGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._operationGroupBox.Controls.Add(this._unforceAndRestoreRadioButton);
            this._operationGroupBox.Controls.Add(this._unforceRadioButton);
            this._operationGroupBox.Controls.Add(this._forceRadioButton);
            this._operationGroupBox.Location = new System.Drawing.Point(15, 70);
            this._operationGroupBox.Name = "_operationGroupBox";
            this._operationGroupBox.Size = new System.Drawing.Size(427, 95);
            this._operationGroupBox.TabIndex = 4;
            this._operationGroupBox.TabStop = false;
            this._operationGroupBox.Text = "What do you want to do?";
            // 
            // _unforceAndRestoreRadioButton
            // 
            this._unforceAndRestoreRadioButton.AutoSize = true;
            this._unforceAndRestoreRadioButton.Location = new System.Drawing.Point(7, 66);
            this._unforceAndRestoreRadioButton.Name = "_unforceAndRestoreRadioButton";
            this._unforceAndRestoreRadioButton.Size = new System.Drawing.Size(390, 17);
            this._unforceAndRestoreRadioButton.TabIndex = 7;
            this._unforceAndRestoreRadioButton.TabStop = true;
            this._unforceAndRestoreRadioButton.Text = "Release the force and restore the variable to the value it had before forcing it." +
    "";
            this._unforceAndRestoreRadioButton.UseVisualStyleBackColor = true;
            this._unforceAndRestoreRadioButton.CheckedChanged += new System.EventHandler(this._unforceAndRestoreRadioButton_CheckedChanged);
            // 
            // _unforceRadioButton
            // 
            this._unforceRadioButton.AutoSize = true;
            this._unforceRadioButton.Location = new System.Drawing.Point(7, 43);
            this._unforceRadioButton.Name = "_unforceRadioButton";
            this._unforceRadioButton.Size = new System.Drawing.Size(248, 17);
            this._unforceRadioButton.TabIndex = 6;
            this._unforceRadioButton.TabStop = true;
            this._unforceRadioButton.Text = "Release the force, without modifiying the value.";
            this._unforceRadioButton.UseVisualStyleBackColor = true;
            this._unforceRadioButton.CheckedChanged += new System.EventHandler(this._unforceRadioButton_CheckedChanged);
            // 
            // _forceRadioButton
            // 
            this._forceRadioButton.AutoSize = true;
            this._forceRadioButton.Location = new System.Drawing.Point(7, 20);
            this._forceRadioButton.Name = "_forceRadioButton";
            this._forceRadioButton.Size = new System.Drawing.Size(102, 17);
            this._forceRadioButton.TabIndex = 5;
            this._forceRadioButton.TabStop = true;
            this._forceRadioButton.Text = "Force the value.";
            this._forceRadioButton.UseVisualStyleBackColor = true;
            this._forceRadioButton.CheckedChanged += new System.EventHandler(this._forceRadioButton_CheckedChanged);
            // 
            // ForceVariable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Controls.Add(this._operationGroupBox);
            this.Controls.Add(this._valueTextBox);
            this.Controls.Add(this._valueLabel);
            this.Controls.Add(this._variableTextBox);
            this.Controls.Add(this._varibaleLabel);
            this.MinimumSize = new System.Drawing.Size(457, 180);
            this.Name = "ForceVariable";
            this.Size = new System.Drawing.Size(457, 180);
            this._operationGroupBox.ResumeLayout(false);
            this._operationGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox _valueTextBox;
        private System.Windows.Forms.Label _valueLabel;
        private System.Windows.Forms.TextBox _variableTextBox;
        private System.Windows.Forms.Label _varibaleLabel;
        private System.Windows.Forms.GroupBox _operationGroupBox;
        private System.Windows.Forms.RadioButton _forceRadioButton;
        private System.Windows.Forms.RadioButton _unforceRadioButton;
        private System.Windows.Forms.RadioButton _unforceAndRestoreRadioButton;
    }
}
