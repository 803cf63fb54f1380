namespace ALDARIO.Combivis.Base.ParameterList.Model
{
    partial class PelteViaFactory
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PelteViaFactory));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.groupBoxImport = new System.Windows.Forms.GroupBox();
            this.buttonSelectFile = new System.Windows.Forms.Button();
            this.textBoxImportFilePath = new System.Windows.Forms.TextBox();
            this.checkBoxImport = new System.Windows.Forms.CheckBox();
            this.groupBoxCVXPLImportOptions = new System.Windows.Forms.GroupBox();
            this.dataGridViewCvxplAssignment = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.infoFieldCvxplImport = new ALDARIO.Combivis.Controls.Others.InfoField();
            this.groupBoxDW5ImportOptions = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panelAssignOptions = new System.Windows.Forms.Panel();
            this.comboBoxAvailableDevices = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelDeviceCfgIDSelected = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelOperatorCfgIDSelected = new System.Windows.Forms.Label();
            this.radioButtonAddNewDevice = new System.Windows.Forms.RadioButton();
            this.radioButtonAssignToDevice = new System.Windows.Forms.RadioButton();
            this.labelOperatorCfgIDFile = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labelDeviceCfgIDFile = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxImport.SuspendLayout();
            this.groupBoxCVXPLImportOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCvxplAssignment)).BeginInit();
            this.groupBoxDW5ImportOptions.SuspendLayout();
            this.panelAssignOptions.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // groupBoxImport
            // 
            resources.ApplyResources(this.groupBoxImport, "groupBoxImport");
            this.groupBoxImport.Controls.Add(this.buttonSelectFile);
            this.groupBoxImport.Controls.Add(this.textBoxImportFilePath);
            this.groupBoxImport.Controls.Add(this.checkBoxImport);
            this.groupBoxImport.Controls.Add(this.groupBoxCVXPLImportOptions);
            this.groupBoxImport.Controls.Add(this.groupBoxDW5ImportOptions);
            this.groupBoxImport.Name = "groupBoxImport";
            this.groupBoxImport.TabStop = false;
            // 
            // buttonSelectFile
            // 
            resources.ApplyResources(this.buttonSelectFile, "buttonSelectFile");
            this.buttonSelectFile.Name = "buttonSelectFile";
            this.buttonSelectFile.UseVisualStyleBackColor = true;
            this.buttonSelectFile.Click += new System.EventHandler(this.buttonSelectFile_Click);
            // 
            // textBoxImportFilePath
            // 
            resources.ApplyResources(this.textBoxImportFilePath, "textBoxImportFilePath");
            this.textBoxImportFilePath.Name = "textBoxImportFilePath";
            this.textBoxImportFilePath.ReadOnly = true;
            // 
            // checkBoxImport
            // 
            resources.ApplyResources(this.checkBoxImport, "checkBoxImport");
            this.checkBoxImport.Name = "checkBoxImport";
            this.checkBoxImport.UseVisualStyleBackColor = true;
            this.checkBoxImport.CheckedChanged += new System.EventHandler(this.checkBoxImport_CheckedChanged);
            // 
            // groupBoxCVXPLImportOptions
            // 
            resources.ApplyResources(this.groupBoxCVXPLImportOptions, "groupBoxCVXPLImportOptions");
            this.groupBoxCVXPLImportOptions.Controls.Add(this.dataGridViewCvxplAssignment);
            this.groupBoxCVXPLImportOptions.Controls.Add(this.infoFieldCvxplImport);
            this.groupBoxCVXPLImportOptions.Name = "groupBoxCVXPLImportOptions";
            this.groupBoxCVXPLImportOptions.TabStop = false;
            // 
            // dataGridViewCvxplAssignment
            // 
            this.dataGridViewCvxplAssignment.AllowUserToAddRows = false;
            this.dataGridViewCvxplAssignment.AllowUserToDeleteRows = false;
            this.dataGridViewCvxplAssignment.AllowUserToOrderColumns = true;
            this.dataGridViewCvxplAssignment.AllowUserToResizeRows = false;
            this.dataGridViewCvxplAssignment.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewCvxplAssignment.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewCvxplAssignment.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCvxplAssignment.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.ControlLight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCvxplAssignment.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridViewCvxplAssignment, "dataGridViewCvxplAssignment");
            this.dataGridViewCvxplAssignment.Name = "dataGridViewCvxplAssignment";
            this.dataGridViewCvxplAssignment.RowHeadersVisible = false;
            this.dataGridViewCvxplAssignment.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewCvxplAssignment.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewCvxplAssignment_CellValueChanged);
            this.dataGridViewCvxplAssignment.CurrentCellChanged += new System.EventHandler(this.dataGridViewCvxplAssignment_CurrentCellChanged);
            this.dataGridViewCvxplAssignment.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewCvxplAssignment_CurrentCellDirtyStateChanged);
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            // 
            // Column3
            // 
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.Column4.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            // 
            // infoFieldCvxplImport
            // 
            resources.ApplyResources(this.infoFieldCvxplImport, "infoFieldCvxplImport");
            this.infoFieldCvxplImport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.infoFieldCvxplImport.Name = "infoFieldCvxplImport";
            this.infoFieldCvxplImport.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // groupBoxDW5ImportOptions
            // 
            resources.ApplyResources(this.groupBoxDW5ImportOptions, "groupBoxDW5ImportOptions");
            this.groupBoxDW5ImportOptions.Controls.Add(this.label4);
            this.groupBoxDW5ImportOptions.Controls.Add(this.panelAssignOptions);
            this.groupBoxDW5ImportOptions.Controls.Add(this.radioButtonAddNewDevice);
            this.groupBoxDW5ImportOptions.Controls.Add(this.radioButtonAssignToDevice);
            this.groupBoxDW5ImportOptions.Controls.Add(this.labelOperatorCfgIDFile);
            this.groupBoxDW5ImportOptions.Controls.Add(this.label2);
            this.groupBoxDW5ImportOptions.Controls.Add(this.labelDeviceCfgIDFile);
            this.groupBoxDW5ImportOptions.Controls.Add(this.label1);
            this.groupBoxDW5ImportOptions.Name = "groupBoxDW5ImportOptions";
            this.groupBoxDW5ImportOptions.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // panelAssignOptions
            // 
            resources.ApplyResources(this.panelAssignOptions, "panelAssignOptions");
            this.panelAssignOptions.Controls.Add(this.comboBoxAvailableDevices);
            this.panelAssignOptions.Controls.Add(this.label3);
            this.panelAssignOptions.Controls.Add(this.labelDeviceCfgIDSelected);
            this.panelAssignOptions.Controls.Add(this.label5);
            this.panelAssignOptions.Controls.Add(this.labelOperatorCfgIDSelected);
            this.panelAssignOptions.Name = "panelAssignOptions";
            // 
            // comboBoxAvailableDevices
            // 
            resources.ApplyResources(this.comboBoxAvailableDevices, "comboBoxAvailableDevices");
            this.comboBoxAvailableDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAvailableDevices.Name = "comboBoxAvailableDevices";
            this.comboBoxAvailableDevices.SelectedIndexChanged += new System.EventHandler(this.comboBoxAvailableDevices_TextChanged);
            this.comboBoxAvailableDevices.TextUpdate += new System.EventHandler(this.comboBoxAvailableDevices_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // labelDeviceCfgIDSelected
            // 
            resources.ApplyResources(this.labelDeviceCfgIDSelected, "labelDeviceCfgIDSelected");
            this.labelDeviceCfgIDSelected.AutoEllipsis = true;
            this.labelDeviceCfgIDSelected.Name = "labelDeviceCfgIDSelected";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // labelOperatorCfgIDSelected
            // 
            resources.ApplyResources(this.labelOperatorCfgIDSelected, "labelOperatorCfgIDSelected");
            this.labelOperatorCfgIDSelected.AutoEllipsis = true;
            this.labelOperatorCfgIDSelected.Name = "labelOperatorCfgIDSelected";
            // 
            // radioButtonAddNewDevice
            // 
            resources.ApplyResources(this.radioButtonAddNewDevice, "radioButtonAddNewDevice");
            this.radioButtonAddNewDevice.Name = "radioButtonAddNewDevice";
            this.radioButtonAddNewDevice.UseVisualStyleBackColor = true;
            this.radioButtonAddNewDevice.CheckedChanged += new System.EventHandler(this.radioButtonAssignToDevice_CheckedChanged);
            // 
            // radioButtonAssignToDevice
            // 
            resources.ApplyResources(this.radioButtonAssignToDevice, "radioButtonAssignToDevice");
            this.radioButtonAssignToDevice.Checked = true;
            this.radioButtonAssignToDevice.Name = "radioButtonAssignToDevice";
            this.radioButtonAssignToDevice.TabStop = true;
            this.radioButtonAssignToDevice.UseVisualStyleBackColor = true;
            this.radioButtonAssignToDevice.CheckedChanged += new System.EventHandler(this.radioButtonAssignToDevice_CheckedChanged);
            // 
            // labelOperatorCfgIDFile
            // 
            resources.ApplyResources(this.labelOperatorCfgIDFile, "labelOperatorCfgIDFile");
            this.labelOperatorCfgIDFile.AutoEllipsis = true;
            this.labelOperatorCfgIDFile.Name = "labelOperatorCfgIDFile";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // labelDeviceCfgIDFile
            // 
            resources.ApplyResources(this.labelDeviceCfgIDFile, "labelDeviceCfgIDFile");
            this.labelDeviceCfgIDFile.AutoEllipsis = true;
            this.labelDeviceCfgIDFile.Name = "labelDeviceCfgIDFile";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "*.cvxpl";
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            this.openFileDialog1.FilterIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.textBoxName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelName, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // PelteViaFactory
            // 
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.groupBoxImport);
            this.DoubleBuffered = true;
            this.Name = "PelteViaFactory";
            resources.ApplyResources(this, "$this");
            this.groupBoxImport.ResumeLayout(false);
            this.groupBoxImport.PerformLayout();
            this.groupBoxCVXPLImportOptions.ResumeLayout(false);
            this.groupBoxCVXPLImportOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCvxplAssignment)).EndInit();
            this.groupBoxDW5ImportOptions.ResumeLayout(false);
            this.groupBoxDW5ImportOptions.PerformLayout();
            this.panelAssignOptions.ResumeLayout(false);
            this.panelAssignOptions.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.GroupBox groupBoxImport;
        private System.Windows.Forms.TextBox textBoxImportFilePath;
        private System.Windows.Forms.Button buttonSelectFile;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.CheckBox checkBoxImport;
        private System.Windows.Forms.GroupBox groupBoxDW5ImportOptions;
        private System.Windows.Forms.ComboBox comboBoxAvailableDevices;
        private System.Windows.Forms.Label labelDeviceCfgIDFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelOperatorCfgIDSelected;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelDeviceCfgIDSelected;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelOperatorCfgIDFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelAssignOptions;
        private System.Windows.Forms.RadioButton radioButtonAddNewDevice;
        private System.Windows.Forms.RadioButton radioButtonAssignToDevice;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBoxCVXPLImportOptions;
        private ALDARIO.Combivis.Controls.Others.InfoField infoFieldCvxplImport;
        private System.Windows.Forms.DataGridView dataGridViewCvxplAssignment;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewComboBoxColumn Column4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
