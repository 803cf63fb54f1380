/*
 * Modal confirmation form shown before connecting to a safety controller. It displays the device
 * object, PLC identification and current node name, and it takes a new node name and, unless the
 * connection type is CONFIRM_BY_ACTION, a device identification code. The caller must construct
 * it, call Initialize and then show it. Initialize fills the texts, resizes the form and raises
 * _bReloading so the text-change handlers skip validation while fields are filled. Each edit
 * checks only its own box and sets OK from that box alone. On OK the texts are copied into
 * NewNodeName and CodeID for the caller to read after the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.Win32;

using PELTELOR.ElreVia.Safety;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using PELTELOR.ElreVia.SafetyOnline.SK1;



namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
    /// <summary>
    /// Dialog to confirm to connect to a safety PLC by identification.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class DialogSafetyConnectByID : System.Windows.Forms.Form, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Extra height removed together with the identification row when that row is dropped.
        /// </summary>
        private const int PADDING_PIXEL = 15;

        #region Properties

        /// <summary>
        /// New node name
        /// </summary>
        private string _stNewNodeName;
        /// <summary>
        /// Holds the value passed to Initialize until OK copies the edited box; after Cancel it
        /// still returns that initial value.
        /// </summary>
        public string NewNodeName
        {
            get
            {
                return _stNewNodeName;
            }
        }

        /// <summary>
        /// Code ID
        /// </summary>
        private string _stCodeID;
        /// <summary>
        /// Stays null until OK is clicked, because only OkButtonClick assigns it.
        /// </summary>
        public string CodeID
        {
            get
            {
                return _stCodeID;
            }
        }
        #endregion

        private System.Windows.Forms.GroupBox _grpBox;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.TextBox _tbNewNodeName;
        private System.Windows.Forms.Label _lbInstName;
        private System.Windows.Forms.Label _lbDevObj;
        private System.Windows.Forms.TextBox _tbCurrNodeName;
        private System.Windows.Forms.Label _lbDevice;
        private System.Windows.Forms.Label _lbTarget;
        private System.Windows.Forms.Label _lbCurrent;
        private System.Windows.Forms.Label _lbNew;
        /// <summary>
        /// When true, OnShown closes the form at once without waiting for the user.
        /// </summary>
        private bool _bAutoClose = false;
        /// <summary>
        /// True only while Initialize runs, so assigning texts there does not change OK's enabled
        /// state.
        /// </summary>
        private bool _bReloading = false;
        private System.Windows.Forms.Label _lbIdName;
        private System.Windows.Forms.TextBox _tbId;
        private Guid _guidDeviceObject = Guid.Empty;
        private System.Windows.Forms.TextBox _tbInfoText;
        private System.Windows.Forms.Label _lbMessage;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        

        /// <summary>
        /// Initializes a new instance of the DialogSafetyConnectByID class.
        /// </summary>
        public DialogSafetyConnectByID()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        /// <param name="guidDeviceObject">Device Object Id.</param>
        /// <param name="type">Connection type.</param>
        /// <param name="stNameOfDeviceObject">Device Object Name.</param>
        /// <param name="stPLCIdent">Project Identification.</param>
        /// <param name="stCurrNodeName">Current Node Name.</param>
        /// <param name="stNewNodeName">New Node Name.</param>
        /// <param name="stCustomPlcInfo">Custom PLC information.</param>
        /// <param name="bAutoClose">Whether the dialog should automatically close itself.</param>
        internal void Initialize(Guid guidDeviceObject, SosConnectionType type, string stNameOfDeviceObject,
                                    string stPLCIdent, string stCurrNodeName,
                                    string stNewNodeName, string stCustomPlcInfo, bool bAutoClose)
        {
            _bAutoClose = bAutoClose;
            _guidDeviceObject = guidDeviceObject;

            // Raised before any text is assigned, because setting _tbNewNodeName.Text fires
            // NewNodeNameTextChanged.
            _bReloading = true;
            _cancelButton.Select();

            this._lbCurrent.Text = ResourcesSK1.GenericCurrent;
            this._lbTarget.Text = ResourcesSK1.GenericDeviceType;
            this._lbDevice.Text = ResourcesSK1.GenericDeviceObject;
            this._lbNew.Text = ResourcesSK1.GenericNew;
            this._grpBox.Text = ResourcesSK1.GenericNodeName;

            this.BackColor = CommonDefinitions.SafetyLightYellow;
            this._lbDevice.BackColor = CommonDefinitions.SafetyLightYellow;
            this._lbDevObj.BackColor = CommonDefinitions.SafetyLightYellow;
            this._lbTarget.BackColor = CommonDefinitions.SafetyLightYellow;
            this._lbInstName.BackColor = CommonDefinitions.SafetyLightYellow;
            this._grpBox.BackColor = CommonDefinitions.SafetyLightYellow;
            this._lbCurrent.BackColor = CommonDefinitions.SafetyLightYellow;
            this._lbNew.BackColor = CommonDefinitions.SafetyLightYellow;
            this._tbCurrNodeName.BackColor = CommonDefinitions.SafetyLightYellow;
            
            // Values longer than 42 characters keep their first 40 plus "(...)", so a 60-character
            // name shows as 45 characters; the device object and identification labels below
            // follow the same rule.
            if (stCurrNodeName.Length > 42)
            {
                this._tbCurrNodeName.Text = stCurrNodeName.Substring(0, 40) + "(...)";
            }
            else
            {
                this._tbCurrNodeName.Text = stCurrNodeName;
            }

            // get name of device object cut it to shorter length if necessary
            if (stNameOfDeviceObject.Length > 42)
            {
                this._lbDevObj.Text = stNameOfDeviceObject.Substring(0, 40) + "(...)";
            }
            else
            {
                this._lbDevObj.Text = stNameOfDeviceObject;
            }

            // get application name cut it to shorter length if necessary
            if (stPLCIdent.Length > 42)
            {
                this._lbInstName.Text = stPLCIdent.Substring(0, 40) + "(...)";
            }
            else
            {
                this._lbInstName.Text = stPLCIdent;
            }

            // The text-change event this fires returns early, so OK keeps its designer state
            // instead of being checked against this name.
            _tbNewNodeName.Text = stNewNodeName;
            // Seeds the property so the caller gets the proposed name back even when OK is never
            // clicked.
            _stNewNodeName = stNewNodeName;

            // _lbMessage has a designer minimum size of 432x37; if this text leaves it taller, the
            // size adjustments below account for the extra height.
            _lbMessage.Text = stCustomPlcInfo;
            
            _lbIdName.Text = ResourcesSK1.DialogConnectLabelDeviceIdentification;
            _tbInfoText.Text = ResourcesSK1.DialogConnectLableConfirmConnectionToPlc;

            this.Text = ResourcesSK1.DialogConnectTitleConnectToSafetyPlc;

            // Confirmation by action needs no identification code, so the identification row is
            // removed and the form shrinks.
            if (type == SosConnectionType.CONFIRM_BY_ACTION)
            {
                // Starting reduction is twice the label height plus 15; for example, a 13-pixel
                // label gives 13 + 13 + 15 = 41.
                int iDirtyPixels = this._lbIdName.Size.Height +
                                    this._lbIdName.Size.Height +
                                    PADDING_PIXEL;

                // Height that a grown message label adds is taken off the reduction; with a
                // 50-pixel label and a 37-pixel minimum, 41 − 13 = 28 pixels are removed.
                if (this._lbMessage.Size.Height > this._lbMessage.MinimumSize.Height)
                {
                    iDirtyPixels -= this._lbMessage.Height - this._lbMessage.MinimumSize.Height;
                }
                else
                {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
                
                this.Size = new Size(this.Size.Width, this.Size.Height - iDirtyPixels);
                
                // With the identification box removed, its handler never fires, so only the node
                // name handler sets OK from then on.
                this.Controls.Remove(this._lbIdName);
                this.Controls.Remove(this._tbId);
            }
            else
            {
                // Otherwise the form grows by the message label's excess height; a 50-pixel label
                // with a 37-pixel minimum adds 13 pixels.
                if (this._lbMessage.Size.Height > this._lbMessage.MinimumSize.Height)
                {
                    this.Size = new Size(this.Size.Width, this.Size.Height + this._lbMessage.Height - this._lbMessage.MinimumSize.Height);
                }
                else
                {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
            }
			
            // Cleared last so later edits by the user are checked.
            _bReloading = false;
        }
        

        /// <summary>
        /// Calling the base first lets Shown subscribers run before an automatic close; after such
        /// a close OkButtonClick never runs, so CodeID stays null.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (_bAutoClose)
            {
                Close();
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// Runs on the click before the OK result closes the form, so both properties hold the
        /// edited texts once the dialog returns.
        /// </summary>
        private void OkButtonClick(object sender, System.EventArgs e)
        {
            _stNewNodeName = _tbNewNodeName.Text;
            _stCodeID = _tbId.Text;
        }

        private void IDTextChanged(object sender, EventArgs e)
        {
            if (_bReloading)
            {
                return;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            // Empty input disables OK; otherwise the character check alone decides.
            if (this._tbId.Text != String.Empty)
            {
                _okButton.Enabled = InternalHelper.CheckTextForValidCharacters(this._tbId.Text);
            }
            else
            {
                _okButton.Enabled = false;
            }
        }

        private void NewNodeNameTextChanged(object sender, EventArgs e)
        {
            if (_bReloading)
            {
                return;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            if (this._tbNewNodeName.Text != String.Empty)
            {
                // The name must also be shorter than 80 characters, so 79 characters can pass
                // while 80 always disables OK.
                _okButton.Enabled = InternalHelper.CheckTextForValidCharacters(this._tbNewNodeName.Text) && (this._tbNewNodeName.Text.Length < 80);
            }
            else
            {
                _okButton.Enabled = false;
            }
        }

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Gets the keyword of a Help topic.
        /// </summary>
        /// <returns>A keyword.</returns>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is supplied; help is found through the URL from GetOnlineHelpUrl.
            string stUrl = null;

            return stUrl;
        }

        /// <summary>
        /// Gets the url of a html document.
        /// </summary>
        /// <returns>An url.</returns>
        public string GetOnlineHelpUrl()
        {
            string stUrl = SrtsOnlineHelpTopics.DIALOG_CONNECT;

            return stUrl;
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent in this form never assigns components, so here only base.Dispose
            // releases resources.
            if (disposing && (components != null))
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSafetyConnectByID));
            this._lbDevice = new System.Windows.Forms.Label();
            this._lbTarget = new System.Windows.Forms.Label();
            this._lbCurrent = new System.Windows.Forms.Label();
            this._grpBox = new System.Windows.Forms.GroupBox();
            this._tbCurrNodeName = new System.Windows.Forms.TextBox();
            this._tbNewNodeName = new System.Windows.Forms.TextBox();
            this._lbNew = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._lbInstName = new System.Windows.Forms.Label();
            this._lbDevObj = new System.Windows.Forms.Label();
            this._lbIdName = new System.Windows.Forms.Label();
            this._tbId = new System.Windows.Forms.TextBox();
            this._tbInfoText = new System.Windows.Forms.TextBox();
            this._lbMessage = new System.Windows.Forms.Label();
            this._grpBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lbDevice
            // 
            resources.ApplyResources(this._lbDevice, "_lbDevice");
            this._lbDevice.Name = "_lbDevice";
            // 
            // _lbTarget
            // 
            resources.ApplyResources(this._lbTarget, "_lbTarget");
            this._lbTarget.Name = "_lbTarget";
            // 
            // _lbCurrent
            // 
            resources.ApplyResources(this._lbCurrent, "_lbCurrent");
            this._lbCurrent.Name = "_lbCurrent";
            // 
            // _grpBox
            // 
            resources.ApplyResources(this._grpBox, "_grpBox");
            this._grpBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
            this._grpBox.Controls.Add(this._tbCurrNodeName);
            this._grpBox.Controls.Add(this._tbNewNodeName);
            this._grpBox.Controls.Add(this._lbNew);
            this._grpBox.Controls.Add(this._lbCurrent);
            this._grpBox.Name = "_grpBox";
            this._grpBox.TabStop = false;
            // 
            // _tbCurrNodeName
            // 
            resources.ApplyResources(this._tbCurrNodeName, "_tbCurrNodeName");
            this._tbCurrNodeName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
            this._tbCurrNodeName.Name = "_tbCurrNodeName";
            this._tbCurrNodeName.ReadOnly = true;
            this._tbCurrNodeName.TabStop = false;
            // 
            // _tbNewNodeName
            // 
            resources.ApplyResources(this._tbNewNodeName, "_tbNewNodeName");
            this._tbNewNodeName.Name = "_tbNewNodeName";
            this._tbNewNodeName.TextChanged += new System.EventHandler(this.NewNodeNameTextChanged);
            // 
            // _lbNew
            // 
            resources.ApplyResources(this._lbNew, "_lbNew");
            this._lbNew.Name = "_lbNew";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _lbInstName
            // 
            resources.ApplyResources(this._lbInstName, "_lbInstName");
            this._lbInstName.Name = "_lbInstName";
            // 
            // _lbDevObj
            // 
            resources.ApplyResources(this._lbDevObj, "_lbDevObj");
            this._lbDevObj.Name = "_lbDevObj";
            // 
            // _lbIdName
            // 
            resources.ApplyResources(this._lbIdName, "_lbIdName");
            this._lbIdName.Name = "_lbIdName";
            // 
            // _tbId
            // 
            resources.ApplyResources(this._tbId, "_tbId");
            this._tbId.Name = "_tbId";
            this._tbId.TextChanged += new System.EventHandler(this.IDTextChanged);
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
            // _lbMessage
            // 
            resources.ApplyResources(this._lbMessage, "_lbMessage");
            this._lbMessage.MinimumSize = new System.Drawing.Size(432, 37);
            this._lbMessage.Name = "_lbMessage";
            // 
            // DialogSafetyConnectByID
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(185)))));
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._lbMessage);
            this.Controls.Add(this._tbInfoText);
            this.Controls.Add(this._tbId);
            this.Controls.Add(this._lbIdName);
            this.Controls.Add(this._lbDevObj);
            this.Controls.Add(this._lbInstName);
            this.Controls.Add(this._lbTarget);
            this.Controls.Add(this._lbDevice);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._grpBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogSafetyConnectByID";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._grpBox.ResumeLayout(false);
            this._grpBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
