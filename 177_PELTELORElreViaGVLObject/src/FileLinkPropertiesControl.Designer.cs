using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.GVLObject {
		partial class FileLinkPropertiesControl {
				/// <summary> 
				/// Required designer variable.
				/// </summary>
				private IContainer components = null;

				/// <summary> 
				/// Clean up any resources being used.
				/// </summary>
				/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
				protected override void Dispose(bool disposing) {
						if (disposing && (components != null)) {
								components.Dispose();
						}
						base.Dispose(disposing);
				}

				#region Component Designer generated code

				/// <summary> 
				/// Required method for Designer support - do not modify 
				/// the contents of this method with the code editor.
				/// </summary>
				private void InitializeComponent() {
						this.components = new System.ComponentModel.Container();
						System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileLinkPropertiesControl));
						this._buttonBrowse = new System.Windows.Forms.Button();
						this._labelFilename = new System.Windows.Forms.Label();
						this._textBoxFileName = new System.Windows.Forms.TextBox();
						this._radioButtonImportBeforeCompile = new System.Windows.Forms.RadioButton();
						this._radioButtonExportBeforeCompile = new System.Windows.Forms.RadioButton();
						this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
						((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
						this.SuspendLayout();
						// 
						// _buttonBrowse
						// 
						resources.ApplyResources(this._buttonBrowse, "_buttonBrowse");
						this._buttonBrowse.Name = "_buttonBrowse";
						this._buttonBrowse.Click += new System.EventHandler(this._buttonBrowse_Click);
						// 
						// _labelFilename
						// 
						resources.ApplyResources(this._labelFilename, "_labelFilename");
						this._labelFilename.Name = "_labelFilename";
						// 
						// _textBoxFileName
						// 
						resources.ApplyResources(this._textBoxFileName, "_textBoxFileName");
						this._textBoxFileName.Name = "_textBoxFileName";
						this._textBoxFileName.TextChanged += new System.EventHandler(this._textBoxFileName_TextChanged);
						// 
						// _radioButtonImportBeforeCompile
						// 
						resources.ApplyResources(this._radioButtonImportBeforeCompile, "_radioButtonImportBeforeCompile");
						this._radioButtonImportBeforeCompile.Name = "_radioButtonImportBeforeCompile";
						this._radioButtonImportBeforeCompile.TabStop = true;
						this._radioButtonImportBeforeCompile.UseVisualStyleBackColor = true;
						this._radioButtonImportBeforeCompile.CheckedChanged += new System.EventHandler(this._radioButtonImportBeforeCompile_CheckedChanged);
						// 
						// _radioButtonExportBeforeCompile
						// 
						resources.ApplyResources(this._radioButtonExportBeforeCompile, "_radioButtonExportBeforeCompile");
						this._radioButtonExportBeforeCompile.Name = "_radioButtonExportBeforeCompile";
						this._radioButtonExportBeforeCompile.TabStop = true;
						this._radioButtonExportBeforeCompile.UseVisualStyleBackColor = true;
						this._radioButtonExportBeforeCompile.CheckedChanged += new System.EventHandler(this._radioButtonExportBeforeCompile_CheckedChanged);
						// 
						// _errorProvider
						// 
						this._errorProvider.ContainerControl = this;
						// 
						// FileLinkPropertiesControl
						// 
						resources.ApplyResources(this, "$this");
						this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
						this.Controls.Add(this._radioButtonExportBeforeCompile);
						this.Controls.Add(this._radioButtonImportBeforeCompile);
						this.Controls.Add(this._buttonBrowse);
						this.Controls.Add(this._labelFilename);
						this.Controls.Add(this._textBoxFileName);
						this.Name = "FileLinkPropertiesControl";
						((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
						this.ResumeLayout(false);
						this.PerformLayout();
				}

				#endregion

				private Button _buttonBrowse;
				private Label _labelFilename;
				private TextBox _textBoxFileName;
				private RadioButton _radioButtonImportBeforeCompile;
				private RadioButton _radioButtonExportBeforeCompile;
				private ErrorProvider _errorProvider;
		}
}
