namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    partial class ExecuteCommand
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteCommand));
            this.label1 = new System.Windows.Forms.Label();
            this._arg1TextBox = new System.Windows.Forms.TextBox();
            this._LabelArg1 = new System.Windows.Forms.Label();
            this._LabelArg2 = new System.Windows.Forms.Label();
            this._arg2TextBox = new System.Windows.Forms.TextBox();
            this._menuCategory = new System.Windows.Forms.ComboBox();
            this._menuItem = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._cbAsynchron = new System.Windows.Forms.CheckBox();
            this._executeViaCommandManagerCheckBox = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._flexibleArgListTextBox = new System.Windows.Forms.TextBox();
            this._flexibleArgListRadioButton = new System.Windows.Forms.RadioButton();
            this._legacyArgListRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Command Item:";
            // 
            // _arg1TextBox
            // 
            this._arg1TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._arg1TextBox.Location = new System.Drawing.Point(76, 180);
            this._arg1TextBox.Name = "_arg1TextBox";
            this._arg1TextBox.Size = new System.Drawing.Size(210, 20);
            this._arg1TextBox.TabIndex = 4;
            this.toolTip1.SetToolTip(this._arg1TextBox, "In the legacy mode, only two arguments can be specified.\r\nEmpty strings cannot be " +
        "passed.\r\nNeeded for backwards compatibility with Test Manager 4.0.1.1 and older.");
            // 
            // _LabelArg1
            // 
            this._LabelArg1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._LabelArg1.AutoSize = true;
            this._LabelArg1.Location = new System.Drawing.Point(6, 183);
            this._LabelArg1.Name = "_LabelArg1";
            this._LabelArg1.Size = new System.Drawing.Size(64, 13);
            this._LabelArg1.TabIndex = 3;
            this._LabelArg1.Text = "Argument 1:";
            this.toolTip1.SetToolTip(this._LabelArg1, "In the legacy mode, only two arguments can be specified.\r\nEmpty strings cannot be " +
        "passed.\r\nNeeded for backwards compatibility with Test Manager 4.0.1.1 and older.");
            // 
            // _LabelArg2
            // 
            this._LabelArg2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._LabelArg2.AutoSize = true;
            this._LabelArg2.Location = new System.Drawing.Point(6, 209);
            this._LabelArg2.Name = "_LabelArg2";
            this._LabelArg2.Size = new System.Drawing.Size(64, 13);
            this._LabelArg2.TabIndex = 5;
            this._LabelArg2.Text = "Argument 2:";
            this.toolTip1.SetToolTip(this._LabelArg2, "In the legacy mode, only two arguments can be specified.\r\nEmpty strings cannot be " +
        "passed.\r\nNeeded for backwards compatibility with Test Manager 4.0.1.1 and older.");
            // 
            // _arg2TextBox
            // 
            this._arg2TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._arg2TextBox.Location = new System.Drawing.Point(76, 206);
            this._arg2TextBox.Name = "_arg2TextBox";
            this._arg2TextBox.Size = new System.Drawing.Size(210, 20);
            this._arg2TextBox.TabIndex = 6;
            this.toolTip1.SetToolTip(this._arg2TextBox, "In the legacy mode, only two arguments can be specified.\r\nEmpty strings cannot be " +
        "passed.\r\nNeeded for backwards compatibility with Test Manager 4.0.1.1 and older.");
            // 
            // _menuCategory
            // 
            this._menuCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._menuCategory.FormattingEnabled = true;
            this._menuCategory.Location = new System.Drawing.Point(111, 3);
            this._menuCategory.Name = "_menuCategory";
            this._menuCategory.Size = new System.Drawing.Size(184, 21);
            this._menuCategory.TabIndex = 1;
            this._menuCategory.SelectedIndexChanged += new System.EventHandler(this.menuCategory_SelectedIndexChanged);
            this._menuCategory.Leave += new System.EventHandler(this._menuCategory_Leave);
            // 
            // _menuItem
            // 
            this._menuItem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._menuItem.Location = new System.Drawing.Point(111, 30);
            this._menuItem.Name = "_menuItem";
            this._menuItem.Size = new System.Drawing.Size(184, 21);
            this._menuItem.TabIndex = 3;
            this._menuItem.SelectedIndexChanged += new System.EventHandler(this._menuItem_SelectedIndexChanged);
            this._menuItem.Leave += new System.EventHandler(this._menuItem_Leave);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(102, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Command Category:";
            // 
            // _cbAsynchron
            // 
            this._cbAsynchron.AutoSize = true;
            this._cbAsynchron.Location = new System.Drawing.Point(3, 57);
            this._cbAsynchron.Name = "_cbAsynchron";
            this._cbAsynchron.Size = new System.Drawing.Size(171, 17);
            this._cbAsynchron.TabIndex = 4;
            this._cbAsynchron.Text = "Run command asynchronously";
            this.toolTip1.SetToolTip(this._cbAsynchron, "The command will be run asynchroneously the next time when the message loop is pum" +
        "ped.\r\n");
            this._cbAsynchron.UseVisualStyleBackColor = true;
            // 
            // _executeViaCommandManagerCheckBox
            // 
            this._executeViaCommandManagerCheckBox.AutoSize = true;
            this._executeViaCommandManagerCheckBox.Location = new System.Drawing.Point(3, 80);
            this._executeViaCommandManagerCheckBox.Name = "_executeViaCommandManagerCheckBox";
            this._executeViaCommandManagerCheckBox.Size = new System.Drawing.Size(253, 17);
            this._executeViaCommandManagerCheckBox.TabIndex = 5;
            this._executeViaCommandManagerCheckBox.Text = "Execute via Command Manager (recommended)";
            this.toolTip1.SetToolTip(this._executeViaCommandManagerCheckBox, resources.GetString("_executeViaCommandManagerCheckBox.ToolTip"));
            this._executeViaCommandManagerCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this._flexibleArgListTextBox);
            this.groupBox1.Controls.Add(this._flexibleArgListRadioButton);
            this.groupBox1.Controls.Add(this._legacyArgListRadioButton);
            this.groupBox1.Controls.Add(this._arg1TextBox);
            this.groupBox1.Controls.Add(this._LabelArg1);
            this.groupBox1.Controls.Add(this._LabelArg2);
            this.groupBox1.Controls.Add(this._arg2TextBox);
            this.groupBox1.Location = new System.Drawing.Point(3, 103);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(292, 232);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Command Arguments:";
            // 
            // _flexibleArgListTextBox
            // 
            this._flexibleArgListTextBox.AcceptsReturn = true;
            this._flexibleArgListTextBox.AcceptsTab = true;
            this._flexibleArgListTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._flexibleArgListTextBox.Location = new System.Drawing.Point(6, 42);
            this._flexibleArgListTextBox.Multiline = true;
            this._flexibleArgListTextBox.Name = "_flexibleArgListTextBox";
            this._flexibleArgListTextBox.Size = new System.Drawing.Size(280, 109);
            this._flexibleArgListTextBox.TabIndex = 1;
            this.toolTip1.SetToolTip(this._flexibleArgListTextBox, resources.GetString("_flexibleArgListTextBox.ToolTip"));
            this._flexibleArgListTextBox.WordWrap = false;
            // 
            // _flexibleArgListRadioButton
            // 
            this._flexibleArgListRadioButton.AutoSize = true;
            this._flexibleArgListRadioButton.Location = new System.Drawing.Point(6, 19);
            this._flexibleArgListRadioButton.Name = "_flexibleArgListRadioButton";
            this._flexibleArgListRadioButton.Size = new System.Drawing.Size(191, 17);
            this._flexibleArgListRadioButton.TabIndex = 0;
            this._flexibleArgListRadioButton.TabStop = true;
            this._flexibleArgListRadioButton.Text = "Flexible Argument List (one per line)";
            this.toolTip1.SetToolTip(this._flexibleArgListRadioButton, resources.GetString("_flexibleArgListRadioButton.ToolTip"));
            this._flexibleArgListRadioButton.UseVisualStyleBackColor = true;
            this._flexibleArgListRadioButton.CheckedChanged += new System.EventHandler(this._flexibleArgListRadioButton_CheckedChanged);
            // 
            // _legacyArgListRadioButton
            // 
            this._legacyArgListRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._legacyArgListRadioButton.AutoSize = true;
            this._legacyArgListRadioButton.Location = new System.Drawing.Point(6, 157);
            this._legacyArgListRadioButton.Name = "_legacyArgListRadioButton";
            this._legacyArgListRadioButton.Size = new System.Drawing.Size(211, 17);
            this._legacyArgListRadioButton.TabIndex = 2;
            this._legacyArgListRadioButton.TabStop = true;
            this._legacyArgListRadioButton.Text = "Legacy Mode (backwards compatibility)";
            this.toolTip1.SetToolTip(this._legacyArgListRadioButton, "In the legacy mode, only two arguments can be specified.\r\nEmpty strings cannot be " +
        "passed.\r\nNeeded for backwards compatibility with Test Manager 4.0.1.1 and older.");
            this._legacyArgListRadioButton.UseVisualStyleBackColor = true;
            this._legacyArgListRadioButton.CheckedChanged += new System.EventHandler(this._flexibleArgListRadioButton_CheckedChanged);
            // 
            // ExecuteCommand
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._executeViaCommandManagerCheckBox);
            this.Controls.Add(this._cbAsynchron);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._menuItem);
            this.Controls.Add(this._menuCategory);
            this.Controls.Add(this.label1);
            this.Name = "ExecuteCommand";
            this.Size = new System.Drawing.Size(298, 338);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
