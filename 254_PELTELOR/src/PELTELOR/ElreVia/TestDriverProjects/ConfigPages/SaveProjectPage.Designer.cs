namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    partial class SaveProjectPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveProjectPage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._pathButton = new System.Windows.Forms.Button();
            this._pathTextBox = new System.Windows.Forms.TextBox();
            this._saveAsCheckBox = new System.Windows.Forms.CheckBox();
            this._pathLabel = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._pathButton, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._pathTextBox, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._saveAsCheckBox, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._pathLabel, 0, 1);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _pathButton
            // 
            resources.ApplyResources(this._pathButton, "_pathButton");
            this._pathButton.Name = "_pathButton";
            this._pathButton.UseVisualStyleBackColor = true;
            this._pathButton.Click += new System.EventHandler(this._saveAsButton_Click);
            // 
            // _pathTextBox
            // 
            resources.ApplyResources(this._pathTextBox, "_pathTextBox");
            this._pathTextBox.Name = "_pathTextBox";
            this._pathTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _saveAsCheckBox
            // 
            resources.ApplyResources(this._saveAsCheckBox, "_saveAsCheckBox");
            this._tableLayoutPanel.SetColumnSpan(this._saveAsCheckBox, 3);
            this._saveAsCheckBox.Name = "_saveAsCheckBox";
            this._saveAsCheckBox.UseVisualStyleBackColor = true;
            this._saveAsCheckBox.CheckedChanged += new System.EventHandler(this._saveAsCheckBox_CheckedChanged);
            this._saveAsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _pathLabel
            // 
            resources.ApplyResources(this._pathLabel, "_pathLabel");
            this._pathLabel.Name = "_pathLabel";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // SaveProjectPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "SaveProjectPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Button _pathButton;
        private System.Windows.Forms.TextBox _pathTextBox;
        private System.Windows.Forms.CheckBox _saveAsCheckBox;
        private System.Windows.Forms.Label _pathLabel;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.ErrorProvider _errorProvider;
    }
}
