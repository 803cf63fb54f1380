using System;
using System.Windows.Forms;
using System.Drawing;

namespace Crash {
    /// <summary>
    /// Crash Report Dialog shows exception details and asks user
    /// to confirm Error Report saving.
    /// </summary>
    public partial class CrashDialog : Form
    {
		#region Constructor

		/// <summary>
		/// Class construction.
		/// </summary>
		public CrashDialog() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// ProductName is read here, so it must be set before the dialog is built. The designer
			// texts of the caption and restart box are format strings with {0} for it.
			Text = CrashCustom.ProductName;
			_captionLabel.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, _captionLabel.Text, CrashCustom.ProductName);
			_restartCheckBox.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture,_restartCheckBox.Text, CrashCustom.ProductName);
			if (CrashCustom.ProductLogo != null) {
				_pictureBox.Image = CrashCustom.ProductLogo;
			}
			// Hidden, so Save is the only visible button that closes the dialog with OK.
			_sendButton.Visible = false;
		}

		#region Restart
		/// <summary>
		/// Checks if application restart is requested by user
		/// </summary>
        public bool Restart {
			get
			{
				return _restartCheckBox.Checked;
			}
		}

        public bool ProjectIncluded {
			get
			{
				return _includeProjectFileCheckBox.Checked;
			}
		}
		#endregion

		#region OnSendButtonClicked
		/// <summary>
		/// Sets the crash report the dialog options are applied to.
		/// </summary>
		/// <param name="crashReport">The crash report to process.</param>
		public void SetCrashReport(CrashReport crashReport)
		{
			if (crashReport == null)
			{
				throw new ArgumentNullException("crashReport");
			}
			_crashReport = crashReport;
		}

        /// <summary>
        /// _sendButton click event handler.
        /// </summary>
        private void _sendButton_Click(object sender, EventArgs e)
        {
            // Both buttons close with OK, so the options must be stored here before ShowDialog
            // returns and the report is processed. Without a report they are dropped.
            if(_crashReport != null)
            {
                _crashReport.SetOptions(_descriptionTextBox.Text, _includeProjectFileCheckBox.Checked);
            }
        }

        /// <summary>
        /// _saveButton click event handler.
        /// </summary>
        private void _saveButton_Click(object sender, EventArgs e)
        {
            if( _crashReport != null )
            {
                _crashReport.SetOptions( _descriptionTextBox.Text, _includeProjectFileCheckBox.Checked );
            }
        }
		#endregion

		#region OnSupportLinkClicked
		private void OnSupportLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// SupportContact is handed to the shell, so it must be something the shell can open.
			System.Diagnostics.Process.Start(CrashCustom.SupportContact);
		}
		#endregion
		#endregion

		#region Fields
		private CrashReport _crashReport;
		#endregion
    }
}
