namespace PELTELOR.ElreVia.TestDrvPerformance
{
    partial class StopTimerConfiguratorPage
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StopTimerConfiguratorPage));
            this._timerNameTextBox = new System.Windows.Forms.TextBox();
            this._logFileCheckBox = new System.Windows.Forms.CheckBox();
            this._logFileButton = new System.Windows.Forms.Button();
            this._logFileTextBox = new System.Windows.Forms.TextBox();
            this._failTextBox = new System.Windows.Forms.TextBox();
            this._failCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this._logFileDialog = new System.Windows.Forms.SaveFileDialog();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _timerNameTextBox
            // 
            resources.ApplyResources(this._timerNameTextBox, "_timerNameTextBox");
            this._timerNameTextBox.Name = "_timerNameTextBox";
            // 
            // _logFileCheckBox
            // 
            resources.ApplyResources(this._logFileCheckBox, "_logFileCheckBox");
            this._logFileCheckBox.Name = "_logFileCheckBox";
            this._logFileCheckBox.UseVisualStyleBackColor = true;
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
            // _failTextBox
            // 
            resources.ApplyResources(this._failTextBox, "_failTextBox");
            this._failTextBox.Name = "_failTextBox";
            // 
            // _failCheckBox
            // 
            resources.ApplyResources(this._failCheckBox, "_failCheckBox");
            this._failCheckBox.Name = "_failCheckBox";
            this._failCheckBox.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _logFileDialog
            // 
            resources.ApplyResources(this._logFileDialog, "_logFileDialog");
            // 
            // StopTimerConfiguratorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.label2);
            this.Controls.Add(this._logFileCheckBox);
            this.Controls.Add(this._logFileButton);
            this.Controls.Add(this._logFileTextBox);
            this.Controls.Add(this._failTextBox);
            this.Controls.Add(this._failCheckBox);
            this.Controls.Add(label1);
            this.Controls.Add(this._timerNameTextBox);
            resources.ApplyResources(this, "$this");
            this.Name = "StopTimerConfiguratorPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox _timerNameTextBox;
        private System.Windows.Forms.CheckBox _logFileCheckBox;
        private System.Windows.Forms.Button _logFileButton;
        private System.Windows.Forms.TextBox _logFileTextBox;
        private System.Windows.Forms.TextBox _failTextBox;
        private System.Windows.Forms.CheckBox _failCheckBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.SaveFileDialog _logFileDialog;


    }
}
