namespace PELTELOR.ElreVia.TestDrvPerformance
{
    partial class StartLogPerformanceCounterConfiguratorPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PerformanceCounterSelectionControl _performanceCounterSelectionControl;
        private System.Windows.Forms.Button _logFileButton;
        private System.Windows.Forms.TextBox _logFileTextBox;
        private System.Windows.Forms.TextBox _intervalTextBox;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartLogPerformanceCounterConfiguratorPage));
            this._performanceCounterSelectionControl = new PELTELOR.ElreVia.TestDrvPerformance.PerformanceCounterSelectionControl();
            this._logFileButton = new System.Windows.Forms.Button();
            this._logFileTextBox = new System.Windows.Forms.TextBox();
            this._intervalTextBox = new System.Windows.Forms.TextBox();
            this._logFileDialog = new System.Windows.Forms.SaveFileDialog();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(this._performanceCounterSelectionControl);
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _performanceCounterSelectionControl
            // 
            resources.ApplyResources(this._performanceCounterSelectionControl, "_performanceCounterSelectionControl");
            this._performanceCounterSelectionControl.Name = "_performanceCounterSelectionControl";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // _logFileButton
            // 
            resources.ApplyResources(this._logFileButton, "_logFileButton");
            this._logFileButton.Name = "_logFileButton";
            this._logFileButton.UseVisualStyleBackColor = true;
            this._logFileButton.Click += new System.EventHandler(this._logFileButton_Click);
            // 
            // _logFileTextBox
            // 
            resources.ApplyResources(this._logFileTextBox, "_logFileTextBox");
            this._logFileTextBox.Name = "_logFileTextBox";
            // 
            // _intervalTextBox
            // 
            resources.ApplyResources(this._intervalTextBox, "_intervalTextBox");
            this._intervalTextBox.Name = "_intervalTextBox";
            // 
            //
            // _logFileDialog
            //
            resources.ApplyResources(this._logFileDialog, "_logFileDialog");
            // 
            // StartLogPerformanceCounterConfiguratorPage
            // 
            this.Controls.Add(label3);
            this.Controls.Add(label2);
            this.Controls.Add(this._intervalTextBox);
            this.Controls.Add(label1);
            this.Controls.Add(this._logFileButton);
            this.Controls.Add(this._logFileTextBox);
            this.Controls.Add(groupBox1);
            resources.ApplyResources(this, "$this");
            this.Name = "StartLogPerformanceCounterConfiguratorPage";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
