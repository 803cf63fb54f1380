namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    partial class CloseProjectPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloseProjectPage));
            this._mainPanel = new System.Windows.Forms.Panel();
            this._failIfNoPrimaryProjectCheckBox = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainPanel
            // 
            resources.ApplyResources(this._mainPanel, "_mainPanel");
            this._mainPanel.Controls.Add(this._failIfNoPrimaryProjectCheckBox);
            this._mainPanel.Name = "_mainPanel";
            // 
            // _failIfNoPrimaryProjectCheckBox
            // 
            resources.ApplyResources(this._failIfNoPrimaryProjectCheckBox, "_failIfNoPrimaryProjectCheckBox");
            this._failIfNoPrimaryProjectCheckBox.Name = "_failIfNoPrimaryProjectCheckBox";
            this._failIfNoPrimaryProjectCheckBox.UseVisualStyleBackColor = true;
            this._failIfNoPrimaryProjectCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // CloseProjectPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainPanel);
            this.Name = "CloseProjectPage";
            this._mainPanel.ResumeLayout(false);
            this._mainPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel _mainPanel;
        private System.Windows.Forms.CheckBox _failIfNoPrimaryProjectCheckBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
    }
}
