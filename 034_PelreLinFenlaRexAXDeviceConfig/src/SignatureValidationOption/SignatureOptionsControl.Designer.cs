namespace PelreLin.FenlaRex.AXDeviceConfig.SignatureValidationOption {
    partial class SignatureOptionsControl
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
            this._checkBoxEnableSignatures = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _checkBoxEnableSignatures
            // 
            this._checkBoxEnableSignatures.AutoSize = true;
            this._checkBoxEnableSignatures.Location = new System.Drawing.Point(3, 18);
            this._checkBoxEnableSignatures.Name = "_checkBoxEnableSignatures";
            this._checkBoxEnableSignatures.Size = new System.Drawing.Size(206, 17);
            this._checkBoxEnableSignatures.TabIndex = 0;
            this._checkBoxEnableSignatures.Text = Resources.Resource.OPTION_SIGNATURE_VALID_CHECKBOX_DESC;
            this._checkBoxEnableSignatures.UseVisualStyleBackColor = true;
            // 
            // OptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._checkBoxEnableSignatures);
            this.Name = "OptionsControl";
            this.Size = new System.Drawing.Size(465, 89);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox _checkBoxEnableSignatures;
    }
}
