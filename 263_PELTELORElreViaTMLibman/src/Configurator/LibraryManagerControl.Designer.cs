namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	using System.ComponentModel;
	using System.Windows.Forms;

	partial class LibraryManagerControl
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

		#endregion //IDisposable Support

		private void InitializeComponent()
		{
			this._lblLibManPath = new System.Windows.Forms.Label();
			this._tbLibManPath = new System.Windows.Forms.TextBox();
			this._btnUseSelected = new System.Windows.Forms.Button();
			this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
			this._tlpMain.SuspendLayout();
			this.SuspendLayout();
			//
			//_lblLibManPath
			//
			this._lblLibManPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this._lblLibManPath.AutoSize = true;
			this._lblLibManPath.Location = new System.Drawing.Point(3, 8);
			this._lblLibManPath.Name = "_lblLibManPath";
			this._lblLibManPath.Size = new System.Drawing.Size(108, 13);
			this._lblLibManPath.TabIndex = 0;
			this._lblLibManPath.Text = "Library Manager Path";
			//
			//_tbLibManPath
			//
			this._tbLibManPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._tbLibManPath.Location = new System.Drawing.Point(117, 4);
			this._tbLibManPath.Name = "_tbLibManPath";
			this._tbLibManPath.Size = new System.Drawing.Size(92, 20);
			this._tbLibManPath.TabIndex = 1;
			//
			//_btnUseSelected
			//
			this._btnUseSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
			this._btnUseSelected.AutoSize = true;
			this._btnUseSelected.Location = new System.Drawing.Point(215, 3);
			this._btnUseSelected.Name = "_btnUseSelected";
			this._btnUseSelected.Size = new System.Drawing.Size(79, 23);
			this._btnUseSelected.TabIndex = 2;
			this._btnUseSelected.Text = "Use selected";
			this._btnUseSelected.UseVisualStyleBackColor = true;
			this._btnUseSelected.Click += this._btnUseSelected_Click;
			//
			//_tlpMain
			//
			this._tlpMain.AutoSize = true;
			this._tlpMain.ColumnCount = 3;
			this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100.0f));
			this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tlpMain.Controls.Add(this._lblLibManPath, 0, 0);
			this._tlpMain.Controls.Add(this._btnUseSelected, 2, 0);
			this._tlpMain.Controls.Add(this._tbLibManPath, 1, 0);
			this._tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tlpMain.Location = new System.Drawing.Point(0, 0);
			this._tlpMain.Name = "_tlpMain";
			this._tlpMain.RowCount = 1;
			this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tlpMain.Size = new System.Drawing.Size(297, 29);
			this._tlpMain.TabIndex = 3;
			//
			//LibraryManagerControl
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.AutoSize = true;
			this.Controls.Add(this._tlpMain);
			this.Name = "LibraryManagerControl";
			this.Size = new System.Drawing.Size(297, 29);
			this._tlpMain.ResumeLayout(false);
			this._tlpMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected Label _lblLibManPath;
		protected TextBox _tbLibManPath;
		protected Button _btnUseSelected;
		private TableLayoutPanel _tlpMain;
	}
}
