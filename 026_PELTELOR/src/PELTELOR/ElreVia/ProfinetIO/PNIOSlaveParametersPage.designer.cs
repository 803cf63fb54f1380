namespace PELTELOR.ElreVia.ProfinetIO {
	using System.Windows.Forms;
	
	partial class PNIOSlaveParametersPage {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ElreVia.ProfinetIO.PNIOSlaveParametersPage));
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this._numVLANID = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this._numVLANPriority = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this._comboRTClass = new System.Windows.Forms.ComboBox();
			this._comboReductionRatio = new System.Windows.Forms.ComboBox();
			this.labelReductionRatio = new System.Windows.Forms.Label();
			this._comboSendClock = new System.Windows.Forms.ComboBox();
			this.labelSendClock = new System.Windows.Forms.Label();
			this._watchdogGroup = new System.Windows.Forms.GroupBox();
			this.watchdogUpDown = new PELTELOR.ElreVia.ProfinetIO.WatchdogUpDown();
			this._ckbWdControl = new System.Windows.Forms.CheckBox();
			this._wdTimeLabel = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._tbIdentNumber = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		    this._userParametersLabel = new System.Windows.Forms.Label();
		    this._userParameter = new PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numVLANID)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numVLANPriority)).BeginInit();
			this._watchdogGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.watchdogUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this._numVLANID);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this._numVLANPriority);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this._comboRTClass);
			this.groupBox2.Controls.Add(this._comboReductionRatio);
			this.groupBox2.Controls.Add(this.labelReductionRatio);
			this.groupBox2.Controls.Add(this._comboSendClock);
			this.groupBox2.Controls.Add(this.labelSendClock);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// _numVLANID
			// 
			resources.ApplyResources(this._numVLANID, "_numVLANID");
			this._numVLANID.Name = "_numVLANID";
			this.toolTip.SetToolTip(this._numVLANID, resources.GetString("_numVLANID.ToolTip"));
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _numVLANPriority
			// 
			resources.ApplyResources(this._numVLANPriority, "_numVLANPriority");
			this._numVLANPriority.Name = "_numVLANPriority";
			this.toolTip.SetToolTip(this._numVLANPriority, resources.GetString("_numVLANPriority.ToolTip"));
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _comboRTClass
			// 
			this._comboRTClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboRTClass.FormattingEnabled = true;
			this._comboRTClass.Items.AddRange(new object[] {
            resources.GetString("_comboRTClass.Items"),
            resources.GetString("_comboRTClass.Items1"),
            resources.GetString("_comboRTClass.Items2"),
            resources.GetString("_comboRTClass.Items3")});
			resources.ApplyResources(this._comboRTClass, "_comboRTClass");
			this._comboRTClass.Name = "_comboRTClass";
			this.toolTip.SetToolTip(this._comboRTClass, resources.GetString("_comboRTClass.ToolTip"));
			// 
			// _comboReductionRatio
			// 
			this._comboReductionRatio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboReductionRatio.FormattingEnabled = true;
			resources.ApplyResources(this._comboReductionRatio, "_comboReductionRatio");
			this._comboReductionRatio.Name = "_comboReductionRatio";
			this.toolTip.SetToolTip(this._comboReductionRatio, resources.GetString("_comboReductionRatio.ToolTip"));
			// 
			// labelReductionRatio
			// 
			resources.ApplyResources(this.labelReductionRatio, "labelReductionRatio");
			this.labelReductionRatio.Name = "labelReductionRatio";
			// 
			// _comboSendClock
			// 
			this._comboSendClock.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboSendClock.FormattingEnabled = true;
			resources.ApplyResources(this._comboSendClock, "_comboSendClock");
			this._comboSendClock.Name = "_comboSendClock";
			this.toolTip.SetToolTip(this._comboSendClock, resources.GetString("_comboSendClock.ToolTip"));
			// 
			// labelSendClock
			// 
			resources.ApplyResources(this.labelSendClock, "labelSendClock");
			this.labelSendClock.Name = "labelSendClock";
			// 
			// _watchdogGroup
			// 
			this._watchdogGroup.Controls.Add(this.watchdogUpDown);
			this._watchdogGroup.Controls.Add(this._ckbWdControl);
			this._watchdogGroup.Controls.Add(this._wdTimeLabel);
			this._watchdogGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this._watchdogGroup, "_watchdogGroup");
			this._watchdogGroup.Name = "_watchdogGroup";
			this._watchdogGroup.TabStop = false;
			// 
			// watchdogUpDown
			// 
			resources.ApplyResources(this.watchdogUpDown, "watchdogUpDown");
			this.watchdogUpDown.Name = "watchdogUpDown";
			this.watchdogUpDown.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
			// 
			// _ckbWdControl
			// 
			resources.ApplyResources(this._ckbWdControl, "_ckbWdControl");
			this._ckbWdControl.Name = "_ckbWdControl";
			this._ckbWdControl.CheckedChanged += new System.EventHandler(this._ckbWdControl_CheckedChanged);
			// 
			// _wdTimeLabel
			// 
			resources.ApplyResources(this._wdTimeLabel, "_wdTimeLabel");
			this._wdTimeLabel.Name = "_wdTimeLabel";
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Image = global::PELTELOR.ElreVia.ProfinetIO.Images.Logo;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._tbIdentNumber);
			this.groupBox1.Controls.Add(this.label5);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _tbIdentNumber
			// 
			resources.ApplyResources(this._tbIdentNumber, "_tbIdentNumber");
			this._tbIdentNumber.Name = "_tbIdentNumber";
			this._tbIdentNumber.ReadOnly = true;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
            // 
            // _userParametersLabel
            // 
            resources.ApplyResources(this._userParametersLabel, "_userParametersLabel");
            this._userParametersLabel.Name = "_userParametersLabel";
            // 
            // _userParameter
            // 
            resources.ApplyResources(this._userParameter, "_userParameter");
            this._userParameter.MinimumSize = new System.Drawing.Size(754, 100);
            this._userParameter.Name = "_userParameter";
            // 
            // PNIOSlaveParametersPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._userParametersLabel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._watchdogGroup);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this._userParameter);
            this.Controls.Add(this.pictureBox1);
            this.Name = "PNIOSlaveParametersPage";
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._numVLANID)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numVLANPriority)).EndInit();
			this._watchdogGroup.ResumeLayout(false);
			this._watchdogGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.watchdogUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

        private PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl _userParameter;

		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label labelSendClock;
		private System.Windows.Forms.ComboBox _comboSendClock;
		private System.Windows.Forms.ComboBox _comboReductionRatio;
		private System.Windows.Forms.Label labelReductionRatio;
		private System.Windows.Forms.GroupBox _watchdogGroup;
		private System.Windows.Forms.CheckBox _ckbWdControl;
		private System.Windows.Forms.Label _wdTimeLabel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown _numVLANID;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown _numVLANPriority;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox _comboRTClass;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox _tbIdentNumber;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label _userParametersLabel;
        private WatchdogUpDown watchdogUpDown;

    }
}
