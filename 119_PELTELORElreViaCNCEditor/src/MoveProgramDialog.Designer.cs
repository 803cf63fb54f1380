namespace PELTELOR.ElreVia.CNCEditor
{
	partial class MoveProgramDialog
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoveProgramDialog));
			this.m_lbX = new System.Windows.Forms.Label();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_lbY = new System.Windows.Forms.Label();
			this.m_lbZ = new System.Windows.Forms.Label();
			this.m_lbA1 = new System.Windows.Forms.Label();
			this.m_lbA2 = new System.Windows.Forms.Label();
			this.m_lbA3 = new System.Windows.Forms.Label();
			this.m_lbA4 = new System.Windows.Forms.Label();
			this.m_lbA5 = new System.Windows.Forms.Label();
			this.m_nudX = new System.Windows.Forms.NumericUpDown();
			this.m_nudY = new System.Windows.Forms.NumericUpDown();
			this.m_nudZ = new System.Windows.Forms.NumericUpDown();
			this.m_nudA1 = new System.Windows.Forms.NumericUpDown();
			this.m_nudA2 = new System.Windows.Forms.NumericUpDown();
			this.m_nudA3 = new System.Windows.Forms.NumericUpDown();
			this.m_nudA4 = new System.Windows.Forms.NumericUpDown();
			this.m_nudA5 = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.m_nudX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudZ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA5)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lbX
			// 
			resources.ApplyResources(this.m_lbX, "m_lbX");
			this.m_lbX.Name = "m_lbX";
			// 
			// m_btOK
			// 
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.UseVisualStyleBackColor = true;
			// 
			// m_btCancel
			// 
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.m_btCancel, "m_btCancel");
			this.m_btCancel.Name = "m_btCancel";
			this.m_btCancel.UseVisualStyleBackColor = true;
			// 
			// m_lbY
			// 
			resources.ApplyResources(this.m_lbY, "m_lbY");
			this.m_lbY.Name = "m_lbY";
			// 
			// m_lbZ
			// 
			resources.ApplyResources(this.m_lbZ, "m_lbZ");
			this.m_lbZ.Name = "m_lbZ";
			// 
			// m_lbA1
			// 
			resources.ApplyResources(this.m_lbA1, "m_lbA1");
			this.m_lbA1.Name = "m_lbA1";
			// 
			// m_lbA2
			// 
			resources.ApplyResources(this.m_lbA2, "m_lbA2");
			this.m_lbA2.Name = "m_lbA2";
			// 
			// m_lbA3
			// 
			resources.ApplyResources(this.m_lbA3, "m_lbA3");
			this.m_lbA3.Name = "m_lbA3";
			// 
			// m_lbA4
			// 
			resources.ApplyResources(this.m_lbA4, "m_lbA4");
			this.m_lbA4.Name = "m_lbA4";
			// 
			// m_lbA5
			// 
			resources.ApplyResources(this.m_lbA5, "m_lbA5");
			this.m_lbA5.Name = "m_lbA5";
			// 
			// m_nudX
			// 
			this.m_nudX.DecimalPlaces = 7;
			resources.ApplyResources(this.m_nudX, "m_nudX");
			this.m_nudX.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
			this.m_nudX.Minimum = new decimal(new int[] { -727379968, 232, 0, -2147483648 });
			this.m_nudX.Name = "m_nudX";
			// 
			// m_nudY
			// 
			this.m_nudY.DecimalPlaces = 7;
			resources.ApplyResources(this.m_nudY, "m_nudY");
			this.m_nudY.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
			this.m_nudY.Minimum = new decimal(new int[] { -727379968, 232, 0, -2147483648 });
			this.m_nudY.Name = "m_nudY";
			// 
			// m_nudZ
			// 
			this.m_nudZ.DecimalPlaces = 7;
			resources.ApplyResources(this.m_nudZ, "m_nudZ");
			this.m_nudZ.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
			this.m_nudZ.Minimum = new decimal(new int[] { -727379968, 232, 0, -2147483648 });
			this.m_nudZ.Name = "m_nudZ";
			// 
			// m_nudA1
			// 
			this.m_nudA1.DecimalPlaces = 7;
			resources.ApplyResources(this.m_nudA1, "m_nudA1");
			this.m_nudA1.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
			this.m_nudA1.Minimum = new decimal(new int[] { -727379968, 232, 0, -2147483648 });
			this.m_nudA1.Name = "m_nudA1";
			// 
			// m_nudA2
			// 
			this.m_nudA2.DecimalPlaces = 7;
			resources.ApplyResources(this.m_nudA2, "m_nudA2");
			this.m_nudA2.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
			this.m_nudA2.Minimum = new decimal(new int[] { -727379968, 232, 0, -2147483648 });
			this.m_nudA2.Name = "m_nudA2";
			// 
			// m_nudA3
			// 
			this.m_nudA3.DecimalPlaces = 7;
			resources.ApplyResources(this.m_nudA3, "m_nudA3");
			this.m_nudA3.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
			this.m_nudA3.Minimum = new decimal(new int[] { -727379968, 232, 0, -2147483648 });
			this.m_nudA3.Name = "m_nudA3";
			// 
			// m_nudA4
			// 
			this.m_nudA4.DecimalPlaces = 7;
			resources.ApplyResources(this.m_nudA4, "m_nudA4");
			this.m_nudA4.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
			this.m_nudA4.Minimum = new decimal(new int[] { -727379968, 232, 0, -2147483648 });
			this.m_nudA4.Name = "m_nudA4";
			// 
			// m_nudA5
			// 
			this.m_nudA5.DecimalPlaces = 7;
			resources.ApplyResources(this.m_nudA5, "m_nudA5");
			this.m_nudA5.Maximum = new decimal(new int[] { -727379968, 232, 0, 0 });
			this.m_nudA5.Minimum = new decimal(new int[] { -727379968, 232, 0, -2147483648 });
			this.m_nudA5.Name = "m_nudA5";
			// 
			// MoveProgramDialog
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btCancel;
			this.Controls.Add(this.m_nudA5);
			this.Controls.Add(this.m_nudA4);
			this.Controls.Add(this.m_nudA3);
			this.Controls.Add(this.m_nudA2);
			this.Controls.Add(this.m_nudA1);
			this.Controls.Add(this.m_nudZ);
			this.Controls.Add(this.m_nudY);
			this.Controls.Add(this.m_nudX);
			this.Controls.Add(this.m_lbA5);
			this.Controls.Add(this.m_lbA4);
			this.Controls.Add(this.m_lbA3);
			this.Controls.Add(this.m_lbA2);
			this.Controls.Add(this.m_lbA1);
			this.Controls.Add(this.m_lbZ);
			this.Controls.Add(this.m_lbY);
			this.Controls.Add(this.m_btCancel);
			this.Controls.Add(this.m_btOK);
			this.Controls.Add(this.m_lbX);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MoveProgramDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			((System.ComponentModel.ISupportInitialize)(this.m_nudX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudZ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudA5)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label m_lbX;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.Button m_btCancel;
		private System.Windows.Forms.Label m_lbY;
		private System.Windows.Forms.Label m_lbZ;
		private System.Windows.Forms.Label m_lbA1;
		private System.Windows.Forms.Label m_lbA2;
		private System.Windows.Forms.Label m_lbA3;
		private System.Windows.Forms.Label m_lbA4;
		private System.Windows.Forms.Label m_lbA5;
		private System.Windows.Forms.NumericUpDown m_nudX;
		private System.Windows.Forms.NumericUpDown m_nudY;
		private System.Windows.Forms.NumericUpDown m_nudZ;
		private System.Windows.Forms.NumericUpDown m_nudA1;
		private System.Windows.Forms.NumericUpDown m_nudA2;
		private System.Windows.Forms.NumericUpDown m_nudA3;
		private System.Windows.Forms.NumericUpDown m_nudA4;
		private System.Windows.Forms.NumericUpDown m_nudA5;
	}
}
