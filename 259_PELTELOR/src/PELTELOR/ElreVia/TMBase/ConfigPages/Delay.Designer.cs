namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
  partial class Delay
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
      this._delayLabel = new System.Windows.Forms.Label();
      this._delayTextBox = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // _delayLabel
      // 
      this._delayLabel.AutoSize = true;
      this._delayLabel.Location = new System.Drawing.Point( 4, 4 );
      this._delayLabel.Name = "_delayLabel";
      this._delayLabel.Size = new System.Drawing.Size( 107, 13 );
      this._delayLabel.TabIndex = 0;
      this._delayLabel.Text = "Delay in milliseconds:";
      // 
      // _delayTextBox
      // 
      this._delayTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._delayTextBox.Location = new System.Drawing.Point( 118, 4 );
      this._delayTextBox.Name = "_delayTextBox";
      this._delayTextBox.Size = new System.Drawing.Size( 177, 20 );
      this._delayTextBox.TabIndex = 1;
      // 
      // Delay
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add( this._delayTextBox );
      this.Controls.Add( this._delayLabel );
      this.Name = _stName;
      this.Size = new System.Drawing.Size( 298, 42 );
      this.ResumeLayout( false );
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label _delayLabel;
    private System.Windows.Forms.TextBox _delayTextBox;
  }
}
