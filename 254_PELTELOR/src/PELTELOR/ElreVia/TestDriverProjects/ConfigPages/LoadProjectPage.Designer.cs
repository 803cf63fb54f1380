namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    partial class LoadProjectPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadProjectPage));
            this._loadProjectTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._loadProjectLabel = new System.Windows.Forms.Label();
            this._loadProjectTextBox = new System.Windows.Forms.TextBox();
            this._loadProjectButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._checkBoxTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._loadProjectOptionsControl = new LoadProjectOptionsControl();
            this._loadProjectTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _loadProjectTableLayoutPanel
            // 
            resources.ApplyResources(this._loadProjectTableLayoutPanel, "_loadProjectTableLayoutPanel");
            this._loadProjectTableLayoutPanel.Controls.Add(this._loadProjectLabel, 0, 0);
            this._loadProjectTableLayoutPanel.Controls.Add(this._loadProjectTextBox, 1, 0);
            this._loadProjectTableLayoutPanel.Controls.Add(this._loadProjectButton, 2, 0);
            this._loadProjectTableLayoutPanel.Name = "_loadProjectTableLayoutPanel";
            // 
            // _loadProjectLabel
            // 
            resources.ApplyResources(this._loadProjectLabel, "_loadProjectLabel");
            this._loadProjectLabel.Name = "_loadProjectLabel";
            // 
            // _loadProjectTextBox
            // 
            resources.ApplyResources(this._loadProjectTextBox, "_loadProjectTextBox");
            this._loadProjectTextBox.Name = "_loadProjectTextBox";
            this._loadProjectTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _loadProjectButton
            // 
            resources.ApplyResources(this._loadProjectButton, "_loadProjectButton");
            this._loadProjectButton.Name = "_loadProjectButton";
            this._loadProjectButton.UseVisualStyleBackColor = true;
            this._loadProjectButton.Click += new System.EventHandler(this._loadProjectButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _checkBoxTableLayoutPanel
            // 
            resources.ApplyResources(this._checkBoxTableLayoutPanel, "_checkBoxTableLayoutPanel");
            this._checkBoxTableLayoutPanel.Name = "_checkBoxTableLayoutPanel";
            // 
            // _loadProjectOptionsControl
            // 
            resources.ApplyResources(this._loadProjectOptionsControl, "_loadProjectOptionsControl");
            this._loadProjectOptionsControl.DisableProjectInspection = false;
            this._loadProjectOptionsControl.FailOnMissingLibraries = false;
            this._loadProjectOptionsControl.Name = "_loadProjectOptionsControl";
            this._loadProjectOptionsControl.OtherMessagesBoxes = PELTELOR.ElreVia.TestManager.MessageService.UnknownMessageHandling.Ignore;
            this._loadProjectOptionsControl.UpdateAllVerions = false;
            this._loadProjectOptionsControl.UpdateCompilerVersion = false;
            this._loadProjectOptionsControl.UpdateLibraryVersions = false;
            this._loadProjectOptionsControl.UpdateStorageFormate = false;
            this._loadProjectOptionsControl.UpdateVisualisationProfile = false;
            this._loadProjectOptionsControl.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // LoadProjectPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._loadProjectOptionsControl);
            this.Controls.Add(this._loadProjectTableLayoutPanel);
            this.Controls.Add(this._checkBoxTableLayoutPanel);
            this.Name = "LoadProjectPage";
            this._loadProjectTableLayoutPanel.ResumeLayout(false);
            this._loadProjectTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _loadProjectTableLayoutPanel;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Label _loadProjectLabel;
        private System.Windows.Forms.TextBox _loadProjectTextBox;
        private System.Windows.Forms.Button _loadProjectButton;
        private System.Windows.Forms.TableLayoutPanel _checkBoxTableLayoutPanel;
        private LoadProjectOptionsControl _loadProjectOptionsControl;
    }
}
