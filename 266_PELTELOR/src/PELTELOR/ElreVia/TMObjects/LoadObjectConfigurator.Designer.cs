namespace PELTELOR.ElreVia.TMObjects
{
    partial class LoadObjectConfigurator
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadObjectConfigurator));
            this._fileSelection = new PELTELOR.ElreVia.TMObjects.Utility_Controls.FlexibleFileSelection();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._btnSelectionToConfig = new System.Windows.Forms.Button();
            this._selectParent = new PELTELOR.ElreVia.TMObjects.Utility_Controls.SelectObjectControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._errorSelection = new PELTELOR.ElreVia.TMObjects.Utility_Controls.ErrorConditionsSelectionControl();
            this._cbImportFromConfiguration = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _fileSelection
            // 
            resources.ApplyResources(this._fileSelection, "_fileSelection");
            this._fileSelection.FileFilter = "";
            this._fileSelection.FilePath = "";
            this._fileSelection.Name = "_fileSelection";
            this._fileSelection.SelectionType = PELTELOR.ElreVia.TMObjects.Utility_Controls.FileSelectionType.FilePath;
            this._fileSelection.UseOpenDialog = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this._errorProvider.SetIconAlignment(this._btnSelectionToConfig, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_btnSelectionToConfig.IconAlignment"))));
            // 
            // _btnSelectionToConfig
            // 
            resources.ApplyResources(this._btnSelectionToConfig, "_btnSelectionToConfig");
            this._btnSelectionToConfig.Name = "_btnSelectionToConfig";
            this._btnSelectionToConfig.UseVisualStyleBackColor = true;
            this._btnSelectionToConfig.Click += new System.EventHandler(this._btnSelectionToConfig_Click);
            // 
            // _selectParent
            // 
            resources.ApplyResources(this._selectParent, "_selectParent");
            this._selectParent.Name = "_selectParent";
            this._selectParent.ObjectPath = "";
            this._selectParent.Title = "Parent Object:";
            this._selectParent.UseObjectManagerPath = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._errorSelection);
            this.groupBox1.Controls.Add(this._selectParent);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _errorSelection
            // 
            resources.ApplyResources(this._errorSelection, "_errorSelection");
            this._errorSelection.Name = "_errorSelection";
            this._errorSelection.PossibleErrorConditionKeys = new string[0];
            this._errorSelection.SelectedErrorCondition = "";
            // 
            // _cbImportFromConfiguration
            // 
            resources.ApplyResources(this._cbImportFromConfiguration, "_cbImportFromConfiguration");
            this._cbImportFromConfiguration.Name = "_cbImportFromConfiguration";
            this._cbImportFromConfiguration.UseVisualStyleBackColor = true;
            this._cbImportFromConfiguration.CheckedChanged += new System.EventHandler(this._cbImportFromConfiguration_CheckedChanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this._btnSelectionToConfig);
            this.groupBox2.Controls.Add(this._cbImportFromConfiguration);
            this.groupBox2.Controls.Add(this._fileSelection);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // LoadObjectConfigurator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "LoadObjectConfigurator";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Utility_Controls.FlexibleFileSelection _fileSelection;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.GroupBox groupBox1;
        private Utility_Controls.ErrorConditionsSelectionControl _errorSelection;
        private Utility_Controls.SelectObjectControl _selectParent;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button _btnSelectionToConfig;
        private System.Windows.Forms.CheckBox _cbImportFromConfiguration;
    }
}
