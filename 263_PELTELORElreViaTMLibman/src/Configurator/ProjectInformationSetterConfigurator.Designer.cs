namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	using System.ComponentModel;

	partial class ProjectInformationSetterConfigurator
	{
		private System.ComponentModel.IContainer components;

		#region IDisposable Support

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion // IDisposable Support

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._lblValue = new System.Windows.Forms.Label();
			this._tbValue = new System.Windows.Forms.TextBox();
			this._lblProperty = new System.Windows.Forms.Label();
			this._cmbProperty = new System.Windows.Forms.ComboBox();
			this._lblProjectInformation = new System.Windows.Forms.Label();
			this._tbProjectInformation = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			//
			//_lblValue
			//
			this._lblValue.AutoSize = true;
			this._lblValue.Location = new System.Drawing.Point(5, 32);
			this._lblValue.Name = "_lblValue";
			this._lblValue.Size = new System.Drawing.Size(34, 13);
			this._lblValue.TabIndex = 2;
			this._lblValue.Text = "Value";
			//
			//_tbValue
			//
			this._tbValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._tbValue.Location = new System.Drawing.Point(104, 29);
			this._tbValue.Name = "_tbValue";
			this._tbValue.Size = new System.Drawing.Size(145, 20);
			this._tbValue.TabIndex = 3;
			//
			//_lblProperty
			//
			this._lblProperty.AutoSize = true;
			this._lblProperty.Location = new System.Drawing.Point(5, 6);
			this._lblProperty.Name = "_lblProperty";
			this._lblProperty.Size = new System.Drawing.Size(46, 13);
			this._lblProperty.TabIndex = 0;
			this._lblProperty.Text = "Property";
			//
			//_cmbProperty
			//
			this._cmbProperty.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._cmbProperty.FormattingEnabled = true;
			this._cmbProperty.Location = new System.Drawing.Point(104, 3);
			this._cmbProperty.Name = "_cmbProperty";
			this._cmbProperty.Size = new System.Drawing.Size(145, 21);
			this._cmbProperty.TabIndex = 1;
			//
			//_lblProjectInformation
			//
			this._lblProjectInformation.AutoSize = true;
			this._lblProjectInformation.Location = new System.Drawing.Point(5, 58);
			this._lblProjectInformation.Name = "_lblProjectInformation";
			this._lblProjectInformation.Size = new System.Drawing.Size(83, 13);
			this._lblProjectInformation.TabIndex = 4;
			this._lblProjectInformation.Text = "Title for creation";
			this.toolTip1.SetToolTip(this._lblProjectInformation, "This title is used if the project information object does not exist yet, and is cr" + "eated by that action. If no title is set, \"Project Information\" is used.");
			//
			//_tbProjectInformation
			//
			this._tbProjectInformation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._tbProjectInformation.Location = new System.Drawing.Point(104, 55);
			this._tbProjectInformation.Name = "_tbProjectInformation";
			this._tbProjectInformation.Size = new System.Drawing.Size(145, 20);
			this._tbProjectInformation.TabIndex = 5;
			this.toolTip1.SetToolTip(this._tbProjectInformation, "This title is used if the project information object does not exist yet, and is cr" + "eated by that action. If no title is set, \"Project Information\" is used.");
			//
			//ProjectInformationSetterConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._tbProjectInformation);
			this.Controls.Add(this._lblProjectInformation);
			this.Controls.Add(this._cmbProperty);
			this.Controls.Add(this._lblProperty);
			this.Controls.Add(this._tbValue);
			this.Controls.Add(this._lblValue);
			this.Name = "ProjectInformationSetterConfigurator";
			this.Size = new System.Drawing.Size(275, 82);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label _lblProjectInformation;
		private System.Windows.Forms.TextBox _tbProjectInformation;
		private System.Windows.Forms.Label _lblProperty;
		private System.Windows.Forms.ComboBox _cmbProperty;
		private System.Windows.Forms.Label _lblValue;
		private System.Windows.Forms.TextBox _tbValue;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
