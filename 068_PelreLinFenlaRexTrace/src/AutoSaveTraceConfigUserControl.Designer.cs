namespace PelreLin.FenlaRex.Trace
{
    partial class AutoSaveTraceConfigUserControl
    {
        /// <summary>
        /// 设计器所需的变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 組件設計器產生的程式碼

        /// <summary>
        /// 此為設計器支援所需的方法 - 請勿使用程式碼編輯器編輯
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.customizedElementHost = new ControlLib.CustomizedElementHost.CustomizedElementHost();
            this.SuspendLayout();
            // 
            // customizedElementHost
            // 
            this.customizedElementHost.Child = null;
            this.customizedElementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customizedElementHost.Location = new System.Drawing.Point(0, 0);
            this.customizedElementHost.Margin = new System.Windows.Forms.Padding(4);
            this.customizedElementHost.Name = "customizedElementHost";
            this.customizedElementHost.Size = new System.Drawing.Size(595, 313);
            this.customizedElementHost.TabIndex = 0;
            // 
            // AutoSaveTraceConfigUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.customizedElementHost);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "AutoSaveTraceConfigUserControl";
            this.Size = new System.Drawing.Size(476, 250);
            this.ResumeLayout(false);

        }        
        #endregion

        private ControlLib.CustomizedElementHost.CustomizedElementHost customizedElementHost;
    }
}
