using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
	partial class CreateCertificatesDialog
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

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateCertificatesDialog));
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this._lbKeyLen = new System.Windows.Forms.Label();
            this._lbValidity = new System.Windows.Forms.Label();
            this._txtValidity = new System.Windows.Forms.TextBox();
            this._cbKeyLength = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOk
            // 
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.Name = "_btnOk";
            this._btnOk.UseVisualStyleBackColor = true;
            // 
            // _lbKeyLen
            // 
            resources.ApplyResources(this._lbKeyLen, "_lbKeyLen");
            this._lbKeyLen.Name = "_lbKeyLen";
            // 
            // _lbValidity
            // 
            resources.ApplyResources(this._lbValidity, "_lbValidity");
            this._lbValidity.Name = "_lbValidity";
            // 
            // _txtValidity
            // 
            resources.ApplyResources(this._txtValidity, "_txtValidity");
            this._txtValidity.Name = "_txtValidity";
            this._txtValidity.TextChanged += new System.EventHandler(this._txtValidity_TextChanged);
            // 
            // _cbKeyLength
            // 
            this._cbKeyLength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbKeyLength.FormattingEnabled = true;
            this._cbKeyLength.Items.AddRange(new object[] {
            resources.GetString("_cbKeyLength.Items"),
            resources.GetString("_cbKeyLength.Items1"),
            resources.GetString("_cbKeyLength.Items2")});
            resources.ApplyResources(this._cbKeyLength, "_cbKeyLength");
            this._cbKeyLength.Name = "_cbKeyLength";
            this._cbKeyLength.SelectedIndexChanged += new System.EventHandler(this._cbKeyLength_SelectedIndexChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // CreateCertificatesDialog
            // 
            this.AcceptButton = this._btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._cbKeyLength);
            this.Controls.Add(this._lbKeyLen);
            this.Controls.Add(this._lbValidity);
            this.Controls.Add(this._txtValidity);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateCertificatesDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnOk;
        private Label _lbKeyLen;
        private Label _lbValidity;
        private TextBox _txtValidity;
        private ComboBox _cbKeyLength;
        private ErrorProvider errorProvider;
	}
}
