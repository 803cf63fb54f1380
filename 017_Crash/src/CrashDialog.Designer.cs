namespace Crash {
    partial class CrashDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label _captionLabel;
        private System.Windows.Forms.Panel _topPanel;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.Label _textLabel1;
        private System.Windows.Forms.Label _textLabel2;
        private System.Windows.Forms.Label _textLabel3;
        private System.Windows.Forms.Label _textLabel4;
        private System.Windows.Forms.TextBox _descriptionTextBox;
        private System.Windows.Forms.Button _sendButton;
        private System.Windows.Forms.Button _dontSendButton;
        private System.Windows.Forms.CheckBox _restartCheckBox;
        private System.Windows.Forms.GroupBox _divider1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label _textLabel5;
        private System.Windows.Forms.Button _saveButton;
        private System.Windows.Forms.CheckBox _includeProjectFileCheckBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label _textLabel6;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.LinkLabel supportLink;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrashDialog));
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
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._textLabel6 = new System.Windows.Forms.Label();
			this.supportLink = new System.Windows.Forms.LinkLabel();
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this._topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.mainLayout.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _captionLabel
			// 
			this._captionLabel.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this._captionLabel, "_captionLabel");
			this._captionLabel.Name = "_captionLabel";
			// 
			// _topPanel
			// 
			this._topPanel.BackColor = System.Drawing.SystemColors.Window;
			this._topPanel.Controls.Add(this._pictureBox);
			this._topPanel.Controls.Add(this._captionLabel);
			this._topPanel.Controls.Add(this._divider1);
			resources.ApplyResources(this._topPanel, "_topPanel");
			this._topPanel.Name = "_topPanel";
			// 
			// _pictureBox
			// 
			resources.ApplyResources(this._pictureBox, "_pictureBox");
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
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._textLabel1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._textLabel2, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._textLabel3, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this._textLabel5, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this._textLabel4, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this._descriptionTextBox, 0, 4);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._textLabel6, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.supportLink, 0, 1);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// _textLabel6
			// 
			resources.ApplyResources(this._textLabel6, "_textLabel6");
			this._textLabel6.Name = "_textLabel6";
			// 
			// supportLink
			// 
			resources.ApplyResources(this.supportLink, "supportLink");
			this.supportLink.Name = "supportLink";
			this.supportLink.TabStop = true;
			this.supportLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnSupportLinkClicked);
			// 
			// mainLayout
			// 
			resources.ApplyResources(this.mainLayout, "mainLayout");
			this.mainLayout.Controls.Add(this.tableLayoutPanel3, 0, 2);
			this.mainLayout.Controls.Add(this.tableLayoutPanel1, 0, 0);
			this.mainLayout.Controls.Add(this.groupBox1, 0, 1);
			this.mainLayout.Name = "mainLayout";
			// 
			// tableLayoutPanel3
			// 
			resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
			this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel1, 0, 2);
			this.tableLayoutPanel3.Controls.Add(this._restartCheckBox, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this._includeProjectFileCheckBox, 0, 1);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this._dontSendButton);
			this.flowLayoutPanel1.Controls.Add(this._saveButton);
			this.flowLayoutPanel1.Controls.Add(this._sendButton);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// CrashDialog
			// 
			this.AcceptButton = this._sendButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._dontSendButton;
			this.Controls.Add(this.mainLayout);
			this.Controls.Add(this._topPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CrashDialog";
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this._topPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
    }
}
