namespace PELTELOR.ElreVia.TestDrvMsgStorage
{
    partial class MsgStorageStoreMsgs
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this._selectCatButton = new System.Windows.Forms.Button();
            this._categoriesTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._severityComboBox = new System.Windows.Forms.ComboBox();
            this._messageFilterTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._messageKeyTextBox = new System.Windows.Forms.TextBox();
            this._backendOptionsTextBox = new System.Windows.Forms.TextBox();
            this._backendGroupBox = new System.Windows.Forms.GroupBox();
            this._backendOptionsLabel = new System.Windows.Forms.Label();
            this._labelBackend = new System.Windows.Forms.Label();
            this._backendComboBox = new System.Windows.Forms.ComboBox();
            this._selectionGroupBox = new System.Windows.Forms.GroupBox();
            this._backendGroupBox.SuspendLayout();
            this._selectionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _selectCatButton
            // 
            this._selectCatButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._selectCatButton.AutoSize = true;
            this._selectCatButton.Location = new System.Drawing.Point(346, 92);
            this._selectCatButton.Name = "_selectCatButton";
            this._selectCatButton.Size = new System.Drawing.Size(32, 23);
            this._selectCatButton.TabIndex = 17;
            this._selectCatButton.Text = "...";
            this._selectCatButton.UseVisualStyleBackColor = true;
            this._selectCatButton.Click += new System.EventHandler(this._selectCatButton_Click);
            // 
            // _categoriesTextBox
            // 
            this._categoriesTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._categoriesTextBox.Location = new System.Drawing.Point(108, 93);
            this._categoriesTextBox.Name = "_categoriesTextBox";
            this._categoriesTextBox.Size = new System.Drawing.Size(232, 20);
            this._categoriesTextBox.TabIndex = 16;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 96);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 15;
            this.label3.Text = "Categories:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = "Severity:";
            // 
            // _severityComboBox
            // 
            this._severityComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._severityComboBox.FormattingEnabled = true;
            this._severityComboBox.Location = new System.Drawing.Point(108, 65);
            this._severityComboBox.Name = "_severityComboBox";
            this._severityComboBox.Size = new System.Drawing.Size(270, 21);
            this._severityComboBox.TabIndex = 13;
            // 
            // _messageFilterTextBox
            // 
            this._messageFilterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._messageFilterTextBox.Location = new System.Drawing.Point(108, 13);
            this._messageFilterTextBox.Name = "_messageFilterTextBox";
            this._messageFilterTextBox.Size = new System.Drawing.Size(270, 20);
            this._messageFilterTextBox.TabIndex = 18;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Filter for message:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 42);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(85, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "Key of message:";
            // 
            // _messageKeyTextBox
            // 
            this._messageKeyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._messageKeyTextBox.Location = new System.Drawing.Point(108, 39);
            this._messageKeyTextBox.Name = "_messageKeyTextBox";
            this._messageKeyTextBox.Size = new System.Drawing.Size(270, 20);
            this._messageKeyTextBox.TabIndex = 21;
            // 
            // _backendOptionsTextBox
            // 
            this._backendOptionsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._backendOptionsTextBox.Location = new System.Drawing.Point(108, 46);
            this._backendOptionsTextBox.Name = "_backendOptionsTextBox";
            this._backendOptionsTextBox.Size = new System.Drawing.Size(270, 20);
            this._backendOptionsTextBox.TabIndex = 22;
            // 
            // _backendGroupBox
            // 
            this._backendGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._backendGroupBox.Controls.Add(this._backendOptionsTextBox);
            this._backendGroupBox.Controls.Add(this._backendOptionsLabel);
            this._backendGroupBox.Controls.Add(this._labelBackend);
            this._backendGroupBox.Controls.Add(this._backendComboBox);
            this._backendGroupBox.Location = new System.Drawing.Point(3, 131);
            this._backendGroupBox.Name = "_backendGroupBox";
            this._backendGroupBox.Size = new System.Drawing.Size(384, 74);
            this._backendGroupBox.TabIndex = 23;
            this._backendGroupBox.TabStop = false;
            this._backendGroupBox.Text = "Store backend";
            // 
            // _backendOptionsLabel
            // 
            this._backendOptionsLabel.AutoSize = true;
            this._backendOptionsLabel.Location = new System.Drawing.Point(6, 49);
            this._backendOptionsLabel.Name = "_backendOptionsLabel";
            this._backendOptionsLabel.Size = new System.Drawing.Size(90, 13);
            this._backendOptionsLabel.TabIndex = 16;
            this._backendOptionsLabel.Text = "Backend options:";
            // 
            // _labelBackend
            // 
            this._labelBackend.AutoSize = true;
            this._labelBackend.Location = new System.Drawing.Point(6, 22);
            this._labelBackend.Name = "_labelBackend";
            this._labelBackend.Size = new System.Drawing.Size(53, 13);
            this._labelBackend.TabIndex = 15;
            this._labelBackend.Text = "Backend:";
            // 
            // _backendComboBox
            // 
            this._backendComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._backendComboBox.FormattingEnabled = true;
            this._backendComboBox.Location = new System.Drawing.Point(108, 19);
            this._backendComboBox.Name = "_backendComboBox";
            this._backendComboBox.Size = new System.Drawing.Size(270, 21);
            this._backendComboBox.TabIndex = 14;
            this._backendComboBox.SelectedIndexChanged += new System.EventHandler(this._backendComboBox_SelectedIndexChanged);
            // 
            // _selectionGroupBox
            // 
            this._selectionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._selectionGroupBox.Controls.Add(this._categoriesTextBox);
            this._selectionGroupBox.Controls.Add(this._severityComboBox);
            this._selectionGroupBox.Controls.Add(this.label4);
            this._selectionGroupBox.Controls.Add(this.label2);
            this._selectionGroupBox.Controls.Add(this._messageKeyTextBox);
            this._selectionGroupBox.Controls.Add(this.label3);
            this._selectionGroupBox.Controls.Add(this.label1);
            this._selectionGroupBox.Controls.Add(this._selectCatButton);
            this._selectionGroupBox.Controls.Add(this._messageFilterTextBox);
            this._selectionGroupBox.Location = new System.Drawing.Point(3, 3);
            this._selectionGroupBox.Name = "_selectionGroupBox";
            this._selectionGroupBox.Size = new System.Drawing.Size(384, 122);
            this._selectionGroupBox.TabIndex = 24;
            this._selectionGroupBox.TabStop = false;
            this._selectionGroupBox.Text = "Message selection";
            // 
            // MsgStorageStoreMsgs
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._selectionGroupBox);
            this.Controls.Add(this._backendGroupBox);
            this.Name = "MsgStorageStoreMsgs";
            this.Size = new System.Drawing.Size(390, 215);
            this._backendGroupBox.ResumeLayout(false);
            this._backendGroupBox.PerformLayout();
            this._selectionGroupBox.ResumeLayout(false);
            this._selectionGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button _selectCatButton;
        private System.Windows.Forms.TextBox _categoriesTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _severityComboBox;
        private System.Windows.Forms.TextBox _messageFilterTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _messageKeyTextBox;
        private System.Windows.Forms.GroupBox _backendGroupBox;
        private System.Windows.Forms.TextBox _backendOptionsTextBox;
        private System.Windows.Forms.Label _backendOptionsLabel;
        private System.Windows.Forms.Label _labelBackend;
        private System.Windows.Forms.ComboBox _backendComboBox;
        private System.Windows.Forms.GroupBox _selectionGroupBox;
    }
}
