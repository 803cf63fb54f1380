namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    partial class ProjectIDControl
    {
        private System.ComponentModel.IContainer components = null;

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
        /// 설계자 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this._lbl_pId_status_caption = new System.Windows.Forms.Label();
            this._lbl_pId_status = new System.Windows.Forms.Label();
            this._btn_set_projectId = new System.Windows.Forms.Button();
            this._gb_projectId = new System.Windows.Forms.GroupBox();
            this._gb_projectId.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lbl_pId_status_caption
            // 
            this._lbl_pId_status_caption.AutoSize = true;
            this._lbl_pId_status_caption.Location = new System.Drawing.Point(18, 27);
            this._lbl_pId_status_caption.Name = "_lbl_pId_status_caption";
            this._lbl_pId_status_caption.Size = new System.Drawing.Size(35, 13);
            this._lbl_pId_status_caption.TabIndex = 0;
            this._lbl_pId_status_caption.Text = "label1";
            // 
            // _lbl_pId_status
            // 
            this._lbl_pId_status.AutoSize = true;
            this._lbl_pId_status.Location = new System.Drawing.Point(110, 27);
            this._lbl_pId_status.Name = "_lbl_pId_status";
            this._lbl_pId_status.Size = new System.Drawing.Size(35, 13);
            this._lbl_pId_status.TabIndex = 1;
            this._lbl_pId_status.Text = "label1";
            // 
            // _btn_set_projectId
            // 
            this._btn_set_projectId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
            this._btn_set_projectId.Location = new System.Drawing.Point(331, 19);
            this._btn_set_projectId.Name = "_btn_set_projectId";
            this._btn_set_projectId.Size = new System.Drawing.Size(138, 23);
            this._btn_set_projectId.TabIndex = 2;
            this._btn_set_projectId.Text = "button1";
            this._btn_set_projectId.UseVisualStyleBackColor = true;
            this._btn_set_projectId.Click += new System.EventHandler(this.SetProjectId_Btn_Click);
            // 
            // _gb_projectId
            // 
            this._gb_projectId.Controls.Add(this._btn_set_projectId);
            this._gb_projectId.Controls.Add(this._lbl_pId_status);
            this._gb_projectId.Controls.Add(this._lbl_pId_status_caption);
            this._gb_projectId.Location = new System.Drawing.Point(0, 0);
            this._gb_projectId.Margin = new System.Windows.Forms.Padding(0);
            this._gb_projectId.MaximumSize = new System.Drawing.Size(481, 51);
            this._gb_projectId.Name = "_gb_projectId";
            this._gb_projectId.Size = new System.Drawing.Size(481, 51);
            this._gb_projectId.TabIndex = 19;
            this._gb_projectId.TabStop = false;
            this._gb_projectId.Text = "groupBox1";
            // 
            // ProjectIDControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gb_projectId);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MaximumSize = new System.Drawing.Size(487, 57);
            this.Name = "ProjectIDControl";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(487, 57);
            this._gb_projectId.ResumeLayout(false);
            this._gb_projectId.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _lbl_pId_status_caption;
        private System.Windows.Forms.Label _lbl_pId_status;
        private System.Windows.Forms.Button _btn_set_projectId;
        private System.Windows.Forms.GroupBox _gb_projectId;
    }
}
