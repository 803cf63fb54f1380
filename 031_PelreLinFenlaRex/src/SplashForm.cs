/*
 * Shows a borderless startup splash window with a current-job label and a progress bar. Callers
 * push progress through SetStatusInfo, which may run off the UI thread. That method stores the
 * values in fields, and PropertiesChanged then hops to the UI thread to copy them into the
 * controls. The window gets a drop shadow through its class style and centers and activates itself
 * when loaded.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.FenlaRex.Properties;

namespace PelreLin.FenlaRex
{
	/// <summary>
	/// Provides the splash screen on the application's startup.
	/// </summary>
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help required")]
	//-------------------------------------------------------------------------
	internal class SplashForm : Form
	{
		/// <summary>
		/// Written by SetStatusInfo on any thread and read only by PropertiesChanged once it runs
		/// on the UI thread.
		/// </summary>
		private string _stCurrentJob;
		private int _nCompletedJobs;
		private int _nTotalJobs;

		private Label _currentJobLabel;
		private ColorProgressBar _progressBar;
		private Panel _panel;
		private PictureBox _pictureBox;
		private Label _copyright_label;

		private System.ComponentModel.Container components = null;
		//---------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the SplashForm class.
		/// </summary>
		public SplashForm()
		{
			InitializeComponent();
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Sets the current status info in the splash form.
		/// </summary>
		/// <param name="stCurrentJob">The label of the current job being run.</param>
		/// <param name="nCompletedJobs">The amount of jobs that has been completed.</param>
		/// <param name="nTotalJobs">The total amount of jobs.</param>
		public void SetStatusInfo(string stCurrentJob, int nCompletedJobs, int nTotalJobs)
		{
			// The values go into fields first because PropertiesChanged takes no arguments and
			// reads them back after marshalling.
			_stCurrentJob = stCurrentJob;
			_nCompletedJobs = nCompletedJobs;
			_nTotalJobs = nTotalJobs;

			PropertiesChanged();
		}
		//---------------------------------------------------------------------
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams lCreateParams = base.CreateParams;
				// OR-ing keeps the base form's class styles and adds the drop-shadow bit.
				lCreateParams.ClassStyle |= 0x00020000; // CS_DROPSHADOW
				return lCreateParams;
			}
		}
		//---------------------------------------------------------------------
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			Activate();
			Select();
			this.BringToFront();
			this.CenterToScreen();
		}
		//---------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		//---------------------------------------------------------------------
		private void PropertiesChanged()
		{
			if(InvokeRequired)
			{
				// Invoke blocks the caller until the UI thread has run this method again, where
				// InvokeRequired is false and the controls are updated.
				this.Invoke(new MethodInvoker(this.PropertiesChanged));
				return;
			}
			
			_currentJobLabel.Text = _stCurrentJob;
			// For example, SetStatusInfo("Loading", 3, 5) sets the bar to span 0 to 5 and show 3.
			_progressBar.Minimum = 0;
			_progressBar.Maximum = _nTotalJobs;
			_progressBar.Value = _nCompletedJobs;
		}
		//---------------------------------------------------------------------
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
			this._currentJobLabel = new System.Windows.Forms.Label();
			this._progressBar = new ColorProgressBar();
			this._panel = new System.Windows.Forms.Panel();
			this._copyright_label = new System.Windows.Forms.Label();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _currentJobLabel
			// 
			this._currentJobLabel.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(50)))), ((System.Int32)(((System.Byte)(50)))), ((System.Int32)(((System.Byte)(50)))));
			resources.ApplyResources(this._currentJobLabel, "_currentJobLabel");
			this._currentJobLabel.ForeColor = System.Drawing.Color.DarkGray;
			this._currentJobLabel.Name = "_currentJobLabel";
			// 
			// _progressBar
			// 
			this._progressBar.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(50)))), ((System.Int32)(((System.Byte)(50)))), ((System.Int32)(((System.Byte)(50)))));
			resources.ApplyResources(this._progressBar, "_progressBar");
			this._progressBar.Name = "_progressBar";
			// 
			// _panel
			// 
			resources.ApplyResources(this._panel, "_panel");
			this._panel.BackColor = System.Drawing.Color.White;
			this._panel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._panel.Controls.Add(this._copyright_label);
			this._panel.Controls.Add(this._currentJobLabel);
			this._panel.Controls.Add(this._progressBar);
			this._panel.Controls.Add(this._pictureBox);
			this._panel.Name = "_panel";
			// 
			// _copyright_label
			// 
			resources.ApplyResources(this._copyright_label, "_copyright_label");
			this._copyright_label.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(50)))), ((System.Int32)(((System.Byte)(50)))), ((System.Int32)(((System.Byte)(50)))));
			this._copyright_label.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(95)))), ((System.Int32)(((System.Byte)(95)))), ((System.Int32)(((System.Byte)(95)))));
			this._copyright_label.Name = "_copyright_label";
			// 
			// _pictureBox
			// 
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.Image = global::PelreLin.FenlaRex.Properties.Resources.Splash;
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// SplashForm
			// 
			this.BackColor = System.Drawing.Color.Black;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._panel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = global::PelreLin.FenlaRex.Properties.Resources.Logo_1281;
			this.Name = "SplashForm";
			this._panel.ResumeLayout(false);
			this._panel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
