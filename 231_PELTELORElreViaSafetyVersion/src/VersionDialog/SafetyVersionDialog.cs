/*
 * Shows a borderless version box: a pale yellow panel on a black form, with a label whose text
 * callers set through VersionText. Clicking the label, the panel or the form closes it. Each time
 * the label paints, it measures its own text and resizes the form, the panel and the label so the
 * text sits centered with a 20-pixel margin inside a 3-pixel black frame. It then recenters the
 * form on its parent.
 */
#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

#endregion

namespace PELTELOR.ElreVia.SafetyVersion.VersionDialog
{
	/// <summary>
	/// Dialog <b>Version</b>
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_help_versioninfo.htm")]
	public class SafetyVersionDialog : Form
	{
		private Label _versionLabel;

		private System.ComponentModel.IContainer components = null;
		private Panel _panelVersion;

		public SafetyVersionDialog()
		{
			InitializeComponent();

		}

		public string VersionText
		{
			get { return _versionLabel.Text; }
			set { _versionLabel.Text = value; }
		}

		private void VersionLabelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void _panelVersion_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void _versionLabel_Paint(object sender, PaintEventArgs e)
		{
			// need to set GraphicsUnit to pixels because the label size is measured
			// in pixels whereas the default value for the unit of a
			// PaintEventArgs.Graphics is Display.
			e.Graphics.PageUnit = GraphicsUnit.Pixel;

			SizeF size = e.Graphics.MeasureString(_versionLabel.Text, _versionLabel.Font);

			int labelWidth = (int)size.Width;
			int labelHeight = (int)size.Height;

			// The form is the panel plus 3 pixels on each side, so the black back color shows as a
			// border; text measuring 100x16 gives a 146x62 form and a 140x56 panel.
			SetBounds(Location.X, Location.Y, labelWidth + 40 + 6, labelHeight + 40 + 6);
			_panelVersion.SetBounds(3, 3, labelWidth + 40, labelHeight + 40);

			// With a 140-wide panel and a 100-wide label, left is 20, which centers the label.
			int left = (_panelVersion.Width - labelWidth) / 2;
			int top = (_panelVersion.Height - labelHeight) / 2;

			_versionLabel.SetBounds(left, top, labelWidth, labelHeight);

			// The box was just resized, so it is recentered on its parent.
			CenterToParent();

		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyVersionDialog));
            this._versionLabel = new System.Windows.Forms.Label();
            this._panelVersion = new System.Windows.Forms.Panel();
            this._panelVersion.SuspendLayout();
            this.SuspendLayout();
            // 
            // _versionLabel
            // 
            resources.ApplyResources(this._versionLabel, "_versionLabel");
            this._versionLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
            this._versionLabel.Name = "_versionLabel";
            this._versionLabel.Click += new System.EventHandler(this.VersionLabelClick);
            this._versionLabel.Paint += new System.Windows.Forms.PaintEventHandler(this._versionLabel_Paint);
            // 
            // _panelVersion
            // 
            this._panelVersion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
            this._panelVersion.Controls.Add(this._versionLabel);
            resources.ApplyResources(this._panelVersion, "_panelVersion");
            this._panelVersion.Name = "_panelVersion";
            this._panelVersion.Click += new System.EventHandler(this._panelVersion_Click);
            // 
            // SafetyVersionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this._panelVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SafetyVersionDialog";
            this.Click += new System.EventHandler(this.VersionLabelClick);
            this._panelVersion.ResumeLayout(false);
            this._panelVersion.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
