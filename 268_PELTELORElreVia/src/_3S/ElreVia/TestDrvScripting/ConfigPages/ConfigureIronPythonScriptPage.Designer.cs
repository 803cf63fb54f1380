#pragma warning disable 1591

namespace PELTELOR.ElreVia.TestDrvScripting.ConfigPages
{
  partial class ConfigureIronPythonScriptPage
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if( disposing && ( components != null ) ) {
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureIronPythonScriptPage));
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this._executeInTmThreadCheckBox = new System.Windows.Forms.CheckBox();
      this._allowUserInteractionCheckBox = new System.Windows.Forms.CheckBox();
      this._loadDriverCheckBox = new System.Windows.Forms.CheckBox();
      this._importPathTextBox = new System.Windows.Forms.TextBox();
      this._importPathLabel = new System.Windows.Forms.Label();
      this._privateBindingCheckBox = new System.Windows.Forms.CheckBox();
      this._allowApAPIsCheckBox = new System.Windows.Forms.CheckBox();
      this._implicitImportCheckBox = new System.Windows.Forms.CheckBox();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.ironPythonScriptTestModellBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ironPythonScriptTestModellBindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // toolTip1
      // 
      this.toolTip1.AutoPopDelay = 10000;
      this.toolTip1.InitialDelay = 500;
      this.toolTip1.ReshowDelay = 100;
      // 
      // _executeInTmThreadCheckBox
      // 
      resources.ApplyResources(this._executeInTmThreadCheckBox, "_executeInTmThreadCheckBox");
      this._executeInTmThreadCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.ironPythonScriptTestModellBindingSource, "ExecuteInTMThread", true));
      this._executeInTmThreadCheckBox.Name = "_executeInTmThreadCheckBox";
      this.toolTip1.SetToolTip(this._executeInTmThreadCheckBox, resources.GetString("_executeInTmThreadCheckBox.ToolTip"));
      this._executeInTmThreadCheckBox.UseVisualStyleBackColor = true;
      // 
      // _allowUserInteractionCheckBox
      // 
      resources.ApplyResources(this._allowUserInteractionCheckBox, "_allowUserInteractionCheckBox");
      this._allowUserInteractionCheckBox.Checked = true;
      this._allowUserInteractionCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this._allowUserInteractionCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.ironPythonScriptTestModellBindingSource, "AllowUserInput", true));
      this._allowUserInteractionCheckBox.Name = "_allowUserInteractionCheckBox";
      this.toolTip1.SetToolTip(this._allowUserInteractionCheckBox, resources.GetString("_allowUserInteractionCheckBox.ToolTip"));
      this._allowUserInteractionCheckBox.UseVisualStyleBackColor = true;
      // 
      // _loadDriverCheckBox
      // 
      resources.ApplyResources(this._loadDriverCheckBox, "_loadDriverCheckBox");
      this._loadDriverCheckBox.Checked = true;
      this._loadDriverCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this._loadDriverCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.ironPythonScriptTestModellBindingSource, "LoadScriptDrivers", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this._loadDriverCheckBox.Name = "_loadDriverCheckBox";
      this.toolTip1.SetToolTip(this._loadDriverCheckBox, resources.GetString("_loadDriverCheckBox.ToolTip"));
      this._loadDriverCheckBox.UseVisualStyleBackColor = true;
      // 
      // _importPathTextBox
      // 
      resources.ApplyResources(this._importPathTextBox, "_importPathTextBox");
      this._importPathTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.ironPythonScriptTestModellBindingSource, "ImportPath", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this._importPathTextBox.Name = "_importPathTextBox";
      this.toolTip1.SetToolTip(this._importPathTextBox, resources.GetString("_importPathTextBox.ToolTip"));
      // 
      // _importPathLabel
      // 
      resources.ApplyResources(this._importPathLabel, "_importPathLabel");
      this._importPathLabel.Name = "_importPathLabel";
      this.toolTip1.SetToolTip(this._importPathLabel, resources.GetString("_importPathLabel.ToolTip"));
      // 
      // _privateBindingCheckBox
      // 
      resources.ApplyResources(this._privateBindingCheckBox, "_privateBindingCheckBox");
      this._privateBindingCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.ironPythonScriptTestModellBindingSource, "PrivateBinding", true));
      this._privateBindingCheckBox.Name = "_privateBindingCheckBox";
      this.toolTip1.SetToolTip(this._privateBindingCheckBox, resources.GetString("_privateBindingCheckBox.ToolTip"));
      this._privateBindingCheckBox.UseVisualStyleBackColor = true;
      // 
      // _allowApAPIsCheckBox
      // 
      resources.ApplyResources(this._allowApAPIsCheckBox, "_allowApAPIsCheckBox");
      this._allowApAPIsCheckBox.Checked = true;
      this._allowApAPIsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this._allowApAPIsCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.ironPythonScriptTestModellBindingSource, "AllowClrModule", true));
      this._allowApAPIsCheckBox.Name = "_allowApAPIsCheckBox";
      this.toolTip1.SetToolTip(this._allowApAPIsCheckBox, resources.GetString("_allowApAPIsCheckBox.ToolTip"));
      this._allowApAPIsCheckBox.UseVisualStyleBackColor = true;
      // 
      // _implicitImportCheckBox
      // 
      resources.ApplyResources(this._implicitImportCheckBox, "_implicitImportCheckBox");
      this._implicitImportCheckBox.Checked = true;
      this._implicitImportCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this._implicitImportCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.ironPythonScriptTestModellBindingSource, "ImplicitImport", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
      this._implicitImportCheckBox.Name = "_implicitImportCheckBox";
      this.toolTip1.SetToolTip(this._implicitImportCheckBox, resources.GetString("_implicitImportCheckBox.ToolTip"));
      this._implicitImportCheckBox.UseVisualStyleBackColor = true;
      // 
      // groupBox2
      // 
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Controls.Add(this._executeInTmThreadCheckBox);
      this.groupBox2.Controls.Add(this._allowUserInteractionCheckBox);
      this.groupBox2.Controls.Add(this._loadDriverCheckBox);
      this.groupBox2.Controls.Add(this._importPathTextBox);
      this.groupBox2.Controls.Add(this._importPathLabel);
      this.groupBox2.Controls.Add(this._privateBindingCheckBox);
      this.groupBox2.Controls.Add(this._allowApAPIsCheckBox);
      this.groupBox2.Controls.Add(this._implicitImportCheckBox);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // ironPythonScriptTestModellBindingSource
      // 
      this.ironPythonScriptTestModellBindingSource.DataSource = typeof(IronPythonScriptTestModell);
      // 
      // ConfigureIronPythonScriptPage
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.groupBox2);
      this.Name = "ConfigureIronPythonScriptPage";
      this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.ironPythonScriptTestModellBindingSource)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.BindingSource ironPythonScriptTestModellBindingSource;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.CheckBox _executeInTmThreadCheckBox;
    private System.Windows.Forms.CheckBox _allowUserInteractionCheckBox;
    private System.Windows.Forms.CheckBox _loadDriverCheckBox;
    private System.Windows.Forms.TextBox _importPathTextBox;
    private System.Windows.Forms.Label _importPathLabel;
    private System.Windows.Forms.CheckBox _privateBindingCheckBox;
    private System.Windows.Forms.CheckBox _allowApAPIsCheckBox;
    private System.Windows.Forms.CheckBox _implicitImportCheckBox;
    private readonly PELTELOR.ElreVia.TestManager.Storage.ITestAction _action;
  }
}

#pragma warning restore 1591
