namespace PELTELOR.ElreVia.DeviceEditorKNX.Forms
{
    partial class CommunicationObjectForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicationObjectForm));
            this._btCancel = new System.Windows.Forms.Button();
            this._btOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this._tbObjectFunction = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._rbInput = new System.Windows.Forms.RadioButton();
            this._rbOutput = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this._cbDataType = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this._numChannelNumber = new System.Windows.Forms.NumericUpDown();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._numChannelNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            this._btCancel.Click += new System.EventHandler(this._btCancel_Click);
            // 
            // _btOk
            // 
            resources.ApplyResources(this._btOk, "_btOk");
            this._btOk.Name = "_btOk";
            this._btOk.UseVisualStyleBackColor = true;
            this._btOk.Click += new System.EventHandler(this._btOk_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            this._tbName.TextChanged += new System.EventHandler(this._tbName_TextChanged);
            // 
            // _tbObjectFunction
            // 
            resources.ApplyResources(this._tbObjectFunction, "_tbObjectFunction");
            this._tbObjectFunction.Name = "_tbObjectFunction";
            this._tbObjectFunction.TextChanged += new System.EventHandler(this._tbObjectFunction_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _rbInput
            // 
            resources.ApplyResources(this._rbInput, "_rbInput");
            this._rbInput.Checked = true;
            this._rbInput.Name = "_rbInput";
            this._rbInput.TabStop = true;
            this._rbInput.UseVisualStyleBackColor = true;
            this._rbInput.CheckedChanged += new System.EventHandler(this.DoControls);
            // 
            // _rbOutput
            // 
            resources.ApplyResources(this._rbOutput, "_rbOutput");
            this._rbOutput.Name = "_rbOutput";
            this._rbOutput.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _cbDataType
            // 
            resources.ApplyResources(this._cbDataType, "_cbDataType");
            this._cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDataType.FormattingEnabled = true;
            this._cbDataType.Name = "_cbDataType";
            this._cbDataType.SelectedIndexChanged += new System.EventHandler(this._cbDataType_SelectedIndexChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _numChannelNumber
            // 
            resources.ApplyResources(this._numChannelNumber, "_numChannelNumber");
            this._numChannelNumber.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            this._numChannelNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numChannelNumber.Name = "_numChannelNumber";
            this._numChannelNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numChannelNumber.ValueChanged += new System.EventHandler(this._numChannelNumber_ValueChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // CommunicationObjectForm
            // 
            this.AcceptButton = this._btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOk);
            this.Controls.Add(this._numChannelNumber);
            this.Controls.Add(this.label6);
            this.Controls.Add(this._cbDataType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._rbOutput);
            this.Controls.Add(this._rbInput);
            this.Controls.Add(this._tbObjectFunction);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommunicationObjectForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this._numChannelNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Button _btOk;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.TextBox _tbObjectFunction;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton _rbInput;
        private System.Windows.Forms.RadioButton _rbOutput;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox _cbDataType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown _numChannelNumber;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
