namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    partial class LoadProjectOptionsControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadProjectOptionsControl));
            this._errorHandlingGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._allOtherMsgBoxesLabel = new System.Windows.Forms.Label();
            this._allOtherMsgBoxesComboBox = new System.Windows.Forms.ComboBox();
            this._errorFailOnMissingLibsCheckBox = new System.Windows.Forms.CheckBox();
            this._updateGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._updateStorageFormatCheckBox = new System.Windows.Forms.CheckBox();
            this._updateCompilerVersionCheckBox = new System.Windows.Forms.CheckBox();
            this._updateLibraryVersionsCheckBox = new System.Windows.Forms.CheckBox();
            this._updateVisualizationCheckBox = new System.Windows.Forms.CheckBox();
            this._updateAllVersionsCheckBox = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._installerIntegrationGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._disableProjectInspectionCheckBox = new System.Windows.Forms.CheckBox();
            this._errorHandlingGroupBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this._updateGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._installerIntegrationGroupBox.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // _errorHandlingGroupBox
            // 
            resources.ApplyResources(this._errorHandlingGroupBox, "_errorHandlingGroupBox");
            this._errorHandlingGroupBox.Controls.Add(this.tableLayoutPanel2);
            this._errorHandlingGroupBox.Name = "_errorHandlingGroupBox";
            this._errorHandlingGroupBox.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._allOtherMsgBoxesLabel, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._allOtherMsgBoxesComboBox, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this._errorFailOnMissingLibsCheckBox, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _allOtherMsgBoxesLabel
            // 
            resources.ApplyResources(this._allOtherMsgBoxesLabel, "_allOtherMsgBoxesLabel");
            this._allOtherMsgBoxesLabel.Name = "_allOtherMsgBoxesLabel";
            // 
            // _allOtherMsgBoxesComboBox
            // 
            resources.ApplyResources(this._allOtherMsgBoxesComboBox, "_allOtherMsgBoxesComboBox");
            this._allOtherMsgBoxesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._allOtherMsgBoxesComboBox.FormattingEnabled = true;
            this._allOtherMsgBoxesComboBox.Name = "_allOtherMsgBoxesComboBox";
            this._allOtherMsgBoxesComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _errorFailOnMissingLibsCheckBox
            // 
            resources.ApplyResources(this._errorFailOnMissingLibsCheckBox, "_errorFailOnMissingLibsCheckBox");
            this.tableLayoutPanel2.SetColumnSpan(this._errorFailOnMissingLibsCheckBox, 2);
            this._errorFailOnMissingLibsCheckBox.Name = "_errorFailOnMissingLibsCheckBox";
            this._errorFailOnMissingLibsCheckBox.UseVisualStyleBackColor = true;
            this._errorFailOnMissingLibsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _updateGroupBox
            // 
            resources.ApplyResources(this._updateGroupBox, "_updateGroupBox");
            this._updateGroupBox.Controls.Add(this.tableLayoutPanel1);
            this._updateGroupBox.Name = "_updateGroupBox";
            this._updateGroupBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._updateStorageFormatCheckBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._updateCompilerVersionCheckBox, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._updateLibraryVersionsCheckBox, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._updateVisualizationCheckBox, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._updateAllVersionsCheckBox, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _updateStorageFormatCheckBox
            // 
            resources.ApplyResources(this._updateStorageFormatCheckBox, "_updateStorageFormatCheckBox");
            this._updateStorageFormatCheckBox.Name = "_updateStorageFormatCheckBox";
            this._updateStorageFormatCheckBox.UseVisualStyleBackColor = true;
            this._updateStorageFormatCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _updateCompilerVersionCheckBox
            // 
            resources.ApplyResources(this._updateCompilerVersionCheckBox, "_updateCompilerVersionCheckBox");
            this._updateCompilerVersionCheckBox.Name = "_updateCompilerVersionCheckBox";
            this._updateCompilerVersionCheckBox.UseVisualStyleBackColor = true;
            this._updateCompilerVersionCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _updateLibraryVersionsCheckBox
            // 
            resources.ApplyResources(this._updateLibraryVersionsCheckBox, "_updateLibraryVersionsCheckBox");
            this._updateLibraryVersionsCheckBox.Name = "_updateLibraryVersionsCheckBox";
            this._updateLibraryVersionsCheckBox.UseVisualStyleBackColor = true;
            this._updateLibraryVersionsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _updateVisualizationCheckBox
            // 
            resources.ApplyResources(this._updateVisualizationCheckBox, "_updateVisualizationCheckBox");
            this._updateVisualizationCheckBox.Name = "_updateVisualizationCheckBox";
            this._updateVisualizationCheckBox.UseVisualStyleBackColor = true;
            this._updateVisualizationCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _updateAllVersionsCheckBox
            // 
            resources.ApplyResources(this._updateAllVersionsCheckBox, "_updateAllVersionsCheckBox");
            this._updateAllVersionsCheckBox.Name = "_updateAllVersionsCheckBox";
            this._updateAllVersionsCheckBox.UseVisualStyleBackColor = true;
            this._updateAllVersionsCheckBox.CheckedChanged += new System.EventHandler(this._updateAllVersionsCheckBox_CheckedChanged);
            this._updateAllVersionsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _installerIntegrationGroupBox
            // 
            resources.ApplyResources(this._installerIntegrationGroupBox, "_installerIntegrationGroupBox");
            this._installerIntegrationGroupBox.Controls.Add(this.tableLayoutPanel3);
            this._installerIntegrationGroupBox.Name = "_installerIntegrationGroupBox";
            this._installerIntegrationGroupBox.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._disableProjectInspectionCheckBox, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _disableProjectInspectionCheckBox
            // 
            resources.ApplyResources(this._disableProjectInspectionCheckBox, "_disableProjectInspectionCheckBox");
            this._disableProjectInspectionCheckBox.Name = "_disableProjectInspectionCheckBox";
            this._disableProjectInspectionCheckBox.UseVisualStyleBackColor = true;
            // 
            // LoadProjectOptionsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._installerIntegrationGroupBox);
            this.Controls.Add(this._errorHandlingGroupBox);
            this.Controls.Add(this._updateGroupBox);
            this.Name = "LoadProjectOptionsControl";
            this._errorHandlingGroupBox.ResumeLayout(false);
            this._errorHandlingGroupBox.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this._updateGroupBox.ResumeLayout(false);
            this._updateGroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._installerIntegrationGroupBox.ResumeLayout(false);
            this._installerIntegrationGroupBox.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox _errorHandlingGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label _allOtherMsgBoxesLabel;
        private System.Windows.Forms.ComboBox _allOtherMsgBoxesComboBox;
        private System.Windows.Forms.CheckBox _errorFailOnMissingLibsCheckBox;
        private System.Windows.Forms.GroupBox _updateGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.CheckBox _updateStorageFormatCheckBox;
        private System.Windows.Forms.CheckBox _updateCompilerVersionCheckBox;
        private System.Windows.Forms.CheckBox _updateLibraryVersionsCheckBox;
        private System.Windows.Forms.CheckBox _updateVisualizationCheckBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.CheckBox _updateAllVersionsCheckBox;
        private System.Windows.Forms.GroupBox _installerIntegrationGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.CheckBox _disableProjectInspectionCheckBox;
    }
}
