/*
 * Shows a crash dialog that gathers the user's choices for a bug report and writes them into a
 * BugReport object. The caller passes that object to SetBugReport before showing the dialog. The
 * caller then reads the dialog result and the Restart property after it closes. Send and Save both
 * carry DialogResult.OK and write the same three options, differing only in the flag passed. Don't
 * Send carries Cancel and records nothing. Layout and text come from the form's resources.
 */
#define CODE_ANALYSIS
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.IO.Pipes;
using System.Security.Principal;
using PelreLin.FenlaRex.Properties;

namespace PelreLin.FenlaRex
{
    /// <summary>
    /// Presents "Bug Report" options to the user.
    /// </summary>
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help required")]
	//-----------------------------------------------------------------------
    public class CrashDialog : Form
    {
        /// <summary>
        /// Target of the button handlers. It stays null until SetBugReport is called, and while
        /// null no options are recorded.
        /// </summary>
        private BugReport   _bugReport;
        private Panel       _topPanel;
        private PictureBox  _pictureBox;
        private Label       _textLabel1;
        private Label       _textLabel2;
        private Label       _textLabel3;
        private Label       _textLabel4;
        private TextBox     _descriptionTextBox;
        private Button      _sendButton;
        private Button      _dontSendButton;
        private CheckBox    _restartCheckBox;
        private GroupBox    _divider1;
        private GroupBox    groupBox1;
        private Label       _textLabel5;
        private Button      _saveButton;
        private CheckBox    _includeProjectFileCheckBox;
        private Label       _captionLabel;
        /// <summary>
        /// Never assigned by InitializeComponent, so it stays null unless set elsewhere, which is
        /// why Dispose checks it.
        /// </summary>
        private System.ComponentModel.Container components = null;
        //=======================================================================
        /// <summary>
        /// Default class constructor.
        /// </summary>
        public CrashDialog()
        {
            InitializeComponent();
        }
        //=======================================================================
        /// <summary>
        /// Stores the information being collected for the bug report.
        /// </summary>
        /// <param name="bugReport">Information being collected for the bug report.</param>
        public void SetBugReport(BugReport bugReport)
        {
            // Rejecting null here means a null _bugReport in the handlers can only mean
            // SetBugReport was never called.
            if(null == bugReport)
            {
                throw new ArgumentNullException("bugReport");
            }

            // A later call replaces the earlier report, so the buttons write to whichever report
            // was set last.
            _bugReport = bugReport;
        }
        //=======================================================================
        /// <summary>
        /// Returns whether the application should restart after sending the error report.
        /// </summary>
        /// <returns>True if the application should restart, else false.</returns>
        public bool Restart
        {
            get
            {
                // Meant to be read after the dialog closes. The checkbox starts checked, so this
                // is true unless the user unticks it.
                return _restartCheckBox.Checked;
            }
        }
        //=======================================================================
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Guards against components being null, which it is unless something assigns it
                // after InitializeComponent.
                if(components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        //=======================================================================
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CrashDialog));
            this._captionLabel = new System.Windows.Forms.Label();
            this._topPanel = new System.Windows.Forms.Panel();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._divider1 = new System.Windows.Forms.GroupBox();
            this._textLabel1 = new System.Windows.Forms.Label();
            this._textLabel2 = new System.Windows.Forms.Label();
            this._textLabel3 = new System.Windows.Forms.Label();
            this._textLabel4 = new System.Windows.Forms.Label();
            this._descriptionTextBox = new System.Windows.Forms.TextBox();
            this._sendButton = new System.Windows.Forms.Button();
            this._dontSendButton = new System.Windows.Forms.Button();
            this._restartCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._textLabel5 = new System.Windows.Forms.Label();
            this._saveButton = new System.Windows.Forms.Button();
            this._includeProjectFileCheckBox = new System.Windows.Forms.CheckBox();
            this._topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // _captionLabel
            // 
            resources.ApplyResources(this._captionLabel, "_captionLabel");
            this._captionLabel.BackColor = System.Drawing.SystemColors.Window;
            this._captionLabel.Name = "_captionLabel";
            // 
            // _topPanel
            // 
            resources.ApplyResources(this._topPanel, "_topPanel");
            this._topPanel.BackColor = System.Drawing.SystemColors.Window;
            this._topPanel.Controls.Add(this._pictureBox);
            this._topPanel.Controls.Add(this._captionLabel);
            this._topPanel.Controls.Add(this._divider1);
            this._topPanel.Name = "_topPanel";
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Image = global::PelreLin.FenlaRex.Properties.Resources.Logo_128;
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            // 
            // _divider1
            // 
            resources.ApplyResources(this._divider1, "_divider1");
            this._divider1.Name = "_divider1";
            this._divider1.TabStop = false;
            // 
            // _textLabel1
            // 
            resources.ApplyResources(this._textLabel1, "_textLabel1");
            this._textLabel1.Name = "_textLabel1";
            // 
            // _textLabel2
            // 
            resources.ApplyResources(this._textLabel2, "_textLabel2");
            this._textLabel2.Name = "_textLabel2";
            // 
            // _textLabel3
            // 
            resources.ApplyResources(this._textLabel3, "_textLabel3");
            this._textLabel3.Name = "_textLabel3";
            // 
            // _textLabel4
            // 
            resources.ApplyResources(this._textLabel4, "_textLabel4");
            this._textLabel4.Name = "_textLabel4";
            // 
            // _descriptionTextBox
            // 
            this._descriptionTextBox.AcceptsReturn = true;
            this._descriptionTextBox.AcceptsTab = true;
            resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
            this._descriptionTextBox.Name = "_descriptionTextBox";
            // 
            // _sendButton
            // 
            resources.ApplyResources(this._sendButton, "_sendButton");
            this._sendButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._sendButton.Name = "_sendButton";
            this._sendButton.Click += new System.EventHandler(this._sendButton_Click);
            // 
            // _dontSendButton
            // 
            resources.ApplyResources(this._dontSendButton, "_dontSendButton");
            this._dontSendButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._dontSendButton.Name = "_dontSendButton";
            // 
            // _restartCheckBox
            // 
            resources.ApplyResources(this._restartCheckBox, "_restartCheckBox");
            this._restartCheckBox.Checked = true;
            this._restartCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._restartCheckBox.Name = "_restartCheckBox";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _textLabel5
            // 
            resources.ApplyResources(this._textLabel5, "_textLabel5");
            this._textLabel5.Name = "_textLabel5";
            // 
            // _saveButton
            // 
            resources.ApplyResources(this._saveButton, "_saveButton");
            this._saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._saveButton.Name = "_saveButton";
            this._saveButton.Click += new System.EventHandler(this._saveButton_Click);
            // 
            // _includeProjectFileCheckBox
            // 
            resources.ApplyResources(this._includeProjectFileCheckBox, "_includeProjectFileCheckBox");
            this._includeProjectFileCheckBox.Checked = true;
            this._includeProjectFileCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._includeProjectFileCheckBox.Name = "_includeProjectFileCheckBox";
            // 
            // CrashDialog
            // 
            this.AcceptButton = this._sendButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._dontSendButton;
            this.Controls.Add(this._includeProjectFileCheckBox);
            this.Controls.Add(this._saveButton);
            this.Controls.Add(this._textLabel5);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._restartCheckBox);
            this.Controls.Add(this._dontSendButton);
            this.Controls.Add(this._sendButton);
            this.Controls.Add(this._descriptionTextBox);
            this.Controls.Add(this._textLabel4);
            this.Controls.Add(this._textLabel3);
            this.Controls.Add(this._textLabel2);
            this.Controls.Add(this._textLabel1);
            this.Controls.Add(this._topPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CrashDialog";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this._topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        //=======================================================================
        /// <summary>
        /// Invoked when the "Send" button is clicked.
        /// </summary>
        /// <param name="sender">The firing object sender.</param>
        /// <param name="e">The EventArgs.</param>
        private void _sendButton_Click(object sender, EventArgs e)
        {
            // The second argument is true for Send and false in the Save handler. With no report
            // set, nothing is recorded, but the button's DialogResult of OK still applies.
            if(null != _bugReport)
            {
                _bugReport.SetOptions(
                    _descriptionTextBox.Text,
                    true,
                    _includeProjectFileCheckBox.Checked);
            }
        }
        //=======================================================================
        /// <summary>
        /// Invoked when the "Save" button is clicked.
        /// </summary>
        /// <param name="sender">The firing object sender.</param>
        /// <param name="e">The EventArgs.</param>
        private void _saveButton_Click(object sender, EventArgs e)
        {
            // Save also ends with DialogResult.OK, so a caller can tell Save from Send only by the
            // flag stored in the BugReport, not by the dialog result.
            if(null != _bugReport)
            {
                _bugReport.SetOptions(
                    _descriptionTextBox.Text,
                    false,
                    _includeProjectFileCheckBox.Checked);
            }
        }
    }
}
