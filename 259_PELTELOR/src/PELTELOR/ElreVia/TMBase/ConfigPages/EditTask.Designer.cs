namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    partial class EditTask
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
            this._taskLabel = new System.Windows.Forms.Label();
            this._taskNameTextBox = new System.Windows.Forms.TextBox();
            this._taskUseSelected = new System.Windows.Forms.Button();
            this._priorityTextBox = new System.Windows.Forms.TextBox();
            this._priorityEnabledCheckbox = new System.Windows.Forms.CheckBox();
            this._intervalTimeTextBox = new System.Windows.Forms.TextBox();
            this._intervalUnitTextBox = new System.Windows.Forms.TextBox();
            this._intervalUnitLabel = new System.Windows.Forms.Label();
            this._priorityGroupBox = new System.Windows.Forms.GroupBox();
            this._intervalGroupBox = new System.Windows.Forms.GroupBox();
            this._intervalEnabledCheckBox = new System.Windows.Forms.CheckBox();
            this._WatchDogGroupBox = new System.Windows.Forms.GroupBox();
            this._watchDogSensitivityLabel = new System.Windows.Forms.Label();
            this._watchDogTimeLabel = new System.Windows.Forms.Label();
            this._watchDogDisableRadioButton = new System.Windows.Forms.RadioButton();
            this._watchDogEnableRadioButton = new System.Windows.Forms.RadioButton();
            this._watchDogSensitivityTextBox = new System.Windows.Forms.TextBox();
            this._watchDogUnitLabel = new System.Windows.Forms.Label();
            this._watchDogTimeTextBox = new System.Windows.Forms.TextBox();
            this._watchDogUnitTextBox = new System.Windows.Forms.TextBox();
            this._watchDogEnabledCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this._removePouUseSelected = new System.Windows.Forms.Button();
            this._removePouTextBox = new System.Windows.Forms.TextBox();
            this._addPouUseSelected = new System.Windows.Forms.Button();
            this._addPouTextBox = new System.Windows.Forms.TextBox();
            this._removePouEnableCheckBox = new System.Windows.Forms.CheckBox();
            this._addPouEnableCheckBox = new System.Windows.Forms.CheckBox();
            this._tlpPous = new System.Windows.Forms.TableLayoutPanel();
            this._editTaskBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._priorityGroupBox.SuspendLayout();
            this._intervalGroupBox.SuspendLayout();
            this._WatchDogGroupBox.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this._tlpPous.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._editTaskBindingSource)).BeginInit();
            this._tlpMain.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _taskLabel
            // 
            this._taskLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._taskLabel.AutoSize = true;
            this._taskLabel.Location = new System.Drawing.Point(3, 8);
            this._taskLabel.Name = "_taskLabel";
            this._taskLabel.Size = new System.Drawing.Size(34, 13);
            this._taskLabel.TabIndex = 0;
            this._taskLabel.Text = "Task:";
            // 
            // _taskNameTextBox
            // 
            this._taskNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._taskNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "Task", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._taskNameTextBox.Location = new System.Drawing.Point(43, 4);
            this._taskNameTextBox.Name = "_taskNameTextBox";
            this._taskNameTextBox.Size = new System.Drawing.Size(264, 20);
            this._taskNameTextBox.TabIndex = 1;
            // 
            // _taskUseSelected
            // 
            this._taskUseSelected.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._taskUseSelected.AutoSize = true;
            this._taskUseSelected.Location = new System.Drawing.Point(313, 3);
            this._taskUseSelected.Name = "_taskUseSelected";
            this._taskUseSelected.Size = new System.Drawing.Size(98, 23);
            this._taskUseSelected.TabIndex = 2;
            this._taskUseSelected.Text = "Current Selection";
            this._taskUseSelected.UseVisualStyleBackColor = true;
            this._taskUseSelected.Click += new System.EventHandler(_taskUseSelected_Click);
            // 
            // _priorityTextBox
            // 
            this._priorityTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "Priority", true));
            this._priorityTextBox.Location = new System.Drawing.Point(85, 16);
            this._priorityTextBox.Name = "_priorityTextBox";
            this._priorityTextBox.Size = new System.Drawing.Size(177, 20);
            this._priorityTextBox.TabIndex = 4;
            // 
            // _priorityEnabledCheckbox
            // 
            this._priorityEnabledCheckbox.AutoSize = true;
            this._priorityEnabledCheckbox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._editTaskBindingSource, "PriorityEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._priorityEnabledCheckbox.Location = new System.Drawing.Point(6, 19);
            this._priorityEnabledCheckbox.Name = "_priorityEnabledCheckbox";
            this._priorityEnabledCheckbox.Size = new System.Drawing.Size(63, 17);
            this._priorityEnabledCheckbox.TabIndex = 3;
            this._priorityEnabledCheckbox.Text = "Change";
            this._priorityEnabledCheckbox.UseVisualStyleBackColor = true;
            this._priorityEnabledCheckbox.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // _intervalTimeTextBox
            // 
            this._intervalTimeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "IntervalTime", true));
            this._intervalTimeTextBox.Location = new System.Drawing.Point(85, 17);
            this._intervalTimeTextBox.Name = "_intervalTimeTextBox";
            this._intervalTimeTextBox.Size = new System.Drawing.Size(177, 20);
            this._intervalTimeTextBox.TabIndex = 6;
            // 
            // _intervalUnitTextBox
            // 
            this._intervalUnitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "IntervalUnit", true));
            this._intervalUnitTextBox.Location = new System.Drawing.Point(303, 17);
            this._intervalUnitTextBox.Name = "_intervalUnitTextBox";
            this._intervalUnitTextBox.Size = new System.Drawing.Size(53, 20);
            this._intervalUnitTextBox.TabIndex = 7;
            // 
            // _intervalUnitLabel
            // 
            this._intervalUnitLabel.AutoSize = true;
            this._intervalUnitLabel.Location = new System.Drawing.Point(268, 20);
            this._intervalUnitLabel.Name = "_intervalUnitLabel";
            this._intervalUnitLabel.Size = new System.Drawing.Size(29, 13);
            this._intervalUnitLabel.TabIndex = 11;
            this._intervalUnitLabel.Text = "Unit:";
            // 
            // _priorityGroupBox
            // 
            this._priorityGroupBox.AutoSize = true;
            this._priorityGroupBox.Controls.Add(this._priorityEnabledCheckbox);
            this._priorityGroupBox.Controls.Add(this._priorityTextBox);
            this._priorityGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._priorityGroupBox.Location = new System.Drawing.Point(3, 38);
            this._priorityGroupBox.Name = "_priorityGroupBox";
            this._priorityGroupBox.Size = new System.Drawing.Size(414, 55);
            this._priorityGroupBox.TabIndex = 13;
            this._priorityGroupBox.TabStop = false;
            this._priorityGroupBox.Text = "Priority";
            // 
            // _intervalGroupBox
            // 
            this._intervalGroupBox.AutoSize = true;
            this._intervalGroupBox.Controls.Add(this._intervalEnabledCheckBox);
            this._intervalGroupBox.Controls.Add(this._intervalTimeTextBox);
            this._intervalGroupBox.Controls.Add(this._intervalUnitTextBox);
            this._intervalGroupBox.Controls.Add(this._intervalUnitLabel);
            this._intervalGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._intervalGroupBox.Location = new System.Drawing.Point(3, 99);
            this._intervalGroupBox.Name = "_intervalGroupBox";
            this._intervalGroupBox.Size = new System.Drawing.Size(414, 56);
            this._intervalGroupBox.TabIndex = 14;
            this._intervalGroupBox.TabStop = false;
            this._intervalGroupBox.Text = "Interval (Cyclic tasks only)";
            // 
            // _intervalEnabledCheckBox
            // 
            this._intervalEnabledCheckBox.AutoSize = true;
            this._intervalEnabledCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._editTaskBindingSource, "IntervalEnabled", true));
            this._intervalEnabledCheckBox.Location = new System.Drawing.Point(6, 19);
            this._intervalEnabledCheckBox.Name = "_intervalEnabledCheckBox";
            this._intervalEnabledCheckBox.Size = new System.Drawing.Size(63, 17);
            this._intervalEnabledCheckBox.TabIndex = 5;
            this._intervalEnabledCheckBox.Text = "Change";
            this._intervalEnabledCheckBox.UseVisualStyleBackColor = true;
            this._intervalEnabledCheckBox.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // _WatchDogGroupBox
            // 
            this._WatchDogGroupBox.AutoSize = true;
            this._WatchDogGroupBox.Controls.Add(this._watchDogSensitivityLabel);
            this._WatchDogGroupBox.Controls.Add(this._watchDogTimeLabel);
            this._WatchDogGroupBox.Controls.Add(this._watchDogDisableRadioButton);
            this._WatchDogGroupBox.Controls.Add(this._watchDogEnableRadioButton);
            this._WatchDogGroupBox.Controls.Add(this._watchDogSensitivityTextBox);
            this._WatchDogGroupBox.Controls.Add(this._watchDogUnitLabel);
            this._WatchDogGroupBox.Controls.Add(this._watchDogTimeTextBox);
            this._WatchDogGroupBox.Controls.Add(this._watchDogUnitTextBox);
            this._WatchDogGroupBox.Controls.Add(this._watchDogEnabledCheckBox);
            this._WatchDogGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._WatchDogGroupBox.Location = new System.Drawing.Point(3, 161);
            this._WatchDogGroupBox.Name = "_WatchDogGroupBox";
            this._WatchDogGroupBox.Size = new System.Drawing.Size(414, 107);
            this._WatchDogGroupBox.TabIndex = 15;
            this._WatchDogGroupBox.TabStop = false;
            this._WatchDogGroupBox.Text = "Watchdog";
            // 
            // _watchDogSensitivityLabel
            // 
            this._watchDogSensitivityLabel.AutoSize = true;
            this._watchDogSensitivityLabel.Location = new System.Drawing.Point(21, 71);
            this._watchDogSensitivityLabel.Name = "_watchDogSensitivityLabel";
            this._watchDogSensitivityLabel.Size = new System.Drawing.Size(57, 13);
            this._watchDogSensitivityLabel.TabIndex = 18;
            this._watchDogSensitivityLabel.Text = "Sensitivity:";
            // 
            // _watchDogTimeLabel
            // 
            this._watchDogTimeLabel.AutoSize = true;
            this._watchDogTimeLabel.Location = new System.Drawing.Point(46, 45);
            this._watchDogTimeLabel.Name = "_watchDogTimeLabel";
            this._watchDogTimeLabel.Size = new System.Drawing.Size(33, 13);
            this._watchDogTimeLabel.TabIndex = 17;
            this._watchDogTimeLabel.Text = "Time:";
            // 
            // _watchDogDisableRadioButton
            // 
            this._watchDogDisableRadioButton.AutoSize = true;
            this._watchDogDisableRadioButton.Checked = true;
            this._watchDogDisableRadioButton.Location = new System.Drawing.Point(177, 19);
            this._watchDogDisableRadioButton.Name = "_watchDogDisableRadioButton";
            this._watchDogDisableRadioButton.Size = new System.Drawing.Size(60, 17);
            this._watchDogDisableRadioButton.TabIndex = 10;
            this._watchDogDisableRadioButton.TabStop = true;
            this._watchDogDisableRadioButton.Text = "Disable";
            this._watchDogDisableRadioButton.UseVisualStyleBackColor = true;
            // 
            // _watchDogEnableRadioButton
            // 
            this._watchDogEnableRadioButton.AutoSize = true;
            this._watchDogEnableRadioButton.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._editTaskBindingSource, "WatchdogEnableState", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._watchDogEnableRadioButton.Location = new System.Drawing.Point(85, 19);
            this._watchDogEnableRadioButton.Name = "_watchDogEnableRadioButton";
            this._watchDogEnableRadioButton.Size = new System.Drawing.Size(58, 17);
            this._watchDogEnableRadioButton.TabIndex = 9;
            this._watchDogEnableRadioButton.Text = "Enable";
            this._watchDogEnableRadioButton.UseVisualStyleBackColor = true;
            this._watchDogEnableRadioButton.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // _watchDogSensitivityTextBox
            // 
            this._watchDogSensitivityTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "WatchdogSensitivity", true));
            this._watchDogSensitivityTextBox.Location = new System.Drawing.Point(85, 68);
            this._watchDogSensitivityTextBox.Name = "_watchDogSensitivityTextBox";
            this._watchDogSensitivityTextBox.Size = new System.Drawing.Size(177, 20);
            this._watchDogSensitivityTextBox.TabIndex = 13;
            // 
            // _watchDogUnitLabel
            // 
            this._watchDogUnitLabel.AutoSize = true;
            this._watchDogUnitLabel.Location = new System.Drawing.Point(268, 45);
            this._watchDogUnitLabel.Name = "_watchDogUnitLabel";
            this._watchDogUnitLabel.Size = new System.Drawing.Size(29, 13);
            this._watchDogUnitLabel.TabIndex = 12;
            this._watchDogUnitLabel.Text = "Unit:";
            // 
            // _watchDogTimeTextBox
            // 
            this._watchDogTimeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "WatchdogTime", true));
            this._watchDogTimeTextBox.Location = new System.Drawing.Point(85, 42);
            this._watchDogTimeTextBox.Name = "_watchDogTimeTextBox";
            this._watchDogTimeTextBox.Size = new System.Drawing.Size(177, 20);
            this._watchDogTimeTextBox.TabIndex = 11;
            // 
            // _watchDogUnitTextBox
            // 
            this._watchDogUnitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "WatchdogUnit", true));
            this._watchDogUnitTextBox.Location = new System.Drawing.Point(303, 42);
            this._watchDogUnitTextBox.Name = "_watchDogUnitTextBox";
            this._watchDogUnitTextBox.Size = new System.Drawing.Size(53, 20);
            this._watchDogUnitTextBox.TabIndex = 12;
            // 
            // _watchDogEnabledCheckBox
            // 
            this._watchDogEnabledCheckBox.AutoSize = true;
            this._watchDogEnabledCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._editTaskBindingSource, "WatchdogEnabled", true));
            this._watchDogEnabledCheckBox.Location = new System.Drawing.Point(6, 19);
            this._watchDogEnabledCheckBox.Name = "_watchDogEnabledCheckBox";
            this._watchDogEnabledCheckBox.Size = new System.Drawing.Size(63, 17);
            this._watchDogEnabledCheckBox.TabIndex = 8;
            this._watchDogEnabledCheckBox.Text = "Change";
            this._watchDogEnabledCheckBox.UseVisualStyleBackColor = true;
            this._watchDogEnabledCheckBox.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.AutoSize = true;
            this.groupBox4.Controls.Add(this._tlpPous);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox4.Location = new System.Drawing.Point(3, 274);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(414, 77);
            this.groupBox4.TabIndex = 16;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "POUs";
            // 
            // _removePouUseSelected
            // 
            this._removePouUseSelected.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._removePouUseSelected.AutoSize = true;
            this._removePouUseSelected.Location = new System.Drawing.Point(307, 32);
            this._removePouUseSelected.Name = "_removePouUseSelected";
            this._removePouUseSelected.Size = new System.Drawing.Size(98, 23);
            this._removePouUseSelected.TabIndex = 19;
            this._removePouUseSelected.Text = "Current Selection";
            this._removePouUseSelected.UseVisualStyleBackColor = true;
            this._removePouUseSelected.Click += new System.EventHandler(this._removePouUseSelected_Click);
            // 
            // _removePouTextBox
            // 
            this._removePouTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._removePouTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "RemovePouName", true));
            this._removePouTextBox.Location = new System.Drawing.Point(75, 33);
            this._removePouTextBox.Name = "_removePouTextBox";
            this._removePouTextBox.Size = new System.Drawing.Size(226, 20);
            this._removePouTextBox.TabIndex = 18;
            // 
            // _addPouUseSelected
            // 
            this._addPouUseSelected.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._addPouUseSelected.AutoSize = true;
            this._addPouUseSelected.Location = new System.Drawing.Point(307, 3);
            this._addPouUseSelected.Name = "_addPouUseSelected";
            this._addPouUseSelected.Size = new System.Drawing.Size(98, 23);
            this._addPouUseSelected.TabIndex = 16;
            this._addPouUseSelected.Text = "Current Selection";
            this._addPouUseSelected.UseVisualStyleBackColor = true;
            this._addPouUseSelected.Click += new System.EventHandler(this._addPouUseSelected_Click);
            // 
            // _addPouTextBox
            // 
            this._addPouTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._addPouTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._editTaskBindingSource, "AddPouName", true));
            this._addPouTextBox.Location = new System.Drawing.Point(75, 4);
            this._addPouTextBox.Name = "_addPouTextBox";
            this._addPouTextBox.Size = new System.Drawing.Size(226, 20);
            this._addPouTextBox.TabIndex = 15;
            // 
            // _removePouEnableCheckBox
            // 
            this._removePouEnableCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._removePouEnableCheckBox.AutoSize = true;
            this._removePouEnableCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._editTaskBindingSource, "RemovePouEnabled", true));
            this._removePouEnableCheckBox.Location = new System.Drawing.Point(3, 35);
            this._removePouEnableCheckBox.Name = "_removePouEnableCheckBox";
            this._removePouEnableCheckBox.Size = new System.Drawing.Size(66, 17);
            this._removePouEnableCheckBox.TabIndex = 17;
            this._removePouEnableCheckBox.Text = "Remove";
            this._removePouEnableCheckBox.UseVisualStyleBackColor = true;
            this._removePouEnableCheckBox.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // _addPouEnableCheckBox
            // 
            this._addPouEnableCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._addPouEnableCheckBox.AutoSize = true;
            this._addPouEnableCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._editTaskBindingSource, "AddPouEnabled", true));
            this._addPouEnableCheckBox.Location = new System.Drawing.Point(3, 6);
            this._addPouEnableCheckBox.Name = "_addPouEnableCheckBox";
            this._addPouEnableCheckBox.Size = new System.Drawing.Size(45, 17);
            this._addPouEnableCheckBox.TabIndex = 14;
            this._addPouEnableCheckBox.Text = "Add";
            this._addPouEnableCheckBox.UseVisualStyleBackColor = true;
            this._addPouEnableCheckBox.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // _tlpPous
            // 
            this._tlpPous.AutoSize = true;
            this._tlpPous.ColumnCount = 3;
            this._tlpPous.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tlpPous.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tlpPous.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tlpPous.Controls.Add(this._addPouEnableCheckBox, 0, 0);
            this._tlpPous.Controls.Add(this._removePouUseSelected, 2, 1);
            this._tlpPous.Controls.Add(this._addPouTextBox, 1, 0);
            this._tlpPous.Controls.Add(this._removePouTextBox, 1, 1);
            this._tlpPous.Controls.Add(this._addPouUseSelected, 2, 0);
            this._tlpPous.Controls.Add(this._removePouEnableCheckBox, 0, 1);
            this._tlpPous.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tlpPous.Location = new System.Drawing.Point(3, 16);
            this._tlpPous.Name = "_tlpPous";
            this._tlpPous.RowCount = 2;
            this._tlpPous.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpPous.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpPous.Size = new System.Drawing.Size(408, 58);
            this._tlpPous.TabIndex = 20;
            // 
            // _editTaskBindingSource
            // 
            this._editTaskBindingSource.DataSource = typeof(PELTELOR.ElreVia.TMBase.EditTasksModel);
            // 
            // _tlpMain
            // 
            this._tlpMain.AutoSize = true;
            this._tlpMain.ColumnCount = 1;
            this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tlpMain.Controls.Add(this.groupBox4, 0, 4);
            this._tlpMain.Controls.Add(this._priorityGroupBox, 0, 1);
            this._tlpMain.Controls.Add(this._intervalGroupBox, 0, 2);
            this._tlpMain.Controls.Add(this._WatchDogGroupBox, 0, 3);
            this._tlpMain.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this._tlpMain.Dock = System.Windows.Forms.DockStyle.Top;
            this._tlpMain.Location = new System.Drawing.Point(0, 0);
            this._tlpMain.Name = "_tlpMain";
            this._tlpMain.RowCount = 5;
            this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpMain.Size = new System.Drawing.Size(420, 354);
            this._tlpMain.TabIndex = 17;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this._taskLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._taskUseSelected, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this._taskNameTextBox, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(414, 29);
            this.tableLayoutPanel2.TabIndex = 17;
            // 
            // EditTask
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tlpMain);
            this.Name = "EditTask";
            this.Size = new System.Drawing.Size(420, 366);
            this._priorityGroupBox.ResumeLayout(false);
            this._priorityGroupBox.PerformLayout();
            this._intervalGroupBox.ResumeLayout(false);
            this._intervalGroupBox.PerformLayout();
            this._WatchDogGroupBox.ResumeLayout(false);
            this._WatchDogGroupBox.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this._tlpPous.ResumeLayout(false);
            this._tlpPous.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._editTaskBindingSource)).EndInit();
            this._tlpMain.ResumeLayout(false);
            this._tlpMain.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _taskLabel;
        private System.Windows.Forms.TextBox _taskNameTextBox;
        private System.Windows.Forms.Button _taskUseSelected;
        private System.Windows.Forms.TextBox _priorityTextBox;
        private System.Windows.Forms.CheckBox _priorityEnabledCheckbox;
        private System.Windows.Forms.TextBox _intervalTimeTextBox;
        private System.Windows.Forms.TextBox _intervalUnitTextBox;
        private System.Windows.Forms.Label _intervalUnitLabel;
        private System.Windows.Forms.GroupBox _priorityGroupBox;
        private System.Windows.Forms.GroupBox _intervalGroupBox;
        private System.Windows.Forms.GroupBox _WatchDogGroupBox;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox _intervalEnabledCheckBox;
        private System.Windows.Forms.CheckBox _watchDogEnabledCheckBox;
        private System.Windows.Forms.TextBox _watchDogSensitivityTextBox;
        private System.Windows.Forms.Label _watchDogUnitLabel;
        private System.Windows.Forms.TextBox _watchDogTimeTextBox;
        private System.Windows.Forms.TextBox _watchDogUnitTextBox;
        private System.Windows.Forms.Button _removePouUseSelected;
        private System.Windows.Forms.TextBox _removePouTextBox;
        private System.Windows.Forms.Button _addPouUseSelected;
        private System.Windows.Forms.TextBox _addPouTextBox;
        private System.Windows.Forms.CheckBox _removePouEnableCheckBox;
        private System.Windows.Forms.CheckBox _addPouEnableCheckBox;
        private System.Windows.Forms.RadioButton _watchDogDisableRadioButton;
        private System.Windows.Forms.RadioButton _watchDogEnableRadioButton;
        private System.Windows.Forms.Label _watchDogSensitivityLabel;
        private System.Windows.Forms.Label _watchDogTimeLabel;
        private System.Windows.Forms.BindingSource _editTaskBindingSource;
        private System.Windows.Forms.TableLayoutPanel _tlpPous;
        private System.Windows.Forms.TableLayoutPanel _tlpMain;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
