/*
 * Modal form that takes a new password twice and hands it to the caller only as an MD5 digest of
 * its bytes. Typing in the first box stores its text, and editing either box re-runs the match
 * check. That check puts an error icon beside the confirmation box and enables OK only while both
 * texts are equal. The node name given to the constructor is shown read-only and shortened when
 * long. OK and Cancel close the form through their DialogResult values, after which the caller
 * reads the digest with GetPwHash.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Cryptography;

using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.SafetyOnline
{
    /// <summary>
    /// DialogCreatePassword which is used to create a new password for safety runtime.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class DialogCreatePassword : System.Windows.Forms.Form, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// New password which is created.
        /// </summary>
        private string _stNewPassword;

        System.Windows.Forms.Label _lbNewPw;
        System.Windows.Forms.TextBox _tbNewPw;
        System.Windows.Forms.TextBox _tbConfNewPw;
        System.Windows.Forms.Label _lbConfNewPw;
        System.Windows.Forms.Button _okButton;
        System.Windows.Forms.Button _cancelButton;
        System.Windows.Forms.ErrorProvider _errorProvider;
        System.Guid _guidUnqiueID = System.Guid.Empty;
        private System.Windows.Forms.Label _lbNodeName;
        private System.Windows.Forms.TextBox _tbCurrNodeName;
        private System.Windows.Forms.TextBox _tbInfoText;
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Encodes the stored password with Encoding.Default and returns its 16-byte MD5 digest; an
        /// empty password still yields a digest.
        /// </summary>
        internal byte[] GetPwHash()
        {
            MD5 md5Hash = MD5.Create();
            byte[] hash = md5Hash.ComputeHash(System.Text.Encoding.Default.GetBytes(_stNewPassword));
            return hash;
        }


        /// <summary>
        /// Initializes a new instance of the DialogCreatePassword class.
        /// </summary>
        public DialogCreatePassword(string stNodeName)
        {
            InitializeComponent();
            
            this._lbNodeName.Text = ResourcesSK1.GenericNodeNameColon;

            this._lbNewPw.Text = ResourcesSK1.GenericPassword + ":";
            this._lbConfNewPw.Text = ResourcesSK1.GenericPasswordConfirm + ":";
            this._tbInfoText.Text = ResourcesSK1.DialogPasswordDescription;
            this.Text = ResourcesSK1.DialogPasswordTitle;

            this._errorProvider.SetIconAlignment(this._tbConfNewPw, ErrorIconAlignment.MiddleLeft);

            // Starts empty so GetPwHash has a value to hash even if nothing was typed.
            this._stNewPassword = String.Empty;

            // Initial focus goes to Cancel rather than to a password box.
            this._cancelButton.Select();

            // Names longer than 42 characters keep their first 40 plus "(...)", so a 50-character
            // name shows as 45 characters; names of 41 or 42 characters stay whole.
            if (stNodeName.Length > 42)
            {
                this._tbCurrNodeName.Text = stNodeName.Substring(0, 40) + "(...)";
            }
            else
            {
                this._tbCurrNodeName.Text = stNodeName;
            }
        }
        

        /// <summary>
        /// Update all control states.
        /// </summary>
        private void UpdateControlState()
        {
            string stErrorText = String.Empty;

            // The comparison is ordinal and case-sensitive, and two empty boxes count as a match.
            if (this._tbNewPw.Text != this._tbConfNewPw.Text)
            {
                stErrorText = ResourcesSK1.GenericPassword + " != " + ResourcesSK1.GenericPasswordConfirm;
            }
            else
            {
                stErrorText = String.Empty;
            }
            // An empty error text removes the icon.
            this._errorProvider.SetError(this._tbConfNewPw, stErrorText);

            this._okButton.Enabled = (stErrorText == String.Empty);
        }

        /// <summary>
        /// TextChanged method.
        /// </summary>
        private void OnTextBoxNewPasswordTextChanged(object sender, System.EventArgs e)
        {
            // Only this handler copies text into _stNewPassword, so the digest always comes from
            // the first box and never from the confirmation box.
            this._stNewPassword = _tbNewPw.Text;
            UpdateControlState();
        }

        /// <summary>
        /// TextChanged method.
        /// </summary>
        private void OnTextBoxConfirmNewPasswordTextChanged(object sender, System.EventArgs e)
        {
            // The confirmation text is not stored; it only takes part in the match check.
            UpdateControlState();
        }

        private void OnFormEnter(object sender, System.EventArgs e)
        {
        }

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// No keyword is supplied; help is found through the URL from GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            string stKeyword = null;
            return stKeyword;
        }

        public string GetOnlineHelpUrl()
        {
            string stUrl = SrtsOnlineHelpTopics.DIALOG_CREATE_PASSWORD;
            return stUrl;
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the error provider created in InitializeComponent, so disposing it
            // also releases that provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method. Do not modify
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCreatePassword));
            this._lbNewPw = new System.Windows.Forms.Label();
            this._tbNewPw = new System.Windows.Forms.TextBox();
            this._tbConfNewPw = new System.Windows.Forms.TextBox();
            this._lbConfNewPw = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._lbNodeName = new System.Windows.Forms.Label();
            this._tbCurrNodeName = new System.Windows.Forms.TextBox();
            this._tbInfoText = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _lbNewPw
            // 
            resources.ApplyResources(this._lbNewPw, "_lbNewPw");
            this._lbNewPw.Name = "_lbNewPw";
            // 
            // _tbNewPw
            // 
            this._tbNewPw.AcceptsReturn = true;
            resources.ApplyResources(this._tbNewPw, "_tbNewPw");
            this._tbNewPw.Name = "_tbNewPw";
            this._tbNewPw.UseSystemPasswordChar = true;
            this._tbNewPw.TextChanged += new System.EventHandler(this.OnTextBoxNewPasswordTextChanged);
            // 
            // _tbConfNewPw
            // 
            this._tbConfNewPw.AcceptsReturn = true;
            resources.ApplyResources(this._tbConfNewPw, "_tbConfNewPw");
            this._tbConfNewPw.Name = "_tbConfNewPw";
            this._tbConfNewPw.UseSystemPasswordChar = true;
            this._tbConfNewPw.TextChanged += new System.EventHandler(this.OnTextBoxConfirmNewPasswordTextChanged);
            // 
            // _lbConfNewPw
            // 
            resources.ApplyResources(this._lbConfNewPw, "_lbConfNewPw");
            this._lbConfNewPw.Name = "_lbConfNewPw";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // _lbNodeName
            // 
            resources.ApplyResources(this._lbNodeName, "_lbNodeName");
            this._lbNodeName.Name = "_lbNodeName";
            // 
            // _tbCurrNodeName
            // 
            resources.ApplyResources(this._tbCurrNodeName, "_tbCurrNodeName");
            this._tbCurrNodeName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
            this._tbCurrNodeName.Name = "_tbCurrNodeName";
            this._tbCurrNodeName.ReadOnly = true;
            this._tbCurrNodeName.TabStop = false;
            // 
            // _tbInfoText
            // 
            resources.ApplyResources(this._tbInfoText, "_tbInfoText");
            this._tbInfoText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
            this._tbInfoText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbInfoText.Name = "_tbInfoText";
            this._tbInfoText.ReadOnly = true;
            this._tbInfoText.TabStop = false;
            // 
            // DialogCreatePassword
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._tbInfoText);
            this.Controls.Add(this._tbCurrNodeName);
            this.Controls.Add(this._lbNodeName);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._lbConfNewPw);
            this.Controls.Add(this._tbConfNewPw);
            this.Controls.Add(this._tbNewPw);
            this.Controls.Add(this._lbNewPw);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogCreatePassword";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #endregion
    }
}
