namespace PelreLin.FenlaRex.AXDeviceConfig.SystemSettings
{
    partial class SystemSettingsConfigPage
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // RetainSize的CIProvider和ViewFactor中，有取得Parent的行為，在這邊將之移除
            if (disposing && _eh_RetainSize != null && _eh_RetainSize.Controls != null)
            {
                foreach (var oChildEhc in _eh_RetainSize.Controls)
                {
                    var oEhc = oChildEhc as PelreLin.FenlaRex.ControlLib.CustomizedElementHost.CustomizedElementHost;
                    if (oEhc != null)
                    {
                        _eh_RetainSize.Controls.Remove(oEhc);
                        oEhc.Dispose();
                        oEhc.Parent = null;
                        oEhc = null;
                    }
                }
            }
            
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._lbl_plc_time = new System.Windows.Forms.Label();
            this._tb_datetime = new System.Windows.Forms.TextBox();
            this._btn_read_rtc = new System.Windows.Forms.Button();
            this._lbl_plc_timezone = new System.Windows.Forms.Label();
            this._tb_timezone = new System.Windows.Forms.TextBox();
            this._btn_sycn_rtc = new System.Windows.Forms.Button();
            this._btn_write_timezone = new System.Windows.Forms.Button();
            this._btn_read_timezone = new System.Windows.Forms.Button();
            this._dtPicker_date = new System.Windows.Forms.DateTimePicker();
            this._cb_timezone = new System.Windows.Forms.ComboBox();
            this._btn_write_rtc = new System.Windows.Forms.Button();
            this._lbl_date = new System.Windows.Forms.Label();
            this._lbl_time = new System.Windows.Forms.Label();
            this._dtPicker_time = new System.Windows.Forms.DateTimePicker();
            this._lbl_timezone = new System.Windows.Forms.Label();
            this._refresh_timer = new System.Windows.Forms.Timer(this.components);
            this._gb_rtc = new System.Windows.Forms.GroupBox();
            this._gb_timezone = new System.Windows.Forms.GroupBox();
            this._gb_network = new System.Windows.Forms.GroupBox();
            this._pl_IpControl = new System.Windows.Forms.Panel();
            this._tab_network = new System.Windows.Forms.TabControl();
            this._pl_applyIpSettings = new System.Windows.Forms.Panel();
            this._chkboxApplyIp = new System.Windows.Forms.CheckBox();
            this._pl_projectId = new System.Windows.Forms.Panel();
            this._pl_retainSetting = new System.Windows.Forms.Panel();
            this._eh_RetainSize = new System.Windows.Forms.GroupBox();
            this._gb_rtc.SuspendLayout();
            this._gb_timezone.SuspendLayout();
            this._gb_network.SuspendLayout();
            this._pl_IpControl.SuspendLayout();
            this._pl_applyIpSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lbl_plc_time
            // 
            this._lbl_plc_time.AutoSize = true;
            this._lbl_plc_time.Location = new System.Drawing.Point(18, 20);
            this._lbl_plc_time.Name = "_lbl_plc_time";
            this._lbl_plc_time.Size = new System.Drawing.Size(56, 13);
            this._lbl_plc_time.TabIndex = 0;
            this._lbl_plc_time.Text = "PLC Time:";
            // 
            // _tb_datetime
            // 
            this._tb_datetime.Enabled = false;
            this._tb_datetime.Location = new System.Drawing.Point(100, 16);
            this._tb_datetime.Name = "_tb_datetime";
            this._tb_datetime.Size = new System.Drawing.Size(226, 20);
            this._tb_datetime.TabIndex = 1;
            // 
            // _btn_read_rtc
            // 
            this._btn_read_rtc.Location = new System.Drawing.Point(332, 15);
            this._btn_read_rtc.Name = "_btn_read_rtc";
            this._btn_read_rtc.Size = new System.Drawing.Size(138, 23);
            this._btn_read_rtc.TabIndex = 2;
            this._btn_read_rtc.Text = global::PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.ST_READ_PLC_TIME;
            this._btn_read_rtc.UseVisualStyleBackColor = true;
            this._btn_read_rtc.Click += new System.EventHandler(this._btn_rtc_get_Click);
            // 
            // _lbl_plc_timezone
            // 
            this._lbl_plc_timezone.AutoSize = true;
            this._lbl_plc_timezone.Location = new System.Drawing.Point(18, 22);
            this._lbl_plc_timezone.Name = "_lbl_plc_timezone";
            this._lbl_plc_timezone.Size = new System.Drawing.Size(79, 13);
            this._lbl_plc_timezone.TabIndex = 0;
            this._lbl_plc_timezone.Text = "PLC Timezone:";
            // 
            // _tb_timezone
            // 
            this._tb_timezone.Enabled = false;
            this._tb_timezone.Location = new System.Drawing.Point(100, 18);
            this._tb_timezone.Name = "_tb_timezone";
            this._tb_timezone.Size = new System.Drawing.Size(226, 20);
            this._tb_timezone.TabIndex = 1;
            // 
            // _btn_sycn_rtc
            // 
            this._btn_sycn_rtc.Location = new System.Drawing.Point(332, 69);
            this._btn_sycn_rtc.Name = "_btn_sycn_rtc";
            this._btn_sycn_rtc.Size = new System.Drawing.Size(138, 23);
            this._btn_sycn_rtc.TabIndex = 8;
            this._btn_sycn_rtc.Text = global::PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.ST_SYNC_WITH_LOCAL_TIME;
            this._btn_sycn_rtc.UseVisualStyleBackColor = true;
            this._btn_sycn_rtc.Click += new System.EventHandler(this._btn_rtc_sync_Click);
            // 
            // _btn_write_timezone
            // 
            this._btn_write_timezone.Location = new System.Drawing.Point(332, 46);
            this._btn_write_timezone.Name = "_btn_write_timezone";
            this._btn_write_timezone.Size = new System.Drawing.Size(138, 23);
            this._btn_write_timezone.TabIndex = 5;
            this._btn_write_timezone.Text = global::PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.ST_WRITE_TIMEZONE;
            this._btn_write_timezone.UseVisualStyleBackColor = true;
            this._btn_write_timezone.Click += new System.EventHandler(this._btn_write_timezone_Click);
            // 
            // _btn_read_timezone
            // 
            this._btn_read_timezone.Location = new System.Drawing.Point(332, 17);
            this._btn_read_timezone.Name = "_btn_read_timezone";
            this._btn_read_timezone.Size = new System.Drawing.Size(138, 23);
            this._btn_read_timezone.TabIndex = 2;
            this._btn_read_timezone.Text = global::PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.ST_READ_TIMEZONE;
            this._btn_read_timezone.UseVisualStyleBackColor = true;
            this._btn_read_timezone.Click += new System.EventHandler(this._btn_read_timezone_Click);
            // 
            // _dtPicker_date
            // 
            this._dtPicker_date.Location = new System.Drawing.Point(100, 43);
            this._dtPicker_date.Name = "_dtPicker_date";
            this._dtPicker_date.Size = new System.Drawing.Size(226, 20);
            this._dtPicker_date.TabIndex = 4;
            this._dtPicker_date.ValueChanged += new System.EventHandler(this._dtPicker_ValueChanged);
            // 
            // _cb_timezone
            // 
            this._cb_timezone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cb_timezone.FormattingEnabled = true;
            this._cb_timezone.Location = new System.Drawing.Point(100, 47);
            this._cb_timezone.Name = "_cb_timezone";
            this._cb_timezone.Size = new System.Drawing.Size(226, 21);
            this._cb_timezone.TabIndex = 4;
            // 
            // _btn_write_rtc
            // 
            this._btn_write_rtc.Location = new System.Drawing.Point(332, 42);
            this._btn_write_rtc.Name = "_btn_write_rtc";
            this._btn_write_rtc.Size = new System.Drawing.Size(138, 23);
            this._btn_write_rtc.TabIndex = 5;
            this._btn_write_rtc.Text = global::PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.ST_WRITE_TIMEZONE;
            this._btn_write_rtc.UseVisualStyleBackColor = true;
            this._btn_write_rtc.Click += new System.EventHandler(this._btn_write_rtc_Click);
            // 
            // _lbl_date
            // 
            this._lbl_date.AutoSize = true;
            this._lbl_date.Location = new System.Drawing.Point(18, 47);
            this._lbl_date.Name = "_lbl_date";
            this._lbl_date.Size = new System.Drawing.Size(33, 13);
            this._lbl_date.TabIndex = 3;
            this._lbl_date.Text = "Date:";
            // 
            // _lbl_time
            // 
            this._lbl_time.AutoSize = true;
            this._lbl_time.Location = new System.Drawing.Point(18, 74);
            this._lbl_time.Name = "_lbl_time";
            this._lbl_time.Size = new System.Drawing.Size(33, 13);
            this._lbl_time.TabIndex = 6;
            this._lbl_time.Text = "Time:";
            // 
            // _dtPicker_time
            // 
            this._dtPicker_time.Location = new System.Drawing.Point(100, 70);
            this._dtPicker_time.Name = "_dtPicker_time";
            this._dtPicker_time.Size = new System.Drawing.Size(226, 20);
            this._dtPicker_time.TabIndex = 7;
            this._dtPicker_time.ValueChanged += new System.EventHandler(this._dtPicker_ValueChanged);
            // 
            // _lbl_timezone
            // 
            this._lbl_timezone.AutoSize = true;
            this._lbl_timezone.Location = new System.Drawing.Point(18, 51);
            this._lbl_timezone.Name = "_lbl_timezone";
            this._lbl_timezone.Size = new System.Drawing.Size(56, 13);
            this._lbl_timezone.TabIndex = 3;
            this._lbl_timezone.Text = "Timezone:";
            // 
            // _refresh_timer
            // 
            this._refresh_timer.Tick += new System.EventHandler(this._refresh_timer_Tick);
            // 
            // _gb_rtc
            // 
            this._gb_rtc.Controls.Add(this._tb_datetime);
            this._gb_rtc.Controls.Add(this._dtPicker_time);
            this._gb_rtc.Controls.Add(this._lbl_plc_time);
            this._gb_rtc.Controls.Add(this._lbl_time);
            this._gb_rtc.Controls.Add(this._btn_read_rtc);
            this._gb_rtc.Controls.Add(this._lbl_date);
            this._gb_rtc.Controls.Add(this._btn_sycn_rtc);
            this._gb_rtc.Controls.Add(this._btn_write_rtc);
            this._gb_rtc.Controls.Add(this._dtPicker_date);
            this._gb_rtc.Dock = System.Windows.Forms.DockStyle.Top;
            this._gb_rtc.Location = new System.Drawing.Point(0, 0);
            this._gb_rtc.MaximumSize = new System.Drawing.Size(481, 103);
            this._gb_rtc.Name = "_gb_rtc";
            this._gb_rtc.Size = new System.Drawing.Size(481, 103);
            this._gb_rtc.TabIndex = 0;
            this._gb_rtc.TabStop = false;
            this._gb_rtc.Text = "Runtime Clock";
            // 
            // _gb_timezone
            // 
            this._gb_timezone.Controls.Add(this._btn_read_timezone);
            this._gb_timezone.Controls.Add(this._lbl_timezone);
            this._gb_timezone.Controls.Add(this._lbl_plc_timezone);
            this._gb_timezone.Controls.Add(this._tb_timezone);
            this._gb_timezone.Controls.Add(this._btn_write_timezone);
            this._gb_timezone.Controls.Add(this._cb_timezone);
            this._gb_timezone.Dock = System.Windows.Forms.DockStyle.Top;
            this._gb_timezone.Location = new System.Drawing.Point(0, 103);
            this._gb_timezone.MaximumSize = new System.Drawing.Size(481, 80);
            this._gb_timezone.Name = "_gb_timezone";
            this._gb_timezone.Size = new System.Drawing.Size(481, 80);
            this._gb_timezone.TabIndex = 1;
            this._gb_timezone.TabStop = false;
            this._gb_timezone.Text = "Time Zone";
            // 
            // _gb_network
            // 
            this._gb_network.Controls.Add(this._pl_IpControl);
            this._gb_network.Controls.Add(this._pl_applyIpSettings);
            this._gb_network.Dock = System.Windows.Forms.DockStyle.Top;
            this._gb_network.Location = new System.Drawing.Point(0, 183);
            this._gb_network.MaximumSize = new System.Drawing.Size(481, 500);
            this._gb_network.Name = "_gb_network";
            this._gb_network.Size = new System.Drawing.Size(481, 400);
            this._gb_network.TabIndex = 2;
            this._gb_network.TabStop = false;
            this._gb_network.Text = "Network";
            // 
            // _pl_IpControl
            // 
            this._pl_IpControl.Controls.Add(this._tab_network);
            this._pl_IpControl.Dock = System.Windows.Forms.DockStyle.Top;
            this._pl_IpControl.Location = new System.Drawing.Point(3, 46);
            this._pl_IpControl.Name = "_pl_IpControl";
            this._pl_IpControl.Padding = new System.Windows.Forms.Padding(17, 0, 0, 0);
            this._pl_IpControl.Size = new System.Drawing.Size(475, 351);
            this._pl_IpControl.TabIndex = 21;
            // 
            // _tab_network
            // 
            this._tab_network.Dock = System.Windows.Forms.DockStyle.Top;
            this._tab_network.Location = new System.Drawing.Point(17, 0);
            this._tab_network.Multiline = true;
            this._tab_network.Name = "_tab_network";
            this._tab_network.SelectedIndex = 0;
            this._tab_network.Size = new System.Drawing.Size(458, 351);
            this._tab_network.TabIndex = 0;
            // 
            // _pl_applyIpSettings
            // 
            this._pl_applyIpSettings.Controls.Add(this._chkboxApplyIp);
            this._pl_applyIpSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this._pl_applyIpSettings.Location = new System.Drawing.Point(3, 16);
            this._pl_applyIpSettings.Name = "_pl_applyIpSettings";
            this._pl_applyIpSettings.Size = new System.Drawing.Size(475, 30);
            this._pl_applyIpSettings.TabIndex = 20;
            // 
            // _chkboxApplyIp
            // 
            this._chkboxApplyIp.Dock = System.Windows.Forms.DockStyle.Top;
            this._chkboxApplyIp.Location = new System.Drawing.Point(0, 0);
            this._chkboxApplyIp.Name = "_chkboxApplyIp";
            this._chkboxApplyIp.Padding = new System.Windows.Forms.Padding(17, 3, 3, 3);
            this._chkboxApplyIp.Size = new System.Drawing.Size(475, 30);
            this._chkboxApplyIp.TabIndex = 0;
            this._chkboxApplyIp.Text = global::PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.IPSETTING_APPLY_IP_SETTINGS_WHILE_DOWNLOAD;
            this._chkboxApplyIp.UseVisualStyleBackColor = true;
            this._chkboxApplyIp.CheckedChanged += new System.EventHandler(this.OnApplyIPSettingsEnableChanged);
            // 
            // _pl_projectId
            // 
            this._pl_projectId.Dock = System.Windows.Forms.DockStyle.Top;
            this._pl_projectId.Location = new System.Drawing.Point(0, 583);
            this._pl_projectId.MaximumSize = new System.Drawing.Size(487, 58);
            this._pl_projectId.Name = "_pl_projectId";
            this._pl_projectId.Padding = new System.Windows.Forms.Padding(0, 3, 6, 3);
            this._pl_projectId.Size = new System.Drawing.Size(487, 58);
            this._pl_projectId.TabIndex = 3;
            // 
            // _pl_retainSetting
            // 
            this._pl_retainSetting.Dock = System.Windows.Forms.DockStyle.Top;
            this._pl_retainSetting.Location = new System.Drawing.Point(0, 641);
            this._pl_retainSetting.MaximumSize = new System.Drawing.Size(487, 168);
            this._pl_retainSetting.Name = "_pl_retainSetting";
            this._pl_retainSetting.Padding = new System.Windows.Forms.Padding(0, 3, 6, 3);
            this._pl_retainSetting.Size = new System.Drawing.Size(487, 150);
            this._pl_retainSetting.TabIndex = 4;
            // 
            // _eh_RetainSize
            // 
            this._eh_RetainSize.Dock = System.Windows.Forms.DockStyle.Top;
            this._eh_RetainSize.Location = new System.Drawing.Point(0, 791);
            this._eh_RetainSize.MaximumSize = new System.Drawing.Size(481, 120);
            this._eh_RetainSize.Name = "_eh_RetainSize";
            this._eh_RetainSize.Size = new System.Drawing.Size(481, 120);
            this._eh_RetainSize.TabIndex = 5;
            this._eh_RetainSize.TabStop = false;
            this._eh_RetainSize.Text = global::PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource.RETAIN_SIZE_HEADER;
            this._eh_RetainSize.Visible = false;
            // 
            // SystemSettingsConfigPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this._eh_RetainSize);
            this.Controls.Add(this._pl_retainSetting);
            this.Controls.Add(this._pl_projectId);
            this.Controls.Add(this._gb_network);
            this.Controls.Add(this._gb_timezone);
            this.Controls.Add(this._gb_rtc);
            this.Name = "SystemSettingsConfigPage";
            this.Size = new System.Drawing.Size(487, 946);
            this.Load += new System.EventHandler(this.RuntimeClockConfigPage_Load);
            this._gb_rtc.ResumeLayout(false);
            this._gb_rtc.PerformLayout();
            this._gb_timezone.ResumeLayout(false);
            this._gb_timezone.PerformLayout();
            this._gb_network.ResumeLayout(false);
            this._pl_IpControl.ResumeLayout(false);
            this._pl_applyIpSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _lbl_plc_time;
        private System.Windows.Forms.TextBox _tb_datetime;
        private System.Windows.Forms.Button _btn_read_rtc;
        private System.Windows.Forms.Label _lbl_plc_timezone;
        private System.Windows.Forms.TextBox _tb_timezone;
        private System.Windows.Forms.Button _btn_sycn_rtc;
        private System.Windows.Forms.Button _btn_write_timezone;
        private System.Windows.Forms.Button _btn_read_timezone;
        private System.Windows.Forms.DateTimePicker _dtPicker_date;
        private System.Windows.Forms.ComboBox _cb_timezone;
        private System.Windows.Forms.Button _btn_write_rtc;
        private System.Windows.Forms.Label _lbl_date;
        private System.Windows.Forms.Label _lbl_time;
        private System.Windows.Forms.DateTimePicker _dtPicker_time;
        private System.Windows.Forms.Label _lbl_timezone;
        private System.Windows.Forms.Timer _refresh_timer;
        private System.Windows.Forms.GroupBox _gb_rtc;
        private System.Windows.Forms.GroupBox _gb_timezone;
        private System.Windows.Forms.GroupBox _gb_network;
        private System.Windows.Forms.TabControl _tab_network;
        private System.Windows.Forms.Panel _pl_projectId;
        private System.Windows.Forms.Panel _pl_retainSetting;
        private System.Windows.Forms.CheckBox _chkboxApplyIp;
        private System.Windows.Forms.Panel _pl_applyIpSettings;
        private System.Windows.Forms.Panel _pl_IpControl;
        private System.Windows.Forms.GroupBox _eh_RetainSize;
    }
}
