namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    partial class OnlineChange
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this._variableLocationChangedComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this._notChangedComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this._compileErrorsComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this._variableLocationChangedComboBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this._notChangedComboBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._compileErrorsComboBox);
            this.groupBox1.Location = new System.Drawing.Point(3, 15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(283, 107);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Queries during online change";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(4, 49);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(130, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "Variable location changed";
            // 
            // _variableLocationChangedComboBox
            // 
            this._variableLocationChangedComboBox.FormattingEnabled = true;
            this._variableLocationChangedComboBox.Items.AddRange(new object[] {
            "Unexpected",
            "Yes",
            "No",
            "Ignore"});
            this._variableLocationChangedComboBox.Location = new System.Drawing.Point(141, 46);
            this._variableLocationChangedComboBox.Name = "_variableLocationChangedComboBox";
            this._variableLocationChangedComboBox.Size = new System.Drawing.Size(126, 21);
            this._variableLocationChangedComboBox.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 76);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(129, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Program has not changed";
            // 
            // _notChangedComboBox
            // 
            this._notChangedComboBox.FormattingEnabled = true;
            this._notChangedComboBox.Items.AddRange(new object[] {
            "Unexpected",
            "OK"});
            this._notChangedComboBox.Location = new System.Drawing.Point(141, 73);
            this._notChangedComboBox.Name = "_notChangedComboBox";
            this._notChangedComboBox.Size = new System.Drawing.Size(126, 21);
            this._notChangedComboBox.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Compile Errors";
            // 
            // _compileErrorsComboBox
            // 
            this._compileErrorsComboBox.FormattingEnabled = true;
            this._compileErrorsComboBox.Items.AddRange(new object[] {
            "Unexpected",
            "Yes",
            "No"});
            this._compileErrorsComboBox.Location = new System.Drawing.Point(141, 19);
            this._compileErrorsComboBox.Name = "_compileErrorsComboBox";
            this._compileErrorsComboBox.Size = new System.Drawing.Size(126, 21);
            this._compileErrorsComboBox.TabIndex = 2;
            // 
            // OnlineChange
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBox1);
            this.Name = "OnlineChange";
            this.Size = new System.Drawing.Size(311, 135);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox _notChangedComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _compileErrorsComboBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox _variableLocationChangedComboBox;
    }
}
