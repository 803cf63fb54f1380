namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
  partial class StartApplication
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._timeoutLabel = new System.Windows.Forms.Label();
      this._timeoutTextBox = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // _timeoutLabel
      // 
      this._timeoutLabel.AutoSize = true;
      this._timeoutLabel.Location = new System.Drawing.Point(4, 4);
      this._timeoutLabel.Name = "_timeoutLabel";
      this._timeoutLabel.Size = new System.Drawing.Size( 128, 26 );
      this._timeoutLabel.TabIndex = 0;
      this._timeoutLabel.Text = "Timeout for starting the \r\napplication in milliseconds";
      // 
      // _timeoutTextBox
      // 
      this._timeoutTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._timeoutTextBox.Location = new System.Drawing.Point(138, 10);
      this._timeoutTextBox.Name = "_timeoutTextBox";
      this._timeoutTextBox.Size = new System.Drawing.Size( 165, 20 );
      this._timeoutTextBox.TabIndex = 1;
      // 
      // StartApplication
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add( this._timeoutTextBox );
      this.Controls.Add( this._timeoutLabel );
      this.Name = "StartApplication";
      this.Size = new System.Drawing.Size( 306, 42 );
      this.ResumeLayout( false );
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label _timeoutLabel;
    private System.Windows.Forms.TextBox _timeoutTextBox;
  }
}
