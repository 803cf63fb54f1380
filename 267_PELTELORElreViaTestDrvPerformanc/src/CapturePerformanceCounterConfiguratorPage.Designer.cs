namespace PELTELOR.ElreVia.TestDrvPerformance
{
    partial class CapturePerformanceCounterConfiguratorPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PerformanceCounterSelectionControl _performanceCounterSelectionControl;
        private System.Windows.Forms.CheckBox _failCheckBox;
        private System.Windows.Forms.TextBox _failTextBox;
        private System.Windows.Forms.TextBox _logFileTextBox;
        private System.Windows.Forms.Button _logFileButton;
        private System.Windows.Forms.CheckBox _logFileCheckBox;
        private System.Windows.Forms.SaveFileDialog _logFileDialog;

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
            this._performanceCounterSelectionControl = new PELTELOR.ElreVia.TestDrvPerformance.PerformanceCounterSelectionControl();
            this._failCheckBox = new System.Windows.Forms.CheckBox();
            this._failTextBox = new System.Windows.Forms.TextBox();
            this._logFileTextBox = new System.Windows.Forms.TextBox();
            this._logFileButton = new System.Windows.Forms.Button();
            this._logFileCheckBox = new System.Windows.Forms.CheckBox();
            this._logFileDialog = new System.Windows.Forms.SaveFileDialog();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this._performanceCounterSelectionControl);
            groupBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            groupBox1.Location = new System.Drawing.Point(3, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(494, 183);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Select a performance counter:";
            // 
            // _performanceCounterSelectionControl
            // 
            this._performanceCounterSelectionControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._performanceCounterSelectionControl.Location = new System.Drawing.Point(6, 19);
            this._performanceCounterSelectionControl.Name = "_performanceCounterSelectionControl";
            this._performanceCounterSelectionControl.Size = new System.Drawing.Size(480, 160);
            this._performanceCounterSelectionControl.TabIndex = 0;
            // 
            // _failCheckBox
            // 
            this._failCheckBox.AutoSize = true;
            this._failCheckBox.Location = new System.Drawing.Point(3, 194);
            this._failCheckBox.Name = "_failCheckBox";
            this._failCheckBox.Size = new System.Drawing.Size(270, 17);
            this._failCheckBox.TabIndex = 1;
            this._failCheckBox.Text = "Testcase should fail if value if value is greater than";
            this._failCheckBox.UseVisualStyleBackColor = true;
            this._failCheckBox.CheckedChanged += new System.EventHandler(this._failCheckBox_CheckedChanged);
            // 
            // _failTextBox
            // 
            this._failTextBox.Location = new System.Drawing.Point(279, 192);
            this._failTextBox.Name = "_failTextBox";
            this._failTextBox.Size = new System.Drawing.Size(218, 21);
            this._failTextBox.TabIndex = 2;
            // 
            // _logFileTextBox
            // 
            this._logFileTextBox.Location = new System.Drawing.Point(86, 219);
            this._logFileTextBox.Name = "_logFileTextBox";
            this._logFileTextBox.Size = new System.Drawing.Size(373, 21);
            this._logFileTextBox.TabIndex = 4;
            // 
            // _logFileButton
            // 
            this._logFileButton.AutoSize = true;
            this._logFileButton.Location = new System.Drawing.Point(465, 219);
            this._logFileButton.Name = "_logFileButton";
            this._logFileButton.Size = new System.Drawing.Size(29, 23);
            this._logFileButton.TabIndex = 5;
            this._logFileButton.Text = "...";
            this._logFileButton.UseVisualStyleBackColor = true;
            this._logFileButton.Click += new System.EventHandler(this._logFileButton_Click);
            // 
            // _logFileCheckBox
            // 
            this._logFileCheckBox.AutoSize = true;
            this._logFileCheckBox.Location = new System.Drawing.Point(3, 221);
            this._logFileCheckBox.Name = "_logFileCheckBox";
            this._logFileCheckBox.Size = new System.Drawing.Size(77, 17);
            this._logFileCheckBox.TabIndex = 3;
            this._logFileCheckBox.Text = "Log to file:";
            this._logFileCheckBox.UseVisualStyleBackColor = true;
            this._logFileCheckBox.CheckedChanged += new System.EventHandler(this._logFileCheckBox_CheckedChanged);
            //
            // _logFileDialog
            //
            this._logFileDialog.Filter = "All files|*.*";
            this._logFileDialog.Title = "Log File";
            // 
            // CapturePerformanceCounterConfiguratorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._logFileCheckBox);
            this.Controls.Add(this._logFileButton);
            this.Controls.Add(this._logFileTextBox);
            this.Controls.Add(this._failTextBox);
            this.Controls.Add(this._failCheckBox);
            this.Controls.Add(groupBox1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CapturePerformanceCounterConfiguratorPage";
            this.Size = new System.Drawing.Size(500, 248);
            groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
