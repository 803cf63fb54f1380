namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
  partial class RemoveApps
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoveApps));
      this.label1 = new System.Windows.Forms.Label();
      this._tbDeviceName = new System.Windows.Forms.TextBox();
      this._btnUseSelected = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // _tbDeviceName
      // 
      resources.ApplyResources(this._tbDeviceName, "_tbDeviceName");
      this._tbDeviceName.Name = "_tbDeviceName";
      // 
      // _btnUseSelected
      // 
      resources.ApplyResources(this._btnUseSelected, "_btnUseSelected");
      this._btnUseSelected.Name = "_btnUseSelected";
      this._btnUseSelected.UseVisualStyleBackColor = true;
      this._btnUseSelected.Click += new System.EventHandler(this._btnUseSelected_Click);
      // 
      // RemoveApps
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this._btnUseSelected);
      this.Controls.Add(this._tbDeviceName);
      this.Controls.Add(this.label1);
      this.Name = "RemoveApps";
      resources.ApplyResources(this, "$this");
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox _tbDeviceName;
    private System.Windows.Forms.Button _btnUseSelected;
  }
}
